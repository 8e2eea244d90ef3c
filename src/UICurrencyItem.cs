/*
 * One currency entry in the UI. It shows an amount, picks its icon from the currency settings by
 * the currency's numeric value, and exposes hooks for the button, the icon, an animator flag,
 * canvas order and particle effects.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICurrencyItem : MonoBehaviour
{
    public SoftCurrencyType type;
    public TextMeshProUGUI text;
    public Button currencyButton;
    public Image currencyImage;
    public Transform rewardedAnimation;
    public GameObject effects;
    public bool mainCurrency;
    public Canvas currencyImageCanvas;
    public Animator currenctAnimator;
    [SerializeField] private ParticleSystem[] particls;

    private const string ActionAnimation = "action";

    public void SetText(string textValue)
    {
        // The main currency shows the plain value; others get a plus sign, so "5" becomes "+5".
        text.text = mainCurrency ? textValue : ("+" + textValue);
    }


    /// <summary>
    /// Changes only the icon and keeps type, unlike SetType.
    /// </summary>
    public void SetImage(SoftCurrencyType type)
    {
        SetImage((int)type);
    }
    
    public void SetType(SoftCurrencyType type)
    {
        this.type = type;
        SetImage((int) type);
    }

    public void SetImage(int type)
    {
        var currencySettings = ResourceManager.GetCurrencySettings();
        // The enum value is used as the index into availableCurrency.
        currencyImage.sprite = currencySettings.availableCurrency[type].sprite;
    }

    public void SetButtonAction(UnityAction action)
    {
        // Each call adds another listener, and earlier ones stay.
        currencyButton.onClick.AddListener(action);
    }

    public Transform GetIconTransform()
    {
        return currencyImage.transform;
    }
    
    public Image GetIcon()
    {
        return currencyImage;
    }
    
    public void ToggleActionAnimationPlay(bool play)
    {
        // Skips when no animator is set or it is not initialized yet.
        if (currenctAnimator && currenctAnimator.isInitialized)
        {
            currenctAnimator.SetBool(ActionAnimation, play);
        }
    }
    
    public void SetCurrencyImageCanvasOrder(int order)
    {
        if (currencyImageCanvas)
        {
            currencyImageCanvas.sortingOrder = order;
        }
    }

    public void SetActiveParticls(bool active)
    {
        if (particls == null) return;
        foreach (var particle in particls)
        {
            var main = particle.main;
            // Turning particles off only clears looping, so running systems end after their
            // current cycle instead of stopping at once.
            main.loop = active;
            if (active) particle.Play();
        }

    }
}
