/*
 * Conditional formatting, data validation and shape placement for a sheet. Painting asks for the
 * conditional formatting rules at a cell. The model setter keeps exactly one Changed subscription
 * to the active model. Each change event repaints the cells it touches and can reapply column auto
 * filters. Capture and Restore pairs record the formats and validations touching a set of ranges
 * and later clear those ranges and put the recorded objects back. Public overloads funnel into one
 * model call per feature, and shape overloads position a shape from row heights, column widths or
 * a cell anchor before handing it to the drawing container.
 */
namespace FarPoint.Win.Spread
{
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Drawing;
  using System.Runtime.Serialization;
  
  public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, System.ICloneable, IRangeGroupSupport, System.IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
  {
    /// <summary>
    /// Returns through the two out arrays the rules that apply at one cell, split into plain
    /// pre-paint rules and text pre-paint rules; the two flags are passed unchanged to
    /// ConditionalFormattingUtils.SplitPrePaintRules, which decides the split.
    /// </summary>
    internal void GetPrePaintRules(int row, int column, out IPrePaintConditionalFormattingRule[] rules, out IPrePaintTextConditionalFormattingRule[] textRules, bool firstFlag, bool secondFlag)
    {
      // When the data model supports grouping, no conditional formatting is looked up and both
      // outputs are null, so callers must accept null arrays.
      if (this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport)
      {
        rules = null;
        textRules = null;
        return;
      }

      System.Collections.Generic.IList<IConditionalFormattingRule> foundRules = this.conditionalFormattingModel.FindRules(row, column);
      ConditionalFormattingUtils.SplitPrePaintRules(firstFlag, secondFlag, foundRules, out rules, out textRules);
    }
    
    /// <summary>
    /// Puts back a snapshot made by CaptureConditionalFormatting: it clears formatting over the
    /// snapshot's primary ranges, removes every format Find returns for each secondary range, then
    /// re-adds the recorded formats. A null snapshot does nothing.
    /// </summary>
    internal static void RestoreConditionalFormatting(ConditionalFormatSnapshot snapshot)
    {
      if (snapshot == null)
      {
        return;
      }
      System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> cellRanges = snapshot.CellRanges;
      System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> secondaryRanges = snapshot.SecondaryCellRanges;
      FarPoint.Win.Spread.SheetView sheet = snapshot.Sheet;
      // The model is read once here and reused for every Remove and AddFormatting call below, so
      // all of them act on the sheet's current model.
      FarPoint.Win.Spread.ConditionalFormattingModel model = sheet.ConditionalFormatting as FarPoint.Win.Spread.ConditionalFormattingModel;
      System.Collections.Generic.List<FarPoint.Win.Spread.ConditionalFormatting> formats = snapshot.ConditionalFormats;
      // A null primary range list skips the clearing step, but removal and re-adding still run.
      if (cellRanges != null)
      {
        for (int index = 0; index < cellRanges.Count; index++)
        {
          FarPoint.Win.Spread.Model.CellRange range = cellRanges[index];
          (sheet.ConditionalFormatting as SheetConditionalFormattingModel).ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
        }
      }

      // Runs after the clearing step, so it only removes formats that still cover a secondary
      // range once the primary ranges are cleared.
      for (int index = secondaryRanges.Count - 1; index >= 0; index--)
      {
        FarPoint.Win.Spread.Model.CellRange range = secondaryRanges[index];
        FarPoint.Win.Spread.ConditionalFormatting[] found = sheet.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
        if (found != null)
        {
          for (int foundIndex = 0; foundIndex < found.Length; foundIndex++)
          {
            (model as SheetConditionalFormattingModel).Remove(found[foundIndex]);
          }
        }
      }
      
      // Re-adds in reverse order of capture, from the last recorded format to the first.
      for (int index = formats.Count - 1; index >= 0; index--)
      {
        FarPoint.Win.Spread.ConditionalFormatting format = formats[index];
        (model as SheetConditionalFormattingModel).AddFormatting(false, format, true);
      }
    }
    
    /// <summary>
    /// Records, into a new snapshot assigned to the ref parameter, the formats that touch the given
    /// ranges together with every range those formats cover, so that RestoreConditionalFormatting
    /// can later rebuild them.
    /// </summary>
    internal static void CaptureConditionalFormatting(SheetView sheet, ref ConditionalFormatSnapshot snapshot, System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges)
    {
      System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> affectedRanges = new System.Collections.Generic.List<Spread.Model.CellRange>();
      System.Collections.Generic.List<FarPoint.Win.Spread.ConditionalFormatting> formats = new System.Collections.Generic.List<Spread.ConditionalFormatting>();
      // With no ranges the snapshot takes the model's whole Formattings list and records no
      // secondary ranges.
      if (ranges == null)
      {
        formats = (sheet.ConditionalFormatting as SheetConditionalFormattingModel).Formattings;
      }
      else
      {
        // For each requested range, every format Find returns contributes all of its own ranges,
        // and every format Find returns for those ranges is recorded once. Example: if Find for A1
        // returns F1 covering A1:B2 and D1, and Find for D1 returns F1 and F2, then formats
        // becomes [F1, F2] and the range list becomes [A1:B2, D1].
        for (int index = 0; index < ranges.Count; index++)
        {
          FarPoint.Win.Spread.Model.CellRange range = ranges[index];
          FarPoint.Win.Spread.ConditionalFormatting[] found = sheet.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
          if (found != null)
          {
            for (int foundIndex = 0; foundIndex < found.Length; foundIndex++)
            {
              System.Collections.Generic.IEnumerator<FarPoint.Win.Spread.Model.CellRange> enumerator = found[foundIndex].Ranges.GetEnumerator();
              while (enumerator.MoveNext())
              {
                FarPoint.Win.Spread.Model.CellRange formatRange = enumerator.Current;
                // Ranges are appended without a duplicate check, so a range shared by two found
                // formats appears twice.
                affectedRanges.Add(formatRange);
                FarPoint.Win.Spread.ConditionalFormatting[] overlapping = sheet.ConditionalFormatting.Find(formatRange.Row, formatRange.Column, formatRange.RowCount, formatRange.ColumnCount);
                for (int overlapIndex = 0; overlapIndex < overlapping.Length; overlapIndex++)
                {
                  // Only formats are deduplicated, using List.Contains, which compares by the
                  // type's equality.
                  if (formats.Contains(overlapping[overlapIndex]) == false)
                  {
                    formats.Add(overlapping[overlapIndex]);
                  }
                }
              }
            }
          }
        }
      }

      // The snapshot receives the original requested ranges (possibly null), the collected format
      // ranges and the distinct formats.
      snapshot = new ConditionalFormatSnapshot(sheet, ranges, affectedRanges, formats);
    }
    
    /// <summary>
    /// Works like CaptureConditionalFormatting and also records the data validations that Find
    /// returns for each requested range, producing a SheetDataSnapshot for RestoreDataValidations.
    /// </summary>
    internal static void CaptureDataValidations(SheetView sheet, ref SheetDataSnapshot snapshot, System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges)
    {
      System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> affectedRanges = new System.Collections.Generic.List<Spread.Model.CellRange>();
      System.Collections.Generic.List<FarPoint.Win.Spread.ConditionalFormatting> formats = new System.Collections.Generic.List<Spread.ConditionalFormatting>();
      System.Collections.Generic.List<GrapeCity.Spreadsheet.DataValidation> validations = new System.Collections.Generic.List<GrapeCity.Spreadsheet.DataValidation>();
      // ValidationsInternal is null when the worksheet's validation object is not a
      // DataValidationManager; the null-conditional calls below then yield no validations.
      FarPoint.Win.Spread.DataValidationManager manager = sheet.ValidationsInternal;
      if (ranges == null)
      {
        formats = (sheet.ConditionalFormatting as SheetConditionalFormattingModel).Formattings;
        // With no ranges, -1 is passed for every coordinate and all validation kinds are
        // requested; if the manager is null, the validation list becomes null here.
        validations = manager?.Find(-1, -1, -1, -1, GrapeCity.Spreadsheet.Win.DataValidationEnum.All);
      }
      else
      {
        for (int index = 0; index < ranges.Count; index++)
        {
          FarPoint.Win.Spread.Model.CellRange range = ranges[index];
          FarPoint.Win.Spread.ConditionalFormatting[] found = sheet.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
          System.Collections.Generic.List<GrapeCity.Spreadsheet.DataValidation> foundValidations;
          if (found != null)
          {
            for (int foundIndex = 0; foundIndex < found.Length; foundIndex++)
            {
              System.Collections.Generic.IEnumerator<FarPoint.Win.Spread.Model.CellRange> enumerator = found[foundIndex].Ranges.GetEnumerator();
              while (enumerator.MoveNext())
              {
                FarPoint.Win.Spread.Model.CellRange formatRange = enumerator.Current;
                affectedRanges.Add(formatRange);
                FarPoint.Win.Spread.ConditionalFormatting[] overlapping = sheet.ConditionalFormatting.Find(formatRange.Row, formatRange.Column, formatRange.RowCount, formatRange.ColumnCount);
                for (int overlapIndex = 0; overlapIndex < overlapping.Length; overlapIndex++)
                {
                  if (formats.Contains(overlapping[overlapIndex]) == false)
                  {
                    formats.Add(overlapping[overlapIndex]);
                  }
                }
              }
            }
          }

          // Validations are appended per requested range with no duplicate check, so a validation
          // reached through two overlapping ranges is recorded twice.
          foundValidations = manager?.Find(range.Row, range.Column, range.RowCount, range.ColumnCount, GrapeCity.Spreadsheet.Win.DataValidationEnum.All);
          if (foundValidations != null)
          {
            validations.AddRange(foundValidations);
          }
        }
      }

      snapshot = new SheetDataSnapshot(sheet, ranges, affectedRanges, formats, validations);
    }
    
    /// <summary>
    /// Puts back a snapshot made by CaptureDataValidations: it clears both conditional formatting
    /// and validations over the primary ranges, removes formats found on the secondary ranges, then
    /// re-adds the recorded formats and validations. A null snapshot does nothing.
    /// </summary>
    internal static void RestoreDataValidations(SheetDataSnapshot snapshot)
    {
      if (snapshot == null)
      {
        return;
      }
      System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> cellRanges = snapshot.CellRanges;
      System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> secondaryRanges = snapshot.SecondaryCellRanges;
      FarPoint.Win.Spread.SheetView sheet = snapshot.Sheet;
      FarPoint.Win.Spread.ConditionalFormattingModel model = sheet.ConditionalFormatting as FarPoint.Win.Spread.ConditionalFormattingModel;
      // A direct cast, so the sheet's Validations object must be a DataValidationManager here or
      // the cast throws.
      FarPoint.Win.Spread.DataValidationManager manager = (FarPoint.Win.Spread.DataValidationManager)sheet.Validations;
      System.Collections.Generic.List<FarPoint.Win.Spread.ConditionalFormatting> formats = snapshot.ConditionalFormats;
      System.Collections.Generic.List<GrapeCity.Spreadsheet.DataValidation> validations = snapshot.DataValidations;
      // Formats and validations are cleared together for each primary range; a null list skips
      // clearing for both.
      if (cellRanges != null)
      {
        for (int index = 0; index < cellRanges.Count; index++)
        {
          FarPoint.Win.Spread.Model.CellRange range = cellRanges[index];
          (sheet.ConditionalFormatting as SheetConditionalFormattingModel).ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
          manager.ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
        }
      }

      // Only conditional formats are removed on the secondary ranges; validations there are left
      // alone.
      for (int index = secondaryRanges.Count - 1; index >= 0; index--)
      {
        FarPoint.Win.Spread.Model.CellRange range = secondaryRanges[index];
        FarPoint.Win.Spread.ConditionalFormatting[] found = sheet.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
        if (found != null)
        {
          for (int foundIndex = 0; foundIndex < found.Length; foundIndex++)
          {
            (model as SheetConditionalFormattingModel).Remove(found[foundIndex]);
          }
        }
      }
      // Formats are re-added from last to first, as in RestoreConditionalFormatting.
      for (int index = formats.Count - 1; index >= 0; index--)
      {
        FarPoint.Win.Spread.ConditionalFormatting format = formats[index];
        (model as SheetConditionalFormattingModel).AddFormatting(false, format, true);
      }

      // Each validation is re-added on the range references it carries itself, obtained from
      // DataValidationExtensions.GetRangeRefs, also from last to first.
      for (int index = validations.Count - 1; index >= 0; index--)
      {
        GrapeCity.Spreadsheet.DataValidation validation = validations[index];
        manager.AddValidation(GrapeCity.Spreadsheet.Win.DataValidationExtensions.GetRangeRefs(validation), validation, true);
      }
    }
    
    /// <summary>
    /// The sheet's conditional formatting model. Assigning the current instance does nothing, and
    /// assigning null throws ArgumentNullException.
    /// </summary>
    internal IConditionalFormattingModel ConditionalFormatting
    {
      get
      {
        return this.conditionalFormattingModel;
      }
      set
      {
        if (this.conditionalFormattingModel != value)
        {
          if (value == null)
          {
            throw new System.ArgumentNullException();
          }

          // The old model's handler is removed before anything else so that events from a replaced
          // model stop reaching this sheet.
          if (this.conditionalFormattingModel != null)
          {
            this.conditionalFormattingModel.Changed -= new System.EventHandler<FarPoint.Win.Spread.ConditionalFormattingModelEventArgs>(OnConditionalFormattingChanged);
          }

          SheetConditionalFormattingModel sheetModel = value as SheetConditionalFormattingModel;
          if (sheetModel != null)
          {
            // The handler is also removed from the incoming model, because it is added again at
            // the end; this keeps a single subscription even if the model was already attached.
            sheetModel.Changed -= new System.EventHandler<FarPoint.Win.Spread.ConditionalFormattingModelEventArgs>(OnConditionalFormattingChanged);
            // While loading, the model is attached with its third argument false and adopted as
            // is; otherwise it is attached with true, the reference style is set to R1C1, the
            // model is adopted, and LoadExpressionECF runs after adoption.
            if (this.isLoading == true)
            {
              sheetModel.AttachView(this, true, false);
              this.conditionalFormattingModel = sheetModel;
            }
            else
            {
              sheetModel.AttachView(this, true, true);
              this.SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
              this.conditionalFormattingModel = sheetModel;
              this.LoadExpressionECF();
            }
          }
          else
          {
            // A model of another type is never adopted: its content is copied by ReplaceFrom into
            // the sheet's own SheetConditionalFormattingModel, created here if none exists. The
            // existing model is cast, so it must already be a SheetConditionalFormattingModel.
            if (this.conditionalFormattingModel == null)
            {
              this.conditionalFormattingModel = new SheetConditionalFormattingModel(this);
            }

            ((SheetConditionalFormattingModel)this.conditionalFormattingModel).ReplaceFrom(value, false);
          }

          // Keeps the document-level models pointing at whichever instance the sheet now holds.
          if (this.documentModels != null)
          {
            this.documentModels.ConditionalFormattingModel = this.conditionalFormattingModel;
          }

          // Subscribes exactly once, then raises the sheet's change and property notifications.
          this.conditionalFormattingModel.Changed += new System.EventHandler<FarPoint.Win.Spread.ConditionalFormattingModelEventArgs>(OnConditionalFormattingChanged);
          this.RaiseChanged();
          this.FirePropertyChanged("ConditionalFormatting");
        }
      }
    }
    
    /// <summary>
    /// Rewrites the reference array in place so every entry lies inside the sheet: a row or column
    /// of -1 expands to the full span, references starting beyond the last row or column are
    /// dropped, and end indexes past the sheet are pulled back. Example with RowCount 10 and
    /// ColumnCount 5: (2,1,20,3) becomes (2,1,9,3), (12,0,14,0) is dropped, and a reference with
    /// Row -1 and columns 2 to 4 becomes (0,2,9,4).
    /// </summary>
    internal void NormalizeReferences(ref GrapeCity.Spreadsheet.Reference[] references)
    {
      System.Collections.Generic.List<GrapeCity.Spreadsheet.Reference> result = new System.Collections.Generic.List<GrapeCity.Spreadsheet.Reference>();
      int rowCount = this.RowCount;
      int columnCount = this.ColumnCount;
      for (int index = 0; index < references.Length; index++)
      {
        int row = references[index].Row;
        int column = references[index].Column;
        int row2 = references[index].Row2;
        int column2 = references[index].Column2;
        // Expansion uses the sheet's row and column counts read once above the loop.
        if (references[index].Row == -1)
        {
          row = 0;
          row2 = (rowCount - 1);
        }

        if (references[index].Column == -1)
        {
          column = 0;
          column2 = (columnCount - 1);
        }

        // The start test uses the original values, so a -1 start always passes it.
        if ((references[index].Row < rowCount && references[index].Column < columnCount))
        {
          if (references[index].Column2 >= columnCount)
          {
            column2 = (columnCount - 1);
          }

          if (references[index].Row2 >= rowCount)
          {
            row2 = (rowCount - 1);
          }
          result.Add(new GrapeCity.Spreadsheet.Reference(row, column, row2, column2));
        }
      }

      // The caller's array is replaced by a new one that may be shorter than the input.
      references = result.ToArray();
    }
    
    /// <summary>
    /// True when the style model is a WorksheetStyleModel.
    /// </summary>
    internal bool UseSpreadCommonStyle
    {
      get
      {
        return this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel;
      }
    }
    
    /// <summary>
    /// Allowed for a WorksheetDataModel, and for a GroupDataModel only when the 0x40000000 bit of
    /// flags is set.
    /// </summary>
    internal bool CanSaveAsExcel(FarPoint.Excel.ExcelSaveFlags flags)
    {
      return this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel || (((int)flags & 0x40000000) != 0 && this.dataModel is FarPoint.Win.Spread.Model.GroupDataModel);
    }
    
    /// <summary>
    /// Reacts to a model change by invalidating or repainting the affected cells, chosen by event
    /// type, and then reapplies automatic column filters over those cells.
    /// </summary>
    private void OnConditionalFormattingChanged(object sender, FarPoint.Win.Spread.ConditionalFormattingModelEventArgs e)
    {
      System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges = null;
      if (e.CellRanges != null)
      {
        // Event ranges are first passed through GetUncoveredRanges with the sheet's row and column
        // counts; a null event range list leaves ranges null, which makes every InvalidateRanges
        // call below do nothing.
        ranges = CellRangeConverter2.GetUncoveredRanges(e.CellRanges, this.RowCount, this.ColumnCount);
      }

      switch (e.Type)
      {
      // Added or removed formats invalidate and repaint the cells without raising cell-changed
      // notifications.
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.ItemAdded:
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.ItemRemoved:
        {
            InvalidateRanges(ranges, false, true, true);
          break;
        }
      // A changed format raises cell-changed and repaints, without invalidating.
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.ItemChanged:
        {
            InvalidateRanges(ranges, true, true, false);
          break;
        }
      // Effect changes clear diagonal lines and invalidate each view's whole owner control, once
      // per range; the range coordinates themselves are not used.
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.EffectChanged:
        {
          if (ranges != null && ranges.Count > 0)
          {
            foreach (FarPoint.Win.Spread.Model.CellRange range in ranges)
            {
              foreach (FarPoint.Win.Spread.SpreadView view in this.spreadViews)
              {
                view.ClearDiagonalLines();
                view.Owner.Invalidate();
              }
            }
          }
          break;
        }
      // Clearing only repaints.
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.Cleared:
        {
            InvalidateRanges(ranges, false, true, false);
          break;
        }
      // Structural edits to rows, columns and moved, swapped or copied cells raise cell-changed
      // and repaint.
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.ColumnsAdded:
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.ColumnsRemoved:
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.RowsAdded:
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.RowsRemoved:
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.Swaped:
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.Moved:
      case FarPoint.Win.Spread.ConditionalFormattingModelEventType.Copied:
        {
            InvalidateRanges(ranges, true, true, false);
          break;
        }
      }

      // Filtering is reapplied only when a row filter exists and is not a manual one.
      if (this.RowFilter != null)
      {
        if (this.rowFilter is IManualRowFilterSupport == false || ((IManualRowFilterSupport)this.rowFilter).IsManual == false)
        {
          if (ranges != null)
          {
            foreach (FarPoint.Win.Spread.Model.CellRange range in ranges)
            {
              int startColumn;
              int columnCount;
              // A column of -1 stands for every column of the sheet.
              if (range.Column == -1)
              {
                startColumn = 0;
                columnCount = this.ColumnCount;
              }
              else
              {
                startColumn = range.Column;
                columnCount = range.ColumnCount;
              }

              bool filtered = false;
              for (int viewColumn = startColumn; viewColumn < startColumn + columnCount; viewColumn++)
              {
                // The filter state is read by model column, while AutoFilterColumn is called with
                // the view column.
                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                int filterColumn = viewColumn;
                if (this.RowFilter.IsFiltered(modelColumn))
                {
                  string filterBy = this.RowFilter.GetColumnFilterBy(modelColumn);
                  // A column is refiltered only when it has a non-empty filter string and the
                  // range has a real start row; ranges with Row -1 never trigger it.
                  if (filterBy != null && filterBy.Length > 0 && range.Row != -1 && range.Row != -1)
                  {
                    this.AutoFilterColumn(filterColumn, filterBy, 0);
                    filtered = true;
                  }
                }
              }
              // The row filter is invalidated once per range, and only when at least one column in
              // it was refiltered.
              if (filtered == true)
              {
                this.InvalidateRowFilter(true, true);
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Applies up to three kinds of refresh to each range; a null or empty list does nothing.
    /// </summary>
    internal void InvalidateRanges(System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges, bool raiseChanged, bool repaint, bool invalidate)
    {
      if (ranges == null)
      {
        return;
      }

      if (ranges.Count > 0)
      {
        foreach (FarPoint.Win.Spread.Model.CellRange range in ranges)
        {
          // raiseChanged raises the sheet's cell-changed notification for the range.
          if (raiseChanged)
          {
            this.RaiseCellChanged(range.Row, range.Column, range.RowCount, range.ColumnCount);
          }

          // For each view, invalidate calls InvalidateRange before repaint calls
          // InvalidateCellRange with both trailing flags false.
          if ((repaint || invalidate))
          {
            foreach (FarPoint.Win.Spread.SpreadView view in this.spreadViews)
            {
              if (invalidate)
              {
                view.InvalidateRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
              }

              if (repaint)
              {
                view.InvalidateCellRange(range.Row, range.Column, range.RowCount, range.ColumnCount, false, false);
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// The single-cell overloads use a one-by-one range and isCombinable defaults to false; every
    /// rule-based overload ends in the CellRange array overload below.
    /// </summary>
    public void SetConditionalFormatting(int row, int column, params IConditionalFormattingRule[] rules)
    {
      this.SetConditionalFormatting(row, column, 1, 1, false, rules);
    }
    
    public void SetConditionalFormatting(int row, int column, bool isCombinable, params IConditionalFormattingRule[] rules)
    {
      this.SetConditionalFormatting(row, column, 1, 1, isCombinable, rules);
    }
    
    public void SetConditionalFormatting(int row, int column, int rowCount, int columnCount, params IConditionalFormattingRule[] rules)
    {
      this.SetConditionalFormatting(new FarPoint.Win.Spread.Model.CellRange[] { new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount) }, false, rules);
    }
    
    public void SetConditionalFormatting(int row, int column, int rowCount, int columnCount, bool isCombinable, params IConditionalFormattingRule[] rules)
    {
      this.SetConditionalFormatting(new FarPoint.Win.Spread.Model.CellRange[] { new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount) }, isCombinable, rules);
    }
    
    public void SetConditionalFormatting(FarPoint.Win.Spread.Model.CellRange[] cellRanges, params IConditionalFormattingRule[] rules)
    {
      this.SetConditionalFormatting(cellRanges, false, rules);
    }
    
    /// <summary>
    /// Hands the ranges and rules to ConditionalFormattingUtils.AddRulesToModel, passing the
    /// sheet's loading state for all three of its state arguments.
    /// </summary>
    public void SetConditionalFormatting(FarPoint.Win.Spread.Model.CellRange[] cellRanges, bool isCombinable, params IConditionalFormattingRule[] rules)
    {
      ConditionalFormattingUtils.AddRulesToModel(this.conditionalFormattingModel, cellRanges, isCombinable, this.isLoading, this.isLoading, this.isLoading, rules);
    }
    
    /// <summary>
    /// Adds ready-made formats through the model's collection interface; a null array and null
    /// entries are skipped.
    /// </summary>
    public void SetConditionalFormatting(params ConditionalFormatting[] cfs)
    {
      if (cfs != null)
      {
        foreach (FarPoint.Win.Spread.ConditionalFormatting format in cfs)
        {
          if (format != null)
          {
            ((System.Collections.Generic.ICollection<FarPoint.Win.Spread.ConditionalFormatting>)this.conditionalFormattingModel).Add(format);
          }
        }
      }
    }
    
    /// <summary>
    /// Null when the worksheet's internal validations are not a DataValidationManager.
    /// </summary>
    internal FarPoint.Win.Spread.DataValidationManager ValidationsInternal
    {
      get
      {
        return this.Worksheet.DataValidationsInternal as FarPoint.Win.Spread.DataValidationManager;
      }
    }
    
    /// <summary>
    /// Hidden from the property browser; the worksheet's DataValidations object.
    /// </summary>
    [BrowsableAttribute(false)]
    public GrapeCity.Spreadsheet.DataValidations Validations
    {
      get
      {
        return ((GrapeCity.Spreadsheet.Worksheet)this.Worksheet).DataValidations;
      }
    }
    
    /// <summary>
    /// Runs every validation kind against the value of one cell and returns the result; with no
    /// validations it returns true without looking at the cell.
    /// </summary>
    public bool Validate(int row, int column, bool doAction)
    {
      bool result = true;
      if ((this.ValidationsInternal != null && this.ValidationsInternal.Count != 0))
      {
        int modelRow = row;
        int modelColumn = column;
        // The row is mapped from view to model only when HasHorizontalGridLines is true, and the
        // column only when HasColumnMapping is true; otherwise view indexes are used as model
        // indexes.
        if (this.HasHorizontalGridLines == true)
        {
          modelRow = this.GetModelRowFromViewRow(row);
        }

        if (this.HasColumnMapping == true)
        {
          modelColumn = this.GetModelColumnFromViewColumn(column);
        }

        FarPoint.Win.Spread.ValidateActionContext context;
        // The value is read with the view coordinates, while validation runs on the model
        // coordinates computed above; context returns the pending actions.
        result = this.ValidationsInternal.ValidateCell(modelRow, modelColumn, doAction, FarPoint.Win.Spread.ValidateReasons.CellValidating | FarPoint.Win.Spread.ValidateReasons.EndEdit | FarPoint.Win.Spread.ValidateReasons.CancelEdit, null, this.GetValue(row, column), out context, GrapeCity.Spreadsheet.Win.DataValidationEnum.All);
        // Notifications are shown only when actions were requested, some are pending, and at least
        // one view exists.
        if ((doAction == true && context.pendingActions != null && context.pendingActions.Count > 0 && this.SpreadViews != null && this.SpreadViews.Count > 0))
        {
          foreach (FarPoint.Win.Spread.SpreadView view in this.SpreadViews)
          {
            // Each view places the notification at the horizontal middle of the cell's bottom
            // edge; for a cell rectangle with Right 160 and Width 60 the point is x 130, y at
            // Bottom.
            System.Drawing.Rectangle cellRectangle = view.GetCellRectangle(view.GetActiveRowViewportIndex(), view.GetActiveColumnViewportIndex(), row, column);
            this.ValidationsInternal.ShowNotifications(context.pendingActions, view.Owner, new System.Drawing.Point(cellRectangle.Right - cellRectangle.Width / 2, cellRectangle.Bottom));
          }
        }

        // With doAction the cell is invalidated using model coordinates whether or not validation
        // passed.
        if (doAction == true)
        {
          this.InvalidateRange(modelRow, modelColumn, 1, 1, 0, 0);
        }
      }

      return result;
    }
    
    /// <summary>
    /// Both AddValidators overloads cast Validations to DataValidationManager and pass true as its
    /// second argument; the single-range overload wraps the range in a one-element array.
    /// </summary>
    public void AddValidators(FarPoint.Win.Spread.Model.CellRange cellRange, params BaseDataValidator[] validators)
    {
      FarPoint.Win.Spread.DataValidationManager manager = (FarPoint.Win.Spread.DataValidationManager)this.Validations;
      manager.AddValidators(new FarPoint.Win.Spread.Model.CellRange[] { cellRange }, true, validators);
    }
    
    public void AddValidators(FarPoint.Win.Spread.Model.CellRange[] cellRanges, params BaseDataValidator[] validators)
    {
      FarPoint.Win.Spread.DataValidationManager manager = (FarPoint.Win.Spread.DataValidationManager)this.Validations;
      manager.AddValidators(cellRanges, true, validators);
    }
    
    /// <summary>
    /// Returns only the BaseDataValidator items found in the range among SpreadNative validations
    /// that are DataValidationFactory instances.
    /// </summary>
    public BaseDataValidator[] GetValidators(int row, int column, int rowCount, int columnCount)
    {
      FarPoint.Win.Spread.DataValidationManager manager = (FarPoint.Win.Spread.DataValidationManager)this.Validations;
      System.Collections.Generic.List<GrapeCity.Spreadsheet.DataValidation> found = manager.Find(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.Win.DataValidationEnum.SpreadNative);
      if (found != null)
      {
        System.Collections.Generic.List<BaseDataValidator> validators = new System.Collections.Generic.List<BaseDataValidator>();
        foreach (GrapeCity.Spreadsheet.DataValidation validation in found)
        {
          DataValidationFactory factory = validation as DataValidationFactory;
          if (factory != null)
          {
            GrapeCity.Spreadsheet.DataValidator[] dataValidators = factory.GetItems();
            if (dataValidators != null)
            {
              for (int index = 0; index < dataValidators.Length; index++)
              {
                FarPoint.Win.Spread.BaseDataValidator validator = dataValidators[index] as FarPoint.Win.Spread.BaseDataValidator;
                if (validator != null)
                {
                  validators.Add(validator);
                }
              }
            }
          }
        }
        // Returns null, not an empty array, when nothing qualifies or Find returns null.
        if (validators.Count > 0)
        {
          return validators.ToArray();
        }
      }

      return null;
    }
    
    /// <summary>
    /// Does nothing when there is no manager or it holds no validations.
    /// </summary>
    public void ClearValidators(int row, int column, int rowCount, int columnCount)
    {
      if ((this.ValidationsInternal != null && this.ValidationsInternal.Count != 0))
      {
        this.ValidationsInternal.ClearRange(row, column, rowCount, columnCount, true);
      }
    }
    
    /// <summary>
    /// While loading, the settings are queued on the manager as a pending entry and null is
    /// returned; otherwise the ranges become references and AddValidationInternal creates the
    /// validation.
    /// </summary>
    [EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public GrapeCity.Spreadsheet.DataValidation AddValidation(FarPoint.Win.Spread.Model.CellRange[] cellRanges, GrapeCity.Spreadsheet.DataValidationType type, GrapeCity.Spreadsheet.DataValidationOperator @operator, GrapeCity.Spreadsheet.DataValidationErrorStyle errorStyle, string formula1, string formula2 = null, bool ignoreBlank = true, bool inCellDropdown = true, bool showInput = true, string inputTitle = null, string inputMessage = null, bool showError = true, string errorTitle = null, string errorMessage = null)
    {
      FarPoint.Win.Spread.DataValidationManager manager;
      DataValidationSnapshot pending;
      if (this.isLoading == true)
      {
        manager = (FarPoint.Win.Spread.DataValidationManager)this.Validations;
        // Loading mode marks the sheet as validating before queuing; AddValidationInternal resets
        // the flag to the loading state later.
        this.isValidating = true;
        pending = new DataValidationSnapshot();
        pending.RangeRefs = CellRangeConverter2.ToReferenceArray(cellRanges);
        // The type is stored as its integer value in the pending entry.
        pending.ValidationType = (int)type;
        pending.Operator = @operator;
        pending.AlertStyle = errorStyle;
        pending.Formula1 = formula1;
        pending.Formula2 = formula2;
        pending.InCellDropdown = inCellDropdown;
        pending.IgnoreBlank = ignoreBlank;
        pending.InputMessage = inputMessage;
        pending.InputTitle = inputTitle;
        pending.ShowError = showError;
        pending.ShowInput = showInput;
        pending.ErrorMessage = errorMessage;
        pending.ErrorTitle = errorTitle;
        manager.AddPendingEntry(pending);
        return null;
      }

      GrapeCity.Spreadsheet.Reference[] references = CellRangeConverter2.ToReferenceArray(cellRanges);
      return this.AddValidationInternal(references, type, @operator, errorStyle, formula1, formula2, ignoreBlank, inCellDropdown, showInput, inputTitle, inputMessage, showError, errorTitle, errorMessage);
    }
    
    /// <summary>
    /// Creates a validation anchored at the top-left cell of all references, then applies the
    /// display options, or removes the validation again when every argument has its default value.
    /// </summary>
    internal GrapeCity.Spreadsheet.DataValidation AddValidationInternal(GrapeCity.Spreadsheet.Reference[] references, GrapeCity.Spreadsheet.DataValidationType type, GrapeCity.Spreadsheet.DataValidationOperator @operator, GrapeCity.Spreadsheet.DataValidationErrorStyle errorStyle, string formula1, string formula2 = null, bool ignoreBlank = true, bool inCellDropdown = true, bool showInput = true, string inputTitle = null, string inputMessage = null, bool showError = true, string errorTitle = null, string errorMessage = null)
    {
      int topRow;
      int leftColumn;
      // ArrayHelper.FindTopLeft supplies the smallest row and column over all references, used as
      // the base cell for the formulas.
      GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(references, out topRow, out leftColumn);
      // The manager takes errorStyle before @operator, unlike this method's parameter order.
      GrapeCity.Spreadsheet.DataValidation validation = ((FarPoint.Win.Spread.DataValidationManager)this.Validations).AddDataValidation(topRow, leftColumn, references, type, errorStyle, @operator, true, formula1, formula2);
      if (validation != null)
      {
        // A call with only default arguments clears every validation on the references and returns
        // null, so it works as a removal.
        if (this.IsDefaultValidation(type, @operator, errorStyle, formula1, formula2, ignoreBlank, inCellDropdown, showInput, inputTitle, inputMessage, showError, errorTitle, errorMessage) == true)
        {
          ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)this.Validations).Clear(references);
          validation = null;
        }
        else
        {
          validation.IgnoreBlank = ignoreBlank;
          validation.InCellDropdown = inCellDropdown;
          validation.ShowInput = showInput;
          validation.InputTitle = inputTitle;
          validation.InputMessage = inputMessage;
          validation.ShowError = showError;
          validation.ErrorTitle = errorTitle;
          validation.ErrorMessage = errorMessage;
        }

        // Reset only when the manager returned a validation.
        this.isValidating = this.isLoading;
      }

      return validation;
    }
    
    /// <summary>
    /// True only when each enum has its zero value, every string is null or empty, and every bool
    /// is true.
    /// </summary>
    private bool IsDefaultValidation(GrapeCity.Spreadsheet.DataValidationType type, GrapeCity.Spreadsheet.DataValidationOperator @operator, GrapeCity.Spreadsheet.DataValidationErrorStyle errorStyle, string formula1, string formula2, bool ignoreBlank, bool inCellDropdown, bool showInput, string inputTitle, string inputMessage, bool showError, string errorTitle, string errorMessage)
    {
      return type == default(GrapeCity.Spreadsheet.DataValidationType)
        && @operator == default(GrapeCity.Spreadsheet.DataValidationOperator)
        && errorStyle == default(GrapeCity.Spreadsheet.DataValidationErrorStyle)
        && string.IsNullOrEmpty(formula1)
        && string.IsNullOrEmpty(formula2)
        && ignoreBlank
        && inCellDropdown
        && showInput
        && string.IsNullOrEmpty(inputTitle)
        && string.IsNullOrEmpty(inputMessage)
        && showError
        && string.IsNullOrEmpty(errorTitle)
        && string.IsNullOrEmpty(errorMessage);
    }
    
    /// <summary>
    /// Removes every format; nothing happens when the model is null.
    /// </summary>
    public void ClearConditionalFormatings()
    {
      ((System.Collections.Generic.ICollection<FarPoint.Win.Spread.ConditionalFormatting>)this.conditionalFormattingModel)?.Clear();
    }
    
    public void ClearConditionalFormating(int row, int column)
    {
      this.ClearConditionalFormating(row, column, 1, 1);
    }
    
    /// <summary>
    /// ClearRange runs only when Find reports at least one format in the range.
    /// </summary>
    public void ClearConditionalFormating(int row, int column, int rowCount, int columnCount)
    {
      FarPoint.Win.Spread.ConditionalFormatting[] found = this.conditionalFormattingModel.Find(row, column, rowCount, columnCount);
      if (found != null && found.Length != 0)
      {
        ((SheetConditionalFormattingModel)this.conditionalFormattingModel).ClearRange(row, column, rowCount, columnCount);
      }
    }
    
    /// <summary>
    /// Both overloads return Find's result directly; the two-argument form looks at a single cell.
    /// </summary>
    public FarPoint.Win.Spread.ConditionalFormatting[] GetConditionalFormatting(int row, int column, int rowCount, int columnCount)
    {
      return this.conditionalFormattingModel.Find(row, column, rowCount, columnCount);
    }
    
    public FarPoint.Win.Spread.ConditionalFormatting[] GetConditionalFormatting(int row, int column)
    {
      return this.conditionalFormattingModel.Find(row, column, 1, 1);
    }
    
    /// <summary>
    /// Each shape member delegates to DrawingContainer; without a container RemoveShape and
    /// JoinShapes return false, AddShape returns -1 and ClearShapes does nothing.
    /// </summary>
    public virtual bool RemoveShape(string name)
    {
      bool removed = false;
      if (this.DrawingContainer != null)
      {
        removed = this.DrawingContainer.RemoveShape(name);
      }

      return removed;
    }
    
    public virtual void ClearShapes()
    {
      if (this.DrawingContainer != null)
      {
        this.DrawingContainer.ClearShapes();
      }
    }
    
    public virtual bool JoinShapes(string destinationShapeName, string sourceShapeName)
    {
      bool joined = false;
      if (this.DrawingContainer != null)
      {
        joined = this.DrawingContainer.JoinShapes(destinationShapeName, sourceShapeName);
      }

      return joined;
    }
    
    public virtual int AddShape(FarPoint.Win.Spread.DrawingSpace.PSShape shape)
    {
      int index = -1;
      if (this.DrawingContainer != null)
      {
        index = this.DrawingContainer.AddShape(shape);
      }

      return index;
    }
    
    /// <summary>
    /// Places the shape at the top-left corner of the cell by summing the heights of the rows above
    /// it and the widths of the columns to its left, then adds it and returns the container's
    /// index, or -1 when there is no container or the cell lies past the last row or column.
    /// </summary>
    public virtual int AddShape(FarPoint.Win.Spread.DrawingSpace.PSShape shape, int row, int column)
    {
      int index = -1;
      if ((this.DrawingContainer != null && row < this.RowCount && column < this.ColumnCount))
      {
        // Top and Left are overwritten, so any earlier position of the shape is discarded.
        shape.Top = 0;
        shape.Left = 0;
        // Index of the first frozen trailing row or column; the frozen trailing height or width is
        // added once, when the loop reaches the row or column just before it.
        int trailingRowStart = this.RowCount - this.FrozenTrailingRowCount2;
        int trailingColumnStart = this.ColumnCount - this.FrozenTrailingColumnCount2;
        for (int rowIndex = 0; rowIndex < row; rowIndex++)
        {
          // Example: RowCount 10 with 2 frozen trailing rows gives trailingRowStart 8; for row 9
          // the loop adds the frozen trailing height at rowIndex 7 plus the heights of rows 0
          // through 8.
          if ((this.FrozenTrailingRowCount2 > 0 && rowIndex == trailingRowStart - 1))
          {
            shape.Top += this.DrawingContainer.GetFrozenTrailingHeight();
          }

          shape.Top += this.GetRowHeight(rowIndex);
        }

        for (int columnIndex = 0; columnIndex < column; columnIndex++)
        {
          if ((this.FrozenTrailingColumnCount2 > 0 && columnIndex == trailingColumnStart - 1))
          {
            shape.Left += this.DrawingContainer.GetFrozenTrailingWidth();
          }

          shape.Left += this.GetColumnWidth(columnIndex);
        }

        index = this.DrawingContainer.AddShape(shape);
      }

      return index;
    }
    
    /// <summary>
    /// Places the shape at a pixel offset inside a cell using a CellAnchor resolved by the
    /// container, and returns the index from AddShape or -1 when there is no container, the cell is
    /// off the sheet or an offset is negative.
    /// </summary>
    public virtual int AddShape(FarPoint.Win.Spread.DrawingSpace.PSShape shape, int row, int column, int rowPixelOffset, int columnPixelOffset, bool attachedToCell)
    {
      int index = -1;
      FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer container = this.DrawingContainer;
      if ((container != null && 0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount && 0 <= rowPixelOffset && 0 <= columnPixelOffset))
      {
        shape.Top = 0;
        shape.Left = 0;
        CellAnchor anchor = new CellAnchor();
        // When attached, Order and Index carry the row and column offsets, the span extras are
        // offset plus one, and the position comes entirely from the container's anchor resolution.
        if (attachedToCell == true)
        {
          anchor.StartRow = row;
          anchor.Order = rowPixelOffset;
          anchor.StartColumn = column;
          anchor.Index = columnPixelOffset;
          anchor.EndRow = row;
          anchor.RowSpanExtra = rowPixelOffset + 1;
          anchor.EndColumn = column;
          anchor.ColumnSpanExtra = columnPixelOffset + 1;
          shape.Top = container.GetCellTop(anchor);
          shape.Left = container.GetCellLeft(anchor);
        }
        else
        {
          // When not attached, the anchor has zero Order and Index, the span extras equal the
          // offsets, and the offsets are added to the resolved cell position.
          anchor.StartRow = row;
          anchor.Order = 0;
          anchor.StartColumn = column;
          anchor.Index = 0;
          anchor.EndRow = row;
          anchor.RowSpanExtra = rowPixelOffset;
          anchor.EndColumn = column;
          anchor.ColumnSpanExtra = columnPixelOffset;
          shape.Top = container.GetCellTop(anchor) + rowPixelOffset;
          shape.Left = container.GetCellLeft(anchor) + columnPixelOffset;
        }

        index = this.DrawingContainer.AddShape(shape);
        // For an attached shape that moves with cells, the anchor is restored after adding and the
        // locator's start cell and offsets are then rewritten, so these four values override
        // whatever RestoreShapeAnchor set.
        if ((attachedToCell == true && shape.DynamicMove == true))
        {
          this.DrawingContainer.RestoreShapeAnchor(shape);
          shape.ShapeLocator.StartRow = row;
          shape.ShapeLocator.Order = rowPixelOffset;
          shape.ShapeLocator.StartColumn = column;
          shape.ShapeLocator.Index = columnPixelOffset;
        }
      }

      return index;
    }
  }
}
