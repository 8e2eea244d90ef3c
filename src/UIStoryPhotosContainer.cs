/*
 * Syncs pooled photo views with the journal's photos, using each photo's Id as the key. It adds
 * views for new photos and refreshes every listed photo, so lock changes appear on existing views
 * too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIStoryPhotosContainer : UIContainerWithPool<UIStoryPhoto, StoryPhoto>
{
    protected override string GetKey(StoryPhoto origin)
    {
        return origin.Id;
    }

    public void UpdateContainer()
    {
        IEnumerable<StoryPhoto> storyPhotos = GameController.Instance.Journal.GetAllStoryPhotos();
        foreach (var storyPhoto in storyPhotos)
        {
            if (!Contains(storyPhoto))
            {
                Add(storyPhoto);
            }
            GetByOrigin(storyPhoto).UpdateImage();
        }
    }
}
