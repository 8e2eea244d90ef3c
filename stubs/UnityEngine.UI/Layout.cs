// Stand-in for UnityEngine.UI's auto layout (Unity 5.6): LayoutGroup with the protected helpers subclasses use,
// HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup, LayoutElement, ContentSizeFitter and LayoutRebuilder. Unity
// runs layout from its canvas rebuild, which the stand-in does not have: LayoutRebuilder's rebuild calls change
// nothing, and a group lays out its children only when its CalculateLayoutInput* / SetLayout* methods are called.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();

        [SerializeField]
        protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        protected DrivenRectTransformTracker m_Tracker;

        private RectTransform m_Rect;
        private Vector2 m_TotalMinSize = Vector2.zero;
        private Vector2 m_TotalPreferredSize = Vector2.zero;
        private Vector2 m_TotalFlexibleSize = Vector2.zero;
        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        protected LayoutGroup()
        {
            if (m_Padding == null)
            {
                m_Padding = new RectOffset();
            }
        }

        public RectOffset padding
        {
            get { return m_Padding; }
            set { SetProperty(ref m_Padding, value); }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { SetProperty(ref m_ChildAlignment, value); }
        }

        protected RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                {
                    m_Rect = GetComponent<RectTransform>();
                }
                return m_Rect;
            }
        }

        protected List<RectTransform> rectChildren
        {
            get { return m_RectChildren; }
        }

        // Collects the active child rects that take part in layout (a LayoutElement can opt out with ignoreLayout).
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            RectTransform self = rectTransform;
            for (int i = 0; i < self.childCount; i++)
            {
                RectTransform rect = self.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy)
                {
                    continue;
                }
                LayoutElement element = rect.GetComponent<LayoutElement>();
                if (element != null && element.isActiveAndEnabled && element.ignoreLayout)
                {
                    continue;
                }
                m_RectChildren.Add(rect);
            }
            m_Tracker.Clear();
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        /// <summary>
        /// Unity's LayoutGroup also exposes these totals publicly through ILayoutElement (minWidth,
        /// preferredWidth, flexibleWidth and the rest), so a parent group can size it. This stub
        /// implements no layout interfaces, so a parent group sizes a nested group from its current
        /// rect, through GetChildSizes.
        /// </summary>
        protected float GetTotalMinSize(int axis)
        {
            return m_TotalMinSize[axis];
        }

        protected float GetTotalPreferredSize(int axis)
        {
            return m_TotalPreferredSize[axis];
        }

        protected float GetTotalFlexibleSize(int axis)
        {
            return m_TotalFlexibleSize[axis];
        }

        // Where the children's block starts on the axis: after the padding, shifted by the surplus space times the
        // alignment (0 left / top, 0.5 centre, 1 right / bottom).
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = rectTransform.rect.size[axis];
            float surplusSpace = availableSpace - requiredSpace;
            float alignmentOnAxis = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * alignmentOnAxis;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null)
            {
                return;
            }
            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors
                | (axis == 0 ? DrivenTransformProperties.AnchoredPositionX : DrivenTransformProperties.AnchoredPositionY));
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, rect.sizeDelta[axis]);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors
                | (axis == 0
                    ? (DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.SizeDeltaX)
                    : (DrivenTransformProperties.AnchoredPositionY | DrivenTransformProperties.SizeDeltaY)));
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            {
                return;
            }
            currentValue = newValue;
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive())
            {
                return;
            }
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing = 0f;

        [SerializeField]
        protected bool m_ChildForceExpandWidth = true;

        [SerializeField]
        protected bool m_ChildForceExpandHeight = true;

        public float spacing
        {
            get { return m_Spacing; }
            set { SetProperty(ref m_Spacing, value); }
        }

        public bool childForceExpandWidth
        {
            get { return m_ChildForceExpandWidth; }
            set { SetProperty(ref m_ChildForceExpandWidth, value); }
        }

        public bool childForceExpandHeight
        {
            get { return m_ChildForceExpandHeight; }
            set { SetProperty(ref m_ChildForceExpandHeight, value); }
        }

        // A child's size on an axis: the LayoutElement's preferred (or min) size when set, else its current size.
        private static void GetChildSizes(RectTransform child, int axis, out float min, out float preferred)
        {
            // Unity reads every ILayoutElement on the child through LayoutUtility, so an Image or
            // Text reports its own size, and it falls back to 0 when nothing is set. Here only a
            // LayoutElement counts, and a child without one keeps its current size as preferred.
            float current = child.rect.size[axis];
            min = 0f;
            preferred = current;
            LayoutElement element = child.GetComponent<LayoutElement>();
            if (element != null && element.isActiveAndEnabled)
            {
                float elementMin = axis == 0 ? element.minWidth : element.minHeight;
                float elementPreferred = axis == 0 ? element.preferredWidth : element.preferredHeight;
                if (elementMin >= 0f)
                {
                    min = elementMin;
                }
                if (elementPreferred >= 0f)
                {
                    preferred = elementPreferred;
                }
            }
            preferred = Mathf.Max(min, preferred);
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            float totalMin = combinedPadding;
            float totalPreferred = combinedPadding;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            for (int i = 0; i < rectChildren.Count; i++)
            {
                float min;
                float preferred;
                GetChildSizes(rectChildren[i], axis, out min, out preferred);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;
                }
            }
            if (!alongOtherAxis && rectChildren.Count > 0)
            {
                totalMin -= spacing;
                totalPreferred -= spacing;
            }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            // Flexible size is always 0 here, and LayoutElement has no flexibleWidth or
            // flexibleHeight. In Unity, the children's flexible sizes are summed here and later
            // decide how surplus space is shared.
            SetLayoutInputForAxis(totalMin, totalPreferred, 0f, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform child = rectChildren[i];
                    float min;
                    float preferred;
                    GetChildSizes(child, axis, out min, out preferred);
                    float requiredSpace = forceExpand ? innerSize : Mathf.Clamp(innerSize, min, preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace);
                    SetChildAlongAxis(child, axis, startOffset, requiredSpace);
                }
                return;
            }
            float pos = axis == 0 ? padding.left : padding.top;
            float surplus = size - GetTotalPreferredSize(axis);
            float itemExtra = 0f;
            if (surplus > 0f)
            {
                if (forceExpand && rectChildren.Count > 0)
                {
                    itemExtra = surplus / rectChildren.Count;
                }
                else
                {
                    pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                }
            }
            for (int i = 0; i < rectChildren.Count; i++)
            {
                RectTransform child = rectChildren[i];
                float min;
                float preferred;
                GetChildSizes(child, axis, out min, out preferred);
                float childSize = preferred + itemExtra;
                SetChildAlongAxis(child, axis, pos, childSize);
                pos += childSize + spacing;
            }
        }
    }

    [AddComponentMenu("Layout/Horizontal Layout Group", 150)]
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup()
        {
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, false);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, false);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, false);
        }
    }

    // Overrides the sizes a layout group reads for this object; a negative value means "not set".
    [AddComponentMenu("Layout/Layout Element", 140)]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        private bool m_IgnoreLayout = false;

        [SerializeField]
        private float m_MinWidth = -1f;

        [SerializeField]
        private float m_MinHeight = -1f;

        [SerializeField]
        private float m_PreferredWidth = -1f;

        [SerializeField]
        private float m_PreferredHeight = -1f;

        protected LayoutElement()
        {
        }

        public virtual bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set
            {
                if (m_IgnoreLayout != value)
                {
                    m_IgnoreLayout = value;
                    SetDirty();
                }
            }
        }

        public virtual float minWidth
        {
            get { return m_MinWidth; }
            set
            {
                if (m_MinWidth != value)
                {
                    m_MinWidth = value;
                    SetDirty();
                }
            }
        }

        public virtual float minHeight
        {
            get { return m_MinHeight; }
            set
            {
                if (m_MinHeight != value)
                {
                    m_MinHeight = value;
                    SetDirty();
                }
            }
        }

        public virtual float preferredWidth
        {
            get { return m_PreferredWidth; }
            set
            {
                if (m_PreferredWidth != value)
                {
                    m_PreferredWidth = value;
                    SetDirty();
                }
            }
        }

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
            set
            {
                if (m_PreferredHeight != value)
                {
                    m_PreferredHeight = value;
                    SetDirty();
                }
            }
        }

        protected void SetDirty()
        {
            if (!IsActive())
            {
                return;
            }
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }

    /// <summary>
    /// Unlike Unity's ContentSizeFitter, this one has no horizontal or vertical fit setting and
    /// never resizes its rect. Unity's version sets the rect to its min or preferred layout size on
    /// each axis.
    /// </summary>
    [AddComponentMenu("Layout/Content Size Fitter", 141)]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        protected ContentSizeFitter()
        {
        }
    }

    // Unity queues layout for its canvas rebuild; there is no canvas rebuild here, so both calls change nothing.
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
