/*
 * Plain data component holding player progression values (level, experience, skill points per
 * tree, challenge level) and ability flags; it has no behaviour of its own.
 */
using UnityEngine;

public class CharacterSheet : MonoBehaviour
{
    public int Level;
    public int Exp;
    public int SkillPoints;
    public int TreeOneSP;
    public int TreeTwoSP;
    public int TreeThreeSP;
    public int ChallengeLevel;
    public bool Roll;
    public bool Swim;
    public bool EagleVision;
    public bool FastTravel;
    public bool Guide;
}
