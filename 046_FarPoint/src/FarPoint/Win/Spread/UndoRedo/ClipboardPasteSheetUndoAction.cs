/*
 * Pastes a sheet held on the clipboard as a new sheet and removes it on undo. SaveUndoState reads
 * the SheetView and an optional MemoryStream from the clipboard once, with the active sheet index
 * as the insert position. PerformUndoAction then gives the sheet a free name, inserts it, rebinds
 * custom names against an existing sheet of the same name, replays the stream into it, rebuilds
 * sparklines, formulas and chart series references, and makes it the active, tab-selected sheet.
 * Undo removes that same instance, so a later PerformUndoAction call reuses it. The wait cursor,
 * parser flag and layout suspension are restored on exit.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Chart;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;
    using GrapeCity.Spreadsheet.Win;
    using System;
    using System.Collections;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
    using ISparklineGroup = FarPoint.Win.Spread.ISparklineGroup;

    public class ClipboardPasteSheetUndoAction : UndoAction
    {
        /// <summary>
        /// Taken from the sender on each PerformUndoAction and Undo call.
        /// </summary>
        private SpreadView spreadView;
        /// <summary>
        /// Read from the clipboard on the first SaveUndoState and reused afterwards; Undo removes
        /// this same instance.
        /// </summary>
        private SheetView sheet;
        /// <summary>
        /// Optional stream found next to the SheetView on the clipboard; replayed into the sheet's
        /// worksheet only when present.
        /// </summary>
        private MemoryStream contentStream;
        /// <summary>
        /// Active sheet index at capture time; the pasted sheet is inserted there.
        /// </summary>
        private int sheetIndex;
        /// <summary>
        /// Name the sheet had on the clipboard before any renaming; chart series references under
        /// this name are repointed to the pasted sheet.
        /// </summary>
        private string originalSheetName;

        public ClipboardPasteSheetUndoAction()
        {
        }

        public override bool PerformUndoAction(object sender)
        {
            Cursor cursor = Cursor.Current;
            if (cursor != Cursors.WaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }

            // Saved before the outer try so the finally block can restore it on every exit.
            var ignoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;

            try
            {
                Parser.LocalSupport.ignoreLocalSupport = true;

                bool flag = false;
                this.spreadView = sender as SpreadView;
                if (this.spreadView == null)
                {
                    flag = false;
                }
                else
                {
                    if (this.SaveUndoState())
                    {
                        // Layout is resumed in the finally block.
                        this.spreadView.Owner.SuspendLayout();

                        ArrayList list = new ArrayList();
                        int n = 1;
                        SheetView view = null;
                        // Collects every current sheet name and finds an existing sheet whose name
                        // equals the pasted sheet's name; that sheet is the target for custom-name
                        // rebinding.
                        foreach (SheetView view0 in this.spreadView.Sheets)
                        {
                            list.Add(view0.SheetName);
                            if (view0.SheetName == this.sheet.SheetName)
                            {
                                view = view0;
                            }
                        }

                        // Charts are pointed at the pasted sheet before it is renamed and
                        // inserted.
                        foreach (SpreadChart ch in sheet.Charts)
                        {
                            ch.SheetView = sheet;
                        }

                        // A name such as "Data (4)" splits into base "Data" and counter 4; any
                        // other name keeps its full text as base with counter 1.
                        Regex regex = new Regex(@"^(.*)\ \((\d+)\)$", RegexOptions.IgnoreCase);
                        Match match = regex.Match(sheet.SheetName);
                        string sheetName;
                        if (match.Success && match.Groups.Count == 3)
                        {
                            sheetName = match.Groups[1].Value;
                            if (!Int32.TryParse(match.Groups[2].Value, out n))
                            {
                                n = 1;
                            }
                        }
                        else
                        {
                            sheetName = this.sheet.SheetName;
                        }
                        string str2 = this.sheet.SheetName;
                        // Trace: with "Sheet1" and "Sheet1 (2)" present and "Sheet1" pasted, the
                        // loop tries "Sheet1 (2)", then settles on "Sheet1 (3)". A name that is
                        // not taken is kept unchanged.
                        while (list.Contains(str2))
                        {
                            n++;
                            str2 = sheetName + " (" + n.ToString() + ")";
                        }
                        this.sheet.SheetName = str2;

                        var ws = this.sheet.Worksheet;
                        // The worksheet is told of the rename before its tables are renamed
                        // against the workbook's active sheet.
                        ws.OnSheetRenamed();
                        ws.ClipboardPaste_RenameTables(spreadView.Owner.Workbook.ActiveSheet);

                        this.spreadView.Sheets.Insert(this.sheetIndex, this.sheet);

                        // Custom names are rebound only for non-worksheet data models, and only
                        // when a same-named sheet was found.
                        if (!this.sheet.IsWorksheetDataModel)
                        {
                            IEnumerator enumerator = this.sheet.GetCustomNameEnumerator(true);
                            if (enumerator != null)
                            {
                                enumerator.Reset();
                            }

                            if ((view != null) && (enumerator != null))
                            {
                                Parser parser = new Parser();
                                while (enumerator.MoveNext())
                                {
                                    string key = enumerator.Current as string;
                                    FarPoint.CalcEngine.Expression expression = this.sheet.GetCustomName(key, true);

                                    // Each name enumerated with true is rebound from the pasted
                                    // sheet's model to the model of the same-named sheet and
                                    // re-added with that sheet's comment.
                                    expression = parser.RebindExternalExpression(expression, this.sheet.DataModel, view.DataModel);
                                    this.sheet.AddCustomName(key, expression, true, view.GetCustomNameComment(key, true));
                                }

                                // With cross-sheet references on, names enumerated with false are
                                // resolved against the same-named sheet; a null result leaves the
                                // name as it was.
                                if (this.spreadView.Owner.EnableCrossSheetReference)
                                {
                                    IEnumerator enumerator2 = this.sheet.GetCustomNameEnumerator(false);
                                    if (enumerator2 != null)
                                    {
                                        while (enumerator2.MoveNext())
                                        {
                                            string str4 = enumerator2.Current as string;
                                            FarPoint.CalcEngine.Expression expression2 = parser.ResolveSheetCustomName(str4, this.sheet, view);
                                            if (expression2 != null)
                                            {
                                                this.sheet.AddCustomName(str4, expression2, true, view.GetCustomNameComment(str4, false));
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        if (this.contentStream != null)
                        {
                            // The stream is replayed over the whole sheet range, and the workbook
                            // returned by ProcessStream is closed straight after the replay.
                            CommandExtension.ProcessStream(this.sheet.Worksheet, 0, 0, this.sheet.RowCount - 1, this.sheet.ColumnCount - 1,
                                (ManipulationOptions.ClearARH | ManipulationOptions.ClearControlCellReferences | SheetView.SupportedManipulationOptions | SheetView.CopyManipulationOptions),
                                this.contentStream, null, true, true).Workbook.Close(false, null, true);
                        }


                        // The current style is kept and R1C1 is used while formulas and sparklines
                        // are rebuilt; the kept style is set back after the tabs are updated.
                        ReferenceStyle referenceStyle = this.sheet.ReferenceStyle;
                        this.sheet.ReferenceStyle = ReferenceStyle.R1C1;
                        DefaultSparklineContainer container = new DefaultSparklineContainer(this.sheet);
                        // Each sparkline group is rebuilt into a new container as a clone whose
                        // settings are copied from the original group and then cloned again.
                        if (this.sheet.SparklineContainer != null)
                        {
                            foreach (ISparklineGroup group in this.sheet.SparklineContainer)
                            {
                                ExcelSparklineGroup group2 = (ExcelSparklineGroup)group.Clone();
                                ((ExcelSparklineSetting)group2.Setting).CopySettings((ExcelSparklineSetting)((ExcelSparklineGroup)group).Setting);
                                ExcelSparklineSetting setting = (ExcelSparklineSetting)((ExcelSparklineSetting)group2.Setting).Clone();
                                group2.Setting = setting;
                                container.Add(group2);
                            }
                            this.sheet.SparklineContainer = container;
                        }
                        container.Owner = this.sheet;

                        bool oldVal = this.sheet.IsLoading;
                        // IsLoading is held true while formulas and selection are reloaded, and
                        // the earlier value comes back in the finally block even on failure.
                        this.sheet.IsLoading = true;
                        try
                        {
                            this.sheet.ReloadFormulas();
                            this.sheet.RefreshSelectionModel();
                        }
                        finally
                        {
                            this.sheet.IsLoading = oldVal;
                        }

                        foreach (SpreadChart chart2 in this.sheet.Charts)
                        {
                            bool a2 = chart2.suppressModelEvents;
                            // Model events are muted while series sources are repointed, then the
                            // chart is refreshed once.
                            chart2.suppressModelEvents = true;
                            var cex = SpreadChartExtension.Instance;
                            cex.FindSheetViewForSheetCellRanges(chart2, this.spreadView.Owner);
                            foreach (FarPoint.Win.Chart.Series series in chart2.SeriesContainsData)
                            {
                                var source = cex.CreateSeriesDataSource(series, chart2);
                                if (source != null)
                                {
                                    if (source.Category != null)
                                    {
                                        // References recorded under the clipboard name are
                                        // switched to the pasted sheet, whose name may have
                                        // changed through renaming.
                                        source.Category.ReplaceSheet(this.originalSheetName, this.sheet);
                                    }
                                    if (source.SeriesName != null)
                                    {
                                        source.SeriesName.ReplaceSheet(this.originalSheetName, this.sheet);
                                    }
                                    foreach (SeriesDataField field in source.Data)
                                    {
                                        if (field != null)
                                        {
                                            field.ReplaceSheet(this.originalSheetName, this.sheet);
                                        }
                                    }
                                }
                            }
                            chart2.suppressModelEvents = a2;
                            chart2.RefreshChart();
                        }

                        this.sheet.LoadFormulas(false);
                        this.sheet.RefreshFooterAggregation();
                        // When the pasted sheet already sits at the active index no switch
                        // happens, so trailing frozen shapes are updated directly.
                        if (this.spreadView.ActiveSheetIndex != this.sheetIndex)
                        {
                            this.spreadView.ActiveSheetIndex = this.sheetIndex;
                        }
                        else
                        {
                            this.sheet.DrawingContainer.UpdateTrailingFrozenShapes(false);
                        }
                        int count = this.spreadView.Sheets.Count;
                        // All tabs are unselected first so only the pasted sheet ends up
                        // tab-selected.
                        for (int i = 0; i < count; i++)
                        {
                            this.spreadView.Sheets[i].Worksheet.View.TabSelected = false;
                        }
                        this.spreadView.Sheets[this.sheetIndex].Worksheet.View.TabSelected = true;
                        flag = true;
                        this.sheet.ReferenceStyle = referenceStyle;
                    }
                }
                return flag;
            }
            catch (Exception exception)
            {
                // Any failure raises the Spread error with the exception message and returns
                // false.
                if (this.spreadView != null)
                {
                    this.spreadView.Owner.RaiseErrorWithDefaults(this.spreadView, false, default(EditError), -1, -1, exception.Message, exception, false);
                }
                return false;
            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;

                Cursor.Current = cursor;
                if (this.spreadView != null)
                {
                    // OnModelChanged and ResumeLayout run on every exit once a SpreadView was
                    // given.
                    this.spreadView.Owner.OnModelChanged();
                    this.spreadView.Owner.ResumeLayout(true);
                }
            }
        }

        protected override bool SaveUndoState()
        {
            // Only the first call reads the clipboard; later calls reuse the captured sheet and
            // stream.
            if (this.sheet == null)
            {
                try
                {
                    // A clipboard object that is not a DataObject, or any other clipboard failure,
                    // is swallowed below and leaves sheet null, so false is returned.
                    var dataObject = (DataObject)Clipboard.GetDataObject();
                    if (dataObject != null)
                    {
                        this.sheet = (SheetView)dataObject.GetData(typeof(SheetView).FullName);
                        if (this.sheet != null)
                        {
                            this.originalSheetName = this.sheet.SheetName;
                            // spreadView must already be set here, which PerformUndoAction does
                            // before calling this method.
                            this.sheetIndex = this.spreadView.ActiveSheetIndex;
                        }
                        // The stream is optional; without it the paste relies only on the
                        // SheetView.
                        if (dataObject.GetDataPresent(typeof(MemoryStream).FullName))
                        {
                            this.contentStream = (MemoryStream)dataObject.GetData(typeof(MemoryStream).FullName);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return (this.sheet != null);
        }

        public override bool Undo(object sender)
        {
            bool flag = false;
            this.spreadView = sender as SpreadView;
            if (this.spreadView == null)
            {
                flag = false;
            }
            else if (this.sheet != null)
            {
                // Removing the same instance keeps it, with any new name, for a later
                // PerformUndoAction.
                this.spreadView.Sheets.Remove(this.sheet);
                flag = true;
            }
            return flag;
        }
    }
}
