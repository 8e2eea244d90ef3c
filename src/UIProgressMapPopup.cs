/*
 * Progress map popup in which each chapter has a map whose day markers are shown up to the current
 * day. On open, and whenever the window size changes, every map is scaled to cover the window;
 * closing always reports Accepted.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIProgresMapDay : MonoBehaviour {
    public int day;
    public List<GameObject> objs;
    public List<GameObject> contours;
}

public class UIProgresMapLocation : MonoBehaviour {
    public RectTransform rect;
    public string chapter;
    public List<UIProgresMapDay> days;

    /// <summary>
    /// Returns the first day with that number, or null if there is none.
    /// </summary>
    public UIProgresMapDay getDay(int day) {
        return days.Find(x => x.day == day);
    }
}

public class UIProgressMapPopup : UIPopupWindow {
    public RectTransform rect;
    public List<UIProgresMapLocation> maps;

    public string chapter;
    public int chapterIndex;
    public int day;

    public TMP_Text location;

    public bool isEndDay;

    float _wWidth;
    float _wHeight;

    [ContextMenu("Open Window")]
    public override void OpenWindow() {
        base.OpenWindow();
        Scale();
        ShowCurrentMap();
    }

    public override void CloseWindow() {
        // Assumes a callback was set, since it is invoked without a null check.
        _callback(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
        base.CloseWindow();
    }

    private void Scale() {
        _wWidth = rect.rect.width;
        _wHeight = rect.rect.height;

        foreach (var it in maps) {
            float w = it.rect.rect.width;
            float h = it.rect.rect.height;
            float s = 1;
            // Uses a cover fit. For a 1000x500 window and an 800x800 map, the ratio 1 is below 2,
            // so s = 1000/800 = 1.25 and the map fills the width while extending past the height.
            if (w / h > _wWidth / _wHeight) {
                s = _wHeight / h;
            } else {
                s = _wWidth / w;
            }
            it.rect.localScale = new Vector3(s, s, 1);
        }
    }

    private void ShowCurrentMap() {
        foreach (var map in maps) {
            map.rect.gameObject.SetActive(map.chapter == chapter);
            foreach (var it in map.days) {
                it.gameObject.SetActive(it.day <= day);
                // At day 3, days 1 to 3 show, the objects of days 1 and 2 are on, and day 3 gets
                // its contour. With isEndDay set, day 3's objects are also on and no contour
                // shows.
                foreach (var t in it.objs)
                    t.SetActive(!isEndDay ? it.day < day : it.day <= day);
                foreach (var t in it.contours)
                    t.SetActive(!isEndDay ? it.day == day : false);
            }
        }
        // chapterIndex is zero-based, so index 0 is shown as Location 1.
        location.text = string.Format("{0} {1}", Language.Get("Location", "Common"), chapterIndex + 1);
    }

    void LateUpdate() {
        var w = rect.rect.width;
        var h = rect.rect.height;
        if (_wHeight != h || _wWidth != w) {
            Scale();
        }
    }

}
