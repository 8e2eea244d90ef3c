/*
 * Keeps one view per photo fragment, keyed by fragment Id. Fragments not yet contained are added,
 * then Foreach repositions and redraws the views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPhotoFragmentsContainer : UIContainer<UIPhotoFragment, PhotoFragment>
{
    protected override string GetKey(PhotoFragment origin)
    {
        return origin.Id;
    }

    public void UpdateContainer(IEnumerable<PhotoFragment> fragments)
    {
        foreach (PhotoFragment photoFragment in fragments)
        {
            if (!Contains(photoFragment))
            {
                Add(photoFragment);
            }
        }
        Foreach(x => { x.UpdateFragment(); });
    }
}
