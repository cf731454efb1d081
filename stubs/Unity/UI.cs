// Stands in for Unity's engine: the uGUI components of UnityEngine.UI (Text, Image, Button, InputField, ScrollRect)
// and the UnityEngine types they rest on (Canvas, Font, TextAnchor, TextGenerator and its character and line info).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public Camera worldCamera;
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleRight
    }

    public struct UICharInfo
    {
        /// <summary>Top left of the character, in the text's local space.</summary>
        public Vector2 cursorPos;
    }

    public struct UILineInfo
    {
        public float height;
    }

    /// <summary>
    /// Lays out a Text's characters on its rect: lines break at '\n' only, each character advances half the
    /// font size and each line is one font size high, starting at the rect's top left.
    /// </summary>
    public class TextGenerator
    {
        internal UI.Text source;

        public int characterCount => source.text.Length;

        public UICharInfo[] GetCharactersArray()
        {
            Rect r = Area();
            List<UICharInfo> chars = new List<UICharInfo>();
            int line = 0;
            int column = 0;
            foreach (char c in source.text)
            {
                chars.Add(new UICharInfo { cursorPos = new Vector2(r.x + column * source.fontSize * 0.5f, r.yMax - line * source.fontSize) });
                if (c == '\n')
                {
                    line++;
                    column = 0;
                }
                else
                {
                    column++;
                }
            }
            return chars.ToArray();
        }

        public UILineInfo[] GetLinesArray()
        {
            int count = source.text.Split('\n').Length;
            UILineInfo[] lines = new UILineInfo[count];
            for (int i = 0; i < count; i++)
                lines[i].height = source.fontSize;
            return lines;
        }

        Rect Area()
        {
            RectTransform rt = source.transform as RectTransform;
            return rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        TextGenerator generator;

        /// <summary>The layout of this Text (a copy made by Instantiate gets its own).</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (generator == null || generator.source != this)
                    generator = new TextGenerator { source = this };
                return generator;
            }
        }
    }

    public class Image : Graphic
    {
        /// <summary>A property, as in the engine: not filled when a scene is built, so an Image shows no sprite until one is set.</summary>
        public Sprite sprite { get; set; }
        public float fillAmount = 1f;
        public bool fillClockwise = true;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Listeners added in code are not copied by Instantiate, so each Button keeps its own event.
        static readonly ConditionalWeakTable<Button, ButtonClickedEvent> events = new ConditionalWeakTable<Button, ButtonClickedEvent>();

        public ButtonClickedEvent onClick => events.GetValue(this, b => new ButtonClickedEvent());
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public bool horizontal = true;
    }
}
