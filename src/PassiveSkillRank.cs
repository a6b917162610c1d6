/*
 * One rank of a passive skill: the level at which it opens.
 */
using System;

[Serializable]
public class PassiveSkillRank
{
    public int levelOpened;
}
