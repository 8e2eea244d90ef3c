/*
 * Popup offering a coin reward for logging in with Facebook; the reward amount is read from game
 * settings each time it opens.
 */
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;

public class UIFacebookloginPopUp : UIBaseWindow
{
    [SerializeField] private TextMeshProUGUI _rewardMoneyLabel;

    private bool _needShowButton;
    
    public override void OpenWindow(object paramsData)
    {
        // Only a bool argument sets the flag; any other value keeps the previous one.
        if (paramsData is bool)
        {
            _needShowButton = (bool) paramsData;
        }
        
        OpenWindow();
    }
    
    public override void OpenWindow()
    {
        base.OpenWindow();
        
        _rewardMoneyLabel.text = ResourceManager.GetGameSettings().facebook_login_reward_coins.ToString();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape behaves like the close button.
        ClickCloseButton();
    }

    public void FbLoginButtonAction()
    {
        FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.RewardedCoins);
        CloseWindow();
    }

    public void ClickCloseButton()
    {
        // Dismissing clears the pending login callback, unlike the login button, which closes
        // directly.
        FacebookActions.ClearInternalFbCallBack();
        CloseWindow();
    }

    public override void CloseWindow()
    {
        // When flagged on open, the reminder callback runs before the window closes, whether it
        // closes by login or by dismissal.
        if (_needShowButton)
        {
            FacebookActions.CallFbReminderCb();
        }
        
        base.CloseWindow();
    }
}
