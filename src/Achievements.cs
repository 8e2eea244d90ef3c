/*
 * Turns game events into one-time achievement reports. Completing a level raises a stored no-fail
 * streak, and a lost life, heard through the game controller's event, sets it back to zero.
 * Location restores, booster unlocks and booster uses map to fixed achievement ids. Every report
 * goes through TryReportAchievement, which skips ids already in the stored completed list. The
 * streak and booster counters live in the storage controller's progress object.
 */
using Assets.Scripts.Core;

public class Achievements : MonoSingleton<Achievements> {
    protected override void Init() {
        // Without this subscription a lost life would never reset the streak.
        MonoSingleton<GameController>.Instance.OnLoseLife.AddListener(LoseLife);
    }

    public void LevelComleted() {
        MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail++;
        int levelsInRowWithoutFail = MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail;
        // The checks nest, so every threshold reached is tried on each call: a streak of 12 tries
        // the 5 and 10 ids but not 15 or 20.
        if (levelsInRowWithoutFail >= 5) {
            TryReportAchievement(SocialServices.AchievementIds.Complete5LevelWithOutFail);
            if (levelsInRowWithoutFail >= 10) {
                TryReportAchievement(SocialServices.AchievementIds.Complete10LevelWithOutFail);
                if (levelsInRowWithoutFail >= 15) {
                    TryReportAchievement(SocialServices.AchievementIds.Complete15LevelWithOutFail);
                    if (levelsInRowWithoutFail >= 20)
                        TryReportAchievement(SocialServices.AchievementIds.Complete20LevelWithOutFail);
                }
            }
        }
    }
    public void RestoreLocation(int number) {
        switch (number) {
            // Restoring location 1 also reports the tutorial achievement. Numbers other than 1 to
            // 3 report nothing.
            case 1:
                TryReportAchievement(SocialServices.AchievementIds.RestoreLocation1);
                TryReportAchievement(SocialServices.AchievementIds.CompleteTutorial);
                break;
            case 2:
                TryReportAchievement(SocialServices.AchievementIds.RestoreLocation2);
                break;
            case 3:
                TryReportAchievement(SocialServices.AchievementIds.RestoreLocation3);
                break;
        }
    }
    public void TryReportAchievement(SocialServices.AchievementIds id) {
        // Ids already matched in the stored completed list are not sent again.
        if (!MonoSingleton<StorageController>.Instance.Progress.CompletedAchievements.Exists(x => x.id == id))
            SocialServices.CompleteAchievement(id);
    }

    public void LoseLife() {
        MonoSingleton<StorageController>.Instance.Progress.LevelsInRowWithOutFail = 0;
    }
    public void TrackUseBooster(BoosterType type) {
        if (BoostFueIsCompleted(type))
            TryReportAchievement(SocialServices.AchievementIds.UseAnyPowerOutsideTutorial);
    }
    private bool BoostFueIsCompleted(BoosterType type) {
        int[] boostsUsedCounter = MonoSingleton<StorageController>.Instance.Progress.BoostsUsedCounter;
        // The type's integer value indexes the array directly. The first call for a type only sets
        // its slot to 1 and returns false, so the achievement is tried only from the second use
        // on.
        if (boostsUsedCounter[(int)type] != 0)
            return true;
        boostsUsedCounter[(int)type] = 1;
        return false;
    }
    public void BoosterUnlocked(BoosterType type) {
        // Booster types not listed here report nothing.
        switch (type) {
            case BoosterType.Bomb1X3:
                TryReportAchievement(SocialServices.AchievementIds.UnlockTinyboom);
                break;
            case BoosterType.Bomb2AndBomb3:
                TryReportAchievement(SocialServices.AchievementIds.UnlockTickingbomb);
                TryReportAchievement(SocialServices.AchievementIds.UnlockDynamiteDestruction);
                break;
            case BoosterType.Bomb4:
                TryReportAchievement(SocialServices.AchievementIds.UnlockGrenadeexplosion);
                break;
            case BoosterType.DynamiteAndLightning:
                TryReportAchievement(SocialServices.AchievementIds.UnlockTickingbomb);
                TryReportAchievement(SocialServices.AchievementIds.UnlockElectroBallBlizzard);
                break;
            case BoosterType.Hammer:
                TryReportAchievement(SocialServices.AchievementIds.UnlockTrowelRocks);
                break;
        }
    }
}
