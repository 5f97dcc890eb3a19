/*
 * Supports SheetView clipboard work: it finds cells whose formatter hides text behind a password,
 * and records a copied or cut block's conditional formattings and data validations into a
 * CellInfoRange. On a cut it also trims those rules out of the source block. It can clear password
 * cells that hold no formula. The public ClipboardPaste overloads fill in the data object and
 * target range, then pass through PasteClipboardData, which either hands the paste to the
 * worksheet's own Paste or builds an optional legacy command for PasteFromClipboard. Two small
 * helpers switch the formula engine's importing and exporting modes.
 */
namespace FarPoint.Win.Spread {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using FarPoint.CalcEngine;
    using FarPoint.Win;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Design;
    using FarPoint.Win.Spread.Formula;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Spread.Preview;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Chart;
    using GrapeCity.Spreadsheet.Win;

    public partial class SheetView {
        /// <summary>
        /// A TextCellType is decided only by its PasswordChar, where any character other than '\0'
        /// counts, and never reaches the IFormatter2 check; other formatters need
        /// IFormatter2.ContainsPassword, and a null or unrecognized formatter yields false.
        /// </summary>
        private bool HasPassword(CellType.IFormatter formatter) {
            if (formatter != null) {
                if (formatter is TextCellType) {
                    TextCellType type = formatter as TextCellType;
                    return (type.PasswordChar > '\0');
                }
                if (formatter is CellType.IFormatter2) {
                    CellType.IFormatter2 formatter2 = formatter as CellType.IFormatter2;
                    return formatter2.ContainsPassword;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves the cell's effective formatter, from the worksheet style model when there is
        /// one and otherwise from composite StyleInfo, then applies HasPassword to it.
        /// </summary>
        private bool CellHasPassword(int row, int column) {
            CellType.IFormatter formatter;
            if (this.styleModel is WorksheetStyleModel) {
                ICellType type;
                ((WorksheetStyleModel) this.styleModel).GetCompositeCellType(row, column, -1, out type, out formatter);
            } else {
                StyleInfo styleInfo = new StyleInfo();
                // The third argument picks the alternating-row style, so AltRowCount must be
                // nonzero; with AltRowCount 2, row 5 gives index 1.
                this.styleModel.GetCompositeInfo(row, column, row % this.styleModel.AltRowCount, styleInfo);
                formatter = styleInfo.Formatter;
            }
            return this.HasPassword(formatter);
        }

        /// <summary>
        /// For each of the first count formattings, takes a copy for the clipboard and records u,
        /// then works out which ranges lie outside the cut block. It then removes each original
        /// from the model and re-adds only those that keep some range. On return the caller's array
        /// holds the copies, while the model keeps the trimmed originals.
        /// </summary>
        private void ReapplyConditionalFormattings(IConditionalFormattingModel conditionalModel, int row, int column, int rowCount, int columnCount, ref ConditionalFormatting[] formattings, ref int[] runtimeIDs, int count) {
            ConditionalFormatting[] formattingArray = new ConditionalFormatting[count];
            List<FarPoint.Win.Spread.Model.CellRange>[] listArray = new List<FarPoint.Win.Spread.Model.CellRange>[count];
            for (int i = 0; i < count; i++) {
                formattingArray[i] = formattings[i].m_o(false);
                runtimeIDs[i] = formattings[i].u;
                // A null or empty result means the rule lay wholly inside the block; its listArray
                // slot stays null, so the rule is removed below and not re-added.
                List<FarPoint.Win.Spread.Model.CellRange> list = CellRangeListOps.ExcludeBlockFromRanges(formattings[i].RangesInternal, row, column, rowCount, columnCount, this.RowCount, this.ColumnCount);
                if ((list != null) && ((list.Count != 0))) {
                    listArray[i] = list;
                }
            }
            ConditionalFormattingModel model = this.conditionalFormatting as ConditionalFormattingModel;
            FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = this.ReferenceStyle;
            // The sheet stays in R1C1 while rules are removed and re-added; the finally block
            // restores the caller's style even if a step throws.
            this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            try {
                for (int j = 0; j < count; j++) {
                    conditionalModel.Remove(formattings[j]);
                    if (listArray[j] != null) {
                        formattings[j].m_y(listArray[j], true);
                        // IgnoreRuntimeID is set only around the AddInternal call on the next line
                        // and cleared right after it.
                        formattings[j].IgnoreRuntimeID = true;
                        (conditionalModel as ConditionalFormattingHost).AddInternal(false, formattings[j], true);
                        formattings[j].IgnoreRuntimeID = false;
                    }
                }
            } finally {
                this.ReferenceStyle = referenceStyle;
            }
            // Replaces the caller's array reference, so info receives copies taken before any
            // trimming.
            formattings = formattingArray;
        }

        /// <summary>
        /// Gathers every data validation that touches the block into info.DataValidationInfos,
        /// storing each as a clone with its ranges. Built-in validations also get two formulas
        /// rendered relative to a top-left cell. On a cut, the validations are also taken off the
        /// source block and the area is redrawn.
        /// </summary>
        private void CopyDataValidations(bool isCut, int row, int column, int rowCount, int columnCount, CellInfoRange info) {
            List<GrapeCity.Spreadsheet.DataValidation> fromInternalView = this.ValidationsInternal?.Find(row, column, rowCount, columnCount, DataValidationEnum.WithinView);
            if ((fromInternalView == null) || (fromInternalView.Count == 0)) {
                return;
            }
            DataValidationInfo[] infoArray = new DataValidationInfo[fromInternalView.Count];
            int count = 0;
            // An anchor of -1 marks whole rows or columns, so the matching count is also -1.
            FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(info.AnchorRow, info.AnchorColumn, (info.AnchorRow == -1) ? -1 : info.RowCount, (info.AnchorColumn == -1) ? -1 : info.ColumnCount);
            int anchorRow = range.Row;
            int anchorColumn = range.Column;
            foreach (GrapeCity.Spreadsheet.DataValidation validation2 in fromInternalView) {
                if (validation2 is BuiltInDataValidation) {
                    int topRow;
                    int leftColumn;
                    BuiltInDataValidation validation = (BuiltInDataValidation) validation2;
                    GrapeCity.Spreadsheet.Reference[] refRanges = validation2.GetRangeRefs();
                    // On a cut, each reference range is clipped to the block. Example: a
                    // validation on rows 2–9 with a cut of rows 5–14 gives top 5 and bottom 9, so
                    // 5 rows.
                    if (isCut) {
                        List<FarPoint.Win.Spread.Model.CellRange> source = new List<FarPoint.Win.Spread.Model.CellRange>();
                        for (int i = 0; i < refRanges.Length; i++) {
                            FarPoint.Win.Spread.Model.CellRange range2 = new FarPoint.Win.Spread.Model.CellRange(refRanges[i]);
                            if (range2.Intersects(range)) {
                                int top = Math.Max(range2.Row, anchorRow);
                                int left = Math.Max(range2.Column, anchorColumn);
                                int bottom = Math.Min((range2.Row + range2.RowCount) - 1, (range.Row + range.RowCount) - 1);
                                int right = Math.Min((range2.Column + range2.ColumnCount) - 1, (range.Column + range.ColumnCount) - 1);
                                FarPoint.Win.Spread.Model.CellRange range3 = new FarPoint.Win.Spread.Model.CellRange(top, left, (bottom - top) + 1, (right - left) + 1);
                                source.Add(range3);
                            }
                        }
                        // A validation with no clipped range is skipped, leaving its infoArray
                        // slot null, so the array can end with null entries.
                        if (source.Count == 0) {
                            continue;
                        }
                        GrapeCity.Spreadsheet.Reference[] refs = CellRangeListOps.ToReferenceArray(source);
                        GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(refs, out topRow, out leftColumn);
                    } else {
                        // On a copy, the top-left corner comes from the validation's full,
                        // unclipped ranges.
                        GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(refRanges, out topRow, out leftColumn);
                    }
                    // Both formulas use the same top-left cell, so they stay relative to the part
                    // of the validation that was copied or cut.
                    string leftFormula = validation.GetFormula(true, topRow, leftColumn);
                    string formula = validation.GetFormula(false, topRow, leftColumn);
                    infoArray[count++] = new DataValidationInfo(validation2.CloneIncludeRangesAndDataValidators(), leftFormula, formula);
                } else {
                    // Validations that are not BuiltInDataValidation keep null formulas.
                    infoArray[count++] = new DataValidationInfo(validation2.CloneIncludeRangesAndDataValidators(), null, null);
                }
            }
            info.DataValidationInfos = infoArray;
            if (isCut) {
                this.ValidationsInternal.m_k(row, column, rowCount, columnCount, true);
                // The redrawn area is widened with ExpandRangeForBorder, not just the block
                // itself.
                FarPoint.Win.Spread.Model.CellRange range4 = CellRangeListOps.ExpandRangeForBorder(new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount));
                this.InvalidateViewRegion(range4.Row, range4.Column, range4.RowCount, range4.ColumnCount, 0, 0);
            }
        }

        /// <summary>
        /// Fills info with the conditional formattings found in the block, their runtime IDs and
        /// the sheet name. It returns with info untouched while serialization is pending, or when
        /// Find returns null.
        /// </summary>
        private void FillConditionalFormattingInfo(bool isCut, int row, int column, int rowCount, int columnCount, CellInfoRange info) {
            if (this.IsSerializationPending) {
                return;
            }
            IConditionalFormattingModel conditionalFormatting = this.ConditionalFormatting;
            ConditionalFormatting[] formattingArray = conditionalFormatting.Find(row, column, rowCount, columnCount);
            if (formattingArray != null) {
                int length = formattingArray.Length;
                int[] runtimeIDs = new int[length];
                // Only a ConditionalFormattingHost model is trimmed in place on cut.
                // For any other model, the formats are copied and runtimeIDs stay zero.
                if (isCut) {
                    if (conditionalFormatting is ConditionalFormattingHost) {
                        this.ReapplyConditionalFormattings(conditionalFormatting, row, column, rowCount, columnCount, ref formattingArray, ref runtimeIDs, length);
                    } else {
                        for (int i = 0; i < length; i++) {
                            formattingArray[i] = formattingArray[i].m_o(true);
                        }
                    }
                } else {
                    // On a copy the ID is read from the clone, whereas the cut path in
                    // ReapplyConditionalFormattings reads it from the original.
                    for (int j = 0; j < length; j++) {
                        formattingArray[j] = formattingArray[j].m_o(true);
                        runtimeIDs[j] = formattingArray[j].u;
                    }
                }
                info.ConditionalFormattings = formattingArray;
                info.RuntimeIDs = runtimeIDs;
                info.SheetName = this.SheetName;
            }
        }

        /// <summary>
        /// Walks the styled cells of the reference and clears the value and conditional formatting
        /// of each password cell that has no formula; password cells with formulas keep their
        /// contents.
        /// </summary>
        internal void ClearUnformulaPasswordCells(GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.Reference reference) {
            WorksheetStyleEnumerator enumerator = new WorksheetStyleEnumerator(sheet, WorksheetStyleEnumerator.Filter.Default);
            int row = reference.Row;
            int row2 = reference.Row2;
            int column = reference.Column;
            int column2 = reference.Column2;
            // A row of -1 means whole columns, so the walk covers every row; on a 100-row sheet
            // that is rows 0 to 99. Columns are handled the same way below.
            if (row == -1) {
                row = 0;
                row2 = sheet.RowCount - 1;
            }
            if (column == -1) {
                column = 0;
                column2 = sheet.ColumnCount - 1;
            }
            enumerator.SetRange(row, column, row2, column2);
            while (enumerator.MoveNext()) {
                CellType.IFormatter formatter;
                SpreadWinExtendData data;
                ISpreadWinNumberFormatExtendData data2;
                enumerator.GetCurrentExtendData(out data, out data2);
                StyleBridge.ExtractCellType(data, data2, out formatter);
                if (this.HasPassword(formatter) && (sheet.GetExpression(enumerator.RowIndex, enumerator.ColumnIndex) == null)) {
                    sheet.Clear(enumerator.RowIndex, enumerator.ColumnIndex, 1, 1, GrapeCity.Spreadsheet.ManipulationOptions.RemoveValue | GrapeCity.Spreadsheet.ManipulationOptions.RemoveConditionalFormatting);
                }
            }
        }

        /// <summary>
        /// Pastes everything from the system clipboard into the current selection.
        /// </summary>
        public void ClipboardPaste() {
            this.ClipboardPaste(ClipboardPasteOptions.All);
        }

        /// <summary>
        /// Returns the clipboard text with normalized newlines and at least a 1×1 size written back
        /// through rowCount and columnCount.
        /// </summary>
        internal string PrepareClipboardText(ClipboardPasteOptions pasteOption, string text, ref int rowCount, ref int columnCount) {
            text = SpreadSerializer.NormalizeNewLines(text);
            // Only one trailing CRLF is dropped, so it is not counted as a further line; any
            // earlier blank lines remain.
            if (text.EndsWith("\r\n")) {
                text = text.Remove(text.Length - "\r\n".Length);
            }
            SpreadSerializer.CountTextDimensions(text, ref rowCount, ref columnCount);
            if (rowCount < 1) {
                rowCount = 1;
            }
            if (columnCount < 1) {
                columnCount = 1;
            }
            return text;
        }

        public void ClipboardPaste(ClipboardPasteOptions pasteOption) {
            this.ClipboardPaste(pasteOption, Clipboard.GetDataObject());
        }

        /// <summary>
        /// Targets the first selection, or a 1×1 range at the active cell when there is none.
        /// </summary>
        public void ClipboardPaste(ClipboardPasteOptions pasteOption, System.Windows.Forms.IDataObject data) {
            FarPoint.Win.Spread.Model.CellRange selection = this.GetSelection(0);
            if (selection == (FarPoint.Win.Spread.Model.CellRange) null) {
                selection = new FarPoint.Win.Spread.Model.CellRange(this.activeRow, this.activeColumn, 1, 1);
            }
            this.ClipboardPaste(pasteOption, data, selection);
        }

        public void ClipboardPaste(ClipboardPasteOptions pasteOption, System.Windows.Forms.IDataObject data, FarPoint.Win.Spread.Model.CellRange cellRange) {
            this.PasteClipboardData(pasteOption, data, cellRange, false);
        }

        /// <summary>
        /// When the owner enables rich clipboard and the caller does not ignore it, the worksheet's
        /// Paste handles everything and the method returns. Otherwise it may build a legacy paste
        /// command, then always calls PasteFromClipboard; command and stream stay null unless both
        /// were obtained.
        /// </summary>
        internal void PasteClipboardData(ClipboardPasteOptions pasteOption, System.Windows.Forms.IDataObject data, FarPoint.Win.Spread.Model.CellRange range, bool ignoreRichClipboard) {
            MemoryStream stream = null;
            GrapeCity.Spreadsheet.Commands.LegacyClipboardPasteCommand command = null;
            RalraNo ralraNo = this.GetFirstOwner();
            if (ralraNo != null) {
                if (!ignoreRichClipboard && ralraNo.Features.RichClipboard) {
                    GrapeCity.Spreadsheet.IWorksheet worksheet2 = this.worksheet;
                    if (range != null) {
                        worksheet2.Paste(worksheet2.Cells[range.Row, range.Column, range.Row2, range.Column2], false);
                    } else {
                        worksheet2.Paste(worksheet2.Cells[this.ActiveRowIndex, this.ActiveColumnIndex], false);
                    }
                    return;
                }
                // The legacy command is considered only when the Style legacy flag is clear and
                // the option is 0 or Formatting; Formatting limits it to style, and 0 covers
                // everything.
                if ((ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None) {
                    if ((pasteOption == 0) || (pasteOption == ClipboardPasteOptions.Formatting)) {
                        GrapeCity.Spreadsheet.ManipulationOptions textArchive;
                        if (pasteOption == ClipboardPasteOptions.Formatting) {
                            textArchive = GrapeCity.Spreadsheet.ManipulationOptions.Style;
                        } else {
                            textArchive = GrapeCity.Spreadsheet.ManipulationOptions.All;
                        }
                        if ((range.Row == -1) || (range.Column == -1)) {
                            // A range of whole rows or columns also carries spans.
                            textArchive |= SpanManipulationOption;
                        }
                        textArchive |= ChartManipulationOption;
                        // The stream is read from the system clipboard, not from the data
                        // argument.
                        System.Windows.Forms.IDataObject clipboardData = Clipboard.GetDataObject();
                        if (clipboardData.GetDataPresent(typeof(MemoryStream).FullName)) {
                            stream = (MemoryStream) clipboardData.GetData(typeof(MemoryStream).FullName);
                        }
                        if (stream != null) {
                            command = new GrapeCity.Spreadsheet.Commands.LegacyClipboardPasteCommand(this.Worksheet, range.Row, range.Column, range.Row2, range.Column2, textArchive, stream);
                        }
                    }
                }
            }
            // The transform result is not used after the call.
            bool transform = false;
            this.PasteFromClipboard(pasteOption, data, range, -1, -1, true, command, stream, out transform, false, false, GrapeCity.Spreadsheet.ManipulationOptions.None);
        }

        /// <summary>
        /// The flag selects whether importing mode starts or stops.
        /// </summary>
        private void SetFormulaImporting(GrapeCity.CalcEngine.FormulaEngine engine, bool start) {
            if (start) {
                engine.StartImporting();
            } else {
                engine.StopImporting();
            }
        }

        /// <summary>
        /// The flag selects whether exporting mode starts or stops.
        /// </summary>
        private void SetFormulaExporting(GrapeCity.CalcEngine.FormulaEngine engine, bool start) {
            if (start) {
                engine.StartExporting();
            } else {
                engine.StopExportting();
            }
        }
    }
}
