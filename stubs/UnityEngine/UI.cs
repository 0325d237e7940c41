// Stand-in for the engine's UI package (UnityEngine.UI widgets) and RectTransformUtility. Nothing is drawn:
// widgets keep their values and fire their events as the engine does. Child parts a scene would have held
// (InputField placeholder, Toggle checkmark, Slider fill, ScrollRect content) are found by name under the
// widget, or made there, the first time they are asked for.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (!cam) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }
    }
}

namespace UnityEngine.UI
{
    internal static class UIParts
    {
        // The child named `name` of `owner`, made (with a T on it) when absent.
        internal static T Part<T>(Component owner, string name) where T : Component
        {
            Transform t = owner.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (c.gameObject.name == name) return c.gameObject.GetComponent<T>() ?? c.gameObject.AddComponent<T>();
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(t, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>
        /// Falls back to an Image on the same object when none is assigned; Unity's getter returns
        /// only the assigned graphic, filling it from the object just in the editor's Reset.
        /// </summary>
        public Graphic targetGraphic { get { if (!m_TargetGraphic) m_TargetGraphic = GetComponent<Image>(); return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return targetGraphic as Image; } set { m_TargetGraphic = value; } }
        /// <summary>
        /// Only the interactable flag is read; Unity also refuses interaction when a parent
        /// CanvasGroup disallows it.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        // A left click on an active, interactable button invokes onClick (onClick.Invoke() alone ignores both).
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        [SerializeField] string m_Text = string.Empty;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] bool m_ReadOnly;
        Graphic m_Placeholder;

        // Setting text filters it through the character validation of the content type, as the engine does.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_CharacterValidation == CharacterValidation.None) { m_Text = value; return; }
                var sb = new System.Text.StringBuilder();
                foreach (char ch in value) { char ok = Validate(sb.ToString(), sb.Length, ch); if (ok != '\0') sb.Append(ok); }
                m_Text = sb.ToString();
            }
        }
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Custom: break;
                    default: m_CharacterValidation = CharacterValidation.None; break;
                }
            }
        }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        /// <summary>
        /// Unity returns null when no placeholder is assigned; this stub finds or makes a child
        /// named Placeholder with a Text.
        /// </summary>
        public Graphic placeholder { get { if (!m_Placeholder) m_Placeholder = UIParts.Part<Text>(this, "Placeholder"); return m_Placeholder; } set { m_Placeholder = value; } }

        char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    if (ch >= '0' && ch <= '9') return ch;
                    return ch == '-' && pos == 0 && text.IndexOf('-') < 0 ? ch : '\0';
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && text.IndexOf('-') < 0) return ch;
                    return (ch == '.' || ch == ',') && text.IndexOf('.') < 0 && text.IndexOf(',') < 0 ? ch : '\0';
                case CharacterValidation.Alphanumeric:
                    return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpper(ch) : char.ToLower(ch);
                    if (ch == '\'') return pos > 0 && text.IndexOf('\'') < 0 && text[pos - 1] != ' ' ? ch : '\0';
                    return ch == ' ' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' ? ch : '\0';
                case CharacterValidation.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                    if (ch == '@') return text.IndexOf('@') < 0 ? ch : '\0';
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0) return ch;
                    return ch == '.' && pos > 0 && text[pos - 1] != '.' ? ch : '\0';
            }
            return ch;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        Graphic m_Graphic;
        /// <summary>
        /// Unity returns null when no graphic is assigned; this stub finds or makes a Checkmark
        /// child with an Image.
        /// </summary>
        public Graphic graphic { get { if (!m_Graphic) m_Graphic = UIParts.Part<Image>(this, "Checkmark"); return m_Graphic; } set { m_Graphic = value; } }

        // Setting a different value fires onValueChanged.
        public bool isOn
        {
            get { return m_IsOn; }
            // Changes are never passed to a toggle group, unlike Unity's Toggle.
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        RectTransform m_FillRect;

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get { return m_Value; } set { Set(value); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>
        /// Unity returns null when no fill is assigned; this stub finds or makes a child named
        /// Fill.
        /// </summary>
        public RectTransform fillRect { get { if (!m_FillRect) m_FillRect = UIParts.Part<RectTransform>(this, "Fill"); return m_FillRect; } set { m_FillRect = value; } }

        // Clamps; a changed value fires onValueChanged.
        protected virtual void Set(float input)
        {
            // Unity also rounds here when wholeNumbers is on and updates the fill visuals; this
            // stub only clamps.
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        RectTransform m_Content;
        /// <summary>
        /// Unity returns null when no content is assigned; this stub finds or makes a child named
        /// Content.
        /// </summary>
        public RectTransform content { get { if (!m_Content) m_Content = UIParts.Part<RectTransform>(this, "Content"); return m_Content; } set { m_Content = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
    }

    public class Outline : Shadow { }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_PreferredHeight = -1f;
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    public class GraphicRaycaster : UIBehaviour { }
}
