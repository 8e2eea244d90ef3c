// Stand-in for TextMesh Pro (the 2017-era TMPro package): TMP_Text and its UI / world kinds TextMeshProUGUI and
// TextMeshPro (text and style values kept, nothing is drawn), TMP_FontAsset, TMP_ColorGradient, FontStyles and
// TMP_InputField (text with onValueChanged, characterLimit, onValidateInput). Typing is a call: Append, public here.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0x0,
        Bold = 0x1,
        Italic = 0x2,
        Underline = 0x4,
        LowerCase = 0x8,
        UpperCase = 0x10,
        SmallCaps = 0x20,
        Strikethrough = 0x40,
        Superscript = 0x80,
        Subscript = 0x100,
        Highlight = 0x200
    }

    [Serializable]
    public class TMP_Asset : ScriptableObject
    {
        public Material material;
    }

    [Serializable]
    public class TMP_FontAsset : TMP_Asset
    {
        public Texture2D atlas;
    }

    [Serializable]
    public class TMP_ColorGradient : ScriptableObject
    {
        public Color topLeft = Color.white;
        public Color topRight = Color.white;
        public Color bottomLeft = Color.white;
        public Color bottomRight = Color.white;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected TMP_FontAsset m_fontAsset;

        [SerializeField]
        protected Material m_sharedMaterial;

        [SerializeField]
        protected Color m_fontColor = Color.white;

        [SerializeField]
        protected bool m_enableVertexGradient;

        [SerializeField]
        protected TMP_ColorGradient m_fontColorGradientPreset;

        [SerializeField]
        protected float m_fontSize = 36f;

        [SerializeField]
        protected FontStyles m_fontStyle = FontStyles.Normal;

        [SerializeField]
        protected int m_maxVisibleCharacters = 99999;

        protected bool m_havePropertiesChanged;

        public string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                {
                    return;
                }
                m_text = value;
                m_havePropertiesChanged = true;
                SetVerticesDirty();
            }
        }

        public void SetText(string text)
        {
            this.text = text;
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set
            {
                if (m_fontAsset == value)
                {
                    return;
                }
                m_fontAsset = value;
                if (value != null)
                {
                    m_sharedMaterial = value.material;
                }
                m_havePropertiesChanged = true;
                SetAllDirty();
            }
        }

        public virtual Material fontSharedMaterial
        {
            get { return m_sharedMaterial; }
            set
            {
                if (m_sharedMaterial == value)
                {
                    return;
                }
                m_sharedMaterial = value;
                m_havePropertiesChanged = true;
                SetMaterialDirty();
            }
        }

        public override Color color
        {
            get { return m_fontColor; }
            set
            {
                if (m_fontColor == value)
                {
                    return;
                }
                m_havePropertiesChanged = true;
                m_fontColor = value;
                SetVerticesDirty();
            }
        }

        public bool enableVertexGradient
        {
            get { return m_enableVertexGradient; }
            set
            {
                m_havePropertiesChanged = true;
                m_enableVertexGradient = value;
                SetVerticesDirty();
            }
        }

        public TMP_ColorGradient colorGradientPreset
        {
            get { return m_fontColorGradientPreset; }
            set
            {
                m_havePropertiesChanged = true;
                m_fontColorGradientPreset = value;
                SetVerticesDirty();
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set
            {
                if (m_fontSize == value)
                {
                    return;
                }
                m_havePropertiesChanged = true;
                m_fontSize = value;
                SetVerticesDirty();
            }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set
            {
                if (m_fontStyle == value)
                {
                    return;
                }
                m_fontStyle = value;
                m_havePropertiesChanged = true;
                SetVerticesDirty();
            }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set
            {
                if (m_maxVisibleCharacters == value)
                {
                    return;
                }
                m_havePropertiesChanged = true;
                m_maxVisibleCharacters = value;
                SetVerticesDirty();
            }
        }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [AddComponentMenu("UI/TextMeshPro - Text", 11)]
    [ExecuteInEditMode]
    public class TextMeshProUGUI : TMP_Text
    {
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("Mesh/TextMeshPro - Text")]
    [ExecuteInEditMode]
    public class TextMeshPro : TMP_Text
    {
    }

    // An input box: text (cut to characterLimit when set, onValueChanged raised when it changes) and typed characters
    // through Append, each passed through onValidateInput first ('\0' drops it).
    [AddComponentMenu("UI/TextMeshPro - Input Field", 11)]
    public class TMP_InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        protected int m_CharacterLimit = 0;

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        private OnValidateInput m_OnValidateInput;

        protected TMP_InputField()
        {
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                if (text == value)
                {
                    return;
                }
                if (value == null)
                {
                    value = "";
                }
                value = value.Replace("\0", string.Empty);
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
                SendOnValueChanged();
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        // Types the characters at the end of the text, as the keyboard would (protected in TextMesh Pro).
        public virtual void Append(string input)
        {
            if (!IsActive() || !IsInteractable() || input == null)
            {
                return;
            }
            // Every character goes on to Append(char) here, unlike TextMesh Pro, which passes on
            // only characters from the space upward, tabs, carriage returns and line feeds.
            for (int i = 0; i < input.Length; i++)
            {
                Append(input[i]);
            }
        }

        protected virtual void Append(char input)
        {
            if (m_OnValidateInput != null)
            {
                // The validator always gets the text's length as the index, unlike TextMesh Pro,
                // which passes the caret position. With no validator set, no content-type
                // validation runs here either.
                input = m_OnValidateInput(m_Text, m_Text.Length, input);
            }
            if (input == 0)
            {
                return;
            }
            if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit)
            {
                return;
            }
            m_Text = m_Text + input;
            SendOnValueChanged();
        }

        private void SendOnValueChanged()
        {
            if (m_OnValueChanged != null)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
