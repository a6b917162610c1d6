/*
 * Per-level settings: the scene name and which skill and perk buttons are shown.
 */
using System;

[Serializable]
public class LevelInfo
{
    public string nameScene;
    public bool isShowButtonSkill1;
    public bool isShowButtonSkill2;
    public bool isShowButtonPerk;
}
