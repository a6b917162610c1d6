/*
 * Flies straight at startSpeed. After radiusAttack / startSpeed seconds it adds a constant
 * downward force of 5 each physics step, and it is removed after 30 seconds.
 */
using UnityEngine;

public class GravityBullet : BaseBullet
{
    private bool gravity;

    void Start()
    {
        m_rb.velocity = transform.forward * startSpeed;
        Invoke("EnableGravity", (radiusAttack / startSpeed));
        Destroy(gameObject, 30);
    }

    private void FixedUpdate()
    {
        if (gravity)
        {
            m_rb.AddForce(new Vector3(0, -5, 0));
        }
    }

    void EnableGravity()
    {
        gravity = true;
    }
}
