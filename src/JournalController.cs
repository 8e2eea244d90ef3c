/*
 * Keeps the journal's catalog of story photos, friends, animal areas and historical photos in
 * memory, keyed by id; historical photos are split into fragments. ReadXml builds the catalog from
 * the journal settings XML and clears each section before it refills it. ApplyProgress and
 * ApplyAreaProgress then mark saved ids as unlocked. The Unlock methods flip single entries and
 * ask the storage controller to save everything. GetRandomPhotoFragment draws from a pool of
 * still-locked fragments that is built on first use, so the catalog and saved progress must be in
 * place before the first draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Xml;

public class JournalController
{

    /// <summary>
    /// Each dictionary is keyed by the id attribute from the XML; when ids repeat, the first entry
    /// read is kept.
    /// </summary>
    private Dictionary<string, HistoricalPhoto> _historicalPhotos = new Dictionary<string, HistoricalPhoto>();
    private Dictionary<string, JournalFriend> _friends = new Dictionary<string, JournalFriend>();
    private Dictionary<string, JournalAnimalArea> _animalAreas = new Dictionary<string, JournalAnimalArea>();
    private Dictionary<string, StoryPhoto> _storyPhotos = new Dictionary<string, StoryPhoto>();
    /// <summary>
    /// Null until the first GetRandomPhotoFragment call. After that it holds the fragments that
    /// were locked at that moment, minus those unlocked through UnlockPhotoFragment; progress
    /// applied later does not rebuild it.
    /// </summary>
    private List<PhotoFragment> _lockedFragments;

    private const string XML_NAME = "journal";

    public JournalController()
    {
    }

    public IEnumerable<HistoricalPhoto> GetAllHistoricalPhotos()
    {
        return _historicalPhotos.Values;
    }

    public IEnumerable<JournalFriend> GetAllJournalFriends()
    {
        return _friends.Values;
    }

    /// <summary>
    /// Returns the live dictionary, so callers that add or remove entries change the controller's
    /// catalog directly.
    /// </summary>
    public Dictionary<string, JournalAnimalArea> GetJournalAnimalAreas()
    {
        return _animalAreas;
    }

    public IEnumerable<JournalAnimalArea> GetAllJournalAnimalAreas()
    {
        return _animalAreas.Values;
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException when the id is not in the catalog; use
    /// GetJournalAnimalAreas with TryGetValue for ids that may be absent.
    /// </summary>
    public JournalAnimalArea GetAnimalArea(string key)
    {
        return _animalAreas[key];
    }

    public IEnumerable<StoryPhoto> GetAllStoryPhotos()
    {
        return _storyPhotos.Values;
    }

    /// <summary>
    /// The filter runs lazily, so the result reflects unlock flags at the time it is enumerated,
    /// not when it was requested.
    /// </summary>
    public IEnumerable<StoryPhoto> GetUnlockedStoryPhotos()
    {
        return _storyPhotos.Values.Where(x => x.Unlocked);
    }

    /// <summary>
    /// Changes nothing: returns true when at least one area is already unlocked. For example, areas
    /// {a: locked, b: unlocked} give true, and an empty catalog gives false.
    /// </summary>
    public bool UnlockAnyAnimalArea()
    {
        return _animalAreas.Count(x => x.Value.Unlocked == true) != 0;
    }

    /// <summary>
    /// Each fragment goes through UnlockPhotoFragment, so a save is requested once per fragment;
    /// five fragments cause five saves.
    /// </summary>
    public void UnlockPhotoFragments(IEnumerable<PhotoFragment> photoFragments)
    {
        foreach (var item in photoFragments)
        {
            UnlockPhotoFragment(item);
        }
    }

    public PhotoFragment GetRandomPhotoFragment()
    {
        if (_lockedFragments == null)
        {
            InitLockedFragmentsPool();
        }

        // The int overload of UnityEngine.Random.Range excludes the upper bound, so with 3 locked
        // fragments the index is 0, 1 or 2; with none, null is returned instead of indexing an
        // empty list.
        var lockedCount = _lockedFragments.Count;

        return lockedCount > 0 ? _lockedFragments[UnityEngine.Random.Range(0, lockedCount)] : null;
    }

	/// <summary>
	/// Marks the fragment unlocked, drops it from the locked pool so it cannot be drawn again, then
	/// saves. It expects the pool to exist already, as GetRandomPhotoFragment creates it; a
	/// fragment that is not in the pool leaves the pool unchanged.
	/// </summary>
	public void UnlockPhotoFragment(PhotoFragment photoFragment)
	{
		photoFragment.Unlocked = true;
		_lockedFragments.Remove(photoFragment);
		MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
	}

    public void UnlockJournalFriend(string id)
    {
        JournalFriend friend;
        // Unknown ids are skipped without notice; the save below runs either way.
        if (_friends.TryGetValue(id, out friend))
        {
            friend.Unlocked = true;
        }
        MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
    }

    /// <summary>
    /// Same pattern as UnlockJournalFriend: an unknown id changes nothing, but the save still runs.
    /// </summary>
    public void UnlockStoryPhoto(string id)
    {
        StoryPhoto photo;
        if (_storyPhotos.TryGetValue(id, out photo))
        {
            photo.Unlocked = true;
        }
        MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
    }

    public void UnlockAnimalArea(string id)
    {
        JournalAnimalArea area;
        if (_animalAreas.TryGetValue(id, out area))
        {
            area.Unlocked = true;
        }
        MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
    }

    /// <summary>
    /// Adds an area that is already unlocked. If the id exists, the existing entry stays as it is,
    /// even when it is locked, and no save is requested.
    /// </summary>
    public void AddAnimalArea(string id)
    {
        JournalAnimalArea newAnimalArea = new JournalAnimalArea();
        newAnimalArea.Id = id;
        newAnimalArea.Unlocked = true;
        if (!_animalAreas.ContainsKey(newAnimalArea.Id))
        {
            _animalAreas.Add(newAnimalArea.Id, newAnimalArea);
        }
    }

    /// <summary>
    /// Returns false when the asset is missing or parsing throws. After a throw, sections read
    /// before the error stay loaded and the section being read may be only partly filled.
    /// </summary>
    public bool ReadXml()
    {
        TextAsset xmlTextAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, XML_NAME);
        if (!xmlTextAsset)
        {
            Debug.Log("Problem loading journal XML");
            return false;
        }

        MemoryStream memStrem = new MemoryStream(xmlTextAsset.bytes);

        XmlReader reader = XmlReader.Create(memStrem);

        try
        {

            // Puts the reader on the root element so the Read loop below walks every descendant
            // element; it acts only on the four section names and passes over other elements.
            reader.MoveToContent();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "story":
                            // ReadSubtree limits the section reader to this element and its
                            // children, so ReadToFollowing cannot run on into the photo elements
                            // of the next section.
                            XmlReader storyReader = reader.ReadSubtree();
                            storyReader.MoveToContent();
                            // Clearing first means a repeated section replaces the earlier one
                            // rather than merging with it.
                            _storyPhotos.Clear();
                            while (storyReader.ReadToFollowing("photo"))
                            {
                                StoryPhoto newPhoto = new StoryPhoto();
                                newPhoto.Id = storyReader.GetAttribute("id");
                                // Convert.ToBoolean returns false for a missing (null) attribute.
                                // Text other than true or false, in any case, throws
                                // FormatException and ends parsing through the catch below.
                                newPhoto.Unlocked = Convert.ToBoolean(storyReader.GetAttribute("unlocked"));
                                newPhoto.TextKey = storyReader.GetAttribute("textkey");
                                if (!_storyPhotos.ContainsKey(newPhoto.Id))
                                {
                                    _storyPhotos.Add(newPhoto.Id, newPhoto);
                                }
                            }
                            break;
                        case "friends":
                            XmlReader friendsReader = reader.ReadSubtree();
                            friendsReader.MoveToContent();
                            _friends.Clear();
                            // Friend entries are also stored as photo elements, with their two
                            // sprite names as attributes.
                            while (friendsReader.ReadToFollowing("photo"))
                            {
                                JournalFriend newFriend = new JournalFriend();
                                newFriend.Id = friendsReader.GetAttribute("id");
                                newFriend.Unlocked = Convert.ToBoolean(friendsReader.GetAttribute("unlocked"));
                                newFriend.LockedSprite = friendsReader.GetAttribute("lockedsprite");
                                newFriend.UnlockedSprite = friendsReader.GetAttribute("unlockedsprite");
                                if (!_friends.ContainsKey(newFriend.Id))
                                {
                                    _friends.Add(newFriend.Id, newFriend);
                                }
                            }
                            break;
                        case "animalareas":
                            XmlReader animalAreasReader = reader.ReadSubtree();
                            animalAreasReader.MoveToContent();
                            _animalAreas.Clear();
                            while (animalAreasReader.ReadToFollowing("area"))
                            {
                                JournalAnimalArea newArea = new JournalAnimalArea();
                                newArea.Id = animalAreasReader.GetAttribute("id");
                                newArea.Unlocked = Convert.ToBoolean(animalAreasReader.GetAttribute("unlocked"));
                                if (!_animalAreas.ContainsKey(newArea.Id))
                                {
                                    _animalAreas.Add(newArea.Id, newArea);
                                }
                            }
                            break;
                        case "historicalphotos":
                            XmlReader historicalPhotosReader = reader.ReadSubtree();
                            historicalPhotosReader.MoveToContent();
                            _historicalPhotos.Clear();
                            while (historicalPhotosReader.ReadToFollowing("photo"))
                            {
                                HistoricalPhoto newPhoto = new HistoricalPhoto();
                                newPhoto.Id = historicalPhotosReader.GetAttribute("id");
                                // A per-photo subtree keeps the fragment search inside this photo,
                                // so fragments of the next photo are not attached to this one.
                                XmlReader photoReader = historicalPhotosReader.ReadSubtree();
                                while (photoReader.ReadToFollowing("fragment"))
                                {
                                    PhotoFragment newFragment = new PhotoFragment();
                                    newFragment.Id = photoReader.GetAttribute("id");
                                    newFragment.SpriteName = photoReader.GetAttribute("spritename");
                                    // Convert.ToInt32 turns a missing attribute into 0 and throws
                                    // on non-numeric text; for example, width="12px" aborts the
                                    // whole read.
                                    newFragment.Size = new FragmentSize {
                                        Width = Convert.ToInt32(photoReader.GetAttribute("width")),
                                        Height = Convert.ToInt32(photoReader.GetAttribute("height"))
                                    };
                                    newFragment.PointX = Convert.ToInt32(photoReader.GetAttribute("pointx"));
                                    newFragment.PointY = Convert.ToInt32(photoReader.GetAttribute("pointy"));
                                    newFragment.Rotated = Convert.ToBoolean(photoReader.GetAttribute("rotated"));
                                    newFragment.Unlocked = Convert.ToBoolean(photoReader.GetAttribute("unlocked"));
                                    // Each fragment keeps its parent photo id, which
                                    // PhotoFragment.Sprite uses to build the asset folder path.
                                    newFragment.HistoricalPhotoId = newPhoto.Id;
                                    newPhoto.fragments.Add(newFragment);
                                }
                                // A duplicate photo id is dropped together with all the fragments
                                // just read for it.
                                if (!_historicalPhotos.ContainsKey(newPhoto.Id))
                                {
                                    _historicalPhotos.Add(newPhoto.Id, newPhoto);
                                }
                            }
                            break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            return false;
        }
        finally
        {
            // Runs on success, on failure and on the early return inside catch alike.
            reader.Close();
            memStrem.Close();
        }

        return true;
    }

    /// <summary>
    /// Only turns areas on: saved ids that are not in the catalog are ignored, and areas missing
    /// from the list keep the state the XML gave them. It must run after ReadXml, because ReadXml
    /// clears and refills the areas.
    /// </summary>
    public void ApplyAreaProgress(List<string> areaProgress)
    {
        foreach (var progressItem in areaProgress)
        {
            if (_animalAreas.ContainsKey(progressItem))
            {
                _animalAreas[progressItem].Unlocked = true;
            }
        }
    }

	/// <summary>
	/// The same unlock-only rule applies to story photos and friends. historicalProgress is keyed
	/// by historical photo id, and each matching photo gets its list through its own ApplyProgress;
	/// unknown photo ids are skipped. No save is requested here.
	/// </summary>
	public void ApplyProgress(List<string> storyProgress, List<string> friendsProgress, Dictionary<string, List<string>> historicalProgress)
	{
		foreach(var progressItem in storyProgress)
		{
			if(_storyPhotos.ContainsKey(progressItem))
			{
				_storyPhotos[progressItem].Unlocked = true;
			}
		}

		foreach(var progressItem in friendsProgress)
		{
			if(_friends.ContainsKey(progressItem))
			{
				_friends[progressItem].Unlocked = true;
			}
		}

		foreach(var progressItem in historicalProgress)
		{
            if (_historicalPhotos.ContainsKey(progressItem.Key))
            {
                _historicalPhotos[progressItem.Key].ApplyProgress(progressItem.Value);
            }			
		}
	}

    /// <summary>
    /// Collects every fragment whose Unlocked flag is false, across all historical photos.
    /// Fragments that are later unlocked by any path other than UnlockPhotoFragment stay in the
    /// pool.
    /// </summary>
    private void InitLockedFragmentsPool()
    {
        _lockedFragments = new List<PhotoFragment>();
        foreach (var photo in _historicalPhotos.Values)
        {
            foreach (var fragment in photo.fragments)
            {
                if (!fragment.Unlocked)
                {
                    _lockedFragments.Add(fragment);
                }
            }
        }
    }
}
