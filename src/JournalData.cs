/*
 * Captures journal progress as ids (unlocked story photos, unlocked friends, and every historical
 * photo with its unlocked fragment ids) and hands them to Journal.ApplyProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class JournalData : BaseData
{
    [Serializable]
    public class SHistoricalPhoto
    {
        public string id;
        public List<string> fragments = new List<string>();
    }

    public List<string> storyPhotos = new List<string>();
    public List<string> friends = new List<string>();
    public List<SHistoricalPhoto> historicalPhotos = new List<SHistoricalPhoto>();
      
	public JournalData() : base()
	{
		
	}

    public override void Update()
    {
        var journal = MonoSingleton<GameController>.Instance.Journal;
        storyPhotos = journal.GetUnlockedStoryPhotos().Select(x => x.Id).ToList();
        // Friends are saved only when unlocked, while every historical photo is kept, even one
        // with no unlocked fragments.
        friends = journal.GetAllJournalFriends().Where(x => x.Unlocked).Select(x => x.Id).ToList();
        historicalPhotos = journal.GetAllHistoricalPhotos().Select(x => new SHistoricalPhoto { id = x.Id, fragments = x.GetUnlockedFragments().Select(f => f.Id).ToList() }).ToList();
    }

    /// <summary>
    /// Runs after GameController.Reset has read the journal's catalog, which this only unlocks.
    /// </summary>
    public override void Apply()
    {
        // ToDictionary throws on duplicate photo ids, so each saved id must be unique.
        MonoSingleton<GameController>.Instance.Journal.ApplyProgress(storyPhotos, friends, historicalPhotos.ToDictionary(x => x.id, x => x.fragments));
    }
}
