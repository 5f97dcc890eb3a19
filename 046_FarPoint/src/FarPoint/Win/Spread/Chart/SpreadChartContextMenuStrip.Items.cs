using System.Windows.Forms;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Spread.Chart
{
  public partial class SpreadChartContextMenuStrip
  {
    /// <summary>
    /// Fits the chart items of a menu to what is selected inside the chart. It serves this strip
    /// (after its items are built) and the chart menu of the shape editor, whose item set is
    /// smaller, so every item is looked up by name and a missing one is skipped.
    /// "FormatChart" gets the Tag OnItemClicked switches on (PlotArea, Legend, Label, Series or
    /// Axis; none formats the whole chart). "FormatDataLabel" shows for a selected series,
    /// "FormatDataPoint" for a selected point, "SetTotalPoint" for a point of a waterfall series
    /// (checked while the point is a total), and "Switch" offers the other view type.
    /// </summary>
    internal static void UpdateChartMenuItems(SpreadChart chart, ToolStripItemCollection items)
    {
      object selected = chart?.SelectedObject;
      SeriesInfo seriesInfo = selected as SeriesInfo;
      bool pointSelected = seriesInfo != null && seriesInfo.PointIndex >= 0;

      ToolStripItem formatChart = items["FormatChart"];
      if (formatChart != null)
      {
        string part = null;
        if (seriesInfo != null)
          part = "Series";
        else if (selected is AxisInfo)
          part = "Axis";
        else if (selected is PlotArea)
          part = "PlotArea";
        else if (selected is LegendArea)
          part = "Legend";
        else if (selected is LabelArea)
          part = "Label";
        formatChart.Tag = part;
      }

      ToolStripItem formatDataLabel = items["FormatDataLabel"];
      if (formatDataLabel != null)
        formatDataLabel.Visible = seriesInfo != null;

      ToolStripItem formatDataPoint = items["FormatDataPoint"];
      if (formatDataPoint != null)
        formatDataPoint.Visible = pointSelected;

      ToolStripItem setTotalPoint = items["SetTotalPoint"];
      if (setTotalPoint != null)
      {
        WaterfallSeries waterfall = pointSelected ? seriesInfo.Series as WaterfallSeries : null;
        setTotalPoint.Visible = waterfall != null;
        if (setTotalPoint is ToolStripMenuItem totalItem)
          totalItem.Checked = waterfall != null && waterfall.IsTotal(seriesInfo.PointIndex);
      }

      ToolStripItem switchItem = items["Switch"];
      if (switchItem != null && chart != null)
      {
        // Same choice as CreateChartMenuItems: a 3D chart is offered the 2D view and the other way
        // round; the Tag keeps the chart's current view type.
        bool twoD = chart.ViewType == ChartViewType.View3D;
        switchItem.Text = SpreadResources.ResourceStrings2.GetString(twoD ? "RalraNo.ChartContextMenu.2DView" : "RalraNo.ChartContextMenu.3DView");
        switchItem.Tag = chart.ViewType;
      }
    }

    /// <summary>Fits the items of this strip to the attached chart's selection.</summary>
    internal void UpdateContextMenuItems()
    {
      UpdateChartMenuItems(attachedChart, Items);
    }

    protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
    {
      // The selection inside the chart can change between two openings of the same strip.
      UpdateContextMenuItems();
      base.OnOpening(e);
    }

    protected virtual void OnFormatDataPointItemClicked(ToolStripItemClickedEventArgs e)
    {
      SeriesInfo info = (SeriesInfo)attachedChart.SelectedObject;
      using (Form form = CreateFormatDataPointForm(attachedChart.Model, attachedChart.ViewType, info.Series, info.PointIndex))
      {
        Cursor.Current = Cursors.Default;
        attachedChart.DisableTooltip();
        form.ShowDialog(SourceControl);
        attachedChart.EnableTooltip();
        ActivateOwnerForm();
      }
    }
  }
}
