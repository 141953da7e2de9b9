// Stand-in for the Unity engine's UI and event system: the widgets' values, shown in the text
// rendering of the screen, and the drag handlers that the engine calls on a player's drag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
        internal override string Show() => $"\"{text}\"";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        internal override string Show() => "image " + (sprite == null ? "none" : sprite.name);
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        internal override string Show() => texture == null ? "raw image none" : $"raw image {texture.width}x{texture.height}";
    }

    public class InputField : Behaviour
    {
        public string text = "";
        internal override string Show() => $"input \"{text}\"";
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
        internal override string Show() => isOn ? "toggle on" : "toggle off";
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition, verticalNormalizedPosition = 1;
        internal override string Show() => $"scroll h {horizontalNormalizedPosition:0.###}, v {verticalNormalizedPosition:0.###}";
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Built here with no arguments, whereas Unity's PointerEventData constructor takes the
    /// EventSystem.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
