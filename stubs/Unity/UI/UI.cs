// Stands in for UnityEngine.UI: graphics, selectables, toggle groups, scroll views and layout components keep their
// state and call their events as Unity's do; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;
        private Material m_Material;

        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual Texture mainTexture { get { return Texture2D.whiteTexture; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : s_DefaultMaterial ??= new Material(Shader.Find("UI/Default")); }
            set { m_Material = value; }
        }

        public virtual void SetNativeSize()
        {
        }

        protected void SetSize(float width, float height)
        {
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(width, height);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>Keeps its text; the preferred size is measured with a plain glyph width (full width for CJK).</summary>
    public class Text : MaskableGraphic
    {
        private static Font s_DefaultFont;
        private Font m_Font;
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font != null ? m_Font : s_DefaultFont ??= new Font("Arial"); }
            set { m_Font = value; }
        }

        public int fontSize { get; set; } = 14;
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;

        private string[] Lines
        {
            // Tags are always stripped before measuring, while Unity strips them only when rich
            // text is on.
            get { return Regex.Replace(m_Text, "<[^>]*>", "").Split('\n'); }
        }

        private float Width(string line)
        {
            float w = 0;
            foreach (char c in line)
            {
                // Glyphs are not measured as Unity does with the font; each character takes a
                // fixed width. At fontSize 14, "Hello" gives 5 × 7.7 = 38.5, and each CJK
                // character gives 14.
                w += c >= 0x2E80 ? fontSize : fontSize * 0.55f;
            }
            return w;
        }

        public virtual float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (string line in Lines)
                {
                    w = Math.Max(w, Width(line));
                }
                return w;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (string line in Lines)
                {
                    lines += horizontalOverflow == HorizontalWrapMode.Wrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(Width(line) / width)) : 1;
                }
                return lines * fontSize * 1.15f;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture
        {
            get { return overrideSprite != null ? overrideSprite.texture : base.mainTexture; }
        }

        public override void SetNativeSize()
        {
            if (overrideSprite != null)
            {
                SetSize(overrideSprite.rect.width, overrideSprite.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);

        public override Texture mainTexture
        {
            get { return texture != null ? texture : base.mainTexture; }
        }

        public override void SetNativeSize()
        {
            if (texture != null)
            {
                SetSize(Mathf.Round(texture.width * uvRect.width), Mathf.Round(texture.height * uvRect.height));
            }
        }
    }

    /// <summary>Takes pointer down and up as Unity's does, so that a press on a control stays with it and is not
    /// taken by an EventTrigger further up.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Unity's check also takes a parent CanvasGroup that is not interactable into account;
        /// here only the flag counts.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return interactable;
        }

        /// <summary>
        /// These do nothing but claim the press; Unity's also select the object on the event system
        /// and change the visual state.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    /// <summary>isOn notifies its group and onValueChanged as Unity's does. A toggle whose group was never set takes the
    /// ToggleGroup on its parent (how the app's prefabs wire them).</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private bool m_GroupSet;
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get
            {
                // Unset, it is the ToggleGroup on its parent, or on the parent's parent (a group over a row panel of toggles).
                Transform parent = transform.parent;
                if (!m_GroupSet && parent != null && (parent.TryGetComponent(out ToggleGroup parentGroup)
                    || (parent.parent != null && parent.parent.TryGetComponent(out parentGroup))))
                {
                    return parentGroup;
                }
                return m_Group;
            }
            set
            {
                m_Group?.UnregisterToggle(this);
                m_GroupSet = true;
                m_Group = value;
                if (value != null && IsActive())
                {
                    value.RegisterToggle(this);
                    if (m_IsOn)
                    {
                        value.NotifyToggleOn(this);
                    }
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            ToggleGroup g = group;
            if (g != null && g.isActiveAndEnabled && IsActive() && (m_IsOn || (!g.AnyTogglesOn() && !g.allowSwitchOff)))
            {
                m_IsOn = true;
                g.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        // Not a List, so that a copy made by Instantiate starts empty as in Unity (its toggles register again).
        private HashSet<Toggle> m_Toggles = new HashSet<Toggle>();

        public bool allowSwitchOff { get; set; }

        private List<Toggle> Members
        {
            get
            {
                m_Toggles.RemoveWhere(t => t == null);
                List<Toggle> list = new List<Toggle>(m_Toggles);
                // Unity's group knows only the toggles that registered with it. Here the toggles
                // on children and grandchildren whose group resolves to this group also count, so
                // prefab toggles that never registered are still switched off.
                foreach (Transform child in transform)
                {
                    var near = new List<Transform> { child };
                    foreach (Transform grandchild in child)
                    {
                        near.Add(grandchild);
                    }
                    foreach (Transform n in near)
                    {
                        if (n.TryGetComponent(out Toggle t) && t.group == this && !list.Contains(t))
                        {
                            list.Add(t);
                        }
                    }
                }
                return list;
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>
        /// No check is made that the toggle belongs to this group; Unity's throws ArgumentException
        /// for a toggle that is not in it.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in Members)
            {
                if (t == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return Members.Exists(t => t.isOn);
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Members)
            {
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
            allowSwitchOff = old;
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                // The text is stored as given; Unity's InputField also applies its content type
                // and character limit.
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value ?? "";
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value;
        private float m_MinValue;
        private float m_MaxValue = 1;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public bool wholeNumbers { get; set; }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        private float m_Size = 0.2f;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>Keeps its position and velocity. Its viewport, content and vertical scrollbar, when never set, are the
    /// children of Unity's default scroll view ("Viewport", "Viewport/Content", "Scrollbar Vertical").</summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private Scrollbar m_VerticalScrollbar;
        private Vector2 m_Position = new Vector2(0, 1);

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        /// <summary>
        /// Velocity keeps the last value set; Unity's changes it each frame through inertia and
        /// dragging.
        /// </summary>
        public Vector2 velocity { get; set; }

        public RectTransform content
        {
            get { return m_Content != null ? m_Content : m_Content = (RectTransform)transform.Find("Viewport/Content"); }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport != null ? m_Viewport : m_Viewport = (RectTransform)transform.Find("Viewport"); }
            set { m_Viewport = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get
            {
                if (m_VerticalScrollbar == null)
                {
                    m_VerticalScrollbar = transform.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
                    m_VerticalScrollbar.value = m_Position.y;
                }
                return m_VerticalScrollbar;
            }
            set { m_VerticalScrollbar = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_Position; }
            set
            {
                if (m_Position == value)
                {
                    return;
                }
                // Only the stored value changes; the content is never moved, while Unity's setter
                // moves the content to match the new position.
                m_Position = value;
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.value = value.y;
                }
                onValueChanged.Invoke(value);
            }
        }

    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private int m_Value;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            set
            {
                // No clamp is applied, since there are no options; Unity clamps the value to the
                // range of option indices.
                if (m_Value == value)
                {
                    return;
                }
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// These do nothing, so children keep their rects; Unity's layout groups place and size
        /// their children.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class ContentSizeFitter : UIBehaviour { }
    public class Mask : UIBehaviour { }
    public class RectMask2D : UIBehaviour { }
    public class GraphicRaycaster : BaseRaycaster { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
    }

    /// <summary>Nothing is laid out, so a rebuild has nothing to do.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
