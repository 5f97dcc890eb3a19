/*
 * Draws and handles mouse input for the group bar above the sheet, keeps cell notes in sync with a
 * cell's note style, and keeps a registry of child SpreadViews for hierarchical rows. The group
 * bar is a chain of header-styled boxes. Painting, hit testing and drag start all start at
 * model.GetGroup(0), step through each group's Rows[0] child, and advance x and y the same way, so
 * a mouse position maps to the box that was painted. Child views are stored in childViews as
 * object[] {view, rowViewportIndex, columnViewportIndex}. GetOrCreateSpreadView creates and
 * registers them, and RemoveSpreadView, RemoveViewsForSheet and DetachViews tear them down.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.DrawingSpace.Internal;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region groupbar
        /// <summary>
        /// Extra width added to each group box beyond its measured label, scaled by
        /// ControlScaleDimension; at a scale of 1.5 this is (int)45f = 45 pixels.
        /// </summary>
        private int GroupbarColumnAddingWidth
        {
            get
            {
                return (int)(30f * ControlScaleDimension);
            }
        }

        /// <summary>
        /// Extra height added to each group box beyond the measured label height; for example 6
        /// pixels at scale 1, 9 at scale 1.5.
        /// </summary>
        private int GroupbarColumnAddingHeight
        {
            get
            {
                return (int)(6f * ControlScaleDimension);
            }
        }

        /// <summary>
        /// Vertical distance from a box's top to the connector drawn toward the next group box; for
        /// example 8 pixels at scale 1.
        /// </summary>
        private int GroupbarColumnStartConnectLineOffsetY
        {
            get
            {
                return (int)(8f * ControlScaleDimension);
            }
        }

        /// <summary>
        /// Length of each horizontal connector segment. Twice this value is the horizontal gap
        /// between neighbouring boxes, so paint and hit test must advance x by the same amount.
        /// </summary>
        private int GroupbarColumnConnectLineWidth
        {
            get
            {
                return (int)(5f * ControlScaleDimension);
            }
        }

        /// <summary>
        /// Thickness of the connector segments: the height of the horizontal pieces and the width
        /// of the vertical piece.
        /// </summary>
        private int GroupbarColumnConnectLineHeight
        {
            get
            {
                return (int)(2f * ControlScaleDimension);
            }
        }

        /// <summary>
        /// Fills the bar and then draws one box per group level. Each box is offset by
        /// GroupVerticalIndent below the previous one and joined to it by a three-segment
        /// connector. When the data model has no group support, GroupBarText is drawn instead. Each
        /// box's measured width is stored in group.Width as the loop runs.
        /// </summary>
        private void PaintGroupBar(Graphics graphics)
        {
            GridLayout2 layout = GetViewportLayout(true);
            // The bar is as wide as the owner's client area. When the bar is hidden its height is
            // 0, so the intersection test below fails and nothing is painted.
            Rectangle barRectangle = new Rectangle(layout.PendingColumn, layout.PendingRow, Owner.ClientSize.Width, GroupBarVisible ? GroupBarHeight : 0);
            if (!barRectangle.IntersectsWith(new Rectangle((int)graphics.ClipBounds.X, (int)graphics.ClipBounds.Y, (int)graphics.ClipBounds.Width, (int)graphics.ClipBounds.Height)))
            {
                return;
            }
            PaintGroupBarBackgroundEventArgs args = new PaintGroupBarBackgroundEventArgs(graphics, barRectangle);
            // A handler for the background event can take over the fill. When it reports the event
            // as handled, only the default fill is skipped and the boxes are still drawn.
            bool handled = spreadControl.RequestPaintGroupBarBackground(args);
            if (!handled)
            {
                Color backColor = GroupBarBackColor;
                Brush backBrush = new SolidBrush(backColor);
                graphics.FillRectangle(backBrush, barRectangle);
                backBrush.Dispose();
            }
            SheetView sheet = GetSheetView();
            IGroupSupport model = sheet.Models.Data as IGroupSupport;
            if (model != null)
            {
                GridLine horizontalGridLine = sheet.ColumnHeaderHorizontalGridLine;
                GridLine verticalGridLine = sheet.ColumnHeaderVerticalGridLine;
                Group group = model.GetGroup(0);
                // In left-to-right layout x is the left edge of the next box. In right-to-left
                // layout it starts at the right end of the bar and is the right edge, so each box
                // is placed by subtracting its width first.
                int x = layout.PendingColumn + GroupBarStartColumnOffsetX;
                int y = layout.PendingRow + GroupBarStartColumnOffsetY;
                if (!IsLeftToRight())
                {
                    x = layout.PendingColumn + Owner.ClientSize.Width - GroupBarStartColumnOffsetX;
                }
                // The label comes from the header row chosen by AutoTextIndex. When that index is
                // -1, the last column header row is used.
                int labelRow = sheet.ColumnHeader.AutoTextIndex;
                if (labelRow == -1)
                {
                    labelRow = sheet.ColumnHeaderDataModel.RowCount - 1;
                }
                while (group != null)
                {
                    int viewColumn = sheet.GetViewColumnFromModelColumn(group.Column);
                    string label = sheet.GetColumnLabel(labelRow, viewColumn);

                    // get column header style
                    StyleInfo info = new StyleInfo();
                    // With no header rows or no columns there is no cell to read a style from, so
                    // the composite style is requested with -1 indices.
                    if (sheet.ColumnHeader.RowCount > 0 && sheet.ColumnCount > 0)
                    {
                        sheet.ColumnHeaderStyleModel.GetCompositeInfo(0, viewColumn, 0, info);
                    }
                    else
                    {
                        sheet.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, info);
                    }
                    IRenderer renderer = info.Renderer;
                    if (renderer == null)
                    {
                        renderer = new ColumnHeaderRenderer();
                    }
                    IBorder border = info.Border;
                    Appearance appearance = new Appearance();
                    info.GetAppearance(appearance);
                    if (appearance.Font == null)
                    {
                        appearance.Font = spreadControl.Font;
                    }
                    if (appearance.ForeColor.IsEmpty)
                    {
                        appearance.ForeColor = Owner.ActiveSkin.GetHeaderForeColor();
                    }

                    // calculate the size of the label
                    if (label == null || label == string.Empty)
                    {
                        label = " ";
                    }
                    // The label is measured with a 1000-pixel layout width. Example at scale 1: a
                    // measured width of 52.7 becomes 52 + 30 = 82 pixels, and a height of 14.3
                    // becomes 14 + 6 = 20.
                    SizeF cellSize = graphics.MeasureString(label, appearance.Font, 1000, StringFormat.GenericTypographic);
                    int width = (int)cellSize.Width + GroupbarColumnAddingWidth;
                    int height = (int)cellSize.Height + GroupbarColumnAddingHeight;

                    group.Width = width;
                    if (!IsLeftToRight())
                    {
                        x -= width;
                        appearance.HorizontalAlignment = CellHorizontalAlignment.Right;
                    }
                    else
                    {
                        appearance.HorizontalAlignment = CellHorizontalAlignment.Left;
                    }

                    // The box shows the group's sort direction through the header renderer's sort
                    // indicator.
                    if (group.Ascending)
                    {
                        appearance.SortState = SortState.Ascending;
                    }
                    else
                    {
                        appearance.SortState = SortState.Descending;
                    }

                    appearance.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
                    if (renderer != null)
                    {
                        CellPainter.PaintCell(renderer, sheet, PaintingLocation.ColumnHeader, 0, viewColumn, graphics,
                            new Rectangle(x, y, width, height), appearance, label, false, false, 1f, null);
                    }
                    // Grid lines and the style's border are drawn over the painted cell so each
                    // box looks like a column header cell.
                    PaintGridLines(graphics, x, y, width, height, horizontalGridLine, verticalGridLine, appearance.BackColor, false);
                    if (border != null)
                    {
                        border.Paint(graphics, x, y, width, height);
                    }

                    // A group with no child rows is the end of the chain, so painting stops here.
                    if (group.Rows == null || group.Rows.Count == 0)
                    {
                        return;
                    }
                    // The walk moves to the first child. After this line, group refers to the next
                    // level, and the connector and arrow tests below use that value.
                    group = group.Rows[0] as Group;

                    if (group != null)
                    {
                        // The connector runs horizontally from the box's side, drops by
                        // GroupVerticalIndent, then runs horizontally again. It spans the 2 *
                        // GroupbarColumnConnectLineWidth gap to the next box's edge.
                        if (IsLeftToRight())
                        {
                            graphics.FillRectangle(Brushes.Black, x + width, y + GroupbarColumnStartConnectLineOffsetY, GroupbarColumnConnectLineWidth, GroupbarColumnConnectLineHeight);
                            graphics.FillRectangle(Brushes.Black, x + width + GroupbarColumnConnectLineWidth, y + GroupbarColumnStartConnectLineOffsetY + GroupVerticalIndent, GroupbarColumnConnectLineWidth, GroupbarColumnConnectLineHeight);
                            graphics.FillRectangle(Brushes.Black, x + width + GroupbarColumnConnectLineWidth, y + GroupbarColumnStartConnectLineOffsetY, GroupbarColumnConnectLineHeight, GroupVerticalIndent);
                        }
                        else
                        {
                            graphics.FillRectangle(Brushes.Black, x - 2 * GroupbarColumnConnectLineWidth, y + GroupbarColumnStartConnectLineOffsetY + GroupVerticalIndent, GroupbarColumnConnectLineWidth, GroupbarColumnConnectLineHeight);
                            graphics.FillRectangle(Brushes.Black, x - GroupbarColumnConnectLineWidth, y + GroupbarColumnStartConnectLineOffsetY, GroupbarColumnConnectLineWidth, GroupbarColumnConnectLineHeight);
                            graphics.FillRectangle(Brushes.Black, x - GroupbarColumnConnectLineWidth, y + GroupbarColumnStartConnectLineOffsetY + GroupbarColumnConnectLineHeight, GroupbarColumnConnectLineHeight, GroupVerticalIndent);
                        }
                    }
                    // The red triangle markers are drawn when InputMapHelper is false or when more
                    // than one sort entry exists.
                    if (!InputMapHelper || model.SortInfo.Length > 1)
                    {
                        int arrowSize = (int)(5f * ControlScaleDimension);

                        // Sorted descending
                        if (viewColumn == groupSortColumn && IsLeftToRight()
                            || groupSortColumn == -2 && group == null && !IsLeftToRight())
                        {
                            // Each marker is a pair of triangles on the box's left edge: one
                            // pointing down from the top and one pointing up from the bottom.
                            graphics.FillPolygon(Brushes.Red, new Point[]{
                                new Point(x - arrowSize + 1, y),
                                new Point(x + arrowSize, y),
                                new Point(x, y + arrowSize)}, FillMode.Winding);
                            graphics.FillPolygon(Brushes.Red, new Point[]{
                                new Point(x - arrowSize + 1, y + height),
                                new Point(x + arrowSize, y + height),
                                new Point(x, y + height - arrowSize)}, FillMode.Winding);
                        }
                        // Sorted ascending
                        else if (groupSortColumn == -2 && group == null && IsLeftToRight()
                            || viewColumn == groupSortColumn && !IsLeftToRight())
                        {
                            // The same pair of triangles is drawn on the box's right edge instead.
                            graphics.FillPolygon(Brushes.Red, new Point[]{
                                new Point(x + width - arrowSize + 1, y),
                                new Point(x + width + arrowSize, y),
                                new Point(x + width, y + arrowSize)}, FillMode.Winding);
                            graphics.FillPolygon(Brushes.Red, new Point[]{
                                new Point(x + width - arrowSize + 1, y + height),
                                new Point(x + width + arrowSize, y + height),
                                new Point(x + width, y + height - arrowSize)}, FillMode.Winding);
                        }
                    }
                    // Example at scale 1 in left-to-right layout: an 82-pixel box moves x forward
                    // by 82 + 10 = 92. In right-to-left layout only the 10-pixel gap is subtracted
                    // here, because the next box's width is subtracted at the top of the next
                    // pass.
                    if (IsLeftToRight())
                    {
                        x += width + 2 * GroupbarColumnConnectLineWidth;
                    }
                    else
                    {
                        x -= 2 * GroupbarColumnConnectLineWidth;
                    }
                    y += GroupVerticalIndent;
                }
                return;
            }
            // This text path is reached only when the data model does not implement IGroupSupport.
            string groupBarText = GroupBarText;
            if (groupBarText != null && groupBarText.Length > 0)
            {
                Font textFont = spreadControl.Font;
                Brush textBrush = Brushes.Gray;
                // The brush is disposed only when it was created here; the shared gray system
                // brush must not be disposed.
                bool disposeBrush = false;
                if (GroupBarInfo != null)
                {
                    textBrush = new SolidBrush(GroupBarInfo.ForeColor);
                    disposeBrush = true;
                    if (GroupBarInfo.Font != null)
                    {
                        textFont = GroupBarInfo.Font;
                    }
                }
                Rectangle textRectangle;
                // Both branches inset the text rectangle by GroupBarStartColumnOffsetY at the top
                // and shrink it by the same amount. Only the left-to-right branch also moves the
                // left edge.
                if (IsLeftToRight())
                {
                    textRectangle = new Rectangle(layout.PendingColumn + GroupBarStartColumnOffsetY, layout.PendingRow + GroupBarStartColumnOffsetY, barRectangle.Width - GroupBarStartColumnOffsetY, barRectangle.Height - GroupBarStartColumnOffsetY);
                    graphics.DrawString(groupBarText, textFont, textBrush, (RectangleF)textRectangle);
                }
                else
                {
                    textRectangle = new Rectangle(layout.PendingColumn, layout.PendingRow + GroupBarStartColumnOffsetY, barRectangle.Width - GroupBarStartColumnOffsetY, barRectangle.Height - GroupBarStartColumnOffsetY);
                    // The right-to-left branch draws with a DirectionRightToLeft string format so
                    // the text lines up from the right side.
                    StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft);
                    graphics.DrawString(groupBarText, textFont, textBrush, (RectangleF)textRectangle, format);
                    format.Dispose();
                }
                if (disposeBrush)
                {
                    textBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Repeats the painter's box layout to find the group box under the mouse. When one is hit,
        /// that group's sort direction is toggled through SortGroupByColumn. Boxes are measured
        /// with the header style of cell (0, 0) rather than each group's own column.
        /// </summary>
        private void ProcessGroupBarHitTest(MouseEventArgs e)
        {
            SheetView sheet = GetSheetView();
            IGroupSupport model = sheet.Models.Data as IGroupSupport;
            if (model == null)
            {
                return;
            }
            Group group = model.GetGroup(0);
            StyleInfo info = new StyleInfo();
            if (sheet.ColumnHeader.RowCount > 0 && sheet.ColumnCount > 0)
            {
                sheet.ColumnHeaderStyleModel.GetCompositeInfo(0, 0, 0, info);
            }
            else
            {
                sheet.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, info);
            }
            Appearance appearance = new Appearance();
            info.GetAppearance(appearance);
            if (appearance.Font == null)
            {
                appearance.Font = spreadControl.Font;
            }
            GridLayout2 layout = GetViewportLayout(true);
            int x = layout.PendingColumn + GroupBarStartColumnOffsetX;
            int y = layout.PendingRow + GroupBarStartColumnOffsetY;
            if (!IsLeftToRight())
            {
                x = layout.PendingColumn + Owner.ClientSize.Width - GroupBarStartColumnOffsetX;
            }
            int labelRow = sheet.ColumnHeader.AutoTextIndex;
            if (labelRow == -1)
            {
                labelRow = sheet.ColumnHeaderDataModel.RowCount - 1;
            }
            // A Graphics object from the control is needed only for text measurement. It is
            // disposed on both exit paths below.
            Graphics graphics = spreadControl.CreateGraphics();
            while (group != null)
            {
                int viewColumn = sheet.GetViewColumnFromModelColumn(group.Column);
                string label = sheet.GetColumnLabel(labelRow, viewColumn);
                if (label == null || label == string.Empty)
                {
                    label = " ";
                }
                SizeF cellSize = graphics.MeasureString(label, appearance.Font, 1000, StringFormat.GenericTypographic);
                int width = (int)cellSize.Width + GroupbarColumnAddingWidth;
                int height = (int)cellSize.Height + GroupbarColumnAddingHeight;
                if (!IsLeftToRight())
                {
                    x -= width;
                }
                // The comparisons are strict, so a click exactly on a box's edge hits nothing.
                if (x < e.X && e.X < x + width && y < e.Y && e.Y < y + height)
                {
                    SortGroupByColumn(group);
                    graphics.Dispose();
                    return;
                }
                // When the last group is reached without a hit, the loop ends and the click is
                // ignored.
                if (group.Rows == null || group.Rows.Count == 0)
                {
                    break;
                }
                group = group.Rows[0] as Group;
                // The advance must match PaintGroupBar's advance, or later boxes would be
                // hit-tested at the wrong positions.
                if (IsLeftToRight())
                {
                    x += width + 2 * GroupbarColumnConnectLineWidth;
                }
                else
                {
                    x -= 2 * GroupbarColumnConnectLineWidth;
                }
                y += GroupVerticalIndent;
            }
            graphics.Dispose();
        }

        /// <summary>
        /// On a left-button press over a group box, this records the state that a column drag from
        /// the group bar needs. It does nothing when column moves are not allowed, the sheet is
        /// read-only, or ending an edit fails. When a modeless form is open, that form is activated
        /// instead.
        /// </summary>
        private void BeginGroupBarDrag(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            SheetView sheet = GetSheetView();
            IGroupSupport model = sheet.Models.Data as IGroupSupport;
            if (model == null)
            {
                return;
            }
            Group group = model.GetGroup(0);
            StyleInfo info = new StyleInfo();
            if (sheet.ColumnHeader.RowCount > 0 && sheet.ColumnCount > 0)
            {
                sheet.ColumnHeaderStyleModel.GetCompositeInfo(0, 0, 0, info);
            }
            else
            {
                sheet.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, info);
            }
            Appearance appearance = new Appearance();
            info.GetAppearance(appearance);
            if (appearance.Font == null)
            {
                appearance.Font = spreadControl.Font;
            }
            GridLayout2 layout = GetViewportLayout(true);
            int x = layout.PendingColumn + GroupBarStartColumnOffsetX;
            int y = layout.PendingRow + GroupBarStartColumnOffsetY;
            if (!IsLeftToRight())
            {
                x = layout.PendingColumn + Owner.ClientSize.Width - GroupBarStartColumnOffsetX;
            }
            int labelRow = sheet.ColumnHeader.AutoTextIndex;
            if (labelRow == -1)
            {
                labelRow = sheet.ColumnHeaderDataModel.RowCount - 1;
            }
            Graphics graphics = spreadControl.CreateGraphics();
            while (group != null)
            {
                int viewColumn = sheet.GetViewColumnFromModelColumn(group.Column);
                string label = sheet.GetColumnLabel(labelRow, viewColumn);
                if (label == null || label == string.Empty)
                {
                    label = " ";
                }
                SizeF cellSize = graphics.MeasureString(label, appearance.Font, 1000, StringFormat.GenericTypographic);
                int width = (int)cellSize.Width + GroupbarColumnAddingWidth;
                int height = (int)cellSize.Height + GroupbarColumnAddingHeight;
                if (!IsLeftToRight())
                {
                    x -= width;
                }
                if (x < e.X && e.X < x + width && y < e.Y && e.Y < y + height)
                {
                    if (AllowColumnMoveInternal && sheet.OperationModeInternal != OperationMode.ReadOnly)
                    {
                        if (!IsModelessFormShowing)
                        {
                            // Any active cell edit or filter bar edit must end first. If either
                            // refuses to stop, the drag does not start.
                            if (!StopCellEditing())
                            {
                                return;
                            }
                            if (!StopFilterBarEditing())
                            {
                                return;
                            }
                            // These fields hold the drag state: the dragged group's model column,
                            // its view column, and which column pane it belongs to.
                            InputMapHelper = true;
                            groupSortColumn = group.Column;
                            clickedViewColumn = sheet.GetViewColumnFromModelColumn(group.Column);
                            // Frozen leading columns give anchor -1, frozen trailing columns give
                            // the pane count, and all others give 0. Example with 2 frozen
                            // leading, 1 frozen trailing and 10 columns: view column 1 gives -1,
                            // column 9 gives the pane count, and column 5 gives 0.
                            if (clickedViewColumn < sheet.FrozenColumnCount)
                            {
                                columnGroupAnchor = -1;
                            }
                            else if (clickedViewColumn >= sheet.ColumnCount - sheet.FrozenTrailingColumnCount)
                            {
                                columnGroupAnchor = GetActiveSheetColumnPaneCount();
                            }
                            else
                            {
                                columnGroupAnchor = 0;
                            }
                            anchorX = e.X;
                            anchorY = e.Y;
                            // The pointer's horizontal distance from the box's left edge, kept so
                            // the dragged box can stay aligned with the pointer.
                            dragOffsetX = e.X - x;
                        }
                        else
                        {
                            Form modelessForm = FindModelessForm(null);
                            if (modelessForm != null)
                            {
                                modelessForm.Activate();
                            }
                        }
                    }
                    // The measuring Graphics is disposed whenever a box was hit, even when no drag
                    // starts.
                    graphics.Dispose();
                    return;
                }
                if (group.Rows == null || group.Rows.Count == 0)
                {
                    break;
                }
                group = group.Rows[0] as Group;
                if (IsLeftToRight())
                {
                    x += width + 2 * GroupbarColumnConnectLineWidth;
                }
                else
                {
                    x -= 2 * GroupbarColumnConnectLineWidth;
                }
                y += GroupVerticalIndent;
            }
            graphics.Dispose();
        }

        /// <summary>
        /// Toggles Expanded for a group row only when the click lands inside the expand image box.
        /// The image box is found by laying out the row's text and image the way the group row is
        /// drawn: with the group's appearance, its parents' indent, and the clicked cell span.
        /// </summary>
        private void ToggleGroupExpansionAt(MouseEventArgs e, int rowViewportIndex, int columnViewportIndex, int row)
        {
            SheetView sheet = GetSheetView();
            IGroupSupport model = sheet.Models.Data as IGroupSupport;
            if (model == null)
            {
                return;
            }
            // The view row is converted to a model row because the group model is indexed by model
            // rows.
            int modelRow = sheet.GetModelRowFromViewRow(row);
            if (!model.IsGroup(modelRow))
            {
                return;
            }
            Group group = model.GetGroup(modelRow);
            if (group == null)
            {
                return;
            }
            ColumnHeaderRenderer renderer = new ColumnHeaderRenderer();
            Appearance appearance = new Appearance();
            GroupInfo groupInfo = GetGroupInfoForGroup(group, GetSheetView());
            groupInfo.GetAppearance(appearance);
            if (appearance.Font == null)
            {
                appearance.Font = Owner.Font;
            }
            // Image index 2 is used for an expanded group and 0 for a collapsed one. If the image
            // cannot be obtained, no hit area exists and the click is ignored.
            int imageIndex = 0;
            if (group.Expanded)
            {
                imageIndex = 2;
            }
            else
            {
                imageIndex = 0;
            }
            Image image = GetImage(imageIndex);
            if (image == null)
            {
                return;
            }
            // In left-to-right layout the image is on the left unless the text is right-aligned.
            // General alignment becomes Left.
            if (IsLeftToRight())
            {
                if (appearance.HorizontalAlignment != CellHorizontalAlignment.Right)
                {
                    renderer.TextAlign = ButtonTextAlign.TextRightPictLeft;
                }
                else
                {
                    renderer.TextAlign = ButtonTextAlign.TextLeftPictRight;
                }
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                {
                    appearance.HorizontalAlignment = CellHorizontalAlignment.Left;
                }
            }
            else
            {
                // Right-to-left layout mirrors this. Left and General become Right, and Right
                // becomes Left, so the image box lands where the mirrored row draws its image.
                if (appearance.HorizontalAlignment != CellHorizontalAlignment.Right)
                {
                    renderer.TextAlign = ButtonTextAlign.TextLeftPictRight;
                }
                else
                {
                    renderer.TextAlign = ButtonTextAlign.TextRightPictLeft;
                }
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left || appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                {
                    appearance.HorizontalAlignment = CellHorizontalAlignment.Right;
                }
                else if (appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                {
                    appearance.HorizontalAlignment = CellHorizontalAlignment.Left;
                }
            }
            int indent = 0;
            // The indent adds up the Indent of every ancestor group. Example: a parent with indent
            // 10 and a grandparent with indent 15 give 25 pixels.
            for (Group parent = group.Parent; parent != null; parent = parent.Parent)
            {
                GroupInfo parentInfo = GetGroupInfoForGroup(parent, GetSheetView());
                indent += parentInfo.Indent;
            }
            string text = string.Empty;
            // The text used for layout is the value in column 0 of the row. A null value is laid
            // out as empty text, which still affects where the image sits.
            object value = sheet.GetValue(row, 0);
            if (value != null)
            {
                text = value.ToString();
            }
            // The span's ViewColumn, ViewRow, ViewColumnCount and ViewRowCount are used as the
            // cell rectangle. Without a span there is no rectangle to test, so the click is
            // ignored.
            CellSpanInfo span = GetSpanRange(rowViewportIndex, columnViewportIndex, e.X, e.Y);
            if (span == null)
            {
                return;
            }
            int x = span.ViewColumn;
            int y = span.ViewRow;
            int width = span.ViewColumnCount;
            int height = span.ViewRowCount;
            Graphics graphics = spreadControl.CreateGraphics();
            Rectangle imageBox = Rectangle.Empty;
            // In left-to-right layout the rectangle is moved right and narrowed by the indent. In
            // right-to-left layout it is only narrowed, so the indent is taken from the right
            // side.
            if (IsLeftToRight())
            {
                imageBox = renderer.GetImageBox(graphics, new Rectangle(x + indent, y, width - indent, height), appearance.Font, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), text, renderer.TextAlign, image);
            }
            else
            {
                imageBox = renderer.GetImageBox(graphics, new Rectangle(x, y, width - indent, height), appearance.Font, ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment), text, renderer.TextAlign, image);
            }
            graphics.Dispose();
            if (imageBox.Contains(e.X, e.Y))
            {
                group.Expanded = !group.Expanded;
            }
        }

        /// <summary>
        /// Toggles the sort direction of the group's column and regroups the data. Layout is
        /// suspended for the whole operation and resumed in the finally block on every path,
        /// including the early returns.
        /// </summary>
        private void SortGroupByColumn(Group group)
        {
            SheetView sheet = GetSheetView();
            Owner.SuspendLayout();
            try
            {
                // When undo is enabled, the change goes through a GroupClickUndoAction on the undo
                // manager and none of the direct steps below run.
                if (AllowUndoInternal)
                {
                    UndoManager.PerformUndoAction(new GroupClickUndoAction(sheet, group.Column));
                    return;
                }

                IGroupSupport gSupport = sheet.Models.Data as IGroupSupport;

                if (gSupport == null)
                {
                    return;
                }

                // With no sort entries there is nothing to regroup, so the method returns without
                // raising Grouped.
                SortInfo[] sInfo = gSupport.SortInfo;

                if (sInfo == null || sInfo.Length == 0)
                {
                    return;
                }

                int count = 0;
                if (sInfo != null)
                {
                    count = sInfo.Length;
                    // Only the first entry whose Index equals the group's column is flipped. If
                    // none matches, the data is still regrouped with the entries unchanged.
                    for (int i = 0; i < count; ++i)
                    {
                        if (sInfo[i].Index == group.Column)
                        {
                            sInfo[i].Ascending = !sInfo[i].Ascending;
                            break;
                        }
                    }
                }
                // The array taken from SortInfo is passed back to Group with the current comparer.
                // The Grouped event is raised only after regrouping finishes.
                gSupport.Group(sInfo, gSupport.GroupComparer);
                spreadControl.RaiseGrouped();
            }
            finally
            {
                Owner.ResumeLayout();
            }
        }
        #endregion

        /// <summary>
        /// Makes the note object for one view cell match the cell's note text and note style. It
        /// creates, shows, hides or removes the note in NotesContainer. Notes are keyed by model
        /// coordinates, while note text and style are read by view coordinates.
        /// </summary>
        private void UpdateNoteForCell(int row, int col, SheetView sheet = null)
        {
            if (sheet is null)
            {
                sheet = GetSheetView();
            }
            // While a range is being moved (isMovingRange), note updates are skipped entirely.
            if (sheet != null && sheet.isMovingRange)
            {
                return;
            }
            // Only the upper bounds of row and col are checked here.
            if (sheet is null || sheet.NotesContainer is null || row >= sheet.RowCount || col >= sheet.ColumnCount)
            {
                return;
            }
            string source = sheet.GetNote(row, col);
            GrapeCity.Spreadsheet.StyleFormat style = GrapeCity.Spreadsheet.StyleFormat.Empty;
            bool stickyNote = false;
            int modelRow = sheet.GetModelRowFromViewRow(row);
            int modelCol = sheet.GetModelColumnFromViewColumn(col);

            StyleExtendData noteStyle = null;
            NoteStyle noteType = NoteStyle.PopupNote;
            // The note kind defaults to PopupNote. It comes from the extended data in the cell's
            // style only when the cell has note text and that data is a StyleExtendData.
            if (source != null)
            {
                style = sheet.GetStyleFormat(row, col);
                noteStyle = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref style) as StyleExtendData;
                if (noteStyle != null)
                {
                    noteType = noteStyle.NoteStyle;
                }
                stickyNote = noteType == NoteStyle.StickyNote;
            }
            // get cell note model
            CellNote item = sheet.NotesContainer.FindNoteAt(modelRow, modelCol);
            // A sticky note is created when missing and is otherwise made visible, because
            // noteType is always StickyNote in this branch.
            if (stickyNote)
            {
                if (item == null)
                {
                    CellNote note = sheet.CreateStickyCellNote(modelRow, modelCol, row, col, source, true);
                    sheet.NotesContainer.AddNote(note);
                    item = note;
                }
                else
                {
                    item.Visible = (noteType == NoteStyle.StickyNote) ||
                                   ((noteType == NoteStyle.PopupNote) && (Owner.ActiveWindowlessObject == (object)item));
                }
                if (noteStyle != null)
                {
                    item.NoteIndicatorPosition = noteStyle.NoteIndicatorPosition;
                }
            }
            else
            {
                if (item != null)
                {
                    // Once the cell's note text is cleared, the note object is removed and the
                    // control repainted.
                    if (string.IsNullOrEmpty(source))
                    {
                        sheet.NotesContainer.RemoveNoteAt(modelRow, modelCol);
                        if (spreadControl != null)
                        {
                            spreadControl.Invalidate();
                        }
                    }
                    else
                    {
                        // A non-sticky note stays visible only while it is the owner's active
                        // windowless object, which is the popup currently being shown.
                        if ((noteType == NoteStyle.PopupNote) &&
                            (Owner.ActiveWindowlessObject == (object)item))
                            item.Visible = true;
                        else
                            item.Visible = false;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(source))
                    {
                        // Creating the note with AutoUpdateNotes off sets isMovingRange for the
                        // duration, and the previous value is restored afterwards. The note is
                        // created visible only for the sticky style.
                        bool autoNoteUpdate = sheet.isMovingRange;
                        if (!sheet.AutoUpdateNotes)
                            sheet.isMovingRange = true;
                        item = sheet.CreateStickyCellNote(modelRow, modelCol, row, col, source, noteType == NoteStyle.StickyNote);
                        sheet.NotesContainer.AddNote(item);
                        sheet.isMovingRange = autoNoteUpdate;
                    }
                }
                if ((item != null) && (noteStyle != null))
                {
                    item.NoteIndicatorPosition = noteStyle.NoteIndicatorPosition;
                }
            }
        }

        #region ExtraSpreadView
        /// <summary>
        /// Returns the view stored at the given position in childViews, or null when the index is
        /// out of range.
        /// </summary>
        private SpreadView GetParentViewAt(int index)
        {
            if (index >= 0 && index < childViews.Count)
            {
                object[] objArray = (object[])childViews[index];
                return (SpreadView)objArray[0];
            }
            return null;
        }

        #region GetSSpreadView
        /// <summary>
        /// Linear search of childViews for the view showing the given sheet in the given row and
        /// column viewport pair. Returns null when no entry matches.
        /// </summary>
        public SpreadView GetSpreadView(SheetView sheetView, int rowViewportIndex, int columnViewportIndex)
        {
            int count = childViews.Count;
            for (int i = 0; i < count; i++)
            {
                object[] objArray = (object[])childViews[i];
                SpreadView view = (SpreadView)objArray[0];
                if ((view.GetSheetView() == sheetView) &&
                    ((int)objArray[1] == rowViewportIndex) &&
                    ((int)objArray[2] == columnViewportIndex))
                {
                    return view;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Adds a view under the key (sheet, row viewport, column viewport). Registering the same
        /// view again for the same key does nothing. When a different view holds the key,
        /// RemoveSpreadView is called with spreadView before the new entry is added.
        /// </summary>
        private void RegisterSpreadView(SheetView sheetView, int rowViewportIndex, int columnViewportIndex, SpreadView spreadView)
        {
            SpreadView view = GetSpreadView(sheetView, rowViewportIndex, columnViewportIndex);
            if (view != null)
            {
                if ((object)view != (object)spreadView)
                {
                    RemoveSpreadView(spreadView);
                }
                else
                {
                    return;
                }
            }
            object[] objArray = new object[] {
                spreadView,
                rowViewportIndex,
                columnViewportIndex
            };
            childViews.Add(objArray);
            // When the first child view is added, the name box's events are detached.
            if ((childViews.Count == 1) && (nameBox != null))
            {
                nameBox.DetachEvents();
            }
        }

        /// <summary>
        /// Detaches every child view whose sheet's Parent is the given sheet. When this view itself
        /// shows that sheet, parentView is reset to this.
        /// </summary>
        private void RemoveViewsForSheet(SheetView sheetView)
        {
            if (GetSheetView() == sheetView)
            {
                parentView = this;
            }
            int count = childViews.Count;
            // The loop runs backwards so RemoveAt does not shift entries that have not been
            // checked yet.
            for (int i = count - 1; i >= 0; i--)
            {
                SpreadView view = (SpreadView)((object[])childViews[i])[0];
                SheetView view2 = view.GetSheetView();
                if ((view2 != null) && (view2.Parent == sheetView))
                {
                    childViews.RemoveAt(i);
                    view.DetachViews();
                }
            }
            // Once the list is empty and this is the root workbook, the name box's events are
            // detached and then attached again.
            if ((childViews.Count == 0) && (nameBox != null) && (spreadControl.GetRootWorkbook() == this))
            {
                nameBox.DetachEvents();
                nameBox.AttachEvents();
            }
            DisposeScrollBars();
        }

        /// <summary>
        /// Removes the first childViews entry holding the given view, detaches it, and takes it out
        /// of its sheet's SpreadViews. A null view is ignored.
        /// </summary>
        private void RemoveSpreadView(SpreadView spreadView)
        {
            if (spreadView == null)
            {
                return;
            }
            if ((object)parentView == (object)spreadView)
            {
                parentView = this;
            }
            int count = childViews.Count;
            for (int i = 0; i < count; i++)
            {
                object[] objArray = (object[])childViews[i];
                // The loop breaks right after RemoveAt, so the stale count is never used to read
                // past the shortened list.
                if ((object)spreadView == objArray[0])
                {
                    childViews.RemoveAt(i);
                    spreadView.DetachViews();
                    SheetView view = spreadView.GetSheetView();
                    if (view == null)
                    {
                        break;
                    }
                    view.SpreadViews.Remove(spreadView);
                    break;
                }
            }
            if ((childViews.Count == 0) && (nameBox != null) && (spreadControl.GetRootWorkbook() == this))
            {
                nameBox.DetachEvents();
                nameBox.AttachEvents();
            }
            DisposeScrollBars();
        }

        #region Dispose
        /// <summary>
        /// Tears this view down recursively. Editing is stopped and models are detached first.
        /// Scroll bars are taken off the control, every child view is detached, and then the
        /// control reference is cleared. spreadControl is set to null last because the earlier
        /// steps still use it.
        /// </summary>
        private void DetachViews()
        {
            StopCellEditing();
            StopFilterBarEditing();
            DetachSheetViewModels();
            DetachAllSheetViews();
            if (horizontalScrollBars != null)
            {
                foreach (SpreadHScrollBar bar in horizontalScrollBars)
                {
                    spreadControl.Controls.Remove(bar);
                }
            }
            if (verticalScrollBars != null)
            {
                foreach (SpreadVScrollBar bar2 in verticalScrollBars)
                {
                    spreadControl.Controls.Remove(bar2);
                }
            }
            // Children are detached before the list is cleared, so every nested view is torn down
            // as well.
            int count = childViews.Count;
            for (int i = 0; i < count; i++)
            {
                object[] objArray = (object[])childViews[i];
                ((SpreadView)objArray[0]).DetachViews();
            }
            childViews.Clear();
            // If this was the active view, the root workbook becomes active again so no caller is
            // left holding a detached view.
            if (GetActiveWorkbook() == this)
            {
                GetRootWorkbook().activeSpreadView = GetRootWorkbook();
            }
            // This walks up the Parent chain and clears any parentView that points back to this
            // view.
            SpreadView view = this;
            while (view != null)
            {
                if ((object)view.parentView == (object)this)
                {
                    view.parentView = null;
                }
                view = view.Parent;
            }
            spreadControl = null;
            parentView2 = null;
        }
        #endregion

        /// <summary>
        /// Enumerates the span ranges that touch the given cell range. Returns false, or throws
        /// InvalidOperationException when throwOnSpan is set, for the first span covering more than
        /// one row. Returns true when every span is a single row, including when there are none.
        /// </summary>
        private bool CheckNoRowSpans(ISheetSpanModel spanModel, int row, int column, int rowCount, int columnCount, bool throwOnSpan)
        {
            IEnumerator enumerator = spanModel.GetEnumerator(row, column, rowCount, columnCount);
            while (enumerator.MoveNext())
            {
                CellRange range = (CellRange)enumerator.Current;
                if (range.RowCount > 1)
                {
                    if (throwOnSpan)
                    {
                        throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.HierarchicalView.RowSpanNotSupported"));
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both the sheet's cells and its row header must be free of multi-row spans before a child
        /// view is made; otherwise this throws before any child sheet is fetched.
        /// </summary>
        internal SpreadView CreateChildView(SheetView sheetView, int rowViewportIndex, int columnViewportIndex, int row, int relationIndex, int x, int y, int width, int height)
        {
            CheckNoRowSpans(sheetView.SpanModel, 0, 0, sheetView.RowCount, sheetView.ColumnCount, true);
            CheckNoRowSpans(sheetView.RowHeaderSpanModel, 0, 0, sheetView.RowCount, sheetView.RowHeaderColumnCount, true);
            SheetView childSheet = sheetView.GetChildView(row, relationIndex);
            return GetOrCreateSpreadView(sheetView, childSheet, rowViewportIndex, columnViewportIndex, row, relationIndex, x, y, width, height);
        }

        /// <summary>
        /// Returns the registered view for the child sheet and viewport pair, or builds and
        /// registers a new one that shares this view's control and formula editor. Bounds are
        /// applied only while hasChildViews is true and the size is non-negative. hasChildViews is
        /// set on creation and cleared once bounds are set.
        /// </summary>
        internal SpreadView GetOrCreateSpreadView(SheetView parentSheet,
                                 SheetView childSheet,
                                 int rowViewportIndex,
                                 int columnViewportIndex,
                                 int row,
                                 int relationIndex,
                                 int x,
                                 int y,
                                 int width,
                                 int height)
        {
            bool created = false;
            bool layoutBounds;
            SpreadView view = GetSpreadView(childSheet, rowViewportIndex, columnViewportIndex);
            if (view == null)
            {
                created = true;
                view = new SpreadView(spreadControl);
                view.formulaEditor = formulaEditor;
                view.parentView2 = this;
                // Layout stays suspended while the new view is registered and given its sheet. It
                // is resumed below for both new and existing views.
                view.LayoutSuspended = true;

                RegisterSpreadView(childSheet, rowViewportIndex, columnViewportIndex, view);
                view.ApplyParentSettings();
                view.hasChildViews = true;
                view.Sheets.Clear();
                bool resetColumns = true;
                // The child sheet's column setup is reset unless the sheet is already initialized
                // and shown by another view on the same control.
                if (childSheet.ColumnsInitialized &&
                    (childSheet.SpreadViews != null) &&
                    (childSheet.SpreadViews.Count > 0))
                {
                    foreach (SpreadView view2 in childSheet.SpreadViews)
                    {
                        if ((object)view2.spreadControl == (object)view.spreadControl)
                        {
                            resetColumns = false;
                            break;
                        }
                    }
                }
                childSheet.Worksheet.WorkbookImpl.AttachSpread(null, view);
                if (resetColumns)
                {
                    childSheet.ResetColumnsInitialized();
                }
                view.Sheets.AddSheetCore(childSheet, false, false, false);
                view.fillRenderer.SetParameters();
            }
            // A view with a parent view takes that parent's default cell cursor each time it is
            // fetched.
            if (view.parentView2 != null)
            {
                view.DefaultCellCursor = view.parentView2.DefaultCellCursor;
            }
            layoutBounds = view.hasChildViews && width >= 0 && height >= 0;
            if (layoutBounds)
            {
                // If the parent row's current child sheet differs from the one this view shows,
                // the view's sheet is replaced with the current child for that row and relation.
                SheetView existingChild = parentSheet.FindChildView(row, relationIndex);
                if ((existingChild == null) ||
                    (view.GetSheetView() != existingChild))
                {
                    view.Sheets.Clear();
                    view.Sheets.AddSheetCore(parentSheet.GetChildView(row, relationIndex), false, false, true);
                    view.Sheets[0].DataModel = view.Sheets[0].DataModel;
                }
            }
            // Layout is resumed before SetViewBounds so the new bounds are laid out.
            view.LayoutSuspended = false;
            if (layoutBounds)
            {
                view.SetViewBounds(x, y, width, height);
                view.hasChildViews = false;
            }
            // Only newly created views get the input maps and are reported to the root workbook's
            // owner through NotifyChildWorkbookCreated.
            if (created)
            {
                SetInputMapToOtherSpreadView(view);
                GetRootWorkbook().Owner.NotifyChildWorkbookCreated(view);
            }
            return view;
        }
        #endregion
    }
}
