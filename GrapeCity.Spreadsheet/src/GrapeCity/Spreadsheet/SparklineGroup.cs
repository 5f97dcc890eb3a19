/*
 * A group keeps its sparklines in a list and its look in one SparklineSetting. The many colour,
 * show and axis properties read and write that setting directly. Add puts each sparkline in the
 * list and, when the group has a sheet, in the sheet's storage; Remove, Restore and RemoveAll
 * touch only the list. GetUnionedRange and SourceData fold the sparklines into one bounding block,
 * of their cells or of the cells they read. Axes and Points build fresh objects from the settings
 * on each read.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Sparklines drawn alike: a line, column or win/loss chart per cell with shared settings.</summary>
    public class SparklineGroup : ISparklineGroup, IEnumerable<Sparkline>
    {
        /// <summary>
        /// Count, the indexer and enumeration all read this list. Within this class only Add also
        /// updates the sheet's storage.
        /// </summary>
        private readonly List<Sparkline> items = new List<Sparkline>();

        /// <summary>
        /// The date range starts with no formula and is bound to the group, not to a sparkline. It
        /// therefore reads references from cell (0,0) and follows the group's DisplayHidden.
        /// </summary>
        public SparklineGroup(Worksheet worksheet)
        {
            Worksheet = worksheet;
            Setting = new SparklineSetting();
            DateRange = new SparklineDataSource(worksheet, null, this);
        }

        public Worksheet Worksheet { get; }

        public SparkType Type { get; set; }

        public SparklineSetting Setting { get; set; }

        public SparklineDataSource DateRange { get; private set; }

        public object Tag { get; set; }

        public int Count => items.Count;

        public Sparkline this[int index] => items[index];

        /// <summary>Adds a sparkline; a group not on a sheet yet keeps it until the sheet takes the group.</summary>
        /// <summary>The block covering the cells of the group's sparklines (empty for none).</summary>
        public Reference GetUnionedRange()
        {
            if (items.Count == 0) return default(Reference);
            // The bounds start inverted so the first sparkline sets them all. For example,
            // sparklines at (2,5) and (4,3) give rows 2 to 4 and columns 3 to 5.
            int row = int.MaxValue, column = int.MaxValue, row2 = -1, column2 = -1;
            foreach (var s in items)
            {
                row = System.Math.Min(row, s.Row);
                column = System.Math.Min(column, s.Column);
                row2 = System.Math.Max(row2, s.Row);
                column2 = System.Math.Max(column2, s.Column);
            }
            return new Reference(row, column, row2, column2);
        }

        /// <summary>The block covering the cells every sparkline of the group reads, after its sheet's name; empty when they read none.</summary>
        public string SourceData
        {
            get
            {
                IWorksheet sheet = null;
                int row = int.MaxValue, column = int.MaxValue, row2 = -1, column2 = -1;
                foreach (var s in items)
                {
                    // A sparkline with no source or an empty reference is skipped. The sheet name
                    // comes from the first non-empty reference, and every non-empty reference
                    // widens the block; for example, B1:E1 and A2:C2 give A1:E2.
                    var wr = s.DataRange?.Reference ?? WorksheetReference.Empty;
                    if (wr.IsEmpty) continue;
                    sheet = sheet ?? wr.Worksheet;
                    row = System.Math.Min(row, wr.Range.Row);
                    column = System.Math.Min(column, wr.Range.Column);
                    row2 = System.Math.Max(row2, wr.Range.Row2);
                    column2 = System.Math.Max(column2, wr.Range.Column2);
                }
                // sheet is still null only when no reference was found, which includes an empty
                // group.
                return sheet == null ? string.Empty : UI.UIHelper.GetAddress(new WorksheetReference(sheet, row, column, row2, column2), true, true);
            }
        }

        public Sparkline Add(int row, int column, string dataFormula)
        {
            // Building the sparkline with this group ties its sheet and settings to the group
            // before it is stored.
            var s = new Sparkline(this, row, column, dataFormula);
            items.Add(s);
            // Without a sheet, the sparkline goes into the list only.
            Worksheet?.Sparklines.Put(s);
            return s;
        }

        /// <summary>
        /// Only the list changes: the sparkline stays in the sheet's storage and keeps this group
        /// as its Group.
        /// </summary>
        internal void Remove(Sparkline s) => items.Remove(s);

        /// <summary>Takes back a sparkline of the group (undo).</summary>
        internal void Restore(Sparkline s) => items.Add(s);

        /// <summary>Drops every sparkline of the group (the storage's cells are left to the caller).</summary>
        internal void RemoveAll() => items.Clear();

        /// <summary>
        /// The source is replaced rather than edited, so anything still holding the old DateRange
        /// keeps the old formula.
        /// </summary>
        public void ModifyDateRange(string formula) => DateRange = new SparklineDataSource(Worksheet, formula, this);

        /// <summary>
        /// These forwarders read Setting at call time, so assigning a new Setting changes them all
        /// at once; a null Setting makes them throw.
        /// </summary>
        public Color SeriesColor { get => Setting.SeriesColor; set => Setting.SeriesColor = value; }

        public Color NegativeColor { get => Setting.NegativeColor; set => Setting.NegativeColor = value; }

        public Color AxisColor { get => Setting.AxisColor; set => Setting.AxisColor = value; }

        public Color MarkersColor { get => Setting.MarkersColor; set => Setting.MarkersColor = value; }

        public Color FirstColor { get => Setting.FirstColor; set => Setting.FirstColor = value; }

        public Color LastColor { get => Setting.LastColor; set => Setting.LastColor = value; }

        public Color HighColor { get => Setting.HighColor; set => Setting.HighColor = value; }

        public Color LowColor { get => Setting.LowColor; set => Setting.LowColor = value; }

        public bool ShowFirst { get => Setting.ShowFirst; set => Setting.ShowFirst = value; }

        public bool ShowLast { get => Setting.ShowLast; set => Setting.ShowLast = value; }

        public bool ShowHigh { get => Setting.ShowHigh; set => Setting.ShowHigh = value; }

        public bool ShowLow { get => Setting.ShowLow; set => Setting.ShowLow = value; }

        public bool ShowNegative { get => Setting.ShowNegative; set => Setting.ShowNegative = value; }

        public bool ShowMarkers { get => Setting.ShowMarkers; set => Setting.ShowMarkers = value; }

        public bool DisplayXAxis { get => Setting.DisplayXAxis; set => Setting.DisplayXAxis = value; }

        public bool DisplayHidden { get => Setting.DisplayHidden; set => Setting.DisplayHidden = value; }

        public bool IsDateAxis { get => Setting.IsDateAxis; set => Setting.IsDateAxis = value; }

        public bool RightToLeft { get => Setting.RightToLeft; set => Setting.RightToLeft = value; }

        public double LineWeight { get => Setting.LineWeight; set => Setting.LineWeight = value; }

        public DisplayBlanksAs DisplayBlanksAs { get => Setting.DisplayBlanksAs; set => Setting.DisplayBlanksAs = value; }

        public SparkScale MinAxisType { get => Setting.MinAxisType; set => Setting.MinAxisType = value; }

        public SparkScale MaxAxisType { get => Setting.MaxAxisType; set => Setting.MaxAxisType = value; }

        public double ManualMin { get => Setting.ManualMin; set => Setting.ManualMin = value; }

        public double ManualMax { get => Setting.ManualMax; set => Setting.ManualMax = value; }

        /// <summary>A copy of the axes as the group's settings give them (set them through the group's properties).</summary>
        public SparklineAxes Axes
        {
            get
            {
                // Each read builds a new instance, so two reads are never the same object.
                var a = new SparklineAxes();
                a.Horizontal.Axis.Visible = DisplayXAxis;
                a.Horizontal.Axis.Color = AxisColor;
                a.Horizontal.IsDateAxis = IsDateAxis;
                a.Horizontal.RightToLeftPlotOrder = RightToLeft;
                a.Vertical.MinScaleType = MinAxisType;
                a.Vertical.MaxScaleType = MaxAxisType;
                a.Vertical.CustomMinScaleValue = ManualMin;
                a.Vertical.CustomMaxScaleValue = ManualMax;
                return a;
            }
        }

        public SparklinePoints Points
        {
            get
            {
                // Like Axes, this is a new snapshot on each read. Setting Visible or Color on it
                // leaves ShowFirst, FirstColor and the rest unchanged.
                var p = new SparklinePoints();
                p.Firstpoint.Visible = ShowFirst; p.Firstpoint.Color = FirstColor;
                p.Lastpoint.Visible = ShowLast; p.Lastpoint.Color = LastColor;
                p.Highpoint.Visible = ShowHigh; p.Highpoint.Color = HighColor;
                p.Lowpoint.Visible = ShowLow; p.Lowpoint.Color = LowColor;
                p.Negative.Visible = ShowNegative; p.Negative.Color = NegativeColor;
                p.Markers.Visible = ShowMarkers; p.Markers.Color = MarkersColor;
                return p;
            }
        }

        /// <summary>Removes the group and its sparklines from the sheet.</summary>
        public void Delete() => Worksheet.Sparklines.RemoveGroup(this);

        /// <summary>
        /// Enumerates the live list, so adding or removing sparklines while looping makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator<Sparkline> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
