using UnityEngine;

/// <summary>
/// The decoy left by invisibility: enemies aim at it, it takes no damage and is gone after its
/// duration.
/// </summary>
public class FakeHeroTank : BaseTank
{
    public float duration;
    public MeshFilter turretModelMesh;
    public MeshFilter baseModelMesh;

    void Start()
    {
        Destroy(gameObject, duration);
    }

    public override void TakeDamage(int damage, BaseBullet bullet)
    {
    }
}
