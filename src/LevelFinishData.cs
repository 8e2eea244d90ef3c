/*
 * Holds the result of a finished level: its reward list, three bonus counts and whether it was a
 * timer level. GetAmount sums the bonuses.
 */
using System.Collections.Generic;

public struct LevelFinishData
{
    public readonly List<Match3Level.LevelReward> rewardsData;
    public readonly int bonus1count;
    public readonly int bonus2count;
    public readonly int bonus3count;
    public readonly bool timerLevel;

    public LevelFinishData(List<Match3Level.LevelReward> prewardsData, int pBonus1Count, int pBonus2Count, int pBonus3Count, bool pTimerLevel)
    {
        // The list reference is stored, so later changes to the caller's list show through here.
        rewardsData = prewardsData;
        bonus1count = pBonus1Count;
        bonus2count = pBonus2Count;
        bonus3count = pBonus3Count;
        timerLevel = pTimerLevel;
    }

    public int GetAmount()
    {
        // Bonus counts 2, 0 and 1 give 3.
        return bonus1count + bonus2count + bonus3count;
    }
}
