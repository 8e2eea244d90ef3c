/*
 * Records which match-3 first-use tutorials the player has finished, as a list of names. It also
 * records which boosters are unlocked, as one int flag per BoosterType value where 1 means
 * unlocked.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FUEData : BaseData
{
	public List<string> match3FUEs = new List<string>();
    public int[] UnlockedBoosters = new int[0];

    public override void Apply()
    {
        base.Apply();
        // Pads an older or empty save up to the current number of booster types, so indexing by
        // type stays in range. For example, 3 saved entries with 5 enum values become 5 entries,
        // the last two 0 (locked).
        if(UnlockedBoosters.Length < Enum.GetValues(typeof(BoosterType)).Length)
        {
            int[] temp = new int[Enum.GetValues(typeof(BoosterType)).Length];
            UnlockedBoosters.CopyTo(temp, 0);
            UnlockedBoosters = temp;
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public void SaveFue(string fue)
	{
		// Skips duplicates, so each tutorial name appears at most once.
		if (!match3FUEs.Contains(fue))
			match3FUEs.Add(fue);
	}
	
	public bool IsFueCompleted(string name)
	{
		return match3FUEs.Contains(name);
	}
	
	public void ResetFue(string name)
	{
		match3FUEs.Remove(name);
	}
	
	public void ResetAllFue()
	{
		match3FUEs.Clear();
	}

    public bool IsBoosterUnlocked(BoosterType type)
    {
        // Relies on Apply having padded the array; before that, a type past its length throws.
        return UnlockedBoosters[(int)type] == 1;
    }

    public void UnlockBooster(BoosterType type)
    {
        UnlockedBoosters[(int)type] = 1;
    }
}
