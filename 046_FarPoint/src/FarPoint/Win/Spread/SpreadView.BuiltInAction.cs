/*
 * Defines the keyboard and menu actions that a SpreadView runs. BuiltInAction stores one action
 * kind and an optional argument. Its helpers decide whether editing is allowed, open the hyperlink
 * and Format Cells dialogs, build font toggles, trim selections that sit over merged cells, and
 * apply legacy style formats across the selection before notifying the UI manager. Each small
 * nested action class casts the object passed to PerformAction to SpreadView and calls one editing
 * or navigation method; several first check sheet protection. MoveToNextColumnWrapAction computes
 * its command in IsApplicableInView, and PerformAction and the undo paths later reuse that stored
 * command, so the check must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
namespace FarPoint.Win.Spread
{
  public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class BuiltInAction : Action
    {
      /// <summary>
      /// These shape type values are compared against a selected shape's Type, both to refuse the
      /// hyperlink dialog and to choose where BuildFontStyleFormat reads the current font.
      /// </summary>
      private const GrapeCity.Spreadsheet.Drawing.ShapeType TextShapeType = (GrapeCity.Spreadsheet.Drawing.ShapeType) 1;
      private const GrapeCity.Spreadsheet.Drawing.ShapeType NoteShapeType = (GrapeCity.Spreadsheet.Drawing.ShapeType) 4;
      private const GrapeCity.Spreadsheet.Drawing.ShapeType TextCapableShapeType = (GrapeCity.Spreadsheet.Drawing.ShapeType) 8;

      /// <summary>
      /// Fixed at construction. The argument may be null and is stored without being checked.
      /// </summary>
      private BuiltInAction.Actions action;
      private object argument;
      /// <summary>
      /// Only threaded-comment creation is persistent; every other action kind reports false.
      /// </summary>
      internal override bool IsPersistent
      {
        get
        {
          return this.action == BuiltInAction.Actions.CreateCommentThreaded;
        }
      }

      /// <summary>
      /// Both switch branches store the kind and argument the same way. The seven listed kinds
      /// leave Enabled as the base constructor set it, and every other kind forces Enabled to true.
      /// </summary>
      internal BuiltInAction(BuiltInAction.Actions a, object b = null)
        : base(true)
      {
        switch (a)
        {
          case BuiltInAction.Actions.ShowFormatCellsDialog:
          case BuiltInAction.Actions.ShowHyperlinkDialog:
          case BuiltInAction.Actions.ShowCard:
          case BuiltInAction.Actions.SelectEntireTableOrWorksheet:
          case BuiltInAction.Actions.CancelCommentThreaded:
          case BuiltInAction.Actions.ShowNameManager:
          case BuiltInAction.Actions.ShowActivateSheetDialog:
            this.action = a;
            this.argument = b;
            break;
          default:
            this.action = a;
            this.argument = b;
            this.Enabled = true;
            break;
        }
      }

      /// <summary>
      /// Searches depth first for the first child view that has any selection. Rows are visited in
      /// order and only expanded rows are searched; for each row, every child relation is checked,
      /// and a child's own descendants are searched before the next relation. Returns null when the
      /// sheet has no child relations or no selected child is found.
      /// </summary>
      private SheetView FindActiveChildView(SheetView a)
      {
        SheetView sheetView = (SheetView) null;
        int childRelationCount = a.ChildRelationCount;
        if (childRelationCount > 0)
        {
          int rowCount = a.RowCount;
          int index;
          for (int index1 = 0; index1 <= rowCount - 1; ++index1)
          {
            // The row's Index, not the loop counter, is the row number given to IsRowExpanded and
            // GetChildView.
            index = a.Rows[index1].Index;
            if (a.IsRowExpanded(index))
            {
              int index2 = 0;
              while (index2 <= childRelationCount - 1)
              {
                SheetView childView = a.GetChildView(index, index2);
                if (childView.SelectionCount != 0)
                  return childView;
                sheetView = this.FindActiveChildView(childView);
                if (sheetView != null)
                  return sheetView;
                ++index2;
              }
            }
          }
        }
        return (SheetView) null;
      }

    	/// <summary>
    	/// Does nothing while the Style legacy behavior is set. Otherwise it formats the current
    	/// selections through one FormatCellsRangeCommand that carries an empty StyleFormat plus
    	/// the three flags, with b wrapped as a nullable bool. Because it runs through the active
    	/// view's ExecuteCommand, it goes through the command pipeline rather than writing cells
    	/// directly.
    	/// </summary>
    	private void ApplyStyleChange(SheetView a, bool b, bool c, bool d)
    	{
    		if ((a.RalraNo.LegacyBehaviors&LegacyBehaviors.Style) == LegacyBehaviors.Style)
    			return;
    		Worksheet worksheet = a.Worksheet;
    		Reference[] selections = worksheet.View.GetSelections(false);
    		// Each selection reference is narrowed in place, through ref on the array element,
    		// before the command receives the array.
    		for (int index = 0; index < selections.Length; ++index)
    			((WorksheetBase) worksheet).RefineAccessibleRangeReference(ref selections[index]);
    		a.RalraNo.ActiveView.ExecuteCommand(new FormatCellsRangeCommand(worksheet, StyleFormat.Empty, selections, new bool?(b), c, d));
    	}

    	/// <summary>
    	/// Returns false for a null sheet. With the Protect legacy behavior set, editing needs
    	/// ProtectionMode.Sheet. Without it, the sheet must be unlocked for InsertHyperlinks. In
    	/// both cases edit mode must be off, no windowless object may be active, only one worksheet
    	/// may be selected, and the data model must not implement IGroupSupport.
    	/// </summary>
    	internal static bool IsEditingAllowed(SheetView a)
    	{
    		if (a == null)
    			return false;
    		Worksheet worksheet = a.Worksheet;
    		RalraNo ralraNo = a.RalraNo;
    		GrapeCity.Spreadsheet.Workbook workbook = ralraNo.Workbook;
    		bool flag = (a.Worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) != LegacyBehaviors.None;
    		if ((flag && ((Worksheet) a.Worksheet).ProtectionMode == ProtectionMode.Sheet || !flag && SpreadView.IsSheetUnlockedFor(a.Worksheet, WorksheetLocks.InsertHyperlinks)) && (!ralraNo.EditMode && ralraNo.ActiveWindowlessObject == null && !workbook.ContainsMultipleSelectedWorksheets && !(a.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)))
    			return true;
    		return false;
    	}

      /// <summary>
      /// Opens the hyperlink dialog only when editing is allowed and the selection suits it. If no
      /// drawing object is selected, there must be exactly one cell range and it must contain no
      /// locked cells. If exactly one drawing object is selected, it must resolve to a single shape
      /// whose type is none of the three constants and that is not a GraphicFrame hosting a form
      /// control. Two or more selected objects never open the dialog.
      /// </summary>
      private void ShowHyperlinkOrShapeDialog(SpreadView a)
      {
        RalraNo owner = a.Owner;
        SheetView activeSheet = owner.ActiveSheet;
        if (!BuiltInAction.IsEditingAllowed(activeSheet))
          return;
        GrapeCity.Spreadsheet.Workbook spreadsheet = owner.Workbook;
        GrapeCity.Spreadsheet.Worksheet activeSheet1 = spreadsheet.ActiveSheet;
        bool showDialog = false;
        switch (activeSheet1.Drawing.SelectedDrawingObjectCount)
        {
          case 0:
            if (activeSheet.SelectionCount != 1)
              break;
            FarPoint.Win.Spread.Model.CellRange selection = activeSheet.GetSelection(0);
            // The locked-cell check covers the inclusive rectangle from Row, Column to Row2,
            // Column2.
            showDialog = !activeSheet.HasLockedCells(selection.Row, selection.Column, selection.Row2, selection.Column2);
            break;
          case 1:
            GrapeCity.Spreadsheet.Drawing.IShape uniqueSelectedShape = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetUniqueSelectedShape(activeSheet1.Drawing.SelectedDrawingObjects[0]);
            if (uniqueSelectedShape == null)
              break;
            GrapeCity.Spreadsheet.Drawing.ShapeType shapeType = ((GrapeCity.Spreadsheet.Drawing.IShapeBase) uniqueSelectedShape).Type;
            if (shapeType == TextShapeType || shapeType == NoteShapeType || shapeType == TextCapableShapeType)
              break;
            GrapeCity.Spreadsheet.Drawing.GraphicFrame graphicFrame = uniqueSelectedShape as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
            // A shape that is not a GraphicFrame passes, because graphicFrame is null. A
            // GraphicFrame passes only when its GraphicObject is not a form control.
            showDialog = graphicFrame == null || !(graphicFrame.GraphicObject is GrapeCity.Spreadsheet.FormControls.Control);
            break;
        }
        if (!showDialog)
          return;
        HyperlinkForm hyperlinkForm = new HyperlinkForm(activeSheet1);
        hyperlinkForm.ShowDialog();
        // The dialog is modal, so focus goes back to the control only after it closes.
        owner.Focus();
      }

      /// <summary>
      /// Opens Format Cells for the current cell selection. The rich-text formatter is used instead
      /// when the active editor supports it.
      /// </summary>
      private void ShowFormatCellsDialog2(SpreadView a)
      {
        RalraNo owner = a.Owner;
        SheetView activeSheet = owner.ActiveSheet;
        GrapeCity.Spreadsheet.Worksheet activeSheet1 = ((GrapeCity.Spreadsheet.Workbook) owner.Workbook).ActiveSheet;
        // Bails out on any of these: no active sheet, a selected drawing object, a grouped data
        // model, zero rows or columns, an active windowless object, styles that are not flattened,
        // or an open drawing surface.
        if (activeSheet == null || ((GrapeCity.Spreadsheet.Worksheet) activeSheet.Worksheet).Drawing.ContainsSelectedDrawingObjects || (activeSheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport || activeSheet.RowCount == 0 || (activeSheet.ColumnCount == 0 || owner.ActiveWindowlessObject != null) || (!((GrapeCity.Spreadsheet.Workbook) owner.Workbook).Styles.IsFlattenStyles || owner.FindDrawingSurface() != null)))
          return;
        if (activeSheet1.Selection != null)
        {
          a.UpdateSplitBoxes(true);
          IRichTextEditor el = a.editorControl as IRichTextEditor;
          // The rich-text path returns before LastFormatCellsTab is touched, so the remembered tab
          // is left unchanged.
          if (el != null)
          {
            BuiltInDialogs.FormatCells(el);
            return;
          }
          FormatCells.FormatCellsTab lastFormatCellsTab = owner.LastFormatCellsTab;
          FormatCells formatCells = new FormatCells(activeSheet1.Selection, lastFormatCellsTab);
          formatCells.StartPosition = FormStartPosition.CenterParent;
          owner.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
          DialogResult dialogResult = formatCells.ShowDialog();
          // The tab the user ended on is saved so that the next Format Cells dialog opens on it.
          owner.LastFormatCellsTab = formatCells.SelectedTab;
          formatCells.Dispose();
        }
      }

      /// <summary>
      /// Public entry point that wraps the internal constructor, so callers get a BuiltInAction
      /// typed as the Action base.
      /// </summary>
      public static Action CreateAction(BuiltInAction.Actions actions, object parameter = null)
      {
        return (Action) new BuiltInAction(actions, parameter);
      }

      /// <summary>
      /// Returns a StyleFormat that sets only the toggled font attribute, using the inverse of its
      /// current state. The current state is read from the first processing drawing object when the
      /// enhanced shape engine is on and shapes are selected; otherwise it is read from the active
      /// cell. For example, if the active cell is bold and b is Bold, the result sets Bold to false
      /// and leaves every other attribute unset. Any attribute other than Italic, Underline or Bold
      /// yields an empty format.
      /// </summary>
      private StyleFormat BuildFontStyleFormat(SheetView a, FontAttributes b)
      {
        StyleFormat styleFormat1 = StyleFormat.Empty;
        Worksheet worksheet = a.Worksheet;
        IWorksheet iworksheet = (IWorksheet) worksheet;
        if (a.RalraNo.Features.EnhancedShapeEngine && ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing) (object) iworksheet.Shapes).ContainsSelectedDrawingObjects)
        {
          GrapeCity.Spreadsheet.Drawing.Shape[] processingDrawingObjects = ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing) (object) iworksheet.Shapes).GetProcessingDrawingObjects();
          if (processingDrawingObjects != null)
          {
            GrapeCity.Spreadsheet.Drawing.Shape shape = processingDrawingObjects[0];
            // If the first shape matches none of these types, styleFormat1 stays empty, so the
            // toggle starts from the default font.
            switch (shape.Type)
            {
              case TextShapeType:
                styleFormat1.Font = shape.TextFont;
                break;
              case NoteShapeType:
                styleFormat1.Font = ((GrapeCity.Spreadsheet.Drawing.CellNote) shape).Comment.RichText.GetCommonFont((GrapeCity.Spreadsheet.Workbook) worksheet.Workbook);
                break;
              case TextCapableShapeType:
                if (shape.IsSupportedText())
                  styleFormat1.Font = shape.TextFont;
                break;
            }
          }
        }
        else
        {
          int activeRowIndex;
          int activeColIndex;
          // The active cell is in view coordinates. It is converted to model row and column
          // because those are what GetStyleFormat is called with.
          worksheet.View.GetActiveCell(out activeRowIndex, out activeColIndex);
          int modelRowFromViewRow = a.GetModelRowFromViewRow(activeRowIndex);
          int modelColumnFromViewColumn = a.GetModelColumnFromViewColumn(activeColIndex);
          styleFormat1 = worksheet.GetStyleFormat(modelRowFromViewRow, modelColumnFromViewColumn, true);
        }
        StyleFormat styleFormat2 = StyleFormat.Empty;
        GrapeCity.Spreadsheet.Font font = GrapeCity.Spreadsheet.Font.Empty;
        switch (b)
        {
          case FontAttributes.Italic:
            font.Italic = !styleFormat1.Font.Italic;
            styleFormat2.Font = font;
            break;
          case FontAttributes.Underline:
            // Any underline style other than None, for example Double, toggles to None; None
            // toggles to Single.
            font.Underline = styleFormat1.Font.Underline == UnderlineStyle.None ? UnderlineStyle.Single : UnderlineStyle.None;
            styleFormat2.Font = font;
            break;
          case FontAttributes.Bold:
            font.Bold = !styleFormat1.Font.Bold;
            styleFormat2.Font = font;
            break;
        }
        return styleFormat2;
      }

      /// <summary>
      /// Uses the font of the given Cell, Column or Row. If that is null, or if b is any other
      /// type, it falls back to the sheet's default style font and then to the font held by
      /// RalraNo.
      /// </summary>
      private static System.Drawing.Font GetEffectiveFont(SheetView a, object b)
      {
        System.Drawing.Font font1 = (System.Drawing.Font) null;
        if (b is Cell)
        {
          Cell cell = (Cell) b;
          font1 = cell.Font;
        }
        else if (b is Column)
        {
          Column column = (Column) b;
          System.Drawing.Font font2 = column.Font;
          font1 = font2;
        }
        else if (b is Row)
        {
          Row row = (Row) b;
          System.Drawing.Font font2 = row.Font;
          font1 = font2;
        }
        if (font1 == null)
        {
          font1 = a.DefaultStyle.Font;
          if (font1 == null)
            font1 = a.RalraNo.Font;
        }
        return font1;
      }

      /// <summary>
      /// With no selections, returns one 1x1 range at the active cell, or an empty array when the
      /// sheet has no rows or columns. Otherwise it normalizes each selection without span
      /// preservation or legacy override and drops any that come back null.
      /// </summary>
      private static FarPoint.Win.Spread.Model.CellRange[] GetSelectionRanges(SheetView a)
      {
        int num1 = Convert.ToInt32(a.SelectionCount);
        List<FarPoint.Win.Spread.Model.CellRange> list = new List<FarPoint.Win.Spread.Model.CellRange>();
        if (num1 == 0)
        {
          if (a.RowCount > 0 && a.ColumnCount > 0)
            list.Add(new FarPoint.Win.Spread.Model.CellRange(a.ActiveRowIndex, a.ActiveColumnIndex, 1, 1));
        }
        else
        {
          FarPoint.Win.Spread.Model.CellRange cellRange = (FarPoint.Win.Spread.Model.CellRange) null;
          int num2 = 0;
          while (num2 <= num1 - 1)
          {
            cellRange = a.GetSelection(num2);
            cellRange = SpreadView.BuiltInAction.NormalizeCellRange(cellRange, a.RalraNo, false, false);
            if (cellRange != (FarPoint.Win.Spread.Model.CellRange) null)
              list.Add(cellRange);
            ++num2;
          }
        }
        return list.ToArray();
      }

      /// <summary>
      /// Returns null for null input. A whole-sheet range (-1, -1) becomes every column across all
      /// rows, unless d is set or the Style legacy behavior is on. Ranges that span whole rows or
      /// columns, anchors outside the sheet, and anchors that are not merged are returned
      /// unchanged. When c is false and the range fits inside the anchor's span, it shrinks to the
      /// 1x1 anchor. Example: anchor (2,3) with RowSpan 2 and ColumnSpan 3 turns a 2x3 selection
      /// into (2,3,1,1), while a 4x3 selection is kept as is.
      /// </summary>
      internal static FarPoint.Win.Spread.Model.CellRange NormalizeCellRange(FarPoint.Win.Spread.Model.CellRange a, RalraNo b, bool c = false, bool d = false)
      {
        if ((object) a == null)
          return (FarPoint.Win.Spread.Model.CellRange) null;
        FarPoint.Win.Spread.Model.CellRange cellRange1 = (FarPoint.Win.Spread.Model.CellRange) null;
        // After this replacement, Row is -1, so the method returns the new range at the next
        // check.
        if (a.Row == -1 && a.Column == -1 && (!d && (b.LegacyBehaviors&LegacyBehaviors.Style) == LegacyBehaviors.None))
          a = new FarPoint.Win.Spread.Model.CellRange(-1, 0, -1, b.ActiveSheet.ColumnCount);
        int row = a.Row;
        int column = a.Column;
        int rowCount = a.RowCount;
        int columnCount = a.ColumnCount;
        if (row == -1 | column == -1)
          return a;
        if (row >= b.ActiveSheet.RowCount | column >= b.ActiveSheet.ColumnCount)
          return a;
        int rowSpan = b.ActiveSheet.Cells[row, column].RowSpan;
        int columnSpan = b.ActiveSheet.Cells[row, column].ColumnSpan;
        // A single-cell anchor is not part of a merge, so there is nothing to collapse.
        if (rowSpan == 1 & columnSpan == 1)
          return a;
        if (!c)
        {
          if (rowCount <= rowSpan & columnCount <= columnSpan)
          {
            cellRange1 = new FarPoint.Win.Spread.Model.CellRange(row, column, 1, 1);
          }
          else
          {
            cellRange1 = a;
          }
          return cellRange1;
        }
        return a;
      }

      /// <summary>
      /// Applies styleFormat to every selected range: per column when Row is -1, per row when
      /// Column is -1, and otherwise to the whole cell block. When increase has a value,
      /// styleFormat is replaced by a font-size-only format, and because styleFormat is a ref
      /// parameter the caller sees that replacement. Afterwards it reports the changed font or
      /// alignment attributes to the UI manager, if one exists.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static void ApplyStyleFormatLegacy(SheetView sheetView, ref StyleFormat styleFormat, bool? increase = null)
      {
        GrapeCity.Spreadsheet.Font font = GrapeCity.Spreadsheet.Font.Empty;
        FarPoint.Win.Spread.Model.CellRange[] cellRangeArray = SpreadView.BuiltInAction.GetSelectionRanges(sheetView);
        int index = 0;
        for (int length = cellRangeArray.Length; index < length; ++index)
        {
          FarPoint.Win.Spread.Model.CellRange cellRange = cellRangeArray[index];
          if (cellRange.Row == -1)
          {
            for (int index1 = cellRange.Column; index1 < cellRange.Column + cellRange.ColumnCount; ++index1)
            {
              if (increase.HasValue)
              {
                // The size is read only once, from the active column's effective font. After the
                // first pass, font is no longer empty, so every range reuses it. For example, if
                // the active column is at 10 pt, each column gets size 10 with the same increase
                // flag.
                if (font.IsEmpty())
                  font.Size = (double) SpreadView.BuiltInAction.GetEffectiveFont(sheetView, (object) sheetView.Columns[sheetView.ActiveColumnIndex]).Size;
                styleFormat = StyleFormat.Empty;
                styleFormat.Font = font;
              }
              SpreadView.BuiltInAction.ApplyFormat(sheetView, (object) sheetView.Columns[index1], styleFormat, increase);
            }
          }
          else if (cellRange.Column == -1)
          {
            for (int index1 = cellRange.Row; index1 < cellRange.Row + cellRange.RowCount; ++index1)
            {
              if (increase.HasValue)
              {
                if (font.IsEmpty())
                  font.Size = (double) SpreadView.BuiltInAction.GetEffectiveFont(sheetView, (object) sheetView.Rows[sheetView.ActiveRowIndex]).Size;
                styleFormat = StyleFormat.Empty;
                styleFormat.Font = font;
              }
              SpreadView.BuiltInAction.ApplyFormat(sheetView, (object) sheetView.Rows[index1], styleFormat, increase);
            }
          }
          else
          {
            // The indexer takes inclusive end indices. For example, Row 2 with RowCount 3 covers
            // rows 2 through 4.
            Cell cell = sheetView.Cells[cellRange.Row, cellRange.Column, cellRange.Row + cellRange.RowCount - 1, cellRange.Column + cellRange.ColumnCount - 1];
            if (increase.HasValue)
            {
              if (font.IsEmpty())
                font.Size = (double) SpreadView.BuiltInAction.GetEffectiveFont(sheetView, (object) sheetView.Cells[sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex]).Size;
              styleFormat = StyleFormat.Empty;
              styleFormat.Font = font;
            }
            SpreadView.BuiltInAction.ApplyFormat(sheetView, (object) cell, styleFormat, increase);
          }
        }
        // A size change is reported only as the Size flag. Otherwise the set font attributes are
        // reported, and horizontal alignment is reported only when the format carries no font.
        CellStateEventArgs cellStateEventArgs = new CellStateEventArgs();
        if (increase.HasValue)
          cellStateEventArgs.Font = FontAttributes.Size;
        else if (!styleFormat.IsEmpty())
        {
          GrapeCity.Spreadsheet.Font font1 = styleFormat.Font;
          if (!font1.IsEmpty())
          {
            if (font1.IsSet(FontAttributes.Name))
              cellStateEventArgs.Font |= FontAttributes.Name;
            if (font1.IsSet(FontAttributes.Size))
              cellStateEventArgs.Font |= FontAttributes.Size;
            if (font1.IsSet(FontAttributes.Bold))
              cellStateEventArgs.Font |= FontAttributes.Bold;
            if (font1.IsSet(FontAttributes.Italic))
              cellStateEventArgs.Font |= FontAttributes.Italic;
            if (font1.IsSet(FontAttributes.Underline))
              cellStateEventArgs.Font |= FontAttributes.Underline;
          }
          else
          {
            GrapeCity.Spreadsheet.Alignment alignment = styleFormat.Alignment;
            // Only the first horizontal alignment found, checked in the order left, center, right,
            // is reported.
            if (alignment.IsSet(AlignmentAttributes.HorizontalAlignmentLeft))
              cellStateEventArgs.Alignment |= AlignmentAttributes.HorizontalAlignmentLeft;
            else if (alignment.IsSet(AlignmentAttributes.HorizontalAlignmentCenter))
              cellStateEventArgs.Alignment |= AlignmentAttributes.HorizontalAlignmentCenter;
            else if (alignment.IsSet(AlignmentAttributes.HorizontalAlignmentRight))
              cellStateEventArgs.Alignment |= AlignmentAttributes.HorizontalAlignmentRight;
          }
        }
        RalraNo ralraNo = sheetView.RalraNo;
        // Without a UI manager there is nobody to notify, so the formatting stays applied but no
        // state change is raised.
        if (!ralraNo.HasUIManager())
          return;
        ralraNo.NotifyUIState(cellStateEventArgs);
      }
    }

    private partial class CancelProcessingAction : Action
    {
      /// <summary>
      /// Ends a rectangle selection in progress when text editing is allowed. Cropping is stopped
      /// only when the worksheet drawing has editing data of the checked type. The null-conditional
      /// chain makes a missing sheet view or worksheet skip the cropping step.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        ShapeEditor workbookInput = spreadView.Owner.AnnotationHandler;
        if (workbookInput.AllowsTextEdit)
          workbookInput.EndRectangleSelection(true);
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing worksheetDrawing = spreadView.GetSheetView()?.Worksheet?.Drawing;
        if (worksheetDrawing != null && worksheetDrawing.ShapeEditingData != null && worksheetDrawing.ShapeEditingData.EditingType == (GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType) 1)
          workbookInput.StopCropping(true);
      }
    }

    private class RotateReferenceAction : ActionBase
    {
      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Raises the edit-mode-changed notification, passing whether a formula can be edited at
        // the active cell.
        spreadView.OnEditModeChanged(spreadView.CanEditFormulaAtActiveCell());
      }
    }

    private class EditStartAction : Action
    {
      /// <summary>
      /// Passed to StartCellEditingCore to decide whether the current selection is kept when
      /// editing starts.
      /// </summary>
      private bool keepSelection;

      public EditStartAction(bool a = false) : base(false)
      {
        this.keepSelection = a;
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        Message message = new Message();
        // Starts editing with a blank Message and no initial text. Formula editing is enabled only
        // when the active cell allows it.
        spreadView.StartCellEditingCore(null, spreadView.CanEditFormulaAtActiveCell(), ref message, null, false, this.keepSelection);
      }
    }

    private class StartEditingFormulaAction : Action
    {
      public StartEditingFormulaAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // When user formulas are disabled the action does nothing, so it never opens an editor in
        // formula mode.
        if (!spreadView.AllowUserFormulasInternal)
          return;
        spreadView.StartCellEditing(null, true);
      }
    }

    private class EditKeyAction : ActionBase
    {
      /// <summary>
      /// The layout mode handed to CommitEditing to control how the active cell moves after a
      /// commit.
      /// </summary>
      private Layout navigationMode;

      internal EditKeyAction(Layout a = Layout.Layout0)
      {
        this.navigationMode = a;
      }

      /// <summary>
      /// Commits the edit and moves down. In permanent edit mode, editing restarts at the new cell.
      /// When not editing afterwards, the active cell is scrolled into view. Only when the commit
      /// returns false and the editor control still exists and is not disposed does the editor get
      /// focus back.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        bool flag = spreadView.CommitEditing(this.navigationMode, GrapeCity.Spreadsheet.Direction.Down);
        if (spreadView.EditModePermanentInternal)
        {
          spreadView.StartCellEditing(null, spreadView.CanEditFormulaAtActiveCell());
        }
        if (!spreadView.EditMode)
        {
          spreadView.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
        }
        if (flag || spreadView.editorControl == null || spreadView.editorControl.IsDisposed)
          return;
        spreadView.editorControl.Focus();
      }
    }

    private class CancelEditingAction : Action
    {
      public CancelEditingAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Enabled is passed through as the cancel flag. The drag-fill state is restored after
        // cancelling, and the cell is scrolled into view only if editing really ended.
        spreadView.CancelEditInternal(Enabled);
        spreadView.RestoreDragFill();
        if (spreadView.EditMode)
          return;
        spreadView.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
      }
    }

    private class MoveToPreviousRowAction : Action
    {
      public MoveToPreviousRowAction()
        : base(false)
      {
      }

      /// <summary>
      /// Moves up one row. Nothing happens without a sheet view. When the Protect legacy behavior
      /// is off, nothing happens unless the sheet is unlocked for SelectUnlockedCells; when it is
      /// on, the move always goes ahead. The next five move actions use the same guard.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView target = (SpreadView) a;
        SheetView sheetView = target.GetSheetView();
        if (sheetView == null)
          return;
        SpreadWorksheet2 worksheet = sheetView.Worksheet;
        if ((worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) == LegacyBehaviors.None && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.SelectUnlockedCells))
          return;
        target.MoveUp();
      }
    }

    private class MoveToNextRowAction : Action
    {
      public MoveToNextRowAction()
        : base(false)
      {
      }

      /// <summary>
      /// Same protection guard as the previous-row action, then moves down one row.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView target = (SpreadView) a;
        SheetView sheetView = target.GetSheetView();
        if (sheetView == null)
          return;
        SpreadWorksheet2 worksheet = sheetView.Worksheet;
        if ((worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) == LegacyBehaviors.None && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.SelectUnlockedCells))
          return;
        target.MoveDown();
      }
    }

    private class MoveToPreviousColumnAction : Action
    {
      public MoveToPreviousColumnAction()
        : base(false)
      {
      }

      /// <summary>
      /// Same protection guard, then moves left one column.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        SheetView sheetView = spreadView.GetSheetView();
        if (sheetView == null)
          return;
        SpreadWorksheet2 worksheet = sheetView.Worksheet;
        if ((worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) == LegacyBehaviors.None && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.SelectUnlockedCells))
          return;
        spreadView.MoveLeft();
      }
    }

    private class MoveToNextColumnAction : Action
    {
      public MoveToNextColumnAction()
        : base(false)
      {
      }

      /// <summary>
      /// Same protection guard, then moves right one column.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        SheetView sheetView = spreadView.GetSheetView();
        if (sheetView == null)
          return;
        SpreadWorksheet2 worksheet = sheetView.Worksheet;
        if ((worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) == LegacyBehaviors.None && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.SelectUnlockedCells))
          return;
        spreadView.MoveRight();
      }
    }

    private class MoveToPreviousColumnVisualAction : Action
    {
      public MoveToPreviousColumnVisualAction()
        : base(false)
      {
      }

      /// <summary>
      /// Same protection guard, then moves to the previous column using MoveColumnPrevious instead
      /// of MoveLeft.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        SheetView sheetView = spreadView.GetSheetView();
        if (sheetView == null)
          return;
        SpreadWorksheet2 worksheet = sheetView.Worksheet;
        if ((worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) == LegacyBehaviors.None && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.SelectUnlockedCells))
          return;
        spreadView.MoveColumnPrevious();
      }
    }

    private class MoveToNextColumnVisualAction : Action
    {
      public MoveToNextColumnVisualAction()
        : base(false)
      {
      }

      /// <summary>
      /// Same protection guard, then moves to the next column using MoveColumnNext.
      /// </summary>
      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        SheetView sheetView = spreadView.GetSheetView();
        if (sheetView == null)
          return;
        SpreadWorksheet2 worksheet = sheetView.Worksheet;
        if ((worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) == LegacyBehaviors.None && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.SelectUnlockedCells))
          return;
        spreadView.MoveColumnNext();
      }
    }

    private class MoveToPreviousRowWrapAction : Action
    {
      public MoveToPreviousRowWrapAction()
        : base(false)
      {
      }

      /// <summary>
      /// Calls MoveRowUp directly with no protection check.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveRowUp();
      }
    }

    private class MoveToNextRowWrapAction : Action
    {
      public MoveToNextRowWrapAction()
        : base(false)
      {
      }

      /// <summary>
      /// Calls MoveRowDown directly with no protection check.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveRowDown();
      }
    }

    private class MoveToPreviousColumnWrapAction : Action
    {
      public MoveToPreviousColumnWrapAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Passes whether Excel-compatible shortcuts are on, together with Enabled, into the left
        // move that keeps the selection.
        spreadView.MoveColumnLeftWithSelection(spreadView.Owner.Features.ExcelCompatibleKeyboardShortcuts, Enabled);
      }
    }

    private class MoveToNextColumnWrapAction : CommandAction
    {
      private GrapeCity.CalcEngine.CellReference pendingCell = GrapeCity.CalcEngine.CellReference.Empty;

      /// <summary>
      /// With Excel-compatible shortcuts off, it always returns true and leaves the command
      /// unchanged. With them on, it returns false for a missing or non-worksheet sheet, for a
      /// protected sheet when the Protect legacy behavior is off, or when editing cannot be
      /// stopped. Otherwise it stores in command the move to the next cell to the right, with
      /// wrapping set from Enabled.
      /// </summary>
      internal override bool IsApplicableInView(SpreadView a)
      {
        if (a.Owner.Features.ExcelCompatibleKeyboardShortcuts)
        {
          SpreadWorksheet2 worksheet = a.spreadControl.ActiveSheet?.Worksheet;
          // StopCellEditing has a side effect and runs only after the worksheet and protection
          // checks pass, because of short-circuit evaluation.
          if (worksheet == null || ((ISheet) worksheet).Type != WorksheetType.Worksheet || ((worksheet.WorkbookImpl.LegacyBehaviors&LegacyBehaviors.Protect) == LegacyBehaviors.None && !SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.SelectUnlockedCells) || !a.StopCellEditing()))
            return false;
          bool allowWrapping = Enabled;
          UIHelper.GetNextActiveCellPosition((IWorksheet) worksheet, true, out this.command, Direction.Right, allowWrapping);
        }
        return true;
      }

      /// <summary>
      /// Runs the stored command with both flags true and reports only whether it succeeded.
      /// </summary>
      internal override bool TryExecuteUndo(object a)
      {
        return this.ExecuteUndo(a, true, true).Success;
      }

      internal override bool IsUndoable
      {
        get
        {
          // Nothing can be undone until IsApplicableInView has stored a command.
          if (this.command == null)
            return false;
          return this.command.UndoSupport == UndoSupport.Supported;
        }
      }

      /// <summary>
      /// The clone shares the same command object; no other state is copied.
      /// </summary>
      public override FarPoint.Win.Spread.UndoRedo.UndoAction Clone()
      {
        SpreadView.MoveToNextColumnWrapAction p = new SpreadView.MoveToNextColumnWrapAction();
        p.command = this.command;
        return (FarPoint.Win.Spread.UndoRedo.UndoAction) p;
      }

      public override bool PerformUndoAction(object a)
      {
        return this.ExecuteUndo(a, true, false).Success;
      }

      /// <summary>
      /// Both bool parameters are ignored; the move always uses the stored command and the current
      /// Enabled value.
      /// </summary>
      internal override CommandResult ExecuteUndo(object a, bool b, bool c)
      {
        SpreadView spreadView = (SpreadView) a;
        return spreadView.MoveColumnRightCommand(spreadView.Owner.Features.ExcelCompatibleKeyboardShortcuts, this.command, Enabled);
      }

      /// <summary>
      /// Returning false means this action never reports itself as performable in the view through
      /// this check.
      /// </summary>
      internal override bool CanPerformInView(SpreadView a)
      {
        return false;
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Same call as ExecuteUndo, but the CommandResult is discarded.
        spreadView.MoveColumnRightCommand(spreadView.Owner.Features.ExcelCompatibleKeyboardShortcuts, this.command, Enabled);
      }
    }

    private class MoveToPreviousRowFirstColumnAction : Action
    {
      public MoveToPreviousRowFirstColumnAction()
        : base(false)
      {
      }

      /// <summary>
      /// Moves up to the start of the row by delegating to MoveUpToRowStart.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveUpToRowStart();
      }
    }

    private class MoveToNextRowFirstColumnAction : Action
    {
      public MoveToNextRowFirstColumnAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Moves down to the start of the row by delegating to MoveDownToRowStart.
        spreadView.MoveDownToRowStart();
      }
    }

    private class MoveToPreviousColumnFirstRowAction : Action
    {
      public MoveToPreviousColumnFirstRowAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Moves left to the start of the column by delegating to MoveLeftToColumnStart.
        spreadView.MoveLeftToColumnStart();
      }
    }

    private class MoveToNextColumnFirstRowAction : Action
    {
      public MoveToNextColumnFirstRowAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Moves right to the start of the column by delegating to MoveRightToColumnStart.
        spreadView.MoveRightToColumnStart();
      }
    }

    private class MoveToPreviousPageOfRowsAction : Action
    {
      public MoveToPreviousPageOfRowsAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Paging is measured in the viewport's rows; the shown code only delegates.
        spreadView.PageUpViewportRows();
      }
    }

    private class MoveToNextPageOfRowsAction : Action
    {
      public MoveToNextPageOfRowsAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Pages down by the viewport's rows; there is no protection check here.
        spreadView.PageDownViewportRows();
      }
    }

    private class MoveToPreviousPageOfColumnsAction : Action
    {
      public MoveToPreviousPageOfColumnsAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Pages left by the viewport's columns.
        spreadView.PageLeftViewportColumns();
      }
    }

    private class MoveToNextPageOfColumnsAction : Action
    {
      public MoveToNextPageOfColumnsAction()
        : base(false)
      {
      }

      public override void PerformAction(object a)
      {
        SpreadView spreadView = (SpreadView) a;
        // Pages right by the viewport's columns.
        spreadView.PageRightViewportColumns();
      }
    }

    private class MoveToFirstRowAction : Action
    {
      public MoveToFirstRowAction()
        : base(false)
      {
      }

      /// <summary>
      /// Moves to the top row by delegating to MoveToTopRow.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveToTopRow();
      }
    }

    private class MoveToLastRowAction : Action
    {
      public MoveToLastRowAction()
        : base(false)
      {
      }

      /// <summary>
      /// Moves to the bottom row by delegating to MoveToBottomRow.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveToBottomRow();
      }
    }

    private class MoveToLastRowWithDataAction : Action
    {
      public MoveToLastRowWithDataAction()
        : base(false)
      {
      }

      /// <summary>
      /// Moves to the last row that is not empty, as opposed to the sheet's last row.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveToLastNonEmptyRow();
      }
    }

    private class MoveToFirstColumnAction : Action
    {
      public MoveToFirstColumnAction()
        : base(false)
      {
      }

      /// <summary>
      /// The move targets the first unpinned column, as opposed to column zero.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveToFirstUnpinnedColumn();
      }
    }

    private class MoveToLastColumnAction : Action
    {
      public MoveToLastColumnAction()
        : base(false)
      {
      }

      /// <summary>
      /// The move targets the last unpinned column.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveToLastUnpinnedColumn();
      }
    }

    private class MoveToLastColumnWithDataAction : Action
    {
      public MoveToLastColumnWithDataAction()
        : base(false)
      {
      }

      /// <summary>
      /// Moves to the last column that is not empty.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveToLastNonEmptyColumn();
      }
    }

    private class MoveToFirstCellAction : Action
    {
      public MoveToFirstCellAction()
        : base(false)
      {
      }

      /// <summary>
      /// Moves to the first cell by delegating to MoveToFirstCell; the shown code does no checks of
      /// its own.
      /// </summary>
      public override void PerformAction(object a)
      {
        ((SpreadView) a).MoveToFirstCell();
      }
    }
  }
}
