/*
 * Runs a three-step wizard that splits the text of one column of cells into several columns. The
 * constructor reads each source row's displayed text, or its formula text when formulas are shown,
 * picks fixed-width or delimited parsing from that text, and unpacks the saved delimiter options.
 * As the user leaves each step, CanLeaveStep copies that panel's settings into fields and, when
 * they change, marks the finish panel for rebuild. GetStepControl creates panels lazily and builds
 * the step-3 preview from parsed text. OnFinish closes the dialog, runs the split as an undoable
 * command, then widens a table at the source if the result spills past it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Dialog to perform the text-to-columns operation.
    /// </summary>
    internal class TextToColumnsForm : WizardBaseDialog
    {
        #region Fields

        /// <summary>
        /// Defaults used when the constructor gets no saved options: flags 1 turns on only the tab
        /// delimiter, there is no custom delimiter character, and the qualifier is the double
        /// quote.
        /// </summary>
        Tuple<int,char,TextQualifier>       _ConversionOptions = 
            new Tuple<int, char, TextQualifier>(1, '\0', TextQualifier.DoubleQuote);

        /// <summary>
        /// The start panel is built in the constructor; the other three panels are created on first
        /// display in GetStepControl, so they may be null until then.
        /// </summary>
        TextToColumnsPanel                  _StartPanel;
        TextToColumnStep2Control            _DelimitedPanel;
        TextToColumnsFixedWidthPreview      _FixedWidthPanel;
        TextToColumnThirdStep               _FinishPanel;

        SheetView                       m_SheetView;
        Reference                       m_Wizard_Source;
        Reference                       m_Wizard_Destination;
        IWorksheet                      m_Wizard_DestinationSheet;
        /// <summary>
        /// One entry per source row, holding the text the user sees in the first column of the
        /// source range; every panel and parse step reads from this array.
        /// </summary>
        string[]                        m_Wizard_TextItems;
        string                          m_TitlePrefix;

        // Starting panel...
        bool                            m_RebuildFinishPanel;
        /// <summary>
        /// Chosen on the start panel; it decides which step-2 panel is shown and which parsing
        /// OnFinish performs.
        /// </summary>
        TextParsingType                 m_TextParsingType;

        // 'Delimited' Panel
        bool                            m_Tab;   
        bool                            m_Semicolon;
        bool                            m_Comma;
        bool                            m_Space;
        bool                            m_Other;
        char                            m_OtherDelimiter;
        bool                            m_Wizard_TreatConsecutiveDelimitersAsOne;
        /// <summary>
        /// Set by CanLeaveStep when step-2 options change, so the next visit to step 3 rebuilds its
        /// preview.
        /// </summary>
        bool                            m_FinishPanelDirty;
        TextQualifier                   m_Wizard_QualifierAction;

        // Fixed width panel
        int[]                           m_Wizard_FixedWidthSplitPositions;

        // Finish panel
        bool                            m_Wizard_UseNumberGrouping;
        /// <summary>
        /// Defaults used until the finish panel supplies its separators; m_InitializeStartValues
        /// resets them to the same characters.
        /// </summary>
        char                            m_Wizard_GroupSeparator   = ',';
        char                            m_Wizard_DecimalSeparator = '.';
        ColumnDataType[]                m_Wizard_ColumnDataTypes;
        #endregion

        #region Ctor
        public TextToColumnsForm(RalraNo spread, SheetView sheetView, Reference sourceToConvert, Tuple<int, char, TextQualifier> initValues = null)
            : base(spread)
        {
            // Forces the finish panel to be built on the first visit to step 3.
            m_RebuildFinishPanel = true;

            m_TitlePrefix = new FarPoint.MultilingualResourcesManager(typeof(TextToColumnsPanel)).GetString("this.Text");

            var worksheet = sheetView.Worksheet;
            // Passed by ref so the call can adjust the range; the row, row count and column below
            // come from the adjusted reference.
            worksheet.RefineAccessibleRangeReference(ref sourceToConvert);

            int rowCount = sourceToConvert.RowCount;
            int row = sourceToConvert.Row;

            string[] textItems = new string[rowCount];

            Workbook workbook = spread.Workbook;
            bool displayFormulas = worksheet.View.DisplayFormulas;
            for (int i = 0; i < textItems.Length; i++)
            {
                int r = row + i;
                // Only the first column of the source range is read, so a wider selection still
                // yields one text per row.
                int c = sourceToConvert.Column;

                if (displayFormulas)
                {
                    // A formula cell that isn't a spill reference is shown as its formula text
                    // prefixed with "="; spilled cells and plain values fall through to the
                    // formatted value.
                    GrapeCity.CalcEngine.Expression exp = worksheet.GetExpression2(r, c, out bool isSpillRef);
                    if (exp != null && !isSpillRef)
                    {
                        textItems[i] = "=" + worksheet.GetFormula(r, c, exp, worksheet.Workbook.FormulaEngine.IsA1Reference);
                        continue;
                    }
                }

                object value = sheetView.GetValue(r, c);
                var format = sheetView.GetStyleFormat(r, c);
                var iFormat = format.GetFormatter(workbook, workbook.WorkbookSet.Culture);
                // The text comes from the cell's own style formatter and the workbook culture, so
                // the wizard splits what is displayed rather than the raw value.
                var result = iFormat.Format(value, workbook.FormatOptions | FormatOptions.DoNotFormatNull);
                textItems[i] = result.Text;
            }
            this.m_Wizard_TextItems = textItems;

            this.m_SheetView = sheetView;
            this.m_Wizard_Source = sourceToConvert;

            // Order matters: the options depend on m_Wizard_TextItems, and the start values read
            // m_SheetView and m_Wizard_Source, which are assigned just above.
            m_InitializeConversionOptions(initValues);
            m_InitializeStartValues();

            this._StartPanel = new TextToColumnsPanel(textItems, row, this.m_TextParsingType);

            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.CancelButton = this.cancelButton;
        }

        /// <summary>
        /// Sets the starting parsing type, then decodes the option tuple. Item1 is a bit set: 0x01
        /// tab, 0x02 semicolon, 0x04 comma, 0x08 space, 0x10 other, 0x20 treat consecutive
        /// delimiters as one. For example, 0x24 turns on comma and the consecutive rule. Item2 is
        /// the custom delimiter and Item3 is the qualifier.
        /// </summary>
        void m_InitializeConversionOptions(Tuple<int, char, TextQualifier> conversionOptions)
        {
            m_TextParsingType = TextParsingType.Delimited;
            string[] items = m_Wizard_TextItems;
            int[] splitPositions = GrapeCity.Spreadsheet.SpreadsheetHelper.SplitTextPosition(items);

            // Fixed width is chosen only when the helper finds at least two split positions; a
            // null result or fewer positions keeps Delimited.
            if (splitPositions != null && splitPositions.Length >= 2)
            {
                m_TextParsingType = TextParsingType.FixedWidth;
            }

            Tuple<int, char, TextQualifier> options = conversionOptions ?? _ConversionOptions;

            int flags = options.Item1;
            m_Tab = (flags & 0x01) != 0;
            m_Semicolon = (flags & 0x02) != 0;
            m_Comma = (flags & 0x04) != 0;
            m_Space = (flags & 0x08) != 0;
            m_Other = (flags & 0x10) != 0;
            m_Wizard_TreatConsecutiveDelimitersAsOne = (flags & 0x20) != 0;
            m_FinishPanelDirty = false;
            m_OtherDelimiter = options.Item2;
            m_Wizard_QualifierAction = options.Item3;
            // Clearing the stored positions makes UpdateOptions report a change the first time the
            // fixed-width step is left.
            m_Wizard_FixedWidthSplitPositions = null;
        }

        /// <summary>
        /// Resets the number-format choices and points the destination back at the source cell on
        /// the current sheet. CanLeaveStep calls it whenever the parsing type or options change, so
        /// a destination typed earlier is dropped.
        /// </summary>
        void m_InitializeStartValues()
        {
            m_Wizard_UseNumberGrouping = true;
            m_Wizard_GroupSeparator = ',';
            m_Wizard_DecimalSeparator = '.';

            m_Wizard_Destination = m_Wizard_Source;
            m_Wizard_DestinationSheet = m_SheetView.Worksheet;
        }
        #endregion

        #region Methods      

        private protected override string TitlePrefix
        {
            get
            {
                return this.m_TitlePrefix;
            }
        }

        protected override int StepCount
        {
            get
            {
                return 3;
            }
        }

        protected override Control GetStepControl(int index)
        {
            // On the last step Enter triggers Finish; on the other steps it triggers Next.
            this.AcceptButton = index == 2 ? this.finishButton : this.nextButton;

            switch (index)
            {
                case 0:
                    return this._StartPanel;
                case 1:
                    // Step-2 panels are reused once created, so the field values passed in only
                    // seed the panel on its first display.
                    if (this.m_TextParsingType == TextParsingType.Delimited)
                    {
                        var panel = this._DelimitedPanel;
                        if (panel == null)
                        {
                            panel = new TextToColumnStep2Control(this.m_Wizard_TextItems, m_Tab, m_Semicolon, m_Comma, m_Space, m_Other, m_Wizard_TreatConsecutiveDelimitersAsOne, m_OtherDelimiter, this.m_Wizard_QualifierAction);
                            _DelimitedPanel = panel;
                        }
                        return panel;
                    }
                    else
                    {
                        var panel = this._FixedWidthPanel;
                        if (panel == null)
                        {
                            panel = new TextToColumnsFixedWidthPreview(this.m_Wizard_TextItems);
                            _FixedWidthPanel = panel;
                        }
                        return panel;
                    }
                default: // 2
                    // The finish panel is rebuilt only on the first visit or after the parsing
                    // type or options changed; otherwise the user's edits on step 3 are kept.
                    if (this.m_RebuildFinishPanel || m_FinishPanelDirty)
                    {
                        m_RebuildFinishPanel = m_FinishPanelDirty = false;

                        Worksheet sheet = (Worksheet)startSheet.AsWorksheet();
                        bool isA1Reference = sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
                        // Builds the relative reference of the source's top-left cell, written in
                        // the workbook's A1 or R1C1 style, for the finish panel to use as its
                        // source text.
                        var curCell = new GrapeCity.CalcEngine.CellReference(m_Wizard_Source.Row, m_Wizard_Source.Column, GrapeCity.CalcEngine.CellRelation.Relative);
                        string sourceFormula = isA1Reference ? GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(curCell) : GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(curCell);

                        // Delimited previews are read from the step-2 preview sheet starting at
                        // column 1, so its column 0 is skipped; fixed-width previews are parsed on
                        // a scratch sheet.
                        this._FinishPanel = this.m_TextParsingType == TextParsingType.Delimited
                                ? new TextToColumnThirdStep(this, GetParsedItems(this._DelimitedPanel.previewSpread.ActiveSheet.Worksheet, 1), sourceFormula)
                                : new TextToColumnThirdStep(this, GetParsedItems(), sourceFormula);
                    }
                    return this._FinishPanel;
            }
        }

        /// <summary>
        /// Copies the current step-2 panel's settings into fields and returns true if any of them
        /// differed. For fixed width, a null previous array or a different length returns true at
        /// once; otherwise positions are compared in order, so [3,7] against [3,8] returns true.
        /// The new positions are stored either way.
        /// </summary>
        bool UpdateOptions()
        {
            bool updated = false;

            if (this.m_TextParsingType == TextParsingType.Delimited)
            {
                var panel = _DelimitedPanel;
                if(panel.TabDelimiter != this.m_Tab)
                {
                    this.m_Tab = panel.TabDelimiter;
                    updated = true;
                }
                if (panel.SemicolonDelimiter != this.m_Semicolon)
                {
                    this.m_Semicolon = panel.SemicolonDelimiter;
                    updated = true;
                }
                if (panel.CommaDelimiter != this.m_Comma)
                {
                    this.m_Comma = panel.CommaDelimiter;
                    updated = true;
                }
                if (panel.SpaceDelimiter != this.m_Space)
                {
                    this.m_Space = panel.SpaceDelimiter;
                    updated = true;
                }
                if (panel.OtherDelimiterChecked != this.m_Other)
                {
                    this.m_Other = panel.OtherDelimiterChecked;
                    updated = true;
                }
                if (panel.OtherDelimiter != this.m_OtherDelimiter)
                {
                    this.m_OtherDelimiter = panel.OtherDelimiter;
                    updated = true;
                }
                if (panel.TreatConsecutiveDelimitersAsOne != this.m_Wizard_TreatConsecutiveDelimitersAsOne)
                {
                    this.m_Wizard_TreatConsecutiveDelimitersAsOne = panel.TreatConsecutiveDelimitersAsOne;
                    updated = true;
                }
                if (panel.TextQualifier != this.m_Wizard_QualifierAction)
                {
                    this.m_Wizard_QualifierAction = panel.TextQualifier;
                    updated = true;
                }
            }
            else
            {
                int[] positions = this._FixedWidthPanel.SplitPositions;
                int[] lastPositions = this.m_Wizard_FixedWidthSplitPositions;
                if (lastPositions == null || positions.Length != lastPositions.Length)
                {
                    this.m_Wizard_FixedWidthSplitPositions = positions;
                    return true;
                }
                for (int i = 0; i < positions.Length; i++)
                {
                    if (positions[i] != lastPositions[i])
                    {
                        updated = true;
                        break;
                    }
                }
                this.m_Wizard_FixedWidthSplitPositions = positions;
            }
            return updated;
        }

        /// <summary>
        /// Builds the preview for fixed-width parsing. It puts each text in column 0 of a scratch
        /// sheet, splits it at the stored positions, and reads back every column. With no
        /// positions, each text becomes a single-column row.
        /// </summary>
        string[][] GetParsedItems()
        {
            string[] items = this.m_Wizard_TextItems;
            // A row count of -1 stands for the whole column, so the sheet's full row count is
            // used.
            int rowCount = this.m_Wizard_Source.RowCount == -1 ? this.m_SheetView.RowCount : this.m_Wizard_Source.RowCount;

            SheetView helper = new SheetView();
            Worksheet worksheet = helper.Worksheet;

            for (int i = 0; i < rowCount; i++)
            {
                worksheet.SetValue(i, 0, items[i]);
            }

            var positions = this.m_Wizard_FixedWidthSplitPositions;
            if (positions != null && positions.Length > 0)
            {
                var splitPositions = new Tuple<int, ColumnDataType>[positions.Length];
                for (int i = 0; i < positions.Length; i++)
                {
                    // Every column is parsed as Text for the preview so the split pieces are shown
                    // without type conversion.
                    splitPositions[i] = new Tuple<int, ColumnDataType>(positions[i], ColumnDataType.Text);
                }

                // The sheet's column count is set to the number of columns the split produces, so
                // the read-back in GetParsedItems covers all of them.
                int columnWidth = worksheet.GetTextToColumnsCount(0, 0, rowCount, 1, TextParsingType.FixedWidth, splitPositions, false, false, false, false, false, false, '\0', TextQualifier.None);
                worksheet.ColumnCount = columnWidth;

                if (columnWidth > 0)
                {
                    worksheet.Cells[0, 0, rowCount - 1, 0].TextToColumns(-1, -1, TextParsingType.FixedWidth, TextQualifier.None, false, false, false, false, false, false, '\0', splitPositions, '\0', '\0', false);
                }
                return GetParsedItems(worksheet, 0);
            }

            string[][] textItems = new string[items.Length][];
            for (int i = 0; i < items.Length; i++)
            {
                textItems[i] = new string[]{items[i]};
            }

            return textItems;
        }

        /// <summary>
        /// Reads every row of the sheet, from startingColumn to the last column, into a jagged
        /// array; empty cells become null entries. For example, with 4 columns and startingColumn
        /// 1, each row gets 3 strings.
        /// </summary>
        string[][] GetParsedItems(IWorksheet worksheet, int startingColumn)
        {
            int rowCount = worksheet.RowCount, columnCount = worksheet.ColumnCount;
            string[][] values = new string[rowCount][];
            for (int r = 0; r < rowCount; r++)
            {
                values[r] = new string[columnCount - startingColumn];
                for (int c = startingColumn; c < columnCount; c++)
                {
                    values[r][c - startingColumn] = worksheet.GetValue(r, c)?.ToString();
                }
            }
            return values;
        }

        protected override void OnCancel()
        {
            // When ActiveInnerTextBox is 1 and parsing is delimited, the delimited panel's
            // settings are copied into the fields before closing, so GetOptions returns them even
            // after Cancel.
            if (this.ActiveInnerTextBox == 1 && (this.m_TextParsingType == TextParsingType.Delimited))
            {
                UpdateOptions();
            }
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Called when the user leaves a step; it stores that step's settings and returns false
        /// only to keep the user on step 3 when the destination is not usable.
        /// </summary>
        protected override bool CanLeaveStep(int page)
        {
            switch (page)
            {
                case 0:
                    TextParsingType tpt = this._StartPanel.ParsingType;
                    // A change of parsing type forces a finish-panel rebuild and resets the
                    // destination and number formats.
                    if (tpt != this.m_TextParsingType)
                    {
                        this.m_TextParsingType = tpt;
                        this.m_RebuildFinishPanel = true;
                        m_InitializeStartValues();
                    }
                    break;
                case 1:
                    // Only a real change in options marks the finish panel dirty, so revisiting
                    // step 2 without edits keeps step 3 as it was.
                    bool changed = UpdateOptions();
                    if (changed)
                    {
                        this.m_FinishPanelDirty = changed;
                        m_InitializeStartValues();
                    }
                    break;
                case 2:
                    var panel = this._FinishPanel;

                    // Only the first character of each separator text is kept.
                    this.m_Wizard_DecimalSeparator = panel.DecimalSeparator[0];
                    this.m_Wizard_GroupSeparator = panel.GroupSeparator[0];
                    this.m_Wizard_UseNumberGrouping = panel.UseNumberGrouping;
                    this.m_Wizard_ColumnDataTypes = panel.ColumnDataTypes;
                    var refs = new List<CellRange>();
                    // When ParseReferences returns null, the destination and sheet stay as they
                    // were.
                    var destinationSets = ParseReferences(panel.DestinationText, refs);
                    if (destinationSets != null)
                    {
                        // Any count other than exactly one reference shows the invalid-destination
                        // message and keeps the user on this step.
                        if( destinationSets.Count != 1)
                        {
                            string caption = spread.MessageBoxCaption;
                            string msg = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog)).GetString("TextToColumns.InvalidDestination");
                            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                        FormulaReference ds = destinationSets[0];
                        // The destination sheet changes only when the reference's source is a
                        // SpreadWorksheet2; otherwise the earlier sheet is kept.
                        var sheet = ds.Source as SpreadWorksheet2;
                        if (sheet != null)
                        {
                            this.m_Wizard_DestinationSheet = sheet;
                        }
                        CellRange nextRange = refs[0];
                        // The destination becomes the top-left cell of the first parsed range,
                        // whatever its size.
                        this.m_Wizard_Destination = new Reference(nextRange.Row, nextRange.Column, nextRange.Row, nextRange.Column);
                    }
                    break;
            }
            return true;
        }

        protected override void OnFinish()
        {
            var sheet = m_SheetView.Worksheet;
            var source = this.m_Wizard_Source;

            Tuple<int, ColumnDataType>[] splitPositions;
            var types = this.m_Wizard_ColumnDataTypes;
            // In fixed-width mode each split position gets the column type at the same index, and
            // positions beyond the types array get General. For example, positions [3,7] with
            // types [Text] give (3,Text) and (7,General).
            if (this.m_TextParsingType == TextParsingType.FixedWidth)
            {
                int[] positions = this.m_Wizard_FixedWidthSplitPositions;
                if (positions == null)
                {
                    splitPositions = null;
                }
                else
                {
                    int length = positions.Length;
                    splitPositions = new Tuple<int, ColumnDataType>[length];
                    int dataTypeCount = types != null ? types.Length : 0;
                    for (int i = 0; i < length; i++)
                    {
                        splitPositions[i] = new Tuple<int, ColumnDataType>(positions[i], i < dataTypeCount ? types[i] : ColumnDataType.General);
                    }
                }
            }
            else if (types != null)
            {
                // In delimited mode the tuple's first item is a column index, and only non-General
                // columns are listed. For example, types [General, Date, General] give [(1,
                // Date)].
                List<Tuple<int, ColumnDataType>> splitPositionList = new List<Tuple<int, ColumnDataType>>();
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i] != ColumnDataType.General)
                    {
                        splitPositionList.Add(new Tuple<int, ColumnDataType>(i, types[i]));
                    }
                }
                splitPositions = splitPositionList.ToArray();
            }
            else
            {
                splitPositions = null;
            }


            var destination = this.m_Wizard_Destination;

            // The dialog is closed before the conversion runs, with the destination captured just
            // above.
            DialogResult = DialogResult.OK;
            Close();

            // Running the conversion through the undo manager lets the whole split be undone as
            // one step; its result carries the size of the produced block as custom data.
            var result = spread.UndoManager.Execute(new RangeActionsCommand(sheet, source.Row, source.Column, source.RowCount, source.ColumnCount,
                (Worksheet)m_Wizard_DestinationSheet, destination.Row, destination.Column,
                this.m_TextParsingType, this.m_Wizard_QualifierAction, this.m_Wizard_TreatConsecutiveDelimitersAsOne,
                this.m_Tab, this.m_Semicolon, this.m_Comma, this.m_Space, this.m_Other, this.m_OtherDelimiter, splitPositions, m_Wizard_DecimalSeparator, m_Wizard_GroupSeparator, m_Wizard_UseNumberGrouping) );

            if(result.Success)
            {
                var worksheet = sheet as Worksheet;
                // Looks for a table that contains the source's top-left cell; only that table can
                // be widened.
                var table = worksheet.Tables.Find(source.Row, source.Column);
                if (table != null)
                {
                    // Computes how many columns the output runs past the table's last column. For
                    // example, source column 2, output width 4 and table end column 3 give 2 + 4 -
                    // 1 - 3 = 2, so the table grows by two columns, also through the undo manager.
                    var size = (GrapeCity.Drawing.SizeInt)result.CustomData;
                    var difference = source.Column + size.Width - 1 - table.Range.Column2;
                    if (difference > 0)
                    {
                        spread.UndoManager.Execute(new TableActionsCommand(table, new Reference(table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2 + difference)));
                    }
                }
            }
        }

        /// <summary>
        /// Packs the current delimiter settings into the same bit layout the constructor decodes.
        /// For example, tab and space give 0x01 | 0x08 = 0x09.
        /// </summary>
        internal Tuple<int, char, TextQualifier> GetOptions()
        {
            int flags = (this.m_Tab ? 0x01 : 0) | (this.m_Semicolon ? 0x02 : 0) | (this.m_Comma ? 0x04 : 0) | (this.m_Space ? 0x08 : 0) | (this.m_Other ? 0x10 : 0) | (this.m_Wizard_TreatConsecutiveDelimitersAsOne ? 0x20 : 0);
            return new Tuple<int, char, TextQualifier>(flags, m_OtherDelimiter, this.m_Wizard_QualifierAction);
        }
        #endregion
        /// <summary>
        /// After the base disposal, disposes each wizard panel that exists and isn't already
        /// disposed. The lazily created panels are checked for null first.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                {
                    var control = this._StartPanel;
                    if (!control.IsDisposed)
                    {
                        control.Dispose();
                    }
                }
                {
                    var control = this._DelimitedPanel;
                    if (control != null)
                    {
                        if (!control.IsDisposed)
                        {
                            control.Dispose();
                        }
                    }
                }
                {
                    var control = this._FixedWidthPanel;
                    if (control != null)
                    {
                        if (!control.IsDisposed)
                        {
                            control.Dispose();
                        }
                    }
                }
                {
                    var control = this._FinishPanel;
                    if (control != null)
                    {
                        if (!control.IsDisposed)
                        {
                            control.Dispose();
                        }
                    }
                }
            }
        }

    }
}
