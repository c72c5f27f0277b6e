// Stand-in of the Unity engine: UnityEngine.UI components (Graphic, Image, RawImage, Text, Selectable, Button,
// InputField, ScrollRect, LayoutElement, GridLayoutGroup) and UnityEngine.Events. They keep the state the scripts set
// and read; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color colorValue = Color.white;
        /// <summary>
        /// Unity's Graphic gives the shared default UI material when none is set, not a new one for
        /// each graphic.
        /// </summary>
        Material materialValue;

        public virtual Color color { get { return colorValue; } set { colorValue = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>Each graphic gets its own blank material on first use.</summary>
        public virtual Material material { get { return materialValue ?? (materialValue = new Material()); } set { materialValue = value; } }
        /// <summary>Nothing is drawn, so the tint a cross-fade would give the renderer is not kept.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public void SetNativeSize()
        {
            if (sprite != null && sprite.rect.width > 0) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string textValue = "";
        public Text() { color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1f); }
        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        /// <summary>Height of the text wrapped to the rect's width (about half a font size a character).</summary>
        public float preferredHeight
        {
            get
            {
                if (textValue.Length == 0) return 0f;
                int perLine = Math.Max(1, (int)(rectTransform.rect.width / (fontSize * 0.5f)));
                int lines = 0;
                foreach (string line in textValue.Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * fontSize * 1.15f;
            }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        bool interactableValue = true, pressed;
        Graphic targetGraphicValue;
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        /// <summary>Unset, it is the object's own graphic; an object without one gets an Image, as the editor's button holds.</summary>
        public Graphic targetGraphic
        {
            get
            {
                // Unity's getter returns null when nothing was assigned and adds no component.
                if (targetGraphicValue == null) targetGraphicValue = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
                return targetGraphicValue;
            }
            set { targetGraphicValue = value; }
        }

        public bool interactable
        {
            get { return interactableValue; }
            set
            {
                if (interactableValue == value) return;
                interactableValue = value;
                if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false);
            }
        }

        /// <summary>Interactable itself and under no disabled CanvasGroup.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactableValue) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        protected SelectionState currentSelectionState
        {
            // The state is never Highlighted, because no pointer enter or exit is handled here;
            // Unity's Selectable tracks hover.
            get { return !IsInteractable() ? SelectionState.Disabled : pressed ? SelectionState.Pressed : SelectionState.Normal; }
        }

        protected override void OnEnable() { DoStateTransition(currentSelectionState, true); }
        protected override void OnDisable() { pressed = false; }

        /// <summary>Nothing is drawn; subclasses override this to tint their graphics.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        /// <summary>
        /// This is empty here; Unity's Select makes this object the EventSystem's selected object.
        /// </summary>
        public virtual void Select() { }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Any pointer button presses here; Unity's Selectable reacts only to the left button.
            if (!IsActive() || !IsInteractable()) return;
            pressed = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
            if (IsActive()) DoStateTransition(currentSelectionState, false);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        // The event belongs to the button that made it: a clone (Instantiate copies fields) makes its own.
        ButtonClickedEvent clickEvent;
        int clickEventOwner;
        public ButtonClickedEvent onClick
        {
            get
            {
                if (clickEvent == null || clickEventOwner != GetInstanceID()) onClick = new ButtonClickedEvent();
                return clickEvent;
            }
            set { clickEvent = value; clickEventOwner = GetInstanceID(); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here; Unity's Button ignores all but the left button.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        string textValue = "";
        /// <summary>The Text that shows what is typed (a script may read the typed text from it).</summary>
        public Text textComponent;
        public string text { get { return textValue; } set { textValue = value ?? ""; if (textComponent != null) textComponent.text = textValue; } }
        public bool isFocused { get; private set; }
        public override void Select() { ActivateInputField(); }
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
        protected override void OnDisable() { base.OnDisable(); isFocused = false; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        /// <summary>Height of the grid of active children: rows × cell height plus the spacing between rows.</summary>
        public float preferredHeight
        {
            get
            {
                int n = 0;
                foreach (Transform child in transform) if (child.gameObject.activeSelf) n++;
                if (n == 0) return 0f;
                int columns;
                if (constraint == Constraint.FixedColumnCount) columns = constraintCount;
                else if (constraint == Constraint.FixedRowCount) columns = (n + constraintCount - 1) / constraintCount;
                else columns = (int)((((RectTransform)transform).rect.width + spacing.x + 0.001f) / (cellSize.x + spacing.x));
                columns = Math.Max(1, columns);
                int rows = (n + columns - 1) / columns;
                // No padding is added; Unity's GridLayoutGroup adds its top and bottom padding to
                // this height.
                return rows * cellSize.y + (rows - 1) * spacing.y;
            }
        }
    }
}
