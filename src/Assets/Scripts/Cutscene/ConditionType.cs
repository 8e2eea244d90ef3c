namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// The kinds of cutscene condition, one for each ActionCondition class of this folder.
    /// </summary>
    public enum ConditionType
    {
        AbsenceTime,
        AnimatorBool,
        BuildingComplite,
        BuildingCurrentSkin,
        CompleteQuest,
        CurrentChapter,
        LosingStreak,
        Match3Level,
        NextQuest,
        TimeOfDay,
        TrainingCutscene,
        WinningStreak
    }
}
