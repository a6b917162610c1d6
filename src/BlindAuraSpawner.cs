using UnityEngine;

/// <summary>
/// The aura of the blindness skill: sized to the skill's radius and gone after its duration.
/// </summary>
public class BlindAuraSpawner : MonoBehaviour
{
    public float radius;
    public float duration;

    void Start()
    {
        // The aura's diameter covers the skill's radius around the hero.
        transform.localScale = Vector3.one * radius * 2f;
        Destroy(gameObject, duration);
    }
}
