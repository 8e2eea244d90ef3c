/*
 * Runtime state of one animal area, made by AnimalAreaController for each area pack of the quest
 * system and keyed by the pack id: the pack itself, the level the journal shows for it and its
 * level count, and the coins earned in the area, which the area's purchases spend.
 */
using Assets.Scripts.Quests;

public class AnimalAreaData
{
    public string key;

    public AnimalAreaPack questPack;

    public int currentLevel;

    public int maxLevel;

    public int coins;

    /// <summary>
    /// Spends the area's coins when there are enough; otherwise nothing changes and false is
    /// returned.
    /// </summary>
    public bool TrySubstractCoins(int value)
    {
        if (value < 0 || coins < value)
        {
            return false;
        }

        coins -= value;
        return true;
    }
}
