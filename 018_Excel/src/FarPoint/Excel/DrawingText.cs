/*
 * Holds one drawing text value: a string plus its horizontal alignment, vertical alignment and
 * rotation, all set together by the constructor and changeable later through plain properties.
 */
namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class DrawingText
    {
        /// <summary>
        /// Shared default with empty text, centered, middle-aligned and unrotated; it is a single
        /// static instance with public setters, so a change made through any reference to it is
        /// seen by every later user of Empty.
        /// </summary>
        public static DrawingText Empty = new DrawingText(string.Empty, 
            DrawingTextHorizontalAlignment.Center, 
            DrawingTextVerticalAlignment.Middle, 
            DrawingTextRotation.None);

        private string _text;
        private DrawingTextHorizontalAlignment _textHorizontalAlignment;
        private DrawingTextVerticalAlignment _textVerticalAlignment;
        private DrawingTextRotation _textRotation;

        /// <summary>
        /// Each argument goes through its property setter with no checks, so a null text is stored
        /// as given.
        /// </summary>
        public DrawingText(string text, 
            DrawingTextHorizontalAlignment textHorizontalAlignment,
            DrawingTextVerticalAlignment textVerticalAlignment,
            DrawingTextRotation textRotation)
        {
            this.Text = text;
            this.TextHorizontalAlignment = textHorizontalAlignment;
            this.TextVerticalAlignment = textVerticalAlignment;
            this.TextRotation = textRotation;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public DrawingTextHorizontalAlignment TextHorizontalAlignment
        {
            get { return _textHorizontalAlignment; }
            set { _textHorizontalAlignment = value; }
        }

        public DrawingTextVerticalAlignment TextVerticalAlignment
        {
            get { return _textVerticalAlignment; }
            set { _textVerticalAlignment = value; }
        }

        public DrawingTextRotation TextRotation
        {
            get { return _textRotation; }
            set { _textRotation = value; }
        }
    }
}
