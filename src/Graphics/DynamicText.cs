/*
 * Draws an underline under a character range of a UI Text. Start finds the parent Canvas and, only
 * if underline is set at that moment, creates a child Image named Underline in the text's color
 * with height 1/scaleFactor. Each Update then reads the text generator's character and line data
 * and moves and resizes that Image to span from underlineStart to underlineEnd.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Graphics
{
    public class DynamicText : MonoBehaviour
    {
        private Text text;
        private string textContent;
        public bool underline;
        public int underlineStart;
        public int underlineEnd = 1000;
        private RectTransform textRectTransform;
        private TextGenerator textGenerator;
        private GameObject lineGameObject;
        private Image lineImage;
        private RectTransform lineRectTransform;
        private Canvas canvas;

        private void Start()
        {
            canvas = gameObject.GetComponentInParent<Canvas>();
            SetText();
        }

        // Update is called once per frame
        private void Update()
        {
            if (underline)
                UpdateUnderline();
        }

        private void SetText()
        {
            text = GetComponent<Text>();
            if (underline)
                SetUnderline();
        }

        private void SetUnderline()
        {
            textRectTransform = gameObject.GetComponent<RectTransform>();
            textGenerator = text.cachedTextGenerator;

            lineGameObject = new GameObject("Underline");
            lineImage = lineGameObject.AddComponent<Image>();
            lineImage.color = text.color;
            lineRectTransform = lineGameObject.GetComponent<RectTransform>();
            lineRectTransform.SetParent(transform, false);

            // Anchoring both corners at the text's pivot makes anchoredPosition an offset from
            // that pivot point.
            lineRectTransform.anchorMin = textRectTransform.pivot;
            lineRectTransform.anchorMax = textRectTransform.pivot;

            float scaler = 1f / canvas.scaleFactor;
            float _size = 1 * scaler;
            lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _size);
        }

        private void UpdateUnderline()
        {
            if (textGenerator.characterCount < 0)
                return;
            UICharInfo[] CharactersArray = textGenerator.GetCharactersArray();

            // Skips the frame on an empty or inverted range, a negative index, or a start past the
            // last character.
            if (underlineEnd <= underlineStart || underlineEnd < 0 || underlineStart < 0 || underlineStart >= CharactersArray.Length)
                return;

            // Clamps and stores the end index: with 5 characters and the default of 1000,
            // underlineEnd becomes 4 and stays 4.
            if (underlineEnd >= CharactersArray.Length)
                underlineEnd = CharactersArray.Length - 1;

            UILineInfo[] linesArray = textGenerator.GetLinesArray();
            if (linesArray.Length < 1)
                return;

            float ascent = linesArray[0].height;
            float scaler = 1f / canvas.scaleFactor;
            float _size = 1 * scaler;
            // X is the midpoint of the two characters' cursor x values, and y sits one first-line
            // height below the start character's cursor, both scaled by 1/scaleFactor. The width
            // is the gap between the two cursors.
            lineRectTransform.anchoredPosition = new Vector2(scaler * (CharactersArray[underlineStart].cursorPos.x + CharactersArray[underlineEnd].cursorPos.x) / 2
                , scaler * (CharactersArray[underlineStart].cursorPos.y - (ascent / 1)));
            lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, scaler * Mathf.Abs(CharactersArray[underlineStart].cursorPos.x - CharactersArray[underlineEnd].cursorPos.x));
            lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _size);
        }
    }
}
