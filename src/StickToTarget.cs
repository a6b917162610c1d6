using UnityEngine;

/// <summary>
/// Keeps this object at its target's position, e.g. a skill effect on the hero.
/// </summary>
public class StickToTarget : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target)
        {
            transform.position = target.position;
        }
    }
}
