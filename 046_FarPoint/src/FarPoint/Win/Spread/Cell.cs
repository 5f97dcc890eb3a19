/*
 * Represents one cell, or an inclusive rectangular block of cells, in one region of a sheet view:
 * the data area, row header, column header, sheet corner or column footer. It reads and writes the
 * cell's value and text through the data, style and span models of that region, and the model
 * getters test the four region flags in the same order. IsValid must run before rowField and
 * columnField are read, because it converts view indexes to model indexes and stores them in those
 * fields. When the cell is the active cell and a view is editing this sheet, Value and Text read
 * from and write to the live editor instead of the data model. Text parses input through the
 * cell's formatter, and while the sheet is loading it queues that parsing instead.
 */
namespace FarPoint.Win.Spread
{
  using FarPoint.Win.Spread.CellType;
  using FarPoint.Win.Spread.Model;
  using GrapeCity.CalcEngine;
  using GrapeCity.Spreadsheet;
  using GrapeCity.Spreadsheet.Win;
  using System;
  using System.ComponentModel;
  using ICellType = FarPoint.Win.Spread.CellType.ICellType;
  using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

  public partial class Cell
  {
    private protected SheetView sheetView;
    /// <summary>
    /// Top-left view coordinates of the block. viewrow2 and viewcolumn2 are its inclusive
    /// bottom-right corner, and they equal these two for a single cell.
    /// </summary>
    protected int viewrow;
    protected int viewcolumn;
    protected int viewrow2;
    protected int viewcolumn2;
    /// <summary>
    /// Model indexes last computed by IsValid. They belong to whichever view cell IsValid was last
    /// called with, so the loops over the block refresh them for each cell.
    /// </summary>
    protected int rowField;
    protected int columnField;
    /// <summary>
    /// Region flags. The model getters test rowheader, columnheader, sheetCorner and columnFooter
    /// in that order, so the first true flag wins, and all false means the data area.
    /// </summary>
    private protected bool rowheader;
    private protected bool columnheader;
    private protected bool sheetCorner;
    private protected bool columnFooter;
    private CellPadding cellPadding;
    /// <summary>
    /// Built on first use by the Row and Column properties and then reused.
    /// </summary>
    private Row rowCache;
    private Column columnCache;
    /// <summary>
    /// Set by GetStyleFlags on every GetStyleModel call. useExtendData selects the
    /// composite-style-format path over StyleInfo, and isGroupStyle means the style model is a
    /// GroupStyleModel whose coordinates go through MapGroupIndex.
    /// </summary>
    private bool useExtendData;
    private bool isGroupStyle;
    /// <summary>
    /// Scratch coordinates that start as rowField and columnField and are rewritten by
    /// MapGroupIndex when group styles apply.
    /// </summary>
    private int styleRow;
    private int styleColumn;
    private GrapeCity.Spreadsheet.IRange cachedRange;
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public bool IsInCodeDomSerialize;
    /// <summary>
    /// Reused buffer for LoadDirectStyle and SaveDirectStyle.
    /// </summary>
    private StyleInfo styleInfo = new StyleInfo();
    /// <summary>
    /// Last composite format computed by the DisplayText setter, passed by ref to CellPainter.
    /// </summary>
    private StyleFormat styleFormat = StyleFormat.Empty;
    /// <summary>
    /// Builds a new wrapper on each call from the same coordinates and region flags, plus the given
    /// ignore-support object; nothing is cached.
    /// </summary>
    internal global::StyledSpreadCell GetCellWrapper(IIgnoreSupport ralraNoWrapper) => new global::StyledSpreadCell(this.sheetView, this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, this.rowheader, this.columnheader, this.sheetCorner, this.columnFooter, ralraNoWrapper);

    /// <summary>
    /// True when the sheet has no RalraNo object; otherwise true only if its LegacyBehaviors
    /// include the Style flag. DisplayText takes the worksheet-cell path only when this is false
    /// and useExtendData is true.
    /// </summary>
    private bool IsMultiCell
    {
      get
      {
        if (this.sheetView.RalraNo != null)
          return (this.sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None;
        return true;
      }
    }

    /// <summary>
    /// Single-cell form, in which the block's end corner equals its start.
    /// </summary>
    internal Cell(SheetView sheetView, int viewrow, int viewcolumn, bool rowheader, bool columnheader, bool sheetCorner, bool columnFooter)
      : this(sheetView, viewrow, viewcolumn, viewrow, viewcolumn, rowheader, columnheader, sheetCorner, columnFooter)
    {
    }

    internal Cell(SheetView sheetView, int viewrow, int viewcolumn, int viewrow2, int viewcolumn2, bool rowheader, bool columnheader, bool sheetCorner, bool columnFooter)
    {
      this.sheetView = sheetView;
      this.viewrow = viewrow;
      this.viewcolumn = viewcolumn;
      this.viewrow2 = viewrow2;
      this.viewcolumn2 = viewcolumn2;
      this.rowheader = rowheader;
      this.columnheader = columnheader;
      this.sheetCorner = sheetCorner;
      this.columnFooter = columnFooter;
      // Called for its side effect of setting useExtendData and isGroupStyle before any property
      // reads them.
      this.GetStyleModel();
    }

    /// <summary>
    /// Forces the cell to repaint itself.
    /// </summary>
    public void Invalidate()
    {
      // IsValid also refreshes rowField and columnField; an out-of-range cell raises no
      // notification.
      if (!this.IsValid(this.viewrow, this.viewcolumn))
        return;
      // Header, corner and footer regions raise one property change for their whole style model
      // rather than for the cell.
      if (this.rowheader)
      {
        this.sheetView.RaisePropertyChanged("RowHeaderStyleModel");
      }
      else
      {
        if (this.columnheader)
        {
          this.sheetView.RaisePropertyChanged("ColumnHeaderStyleModel");
          return;
        }
        if (this.sheetCorner)
        {
          this.sheetView.RaisePropertyChanged("SheetCornerStyleModel");
        }
        else
        {
          if (this.columnFooter)
          {
            this.sheetView.RaisePropertyChanged("ColumnFooterStyleModel");
            return;
          }
          // Data cells raise a change sized to the block. Example: viewrow 2, viewrow2 4,
          // viewcolumn 1 and viewcolumn2 1 give 3 rows and 1 column.
          this.sheetView.RaiseCellChanged(this.viewrow, this.viewcolumn, this.viewrow2 - this.viewrow + 1, this.viewcolumn2 - this.viewcolumn + 1);
        }
      }
    }

    /// <summary>
    /// Picks the data model for the cell's region, and the data area falls through to DataModel.
    /// IsValid treats a null result as an invalid cell.
    /// </summary>
    protected ISheetDataModel GetDataModel()
    {
      ISheetDataModel sheetDataModel;
      if (this.rowheader)
        sheetDataModel = this.sheetView.RowHeaderDataModel;
      else if (this.columnheader)
        sheetDataModel = this.sheetView.ColumnHeaderDataModel;
      else if (this.sheetCorner)
        sheetDataModel = this.sheetView.SheetCornerDataModel;
      else if (this.columnFooter)
        sheetDataModel = this.sheetView.ColumnFooterDataModel;
      else
        sheetDataModel = this.sheetView.DataModel;
      return sheetDataModel;
    }

    internal SheetView OwningSheetView => this.sheetView;

    /// <summary>
    /// Chooses the region in the same order as GetDataModel. Each call also recomputes
    /// useExtendData and isGroupStyle from the chosen model, so code that relies on those flags
    /// calls this first.
    /// </summary>
    internal ISheetStyleModel GetStyleModel()
    {
      ISheetStyleModel sheetStyleModel;
      if (this.rowheader)
        sheetStyleModel = this.sheetView.RowHeaderStyleModel;
      else if (this.columnheader)
        sheetStyleModel = this.sheetView.ColumnHeaderStyleModel;
      else if (this.sheetCorner)
        sheetStyleModel = this.sheetView.SheetCornerStyleModel;
      else if (this.columnFooter)
        sheetStyleModel = this.sheetView.ColumnFooterStyleModel;
      else
        sheetStyleModel = this.sheetView.StyleModel;
      Cell.GetStyleFlags(sheetStyleModel, out this.useExtendData, out this.isGroupStyle);
      return sheetStyleModel;
    }

    /// <summary>
    /// Uses the same region order as the other getters; the column footer is tested last and the
    /// data area uses SpanModel.
    /// </summary>
    internal ISheetSpanModel GetSpanModel()
    {
      ISheetSpanModel sheetSpanModel;
      if (this.rowheader)
        sheetSpanModel = this.sheetView.RowHeaderSpanModel;
      else if (this.columnheader)
        sheetSpanModel = this.sheetView.ColumnHeaderSpanModel;
      else if (this.sheetCorner)
        sheetSpanModel = this.sheetView.SheetCornerSpanModel;
      else
        sheetSpanModel = this.columnFooter ? this.sheetView.ColumnFooterSpanModel : this.sheetView.SpanModel;
      return sheetSpanModel;
    }

    /// <summary>
    /// Maps a view cell to model indexes, stores them in rowField and columnField, and checks both
    /// against the data model's bounds. Rows are mapped through GetModelRowFromViewRow only outside
    /// column headers, footers and the corner; columns are mapped only outside the row header and
    /// the corner. Example: a column header cell at view (1, 3) gets rowField 1 and the model
    /// column for view column 3. The result is false for a null model or for any negative or
    /// out-of-range index.
    /// </summary>
    protected bool IsValid(int viewrow, int viewcolumn)
    {
      ISheetDataModel dataModel = this.GetDataModel();
      this.rowField = this.columnheader || this.columnFooter ? viewrow : (this.sheetCorner ? viewrow : this.sheetView.GetModelRowFromViewRow(viewrow));
      this.columnField = this.rowheader ? viewcolumn : (this.sheetCorner ? viewcolumn : this.sheetView.GetModelColumnFromViewColumn(viewcolumn));
      return dataModel != null && 0 <= this.rowField && this.rowField < dataModel.RowCount && 0 <= this.columnField && this.columnField < dataModel.ColumnCount;
    }

    /// <summary>
    /// Only data-area cells with a sheet view react. A change of character set between the old and
    /// new cell types refreshes the 1x1 area at the given view cell.
    /// </summary>
    private void NotifyCellTypeChanged(int viewrow, int viewcolumn, ICellType ctOldUser, ICellType ctNewUser)
    {
      if (this.sheetCorner || this.rowheader || this.columnheader || (this.columnFooter || this.sheetView == null))
        return;
      if (DefaultSheetStyleModel.IsCharacterSetChanged(ctOldUser, ctNewUser))
        this.sheetView.NotifySheetRowsChanged(viewrow, viewcolumn, 1, 1);
    }

    /// <summary>
    /// Applies the same region filter as NotifyCellTypeChanged but refreshes the cell without any
    /// condition.
    /// </summary>
    private void RefreshCell(int viewrow, int viewcolumn)
    {
      if (this.sheetCorner || this.rowheader || this.columnheader || (this.columnFooter || this.sheetView == null))
        return;
      this.sheetView.NotifySheetRowsChanged(viewrow, viewcolumn, 1, 1);
    }


    /// <summary>
    /// False for column header, column footer and corner cells; otherwise follows the sheet's
    /// HasHorizontalGridLines.
    /// </summary>
    private bool IsColumnModelEnabled()
    {
      if (!this.columnheader && !this.columnFooter && !this.sheetCorner)
        return this.sheetView.HasHorizontalGridLines;
      return false;
    }

    /// <summary>
    /// False for row header and corner cells; otherwise follows HasColumnMapping.
    /// </summary>
    private bool IsRowModelEnabled()
    {
      if (!this.rowheader && !this.sheetCorner)
        return this.sheetView.HasColumnMapping;
      return false;
    }

    /// <summary>
    /// True when either check passes; the row check runs first.
    /// </summary>
    private bool IsRowOrColumnModelEnabled()
    {
      if (!this.IsRowModelEnabled())
        return this.IsColumnModelEnabled();
      return true;
    }

    /// <summary>
    /// Reads rowField and columnField, so IsValid must first run for the wanted cell. The result
    /// stays int.MinValue when no style model yields an id, including when group mapping leaves
    /// styleRow negative. For group styles the id comes from the target worksheet model: a mapped
    /// group with a non-negative row first remaps styleRow and styleColumn, and an unmapped group
    /// reads at the model indexes.
    /// </summary>
    private int GetStyleId()
    {
      int num = int.MinValue;
      ISheetStyleModel styleModel = this.GetStyleModel();
      Model.WorksheetStyleModel worksheetStyleModel = styleModel as Model.WorksheetStyleModel;
      this.styleRow = this.rowField;
      this.styleColumn = this.columnField;
      if (this.isGroupStyle)
      {
        worksheetStyleModel = ((GroupStyleModel)styleModel).Target as Model.WorksheetStyleModel;
        if (this.styleRow > -1 && ((GroupStyleModel)styleModel).IsMapped())
        {
          this.sheetView.Worksheet.MapGroupIndex(ref this.styleRow, ref this.styleColumn, styleModel as GroupStyleModel);
          if (this.styleRow >= 0)
            num = worksheetStyleModel.GetStyleId(this.styleRow, this.styleColumn);
        }
        else
          num = worksheetStyleModel.GetStyleId(this.styleRow, this.styleColumn);
      }
      else if (worksheetStyleModel != null)
        num = worksheetStyleModel.GetStyleId(this.styleRow, this.styleColumn);
      else if (styleModel is SubDefaultSheetStyleModel sheetStyleModel)
        num = sheetStyleModel.GetStyleId(this.styleRow, this.styleColumn);
      return num;
    }

    /// <summary>
    /// Decides whether the number format stored for styleId must change to use formatter. True
    /// means result should be written, and a null result stands for the default. Example: stored
    /// formatter A with requested B gives a copy holding B and true, while requested A gives false
    /// with the stored data as result. With nothing stored, a non-null formatter gives new data and
    /// true, and a null one gives false and null. When data is stored, resultFormatter receives its
    /// stored formatter.
    /// </summary>
    internal static bool TryGetNumberFormat(int styleId, IFormatter formatter, SpreadWorkbook workbook, out global::NumberFormatExtendData result, out IFormatter resultFormatter)
    {
      resultFormatter = null;
      result = (global::NumberFormatExtendData) null;
      ISpreadWinNumberFormatExtendData extendData;
      if (workbook.TryGetNumberFormatExtendData(styleId, out extendData))
      {
        result = (global::NumberFormatExtendData) extendData;
        resultFormatter = result.Formatter;
        if (resultFormatter != formatter)
        {
          // The stored data is copied, not modified, before the formatter is replaced.
          result = result.CreateCopy();
          result.Formatter = formatter;
          if (result.IsDefault)
            result = (global::NumberFormatExtendData) null;
          return true;
        }
        return false;
      }
      if (formatter != null)
      {
        result = new global::NumberFormatExtendData();
        result.Formatter = formatter;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Follows the same pattern as TryGetNumberFormat for the cell type: true means result should
    /// replace the stored data for styleId, and null stands for empty data. oldCellType is set only
    /// when the stored editor is an ICellType and is the same object as the stored cell type;
    /// otherwise it is null.
    /// </summary>
    internal static bool TryGetCellTypeData(ICellType newCellType, int styleId, SpreadWorkbook workbook, out global::StyleExtendData result, out ICellType oldCellType)
    {
      workbook.TryGetExtendData(styleId, out SpreadWinExtendData extendData);
      result = extendData as global::StyleExtendData;
      oldCellType = null;
      if (result != null)
      {
        IEditor pN = result.Editor;
        IEditor iEditor = pN;
        if (iEditor is ICellType cellType2 && iEditor == result.CellType)
          oldCellType = iEditor as ICellType;
        // No change is reported only when both Editor and CellType already equal newCellType; if
        // either differs, the copy gets both.
        if (result.Editor != newCellType || result.CellType != newCellType)
        {
          result = (global::StyleExtendData) result.CloneInternal();
          result.CellType = newCellType;
          result.Editor = newCellType;
          if (result.IsEmpty)
            result = (global::StyleExtendData) null;
          return true;
        }
        return false;
      }
      // With no stored data, a null cell type needs nothing and gives false.
      if (newCellType != null)
      {
        result = new global::StyleExtendData();
        result.Editor = newCellType;
        result.CellType = newCellType;
        return true;
      }
      return false;
    }


    /// <summary>
    /// Workbook implementation of the sheet's worksheet, read again on each access.
    /// </summary>
    private global::SpreadWorkbookImpl ExtendDataStore => this.sheetView.Worksheet.WorkbookImpl;

    /// <summary>
    /// Sorts a style model into the two flags that GetStyleModel stores as useExtendData and
    /// isGroupStyle. WorksheetStyleModel or SubDefaultSheetStyleModel gives true and false. A
    /// GroupStyleModel that is targeted and whose Target is a WorksheetStyleModel gives true and
    /// true. Anything else, null included, gives false and false.
    /// </summary>
    internal static void GetStyleFlags(
      ISheetStyleModel m_model,
      out bool m_isBackColorTargeted,
      out bool m_isBackColorGroupMapped)
    {
      m_isBackColorTargeted = m_isBackColorGroupMapped = false;
      if (m_model is Model.WorksheetStyleModel || m_model is SubDefaultSheetStyleModel)
      {
        m_isBackColorTargeted = true;
      }
      else
      {
        if (!(m_model is GroupStyleModel))
          return;
        GroupStyleModel groupStyleModel = m_model as GroupStyleModel;
        if (!groupStyleModel.IsTargetted() || !(groupStyleModel.Target is Model.WorksheetStyleModel))
          return;
        m_isBackColorTargeted = m_isBackColorGroupMapped = true;
      }
    }

    /// <summary>
    /// Clears styleInfo so no earlier values remain, then fills it from GetDirectInfo at rowField
    /// and columnField.
    /// </summary>
    private void LoadDirectStyle()
    {
      ISheetStyleModel sheetStyleModel = this.GetStyleModel();
      this.styleInfo.Reset();
      sheetStyleModel.GetDirectInfo(this.rowField, this.columnField, this.styleInfo);
    }

    /// <summary>
    /// Skips the write when styleInfo is empty and the model holds nothing for the cell, so an
    /// empty buffer is written only over existing info.
    /// </summary>
    private void SaveDirectStyle()
    {
      ISheetStyleModel sheetStyleModel = this.GetStyleModel();
      if (this.styleInfo.IsEmpty && sheetStyleModel.GetDirectInfo(this.rowField, this.columnField, null) == null)
        return;
      sheetStyleModel.SetDirectInfo(this.rowField, this.columnField, this.styleInfo);
    }

    [Browsable(false)]
    [FpDescription("Cell.Column")]
    public Column Column
    {
      // Built on first access for the block's column span and region flags, then reused.
      get
      {
        if (this.columnCache == null)
          this.columnCache = new Column(this.sheetView, this.viewcolumn, this.viewcolumn2, this.rowheader, this.columnheader, this.sheetCorner, this.columnFooter);
        return this.columnCache;
      }
    }

    [Browsable(false)]
    [FpDescription("Cell.Row")]
    public Row Row
    {
      // Built on first access for the block's row span and region flags, then reused.
      get
      {
        if (this.rowCache == null)
          this.rowCache = new Row(this.sheetView, this.viewrow, this.viewrow2, this.rowheader, this.columnheader, this.sheetCorner, this.columnFooter);
        return this.rowCache;
      }
    }

    [Browsable(false)]
    [FpDescription("Cell.Parent")]
    public Cells Parent
    {
      // Returns the Cells collection of the cell's region, chosen in the same order as the model
      // getters.
      get
      {
        if (this.rowheader)
          return this.sheetView.RowHeader.Cells;
        if (this.columnheader)
          return this.sheetView.ColumnHeader.Cells;
        if (this.sheetCorner)
          return this.sheetView.SheetCorner.Cells;
        return this.columnFooter ? this.sheetView.ColumnFooter.Cells : this.sheetView.Cells;
      }
    }

    /// <summary>
    /// Gets or sets the cell's value.
    /// </summary>
    [Browsable(false)]
    [FpDescription("Cell.Value")]
    public object Value
    {
      get
      {
        // Out-of-range cells read as null.
        if (!this.IsValid(this.viewrow, this.viewcolumn))
          return null;
        ISheetDataModel dataModel = this.GetDataModel();
        object data = dataModel.GetValue(this.rowField, this.columnField);
        // For a data-area cell that is the sheet's active cell, the editor's value replaces the
        // stored value while any SpreadView is editing this sheet.
        if (!this.rowheader && !this.columnheader && (!this.sheetCorner && !this.columnFooter) && (this.sheetView.ActiveRowIndex == this.viewrow && this.sheetView.ActiveColumnIndex == this.viewcolumn))
        {
          ISheetStyleModel sheetStyleModel = this.GetStyleModel();
          IEditor editor = null;
          // Finds the editor through the composite style format, with group remapping of styleRow
          // and styleColumn, when useExtendData is set, and otherwise through a StyleInfo
          // composite. Both ways pass -1 as the alternating row index.
          if (this.useExtendData)
          {
            this.styleRow = this.rowField;
            this.styleColumn = this.columnField;
            Model.WorksheetStyleModel worksheetStyleModel;
            if (this.isGroupStyle)
            {
              this.sheetView.Worksheet.MapGroupIndex(ref this.styleRow, ref this.styleColumn, sheetStyleModel as GroupStyleModel);
              worksheetStyleModel = ((GroupStyleModel) sheetStyleModel).Target as Model.WorksheetStyleModel;
            }
            else
              worksheetStyleModel = sheetStyleModel as Model.WorksheetStyleModel;
            if (worksheetStyleModel != null)
            {
              StyleFormat compositeStyleFormat = worksheetStyleModel.GetCompositeStyleFormat(this.styleRow, this.styleColumn, -1, true, false);
              editor = global::CellPainter.GetEditor(ref compositeStyleFormat);
            }
          }
          else
          {
            StyleInfo result = new StyleInfo();
            sheetStyleModel.GetCompositeInfo(this.rowField, this.columnField, -1, result);
            if (result != null)
              editor = result.Editor;
          }
          if (editor != null)
          {
            // Each view in edit mode on this sheet overwrites data, so the last such view wins.
            foreach (SpreadView spreadView in this.sheetView.SpreadViews)
            {
              if (spreadView.EditMode && this.sheetView == spreadView.CurrentWorkingSheetView)
                data = editor.GetEditorValue();
            }
          }
        }
        return data;
      }
      set
      {
        // While the sheet is loading, a cell with a non-empty Formula ignores the value.
        if (this.sheetView.isLoading && !string.IsNullOrEmpty(this.Formula))
          return;
        ISheetDataModel dataModel = this.GetDataModel();
        SubDefaultSheetDataModel defaultSheetDataModel = null;
        // Header and footer regions backed by a SubDefaultSheetDataModel write the whole block in
        // one call with view indexes. When the sheet has view indexes, each cell is mapped and
        // written separately instead.
        if (this.columnheader || this.rowheader || this.columnFooter)
          defaultSheetDataModel = dataModel as SubDefaultSheetDataModel;
        if (defaultSheetDataModel == null || this.sheetView.HasViewIndexes)
        {
          IEditor editor = null;
          ISheetStyleModel sheetStyleModel = this.GetStyleModel();
          Model.WorksheetStyleModel worksheetStyleModel = this.isGroupStyle ? ((GroupStyleModel) sheetStyleModel).Target as Model.WorksheetStyleModel : sheetStyleModel as Model.WorksheetStyleModel;
          // Visits every view cell of the inclusive block. IsValid refreshes rowField and
          // columnField for each cell, and out-of-range cells are skipped.
          for (int viewrow = this.viewrow; viewrow <= this.viewrow2; ++viewrow)
          {
            for (int viewcolumn = this.viewcolumn; viewcolumn <= this.viewcolumn2; ++viewcolumn)
            {
              if (this.IsValid(viewrow, viewcolumn))
              {
                if (defaultSheetDataModel != null)
                {
                  defaultSheetDataModel.SetValue(this.rowField, this.columnField, value);
                }
                else
                {
                  // For the active data-area cell while a view edits this sheet, the value goes
                  // into the editor instead of the data model. The editing control is marked dirty
                  // or modified, and the setter returns at once.
                  if (!this.rowheader && !this.columnheader && (!this.sheetCorner && !this.columnFooter) && (this.sheetView.ActiveRowIndex == viewrow && this.sheetView.ActiveColumnIndex == viewcolumn))
                  {
                    foreach (SpreadView spreadView in this.sheetView.SpreadViews)
                    {
                      if (spreadView.EditMode && this.sheetView == spreadView.CurrentWorkingSheetView)
                      {
                        if (this.useExtendData)
                        {
                          this.styleRow = this.rowField;
                          this.styleColumn = this.columnField;
                          if (this.isGroupStyle)
                            this.sheetView.Worksheet.MapGroupIndex(ref this.styleRow, ref this.styleColumn, sheetStyleModel as GroupStyleModel);
                          if (worksheetStyleModel != null)
                          {
                            StyleFormat compositeStyleFormat = worksheetStyleModel.GetCompositeStyleFormat(this.styleRow, this.styleColumn, -1, true, false);
                            editor = global::CellPainter.GetEditor(ref compositeStyleFormat);
                          }
                          else
                            editor = null;
                        }
                        else
                        {
                          StyleInfo result = new StyleInfo();
                          // The alternating row index is viewrow modulo AltRowCount; with
                          // AltRowCount 2, view row 5 uses index 1.
                          sheetStyleModel.GetCompositeInfo(this.rowField, this.columnField, viewrow % sheetStyleModel.AltRowCount, result);
                          if (result != null)
                            editor = result.Editor;
                        }
                        if (editor != null)
                        {
                          editor.SetEditorValue(value);
                          if (spreadView.EditingControl is GeneralEditor)
                          {
                            ((GeneralEditor) spreadView.EditingControl).SetDirtyState(true);
                            return;
                          }
                          if (spreadView.EditingControl is System.Windows.Forms.TextBoxBase)
                          {
                            ((System.Windows.Forms.TextBoxBase) spreadView.EditingControl).Modified = true;
                            return;
                          }
                          return;
                        }
                      }
                    }
                  }
                  // Reached for every other valid cell, and for the active cell when no editor is
                  // found.
                  dataModel.SetValue(this.rowField, this.columnField, value);
                }
              }
            }
          }
        }
        else
          defaultSheetDataModel.SetValueInternal(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, value);
      }
    }

    /// <summary>
    /// Gets the un-formatted, but aggregate-aware version of the Text property.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [ToolboxItem(false)]
    public string RealText
    {
      get
      {
        // Only an AggregationDataModel has a raw value, and a null raw value becomes an empty
        // string. Other models fall back to Text.
        ISheetDataModel dataModel = this.GetDataModel();
        if (this.IsValid(this.viewrow, this.viewcolumn) && dataModel is AggregationDataModel)
        {
          object obj = (dataModel as AggregationDataModel).GetRawValue(this.rowField, this.columnField);
          return obj != null ? obj.ToString() : string.Empty;
        }
        return this.Text;
      }
    }

    /// <summary>
    /// Forwards both reads and writes to the virtual DisplayText.
    /// </summary>
    [FpDescription("Cell.Text")]
    [ReadOnly(false)]
    public string Text
    {
      get
      {
        return this.DisplayText;
      }
      set
      {
        this.DisplayText = value;
      }
    }

    /// <summary>
    /// Returns the cell's value as displayed, with an empty string in place of null, also for
    /// out-of-range cells.
    /// </summary>
    internal virtual string DisplayText
    {
      get
      {
        string text = null;
        if (this.IsValid(this.viewrow, this.viewcolumn))
        {
          // flag is true only for data-area cells.
          bool flag = !this.rowheader && !this.columnheader && (!this.sheetCorner && !this.columnFooter);
          // Worksheet-cell path, taken when useExtendData is set and IsMultiCell is false. The
          // active cell takes its text from the live editor; other cells take it from the
          // worksheet's own cell objects.
          if (this.useExtendData && !this.IsMultiCell)
          {
            if (flag)
            {
              ISheetDataModel dataModel = this.GetDataModel();
              if (this.sheetView.ActiveRowIndex == this.viewrow && this.sheetView.ActiveColumnIndex == this.viewcolumn)
              {
                bool flag1 = false;
                // flag1 records that some view is editing this sheet. If that view's control is an
                // IEditorHost, its Text is returned directly; the loop stops at the first editing
                // view either way.
                foreach (SpreadView spreadView in this.sheetView.SpreadViews)
                {
                  if (spreadView.EditMode && this.sheetView == spreadView.CurrentWorkingSheetView)
                  {
                    flag1 = true;
                    if (spreadView.EditingControl is global::IEditorHost editingControl)
                    {
                      text = editingControl.Text;
                      return text == null ? string.Empty : text;
                    }
                    break;
                  }
                }
                if (flag1)
                {
                  // Without an IEditorHost, the cell's editor supplies the text. An
                  // EditBaseCellType uses its inner editor's text if it has one; otherwise the
                  // editor value is formatted, or converted with ToString for group data models or
                  // when there is no formatter.
                  IEditor editor = null;
                  IFormatter formatter = null;
                  ISheetStyleModel sheetStyleModel = this.GetStyleModel();
                  this.GetEditorAndFormatter(sheetStyleModel, flag, out editor, out formatter);
                  if (editor != null)
                  {
                    if (editor is EditBaseCellType && (editor as EditBaseCellType).editor != null)
                    {
                      text = ((editor as EditBaseCellType).editor).Text;
                    }
                    else
                    {
                      object editorValue = editor.GetEditorValue();
                      if (editorValue != null)
                      {
                        // Calculation errors are converted with ValueConverter.ToFarPointError
                        // before formatting.
                        if (editorValue is CalcError code3)
                          editorValue = global::ValueConverter.ToFarPointError(code3);
                        if (!(dataModel is GroupDataModel))
                        {
                          if (formatter != null)
                            text = formatter.Format(editorValue);
                          else
                            text = editorValue.ToString();
                        }
                        else
                          text = editorValue.ToString();
                      }
                    }
                    if (text == null)
                      return string.Empty;
                    return text;
                  }
                }
              }
              // Group data models map the view row to a worksheet row with GetIndex. A negative
              // index means there is no worksheet row, and the group model's own value is shown,
              // or an empty string for null.
              if (dataModel is GroupDataModel groupDataModel1)
              {
                int index = groupDataModel1.GetIndex(this.rowField);
                if (index >= 0)
                  return this.sheetView.Worksheet.Cells[index, this.columnField].Text;
                object obj = groupDataModel1.GetValue(this.rowField, this.columnField);
                if (obj != null)
                  return obj.ToString();
                return "";
              }
              return this.sheetView.Worksheet.Cells[this.rowField, this.columnField].Text;
            }
            // Header and footer regions read their text from the matching internal header or
            // footer cells of the worksheet; the corner yields an empty string.
            if (this.rowheader)
              return this.sheetView.Worksheet.RowHeaderInternal.Cells[this.rowField, this.columnField].Text;
            if (this.columnheader)
              return this.sheetView.Worksheet.ColumnHeaderInternal.Cells[this.rowField, this.columnField].Text;
            if (this.columnFooter)
              return this.sheetView.Worksheet.ColumnFooterInternal.Cells[this.rowField, this.columnField].Text;
            return "";
          }
          // General path: start from the data model value, and for the active data-area cell fetch
          // the editor and formatter once. flag2 records that fetch so it is not repeated below.
          ISheetDataModel dataModel1 = this.GetDataModel();
          IEditor editor1 = null;
          IFormatter formatter1 = null;
          object data = dataModel1.GetValue(this.rowField, this.columnField);
          bool flag2 = false;
          ISheetStyleModel sheetStyleModel1 = this.GetStyleModel();
          if (flag && this.sheetView.ActiveRowIndex == this.viewrow && this.sheetView.ActiveColumnIndex == this.viewcolumn)
          {
            this.GetEditorAndFormatter(sheetStyleModel1, flag, out editor1, out formatter1);
            flag2 = true;
            if (editor1 != null)
            {
              // A view editing this sheet replaces data with the editor value, or returns an
              // EditBaseCellType's inner editor text at once.
              foreach (SpreadView spreadView in this.sheetView.SpreadViews)
              {
                if (spreadView.EditMode && this.sheetView == spreadView.CurrentWorkingSheetView)
                {
                  if (editor1 is EditBaseCellType && (editor1 as EditBaseCellType).editor != null)
                  {
                    text = ((editor1 as EditBaseCellType).editor).Text;
                    return text == null ? string.Empty : text;
                  }
                  data = editor1.GetEditorValue();
                }
              }
            }
          }
          if (data != null)
          {
            if (data is CalcError error)
              data = global::ValueConverter.ToFarPointError(error);
            // Group data models always use ToString; other models use the formatter when the style
            // provides one.
            if (!(dataModel1 is GroupDataModel))
            {
              if (!flag2)
                this.GetEditorAndFormatter(sheetStyleModel1, flag, out editor1, out formatter1);
              if (formatter1 != null)
                text = formatter1.Format(data);
              else
                text = data.ToString();
            }
            else
              text = data.ToString();
          }
        }
        if (text == null)
          return string.Empty;
        return text;
      }
      set
      {
        ISheetDataModel dataModel = this.GetDataModel();
        // An empty string is treated as null, so clearing the text stores null.
        if (value != null && value.Length == 0)
          value = null;
        if (dataModel == null)
          return;
        object obj1 = value;
        ISheetStyleModel m_model = this.GetStyleModel();
        // Worksheet-cell path, used for valid data-area cells when useExtendData is set,
        // IsMultiCell is false and the row is not outside a group. The first view editing this
        // sheet supplies the IEditorHost, if its control is one.
        if (this.useExtendData && !this.IsMultiCell && (!this.rowheader && !this.columnheader && (!this.columnFooter && !this.sheetCorner)) && this.IsValid(this.viewrow, this.viewcolumn) && !this.IsRowOutsideGroup(this.viewrow))
        {
          Model.WorksheetStyleModel worksheetStyleModel = m_model as Model.WorksheetStyleModel;
          global::IEditorHost editingControl = (global::IEditorHost) null;
          foreach (SpreadView spreadView in this.sheetView.SpreadViews)
          {
            if (spreadView.EditMode && this.sheetView == spreadView.CurrentWorkingSheetView)
            {
              editingControl = spreadView.EditingControl as global::IEditorHost;
              break;
            }
          }
          // With view indexes, IsValid maps each view cell and TrySetParsedValue is tried first;
          // when it returns false, the text goes to the 1x1 range at the model indexes. The inner
          // loop stops after its first valid cell, and the editor host, if any, receives the text.
          if (this.sheetView.HasViewIndexes)
          {
            for (int viewrow = this.viewrow; viewrow <= this.viewrow2; ++viewrow)
            {
              for (int viewcolumn = this.viewcolumn; viewcolumn <= this.viewcolumn2; ++viewcolumn)
              {
                if (this.IsValid(viewrow, viewcolumn))
                {
                  if (!this.TrySetParsedValue(dataModel, value, worksheetStyleModel, this.rowField, this.columnField))
                    this.GetCellRange(this.rowField, this.columnField, this.rowField, this.columnField).Text = value;
                  if (editingControl != null)
                  {
                    editingControl.SetValue(value);
                    break;
                  }
                  break;
                }
              }
            }
          }
          else
          {
            // Without view indexes, the editor host gets the text once. View indexes are then
            // passed straight to GetCellRange and TrySetParsedValue for each cell, and the result
            // of TrySetParsedValue is not used.
            if (editingControl != null)
              editingControl.SetValue(value);
            for (int viewrow = this.viewrow; viewrow <= this.viewrow2; ++viewrow)
            {
              for (int viewcolumn = this.viewcolumn; viewcolumn <= this.viewcolumn2; ++viewcolumn)
              {
                this.GetCellRange(viewrow, viewcolumn, viewrow, viewcolumn).Text = value;
                this.TrySetParsedValue(dataModel, value, worksheetStyleModel, viewrow, viewcolumn);
              }
            }
          }
        }
        else
        {
          // General path: each valid cell gets its editor and formatter from the composite style,
          // and then the text is parsed and stored.
          IEditor editor = null;
          Model.WorksheetStyleModel worksheetStyleModel = this.isGroupStyle ? ((GroupStyleModel) m_model).Target as Model.WorksheetStyleModel : m_model as Model.WorksheetStyleModel;
          for (int viewrow = this.viewrow; viewrow <= this.viewrow2; ++viewrow)
          {
            for (int viewcolumn = this.viewcolumn; viewcolumn <= this.viewcolumn2; ++viewcolumn)
            {
              if (this.IsValid(viewrow, viewcolumn))
              {
                object obj2 = obj1;
                IFormatter formatter = null;
                // Uses the composite format path, with group remapping of styleRow and
                // styleColumn, when useExtendData is set and a worksheet style model exists.
                // Otherwise it uses a StyleInfo composite with the alternating row index.
                if (this.useExtendData && worksheetStyleModel != null)
                {
                  this.styleRow = this.rowField;
                  this.styleColumn = this.columnField;
                  if (this.isGroupStyle)
                    this.sheetView.Worksheet.MapGroupIndex(ref this.styleRow, ref this.styleColumn, m_model as GroupStyleModel);
                  if (worksheetStyleModel != null)
                  {
                    this.styleFormat = worksheetStyleModel.GetCompositeStyleFormat(this.styleRow, this.styleColumn, -1, true, false);
                    editor = global::CellPainter.GetEditor(ref this.styleFormat);
                    formatter = global::CellPainter.GetFormatter(ref this.styleFormat);
                  }
                  else
                  {
                    editor = null;
                    formatter = null;
                  }
                }
                else
                {
                  StyleInfo result = new StyleInfo();
                  m_model.GetCompositeInfo(this.rowField, this.columnField, viewrow % m_model.AltRowCount, result);
                  if (result != null)
                  {
                    formatter = result.Formatter;
                    editor = result.Editor;
                  }
                }
                // A formatter that reports Text as unsupported ends the setter without storing
                // anything.
                if (formatter != null && formatter is IPropertyAllowedSupport && !(formatter as IPropertyAllowedSupport).IsPropertySupported("Text"))
                  return;
                // Only non-empty text with a formatter is parsed; otherwise the string, or null,
                // is stored as it is.
                if (value != null && value.Length > 0 && formatter != null)
                {
                  // During loading, parsing is queued: the block's top-left cell is added as a 1x1
                  // range to parseFormatRanges, and the raw text is stored for now.
                  if (this.sheetView.isLoading)
                  {
                    if (this.sheetView.parseFormatRanges == null)
                      this.sheetView.parseFormatRanges = new System.Collections.ArrayList();
                    this.sheetView.parseFormatRanges.Add(new Model.CellRange(this.viewrow, this.viewcolumn, 1, 1));
                  }
                  else
                  {
                    // The formatter's current parse format for the cell is saved and then cleared,
                    // so Parse runs without it.
                    string parseFormatString = string.Empty;
                    IFormatProvider parseFormatProvider = null;
                    if (formatter is IParseFormatSupport && this.sheetView.StyleModel is IParseFormatSupport)
                    {
                      IParseFormatSupport parseFormatSupport = formatter as IParseFormatSupport;
                      parseFormatSupport.GetParseFormat(this.rowField, this.columnField, ref parseFormatString, ref parseFormatProvider);
                      parseFormatSupport.SetParseFormat(this.rowField, this.columnField, string.Empty, null);
                    }
                    obj2 = formatter.Parse(value);
                    // After parsing, whatever parse format the formatter now holds for the cell
                    // moves to the style model, and the saved one is put back on the formatter. If
                    // only the style model supports parse formats, its entry is cleared.
                    if (formatter is IParseFormatSupport && m_model is IParseFormatSupport)
                    {
                      IParseFormatSupport parseFormatSupport1 = formatter as IParseFormatSupport;
                      IParseFormatSupport parseFormatSupport2 = m_model as IParseFormatSupport;
                      string parseFormatString1 = string.Empty;
                      IFormatProvider parseFormatProvider1 = null;
                      parseFormatSupport1.GetParseFormat(this.rowField, this.columnField, ref parseFormatString1, ref parseFormatProvider1);
                      parseFormatSupport1.SetParseFormat(this.rowField, this.columnField, parseFormatString, parseFormatProvider);
                      parseFormatSupport2.SetParseFormat(this.rowField, this.columnField, parseFormatString1, parseFormatProvider1);
                    }
                    else if (m_model is IParseFormatSupport)
                    {
                      IParseFormatSupport parseFormatSupport = m_model as IParseFormatSupport;
                      parseFormatSupport.SetParseFormat(this.rowField, this.columnField, string.Empty, null);
                    }
                  }
                }
                // Same editor hand-off as the Value setter: the parsed value goes to the active
                // cell's editor, the control is marked dirty or modified, and the setter returns.
                if (!this.rowheader && !this.columnheader && (!this.sheetCorner && !this.columnFooter) && (editor != null && this.sheetView.ActiveRowIndex == viewrow && this.sheetView.ActiveColumnIndex == viewcolumn))
                {
                  foreach (SpreadView spreadView in this.sheetView.SpreadViews)
                  {
                    if (spreadView.EditMode && spreadView.CurrentWorkingSheetView == this.sheetView)
                    {
                      editor.SetEditorValue(obj2);
                      if (spreadView.EditingControl is GeneralEditor)
                      {
                        ((GeneralEditor) spreadView.EditingControl).SetDirtyState(true);
                        return;
                      }
                      if (spreadView.EditingControl is System.Windows.Forms.TextBoxBase)
                      {
                        ((System.Windows.Forms.TextBoxBase) spreadView.EditingControl).Modified = true;
                        return;
                      }
                      return;
                    }
                  }
                }
                // Stores the parsed value, or the raw text or null when no parsing applied.
                dataModel.SetValue(this.rowField, this.columnField, obj2);
              }
            }
          }
        }
      }
    }
  }
}
