/*
 * List element for one friend. It shows the name, downloads the friend's picture into a runtime
 * sprite, and switches between two groups of objects for its active and inactive look.
 * OnButtonClick flips the state, and Check sets it directly.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIFriend : UIObject<Friend>
{
    public Image iconImage;
    public TMP_Text nameTextElement;
    public List<GameObject> activeStatus = new List<GameObject>();
    public List<GameObject> inActiveStatus = new List<GameObject>();
    public bool Active = true;
    /// <summary>
    /// Texture and sprite built at runtime, owned by this element and destroyed by ReleaseImage.
    /// </summary>
    private Sprite loadedSprite;

    private void ReleaseImage()
    {
        if (loadedSprite != null)
        {
            // Both were created with new Texture2D and Sprite.Create, so they must be destroyed
            // explicitly to free their memory.
            Destroy(loadedSprite.texture);
            Destroy(loadedSprite);
        }
        loadedSprite = null;
    }

    private void OnDestroy()
    {
        ReleaseImage();
    }

    protected override void OnOriginSet()
    {
        nameTextElement.text = Origin.UserInfo.Name;
        // Each new origin starts its own download.
        StartCoroutine(GetUserImage());
    }

    public void OnButtonClick()
    {
        Active = !Active;

        foreach (var obj in activeStatus)
        {
            obj.SetActive(Active);
        }

        foreach (var obj in inActiveStatus)
        {
            obj.SetActive(!Active);
        }
    }

    public void Check(bool op)
    {
        Active = op;

        foreach (var obj in activeStatus)
        {
            obj.SetActive(op);
        }

        foreach (var obj in inActiveStatus)
        {
            obj.SetActive(!op);
        }
    }
    
    private IEnumerator GetUserImage()
    {
        var req = UnityWebRequest.Get(Origin.UserInfo.PictureUrl);
        yield return req.Send();

        if (req.isError)
        {
            Debug.LogFormat("Error: {0}", req.error);
        }
        else
        {
            // 404 and 403 responses are logged and leave the current icon in place.
            if (req.responseCode == 404 || req.responseCode == 403)
            {
                Debug.LogFormat("Error: {0}", req.responseCode);
                req.Dispose();
                yield break;
            }
            
            // LoadImage replaces the size and format with the downloaded image's, so the 192 by
            // 192 DXT1 setup only holds until the image loads. The sprite rect then uses the real
            // width and height.
            var texture = new Texture2D(192, 192, TextureFormat.DXT1, false);
            texture.LoadImage(req.downloadHandler.data);
            // The previous picture is released only once a new one is ready.
            ReleaseImage();
            loadedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            iconImage.sprite = loadedSprite;
        }

        req.Dispose();
    }
}
