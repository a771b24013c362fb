// Stand-in for the Unity engine: the UI and event system components that the scripts in src/ use.
// There is no layout engine and nothing is drawn; the components keep their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(l => l());
        }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();
        public SpriteState spriteState { get; set; }
    }

    public class Slider : Behaviour
    {
        private float current;
        private float max = 1;
        public float minValue { get; set; }

        public float maxValue
        {
            get => max;
            set { max = value; this.value = current; }
        }

        /// <summary>Kept within minValue and maxValue.</summary>
        public float value
        {
            get => current;
            set => current = Math.Min(Math.Max(value, minValue), max);
        }
    }

    public class VerticalLayoutGroup : Behaviour { }
    public class HorizontalLayoutGroup : Behaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>There is no layout engine to rebuild.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : Behaviour { }
    public class PointerEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
