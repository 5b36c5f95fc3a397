/*
 * Sits on the player. Adds experience to GameControl and levels up: Exp is the running total,
 * PrevLevel the total at which the current level began and ExpToLevel the total that reaches the
 * next one. A new game starts at level 1 needing 100; each level needs LevelStep more than the
 * one before (about 2130000 in total by level 100, where New Game Plus sets its next level), and
 * each grants SkillPointsPerLevel. Nothing is given at MaxLevel.
 */
using UnityEngine;

public class LevelUpController : MonoBehaviour
{
    public int ExpAdded;
    public int BaseExp = 100;       // standard award per level, about a quarter of a level's span
    public int FirstLevelExp = 100;
    public int LevelStep = 430;
    public int SkillPointsPerLevel = 1;
    public int MaxLevel = 120;

    /// <summary>
    /// 0 gives the standard award, BaseExp times the level times ExpBoostMultiplier, as for pickups
    /// and monsters; any other amount, such as a boss's exp, is added as it is.
    /// </summary>
    public void AddExp(int exp = 0)
    {
        GameControl gc = GameControl.control;
        if (gc.Level >= MaxLevel)
        {
            ExpAdded = 0;
            return;
        }

        if (exp == 0)
        {
            exp = Mathf.RoundToInt(BaseExp * gc.Level * gc.ExpBoostMultiplier);
        }
        ExpAdded = exp;
        gc.Exp += exp;

        // One award can pass several thresholds.
        while (gc.Exp >= gc.ExpToLevel && gc.Level < MaxLevel)
        {
            gc.Level++;
            gc.SkillPoints += SkillPointsPerLevel;
            gc.PrevLevel = gc.ExpToLevel;
            // Example: level 1 to 2 at 100 total, 2 to 3 needs 530 more, 3 to 4 needs 960 more.
            gc.ExpToLevel += FirstLevelExp + LevelStep * (gc.Level - 1);
        }
    }
}
