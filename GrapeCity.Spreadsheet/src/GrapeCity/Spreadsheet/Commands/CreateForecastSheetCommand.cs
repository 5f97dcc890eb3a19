using System;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.Forecast;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Create Forecast Sheet: a new sheet before the active one holding the historical series (timeline and values) and
    /// its forecast by exponential triple smoothing from the start to the end date (FORECAST.ETS formulas over the points
    /// before the start), with the lower and upper confidence bounds (FORECAST.ETS.CONFINT) when a confidence level is
    /// given and the FORECAST.ETS.STAT statistics beside them when asked; a host with charts draws the table. Undone by
    /// removing the sheet.
    /// </summary>
    public class CreateForecastSheetCommand : Command
    {
        private static readonly string[] statistics = { "Alpha", "Beta", "Gamma", "MASE", "SMAPE", "MAE", "RMSE" };

        private readonly Workbook workbook;
        private readonly DateTime start, end;
        private readonly WorksheetReference values, timeline;
        private readonly int seasonality;
        private readonly bool interpolate, includeStatistics, lineChart;
        private readonly AggregateFunction aggregation;
        private readonly double confidenceLevel;
        private Worksheet added, previous;

        /// <summary>
        /// The forecast of <paramref name="values"/> over <paramref name="timeline"/> (a leading text cell of each is its
        /// header); <paramref name="seasonality"/> 1 detects the season; <paramref name="confidenceLevel"/> NaN leaves out
        /// the bounds. Start and end are the timeline's serial numbers as dates.
        /// </summary>
        public CreateForecastSheetCommand(Workbook workbook, DateTime start, DateTime end, WorksheetReference values, WorksheetReference timeline,
            int seasonality, bool interpolate, AggregateFunction aggregation, double confidenceLevel, bool includeStatistics, bool lineChart)
            : base(workbook.ActiveSheet)
        {
            this.workbook = workbook;
            this.start = start;
            this.end = end;
            this.values = values;
            this.timeline = timeline;
            this.seasonality = seasonality;
            this.interpolate = interpolate;
            this.aggregation = aggregation;
            this.confidenceLevel = confidenceLevel;
            this.includeStatistics = includeStatistics;
            this.lineChart = lineChart;
        }

        protected override CommandResult BeforeExecute(bool preCheck) => workbook.ProtectStructure ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var valueRef = WithoutHeader(values, out string valueHeader);
            var timeRef = WithoutHeader(timeline, out string timeHeader);
            var model = SpreadsheetHelper.GenerateEtsModel(valueRef, timeRef, interpolate ? 1 : 0, aggregation, out CalcError error);
            bool date1904 = workbook.Date1904, overflow = (workbook.FormatOptions & FormatOptions.AllowOverflow) != 0;
            int startIndex = model == null ? 0 : model.GetTimelineIndex(CalcHelper.ToNumber(start, date1904, overflow));
            if (model == null || startIndex < 1 || startIndex >= model.Count) { result = CommandResult.Failed; return; }

            previous = workbook.ActiveSheet;
            added = workbook.Worksheets.Insert(Math.Max(0, workbook.Worksheets.IndexOf(previous)), (string)null);
            var source = (Worksheet)timeRef.Worksheet;
            var filled = FillForecast(model, startIndex, double.NaN, CalcHelper.ToNumber(end, date1904, overflow), added, seasonality, interpolate ? 1 : 0,
                confidenceLevel, lineChart, source.GetNumberFormat(timeRef.Range.Row, timeRef.Range.Column),
                ((Worksheet)valueRef.Worksheet).GetNumberFormat(valueRef.Range.Row, valueRef.Range.Column), timeHeader, valueHeader,
                includeStatistics, true, true, true, true);
            if (!filled.Success) { Undo(false); result = CommandResult.Failed; return; }
            workbook.ActiveSheet = added;
            added.OnCreateForecastWorksheet(lineChart, ((WorksheetReference)filled.Value).Range, null);
            result.Worksheet = added;
            workbook.WorkbookSet?.UIManager?.NotifyInvalidate(workbook, UI.ActionCategory.TabStrip);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (added == null) return CommandResult.Failed;
            workbook.Worksheets.Remove(added);
            added = null;
            if (previous != null) workbook.ActiveSheet = previous;
            if (notify) workbook.WorkbookSet?.UIManager?.NotifyInvalidate(workbook, UI.ActionCategory.TabStrip);
            return CommandResult.Succeed;
        }

        // The block without its first cell when that holds text (the header, given out).
        private static WorksheetReference WithoutHeader(WorksheetReference reference, out string header)
        {
            var r = reference.Range;
            header = ((WorksheetBase)reference.Worksheet).GetValue(r.Row, r.Column) as string;
            if (header == null) return reference;
            return new WorksheetReference(reference.Worksheet, r.RowCount > 1 ? new Reference(r.Row + 1, r.Column, r.Row2, r.Column2) : new Reference(r.Row, r.Column + 1, r.Row2, r.Column2));
        }

        /// <summary>
        /// Writes the forecast table on <paramref name="sheet"/> from its first cell: headers on row 0, then the timeline and
        /// values of the model, and after point <paramref name="startIndex"/> (the forecast start) to the point of
        /// <paramref name="end"/> the forecast (and, unless <paramref name="confidenceLevel"/> is NaN, its lower and upper
        /// bounds) of the points up to the start; with <paramref name="lineChart"/> the start joins the lines (its value in each).
        /// <paramref name="formulas"/> writes FORECAST.ETS formulas, else their values; <paramref name="includeStatistics"/>
        /// adds the FORECAST.ETS.STAT table two columns to the right. A preview refills only what changed: the series with
        /// <paramref name="modelChanged"/>, the forecast with <paramref name="refillForecast"/> (from
        /// <paramref name="previousEnd"/>, the end written before, when it is a number); with <paramref name="refreshChart"/>
        /// the caller draws its chart again from the block. The value is the table's block.
        /// </summary>
        public static ActionResult<object> FillForecast(IEtsModel model, int startIndex, double previousEnd, double end, Worksheet sheet,
            int seasonality, int fillMissing, double confidenceLevel, bool lineChart, NumberFormat timelineFormat, NumberFormat valueFormat,
            string timelineHeader, string valueHeader, bool includeStatistics, bool formulas, bool modelChanged, bool refillForecast, bool refreshChart)
        {
            bool bounds = !double.IsNaN(confidenceLevel);
            int last = bounds ? 4 : 2, endIndex = Math.Max(model.GetTimelineIndex(end), startIndex);
            var block = new WorksheetReference(sheet, 0, 0, endIndex + 1, last);
            if (startIndex < 1 || startIndex >= model.Count)
                return ActionResult<object>.Failed(block, UI.ActionCategory.Value, block.Range, "too few points up to the forecast start");
            var fit = formulas ? null : EtsFit.Create(model.Values.Take(startIndex + 1).ToArray(), seasonality, out _);
            if (!formulas && fit == null)
                return ActionResult<object>.Failed(block, UI.ActionCategory.Value, block.Range, "the series cannot be fitted");

            string name = valueHeader ?? "Values", known = "$B$2:$B$" + (startIndex + 2) + ",$A$2:$A$" + (startIndex + 2);
            if (modelChanged)
            {
                var headers = new[] { timelineHeader ?? "Timeline", name, "Forecast(" + name + ")", "Lower Confidence Bound(" + name + ")", "Upper Confidence Bound(" + name + ")" };
                for (int c = 0; c <= last; c++)
                    sheet.SetValue(0, c, headers[c]);
                for (int i = 0; i < model.Count; i++)
                {
                    sheet.SetValue(i + 1, 0, model.Timelines[i]);
                    sheet.SetValue(i + 1, 1, model.Values[i]);
                }
            }
            if (refillForecast || modelChanged)
            {
                int used = sheet.LastNonEmptyDataRow();
                if (used > endIndex + 1)
                    sheet.Clear(endIndex + 2, 0, used - endIndex - 1, last + 1, ManipulationOptions.All);
                int from = modelChanged || double.IsNaN(previousEnd) ? startIndex : Math.Max(startIndex, Math.Min(model.GetTimelineIndex(previousEnd), endIndex));
                for (int i = from; i <= endIndex; i++)
                {
                    int row = i + 1;
                    if (i >= model.Count)
                        sheet.SetValue(row, 0, model.GetTimeline(i));
                    if (i == startIndex)
                    {
                        for (int c = 2; c <= last; c++)
                            sheet.SetValue(row, c, lineChart ? (object)model.Values[i] : null);
                        continue;
                    }
                    string target = "A" + (row + 1) + "," + known;
                    if (formulas)
                    {
                        sheet.SetFormula(row, 2, "FORECAST.ETS(" + target + "," + seasonality + "," + fillMissing + ")");
                        if (!bounds) continue;
                        string interval = "FORECAST.ETS.CONFINT(" + target + "," + confidenceLevel.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "," + seasonality + "," + fillMissing + ")";
                        sheet.SetFormula(row, 3, "C" + (row + 1) + "-" + interval);
                        sheet.SetFormula(row, 4, "C" + (row + 1) + "+" + interval);
                        continue;
                    }
                    double steps = (model.GetTimeline(i) - model.Timelines[startIndex]) / model.Step, forecast = fit.Forecast(steps);
                    sheet.SetValue(row, 2, forecast);
                    if (!bounds) continue;
                    double half = fit.ConfidenceInterval(steps, confidenceLevel);
                    sheet.SetValue(row, 3, forecast - half);
                    sheet.SetValue(row, 4, forecast + half);
                }
                if (timelineFormat != null && !timelineFormat.IsGeneral)
                    sheet.Range(1, 0, endIndex + 1, 1).ApplyNumberFormat(timelineFormat);
                if (valueFormat != null && !valueFormat.IsGeneral)
                    sheet.Range(1, 1, endIndex + 1, last).ApplyNumberFormat(valueFormat);
            }
            if (includeStatistics && modelChanged)
            {
                sheet.SetValue(0, last + 2, "Statistic");
                sheet.SetValue(0, last + 3, "Value");
                for (int k = 0; k < statistics.Length; k++)
                {
                    sheet.SetValue(k + 1, last + 2, statistics[k]);
                    if (formulas)
                        sheet.SetFormula(k + 1, last + 3, "FORECAST.ETS.STAT(" + known + "," + (k + 1) + "," + seasonality + "," + fillMissing + ")");
                    else
                        sheet.SetValue(k + 1, last + 3, new[] { fit.Alpha, fit.Beta, fit.Gamma, fit.Mase, fit.Smape, fit.Mae, fit.Rmse }[k]);
                }
            }
            return ActionResult<object>.Succeeded(block);
        }
    }
}
