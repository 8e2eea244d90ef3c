/*
 * Offers to skip a quest's timer. The short OpenPopup looks up title and description texts for
 * that quest, falls back to common ones, and passes them to the full overload. The full overload
 * stores the quest, starts a per-tick update of remaining time and skip price, and shows the
 * quest's speed-up character. Accepting asks the quest to skip its timer. On success the popup
 * closes as Accepted; otherwise the bank popup opens and this one stays open.
 */
using System;
 using Assets.Scripts.Quests;

using TMPro;

using UnityEngine;

using Object = UnityEngine.Object;

public class UISpeedUpPopup : UIPopupWindow
{
    public TMP_Text titleTextElement;
    public TMP_Text descriptionTextElement;
    public TMP_Text timerTextElement;
    public TMP_Text buttonTextElement;
    public TMP_Text skipPriceTextElement;
    public UIUpdater timerUpdater;

    public Transform characterImageRoot;

    private Quest _targetQuest;
    private string _prevCharacterImageName;
    private GameObject _goCharacterImage;


    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest targetQuest)
    {
        string titleTextId = $"{targetQuest.Id}.SpeedUpPopup.Title";
        // Example: for quest id "Q1", the key "Q1.SpeedUpPopup.Title" is used when the Quests
        // table has it; otherwise the shared "SpeedUpPopup.Title" from Common is used.
        string titleText = Language.Has(titleTextId, "Quests") ? Language.Get(titleTextId, "Quests") : Language.Get("SpeedUpPopup.Title", "Common");
        string descriptionTextId = $"{targetQuest.Id}.SpeedUpPopup.Text";
        string descriptionText = Language.Has(descriptionTextId, "Quests") ? Language.Get(descriptionTextId, "Quests") : Language.Get("SpeedUpPopup.Text", "Common");
        string buttonText = Language.Get("SpeedUpPopup.ButtonText", "Common");

        OpenPopup(callback, targetQuest, titleText, descriptionText, buttonText);
    }

    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest targetQuest, string titleText, string descriptionText, string buttonText)
    {
        OpenPopup(callback);
        // _targetQuest must be set before the updater and the image refresh, because both read it.
        _targetQuest = targetQuest;
        titleTextElement.text = titleText;
        descriptionTextElement.text = descriptionText;
        buttonTextElement.text = buttonText;
        timerUpdater.StartUpdater(UpdateTimer);
        UpdateCharacterImage();
    }

    public void OnAcceptButtonClick()
    {
        var success = _targetQuest.SkipTimer();

        if (success)
        {
            CloseWindow(new PopupCallbackParameters
            {
                    CallbackType = PopupCallbackType.Accepted
            });
        }
        else
        {
            UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            // The bank popup opens with an empty callback, so nothing happens here when it closes.
            bankPopup.OpenPopup(x => {
            });
        }
    }


    private void UpdateTimer()
    {
        int secondsToFinish = _targetQuest.GetRemainingTime();
        // At zero or below, the last shown time stays; the price is still refreshed on every tick.
        if (secondsToFinish > 0)
        {
            timerTextElement.text = TextUtils.SecondsToText(secondsToFinish);
        }
        int skipPrice = _targetQuest.GetSkipPrice();
        skipPriceTextElement.text = skipPrice.ToString();
    }

    private void UpdateCharacterImage()
    {
        // A quest without a speed-up character clears any image left from an earlier quest.
        if (string.IsNullOrEmpty(_targetQuest.SpeedupCharacter))
        {
            RemovePreviousCharacterImage();

            return;
        }
        if (_targetQuest.SpeedupCharacter.Equals(_prevCharacterImageName)) return;
        RemovePreviousCharacterImage();

        // Loaded from the "commonresources" bundle under DialoguePrefabs. If it is missing, the
        // root stays empty because the old image was already removed.
        var characterImagePrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("commonresources", "DialoguePrefabs", _targetQuest.SpeedupCharacter, "prefab", false);
        if (characterImagePrefab == null)
        {
            return;
        }

        _goCharacterImage = Object.Instantiate(characterImagePrefab);
        // Parented with worldPositionStays false, so it takes its position from the root's space.
        _goCharacterImage.transform.SetParent(characterImageRoot, false);

        SetCharacterImageDirty();
    }

    private void RemovePreviousCharacterImage()
    {
        if (_goCharacterImage != null)
        {
            Object.Destroy(_goCharacterImage);
            _goCharacterImage = null;
        }
    }

    private void SetCharacterImageDirty()
    {
        // Turning the root off and on again makes Unity run the disable and enable callbacks on
        // the root and its new child.
        characterImageRoot.gameObject.SetActive(false);
        characterImageRoot.gameObject.SetActive(true);
    }
}
