/*
 * Shows one level marker in a progress strip. SetState switches between the current and
 * non-current pivots. It greys out the background for not-passed levels and shows exactly one
 * number label for the Passed, Current and NotPassed states.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIStartLevelWProgressElement : MonoBehaviour
{
    public TMP_Text passedNumber;
    public TMP_Text currentNumber;
    public TMP_Text notPassed;
    public Image back;
    public Material bwMaterial;
    public GameObject noCurrentStatePivot;
    public GameObject currentStatePivot;

    public void SetState(UIStartLevelWProgressElementState state, string levelNumber)
    {
        currentStatePivot.SetActive(state == UIStartLevelWProgressElementState.Current);
        noCurrentStatePivot.SetActive(state != UIStartLevelWProgressElementState.Current);
        back.material = (state == UIStartLevelWProgressElementState.NotPassed) ? bwMaterial : Graphic.defaultGraphicMaterial;
        passedNumber.gameObject.SetActive(state == UIStartLevelWProgressElementState.Passed);
        currentNumber.gameObject.SetActive(state == UIStartLevelWProgressElementState.Current);
        notPassed.gameObject.SetActive(state == UIStartLevelWProgressElementState.NotPassed);
        // All three labels receive the number, so whichever one is visible shows it.
        passedNumber.text = levelNumber;
        currentNumber.text = levelNumber;
        notPassed.text = levelNumber;
    }
}
