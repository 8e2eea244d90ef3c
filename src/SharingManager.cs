/*
 * A persistent singleton for sharing content. It can send an image file and text through the
 * Android share chooser, share a link on Facebook, or post a PNG to the Facebook photo endpoint.
 * Each public entry point starts a coroutine. The native path sets isProcessing and waits for the
 * application to regain focus before clearing it and invoking the caller's callback. GetScreenShot
 * renders a camera into a PNG under persistentDataPath, which Share can attach by the same
 * relative path, and passes the reloaded texture to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Facebook.Unity;
using TMPro;

/// <summary>
/// Wrapper class for sharing with native popup and Facebook
/// </summary>
public class SharingManager : MonoSingleton<SharingManager>
{
    #region Public variables

    public SharingSettings settings;
    public OpenGraphSharingSettings ogSettings;

    /// <summary>
    /// Set from the start of a native share until focus returns; while it is set, a new share skips
    /// the intent entirely.
    /// </summary>
    public bool isProcessing;
    /// <summary>
    /// Mirrors the last OnApplicationFocus value; SharingCoroutine waits on it to know the share UI
    /// has been left.
    /// </summary>
    public bool isFocus;

    #endregion

    #region MonoBehaviour's methods

    protected override void Init()
    {
        base.Init();
        // Kept across scene loads so the focus flag and running share coroutines persist.
        DontDestroyOnLoad( gameObject );

        settings = AssetBundlesLoader.Instance.GetSharingSettings();
        ogSettings = AssetBundlesLoader.Instance.GetOGSharingSettings();
    }

    private void OnApplicationFocus( bool focus )
    {
        isFocus = focus;
    }

    #endregion

    #region Sharing

    /// <summary>
    /// Share text with Android/IOS native sharing popup
    /// </summary>
    public void Share( string title = "", string subject = "", string body = "", string path = "", UnityAction onFocusBack = null )
    {
        StartCoroutine( SharingCoroutine( title, subject, body, path, onFocusBack ) );
    }

    /// <summary>
    /// Waits one end-of-frame before checking the guard. In the editor the intent is skipped, but
    /// the focus wait and the callback still run.
    /// </summary>
    private IEnumerator SharingCoroutine( string title, string subject, string body, string path, UnityAction onFocusBack )
    {
        yield return new WaitForEndOfFrame();

        if ( !isProcessing )
        {
            isProcessing = true;

            if ( !Application.isEditor )
            {
                // Builds an ACTION_SEND intent through JNI.
                AndroidJavaClass intentclass = new AndroidJavaClass( "android.content.Intent" );
                AndroidJavaObject intentobj = new AndroidJavaObject( "android.content.Intent" );
                intentobj.Call<AndroidJavaObject>( "setAction", intentclass.GetStatic<string>( "ACTION_SEND" ) );

                AndroidJavaClass uriClassObj = new AndroidJavaClass( "android.net.Uri" );
                AndroidJavaObject fileObj = new AndroidJavaObject( "java.io.File", GetFullPath( path ) );
                // If the file is missing, no chooser is started, but the coroutine still waits for
                // focus before clearing isProcessing.
                bool fileExist = fileObj.Call<bool>( "exists" );
                Debug.Log( "File exist : " + fileExist );
                if ( fileExist )
                {
                    AndroidJavaObject uriObj = uriClassObj.CallStatic<AndroidJavaObject>( "fromFile", fileObj );

                    intentobj.Call<AndroidJavaObject>( "putExtra", intentclass.GetStatic<string>( "EXTRA_STREAM" ), uriObj );
                    // The body text gets the app link appended on a new line.
                    intentobj.Call<AndroidJavaObject>( "putExtra", intentclass.GetStatic<string>( "EXTRA_TEXT" ), body + "\nhttps://fb.me/YOUR_APP_LINK_ID" );
                    intentobj.Call<AndroidJavaObject>( "putExtra", intentclass.GetStatic<string>( "EXTRA_SUBJECT" ), subject );

                    // The MIME type is fixed to PNG, the format GetScreenShot writes.
                    intentobj.Call<AndroidJavaObject>( "setType", "image/png" );

                    // createChooser is a static Intent method; calling it on the instance object
                    // still calls the static method, with title as the chooser caption.
                    AndroidJavaObject chooser = intentobj.CallStatic<AndroidJavaObject>( "createChooser", intentobj, title );

                    AndroidJavaClass unity = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
                    AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>( "currentActivity" );
                    currentActivity.Call( "startActivity", chooser );
                }
            }

            // isProcessing stays set until isFocus is true again, so only one native share runs at
            // a time.
            yield return new WaitUntil( () => isFocus );
            isProcessing = false;
        }

        // Called in every case, including when this call was skipped because another share was
        // still in progress.
        EventHelper.SafeCall( onFocusBack );
    }

    #endregion

    #region Facebook

    public void ShareToFaceBook( string link, FacebookDelegate<IShareResult> callback = null )
    {
        StartCoroutine( ShareToFacebookCoroutine( link, callback ) );
    }

    /// <summary>
    /// Starts a windowless login, then polls FB.IsLoggedIn each frame; if login never succeeds, the
    /// share is never sent.
    /// </summary>
    private IEnumerator ShareToFacebookCoroutine( string link, FacebookDelegate<IShareResult> callback = null )
    {
        FacebookActions.LoginToFbWithInternetCheckingWithoutWindow( FacebookActions.FbLoginRewardedType.None );
        yield return new WaitUntil( () => FB.IsLoggedIn );

        // link must be an absolute URI string, because the Uri constructor throws otherwise.
        Uri uri = new Uri( link );
        FB.ShareLink( uri, string.Empty, string.Empty, null, callback );
    }

    public void PostToFaceBook( string contentTitle, string contentDescription, string path, Texture2D texture, FacebookDelegate<IGraphResult> callback = null )
    {
        StartCoroutine( PostToFacebookCoroutine( contentTitle, contentDescription, path, texture, callback ) );
    }

    /// <summary>
    /// Encodes the texture as PNG and uploads it as the multipart field "image", with path as the
    /// file name and the description plus app link as the message.
    /// </summary>
    private IEnumerator PostToFacebookCoroutine( string contentTitle, string contentDescription, string path, Texture2D texture, FacebookDelegate<IGraphResult> callback )
    {
        yield return new WaitForEndOfFrame();

        byte[] bytes = texture.EncodeToPNG();
        WWWForm form = new WWWForm();
        form.AddBinaryData( "image", bytes, path, "image/png" );
        form.AddField( "message", contentDescription + "\nhttps://fb.me/YOUR_APP_LINK_ID" );

        // Requests publish permission, then blocks on FB.IsLoggedIn before calling the Graph API.
        FB.LogInWithPublishPermissions( new List<string>() { "publish_actions" } );

        yield return new WaitUntil( () => FB.IsLoggedIn );

        FB.API( "me/photos", HttpMethod.POST, callback, form );
    }

    /// <summary>
    /// The explicit values are what SharingSettings and OpenGraphSharingSettings entries store and
    /// are matched against.
    /// </summary>
    public enum SharingType
    {
        Match3 = 0,
        Zoo = 1,
        Location = 2,
        Enclosure = 3
    }

    #endregion

    #region Screen Capture

    /// <summary>
    /// A relative path resolves under persistentDataPath; an absolute path argument makes
    /// Path.Combine return it unchanged.
    /// </summary>
    public string GetFullPath( string path )
    {
        return Path.Combine( Application.persistentDataPath, path );
    }

    /// <summary>
    /// Must run as a coroutine, because rendering and ReadPixels happen only after the end-of-frame
    /// yield.
    /// </summary>
    public IEnumerator GetScreenShot( string path, Camera camera, bool enableCamera = false, UnityAction<Texture2D> texture = null )
    {
        yield return new WaitForEndOfFrame();

        string fullpath = GetFullPath( path );
        if ( File.Exists( fullpath ) )
        {
            File.Delete( fullpath );
        }

        // The render target is screen-sized with a 24-bit depth buffer. ReadPixels copies from the
        // active RenderTexture, so the camera's output is captured rather than the back buffer.
        var rt = new RenderTexture( Screen.width, Screen.height, 24 );

        camera.targetTexture = rt;
        camera.Render();
        RenderTexture.active = rt;

        var screenShot = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );

        screenShot.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0 );
        // The active texture and the camera target are both reset before rt is destroyed, so the
        // camera renders to the screen again.
        RenderTexture.active = null;

        camera.targetTexture = null;
        Destroy( rt );

        byte[] bytes = screenShot.EncodeToPNG();
        Destroy( screenShot );
        File.WriteAllBytes( fullpath, bytes );

        // The camera's enabled state is set afterwards from enableCamera, so a dedicated capture
        // camera can be switched off.
        camera.enabled = enableCamera;

        // The PNG is reloaded from disk, so the callback receives a new texture, not the destroyed
        // screenShot.
        yield return StartCoroutine( GetTexture( fullpath, texture ) );
    }

    public IEnumerator GetTexture( string path, UnityAction<Texture2D> texture )
    {
        WWW www = new WWW( "file://" + path );

        yield return www;

        EventHelper.SafeCall( texture, www.texture );
    }

    #endregion

    public void TryShowFue()
    {
        
    }
}
