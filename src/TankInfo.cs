/*
 * A tank's fixed catalog data, looked up by id; its saved progress is kept in TankSavedData.
 */
using System;
using UnityEngine;

[Serializable]
public class TankInfo
{
    public string id;
    public string name;
    public GameObject prefab;
    public Sprite icon;
    public Sprite iconLocked;
    public int maxLevel;
    public Rarity rarity;
    public int countCardsForBuy;
    public PassiveSkill[] passiveSkills;
}
