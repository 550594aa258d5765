/*
 * Holds coin and skill point counts together as a value type.
 */
using UnityEngine;

public struct SourcesStruct
{
    public int Coin;
    int skillPoint;
    public int SkillPoint { get { return skillPoint; } set { skillPoint = value; } }
}
