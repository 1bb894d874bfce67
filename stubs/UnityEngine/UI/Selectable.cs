// Stand-in for Unity's Selectable, ColorBlock and Button (UnityEngine.UI): interactable state, colours, and onClick run by a pointer click. Not Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.normalColor = new Color(1f, 1f, 1f, 1f);
                c.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
                c.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
                c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f);
                c.colorMultiplier = 1f;
                c.fadeDuration = 0.1f;
                return c;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get; set; }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        /// <summary>
        /// Only the flag counts here. Unity's version also returns false when an enclosing
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // As a click on the button: runs onClick when the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button gets through here. Unity's Button ignores clicks that are not
            // made with the left button.
            if (!IsActive() || !IsInteractable()) return;
            if (onClick != null) onClick.Invoke();
        }
    }
}
