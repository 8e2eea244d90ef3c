/*
 * Base window for sharing a picture with text. SetData stores the title, subject, body, file path
 * and optional texture. The share buttons pass these values to the SharingManager singleton, and
 * its callbacks end in OnCloseWindow. The open and close hooks are empty here, so subclasses can
 * add animation or navigation.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShareWindow : UIBaseWindow
{

    public Image mainImage;

    [HideInInspector]
    public string title;
    [HideInInspector]
    public string subject;
    [HideInInspector]
    public string body;
    [HideInInspector]
    public string path;
    [HideInInspector]
    public Texture2D texture;

    public override void OpenWindow()
    {
        base.OpenWindow();

        OnOpenWindow();
    }

    /// <summary>
    /// After the base escape handling, the close hook runs too, so a subclass can clean up.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        base.TryCloseWindowByEscapeButton();

        OnCloseWindow();
    }

    /// <summary>
    /// SetData must be called before either button is used, because the buttons send whatever these
    /// fields hold. The texture is used only by the Facebook post.
    /// </summary>
    public virtual void SetData(string title, string subject, string body, string path, Texture2D texture = null)
    {
        this.title = title;
        this.subject = subject;
        this.body = body;
        this.path = path;
        this.texture = texture;
    }

    protected virtual void OnOpenWindow()
    {
    }

    protected virtual void OnCloseWindow()
    {
    }

    public virtual void OnShareButtonAction()
    {
        MonoSingleton<SharingManager>.Instance.Share(title, subject, body, path, OnShareCallback);
    }

    public virtual void OnPostToFacebookButtonAction()
    {
        MonoSingleton<SharingManager>.Instance.PostToFaceBook(title, body, path, texture, OnPostToFacebookCallback);
    }

    protected virtual void OnShareCallback()
    {
        OnCloseWindow();
    }

    /// <summary>
    /// The Graph result is ignored, so the window closes whether the post succeeded or failed.
    /// </summary>
    protected virtual void OnPostToFacebookCallback(IGraphResult result)
    {
        OnCloseWindow();
    }
}
