/*
 * Measures the preferred size of a cell, reads and writes row heights, applies outline or inside
 * borders across a cell range, reports cell error text and maps a pixel point to a cell for
 * SheetView. Most row-height methods first map a view row to a model row with
 * GetModelRowFromViewRow and then read rowAxisModel by the model index. Index -1 on an axis model
 * holds the default size used for entries with no size of their own. Preview rows add their own
 * height on top of non-group rows, and group rows from an IGroupSupport data model take separate
 * paths. The two border methods rebuild each affected cell's border from the range edges, so only
 * the needed sides are drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
   	public partial class SheetView
   	{
      /// <summary>
      /// Computes the size a cell's content needs, in unzoomed pixels, with width fixed to the
      /// column (fixedWidth true) or height fixed to the row (false). It builds an Appearance from
      /// the conditional-format result, picks a renderer, measures the value in a zoom-scaled box,
      /// undoes the zoom and adds border and grid-line space through ComputeBorderAdjustedSize when
      /// a root workbook view exists.
      /// </summary>
      internal void MeasureCellPreferredSize(int row, int column, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value, bool fixedWidth, out int preferredHeight, out int preferredWidth)
      {
        // Visualization values such as data bars report a minimal 1x1 size so they never widen or
        // heighten the row or column being fitted.
        if (value is GrapeCity.CalcEngine.VisualizationData)
        {
          preferredHeight = preferredWidth = 1;
          return;
        }
        
        int cellWidth = 0, cellHeight = 0, columnSize = 0, rowSize = 0;
        preferredHeight = rowSize;
        preferredWidth = columnSize;
        RalraNo ralraNo = this.GetRootSheet().RalraNo;
        // In right-to-left layout the left and right grid-line insets swap, so the leading edge
        // gets the right inset.
        bool flag = ralraNo != null && ralraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
        Appearance appearance = new Appearance();
        System.Drawing.Bitmap bitmap = null;
        
        float zoomFactor = this.worksheet.ZoomFactor;
        System.Drawing.Graphics graphics = null;
        GridLine horizontalLine = this.HorizontalGridLine;
        GridLine verticalLine = this.VerticalGridLine;
        int leftInset = flag ? verticalLine.GetRightInset() : verticalLine.GetLeftInset();
        int rightInset = flag ? verticalLine.GetLeftInset() : verticalLine.GetRightInset();
        int topInset = horizontalLine.GetTopInset();
        int bottomInset = horizontalLine.GetBottomInset();
        GrapeCity.Spreadsheet.Workbook workbook = this.worksheet.WorkbookImpl;
        // The formatted appearance comes from the conditional-format result, so measured fonts and
        // formatting match what is painted.
        CellPainter.ApplyAppearance(ref result.Format, workbook, ref appearance, true);
        appearance.RightToLeft = flag;
        appearance.DisplayZero = this.DisplayZero;
        ISheetAxisModel rowAxis = this.RowAxisModel;
        SpreadView spreadView = ralraNo == null ? null : ralraNo.GetRootWorkbook();
        // With no root workbook view both buttons count as drawn, so the measurement leaves room
        // for them.
        if (spreadView != null)
        {
          appearance.DrawPrimaryButton = spreadView.ShouldDrawPrimaryButtonAt(this, row, column);
          appearance.DrawSecondaryButton = spreadView.ShouldDrawSecondaryButtonAt(this, row, column);
        }
        else
          appearance.DrawPrimaryButton = appearance.DrawSecondaryButton = true;
        // A missing font falls back to the first attached view's owner font and zoom, else the
        // default control font with ScaleDimensionX divided back by the sheet zoom.
        if (appearance.Font == null)
        {
          var col = spreadViews;
          if (col.Count > 0)
          {
            appearance.ScaleDimensionX = ((SpreadView)col[0]).Owner.EffectiveZoomFactor;
            appearance.Font = ((SpreadView)col[0]).Owner.Font;
          }
          else
          {
            appearance.ScaleDimensionX = this.ScaleDimensionX / zoomFactor;
            appearance.Font = System.Windows.Forms.Control.DefaultFont;
          }
        }
        else
          appearance.ScaleDimensionX = this.ScaleDimensionX / zoomFactor;
        // Renderer order: the format's own renderer, then the active skin renderer, then
        // GeneralCellType under legacy style behavior or with no RalraNo, otherwise the shared
        // UniversalCellType instance.
        FarPoint.Win.Spread.CellType.IRenderer renderer = CellPainter.GetRenderer(ref result.Format);
        if (renderer == null)
        {
          if (ralraNo != null)
            renderer = ralraNo.ActiveSkin.Renderer;
          if (renderer == null)
            renderer = ralraNo == null || (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0 ? (FarPoint.Win.Spread.CellType.IRenderer) new GeneralCellType() : FarPoint.Win.Spread.CellType.UniversalCellType.Instance;
        }
        FarPoint.Win.Spread.CellType.UniversalCellType universalCellType = renderer as FarPoint.Win.Spread.CellType.UniversalCellType;
        // Only non-universal renderers and icon-set rules get a Graphics here, backed by a 1x1
        // bitmap that is disposed at the end of the method.
        if (universalCellType == null || result.IconSetRule != null)
        {
          bitmap = new System.Drawing.Bitmap(1, 1);
          graphics = System.Drawing.Graphics.FromImage(bitmap);
        }
        IBorder border = CellPainter.GetBorder(ref result.Format, workbook, false);

        columnSize = this.ColumnAxisModel.GetSize(column);
        // When formulas are shown the column is measured at twice its width, giving formula text
        // more room.
        if (((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.DisplayFormulas)
          columnSize *= 2;        
        rowSize = this.RowAxisModel.GetSize(row);
        // Axis sizes are unzoomed, so they are scaled by the zoom and rounded up. For example, 64
        // pixels at zoom 1.25 gives 80.
        int width = DoubleMath.CeilingRounded(columnSize * zoomFactor);
        int height = DoubleMath.CeilingRounded(rowSize * zoomFactor);
        if (spreadView != null)
        {
          System.Drawing.Size parsedGridWidthHeight = spreadView.ComputeBorderAdjustedSize(this, flag, border, verticalLine, horizontalLine, width, height, false);
          cellWidth = parsedGridWidthHeight.Width;
          cellHeight = parsedGridWidthHeight.Height;
        }
        else
        {
          cellWidth = width;
          cellHeight = height;
        }
        System.Drawing.Size size;
        if (universalCellType != null)
        {
          // Zero sizes become 1, so the sign applied on the next line still marks which dimension
          // is free.
          if (cellWidth == 0)
            cellWidth = 1;
          if (cellHeight == 0)
            cellHeight = 1;
          // For the universal renderer the free dimension is passed negated: fixedWidth gives
          // (width, -height), otherwise (-width, height).
          size = fixedWidth ? new System.Drawing.Size(cellWidth, -cellHeight) : new System.Drawing.Size(-cellWidth, cellHeight);
          GrapeCity.Native.WindowsGraphics windowsGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);
          var context = new SpreadCellPainter(windowsGraphics, graphics, this, ralraNo != null && ralraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
          // When the DPI scale differs from zoom, the box is scaled by ScaleDimensionX / zoom
          // before measuring and back afterward. For example, scale 1.5 at zoom 1 turns width 100
          // into 150, and a measured 150 returns to 100.
          if (this.ScaleDimensionX != zoomFactor)
          {
            size.Width = DoubleMath.CeilingRounded(size.Width * this.ScaleDimensionX / zoomFactor);
            size.Height = DoubleMath.CeilingRounded(size.Height * this.ScaleDimensionX / zoomFactor);
          }
          GrapeCity.Spreadsheet.HorizontalAlignment ha;
          size = universalCellType.GetPreferredSize(context, size, ref result, value, out ha);
          if (this.ScaleDimensionX != zoomFactor)
          {
            size.Width = DoubleMath.CeilingRounded(size.Width * zoomFactor / this.ScaleDimensionX);
            size.Height = DoubleMath.CeilingRounded(size.Height * zoomFactor / this.ScaleDimensionX);
          }
          windowsGraphics.Dispose();
        }
        else
        {
          // Other renderers get int.MaxValue in the free dimension, so that dimension is limited
          // only by the content.
          size = fixedWidth ? new System.Drawing.Size(cellWidth, int.MaxValue) : new System.Drawing.Size(int.MaxValue, cellHeight);
          // Fonts are backed up and restored around the call, so any font changes made while
          // measuring do not remain on the appearance.
          appearance.BackupFonts();
          size = renderer.GetPreferredSize(graphics, size, appearance, value, zoomFactor);
          appearance.RestoreFonts();
        }
        // The measured size is divided by the zoom and rounded up, returning it to unzoomed
        // pixels. For example, 81 at zoom 1.25 gives 65.
        if (zoomFactor != 1f)
          size = new System.Drawing.Size((int) Math.Ceiling((double) (size.Width / zoomFactor)), (int) Math.Ceiling((double) (size.Height / zoomFactor)));
        // An empty measurement on a visible row falls back to the row axis default size (index -1)
        // for both dimensions.
        if (size.IsEmpty && rowAxis.GetVisible(row))
        {
          size = new System.Drawing.Size(rowAxis.GetSize(-1), rowAxis.GetSize(-1));
          preferredHeight = size.Height;
          preferredWidth = size.Width;
        }
        else
        {
          if (spreadView != null)
          {
            System.Drawing.Size parsedGridWidthHeight = spreadView.ComputeBorderAdjustedSize(this, flag, border, verticalLine, horizontalLine, size.Width, size.Height, true);
            cellWidth = parsedGridWidthHeight.Width;
            cellHeight = parsedGridWidthHeight.Height;
          }
          else
          {
            cellWidth = size.Width;
            cellHeight = size.Height;
          }
          // Both outputs start at 0, so the Max calls only guard against a negative adjusted size.
          preferredWidth = Math.Max(cellWidth, preferredWidth);
          preferredHeight = Math.Max(cellHeight, preferredHeight);
        }
        // The bitmap and graphics exist only when created above, and bitmap is the marker for
        // disposing both.
        if (bitmap == null)
          return;
        bitmap.Dispose();
        graphics.Dispose();
	  }

      /// <summary>
      /// Reports whether a row holds any value. The row is mapped to a model row when isViewRow is
      /// true, and a data model with optimized enumeration answers directly instead of scanning
      /// every column.
      /// </summary>
      internal bool HasRowData(int row, bool isViewRow)
      {
        row = isViewRow ? this.GetModelRowFromViewRow(row) : row;
        if (this.dataModel is IOptimizedEnumerationSupport5 optimized)
          return optimized.IsRowUsed(row, false, false, false);
        for (int count = this.ColumnCount, column = 0; column < count; column++)
        {
          if (this.dataModel.GetValue(row, column) != null)
            return true;
        }
        return false;
      }

      /// <summary>
      /// Returns the header row's size, with 0 for a hidden row. A stored -1 (no size of its own)
      /// yields defaultSize, so a hidden row returns 0 and not the default.
      /// </summary>
      internal int GetColumnHeaderRowHeightOrDefault(int index, int defaultSize)
      {
        int size = this.columnHeaderAxisModel.GetVisible(index) ? this.columnHeaderAxisModel.GetSize(index) : 0;
        if (size != -1)
          return size;
        return defaultSize;
      }

      /// <summary>
      /// Returns the footer row's size with the same rule as the header version: 0 when hidden, and
      /// defaultSize when the stored size is -1.
      /// </summary>
      internal int GetColumnFooterRowHeightOrDefault(int index, int defaultSize)
      {
        int size = this.columnFooterAxisModel.GetVisible(index) ? this.columnFooterAxisModel.GetSize(index) : 0;
        if (size != -1)
          return size;
        return defaultSize;
      }

      /// <summary>
      /// The size is written straight to the header axis, with no notifications raised.
      /// </summary>
      internal void SetColumnHeaderRowHeight(int index, int size)
      {
        this.columnHeaderAxisModel.SetSize(index, size);
      }

      internal void SetColumnFooterRowHeight(int index, int size)
      {
        this.columnFooterAxisModel.SetSize(index, size);
      }

      #region row height

      /// <summary>
      /// To increase performance, the SheetView object caches cell layout information. This method returns the height of the specified row.
   		/// </summary>
   		/// <param name="row">The target row.</param>
   		/// <returns>The row height in pixels.</returns>
   		/// <seealso cref="SheetView.GetRowHeight"/>
      public int GetRowHeight(int row)
      {
        // Passes visible as true to GetRowHeightInternal, so the height reflects the row's
        // visibility.
        return GetRowHeightInternal(row, true);
      }

      /// <summary>
     /// To increase performance, the SheetView object caches cell layout information. This method returns the height of the specified row. 
   	 /// </summary>
     /// <param name="row">The row index.</param>
     /// <param name="visible">Indicates whether it is visible</param>
     /// <returns>The row height in pixels.</returns>
     /// <seealso cref="SheetView.GetRowHeight"/>
     internal int GetRowHeightInternal(int row, bool visible)
      {
        // Group rows are tested by view index while sizes are read by model index.
        int modelRow = this.GetModelRowFromViewRow(row);
        IGroupSupport ig = this.Models.Data as IGroupSupport;
        // Group rows ignore IsRowVisibleCore and show only when they pass the filter visibility
        // check and the row filter has not filtered out their model row.
        if (ig != null && ig.IsGroup(row))
        {
          if (!this.GetRowVisibleForFilter(row, visible) || this.rowFilter != null && this.rowFilter.IsRowFilteredOut(modelRow))
            return 0;
          return this.rowAxisModel.GetSize(modelRow);
        }
        // Any other row returns its axis size only when IsRowVisibleCore accepts it, with the
        // visible flag passed inverted; otherwise it returns 0.
        return this.IsRowVisibleCore(row, modelRow, -1, !visible) ? this.rowAxisModel.GetSize(modelRow) : 0;
      }

      /// <summary>
      /// Allows the fast extent sum from ComputeAxisExtent only when the axis supports
      /// non-empty-index enumeration and the sheet has no grouped data model, populated row
      /// indexes, active hide-row filter, row range groups or visible preview rows. Any of these
      /// can change row heights outside the axis model.
      /// </summary>
      internal bool CanOptimizeAxis(ISheetAxisModel axisModel)
      {
        if (!(axisModel is IOptimizedSheetAxisModelSupport4))
          return false;
        IGroupSupport ig = this.Models.Data as IGroupSupport;
        if (ig != null)
          return false;
        if (this.RowIndexes.PopulatedEnd > 0)
          return false;
        if (this.rowFilter is HideRowFilter && this.HasActiveFilter())
          return false;
        if (this.rangeGroupModel.GetGroupLevels(true) > 0)
          return false;
        if (this.PreviewRowData != null && this.PreviewRowData.Visible)
          return false;
        return true;
      }

      /// <summary>
      /// Column-side counterpart of CanOptimizeAxis. It checks only optimized axis support,
      /// populated column indexes and column range groups.
      /// </summary>
      internal bool IsOptimizedAxisEnabled(ISheetAxisModel axisModel)
      {
        return axisModel is IOptimizedSheetAxisModelSupport4 && this.ColumnIndexes.PopulatedEnd <= 0 && !(this.rangeGroupModel.GetGroupLevels(false) > 0);
      }

      /// <summary>
      /// Sums scaled sizes of the visible indices in [start, end). Only indices returned by
      /// NextNonEmptyIndex are visited one by one, and every other index counts at the default size
      /// stored at -1. For example, with start 0, end 10, index 2 sized 30, index 5 sized -1,
      /// default 20, defaultSize 15 and scale 1, the sum is 30 + 15 + 8 * 20 = 205.
      /// </summary>
      internal int ComputeAxisExtent(int start, int end, float scale, ISheetAxisModel axisModel, int defaultSize = -1, int specialIndex = -1, int specialSize = 0)
      {
        if (start < 0)
          start = 0;
        // An empty or inverted range sums to 0, and a negative start is clamped to 0 first.
        if (end <= start)
          return 0;
        IOptimizedSheetAxisModelSupport4 optimized = axisModel as IOptimizedSheetAxisModelSupport4;
        int total = 0;
        int size;
        int index = start - 1;
        int counted = 0;
        // specialIndex replaces that one index's size with specialSize, for example a size still
        // being dragged. The flag tracks whether it has been added yet.
        bool specialPending = specialIndex >= start && !(specialIndex > end);
        index = optimized.NextNonEmptyIndex(index);
        while (index > -1 && index < end)
        {
          if (axisModel.GetVisible(index))
          {
            if (index == specialIndex)
            {
              total += specialSize;
              specialPending = false;
            }
            else
            {
              size = axisModel.GetSize(index);
              // Each size is scaled and rounded up on its own, and a stored -1 uses defaultSize,
              // so the total equals adding up individually rounded sizes.
              total += DoubleMath.CeilingRounded((size == -1 ? defaultSize : size) * scale);
            }
          }
          // Hidden indices are still counted, so the default fill below does not count them again
          // at default size.
          counted++;
          index = optimized.NextNonEmptyIndex(index);
        }
        if (axisModel.GetVisible(-1))
        {
          // A special index that had no size of its own is added here and counted, so it is not
          // also charged at default size.
          if (specialPending && counted <= specialIndex && end > specialIndex)
          {
            total += specialSize;
            counted++;
          }
          size = axisModel.GetSize(-1);
          // Indices that were never visited are charged the rounded default size. If the default
          // entry at -1 is hidden, they add nothing.
          total += (end - start - counted) * DoubleMath.CeilingRounded((size == -1 ? defaultSize : size) * scale);
        }
        return total;
      }

      /// <summary>
      /// Adds the preview row's height only when previews show, the row is not a group row and the
      /// row itself has nonzero height, so hidden rows stay at 0.
      /// </summary>
      internal int GetRowHeightWithPreview(int row)
      {
        int height = GetRowHeightInternal(row, true);
        bool isGroup = false;
        IGroupSupport ig = this.Models.Data as IGroupSupport;
        if (ig != null)
          isGroup = ig.IsGroup(row);
        if (this.PreviewRowInfo.Visible && height != 0 && !isGroup)
          height += this.PreviewRowInfo.Height;
        return height;
      }

      /// <summary>
      /// Returns the preview height any non-group row would carry, regardless of the row's own
      /// visibility.
      /// </summary>
      internal int GetPreviewRowHeight(int row)
      {
        bool isGroup = false;
        IGroupSupport ig = this.Models.Data as IGroupSupport;
        if (ig != null)
          isGroup = ig.IsGroup(row);
        if (this.PreviewRowInfo.Visible && !isGroup)
          return this.PreviewRowInfo.Height;
        return 0;
      }

      internal int GetScaledRowHeight(int row, float scale)
      {
        // The row height and preview height are each scaled and rounded up on their own before
        // being added, so the result matches drawing them as two strips.
        int height = DoubleMath.CeilingRounded(GetRowHeightInternal(row, true) * scale);
        bool isGroup = false;
        IGroupSupport ig = this.Models.Data as IGroupSupport;
        if (ig != null)
          isGroup = ig.IsGroup(row);
        if (this.PreviewRowInfo.Visible && height != 0 && !isGroup)
          height += DoubleMath.CeilingRounded(this.PreviewRowInfo.Height * scale);
        return height;
      }

      internal int GetViewRowHeight(int row, bool ignoreVisible)
      {
        int modelRow = this.GetModelRowFromViewRow(row);
        // With ignoreVisible the row's stored size is used even when it is hidden.
        bool visible = ignoreVisible || this.rowAxisModel.GetVisible(modelRow);
        int height = visible ? this.rowAxisModel.GetSize(modelRow) : 0;
        bool isGroup = false;
        IGroupSupport ig = this.Models.Data as IGroupSupport;
        if (ig != null)
          isGroup = ig.IsGroup(row);
        // The preview height is added whenever previews show on a non-group row, with no
        // zero-height check, unlike GetRowHeightWithPreview.
        if (this.PreviewRowInfo.Visible && !isGroup)
          height += this.PreviewRowInfo.Height;
        return height;
      }

      /// <summary>
      /// Measures how tall the preview strip needs to be for a row. It formats the preview column's
      /// value, lets the PreviewRowFetch event replace the text, and measures that text with the
      /// preview font, adding vertical padding.
      /// </summary>
      internal int MeasurePreviewRowHeight(System.Drawing.Graphics graphics, int row)
      {
        if (!this.PreviewRowInfo.Visible)
          return 0;
        int column = this.PreviewRowInfo.ColumnIndex;
        // 15 pixels is returned when the preview column is outside the sheet or the final text is
        // empty.
        int defaultHeight = 15;
        if (column > this.ColumnCount - 1)
          return defaultHeight;
        object value = this.GetValue(row, column);
        string text = string.Empty;
        ICellType cellType;
        if (value != null)
        {
          cellType = this.GetCellType(row, column);
          // The cell type falls back to the skin renderer, then to UniversalCellType in
          // flatten-style mode, else to a GeneralCellType created once and cached in
          // generalCellType.
          if (cellType == null)
          {
            cellType = this.RalraNo != null ? this.RalraNo.ActiveSkin.Renderer as ICellType : null;
            if (cellType == null)
            {
              if (this.RalraNo != null && this.RalraNo.Workbook.IsFlattenStyleMode())
                cellType = UniversalCellType.Instance;
              else
              {
                if (this.generalCellType == null)
                  this.generalCellType = new GeneralCellType();
                cellType = this.generalCellType;
              }
            }
          }
          text = cellType.Format(value);
        }
        if (this.RalraNo != null)
        {
          // Handlers may replace the formatted text, and an empty result falls back to the default
          // height.
          PreviewRowFetchEventArgs args = new PreviewRowFetchEventArgs(this.RalraNo.ActiveView, row, text);
          this.RalraNo.RaisePreviewRowFetch(args);
          text = args.PreviewRowContent;
        }
        if (string.IsNullOrEmpty(text))
          return defaultHeight;
        System.Drawing.Font font = this.PreviewRowInfo.Font;
        if (font == null)
        {
          if (this.RalraNo != null)
            font = this.RalraNo.Font;
          else
            font = System.Windows.Forms.Control.DefaultFont;
        }
        int width = (int) this.PrintInfo.CellHeightScale;
        // The text is measured with wrapping at the given width, and the height is rounded to the
        // nearest pixel with + 0.5.
        System.Drawing.SizeF size = graphics.MeasureString(text, font, width);
        if (this.PreviewRowInfo.Padding.Vertical > 0)
          return (int) (size.Height + this.PreviewRowInfo.Padding.Vertical + 0.5);
        return (int) (size.Height + 0.5);
      }

		/// <overload>
   		/// Sets the height of the specified row in pixels.
   		/// </overload>
   		/// <summary>
   		/// Sets the height of the specified row in pixels. 
   		/// </summary>
   		/// <param name="row">The target row.</param>
   		/// <param name="value">The height in pixels.</param>
   		/// <include file='newdoc/Rows/Method[@name=&quot;SheetView_SetRowHeight&quot;]/*' />
      public void SetRowHeight(int row, int value)
      {
        // Sizes are stored by model row, while visibility and notifications below use the view
        // row.
        int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
        int size = this.rowAxisModel.GetSize(modelRowFromViewRow);
        if (size != value)
        {
          // A WorksheetAxisModel takes the internal setter with fixed flags, and other axis models
          // use plain SetSize.
          if (rowAxisModel is WorksheetAxisModel axis)
            axis.SetSizeInternal(modelRowFromViewRow, value, false, true, false);

          else
            rowAxisModel.SetSize(modelRowFromViewRow, value);
        }
        else if (!this.isLoading && this.rowAxisModel is WorksheetAxisModel)
        {
          this.SetRowVisible(row, value > 0);
          return;
        }
        // Notes and hosted controls are told the old and new heights so they can follow the row.
        this.NotesContainer.OnColumnsChanging(row, size, value);
        this.ControlContainer.OnRowHeightChanged(row, size, value);
      }

		/// <summary>
		/// Sets the settings on multiple rows in a sheet.
		/// </summary>
		/// <include file='newdoc/Rows/Method[@name=&quot;SheetView_SetMultipleRowHeights&quot;]/*' />
      public void SetMultipleRowHeights(int row, int count, int value)
      {
	      int viewRow = row;
	      // Row -1 runs the loop once with -1, whatever count is; otherwise rows row through row +
	      // count - 1 are set one by one.
	      while (viewRow < row+(row == -1 ? 1 : count))
	      {
		      SetRowHeight(viewRow, value);
		      viewRow++;
	      }
      }      

      #endregion

      #region border

      /// <summary>
      /// Changes the border of the specified range to the outline border. This does not affect the border of the internal cell.
      /// </summary>
      /// <param name="cr">The cell object that contains the appearance settings.</param>
      /// <param name="border">The border object that is applied to the cell object.</param>
      public virtual void SetOutlineBorder(CellRange cr, IBorder border)
      {
	      // Null range or border leaves every cell unchanged.
	      if (cr == null || border == null)
	      {
		      return;
   	      }
	      var row = cr.Row;
	      var col = cr.Column;
	      var rowCount = cr.RowCount;
	      var colCount = cr.ColumnCount;
	      ComplexBorderSide leftSide = null;
	      ComplexBorderSide topSide = null;
	      ComplexBorderSide rightSide = null;
	      ComplexBorderSide bottomSide = null;
	      // A ComplexBorder's diagonal settings are copied to every rewritten cell, replacing that
	      // cell's own diagonal.
	      ComplexBorderSide diagonalSide = ComplexBorderSide.Empty;
	      var diagonalUp = false;
	      var diagonalDown = false;
	      
	      if (border is ComplexBorder complexBorder)
	      {
			diagonalSide = complexBorder.Diagonal;
			diagonalUp = complexBorder.DiagonalUp;
			diagonalDown = complexBorder.DiagonalDown;
	      }

        var drawTop = true;
        var drawBottom = true;
        var drawLeft = true;
        var drawRight = true;
        // ColumnCount -1 means whole rows (every column), otherwise RowCount -1 means whole
        // columns (every row).
        if (colCount == -1)
        {
	        col = 0;
	        colCount = this.ColumnCount;
        }
        else if (rowCount == -1)
        {
	        row = 0;
	        rowCount = this.RowCount;
        }
       
        int rowIndex;
	      int colIndex;

	      for (rowIndex = row; rowIndex < row + rowCount; rowIndex++)
	      {
		      for (colIndex = col; colIndex < col + colCount; colIndex++)
		      {
			      var flag1 = false;
			      if (border is ComplexBorder)
			      {
				      // Sides already on a cell with a ComplexBorder are kept, and only the
				      // range-edge sides are replaced. A cell without one starts from null sides.
				      if (Cells[rowIndex, colIndex].Border is ComplexBorder)
				      {
					      topSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Top;
					      bottomSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Bottom;
					      rightSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Right;
					      leftSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Left;
				      }
				      else
				      {
					      topSide = null;
					      bottomSide = null;
					      rightSide = null;
					      leftSide = null;
				      }

				      if (rowIndex == row)
				      {
					      topSide = ((ComplexBorder) border).Top;
					      flag1 = true;
				      }

				      if (colIndex == col)
				      {
					      leftSide = ((ComplexBorder) border).Left;
					      flag1 = true;
				      }

				      var spanCell = GetSpanCell(rowIndex, colIndex);
				      // For a span's anchor cell, the bottom edge applies when the span reaches
				      // the range bottom. For example, rows 2 to 5 with a span anchored at row 4
				      // covering 2 rows: 4 == 2 + 4 - 2.
				      if (spanCell != null && rowIndex == spanCell.Row)
				      {
					      // Non-anchor cells inside a span fall through to the plain last-row
					      // test.
					      if (rowIndex == row + rowCount - spanCell.RowCount)
					      {
						      bottomSide = ((ComplexBorder) border).Bottom;
						      flag1 = true;
					      }
				      }
				      else if (rowIndex == row + rowCount - 1)
				      {
					      bottomSide = ((ComplexBorder) border).Bottom;
					      flag1 = true;
				      }

				      if (spanCell != null && colIndex == spanCell.Column)
				      {
					      if (colIndex == col + colCount - spanCell.ColumnCount)
					      {
						      rightSide = ((ComplexBorder) border).Right;
						      flag1 = true;
					      }
				      }
				      else if (colIndex == col + colCount - 1)
				      {
					      rightSide = ((ComplexBorder) border).Right;
					      flag1 = true;
				      }

				      // Interior cells are left untouched, so their borders survive.
				      if (flag1)
				      {
					      Cells[rowIndex, colIndex].Border = new ComplexBorder(
						      leftSide, topSide, rightSide, bottomSide, diagonalSide, diagonalUp, diagonalDown);
				      }
			      }

			      else
			      {
				      // For simple border types each edge cell gets a copy of the border that
				      // draws only its range-edge sides, with the flags reset for every cell.
				      drawTop = false;
				      drawBottom = false;
				      drawLeft = false;
				      drawRight = false;
				      var flag2 = false;
				      if (rowIndex == row)
				      {
					      drawTop = true;
					      flag2 = true;
				      }

				      if (colIndex == col)
				      {
					      drawLeft = true;
					      flag2 = true;
				      }

				      var range = GetSpanCell(rowIndex, colIndex);
				      if (range != null && rowIndex == range.Row)
				      {
					      if (rowIndex == row + rowCount - range.RowCount)
					      {
						      drawBottom = true;
						      flag2 = true;
					      }
				      }
				      else if (rowIndex == row + rowCount - 1)
				      {
					      drawBottom = true;
					      flag2 = true;
				      }

				      if (range != null && colIndex == range.Column)
				      {
					      if (colIndex == col + colCount - range.ColumnCount)
					      {
						      drawRight = true;
						      flag2 = true;
					      }
				      }
				      else if (colIndex == col + colCount - 1)
				      {
					      drawRight = true;
					      flag2 = true;
				      }

				      // The border types handled are LineBorder, RoundedLineBorder, BevelBorder
				      // and EmptyBorder. Any other type leaves the cell as it was.
				      if (flag2)
				      {
					      if (border is LineBorder)
					      {
						      var lineBorder = (LineBorder) border;
						      Cells[rowIndex, colIndex].Border =
							      new LineBorder(lineBorder.Color, lineBorder.Thickness, drawLeft, drawTop, drawRight, drawBottom);
					      }
					      else if (border is RoundedLineBorder)
					      {
						      var lineBorder = (RoundedLineBorder) border;
						      Cells[rowIndex, colIndex].Border = new RoundedLineBorder(lineBorder.Color,
							      lineBorder.Thickness, drawLeft, drawTop, drawRight, drawBottom);
					      }
					      else if (border is BevelBorder)
					      {
						      var bevelBorder = (BevelBorder) border;
						      Cells[rowIndex, colIndex].Border = new BevelBorder(bevelBorder.Type,
							      bevelBorder.Highlight, bevelBorder.Shadow, bevelBorder.Thickness, drawLeft, drawTop, drawRight, drawBottom);
					      }
					      else if (border is EmptyBorder)
					      {
						      Cells[rowIndex, colIndex].Border = new EmptyBorder();
					      }
				      }
			      }
		      }
	      }
    	}

      /// <summary>
      /// Changes the internal border of the specified range to the set border. This does not affect the border of the outer side.
      /// </summary>
      /// <param name="cr">The range of cells.</param>
      /// <param name="border">The border object that is applied to the cell range.</param>
     public virtual void SetInsideBorder(CellRange cr, IBorder border)
      {
	      // Null range or border leaves every cell unchanged. The flags are passed as left =
	      // flag5, top = flag3, right = flag6 and bottom = flag4.
	      if (cr == null || border == null)
	      {
		      return;
	      }

	      var row = cr.Row;
	      var col = cr.Column;
	      var rowCount = cr.RowCount;
	      var colCount = cr.ColumnCount;
	      ComplexBorderSide leftSide = null;
	      ComplexBorderSide topSide = null;
	      ComplexBorderSide rightSide = null;
	      ComplexBorderSide bottomSide = null;
	      var flag3 = true;
	      var flag4 = true;
	      var flag5 = true;
	      var flag6 = true;
	      // The -1 counts are expanded the same way as in SetOutlineBorder, with whole rows taking
	      // precedence.
	      if (colCount == -1)
	      {
		      col = 0;
		      colCount = this.ColumnCount;
	      }
	      else if (rowCount == -1)
	      {
		      row = 0;
		      rowCount = this.RowCount;
	      }
	      
	      int rowIndex;
	      int colIndex;

	      for (rowIndex = row; rowIndex < row + rowCount; rowIndex++)
	      {
		      for (colIndex = col; colIndex < col + colCount; colIndex++)
		      {
			      var flag1 = false;
			      if (border is ComplexBorder)
			      {
				      // A cell's existing ComplexBorder sides are kept, and only sides facing
				      // another cell of the range are replaced with the given border's sides.
				      if (Cells[rowIndex, colIndex].Border is ComplexBorder)
				      {
					      topSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Top;
					      bottomSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Bottom;
					      rightSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Right;
					      leftSide = ((ComplexBorder) Cells[rowIndex, colIndex].Border).Left;
				      }
				      else
				      {
					      topSide = null;
					      bottomSide = null;
					      rightSide = null;
					      leftSide = null;
				      }

				      // A single-column range sets only the top and bottom sides between rows. A
				      // 1x1 range matches no branch and keeps its border.
				      if (colIndex == col && colIndex == col + colCount - 1)
				      {
					      if (rowIndex != row || rowIndex != row + rowCount - 1)
					      {
						      if (rowIndex == row)
						      {
							      bottomSide = ((ComplexBorder) border).Bottom;
							      flag1 = true;
						      }
						      else if (rowIndex == row + rowCount - 1)
						      {
							      topSide = ((ComplexBorder) border).Top;
							      flag1 = true;
						      }
						      else
						      {
							      bottomSide = ((ComplexBorder) border).Bottom;
							      topSide = ((ComplexBorder) border).Top;
							      flag1 = true;
						      }
					      }
				      }
				      else if (rowIndex == row && rowIndex == row + rowCount - 1)
				      {
					      if (colIndex != col || colIndex != col + colCount - 1)
					      {
						      if (colIndex == col)
						      {
							      rightSide = ((ComplexBorder) border).Right;
							      flag1 = true;
						      }
						      else if (colIndex == col + colCount - 1)
						      {
							      leftSide = ((ComplexBorder) border).Left;
							      flag1 = true;
						      }
						      else
						      {
							      rightSide = ((ComplexBorder) border).Right;
							      leftSide = ((ComplexBorder) border).Left;
							      flag1 = true;
						      }
					      }
				      }

				      else if (rowIndex == row)
				      {
					      if (colIndex == col)
					      {
						      bottomSide = ((ComplexBorder) border).Bottom;
						      rightSide = ((ComplexBorder) border).Right;
						      flag1 = true;
					      }
					      else if (colIndex == col + colCount - 1)
					      {
						      bottomSide = ((ComplexBorder) border).Bottom;
						      leftSide = ((ComplexBorder) border).Left;
						      flag1 = true;
					      }
					      else
					      {
						      bottomSide = ((ComplexBorder) border).Bottom;
						      leftSide = ((ComplexBorder) border).Left;
						      rightSide = ((ComplexBorder) border).Right;
						      flag1 = true;
					      }
				      }
				      else if (rowIndex == row + rowCount - 1)
				      {
					      if (colIndex == col)
					      {
						      topSide = ((ComplexBorder) border).Top;
						      rightSide = ((ComplexBorder) border).Right;
						      flag1 = true;
					      }
					      else if (colIndex == col + colCount - 1)
					      {
						      topSide = ((ComplexBorder) border).Top;
						      leftSide = ((ComplexBorder) border).Left;
						      flag1 = true;
					      }
					      else
					      {
						      topSide = ((ComplexBorder) border).Top;
						      leftSide = ((ComplexBorder) border).Left;
						      rightSide = ((ComplexBorder) border).Right;
						      flag1 = true;
					      }
				      }
				      else if (colIndex == col)
				      {
					      topSide = ((ComplexBorder) border).Top;
					      rightSide = ((ComplexBorder) border).Right;
					      bottomSide = ((ComplexBorder) border).Bottom;
					      flag1 = true;
				      }
				      else if (colIndex == col + colCount - 1)
				      {
					      topSide = ((ComplexBorder) border).Top;
					      leftSide = ((ComplexBorder) border).Left;
					      bottomSide = ((ComplexBorder) border).Bottom;
					      flag1 = true;
				      }
				      else
				      {
					      topSide = ((ComplexBorder) border).Top;
					      leftSide = ((ComplexBorder) border).Left;
					      rightSide = ((ComplexBorder) border).Right;
					      bottomSide = ((ComplexBorder) border).Bottom;
					      flag1 = true;
				      }

				      if (flag1)
				      {
					      // This ComplexBorder is built without diagonal arguments, unlike the one
					      // in SetOutlineBorder.
					      Cells[rowIndex, colIndex].Border =
						      new ComplexBorder(leftSide, topSide, rightSide, bottomSide);
				      }
			      }
			      else
			      {
				      // For simple border types the same inward-facing rule runs on the flags,
				      // which are reset for every cell.
				      flag3 = false;
				      flag4 = false;
				      flag5 = false;
				      flag6 = false;
				      if (colIndex == col && colIndex == col + colCount - 1)
				      {
					      if (rowIndex != row || rowIndex != row + rowCount - 1)
					      {
						      if (rowIndex == row)
						      {
							      flag4 = true;
							      flag1 = true;
						      }
						      else if (rowIndex == row + rowCount - 1)
						      {
							      flag3 = true;
							      flag1 = true;
						      }
						      else
						      {
							      flag4 = true;
							      flag3 = true;
							      flag1 = true;
						      }
					      }
				      }
				      else if (rowIndex == row && rowIndex == row + rowCount - 1)
				      {
					      if (colIndex == col)
					      {
						      flag6 = true;
						      flag1 = true;
					      }
					      else if (colIndex == col + colCount - 1)
					      {
						      flag5 = true;
						      flag1 = true;
					      }
					      else
					      {
						      flag5 = true;
						      flag6 = true;
						      flag1 = true;
					      }
				      }
				      else if (rowIndex == row)
				      {
					      if (colIndex == col)
					      {
						      flag4 = true;
						      // In the first column of a multi-column range the right side is
						      // drawn, and the check keeps it off for a single column.
						      if (colIndex < col + colCount - 1)
						      {
							      flag6 = true;
						      }

						      flag1 = true;
					      }
					      else if (colIndex == col + colCount - 1)
					      {
						      flag4 = true;
						      flag5 = true;
						      flag1 = true;
					      }
					      else
					      {
						      flag4 = true;
						      flag5 = true;
						      flag6 = true;
						      flag1 = true;
					      }
				      }
				      else if (rowIndex == row + rowCount - 1)
				      {
					      if (colIndex == col)
					      {
						      flag3 = true;
						      if (colIndex < col + colCount - 1)
						      {
							      flag6 = true;
						      }

						      flag1 = true;
					      }
					      else if (colIndex == col + colCount - 1)
					      {
						      flag3 = true;
						      flag5 = true;
						      flag1 = true;
					      }
					      else
					      {
						      flag3 = true;
						      flag5 = true;
						      flag6 = true;
						      flag1 = true;
					      }
				      }
				      else if (colIndex == col)
				      {
					      flag3 = true;
					      flag6 = true;
					      flag4 = true;
					      flag1 = true;
				      }
				      else if (colIndex == col + colCount - 1)
				      {
					      flag3 = true;
					      flag5 = true;
					      flag4 = true;
					      flag1 = true;
				      }
				      else
				      {
					      flag3 = true;
					      flag5 = true;
					      flag6 = true;
					      flag4 = true;
					      flag1 = true;
				      }

				      if (flag1)
				      {
					      // A copy of the border is made with only the chosen sides drawn. Border
					      // types other than the four shown leave the cell unchanged.
					      if (border is LineBorder)
					      {
						      var lineBorder = (LineBorder) border;
						      Cells[rowIndex, colIndex].Border = new LineBorder(lineBorder.Color,
							      lineBorder.Thickness, flag5, flag3, flag6, flag4);
					      }
					      else if (border is RoundedLineBorder)
					      {
						      var lineBorder = (RoundedLineBorder) border;
						      Cells[rowIndex, colIndex].Border = new RoundedLineBorder(lineBorder.Color,
							      lineBorder.Thickness, flag5, flag3, flag6, flag4);
					      }
					      else if (border is BevelBorder)
					      {
						      var bevelBorder = (BevelBorder) border;
						      Cells[rowIndex, colIndex].Border = new BevelBorder(bevelBorder.Type,
							      bevelBorder.Highlight, bevelBorder.Shadow, bevelBorder.Thickness, flag5, flag3,
							      flag6, flag4);
					      }
					      else if (border is EmptyBorder)
					      {
						      Cells[rowIndex, colIndex].Border = new EmptyBorder();
					      }
				      }
			      }
		      }
	      }
      }
      #endregion

      #region validation

      /// <summary>
      /// Gets the error information if the cell value is incorrect.
      /// </summary>
      /// <param name="rowIndex">The row index.</param>
      /// <param name="columnIndex">The column index.</param>
      /// <returns>A value that contains the error descriptions.</returns>
      /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="rowIndex"/> is outside maximum index.</exception>
      /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="columnIndex"/> is outside maximum index.</exception>
      public string GetCellErrorText(int rowIndex, int columnIndex)
      {
          // Indices are checked as view indices against the data model counts before mapping, and
          // the messages report the highest valid index.
          if (rowIndex < 0 || this.dataModel.RowCount <= rowIndex)
              throw new ArgumentOutOfRangeException("row", rowIndex, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));
          if (columnIndex < 0 || this.dataModel.ColumnCount <= columnIndex)
              throw new ArgumentOutOfRangeException("column", columnIndex, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));
          int index1 = this.GetModelRowFromViewRow(rowIndex);
          int index2 = this.GetModelColumnFromViewColumn(columnIndex);
          // Data models that don't support error text give an empty string, not null.
          if (this.DataModel is IErrorTextSupport dataModelSupport)
              return dataModelSupport.GetCellErrorText(index1, index2);
          return string.Empty;
      }
        #endregion

        #region "Converting points"

		/// <summary>
		/// Created on first use and then reused, so later callers share one cache for this sheet.
		/// </summary>
		internal LinearRangeAxisCache CachedLinearRangeAxisManager
		{
			get
			{
				if (axisManager == null)
				{
					axisManager = new LinearRangeAxisCache(this);
				}
				return axisManager;
			}
		}


    /// <summary>
    /// Gets the cell reference for a given physical coordinate in the sheet.
    /// </summary>
    public GrapeCity.CalcEngine.CellReference GetCellReference(int x, int y)
    {
      // The scaled cache is created once at the current DPI scale and registered as a child of the
      // shared cache. Later calls only update its ZoomFactor.
      if(scaledAxisManager == null)
      {
	      scaledAxisManager = new LinearRangeAxisCache(this, true, ScaleDimensionX);
	      CachedLinearRangeAxisManager.AddChild(scaledAxisManager);
      }
      else
	      scaledAxisManager.ZoomFactor = ScaleDimensionX;

      int viewColumn = 0, dontCare1 = 0, viewRow = 0, dontCare2 = 0;
      // The offsets returned with each position are ignored, and only the column and row the point
      // falls in are used.
      SpreadShapesContainer.ComputeColumnPosition(RalraNo, this, scaledAxisManager, ScaleDimensionX, x, ref viewColumn, ref dontCare1, false);
      SpreadShapesContainer.ComputeRowPosition(RalraNo, this, scaledAxisManager, ScaleDimensionX, y, ref viewRow, ref dontCare2, false);

      // CellReference takes the row first, and both indices are view indices.
      return new GrapeCity.CalcEngine.CellReference(viewRow, viewColumn);
    }
      #endregion
   	}
}
