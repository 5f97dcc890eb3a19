/*
 * Row stands for a span of view rows, viewrow through viewrow2, in one area of a SheetView: the
 * data area, row header, column header, sheet corner or column footer, chosen by four flags. It
 * routes each property get or set to that area's data, axis or style model. Most setters walk the
 * span and call TryMapRow to turn each view row into the shared _rowIndex field, then write
 * through that field, so _rowIndex is only meaningful right after a successful mapping. Style
 * properties take one of three routes: style-id swaps through Worksheet.ApplyStyleId when
 * _noPaletteSupport is true, range or ApplyStyleExtend edits on a GrapeCity worksheet otherwise,
 * or, for non-worksheet style models, LoadDirectInfo and StoreDirectInfo through the shared
 * _styleInfo buffer. A sheet-wide Row is built with both view indexes at -1; it skips mapping and
 * works on model index -1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;


namespace FarPoint.Win.Spread
{
  /// <summary>Represents a worksheet row in the model.</summary>
  public class Row
  {
    #region Methods

    /// <summary>
    /// The owning sheet; every model, worksheet and view lookup in this class goes through it, and
    /// Equals compares it by reference.
    /// </summary>
    private SheetView _spread;
    /// <summary>The index of this row used when the visible rows have been reordered with the <see cref="P:FarPoint.Win.Spread.SheetView.ViewOrderedRows"></see> property.</summary>
    protected int viewrow;
    /// <summary>The end row if this Row represents a row range.</summary>
    protected int viewrow2;
    /// <summary>
    /// Model row index written by TryMapRow, or -1 for a sheet-wide row. Getters and setters read
    /// it right after mapping, so any call in between that maps another row, such as reading
    /// ForeColor inside the Font setter, overwrites it.
    /// </summary>
    private int _rowIndex;
    /// <summary>
    /// Scratch index used only by GetStyleId. It starts as _rowIndex and, for mapped grouped style
    /// models, is rewritten by Worksheet.MapGroupIndex before the style id is read.
    /// </summary>
    private int _indexOfGroupDataModel;
    /// <summary>
    /// Set from the current style model by Cell.GetStyleModelFlags, both in the constructor and in
    /// RefreshFlags. When true, style properties go through style ids and the workbook; when false,
    /// they go through the direct-info buffer.
    /// </summary>
    private bool _isWorksheetStyle;
    /// <summary>
    /// Also set by GetStyleModelFlags. When true, GetStyleId casts the style model to
    /// GroupStyleModel and reads ids from its Target, and the flag is passed through to every
    /// ApplyStyleId and NotifyStyleChanged call.
    /// </summary>
    internal bool isGrouped;
    /// <summary>
    /// The four area flags pick the models used. GetDataModel and GetStyleModel test row header,
    /// column header, sheet corner and column footer in that order. GetAxisModel has no row-header
    /// branch, so row-header rows use the sheet's RowAxisModel.
    /// </summary>
    private bool _isRowHeader;
    private bool _isColumnHeader;
    private bool _isSheetCorner;
    private bool _isColumnFooter;
    /// <summary>
    /// True only when both view indexes were -1 at construction. It stays true even when the
    /// constructor widens the span to every data row, and then loops skip TryMapRow and keep
    /// _rowIndex at -1.
    /// </summary>
    internal bool isSheetWide;
    /// <summary>
    /// Created on first read of CellPaddingInternal or by SetCellPadding. The Row subscribes to its
    /// PropertyChanged event, so changing a member of the returned object writes it back through
    /// ApplyCellPadding.
    /// </summary>
    private CellPadding _cellPadding;
    /// <summary>
    /// Range cached by the Validation getter on first successful access and reused on later calls;
    /// it covers the model rows that were mapped at that moment.
    /// </summary>
    private GrapeCity.Spreadsheet.IRange _RowValidation;

    /// <summary>
    /// Builds a new RangeRow on every call, over the same sheet, the same view span and the same
    /// area flags.
    /// </summary>
    internal RangeRow GetRowWrapper()
    {
      return new RangeRow(this._spread, this.viewrow, this.viewrow2, this._isRowHeader, this._isColumnHeader, this._isSheetCorner, this._isColumnFooter);
    }

    /// <summary>
    /// True when the sheet has no RalraNo owner, or when the owner's LegacyBehaviors includes the
    /// Style bit. For example, LegacyBehaviors containing Style gives true, and the style-id path
    /// through ApplyStyleId is used. False selects the range and ApplyStyleExtend path.
    /// </summary>
    private bool _noPaletteSupport
    {
      get
      {
        if (this._spread.RalraNo != null)
          return (this._spread.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None;
        else
          return true;
      }
    }

    /// <summary>
    /// Single-row form: delegates to the range constructor with viewrow2 equal to viewrow, so the
    /// span holds exactly one row.
    /// </summary>
    internal Row(SheetView spread, int viewrow, bool isRowHeader, bool isColumnHeader, bool isSheetCorner, bool isColumnFooter)
        : this(spread, viewrow, viewrow, isRowHeader, isColumnHeader, isSheetCorner, isColumnFooter)
    {
    }

    /// <summary>
    /// Recomputes _isWorksheetStyle and isGrouped from whatever style model GetStyleModel returns
    /// now. Call it after the sheet's style model has been replaced, or the old routing stays in
    /// effect.
    /// </summary>
    internal void RefreshFlags()
    {
      Cell.GetStyleModelFlags(this.GetStyleModel(), out this._isWorksheetStyle, out this.isGrouped);
    }

    /// <summary>
    /// Reusable buffer shared by LoadDirectInfo, StoreDirectInfo and the getters. When a getter's
    /// row does not map, it falls through and returns the field from this buffer as the last
    /// LoadDirectInfo left it.
    /// </summary>
    StyleInfo _styleInfo = new StyleInfo();

    /// <summary>
    /// Stores the span and area flags, reads the style-model flags, and for sheet-wide rows sets
    /// _rowIndex to -1. The flags must be read before the sheet-wide adjustment, which depends on
    /// _isWorksheetStyle.
    /// </summary>
    internal Row(SheetView spread, int viewrow, int viewrow2, bool isRowHeader, bool isColumnHeader, bool isSheetCorner, bool isColumnFooter)
    {
      this._spread = spread;
      this.viewrow = viewrow;
      this.viewrow2 = viewrow2;
      this._isRowHeader = isRowHeader;
      this._isColumnHeader = isColumnHeader;
      this._isSheetCorner = isSheetCorner;
      this._isColumnFooter = isColumnFooter;
      // Both indexes must be -1; a Row built with viewrow -1 and viewrow2 5 is not sheet-wide and
      // will fail TryMapRow on its first row.
      this.isSheetWide = viewrow == -1 && viewrow2 == -1;

      Cell.GetStyleModelFlags(this.GetStyleModel(), out this._isWorksheetStyle, out this.isGrouped);

      if (this.isSheetWide)
      {
        // Model index -1 addresses the sheet-level default entry in the axis, data and style
        // models. TryMapRow returns early for sheet-wide rows, so this value is kept.
        this._rowIndex = -1;

        // With worksheet styles and palette support, the span is widened to the real rows. For
        // example, RowCount 100 gives viewrow 0 and viewrow2 99, so the range-based paths that use
        // viewrow..viewrow2 directly cover the whole sheet.
        if (this._isWorksheetStyle && !this._noPaletteSupport)
        {
          this.viewrow = 0;
          this.viewrow2 = (this.GetDataModel()).RowCount - 1;
        }
      }
    }

    #endregion

    #region h methods

    /// <summary>Notifies that the data of this row has changed.</summary>
    public void Invalidate()
    {
      // Raises nothing when the first row does not map, which includes every sheet-wide row.
      // Header, corner and footer rows raise a property change for their whole style model. Data
      // rows raise a cell change for the span. For example, viewrow 3 and viewrow2 5 give
      // RaiseCellChanged(3, -1, 3, -1), a count of 3 rows.
      if (this.TryMapRow(this.viewrow))
      {
        if (this._isRowHeader)
        {
          this._spread.RaisePropertyChanged("RowHeaderStyleModel");
        }
        else if (this._isColumnHeader)
        {
          this._spread.RaisePropertyChanged("ColumnHeaderStyleModel");
        }
        else if (this._isSheetCorner)
        {
          this._spread.RaisePropertyChanged("SheetCornerStyleModel");
        }
        else if (this._isColumnFooter)
        {
          this._spread.RaisePropertyChanged("ColumnFooterStyleModel");
        }
        else
          this._spread.RaiseCellChanged(this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1);
      }
    }

    #endregion

    #region i methods

    /// <summary>
    /// Acts only in the data area with a sheet present. It repaints one cell range when
    /// DefaultSheetStyleModel reports that the old and new cell types use different character sets.
    /// The CellType setter calls it with column -1.
    /// </summary>
    private void RefreshIfCharacterSetChanged(int newRow, int newCol, ICellType oldCellType, ICellType newCellType)
    {
      if (this._isSheetCorner || this._isRowHeader || (this._isColumnHeader || this._isColumnFooter) || this._spread == null)
        return;
      if (DefaultSheetStyleModel.HasDifferentCharacterSet(oldCellType, newCellType))
        this._spread.RefreshViewsRange(newRow, newCol, 1, 1);
    }

    /// <summary>
    /// Same area guard as above, but it repaints the one-cell range unconditionally. The
    /// InputScope, ImeSentenceMode and ImeMode setters call it after each row on the style-id path.
    /// </summary>
    private void RefreshCell(int newRow, int newCol)
    {
      if (this._isSheetCorner || this._isRowHeader || (this._isColumnHeader || this._isColumnFooter) || this._spread == null)
        return;
      this._spread.RefreshViewsRange(newRow, newCol, 1, 1);
    }

    /// <summary>
    /// Picks the row-axis model of this Row's area; it carries size, visibility, resizability, tag,
    /// page break and merge policy. Every area not matched falls to RowAxisModel, including the row
    /// header.
    /// </summary>
    private ISheetAxisModel GetAxisModel()
    {
      ISheetAxisModel axis;
      if (this._isColumnHeader)
        axis = this._spread.ColumnHeaderRowAxisModel;
      else if (this._isSheetCorner)
        axis = this._spread.SheetCornerRowAxisModel;
      else if (this._isColumnFooter)
        axis = this._spread.ColumnFooterRowAxisModel;
      else
        axis = this._spread.RowAxisModel;
      return axis;
    }

    /// <summary>
    /// Picks the data model of this Row's area. TryMapRow uses its RowCount as the upper bound, and
    /// the ErrorText, Formula, Add and Remove members test it for optional interfaces.
    /// </summary>
    private ISheetDataModel GetDataModel()
    {
      ISheetDataModel model;
      if (this._isRowHeader)
        model = this._spread.RowHeaderDataModel;
      else if (this._isColumnHeader)
        model = this._spread.ColumnHeaderDataModel;
      else if (this._isSheetCorner)
        model = this._spread.SheetCornerDataModel;
      else if (this._isColumnFooter)
        model = this._spread.ColumnFooterDataModel;
      else
        model = this._spread.DataModel;
      return model;
    }

    /// <summary>
    /// Picks the style model of this Row's area. The constructor and RefreshFlags derive the
    /// routing flags from it, and it is passed to every ApplyStyleId and NotifyStyleChanged call.
    /// </summary>
    internal ISheetStyleModel GetStyleModel()
    {
      ISheetStyleModel style;
      if (this._isRowHeader)
        style = this._spread.RowHeaderStyleModel;
      else if (this._isColumnHeader)
        style = this._spread.ColumnHeaderStyleModel;
      else if (this._isSheetCorner)
        style = this._spread.SheetCornerStyleModel;
      else if (this._isColumnFooter)
        style = this._spread.ColumnFooterStyleModel;
      else
        style = this._spread.StyleModel;
      return style;
    }

    internal SheetView Sheet
    {
      get
      {
        return this._spread;
      }
    }

    /// <summary>
    /// Returns false at once for sheet-wide rows and leaves _rowIndex untouched. Otherwise it
    /// writes _rowIndex before checking bounds, so a failed call still overwrites it, then returns
    /// true only if the data model exists and 0 &lt;= _rowIndex &lt; RowCount. For example, view
    /// row 2 reordered to model row 7 with 10 rows gives _rowIndex 7 and true.
    /// </summary>
    internal bool TryMapRow(int row)
    {
      if (!this.isSheetWide)
      {
        ISheetDataModel dataModel = this.GetDataModel();
        // The data area and the row header translate through GetModelRowFromViewRow, so view
        // reordering is honored. Column header, sheet corner and column footer rows use the view
        // index as is.
        this._rowIndex = !this._isColumnHeader && !this._isSheetCorner && !this._isColumnFooter ? this._spread.GetModelRowFromViewRow(row) : row;
        if (dataModel != null && 0 <= this._rowIndex && this._rowIndex < dataModel.RowCount)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Looks up the number-format extend data stored under the first argument and returns early
    /// when it already holds this exact formatter instance. Otherwise it clones that data, or
    /// starts a new one, sets the formatter, stores it with Workbook.SetFormatter and applies the
    /// returned id to _rowIndex. The Formatter setter passes GetStyleId() as the first argument.
    /// </summary>
    private void SetFormatter(int column, IFormatter formatter)
    {
      ISpreadWinNumberFormatExtendData dataWin;
      WinNumberFormatExtendData extendData;
      IFormatter currentFormatter = null;
      if (this.Workbook.TryGetNumberFormatExtendData(column, out dataWin))
      {
        extendData = dataWin as WinNumberFormatExtendData;
        if (extendData != null)
          currentFormatter = extendData.Formatter;
      }
      // Reference comparison: the same instance means nothing changes, so no new style id is
      // created and no change is announced.
      if (currentFormatter == formatter)
        return;
      // Cloning keeps every other setting of the existing number-format data, so only the
      // formatter differs in the stored copy.
      if (dataWin != null)
      {
        extendData = dataWin.Clone() as WinNumberFormatExtendData;
      }
      else
      {
        extendData = new WinNumberFormatExtendData();
      }
      extendData.Formatter = formatter;
      this._spread.Worksheet.ApplyStyleId(_rowIndex, -1, column, this.Workbook.SetFormatter(column, extendData, false), this.GetStyleModel(), isGrouped, 256, false, false, true);
    }

    /// <summary>
    /// Returns int.MinValue when no id is found: for a grouped row whose group index maps below
    /// zero, or when the style model is neither a worksheet nor a sub-default style model. For
    /// grouped models, the id comes from the GroupStyleModel's Target. A sheet-wide -1 skips group
    /// mapping and asks for the -1 entry directly.
    /// </summary>
    private int GetStyleId()
    {
      int num = int.MinValue;
      ISheetStyleModel sheetStyleModel = GetStyleModel();
      WorksheetStyleModel worksheetStyleModel = sheetStyleModel as WorksheetStyleModel;
      // Reset on every call, so a group index mapped for an earlier row never leaks into this
      // lookup.
      this._indexOfGroupDataModel = this._rowIndex;
      SubDefaultSheetStyleModel sheetStyleModel1;
      if (isGrouped)
      {
        worksheetStyleModel = ((GroupStyleModel)sheetStyleModel).Target as WorksheetStyleModel;
        if (this._rowIndex > -1 && ((GroupStyleModel)sheetStyleModel).IsMapped())
        {
          // MapGroupIndex takes a column by reference as well; only the row matters for a row
          // style, so a throwaway 0 is passed.
          int viewColumn = 0;
          this._spread.Worksheet.MapGroupIndex(ref this._indexOfGroupDataModel, ref viewColumn, sheetStyleModel as GroupStyleModel);
          if (this._indexOfGroupDataModel >= 0)
            num = worksheetStyleModel.GetStyleId(this._indexOfGroupDataModel, -1);
        }
        else
          num = worksheetStyleModel.GetStyleId(this._indexOfGroupDataModel, -1);
      }
      else if (worksheetStyleModel != null)
        num = worksheetStyleModel.GetStyleId(this._indexOfGroupDataModel, -1);
      else if ((sheetStyleModel1 = sheetStyleModel as SubDefaultSheetStyleModel) != null)
        num = sheetStyleModel1.GetStyleId(this._indexOfGroupDataModel, -1);
      return num;
    }

    /// <summary>
    /// The workbook that owns style ids and their extend data. Every style-id read and write in
    /// this class goes through it, keyed by the id from GetStyleId.
    /// </summary>
    private RalraNoWorkbook Workbook
    {
      get
      {
        return this._spread.Worksheet.SpreadBook;
      }
    }

    /// <summary>
    /// Resets the buffer first, so properties not set directly on this row do not carry over from a
    /// row loaded earlier, then fills it from the style model at _rowIndex and column -1.
    /// </summary>
    private void LoadDirectInfo()
    {
      ISheetStyleModel sheetStyleModel = GetStyleModel();
      this._styleInfo.Reset();
      sheetStyleModel.GetDirectInfo(this._rowIndex, -1, this._styleInfo);
    }

    /// <summary>
    /// Skips the write only when the buffer is empty and the model has no direct entry for this
    /// row; a GetDirectInfo call with a null buffer serves as the existence probe. An empty buffer
    /// over an existing entry is still written, which clears that entry.
    /// </summary>
    private void StoreDirectInfo()
    {
      ISheetStyleModel sheetStyleModel = GetStyleModel();
      if (this._styleInfo.IsEmpty && sheetStyleModel.GetDirectInfo(this._rowIndex, -1, null) == null)
        return;
      sheetStyleModel.SetDirectInfo(this._rowIndex, -1, this._styleInfo);
    }

    #endregion

    #region Properties

    /// <summary>Gets the index of this row relative to the SheetView's visual display order.</summary>
    [Browsable(false)]
    public int Index
    {
      get
      {
        return this.viewrow;
      }
    }

    /// <summary>Gets the index of the last part of this row range. <see cref="P:FarPoint.Win.Spread.Row.Index"></see> will be the index of the first part. If this object was not returned by <see cref="P:FarPoint.Win.Spread.SheetView.Rows"></see> this index will be equal to <see cref="P:FarPoint.Win.Spread.Row.Index"></see>.</summary>
    [Browsable(false)]
    public int Index2
    {
      get
      {
        return this.viewrow2;
      }
    }

    /// <summary>Gets or sets the row error text.</summary>
    [DefaultValue(null)]
    [Browsable(true)]
    [FpDescription("Row.ErrorText")]
    public string ErrorText
    {
      get { return this.ErrorTextInternal; }
      set { this.ErrorTextInternal = value; }
    }

    /// <summary>
    /// The getter reads the first mapped row, or -1 for sheet-wide rows. It returns null when the
    /// data model lacks IErrorTextSupport or the row does not map.
    /// </summary>
    internal virtual string ErrorTextInternal
    {
      get
      {
        if ((this.isSheetWide || this.TryMapRow(this.viewrow)) && this.GetDataModel() is IErrorTextSupport)
          return (this.GetDataModel() as IErrorTextSupport).GetRowErrorText(this._rowIndex);
        else
          return null;
      }
      // Writes each mapped row of the span, skipping rows whose text already equals the value by
      // object.Equals so no redundant change is made. Nothing happens when the data model lacks
      // IErrorTextSupport.
      set
      {
        if (!(this.GetDataModel() is IErrorTextSupport))
          return;
        IErrorTextSupport errorTextSupport = this.GetDataModel() as IErrorTextSupport;
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if ((this.isSheetWide || this.TryMapRow(index)) && !object.Equals((object)errorTextSupport.GetRowErrorText(this._rowIndex), (object)value))
            errorTextSupport.SetRowErrorText(this._rowIndex, value);
        }
      }
    }

    /// <summary>
    /// Clears the error text to null on each mapped row without comparing first, so every mapped
    /// row is written.
    /// </summary>
    internal void ResetErrorText()
    {
      if (!(this.GetDataModel() is IErrorTextSupport))
        return;
      IErrorTextSupport errorTextSupport = this.GetDataModel() as IErrorTextSupport;
      for (int index = this.viewrow; index <= this.viewrow2; ++index)
      {
        if (this.isSheetWide || this.TryMapRow(index))
          errorTextSupport.SetRowErrorText(this._rowIndex, null);
      }
    }

    /// <summary>Gets or sets any user-defined data associated with this object.</summary>
    [TypeConverter(typeof(StringConverter))]
    [DefaultValue(null)]
    [FpDescription("Row.Tag")]
    public object Tag
    {
      get { return this.TagInternal; }
      set { this.TagInternal = value; }
    }

    /// <summary>
    /// Row tags live in the area's axis model. The getter reads the first mapped row and returns
    /// null when unmapped or when there is no axis model.
    /// </summary>
    internal virtual object TagInternal
    {
      get
      {
        if ((this.isSheetWide || this.TryMapRow(this.viewrow)) && this.GetAxisModel() != null)
          return this.GetAxisModel().GetTag(this._rowIndex);
        else
          return null;
      }
      // Stores the same object reference on every mapped row of the span; a sheet-wide row stores
      // it once per iteration at index -1.
      set
      {
        if (this.GetAxisModel() == null)
          return;
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
            this.GetAxisModel().SetTag(this._rowIndex, value);
        }
      }
    }

    /// <summary>Gets or sets the row Formula.</summary>
    [DefaultValue("")]
    [FpDescription("Row.Formula")]
    [Editor(typeof(FormulaEditor), typeof(UITypeEditor))]
    public string Formula
    {
      get { return this.FormulaInternal; }
      set { this.FormulaInternal = value; }
    }

    /// <summary>
    /// Formulas need a data model with IExpressionSupport. The getter reads the first mapped row at
    /// column -1, and gives an empty string rather than null when no formula is stored or the row
    /// does not map.
    /// </summary>
    internal virtual string FormulaInternal
    {
      get
      {
        var dataModel = this.GetDataModel();
        if (dataModel != null && (dataModel is IExpressionSupport) && this.TryMapRow(this.viewrow))
        {
          string formula = (dataModel as IExpressionSupport).GetFormula(this._rowIndex, -1);
          if (formula != null)
            return formula;
        }
        return string.Empty;
      }
      // Three write paths, chosen by the data model type, after the model and the first row have
      // been checked.
      set
      {
        var dataModel = this.GetDataModel();
        if (dataModel == null || !(dataModel is IExpressionSupport) || !this.TryMapRow(this.viewrow) || !this.TryMapRow(this.viewrow))
          return;
        // Whether the sheet supports Excel save; the worksheet data model path below is used only
        // when it does.
        bool flag = this._spread.SupportsExcelSave(ExcelSaveFlags.None);
        var defaultSheetDataModel = dataModel as WorksheetDataModel;
        SubDefaultSheetDataModel defaultSheetDataModel1 = null;
        // This path passes view indexes straight to the model and covers the whole span in one
        // SetFormula call. It is taken only when neither rows nor columns are mapped.
        if (defaultSheetDataModel != null && flag && (!this._spread.HasMappedColumn && !this._spread.HasMappedRow))
        {
          // The call is made only when viewrow is not negative and viewrow2 is not above RowCount;
          // otherwise the setter does nothing.
          if (this.viewrow >= 0 && this.viewrow2 <= defaultSheetDataModel.RowCount)
            defaultSheetDataModel.SetFormula(this.viewrow, -1, this.viewrow2, -1, value, true, false, true);
        }
        else if ((defaultSheetDataModel1 = dataModel as SubDefaultSheetDataModel) != null)
        {
          if (this.viewrow >= 0 && this.viewrow2 <= defaultSheetDataModel1.RowCount)
            defaultSheetDataModel1.SetFormula(this.viewrow, -1, this.viewrow2, -1, value);
        }
        else
        {
          // Fallback path: the formula is parsed once on the first mapped row, then its expression
          // object is copied to the remaining rows of the span.
          var defaultSheetDataModel2 = dataModel as DefaultSheetDataModel;
          bool fPropertySet;
          bool oldval;
          bool PreCalcFullCalc;
          if (defaultSheetDataModel2 != null)
          {
            // Saves the pending-full-recalc, change-event and suspend-recalc states so the finally
            // block can restore them.
            PreCalcFullCalc = defaultSheetDataModel2.calcContext.FullRecalcPending;
            fPropertySet = defaultSheetDataModel2.SuspendFireChanged;
            oldval = defaultSheetDataModel2.calcContext.SuspendRecalc;
            // Recalculation is suspended so copying the expression to each row does not start a
            // calculation per row.
            defaultSheetDataModel2.calcContext.SuspendRecalc = true;
          }
          else
            oldval = fPropertySet = PreCalcFullCalc = false;
          try
          {
            if (defaultSheetDataModel2 != null)
              defaultSheetDataModel2.SuspendFireChanged = true;
            (dataModel as IExpressionSupport).SetFormula(this._rowIndex, -1, value);
            // Read back after SetFormula, while _rowIndex still holds the first row.
            FarPoint.CalcEngine.Expression Expression = (dataModel as IExpressionSupport).GetExpression(this._rowIndex, -1);
            // Starts at viewrow + 1 because the first row already holds the formula; each
            // TryMapRow moves _rowIndex to the next model row.
            for (int index = this.viewrow + 1; index <= this.viewrow2; ++index)
            {
              if (this.TryMapRow(index))
                (dataModel as IExpressionSupport).SetExpression(this._rowIndex, -1, Expression);
            }
          }
          finally
          {
            // Runs even when setting the formula throws. The saved states are restored, and
            // Recalculate runs only when a full recalc was already pending before this setter
            // began.
            if (defaultSheetDataModel2 != null)
            {
              defaultSheetDataModel2.SuspendFireChanged = fPropertySet;
              defaultSheetDataModel2.calcContext.SuspendRecalc = oldval;
              if (PreCalcFullCalc)
                defaultSheetDataModel2.calcContext.Recalculate();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the row label displayed on the row header.</summary>
    [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [FpDescription("Row.Label")]
    public string Label
    {
      get { return this.LabelInternal; }
      set { this.LabelInternal = value; }
    }

    /// <summary>
    /// Header, corner and footer rows have no label, so they return null, as do unmapped rows. The
    /// row-header column used is AutoTextIndex when it is in range, else the last column. For
    /// example, ColumnCount 3 with AutoTextIndex -1 uses column 2. The label is read by view row.
    /// </summary>
    internal virtual string LabelInternal
    {
      get
      {
        if (this._isColumnHeader || !this.TryMapRow(this.viewrow) || (this._isSheetCorner || this._isColumnFooter))
          return null;
        int index = this._spread.RowHeader.AutoTextIndex;
        if (index < 0 || index >= this._spread.RowHeaderDataModel.ColumnCount)
          index = this._spread.RowHeaderDataModel.ColumnCount - 1;
        return this._spread.GetRowLabel(this.viewrow, index);
      }
      // Column header, sheet corner and column footer rows are ignored. An empty string is stored
      // as null, and each mapped row is set by view row. Sheet-wide rows never map here, so they
      // set nothing.
      set
      {
        if (this._isColumnHeader || this._isSheetCorner || this._isColumnFooter)
          return;
        int index = this._spread.RowHeader.AutoTextIndex;
        if (index < 0 || index >= this._spread.RowHeaderDataModel.ColumnCount)
          index = this._spread.RowHeaderDataModel.ColumnCount - 1;
        for (int newRow = this.viewrow; newRow <= this.viewrow2; ++newRow)
        {
          if (this.TryMapRow(newRow))
            this._spread.SetRowLabel(newRow, index, value != null && value.Length > 0 ? value : null);
        }
      }
    }

    /// <summary>Gets the collection of rows that contains this row.</summary>
    [Browsable(false)]
    public Rows Parent
    {
      // Returns the Rows collection of this Row's area; the ShouldSerialize methods compare
      // against its Default row.
      get
      {
        if (this._isRowHeader)
          return this._spread.RowHeader.Rows;
        if (this._isColumnHeader)
          return this._spread.ColumnHeader.Rows;
        if (this._isSheetCorner)
          return this._spread.SheetCorner.Rows;
        if (this._isColumnFooter)
          return this._spread.ColumnFooter.Rows;
        else
          return this._spread.Rows;
      }
    }

    /// <summary>Gets or sets the height of the row.</summary>
    [FpDescription("Row.Height")]
    public float Height
    {
      get
      {
        return this.HeightInternal;
      }
      set
      {
        this.HeightInternal = value;
      }
    }

    /// <summary>
    /// The getter returns the axis size of the first mapped row, or of index -1 for sheet-wide
    /// rows, as a float. It returns 0 when the row does not map or there is no axis model.
    /// </summary>
    internal virtual float HeightInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          ISheetAxisModel axisModel = this.GetAxisModel();
          if (axisModel != null)
            return (float)axisModel.GetSize(this._rowIndex);
        }
        return 0.0f;
      }
      set
      {
        // Convert.ToInt32 rounds to the nearest integer and sends halves to the even neighbor:
        // 20.5 becomes 20 and 21.5 becomes 22. The allowed range is -1 to 9999999, and any other
        // value throws before any row changes.
        int num1 = Convert.ToInt32(value);
        if (num1 < -1 || num1 > 9999999)
          throw new ArgumentOutOfRangeException(nameof(value), (object)value, SpreadResources.Strings.GetString("RalraNo.InvalidRowHeight"));
        ISheetAxisModel axisModel = this.GetAxisModel();
        if (axisModel == null)
          return;
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            // -1 resets the size to the axis default rather than storing -1.
            if (num1 == -1)
            {
              axisModel.ResetProperty(this._rowIndex, SheetAxisProperty.Size);
            }
            else
            {
              // The stored integer size is compared with the value before rounding, while
              // ApplyRowSize receives the rounded num1.
              int size = axisModel.GetSize(this._rowIndex);
              float num2 = (float)size;
              WorksheetAxisModel worksheetAxisModel = axisModel as WorksheetAxisModel;
              if (worksheetAxisModel != null)
              {
                if ((double)num2 != value)
                  this.ApplyRowSize(worksheetAxisModel, this._rowIndex, num1);
                // On worksheet axis models, height and visibility are tied together: 0 hides the
                // row and any positive height shows it. This is skipped while the sheet is
                // initializing.
                if (!this._spread.isInitializing)
                  worksheetAxisModel.SetVisible(this._rowIndex, num1 > 0);
              }
              else
                axisModel.SetSize(this._rowIndex, num1);
            }
          }
        }
      }
    }

    /// <summary>
    /// Overridable hook for storing a row size on a worksheet axis model; this version calls
    /// SetSizeInternal with fixed flags.
    /// </summary>
    internal virtual void ApplyRowSize(WorksheetAxisModel model, int rowIndex, int value)
    {
      model.SetSizeInternal(rowIndex, value, false, true, false);
    }

    /// <summary>Gets or sets a value indicating whether the row can be resized by the user.</summary>
    [FpDescription("Row.Resizable")]
    public bool Resizable
    {
      get
      {
        return this.ResizableInternal;
      }
      set
      {
        this.ResizableInternal = value;
      }
    }

    /// <summary>
    /// The getter returns false when unmapped or without an axis model. The setter writes each
    /// mapped row, or index -1 for sheet-wide rows.
    /// </summary>
    internal virtual bool ResizableInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          ISheetAxisModel axisModel = this.GetAxisModel();
          if (axisModel != null)
            return axisModel.GetResizable(this._rowIndex);
        }
        return false;
      }
      set
      {
        ISheetAxisModel axisModel = this.GetAxisModel();
        if (axisModel == null)
          return;
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
            axisModel.SetResizable(this._rowIndex, value);
        }
      }
    }

    /// <summary>Gets or sets a value indicating whether the row can be seen by the user. </summary>
    [FpDescription("Row.Visible")]
    public bool Visible
    {
      get
      {
        return this.VisibleInternal;
      }
      set
      {
        this.VisibleInternal = value;
      }
    }

    /// <summary>
    /// The getter returns false when unmapped or without an axis model. The setter suspends drawing
    /// and control layout around the visibility change, so the views are not relaid for each row.
    /// </summary>
    internal virtual bool VisibleInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          ISheetAxisModel axisModel = this.GetAxisModel();
          if (axisModel != null)
            return axisModel.GetVisible(this._rowIndex);
        }
        return false;
      }
      set
      {
        ISheetAxisModel axisModel = this.GetAxisModel();
        if (axisModel == null)
          return;
        // Previous suspension state of the drawing container, restored in the finally block.
        bool flag1 = this._spread.DrawingContainer.IsSuspended;
        // Set when at least one owner's layout was suspended here; it decides whether the resume
        // loop runs.
        bool flag2 = false;
        try
        {
          this._spread.DrawingContainer.IsSuspended = true;
          for (int index = 0; index < this._spread.SpreadViews.Count; ++index)
          {
            if (this._spread.SpreadViews[index] is SpreadView)
            {
              SpreadView spreadViews = (SpreadView)this._spread.SpreadViews[index];
              RalraNo owner = spreadViews.Owner;
              // Only owners whose view is not already layout-suspended are suspended.
              if (owner != null && !((SpreadView)this._spread.SpreadViews[index]).LayoutSuspended)
              {
                owner.SuspendLayout();
                flag2 = true;
              }
            }
          }
          // Each mapped row, or index -1 for sheet-wide rows, gets the new visibility.
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
              axisModel.SetVisible(this._rowIndex, value);
          }
        }
        finally
        {
          // Restored whether or not setting visibility threw.
          this._spread.DrawingContainer.IsSuspended = flag1;
          if (flag2)
          {
            // When any owner was suspended, ResumeLayout is called on every SpreadView owner in
            // the list.
            for (int index = 0; index < this._spread.SpreadViews.Count; ++index)
            {
              if (this._spread.SpreadViews[index] is SpreadView)
              {
                RalraNo owner = ((SpreadView)this._spread.SpreadViews[index]).Owner;
                if (owner != null)
                  owner.ResumeLayout();
              }
            }
          }
          // Called on every exit from this setter, after the visibility change and the layout
          // resume.
          this._spread.DrawingContainer.UpdateShapesCollection(null);
        }
      }
    }

    /// <summary>Gets or sets the name of the style applied to this row.</summary>
    [FpDescription("Row.StyleName")]
    [TypeConverter(typeof(StyleNameConverter))]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    public string StyleName
    {
      get
      {
        return this.StyleNameInternal;
      }
      set
      {
        this.StyleNameInternal = value;
      }
    }

    /// <summary>
    /// The getter returns the row's own named style, or an empty string when unmapped or when the
    /// style model lacks INamedStyleSupport.
    /// </summary>
    internal virtual string StyleNameInternal
    {
      get
      {
        var styleModel = GetStyleModel();
        if ((this.isSheetWide || this.TryMapRow(this.viewrow)) && styleModel is INamedStyleSupport)
          return (styleModel as INamedStyleSupport).GetDirectName(this._rowIndex, -1);
        else
          return string.Empty;
      }
      // For sheet-wide rows, the setter writes the sheet's DefaultStyleName instead of a row
      // entry, once per loop pass. Other rows get a direct name on each mapped row.
      set
      {
        var styleModel = GetStyleModel();
        if (!(styleModel is INamedStyleSupport))
          return;
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide)
            this._spread.DefaultStyleName = value;
          else if (this.TryMapRow(viewRow))
            (styleModel as INamedStyleSupport).SetDirectName(this._rowIndex, -1, value);
        }
      }
    }

    /// <summary>Gets or sets the name of the style from which this row inherits attributes.</summary>
    [FpDescription("Row.ParentStyleName")]
    [TypeConverter(typeof(ParentStyleNameConverter))]
    public string ParentStyleName
    {
      get
      {
        return this.ParentStyleNameInternal;
      }
      set
      {
        this.ParentStyleNameInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles read Parent from the CellStyleInfo extend data of this row's style id, and
    /// give an empty string when none is set. Other styles load the direct info. Unmapped rows
    /// return the buffer's Parent as last loaded.
    /// </summary>
    internal virtual string ParentStyleNameInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasParent())
                return info.Parent;
            }
            return string.Empty;
          }
          this.LoadDirectInfo();
        }
        return this._styleInfo.Parent;
      }
      // Three paths: style-id swaps when _noPaletteSupport, ApplyStyleExtend with a flag modifier
      // otherwise, or the direct-info buffer for non-worksheet styles.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                // Read per row, because rows in the span can carry different style ids.
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasParent() || info.Parent != value)
                  {
                    // The stored data is cloned rather than edited, so the data under the old id
                    // stays as it was. SetExtendData returns the id of the changed copy, and
                    // ApplyStyleId swaps it onto the row.
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.Parent = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 1024, false, false, true);
                  }
                }
                else
                {
                  // No extend data exists under this id yet, so a fresh CellStyleInfo carrying
                  // only Parent is stored.
                  CellStyleInfo info = new CellStyleInfo();
                  info.Parent = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 1024, false, false, true);
                }
              }
            }
          }
          else
          {
            // The modifier carries only Parent plus its property flag, so other extend data
            // already on the rows should be kept.
            CellStyleInfo info = new CellStyleInfo();
            info.Parent = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 1024);
            // With view indexes, view rows differ from model rows, so each row is mapped and
            // applied one at a time. Without them, the view span is applied directly in a single
            // call.
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
              }
            }
            else
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
          }
        }
        else
        {
          // Direct-info path: load, change one field, then store for each mapped row.
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.Parent = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets a color indicator for displaying or hiding notes with the row.</summary>
    [FpDescription("Row.NoteIndicatorColor")]
    public Color NoteIndicatorColor
    {
      get
      {
        return this.NoteIndicatorColorInternal;
      }
      set
      {
        this.NoteIndicatorColorInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultNoteIndicatorColor when the row's extend data
    /// sets no color. Other styles read the direct-info buffer.
    /// </summary>
    internal virtual Color NoteIndicatorColorInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasNoteIndicatorColor())
                return info.NoteIndicatorColor;
            }
            return CellStyleInfo.DefaultNoteIndicatorColor;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.NoteIndicatorColor;
      }
      // Same three-path write as ParentStyleName, with this property's own flag value passed to
      // ApplyStyleId and the modifier.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  // An existing value equal to the new one skips the clone and the id swap.
                  if (!info.HasNoteIndicatorColor() || info.NoteIndicatorColor != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.NoteIndicatorColor = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 8192, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.NoteIndicatorColor = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 8192, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.NoteIndicatorColor = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 8192);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
              }
            }
            else
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.NoteIndicatorColor = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the size (height and width) of the row note indicators.</summary>
    [TypeConverter(typeof(NoteIndicatorSizeConverter))]
    [FpDescription("Row.NoteIndicatorSize")]
    public Size NoteIndicatorSize
    {
      get
      {
        return this.NoteIndicatorSizeInternal;
      }
      set
      {
        this.NoteIndicatorSizeInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultNoteIndicatorSize when no size is stored. Other
    /// styles read the direct-info buffer.
    /// </summary>
    internal virtual Size NoteIndicatorSizeInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasNoteIndicatorSize())
                return info.NoteIndicatorSize;
            }
            return CellStyleInfo.DefaultNoteIndicatorSize;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.NoteIndicatorSize;
      }
      set
      {
        // Width and height must each be 0 through 9999999. A size such as (10, -1) throws before
        // any path runs, so no row is changed.
        Size _aS = value;
        if (_aS.Width < 0 || _aS.Width > 9999999 || (_aS.Height < 0 || _aS.Height > 9999999))
          throw new ArgumentOutOfRangeException("value", (object)value, SpreadResources.Strings.GetString("RalraNo.NoteIndicatorSize.InvalidHeightAndWidth"));
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  // Size comparison is by value, so re-setting an equal size skips the write.
                  if (!info.HasNoteIndicatorSize() || info.NoteIndicatorSize != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.NoteIndicatorSize = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 131072, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.NoteIndicatorSize = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 131072, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.NoteIndicatorSize = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 131072);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
              }
            }
            else
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.NoteIndicatorSize = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the window corner to display a color indicator in.</summary>
    [FpDescription("Row.NoteIndicatorPosition")]
    public NoteIndicatorPosition NoteIndicatorPosition
    {
      get
      {
        return this.NoteIndicatorPositionInternal;
      }
      set
      {
        this.NoteIndicatorPositionInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultNoteIndicatorPosition when nothing is stored.
    /// Other styles read the direct-info buffer.
    /// </summary>
    internal virtual NoteIndicatorPosition NoteIndicatorPositionInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasNoteIndicatorPosition())
                return info.NoteIndicatorPosition;
            }
            return CellStyleInfo.DefaultNoteIndicatorPosition;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.NoteIndicatorPosition;
      }
      // After the write, on every path, InvalidateNotes repaints the notes container.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasNoteIndicatorPosition() || info.NoteIndicatorPosition != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.NoteIndicatorPosition = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 524288, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.NoteIndicatorPosition = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 524288, false, false, true);
                }
              }
            }
          }
          else
          {
            // True for the data area and the sheet corner; only then are the changed sheet cells
            // invalidated after ApplyStyleExtend.
            bool flag = !this._isRowHeader && !this._isColumnHeader && !this._isColumnFooter;
            CellStyleInfo info = new CellStyleInfo();
            info.NoteIndicatorPosition = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 524288);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                  if (flag)
                    Cell.InvalidateSheetRange(this._rowIndex, -1, this._rowIndex, -1, this._spread);
                }
              }
            }
            else
            {
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
              if (flag)
                Cell.InvalidateSheetRange(this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, this._spread);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.NoteIndicatorPosition = value;
              this.StoreDirectInfo();
            }
          }
        }
        // Runs after every path, including when no row mapped.
        this.InvalidateNotes();
      }
    }

    /// <summary>
    /// Repaints the notes container's parent control only when a sheet, container, contained-object
    /// list with at least one entry, and parent all exist.
    /// </summary>
    private void InvalidateNotes()
    {
      if (this._spread == null || this._spread.NotesContainer == null || (this._spread.NotesContainer.ContainedObjects == null || this._spread.NotesContainer.ContainedObjects.Count <= 0) || this._spread.NotesContainer.Parent == null)
        return;
      this._spread.NotesContainer.Parent.Invalidate();
    }

    /// <summary>Gets or sets a value indicating whether the the row can receive the input focus.</summary>
    [FpDescription("Row.CanFocus")]
    [Browsable(true)]
    public bool CanFocus
    {
      get
      {
        return this.CanFocusInternal;
      }
      set
      {
        this.CanFocusInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultCanFocus when no value is stored. Other styles
    /// read the direct-info buffer.
    /// </summary>
    internal virtual bool CanFocusInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasCanFocus())
                return info.CanFocus;
            }
            return CellStyleInfo.DefaultCanFocus;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.CanFocus;
      }
      // Same three-path write as ParentStyleName, with CanFocus's own flag value.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasCanFocus() || info.CanFocus != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.CanFocus = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 16384, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.CanFocus = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 16384, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.CanFocus = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 16384);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
              }
            }
            else
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.CanFocus = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets a value indicating whether the user can use the TAB key to give the row the input focus.</summary>
    [FpDescription("Row.TabStop")]
    public bool TabStop
    {
      get
      {
        return this.TabStopInternal;
      }
      set
      {
        this.TabStopInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultTabStop when no value is stored. Other styles
    /// read the direct-info buffer.
    /// </summary>
    internal virtual bool TabStopInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasTabStop())
                return info.TabStop;
            }
            return CellStyleInfo.DefaultTabStop;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.TabStop;
      }
      // Same three-path write as ParentStyleName, with TabStop's own flag value.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasTabStop() || info.TabStop != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.TabStop = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 4096, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.TabStop = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 4096, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.TabStop = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 4096);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
              }
            }
            else
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.TabStop = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the visual styles for the row.</summary>
    [FpDescription("Row.VisualStyles")]
    public VisualStyles VisualStyles
    {
      get
      {
        return this.VisualStylesInternal;
      }
      set
      {
        this.VisualStylesInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultVisualStyles when no value is stored. Other
    /// styles read the direct-info buffer.
    /// </summary>
    internal virtual VisualStyles VisualStylesInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasVisualStyles())
                return info.VisualStyles;
            }
            return CellStyleInfo.DefaultVisualStyles;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.VisualStyles;
      }
      // Same three-path write as ParentStyleName, with VisualStyles' own flag value.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasVisualStyles() || info.VisualStyles != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.VisualStyles = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 32768, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.VisualStyles = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 32768, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.VisualStyles = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 32768);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
              }
            }
            else
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.VisualStyles = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>
    /// True only for a GroupDataModel whose GetIndex gives a negative index for the given row; any
    /// other data model gives false. Callers pass either the view row or _rowIndex.
    /// </summary>
    private bool IsUnmappedGroupRow(int row)
    {
      GroupDataModel groupDataModel = GetDataModel() as GroupDataModel;
      return groupDataModel != null && groupDataModel.GetIndex(row) < 0;
    }

    /// <summary>Gets or sets the background color of the row.</summary>
    [FpDescription("Row.BackColor")]
    public Color BackColor
    {
      get
      {
        return this.BackColorInternal;
      }
      set
      {
        this.BackColorInternal = value;
      }
    }

    /// <summary>
    /// With _noPaletteSupport, the color comes from the workbook under this row's style id, and
    /// falls to the buffer when none is stored. Otherwise it comes from the worksheet range's
    /// interior color. Group rows that do not map use the direct-info buffer.
    /// </summary>
    internal virtual Color BackColorInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this.viewrow))
          {
            if (this._noPaletteSupport && !this.IsUnmappedGroupRow(this._rowIndex))
            {
              Color result;
              if (this.Workbook.TryGetBackColor(this.GetStyleId(), out result))
                return result;
            }
            else
              return this.GetRange(this._rowIndex, this._rowIndex).Interior.Color.ToDrawingColor(this.Workbook);
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.BackColor;
      }
      // The worksheet path is taken only when the first row maps and is not an unmapped group row.
      // Otherwise every mapped row takes the direct-info path, even under a worksheet style.
      set
      {
        var styleModel = GetStyleModel();
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                // SetBackColor returns the id of the style with the new color, and ApplyStyleId
                // moves the row from the old id to it.
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetBackColor(styleId, value, false), styleModel, this.isGrouped, 1, false, false, true);
              }
            }
          }
          else
          {
            // An empty Color clears the fill to NoFill; any other color builds a solid fill from
            // the value.
            var fill = value.IsEmpty ?
                              GrapeCity.Spreadsheet.Fill.NoFill :
                              new GrapeCity.Spreadsheet.Fill(
                                  GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0),
                                  value.ToColorData());
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  GetRange(this._rowIndex, this._rowIndex).Interior.ApplyInterior(fill);
                  // Each row is announced separately with a one-row count; the range branch below
                  // announces the whole span at once.
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 1, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              GetRange(this.viewrow, this.viewrow2).Interior.ApplyInterior(fill);
              // The count is the span length: viewrow 2 through 4 gives 3.
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 1, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.BackColor = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the background color of the row when the input focus has been given to another control.</summary>
    [FpDescription("Row.LockBackColor")]
    public Color LockBackColor
    {
      get
      {
        return this.LockBackColorInternal;
      }
      set
      {
        this.LockBackColorInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultLockBackColor when nothing is stored. Other
    /// styles read the direct-info buffer.
    /// </summary>
    internal virtual Color LockBackColorInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasLockBackColor())
                return info.LockBackColor;
            }
            return CellStyleInfo.DefaultLockBackColor;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.LockBackColor;
      }
      // The style model is fetched once and reused for every ApplyStyleId and NotifyStyleChanged
      // call in the loops.
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasLockBackColor() || info.LockBackColor != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.LockBackColor = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 8388608, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.LockBackColor = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 8388608, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.LockBackColor = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 8388608);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                  // The palette path also announces the change per row, which the ParentStyleName
                  // and note-indicator setters do not do.
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 8388608, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 8388608, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.LockBackColor = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the foreground color of a row when the input focus has been given to another control.</summary>
    [FpDescription("Row.LockForeColor")]
    public Color LockForeColor
    {
      get
      {
        return this.LockForeColorInternal;
      }
      set
      {
        this.LockForeColorInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultLockForeColor when nothing is stored. Other
    /// styles read the direct-info buffer.
    /// </summary>
    internal virtual Color LockForeColorInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasLockForeColor())
                return info.LockForeColor;
            }
            return CellStyleInfo.DefaultLockForeColor;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.LockForeColor;
      }
      // Same shape as LockBackColor, with LockForeColor's own flag value for the extend data and
      // the change notice.
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasLockForeColor() || info.LockForeColor != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.LockForeColor = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 16777216, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.LockForeColor = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 16777216, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.LockForeColor = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 16777216);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 16777216, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 16777216, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.LockForeColor = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the font of the row when the input focus has been given to another control.</summary>
    [FpDescription("Row.LockFont")]
    public Font LockFont
    {
      get
      {
        return this.LockFontInternal;
      }
      set
      {
        this.LockFontInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultLockFont when nothing is stored. Other styles
    /// read the direct-info buffer.
    /// </summary>
    internal virtual Font LockFontInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasLockFont())
                return info.LockFont;
            }
            return CellStyleInfo.DefaultLockFont;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.LockFont;
      }
      // Same shape as LockBackColor, with LockFont's own flag value for the extend data and the
      // change notice.
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasLockFont() || info.LockFont != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.LockFont = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 33554432, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.LockFont = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 33554432, false, false, true);
                }
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.LockFont = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 33554432);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 33554432, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 33554432, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.LockFont = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the foreground color of the row.</summary>
    [FpDescription("Row.ForeColor")]
    public Color ForeColor
    {
      get
      {
        return this.ForeColorInternal;
      }
      set
      {
        this.ForeColorInternal = value;
      }
    }

    /// <summary>
    /// With _noPaletteSupport, the workbook's stored fore color for the style id is used. Otherwise
    /// the color comes from the range's font. Group rows that do not map use the buffer.
    /// </summary>
    internal virtual Color ForeColorInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this._rowIndex))
          {
            if (this._noPaletteSupport)
            {
              Color result;
              if (this.Workbook.TryGetForeColor(this.GetStyleId(), out result))
                return result;
            }
            else
              return this.Workbook.GetFontColor(this.GetRange(this._rowIndex, this._rowIndex).Font);
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.ForeColor;
      }
      // Same gate as BackColor: worksheet style, a mapped first row and not an unmapped group row;
      // otherwise the direct-info path.
      set
      {
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          if (this._noPaletteSupport)
          {
            ISheetStyleModel styleModel = this.GetStyleModel();
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetForeColor(styleId, value, false), styleModel, this.isGrouped, 2, false, false, true);
              }
            }
          }
          else
          {
            var styleModel = GetStyleModel();
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  // On the palette path, the fore color is stored as the font color of the
                  // worksheet range.
                  GetRange(this._rowIndex, this._rowIndex).Font.Color = value.ToColorData();
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 2, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              GetRange(this.viewrow, this.viewrow2).Font.Color = value.ToColorData();
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 2, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.ForeColor = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the number of spaces to indent the text from the left border.</summary>
    [FpDescription("Row.TextIndent")]
    public int TextIndent
    {
      get
      {
        return this.TextIndentInternal;
      }
      set
      {
        this.TextIndentInternal = value;
      }
    }

    /// <summary>
    /// With _noPaletteSupport, the indent comes from the stored alignment's Indent. Otherwise it is
    /// the range's IndentLevel. The direct-info buffer is used in the other cases.
    /// </summary>
    internal virtual int TextIndentInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this._rowIndex))
          {
            if (this._noPaletteSupport)
            {
              GrapeCity.Spreadsheet.Alignment alignment;
              if (this.Workbook.TryGetAlignment(this.GetStyleId(), out alignment))
                return alignment.Indent;
            }
            else
              return this.GetRange(this._rowIndex, this._rowIndex).IndentLevel;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.TextIndent;
      }
      set
      {
        // A negative indent throws before any row changes; there is no upper bound check here.
        if (value < 0)
          throw new ArgumentOutOfRangeException();
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          int num;
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                // Arguments are evaluated left to right, so num holds GetStyleId() before
                // SetIndent(num, ...) reads it.
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, num = this.GetStyleId(), this.Workbook.SetIndent(num, value, false), styleModel, this.isGrouped, 65536, false, false, true);
              }
            }
          }
          else
          {
            if (_spread.HasViewIndexes)
            {
              for (int j = viewrow; j <= viewrow2; ++j)
              {
                if (isSheetWide || TryMapRow(j))
                {
                  this.GetRange(this._rowIndex, this._rowIndex).IndentLevel = value;
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 65536, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetRange(this.viewrow, this.viewrow2).IndentLevel = value;
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 65536, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.TextIndent = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the cell padding of the row.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [FpDescription("Row.CellPadding")]
    [NotifyParentProperty(true)]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public CellPadding CellPadding
    {
      get { return this.CellPaddingInternal; }
      set { this.CellPaddingInternal = value; }
    }

    /// <summary>
    /// Returns one cached CellPadding object and fills it from the stored padding each time. When
    /// no padding is stored, CopyFrom is skipped and the object keeps its earlier values.
    /// </summary>
    internal virtual CellPadding CellPaddingInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._cellPadding == null)
          {
            this._cellPadding = new CellPadding();
            // The subscription makes in-place edits of the returned object flow back to the rows
            // through ApplyCellPadding.
            this._cellPadding.PropertyChanged += new PropertyChangedEventHandler(this.OnCellPaddingChanged);
          }
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasCellPadding())
                this._cellPadding.CopyFrom(info.CellPadding, false);
            }
          }
          else
          {
            this.LoadDirectInfo();
            this._cellPadding.CopyFrom(this._styleInfo.CellPadding, false);
          }
        }
        return this._cellPadding;
      }
      set
      {
        // Assigning the cached instance itself is ignored; any other value, null included, is
        // adopted and then applied.
        if (this._cellPadding == value)
          return;
        this.SetCellPadding(value);
        this.ApplyCellPadding();
      }
    }

    /// <summary>
    /// Moves the change subscription from the old padding to the new one; null is replaced by a new
    /// default CellPadding.
    /// </summary>
    private void SetCellPadding(CellPadding a)
    {
      if (this._cellPadding != null)
        this._cellPadding.PropertyChanged -= new PropertyChangedEventHandler(this.OnCellPaddingChanged);
      this._cellPadding = a != null ? a : new CellPadding();
      this._cellPadding.PropertyChanged += new PropertyChangedEventHandler(this.OnCellPaddingChanged);
    }

    /// <summary>
    /// Event handler for the cached padding: any property change rewrites the whole padding to
    /// every mapped row.
    /// </summary>
    internal void OnCellPaddingChanged(object o, PropertyChangedEventArgs j)
    {
      this.ApplyCellPadding();
    }

    /// <summary>
    /// Writes the current _cellPadding into the style of each mapped row through the three style
    /// paths.
    /// </summary>
    private void ApplyCellPadding()
    {
      if (this._isWorksheetStyle)
      {
        ISheetStyleModel styleModel = this.GetStyleModel();
        if (this._noPaletteSupport)
        {
          for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
          {
            if (this.isSheetWide || this.TryMapRow(viewRow))
            {
              int styleId = this.GetStyleId();
              GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
              if (this.Workbook.TryGetExtendData(styleId, out dataWin))
              {
                CellStyleInfo info = dataWin as CellStyleInfo;
                // Reference comparison: only when the stored padding is this very object is the
                // write skipped.
                if (info.CellPadding != this._cellPadding)
                {
                  info = dataWin.CloneInternal() as CellStyleInfo;
                  // A stored style without padding gets a new CellPadding before copying, so
                  // CopyFrom has a target.
                  if (info.CellPadding == null)
                    info.CellPadding = new CellPadding();
                  info.CellPadding.CopyFrom(this._cellPadding, true);
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 262144, false, false, true);
                }
              }
              else
              {
                CellStyleInfo info = new CellStyleInfo();
                info.CellPadding = new CellPadding();
                info.CellPadding.CopyFrom(this._cellPadding, false);
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 262144, false, false, true);
              }
            }
          }
        }
        else
        {
          CellStyleInfo info = new CellStyleInfo();
          info.CellPadding = new CellPadding();
          info.CellPadding.CopyFrom(this._cellPadding, false);
          var extendDataModifier = new FlagExtendDataModifier(info, 262144);
          if (_spread.HasViewIndexes)
          {
            GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
            for (int index = viewrow; index <= viewrow2; ++index)
            {
              if (isSheetWide || TryMapRow(index))
              {
                worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                Cell.NotifyStyleChanged(styleModel, this.isGrouped, 262144, this._rowIndex, -1, 1, 1, false);
              }
            }
          }
          else
          {
            this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
            Cell.NotifyStyleChanged(styleModel, this.isGrouped, 262144, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.CellPadding.CopyFrom(this._cellPadding, true);
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Gets or sets the input scope.</summary>
    [NotifyParentProperty(true)]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(InputScopeNameValue), "Inherit")]
    [FpDescription("Row.InputScope")]
    public InputScopeNameValue InputScope
    {
      get
      {
        return this.InputScopeInternal;
      }
      set
      {
        this.InputScopeInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultInputScope when nothing is stored. Other styles
    /// read the direct-info buffer.
    /// </summary>
    internal virtual InputScopeNameValue InputScopeInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasInputScope())
                return info.InputScope;
            }
            return CellStyleInfo.DefaultInputScope;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.InputScope;
      }
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasInputScope() || info.InputScope != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.InputScope = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 4194304, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.InputScope = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 4194304, false, false, true);
                }
                // After the style-id swap, each data-area cell range of the row is repainted.
                this.RefreshCell(this._rowIndex, -1);
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.InputScope = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 4194304);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int viewRow = viewrow; viewRow <= viewrow2; ++viewRow)
              {
                if (isSheetWide || TryMapRow(viewRow))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                  // Unlike the other palette-path notices in this class, this one passes true as
                  // its last argument.
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 4194304, this._rowIndex, -1, 1, 1, true);
                }
              }
            }
            else
            {
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 4194304, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, true);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.InputScope = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the IME sentence mode.</summary>
    [RefreshProperties(RefreshProperties.All)]
    [FpDescription("Row.ImeSentenceMode")]
    [NotifyParentProperty(true)]
    public ImeSentenceMode ImeSentenceMode
    {
      get
      {
        return this.ImeSentenceModeInternal;
      }
      set
      {
        this.ImeSentenceModeInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultImeSentenceMode when nothing is stored. Other
    /// styles read the direct-info buffer.
    /// </summary>
    internal virtual ImeSentenceMode ImeSentenceModeInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasImeSentenceMode())
                return info.ImeSentenceMode;
            }
            return CellStyleInfo.DefaultImeSentenceMode;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.ImeSentenceMode;
      }
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasImeSentenceMode() || info.ImeSentenceMode != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.ImeSentenceMode = value;
                    // Unlike most style-id swaps here, this call passes true in the argument after
                    // the flag value.
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 2097152, true, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.ImeSentenceMode = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 2097152, true, false, true);
                }
                this.RefreshCell(this._rowIndex, -1);
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.ImeSentenceMode = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 2097152);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int viewRow = viewrow; viewRow <= viewrow2; ++viewRow)
              {
                if (isSheetWide || TryMapRow(viewRow))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 2097152, this._rowIndex, -1, 1, 1, true);
                }
              }
            }
            else
            {
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 2097152, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, true);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.ImeSentenceMode = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the IME mode for the row.</summary>
    [FpDescription("Row.ImeMode")]
    [NotifyParentProperty(true)]
    [RefreshProperties(RefreshProperties.All)]
    public System.Windows.Forms.ImeMode ImeMode
    {
      get
      {
        return this.ImeModeInternal;
      }
      set
      {
        this.ImeModeInternal = value;
      }
    }

    /// <summary>
    /// Worksheet styles give CellStyleInfo.DefaultImeMode when nothing is stored. Other styles read
    /// the direct-info buffer.
    /// </summary>
    internal virtual System.Windows.Forms.ImeMode ImeModeInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasImeMode())
                return info.ImeMode;
            }
            return CellStyleInfo.DefaultImeMode;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.ImeMode;
      }
      // Same shape as ImeSentenceMode: true after the flag in ApplyStyleId and a cell refresh per
      // row, but the palette notices pass false.
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasImeMode() || info.ImeMode != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.ImeMode = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 1048576, true, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.ImeMode = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 1048576, true, false, true);
                }
                this.RefreshCell(this._rowIndex, -1);
              }
            }
          }
          else
          {
            CellStyleInfo info = new CellStyleInfo();
            info.ImeMode = value;
            var extendDataModifier = new FlagExtendDataModifier(info, 1048576);
            if (_spread.HasViewIndexes)
            {
              GrapeCity.Spreadsheet.Worksheet worksheet = this.GetWorksheet();
              for (int viewRow = viewrow; viewRow <= viewrow2; ++viewRow)
              {
                if (isSheetWide || TryMapRow(viewRow))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 1048576, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetWorksheet().ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 1048576, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.ImeMode = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the border for the row.</summary>
    [NotifyParentProperty(true)]
    [RefreshProperties(RefreshProperties.All)]
    [FpDescription("Row.Border")]
    [TypeConverter(typeof(BorderConverter))]
    public IBorder Border
    {
      get
      {
        return this.BorderInternal;
      }
      set
      {
        this.BorderInternal = value;
      }
    }

    /// <summary>
    /// With _noPaletteSupport, the workbook's cached border for the style id is used. Otherwise the
    /// range's borders are converted. Group rows that do not map use the buffer.
    /// </summary>
    internal virtual IBorder BorderInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this._rowIndex))
          {
            if (this._noPaletteSupport && !this.IsUnmappedGroupRow(this._rowIndex))
            {
              IBorder result;
              if (this.Workbook.TryGetCachedBorder(this.GetStyleId(), out result))
                return result;
            }
            else
              return this.Workbook.GetFarPointBorder(this.GetRange(this._rowIndex, this._rowIndex).Borders);
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.Border;
      }
      set
      {
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          // The value is converted to a spreadsheet border once, before the loops, and reused for
          // every row.
          GrapeCity.Spreadsheet.Border border = DifferentialFormatExtensions.ToBorder(value);
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int num = this.GetStyleId();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, num, this.Workbook.SetBorder(num, border, false), styleModel, this.isGrouped, 32, false, false, true);
              }
            }
          }
          else
          {
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  this.GetRange(this._rowIndex, this._rowIndex).Borders.ApplyBorder(border);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 32, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetRange(this.viewrow, this.viewrow2).Borders.ApplyBorder(border);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 32, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.Border = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets a value indicating whether the row has a page break.</summary>
    [DefaultValue(false)]
    [FpDescription("Row.PageBreak")]
    public bool PageBreak
    {
      get
      {
        return this.PageBreakInternal;
      }
      set
      {
        this.PageBreakInternal = value;
      }
    }

    /// <summary>
    /// Page breaks live on the axis model. The getter returns false when unmapped; the setter
    /// writes each mapped row.
    /// </summary>
    internal virtual bool PageBreakInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          ISheetAxisModel axisModel = this.GetAxisModel();
          if (axisModel != null)
            return axisModel.GetPageBreak(this._rowIndex);
        }
        return false;
      }
      set
      {
        ISheetAxisModel axisModel = this.GetAxisModel();
        if (axisModel == null)
          return;
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
            axisModel.SetPageBreak(this._rowIndex, value);
        }
      }
    }

    /// <summary>Gets or sets the font of the row.</summary>
    [RefreshProperties(RefreshProperties.All)]
    [FpDescription("Row.Font")]
    public Font Font
    {
      get
      {
        return this.FontInternal;
      }
      set
      {
        this.FontInternal = value;
      }
    }

    /// <summary>
    /// With palette support, the range can be null for the sheet corner or for a row header with no
    /// rows; the getter then falls to the direct-info buffer.
    /// </summary>
    internal virtual Font FontInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this._rowIndex))
          {
            if (this._noPaletteSupport)
            {
              Font result;
              if (this.Workbook.TryGetFont(this.GetStyleId(), out result))
                return result;
            }
            else
            {
              GrapeCity.Spreadsheet.IRange local = GetRange(this._rowIndex, this._rowIndex);
              if (local != null)
                return this.Workbook.GetGdiFont(local.Font);
            }
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.Font;
      }
      set
      {
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          // A null font becomes Font.Empty. Otherwise the current ForeColor is folded into the
          // spreadsheet font. Reading ForeColor maps the first row again, before the loops start.
          GrapeCity.Spreadsheet.Font scFont = value != null ? value.ToSCFont(this.ForeColor.ToColorData()) : GrapeCity.Spreadsheet.Font.Empty;
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetFont(styleId, scFont, false), styleModel, this.isGrouped, 16, false, false, true);
              }
            }
          }
          else
          {
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  GetRange(this._rowIndex, this._rowIndex).Font.ApplyFont(scFont);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 16, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              GetRange(this.viewrow, this.viewrow2).Font.ApplyFont(scFont);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 16, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.Font = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the horizontal alignment of the row.</summary>
    [FpDescription("Row.HorizontalAlignment")]
    public CellHorizontalAlignment HorizontalAlignment
    {
      get
      {
        return this.HorizontalAlignmentInternal;
      }
      set
      {
        this.HorizontalAlignmentInternal = value;
      }
    }

    /// <summary>
    /// Converts between the spreadsheet alignment and CellHorizontalAlignment both ways; same
    /// three-source read as the other range-backed properties.
    /// </summary>
    internal virtual CellHorizontalAlignment HorizontalAlignmentInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this._rowIndex))
          {
            if (this._noPaletteSupport)
            {
              GrapeCity.Spreadsheet.HorizontalAlignment horizontalAlignment;
              if (this.Workbook.TryGetHorizontalAlignment(this.GetStyleId(), out horizontalAlignment))
                return DifferentialFormatExtensions.ToCellHorizontalAlignment(horizontalAlignment);
            }
            else
              return DifferentialFormatExtensions.ToCellHorizontalAlignment(this.GetRange(this._rowIndex, this._rowIndex).HorizontalAlignment);
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.HorizontalAlignment;
      }
      // Same gate and paths as BackColor, converting the value with ToHorizontalAlignment for each
      // write.
      set
      {
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetHAlignment(styleId, DifferentialFormatExtensions.ToHorizontalAlignment(value), false), styleModel, this.isGrouped, 4, false, false, true);
              }
            }
          }
          else
          {
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  this.GetRange(this._rowIndex, this._rowIndex).HorizontalAlignment = DifferentialFormatExtensions.ToHorizontalAlignment(value);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 4, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetRange(this.viewrow, this.viewrow2).HorizontalAlignment = DifferentialFormatExtensions.ToHorizontalAlignment(value);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 4, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.HorizontalAlignment = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the vertical alignment of the row.</summary>
    [FpDescription("Row.VerticalAlignment")]
    public CellVerticalAlignment VerticalAlignment
    {
      get
      {
        return this.VerticalAlignmentInternal;
      }
      set
      {
        this.VerticalAlignmentInternal = value;
      }
    }

    /// <summary>
    /// Vertical counterpart of HorizontalAlignment, with the same sources and conversions.
    /// </summary>
    internal virtual CellVerticalAlignment VerticalAlignmentInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this._rowIndex))
          {
            if (this._noPaletteSupport)
            {
              GrapeCity.Spreadsheet.VerticalAlignment verticalAlignment;
              if (this.Workbook.TryGetVerticalAlignment(this.GetStyleId(), out verticalAlignment))
                return DifferentialFormatExtensions.ToCellVerticalAlignment(verticalAlignment);
            }
            else
              return DifferentialFormatExtensions.ToCellVerticalAlignment(this.GetRange(this._rowIndex, this._rowIndex).VerticalAlignment);
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.VerticalAlignment;
      }
      // Same gate and paths as HorizontalAlignment, using SetVAlignment on the style-id path.
      set
      {
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetVAlignment(styleId, DifferentialFormatExtensions.ToVerticalAlignment(value), false), this.GetStyleModel(), this.isGrouped, 8, false, false, true);
              }
            }
          }
          else
          {
            var styleModel = GetStyleModel();
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  GetRange(this._rowIndex, this._rowIndex).VerticalAlignment = DifferentialFormatExtensions.ToVerticalAlignment(value);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 8, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              GetRange(this.viewrow, this.viewrow2).VerticalAlignment = DifferentialFormatExtensions.ToVerticalAlignment(value);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 8, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.VerticalAlignment = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the cells used for a cell span cross this row range.</summary>
    [FpDescription("Row.MergePolicy")]
    public FarPoint.Win.Spread.Model.MergePolicy MergePolicy
    {
      get
      {
        return this.MergePolicyInternal;
      }
      set
      {
        this.MergePolicyInternal = value;
      }
    }

    /// <summary>
    /// Merge policy lives on the axis model. The getter gives MergePolicy.None when unmapped or
    /// without an axis model.
    /// </summary>
    internal virtual FarPoint.Win.Spread.Model.MergePolicy MergePolicyInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          ISheetAxisModel axisModel = this.GetAxisModel();
          if (axisModel != null)
            return axisModel.GetMergePolicy(this._rowIndex);
        }
        return FarPoint.Win.Spread.Model.MergePolicy.None;
      }
      set
      {
        ISheetAxisModel axisModel = this.GetAxisModel();
        if (axisModel == null)
          return;
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
            axisModel.SetMergePolicy(this._rowIndex, value);
        }
      }
    }

    /// <summary>Gets or sets the default cell editor for the row.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IEditor Editor
    {
      // Under a worksheet style, returns the editor from the row's extend data. With none stored,
      // it falls to the direct-info buffer as last loaded, not to a CellStyleInfo default.
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasEditor())
                return info.Editor;
            }
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.Editor;
      }
      // The style-id path stores the editor per mapped row; non-worksheet styles go through the
      // direct-info buffer.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasEditor() || info.Editor != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.Editor = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 64, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.Editor = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 64, false, false, true);
                }
              }
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.Editor = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the renderer for this row.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IRenderer Renderer
    {
      // Same read order as Editor, with the renderer held in the same CellStyleInfo extend data.
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(this.GetStyleId(), out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasRenderer())
                return info.Renderer;
            }
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.Renderer;
      }
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
                if (this.Workbook.TryGetExtendData(styleId, out dataWin))
                {
                  CellStyleInfo info = dataWin as CellStyleInfo;
                  if (!info.HasRenderer() || info.Renderer != value)
                  {
                    info = dataWin.CloneInternal() as CellStyleInfo;
                    info.Renderer = value;
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 128, false, false, true);
                  }
                }
                else
                {
                  CellStyleInfo info = new CellStyleInfo();
                  info.Renderer = value;
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetExtendData(styleId, info, false), styleModel, this.isGrouped, 128, false, false, true);
                }
              }
            }
          }
          else
          {
            // On the palette path, the renderer is stored only for the column footer, column
            // header and row header areas.
            if (this._isColumnFooter || this._isColumnHeader || this._isRowHeader)
            {
              var model = this.GetWorksheet();
              CellStyleInfo info = new CellStyleInfo();
              info.Renderer = value;
              var extendDataModifier = new FlagExtendDataModifier(info, 128);
              if (_spread.HasViewIndexes)
              {
                for (int index = viewrow; index <= viewrow2; ++index)
                {
                  if (isSheetWide || TryMapRow(index))
                  {
                    model.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendDataModifier);
                    Cell.NotifyStyleChanged(styleModel, this.isGrouped, 128, this._rowIndex, -1, 1, 1, false);
                  }
                }
              }
              else
              {
                model.ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendDataModifier);
                Cell.NotifyStyleChanged(styleModel, this.isGrouped, 128, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
              }
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.Renderer = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets the formatter used to show the row data.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IFormatter Formatter
    {
      // Under a worksheet style, the formatter comes from the number-format extend data of the
      // style id, not from CellStyleInfo.
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData dataWin;
            if (this.Workbook.TryGetNumberFormatExtendData(this.GetStyleId(), out dataWin))
            {
              WinNumberFormatExtendData asI = dataWin as WinNumberFormatExtendData;
              if (asI != null)
                return asI.Formatter;
            }
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.Formatter;
      }
      // The style-id path hands each mapped row's current style id to SetFormatter; non-worksheet
      // styles use the direct-info buffer.
      set
      {
        if (this._isWorksheetStyle)
        {
          if (this._noPaletteSupport)
          {
            for (int column = this.viewrow; column <= this.viewrow2; ++column)
            {
              if (this.isSheetWide || this.TryMapRow(column))
                this.SetFormatter(this.GetStyleId(), value);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.Formatter = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets or sets a value indicating whether the row can be changed by user or by using the <see cref="M:FarPoint.Win.Spread.SheetView.Cells.SetText(System.Int32,System.Int32,System.String,System.Boolean)"></see> method.</summary>
    [FpDescription("Row.Locked")]
    public bool Locked
    {
      get
      {
        return this.LockedInternal;
      }
      set
      {
        this.LockedInternal = value;
      }
    }

    /// <summary>
    /// Same three-source read as the other range-backed properties; on the palette path it reads
    /// the range's Locked.
    /// </summary>
    internal virtual bool LockedInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle && !this.IsUnmappedGroupRow(this._rowIndex))
          {
            if (this._noPaletteSupport)
            {
              bool result;
              if (this.Workbook.TryGetLocked(this.GetStyleId(), out result))
                return result;
            }
            else
              return this.GetRange(this._rowIndex, this._rowIndex).Locked;
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.Locked;
      }
      // Same gate and paths as BackColor, using SetLocked on the style-id path and the range's
      // Locked otherwise.
      set
      {
        if (this._isWorksheetStyle && (this.isSheetWide || this.TryMapRow(this.viewrow)) && !this.IsUnmappedGroupRow(this._rowIndex))
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId = this.GetStyleId();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.SetLocked(styleId, value, false), styleModel, this.isGrouped, 512, false, false, true);
              }
            }
          }
          else
          {
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  this.GetRange(this._rowIndex, this._rowIndex).Locked = value;
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 512, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              this.GetRange(this.viewrow, this.viewrow2).Locked = value;
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 512, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.Locked = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Gets the preferred height, in pixels, of the row.</summary>
    [FpDescription("Row.GetPreferredHeight")]
    public float GetPreferredHeight()
    {
      // Measures by view row. Column header and footer rows use their own measurers; the data
      // area, row header and sheet corner use GetPreferredRowHeight.
      if (this._isColumnHeader)
        return this._spread.MeasurePreferredColumnHeaderHeight(this.viewrow);
      else if (this._isColumnFooter)
        return this._spread.MeasureColumnFooterHeight(this.viewrow);
      else
        return this._spread.GetPreferredRowHeight(this.viewrow);
    }

    /// <summary>Gets or sets the cell type for the row.</summary>
    [FpDescription("Row.CellType")]
    [NotifyParentProperty(true)]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(DesignTimeCellTypeConverter))]
    public ICellType CellType
    {
      get
      {
        return this.CellTypeInternal;
      }
      set
      {
        this.CellTypeInternal = value;
      }
    }

    /// <summary>
    /// A cell type is reported only when one object fills all three roles: the editor is an
    /// ICellType and is the same instance as the renderer and as the number-format formatter.
    /// Otherwise the buffer's CellType is returned.
    /// </summary>
    internal virtual ICellType CellTypeInternal
    {
      get
      {
        if (this.isSheetWide || this.TryMapRow(this.viewrow))
        {
          if (this._isWorksheetStyle)
          {
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData result;
            int styleId = this.GetStyleId();
            if (this.Workbook.TryGetExtendData(styleId, out result))
            {
              var single = result as CellStyleInfo;
              GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData resultI;
              if (single != null && single.Editor is ICellType && (object)single.Editor == (object)single.Renderer &&
                (this.Workbook.TryGetNumberFormatExtendData(styleId, out resultI) && (object)((WinNumberFormatExtendData)resultI).Formatter == (object)single.Editor))
              {
                return single.Editor as ICellType;
              }
            }
          }
          else
            this.LoadDirectInfo();
        }
        return this._styleInfo.CellType;
      }
      // On the style-id path, the value is split into extend data (editor and renderer) and
      // number-format data (formatter); each is stored only when its Prepare call says a change is
      // needed.
      set
      {
        if (this._isWorksheetStyle)
        {
          ISheetStyleModel styleModel = this.GetStyleModel();
          if (this._noPaletteSupport)
          {
            for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
            {
              if (this.isSheetWide || this.TryMapRow(viewRow))
              {
                int styleId1 = this.GetStyleId();
                CellStyleInfo dataWin;
                ICellType iCellType;
                WinNumberFormatExtendData dataWinI;
                IFormatter iFormatter;
                if (Cell.PrepareCellTypeExtend(value, styleId1, this.Workbook, out dataWin, out iCellType))
                {
                  if (Cell.PrepareNumberFormatExtend(styleId1, value, this.Workbook, out dataWinI, out iFormatter))
                  {
                    // Formatter first, passing false as the last argument, then the extend data
                    // below carries the final true.
                    this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId1, this.Workbook.SetFormatter(styleId1, dataWinI, false), styleModel, this.isGrouped, 256, false, false, false);
                    // The id is read again because the formatter swap just moved the row to a new
                    // style id; the extend data must be built on that new id.
                    styleId1 = this.GetStyleId();
                    // When the returned cell type and formatter differ, no old cell type is passed
                    // to the character-set check below.
                    if ((object)iCellType != (object)iFormatter)
                      iCellType = (ICellType)null;
                  }
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId1, this.Workbook.SetExtendData(styleId1, dataWin, false), styleModel, this.isGrouped, 67108864, false, false, true);
                  // Repaints the row when the old and new cell types use different character sets.
                  this.RefreshIfCharacterSetChanged(this._rowIndex, -1, iCellType, value);
                }
                else if (Cell.PrepareNumberFormatExtend(styleId1, value, this.Workbook, out dataWinI, out iFormatter))
                {
                  this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId1, this.Workbook.SetFormatter(styleId1, dataWinI, false), styleModel, this.isGrouped, 256, false, false, true);
                }
              }
            }
          }
          else
          {
            // Palette path: one modifier sets both editor and renderer to the value, a second sets
            // the formatter, and a single change notice follows per row or span.
            var worksheet = this.GetWorksheet();
            var single = new CellStyleInfo();
            single.Editor = value;
            single.Renderer = value;
            var extendModifier = new FlagExtendDataModifier(single, 67108864);
            var formatterModifier = new FormatterNumberFormatModifier(value);
            if (_spread.HasViewIndexes)
            {
              for (int index = viewrow; index <= viewrow2; ++index)
              {
                if (isSheetWide || TryMapRow(index))
                {
                  worksheet.ApplyStyleExtend(this._rowIndex, -1, this._rowIndex, -1, extendModifier);
                  worksheet.ApplyStyleFormatter(this._rowIndex, -1, this._rowIndex, -1, formatterModifier);
                  Cell.NotifyStyleChanged(styleModel, this.isGrouped, 67108864, this._rowIndex, -1, 1, 1, false);
                }
              }
            }
            else
            {
              worksheet.ApplyStyleExtend(this.viewrow, -1, this.viewrow2, -1, extendModifier);
              worksheet.ApplyStyleFormatter(this.viewrow, -1, this.viewrow2, -1, formatterModifier);
              Cell.NotifyStyleChanged(styleModel, this.isGrouped, 67108864, this.viewrow, -1, this.viewrow2 - this.viewrow + 1, -1, false);
            }
          }
        }
        else
        {
          for (int index = this.viewrow; index <= this.viewrow2; ++index)
          {
            if (this.isSheetWide || this.TryMapRow(index))
            {
              this.LoadDirectInfo();
              this._styleInfo.CellType = value;
              this.StoreDirectInfo();
            }
          }
        }
      }
    }

    /// <summary>Tests whether an object has the same value as the current object.</summary>
    public override bool Equals(object o)
    {
      // Two Rows are equal when they share the sheet reference, both view indexes and all four
      // area flags; mapped state and cached fields are not compared.
      if (o is Row)
      {
        Row row = (Row)o;
        return this._spread == row._spread && this.viewrow == row.viewrow && (this.viewrow2 == row.viewrow2 && this._isRowHeader == row._isRowHeader) && (this._isColumnHeader == row._isColumnHeader && this._isSheetCorner == row._isSheetCorner && this._isColumnFooter == row._isColumnFooter);
      }
      else
        return false;
    }

    /// <summary>Serves as a hash function for a particular type.</summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>Inserts a row before or after the current row.</summary>
    public void Add()
    {
      // For row-header rows, exactly one row is inserted at the mapped model index through the
      // sheet's Rows, whatever the span length. Otherwise rows are added through IRangeSupport: a
      // span of 4 through 6 inserts 3 rows at _rowIndex.
      if (this._isRowHeader && !this.isSheetWide && this.TryMapRow(this.viewrow))
      {
        this._spread.Rows.Add(this._rowIndex, 1);
      }
      else
      {
        ISheetDataModel dataModel = this.GetDataModel();
        if (this.isSheetWide || !this.TryMapRow(this.viewrow) || !(dataModel is IRangeSupport))
          return;
        (dataModel as IRangeSupport).AddRows(this._rowIndex, this.viewrow2 - this.viewrow + 1);
      }
    }

    /// <summary>Removes the current row.</summary>
    public void Remove()
    {
      // For row-header rows, one row is removed through the sheet's Rows. Otherwise the span's row
      // count is removed one at a time at the same index, since each removal shifts the next row
      // into place: a span of 3 makes three RemoveRows(_rowIndex, 1) calls.
      if (!this.isSheetWide && this.TryMapRow(this.viewrow) && this._isRowHeader)
      {
        this._spread.Rows.Remove(this._rowIndex, 1);
      }
      else
      {
        ISheetDataModel dataModel = this.GetDataModel();
        if (this.isSheetWide || !this.TryMapRow(this.viewrow) || !(dataModel is IRangeSupport))
          return;
        for (int index = this.viewrow2 - this.viewrow + 1; index > 0; --index)
          (dataModel as IRangeSupport).RemoveRows(this._rowIndex, 1);
      }
    }

    /// <summary>Returns a string that represents the current row object. </summary>
    public override string ToString()
    {
      // Formats using the sheet's current reference style.
      return this.ToString(this._spread.ReferenceStyle);
    }

    /// <summary>Returns a string that represents the current row object.  Note that this method is intended for internal use only. </summary>
    /// <param name="referenceStyle">The format for this object as either A1 or R1C1.</param>
    public string ToString(FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
    {
      // Row header, column header and footer rows give an empty string, as does any data model
      // without IExpressionSupport. View rows are shown 1-based: span 0 through 2 gives "$1:$3" in
      // A1 and "R1:R3" in R1C1.
      if (this._isRowHeader || this._isColumnHeader || this._isColumnFooter)
        return string.Empty;
      StringBuilder stringBuilder = new StringBuilder();
      if (this.GetDataModel() is IExpressionSupport)
      {
        switch (referenceStyle)
        {
          case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
            stringBuilder.Append("$");
            stringBuilder.Append((this.viewrow + 1).ToString((IFormatProvider)CultureInfo.InvariantCulture));
            stringBuilder.Append(":$");
            stringBuilder.Append((this.viewrow2 + 1).ToString((IFormatProvider)CultureInfo.InvariantCulture));
            break;
          case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
            stringBuilder.Append("R");
            stringBuilder.Append((this.viewrow + 1).ToString((IFormatProvider)CultureInfo.InvariantCulture));
            stringBuilder.Append(":R");
            stringBuilder.Append((this.viewrow2 + 1).ToString((IFormatProvider)CultureInfo.InvariantCulture));
            break;
        }
      }
      return stringBuilder.ToString();
    }

    /// <summary>Returns a string that represents the current row object.  Note that this method is intended for internal use only. </summary>
    /// <param name="relativeTo">Another row that this reference is relative to.</param>
    public string ToString(Row relativeTo)
    {
      return this.ToString(relativeTo, this._spread.ReferenceStyle);
    }

    /// <summary>Returns a string that represents the current row object.  Note that this method is intended for internal use only. </summary>
    /// <param name="relativeTo">Another row that this reference is relative to.</param>
    /// <param name="referenceStyle">The format for this object as either A1 or R1C1.</param>
    public string ToString(Row relativeTo, FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
    {
      // A1 gives "1:3" for span 0 through 2, without dollar signs. R1C1 writes offsets from
      // relativeTo.viewrow and drops zero offsets: span 5 through 7 relative to row 5 gives
      // "R:R[2]".
      if (this._isRowHeader || this._isColumnHeader || this._isColumnFooter)
        return string.Empty;
      StringBuilder stringBuilder = new StringBuilder();
      if (this.GetDataModel() is IExpressionSupport)
      {
        switch (referenceStyle)
        {
          case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
            stringBuilder.Append((this.viewrow + 1).ToString());
            stringBuilder.Append(":");
            stringBuilder.Append((this.viewrow2 + 1).ToString());
            break;
          case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
            // relativeTo is required only for R1C1; a null relativeTo in A1 style gives no error.
            if (relativeTo == null)
              throw new ArgumentNullException(nameof(relativeTo), SpreadResources.Strings.GetString("RalraNo.NullRelativeRow"));
            stringBuilder.Append("R");
            if (this.viewrow - relativeTo.viewrow != 0)
            {
              stringBuilder.Append("[");
              stringBuilder.Append((this.viewrow - relativeTo.viewrow).ToString());
              stringBuilder.Append("]");
            }
            stringBuilder.Append(":R");
            if (this.viewrow2 - relativeTo.viewrow != 0)
            {
              stringBuilder.Append("[");
              stringBuilder.Append((this.viewrow2 - relativeTo.viewrow).ToString());
              stringBuilder.Append("]");
            }
            break;
        }
      }
      return stringBuilder.ToString();
    }

    #endregion

    #region Properties

    internal NamedStyleCollection NamedStyles
    {
      get { return this._spread.NamedStyles; }
    }

    /// <summary>
    /// Designer serialization check. A sheet-wide row serializes only when the axis has an explicit
    /// visibility at index -1; other rows serialize when they differ from the parent collection's
    /// default row.
    /// </summary>
    private bool ShouldSerializeVisible()
    {
      if (this.isSheetWide)
      {
        var axis = GetAxisModel();
        if (axis != null)
        {
          int num = axis.IsPropertySet(-1, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible) ? 1 : 0;
          return num != 0;
        }
      }
      return this.Visible != this.Parent.Default.Visible;
    }

    /// <summary>
    /// Column header and column footer rows never serialize Resizable. Sheet-wide rows follow the
    /// axis's explicit setting at -1; others compare with the default row.
    /// </summary>
    private bool ShouldSerializeResizable()
    {
      if (!this._isColumnHeader && this.isSheetWide && !this._isColumnFooter)
      {
        var axisModel = this.GetAxisModel();
        if (axisModel != null)
        {
          int num = axisModel.IsPropertySet(-1, FarPoint.Win.Spread.Model.SheetAxisProperty.Resizable) ? 1 : 0;
          return num != 0;
        }
      }
      return !this._isColumnFooter && (!this._isColumnHeader && this.Resizable != this.Parent.Default.Resizable);
    }

    /// <summary>
    /// A named style on the row suppresses serializing its individual style properties. Otherwise
    /// the direct-info buffer decides whether the property was set on this row; the same pattern
    /// repeats for the other ShouldSerialize style checks below.
    /// </summary>
    private bool ShouldSerializeBackColor()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.BackColor);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for LockBackColor.
    /// </summary>
    private bool ShouldSerializeLockBackColor()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.LockBackColor);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for LockForeColor.
    /// </summary>
    private bool ShouldSerializeLockForeColor()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.LockForeColor);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for LockFont.
    /// </summary>
    private bool ShouldSerializeLockFont()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.LockFont);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for NoteIndicatorColor.
    /// </summary>
    private bool ShouldSerializeNoteIndicatorColor()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for NoteIndicatorSize.
    /// </summary>
    private bool ShouldSerializeNoteIndicatorSize()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for NoteIndicatorPosition.
    /// </summary>
    private bool ShouldSerializeNoteIndicatorPosition()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for CanFocus.
    /// </summary>
    private bool ShouldSerializeCanFocus()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.CanFocus);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for TabStop.
    /// </summary>
    private bool ShouldSerializeTabStop()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.TabStop);
    }

    /// <summary>Resets the NoteIndicatorColor property to the default value.</summary>
    public void ResetNoteIndicatorColor()
    {
      // Worksheet styles clear the value only where the row's extend data holds it. The data is
      // cloned and reset, ResetExtendData gives the new id, and ApplyStyleId swaps it in. This
      // runs whatever _noPaletteSupport is. Other styles reset the field in the direct-info
      // buffer.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasNoteIndicatorColor())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetNoteIndicatorColor();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 8192, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetNoteIndicatorColor();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the NoteIndicatorSize property to the default value.</summary>
    public void ResetNoteIndicatorSize()
    {
      // Same clone-reset-swap as ResetNoteIndicatorColor, for NoteIndicatorSize.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasNoteIndicatorSize())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetNoteIndicatorSize();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 131072, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetNoteIndicatorSize();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the NoteIndicatorPosition property to the default value.</summary>
    public void ResetNoteIndicatorPosition()
    {
      // Same as the other note resets, followed by a repaint of the notes container.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasNoteIndicatorPosition())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetNoteIndicatorPosition();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 524288, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetNoteIndicatorPosition();
            this.StoreDirectInfo();
          }
        }
      }
      this.InvalidateNotes();
    }

    /// <summary>Resets the CanFocus property to the default value.</summary>
    public void ResetCanFocus()
    {
      // Same clone-reset-swap, for CanFocus.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasCanFocus())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetCanFocus();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 16384, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetCanFocus();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the TabStop property to the default value.</summary>
    public void ResetTabStop()
    {
      // Same clone-reset-swap, for TabStop.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasTabStop())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetTabStop();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 4096, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetTabStop();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the VisualStyles property to the default value.</summary>
    public void ResetVisualStyles()
    {
      // Same clone-reset-swap, for VisualStyles.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasVisualStyles())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetVisualStyles();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 32768, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetVisualStyles();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for VisualStyles.
    /// </summary>
    private bool ShouldSerializeVisualStyles()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.VisualStyles);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for ImeMode.
    /// </summary>
    private bool ShouldSerializeImeMode()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.ImeMode);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for ImeSentenceMode.
    /// </summary>
    private bool ShouldSerializeImeSentenceMode()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for InputScope.
    /// </summary>
    private bool ShouldSerializeInputScope()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.InputScope);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for ForeColor.
    /// </summary>
    private bool ShouldSerializeForeColor()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.ForeColor);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for Border.
    /// </summary>
    private bool ShouldSerializeBorder()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.Border);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for Font.
    /// </summary>
    private bool ShouldSerializeFont()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.Font);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for HorizontalAlignment.
    /// </summary>
    private bool ShouldSerializeHorizontalAlignment()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for VerticalAlignment.
    /// </summary>
    private bool ShouldSerializeVerticalAlignment()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.VerticalAlignment);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for Locked.
    /// </summary>
    private bool ShouldSerializeLocked()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.Locked);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for CellType.
    /// </summary>
    private bool ShouldSerializeCellType()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.CellType);
    }

    /// <summary>
    /// For a viewrow of -1, header and footer rows serialize when the parent differs from the skin
    /// row-header style name, and data rows when it differs from "DataAreaDefault". Other rows
    /// serialize any non-empty parent.
    /// </summary>
    private bool ShouldSerializeParentStyleName()
    {
      if (this.StyleName != string.Empty)
        return false;
      if (this.viewrow == -1)
        return this._isRowHeader || this._isColumnHeader || this._isColumnFooter ? !this.ParentStyleName.Equals(DefaultStyleCollection.SkinRowHeaderStyle.Name) : !this.ParentStyleName.Equals("DataAreaDefault");
      else
        return !this.ParentStyleName.Equals("");
    }

    /// <summary>
    /// Serialized when a data or row-header row's label differs from the auto text the sheet would
    /// generate for it.
    /// </summary>
    private bool ShouldSerializeLabel()
    {
      return !this._isColumnFooter && !this._isColumnHeader && this.viewrow != -1 && this.Label != this._spread.GetRowAutoText(this.viewrow);
    }

    /// <summary>
    /// Serialized only when the error text is non-null and non-empty.
    /// </summary>
    private bool ShouldSerializeErrorText()
    {
      return !string.IsNullOrEmpty(this.ErrorText);
    }

    /// <summary>
    /// Row-header height is never serialized. A sheet-wide row with no explicit size at -1 is not
    /// serialized either. Otherwise its height is compared with the skin's
    /// DefaultColumnHeaderRowHeight, or with 20 when there is no owner. Other rows compare with the
    /// default row.
    /// </summary>
    private bool ShouldSerializeHeight()
    {
      if (this._isRowHeader)
        return false;
      if (this.isSheetWide)
      {
        var axisModel = this.GetAxisModel();
        if (axisModel != null && !axisModel.IsPropertySet(-1, SheetAxisProperty.Size))
          return false;
        if (this._spread.RalraNo != null)
          return this.Height != (float)this._spread.RalraNo.ActiveSkin.DefaultColumnHeaderRowHeight;
        else
          return this.Height != 20f;
      }
      return !this._isRowHeader && this.Height != this.Parent.Default.Height;
    }

    /// <summary>
    /// A sheet-wide row serializes only an explicit merge policy at index -1; other rows compare
    /// with the default row.
    /// </summary>
    private bool ShouldSerializeMergePolicy()
    {
      if (this.isSheetWide)
      {
        var axisModel = this.GetAxisModel();
        if (axisModel != null)
          return axisModel.IsPropertySet(-1, FarPoint.Win.Spread.Model.SheetAxisProperty.MergePolicy);
      }
      return this.MergePolicy != this.Parent.Default.MergePolicy;
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for TextIndent.
    /// </summary>
    private bool ShouldSerializeTextIndent()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.TextIndent);
    }

    /// <summary>
    /// Same named-style gate and direct-info check, for CellPadding.
    /// </summary>
    private bool ShouldSerializeCellPadding()
    {
      if (this.StyleName != string.Empty)
        return false;
      this.LoadDirectInfo();
      return this._styleInfo.IsPropertySet(SheetStyleProperty.CellPadding);
    }

    /// <summary>Resets the Visible property to the default value.</summary>
    public void ResetVisible()
    {
      // Removes the explicit visibility on each mapped row, or on index -1 for sheet-wide rows, so
      // the axis default applies.
      var axisModel = this.GetAxisModel();
      if (axisModel == null)
        return;
      for (int index = this.viewrow; index <= this.viewrow2; ++index)
      {
        if (this.isSheetWide || this.TryMapRow(index))
          axisModel.ResetProperty(this._rowIndex, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible);
      }
    }

    /// <summary>Resets the Resizable property to the default value.</summary>
    public void ResetResizable()
    {
      // Removes the explicit resizability on each mapped row, or on index -1 for sheet-wide rows.
      var axisModel = this.GetAxisModel();
      if (axisModel == null)
        return;
      for (int index = this.viewrow; index <= this.viewrow2; ++index)
      {
        if (this.isSheetWide || this.TryMapRow(index))
          axisModel.ResetProperty(this._rowIndex, FarPoint.Win.Spread.Model.SheetAxisProperty.Resizable);
      }
    }

    /// <summary>Resets the ParentStyleName property to the default value.</summary>
    public void ResetParentStyleName()
    {
      // Same clone-reset-swap, clearing Parent through ResetParent.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasParent())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetParent();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 1024, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetParent();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the row label property to the default value.</summary>
    public void ResetLabel()
    {
      // Only a mapped row that is not a column-header row and whose viewrow is not -1 is reset. An
      // auto-text index of -1 falls back to the last row-header column, and the stored label is
      // cleared to null.
      if (!this._isColumnHeader && this.viewrow != -1 && this.TryMapRow(this.viewrow))
      {
        int num = this._spread.RowHeaderAutoTextIndex;
        if (num == -1)
          num = this._spread.RowHeaderColumnCount - 1;
        this._spread.SetRowLabel(this.viewrow, num, (string)null);
      }
    }

    /// <summary>Resets the MergePolicy property to the default value. </summary>
    public void ResetMergePolicy()
    {
      // Returns unless the first row maps or the row is sheet-wide, then clears the explicit merge
      // policy on each mapped row.
      if (!this.isSheetWide && !this.TryMapRow(this.viewrow))
        return;
      var axisModel = this.GetAxisModel();
      if (axisModel == null)
        return;
      for (int index = this.viewrow; index <= this.viewrow2; ++index)
      {
        if (this.isSheetWide || this.TryMapRow(index))
          axisModel.ResetProperty(this._rowIndex, FarPoint.Win.Spread.Model.SheetAxisProperty.MergePolicy);
      }
    }

    /// <summary>Resets the TextIndent property to the default value.</summary>
    public void ResetTextIndent()
    {
      // On worksheet styles, ResetAlignment clears only the Indent attribute and leaves the
      // alignment values intact.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId;
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId = this.GetStyleId(), this.Workbook.ResetAlignment(styleId, GrapeCity.Spreadsheet.AlignmentAttributes.Indent, false), this.GetStyleModel(), this.isGrouped, -1, false, false, true);
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetTextIndent();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the CellPadding property to the default value.</summary>
    public void ResetCellPadding()
    {
      // Besides clearing the stored padding, this replaces the cached _cellPadding with a new
      // default object, so the next getter read starts fresh.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasCellPadding())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                this.SetCellPadding((CellPadding)null);
                info.ResetCellPadding();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 262144, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetCellPadding();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the BackColor property to the default value.</summary>
    public void ResetBackColor()
    {
      // Worksheet styles swap to the id returned by ResetBackColor on each mapped row; other
      // styles clear the buffer field.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId;
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId = this.GetStyleId(), this.Workbook.ResetBackColor(styleId, false), this.GetStyleModel(), this.isGrouped, -1, false, false, true);
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetBackColor();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the LockBackColor property to the default value.</summary>
    public void ResetLockBackColor()
    {
      // Same clone-reset-swap, for LockBackColor.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasLockBackColor())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetLockBackColor();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 8388608, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetLockBackColor();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the LockForeColor property to the default value.</summary>
    public void ResetLockForeColor()
    {
      // Same clone-reset-swap, for LockForeColor.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasLockForeColor())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetLockForeColor();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 16777216, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetLockForeColor();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the LockFont property to the default value.</summary>
    public void ResetLockFont()
    {
      // Same clone-reset-swap, for LockFont.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasLockFont())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetLockFont();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 33554432, false, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetLockFont();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the ImeMode property to the default value.</summary>
    public void ResetImeMode()
    {
      // Same clone-reset-swap for ImeMode, passing true after the flag as the ImeMode setter does.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasImeMode())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetImeMode();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 1048576, true, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetImeMode();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the ImeSentenceMode property to the default value.</summary>
    public void ResetImeSentenceMode()
    {
      // Same clone-reset-swap for ImeSentenceMode, passing true after the flag.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(styleId, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && info.HasImeSentenceMode())
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetImeSentenceMode();
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId, this.Workbook.ResetExtendData(styleId, info, false), GetStyleModel(), this.isGrouped, 2097152, true, false, true);
              }
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetImeSentenceMode();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the ForeColor property to the default value.</summary>
    public void ResetForeColor()
    {
      // Worksheet styles swap to the id returned by ResetForeColor; other styles clear the buffer
      // field.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId;
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId = this.GetStyleId(), this.Workbook.ResetForeColor(styleId, false), this.GetStyleModel(), this.isGrouped, -1, false, false, true);
          }
        }
      }
      else
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetForeColor();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the Border property to the default value.</summary>
    public void ResetBorder()
    {
      // Worksheet styles swap to the id returned by ResetBorder; other styles clear the buffer
      // field.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId;
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId = this.GetStyleId(), this.Workbook.ResetBorder(styleId, false), GetStyleModel(), this.isGrouped, -1, false, false, true);
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetBorder();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the CellType property to the default value.</summary>
    public void ResetCellType()
    {
      // Two steps under worksheet styles. When an editor or renderer is stored, both are cleared
      // and the row moves to that id with false as the last argument. The formatter is then reset
      // on the resulting id, with true as the last argument.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int num = this.GetStyleId();
            GrapeCity.Spreadsheet.Win.SpreadWinExtendData dataWin;
            if (this.Workbook.TryGetExtendData(num, out dataWin))
            {
              CellStyleInfo info = dataWin as CellStyleInfo;
              if (info != null && (info.HasEditor() || info.HasRenderer()))
              {
                info = dataWin.CloneInternal() as CellStyleInfo;
                info.ResetEditor();
                info.ResetRenderer();
                int resetCellTypeStyleId = this.Workbook.ResetExtendData(num, info, false);
                this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, num, resetCellTypeStyleId, GetStyleModel(), this.isGrouped, -1, false, false, false);
                // The next step must start from the id just applied, not the original one.
                num = resetCellTypeStyleId;
              }
              this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, num, this.Workbook.ResetFormatter(num, false), GetStyleModel(), this.isGrouped, -1, false, false, true);
            }
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetCellType();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the Locked property to the default value.</summary>
    public void ResetLocked()
    {
      // Worksheet styles swap to the id returned by ResetLocked; other styles clear the buffer
      // field.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId;
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId = this.GetStyleId(), this.Workbook.ResetLocked(styleId, false), this.GetStyleModel(), this.isGrouped, -1, false, false, true);
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetLocked();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the Font property to the default value.</summary>
    public void ResetFont()
    {
      // Worksheet styles swap to the id returned by ResetFont; other styles clear the buffer
      // field.
      int num;
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, num = this.GetStyleId(), this.Workbook.ResetFont(num, false), this.GetStyleModel(), this.isGrouped, -1, false, false, true);
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetFont();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the HorizontalAlignment property to the default value.</summary>
    public void ResetHorizontalAlignment()
    {
      // Clears only the Horizontal attribute of the stored alignment.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId;
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId = this.GetStyleId(), this.Workbook.ResetAlignment(styleId, GrapeCity.Spreadsheet.AlignmentAttributes.Horizontal, false), this.GetStyleModel(), this.isGrouped, -1, false, false, true);
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetHorizontalAlignment();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the VerticalAlignment property to the default value.</summary>
    public void ResetVerticalAlignment()
    {
      // Clears only the Vertical attribute of the stored alignment.
      if (this._isWorksheetStyle)
      {
        for (int viewRow = this.viewrow; viewRow <= this.viewrow2; ++viewRow)
        {
          if (this.isSheetWide || this.TryMapRow(viewRow))
          {
            int styleId;
            this._spread.Worksheet.ApplyStyleId(this._rowIndex, -1, styleId = this.GetStyleId(), this.Workbook.ResetAlignment(styleId, GrapeCity.Spreadsheet.AlignmentAttributes.Vertical, false), this.GetStyleModel(), this.isGrouped, -1, false, false, true);
          }
        }
      }
      else
      {
        for (int index = this.viewrow; index <= this.viewrow2; ++index)
        {
          if (this.isSheetWide || this.TryMapRow(index))
          {
            this.LoadDirectInfo();
            this._styleInfo.ResetVerticalAlignment();
            this.StoreDirectInfo();
          }
        }
      }
    }

    /// <summary>Resets the Height property to the default value.</summary>
    public void ResetHeight()
    {
      // Clears the explicit size on each mapped row. A row that is hidden, has an explicit size
      // and has size 0, as a Height of 0 leaves it, also gets its visibility reset first.
      var axisModel = this.GetAxisModel();
      if (axisModel == null)
        return;
      for (int index = this.viewrow; index <= this.viewrow2; ++index)
      {
        if (this.isSheetWide || this.TryMapRow(index))
        {
          if (!axisModel.GetVisible(this._rowIndex) && axisModel.IsPropertySet(this._rowIndex, SheetAxisProperty.Size) && axisModel.GetSize(this._rowIndex) == 0)
            axisModel.ResetProperty(this._rowIndex, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible);
          axisModel.ResetProperty(this._rowIndex, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
        }
      }
    }

    /// <summary>Gets the data validation settings for the row.</summary>
    [Browsable(false)]
    public GrapeCity.Spreadsheet.IValidation Validation
    {
      // Built only for data rows whose first row maps. It spans contiguous model rows from the
      // mapped first row: view rows 2 through 4 mapped to model row 10 give rows 10 through 12.
      // Header areas and unmapped rows return null.
      get
      {
        if (this._RowValidation is null && !this._isRowHeader && (!this._isColumnHeader && !this._isSheetCorner) && (!this._isColumnFooter && this.TryMapRow(this.viewrow)))
          this._RowValidation = ((GrapeCity.Spreadsheet.Worksheet)this._spread.Worksheet).Cells[this._rowIndex, -1, this._rowIndex + this.viewrow2 - this.viewrow, -1];

        return this._RowValidation?.Validation;
      }
    }

    /// <summary>
    /// Resolves model rows to a GrapeCity range for this Row's area. It returns null for the sheet
    /// corner, and for the row header when the worksheet has no rows.
    /// </summary>
    private GrapeCity.Spreadsheet.IRange GetRange(int fromrow, int _torow)
    {

      if (this._isRowHeader)
      {
        GrapeCity.Spreadsheet.IWorksheet worksheet = this._spread.Worksheet;
        if (worksheet.RowCount <= 0)
          return (GrapeCity.Spreadsheet.IRange)null;
        return worksheet.RowHeader.Cells[fromrow, -1, _torow, -1].EntireRow;
      }
      else
      {
        if (this._isColumnHeader)
          return ((GrapeCity.Spreadsheet.IWorksheet)this._spread.Worksheet.ColumnHeaderSheet).Cells[fromrow, -1, _torow, -1].EntireRow;
        else if (this._isSheetCorner)
          return (GrapeCity.Spreadsheet.IRange)null;
        else if (this._isColumnFooter)
          return ((GrapeCity.Spreadsheet.IWorksheet)this._spread.Worksheet.ColumnFooterSheet).Cells[fromrow, -1, _torow, -1].EntireRow;
        else
        {
          var dataModel = this.GetDataModel();
          // For grouped data, both ends are translated with GetIndex; if either is negative, the
          // raw indexes are used instead.
          if (dataModel is GroupDataModel)
          {
            var union = (dataModel as GroupDataModel);
            int index1 = union.GetIndex(fromrow);
            int index2 = union.GetIndex(_torow);
            if (index1 >= 0 && index2 >= 0)
              return this._spread.Worksheet.Rows[index1, index2];
            else
              return this._spread.Worksheet.Rows[fromrow, _torow];
          }
          else
            return this._spread.Worksheet.Rows[fromrow, _torow];
        }
      }
    }

    /// <summary>
    /// Picks the worksheet that holds this Row's area styles. Header and footer sheets are cast
    /// with as, the sheet corner gives null, and the data area casts the sheet's Worksheet
    /// directly.
    /// </summary>
    private GrapeCity.Spreadsheet.Worksheet GetWorksheet()
    {
      if (this._isRowHeader)
        return (object)this._spread.Worksheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet;
      if (this._isColumnHeader)
        return (object)this._spread.Worksheet.ColumnHeaderSheet as GrapeCity.Spreadsheet.Worksheet;
      if (this._isSheetCorner)
        return (GrapeCity.Spreadsheet.Worksheet)null;
      if (this._isColumnFooter)
        return (object)this._spread.Worksheet.ColumnFooterSheet as GrapeCity.Spreadsheet.Worksheet;
      else
        return (GrapeCity.Spreadsheet.Worksheet)this._spread.Worksheet;
    }
    #endregion
  }
}
