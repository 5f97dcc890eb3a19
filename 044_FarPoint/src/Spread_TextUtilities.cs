/*
 * Shrinks a font so text fits a cell rectangle, and defines two cell-type helpers. FitText
 * measures the text at the original size and computes an available-to-measured ratio along the
 * axis that matters for the orientation. When that ratio is below 1, it passes the scaled size to
 * CalcBestSize, which shrinks it through ScaleSize and remeasures, up to ten times.
 * CompositeCellType holds a formatter, renderer and editor and implements only comparison.
 * FormulaTextCellType reports whether the current editor text begins with "=".
 */
using System;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Text;

    /// <summary>
    /// A utility class that aides in rendering and editing cells that support rotation text.
    /// </summary>
    /// <exclude/>
    internal class TextFitter
    {
        /// <summary>
        /// Size floor: ScaleSize replaces any result below this with 1, and CalcBestSize stops
        /// shrinking once the test font is at or under it.
        /// </summary>
        const float SCALEBUMP = 1.9F;
        /// <summary>
        /// Passes -1 as the line width to the full overload.
        /// </summary>
        public static bool FitText(Graphics g, Font font, string text, RectangleF rect, out float size,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment,
            TextOrientation textOrientation, double angle, bool rightToLeft, int padding, bool showMnemonic
            )
        {
            return FitText(g, font, text, rect, out size, horizontalAlignment, verticalAlignment,
            textOrientation, angle, rightToLeft, padding, showMnemonic
            , -1);
        }

        /// <summary>
        /// Autoscales the size of the font to display the string in the correct space.
        /// </summary>
        /// <param name="g">Graphics to perform operations on.</param>
        /// <param name="font">Original font.</param>
        /// <param name="text">Strng to have autoscaled in the cell.</param>
        /// <param name="rect">The client rect of the cell.</param>
        /// <param name="size">New point size of the font.</param>
        /// <param name="horizontalAlignment">Horizontal alignment of the text.</param>
        /// <param name="verticalAlignment">The vertical alignment of the text.</param>
        /// <param name="textOrientation">The orientation of the text (box or stack).</param>
        /// <param name="angle">Angle of the text (box or stack).</param>
        /// <param name="rightToLeft">Text right to left.</param>
        /// <param name="padding">Cell padding</param>
        /// <param name="showMnemonic">Show underscore where an ampersand is found.</param>
        /// <param name="lineWidth">Scaling is calculated with this text width.</param>
        /// <returns>If the string needs to be scaled down to fit.</returns>
        public static bool FitText(Graphics g, Font font, string text, RectangleF rect, out float size,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment,
            TextOrientation textOrientation, double angle, bool rightToLeft, int padding, bool showMnemonic, 
            int lineWidth)
        {
            bool b;
            // size stays -1 when the padding check exits early, and also in the default branch
            // when the text already fits.
            size = -1;
            switch (textOrientation)
            {
                // Vertical orientations are judged on height alone, with padding subtracted from
                // the height.
                case TextOrientation.TextTopDown:
                case TextOrientation.TextTopDownRTL:
                case TextOrientation.TextRotateDown:
                case TextOrientation.TextRotateUp:
                    {
                        if (rect.Height <= padding)
                        {
                            b = false;
                            break;
                        }

                        rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height - padding);

                        SizeF sz = MeasureText(g, font, text, rect, horizontalAlignment, verticalAlignment,
                            textOrientation, angle, showMnemonic, lineWidth);

                        // Example: a height of 50 and a measured height of 100 give a scale of
                        // 0.5, so a 10pt font starts CalcBestSize at 5. When scale is 1 or more,
                        // size still holds the enlarged value while the method returns false.
                        float scale = rect.Height / sz.Height;
                        size = (float)font.Size * scale;

                        if (scale < 1)
                            size = CalcBestSize(g, font, text, rect, font.Size * scale, horizontalAlignment,
                                verticalAlignment, textOrientation, angle, showMnemonic, lineWidth);

                        b = ((scale) < 1);
                        break;
                    }
                // Custom rotation checks both axes; the tighter axis below 1 picks the starting
                // size, and the unchanged font size is reported when the text fits.
                case TextOrientation.TextRotateCustom:
                    {
                        if (rect.Width <= padding)
                        {
                            b = false;
                            break;
                        }

                        rect = new RectangleF(rect.X, rect.Y, rect.Width > padding ? rect.Width - padding : 1, rect.Height);

                        SizeF sz = MeasureText(g, font, text, rect, horizontalAlignment, verticalAlignment,
                            textOrientation, angle, showMnemonic, lineWidth);
                        size = (float)font.Size;

                        float scale1 = rect.Height / sz.Height;
                        float scale2 = rect.Width / sz.Width;

                        // Example: scale1 0.6 and scale2 0.8 start at 0.6 times the size. Scale1
                        // 0.9 and scale2 0.7 take the next branch at 0.7.
                        if (scale1 < scale2 && scale1 < 1)
                        {
                            size = CalcBestSize(g, font, text, rect, font.Size * scale1, horizontalAlignment,
                                verticalAlignment, textOrientation, angle, showMnemonic, lineWidth);

                            b = true;
                        }
                        else if (scale2 < 1)
                        {
                            size = size = CalcBestSize(g, font, text, rect, font.Size * scale2, horizontalAlignment,
                                verticalAlignment, textOrientation, angle, showMnemonic, lineWidth);

                            b = true;
                        }
                        else
                        {
                            b = false;
                        }
                        break;
                    }
                // Horizontal orientations are judged on width alone, with padding subtracted from
                // the width.
                default:
                    {
                        if (rect.Width <= padding)
                        {
                            b = false;
                            break;
                        }

                        rect = new RectangleF(rect.X, rect.Y, rect.Width > padding ? rect.Width - padding : 1, rect.Height);

                        SizeF sz = MeasureText(g, font, text, rect, horizontalAlignment,
                            verticalAlignment, textOrientation, angle, showMnemonic, lineWidth);

                        float scale3 = rect.Width / sz.Width;
                        if (scale3 < 1)
                            size = CalcBestSize(g, font, text, rect, font.Size * scale3, horizontalAlignment,
                                verticalAlignment, textOrientation, angle, showMnemonic, lineWidth);

                        b = (scale3 < 1);
                        break;
                    }
            }
            return b;
        }

        /// <summary>
        /// Measures within a rectangle at the origin with the cell's size; the empty colour is only
        /// used for measuring.
        /// </summary>
        private static SizeF MeasureText(Graphics g, Font font, string text, RectangleF rect,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment,
            TextOrientation textOrientation, double angle, bool rightToLeft, int lineWidth)
        {
            //Calculate measurements
            DrawTextArgs args = new DrawTextArgs(g, text, font, Color.Empty,
                new RectangleF(0, 0, rect.Width,rect.Height), lineWidth)
            {
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment,
                TextOrientation = textOrientation,
                RotationAngle = angle,
                RightToLeft = rightToLeft
            };

            return TextHelper.Measure(args);
        }

        private static float CalcBestSize(Graphics g, Font font, string text, RectangleF rect, float size,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, TextOrientation textOrientation,
            double angle, bool rightToLeft, int lineWidth)
        {
            // The trial font is disposed before each replacement and again at the end.
            Font testFont = new Font(font.FontFamily, size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
            SizeF sz = MeasureText(g, testFont, text, rect, horizontalAlignment, verticalAlignment,
                            textOrientation, angle, rightToLeft, lineWidth);

            // Only width decides whether to keep shrinking, even for rotated text.
            bool needsHorizontalScaling = (sz.Width > rect.Width);


            int tries = 0;
            int LineWidth = lineWidth;
            // A starting size at or below the floor skips the loop and returns 1.
            if (testFont.Size > SCALEBUMP)
            {
                while (needsHorizontalScaling && tries < 10 && testFont.Size > SCALEBUMP)
                {
                    // Example: a 6.4pt trial whose width still overflows by the ratio 0.9 on try 1
                    // becomes 6.4 × 0.9 × 0.99 ≈ 5.7.
                    size = ScaleSize(testFont.Size, rect, sz, tries, textOrientation, angle);
                    // ScaleSize has already mapped sub-floor sizes to 1; this ends the loop with
                    // that value.
                    if (size < SCALEBUMP)
                    {
                        size = 1;
                        needsHorizontalScaling = false;
                    }
                    else
                    {
                        testFont.Dispose();
                        testFont = new Font(font.FontFamily, size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                        // Scales the wrap width with the font. Example: lineWidth 100 with size
                        // 6.4 of an original 10 gives 64.
                        LineWidth = (int)Math.Ceiling((lineWidth * size) / font.Size);
                        sz = MeasureText(g, testFont, text, rect, horizontalAlignment, verticalAlignment,
                            textOrientation, angle, rightToLeft, LineWidth);
                        needsHorizontalScaling = (sz.Width > rect.Width);
                    }
                    tries++;
                }
            }
            else
            {
                size = 1;
            }
            if (testFont != null)
                testFont.Dispose();
            // After ten tries, the last size is returned whether or not it fits.
            return size;
        }

        private static float ScaleSize(float oldSize, RectangleF rect, SizeF prefDim, int tries, TextOrientation textOrientation, double angle)
        {
            float width = rect.Width / prefDim.Width;
            float height = rect.Height / prefDim.Height;
            float size;
            // Each retry shrinks a little more: try 3 gives a factor of 0.97.
            float altTriesFactor = 1 - (float)tries/100;
            if (textOrientation == TextOrientation.TextRotateCustom)
            {
                // Positive angles also scale by |sin|, so 30 degrees halves the size; an angle of
                // zero or less uses 1.
                double sin = (angle > 0) ? Math.Sin(angle * (Math.PI/180)) : 1;
                if (height < width && height < 1)
                {
                    size = oldSize * height * altTriesFactor * (float) (Math.Abs(sin));
                }
                else
                    if (width < 1)
                    {
                        size = oldSize * width * altTriesFactor * (float) (Math.Abs(sin));
                    }
                    else
                    {
                        // Neither axis overflows here; the floor check below turns -1 into 1.
                        size = -1;
                    }
            }
            else
            {
                size = oldSize * width * altTriesFactor;
            }
            size = (size >= SCALEBUMP) ? size : 1;
            return size;
        }
    }

    /// <summary>
    /// Every IEditor, IRenderer and IFormatter member throws NotSupportedException, so this type
    /// serves only to hold its three parts and to be compared.
    /// </summary>
    internal class CompositeCellType : ICellType, IEditor, IRenderer, IFormatter, IComparable, IMultilineSupport
    {
        private IFormatter formatter;
        private IRenderer renderer;
        private IEditor editor;
        private bool multiline;

        public IFormatter Formatter
        {
            get { return formatter; }
        }

        public IRenderer Renderer
        {
            get { return renderer; }
        }

        public IEditor Editor
        {
            get { return editor; }
        }

        public bool Multiline
        {
            get { return multiline; }
            set { multiline = value; }
        }

        public CompositeCellType(IFormatter formatter, IRenderer renderer, IEditor editor)
        {
            this.formatter = formatter;
            this.renderer = renderer;
            this.editor = editor;
        }

        public virtual ICellType SharedCellType
        {
            get
            {
                // Returns a shared cell type only when all three parts are the same object and
                // that object is an ICellType.
                if (editor is ICellType && (object)editor == (object)renderer && (object)renderer == (object)formatter)
                    return (ICellType)editor;
                return null;
            }
        }

        #region IEditor Members

        System.Windows.Forms.Control IEditor.GetEditorControl(Appearance appearance, float zoom)
        {
            throw new NotSupportedException();
        }

        object IEditor.GetEditorValue()
        {
            throw new NotSupportedException();
        }

        void IEditor.ShowSubEditor()
        {
            throw new NotSupportedException();
        }

        void IEditor.SetEditorValue(object value)
        {
            throw new NotSupportedException();
        }

        void IEditor.StartEditing(EventArgs args, bool cancelEvent, bool stopEvent)
        {
            throw new NotSupportedException();
        }

        void IEditor.CancelEditing()
        {
            throw new NotSupportedException();
        }

        bool IEditor.StopEditing()
        {
            throw new NotSupportedException();
        }

        bool IEditor.IsReservedKey(System.Windows.Forms.KeyEventArgs keyData)
        {
            throw new NotSupportedException();
        }

        object IEditor.IsReservedLocation(Graphics g, int x, int y, Rectangle cellRect, Appearance appearance, object value, float zoom)
        {
            throw new NotSupportedException();
        }

        bool IEditor.IsValid(object val)
        {
            throw new NotSupportedException();
        }

        System.Windows.Forms.Cursor IEditor.GetReservedCursor(object clickedLocationTag)
        {
            throw new NotSupportedException();
        }

        Size IEditor.GetPreferredSize(System.Windows.Forms.Control control)
        {
            throw new NotSupportedException();
        }

        event System.EventHandler IEditor.EditingCanceled
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        event System.EventHandler IEditor.EditingStopped
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        #endregion

        #region IRenderer Members

        Size IRenderer.GetPreferredSize(Graphics g, Size maxSize, Appearance appearance, object val, float zoom)
        {
            throw new NotSupportedException();
        }

        void IRenderer.PaintCell(Graphics g, Rectangle rect, Appearance appearance, object val, bool preview, bool sheetIsVisible, float zoom)
        {
            throw new NotSupportedException();
        }

        bool IRenderer.CanOverflow()
        {
            throw new NotSupportedException();
        }

        bool IRenderer.CanBeOverflown()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IFormatter Members

        string IFormatter.Format(object val)
        {
            throw new NotSupportedException();
        }

        object IFormatter.Parse(string text)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IComparable Members

        int IComparable.CompareTo(object obj)
        {
            // Any instance sorts after null.
            if (obj == null)
                return 1;

            if (obj is CompositeCellType)
            {
                CompositeCellType info = (CompositeCellType)obj;

                if (Multiline != info.Multiline)
                {
                    // A non-multiline instance ranks above a multiline one, so false versus true
                    // gives 1.
                    return ((Multiline == false) ? 1 : -1);
                }
                else if (SharedCellType != null)
                {
                    // With equal Multiline and a shared cell type, the two shared types are
                    // compared through StyleInfo.m_g.
                    return StyleInfo.m_g(SharedCellType, info.SharedCellType);
                }
            }

            // Every other case, including a non-composite obj, falls back to comparing hash codes.
            return GetHashCode().CompareTo(obj.GetHashCode());
        }

        #endregion
    }

    internal class FormulaTextCellType : TextCellType, IFormulaEditor
    {
        #region IFormulaEditor Members

        bool IFormulaEditor.IsFormulaValue
        {
            get
            {
                // The check runs only when the inherited field b is non-null.
                if (b != null)
                {
                    object editorValue = null;
                    // An exception from GetEditorValue is ignored, and the value is treated as not
                    // a formula.
                    try
                    {
                        editorValue = GetEditorValue();
                    }
                    catch
                    {
                    }

                    if (editorValue is string && ((string)editorValue).StartsWith("="))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion
    }
