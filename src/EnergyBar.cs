/*
 * Drives a vertical fill bar from a 0..1 Value and controls the rainbow decoration on top of it.
 * Each frame Update compares Value with the last applied value. Only when they differ does it
 * clamp Value and push it into the liquid Image fill, the liquid material's _Progress and the
 * backlight alpha. Bubbles stop and clear at zero and restart when the value rises again. The
 * other public methods drive the rainbow's Animation clips and particle system, and show or hide
 * the rainbow with its backlight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnergyBar : MonoBehaviour
{
    public Transform topBorder;
    public RectTransform rainbow;
    public SpriteRenderer rainbowBacklight;
    public RectTransform liquid;
    public Material materialLiquid;
    public ParticleSystem bubblesPS;
    public ParticleSystem rainbowPS;
    public AnimationCurve topBorderWidthCurve;
    public float Value;

    public float rainbowTopShift, rainbowBottomShift;
    public float topShift, bottomShift;
    public float liquidMinHeight, liquidMaxHeight;
    [Range(0, 1)]
    public float backlightMinOpacity, backlightMaxOpacity;

    int _prevScreenHeight, _prevScreenWidth;
    /// <summary>
    /// Starts at -1, which no clamped value can equal, so the first Update always applies Value,
    /// even when it is 0.
    /// </summary>
    float prevVal = -1;
    void Update()
    {
        if(Value != prevVal)
        {
            // Writing the clamped result back to Value keeps the two fields equal, so an input of
            // 1.4 becomes 1 and is not reapplied on the next frame.
            Value = prevVal = Mathf.Clamp01(Value);
            if (Value == 0)
            {
                bubblesPS.Stop();
                bubblesPS.Clear(true);
            }
            else if(bubblesPS.isStopped)
            {
                bubblesPS.Play();
            }
            liquid.GetComponent<Image>().fillAmount = prevVal;
            // The shader gets the fill plus 0.01, so a value of 0.5 sends 0.51.
            materialLiquid.SetFloat("_Progress", prevVal + 0.01f);
            // With min 0.2, max 0.8 and Value 0.5 the backlight alpha is 0.5.
            rainbowBacklight.color = new Color(1, 1, 1, Mathf.Lerp(backlightMinOpacity, backlightMaxOpacity, Value));
        }
    }

    public Vector3 GetChipBornPos()
    {
        return rainbow.position;
    }

    public void PlayFilledAnim()
    {
        var anim = rainbow.GetComponent<Animation>();
        anim.Play("Flashing");
        rainbowPS.Play();
    }
    public void StopFilledAnim()
    {
        rainbow.GetComponent<Animation>().Stop();
        rainbowPS.Stop();
    }

    /// <summary>
    /// Must be run as a coroutine. WaitWhile checks isPlaying each frame until ChipBorn ends, and
    /// only then starts the idle clip.
    /// </summary>
    public IEnumerator PlayRefreshAnim()
    {
        var anim = rainbow.GetComponent<Animation>();
        anim.Play("ChipBorn");
        var wait = new WaitWhile(() => anim.isPlaying);
        yield return wait;
        anim.Play("RainbowOnBarIdle");
    }

    public void HideRainbow()
    {
        rainbow.gameObject.SetActive(false);
        rainbowBacklight.gameObject.SetActive(false);
    }

    public void ShowRainbow()
    {
        rainbow.gameObject.SetActive(true);
        rainbowBacklight.gameObject.SetActive(true);
    }

}
