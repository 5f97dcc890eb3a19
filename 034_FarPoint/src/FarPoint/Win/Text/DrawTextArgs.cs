using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;

namespace FarPoint.Win.Text
{
    /// <summary>
    /// structure for text draw
    /// </summary>
    public struct DrawTextArgs
    {
        /// <summary>
        /// Constructor (DrawTextArgs)
        /// </summary>
        /// <param name="g">graphics</param>
        /// <param name="text">text</param>
        /// <param name="font">font</param>
        /// <param name="foreColor">foreground color</param>
        /// <param name="rectangle">rectangle</param>
        /// <param name="addingSpace">text margin</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        public DrawTextArgs(Graphics g, string text, Font font, Color foreColor, RectangleF rectangle, int addingSpace)
        {
            // Every field is assigned here because a struct constructor must set all fields before
            // it returns; a field added later must also be assigned here.
            Graphics = g;
            Text = text;
            Font = font;
            ForeColor = foreColor;
            Rectangle = rectangle;
            // RectangleCell starts equal to Rectangle, so code that narrows Rectangle for text can
            // still reach the full cell bounds.
            RectangleCell = rectangle;
            // Defaults below give single-line, unrotated, left/top aligned text with no trimming
            // or hotkey prefix.
            ShouldAdjustHeight = true;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            TextOrientation = TextOrientation.TextHorizontal;
            WordWrap = false;
            Multiline = false;
            HotkeyPrefix = HotkeyPrefix.None;
            StringTrimming = StringTrimming.None;
            DrawRectHeight = 0;
            // IsReady starts true, so character width adjustment is on unless a caller turns it
            // off.
            IsReady = true;
            RotationAngle = 0;
            TextIndent = 0;
            RightToLeft = false;
            KeepAlignment = true;
            IsDiagonal = false;
            AdjustTop = 0;
            KeepNewline = false;
            GetPreferredSizeDirection = PreferredSizeDirection.NotSet;
            // Any negative addingSpace, such as -1, asks for the font-based default from
            // TextHelper; zero and above are used as given.
            AddingSpace = (addingSpace > -1 ) ? addingSpace : TextHelper.GetDefaultAddingSpace(g, font);
            AdjustLineHeight = false;
        }

        /// <summary>
        /// Constructor (DrawTextArgs)
        /// </summary>
        /// <param name="g">graphics</param>
        /// <param name="text">text</param>
        /// <param name="font">font</param>
        /// <param name="foreColor">foreground color</param>
        /// <param name="rectangle">rectangle</param>
        public DrawTextArgs(Graphics g, string text, Font font, Color foreColor, RectangleF rectangle)
            : this(g, text, font, foreColor, rectangle, TextHelper.GetDefaultAddingSpace(g, font))
        {
        }

        /// <summary>
        /// Add 2 for adjust height 1 should be added. (AdjustLineHeight is "false" when default)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        public bool AdjustLineHeight;

        /// <summary>
        /// don't replace line break by space ("false" when default)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        public bool KeepNewline;

        /// <summary>
        /// Text margin in pixels, filled either from the caller or from
        /// TextHelper.GetDefaultAddingSpace.
        /// </summary>
        internal int AddingSpace;

        /// <summary>
        /// 描画対象のグラフィックオブジェクト
        /// </summary>
        public Graphics Graphics;

        /// <summary>
        /// 描画する文字列
        /// </summary>
        public string Text;

        /// <summary>
        /// Font used to measure and draw Text; it also feeds the default margin.
        /// </summary>
        public Font Font;

        /// <summary>
        /// Colour of the drawn text.
        /// </summary>
        public Color ForeColor;

        /// <summary>
        /// 描画対象矩形サイズ
        /// </summary>
        public RectangleF Rectangle;

        /// <summary>
        /// 描画セル矩形
        /// </summary>
        public RectangleF RectangleCell;

        /// <summary>
        /// 自動行サイズ調整指定
        /// </summary>
        public bool ShouldAdjustHeight;

        /// <summary>
        /// Get or set the horizontal alignment value for drawing text.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment;

        /// <summary>
        /// Get or set the vertical alignment value for drawing text.
        /// </summary>
        public VerticalAlignment VerticalAlignment;

        /// <summary>
        /// Get or set the text orientation for drawing text.
        /// </summary>
        public TextOrientation TextOrientation;

        /// <summary>
        /// ワードラップ
        /// </summary>
        public bool WordWrap;

        /// <summary>
        /// 複数行
        /// </summary>
        public bool Multiline;

        /// <summary>
        /// ラインプレフィックス
        /// </summary>
        public HotkeyPrefix HotkeyPrefix;

        /// <summary>
        /// トリミング
        /// </summary>
        public StringTrimming StringTrimming;

        /// <summary>
        /// Rectangle の高さ
        /// </summary>
        public int DrawRectHeight;

        /// <summary>
        /// 文字幅の調整の有無。初期値はtrue。
        /// </summary>
        internal bool IsReady;

        /// <summary>
        /// 回転角
        /// </summary>
        public double RotationAngle;

        /// <summary>
        /// TextIndent
        /// </summary>
        public int TextIndent;

        /// <summary>
        /// Right To Left
        /// </summary>
        public bool RightToLeft;

        /// <summary>
        /// Get or set preferred size direction.
        /// </summary>
        public PreferredSizeDirection GetPreferredSizeDirection;
        
        /// <summary>
        /// Get or set if keeps alignment when getting preferred rectangle for drawing text.
        /// </summary>
        public bool KeepAlignment;

        /// <summary>
        /// Get or set if it is diagonal.
        /// </summary>
        public bool IsDiagonal;

        /// <summary>
        /// AdjustTop
        /// </summary>
        public int AdjustTop;
    }
}
