/*
 * Shows one lives request from a sender: the name, labels and button text chosen by whether the
 * request is a gift, and the sender's picture fetched from a URL. Setting the origin fills the
 * texts and starts the download coroutine. A successful download replaces any sprite made earlier,
 * and the sprite and its texture are destroyed when replaced or when the object is destroyed.
 * Clicks go to the request's OnItemClick callback with this item, and SetInteractable dims the
 * item and shows a wait icon while it is disabled.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIRequestItem : UIObject<RequestInfo>
{
    public Image iconImage;
    public TMP_Text OperationTextElement;
    public TMP_Text NameTextElement;
    public TMP_Text BtnTextElement;
    public CanvasGroup canvasGroup;
    public GameObject  waitIcon;

    public UILivesInboxContainer InboxContainer { get; set; }

    private Sprite loadedSprite;
    
    protected override void OnOriginSet()
    {
        NameTextElement.text = Origin.Sender.Name;
        // Gift requests get accept texts; every other request type gets send texts.
        if (Origin.Type == RequestInfo.RequestType.Gift)
        {
            BtnTextElement.text = Language.Get("LivesInbox.Accept", "Facebook");
            OperationTextElement.text = Language.Get("LivesInbox.ItemAcceptLabel", "Facebook");
        }
        else
        {
            BtnTextElement.text = Language.Get("LivesInbox.Send", "Facebook");
            OperationTextElement.text = Language.Get("LivesInbox.ItemSendLabel", "Facebook");
        }
        StartCoroutine(GetUserImage());
    }

    public virtual void OnButtonClick()
    {
        Origin.OnItemClick.Invoke(this);
    }
    
    IEnumerator GetUserImage()
    {
        var req = UnityWebRequest.Get(Origin.Sender.PictureUrl);
        yield return req.Send();
        // isError covers network failures; HTTP error codes still arrive as a response and are
        // checked below.
        if (req.isError)
        {
            Debug.LogFormat("Error: {0}", req.error);
        }
        else
        {
            // Only 404 and 403 are treated as failures; other codes go on to decoding.
            if (req.responseCode == 404L || req.responseCode == 403L)
            {
                Debug.LogFormat("Error: {0}", req.responseCode);
                req.Dispose();
                yield break;
            }
            // The previous sprite and texture are freed before building a new one, so repeated
            // downloads don't pile up textures.
            ReleaseImage();
            Texture2D texture = new Texture2D(128, 128, TextureFormat.DXT1, false);
            // LoadImage resizes the texture to the decoded image, which is why the sprite rect
            // reads width and height after loading.
            texture.LoadImage(req.downloadHandler.data);
            loadedSprite = Sprite.Create(texture, new Rect(0f, 0f, (float) texture.width, (float) texture.height), new Vector2(0.5f, 0.5f));
            iconImage.sprite = loadedSprite;
        }
        req.Dispose();
    }

    private void ReleaseImage()
    {
        if (loadedSprite != null)
        {
            // Textures and sprites created at runtime are not freed with the GameObject, so both
            // are destroyed explicitly.
            Destroy(loadedSprite.texture);
            Destroy(loadedSprite);
        }
        loadedSprite = null;
    }

    private void OnDestroy()
    {
        ReleaseImage();
    }

    public void SetInteractable(bool value)
    {
        canvasGroup.interactable = value;
        // Disabled items drop to the shared not-interactable alpha and show waitIcon; enabling
        // restores full alpha and hides it.
        canvasGroup.alpha = value ? 1 : UIConstants.NOT_INTERACTABLE_ALPHA;
        waitIcon.SetActive(!value);
    }
}
