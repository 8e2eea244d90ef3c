// Stand-in for UnityEngine.UI's graphics (Unity 5.6): Graphic, MaskableGraphic, Image, Text, Mask and GraphicRaycaster.
// Values are kept and nothing is drawn: marking the vertices dirty calls the registered dirty-vertices callbacks, but
// no mesh is rebuilt. GraphicRaycaster really hits the raycast-target graphics whose rect holds the screen point.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_RaycastTarget = true;

        private RectTransform m_RectTransform;
        private bool m_VertsDirty;
        private bool m_MaterialDirty;

        [System.NonSerialized]
        protected UnityAction m_OnDirtyVertsCallback;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color != value)
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(m_RectTransform, null) || m_RectTransform != transform)
                {
                    m_RectTransform = transform as RectTransform;
                }
                return m_RectTransform;
            }
        }

        // The nearest enabled Canvas on this object or above it.
        public Canvas canvas
        {
            get
            {
                Canvas[] canvases = GetComponentsInParent<Canvas>(false);
                for (int i = 0; i < canvases.Length; i++)
                {
                    if (canvases[i].isActiveAndEnabled)
                    {
                        return canvases[i];
                    }
                }
                return null;
            }
        }

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
            {
                return;
            }
            m_VertsDirty = true;
            if (m_OnDirtyVertsCallback != null)
            {
                m_OnDirtyVertsCallback();
            }
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive())
            {
                return;
            }
            // No dirty-material callbacks are kept or called, unlike Unity's Graphic, which calls
            // those registered through RegisterDirtyMaterialCallback.
            m_MaterialDirty = true;
        }

        public void RegisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback = (UnityAction)System.Delegate.Combine(m_OnDirtyVertsCallback, action);
        }

        public void UnregisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback = (UnityAction)System.Delegate.Remove(m_OnDirtyVertsCallback, action);
        }

        public virtual void SetNativeSize()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        // Whether a ray at the screen point passes the filters on this object and its parents (an Image's hit test, a
        // CanvasGroup that does not block raycasts), as Unity's Graphic.Raycast does.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            Transform t = transform;
            bool ignoreParentGroups = false;
            bool continueTraversal = true;
            List<Component> components = new List<Component>();
            while (t != null)
            {
                components.Clear();
                t.GetComponents(components);
                // Only Image and CanvasGroup components are asked, unlike Unity, which asks every
                // ICanvasRaycastFilter on the way up. A Mask here therefore never rejects a point
                // outside its rect.
                for (int i = 0; i < components.Count; i++)
                {
                    Canvas c = components[i] as Canvas;
                    if (c != null && c.overrideSorting)
                    {
                        continueTraversal = false;
                    }
                    Image image = components[i] as Image;
                    if (image != null && image.isActiveAndEnabled && !image.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                    CanvasGroup group = components[i] as CanvasGroup;
                    if (group != null && group.isActiveAndEnabled && !ignoreParentGroups)
                    {
                        if (group.ignoreParentGroups)
                        {
                            ignoreParentGroups = true;
                        }
                        if (!group.IsRaycastLocationValid(sp, eventCamera))
                        {
                            return false;
                        }
                    }
                }
                t = continueTraversal ? t.parent : null;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField]
        private bool m_Maskable = true;

        /// <summary>
        /// Only stores the flag, unlike Unity's MaskableGraphic, which also marks the material
        /// dirty so the stencil is recalculated.
        /// </summary>
        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private Type m_Type = Type.Simple;

        [SerializeField]
        private bool m_PreserveAspect;

        [SerializeField]
        private bool m_FillCenter = true;

        [SerializeField]
        private float m_FillAmount = 1f;

        [SerializeField]
        private bool m_FillClockwise = true;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite != value)
                {
                    m_Sprite = value;
                    SetAllDirty();
                }
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type != value)
                {
                    m_Type = value;
                    SetVerticesDirty();
                }
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set
            {
                if (m_PreserveAspect != value)
                {
                    m_PreserveAspect = value;
                    SetVerticesDirty();
                }
            }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set
            {
                if (m_FillCenter != value)
                {
                    m_FillCenter = value;
                    SetVerticesDirty();
                }
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount != clamped)
                {
                    m_FillAmount = clamped;
                    SetVerticesDirty();
                }
            }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set
            {
                if (m_FillClockwise != value)
                {
                    m_FillClockwise = value;
                    SetVerticesDirty();
                }
            }
        }

        // Sprite pixels per UI unit: the sprite's pixelsPerUnit over the canvas's reference.
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = 100f;
                if (m_Sprite != null)
                {
                    spritePixelsPerUnit = m_Sprite.pixelsPerUnit;
                }
                float referencePixelsPerUnit = 100f;
                Canvas c = canvas;
                if (c != null)
                {
                    referencePixelsPerUnit = c.referencePixelsPerUnit;
                }
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        // Sizes the rect to the sprite's pixel size (Simple and Filled images; other types keep their size).
        public override void SetNativeSize()
        {
            // The type check is this stub's own: Unity's Image.SetNativeSize resizes to the sprite
            // whatever the type.
            if (m_Sprite == null || (m_Type != Type.Simple && m_Type != Type.Filled))
            {
                return;
            }
            float w = m_Sprite.rect.width / pixelsPerUnit;
            float h = m_Sprite.rect.height / pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
            SetAllDirty();
        }

        // Unity's alpha hit test is off by default (alphaHitTestMinimumThreshold 0), so every point inside the rect counts.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return true;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private int m_FontSize = 14;

        [SerializeField]
        private FontStyle m_FontStyle = FontStyle.Normal;

        [SerializeField]
        protected string m_Text = string.Empty;

        protected Text()
        {
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                    {
                        return;
                    }
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                }
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font != value)
                {
                    m_Font = value;
                    SetAllDirty();
                }
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize != value)
                {
                    m_FontSize = value;
                    SetVerticesDirty();
                }
            }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set
            {
                if (m_FontStyle != value)
                {
                    m_FontStyle = value;
                    SetVerticesDirty();
                }
            }
        }
    }

    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class Mask : UIBehaviour
    {
        /// <summary>
        /// Empty: unlike Unity's Mask, it clips no child graphics and offers no showMaskGraphic.
        /// </summary>
        protected Mask()
        {
        }
    }

    // Hits the graphics under its Canvas: raycast targets that are active, whose rect holds the screen point and whose
    // filters pass; the graphic drawn last (lowest in the hierarchy order) comes first.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField]
        private bool m_IgnoreReversedGraphics = true;

        private Canvas m_Canvas;

        protected GraphicRaycaster()
        {
        }

        public bool ignoreReversedGraphics
        {
            get { return m_IgnoreReversedGraphics; }
            set { m_IgnoreReversedGraphics = value; }
        }

        private Canvas canvas
        {
            get
            {
                if (m_Canvas == null)
                {
                    m_Canvas = GetComponent<Canvas>();
                }
                return m_Canvas;
            }
        }

        /// <summary>
        /// renderOrderPriority is not overridden, so it stays int.MinValue, unlike Unity's
        /// GraphicRaycaster, which gives an overlay canvas's root renderOrder. Overlay canvases
        /// with equal sortingOrder are therefore not ordered by render order here.
        /// </summary>
        public override int sortOrderPriority
        {
            get
            {
                if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    return canvas.sortingOrder;
                }
                return base.sortOrderPriority;
            }
        }

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay
                    || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null))
                {
                    return null;
                }
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null)
            {
                return;
            }
            Camera cam = eventCamera;
            Vector2 pointerPosition = eventData.position;
            // Order comes from the index in GetComponentsInChildren (hierarchy order, depth
            // first), which is stored as depth. Unity instead sorts by each graphic's draw depth
            // from its CanvasRenderer, and takes only the graphics registered to this canvas, not
            // those of nested canvases.
            Graphic[] graphics = c.GetComponentsInChildren<Graphic>();
            List<KeyValuePair<Graphic, int>> hits = new List<KeyValuePair<Graphic, int>>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic graphic = graphics[i];
                if (!graphic.raycastTarget || !graphic.IsActive())
                {
                    continue;
                }
                Vector2 local;
                RectTransform rt = graphic.rectTransform;
                if (rt == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, pointerPosition, cam, out local) || !rt.rect.Contains(local))
                {
                    continue;
                }
                if (graphic.Raycast(pointerPosition, cam))
                {
                    hits.Add(new KeyValuePair<Graphic, int>(graphic, i));
                }
            }
            hits.Sort((g1, g2) => g2.Value.CompareTo(g1.Value));
            for (int i = 0; i < hits.Count; i++)
            {
                GameObject go = hits[i].Key.gameObject;
                if (m_IgnoreReversedGraphics)
                {
                    Vector3 cameraForward = cam == null ? Vector3.forward : cam.transform.rotation * Vector3.forward;
                    if (Vector3.Dot(cameraForward, go.transform.rotation * Vector3.forward) <= 0f)
                    {
                        continue;
                    }
                }
                float distance = 0f;
                if (cam != null && c.renderMode != RenderMode.ScreenSpaceOverlay)
                {
                    Transform trans = go.transform;
                    Vector3 transForward = trans.forward;
                    // Divides by the camera's forward vector, unlike Unity, which divides by the
                    // direction of the ray through the pointer, so off-centre hits get a different
                    // distance here.
                    distance = Vector3.Dot(transForward, trans.position - cam.transform.position) / Vector3.Dot(transForward, cam.transform.forward);
                    if (distance < 0f)
                    {
                        continue;
                    }
                }
                RaycastResult castResult = new RaycastResult
                {
                    gameObject = go,
                    module = this,
                    distance = distance,
                    screenPosition = pointerPosition,
                    index = resultAppendList.Count,
                    depth = hits[i].Value,
                    sortingLayer = c.sortingLayerID,
                    sortingOrder = c.sortingOrder
                };
                resultAppendList.Add(castResult);
            }
        }
    }
}
