/*
 * Nested helper types for SpreadView. DetailsContext and InsertContext build popup controls around
 * a FieldListBox for a rich value; their focus handlers pass focus from the outer panel to that
 * list box. RowDimensions and ColumnDimensions give DimensionBase the sizes, visibility and frozen
 * counts of rows and columns. ChartRangeEnumerator lazily yields the chart indicator ranges that
 * lie on the current sheet. RichValueWrapper forwards every member to an inner rich value except
 * the text, which it replaces. The remaining types are enums, small value holders, and objects
 * that each add one scroll bar to the control's Controls collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using Table = GrapeCity.Spreadsheet.Table;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView :
        ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region Inner Class

        /// <summary>
        /// Carries the owner view, sheet and rich value for one details popup. Owner11 and Sheet
        /// must be set before CreatePopup runs, because it dereferences both, and the list box
        /// shows Value, not the method argument.
        /// </summary>
        private sealed class DetailsContext
        {
            public SpreadView Owner11;
            public SheetView Sheet;
            public GrapeCity.CalcEngine.IRichValue Value;

            public DetailsContext()
            {
            }

            /// <summary>
            /// Builds a bordered, auto-scrolling panel that wraps a FieldListBox. The panel's
            /// height is capped at 414 and its width is at least 276. For example, a list 300 high
            /// gives content 302, so the panel is 302 high and max(276, list width + 2) wide. A
            /// list 500 high gives content 502, so the panel is clamped to 414 and widened by the
            /// scroll bar width so the bar fits beside the list.
            /// </summary>
            internal Control CreatePopup(object value)
            {
                PopupFocusHandler handler = new PopupFocusHandler();
                FieldListPanel panel = new FieldListPanel();


                panel.BorderStyle = BorderStyle.FixedSingle;
                // The maximum size stops the panel growing past 414 in height, so AutoScroll has
                // to take over for taller lists.
                panel.MaximumSize = new Size(MaxBitmapDimension, 414);

                int x, y, w, h, chartWidth, chartHeight;
                // GetRichValueRange fills in the bounds and chart size that the list box needs.
                // This popup passes true, while InsertContext passes false.
                this.Owner11.GetRichValueRange(this.Sheet, true, out x, out y, out w, out h, out chartWidth, out chartHeight);
                // The last argument, 274 minus the scroll bar width, matches the minimum panel
                // width of 276 less the two pixels added around the list below.
                handler.Popup = new FieldListBox(this.Owner11.spreadControl, x, y, w, h, chartWidth, chartHeight, this.Value, true, 274 - SystemInformation.VerticalScrollBarWidth);
                // A list that is taller than the 414 cap will scroll, so it is narrowed by the
                // scroll bar width before it is measured into the panel.
                if (handler.Popup.Height > 414)
                {
                    handler.Popup.Width = handler.Popup.Width - SystemInformation.VerticalScrollBarWidth;
                }
                panel.Controls.Add(handler.Popup);


                // The two extra pixels are the same allowance that is added to the width in both
                // branches below.
                int contentHeight = handler.Popup.Height + 2;
                panel.Height = Math.Min(414, contentHeight);
                // Only overflowing content needs room for a vertical scroll bar. In that case the
                // list is sized to the panel width minus the bar and the two-pixel allowance.
                if (contentHeight > 414)
                {
                    panel.Width = Math.Max(276, handler.Popup.Width + 2 + SystemInformation.VerticalScrollBarWidth);
                    handler.Popup.Width = panel.Width - SystemInformation.VerticalScrollBarWidth - 2;
                }
                else
                {
                    panel.Width = Math.Max(276,handler.Popup.Width + 2);
                    handler.Popup.Width = panel.Width - 2;
                }
                // AutoScroll is switched on after the list and panel are sized, so the scroll
                // range reflects the final list size.
                panel.AutoScroll = true;

                // Focus that reaches the outer panel is forwarded to the list box, so keyboard
                // input lands on the list items.
                panel.GotFocus += new EventHandler(handler.OnGotFocus);
                return panel;
            }
        }

        /// <summary>
        /// Holds the list box that the popup panel's GotFocus event forwards focus to. Popup must
        /// be assigned before that event can fire.
        /// </summary>
        private sealed class PopupFocusHandler
        {
            public FieldListBox Popup;

            public PopupFocusHandler()
            {
            }

            internal void OnGotFocus(object sender, EventArgs e)
            {
                this.Popup.Focus();
            }
        }

        /// <summary>
        /// Carries the owner view, the sheet and a pixel Padding for the insert popup. Padding is
        /// subtracted from the popup width and added around the title label.
        /// </summary>
        private sealed class InsertContext
        {
            public SpreadView Owner12;
            public int Padding;
            public SheetView Sheet;

            public InsertContext()
            {
            }

            /// <summary>
            /// Builds a flow panel with a bold title label stacked above a capped, scrolling panel
            /// that holds a FieldListBox for the value. The width is 192 scaled by BaseZoomFactor.
            /// For example, zoom 1.5 gives 288, and with Padding 4 the inner width is 284.
            /// </summary>
            internal Control CreateRowPopup(object value)
            {
                RowPopupFocusHandler handler = new RowPopupFocusHandler();
                int popupWidth = (int)(192f * this.Owner12.spreadControl.BaseZoomFactor);
                int innerWidth = popupWidth - this.Padding;

                // The table can be null. In that case the title falls back to a resource caption
                // instead of a field name.
                GrapeCity.Spreadsheet.Table table = this.Owner12.ActiveEditorOverlay.Table;

                FlowLayoutPanel fp = new FlowLayoutPanel();
                fp.BorderStyle = BorderStyle.FixedSingle;
                fp.Width = popupWidth;
                fp.BackColor = SystemColors.Window;

                Label titleLabel = new Label();
                titleLabel.RightToLeft = RightToLeft.No;
                titleLabel.BackColor = SystemColors.Window;
                titleLabel.Padding = new Padding(9, 0, 0, 0);
                titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
                titleLabel.TextAlign = ContentAlignment.MiddleLeft;
                // With a table present, the title is the name of the table field at the overlay's
                // FieldIndex.
                titleLabel.Text = table == null ? SpreadResources.ResourceStrings2.GetString("RichValue.InsertCaption") : table[this.Owner12.ActiveEditorOverlay.FieldIndex].Name;
                titleLabel.Anchor = AnchorStyles.Top;
                titleLabel.Dock = DockStyle.Top;
                // The label is made taller by Padding on both top and bottom.
                titleLabel.Height = titleLabel.Height + 2 * this.Padding;

                int Label_TitleHeightIE9 = titleLabel.Height + this.Padding;
                // Caps the body height at the title height plus 30 scaled pixels. For example, a
                // 27-pixel title at zoom 1 gives 57.
                int BorderPlusMarginsPlusLabelHeight = titleLabel.Height + (int)(30f * this.Owner12.spreadControl.BaseZoomFactor);
                FieldListPanel bhPanel = new FieldListPanel();
                bhPanel.BorderStyle = BorderStyle.None;
                bhPanel.Width = innerWidth;
                bhPanel.Padding = new Padding(0);
                bhPanel.Margin = new Padding(0);
                // This maximum size clamps the later height assignment, so a long list scrolls
                // inside bhPanel instead of stretching the popup.
                bhPanel.MaximumSize = new Size(popupWidth - this.Padding, BorderPlusMarginsPlusLabelHeight);
                bhPanel.AutoScroll = true;

                int x, y, w, h;
                this.Owner12.GetRichValueRange(this.Sheet, false, out x, out y, out w, out h, out int CHART_WIDTH, out int CHART_HEIGHT);
                // The argument must be an IRichValue. Any other non-null type throws
                // InvalidCastException here.
                GrapeCity.CalcEngine.IRichValue ctl_rv = (GrapeCity.CalcEngine.IRichValue)value;
                // False and a zero width hint are passed here, where DetailsContext passes true
                // and a scroll-bar-adjusted width.
                handler.Popup = new FieldListBox(this.Owner12.spreadControl, x, y, w, h, CHART_WIDTH, CHART_HEIGHT, ctl_rv, false, 0);
                handler.Popup.Anchor = AnchorStyles.Right | AnchorStyles.Left;
                handler.Popup.Width = innerWidth;
                handler.Popup.Margin = new Padding(0);

                bhPanel.Controls.Add(handler.Popup);


                // More than one item is treated as needing a vertical scroll bar, so the title is
                // narrowed by the bar's width to line up with the visible list area.
                bool isVertScrollbarNeeded = handler.Popup.Items.Count > 1;
                titleLabel.Width = isVertScrollbarNeeded ? innerWidth - SystemInformation.VerticalScrollBarWidth : innerWidth;
                // In right-to-left layout the scroll bar sits on the left, so the title is shifted
                // right by its width.
                if (this.Owner12.IsRightToLeftLayout() && isVertScrollbarNeeded)
                    titleLabel.Location = new Point(SystemInformation.VerticalScrollBarWidth, this.Padding);

                // The popup height is the smaller of the cap and the list plus title. For example,
                // a list of 120 with a 27 title and a 57 cap gives 57.
                int effectiveHeigt = handler.Popup.Height + titleLabel.Height;
                int autoSizeHeight = Math.Min(BorderPlusMarginsPlusLabelHeight, effectiveHeigt);

                // The full list height is requested, but MaximumSize clamps it to the cap, which
                // leaves the rest to scroll.
                bhPanel.Height = handler.Popup.Height;
                fp.Height = autoSizeHeight;

                // FlowLayoutPanel places children in the order they are added, so the title must
                // be added before the list panel to appear above it.
                fp.Controls.Add(titleLabel);
                fp.Controls.Add(bhPanel);

                fp.GotFocus += new EventHandler(handler.OnGotFocus);
                return fp;
            }
        }

        /// <summary>
        /// Holds the row popup's list box so that GotFocus on the outer panel can move focus into
        /// the list. Popup must be set before the event fires.
        /// </summary>
        private sealed class RowPopupFocusHandler
        {
            public FieldListBox Popup;

            public RowPopupFocusHandler()
            {
            }

            internal void OnGotFocus(object sender, EventArgs e)
            {
                this.Popup.Focus();
            }
        }

        private partial class RowDimensions : DimensionBase
        {
            #region override Method

            /// <summary>
            /// Returns a row's height including preview. When the row is expanded and the sheet has
            /// child relations, it also adds the size of each visible child view across all
            /// relations. A child view that FindChildView does not return is fetched with
            /// GetChildView and given copies of the parent's styles. A negative index skips all
            /// child handling.
            /// </summary>
            protected override int GetItemSize(int startIndex)
            {
                SheetView sheet = Owner3.GetSheetView();
                int height = sheet.GetRowHeightWithPreview(startIndex);
                if (startIndex >= 0 && sheet.ChildRelationCount > 0 && sheet.IsRowExpanded(startIndex))
                {
                    for (int count = sheet.ChildRelationCount, relation = 0; relation < count; relation++)
                    {
                        SheetView childView = sheet.FindChildView(startIndex, relation);
                        if (childView == null)
                        {
                            childView = sheet.GetChildView(startIndex, relation);
                            if (childView != null)
                            {
                                // The parent's default, header and corner styles are copied into a
                                // child view obtained this way before its size is measured.
                                childView.DefaultStyleInternal.CopyFrom(sheet.DefaultStyleInternal);
                                childView.ColumnHeader.DefaultStyle.CopyFrom(sheet.ColumnHeader.DefaultStyle);
                                childView.RowHeader.DefaultStyle.CopyFrom(sheet.RowHeader.DefaultStyle);
                                childView.SheetCornerStyle.CopyFrom(sheet.SheetCornerStyle);
                                childView.ColumnFooterSheetCornerStyleInternal.CopyFrom(sheet.ColumnFooterSheetCornerStyleInternal);
                            }
                        }

                        if (childView != null && sheet.GetChildVisible(childView))
                        {
                            height += Owner3.GetChildViewWidth(childView);
                        }
                    }
                }
                return height;
            }

            /// <summary>
            /// Hidden rows report no spacing, so they add no gap between rows.
            /// </summary>
            protected override bool HasItemSpacing(int index)
            {
                return Owner3.GetSheetView().GetRowVisible(index);
            }
            #endregion
        }

        /// <summary>
        /// EditorBrowsableState.Advanced hides this enum from ordinary member lists in the editor
        /// unless advanced members are shown.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public enum SetInputMapOption
        {
            Default = 0,
            ExcelCompatibility = 1
        }

        /// <summary>
        /// Supplies column measurements to DimensionBase. The constructor passes whether the view
        /// uses right-to-left layout to the base.
        /// </summary>
        private class ColumnDimensions : DimensionBase
        {
            public ColumnDimensions(SpreadView view, int count)
                : base(view, count, view.IsRightToLeftLayout())
            {
            }


            #region Overrides of DimensionBase

            /// <summary>
            /// Finds the last column reachable by scrolling. It starts from the scroll maximum for
            /// the frozen pane and maps it through the layout engine when there are no horizontal
            /// child relations. The result never goes below the frozen count clamped to the column
            /// count. For example, 10 columns with 12 frozen gives a floor of 10.
            /// </summary>
            protected override int GetLastVisibleIndex()
            {
                SheetView sheet = Owner3.GetSheetView();
                int startIndex = Math.Min(sheet.ColumnCount, sheet.FrozenColumnCount);
                int lastIndex = Owner3.GetColumnScrollMaximumFor(Owner3.frozenColumnPane, true);
                if (!Owner3.HasHorizontalChildRelations())
                {
                    lastIndex = Owner3.contentHorizonLayoutEngine.FindIndex(lastIndex);
                }
                return Math.Max(startIndex, lastIndex);
            }

            /// <summary>
            /// Clamping keeps the frozen count within the column count when more columns are marked
            /// frozen than exist.
            /// </summary>
            protected override int GetFrozenCount()
            {
                SheetView sheet = Owner3.GetSheetView();
                return Math.Min(sheet.ColumnCount, sheet.FrozenColumnCount);
            }

            protected override int GetItemSize(int index)
            {
                return Owner3.GetSheetView().GetColumnWidth(index);
            }

            /// <summary>
            /// A hidden column gets no spacing, matching how rows are treated.
            /// </summary>
            protected override bool HasItemSpacing(int index)
            {
                return Owner3.GetSheetView().GetColumnVisible(index);
            }
            #endregion Overrides of DimensionBase
        }

        /// <summary>
        /// An immutable pair of a rectangle and a flag, exposed through Area2 and Enabled2. The
        /// default constructor leaves Rectangle.Empty and false, and the second constructor stores
        /// isSameRV as Enabled.
        /// </summary>
        internal class BoundsInfo
        {
            private bool Enabled;
            public Rectangle Area2
            {
                get
                {
                    return this.Area;
                }
            }

            public bool Enabled2
            {
                get
                {
                    return this.Enabled;
                }
            }

            private Rectangle Area = Rectangle.Empty;
            public BoundsInfo()
            {
            }

            public BoundsInfo(Rectangle rec, bool isSameRV)
            {
                Area = rec;
                Enabled = isSameRV;
            }
        }
        private enum ChartHitKind
        {
            Header,
            Body,
            Footer,
            Corner,
            Border,
            Scrollbar
        }

        internal enum Alignment2
        {
            Start,
            Middle,
            End,
            Stretch
        }

        /// <summary>
        /// The static field is one handler shared by every SpreadView in the application domain,
        /// and it stays null until something assigns it.
        /// </summary>
        private static class DelegateCache
        {
            public static PaintEventHandler PaintHandler;
        }

        private enum AxisOrientation
        {
            Off,
            On
        }

        /// <summary>
        /// Describes the cell and rich value under a hit-tested button. The constructor leaves
        /// Table null and FieldIndex zero.
        /// </summary>
        internal sealed class ButtonHitInfo
        {
            #region Static

            /// <summary>
            /// A single shared instance with an empty rectangle, indices of -1 and a null value, so
            /// IsNull is true for it.
            /// </summary>
            public static ButtonHitInfo Empty;
            #endregion
            #region Instance

            public int RowIndex;
            public int ColumnIndex;
            public Rectangle Bounds2;
            public GrapeCity.CalcEngine.IRichValue Value;
            public GrapeCity.Spreadsheet.Table Table;
            public int FieldIndex;

            static ButtonHitInfo()
            {
                Empty = new ButtonHitInfo(Rectangle.Empty, -1, -1, null);
            }

            public ButtonHitInfo(Rectangle rect, int row, int column, GrapeCity.CalcEngine.IRichValue richValue)
            {
                Bounds2 = rect;
                RowIndex = row;
                ColumnIndex = column;
                Value = richValue;
            }

            public bool IsNull
            {
                get
                {

                    return Value == null;
                }
            }

            /// <summary>
            /// True only when a value exists and has at least one field. A null value gives false
            /// rather than throwing.
            /// </summary>
            public bool HasFields
            {
                get
                {
                    return Value != null && Value.FieldCount > 0;
                }
            }
            #endregion
        }

        /// <summary>
        /// An immutable rectangle of four ints with value equality over all four members, read
        /// through the Left2, Top2, Width2 and Height2 properties.
        /// </summary>
        internal struct CellBounds : IEquatable<CellBounds>
        {
            private int Left;
            private int Top;
            private int Width;
            private int Height;

            public int Left2
            {
                get
                {
                    return this.Left;
                }
            }

            public int Top2
            {
                get
                {
                    return this.Top;
                }
            }

            public int Width2
            {
                get
                {
                    return this.Width;
                }
            }

            public int Height2
            {
                get
                {
                    return this.Height;
                }
            }

            /// <summary>
            /// Returns false for null or any other type, and otherwise unboxes and compares all
            /// four members.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is CellBounds && this.Equals((CellBounds)obj);
            }

            public CellBounds(int left, int top, int width, int height)
            {
                this.Left = left;
                this.Top = top;
                this.Width = width;
                this.Height = height;
            }

            #region IEquatable<CellBounds> Members

            public bool Equals(CellBounds other)
            {
                return this.Left == other.Left && this.Top == other.Top && this.Width == other.Width && this.Height == other.Height;
            }
            #endregion
        }

        /// <summary>
        /// Forwards every rich-value, primitive-value and media member to Inner, except the text.
        /// ValueType always reports Text, and GetText and ToString return the display text given at
        /// construction. The primitive and media members cast Inner, so an inner value that lacks
        /// those interfaces throws InvalidCastException when they are used.
        /// </summary>
        internal sealed class RichValueWrapper : GrapeCity.CalcEngine.IRichValue, IReadonlyPrimitiveValue, ICellValue, GrapeCity.Spreadsheet.IMedia
        {
            private GrapeCity.CalcEngine.IRichValue Inner;
            private string Text;

            public RichValueWrapper(GrapeCity.CalcEngine.IRichValue value, string displayText)
            {
                this.Inner = value;
                this.Text = displayText;
            }

            #region Implement `IRichValue` : use `this.Inner`

            bool? GrapeCity.CalcEngine.IRichValue.ShowDetailsIcon
            {
                get
                {
                    return this.Inner.ShowDetailsIcon;
                }
                set
                {
                    this.Inner.ShowDetailsIcon = value;
                }
            }

            bool GrapeCity.CalcEngine.IRichValue.IsSameField(GrapeCity.CalcEngine.IRichValue other)
            {
                return this.Inner.IsSameField(other);
            }

            int GrapeCity.CalcEngine.IRichValue.FieldCount
            {
                get
                {
                    return this.Inner.FieldCount;
                }
            }
            #endregion

            #region ICellValue Members

            /// <summary>
            /// Reports Text whatever the inner value holds, while GetNumber, GetDate and the other
            /// getters still return the inner value's own conversions.
            /// </summary>
            PrimitiveValueType IReadonlyPrimitiveValue.ValueType
            {
                get
                {
                    return PrimitiveValueType.Text;
                }
            }

            #endregion

            #region IMedia Members

            string GrapeCity.Spreadsheet.IMedia.ContentType
            {
                get
                {
                    return ((GrapeCity.Spreadsheet.IMedia)this.Inner).ContentType;
                }
            }

            Stream GrapeCity.Spreadsheet.IMedia.Data
            {
                get
                {
                    return ((GrapeCity.Spreadsheet.IMedia)this.Inner).Data;
                }
            }
            #endregion

            #region Implement ICellValue

            DateTime IReadonlyPrimitiveValue.GetDate(IEvaluationContext context, bool coerced)
            {
                return ((IReadonlyPrimitiveValue)this.Inner).GetDate(context, coerced);
            }

            CalcError IReadonlyPrimitiveValue.GetError(IEvaluationContext context)
            {
                return ((IReadonlyPrimitiveValue)this.Inner).GetError(context);
            }

            string GrapeCity.CalcEngine.IRichValue.GetFieldName(int field)
            {
                return this.Inner.GetFieldName(field);
            }

            bool IReadonlyPrimitiveValue.GetLogical(IEvaluationContext context, bool coerced)
            {
                return ((IReadonlyPrimitiveValue)this.Inner).GetLogical(context, coerced);
            }

            double IReadonlyPrimitiveValue.GetNumber(IEvaluationContext context, bool coerced)
            {
                return ((IReadonlyPrimitiveValue)this.Inner).GetNumber(context, coerced);
            }

            object IReadonlyPrimitiveValue.GetObject(IEvaluationContext context, bool coerced)
            {
                return ((IReadonlyPrimitiveValue)this.Inner).GetObject(context, coerced);
            }

            /// <summary>
            /// Ignores context and coercion and returns the stored display text, so formatting is
            /// fixed when the wrapper is created.
            /// </summary>
            string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool coerced)
            {
                return this.Text;
            }

            TimeSpan IReadonlyPrimitiveValue.GetTime(IEvaluationContext context, bool coerced)
            {
                return ((IReadonlyPrimitiveValue)this.Inner).GetTime(context, coerced);
            }

            bool GrapeCity.CalcEngine.IRichValue.TryGetFieldValue(int field, IPrimitiveValue value)
            {
                return this.Inner.TryGetFieldValue(field, value);
            }

            bool GrapeCity.CalcEngine.IRichValue.TryGetFieldValue(int field, ref CellValue value)
            {
                return this.Inner.TryGetFieldValue(field, ref value);
            }

            bool GrapeCity.CalcEngine.IRichValue.TryGetFieldValue(string name,out object value)
            {
                return this.Inner.TryGetFieldValue(name, out value);
            }
            #endregion

            public override string ToString()
            {
                return this.Text;
            }
        }

        #region Nested Type: ReorderedBounds

        /// <summary>
        /// An immutable set of four edges. The constructor takes them in the order right, left,
        /// bottom, top, which differs from the property order.
        /// </summary>
        private class ReorderedBounds
        {
            private int left;
            private int top;
            private int right;
            private int bottom;

            public int Left
            {
                get
                {
                    return this.left;
                }
            }

            public int Top
            {
                get
                {
                    return this.top;
                }
            }

            public int Right
            {
                get
                {
                    return this.right;
                }
            }

            public int Bottom
            {
                get
                {
                    return this.bottom;
                }
            }

            /// <summary>
            /// Callers must follow the parameter order. For example, new ReorderedBounds(100, 10,
            /// 50, 5) gives Left 10, Right 100, Top 5 and Bottom 50.
            /// </summary>
            public ReorderedBounds(int right, int left, int bottom, int top)
            {
               this.right = right;
               this.left = left;
             this.bottom = bottom;
               this.top = top;
            }
        }
        #endregion

        internal enum ChartDataIndicatorHoveringType
        {
            None,
            Legend,
            Title,
            Data
        }

        /// <summary>
        /// LayoutKind.Auto lets the runtime reorder fields. This holder, like the other Auto
        /// structs here, cannot be marshaled to unmanaged code.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct IndexHolder
        {
            public int Index;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct OffsetHolder
        {
            public int Offset;
        }

        /// <summary>
        /// Gathers the sheet, layout manager, range, graphics, edge coordinates and per-row and
        /// per-column size arrays into one value. It is a struct, so assignment copies the fields,
        /// but the arrays are still shared by reference.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]


        private struct LayoutState
        {
            public SheetView Sheet;
            public bool Flag;
            public GrapeCity.Spreadsheet.LayoutManager Layout;
            public CellRange Range;
            public SpreadView Owner10;
            public int RowStart;
            public int RowEnd;
            public Graphics Graphics;
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public bool HasHeader;
            public int[] RowSizes;
            public bool HasFooter;
            public int[] ColumnSizes;
        }

        [StructLayout(LayoutKind.Auto)]

        private struct BoundsHolder
        {
            public Rectangle Bounds3;
        }
        [StructLayout(LayoutKind.Auto)]


        private struct RangeHolder
        {
            public CellRange Range;
        }

        /// <summary>
        /// Gathers a source and target worksheet, a row and column span, and offsets into one
        /// value. Copies are independent except for the shared worksheet and owner references.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]


        private struct SheetSelectionState
        {
            public GrapeCity.Spreadsheet.Worksheet SourceSheet;
            public GrapeCity.Spreadsheet.Worksheet TargetSheet;
            public int StartRow;
            public int EndRow;
            public int StartColumn;
            public int EndColumn;
            public int RowOffset;
            public int ColumnOffset;
            public SpreadView Owner13;
        }

        #endregion

        #region Chart range enumeration

        /// <summary>
        /// A hand-written iterator that is both the sequence and its enumerator. State -2 means
        /// ready for GetEnumerator to reuse this instance, and 0 means ready to start. States 1, 2
        /// and 3 follow the single legend, title or chart data range, 4 means scanning the Ranges
        /// array, and -1 means finished. It yields only ranges whose SheetView is the owner's
        /// current sheet.
        /// </summary>
        private sealed class ChartRangeEnumerator : System.Collections.Generic.IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange>, IEnumerable, IEnumerator<FarPoint.Win.Spread.Chart.SheetCellRange>, IEnumerator, IDisposable
        {
            private int State;
            private FarPoint.Win.Spread.Chart.SheetCellRange Current;
            private int ThreadId;
            public SpreadView Owner14;
            private ChartDataIndicatorHoveringType HoverType;
            /// <summary>
            /// The hover type is read only when GetEnumerator copies it into HoverType. Changing it
            /// afterwards does not affect an enumerator already handed out.
            /// </summary>
            public ChartDataIndicatorHoveringType HoverTypeInput;
            private SheetView Sheet;
            private FarPoint.Win.Spread.Chart.SheetCellRange[] Ranges;
            private int Index;

            [DebuggerHidden]
            public ChartRangeEnumerator(int state)
            {
                // The creating thread is recorded so that GetEnumerator reuses this object only on
                // that thread and gives other threads a fresh instance.
                this.State = state;
                this.ThreadId = System.Environment.CurrentManagedThreadId;
            }

            /// <summary>
            /// Clears the references and returns to state -2, which lets a later GetEnumerator call
            /// on the same thread reuse this instance.
            /// </summary>
            [DebuggerHidden]
            void System.IDisposable.Dispose()
            {
                this.Sheet = null;
                this.Ranges = null;
                this.State = -2;
            }

            /// <summary>
            /// The first call picks what to yield from HoverType. Title yields the indicator's
            /// Category, Legend yields SeriesName, and Data yields either a ChartIndicator's single
            /// Data range or each matching entry of the indicator's Data array. Nothing is yielded
            /// when the owner has no chart context.
            /// </summary>
            bool System.Collections.IEnumerator.MoveNext()
            {
                SpreadView owner = this.Owner14;
                switch (this.State)
                {
                    case 0:
                        // Moving to -1 first means every early exit below leaves the enumerator
                        // finished.
                        this.State = -1;
                        if (owner.chartContext == null)
                        {
                            return false;
                        }
                        this.Sheet = owner.GetSheetView();
                        switch (this.HoverType)
                        {
                            case ChartDataIndicatorHoveringType.Title:
                                if (owner.ActiveIndicator.Category != null && owner.ActiveIndicator.Category.SheetView == this.Sheet)
                                {
                                    this.Current = owner.ActiveIndicator.Category;
                                    this.State = 2;
                                    return true;
                                }
                                break;
                            case ChartDataIndicatorHoveringType.Data:
                                // A ChartIndicator exposes one Data range, while other indicators
                                // expose an array that is scanned with MoveToNextRange.
                                if (owner.ActiveIndicator is FarPoint.Win.Spread.Chart.ChartIndicator)
                                {
                                    FarPoint.Win.Spread.Chart.SheetCellRange data = ((FarPoint.Win.Spread.Chart.ChartIndicator)owner.ActiveIndicator).Data;
                                    if (data != null && data.SheetView == this.Sheet)
                                    {
                                        this.Current = data;
                                        this.State = 3;
                                        return true;
                                    }
                                }
                                else if (owner.ActiveIndicator.Data != null)
                                {
                                    this.Ranges = owner.ActiveIndicator.Data;
                                    this.Index = 0;
                                    return this.MoveToNextRange();
                                }
                                break;
                            case ChartDataIndicatorHoveringType.Legend:
                                if (owner.ActiveIndicator.SeriesName != null && owner.ActiveIndicator.SeriesName.SheetView == this.Sheet)
                                {
                                    this.Current = owner.ActiveIndicator.SeriesName;
                                    this.State = 1;
                                    return true;
                                }
                                break;
                        }
                        break;
                    case 1:
                    case 2:
                    case 3:
                        this.State = -1;
                        break;
                    // Steps past the range just yielded before resuming the scan. States 1 to 3
                    // yield once, so their next call ends the sequence.
                    case 4:
                        this.State = -1;
                        this.Index++;
                        return this.MoveToNextRange();
                    default:
                        return false;
                }
                // The sheet reference is released whenever enumeration ends without yielding.
                this.Sheet = null;
                return false;
            }

            /// <summary>
            /// Scans forward from Index and skips null entries and ranges on other sheets. For
            /// example, with [A on this sheet, null, B elsewhere, C on this sheet] it yields A and
            /// then C, then clears its references and returns false.
            /// </summary>
            private bool MoveToNextRange()
            {
                while (this.Index < this.Ranges.Length)
                {
                    FarPoint.Win.Spread.Chart.SheetCellRange sheetCellRange = this.Ranges[this.Index];
                    if (sheetCellRange != null && sheetCellRange.SheetView == this.Sheet)
                    {
                        this.Current = sheetCellRange;
                        this.State = 4;
                        return true;
                    }
                    this.Index++;
                }
                this.Ranges = null;
                this.Sheet = null;
                return false;
            }

            FarPoint.Win.Spread.Chart.SheetCellRange System.Collections.Generic.IEnumerator<FarPoint.Win.Spread.Chart.SheetCellRange>.Current
            {
                [DebuggerHidden]
                get
                {
                    return this.Current;
                }
            }

            /// <summary>
            /// Resetting is not supported, so callers must ask for a new enumerator to enumerate
            /// again.
            /// </summary>
            [DebuggerHidden]
            void System.Collections.IEnumerator.Reset()
            {
                throw new System.NotSupportedException();
            }

            object System.Collections.IEnumerator.Current
            {
                [DebuggerHidden]
                get
                {
                    return this.Current;
                }
            }

            [DebuggerHidden]
            System.Collections.Generic.IEnumerator<FarPoint.Win.Spread.Chart.SheetCellRange> System.Collections.Generic.IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange>.GetEnumerator()
            {
                SpreadView.ChartRangeEnumerator result;
                // The instance is reused only when it is in state -2 on its creating thread.
                // Otherwise a new enumerator in state 0 is created that shares the same owner.
                if (this.State == -2 && this.ThreadId == System.Environment.CurrentManagedThreadId)
                {
                    this.State = 0;
                    result = this;
                }
                else
                {
                    result = new SpreadView.ChartRangeEnumerator(0);
                    result.Owner14 = this.Owner14;
                }
                // Copies the requested hover type into whichever enumerator is returned, which
                // fixes the type for that pass.
                result.HoverType = this.HoverTypeInput;
                return result;
            }

            [DebuggerHidden]
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((System.Collections.Generic.IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange>)this).GetEnumerator();
            }
        }

        /// <summary>
        /// Stores an index and owner so that AddControl can later add that horizontal scroll bar to
        /// the control. Index must lie within horizontalScrollBars or IndexOutOfRangeException is
        /// thrown.
        /// </summary>
        private sealed class HlControlAdderA
        {
            public int Index;
            public SpreadView Owner4;

            public HlControlAdderA()
            {
            }

            internal void AddControl()
            {
                this.Owner4.spreadControl.Controls.Add(this.Owner4.horizontalScrollBars[this.Index]);
            }
        }

        /// <summary>
        /// Adds the horizontal scroll bar at the stored Index to the owner control's Controls
        /// collection. Owner5 and Index must be set before AddControl is called.
        /// </summary>
        private sealed class HlControlAdderB
        {
            public int Index;
            public SpreadView Owner5;

            public HlControlAdderB()
            {
            }

            internal void AddControl()
            {
                this.Owner5.spreadControl.Controls.Add(this.Owner5.horizontalScrollBars[this.Index]);
            }
        }

        /// <summary>
        /// Also adds horizontalScrollBars[Index] to the control. Each instance keeps its own Index,
        /// so an instance added to the control later still uses the index it was given.
        /// </summary>
        private sealed class ColumnBarLoopState
        {
            public int Index;
            public SpreadView Owner6;

            public ColumnBarLoopState()
            {
            }

            internal void AddControl()
            {
                this.Owner6.spreadControl.Controls.Add(this.Owner6.horizontalScrollBars[this.Index]);
            }
        }

        /// <summary>
        /// Adds the vertical scroll bar at the stored Index to the owner control's Controls
        /// collection. Index must be valid for verticalScrollBars.
        /// </summary>
        private sealed class HpControlAdderA
        {
            public int Index;
            public SpreadView Owner7;

            public HpControlAdderA()
            {
            }

            internal void AddControl()
            {
                this.Owner7.spreadControl.Controls.Add(this.Owner7.verticalScrollBars[this.Index]);
            }
        }

        /// <summary>
        /// Adds verticalScrollBars[Index] to the control. Owner8 and Index must be assigned before
        /// AddControl runs.
        /// </summary>
        private sealed class HpControlAdderB
        {
            public int Index;
            public SpreadView Owner8;

            public HpControlAdderB()
            {
            }

            internal void AddControl()
            {
                this.Owner8.spreadControl.Controls.Add(this.Owner8.verticalScrollBars[this.Index]);
            }
        }

        /// <summary>
        /// Adds the vertical scroll bar at Index to the control and keeps the index fixed per
        /// instance. An out-of-range Index throws IndexOutOfRangeException.
        /// </summary>
        private sealed class HpControlAdderC
        {
            public int Index;
            public SpreadView Owner9;

            public HpControlAdderC()
            {
            }

            internal void AddControl()
            {
                this.Owner9.spreadControl.Controls.Add(this.Owner9.verticalScrollBars[this.Index]);
            }
        }

        #endregion
    }
}
