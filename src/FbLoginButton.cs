/*
 * Facebook login reminder button that stays hidden and inert until the reminder event fires. It
 * then shows itself, listens for login results and destroys itself after the lifetime set in game
 * settings. A successful login hides it early, and OnDestroy removes both handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class FbLoginButton : MonoBehaviour
{
    [SerializeField] private FacebookActions.FbLoginRewardedType _rewardedType;
    
    private Button _button;
    private Image _image;
    /// <summary>
    /// Records whether OnFbLogin was subscribed, so OnDestroy removes only a handler that was
    /// actually added.
    /// </summary>
    private bool _isSubscridedToFbCb;
    
    private void Awake()
    {
        _button = GetComponent<Button>();
        _image = GetComponent<Image>();
        FacebookActions.OnCallFbReminder += ActivateButton;
        _button.enabled = false;
        _image.enabled = false;
    }

    public void ClickButtonAction()
    {
        FacebookActions.LoginToFbWithInternetChecking(_rewardedType);
    }

    public void ActivateButton()
    {
        _button.enabled = true;
        _image.enabled = true;
        _isSubscridedToFbCb = true;
        FacebookActions.OnFbLogin += FbLoginCallBack;
        var time = ResourceManager.GetGameSettings().facebook_reminder_button_lifetime;
        // Destroys the object after the configured lifetime, counted from when the reminder fired.
        Destroy(gameObject, time);
    }

    public void FbLoginCallBack(bool succes)
    {
        if (succes)
        {
            gameObject.SetActive(false);
        }
    }
    
    private void OnDestroy()
    {
        FacebookActions.OnCallFbReminder -= ActivateButton;
        if (_isSubscridedToFbCb)
        {
            FacebookActions.OnFbLogin -= FbLoginCallBack;
        }
    }
}
