/*
 * Base class for paused-aware game objects. It caches the Rigidbody in Awake and forwards Update
 * and FixedUpdate to the subclass hooks unless GameManager reports a pause. OnPause and OnResume
 * freeze and restore the body's motion, and they are meant to be called in that order.
 */
using UnityEngine;

public abstract class BaseGameElement : MonoBehaviour
{
    protected Rigidbody rigBody;
    /// <summary>
    /// Holds the velocity saved by OnPause. Calling OnResume without a prior pause restores the
    /// default zero vector.
    /// </summary>
    private Vector3 prePauseVel;

    void Awake()
    {
        rigBody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (GameManager.instance && GameManager.instance.isPauseGame)
            return;

        UpdateFrame();
    }

    private void FixedUpdate()
    {
        if (GameManager.instance && GameManager.instance.isPauseGame)
            return;

        FixedUpdateFrame();
    }

    public abstract void UpdateFrame();

    public abstract void FixedUpdateFrame();

    public virtual void OnPause()
    {
        if (rigBody)
        {
            prePauseVel = rigBody.velocity;
            rigBody.isKinematic = true;
        }
    }

    public virtual void OnResume()
    {
        if (rigBody)
        {
            rigBody.isKinematic = false;
            rigBody.velocity = prePauseVel;
        }
    }

}
