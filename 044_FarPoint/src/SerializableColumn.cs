/*
 * Captures the settings of a range of sheet columns in one column object whose properties are
 * written out as one unit. The constructor seeds cached fields and a copied StyleInfo from the
 * first column. It then walks every mapped index in the range, and wherever the columns disagree
 * it replaces the cached value with a fixed fallback, so the cache keeps only values the mapped
 * columns share. Each Core override returns the cache; its setter writes through the base Column
 * first and then reads the base value back into the cache. Style-backed properties use the base
 * when no style was captured, and the two ShouldSerialize methods decide whether Label and
 * CellPadding are emitted.
 */
#nullable disable
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

internal sealed class SerializableColumn : Column
{
  /// <summary>
  /// Copy of the first column's direct style, pruned in the constructor down to the attributes all
  /// mapped columns share. It stays null when the first column is not mapped or has no direct
  /// style, and the style-backed properties then defer to the base.
  /// </summary>
  private StyleInfo _style;
  private bool _allowAutoFilter;
  private bool _allowAutoSort;
  /// <summary>
  /// -1 is both the starting value and the fallback when columns disagree, and it matches the
  /// DefaultValue(-1) on both index properties.
  /// </summary>
  private int _autoFilterIndex = -1;
  private int _autoSortIndex = -1;
  private string _dataField = string.Empty;
  private bool _showSortIndicator = true;
  private SortIndicator _sortIndicator;
  /// <summary>
  /// 60 is the starting value and matches DefaultValue(60f), but a disagreement in the constructor
  /// sets 0 instead.
  /// </summary>
  private float _width = 60f;
  private bool _pageBreak;
  private bool _resizable = true;
  private MergePolicy _mergePolicy;
  private string _label = string.Empty;
  /// <summary>
  /// The sheet, the first index and the row flag are kept for ShouldSerializeLabel.
  /// </summary>
  private SheetView _sheetView;
  private int _firstIndex;
  private int _lastIndex;
  private bool _isRow;

  internal SerializableColumn
    (SheetView sheetView, int firstIndex, int lastIndex, bool isRow, bool isUndo, bool useRange, bool cloneStyle)
    : base(sheetView, firstIndex, lastIndex, isRow, isUndo, useRange, cloneStyle)
  {
    // The style model is fetched once and used both to seed _style and to read each column's
    // direct style in the loop.
    var model = this.GetStyleModel();
    this._sheetView = sheetView;
    this._firstIndex = firstIndex;
    this._lastIndex = lastIndex;
    this._isRow = isRow;
    // Fields are seeded from the first index only when it maps or the object spans the whole
    // sheet; otherwise they keep their initializers and the loop compares against those. With an
    // unmapped first column and a later column of width 80, _width starts at 60 and ends at 0.
    if (this.IsWholeSheet || this.TryMapModelColumn(firstIndex))
    {
      this._style = model.GetDirectInfo(-1, firstIndex, this._style);
      // Copying into a new StyleInfo makes the Reset calls in the loop act on this object rather
      // than on the instance the model returned.
      if (_style != null)
        this._style = new StyleInfo(this._style);
      var column = sheetView.Columns[firstIndex];
      this._allowAutoFilter = column.AllowAutoFilter;
      this._allowAutoSort = column.AllowAutoSort;
      this._autoFilterIndex = column.AutoFilterIndex;
      this._autoSortIndex = column.AutoSortIndex;
      this._dataField = column.DataField;
      this._mergePolicy = column.MergePolicy;
      this._showSortIndicator = column.ShowSortIndicator;
      this._sortIndicator = column.SortIndicator;
      this._width = column.Width;
      this._pageBreak = column.PageBreak;
      this._resizable = column.Resizable;
      this._mergePolicy = column.MergePolicy;
      this._label = column.Label;
    }
    // The loop starts at firstIndex again, so the seeding column is compared with itself and
    // changes nothing. A later disagreement overwrites the cached value with its fallback, and the
    // columns after it are compared against that fallback. ShowSortIndicator values false, true,
    // false give true after the second column, and the third column resets it to true again, so a
    // mixed range ends up looking the same as an all-true one.
    for (var index = firstIndex; index <= lastIndex; ++index)
    {
      if (this.IsWholeSheet || this.TryMapModelColumn(index))
      {
        var column = sheetView.Columns[index];
        if (this._allowAutoFilter != column.AllowAutoFilter)
          this._allowAutoFilter = false;
        if (this._allowAutoSort != column.AllowAutoSort)
          this._allowAutoSort = false;
        if (this._autoFilterIndex != column.AutoFilterIndex)
          this._autoFilterIndex = -1;
        if (this._autoSortIndex != column.AutoSortIndex)
          this._autoSortIndex = -1;
        if (this._dataField != column.DataField)
          this._dataField = string.Empty;
        if (!this._mergePolicy.Equals((object)column.MergePolicy))
          this._mergePolicy = MergePolicy.None;
        if (this._showSortIndicator != column.ShowSortIndicator)
          this._showSortIndicator = true;
        if (!this._sortIndicator.Equals((object)column.SortIndicator))
          this._sortIndicator = SortIndicator.None;
        // For widths 60, 80, 60 the result is 0 after the second column and stays 0, because 60
        // then differs from 0.
        if (_width != column.Width)
          _width = 0.0f;
        if (this._pageBreak != column.PageBreak)
          this._pageBreak = false;
        if (this._resizable != column.Resizable)
          this._resizable = true;
        if (this._label != column.Label)
          this._label = string.Empty;
        // Style attributes are pruned only when a style was captured from the first column.
        if (this._style != null)
        {
          // This column's own direct style is read with a null third argument and compared
          // attribute by attribute with the shared copy.
          var direct = model.GetDirectInfo(-1, index, null);
          if (direct != null)
          {
            // Each value-type attribute whose direct value differs from the shared copy is reset
            // on the copy only.
            if (!direct.BackColor.Equals(this._style.BackColor))
              this._style.ResetBackColor();
            // Reference-valued attributes are reset when the cached value is set and the column's
            // is null, or when the column's value is set and differs. When both are null, nothing
            // changes.
            if ((this._style.Border != null && direct.Border == null) || (direct.Border != null && !direct.Border.Equals(this._style.Border)))
              this._style.ResetBorder();
            if ((this._style.CellPadding != null && direct.CellPadding == null) || (direct.CellPadding != null && !direct.CellPadding.Equals(this._style.CellPadding)))
              this._style.ResetCellPadding();
            if ((this._style.CellType != null && direct.CellType == null) || (direct.CellType != null && !direct.CellType.Equals(this._style.CellType)))
              this._style.ResetCellType();
            if (!direct.CanFocus.Equals(this._style.CanFocus))
              this._style.ResetCanFocus();
            if ((this._style.Font != null && direct.Font == null) || (direct.Font != null && !direct.Font.Equals(this._style.Font)))
              this._style.ResetFont();
            if (!direct.ForeColor.Equals(this._style.ForeColor))
              this._style.ResetForeColor();
            if (!direct.HorizontalAlignment.Equals(this._style.HorizontalAlignment))
              this._style.ResetHorizontalAlignment();
            if (!direct.Locked.Equals(this._style.Locked))
              this._style.ResetLocked();
            if (!direct.NoteIndicatorColor.Equals(this._style.NoteIndicatorColor))
              this._style.ResetNoteIndicatorColor();
            // NoteIndicatorPosition and NoteIndicatorSize differences each reset their own
            // setting.
            if (!direct.NoteIndicatorPosition.Equals(this._style.NoteIndicatorPosition))
              this._style.ResetNoteIndicatorPosition();
            if (!direct.NoteIndicatorSize.Equals(this._style.NoteIndicatorSize))
              this._style.ResetNoteIndicatorSize();
            if (!direct.NoteStyle.Equals(this._style.NoteStyle))
              this._style.ResetNoteStyle();
            if (!direct.TabStop.Equals(this._style.TabStop))
              this._style.ResetTabStop();
            if (!direct.TextIndent.Equals(this._style.TextIndent))
              this._style.ResetTextIndent();
            if (!direct.VerticalAlignment.Equals(this._style.VerticalAlignment))
              this._style.ResetVerticalAlignment();
            if (!direct.VisualStyles.Equals(this._style.VisualStyles))
              this._style.ResetVisualStyles();
          }
          else
          {
            // A column with no direct style of its own clears the whole shared style, so no later
            // column can add anything back; the loop goes on so the remaining non-style
            // comparisons still run.
            this._style.Reset();
          }
        }
      }
    }
  }

  /// <summary>
  /// As with the other cached properties, the setter stores the value through the base and then
  /// caches whatever the base reports, so the getter reads only the field.
  /// </summary>
  internal override string LabelCore
  {
    get => this._label;
    set
    {
      base.LabelCore = value;
      this._label = base.LabelCore;
    }
  }

  /// <summary>
  /// Found by name through the component-model ShouldSerialize convention. It returns false for
  /// rows and for index -1. It also returns false when the label equals the sheet's automatic text
  /// for the first column, or when the sheet is data-bound with DataAutoHeadings on and the label
  /// equals DataField. For example, with DataSource set, auto headings on, and label and DataField
  /// both "Name", the result is false.
  /// </summary>
  private bool ShouldSerializeLabel()
  {
    var label = this.Label;
    return (this._sheetView.DataSource == null || !this._sheetView.DataAutoHeadings || !(label == this.DataField)) && (!this._isRow && this._firstIndex != -1 && label != this._sheetView.GetColumnAutoText(this._firstIndex));
  }

  /// <summary>
  /// DefaultValue lets component-model serialization skip a property whose value equals its
  /// default. For these cached properties the constructor's fallbacks equal their defaults, except
  /// Width, whose fallback is 0.
  /// </summary>
  [DefaultValue(false)]
  internal override bool AllowAutoFilterCore
  {
    get => this._allowAutoFilter;
    set
    {
      base.AllowAutoFilterCore = value;
      this._allowAutoFilter = base.AllowAutoFilterCore;
    }
  }

  [DefaultValue(false)]
  internal override bool AllowAutoSortCore
  {
    get => this._allowAutoSort;
    set
    {
      base.AllowAutoSortCore = value;
      // This setter reads back through base.AllowAutoSortCore like the others.
      this._allowAutoSort = base.AllowAutoSortCore;
    }
  }

  [DefaultValue(-1)]
  internal override int AutoFilterIndexCore
  {
    get => this._autoFilterIndex;
    set
    {
      base.AutoFilterIndexCore = value;
      this._autoFilterIndex = base.AutoFilterIndexCore;
    }
  }

  [DefaultValue(-1)]
  internal override int AutoSortIndexCore
  {
    get => this._autoSortIndex;
    set
    {
      base.AutoSortIndexCore = value;
      this._autoSortIndex = base.AutoSortIndexCore;
    }
  }

  [DefaultValue("")]
  internal override string DataFieldCore
  {
    get => this._dataField;
    set
    {
      base.DataFieldCore = value;
      this._dataField = base.DataFieldCore;
    }
  }

  [DefaultValue(true)]
  internal override bool ShowSortIndicatorCore
  {
    get => this._showSortIndicator;
    set
    {
      base.ShowSortIndicatorCore = value;
      this._showSortIndicator = base.ShowSortIndicatorCore;
    }
  }

  [DefaultValue(SortIndicator.None)]
  internal override SortIndicator SortIndicatorCore
  {
    get => this._sortIndicator;
    set
    {
      base.SortIndicatorCore = value;
      this._sortIndicator = base.SortIndicatorCore;
    }
  }

  [DefaultValue(MergePolicy.None)]
  internal override MergePolicy MergePolicyCore
  {
    get => this._mergePolicy;
    set
    {
      base.MergePolicyCore = value;
      this._mergePolicy = base.MergePolicyCore;
    }
  }

  [DefaultValue(60f)]
  internal override float WidthCore
  {
    get => this._width;
    set
    {
      base.WidthCore = value;
      this._width = base.WidthCore;
    }
  }

  /// <summary>
  /// Forwards index and size straight to SetSizeInternal with all three flags false, without
  /// calling the base implementation.
  /// </summary>
  internal override void ApplySize(WorksheetAxisModel model, int index, int size)
  {
    model.SetSizeInternal(index, size, false, false, false);
  }

  [DefaultValue(false)]
  internal override bool PageBreakCore
  {
    get => this._pageBreak;
    set
    {
      base.PageBreakCore = value;
      this._pageBreak = base.PageBreakCore;
    }
  }

  [DefaultValue(true)]
  internal override bool ResizableCore
  {
    get => this._resizable;
    set
    {
      base.ResizableCore = value;
      this._resizable = base.ResizableCore;
    }
  }

  /// <summary>
  /// Style-backed getters read _style when it exists and the base otherwise. The setter always
  /// writes the base and, only when a style exists, copies the value the base then reports into it.
  /// A missing style is never created by these setters.
  /// </summary>
  [DefaultValue(typeof (Color), "")]
  internal override Color BackColorCore
  {
    get
    {
      if (this._style != null)
        return this._style.BackColor;
      return base.BackColorCore;
    }
    set
    {
      base.BackColorCore = value;
      if (this._style == null)
        return;
      this._style.BackColor = base.BackColorCore;
    }
  }

  /// <summary>
  /// The constructor loop does not compare LockBackColor, LockForeColor or LockFont, so these keep
  /// the first column's values unless a column without a direct style triggers a full Reset.
  /// </summary>
  [DefaultValue(typeof (Color), "")]
  internal override Color LockBackColorCore
  {
    get
    {
      if (this._style != null)
        return this._style.LockBackColor;
      return base.LockBackColorCore;
    }
    set
    {
      base.LockBackColorCore = value;
      if (this._style == null)
        return;
      this._style.LockBackColor = base.LockBackColorCore;
    }
  }

  [DefaultValue(typeof (Color), "")]
  internal override Color LockForeColorCore
  {
    get
    {
      if (this._style != null)
        return this._style.LockForeColor;
      return base.LockForeColorCore;
    }
    set
    {
      base.LockForeColorCore = value;
      if (this._style == null)
        return;
      this._style.LockForeColor = base.LockForeColorCore;
    }
  }

  [DefaultValue(null)]
  internal override Font LockFontCore
  {
    get
    {
      if (this._style != null)
        return this._style.LockFont;
      return base.LockFontCore;
    }
    set
    {
      base.LockFontCore = value;
      if (this._style == null)
        return;
      this._style.LockFont = base.LockFontCore;
    }
  }

  [DefaultValue(null)]
  internal override IBorder BorderCore
  {
    get
    {
      if (this._style != null)
        return this._style.Border;
      return base.BorderCore;
    }
    set
    {
      base.BorderCore = value;
      if (this._style == null)
        return;
      this._style.Border = base.BorderCore;
    }
  }

  /// <summary>
  /// Unlike the other style getters, this one creates an empty CellPadding when the style has none,
  /// so a read can change the style. Removing the handler before adding it keeps at most one
  /// subscription from this object, however often the getter runs.
  /// </summary>
  internal override CellPadding CellPaddingCore
  {
    get
    {
      if (this._style != null)
      {
        if (this._style.CellPadding == null)
          this._style.CellPadding = new CellPadding();
        this._style.CellPadding.PropertyChanged -= new PropertyChangedEventHandler(this.CellPadding_PropertyChanged);
        this._style.CellPadding.PropertyChanged += new PropertyChangedEventHandler(this.CellPadding_PropertyChanged);
        return this._style.CellPadding;
      }
      return base.CellPaddingCore;
    }
    set
    {
      base.CellPaddingCore = value;
      if (this._style == null)
        return;
      // The old padding is unhooked before it is replaced, so it no longer notifies this column.
      if (this._style.CellPadding != null)
        this._style.CellPadding.PropertyChanged -= new PropertyChangedEventHandler(this.CellPadding_PropertyChanged);
      // The new value is read back through base.CellPaddingCore.
      this._style.CellPadding = base.CellPaddingCore;
      this._style.CellPadding.PropertyChanged += new PropertyChangedEventHandler(this.CellPadding_PropertyChanged);
    }
  }

  /// <summary>
  /// Runs when the hooked padding changes in place. It assigns the same padding object back through
  /// CellPadding, then forwards the sender and arguments to OnCellPaddingChanged.
  /// </summary>
  private void CellPadding_PropertyChanged(object sender, PropertyChangedEventArgs e)
  {
    this.CellPadding = this._style.CellPadding;
    this.OnCellPaddingChanged(sender, e);
  }

  /// <summary>
  /// A null padding on a non-null style is not serialised.
  /// </summary>
  private bool ShouldSerializeCellPadding() => this._style != null && this._style.CellPadding != null && !this._style.CellPadding.IsEmpty;

  [DefaultValue(null)]
  internal override ICellType CellTypeCore
  {
    get
    {
      if (this._style != null)
        return this._style.CellType;
      return base.CellTypeCore;
    }
    set
    {
      base.CellTypeCore = value;
      if (this._style == null)
        return;
      this._style.CellType = base.CellTypeCore;
    }
  }

  [DefaultValue(null)]
  internal override Font FontCore
  {
    get
    {
      if (this._style != null)
        return this._style.Font;
      return base.FontCore;
    }
    set
    {
      base.FontCore = value;
      if (this._style == null)
        return;
      // The font is read back through base.FontCore.
      this._style.Font = base.FontCore;
    }
  }

  [DefaultValue(typeof (Color), "")]
  internal override Color ForeColorCore
  {
    get
    {
      if (this._style != null)
        return this._style.ForeColor;
      return base.ForeColorCore;
    }
    set
    {
      base.ForeColorCore = value;
      if (this._style == null)
        return;
      this._style.ForeColor = base.ForeColorCore;
    }
  }

  [DefaultValue(CellHorizontalAlignment.General)]
  internal override CellHorizontalAlignment HorizontalAlignmentCore
  {
    get
    {
      if (this._style != null)
        return this._style.HorizontalAlignment;
      return base.HorizontalAlignmentCore;
    }
    set
    {
      base.HorizontalAlignmentCore = value;
      if (this._style == null)
        return;
      this._style.HorizontalAlignment = base.HorizontalAlignmentCore;
    }
  }

  [DefaultValue(false)]
  internal override bool LockedCore
  {
    get
    {
      if (this._style != null)
        return this._style.Locked;
      return base.LockedCore;
    }
    set
    {
      base.LockedCore = value;
      if (this._style == null)
        return;
      this._style.Locked = base.LockedCore;
    }
  }

  [DefaultValue(typeof (Color), "Red")]
  internal override Color NoteIndicatorColorCore
  {
    get
    {
      if (this._style != null)
        return this._style.NoteIndicatorColor;
      return base.NoteIndicatorColorCore;
    }
    set
    {
      base.NoteIndicatorColorCore = value;
      if (this._style == null)
        return;
      this._style.NoteIndicatorColor = base.NoteIndicatorColorCore;
    }
  }

  [DefaultValue(NoteIndicatorPosition.TopRight)]
  internal override NoteIndicatorPosition NoteIndicatorPositionCore
  {
    get
    {
      if (this._style != null)
        return this._style.NoteIndicatorPosition;
      return base.NoteIndicatorPositionCore;
    }
    set
    {
      base.NoteIndicatorPositionCore = value;
      if (this._style == null)
        return;
      this._style.NoteIndicatorPosition = base.NoteIndicatorPositionCore;
    }
  }

  [DefaultValue(typeof (Size), "3,3")]
  internal override Size NoteIndicatorSizeCore
  {
    get
    {
      if (this._style != null)
        return this._style.NoteIndicatorSize;
      return base.NoteIndicatorSizeCore;
    }
    set
    {
      base.NoteIndicatorSizeCore = value;
      if (this._style == null)
        return;
      this._style.NoteIndicatorSize = base.NoteIndicatorSizeCore;
    }
  }

  [DefaultValue(true)]
  internal override bool TabStopCore
  {
    get
    {
      if (this._style != null)
        return this._style.TabStop;
      return base.TabStopCore;
    }
    set
    {
      base.TabStopCore = value;
      if (this._style == null)
        return;
      this._style.TabStop = base.TabStopCore;
    }
  }

  [DefaultValue(true)]
  internal override bool CanFocusCore
  {
    get
    {
      if (this._style != null)
        return this._style.CanFocus;
      return base.CanFocusCore;
    }
    set
    {
      base.CanFocusCore = value;
      if (this._style == null)
        return;
      this._style.CanFocus = base.CanFocusCore;
    }
  }

  [DefaultValue(0)]
  internal override int TextIndentCore
  {
    get
    {
      if (this._style != null)
        return this._style.TextIndent;
      return base.TextIndentCore;
    }
    set
    {
      base.TextIndentCore = value;
      if (this._style == null)
        return;
      this._style.TextIndent = base.TextIndentCore;
    }
  }

  /// <summary>
  /// As with every style-backed property, setting this with no captured style changes only the
  /// base.
  /// </summary>
  [DefaultValue(CellVerticalAlignment.General)]
  internal override CellVerticalAlignment VerticalAlignmentCore
  {
    get
    {
      if (this._style != null)
        return this._style.VerticalAlignment;
      return base.VerticalAlignmentCore;
    }
    set
    {
      base.VerticalAlignmentCore = value;
      if (this._style == null)
        return;
      this._style.VerticalAlignment = base.VerticalAlignmentCore;
    }
  }

  [DefaultValue(VisualStyles.Auto)]
  internal override VisualStyles VisualStylesCore
  {
    get
    {
      if (this._style != null)
        return this._style.VisualStyles;
      return base.VisualStylesCore;
    }
    set
    {
      base.VisualStylesCore = value;
      if (this._style == null)
        return;
      this._style.VisualStyles = base.VisualStylesCore;
    }
  }
}
