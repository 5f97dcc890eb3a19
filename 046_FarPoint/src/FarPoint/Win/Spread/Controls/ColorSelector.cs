/*
 * Shows an array of workbook colors as a grid of square swatches, tracks a hover index and a
 * selected index into that array, and reports a picked color through ColorSelected. Layout, hit
 * testing and painting share one geometry: scaled swatch size plus scaled spacing per step, half a
 * spacing plus scaled padding as the origin, and an optional caption band above the grid whose
 * height GetPreferredSize records. Mouse moves and arrow keys set HoverIndex, while a mouse
 * release or Enter raises the event after closing any enclosing drop-down chain. Painting needs
 * Colors set and Attach called first, because swatch colors are resolved through the attached
 * workbook's color manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Spreadsheet;

using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace FarPoint.Win.Spread.Controls
{
    [DebuggerDisplay("{Caption}")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxItem(false)]
    public class ColorSelector : Control
    {
        private const int _cellSpan = 8;
        private const int _cellSpanOuter = 9;

        /// <summary>
        /// 只用於色彩管理的工作簿。
        /// </summary>
        private protected Workbook _workbook;

        /// <summary>
        /// Index into Colors of the chosen swatch, -1 when nothing is selected; SelectedColor maps
        /// it back to a color and DrawColorIndicator marks it.
        /// </summary>
        internal int SelectedIndex = -1;
        /// <summary>
        /// Index of the swatch under the mouse or keyboard cursor, -1 for none; DrawColorIndicator
        /// paints it before the selection mark.
        /// </summary>
        private int _hoverIndex = -1;
        /// <summary>
        /// Text height of Caption as last measured by GetPreferredSize; hit testing and painting
        /// add it plus twice PadCaptionY to reach the top of the grid, so it stays 0 until a layout
        /// pass has run.
        /// </summary>
        private int _captionHeight;
        private int _indicatorSize = 13;
        /// <summary>
        /// When true, every swatch gets a one-pixel frame and the hover or selection mark is a
        /// square 3 pixels larger on each side drawn beneath the swatch; otherwise the mark is a
        /// pair of nested outlines drawn over it.
        /// </summary>
        private protected bool _outerIndicator;
        internal new bool Enabled;
        private GrapeCity.Spreadsheet.Color[] _colors;
        /// <summary>
        /// True only when the current hover came from the mouse; DrawColorIndicator then uses the
        /// highlight colors, whereas keyboard or programmatic hover in inner mode gets a black and
        /// white outline.
        /// </summary>
        private bool _autoChangeHoverValue_Hover;
        private QueryValueHandler _colorSelected;
        private Color _highlightBorderColor;
        private Color _highlightColor;
        private Color _highlightSelectedColor;
        private Color _highlightSelectedBorderColor;
        private bool _fixsizeMode = true;
        private int _itemsPerRow = 10;
        private EventHandler _onHoverChange;
        private string _caption;
        private int _horizontalSpacing = 4;
        private int _verticalSpacing;
        private EventHandler<PaintColorIndicatorEventArgs> _paintColorIndicator;

        /// <summary>
        /// With AutoSize on, layout asks GetPreferredSize for the size. Drop-down instances are
        /// also made selectable with user mouse handling, so they can take focus and receive the
        /// arrow and Enter keys handled in HandleNavigationKey.
        /// </summary>
        internal ColorSelector(bool isDropDown)
        {
            AutoSize = true;
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.StandardClick
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer, true);
            if (isDropDown)
                SetStyle(ControlStyles.Selectable | ControlStyles.UserMouse, true);

            BackColor = SystemColors.Window;
            HighlightBorderColor = Color.FromArgb(-879562);
            HighlightColor = HighlightSelectedColor = Color.FromArgb(-7532);
            HighlightSelectedBorderColor = Color.FromArgb(-1095664);
        }

        /// <summary>
        /// 使用者選取完畢或取消時觸發的事件。
        /// </summary>
        public event QueryValueHandler ColorSelected
        {
            // Lock-free subscribe: combine the new handler with the last-read list and publish
            // only if the field still holds that list; if another thread swapped it in between,
            // CompareExchange returns the newer list and the loop retries on it.
            add
            {
                QueryValueHandler handler = _colorSelected;

                QueryValueHandler assumed;
                do
                {
                    assumed = handler;
                    QueryValueHandler newValue = (QueryValueHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _colorSelected, newValue, assumed);
                } while (handler != assumed);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the list as it was.
            remove
            {
                QueryValueHandler handler = _colorSelected;

                QueryValueHandler assumed;
                do
                {
                    assumed = handler;
                    QueryValueHandler newValue = (QueryValueHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _colorSelected, newValue, assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// 當滑鼠移入時，色彩方塊的外框色彩。
        /// </summary>
        public virtual Color HighlightBorderColor
        {
            get { return _highlightBorderColor; }
            set { _highlightBorderColor = value; }
        }

        /// <summary>
        /// 當滑鼠移入時，色彩方塊的內框色彩。
        /// </summary>
        public virtual Color HighlightColor
        {
            get { return _highlightColor; }
            set { _highlightColor = value; }
        }

        /// <summary>
        /// 當色彩被選取的時候，色彩方塊的外框色彩。
        /// </summary>
        public virtual Color HighlightSelectedBorderColor
        {
            get { return _highlightSelectedBorderColor; }
            set { _highlightSelectedBorderColor = value; }
        }

        /// <summary>
        /// 當色彩被選取的時候，色彩方塊內框色彩。
        /// </summary>
        public virtual Color HighlightSelectedColor
        {
            get { return _highlightSelectedColor; }
            set { _highlightSelectedColor = value; }
        }

        internal bool ShowIndicators
        {
            get { return _fixsizeMode; }
            set { _fixsizeMode = value; }
        }

        /// <summary>
        /// 每一行幾個色塊。
        /// </summary>
        public virtual int ItemsPerRow
        {
            get { return _itemsPerRow; }
            set { _itemsPerRow = value; }
        }

        /// <summary>
        /// 當色塊被滑鼠移入時會變成非負值的標示。
        /// </summary>
        public virtual int HoverIndex
        {
            get { return _hoverIndex; }
            set
            {
                if (_hoverIndex == value) return;

                // Any value below Colors.Length is accepted, including -1 to clear; values at or
                // past the end are ignored, so the hover stays where it was. An accepted value
                // marks the hover as not mouse-driven, raises HoverIndexChanged and repaints.
                // Colors must be non-null whenever the value differs from the current one.
                if (value < Colors.Length)
                {
                    _hoverIndex = value;
                    _autoChangeHoverValue_Hover = false;
                    RaiseHoverIndexChanged();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 滑鼠移入的色塊變更時觸發的事件。
        /// </summary>
        internal event EventHandler HoverIndexChanged
        {
            // Same compare-and-swap subscription loop as ColorSelected.
            add
            {
                EventHandler handler = _onHoverChange;

                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler newValue = (EventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _onHoverChange, newValue, assumed);
                } while (handler != assumed);
            }
            remove
            {
                EventHandler handler = _onHoverChange;

                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler newValue = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _onHoverChange, newValue, assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// The handler list is read once by the null-conditional call, so the check and the
        /// invocation use the same list.
        /// </summary>
        private protected void RaiseHoverIndexChanged()
        {
            _onHoverChange?.Invoke(this, EventArgs.Empty);
        }

        internal GrapeCity.Spreadsheet.Color[] Colors
        {
            get { return _colors; }
            set
            {
                // Only replacing an earlier array repaints; the first assignment does not
                // invalidate.
                bool changed = _colors != null;
                _colors = value;
                if (changed)
                    Invalidate();
            }
        }

        internal string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        internal virtual int HorizontalSpacing
        {
            get { return _horizontalSpacing; }
            set { _horizontalSpacing = value; }
        }

        internal virtual int VerticalSpacing
        {
            get { return _verticalSpacing; }
            set { _verticalSpacing = value; }
        }

        internal virtual int IndicatorSize
        {
            get { return _indicatorSize; }
            set { _indicatorSize = value; }
        }

        /// <summary>
        /// Returns Empty for any negative index such as -1; non-negative indexes are read straight
        /// from Colors, so they must be below its length.
        /// </summary>
        private GrapeCity.Spreadsheet.Color GetColorFromIndex(int colorIndex)
        {
            if (colorIndex < 0)
                return GrapeCity.Spreadsheet.Color.Empty;

            return Colors[colorIndex];
        }

        internal int GetSelectedIndex2()
        {
            return SelectedIndex;
        }

        /// <summary>
        /// 使用者選取的色彩。
        /// </summary>
        public virtual GrapeCity.Spreadsheet.Color SelectedColor
        {
            get { return GetColorFromIndex(SelectedIndex); }
            set
            {
                // Searches Colors for the first element equal to value, so with duplicates the
                // earliest index wins; an empty value, or one not in the array, selects -1. A
                // non-empty value needs Colors set, and only a changed index repaints.
                int index = -1;
                if (!value.IsEmpty())
                {
                    GrapeCity.Spreadsheet.Color[] colors = Colors;
                    for (int i = 0; i < colors.Length; i++)
                        if (colors[i].Equals(value))
                        {
                            index = i;
                            break;
                        }
                }
                if (SelectedIndex != index)
                {
                    SelectedIndex = index;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 讓色彩方塊以大塊些的外框色彩呈現。
        /// </summary>
        public void UseOuterIndicator()
        {
            // At a scale factor of 1, spacing of 6 leaves room for the 3-pixel frame the outer
            // indicator draws on either side of a swatch. GetPreferredSize and hit testing read
            // these values, so they take effect on the next layout.
            _outerIndicator = true;
            HorizontalSpacing = VerticalSpacing = 6;
            IndicatorSize = 12;
        }

        /// <summary>
        /// 要顯示哪個工作簿的色彩。
        /// </summary>
        public virtual void Attach(IWorkbook workbook)
        {
            // The cast needs the concrete Workbook type; an IWorkbook of another type makes it
            // throw. OnPaint resolves every swatch color through this workbook's color manager.
            _workbook = (Workbook)workbook;
        }

        /// <summary>
        /// 計算適當的大小。
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Worked example at scale 1 with no padding, 10 per row, size 13, spacing 4, vertical
            // spacing 0 and 25 colors: width 10*(13+4)=170, rows (25+9)/10=3, height 3*13=39. A
            // caption widens the result to at least its text width plus 2*PadCaptionX and adds its
            // height plus 2*PadCaptionY.
            float factor = Win.DPISupporting.DPIUtils.ScaleFactor;

            int width = (int)Math.Round(Padding.Horizontal * factor, MidpointRounding.AwayFromZero);
            int height = (int)Math.Round(Padding.Vertical * factor, MidpointRounding.AwayFromZero);

            int itemsPerRow = ItemsPerRow;
            int sizeCell = ScaledIndicatorSize;
            int sizeSpan = ScaledHorizontalSpacing;

            width += itemsPerRow * (sizeCell + sizeSpan);

            // Ceiling division, so a partly filled last row still counts and an empty array gives
            // 0 rows; Colors must be non-null here.
            int cntRow = (Colors.Length + itemsPerRow - 1) / itemsPerRow;
            int sizeSpanY = ScaledVerticalSpacing;

            height += cntRow * (sizeCell + sizeSpanY);

            if (!string.IsNullOrEmpty(Caption))
            {
                Size s = TextRenderer.MeasureText(Caption, Font);
                int padCaptionX = PadCaptionX;
                int padCaptionY = PadCaptionY;
                width = Math.Max(width,
                    s.Width + padCaptionX * 2);
                height += s.Height + padCaptionY * 2;
                // Caches the measured caption height that ColorIndexFromMousePos, OnMouseMove and
                // OnPaint use to offset the grid below the caption.
                _captionHeight = s.Height;
            }

            return new Size(width, height);
        }

        /// <summary>
        /// 實作滑鼠移入行為。
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            // A selector hosted inside another selector passes mouse entry up to it, so the outer
            // one also runs its enter handling.
            ColorSelector parent = Parent as ColorSelector;
            if (parent != null)
                parent.OnMouseEnter(e);

            base.OnMouseEnter(e);
        }

        /// <summary>
        /// 實作滑鼠移出行為。
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Clearing hover on exit keeps a highlight from remaining after the pointer leaves;
            // the Colors check keeps the HoverIndex setter from reading a null array.
            if (_hoverIndex != -1 && Colors != null)
            {
                HoverIndex = -1;
                Invalidate();
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Undoes the painting origin (half a spacing plus padding, plus the caption band) and
        /// divides by the step size; points in the gap after a swatch return -1. Example at scale
        /// 1, no padding or caption, size 13, spacing 4: mouse x 40 gives x 38, column 38/17=2, and
        /// 38 is below 2*17+13=47, so it is inside; mouse x 49 gives 47, still column 2, but 47 is
        /// not below 47, so -1.
        /// </summary>
        private int ColorIndexFromMousePos(int mousex, int mousey)
        {
            int x = mousex - (ScaledHorizontalSpacing / 2 + PadX);
            int y = mousey - (ScaledVerticalSpacing / 2 + PadY);

            if (!string.IsNullOrEmpty(_caption))
            {
                int padCaptionY = PadCaptionY;
                int heightCaption = _captionHeight + padCaptionY * 2;
                y -= heightCaption;
            }

            if (x >= 0 && y >= 0)
            {
                int itemsPerRow = ItemsPerRow;
                int sizeCell = ScaledIndicatorSize;
                int sizeCellSpan = sizeCell + ScaledVerticalSpacing;

                // 列
                int red = y / (sizeCellSpan);
                // Rows past the last one are rejected. Cells in the last row beyond the end of
                // Colors still yield an index; OnMouseUp filters them with ValidColorIndex and the
                // HoverIndex setter ignores them.
                int cntRow = (Colors.Length + itemsPerRow - 1) / itemsPerRow;
                if (red >= cntRow || y >= red * sizeCellSpan + sizeCell)
                    return -1;

                // 欄
                int sizeCell2Span = sizeCell + ScaledHorizontalSpacing;
                int blue = x / sizeCell2Span;
                if (blue >= itemsPerRow || x >= blue * sizeCell2Span + sizeCell)
                    return -1;

                // Row-major index, matching the order OnPaint fills the grid.
                return red * itemsPerRow + blue;
            }

            return -1;
        }

        /// <summary>
        /// 實作滑鼠移動行為。
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The same offset and gap tests as ColorIndexFromMousePos run here first, so moving
            // over a gap or outside the grid returns early and leaves the current hover unchanged
            // instead of clearing it.
            if (Colors != null)
            {
                int x = e.X - (ScaledHorizontalSpacing / 2 + PadX);
                int y = e.Y - (ScaledVerticalSpacing / 2 + PadY);

                if (!string.IsNullOrEmpty(_caption))
                {
                    int padCaptionY = PadCaptionY;
                    int heightCaption = _captionHeight + padCaptionY * 2;
                    y -= heightCaption;
                }

                if (x >= 0 && y >= 0)
                {
                    int itemsPerRow = ItemsPerRow;
                    int sizeCell = ScaledIndicatorSize;
                    int sizeCellSpan = sizeCell + ScaledVerticalSpacing;

                    // 列
                    int red = y / (sizeCellSpan);
                    int cntRow = (Colors.Length + itemsPerRow - 1) / itemsPerRow;
                    if (red >= cntRow || y >= red * sizeCellSpan + sizeCell)
                        return;

                    // 欄
                    int sizeCell2Span = sizeCell + ScaledHorizontalSpacing;
                    int blue = x / sizeCell2Span;
                    if (blue >= itemsPerRow || x >= blue * sizeCell2Span + sizeCell)
                        return;


                    int hover = ColorIndexFromMousePos(e.X, e.Y);
                    if (hover != -1 && _hoverIndex != hover)
                    {
                        // The flag is set after assigning HoverIndex because the setter resets it
                        // to false; in this order mouse hover paints with the highlight colors.
                        HoverIndex = hover;
                        _autoChangeHoverValue_Hover = true;
                    }
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// 實作滑鼠放開行為。
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Fires only when at least one ColorSelected handler exists and the released point
            // lies on a real swatch; a release in a gap or on an empty cell of the last row does
            // nothing.
            base.OnMouseUp(e);

            if (Colors != null && _colorSelected != null)
            {
                int colorIndex = ColorIndexFromMousePos(e.X, e.Y);
                if (ValidColorIndex(colorIndex))
                    FireColorDataAvailableEvent(colorIndex);
            }
        }

        private bool ValidColorIndex(int colorIndex)
        {
            // Bounds check used before raising a selection from a mouse release.
            return colorIndex >= 0 && Colors != null && colorIndex < Colors.Length;
        }

        private void FireColorDataAvailableEvent(int colorIndex)
        {
            // The args are built from the control's Name and carry the picked workbook color as
            // Result; SelectedIndex is not changed here.
            QueryValueEventArgs args = new QueryValueEventArgs(Name);
            args.Result = GetColorFromIndex(colorIndex);

            RaiseColorSelected(args);
        }

        private protected void RaiseColorSelected(QueryValueEventArgs args)
        {
            // Drop-downs are closed before the handlers run, so handlers see the menu chain
            // already closed.
            ToolStripDropDown d = this.Parent as ToolStripDropDown;
            if (d != null)
            {
                // The loop stops when an owner is not itself a drop-down, leaving d at the last
                // drop-down reached, which is closed.
                for (ToolStripItem ddi = d.OwnerItem; ddi != null && ddi.Owner is ToolStripDropDown; ddi = d.OwnerItem)
                    d = (ToolStripDropDown)ddi.Owner;
                if (d != null)
                    d.Close();
            }
            _colorSelected?.Invoke(this, args);
        }

        /// <summary>
        /// Gets focus by selecting the first color item in the collection.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            //In case someone call Focus method
            if (_hoverIndex == -1 && Colors != null)
            {
                // Highlighting the first swatch on focus gives keyboard navigation a starting
                // point; an existing hover is kept, and with an empty array the setter ignores 0.
                HoverIndex = 0;
            }
        }

        /// <summary>
        /// Unselects the color item upon losing focus.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // ContainsFocus stays true when focus moved to a child control, in which case the
            // hover is kept.
            if (!ContainsFocus)
            {
                HoverIndex = -1;
            }
        }

        /// <summary>
        /// Performs keyboard navigations.
        /// </summary>
        /// <param name="keyData">The key code.</param>
        /// <returns>True if the keystroke is processed; otherwise, false.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Navigation keys are tried first, so Enter and the arrows are consumed here before
            // the default dialog key handling.
            if (HandleNavigationKey(keyData))
                return true;

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Enter picks the hovered swatch, else the selected one. Arrows move a working copy of the
        /// hover index: Left and Right step through the array linearly across rows, and Up and Down
        /// move by one row. Stepping off either end yields -1; from -1, Left and Up jump to the
        /// last color while Right and Down jump to the first.
        /// </summary>
        internal virtual bool HandleNavigationKey(Keys keyData)
        {
            if (Colors != null)
            {
                int origIndex = _hoverIndex;
                int itemsPerRow = ItemsPerRow;

                switch (keyData)
                {
                    case Keys.Enter:
                        if (_hoverIndex >= 0)
                        {
                            FireColorDataAvailableEvent(_hoverIndex);
                            return true;
                        }
                        else if (SelectedIndex >= 0)
                        {
                            FireColorDataAvailableEvent(SelectedIndex);
                            return true;
                        }
                        return base.ProcessDialogKey(keyData);

                    // From index 0 this gives -1, so the hover clears and the key is passed on.
                    case Keys.Left:
                        if (origIndex == -1)
                        {
                            origIndex = Colors.Length - 1;
                        }
                        else
                        {
                            origIndex--;
                        }
                        break;
                    case Keys.Right:
                        if (origIndex == -1)
                        {
                            origIndex = 0;
                        }
                        else
                        {
                            origIndex++;
                        }

                        // Right from the last color clears the hover rather than wrapping to the
                        // first.
                        if (origIndex >= Colors.Length)
                        {
                            origIndex = -1;
                        }
                        break;
                    case Keys.Up:
                        if (origIndex == -1)
                        {
                            origIndex = Colors.Length - 1;
                        }
                        else
                        {
                            // Example with 10 per row: from 23 the row is 2, so Up moves to 13;
                            // from 5 the row is 0, so the hover clears.
                            int quo = Math.DivRem(origIndex, itemsPerRow, out int mod);
                            if (quo > 0)
                            {
                                origIndex -= itemsPerRow;
                            }
                            else
                            {
                                origIndex = -1;
                            }
                        }
                        break;
                    case Keys.Down:
                        if (origIndex == -1)
                        {
                            origIndex = Colors.Length > 0 ? 0 : -1;
                        }
                        else
                        {
                            // Example with 10 per row and 25 colors, which makes 3 rows: from 13
                            // (row 1) Down goes to 23, and from 23 (row 2) the hover clears. From
                            // 15 the target 25 is past the end, so the HoverIndex setter ignores
                            // it and the hover stays at 15.
                            int quo = Math.DivRem(origIndex, itemsPerRow, out int mod);
                            int cntRow = (Colors.Length + itemsPerRow - 1) / itemsPerRow;
                            if (quo < cntRow - 1)
                            {
                                origIndex += itemsPerRow;
                            }
                            else
                            {
                                origIndex = -1;
                            }
                        }
                        break;
                    default:
                        return base.ProcessDialogKey(keyData);
                }

                // A result of -1 clears the hover and falls through to the base dialog key
                // handling, so focus can move on.
                HoverIndex = origIndex;
                Invalidate();
                if (origIndex >= 0)
                    return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Spacing in device pixels: the logical value times the DPI scale factor, rounded half
        /// away from zero, e.g. 4 at 1.25 gives 5, and 13 at 1.5 gives 19.5, which rounds to 20.
        /// </summary>
        private int ScaledHorizontalSpacing
        {
            get { return (int)Math.Round(HorizontalSpacing * Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
        }

        private int ScaledVerticalSpacing
        {
            get { return (int)Math.Round(VerticalSpacing * Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
        }

        private int ScaledIndicatorSize
        {
            get { return (int)Math.Round(IndicatorSize * Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
        }

        /// <summary>
        /// Fixed caption insets of 8 logical pixels horizontally and 9 vertically, scaled like the
        /// other sizes.
        /// </summary>
        private int PadCaptionX
        {
            get { return (int)Math.Round(8 * Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
        }

        private int PadCaptionY
        {
            get { return (int)Math.Round(9 * Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
        }

        /// <summary>
        /// Scaled Padding.Left and Padding.Top form part of the grid origin used in hit testing;
        /// OnPaint computes the same values inline.
        /// </summary>
        private int PadX
        {
            get { return (int)Math.Round(Padding.Left * Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
        }

        private int PadY
        {
            get { return (int)Math.Round(Padding.Top * Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
        }

        /// <summary>
        /// 實作繪圖。
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Without colors only the base painting runs. Past this point _workbook must have been
            // attached, since its color manager is dereferenced.
            if (Colors == null)
            {
                base.OnPaint(e);
                return;
            }

            Graphics g = e.Graphics;
            Workbook workbook = _workbook;
            ColorManager cm = workbook.WorkbookSet.ColorManager;

            float scale = Win.DPISupporting.DPIUtils.ScaleFactor;

            int spanX = ScaledHorizontalSpacing;
            int spanY = ScaledVerticalSpacing;
            // Right-to-left changes only the caption's rectangle and alignment; swatches are still
            // laid out from the left.
            bool rightToLeft = RightToLeft == RightToLeft.Yes;
            int x = spanX / 2 + (int)Math.Round(Padding.Left * scale, MidpointRounding.AwayFromZero);
            int y = spanY / 2 + (int)Math.Round(Padding.Top * scale, MidpointRounding.AwayFromZero);

            if (!string.IsNullOrEmpty(_caption))
            {
                int padCaptionX = PadCaptionX;
                int padCaptionY = PadCaptionY;
                int heightCaption = _captionHeight + padCaptionY * 2;
                int captionLeft = x + padCaptionX;
                System.Drawing.Rectangle r = rightToLeft
                    ? new Rectangle(0, y,
                        ClientSize.Width - captionLeft, heightCaption)
                    : new Rectangle(captionLeft, y,
                        ClientSize.Width - captionLeft, heightCaption);
                TextFormatFlags flags = rightToLeft
                    ? TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft
                    : TextFormatFlags.Left | TextFormatFlags.VerticalCenter;
                TextRenderer.DrawText(g, Caption, Font,
                    r, ForeColor, flags);

                // The grid starts below the caption band, the same offset ColorIndexFromMousePos
                // and OnMouseMove subtract.
                y += heightCaption;
            }

            int sizeCell = ScaledIndicatorSize;
            GrapeCity.Spreadsheet.Color[] items = Colors;
            int cnt = items.Length;
            int itemsPerRow = ItemsPerRow;
            int deltaY = spanY + sizeCell;
            int deltaX = spanX + sizeCell;
            bool outerIndicator = _outerIndicator;
            // One pen serves both the per-swatch frames in outer mode and the column outlines in
            // inner mode; its color depends on the mode.
            Pen pen = new Pen(Color.FromArgb(outerIndicator ? -6250336 : -1907481));

            // In outer mode the indicator goes down first, so the swatches painted next cover its
            // center and only the enlarged border around the chosen cell stays visible.
            if (outerIndicator)
                DrawColorIndicator(g, y, x, deltaY, deltaX);

            int rows = (cnt + itemsPerRow - 1) / itemsPerRow;
            for (int red = 0; red < rows; red++)
            {
                int blueY = y + red * deltaY;
                for (int blue = 0; blue < itemsPerRow; blue++)
                {
                    int newIndex = red * itemsPerRow + blue;
                    if (newIndex >= cnt)
                    {
                        break;
                    }

                    int blueX = x + blue * deltaX;

                    // Each stored color is converted to a concrete ARGB value through the attached
                    // workbook's color manager before the swatch is filled.
                    int argb = cm.ToArgbColor(workbook, items[newIndex]).ToArgb();
                    Color c = Color.FromArgb(argb);
                    SolidBrush br = new SolidBrush(c);
                    g.FillRectangle(br, blueX, blueY, sizeCell, sizeCell);
                    br.Dispose();

                    if (outerIndicator)
                        g.DrawRectangle(pen, blueX, blueY, sizeCell - 1, sizeCell - 1);
                }
            }
            if (!outerIndicator)
            {
                // In inner mode each column gets one outline running the height of all rows,
                // sizeCell*rows minus 1; with the default vertical spacing of 0 the swatches of a
                // column touch, so the outline frames the whole column.
                Rectangle r = new Rectangle(x, y, sizeCell - 1, sizeCell * rows - 1);
                for (int blue = 0; blue < itemsPerRow; blue++)
                {
                    // Only as many columns are outlined as there are colors, so a grid of 3 colors
                    // gets 3 outlines.
                    if (blue >= cnt)
                    {
                        break;
                    }
                    g.DrawRectangle(pen, r);
                    r.X += deltaX;
                }
            }
            pen.Dispose();

            // In inner mode the indicator is drawn last so it sits on top of the swatches and
            // column outlines.
            if (!outerIndicator)
                DrawColorIndicator(g, y, x, deltaY, deltaX);
        }

        /// <summary>
        /// 使用方式與 PaintEventArgs 同。差別只在多了幾個屬性，可用來判定呈現狀態。
        /// </summary>
        public sealed class PaintColorIndicatorEventArgs : PaintEventArgs
        {
            /// <summary>
            /// ColorRectangle holds the swatch bounds, while the base ClipRectangle is the swatch
            /// itself or, in outer mode, the swatch grown by 3 pixels on each side;
            /// DrawColorIndicator fills all three values before raising the event.
            /// </summary>
            private System.Drawing.Rectangle _colorRectangle;
            private bool _selected;
            private bool _hover;

            /// <summary>
            /// Initializes a new instance of the <see cref="T:System.Windows.Forms.PaintEventArgs"></see> class with the specified graphics and clipping rectangle.
            /// </summary>
            /// <param name="graphics">The graphics used to paint.</param>
            /// <param name="clipRect">The <see cref="T:System.Drawing.Rectangle"></see> that represents the rectangle in which to paint.</param>
            public PaintColorIndicatorEventArgs(Graphics graphics, System.Drawing.Rectangle clipRect)
                : base(graphics, clipRect)
            {
            }

            /// <summary>
            /// 本色塊的方塊。
            /// </summary>
            public System.Drawing.Rectangle ColorRectangle
            {
                get { return _colorRectangle; }
                internal set { _colorRectangle = value; }
            }

            /// <summary>
            /// 本色塊是否已被選取。
            /// </summary>
            public bool Selected
            {
                get { return _selected; }
                internal set { _selected = value; }
            }

            /// <summary>
            /// 本色塊是否正被滑鼠移過。
            /// </summary>
            public bool Hover
            {
                get { return _hover; }
                internal set { _hover = value; }
            }
        }

        /// <summary>
        /// 當需要繪製色塊的選取標示時觸發此事件，以便自行繪製。
        /// </summary>
        public virtual event EventHandler<PaintColorIndicatorEventArgs> PaintColorIndicator
        {
            // Same compare-and-swap loop as ColorSelected. Once any handler is attached,
            // DrawColorIndicator leaves all indicator drawing to the handlers.
            add
            {
                EventHandler<PaintColorIndicatorEventArgs> handler = _paintColorIndicator;

                EventHandler<PaintColorIndicatorEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<PaintColorIndicatorEventArgs> newValue =
                        (EventHandler<PaintColorIndicatorEventArgs>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _paintColorIndicator, newValue, assumed);
                } while (handler != assumed);
            }
            remove
            {
                EventHandler<PaintColorIndicatorEventArgs> handler = _paintColorIndicator;

                EventHandler<PaintColorIndicatorEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<PaintColorIndicatorEventArgs> newValue =
                        (EventHandler<PaintColorIndicatorEventArgs>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _paintColorIndicator, newValue, assumed);
                } while (handler != assumed);
            }
        }

        private protected bool HasPaintColorIndicatorHandlers()
        {
            return _paintColorIndicator != null;
        }

        private protected void RaisePaintColorIndicator(object sender, PaintColorIndicatorEventArgs e)
        {
            _paintColorIndicator(sender, e);
        }

        /// <summary>
        /// Draws at most two marks: first the hover cell, then, if a selection exists at a
        /// different index, the selected cell. In outer mode a hover over the selected cell is
        /// skipped, so that cell shows only the selected style. top and left are the grid origin,
        /// deltaY and deltaX the step per row and column.
        /// </summary>
        private void DrawColorIndicator(
            Graphics g, int top, int left, int deltaY, int deltaX)
        {
            int itemsPerRow = ItemsPerRow;
            int blueIndex = _hoverIndex;

            Color penColor;
            Color fillColor;
            bool indicator;

            bool hover = false;
            if (indicator = blueIndex >= 0
                && !(_outerIndicator && SelectedIndex == blueIndex))
            {
                // Outer mode and mouse hover use the highlight colors; keyboard or programmatic
                // hover in inner mode uses a black outer and white inner outline.
                if (_outerIndicator || _autoChangeHoverValue_Hover)
                {
                    penColor = HighlightBorderColor;
                    fillColor = HighlightColor;
                }
                else
                {
                    penColor = Color.Black;
                    fillColor = Color.White;
                }

                hover = true;
            }
            else if (indicator = (blueIndex = SelectedIndex) >= 0)
            {
                // No hover to draw, so the first pass goes straight to the selected cell.
                penColor = HighlightSelectedBorderColor;
                fillColor = HighlightSelectedColor;
            }
            else
            {
                fillColor = penColor = Color.Empty;
            }

            // Each pass draws the mark at blueIndex; the tail either switches to the selected cell
            // for a second pass or ends the loop.
            while (indicator)
            {
                int sizeCount = ScaledIndicatorSize;

                int column;
                // Example with 10 per row: index 23 gives row 2 and column 3, placed at
                // top+2*deltaY and left+3*deltaX.
                int row = Math.DivRem(blueIndex, itemsPerRow, out column);

                int red = top + row * deltaY;
                int blue = left + column * deltaX;

                if (_paintColorIndicator != null)
                {
                    var rectInner = new Rectangle(blue, red, sizeCount, sizeCount);
                    // The outer rectangle adds an unscaled 3 pixels on every side, matching the
                    // frame drawn when no handler is attached.
                    var rectOuter = _outerIndicator
                        ? new Rectangle(blue - 3, red - 3, sizeCount + 6, sizeCount + 6)
                        : rectInner;
                    PaintColorIndicatorEventArgs pce = new PaintColorIndicatorEventArgs(g, rectOuter);
                    pce.ColorRectangle = rectInner;
                    pce.Hover = hover;
                    pce.Selected = SelectedIndex == blueIndex;

                    _paintColorIndicator(this, pce);
                }
                else
                {
                    Pen pen = new Pen(penColor);

                    // Outer mode fills a square 2 pixels larger on each side, then frames it 3
                    // pixels out; because OnPaint runs this before the swatches, only the ring
                    // outside the swatch stays visible.
                    if (_outerIndicator)
                    {
                        SolidBrush br = new SolidBrush(fillColor);
                        g.FillRectangle(br, blue - 2, red - 2, sizeCount + 4, sizeCount + 4);
                        br.Dispose();

                        g.DrawRectangle(pen, blue - 3, red - 3, sizeCount - 1 + 6, sizeCount - 1 + 6);
                    }
                    else
                    {
                        // Inner mode draws two nested one-pixel outlines inside the swatch: the
                        // border color on its edge and the fill color one pixel in.
                        g.DrawRectangle(pen, blue, red, sizeCount - 1, sizeCount - 1);

                        pen.Dispose();

                        pen = new Pen(fillColor);
                        g.DrawRectangle(pen, blue + 1, red + 1, sizeCount - 3, sizeCount - 3);
                    }

                    pen.Dispose();
                }

                // After the hover mark, a selection at another index gets a second pass in the
                // selected colors; otherwise, including when the mark just drawn was the selection
                // itself, the loop ends.
                if (SelectedIndex >= 0 && blueIndex != SelectedIndex)
                {
                    blueIndex = SelectedIndex;
                    penColor = HighlightSelectedBorderColor;
                    fillColor = HighlightSelectedColor;
                }
                else
                {
                    indicator = false;
                }
            }
        }
    }
}
