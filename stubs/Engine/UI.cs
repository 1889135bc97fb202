// Stand-in for the Unity engine: the UI (Canvas, CanvasGroup, Graphic, Image, Text with a fixed-width text model,
// Button, Slider, Toggle, Dropdown, ScrollRect) and UnityEngine.EventSystems' EventTrigger. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public float height;
        public float topY;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public class TextGenerator
    {
        public IList<UILineInfo> lines = new List<UILineInfo>();
        public IList<UICharInfo> characters = new List<UICharInfo>();
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
        [NonSerialized] internal bool _dirty = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        internal virtual void draw()
        {
            if (_dirty)
            {
                _dirty = false;
                OnPopulateMesh(new VertexHelper());
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper toFill)
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public bool preserveAspect;
        public Type type;
        public float fillAmount = 1f;
    }

    /// <summary>Text measured with a plain fixed-width model: each visible character is fontSize / 2 wide, each line fontSize high.</summary>
    public class Text : MaskableGraphic
    {
        string _text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public bool supportRichText = true;
        [NonSerialized] TextGenerator _layoutGenerator = new TextGenerator();
        [NonSerialized] float _drawnWidth = -1f;

        public virtual string text
        {
            get { return _text; }
            set
            {
                if (_text == (value ?? string.Empty))
                {
                    return;
                }
                _text = value ?? string.Empty;
                _dirty = true;
            }
        }

        public TextGenerator cachedTextGeneratorForLayout
        {
            get { return _layoutGenerator; }
        }

        public float preferredWidth
        {
            get { return layout(0f, null); }
        }

        public float preferredHeight
        {
            get
            {
                TextGenerator generator = new TextGenerator();
                layout(rectTransform.rect.width, generator);
                return _text.Length == 0 ? 0f : generator.lines.Count * fontSize;
            }
        }

        internal override void draw()
        {
            if (_drawnWidth != rectTransform.rect.width)
            {
                _dirty = true;
            }
            base.draw();
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            _drawnWidth = rectTransform.rect.width;
            _layoutGenerator = new TextGenerator();
            layout(_drawnWidth, _layoutGenerator);
        }

        float[] charWidths()
        {
            float[] widths = new float[_text.Length];
            bool inTag = false;
            for (int i = 0; i < _text.Length; i++)
            {
                // Any '<' with a later '>' starts a zero-width tag here, whatever its name,
                // whereas Unity hides only the tags it recognises and shows others as text.
                if (supportRichText && _text[i] == '<' && _text.IndexOf('>', i) > i)
                {
                    inTag = true;
                }
                widths[i] = inTag || _text[i] == '\n' ? 0f : fontSize * 0.5f;
                if (_text[i] == '>')
                {
                    inTag = false;
                }
            }
            return widths;
        }

        // Lays the text out, wrapping words at width (no wrap when width <= 0); returns the widest line.
        float layout(float width, TextGenerator generator)
        {
            float[] widths = charWidths();
            List<int> starts = new List<int> { 0 };
            float lineWidth = 0f;
            float widest = 0f;
            int i = 0;
            while (i < _text.Length)
            {
                if (_text[i] == '\n')
                {
                    widest = Math.Max(widest, lineWidth);
                    starts.Add(i + 1);
                    lineWidth = 0f;
                    i++;
                    continue;
                }
                int j = i;
                float word = 0f;
                while (j < _text.Length && _text[j] != '\n' && _text[j] != ' ')
                {
                    word += widths[j];
                    j++;
                }
                float space = 0f;
                if (j < _text.Length && _text[j] == ' ')
                {
                    space = widths[j];
                    j++;
                }
                if (width > 0f && lineWidth > 0f && lineWidth + word > width)
                {
                    widest = Math.Max(widest, lineWidth);
                    starts.Add(i);
                    lineWidth = 0f;
                }
                lineWidth += word + space;
                i = j;
            }
            widest = Math.Max(widest, lineWidth);
            if (generator != null)
            {
                for (int l = 0; l < starts.Count; l++)
                {
                    generator.lines.Add(new UILineInfo { startCharIdx = starts[l], height = fontSize, topY = -l * fontSize });
                }
                float x = 0f;
                int line = 0;
                for (int c = 0; c < _text.Length; c++)
                {
                    if (line + 1 < starts.Count && c >= starts[line + 1])
                    {
                        line++;
                        x = 0f;
                    }
                    generator.characters.Add(new UICharInfo { cursorPos = new Vector2(x, -line * fontSize), charWidth = widths[c] });
                    x += widths[c];
                }
            }
            return widest;
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// Nothing here raises this from pointer input, so listeners run only when code invokes it;
        /// in Unity a click on an interactable button fires it.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// These are plain fields, so changing minValue, maxValue or wholeNumbers leaves the
        /// current value as it was, whereas Unity's setters clamp and round it again.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        float _value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Mathf.Clamp(wholeNumbers ? (float)Math.Round(value) : value, minValue, maxValue);
                if (_value == clamped)
                {
                    return;
                }
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool _isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        int _value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || options.Count == 0)
                {
                    return;
                }
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(_value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public bool inertia = true;
        public Vector2 velocity;
        /// <summary>
        /// Nothing scrolls here, so this is never raised, whereas Unity fires it whenever the
        /// content position changes.
        /// </summary>
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class BaseEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        /// <summary>
        /// No pointer events reach these entries here, so their callbacks run only when code
        /// invokes them, whereas Unity calls them for the matching pointer events.
        /// </summary>
        public List<Entry> triggers = new List<Entry>();
    }
}
