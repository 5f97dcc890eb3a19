/*
 * Presents one view cell or a rectangular block of view cells as a single Cell whose properties
 * show only what every cell in the block shares. The constructor stores the block bounds and calls
 * UpdateView. UpdateView seeds text, note, tag, style name, spans and style from the start cell,
 * then walks the block and clears each cached value as soon as another cell disagrees. Style is
 * cached either as a StyleFormat (_format), when the area's style model is or targets a
 * WorksheetStyleModel, or as a StyleInfo copy (_info) otherwise. Getters read the active cache and
 * fall back to the base Cell; most setters and resets write through the base first, then mirror
 * the base's value into that cache, all bracketed by SaveIgnoreBaseSheetChange and
 * RestoreIgnoreBaseSheetChange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;


using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Data;

using System.Runtime.CompilerServices;




using IBorder = FarPoint.Win.IBorder;
using Sparkline = FarPoint.Win.Spread.Sparkline;
using StyleFormat = GrapeCity.Spreadsheet.StyleFormat;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FarPoint.Win.Spread.Model;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;

/// <summary>
/// The four flags passed to the base constructor fix which view area this object reads. GetCell and
/// UpdateView test them in the same order, so cell values and style always come from the same area.
/// </summary>
internal sealed class StyledSpreadCell : Cell
{
    // Fields
    private StyleInfo _info;
    /// <summary>
    /// Merged format for group-style mode. It starts as StyleFormat.Empty and keeps its old value
    /// when UpdateView finds the start cell invalid.
    /// </summary>
    private StyleFormat _format = StyleFormat.Empty;
    /// <summary>
    /// Set to true only when a StyleFormat has really been read from the worksheet model, in
    /// UpdateView or in the StyleNameValue setter. While it is false, group-style getters return
    /// the base Cell's values instead of reading _format.
    /// </summary>
    private bool _formated;
    /// <summary>
    /// In UpdateView the empty string marks "cells disagree" for text, style name and note. A block
    /// whose cells all share an empty value therefore looks the same as a block whose values
    /// differ.
    /// </summary>
    private string _text = string.Empty;
    private string _styleName = string.Empty;
    private string _note = string.Empty;
    /// <summary>
    /// For the tag, null is the "cells disagree" marker, in the same way as the empty string for
    /// the text fields.
    /// </summary>
    private object _tag;
    /// <summary>
    /// Both spans start at 1. UpdateView copies them from the start cell and sets them back to 1
    /// when any other valid cell in the block reports a different span.
    /// </summary>
    private int _columnSpan = 1;
    private int _rowSpan = 1;

    /// <summary>
    /// Block bounds in view coordinates, inclusive at both ends. The loops in UpdateView and in the
    /// span setters run from each start to its "To" bound. UpdateView can collapse the "To" bounds
    /// onto the start cell.
    /// </summary>
    private int _viewRow = 1;
    private int _viewRowTo = 1;
    private int _viewColumn = 1;
    private int _viewColumnTo = 1;

    /// <summary>
    /// May be null, in which case the save and restore helpers leave the ignore flag alone and
    /// report false.
    /// </summary>
    private IIgnoreSupport _ignor;
    /// <summary>
    /// SafeGetWorksheetStyleModel sets both flags. _groupStyle selects the StyleFormat path over
    /// the StyleInfo path. _isGroupTarget also means the worksheet model is reached through a
    /// GroupStyleModel target, so every row and column must go through MapGroupIndex before a
    /// lookup.
    /// </summary>
    private bool _groupStyle = false;
    private bool _isGroupTarget = false;

    public StyledSpreadCell(SheetView sheetView, int viewRow, int viewColumn,
        int viewRowTo, int viewColumnTo, bool rowHeader, bool columnHeader, bool sheetCorner, bool columnFooter, IIgnoreSupport ignor)
        :
        base(sheetView, viewRow, viewColumn, viewRowTo, viewColumnTo, rowHeader, columnHeader, sheetCorner, columnFooter)
    {
        // The bounds are copied into private fields because UpdateView may shrink the "To" bounds.
        // Only these copies are changed, not the values given to the base.
        this._ignor = ignor;
        _viewRow = viewRow;
        _viewColumn = viewColumn;
        _viewRowTo = viewRowTo;
        _viewColumnTo = viewColumnTo;
        // Called last because it reads all four bounds and _ignor-free state set just above; the
        // object holds merged values as soon as construction ends.
        UpdateView();
    }
    /// <summary>
    /// Returns the cell at a view position from the area chosen by the flags, tested in the same
    /// order as in UpdateView. If more than one flag were set, the row header wins, then the column
    /// header, the corner, the footer, and finally the data area.
    /// </summary>
    private Cell GetCell(int viewRow, int viewCol)
    {
        if (rowheader)
            return sheetView.RowHeader.Cells[viewRow, viewCol];
        else if (columnheader)
            return sheetView.ColumnHeader.Cells[viewRow, viewCol];
        else if (sheetCorner)
            return sheetView.SheetCorner.Cells[viewRow, viewCol];
        else if (columnFooter)
            return sheetView.ColumnFooter.Cells[viewRow, viewCol];
        else
            return sheetView.Cells[viewRow, viewCol];
    }
    /// <summary>
    /// Rebuilds every cached value from the sheet. The start cell seeds the caches. The nested
    /// loops then visit every valid cell of the block, the start cell included, and clear each
    /// cached value once one cell differs. Example: for a 1x3 block with texts "a", "a", "b", _text
    /// stays "a" through the first two cells and becomes empty at the third.
    /// </summary>
    public void UpdateView()
    {
        // Style model of the area this cell belongs to. It supplies StyleInfo in the non-group
        // path and is cast to GroupStyleModel for MapGroupIndex in the group path.
        ISheetStyleModel xmodel;
        if (rowheader)
        {
            xmodel = sheetView.RowHeaderStyleModel;
        }
        else if (columnheader)
        {
            xmodel = sheetView.ColumnHeaderStyleModel;
        }
        else if (sheetCorner)
        {
            xmodel = sheetView.SheetCornerStyleModel;
        }
        else if (columnFooter)
        {
            xmodel = sheetView.ColumnFooterStyleModel;
        }
        else
        {
            xmodel = sheetView.StyleModel;
        }

        // Called partly for its side effects, because it sets _groupStyle and _isGroupTarget,
        // which decide every branch below. It returns null when the model is neither a
        // WorksheetStyleModel nor a targeted GroupStyleModel over one.
        WorksheetStyleModel model = SafeGetWorksheetStyleModel();
        // Read once so that both sides of every locked comparison use the same flatten setting.
        bool flattened = sheetView.Worksheet.WorkbookImpl.Styles.IsFlattenStyles;

        // Cleared before anything is read. If the start cell is invalid, group-style getters then
        // keep using the base Cell rather than a stale _format.
        _formated = false;
        if (IsValid(_viewRow, _viewColumn))
        {
            if (_groupStyle)
            {
                // Local copies, because MapGroupIndex rewrites its arguments by reference and
                // rowField and columnField must keep their values.
                int row2 = rowField;
                int column2 = columnField;
                if (_isGroupTarget)
                {
                    sheetView.Worksheet.MapGroupIndex(ref row2, ref column2, (xmodel as GroupStyleModel));
                }

                // Group-style path: the full worksheet StyleFormat of the start position becomes
                // the starting point of the merge.
                _format = model.GetStyleFormat(row2, column2);
                _formated = true;
            }
            else
            {
                // StyleInfo path: the direct StyleInfo of the start position is fetched, and a new
                // StyleInfo built from it is kept. The Reset calls during merging and the later
                // setters then act on that new object, not on the one the model returned.
                _info = xmodel.GetDirectInfo(rowField, columnField, _info);

                if (_info != null)
                {
                    _info = new StyleInfo(_info);
                }
            }

            // Non-style values come from the start cell through GetCell, so they match the area
            // whose style model was chosen above.
            Cell cell = this.GetCell(_viewRow, _viewColumn);
            _text = cell.Text;
            _note = cell.Note;
            _tag = cell.Tag;
            _styleName = cell.StyleName;

            // When both spans are 1, the collapse check below is skipped and the merge loops
            // compare every cell.
            _columnSpan = cell.ColumnSpan;
            _rowSpan = cell.RowSpan;

            // The collapse check runs only when all four bounds are real positions, none of them
            // -1.
            if (((_rowSpan > 1) || (_columnSpan > 1)) && ((_viewRow != -1) && (_viewRowTo != -1) && (_viewColumn != -1) && (_viewColumnTo != -1)))
            {
                // If the block is exactly the start cell's merged range, it is treated as one
                // cell. The "To" bounds collapse onto the start, and the method returns before the
                // merge loops, keeping every seeded value. Example: RowSpan 2 and ColumnSpan 3 at
                // (4,1) with bounds to (5,3) give 3 == 3-1+1 and 2 == 5-4+1, so the block
                // collapses to (4,1).
                if ((_columnSpan == ((_viewColumnTo - _viewColumn) + 1)) && (_rowSpan == ((_viewRowTo - _viewRow) + 1)))
                {
                    _viewRowTo = _viewRow;
                    _viewColumnTo = _viewColumn;
                    return;
                }
            }

        }

        // Group-style merge. It also runs when the start cell was invalid; in that case _format
        // still holds its previous value.
        if (_groupStyle)
        {
            // The extended data is replaced by its CloneInternal result before any Reset call. The
            // resets below then change that result attached to _format, not the object the model
            // handed back.
            StyleExtendData extendData = StyleUtils.GetExtendData(ref _format) as StyleExtendData;
            if (extendData != null)
            {
                extendData = (StyleExtendData)extendData.CloneInternal();
                StyleUtils.SetExtendData(ref _format, extendData);
            }

            // Both loops begin at the start cell, so it is compared like any other cell. Invalid
            // positions are skipped and change nothing.
            for (int row = _viewRow; row <= _viewRowTo; row++)
            {
                for (int col = _viewColumn; col <= _viewColumnTo; col++)
                {
                    if (IsValid(row, col))
                    {
                        Cell cell2 = GetCell(row, col);

                        // A span is kept only while every valid cell reports the same span. Once
                        // set back to 1, it is no longer compared.
                        if ((_columnSpan != 1) && (_columnSpan != cell2.ColumnSpan))
                        {
                            _columnSpan = 1;
                        }

                        if ((_rowSpan != 1) && (_rowSpan != cell2.RowSpan))
                        {
                            _rowSpan = 1;
                        }

                        // Text is compared only while it is still non-empty, so after the first
                        // mismatch it stays empty for the rest of the scan.
                        if (!this._text.Equals(string.Empty) &&
                           (!this._text.Equals(cell2.Text)))
                        {
                            this._text = string.Empty;
                        }

                        // A mismatch clears the cached name to empty. A null StyleName on the
                        // compared cell also counts as a mismatch.
                        if (!this._styleName.Equals(string.Empty))
                        {
                            if (((this._styleName == null) && (cell2.StyleName != null)) ||
                                ((this._styleName != null) && (!this._styleName.Equals(cell2.StyleName))))
                            {
                                this._styleName = string.Empty;
                            }
                        }

                        if (!this._note.Equals(string.Empty) &&
                           (!this._note.Equals(cell2.Note)))
                        {
                            this._note = string.Empty;
                        }

                        // The comparison uses the cached tag's own Equals. A reference-type tag
                        // without an Equals override therefore matches only the very same
                        // instance.
                        if (this._tag != null &&
                           !this._tag.Equals(cell2.Tag))
                        {
                            this._tag = null;
                        }

                        // Style is compared only while the merged format is not empty. Once it has
                        // become StyleFormat.Empty, later cells skip this block.
                        if (!this._format.IsEmpty())
                        {
                            // Each visited position is mapped through MapGroupIndex in the same
                            // way as the start position, when the model is a group target.
                            int row2 = row;
                            int column2 = col;
                            if (_isGroupTarget)
                            {
                                sheetView.Worksheet.MapGroupIndex(ref row2, ref column2, (xmodel as GroupStyleModel));
                            }
                            // The format set directly on this one cell. An empty result sends the
                            // merge to the else branch, which empties the whole merged format.
                            StyleFormat format = model.worksheet.GetDirectStyleFormat(row2, column2);
                            if (!format.IsEmpty())
                            {
                                // Background colours are compared as CellPainter.GetBackColor
                                // resolves them against the workbook, not as they are stored. On a
                                // mismatch the merged background is set to Color.Empty.
                                if (!CellPainter.GetBackColor(ref format, sheetView.Worksheet.WorkbookImpl, true).Equals(CellPainter.GetBackColor(ref _format, sheetView.Worksheet.WorkbookImpl, true)))
                                {
                                    CellPainter.SetBackColor(ref _format, Color.Empty);
                                }

                                // Borders are compared as stored, with no workbook resolution. Any
                                // difference resets the whole merged border.
                                if (!format.Border.Equals(this._format.Border))
                                {
                                    CellPainter.ResetBorder(ref _format);
                                }
                                // The font is reset in two cases: the merged format has a font and
                                // this cell has none, or this cell has a font that differs. A
                                // merged empty font next to a set direct font counts as a
                                // difference.
                                var font = this._format.Font;
                                var fontDirect = format.Font;

                                if ((!font.IsEmpty() && fontDirect.IsEmpty()) ||
                                   (!fontDirect.IsEmpty() && !fontDirect.Equals(font)))
                                {
                                    CellPainter.ResetFont(ref _format);
                                }

                                // Font colour is checked apart from the font, so it can be reset
                                // even when the fonts compared equal. The reset goes through the
                                // workbook-aware ResetFontColor.
                                var font2 = format.Font;

                                var fontcolor = font2.Color;
                                if (!fontcolor.Equals(this._format.Font.Color))
                                {
                                    CellPainter.ResetFontColor(sheetView.Worksheet.WorkbookImpl, ref _format);
                                }

                                // Horizontal and vertical alignment are compared through the
                                // CellPainter getters on both formats, and only the alignment that
                                // differs is reset.
                                if (!CellPainter.GetHorizontalAlignment(ref format).Equals(CellPainter.GetHorizontalAlignment(ref this._format)))
                                {
                                    CellPainter.ResetHorizontalAlignment(ref _format);
                                }

                                if (!CellPainter.GetVerticalAlignment(ref format).Equals(CellPainter.GetVerticalAlignment(ref this._format)))
                                {
                                    CellPainter.ResetVerticalAlignment(ref _format);
                                }

                                // Locked state is compared with the flatten setting read at the
                                // top of the method.
                                if (!CellPainter.IsLocked(ref format, flattened).Equals(CellPainter.IsLocked(ref this._format, flattened)))
                                {
                                    CellPainter.ResetLocked(ref _format);
                                }

                                // Empty extended data sets nothing, so there is nothing to compare.
                                // Extended-data properties are merged only when some are set.
                                if (extendData != null && !extendData.IsEmpty)
                                {
                                    StyleExtendData eData = StyleUtils.GetExtendData(ref format) as StyleExtendData;
                                    // If this cell has no extended data, nothing in it can match,
                                    // so the merged data is reset as a whole. The scan goes on
                                    // with the rest of the row.
                                    if (eData == null)
                                    {
                                        extendData.Reset();
                                    }
                                    else
                                    {
                                        // Each extended member that differs from this cell's
                                        // extended data is reset on the cloned data, so only
                                        // members that all compared cells agree on stay set.
                                        if (!eData.LockBackColor.Equals(extendData.LockBackColor))
                                        {
                                            extendData.ResetLockBackColor();
                                        }

                                        // Reference-type members (LockFont, CellPadding) are treated as
                                        // different when exactly one side is null, or when this
                                        // cell's value does not equal the merged one.
                                        if (extendData.LockFont != null && eData.LockFont == null ||
                                            (eData.LockFont != null && !(eData.LockFont).Equals(extendData.LockFont)))
                                        {
                                            extendData.ResetLockFont();
                                        }

                                        if (!eData.LockForeColor.Equals(extendData.LockForeColor))
                                        {
                                            extendData.ResetLockForeColor();
                                        }

                                        if ((extendData.CellPadding != null) && (eData.CellPadding == null) ||
                                          ((eData.CellPadding != null) && (!eData.CellPadding.Equals(extendData.CellPadding))))
                                        {
                                            extendData.ResetCellPadding();
                                        }

                                        // Cell types are compared by runtime type only, not by
                                        // their settings, and a reset removes the cell type from
                                        // the merged format.
                                        ICellType type = CellPainter.GetCellType(ref this._format);
                                        ICellType type2 = CellPainter.GetCellType(ref format);
                                        if ((((type == null) && (type2 == null)) ||
                                           ((type != null) && (type2 == null))) ||
                                           ((type2 != null) && (type != null) &&
                                           (!type2.GetType().Equals(type.GetType()))))
                                        {
                                            CellPainter.ResetCellType(ref this._format);
                                        }

                                        if (!eData.CanFocus.Equals(extendData.CanFocus))
                                        {
                                            extendData.ResetCanFocus();
                                        }

                                        if (!eData.NoteIndicatorColor.Equals(extendData.NoteIndicatorColor))
                                        {
                                            extendData.ResetNoteIndicatorColor();
                                        }

                                        if (!eData.NoteIndicatorPosition.Equals(extendData.NoteIndicatorPosition))
                                        {
                                            extendData.ResetNoteIndicatorPosition();
                                        }

                                        if (!eData.NoteIndicatorSize.Equals(extendData.NoteIndicatorSize))
                                        {
                                            extendData.ResetNoteIndicatorSize();
                                        }

                                        if (!eData.NoteStyle.Equals(extendData.NoteStyle))
                                        {
                                            extendData.ResetNoteStyle();
                                        }

                                        if (!eData.TabStop.Equals(extendData.TabStop))
                                        {
                                            extendData.ResetTabStop();
                                        }

                                        if (!eData.VisualStyles.Equals(extendData.VisualStyles))
                                        {
                                            extendData.ResetVisualStyles();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An empty direct format on any visited cell empties the whole
                                // merged format, and this also ends style comparison for the
                                // remaining cells.
                                _format = StyleFormat.Empty;
                            }
                        }

                        // Early exit. Spans can only drop to 1 and cached values can only be
                        // cleared, so once everything is at its empty marker, later cells cannot
                        // change the result.
                        if ((_columnSpan == 1) && (_rowSpan == 1) && ((string.IsNullOrEmpty(_text)) && ((string.IsNullOrEmpty(_styleName)) && ((string.IsNullOrEmpty(_note)) && ((_tag == null) && _format.IsEmpty())))))
                        {
                            return;
                        }
                    }
                }
            }
        }
        else
        {
            // StyleInfo path. Spans, text, style name, note and tag are merged exactly as in the
            // group-style path above. Style is merged property by property against a StyleInfo
            // taken from the area's model.
            for (int i6 = _viewRow; i6 <= _viewRowTo; i6++)
            {
                for (int j6 = _viewColumn; j6 <= _viewColumnTo; j6++)
                {
                    if (IsValid(i6, j6))
                    {
                        Cell cell2 = GetCell(i6, j6);

                        if ((_columnSpan != 1) &&
                           (_columnSpan != cell2.ColumnSpan))
                        {
                            _columnSpan = 1;
                        }

                        if ((_rowSpan != 1) &&
                           (_rowSpan != cell2.RowSpan))
                        {
                            _rowSpan = 1;
                        }

                        if (!this._text.Equals(string.Empty) &&
                           (!this._text.Equals(cell2.Text)))
                        {
                            this._text = string.Empty;
                        }

                        if (!this._styleName.Equals(string.Empty))
                        {
                            if (((this._styleName == null) && (cell2.StyleName != null)) ||
                                ((this._styleName != null) && (!this._styleName.Equals(cell2.StyleName))))
                            {
                                this._styleName = string.Empty;
                            }
                        }

                        if (!this._note.Equals(string.Empty) &&
                           (!this._note.Equals(cell2.Note)))
                        {
                            this._note = string.Empty;
                        }

                        if (this._tag != null &&
                           !this._tag.Equals(cell2.Tag))
                        {
                            this._tag = null;
                        }

                        // Style comparison runs only when a StyleInfo was found for the start
                        // cell.
                        if (this._info != null)
                        {
                            StyleInfo info2 = xmodel.GetDirectInfo(rowField, columnField, null) as StyleInfo;
                            if (info2 != null)
                            {
                                // Each property that differs is reset on the cached StyleInfo, so
                                // only properties on which the compared cells agree stay set.
                                if (!info2.LockBackColor.Equals(this._info.LockBackColor))
                                {
                                    _info.ResetLockBackColor();
                                }
                                // Reference-valued properties (LockFont, Border, CellPadding,
                                // Font) count as different in two cases: this side has a value and
                                // the other has none, or the other side has a value that does not
                                // equal this one.
                                if (((this._info.LockFont != null) && (info2.LockFont == null)) || ((info2.LockFont != null) && (!(info2.LockFont).Equals(this._info.LockFont))))
                                {
                                    _info.ResetLockFont();
                                }
                                if (!info2.LockForeColor.Equals(this._info.LockForeColor))
                                {
                                    _info.ResetLockForeColor();
                                }
                                if (!info2.BackColor.Equals(this._info.BackColor))
                                {
                                    _info.ResetBackColor();
                                }
                                if (((info2.Border == null) && (this._info.Border != null)) ||
                                   ((info2.Border != null) && (!(info2.Border).Equals(this._info.Border))))
                                {
                                    _info.ResetBorder();
                                }
                                if (((this._info.CellPadding != null) && (info2.CellPadding == null)) || ((info2.CellPadding != null) && (!info2.CellPadding.Equals(this._info.CellPadding))))
                                {
                                    _info.ResetCellPadding();
                                }
                                if ((this._info.CellType == null) ||
                                   (info2.CellType == null) ||
                                   ((info2.CellType != null) && (!info2.CellType.GetType().Equals(this._info.CellType.GetType()))))
                                {
                                    _info.ResetCellType();
                                }
                                if (!info2.CanFocus.Equals(this._info.CanFocus))
                                {
                                    _info.ResetCanFocus();
                                }
                                if (((this._info.Font != null) && (info2.Font == null)) || ((info2.Font != null) && (!(info2.Font).Equals(this._info.Font))))
                                {
                                    _info.ResetFont();
                                }
                                if (!info2.ForeColor.Equals(this._info.ForeColor))
                                {
                                    _info.ResetForeColor();
                                }
                                if (!info2.HorizontalAlignment.Equals(this._info.HorizontalAlignment))
                                {
                                    _info.ResetHorizontalAlignment();
                                }
                                if (!info2.Locked.Equals(this._info.Locked))
                                {
                                    _info.ResetLocked();
                                }
                                if (!info2.NoteIndicatorColor.Equals(this._info.NoteIndicatorColor))
                                {
                                    _info.ResetNoteIndicatorColor();
                                }
                                if (!info2.NoteIndicatorPosition.Equals(this._info.NoteIndicatorPosition))
                                {
                                    _info.ResetNoteIndicatorPosition();
                                }
                                if (!info2.NoteIndicatorSize.Equals(this._info.NoteIndicatorSize))
                                {
                                    _info.ResetNoteIndicatorSize();
                                }
                                if (!info2.NoteStyle.Equals(this._info.NoteStyle))
                                {
                                    _info.ResetNoteStyle();
                                }
                                if (!info2.TabStop.Equals(this._info.TabStop))
                                {
                                    _info.ResetTabStop();
                                }
                                if (!info2.TextIndent.Equals(this._info.TextIndent))
                                {
                                    _info.ResetTextIndent();
                                }
                                if (!info2.VerticalAlignment.Equals(this._info.VerticalAlignment))
                                {
                                    _info.ResetVerticalAlignment();
                                }
                                if (!info2.VisualStyles.Equals(this._info.VisualStyles))
                                {
                                    _info.ResetVisualStyles();
                                }
                            }
                            else
                            {
                                // When no StyleInfo comes back, the cached StyleInfo is reset as a
                                // whole and the method returns at once. Text, note, tag and spans
                                // keep whatever the cells visited so far left them.
                                _info.Reset();
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
    internal override bool ShouldSerializeTextInternal()
    {
        return (Text != "");
    }
    /// <summary>
    /// Finds the worksheet style model and sets the mode flags as a side effect. A direct
    /// WorksheetStyleModel gives group-style mode without mapping. A GroupStyleModel that
    /// IsTargetted with a WorksheetStyleModel Target gives group-style mode with _isGroupTarget,
    /// and that target is returned. Any other model returns null and leaves both flags as they
    /// were.
    /// </summary>
    private WorksheetStyleModel SafeGetWorksheetStyleModel()
    {
        FarPoint.Win.Spread.Model.ISheetStyleModel model = this.GetStyleModel();
        FarPoint.Win.Spread.Model.WorksheetStyleModel model2 = model as FarPoint.Win.Spread.Model.WorksheetStyleModel;
        if (model2 != null)
        {
            _groupStyle = true;
        }
        else if (model is FarPoint.Win.Spread.Model.GroupStyleModel)
        {
            FarPoint.Win.Spread.Model.GroupStyleModel model3 = model as FarPoint.Win.Spread.Model.GroupStyleModel;
            if (model3.IsTargetted() && (model3.Target is FarPoint.Win.Spread.Model.WorksheetStyleModel))
            {
                _groupStyle = _isGroupTarget = true;
                model2 = model3.Target as FarPoint.Win.Spread.Model.WorksheetStyleModel;
            }
        }
        return model2;
    }
    /// <summary>
    /// Raises IgnoreBaseSheetChange if it is not already raised and returns the value it had
    /// before. The caller must pass that value to RestoreIgnoreBaseSheetChange. Without _ignor the
    /// method returns false and changes nothing.
    /// </summary>
    private bool SaveIgnoreBaseSheetChange()
    {
        if (_ignor != null)
        {
            bool ignoreBaseSheetChange = this._ignor.IgnoreBaseSheetChange;
            if (!ignoreBaseSheetChange)
            {
                this._ignor.IgnoreBaseSheetChange = true;
            }
            return ignoreBaseSheetChange;
        }
        return false;
    }
    /// <summary>
    /// Writes the saved value back only when it differs from the current one. Example: an outer
    /// setter saves false and raises the flag, and a nested setter then saves true. The nested
    /// restore leaves the flag raised, and only the outer restore lowers it to false again.
    /// </summary>
    private void RestoreIgnoreBaseSheetChange(bool ignore)
    {
        if ((this._ignor != null) && (ignore != this._ignor.IgnoreBaseSheetChange))
        {
            this._ignor.IgnoreBaseSheetChange = ignore;
        }
    }
    /// <summary>
    /// The setter edits the span model directly instead of going through the base property, with
    /// layout suspended and the ignore flag raised. It walks the block's columns in steps of the
    /// new width and its rows one by one, and stores the value in _columnSpan at the end.
    /// </summary>
    [DefaultValue(1),
     Browsable(true)]
    internal override int ColumnSpanValue
    {
        get
        {
            return _columnSpan;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                // ResumeLayout and the flag restore sit in finally, so they still run if a span
                // edit throws.
                OwningSheetView.RalraNo.SuspendLayout();
                // Values of zero or less change no span but are still stored in _columnSpan below.
                if (value > 0)
                {
                    for (int x = _viewColumn; x <= _viewColumnTo; x += value)
                    {
                        for (int y = _viewRow; y <= _viewRowTo; y++)
                        {
                            if (IsValid(y, x))
                            {
                                var span = base.GetSpanModel();
                                // Find may return a span that only covers the position. Only a
                                // span anchored exactly at rowField, columnField is kept; any
                                // other is treated as no span.
                                var r = span.Find(rowField, columnField);
                                if (r != null)
                                {
                                    if (r.Row != rowField || r.Column != columnField)
                                        r = null;
                                }

                                // Three cases. A width of 1 on a one-row span removes it. An
                                // anchored span with another width is replaced by one of the same
                                // height and the new width, after RemoveSpanRange clears the new
                                // area. With no span and a width above 1, a one-row span is added.
                                // Example: an anchored 2x1 span set to 3 becomes 2x3.
                                if (value == 1 && r != null && r.RowCount == 1)
                                {
                                    span.Remove(rowField, columnField);
                                }
                                else if (r != null && r.ColumnCount != value)
                                {
                                    RemoveSpanRange(span, rowField, columnField, rowField + r.RowCount - 1, columnField + value - 1);
                                    span.Add(rowField, columnField, r.RowCount, value);
                                    // Skips the rows now covered by the re-added span so they are
                                    // not processed again; the loop's own increment adds the last
                                    // step.
                                    y += r.RowCount - 1;
                                }
                                else if (r == null && value != 1)
                                {
                                    RemoveSpanRange(span, rowField, columnField, rowField, columnField + value - 1);
                                    span.Add(rowField, columnField, 1, value);
                                }
                            }
                        }
                    }
                }
                _columnSpan = value;
            }
            finally
            {
                OwningSheetView.RalraNo.ResumeLayout();
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    /// <summary>
    /// Mirrors ColumnSpanValue with rows and columns swapped. It steps through rows by the new
    /// height, replaces the height while keeping the width, and skips the columns covered by a
    /// re-added span.
    /// </summary>
    [
DefaultValue( 1 ),
Browsable( true )
]
    internal override int RowSpanValue
    {
        get
        {
            return _rowSpan;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                OwningSheetView.RalraNo.SuspendLayout();
                if (0 < value)
                {
                    for (int y = this._viewRow; y <= this._viewRowTo; y += value)
                    {
                        for (int x = this._viewColumn; x <= this._viewColumnTo; x++)
                        {
                            if (IsValid(y, x))
                            {
                                var span = base.GetSpanModel();
                                var r = span.Find(rowField, columnField);
                                if (r != null)
                                {
                                    if (r.Row != rowField || r.Column != columnField)
                                        r = null;
                                }

                                // A height of 1 removes only a one-column span. A wider anchored
                                // span whose height is not 1 is re-added with height 1 by the next
                                // branch.
                                if (value == 1 && r != null && r.ColumnCount == 1)
                                {
                                    span.Remove(rowField, columnField);
                                }
                                else if (r != null && r.RowCount != value)
                                {
                                    RemoveSpanRange(span, rowField, columnField, rowField + value - 1, columnField + r.ColumnCount - 1);
                                    span.Add(rowField, columnField, value, r.ColumnCount);
                                    x += r.ColumnCount - 1;
                                }
                                else if (r == null && value != 1)
                                {
                                    RemoveSpanRange(span, rowField, columnField, rowField + value - 1, columnField);
                                    span.Add(rowField, columnField, value, 1);
                                }
                            }
                        }
                    }
                }
                this._rowSpan = value;
            }
            finally
            {
                OwningSheetView.RalraNo.ResumeLayout();
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    /// <summary>
    /// The name is written through the base property, and the cached name is read back from the
    /// base. When a worksheet model is found, _format is then reloaded from the model at this
    /// cell's position. That replaces any merged format UpdateView built, and _formated becomes
    /// true.
    /// </summary>
    [
DefaultValue( "" )
]
    internal override string StyleNameValue
    {
        get
        {
            return _styleName;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.StyleNameValue = value;
                _styleName = base.StyleNameValue;

                // This call can also switch the mode flags on if the style model has changed since
                // the last call.
                WorksheetStyleModel model = SafeGetWorksheetStyleModel();
                if (model != null)
                {
                    int row = rowField;
                    int column = columnField;
                    if (_isGroupTarget)
                    {
                        OwningSheetView.Worksheet.MapGroupIndex(ref row, ref column, (OwningSheetView.StyleModel as GroupStyleModel));
                    }
                    this._format = model.GetStyleFormat(row, column);
                    this._formated = true;
                }

            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    /// <summary>
    /// The tag is written through the base, and the cache is read back from the base, so the getter
    /// returns what the base stored, not the raw argument.
    /// </summary>
    [DefaultValue(null)]
    internal override object TagValue
    {
        get
        {
            return this._tag;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.TagValue = value;
                this._tag = base.TagValue;
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }

    /// <summary>
    /// The getter returns the merged text, which is empty when the block's cells disagree. The
    /// setter writes through the base and caches what the base then reports.
    /// </summary>
    [
DefaultValue( typeof( string ), "" )
]
    internal override string DisplayText
    {
        get
        {
            return this._text;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.DisplayText = value;
                this._text = base.DisplayText;
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }

    /// <summary>
    /// Same pattern for the note: the merged value on read, write-through then read-back on write.
    /// </summary>
    internal override string NoteText
    {
        get
        {
            return this._note;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.NoteText = value;
                this._note = base.NoteText;
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }




    /// <summary>
    /// The getter reads the active cache: in group-style mode _format once loaded, otherwise the
    /// base; in StyleInfo mode _info when present, otherwise the base. The setter writes the base
    /// first and mirrors the value the base then reports, so the cache holds what the base holds
    /// rather than the raw argument.
    /// </summary>
    internal override Color BackColorValue
    {
        get
        {
            if (this._groupStyle)
            {
                // The background is resolved against the workbook, as in the UpdateView
                // comparison.
                return this._formated ? CellPainter.GetBackColor(ref this._format, OwningSheetView.Worksheet.WorkbookImpl, true) : base.BackColorValue;
            }
            else if (this._info != null)
            {
                return this._info.BackColor;
            }
            return base.BackColorValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.BackColorValue = value;
                if (this._groupStyle)
                {
                    CellPainter.SetBackColor(ref this._format, base.BackColorValue);
                }
                else if (this._info != null)
                {
                    this._info.BackColor = base.BackColorValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    /// <summary>
    /// In StyleInfo mode this property is backed by LockBackColor. In group-style mode it is backed
    /// by LockBackColor of the extended data.
    /// </summary>
    internal override Color ForeColorInternal
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    // A loaded format with no extended data reads as the StyleExtendData default,
                    // not as the base Cell's value.
                    return ((data != null) ? data.LockBackColor : StyleExtendData.DefaultLockBackColor);
                }
                return base.ForeColorInternal;
            }
            if (this._info != null)
            {
                return this._info.LockBackColor;
            }
            return base.ForeColorInternal;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.ForeColorInternal = value;
                if (this._groupStyle)
                {
                    // GetExtendData creates and attaches extended data when the format has none,
                    // so a group-style setter always has an object to write to.
                    StyleExtendData an = GetExtendData();
                    an.LockBackColor = base.ForeColorInternal;
                }
                else if (this._info != null)
                {
                    this._info.LockBackColor = base.ForeColorInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    /// <summary>
    /// Same getter and setter pattern, backed by LockForeColor in both modes.
    /// </summary>
    internal override Color LockForeColorValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.LockForeColor : StyleExtendData.DefaultLockForeColor);
                }
                return base.LockForeColorValue;
            }
            if (this._info != null)
            {
                return this._info.LockForeColor;
            }
            return base.LockForeColorValue;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.LockForeColorValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.LockForeColor = base.LockForeColorValue;
                }
                else if (this._info != null)
                {
                    this._info.LockForeColor = base.LockForeColorValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    /// <summary>
    /// In group-style mode this is backed by LockFont of the extended data, and it falls back to the
    /// StyleExtendData default when that data is missing.
    /// </summary>
    internal override Font LockFontValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    // The default font is returned only when a loaded format has no extended data.
                    // An unloaded format gives the base value.
                    return ((data != null) ? data.LockFont : StyleExtendData.DefaultLockFont);
                }
                return base.LockFontValue;
            }
            if (this._info != null)
            {
                return this._info.LockFont;
            }
            return base.LockFontValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.LockFontValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.LockFont = base.LockFontValue;
                }
                else if (this._info != null)
                {
                    this._info.LockFont = base.LockFontValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }

    /// <summary>
    /// Resets call the base reset first and then clear the same member on the active cache. In
    /// group-style mode they only look up the extended data, so a reset never creates extended data
    /// where there was none.
    /// </summary>
    internal override void ResetLockBackColorCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetLockBackColorCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetLockBackColor();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetLockBackColor();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    /// <summary>
    /// Private ShouldSerialize methods follow the component-model naming rule for deciding whether
    /// a property is written out. Each one here only forwards to the base Cell.
    /// </summary>
    private bool ShouldSerializeLockBackColor()
    {
        return base.ShouldSerializeLockBackColor();
    }
    internal override void ResetLockForeColorCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetLockForeColorCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetLockForeColor();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetLockForeColor();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeLockForeColor()
    {
        return base.ShouldSerializeLockForeColor();
    }
    internal override void ResetLockFontCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetLockFontCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetLockFont();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetLockFont();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeLockFont()
    {
        return base.ShouldSerializeLockFont();
    }
    /// <summary>
    /// Background lives in the format itself, not in the extended data, so the group-style reset
    /// goes through CellPainter.
    /// </summary>
    internal override void ResetBackColorCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetBackColorCore();
        if (this._groupStyle)
        {
            CellPainter.ResetBackColor(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetBackColor();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeBackColor()
    {
        return base.ShouldSerializeBackColor();
    }
    /// <summary>
    /// The group-style getter resolves the border from the format against the workbook. The other
    /// paths return the stored border or the base value.
    /// </summary>
    internal override IBorder BorderInternal
    {
        get
        {
            if (this._groupStyle)
            {
                return this._formated ? CellPainter.GetBorder(ref this._format, OwningSheetView.Worksheet.WorkbookImpl, false) : base.BorderInternal;
            }
            if (this._info != null)
            {
                return this._info.Border;
            }
            return base.BorderInternal;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                // When this cell has a span, the border is set on the whole spanned range through
                // OwningSheetView.Cells. Example: with _rowSpan 2 and _columnSpan 3 at view (4,1),
                // the range is (4,1) to (5,3). In both cases the cache then takes its value from
                // base.BorderInternal.
                if (_rowSpan > 1 || _columnSpan > 1)
                {
                    OwningSheetView.Cells[viewrow, viewcolumn, viewrow + _rowSpan - 1, viewcolumn + _columnSpan - 1].Border = value;
                }
                else
                {
                    base.BorderInternal = value;
                }
                if (this._groupStyle)
                {
                    CellPainter.SetBorder(ref this._format, base.BorderInternal);
                }
                else if (this._info != null)
                {
                    this._info.Border = base.BorderInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }

    internal override void ResetBorderCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetBorderCore();
        if (this._groupStyle)
        {
            CellPainter.ResetBorder(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetBorder();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeBorder()
    {
        return base.ShouldSerializeBorder();
    }
    /// <summary>
    /// The getter returns the cached CellPadding object itself, creating one when none exists, so
    /// callers can edit it in place. MergePaddingCallback then passes such edits on to the base
    /// Cell.
    /// </summary>
    internal override CellPadding CellPaddingValue
    {
        get
        {
            if (this._groupStyle)
            {
                // In group-style mode a padding object is created only when the format is loaded
                // and already has extended data; otherwise the base value is returned.
                StyleExtendData data = this._formated ? StyleUtils.GetExtendData(ref this._format) as StyleExtendData : null;
                if (this._formated && data != null)
                {
                    if (data.CellPadding == null)
                    {
                        data.CellPadding = new CellPadding();
                    }
                    // Removing before adding keeps exactly one subscription however often the
                    // getter runs, because removing a handler that is not attached does nothing.
                    data.CellPadding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                    data.CellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                    return data.CellPadding;
                }
                return base.CellPaddingValue;
            }
            if (this._info != null)
            {
                if (this._info.CellPadding == null)
                {
                    this._info.CellPadding = new CellPadding();
                }
                this._info.CellPadding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                this._info.CellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                return this._info.CellPadding;
            }
            return base.CellPaddingValue;
        }
        // The setter unhooks the callback from the old padding before replacing it and hooks the
        // new one, so the old object no longer pushes its changes into this cell.
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.CellPaddingValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    if (an.CellPadding != null)
                    {
                        (an.CellPadding).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                    }
                    an.CellPadding = base.CellPaddingValue;
                    if (an.CellPadding != null)
                    {
                        (an.CellPadding).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                    }
                }
                else if (this._info != null)
                {
                    if (this._info.CellPadding != null)
                    {
                        this._info.CellPadding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                    }
                    this._info.CellPadding = base.CellPaddingValue;
                    this._info.CellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }

    /// <summary>
    /// Padding is cleared on the extended data or on the StyleInfo. In group-style mode with no
    /// extended data there is nothing to clear.
    /// </summary>
    internal override void ResetCellPaddingCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetCellPaddingCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetCellPadding();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetCellPadding();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    /// <summary>
    /// Runs when a cached CellPadding raises PropertyChanged. It copies the cached padding into the
    /// base Cell, or null in group-style mode when no extended data exists, then raises the base
    /// change notification with the original sender and arguments.
    /// </summary>
    private void MergePaddingCallback(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                base.CellPaddingValue = data.CellPadding;
            }
            else
            {
                base.CellPaddingValue = null;
            }
        }
        else
        {
            base.CellPaddingValue = this._info.CellPadding;
        }
        base.OnCellPaddingChanged(sender, e);
    }
    /// <summary>
    /// After the base applies its padding, the cache is pointed at the base's padding object and
    /// the callback is moved onto that object.
    /// </summary>
    internal override void ApplyCellPadding()
    {
        bool ignore = false;
        try
        {
            ignore = SaveIgnoreBaseSheetChange();
            base.ApplyCellPadding();
            if (this._groupStyle)
            {
                StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                if (data != null)
                {
                    if (data.CellPadding != null)
                    {
                        (data.CellPadding).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                    }
                    data.CellPadding = base.CellPaddingValue;
                    if (data.CellPadding != null)
                    {
                        (data.CellPadding).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                    }
                }
            }
            else if (this._info != null)
            {
                this._info.CellPadding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
                this._info.CellPadding = base.CellPaddingValue;
                this._info.CellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.MergePaddingCallback);
            }
        }
        finally
        {
            RestoreIgnoreBaseSheetChange(ignore);
        }
    }
    private bool ShouldSerializeCellPadding()
    {
        return base.ShouldSerializeCellPadding();
    }
    /// <summary>
    /// In group-style mode the cell type is stored in and read from the format through CellPainter,
    /// and only after the format was loaded.
    /// </summary>
    internal override FarPoint.Win.Spread.CellType.ICellType CellTypeValue
    {
        get
        {
            if (this._groupStyle)
            {
                return this._formated ? CellPainter.GetCellType( ref _format ) as FarPoint.Win.Spread.CellType.ICellType : base.CellTypeValue;
            }
            if (this._info != null)
            {
                return this._info.CellType;
            }
            return base.CellTypeValue;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.CellTypeValue = value;
                if (this._groupStyle)
                {
                    CellPainter.SetCellType(ref this._format, base.CellTypeValue);
                }
                else if (this._info != null)
                {
                    this._info.CellType = base.CellTypeValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetCellTypeCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetCellTypeCore();
        if (this._groupStyle)
        {
            CellPainter.ResetCellType(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetCellType();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeCellType()
    {
        return base.ShouldSerializeCellType();
    }
    /// <summary>
    /// Group-style reads turn the format's font into a GDI Font, using the workbook for theme and
    /// rendering.
    /// </summary>
    internal override Font FontInternal
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    var book = OwningSheetView.Worksheet.WorkbookImpl;
                    var gdiFont = this._format.Font;

                    // GetRenderFont takes the local font by reference and resolves its theme font
                    // before the conversion; fonts without a theme font are converted unchanged.
                    if (gdiFont.ThemeFont != ThemeFont.None)
                        book.Theme.GetRenderFont(book, ref gdiFont);

                    return gdiFont.ToGdiFont(book, FontExtension.FontCreator, 1f, 0) as Font;
                }
                return base.FontInternal;
            }
            if (this._info != null)
            {
                return (this._info.Font);
            }
            return base.FontInternal;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.FontInternal = value;
                if (this._groupStyle)
                {
                    CellPainter.SetFont(ref this._format, base.FontInternal);
                }
                if (this._info != null)
                {
                    this._info.Font = base.FontInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }

    internal override void ResetFontCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetFontCore();
        if (this._groupStyle)
        {
            CellPainter.ResetFont(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetFont();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeFont()
    {
        return base.ShouldSerializeFont();
    }

    /// <summary>
    /// Text colour. Group-style reads resolve it against the workbook, and the reset uses
    /// ResetFontColor, the same call UpdateView makes.
    /// </summary>
    internal override Color ForeColorValue
    {
        get
        {
            if (this._groupStyle)
            {
                return this._formated ? CellPainter.GetForeColor(ref this._format, OwningSheetView.Worksheet.WorkbookImpl) : base.ForeColorValue;
            }
            if (this._info != null)
            {
                return this._info.ForeColor;
            }
            return base.ForeColorValue;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.ForeColorValue = value;
                if (this._groupStyle)
                {
                    CellPainter.SetForeColor(ref this._format, base.ForeColorValue);
                }
                else if (this._info != null)
                {
                    this._info.ForeColor = base.ForeColorValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetForeColorCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetForeColorCore();
        if (this._groupStyle)
        {
            CellPainter.ResetFontColor(OwningSheetView.Worksheet.WorkbookImpl, ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetForeColor();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }

    private bool ShouldSerializeForeColor()
    {
        return base.ShouldSerializeForeColor();
    }
    /// <summary>
    /// Alignment is stored in the format itself in group-style mode, so reads, writes and resets go
    /// through CellPainter instead of the extended data.
    /// </summary>
    internal override FarPoint.Win.Spread.CellHorizontalAlignment HorizontalAlignmentInternal
    {
        get
        {
            if (this._groupStyle)
            {
                return this._formated ? CellPainter.GetHorizontalAlignment(ref this._format) : base.HorizontalAlignmentInternal;
            }
            if (this._info != null)
            {
                return this._info.HorizontalAlignment;
            }
            return base.HorizontalAlignmentInternal;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.HorizontalAlignmentInternal = value;
                if (this._groupStyle)
                {
                    CellPainter.SetHorizontalAlignment(ref this._format, base.HorizontalAlignmentInternal);
                }
                else if (this._info != null)
                {
                    this._info.HorizontalAlignment = base.HorizontalAlignmentInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetHorizontalAlignmentCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetHorizontalAlignmentCore();
        if (this._groupStyle)
        {
            CellPainter.ResetHorizontalAlignment(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetHorizontalAlignment();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeHorizontalAlignment()
    {
        return base.ShouldSerializeHorizontalAlignment();
    }

    /// <summary>
    /// Group-style reads use the format's Protection.Locked only when the format is loaded and not
    /// empty; otherwise they return the base value.
    /// </summary>
    internal override bool LockedValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated && !this._format.IsEmpty())
                    return this._format.Protection.Locked;
                return base.LockedValue;
            }
            if (this._info != null)
            {
                return this._info.Locked;
            }
            return base.LockedValue;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.LockedValue = value;
                if (this._groupStyle)
                {
                    // Protection is read into a local, changed, and assigned back to
                    // _format.Protection as a whole.
                    var protection = this._format.Protection;
                    protection.Locked = value;
                    this._format.Protection = protection;
                }
                else if (this._info != null)
                {
                    this._info.Locked = base.LockedValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetLockedCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetLockedCore();
        if (this._groupStyle)
        {
            CellPainter.ResetLocked(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetLocked();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeLocked()
    {
        return base.ShouldSerializeLocked();
    }

    /// <summary>
    /// In StyleInfo mode this is backed by NoteIndicatorColor; in group-style mode by NoteIndicatorColor of the
    /// extended data.
    /// </summary>
    internal override Color BackColor2
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.NoteIndicatorColor : StyleExtendData.DefaultNoteIndicatorColor);
                }
                return base.BackColor2;
            }
            if (this._info != null)
            {
                return this._info.NoteIndicatorColor;
            }
            return base.BackColor2;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.BackColor2 = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.NoteIndicatorColor = base.BackColor2;
                }
                else if (this._info != null)
                {
                    this._info.NoteIndicatorColor = base.BackColor2;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    /// <summary>
    /// Returns the format's extended data. When there is none, it creates an empty StyleExtendData
    /// and attaches it to _format. Only the setters call it; getters and resets use the plain
    /// lookup.
    /// </summary>
    private StyleExtendData GetExtendData()
    {
        StyleExtendData data = StyleUtils.GetExtendData(ref _format) as StyleExtendData;
        if (data == null)
        {
            data = new StyleExtendData();
            StyleUtils.SetExtendData(ref this._format, data);
        }
        return data;
    }
    internal override void ResetNoteIndicatorColorCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetNoteIndicatorColorCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetNoteIndicatorColor();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetNoteIndicatorColor();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeNoteIndicatorColor()
    {
        return base.ShouldSerializeNoteIndicatorColor();
    }
    /// <summary>
    /// Backed by NoteIndicatorPosition, on the extended data in group-style mode and on the
    /// StyleInfo otherwise.
    /// </summary>
    internal override NoteIndicatorPosition NoteIndicatorPositionCore
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.NoteIndicatorPosition : StyleExtendData.DefaultNoteIndicatorPosition);
                }
                return base.NoteIndicatorPositionCore;
            }
            if (this._info != null)
            {
                return this._info.NoteIndicatorPosition;
            }
            return base.NoteIndicatorPositionCore;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.NoteIndicatorPositionCore = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.NoteIndicatorPosition = base.NoteIndicatorPositionCore;
                }
                else if (this._info != null)
                {
                    this._info.NoteIndicatorPosition = base.NoteIndicatorPositionCore;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetNoteIndicatorPositionCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetNoteIndicatorPositionCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetNoteIndicatorPosition();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetNoteIndicatorPosition();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeNoteIndicatorPosition()
    {
        return base.ShouldSerializeNoteIndicatorPosition();
    }
    /// <summary>
    /// Backed by NoteIndicatorSize, with the StyleExtendData default for a loaded format that has
    /// no extended data.
    /// </summary>
    internal override System.Drawing.Size NoteIndicatorSizeValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.NoteIndicatorSize : StyleExtendData.DefaultNoteIndicatorSize);
                }
                return base.NoteIndicatorSizeValue;
            }
            if (this._info != null)
            {
                return this._info.NoteIndicatorSize;
            }
            return base.NoteIndicatorSizeValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.NoteIndicatorSizeValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.NoteIndicatorSize = base.NoteIndicatorSizeValue;
                }
                else if (this._info != null)
                {
                    this._info.NoteIndicatorSize = base.NoteIndicatorSizeValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetNoteIndicatorSizeCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetNoteIndicatorSizeCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetNoteIndicatorSize();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetNoteIndicatorSize();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeNoteIndicatorSize()
    {
        return base.ShouldSerializeNoteIndicatorSize();
    }
    /// <summary>
    /// Backed by NoteStyle, following the same read, write-through and reset pattern as the other
    /// extended members.
    /// </summary>
    internal override NoteStyle NoteStyleInternal
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.NoteStyle : StyleExtendData.DefaultNoteStyle);
                }
                return base.NoteStyleInternal;
            }
            if (this._info != null)
            {
                return this._info.NoteStyle;
            }
            return base.NoteStyleInternal;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.NoteStyleInternal = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.NoteStyle = base.NoteStyleInternal;
                }
                else if (this._info != null)
                {
                    this._info.NoteStyle = base.NoteStyleInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetNoteStyleCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetNoteStyleCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetNoteStyle();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetNoteStyle();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeNoteStyle()
    {
        return base.ShouldSerializeNoteStyle();
    }

    /// <summary>
    /// Backed by TabStop on the extended data or on the StyleInfo.
    /// </summary>
    internal override bool TabStopValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.TabStop : StyleExtendData.DefaultTabStop);
                }
                return base.TabStopValue;
            }
            if (this._info != null)
            {
                return this._info.TabStop;
            }
            return base.TabStopValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.TabStopValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.TabStop = base.TabStopValue;
                }
                else if (this._info != null)
                {
                    this._info.TabStop = base.TabStopValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetTabStopInternal()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetTabStopInternal();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetTabStop();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetTabStop();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeTabStop()
    {
        return base.ShouldSerializeTabStop();
    }

    /// <summary>
    /// Backed by CanFocus on the extended data or on the StyleInfo.
    /// </summary>
    internal override bool CanFocusValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.CanFocus : StyleExtendData.DefaultCanFocus);
                }
                return base.CanFocusValue;
            }
            if (this._info != null)
            {
                return this._info.CanFocus;
            }
            return base.CanFocusValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.CanFocusValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.CanFocus = base.CanFocusValue;
                }
                else if (this._info != null)
                {
                    this._info.CanFocus = base.CanFocusValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetCanFocusCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetCanFocusCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetCanFocus();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetCanFocus();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeCanFocus()
    {
        return base.ShouldSerializeCanFocus();
    }
    /// <summary>
    /// Text indent is part of the format itself in group-style mode, so it is handled through
    /// CellPainter like the alignments and not through the extended data.
    /// </summary>
    internal override int TextIndentValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    return CellPainter.GetTextIndent(ref this._format);
                }
                return base.TextIndentValue;
            }
            if (this._info != null)
            {
                return this._info.TextIndent;
            }
            return base.TextIndentValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.TextIndentValue = value;
                if (this._groupStyle)
                {
                    CellPainter.SetTextIndent(ref this._format, base.TextIndentValue);
                }
                else if (this._info != null)
                {
                    this._info.TextIndent = base.TextIndentValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetTextIndentCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetTextIndentCore();
        if (this._groupStyle)
        {
            CellPainter.ResetTextIndent(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetTextIndent();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeTextIndent()
    {
        return base.ShouldSerializeTextIndent();
    }
    internal override FarPoint.Win.Spread.CellVerticalAlignment VerticalAlignmentInternal
    {
        get
        {
            if (this._groupStyle)
            {
                return this._formated ? CellPainter.GetVerticalAlignment(ref this._format) : base.VerticalAlignmentInternal;
            }
            if (this._info != null)
            {
                return this._info.VerticalAlignment;
            }
            return base.VerticalAlignmentInternal;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.VerticalAlignmentInternal = value;
                if (this._groupStyle)
                {
                    CellPainter.SetVerticalAlignment(ref this._format, base.VerticalAlignmentInternal);
                }
                else if (this._info != null)
                {
                    this._info.VerticalAlignment = base.VerticalAlignmentInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetVerticalAlignmentCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetVerticalAlignmentCore();
        if (this._groupStyle)
        {
            CellPainter.ResetVerticalAlignment(ref this._format);
        }
        else if (this._info != null)
        {
            this._info.ResetVerticalAlignment();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeVerticalAlignment()
    {
        return base.ShouldSerializeVerticalAlignment();
    }
    /// <summary>
    /// Backed by VisualStyles on the extended data or on the StyleInfo.
    /// </summary>
    internal override FarPoint.Win.VisualStyles VisualStylesValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.VisualStyles : StyleExtendData.DefaultVisualStyles);
                }
                return base.VisualStylesValue;
            }
            if (this._info != null)
            {
                return this._info.VisualStyles;
            }
            return base.VisualStylesValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.VisualStylesValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.VisualStyles = base.VisualStylesValue;
                }
                else if (this._info != null)
                {
                    this._info.VisualStyles = base.VisualStylesValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetVisualStyleCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetVisualStyleCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetVisualStyles();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetVisualStyles();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    private bool ShouldSerializeVisualStyles()
    {
        return base.ShouldSerializeVisualStyles();
    }

    internal override System.Windows.Forms.ImeMode ImeModeInternal
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    // Group-style mode reads ImeMode, and the matching reset below calls ResetImeMode.
                    return ((data != null) ? data.ImeMode : StyleExtendData.DefaultImeMode);
                }
                return base.ImeModeInternal;
            }
            if (this._info != null)
            {
                return this._info.ImeMode;
            }
            return base.ImeModeInternal;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.ImeModeInternal = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.ImeMode = base.ImeModeInternal;
                }
                else if (this._info != null)
                {
                    this._info.ImeMode = base.ImeModeInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetImeModeCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetImeModeCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetImeMode();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetImeMode();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }

    /// <summary>
    /// Backed by ImeSentenceMode on the extended data or on the StyleInfo.
    /// </summary>
    internal override FarPoint.Win.ImeSentenceMode ImeSentenceModeInternal
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.ImeSentenceMode : StyleExtendData.DefaultImeSentenceMode);
                }
                return base.ImeSentenceModeInternal;
            }
            if (this._info != null)
            {
                return this._info.ImeSentenceMode;
            }
            return base.ImeSentenceModeInternal;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.ImeSentenceModeInternal = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.ImeSentenceMode = base.ImeSentenceModeInternal;
                }
                else if (this._info != null)
                {
                    this._info.ImeSentenceMode = base.ImeSentenceModeInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetImeSentenceModeCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetImeSentenceModeCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetImeSentenceMode();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetImeSentenceMode();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    /// <summary>
    /// Backed by InputScope on the extended data or on the StyleInfo.
    /// </summary>
    internal override FarPoint.Win.InputScopeNameValue InputScopeInternal
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.InputScope : StyleExtendData.DefaultInputScope);
                }
                return base.InputScopeInternal;
            }
            if (this._info != null)
            {
                return this._info.InputScope;
            }
            return base.InputScopeInternal;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.InputScopeInternal = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.InputScope = base.InputScopeInternal;
                }
                else if (this._info != null)
                {
                    this._info.InputScope = base.InputScopeInternal;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }



    /// <summary>
    /// In group-style mode the parent style name is the Parent member of the extended data. A
    /// loaded format without extended data reads as an empty name, not as the base value.
    /// </summary>
    internal override string ParentStyleNameValue
    {
        get
        {
            if (this._groupStyle)
            {
                if (this._formated)
                {
                    StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
                    return ((data != null) ? data.Parent : string.Empty);
                }
                return base.ParentStyleNameValue;
            }
            if (this._info != null)
            {
                return this._info.Parent;
            }
            return base.ParentStyleNameValue;
        }

        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.ParentStyleNameValue = value;
                if (this._groupStyle)
                {
                    StyleExtendData an = GetExtendData();
                    an.Parent = base.ParentStyleNameValue;
                }
                else if (this._info != null)
                {
                    this._info.Parent = base.ParentStyleNameValue;
                }
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }
    internal override void ResetParentStyleNameCore()
    {
        bool ignore = SaveIgnoreBaseSheetChange();
        base.ResetParentStyleNameCore();
        if (this._groupStyle)
        {
            StyleExtendData data = StyleUtils.GetExtendData(ref this._format) as StyleExtendData;
            if (data != null)
            {
                data.ResetParent();
            }
        }
        else if (this._info != null)
        {
            this._info.ResetParent();
        }
        RestoreIgnoreBaseSheetChange(ignore);
    }
    /// <summary>
    /// The getter is the base value. The setter only wraps the base write in layout suspension and
    /// the ignore flag, and caches nothing.
    /// </summary>
    [Browsable(true)]
    internal override Sparkline SparklineValue
    {
        get
        {
            return base.SparklineValue;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                this.OwningSheetView.RalraNo.SuspendLayout();
                base.SparklineValue = value;
                this.OwningSheetView.RalraNo.ResumeLayout();
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }

    /// <summary>
    /// The error text is not cached. The setter only raises the ignore flag around the base write.
    /// </summary>
    internal override string ErrorTextCore
    {
        get
        {
            return base.ErrorTextCore;
        }
        set
        {
            bool ignore = false;
            try
            {
                ignore = SaveIgnoreBaseSheetChange();
                base.ErrorTextCore = value;
            }
            finally
            {
                RestoreIgnoreBaseSheetChange(ignore);
            }
        }
    }




}
