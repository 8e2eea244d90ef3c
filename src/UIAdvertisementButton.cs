/*
 * Rewarded-advert button that is visible only while the advertisement manager has an advert of its
 * play type ready. A click plays the advert when the game server reports being online, and
 * otherwise opens the lost-connection popup. While enabled, it listens for completed rewards,
 * rechecks its visibility and passes the reward to the try-level-again window if that window is
 * found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdvertisementButton : MonoBehaviour
{
    public PlayType         playType;
    public Button           button;
    
    /// <summary>
    /// The playType argument is not checked, so a completed reward of any type triggers this.
    /// </summary>
    private void OnCompleteVideo(PlayType playType)
    {
        ActivateButton();

        UITryLevelAgainWindow popup = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");

        if(popup)
        {
            popup.ButtonAdvertisementAction();
        }
    }

    private void ActivateButton()
    {
        // The button stays hidden until an advert of this play type is ready.
        button.gameObject.SetActive(MonoSingleton<AdvertisementManager>.Instance.IsReadyByType(playType));
    }

    public void OnShowButtonClick()
    {
        if (GameServer.Instance.IsOnline())
        {
            MonoSingleton<AdvertisementManager>.Instance.Show(playType);    
        }
        else
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(x =>
            {

            });
        }
    }
    
    public void OnShowButtonClick(string placement)
    {
        if (GameServer.Instance.IsOnline())
        {
            MonoSingleton<AdvertisementManager>.Instance.Show(playType, placement);    
        }
        else
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(x =>
            {

            });
        }
    }

    private void OnEnable()
    {
        ActivateButton();
        MonoSingleton<AdvertisementManager>.Instance.OnRewardComplete += OnCompleteVideo;
    }

    private void OnDisable()
    {
        // Skips unsubscribing when no manager instance exists.
        if (MonoSingleton<AdvertisementManager>.HasInstance)
        {
            MonoSingleton<AdvertisementManager>.Instance.OnRewardComplete -= OnCompleteVideo;    
        }
    }
}
