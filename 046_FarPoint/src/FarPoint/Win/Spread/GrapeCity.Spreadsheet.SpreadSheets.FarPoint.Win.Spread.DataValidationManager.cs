/*
 * Keeps a worksheet's data validations and connects them to the Spread view. ValidateCell builds a
 * ValidateActionContext, ValidateAndNotify runs it through the inherited Execute and queues an
 * error action, and ShowNotifications later turns queued actions into message boxes or tips.
 * SetValidationData turns imported list validations into combo box cell types, resolving the item
 * source (literal items or a cell reference) and passing it to ApplyListCellType. Built-in
 * validations read during import wait in pendingEntries until LoadAfterImport adds them, while
 * WriteValidations and SerializeValidations save custom validator sets and built-in validations
 * separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using CellReference = GrapeCity.CalcEngine.CellReference;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.IO.OpenXml;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
  /// <summary>
  /// Manages the data validations of a worksheet.
  /// </summary>
  public sealed class DataValidationManager : SpreadDataValidationsBase
  {
    /// <summary>
    /// Per-cell record of validation state, created on first validation with unbounded size; a
    /// non-null entry is what IsCellChanged reports and what ClearRange removes when built-ins are
    /// cleared.
    /// </summary>
    [NonSerialized]
    internal SparseMatrix validationGrid;
    /// <summary>
    /// Cells tracked by RemoveCell and InvalidateRange; only the first cellReferenceCount slots are
    /// live, so the array can be longer than the logical list.
    /// </summary>
    [NonSerialized]
    internal CellReference[] cellReferences;
    internal int cellReferenceCount;
    /// <summary>
    /// Built-in validations captured during import, held until LoadAfterImport adds them;
    /// pendingEntryCount is the number of used slots.
    /// </summary>
    internal DataValidationSnapshot[] pendingEntries;
    internal int pendingEntryCount;
    /// <summary>
    /// Column and row counts of the older 256 x 65536 sheet format, used to decide whether a target
    /// range covers whole rows or whole columns.
    /// </summary>
    internal const int LegacyColumnLimit = 256;
    internal const int LegacyRowLimit = 65536;

    internal DataValidationManager(Worksheet owner)
      : base(owner)
    {
    }

    /// <summary>
    /// Entry point for validating one cell: it packs the arguments into a fresh context and returns
    /// the validity computed by ValidateContext.
    /// </summary>
    internal bool ValidateCell(
      int rowIndex,
      int columnIndex,
      bool historyCheck,
      ValidateReasons reasons,
      object validateInfo,
      object editorState,
      out ValidateActionContext context,
      DataValidationEnum byWhichValidationDataToValidate = DataValidationEnum.Worksheet)
    {
      context = new ValidateActionContext();
      context.column = columnIndex;
      context.row = rowIndex;
      context.sheetView = (this.Worksheet as SpreadWorksheet2).SheetView;
      // Suppression applies only when a history check is requested and the match mode is anything
      // other than zero.
      context.suppressed = historyCheck && byWhichValidationDataToValidate != 0;
      context.reasons = reasons;
      context.originalValue = validateInfo;
      context.editValue = editorState;
      context.matchMode = byWhichValidationDataToValidate;
      return this.ValidateContext(context);
    }

    /// <summary>
    /// The validity flag from ValidateAndNotify equals its return value, so discarding it loses
    /// nothing.
    /// </summary>
    internal bool ValidateContext(ValidateActionContext context)
    {
      bool isValid;
      return this.ValidateAndNotify(context, true, out isValid);
    }

    /// <summary>
    /// Returns false without running validation when the manager has no worksheet; otherwise the
    /// result of Execute decides, and failures may queue an error action on the context.
    /// </summary>
    internal bool ValidateAndNotify(ValidateActionContext context, bool showMessage, out bool isValid)
    {
      isValid = false;
      if (this.validationGrid != null)
      {
        context.cellTable = this.validationGrid;
        // For a non-zero match mode the cell's previous grid entry is removed first, so stale
        // results from an earlier pass do not leak into this one.
        if (context.matchMode != 0)
          context.ClearCell(context.RowIndex, context.ColumnIndex);
      }
      else
      {
        // The grid is created lazily with int.MaxValue bounds so any cell index can be recorded.
        this.validationGrid = new SparseMatrix(int.MaxValue, int.MaxValue);
        context.cellTable = this.validationGrid;
      }
      // Each run starts with an empty action list; actions are only queued here and shown later
      // through ShowNotifications.
      context.pendingActions = new List<ValidateActionState>();
      if (this.Worksheet != null)
      {
        DataValidationExecutedResult executionState = this.Execute(context.RowIndex, context.ColumnIndex, context);
        if (!(isValid = executionState.IsValid))
        {
          DataValidation dataValidation = executionState.DataValidation;
          // An error action is queued only when the failing validation has ShowError set, the
          // reasons include CellValidating, and a sheet view with at least one Spread view exists;
          // other failures just return false.
          if (dataValidation != null && dataValidation.ShowError && ((context.ValidateReasons & ValidateReasons.CellValidating) == ValidateReasons.CellValidating && context.sheetView != null) && context.sheetView.SpreadViews.Count > 0)
          {
            ErrorStyledValidateAction validateError = new ErrorStyledValidateAction(dataValidation.ErrorMessage, dataValidation.ErrorTitle, dataValidation.AlertStyle);
            ValidateActionState unknowNotify = new ValidateActionState() { Action = validateError, ValidationContext = context, Kind = Format2.Format0 };
            context.AddPendingAction(unknowNotify);
          }
        }
      }
      return isValid;
    }

    /// <summary>
    /// Shows queued actions and throws away the last error action and dialog result that the core
    /// method reports.
    /// </summary>
    internal void ShowNotifications(List<ValidateActionState> notifyList, Control owner, Point location)
    {
      ErrorStyledValidateAction validateError;
      DialogResult dialogResult;
      this.ShowNotificationsCore(notifyList, owner, location, out validateError, out dialogResult);
    }

    /// <summary>
    /// Walks every queued action in order; dr ends up holding the result of the last error dialog
    /// shown and stays Abort when no error box appears, and validateErr holds the last error action
    /// seen.
    /// </summary>
    internal void ShowNotificationsCore(
      List<ValidateActionState> notifyList,
      Control owner,
      Point location,
      out ErrorStyledValidateAction validateErr,
      out DialogResult dr)
    {
      validateErr = null;
      dr = DialogResult.Abort;
      // Null or empty lists return at once with validateErr null and dr Abort.
      if (notifyList == null || notifyList.Count == 0)
        return;
      foreach (ValidateActionState notify in notifyList)
      {
        switch (notify.Action)
        {
          case ErrorStyledValidateAction _:
            validateErr = (ErrorStyledValidateAction) notify.Action;
            // Blank title or text on the error action falls back to built-in resource strings.
            string text1 = string.IsNullOrEmpty(validateErr.title) ? SpreadResources.ResourceStrings2.GetString("BuiltInDataValidation_DefaultErrorMessage") : validateErr.title;
            string text2 = string.IsNullOrEmpty(validateErr.text) ? SpreadResources.ResourceStrings2.GetString("BuiltInDataValidation_DefaultErrorTitle") : validateErr.text;
            switch (validateErr.errorStyle)
            {
              // The alert style picks the buttons: Stop offers Retry/Cancel, Warning offers
              // Yes/No/Cancel with the second button as default, Information offers OK/Cancel;
              // unknown styles show nothing.
              case DataValidationErrorStyle.Stop:
                dr = MessageBox.Show(owner, text1, text2, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
                continue;
              case DataValidationErrorStyle.Warning:
                dr = MessageBox.Show(owner, text1 + "\n\n" + SpreadResources.ResourceStrings2.GetString("BuiltInDataValidation_MessageBox_Continue"), text2, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2, 0);
                continue;
              case DataValidationErrorStyle.Information:
                dr = MessageBox.Show(owner, text1 + "\n\n" + SpreadResources.ResourceStrings2.GetString("BuiltInDataValidation_MessageBox_Continue"), text2, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                continue;
              default:
                continue;
            }
          case MessageBoxNotify _:
            MessageBoxNotify messageBoxNotify = (MessageBoxNotify) notify.Action;
            ValidateActionContext validateActionContext = notify.ValidationContext;
            string messageBoxText = messageBoxNotify.Message;
            if (string.IsNullOrEmpty(messageBoxText))
              messageBoxText = validateActionContext.ValidateInfo;
            string caption = messageBoxNotify.Caption;
            MessageBoxIcon icon = messageBoxNotify.Icon;
            MessageBox.Show(messageBoxText, caption, MessageBoxButtons.OK, icon);
            continue;
          case TipNotify _:
            TipNotify tipNotify = (TipNotify) notify.Action;
            ValidateActionContext actionContext = notify.ValidationContext;
            // The tip text also falls back to the context's ValidateInfo when empty, and the tip
            // is shown at the given location relative to the owner control.
            tipNotify.ApplyToAssistant(tipNotify, string.IsNullOrEmpty(tipNotify.ToolTipText) ? actionContext.ValidateInfo : tipNotify.ToolTipText);
            tipNotify.InternalTip.Show(owner, location);
            continue;
          default:
            continue;
        }
      }
    }

    /// <summary>
    /// Linear search for the first entry equal to the cell; later duplicates stay. Removing index 1
    /// from three entries copies one element from slot 2 to slot 1 and sets the count to 2, leaving
    /// the last slot stale but outside the live count.
    /// </summary>
    internal bool RemoveCell(int rowIndex, int columnIndex)
    {
      if (this.cellReferences != null)
      {
        CellReference cellReference = new CellReference(rowIndex, columnIndex);
        for (int index = 0; index < this.cellReferenceCount; ++index)
        {
          if (this.cellReferences[index] == cellReference)
          {
            // Removing the only entry replaces the array with an empty one rather than shifting.
            if (index == 0 && this.cellReferenceCount == 1)
            {
              this.cellReferenceCount = 0;
              this.cellReferences = new CellReference[0];
            }
            else
            {
              Array.Copy(this.cellReferences, index + 1, this.cellReferences, index, this.cellReferenceCount - (index + 1));
              --this.cellReferenceCount;
            }
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Puts a combo box cell type on every target range in cellData, each entry holding {top,
    /// bottom, left, right}. Items come either from literal values or from reading the source range
    /// {firstRow, lastRow, firstColumn, lastColumn} on sourceView.
    /// </summary>
    private void ApplyListCellType(SheetView owner, SheetView sourceView, ArrayList sourceRange, string[] values, ArrayList cellData, bool isEditable)
    {
      SheetView activeView = (this.Worksheet as SpreadWorksheet2).SheetView;
      RalraNo ralraNo = activeView.RalraNo;
      // Without RalraNo on the active view, both the target and the source sheet are forced to the
      // active view, whatever was passed in.
      if (ralraNo == null)
      {
        owner = activeView;
        sourceView = activeView;
      }
      string[] strArray = values;
      if (values != null)
      {
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < strArray.Length; ++index)
        {
          // Leading blanks are trimmed and empty items dropped, so " a, b,,c" split on commas
          // yields a, b, c; trailing blanks are kept.
          strArray[index] = strArray[index].TrimStart();
          if (strArray[index].Length != 0)
            arrayList.Add(strArray[index]);
        }
        strArray = (string[]) arrayList.ToArray(typeof (string));
      }
      else if ((int) sourceRange[0] != -1 && (int) sourceRange[1] != -1 && (int) sourceRange[2] != -1 && (int) sourceRange[3] != -1)
      {
        int firstRow = (int) sourceRange[0];
        int lastRow = (int) sourceRange[1];
        int firstColumn = (int) sourceRange[2];
        int lastColumn = (int) sourceRange[3];
        ArrayList arrayList = new ArrayList();
        if (sourceView != null)
        {
          // A single-column source is read downward, stopping at the column's last used row; any
          // wider source reads only across its first row, up to that row's last used column.
          if (firstColumn == lastColumn)
          {
            int endRowIndex = sourceView.Worksheet.GetEndRowIndexInColumn(firstColumn, false);
            int lastItemRow = Math.Min(endRowIndex, lastRow);
            for (int row = firstRow; row <= lastItemRow; ++row)
              arrayList.Add(sourceView.ExcelData.GetValue(row, firstColumn));
          }
          else
          {
            int columnIndexInRow = sourceView.Worksheet.GetEndColumnIndexInRow(firstRow);
            int lastItemColumn = Math.Min(columnIndexInRow, lastColumn);
            for (int column = firstColumn; column <= lastItemColumn; ++column)
              arrayList.Add(sourceView.ExcelData.GetValue(firstRow, column));
          }
        }
        if (arrayList.Count > 0)
        {
          // Trailing entries are dropped from the end while they are null, empty or not strings,
          // stopping at the first non-empty string.
          for (int index = arrayList.Count - 1; index >= 0 && string.IsNullOrEmpty(arrayList[index] as string); --index)
            arrayList.RemoveAt(index);
          strArray = new string[arrayList.Count];
          arrayList.CopyTo(strArray);
        }
      }
      for (int index = 0; index < cellData.Count; ++index)
      {
        int rowTop = (int) ((object[]) cellData[index])[0];
        int rowBottom = (int) ((object[]) cellData[index])[1];
        int columnLeft = (int) ((object[]) cellData[index])[2];
        int columnRight = (int) ((object[]) cellData[index])[3];
        // Each target range gets its own combo instance, shared by every row, column or cell of
        // that range.
        ComboBoxCellType comboBoxCellType = new ComboBoxCellType();
        comboBoxCellType.Editable = isEditable;
        if (strArray != null)
          comboBoxCellType.Items = strArray;
        // The view grows to cover the target; deserializing is switched off around the resize and
        // set back to true afterwards.
        if (rowBottom >= owner.RowCount)
        {
          owner.deserializing = false;
          owner.RowCount = rowBottom + 1;
          owner.deserializing = true;
        }
        if (columnRight >= owner.ColumnCount)
        {
          owner.deserializing = false;
          owner.ColumnCount = columnRight + 1;
          owner.deserializing = true;
        }
        int rowLimit = DataValidationManager.LegacyRowLimit;
        int columnLimit = DataValidationManager.LegacyColumnLimit;
        // A range from column 0 to at least column 255 counts as whole rows, and one from row 0 to
        // at least row 65535 as whole columns. For example, columns 0..255 on rows 0..9 set the
        // type on rows 0 to 9 through row styles instead of per cell.
        bool wholeRows = 0 >= columnLeft && columnRight >= columnLimit - 1;
        bool wholeColumns = 0 >= rowTop && rowBottom >= rowLimit - 1;
        if (wholeRows)
        {
          for (int index2 = rowTop; index2 <= rowBottom; ++index2)
            owner.Rows[index2].CellType = comboBoxCellType;
        }
        else if (wholeColumns)
        {
          for (int index2 = columnLeft; index2 <= columnRight; ++index2)
            owner.Columns[index2].CellType = comboBoxCellType;
        }
        else
        {
          // For ordinary ranges the resize runs with range events suspended, and the previous
          // deserializing state is restored rather than forced.
          if (owner.RowCount <= rowBottom || owner.ColumnCount <= columnRight)
          {
            bool deserializing = owner.deserializing;
            if (deserializing)
              owner.deserializing = false;
            owner.SuspendRangeEvents();
            if (owner.RowCount <= rowBottom)
              owner.RowCount = rowBottom + 1;
            if (owner.ColumnCount <= columnRight)
              owner.ColumnCount = columnRight + 1;
            owner.ResumeRangeEvents();
            if (deserializing)
              owner.deserializing = true;
          }
          // Inverted ranges (top below bottom or left past right) get no cell type.
          if (rowTop <= rowBottom && columnLeft <= columnRight)
            owner.Worksheet.Import_SetDirectCellType(comboBoxCellType, rowTop, columnLeft, rowBottom, columnRight);
        }
        // For whole rows or columns, existing per-cell styles inside the span also get the combo,
        // limited by the model's non-empty counts, so cells that already have their own editor do
        // not keep it.
        if (wholeColumns | wholeRows)
        {
          FarPoint.Win.Spread.Model.INonEmptyCells nonEmptyCells = owner.StyleModel as FarPoint.Win.Spread.Model.INonEmptyCells;
          int nonEmptyRowCount = rowBottom;
          int nonEmptyColumnCount = columnRight;
          if (nonEmptyCells != null)
          {
            nonEmptyRowCount = nonEmptyCells.NonEmptyRowCount;
            nonEmptyColumnCount = nonEmptyCells.NonEmptyColumnCount;
          }
          FarPoint.Win.Spread.Model.DefaultSheetStyleModel styleModel = owner.StyleModel as FarPoint.Win.Spread.Model.DefaultSheetStyleModel;
          int rowEnd = Math.Min(nonEmptyRowCount, rowBottom + 1);
          int columnEnd = Math.Min(nonEmptyColumnCount, columnRight + 1);
          // GetNextRow and the column lookup are advanced from the previous index, so starting one
          // before the top or left bound makes that bound itself the first candidate; -1 starts
          // from the beginning.
          int rowStart = rowTop < 0 ? -1 : rowTop - 1;
          int columnStart = columnLeft < 0 ? -1 : columnLeft - 1;
          SparseMatrix cellStyles = styleModel.CellInfo;
          int row = cellStyles.GetNextRow(rowStart);
          while (row != -1 && row < rowEnd)
          {
            int column = cellStyles.GetNextColumnAtOrAfter(row, columnStart);
            while (column != -1 && column < columnEnd)
            {
              object sparse = cellStyles[row, column];
              StyleInfo objectStyleInfo = styleModel.GetStyleInfoFromObject(sparse);
              // A cell is overwritten only when it has an editor and that editor, formatter or
              // renderer is not this combo; cells without an editor are left alone.
              if (objectStyleInfo.Editor != null && (objectStyleInfo.Editor != comboBoxCellType || comboBoxCellType != objectStyleInfo.Formatter || comboBoxCellType != objectStyleInfo.Renderer))
                owner.Cells[row, column].CellType = comboBoxCellType;
              column = cellStyles.GetNextColumnAtOrAfter(row, column);
            }
            row = cellStyles.GetNextRow(row);
          }
          // When only whole columns are set, rows that carry their own row-level editor are
          // visited, and their cells with no cell style, or a style without an editor, get the
          // combo directly.
          if (wholeColumns && !wholeRows)
          {
            SparseArray2 rowStyles = styleModel.RowInfo;
            row = rowStyles.NextNonNullIndexOf(rowStart);
            while (row != -1 && row < rowEnd)
            {
              object rowStyle = rowStyles[row];
              StyleInfo objectStyleInfo = styleModel.GetStyleInfoFromObject(rowStyle);
              if (objectStyleInfo.Editor != null && (objectStyleInfo.Editor != comboBoxCellType || comboBoxCellType != objectStyleInfo.Formatter || comboBoxCellType != objectStyleInfo.Renderer))
              {
                for (int columnIndex2 = columnLeft; columnIndex2 < columnEnd; ++columnIndex2)
                {
                  object sparse = cellStyles[row, columnIndex2];
                  if (sparse == null)
                  {
                    owner.Cells[row, columnIndex2].CellType = comboBoxCellType;
                  }
                  else
                  {
                    StyleInfo styleInfoFromObject = styleModel.GetStyleInfoFromObject(sparse);
                    if (styleInfoFromObject == null || styleInfoFromObject.Editor == null)
                      owner.Cells[row, columnIndex2].CellType = comboBoxCellType;
                  }
                }
              }
              row = rowStyles.NextNonNullIndexOf(row);
            }
          }
        }
      }
    }

    /// <summary>
    /// Thin pass-through to ApplyListCellType with the same arguments.
    /// </summary>
    private void SetListCellType(SheetView owner, SheetView sourceView, ArrayList sourceRange, string[] values, ArrayList cellData, bool isEditable)
    {
      this.ApplyListCellType(owner, sourceView, sourceRange, values, cellData, isEditable);
    }

    /// <summary>
    /// Import hook: applies a parsed list validation to the worksheet's active SheetView;
    /// parsedInfo holds {top, bottom, left, right} target ranges.
    /// </summary>
    internal override bool ExcelSetValidationData(
      ArrayList parsedInfo,
      string formula,
      bool isEditable)
    {
      return this.SetValidationData((this.Worksheet as SpreadWorksheet2).SheetView, parsedInfo, formula, isEditable);
    }

    /// <summary>
    /// Returns false for no ranges or an unparsable formula and true otherwise, even when the
    /// formula does not resolve to a reference and nothing is applied.
    /// </summary>
    private bool SetValidationData(SheetView sheetView, ArrayList ranges, string formula, bool isEditable)
    {
      if (ranges.Count == 0)
        return false;
      // Any quote marks a literal list: the first and last characters are stripped and the rest
      // split on commas, so "Yes,No" in quotes becomes the items Yes and No.
      if (formula.IndexOf("\"") >= 0)
      {
        formula = formula.Substring(1, formula.Length - 2);
        string[] values = formula.Split(new char[1]{ ',' });
        this.SetListCellType(sheetView, sheetView, null, values, ranges, isEditable);
      }
      else
      {
        int rowLimit = DataValidationManager.LegacyRowLimit;
        int columnLimit = DataValidationManager.LegacyColumnLimit;
        // Whole-row and whole-column detection here accepts either sheet size, the 256 x 65536 one
        // or 16384 x 1048576, and needs the exact last index rather than anything beyond it.
        int maxRows = 1048576;
        int maxColumns = 16384;
        FarPoint.Win.Spread.Model.Parser exprParser = new FarPoint.Win.Spread.Model.Parser();
        FarPoint.Win.Spread.Model.DefaultSheetDataModel defaultSheetDataModel = sheetView.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
        // Relative references in the formula are parsed against the top-left cell of the first
        // target range.
        object[] objArray = (object[]) ranges[0];
        int baseRow = (int) objArray[0];
        int baseColumn = (int) objArray[2];
        Expression expression1 = null;
        try
        {
          ArrayList models = new ArrayList();
          // With RalraNo every sheet's data model is given to the parser so references to other
          // sheets can resolve; otherwise only this sheet's model is used.
          if (sheetView.RalraNo != null)
          {
            foreach (SheetView sheet in sheetView.RalraNo.Sheets)
              models.Add(sheet.Models.Data);
          }
          else
            models.Add(defaultSheetDataModel);
          expression1 = exprParser.Parse(formula, baseRow, baseColumn, false, defaultSheetDataModel.GetCustomFunctions(), defaultSheetDataModel.GetCustomNames(), models, ((FarPoint.Win.Spread.Model.ITableModelSupport) defaultSheetDataModel).GetAllTableData());
        }
        catch (FarPoint.Win.Spread.Model.ParseException)
        {
          return false;
        }
        int Row = 0;
        int RowCount = 0;
        int Column = 0;
        int ColumnCount = 0;
        bool RowRelative = false;
        bool ColumnRelative = false;
        SheetView sourceSheet;
        if (this.TryGetReference(sheetView, expression1, out sourceSheet, ref Row, ref RowCount, ref Column, ref ColumnCount, ref RowRelative, ref ColumnRelative))
        {
          foreach (object[] objArray1 in ranges)
          {
            int rowTop = (int) objArray1[0];
            int rowBottom = (int) objArray1[1];
            int columnLeft = (int) objArray1[2];
            int columnRight = (int) objArray1[3];
            bool wholeRows = columnLeft == 0 && (columnRight == columnLimit - 1 || columnRight == maxColumns - 1);
            bool wholeColumns = rowTop == 0 && (rowBottom == rowLimit - 1 || rowBottom == maxRows - 1);
            if (wholeColumns | wholeRows)
            {
              ArrayList arrayList = new ArrayList();
              // A relative source is shifted by the target's top-left: reference row 2 with a
              // target starting at row 5 reads from row 7. An absolute index of -1 stands for the
              // full extent, so it becomes 0 through RowCount - 1 (or ColumnCount - 1).
              int firstRow = RowRelative ? rowTop + Row : Row;
              int lastRow = RowRelative ? rowTop + Row + RowCount - 1 : Row + RowCount - 1;
              if (firstRow == -1 && !RowRelative)
              {
                firstRow = 0;
                lastRow = sheetView.RowCount - 1;
              }
              int firstColumn = ColumnRelative ? columnLeft + Column : Column;
              int lastColumn = ColumnRelative ? columnLeft + Column + ColumnCount - 1 : Column + ColumnCount - 1;
              if (firstColumn == -1 && !ColumnRelative)
              {
                firstColumn = 0;
                lastColumn = sheetView.ColumnCount - 1;
              }
              // Any negative bound after the shift skips this target range without applying a
              // list.
              if (firstRow >= 0 && lastRow >= 0 && (firstColumn >= 0 && lastColumn >= 0))
              {
                arrayList.Add(firstRow);
                arrayList.Add(lastRow);
                arrayList.Add(firstColumn);
                arrayList.Add(lastColumn);
                ArrayList cellData = new ArrayList();
                cellData.Add(new object[4]
                {
                  rowTop,
                  rowBottom,
                  columnLeft,
                  columnRight
                });
                this.SetListCellType(sheetView, sourceSheet, arrayList, null, cellData, isEditable);
              }
            }
            else
            {
              // Ordinary ranges are handled cell by cell, because a relative source shifts
              // differently for each target cell; each cell then gets its own combo and item list.
              for (int index1 = rowTop; index1 <= rowBottom; ++index1)
              {
                for (int index2 = columnLeft; index2 <= columnRight; ++index2)
                {
                  ArrayList arrayList = new ArrayList();
                  int firstRow = RowRelative ? index1 + Row : Row;
                  int lastRow = RowRelative ? index1 + Row + RowCount - 1 : Row + RowCount - 1;
                  if (firstRow == -1 && !RowRelative)
                  {
                    firstRow = 0;
                    lastRow = sheetView.RowCount - 1;
                  }
                  int firstColumn = ColumnRelative ? index2 + Column : Column;
                  int lastColumn = ColumnRelative ? index2 + Column + ColumnCount - 1 : Column + ColumnCount - 1;
                  if (firstColumn == -1 && !ColumnRelative)
                  {
                    firstColumn = 0;
                    lastColumn = sheetView.ColumnCount - 1;
                  }
                  if (firstRow >= 0 && lastRow >= 0 && (firstColumn >= 0 && lastColumn >= 0))
                  {
                    arrayList.Add(firstRow);
                    arrayList.Add(lastRow);
                    arrayList.Add(firstColumn);
                    arrayList.Add(lastColumn);
                    ArrayList cellData = new ArrayList();
                    cellData.Add(new object[4]
                    {
                      index1,
                      index1,
                      index2,
                      index2
                    });
                    this.SetListCellType(sheetView, sourceSheet, arrayList, null, cellData, isEditable);
                  }
                }
              }
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Resolves a parsed list formula to a source rectangle and sheet, returning true only when one
    /// is found. A plain reference maps to the current sheet; names and external ranges are
    /// searched across the RalraNo sheets.
    /// </summary>
    private bool TryGetReference(
      SheetView sheetView,
      Expression expression,
      out SheetView sourceSheet,
      ref int row,
      ref int rowCount,
      ref int column,
      ref int columnCount,
      ref bool rowRelative,
      ref bool columnRelative)
    {
      ReferenceExpression referenceExpression1 = expression as ReferenceExpression;
      sourceSheet = null;
      if (referenceExpression1 != null)
      {
        row = referenceExpression1.Row;
        rowCount = referenceExpression1.RowCount;
        column = referenceExpression1.Column;
        columnCount = referenceExpression1.ColumnCount;
        sourceSheet = sheetView;
        rowRelative = referenceExpression1.RowRelative;
        columnRelative = referenceExpression1.ColumnRelative;
        return true;
      }
      // The out and ref values may already have been overwritten before a false return, so callers
      // must rely on the return value alone.
      SheetView activeView = (this.Worksheet as SpreadWorksheet2).SheetView;
      RalraNo ralraNo = activeView.RalraNo;
      NameExpression expression1 = expression as NameExpression;
      if (expression1 != null)
      {
        Expression expression2 = null;
        ArrayList models = new ArrayList();
        if (ralraNo != null)
        {
          foreach (SheetView sheet in ralraNo.Sheets)
            models.Add(sheet.Models.Data);
        }
        else
          models.Add(activeView.Models.Data);
        // Each RalraNo sheet is tried in turn until a name resolves. An external reference whose
        // source name matches the sheet name, ignoring case, fixes sourceSheet; a mismatch
        // discards it so the next sheet is tried.
        if (ralraNo != null)
        {
          for (int index = 0; index < ralraNo.Sheets.Count; ++index)
          {
            SheetView sheet = ralraNo.Sheets[index];
            if (expression2 == null)
            {
              expression2 = FormulaSegmentParser.ResolveExpression(expression1, sheet, models, false, false);
              if (expression2 is ExternalReferenceExpression)
              {
                ExternalReferenceExpression externalReferenceExpression = (ExternalReferenceExpression) expression2;
                if (externalReferenceExpression.Source is FarPoint.Win.Spread.Model.INameSupport)
                {
                  FarPoint.Win.Spread.Model.INameSupport source = (FarPoint.Win.Spread.Model.INameSupport) externalReferenceExpression.Source;
                  string sourceName = source.Name;
                  if (sourceName != null)
                  {
                    if (sourceName.Equals(sheet.SheetName, StringComparison.InvariantCultureIgnoreCase))
                      sourceSheet = ralraNo.Sheets[index];
                    else
                      expression2 = null;
                  }
                }
              }
            }
          }
        }
        else
        {
          // Without RalraNo the name is looked up among the active view's custom names and
          // resolved against it, and the list is read from the given sheet.
          SheetView nameSheet = activeView;
          expression2 = nameSheet.GetCustomName(expression1.Name);
          expression2 = FormulaSegmentParser.ResolveExpression(expression2, nameSheet, models, false, false);
          sourceSheet = sheetView;
        }
        if (expression2 != null)
        {
          // Only a resolved external reference yields coordinates; any other resolved form falls
          // through to the range check and then to false.
          ExternalReferenceExpression externalReferenceExpression = expression2 as ExternalReferenceExpression;
          if (externalReferenceExpression != null)
          {
            row = externalReferenceExpression.Row;
            rowCount = externalReferenceExpression.RowCount;
            column = externalReferenceExpression.Column;
            columnCount = externalReferenceExpression.ColumnCount;
            rowRelative = externalReferenceExpression.RowRelative;
            columnRelative = externalReferenceExpression.ColumnRelative;
            return true;
          }
        }
      }
      ExternalRangeExpression rangeExpression = expression as ExternalRangeExpression;
      if (rangeExpression != null)
      {
        row = rangeExpression.Row;
        rowCount = rangeExpression.RowCount;
        column = rangeExpression.Column;
        columnCount = rangeExpression.ColumnCount;
        rowRelative = rangeExpression.RowRelative;
        columnRelative = rangeExpression.ColumnRelative;
        // An external range succeeds only when RalraNo exists and a sheet's name equals the source
        // name under a case-sensitive comparison; otherwise the method returns false.
        if (ralraNo != null)
        {
          for (int index = 0; index < ralraNo.Sheets.Count; ++index)
          {
            SheetView sheet = ralraNo.Sheets[index];
            FarPoint.Win.Spread.Model.INameSupport source = rangeExpression.Source as FarPoint.Win.Spread.Model.INameSupport;
            if (source != null && string.Compare(source.Name, sheet.SheetName) == 0)
            {
              sourceSheet = ralraNo.Sheets[index];
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Whether validating the cell left a record of it in the validation grid (its actions or
    /// changed value), so the view counts the edited cell as changed.
    /// </summary>
    internal bool IsCellChanged(int row, int column)
    {
      return this.validationGrid != null && this.validationGrid[row, column] != null;
    }

    /// <summary>
    /// True when either scroll window offset is positive.
    /// </summary>
    internal bool IsScrolled
    {
      get
      {
        if (this.XWindow <= 0)
          return this.YWindow > 0;
        return true;
      }
    }

    /// <summary>
    /// Clears data validations in the given cell range.
    /// </summary>
    /// <param name="row">The index of the first row in the cell range.</param>
    /// <param name="column">The index of the first column in the cell range.</param>
    /// <param name="rowCount">The row count of the cell range.</param>
    /// <param name="columnCount">The column count of the cell range.</param>
    public void Clear(int row, int column, int rowCount, int columnCount)
    {
      // The public overload never clears the built-in validation grid, only the validations held
      // by the base class.
      this.ClearRange(row, column, rowCount, columnCount, false);
    }

    /// <summary>
    /// Gets the count of data validations.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new int Count
    {
      get
      {
        return base.Count;
      }
    }

    /// <summary>
    /// Gets the data validation at the specified index.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public DataValidation GetObject(int index)
    {
      return base.GetGroup(index);
    }

    /// <summary>
    /// A row or column index of -1 means the whole dimension: it becomes 0 with the worksheet's
    /// full count. Counts turn into inclusive ends, so row 3 with count 2 clears rows 3 to 4.
    /// </summary>
    internal void ClearRange(int rowIndex, int columnIndex, int rowCount, int columnCount, bool clearBuiltIn)
    {
      if (rowIndex == -1)
      {
        rowIndex = 0;
        rowCount = this.Worksheet.RowCount;
      }
      if (columnIndex == -1)
      {
        columnIndex = 0;
        columnCount = this.Worksheet.ColumnCount;
      }
      base.Clear(rowIndex, columnIndex, rowIndex + rowCount - 1, columnIndex + columnCount - 1);
      // The validation grid is cleared and the range repainted only when clearBuiltIn is set and
      // the grid exists.
      if (!clearBuiltIn || this.validationGrid == null)
        return;
      this.validationGrid.ClearRange(rowIndex, columnIndex, rowIndex + rowCount - 1, columnIndex + columnCount - 1);
      (this.Worksheet as SpreadWorksheet2).SheetView.InvalidateRange(rowIndex, columnIndex, rowCount, columnCount, 0, 0);
    }

    /// <summary>
    /// Adds one validation made from all the validators and covering all the ranges together; null
    /// validators or an empty range list do nothing, and so does a manager with no worksheet.
    /// </summary>
    internal void AddValidators(FarPoint.Win.Spread.Model.CellRange[] cellRanges, bool replaceRange, params BaseDataValidator[] validators)
    {
      if (validators == null || cellRanges == null || cellRanges.Length == 0)
        return;
      Reference[] hashKey = new Reference[cellRanges.Length];
      for (int index = 0; index < cellRanges.Length; ++index)
        hashKey[index] = (Reference) cellRanges[index].ToRangeReference();
      if (this.Worksheet == null)
        return;
      DataValidationFactory dataValidation = new DataValidationFactory();
      for (int index = 0; index < validators.Length; ++index)
        dataValidation.AddItem(validators[index]);
      this.AddValidation(hashKey, dataValidation, replaceRange);
    }

    /// <summary>
    /// Writes a Validations element with a count attribute. Each custom validation gets CellRanges
    /// (r, c, rc, cc attributes) and serialized Validators, while a built-in validation is marked
    /// builtIn="1" and written by WriteBuildDataValidation.
    /// </summary>
    internal void WriteValidations(XmlTextWriter xmlWriter)
    {
      int count = this.Count;
      if (this.Count <= 0)
        return;
      GrapeCity.CalcEngine.FormulaEngine formulaEngine = this.Worksheet != null ? this.Worksheet.Workbook.FormulaEngine : null;
      bool indexesWrappingEnabled = false;
      // While writing, the formula engine uses the invariant culture with index wrapping enabled,
      // so formula text does not depend on the user's locale; the finally block restores the
      // default culture and the earlier wrapping setting even when writing throws.
      if (formulaEngine != null)
      {
        indexesWrappingEnabled = formulaEngine.GetIndexesWrappingEnabled();
        GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
        formulaEngine.SetIndexesWrappingEnabled(true);
      }
      ExportContext exportContext = new ExportContext((UnitConverter) null, null);
      try
      {
        xmlWriter.WriteStartElement("Validations");
        // The count attribute counts both custom and built-in validations.
        xmlWriter.WriteAttributeString("count", count.ToString(CultureInfo.InvariantCulture));
        for (int index = 0; index < count; ++index)
        {
          DataValidation unsafeDataValidation = this.GetObject(index);
          if (!(unsafeDataValidation is BuiltInDataValidation))
          {
            DataValidator[] items = unsafeDataValidation.GetItems();
            BaseDataValidator[] array = new BaseDataValidator[items.Length];
            items.CopyTo(array, 0);
            FarPoint.Win.Spread.Model.CellRange[] cellRangeArray = CellRangeConverter2.ToCellRangeArray(unsafeDataValidation.GetRangeRefs());
            xmlWriter.WriteStartElement("Validation");
            xmlWriter.WriteStartElement("CellRanges");
            foreach (FarPoint.Win.Spread.Model.CellRange cellRange in cellRangeArray)
            {
              xmlWriter.WriteStartElement("CellRange");
              xmlWriter.WriteAttributeString("r", cellRange.Row.ToString(CultureInfo.InvariantCulture));
              xmlWriter.WriteAttributeString("c", cellRange.Column.ToString(CultureInfo.InvariantCulture));
              xmlWriter.WriteAttributeString("rc", cellRange.RowCount.ToString(CultureInfo.InvariantCulture));
              xmlWriter.WriteAttributeString("cc", cellRange.ColumnCount.ToString(CultureInfo.InvariantCulture));
              xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("Validators");
            for (int index1 = 0; index1 < array.Length; ++index1)
              FarPoint.Win.Spread.Serializer.SerializeObject(array[index1], "Validator", xmlWriter, Assembly.GetExecutingAssembly());
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
          }
          else
          {
            xmlWriter.WriteStartElement("Validation");
            xmlWriter.WriteAttributeString("builtIn", "1");
            xmlWriter.WriteBuildDataValidation(unsafeDataValidation, exportContext);
            xmlWriter.WriteEndElement();
          }
        }
        xmlWriter.WriteEndElement();
      }
      finally
      {
        if (formulaEngine != null)
        {
          GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
          formulaEngine.SetIndexesWrappingEnabled(indexesWrappingEnabled);
        }
      }
    }

    /// <summary>
    /// Custom validations go into the serialization info as numbered pairs, cellValidators[i].Key
    /// for the ranges and .Value for the validators, where i counts only custom ones. Built-ins are
    /// gathered into one XML fragment string. For custom, built-in, custom this gives indexes 0 and
    /// 1, a count of 2 and the flag true.
    /// </summary>
    internal void SerializeValidations(SerializationInfo info)
    {
      int cellValidatorsCount = 0;
      int count = this.Count;
      bool flag = false;
      if (count > 0)
      {
        ExportContext context = new ExportContext((UnitConverter) null, null);
        using (StringWriter stringWriter = new StringWriter())
        {
          // Fragment conformance allows several top-level Validation elements in the one string.
          using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings()
          {
            ConformanceLevel = ConformanceLevel.Fragment
          }))
          {
            for (int index = 0; index < count; ++index)
            {
              DataValidation unsafeDataValidation = this.GetObject(index);
              if (!(unsafeDataValidation is BuiltInDataValidation))
              {
                DataValidator[] items = unsafeDataValidation.GetItems();
                BaseDataValidator[] baseDataValidatorArray = new BaseDataValidator[items.Length];
                items.CopyTo(baseDataValidatorArray, 0);
                FarPoint.Win.Spread.Model.CellRange[] cellRangeArray = CellRangeConverter2.ToCellRangeArray(unsafeDataValidation.GetRangeRefs());
                info.AddValue("cellValidators[" + cellValidatorsCount.ToString() + "].Key", cellRangeArray);
                info.AddValue("cellValidators[" + cellValidatorsCount.ToString() + "].Value", baseDataValidatorArray);
                ++cellValidatorsCount;
              }
              else
              {
                flag = true;
                xmlWriter.WriteStartElement("Validation");
                xmlWriter.WriteBuildDataValidation(unsafeDataValidation, context);
                xmlWriter.WriteEndElement();
              }
            }
            // The fragment is stored only when at least one built-in exists, while the flag and
            // the count are always written.
            if (flag)
            {
              xmlWriter.Flush();
              info.AddValue("BuiltInDataValidations", stringWriter.ToString());
            }
          }
        }
      }
      info.AddValue("hasBuiltInDataValidation", flag);
      info.AddValue("cellValidators_count", cellValidatorsCount);
    }

    /// <summary>
    /// Appends to the import queue. The first entry creates a one-slot array, and a full array
    /// grows to max(4, twice the count), so capacity goes 1, 4, 8, 16.
    /// </summary>
    internal void AddPendingEntry(DataValidationSnapshot entry)
    {
      if (this.pendingEntries == null)
      {
        this.pendingEntries = new DataValidationSnapshot[1]{ entry };
        this.pendingEntryCount = 1;
      }
      else
      {
        if (this.pendingEntryCount == this.pendingEntries.Length)
          Array.Resize<DataValidationSnapshot>(ref this.pendingEntries, Math.Max(4, this.pendingEntryCount << 1));
        this.pendingEntries[this.pendingEntryCount++] = entry;
      }
    }

    /// <summary>
    /// Repaints the bounding range of the tracked cell references; nothing happens when no bounding
    /// range is found.
    /// </summary>
    internal void InvalidateRange()
    {
      SheetView sheetView = (this.Worksheet as SpreadWorksheet2).SheetView;
      FarPoint.Win.Spread.Model.CellRange range = sheetView.GetBoundingRange(this.cellReferences, out FarPoint.Win.Spread.Model.CellRange[] _);
      if (range == null)
        return;
      sheetView.InvalidateRange(range.Row, range.Column, range.RowCount, range.ColumnCount, 0, 0);
    }

    /// <summary>
    /// After the base copy, pending import entries are copied into a new array sized exactly to the
    /// count, so the two managers do not share the array. The target must be a
    /// DataValidationManager or the cast throws.
    /// </summary>
    internal override void SpreadWinCopyTo(
      ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> other,
      int[] headerColMap)
    {
      base.SpreadWinCopyTo(other, headerColMap);
      if (this.pendingEntryCount == 0)
        return;
      DataValidationManager validationManager = (DataValidationManager) other;
      validationManager.pendingEntryCount = this.pendingEntryCount;
      validationManager.pendingEntries = new DataValidationSnapshot[this.pendingEntryCount];
      Array.Copy(this.pendingEntries, validationManager.pendingEntries, this.pendingEntryCount);
    }

    /// <summary>
    /// Either adds the queued built-in validations or defers to the base load, never both. Each
    /// entry becomes a validation through Add, and its messages and flags are copied only when Add
    /// returns one. The queue is then emptied so a second call does not add the entries again.
    /// </summary>
    internal override void LoadAfterImport(ImportContext context, bool updateDataValidationMap = true)
    {
      if (this.pendingEntryCount != 0)
      {
        for (int index = 0; index < this.pendingEntryCount; ++index)
        {
          DataValidationSnapshot watingLoad = this.pendingEntries[index];
          BuiltInDataValidation builtInDataValidation = this.Add(watingLoad.RangeRefs, (DataValidationType) watingLoad.ValidationType, watingLoad.AlertStyle, watingLoad.Operator, watingLoad.Formula1, watingLoad.Formula2);
          if (builtInDataValidation != null)
          {
            builtInDataValidation.ErrorMessage = watingLoad.ErrorMessage;
            builtInDataValidation.ErrorTitle = watingLoad.ErrorTitle;
            builtInDataValidation.IgnoreBlank = watingLoad.IgnoreBlank;
            builtInDataValidation.InCellDropdown = watingLoad.InCellDropdown;
            builtInDataValidation.InputMessage = watingLoad.InputMessage;
            builtInDataValidation.InputTitle = watingLoad.InputTitle;
            builtInDataValidation.ShowError = watingLoad.ShowError;
            builtInDataValidation.ShowInput = watingLoad.ShowInput;
          }
        }
        this.pendingEntries = null;
        this.pendingEntryCount = 0;
      }
      else
        base.LoadAfterImport(context, updateDataValidationMap);
    }
  }
}
