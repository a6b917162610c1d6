/*
 * A passive skill's icon and its ranks, each with its opening level.
 */
using System;
using UnityEngine;

[Serializable]
public class PassiveSkill
{
    public Sprite icon;
    public PassiveSkillRank[] ranks;
}
