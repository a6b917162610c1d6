/*
 * Serializable hero stats. CalculateDamage multiplies by koefAttackDamage and rounds halves to
 * even, so 10 × 1.25 gives 12.
 */
using UnityEngine;

[System.Serializable]
public class HeroParams
{
    public int health = 100;
    public int energyShield;
    public float moveSpeed = 5f;
    public float attackSpeed = 1f;
    public float koefAttackDamage = 1f;
    public bool isReflectBarrier;
    public bool isImmortal;

    public int CalculateDamage(int damage)
    {
        return Mathf.RoundToInt(damage * koefAttackDamage);
    }
}
