/*
 * Presents a block of sheet rows as one Row whose values are merged across them. The constructor
 * seeds its fields from the first row and its direct style, then walks the other indexes. Wherever
 * a row disagrees, it collapses that setting to a fixed value or resets that style field. Getters
 * return the merged values, and style getters fall back to the base Row when no direct style was
 * found. Setters write through the base Row first, then cache what the base reports back. Padding
 * edits are seen through a PropertyChanged handler kept attached to the current padding object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

#nullable disable
internal sealed class RangeStyledRow : Row
{
    /// <summary>
    /// These initial values stay in place when the first row cannot be read; _info stays null in
    /// that case and all style getters defer to the base.
    /// </summary>
    string _label = string.Empty;
    StyleInfo _info;
    bool _pageBreak = true;
    bool _resizable = true;
    float _height;
    MergePolicy _mergePolicy;
    SheetView _sheetView;
    int _row;
    int _rowCount;

    internal RangeStyledRow
    (
        SheetView sheetView,
        int row,
        int rowCount,
        bool isRowHeader,
        bool isColumnHeader,
        bool isCornerHeader,
        bool isColumnFooter
    )
    : base(sheetView, row, rowCount, isRowHeader, isColumnHeader, isCornerHeader, isColumnFooter)
    {
        var model = GetStyleModel();
        _sheetView = sheetView;
        _row = row;
        _rowCount = rowCount;
        // The first row seeds the merged values only when it is a default row or maps to a model
        // row.
        if (isDefaultRow || TryMapToModelRow(row))
        {
            // Asks the style model for the row's direct style with column -1; _info is still null
            // here.
            _info = model.GetDirectInfo(row, -1, _info);
            if (_info != null)
                _info = new StyleInfo(_info);
            Row row1 = sheetView.Rows[row];
            _pageBreak = row1.PageBreak;
            _mergePolicy = row1.MergePolicy;
            _height = row1.Height;
            _resizable = row1.Resizable;
            _label = row1.Label;
        }
        // Visits indexes from row up to and including rowCount; the first pass compares the seed
        // row with itself and changes nothing.
        for (int index = row; index <= rowCount; ++index)
        {
            if (isDefaultRow || TryMapToModelRow(index))
            {
                Row row1 = sheetView.Rows[index];
                // Collapsed values persist. For heights 20, 20, 25 the height becomes 0 at the
                // third row, and any later row keeps it 0. So a collapsed value looks the same as
                // rows that all really hold that value.
                if (_pageBreak != row1.PageBreak)
                    _pageBreak = true;
                if (_resizable != row1.Resizable)
                    _resizable = true;
                if (_mergePolicy != row1.MergePolicy)
                    _mergePolicy = MergePolicy.None;
                if (_height != row1.Height)
                    _height = 0.0f;
                if (_label != row1.Label)
                    _label = string.Empty;
                // Style fields are merged only when the first row had a direct style.
                if (_info != null)
                {
                    StyleInfo directInfo = model.GetDirectInfo(index, -1, null);
                    if (directInfo != null)
                    {
                        if (!directInfo.BackColor.Equals(_info.BackColor))
                            _info.ResetBackColor();
                        // For reference fields, a reset happens when exactly one side is null or
                        // when both are set and not Equal.
                        if (directInfo.Border == null && _info.Border != null || directInfo.Border != null && !directInfo.Border.Equals(_info.Border))
                            _info.ResetBorder();
                        if (_info.CellPadding != null && directInfo.CellPadding == null || directInfo.CellPadding != null && !directInfo.CellPadding.Equals(_info.CellPadding))
                            _info.ResetCellPadding();
                        if (_info.CellType != null && directInfo.CellType == null || directInfo.CellType != null && !directInfo.CellType.Equals(_info.CellType))
                            _info.ResetCellType();
                        // Value fields are reset on any inequality; a reset field no longer equals
                        // later rows, so it stays reset.
                        if (!directInfo.CanFocus.Equals((object)_info.CanFocus))
                            _info.ResetCanFocus();
                        if (_info.Font != null && directInfo.Font == null || directInfo.Font != null && !directInfo.Font.Equals(_info.Font))
                            _info.ResetFont();
                        if (!directInfo.ForeColor.Equals(_info.ForeColor))
                            _info.ResetForeColor();
                        if (!directInfo.HorizontalAlignment.Equals(_info.HorizontalAlignment))
                            _info.ResetHorizontalAlignment();
                        if (!directInfo.Locked.Equals(_info.Locked))
                            _info.ResetLocked();
                        if (!directInfo.NoteIndicatorColor.Equals(_info.NoteIndicatorColor))
                            _info.ResetNoteIndicatorColor();
                        if (!directInfo.NoteIndicatorPosition.Equals(_info.NoteIndicatorPosition))
                            _info.ResetNoteIndicatorPosition();
                        if (!directInfo.NoteIndicatorSize.Equals(_info.NoteIndicatorSize))
                            _info.ResetNoteIndicatorSize();
                        if (!directInfo.NoteStyle.Equals(_info.NoteStyle))
                            _info.ResetNoteStyle();
                        if (!directInfo.TabStop.Equals((object)_info.TabStop))
                            _info.ResetTabStop();
                        if (!directInfo.TextIndent.Equals((object)_info.TextIndent))
                            _info.ResetTextIndent();
                        if (!directInfo.VerticalAlignment.Equals(_info.VerticalAlignment))
                            _info.ResetVerticalAlignment();
                        if (!directInfo.VisualStyles.Equals(_info.VisualStyles))
                            _info.ResetVisualStyles();
                    }
                    else
                    {
                        // A row with no direct style clears every shared style field; the loop goes
                        // on, so the row-level values above are still merged for later rows.
                        _info.Reset();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The getter returns the merged label, and the setter caches whatever label the base holds
    /// after the write.
    /// </summary>
    internal override string LabelText
    {
        get
        {
            return _label;
        }
        set
        {
            base.LabelText = value;
            _label = base.LabelText;
        }
    }

    /// <summary>
    /// By the designer ShouldSerialize convention, the label is written out only when it differs
    /// from the sheet's automatic text for the first row.
    /// </summary>
    bool ShouldSerializeLabel()
    {
        return Label != _sheetView.GetRowAutoText(_row);
    }

    /// <summary>
    /// Like the other setters here, this one stores through the base property, then re-reads it, so
    /// the cached field matches what the base kept and not the raw argument.
    /// </summary>
    [DefaultValue(FarPoint.Win.Spread.Model.MergePolicy.None)]
    internal override FarPoint.Win.Spread.Model.MergePolicy MergePolicyValue
    {
        get
        {
            return _mergePolicy;
        }
        set
        {
            base.MergePolicyValue = value;
            _mergePolicy = base.MergePolicyValue;
        }
    }

    [DefaultValue(true)]
    internal override bool ResizableValue
    {
        get
        {
            return _resizable;
        }
        set
        {
            base.ResizableValue = value;
            _resizable = base.ResizableValue;
        }
    }

    [DefaultValue(20f)]
    internal override float HeightValue
    {
        get
        {
            return _height;
        }
        set
        {
            base.HeightValue = value;
            _height = base.HeightValue;
        }
    }

    /// <summary>
    /// Passes index and size straight to the axis model with all three trailing flags false.
    /// </summary>
    internal override void SetAxisSizeInternal(FarPoint.Win.Spread.Model.WorksheetAxisModel model, int index, int size)
    {
        model.SetSizeInternal(index, size, false, false, false);
    }

    [DefaultValue(false)]
    internal override bool PageBreakValue
    {
        get
        {
            return _pageBreak;
        }
        set
        {
            base.PageBreakValue = value;
            _pageBreak = base.PageBreakValue;
        }
    }

    /// <summary>
    /// When a direct style exists, the getter reads the merged style and the setter keeps the base
    /// row and _info equal. Without one, only the base is used. The same pattern repeats for each
    /// style property below.
    /// </summary>
    [DefaultValue(typeof(Color), "")]
    internal override Color BackColorValue
    {
        get
        {
            if (_info != null)
                return _info.BackColor;
            return base.BackColorValue;
        }
        set
        {
            base.BackColorValue = value;
            if (_info == null)
                return;
            _info.BackColor = base.BackColorValue;
        }
    }

    [DefaultValue(null)]
    internal override IBorder BorderValue
    {
        get
        {
            if (_info != null)
                return _info.Border;
            return base.BorderValue;
        }
        set
        {
            base.BorderValue = value;
            if (_info == null)
                return;
            _info.Border = base.BorderValue;
        }
    }

    internal override CellPadding CellPaddingValue
    {
        get
        {
            // Padding is created on first read so callers can edit it in place. Removing the
            // handler before adding it keeps exactly one subscription however often this getter
            // runs.
            if (_info != null)
            {
                if (_info.CellPadding == null)
                    _info.CellPadding = new CellPadding();
                _info.CellPadding.PropertyChanged -= new PropertyChangedEventHandler(onPaddingPropertyChanged);
                _info.CellPadding.PropertyChanged += new PropertyChangedEventHandler(onPaddingPropertyChanged);
                return _info.CellPadding;
            }
            return base.CellPaddingValue;
        }
        set
        {
            base.CellPaddingValue = value;
            if (_info == null)
                return;
            // The handler moves from the old padding object to the new one, so edits to a replaced
            // padding no longer raise change events.
            if (_info.CellPadding != null)
                _info.CellPadding.PropertyChanged -= new PropertyChangedEventHandler(onPaddingPropertyChanged);
            _info.CellPadding = base.CellPaddingValue;
            _info.CellPadding.PropertyChanged += new PropertyChangedEventHandler(onPaddingPropertyChanged);
        }
    }

    /// <summary>
    /// Any change inside the padding object is pushed back through the CellPadding property, then
    /// reported through OnCellPaddingChanged.
    /// </summary>
    void onPaddingPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        CellPadding = _info.CellPadding;
        OnCellPaddingChanged(sender, e);
    }

    /// <summary>
    /// Padding is serialized only when a direct style holds a non-empty padding; with no direct
    /// style it never is.
    /// </summary>
    bool ShouldSerializeCellPadding()
    {
        if (_info != null)
            return _info.CellPadding != null && !_info.CellPadding.IsEmpty;
        return false;
    }

    [DefaultValue(null)]
    internal override ICellType CellTypeValue
    {
        get
        {
            if (_info != null)
                return _info.CellType;
            return base.CellTypeValue;
        }
        set
        {
            base.CellTypeValue = value;
            if (_info == null)
                return;
            _info.CellType = base.CellTypeValue;
        }
    }

    [DefaultValue(null)]
    internal override Font FontValue
    {
        get
        {
            if (_info != null)
                return _info.Font;
            return base.FontValue;
        }
        set
        {
            base.FontValue = value;
            if (_info == null)
                return;
            _info.Font = base.FontValue;
        }
    }

    [DefaultValue(typeof(Color), "")]
    internal override Color ForeColorValue
    {
        get
        {
            if (_info != null)
                return _info.ForeColor;
            return base.ForeColorValue;
        }
        set
        {
            base.ForeColorValue = value;
            if (_info == null)
                return;
            _info.ForeColor = base.ForeColorValue;
        }
    }

    /// <summary>
    /// The lock colors and lock font are not compared in the constructor, so they keep the first
    /// row's values unless some row lacked a direct style and cleared them all.
    /// </summary>
    [DefaultValue(typeof(Color), "")]
    internal override Color LockForeColorValue
    {
        get
        {
            if (_info != null)
                return _info.LockForeColor;
            return base.LockForeColorValue;
        }
        set
        {
            base.LockForeColorValue = value;
            if (_info == null)
                return;
            _info.LockForeColor = base.LockForeColorValue;
        }
    }

    [DefaultValue(typeof(Color), "")]
    internal override Color LockBackColorValue
    {
        get
        {
            if (_info != null)
                return _info.LockBackColor;
            return base.LockBackColorValue;
        }
        set
        {
            base.LockBackColorValue = value;
            if (_info == null)
                return;
            _info.LockBackColor = base.LockBackColorValue;
        }
    }

    [DefaultValue(null)]
    internal override Font LockFontValue
    {
        get
        {
            if (_info != null)
                return _info.LockFont;
            return base.LockFontValue;
        }
        set
        {
            base.LockFontValue = value;
            if (_info == null)
                return;
            _info.LockFont = base.LockFontValue;
        }
    }

    [DefaultValue(FarPoint.Win.Spread.CellHorizontalAlignment.General)]
    internal override FarPoint.Win.Spread.CellHorizontalAlignment HorizontalAlignmentValue
    {
        get
        {
            if (_info != null)
                return _info.HorizontalAlignment;
            return base.HorizontalAlignmentValue;
        }
        set
        {
            base.HorizontalAlignmentValue = value;
            if (_info == null)
                return;
            _info.HorizontalAlignment = base.HorizontalAlignmentValue;
        }
    }

    [DefaultValue(false)]
    internal override bool LockedValue
    {
        get
        {
            if (_info != null)
                return _info.Locked;
            return base.LockedValue;
        }
        set
        {
            base.LockedValue = value;
            if (_info == null)
                return;
            _info.Locked = base.LockedValue;
        }
    }

    [DefaultValue(typeof(Color), "Red")]
    internal override Color NoteIndicatorColorValue
    {
        get
        {
            if (_info != null)
                return _info.NoteIndicatorColor;
            return base.NoteIndicatorColorValue;
        }
        set
        {
            base.NoteIndicatorColorValue = value;
            if (_info == null)
                return;
            _info.NoteIndicatorColor = base.NoteIndicatorColorValue;
        }
    }

    [DefaultValue(FarPoint.Win.Spread.NoteIndicatorPosition.TopRight)]
    internal override NoteIndicatorPosition NoteIndicatorPositionValue
    {
        get
        {
            if (_info != null)
                return _info.NoteIndicatorPosition;
            return base.NoteIndicatorPositionValue;
        }
        set
        {
            base.NoteIndicatorPositionValue = value;
            if (_info == null)
                return;
            _info.NoteIndicatorPosition = base.NoteIndicatorPositionValue;
        }
    }

    [DefaultValue(typeof(Size), "3, 3")]
    internal override Size NoteIndicatorSizeValue
    {
        get
        {
            if (_info != null)
                return _info.NoteIndicatorSize;
            return base.NoteIndicatorSizeValue;
        }
        set
        {
            base.NoteIndicatorSizeValue = value;
            if (_info == null)
                return;
            _info.NoteIndicatorSize = base.NoteIndicatorSizeValue;
        }
    }

    /// <summary>
    /// Tab stop and CanFocus were merged in the constructor through boxed comparisons but follow
    /// the same read and write pattern.
    /// </summary>
    [DefaultValue(true)]
    internal override bool TabStopInternal
    {
        get
        {
            if (_info != null)
                return _info.TabStop;
            return base.TabStopInternal;
        }
        set
        {
            base.TabStopInternal = value;
            if (_info == null)
                return;
            _info.TabStop = base.TabStopInternal;
        }
    }

    [DefaultValue(true)]
    internal override bool CanFocusValue
    {
        get
        {
            if (_info != null)
                return _info.CanFocus;
            return base.CanFocusValue;
        }
        set
        {
            base.CanFocusValue = value;
            if (_info == null)
                return;
            _info.CanFocus = base.CanFocusValue;
        }
    }

    [DefaultValue(0)]
    internal override int TextIndentValue
    {
        get
        {
            if (_info != null)
                return _info.TextIndent;
            return base.TextIndentValue;
        }
        set
        {
            base.TextIndentValue = value;
            if (_info == null)
                return;
            _info.TextIndent = base.TextIndentValue;
        }
    }

    [DefaultValue(FarPoint.Win.Spread.CellVerticalAlignment.General)]
    internal override FarPoint.Win.Spread.CellVerticalAlignment VerticalAlignmentValue
    {
        get
        {
            if (_info != null)
                return _info.VerticalAlignment;
            return base.VerticalAlignmentValue;
        }
        set
        {
            base.VerticalAlignmentValue = value;
            if (_info == null)
                return;
            _info.VerticalAlignment = base.VerticalAlignmentValue;
        }
    }

    /// <summary>
    /// Visual styles follow the same pattern: the merged value when a direct style exists,
    /// otherwise the base row's value.
    /// </summary>
    [DefaultValue(FarPoint.Win.VisualStyles.Auto)]
    internal override FarPoint.Win.VisualStyles VisualStylesValue
    {
        get
        {
            if (_info != null)
                return _info.VisualStyles;
            return base.VisualStylesValue;
        }
        set
        {
            base.VisualStylesValue = value;
            if (_info == null)
                return;
            _info.VisualStyles = base.VisualStylesValue;
        }
    }
}
