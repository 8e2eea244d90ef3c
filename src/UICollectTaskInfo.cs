/*
 * Shows one collect task's icon and progress. It stores Id, Count and Need and renders them into
 * the counter texts through the SetData overloads. The count-only overload sets _onlyCount, so
 * RefreshData later redraws through the count-only path; otherwise it redraws as count out of
 * need. SetIcon reads the sprite and sign flag from the task settings. GetPos gives a world-space
 * anchor point, and PlayPulseAnimation fires the animator trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICollectTaskInfo : MonoBehaviour
{
    public int Id;
    public int Need;
    public int Count;
    public Image Icon;
    public Image iconBG;
    public Image CompleteIcon;
    public TMP_Text TaskText;
    public TMP_Text Counter;
    public TMP_Text FailCounter;
    public Material signMaterial;
    [SerializeField]
    private Animator imageAnimator;

    private const string ActionTrigger = "action";
    /// <summary>
    /// Set only by SetData(string, int); the shown overloads never clear it.
    /// </summary>
    private bool _onlyCount;

    public void SetData(int count)
    {
        Count = count;
        Counter.text = count.ToString();
    }

    public void SetData(int count, int need)
    {
        Count = count;
        Need = need;
        // When a separate fail counter exists, 3 of 5 is split into "3" on FailCounter and "/5" on
        // Counter. Otherwise both parts go into one colour-keyed string on Counter.
        if (Count != Need)
        {
            if (FailCounter)
            {
                FailCounter.gameObject.SetActive(true);
                FailCounter.text = count.ToString();
                Counter.text = string.Format("/{0}", need);
                if (CompleteIcon)
                {
                    CompleteIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                Counter.text = UITextMultyColor.GetStringWithColorKeys(
                    new KeyValuePair<string, string>(count.ToString(), "#FFFFFFFF"),
                    new KeyValuePair<string, string>("/" + need, "#FFFFFFFF"));
            }
        }
        else
        {
            // A finished task such as 5/5 has its text set, but Counter is then hidden and the
            // completion icon is shown instead.
            Counter.text = count + "/" + need;
            if (CompleteIcon)
            {
                CompleteIcon.gameObject.SetActive(true);
            }
            if (FailCounter)
            {
                FailCounter.gameObject.SetActive(false);
            }
            Counter.gameObject.SetActive(false);
        }
    }

    public void SetData(string task, int count)
    {
        Count = count;
        // Counter is null-checked here, unlike in the two overloads above, which write to it
        // directly.
        if (Counter)
        {
            Counter.text = count.ToString();
        }
        _onlyCount = true;
    }

    public void SetData(string task, int count, int need)
    {
        Count = count;
        Need = need;
        if (Counter)
        {
            Counter.text = count + "/" + need;
        }
    }

    public void RefreshData()
    {
        if (_onlyCount)
        {
            SetData(Count);
        }
        else
        {
            SetData(Count, Need);
        }
    }

    public void SetIcon(int id)
    {
        Id = id;
        TaskDataBase taskSettings = ResourceManager.GetTaskSettings();
        // Sign ids get signMaterial and a visible background; every other id uses the default UI
        // material and hides the background.
        bool isSign = taskSettings.IsSigByID(id);
        Icon.sprite = taskSettings.GetIconByID(id);
        Icon.material = isSign ? signMaterial : Graphic.defaultGraphicMaterial;
        if (iconBG)
        {
            iconBG.gameObject.SetActive(isSign);
        }
    }

    public Vector3 GetPos()
    {
        // GetComponentInChildren also searches this object. When no Image is found it falls back
        // to this object's own RectTransform. The local rect centre is converted to world space
        // and z is flattened to 0.
        Image image = GetComponentInChildren<Image>();
        RectTransform rectTransform = image != null ? image.GetComponent<RectTransform>() : GetComponent<RectTransform>();
        Vector3 position = rectTransform.TransformPoint(rectTransform.rect.center);
        position.z = 0f;
        return position;
    }

    public void PlayPulseAnimation()
    {
        if (imageAnimator)
        {
            imageAnimator.SetTrigger(ActionTrigger);
        }
    }
}
