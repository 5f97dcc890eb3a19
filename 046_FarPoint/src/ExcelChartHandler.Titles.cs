using System;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel;
using PlotArea = FarPoint.Win.Chart.PlotArea;
using Fill = FarPoint.Win.Chart.Fill;

/// <summary>
/// Axis titles and the chart title position given to the writer, and the layout of a plot area
/// read from a file.
/// </summary>
internal partial class ExcelChartHandler
{
    public bool ExcelGetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.AxisType axisType, int index, out string title, out Font font, out Color color, out bool visible)
    {
        FarPoint.Excel.TextVerticalType verticalType;
        int rotationAngle;
        return this.ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, index, out title, out font, out color, out visible, out verticalType, out rotationAngle);
    }

    public bool ExcelGetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.AxisType axisType, int index, out string title, out Font font, out Color color, out bool visible, out FarPoint.Excel.TextVerticalType verticalType, out int rotationAngle)
    {
        bool overlay, manualLayout;
        float x, y;
        return this.ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, index, out title, out font, out color, out visible, out verticalType, out rotationAngle, out overlay, out manualLayout, out x, out y);
    }

    /// <summary>
    /// The title of an axis of the active plot area, whatever its kind: text, a copy of its font
    /// (the title font when it has none), colour, whether it shows, direction and rotation angle
    /// (only for horizontal text). The title is laid out automatically: no overlay, no position.
    /// </summary>
    public bool ExcelGetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.AxisType axisType, int index, out string title, out Font font, out Color color, out bool visible, out FarPoint.Excel.TextVerticalType verticalType, out int rotationAngle, out bool overlay, out bool manualLayout, out float x, out float y)
    {
        title = string.Empty;
        font = null;
        color = Color.Empty;
        visible = false;
        verticalType = FarPoint.Excel.TextVerticalType.horz;
        rotationAngle = 0;
        overlay = false;
        manualLayout = false;
        x = 0f;
        y = 0f;
        Font titleFont = null;
        Fill titleFill = null;
        TextDirection direction = TextDirection.Horizontal;
        switch (this.FindExportedAxis(sheetIndex, chartIndex, this.GetActivePlotAreaType(sheetIndex, chartIndex), axisType, index))
        {
            case IndexAxis a: title = a.Title; titleFont = a.TitleTextFont; titleFill = a.TitleTextFill; visible = a.TitleVisible; direction = a.TitleTextDirection; rotationAngle = a.TitleRotationAngle; break;
            case ValueAxis a: title = a.Title; titleFont = a.TitleTextFont; titleFill = a.TitleTextFill; visible = a.TitleVisible; direction = a.TitleTextDirection; rotationAngle = a.TitleRotationAngle; break;
            case RadarIndexAxis a: title = a.Title; titleFont = a.TitleTextFont; titleFill = a.TitleTextFill; visible = a.TitleVisible; direction = a.TitleTextDirection; break;
            case RadarValueAxis a: title = a.Title; titleFont = a.TitleTextFont; titleFill = a.TitleTextFill; visible = a.TitleVisible; direction = a.TitleTextDirection; rotationAngle = a.TitleRotationAngle; break;
            default: return true;
        }
        font = titleFont == null ? TitleFont : this.CloneFont(titleFont);
        color = this.GetFillColor(titleFill);
        verticalType = this.ToTextVerticalType(direction);
        if (verticalType != FarPoint.Excel.TextVerticalType.horz)
        {
            rotationAngle = 0;
        }
        return true;
    }

    /// <summary>The kind of the active plot area as the file names it.</summary>
    private FarPoint.Excel.PlotAreaType GetActivePlotAreaType(short sheetIndex, int chartIndex)
    {
        PlotArea plotArea = this.GetActivePlotArea(sheetIndex, chartIndex);
        if (plotArea is YPlotArea) return FarPoint.Excel.PlotAreaType.YPlotArea;
        if (plotArea is XYPlotArea) return FarPoint.Excel.PlotAreaType.XYPlotArea;
        if (plotArea is XYZPlotArea) return FarPoint.Excel.PlotAreaType.XYZPlotArea;
        if (plotArea is RadarPlotArea) return FarPoint.Excel.PlotAreaType.RadarPlotArea;
        if (plotArea is PiePlotArea) return FarPoint.Excel.PlotAreaType.PiePlotArea;
        return FarPoint.Excel.PlotAreaType.EmptyPlotArea;
    }

    /// <summary>
    /// The chart title position (its top-left corner, fractions of the chart, the alignment offset
    /// taken off by the measured title size) and size; a position outside the chart becomes the
    /// top centre. True when the title overlays the plot area.
    /// </summary>
    public bool ExcelGetChartTitlePos(short sheetIndex, int chartIndex, out PointF position, out SizeF size)
    {
        position = new PointF();
        size = new SizeF();
        if (!this.ExcelGetChartTitle(sheetIndex, chartIndex))
        {
            return false;
        }
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        LabelArea labelArea = chart.Model.LabelAreas[0];
        if (labelArea.AlignmentX == 0 && labelArea.AlignmentY == 0)
        {
            position = labelArea.Location;
        }
        else
        {
            size = this.GetLabelAreaSize(chart, 0);
            position = new PointF(labelArea.Location.X - size.Width * labelArea.AlignmentX, labelArea.Location.Y - size.Height * labelArea.AlignmentY);
        }
        if (position.X < 0f || position.X >= 1f || position.Y < 0f || position.Y >= 1f)
        {
            position = new PointF(0.5f - size.Width * 0.5f, 0.03f);
        }
        return labelArea.Overlay;
    }

    /// <summary>
    /// The layout of the plot area of that kind read last: location and size as fractions of the
    /// chart; a plot area laid out by the file is manual.
    /// </summary>
    public bool ExcelSetPlotAreaLayout(short sheetIndex, int chartIndex, PointF location, SizeF size, bool visible, bool is3DPlotArea, FarPoint.Excel.PlotAreaType plotAreaType)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null)
        {
            return true;
        }
        for (int i = chart.Model.PlotAreas.Count - 1; i >= 0; i--)
        {
            PlotArea plotArea = chart.Model.PlotAreas[i];
            bool matches = (plotArea is YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea)
                || (plotArea is XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea)
                || (plotArea is XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea)
                || (plotArea is RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.RadarPlotArea)
                || (plotArea is PiePlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.PiePlotArea);
            if (matches)
            {
                if (size.Width > 0f && size.Height > 0f)
                {
                    plotArea.Location = location;
                    plotArea.Size = size;
                    plotArea.ManualLayout = true;
                }
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// The formula of the chart title, when its text comes from one that is not just the quoted
    /// title text: as the writer's formula tokens when <paramref name="createReader"/> is set,
    /// else as formula text (in Excel form when custom headers are saved). The results go out
    /// through the out parameters only; the return value is always false.
    /// </summary>
    public bool ExcelGetChartTitleFormula(short sheetIndex, int chartIndex, bool createReader, out string titleFormula, out System.IO.BinaryReader titleReader)
    {
        titleFormula = string.Empty;
        titleReader = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea labelArea = chart.Model.LabelAreas[0];
            SeriesDataField source = labelArea.TextDataSource as SeriesDataField;
            if (source != null && !string.IsNullOrEmpty(source.Formula))
            {
                string formula = source.Formula.Trim('"');
                string text = string.IsNullOrEmpty(labelArea.Text) ? string.Empty : labelArea.Text.Trim('"');
                if (!formula.Equals(text))
                {
                    if (createReader)
                    {
                        titleReader = this.CreateFormulaReader(sheetIndex, source.Formula);
                    }
                    else if (this.HasOptionBitTwo() || this.HasOptionBitFour())
                    {
                        FarPoint.CalcEngine.Expression expression = this.ParseDataSource(sheetIndex, source.Formula);
                        titleFormula = expression != null ? new FarPoint.Win.Spread.Model.Parser().Unparse(expression, 0, 0, false) : null;
                    }
                    else
                    {
                        titleFormula = source.Formula;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The writer's formula tokens of a data source formula, as a reader; null when nothing is
    /// parsed (the single-flag save), or for an error or array constant.
    /// </summary>
    private System.IO.BinaryReader CreateFormulaReader(short sheetIndex, string formula)
    {
        if (!this.IsSingleFlagClear())
        {
            return null;
        }
        FarPoint.CalcEngine.Expression expression = this.ParseDataSource(sheetIndex, formula);
        if (expression == null || expression is FarPoint.CalcEngine.ErrorExpression || expression is FarPoint.CalcEngine.ArrayExpression)
        {
            return null;
        }
        System.Collections.ArrayList tokens = this.biffWriter.ExcelGetCellFormula(sheetIndex, -1, -1, expression);
        if (tokens == null || tokens.Count != 1 || !(tokens[0] is byte[]) || ((byte[])tokens[0]).Length == 0)
        {
            return null;
        }
        return new System.IO.BinaryReader(new System.IO.MemoryStream((byte[])tokens[0]));
    }
}
