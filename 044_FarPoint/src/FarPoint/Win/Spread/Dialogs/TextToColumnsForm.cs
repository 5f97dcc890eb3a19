/*
 * Runs a three-step wizard that splits the text of one column range into several columns. The
 * constructor captures each row's display text, or its formula text when formulas are displayed.
 * It also guesses delimited or fixed-width parsing and seeds the delimiter flags from a packed
 * option tuple. On each step change, ValidateStep copies panel state into fields and resets the
 * destination when the parse type or settings changed, which triggers a rebuild of the step-2
 * preview. FinishWizard turns the column types into per-column formats, closes the form, and runs
 * one undoable range command. If the source cell sits in a table that the output outgrows, it then
 * widens that table.
 */
namespace FarPoint.Win.Spread.Dialogs
{
    internal class TextToColumnsForm : WizardBaseDialog
    {
        private TextToColumnsPanel typePanel;
        private TextToColumnStep2Control delimitedPanel;
        private TextToColumnsFixedWidthPanel fixedWidthPanel;
        private TextToColumnThirdStepEditor destinationPanel;
        SheetView sourceView;
        GrapeCity.Spreadsheet.Reference sourceRange;
        GrapeCity.Spreadsheet.Reference destinationRange;
        GrapeCity.Spreadsheet.IWorksheet destinationSheet;
        string[] sourceTexts;
        /// <summary>
        /// Starts true so the first visit to step 2 builds the destination panel.
        /// </summary>
        bool parsingTypeChanged = true;
        private bool tabDelimited;
        private bool semicolonDelimited;
        private bool commaDelimited;
        private bool spaceDelimited;
        private bool otherDelimited;
        private bool treatConsecutiveDelimiters;
        bool parseSettingsChanged;
        bool trimSpaces;
        char otherDelimiter;
        char thousandsSeparator;
        char decimalSeparator;
        GrapeCity.Spreadsheet.TextQualifier textQualifier;
        /// <summary>
        /// Fixed-width break positions from the last step-1 validation. Null means none have been
        /// recorded yet.
        /// </summary>
        int[] breakPositions;
        GrapeCity.Spreadsheet.TextParsingType parsingType;
        GrapeCity.Spreadsheet.ColumnDataType[] columnDataTypes;
        private string _dialogTitle;
        private protected override string TitleText => _dialogTitle;
        /// <summary>
        /// Item1 is a bit mask: bit 0 tab, 1 semicolon, 2 comma, 3 space, 4 other character, 5
        /// treat consecutive delimiters as one. The default mask 1 selects only tab, with no other
        /// character and double-quote qualifiers.
        /// </summary>
        System.Tuple<int, char, GrapeCity.Spreadsheet.TextQualifier> defaultParseOptions = new System.Tuple<int, char, GrapeCity.Spreadsheet.TextQualifier>(1, '\0', GrapeCity.Spreadsheet.TextQualifier.DoubleQuote);
        /// <summary>
        /// sourceTexts must be filled before InitializeParseOptions runs, because that method
        /// inspects the texts to choose the parsing type.
        /// </summary>
        public TextToColumnsForm(RalraNo s, SheetView v, GrapeCity.Spreadsheet.Reference range, System.Tuple<int, char, GrapeCity.Spreadsheet.TextQualifier> defaultParseOption = null) : base(s)
        {
            _dialogTitle = new FarPoint.MultilingualResourcesManager(typeof(TextToColumnsPanel)).GetString("this.Text");
            GrapeCity.Spreadsheet.Worksheet worksheet = v.Worksheet;
            worksheet.RefineAccessibleRangeReference(ref range);
            var rowCount = range.RowCount;
            var r0 = range.Row;
            var originValues = new string[rowCount];
            var workbook = s.Workbook;
            var displayFormulas = worksheet.View.DisplayFormulas;
            for (int i = 0; i < originValues.Length; i++)
            {
                var r = r0 + i;
                var c = range.Column;
                // When formulas are displayed, a row whose GetExpression2 result is non-null with
                // thisCell false contributes "=" plus its formula, in the workbook's A1 or R1C1
                // form, instead of a formatted value.
                if (displayFormulas)
                {
                    var expr = worksheet.GetExpression2(r, c, out var thisCell);
                    if (expr != null && !thisCell)
                    {
                        originValues[i] = "=" + worksheet.GetFormula(r, c, expr, worksheet.Workbook.FormulaEngine.IsA1Reference);
                        continue;
                    }
                }
                // Other rows use the text produced by the cell's own format under the workbook
                // culture, which is the same text shown in the grid.
                var value = v.GetValue(r, c);
                var style = v.GetStyleFormat(r, c);
                var formatter = style.GetFormatter(workbook, workbook.WorkbookSet.Culture);
                var formatResult = formatter.Format(value, workbook.FormatOptions | GrapeCity.Spreadsheet.FormatOptions.TextTrimOtherCharsPerDefault);
                originValues[i] = formatResult.Text;
            }
            sourceTexts = originValues;
            sourceView = v;
            sourceRange = range;
            InitializeParseOptions(defaultParseOption);
            ResetDestinationSettings();
            typePanel = new TextToColumnsPanel(originValues, r0, parsingType);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            CancelButton = cancelButton;
        }
        private void InitializeParseOptions(System.Tuple<int, char, GrapeCity.Spreadsheet.TextQualifier> defaultParseOption = null)
        {
            parsingType = GrapeCity.Spreadsheet.TextParsingType.Delimited;
            string[] t = sourceTexts;
            // Fixed width is chosen when SplitTextPosition returns at least two positions;
            // otherwise parsing stays delimited.
            if (t != null)
            {
                var splitText = GrapeCity.Spreadsheet.SpreadsheetHelper.SplitTextPosition(t);
                if (splitText != null && splitText.Length >= 2)
                {
                    parsingType = GrapeCity.Spreadsheet.TextParsingType.FixedWidth;
                }
            }
           
            var o = defaultParseOption ?? defaultParseOptions;
            var d = o.Item1;
            // Each flag tests one bit, so a mask of 5 (binary 101) turns on tab and comma and
            // leaves the rest off. GetParseOptions packs the flags back the same way.
            tabDelimited = (d & (1 << 0)) != 0;
            semicolonDelimited = (d & (1 << 1)) != 0;
            commaDelimited = (d & (1 << 2)) != 0;
            spaceDelimited = (d & (1 << 3)) != 0;
            otherDelimited = (d & (1 << 4)) != 0;
            treatConsecutiveDelimiters = (d & (1 << 5)) != 0;
            parseSettingsChanged = false;
            otherDelimiter = o.Item2;
            textQualifier = o.Item3;
            // Clearing the breaks makes the first fixed-width UpdateParseSettings report a change.
            breakPositions = null;
        }
        /// <summary>
        /// Every change of parse type or settings calls this, which discards any destination,
        /// separators or trim choice made on step 3.
        /// </summary>
        private void ResetDestinationSettings()
        {
            trimSpaces = true;
            thousandsSeparator = ',';
            decimalSeparator = '.';
            destinationRange = sourceRange;
            destinationSheet = sourceView.Worksheet;
        }
        protected override int StepCount => 3;

        protected override System.Windows.Forms.Control GetStepPanel(int nextPage)
        {
            // Enter triggers Finish on the last step and Next on the others.
            AcceptButton = nextPage == 2 ? finishButton : nextButton;
            switch (nextPage)
            {
                case 0:
                    {
                        // Step.0 : Origin Data Type
                        return typePanel;
                    }
                case 1:
                    {
                        // Step.1 : Parse setting
                        if (parsingType == GrapeCity.Spreadsheet.TextParsingType.Delimited)
                        {
                            // Step-1 panels are created once and reused, so their settings survive
                            // going back and forth.
                            var dsl = delimitedPanel;
                            if (dsl == null)
                            {
                                dsl = new TextToColumnStep2Control(sourceTexts, tabDelimited, semicolonDelimited, commaDelimited, spaceDelimited, otherDelimited, treatConsecutiveDelimiters, otherDelimiter, textQualifier);
                                delimitedPanel = dsl;
                            }
                            return dsl;
                        }
                        else // GrapeCity.Spreadsheet.TextParsingType.FixedWidth
                        {
                            var fwpsl = fixedWidthPanel;
                            if (fwpsl == null)
                            {
                                fwpsl = new TextToColumnsFixedWidthPanel(sourceTexts); 
                                fixedWidthPanel = fwpsl;
                            }
                            return fwpsl;
                        }
                    }
                default:
                    {
                        // Step.2 : Destination setting
                        bool getPreviewData = parsingTypeChanged || parseSettingsChanged;
                        if (getPreviewData)
                        {
                            parsingTypeChanged = parseSettingsChanged = false;
                            var sheet = (GrapeCity.Spreadsheet.Worksheet)startSheet.AsWorksheet();
                            // The suggested destination is the source range's top-left cell,
                            // written in the calculation engine's current reference style.
                            var useA1Reference = sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
                            var cellRef = new GrapeCity.CalcEngine.CellReference(sourceRange.Row, sourceRange.Column);
                            var destinationCellName = useA1Reference ? GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(cellRef) :
                                GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(cellRef);
                            if (parsingType == GrapeCity.Spreadsheet.TextParsingType.Delimited)
                            {
                                // The delimited preview is read from the step-1 panel's preview
                                // sheet, starting at column 1.
                                destinationPanel = new TextToColumnThirdStepEditor(this, DataToStringArray(delimitedPanel.previewSpread.ActiveSheet.Worksheet, 1), destinationCellName);
                            }
                            else
                            {
                                destinationPanel = new TextToColumnThirdStepEditor(this, GetFixedWidthPreviewData(), destinationCellName);
                            }
                        }
                        return destinationPanel;
                    }
            }
        }
        /// <summary>
        /// Copies each step-1 control value into its field and returns true if any differed. For
        /// fixed width it compares break arrays: previous [3,7] against new [3,8] gives true, and a
        /// different length or no previous array returns true at once.
        /// </summary>
        private bool UpdateParseSettings()
        {
            bool changed = false;
            if (parsingType == GrapeCity.Spreadsheet.TextParsingType.Delimited)
            {
                var parseDelimited_setting = delimitedPanel;
                if (parseDelimited_setting.IsTabDelimited != tabDelimited)
                {
                    tabDelimited = parseDelimited_setting.IsTabDelimited;
                    changed = true;
                }
                if (parseDelimited_setting.IsSemicolonDelimited != semicolonDelimited)
                {
                    semicolonDelimited = parseDelimited_setting.IsSemicolonDelimited;
                    changed = true;
                }
                if (parseDelimited_setting.IsCommaDelimited != commaDelimited)
                {
                    commaDelimited = parseDelimited_setting.IsCommaDelimited;
                    changed = true;
                }
                if (parseDelimited_setting.IsSpaceDelimited != spaceDelimited)
                {
                    spaceDelimited = parseDelimited_setting.IsSpaceDelimited;
                    changed = true;
                }
                if (parseDelimited_setting.IsOtherDelimited != otherDelimited)
                {
                    otherDelimited = parseDelimited_setting.IsOtherDelimited;
                    changed = true;
                }
                if (parseDelimited_setting.OtherDelimiter != otherDelimiter)
                {
                    otherDelimiter = parseDelimited_setting.OtherDelimiter;
                    changed = true;
                }
                if (parseDelimited_setting.TreatConsecutiveDelimiters != treatConsecutiveDelimiters)
                {
                    treatConsecutiveDelimiters = parseDelimited_setting.TreatConsecutiveDelimiters;
                    changed = true;
                }
                if (parseDelimited_setting.TextQualifier != textQualifier)
                {
                    textQualifier = parseDelimited_setting.TextQualifier;
                    changed = true;
                }
            }
            else
            {
                var breaks = fixedWidthPanel.BreakPositions;
                var preBreaks = breakPositions;
                if (preBreaks == null || breaks.Length != preBreaks.Length)
                {
                    breakPositions = breaks;
                    return true;
                }
                for (int i = 0; i < breaks.Length; i++)
                {
                    if (breaks[i] != preBreaks[i])
                    {
                        changed = true;
                        break;
                    }
                }
                breakPositions = breaks;
            }
            return changed;
        }
        private string[][] GetFixedWidthPreviewData()
        {
            // A RowCount of -1 stands for whole columns, so the view's row count is used.
            var rc = sourceRange.RowCount == -1 ? sourceView.RowCount : sourceRange.RowCount;
            var vals = sourceTexts;                                   
            var getPreviewData_sv = new SheetView();
            var worksheet = getPreviewData_sv.Worksheet;
            for (int i = 0; i < rc; i++)
            {
                worksheet.SetValue(i, 0, vals[i]);
            }
            var breaks = breakPositions;
            // Every break is typed as Text, so the preview shows the split pieces without
            // converting their values.
            if (breaks != null && breaks.Length != 0)
            {
                var breaks2 = new System.Tuple<int, GrapeCity.Spreadsheet.ColumnDataType>[breaks.Length];
                for (int i = 0; i < breaks.Length; i++)
                {
                    breaks2[i] = new System.Tuple<int, GrapeCity.Spreadsheet.ColumnDataType>(breaks[i], GrapeCity.Spreadsheet.ColumnDataType.Text);
                }

                // The scratch sheet gets exactly as many columns as the split needs before
                // TextToColumns fills them in place.
                var cc = ((GrapeCity.Spreadsheet.Worksheet)getPreviewData_sv.Worksheet).GetTextToColumnsCount(0, 0, rc, 1, GrapeCity.Spreadsheet.TextParsingType.FixedWidth, breaks2);
                worksheet.ColumnCount = cc;
                if (cc > 0)
                    worksheet.Cells[0, 0, rc - 1, 0].TextToColumns(-1, -1, GrapeCity.Spreadsheet.TextParsingType.FixedWidth, GrapeCity.Spreadsheet.TextQualifier.None, false,
                        false, false, false, false, false, '\0', breaks2);
                return DataToStringArray(worksheet, 0);
            }
            else
            {
                // With no breaks, each row previews as a single unsplit column.
                var arr = new string[vals.Length][];
                for (int i = 0; i < vals.Length; i++)
                {
                    arr[i] = new string[] { vals[i] };
                }
                return arr;
            }
        }
        /// <summary>
        /// r0 is the first column copied, not a row. With 4 columns and r0 = 1, each row gets
        /// columns 1 to 3, and null cells stay null.
        /// </summary>
        private string[][] DataToStringArray(GrapeCity.Spreadsheet.IWorksheet ws, int r0)
        {
            var rc = ws.RowCount;
            var cc = ws.ColumnCount;
            var arr = new string[rc][];
            for (int r = 0; r < rc; r++)
            {
                arr[r] = new string[cc - r0];
                for (int c = r0; c < cc; c++)
                {
                    arr[r][c - r0] = ws.GetValue(r, c)?.ToString();
                }
            }
            return arr;
        }
        protected override void CancelWizard()
        {
            // Delimited choices are saved even on cancel, so GetParseOptions returns them after
            // the dialog closes. The return value is ignored, so no rebuild is flagged.
            if (CurrentStep == 1 && parsingType == GrapeCity.Spreadsheet.TextParsingType.Delimited)
            {
                UpdateParseSettings();
            }
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
        protected override bool ValidateStep(int targetPageIndex)
        {
            switch (targetPageIndex)
            {
                case 0:
                    {
                        // A changed type sets the flag that makes step 2 rebuild its preview.
                        var vs = typePanel.ParsingType;
                        if (vs != parsingType)
                        {
                            parsingType = vs;
                            parsingTypeChanged = true;
                            ResetDestinationSettings();
                        }
                    }
                    break;
                case 1:
                    {
                        if (UpdateParseSettings())
                        {
                            parseSettingsChanged = true;
                            ResetDestinationSettings();
                        }
                    }
                    break;
                case 2:
                    {
                        var setting = destinationPanel;
                        // Only the first character of each separator string is kept.
                        decimalSeparator = setting.DecimalSeparator[0];
                        thousandsSeparator = setting.ThousandsSeparator[0];
                        trimSpaces = setting.TrimSpaces;
                        columnDataTypes = setting.ColumnDataTypes;
                        var ret = new System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange>();
                        // ParseReferences fills ret with the parsed cell ranges and returns the
                        // targets. Exactly one target is accepted; a null result leaves the
                        // previous destination in place.
                        var targets = ParseReferences(setting.Destination, ret);
                        if (targets != null)
                        {
                            if (targets.Count != 1)
                            {
                                var caption = spread.MessageBoxCaption;
                                var resManager = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog));
                                string msg = resManager.GetString("TextToColumns.InvalidDestination");
                                System.Windows.Forms.MessageBox.Show(msg, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                return false;
                            }
                            var target = targets[0];
                            var cr = ret[0];
                            if (target.Sheet is SpreadWorksheetAdapter target2)
                                destinationSheet = target2;
                            // The destination collapses to the top-left cell of the parsed range,
                            // because the output size comes from the split itself.
                            destinationRange = new GrapeCity.Spreadsheet.Reference(cr.Row, cr.Column, cr.Row, cr.Column);
                        }
                    }
                    break;
            }
            return true;
        }
        protected override void FinishWizard()
        {
            var sheet = sourceView.Worksheet;
            var selectionRange = sourceRange;
            var primaryFormats = columnDataTypes;
            System.Tuple<int, GrapeCity.Spreadsheet.ColumnDataType>[] detailFormat;
            // Fixed-width formats pair each break with the column type at the same index, falling
            // back to General. For example, breaks [3,7] with types [Text] give (3,Text) and
            // (7,General).
            if (parsingType == GrapeCity.Spreadsheet.TextParsingType.FixedWidth)
            {
                var breaks = breakPositions;
                if (breaks == null)
                    detailFormat = null;
                else
                {
                    var len = breaks.Length;
                    detailFormat = new System.Tuple<int, GrapeCity.Spreadsheet.ColumnDataType>[len];

                    var n = primaryFormats?.Length ?? 0;
                    for (int i = 0; i < len; i++)
                    {
                        detailFormat[i] = new System.Tuple<int, GrapeCity.Spreadsheet.ColumnDataType>(breaks[i], i < n ? primaryFormats[i] : GrapeCity.Spreadsheet.ColumnDataType.General);
                    }
                }
            }
            else if (primaryFormats != null)
            {
                var formats = new System.Collections.Generic.List<System.Tuple<int, GrapeCity.Spreadsheet.ColumnDataType>>();
                for (int i = 0; i < primaryFormats.Length; i++)
                {
                    // For delimited text, only non-General columns are passed, keyed by column
                    // index. For example, [General, Date, General] gives (1, Date).
                    if (primaryFormats[i] != GrapeCity.Spreadsheet.ColumnDataType.General)
                        formats.Add(new System.Tuple<int, GrapeCity.Spreadsheet.ColumnDataType>(i, primaryFormats[i]));
                }
                detailFormat = formats.ToArray();
            }
            else
            {
                detailFormat = null;
            }
            var destination = destinationRange;

            // The dialog closes with OK before the command runs, using values already copied into
            // locals.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();

            // The split runs as one command through the undo manager, writing from the source
            // range to the chosen sheet and cell.
            var result = spread.UndoManager.Execute(new GrapeCity.Spreadsheet.Commands.RangeActionsCommand(sheet,
                selectionRange.Row, selectionRange.Column, selectionRange.RowCount, selectionRange.ColumnCount,
                (GrapeCity.Spreadsheet.Worksheet)destinationSheet, destination.Row, destination.Column, parsingType, textQualifier, treatConsecutiveDelimiters,
                tabDelimited, semicolonDelimited, commaDelimited, spaceDelimited, otherDelimited, otherDelimiter, detailFormat, decimalSeparator, thousandsSeparator, trimSpaces));

            if (result.Success)
            {
                var ws = sheet as GrapeCity.Spreadsheet.Worksheet;
                // Only a table that contains the source range's top-left cell on the source sheet
                // is considered.
                var tbl = ws.Tables.Find(selectionRange.Row, selectionRange.Column);
                if (tbl != null)
                {
                    // CustomData holds the size of the written output. Source column 2 with width
                    // 4 gives endCol 5; if the table ends at column 3, a second undoable command
                    // extends it by 2 columns.
                    var size = (GrapeCity.Drawing.SizeInt)result.CustomData;
                    var endCol = selectionRange.Column + size.Width - 1;
                    var colOffset = endCol - tbl.Range.Column2;
                    if (colOffset > 0)
                    {
                        spread.UndoManager.Execute(new GrapeCity.Spreadsheet.Commands.TableActionsCommand(tbl,
                            new GrapeCity.Spreadsheet.Reference(tbl.Range.Row, tbl.Range.Column, tbl.Range.Row2, tbl.Range.Column2 + colOffset)));
                    }
                }
            }
        }
        /// <summary>
        /// Packs the current delimiter flags into the same bit mask the constructor reads, together
        /// with the other character and the qualifier.
        /// </summary>
        internal System.Tuple<int, char, GrapeCity.Spreadsheet.TextQualifier> GetParseOptions()
        {
            var a = tabDelimited ? 1 : 0;
            if (semicolonDelimited)
                a |= 1 << 1;
            if (commaDelimited)
                a |= 1 << 2;
            if (spaceDelimited)
                a |= 1 << 3;
            if (otherDelimited)
                a |= 1 << 4;
            if (treatConsecutiveDelimiters)
                a |= 1 << 5;

            return new System.Tuple<int, char, GrapeCity.Spreadsheet.TextQualifier>(a, otherDelimiter, textQualifier);
        }
        /// <summary>
        /// base.Dispose disposes whichever panel is currently hosted in the form, and the
        /// IsDisposed checks skip it. The panels not on screen are not children of the form, so
        /// they are disposed here. typePanel is created in the constructor, so it is never null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                System.Windows.Forms.Control c;
                c = typePanel;
                if (!c.IsDisposed)
                    c.Dispose();
                c = delimitedPanel;
                if (c != null && !c.IsDisposed)
                    c.Dispose();
                c = fixedWidthPanel;
                if (c != null && !c.IsDisposed)
                    c.Dispose();
                c = destinationPanel;
                if(c != null && !c.IsDisposed)
                    c.Dispose();
            }
        }
    }
}
