/*
 * Pages a horizontal content strip one tab at a time from drags. Drag events accumulate a target
 * offset, delta, in canvas units; releasing the drag snaps delta to a page index, and Update
 * smooth-damps content.anchoredPosition toward startPos.x minus delta while fading the page dots
 * by distance. Start must run before paging because it measures tabWidth from emptyPage and
 * records startPos and the screen-to-canvas ratio. Init recounts active children as the page count
 * and is rerun whenever AddTab activates a page.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum MovementType
    {
        Elastic,
        Clamped,
    }

    [Tooltip("Number of tabs.")]
    protected int size;

    [Tooltip("Damp time while drag.")]
    public float dampTimeDrag = 0.1f;

    [Tooltip("Damp time after drop.")]
    public float dampTimeDrop = 0.5f;

    [Range(0f, 1f)]
    public float magnitudeForNext = 0.1f;

    public System.Collections.Generic.List<RectTransform> pages;

    [Tooltip("Current tab indicator.")]
    public System.Collections.Generic.List<UIScrollRectPageDot> dots;

    public RectTransform content;

    public MovementType movementType;
    public RectTransform emptyPage;

    /// <summary>
    /// Target scroll offset from startPos in canvas units; page i corresponds to i * tabWidth.
    /// </summary>
    private float delta;

    private float dampTime;

    private Vector3 velocity;

    private Vector3 startPos;

    private float tabWidth;

    private float contentWidth;

    private int current;

    /// <summary>
    /// Canvas units per screen pixel, used to turn pointer deltas into content offsets.
    /// </summary>
    private float widthRatio;

    public void Start()
    {
        dampTime = dampTimeDrop;
        tabWidth = emptyPage.rect.width;
        startPos = content.anchoredPosition;

        // Example: a canvas 1080 units wide on a 2160 pixel screen gives 0.5, so a 100 pixel drag
        // moves delta by 50 units.
        widthRatio =
            UIMainController.Instance.GetComponent<RectTransform>().rect.width / Screen.width;
        Init();
    }

    public virtual void Init()
    {
        // The page count is the number of active direct children of this object, not the length of
        // pages.
        size = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                size += 1;
            }
        }

        SetCurrent(0);
        for (int i = 0; i < dots.Count; i++) //какие-то активные точки внизу
        {
            // Dots appear only for existing pages and only when there is more than one page.
            dots[i].SetActive(i < size && size > 1);
        }
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // The shorter drag damp time makes content follow the pointer closely; the longer drop
        // time gives the settling motion after release.
        dampTime = dampTimeDrag;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // Subtracting makes a leftward drag (negative x) increase delta, which moves content left
        // toward later pages.
        delta -= eventData.delta.x * widthRatio;

        if (movementType == MovementType.Clamped)
        {
            // Clamped mode keeps delta between the first page (0) and the last page ((size - 1) *
            // tabWidth); Elastic lets it overshoot until release.
            delta = Mathf.Clamp(delta, 0, tabWidth * (size - 1));
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        dampTime = dampTimeDrop;

        // Passing magnitudeForNext of a tab changes the page by one. Example: tabWidth 600,
        // magnitudeForNext 0.1, current 0: delta above 60 goes to page 1; otherwise SetCurrent(0)
        // pulls delta back to 0.
        if (delta > (current + magnitudeForNext) * tabWidth && current < size - 1)
        {
            current++;
        }
        else if (delta < (current - magnitudeForNext) * tabWidth && current > 0)
        {
            current--;
        }

        // SetCurrent resets delta to the exact page offset, so content springs back even when the
        // page did not change.
        SetCurrent(current);
    }

    void Update()
    {
        //не достигнут размер страницы
        if (!Mathf.Approximately(transform.position.x, tabWidth * current))
        {
            // SmoothDamp keeps velocity between frames, so the motion eases toward the target
            // instead of jumping.
            content.anchoredPosition =
                Vector3.SmoothDamp(content.anchoredPosition, new Vector2(startPos.x - delta, content.anchoredPosition.y), ref velocity,
                    dampTime);

            float per = content.anchoredPosition.x / tabWidth;//насколько близко к достижению ширины страницы

            if (dots.Count != 0)
            {
                for (int i = 0; i < size; i++)
                {
                    // Each dot's alpha falls linearly with distance from its page: with startPos.x
                    // 0 and tabWidth 600, content at -600 gives per -1, so dot 1 gets 1 and dots 0
                    // and 2 get 0; at -300 dots 0 and 1 both get 0.5.
                    float v = 1.0f - Mathf.Abs(per + i);
                    dots[i].SetValue(v);
                }
            }
        }
    }

    public virtual void AddTab(Transform item, int pageNumber)
    {
        // Only pages strictly after the first and before the last two entries accept an item, and
        // only while that page is still inactive.
        if (pageNumber < pages.Count - 2 && pageNumber > 0)
        {
            RectTransform page = pages[pageNumber];
            if (!page.gameObject.activeInHierarchy)
            {
                item.transform.SetParent(page);

                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.gameObject.SetActive(true);
                page.gameObject.SetActive(true);

                // Init recounts active children so the new page enters the page count and dots.
                Init();
            }
        }
    }

    public virtual void AddTab(Transform item)
    {
        // Fills the first page with no children, skipping the last two entries of pages; if none
        // is empty the item is left untouched.
        for (int i = 0; i < pages.Count - 2; i++)
        {
            RectTransform page = pages[i];
            if (page.childCount == 0)
            {
                item.transform.SetParent(page);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.gameObject.SetActive(true);
                page.gameObject.SetActive(true);
                Init();
                return;
            }
        }
    }

    public virtual int GetSize()
    {
        return size;
    }

    public virtual void SetCurrent(int i)
    {
        // Out-of-range indices are ignored, so NextTab on the last page and PreviousTab on the
        // first do nothing.
        if (i >= 0 && i < size)
        {
            current = i;
            delta = i * tabWidth;
        }
    }

    public virtual void SetCurrentImmediately(int i)
    {
        if (i >= 0 && i < size)
        {
            current = i;
            delta = i * tabWidth;
        }

        // Unlike SetCurrent, content snaps to the offset at once, even when the index was rejected
        // and delta keeps its old value.
        content.anchoredPosition = new Vector2(startPos.x - delta, content.anchoredPosition.y);
    }

    public virtual void NextTab()
    {
        SetCurrent(current + 1);
    }

    public virtual void PreviousTab()
    {
        SetCurrent(current - 1);
    }

    public virtual void SetLast(bool immediately)
    {
        if (immediately)
        {
            SetCurrentImmediately(size - 1);
        }
        else
        {
            SetCurrent(size - 1);
        }
    }

    /// <summary>
    /// With fewer than two pages, size - 2 is rejected; the immediate variant still snaps content
    /// to the current offset.
    /// </summary>
    public virtual void SetSecondFromEnd(bool immediately)
    {
        if (immediately)
        {
            SetCurrentImmediately(size - 2);
        }
        else
        {
            SetCurrent(size - 2);
        }
    }
}
