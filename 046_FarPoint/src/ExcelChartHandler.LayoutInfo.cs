/*
 * Carries chart layout settings between Excel import and export and the Spread chart model. Most
 * methods find a SpreadChart by sheet and chart index, then read or set overlay, manual-layout,
 * position and direction on its first plot area, its first label area (used as the title) or its
 * legend. SetChartInfo takes a dictionary keyed by section name and sends each entry to the title,
 * legend, chart-area, user-shape or axis step, casting each value to the type that step expects.
 * Finish clears the per-pass collections and context so the handler can be reused. Small helpers
 * test bits of the exporter's SaveFlags and OpenFlags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Resources;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.CellType;
using PlotArea = FarPoint.Win.Chart.PlotArea;

internal partial class ExcelChartHandler : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    #region Fields

    /// <summary>
    /// TitleFont, LegendFont and DefaultLegendFont are assigned this same Font object, not copies,
    /// so disposing or replacing any one of these instances affects all four fields.
    /// </summary>
    private static Font DefaultFont = new Font("Arial", 9);
    private static Font TitleFont = DefaultFont;
    private static Font LegendFont = DefaultFont;
    private static Font DefaultLegendFont = DefaultFont;
    private static Font LargeFont = new Font("Arial", 12);

    internal static ResourceManager Resources = null;
    #endregion
    #region Member
    /// <summary>
    /// Returns false only when biffWriter is a SpreadExcelExporter whose SaveFlags has bit 0x01
    /// set. Any other writer, or none, gives true. Example: SaveFlags 3 gives 3 &amp; 1 = 1, so
    /// false; SaveFlags 2 gives 0, so true.
    /// </summary>
    private bool IsSingleFlagClear()
    {
        SpreadExcelExporter exporter = this.biffWriter as SpreadExcelExporter;
        if (exporter != null && ((int)exporter.SaveFlags & 0x01) == 0x01)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// True only for a SpreadExcelExporter whose OpenFlags has bit 0x04. Example: OpenFlags 0x0C
    /// has both 0x04 and 0x08, so this method and HasLayoutFlag both return true.
    /// </summary>
    private bool HasStyleFlag()
    {
        SpreadExcelExporter exporter = this.biffWriter as SpreadExcelExporter;
        if (exporter != null && ((int)exporter.OpenFlags & 0x04) == 0x04)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Same test as HasStyleFlag, on bit 0x08 of OpenFlags. With OpenFlags 0x04 this returns false.
    /// </summary>
    private bool HasLayoutFlag()
    {
        SpreadExcelExporter exporter = this.biffWriter as SpreadExcelExporter;
        if (exporter != null && ((int)exporter.OpenFlags & 0x08) == 0x08)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the pair in ColumnHeaderRows and creates the dictionary on first use. Dictionary.Add
    /// throws on a name already present or on a null name, so each name can be registered only once
    /// until the dictionary is cleared.
    /// </summary>
    internal void AddCustomNameIndex(string name, int index)
    {
        if (ColumnHeaderRows == null)
        {
            ColumnHeaderRows = new Dictionary<string, int>();
        }
        this.ColumnHeaderRows.Add(name, index);
    }
    /// <summary>
    /// Stores the pair in RowHeaderColumns and creates it on first use. As with AddCustomNameIndex,
    /// a repeated or null name makes Dictionary.Add throw.
    /// </summary>
    internal void AddShapeNameIndex(string name, int index)
    {
        if (RowHeaderColumns == null)
        {
            RowHeaderColumns = new Dictionary<string, int>();
        }
        this.RowHeaderColumns.Add(name, index);
    }
    /// <summary>
    /// Same as FormatLabelWithOptions with the option turned off.
    /// </summary>
    internal string FormatLabel(int formatIndex, string text, out FarPoint.Win.ILabelFormatter formatter, out bool isFormatted)
    {
        bool option = false;
        return FormatLabelWithOptions(formatIndex, text, out formatter, out isFormatted, option);
    }
    /// <summary>
    /// Hands the work to ChartUtility.FormatLabel, which sets the formatter and isFormatted
    /// outputs. It also passes this handler's warnings collection along.
    /// </summary>
    internal string FormatLabelWithOptions(int formatIndex, string text, out FarPoint.Win.ILabelFormatter formatter, out bool isFormatted, bool option)
    {
        return ChartUtility.FormatLabel(formatIndex, text, out formatter, out isFormatted, option, this.warnings);
    }
    /// <summary>
    /// The kind comes from ChartUtility.GetNameKind. A positive kind keeps the text unchanged. Zero
    /// or a negative kind returns ChartUtility.FormatPointLabel's result instead. The empty initial
    /// value is always overwritten.
    /// </summary>
    internal string ResolveSeriesName(string text, bool flag, out int nameKind)
    {
        string name = string.Empty;

        nameKind = ChartUtility.GetNameKind(text, flag);

        if (nameKind > 0)
        {
            name = text;
        }
        else
        {
            name = ChartUtility.FormatPointLabel(text);
        }
        return name;
    }
    #endregion

    #region	Interface
    /// <summary>
    /// Resets state left from one pass. It drops the plotArea reference, empties the name,
    /// constant, record and series collections, and resets Context. Each collection is cleared
    /// rather than set to null, so it can be reused. Each step checks for null first, so calling
    /// this before any state exists is harmless. It always returns true.
    /// </summary>
    public bool Finish()
    {
        if (plotArea != null)
        {
            plotArea = null;
        }
        if (ExternalNames != null)
        {
            ExternalNames.Clear();
        }
        if (CustomNames != null)
        {
            CustomNames.Clear();
        }
        if (Constants != null)
        {
            Constants.Clear();
        }
        if (DefinedNames != null)
        {
            DefinedNames.Clear();
        }
        if (Context != null)
        {
            Context.Reset();
        }
        if (ExtraRecords != null)
        {
            ExtraRecords.Clear();
        }
        if (pieSeries != null)
        {
            pieSeries.Clear();
        }
        if (axisIds != null)
        {
            axisIds.Clear();
        }
        if (columnIndexes != null)
        {
            columnIndexes.Clear();
        }
        return true;
    }
    /// <summary>
    /// With a Spread attached, the chart is taken from the sheet that ResolveSheetIndex maps
    /// sheetIndex to. Without one, sheetIndex is ignored and ActiveSheet's charts are used. This
    /// lookup is repeated in the two title setters below.
    /// </summary>
    public bool ExcelSetChartPlotAreaManualLayout(short sheetIndex, int chartIndex, bool manualLayout)
    {
        FarPoint.Win.Spread.Chart.SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }
        if (spreadChart.Model != null && spreadChart.Model.LabelAreas != null)
        {

            // Only the first plot area gets the flag. If the model has no plot areas, nothing
            // changes and false is returned.
            if (spreadChart.Model.PlotAreas.Count > 0)
            {
                spreadChart.Model.PlotAreas[0].ManualLayout = manualLayout;
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Treats the first label area as the chart title and sets its Overlay. Returns false when
    /// there is no model, no label area, or the first entry is null.
    /// </summary>
    public bool ExcelSetChartTitleOverlay(short sheetIndex, int chartIndex, bool overlay)
    {
        FarPoint.Win.Spread.Chart.SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }
        if (spreadChart.Model != null && spreadChart.Model.LabelAreas != null)
        {
            if (spreadChart.Model.LabelAreas.Count > 0)
            {

                LabelArea title = spreadChart.Model.LabelAreas[0];
                if (title != null)
                {
                    title.Overlay = overlay;
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Same lookup and checks as ExcelSetChartTitleOverlay, but sets the title's ManualLayout flag.
    /// </summary>
    public bool ExcelSetChartTitleManualLayout(short sheetIndex, int chartIndex, bool manualLayout)
    {
        FarPoint.Win.Spread.Chart.SpreadChart spreadChart = null;
        if (Spread != null)
        {
            spreadChart = Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = ActiveSheet.Charts[chartIndex];
        }
        if (spreadChart.Model != null && spreadChart.Model.LabelAreas != null)
        {
            if (spreadChart.Model.LabelAreas.Count > 0)
            {

                LabelArea title = spreadChart.Model.LabelAreas[0];
                if (title != null)
                {
                    title.ManualLayout = manualLayout;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false and reports East when the chart has no legend. The switch copies only these
    /// four positions, so any other value leaves East.
    /// </summary>
    public bool ExcelGetLegendOverlay(short sheetIndex, int chartIndex, out bool overlay, out bool manualLayout, out int position)
    {
        overlay = false;
        manualLayout = false;
        position = (int)LegendPos.Right;
        // The legend is found through FindLegendAreaWithIndex. Its index output is not needed
        // here.
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        int legendIndex;
        LegendArea legend = FindLegendAreaWithIndex(chart, out legendIndex);
        if (legend != null)
        {
            overlay = legend.Overlay;
            manualLayout = legend.ManualLayout;
            switch (legend.LegendPos)
            {
                case LegendPos.Top:
                    position = (int)LegendPos.Top;
                    break;
                case LegendPos.Right:
                    position = (int)LegendPos.Right;
                    break;
                case LegendPos.Bottom:
                    position = (int)LegendPos.Bottom;
                    break;
                case LegendPos.Left:
                    position = (int)LegendPos.Left;
                    break;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reads both flags from the first label area. Both stay false when the model, its label areas
    /// or the first entry is missing.
    /// </summary>
    public void ExcelGetLabelAreaInfo(short sheetIndex, int chartIndex, out bool overlay, out bool manualLayout)
    {
        overlay = false;
        manualLayout = false;
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart.Model != null && chart.Model.LabelAreas != null)
        {
            if (chart.Model.LabelAreas.Count > 0)
            {
                LabelArea labelArea = chart.Model.LabelAreas[0];
                if (labelArea != null)
                {
                    overlay = labelArea.Overlay;
                    manualLayout = labelArea.ManualLayout;
                }
            }
        }
    }
    /// <summary>
    /// vertical defaults to true, and only a YPlotArea can change it. Any other kind of plot area,
    /// or no plot area at all, reports true, while manualLayout stays false when no plot area
    /// exists.
    /// </summary>
    public void ExcelGetPlotAreaInfo(short sheetIndex, int chartIndex, out bool manualLayout, out bool vertical)
    {
        vertical = true;
        manualLayout = false;
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart.Model != null && chart.Model.PlotAreas != null)
        {
            if (chart.Model.PlotAreas.Count > 0)
            {
                PlotArea plotArea = chart.Model.PlotAreas[0];
                if (plotArea != null)
                {
                    manualLayout = plotArea.ManualLayout;
                    if (plotArea is YPlotArea)
                    {
                        vertical = (plotArea as YPlotArea).Vertical;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same legend lookup and position mapping as ExcelGetLegendOverlay, and it also reports
    /// Vertical. It returns nothing, so a chart without a legend can only be detected by the
    /// defaults: false, false, false and Right.
    /// </summary>
    public void ExcelGetLegendAreaInfo(short sheetIndex, int chartIndex, out bool overlay, out bool manualLayout, out int position, out bool vertical)
    {
        overlay = false;
        manualLayout = false;
        vertical = false;
        position = (int)LegendPos.Right;
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        int legendIndex;
        LegendArea legend = FindLegendAreaWithIndex(chart, out legendIndex);
        if (legend != null)
        {
            overlay = legend.Overlay;
            manualLayout = legend.ManualLayout;
            vertical = legend.Vertical;
            switch (legend.LegendPos)
            {
                case LegendPos.Top:
                    position = (int)LegendPos.Top;
                    break;
                case LegendPos.Right:
                    position = (int)LegendPos.Right;
                    break;
                case LegendPos.Bottom:
                    position = (int)LegendPos.Bottom;
                    break;
                case LegendPos.Left:
                    position = (int)LegendPos.Left;
                    break;
            }
        }
    }

    /// <summary>
    /// Each value is cast to the type its handler expects. A value of the wrong type throws
    /// InvalidCastException, and keys not listed are ignored. A null dictionary is a no-op.
    /// </summary>
    public void SetChartInfo(short sheetIndex, int chartIndex, Dictionary<string, object> info, BinaryReader reader)
    {
        if (info == null)
        {
            return;
        }
        foreach (KeyValuePair<string, object> entry in info)
        {
            switch (entry.Key)
            {
                case "Title":
                    this.ApplyTitleSettings(sheetIndex, chartIndex, (Dictionary<string, object>)entry.Value, reader);
                    break;
                case "Legend":
                    this.ApplyLegendSettings(sheetIndex, chartIndex, (Dictionary<string, object>)entry.Value);
                    break;
                case "ChartArea":
                    this.ApplyChartAreaSettings(sheetIndex, chartIndex, (Dictionary<string, object>)entry.Value);
                    break;
                // The tuple fields map to ImportUserShapes as shape name (Item4), package part
                // (Item1), import context (Item2) and part name (Item3). chartIndex is not used.
                // The shape is found by name on the sheet, and the bool result is ignored.
                case "UserShapePackagePart":
                    Tuple<GrapeCity.IO.Packaging.PackagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext, string, string> tuple = (Tuple<GrapeCity.IO.Packaging.PackagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext, string, string>)entry.Value;
                    this.ImportUserShapes(sheetIndex, tuple.Item4, tuple.Item1, tuple.Item2, tuple.Item3);
                    break;
                // All five keys must be present, or the indexer throws KeyNotFoundException.
                // Unboxing needs exact types: LabelOffset must be a boxed short, so a boxed int
                // there throws InvalidCastException.
                case "ExcelSetAxisInfo":
                    Dictionary<string, object> axisDic = (Dictionary<string, object>)entry.Value;
                    this.ExcelSetAxisInfo(sheetIndex, chartIndex, (FarPoint.Excel.PlotAreaType)axisDic["PlotAreaType"], (FarPoint.Excel.AxisType)axisDic["AxisType"], (int)axisDic["Index"], (short)axisDic["LabelOffset"], (bool)axisDic["MultiLevel"]);
                    break;
            }
        }
    }
    /// <summary>
    /// Applies Border and Fill to the chart itself. Returns early when settings or the chart is
    /// null.
    /// </summary>
    private void ApplyChartAreaSettings(short sheetIndex, int chartIndex, Dictionary<string, object> settings)
    {
        if (settings == null)
        {
            return;
        }

        FarPoint.Win.Spread.Chart.SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null)
        {
            return;
        }

        foreach (KeyValuePair<string, object> entry in settings)
        {
            switch (entry.Key)
            {
                case "Border":
                    BorderLine border = (BorderLine)entry.Value;
                    if (border == null)
                    {
                        continue;
                    }
                    // A negative width keeps the current thickness. Zero or more replaces it.
                    if (border.Width >= 0)
                    {
                        chart.ShapeOutlineThickness = border.Width;
                    }
                    // The color is set before the style switch, so the None case below can
                    // override it with white.
                    chart.ShapeOutlineColor = border.LineColor;
                    switch (border.Style)
                    {
                        case FarPoint.Excel.LineStyle.Dash:
                            chart.ShapeOutlineStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            break;
                        case FarPoint.Excel.LineStyle.Dash_dot:
                            chart.ShapeOutlineStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                            break;
                        case FarPoint.Excel.LineStyle.Dash_dot_dot:
                            chart.ShapeOutlineStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                            break;
                        case FarPoint.Excel.LineStyle.Dot:
                            chart.ShapeOutlineStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                            break;
                        case FarPoint.Excel.LineStyle.Solid:
                            chart.ShapeOutlineStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                            break;
                        // None hides the outline through zero thickness and a white color.
                        // ShapeOutlineStyle is left as it was.
                        case FarPoint.Excel.LineStyle.None:
                            chart.ShapeOutlineThickness = 0;
                            chart.ShapeOutlineColor = Color.White;
                            break;
                        // Any style not listed, such as one this mapping does not know, draws as a
                        // solid line.
                        default:
                            chart.ShapeOutlineStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                            break;
                    }
                    break;
                case "Fill":
                    chart.Model.Fill = this.CreateFill((FarPoint.Excel.FillInfo)entry.Value);
                    break;
            }
        }
    }
    /// <summary>
    /// Location, Size and LegendPosition are only collected during the loop and applied after it,
    /// so the order of keys does not matter for them. The other keys are written to the legend
    /// directly. GetOrCreateLegendArea ensures a legend exists before anything is set.
    /// </summary>
    private void ApplyLegendSettings(short sheetIndex, int chartIndex, Dictionary<string, object> settings)
    {
      if (settings == null)
      {
        return;
      }

      SpreadChart spreadChart = this.GetSpreadChart(sheetIndex, chartIndex);
      if (spreadChart == null)
      {
        return;
      }

      if (spreadChart.Model != null)
      {
          SizeF legendSize = SizeF.Empty;
        PointF legendPosion = PointF.Empty;
        FarPoint.Win.Chart.LegendArea legend = GetOrCreateLegendArea(sheetIndex, chartIndex);
        FarPoint.Excel.LegendPosition lp = FarPoint.Excel.LegendPosition.Right;

        foreach (KeyValuePair<string, object> keyValuePair in settings)
        {
          switch (keyValuePair.Key)
          {
            case "AlignmentX":
              legend.AlignmentX = (float)keyValuePair.Value;
              break;
            case "AlignmentY":
              legend.AlignmentY = (float)keyValuePair.Value;
              break;
            case "Border":
              BorderLine borderInfo = (BorderLine)keyValuePair.Value;
              legend.Border = CreateLine(borderInfo);
              break;
            case "Fill":
              FillInfo fillinfo = (FillInfo)keyValuePair.Value;
              legend.Fill = CreateFill(fillinfo);
              break;
            case "Location":
              legendPosion = (PointF)keyValuePair.Value;
              break;
            case "Size":
              legendSize = (SizeF)keyValuePair.Value;
              break;
            case "ManualLayout":
              legend.ManualLayout = (bool)keyValuePair.Value;
              break;
            case "IsOverlay":
              legend.Overlay = (bool)keyValuePair.Value;
              break;
            case "Padding":
              legend.Padding = (PaddingF)keyValuePair.Value;
              break;
            case "TextFill":
              legend.TextFill = this.CreateSolidFill((Color)keyValuePair.Value);
              break;
            case "TextFont":
              legend.TextFont = (System.Drawing.Font)keyValuePair.Value;
              break;
            case "LegendPosition":
              lp = (FarPoint.Excel.LegendPosition)keyValuePair.Value;
              break;
            case "Vertical":
              legend.Vertical = (bool)keyValuePair.Value;
              break;
          }
        }
        // PointF.IsEmpty is true only when both X and Y are zero, so a location of exactly (0, 0)
        // counts as no location and leaves the legend where it is.
        if (!legendPosion.IsEmpty)
        {
          // Forcing AlignmentX to 0.5 overrides any AlignmentX key applied in the loop whenever a
          // location is given.
          legend.AlignmentX = 0.5f;
          if (legendSize.IsEmpty)
          {
            // When no size was supplied, the current legend size from GetLegendSize is used. If
            // that is also empty, a width of 0 is assumed.
            legendSize = this.GetLegendSize(spreadChart, 0);
          }

          float num = legendSize.IsEmpty ? 0f : legendSize.Width;
          float num2 = legendPosion.X;
          // Example: X 0.8 with width 0.3 gives 1.1, past the right edge, so X becomes 0.7. X 0.2
          // with width 0.3 gives 0.35, the centre. X -0.5 with width 0.2 gives -0.4, not positive,
          // so the fallback of 0.9 is used.
          if (legendPosion.X + num > 1f)
          {
            num2 = 1f - num;
          }
          else if (legendPosion.X + num / 2f > 0f)
          {
            num2 = legendPosion.X + num / 2f;
          }
          else
          {
            num2 = 0.9f;
          }
          // A Y of zero or less is replaced by 0.5, the vertical middle.
          float num3 = legendPosion.Y > 0 ? legendPosion.Y : 0.5f;
          try
          {
            legend.Location = new PointF(num2, num3);
          }
          catch
          {
            // If the Location setter rejects the computed point, the legend is placed at the fixed
            // point (0.98, 0.5) instead.
            legend.Location = new PointF(0.98f, 0.5f);
          }
        }
        // Applied after the loop, so Top and Bottom force Vertical to false even when a Vertical
        // key asked for true. Right and any other value leave LegendPos unchanged.
        switch (lp)
        {
          case FarPoint.Excel.LegendPosition.Left:
            legend.LegendPos = LegendPos.Left;
            break;
          case FarPoint.Excel.LegendPosition.Top:
            legend.LegendPos = LegendPos.Top;
            legend.Vertical = false;
            break;
          case FarPoint.Excel.LegendPosition.Bottom:
            legend.LegendPos = LegendPos.Bottom;
            legend.Vertical = false;
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// The first label area serves as the title. One is created and added when the model has none.
    /// Returns early when settings or the chart is null.
    /// </summary>
    private void ApplyTitleSettings(short sheetIndex, int chartIndex, Dictionary<string, object> settings, BinaryReader reader)
    {
        if (settings == null)
        {
            return;
        }

        FarPoint.Win.Spread.SheetView sheet = this.GetSheetView(sheetIndex);
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null)
        {
            return;
        }

        if (chart.Model != null)
        {
            LabelArea title = null;

            if (chart.Model.LabelAreas.Count > 0)
            {
                title = chart.Model.LabelAreas[0];
            }
            else
            {
                title = new LabelArea();
                chart.Model.LabelAreas.Add(title);
            }
            foreach (KeyValuePair<string, object> entry in settings)
            {
                switch (entry.Key)
                {
                    case "AlignmentX":
                        title.AlignmentX = (float)entry.Value;
                        break;
                    case "AlignmentY":
                        title.AlignmentY = (float)entry.Value;
                        break;
                    case "Border":
                        BorderLine borderInfo = (BorderLine)entry.Value;
                        title.Border = CreateLine(borderInfo);
                        break;
                    case "Fill":
                        FillInfo fillinfo = (FillInfo)entry.Value;
                        title.Fill = CreateFill(fillinfo);
                        break;
                    case "Location":
                        // Size is read straight from the dictionary, so a Location key without a
                        // Size key throws KeyNotFoundException. Both values go to
                        // ExcelSetChartTitlePostion.
                        PointF locatoin = (PointF)settings["Location"];
                        SizeF size = (SizeF)settings["Size"];
                        this.ExcelSetChartTitlePostion(sheetIndex, chartIndex, locatoin, size);
                        break;
                    case "ManualLayout":
                        title.ManualLayout = (bool)entry.Value;
                        break;
                    case "IsOverlay":
                        title.Overlay = (bool)entry.Value;
                        break;
                    case "TextDirection":
                        title.TextDirection = (FarPoint.Win.Chart.TextDirection)entry.Value;
                        break;
                    case "TextRotationAngle":
                        title.TextRotationAngle = (int)entry.Value;
                        break;
                    case "Padding":
                        title.Padding = (PaddingF)entry.Value;
                        break;
                    case "TitleFormula":

                        // CreateTitleDataField builds the data source from the formula text, the
                        // sheet and the reader. This key and TextDataSource both write
                        // title.TextDataSource, so whichever comes later in the dictionary wins.
                        title.TextDataSource = this.CreateTitleDataField(sheetIndex, sheet, (string)entry.Value, reader);
                        break;
                    case "Text":
                        title.Text = (string)entry.Value;
                        break;
                    case "TextDataField":
                        title.TextDataField = (string)entry.Value;
                        break;
                    case "TextDataSource":
                        title.TextDataSource = (string)entry.Value;
                        break;
                    case "TextFill":
                        title.TextFill = CreateSolidFill((Color)entry.Value);
                        break;
                    case "TextFont":
                        title.TextFont = (System.Drawing.Font)entry.Value;
                        break;
                }
            }
        }
    }

    #region Custom Developer
    /// <summary>
    /// A chart that is sited and in design mode reports its Site.Name. Otherwise it reports the
    /// stored DesignName.
    /// </summary>
    string JalneFenChartDesingTime.ExcelGetChartDesignName(short sheetIndex, int chartIndex)
    {
        FarPoint.Win.Spread.SheetView sheetView = this.GetSheetView(sheetIndex);
        FarPoint.Win.Spread.Chart.SpreadChart spreadChart = this.GetSpreadChart(sheetIndex, chartIndex);
        if ((spreadChart != null) && (spreadChart.Site != null) && spreadChart.DesignMode)
        {
            return spreadChart.Site.Name; 
        }
        return spreadChart.DesignName;
    }

    /// <summary>
    /// Writes DesignName only. While the chart is sited in design mode, ExcelGetChartDesignName
    /// still returns Site.Name instead.
    /// </summary>
    void JalneFenChartDesingTime.ExcelSetChartDesignrName(short sheetIndex, int chartIndex, string value)
    {
        FarPoint.Win.Spread.SheetView sheetView = this.GetSheetView(sheetIndex);
        FarPoint.Win.Spread.Chart.SpreadChart spreadChart = this.GetSpreadChart(sheetIndex, chartIndex);
        spreadChart.DesignName = value;
    }

    /// <summary>
    /// Works only when a Spread is attached and its EnhancedShapeEngine feature is on; otherwise it
    /// returns false. The shape is looked up by name in the worksheet drawing. Only a GraphicFrame
    /// match imports the user shapes into its chart object. The method returns true even when no
    /// frame matched.
    /// </summary>
    private bool ImportUserShapes(short sheetIndex, string shapeName, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, string partName)
    {
        if ( this.Spread != null && this.Spread.Features.EnhancedShapeEngine )
        {
            FarPoint.Win.Spread.SheetView sheet = this.GetSheetView(sheetIndex);
            var shape = sheet.Worksheet.Drawing.FindShape(shapeName, false);
            var graphicFrame = shape as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
            if (graphicFrame != null)
            {
                // This is a direct cast, so a GraphicObject that is not a ChartObject throws
                // InvalidCastException.
                var css = (GrapeCity.Spreadsheet.Charts.ChartObject)graphicFrame.GraphicObject;
                css.ImportUserShapes(packagePart, partName, context, sheet.Worksheet);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the chart's user shapes through its CompositeShape. A chart whose CompositeShape is
    /// not an ICompositeShape reports 0.
    /// </summary>
    int JalneFenChartWriter7.ExcelGetChartUserShapeCount(short sheetIndex, int chartIndex)
    {
        FarPoint.Win.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        var compositeShape = chart.CompositeShape as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
        if (compositeShape != null)
        {
            return compositeShape.Count;
        }
        return 0;
    }

    #endregion
    #endregion
}
