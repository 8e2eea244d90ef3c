/*
 * Models a photo split into fragments that each carry an unlock flag. It can list the unlocked
 * fragments and restore their state from a list of saved fragment ids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct FragmentSize
{
    public int Width { get; set; }
    public int Height { get; set; }

    public int FragmentType
    {
        // Example: 3x5 gives 100*8 + 2 = 802; 5x3 also gives 802, so swapped sizes share a type.
        get { return 100 * (Width + Height) + Mathf.Abs(Width - Height); }
    }
}

public class HistoricalPhoto
{
    public HistoricalPhoto()
    {
    }

    public string Id { get; set; }

    public List<PhotoFragment> fragments = new List<PhotoFragment>();

    public IEnumerable<PhotoFragment> GetUnlockedFragments() { return fragments.Where(x => x.Unlocked); }

    public bool IsAllFragmentsUnlocked() { return fragments.All(x => x.Unlocked); }

    /// <summary>
    /// On an empty fragment list, both this method and IsAllFragmentsUnlocked return true.
    /// </summary>
    public bool IsAllFragmentsLocked() { return fragments.All(x => x.Unlocked == false); }

    public void ApplyProgress(List<string> list)
    {
        foreach (string id in list)
        {
            foreach (PhotoFragment photoFragment in fragments)
            {
                if (photoFragment.Id == id)
                {
                    photoFragment.Unlocked = true;
                }
            }
        }
    }
}
