/*
 * Builds the menu items the designer offers: the right-click menu of a tree node, the drop-down
 * list behind the toolbar Add button, and the right-click menu of whatever is selected in the
 * preview chart. Each entry point unwraps the chart object behind a node or selection with
 * ChartHelper.UnwrapChartObject and chooses items by its type. Items keep their target, a tree
 * node or a chart object, in Tag and are wired to click handlers on the owning Designer, which
 * read Tag back to find what to act on. Icons are taken from the designer's _defaultImageList by
 * index, so that list must be loaded before any menu is built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
  public partial class Designer : Form
  {
    /// <summary>
    /// Holds no state apart from the back-reference to the Designer, through which it reaches the
    /// designer's private image list, view type, selection checks and click handlers, so a menu can
    /// be rebuilt at any time without clearing anything first.
    /// </summary>
    private class MenuBuilder
    {
      /// <summary>
      /// The owning form; the image, enabled state and click handler of each item come from it.
      /// </summary>
      private Designer _designer;

      /// <summary>
      /// Default Constructor of MenuBuilder
      /// </summary>
      public MenuBuilder(Designer designer)
      {
        this._designer = designer;
      }

      /// <summary>
      /// Gets the appropriate context menu strip for the given node.
      /// </summary>
      /// <param name="node">The node for which we need context menu.</param>
      /// <returns></returns>
      internal ContextMenuStrip BuildContextMenu(TreeNode node)
      {
        //Switching context menu depends on selected Tree Node status.
        object nd = ChartHelper.UnwrapChartObject(node.Tag);
        // A fresh strip is made on each call; the tree's right-click and keyboard handlers call
        // this every time and show the result at once.
        ContextMenuStrip cms = new ContextMenuStrip();
        // If the node's object matches no branch below, this list stays empty and an empty strip
        // is returned rather than null.
        List<ToolStripItem> arrToolStripItem = new List<ToolStripItem>();

        //-----Level 1-Plot Area, Legend Area, Title Area-----
        if (nd is PlotAreaCollection)
        {
          // All eight plot area entries go to AddPlotAreaMenuItem_Click, which passes the clicked
          // item's text to ChartHelper.CreatePlotArea, so the displayed text doubles as the kind
          // name.
          arrToolStripItem = this.CreatePlotAreaItems(node);
        }

        else if (nd is LightCollection)
        {
          // The right-click menu uses the "new light" texts, while the Add button uses
          // CreateLightItems with the plain light names; both route to AddLightMenuItem_Click,
          // which hands the item text to ChartHelper.CreateLightByName.
          arrToolStripItem = this.CreateNewLightItems(node);
        }

        else if (nd is LabelAreaCollection)
        {
          arrToolStripItem = this.CreateLabelAreaItems(node);
        }

        else if (nd is LegendAreaCollection)
        {
          arrToolStripItem = this.CreateLegendAreaItems(node);
        }

        //-----Level 2-----
        //-----Area Properties-----
        else if (nd is PlotArea)
        {
          // A plot area node gets its addable series kinds first; the format and remove entries
          // follow, each set off by a separator.
          arrToolStripItem = this.CreateSeriesItems(node);

          #region Properties Menu for PlotArea
          arrToolStripItem.Add(new ToolStripSeparator());
          // The tag is the tree node itself, not the plot area; FormatMenuItem_Click unwraps
          // node.Tag, and for series and axes it also looks at the node's parents.
          arrToolStripItem.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, node, Resources.FormatPlotArea));
          arrToolStripItem.Add(new ToolStripSeparator());
          arrToolStripItem.Add(this.CreateRemoveItem(this._designer.RemoveMenuItem_Click, node));
          #endregion
        }

        else if (nd is global::FarPoint.Win.Chart.ValueAxisCollection
          || nd is global::FarPoint.Win.Chart.PolarRadiusAxisCollection
          || nd is global::FarPoint.Win.Chart.RadarValueAxisCollection)
        {
          //-----Level 3-----
          //-----Axis Collections-----
          arrToolStripItem = this.CreateAxisItems(node);
        }

        //-----Level 4-----
        //-----Value Axis-----
        //-----Category Axis----- 
        else if (nd is global::FarPoint.Win.Chart.ValueAxis
          || nd is global::FarPoint.Win.Chart.IndexAxis
          || nd is global::FarPoint.Win.Chart.PolarRadiusAxis
          || nd is global::FarPoint.Win.Chart.RadarValueAxis)
        {
          // Every axis node starts with a "new stripe" entry; the Format Axis entry is inserted
          // after it further down.
          arrToolStripItem = this.CreateStripeItems(node);

          // Axes held in an axis collection can be removed.
          TreeNode parentTV = node.Parent;
          // The parent's type is compared exactly. An index axis placed straight under a plot area
          // node, such as a Y plot area's X or Z axis, has the plot area as parent and so gets no
          // Remove entry.
          if ((ChartHelper.UnwrapChartObject(parentTV.Tag).GetType() == typeof(ValueAxisCollection))
            || (ChartHelper.UnwrapChartObject(parentTV.Tag).GetType() == typeof(PolarRadiusAxisCollection))
            || (ChartHelper.UnwrapChartObject(parentTV.Tag).GetType() == typeof(RadarValueAxisCollection)))
          {
            arrToolStripItem.Add(new ToolStripSeparator());
            arrToolStripItem.Add(this.CreateRemoveItem(this._designer.RemoveMenuItem_Click, node));
          }
        }

        //-----Level 2-----
        //-----Series, areas, stripes and lights-----
        else if (nd is FarPoint.Win.Chart.Series
          || nd is global::FarPoint.Win.Chart.LabelArea
          || nd is global::FarPoint.Win.Chart.LegendArea
          || nd is global::FarPoint.Win.Chart.Stripe
          || nd is global::FarPoint.Win.Chart.Light)
        {
          //-----Chart Values Editor-----
          if (nd is global::FarPoint.Win.Chart.Series)
          {
            // Mix series skip this block, so their menu holds only the Remove entry added below.
            if (!(nd is global::FarPoint.Win.Chart.IMixSeries))
            {
              // Plain series get data-point editing plus series and data-label formatting;
              // composite series get a single entry for adding a child series instead.
              if (!(nd is ICompositeSeries))
              {
                // The item's Enabled comes from CanEditDataPoint, which inspects the tree's
                // current selection; the right-click handler selects the clicked node first so the
                // two agree.
                arrToolStripItem.Add(this.CreateEditDataPointItem(this._designer.EditDataPointsMenuItem_Click, node));
                arrToolStripItem.Add(new ToolStripSeparator());
                arrToolStripItem.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, node, Resources.FormatSeries));
                // Surface series get no data-labels entry; CreateSeriesFormatItems applies the
                // same rule for the preview chart's own menu.
                if (!(nd is FarPoint.Win.Chart.XYZSurfaceSeries))
                {
                  arrToolStripItem.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, node, Resources.FormatDataLabels));
                }
                arrToolStripItem.Add(new ToolStripSeparator());
              }
              else
              {
                // For a composite type that CreateAddChildSeriesItem does not list, the returned
                // item has no text, handler, tag or image.
                arrToolStripItem.Add(this.CreateAddChildSeriesItem(nd, node));
                arrToolStripItem.Add(new ToolStripSeparator());
              }
            }
          }

          //-----LabelArea and Legend Case-----
          else if (nd is global::FarPoint.Win.Chart.LabelArea
            || nd is global::FarPoint.Win.Chart.LegendArea)
          {
            // Label areas and legend areas share this branch; the format text is chosen by
            // comparing the object's exact type with LabelArea.
            arrToolStripItem.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, node, nd.GetType() == typeof(global::FarPoint.Win.Chart.LabelArea) ? Resources.FormatLabelArea : Resources.FormatLegendArea));
            arrToolStripItem.Add(new ToolStripSeparator());
          }

          // Every series, label area, legend area, stripe and light reaching this branch ends with
          // Remove, whose Enabled comes from CanDeleteSelected.
          arrToolStripItem.Add(this.CreateRemoveItem(this._designer.RemoveMenuItem_Click, node));
        }
        else if (nd is global::FarPoint.Win.Chart.ChartModel)
        {
          // The model root node offers only chart-area formatting.
          arrToolStripItem.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, node, Resources.FormatChartArea));
        }

        // Runs after the chain for any Axis. Inserting at position 1 puts Format Axis right after
        // the "new stripe" entry; for example a Y value axis inside a collection goes from [New
        // stripe, separator, Remove] to [New stripe, Format axis, separator, Remove]. An axis that
        // matched no branch above starts with an empty list and gets just the format entry.
        if (nd is FarPoint.Win.Chart.Axis)
        {
          if (arrToolStripItem.Count > 0)
          {
            arrToolStripItem.Insert(1, this.CreateFormatItem(this._designer.FormatMenuItem_Click, node, Resources.FormatAxis));
          }
          else
          {
            arrToolStripItem.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, node, Resources.FormatAxis));
          }
        }
        cms.Items.AddRange(arrToolStripItem.ToArray());
        return cms;
      }


      /// <summary>
      /// Every plot area kind uses the same handler and the same image index; only the text
      /// differs, and that text is what AddPlotAreaMenuItem_Click passes on as the kind.
      /// </summary>
      private List<ToolStripItem> CreatePlotAreaItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        this.AddMenuItem(items, node, Resources.YPlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);
        this.AddMenuItem(items, node, Resources.XYPlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);
        this.AddMenuItem(items, node, Resources.XYZPlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);
        this.AddMenuItem(items, node, Resources.PiePlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);
        this.AddMenuItem(items, node, Resources.SunburstPlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);
        this.AddMenuItem(items, node, Resources.PolarPlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);
        this.AddMenuItem(items, node, Resources.RadarPlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);
        this.AddMenuItem(items, node, Resources.TreeMapPlotArea, new EventHandler(this._designer.AddPlotAreaMenuItem_Click), 34);

        return items;
      }

      /// <summary>
      /// Used for the Add button's drop-down under a lights node; it builds the two light entries
      /// inline with the plain light names rather than the context-menu texts that
      /// CreateNewLightItems uses.
      /// </summary>
      private List<ToolStripItem> CreateLightItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        ToolStripItem newItem = new ToolStripMenuItem();
        newItem.Text = Resources.DirectionalLight;
        newItem.Click += new EventHandler(this._designer.AddLightMenuItem_Click);
        newItem.Tag = node;
        newItem.Image = this._designer._defaultImageList.Images[38];
        items.Add(newItem);

        newItem = new ToolStripMenuItem();
        newItem.Text = Resources.PositionalLight;
        newItem.Click += new EventHandler(this._designer.AddLightMenuItem_Click);
        newItem.Tag = node;
        newItem.Image = this._designer._defaultImageList.Images[39];
        items.Add(newItem);

        return items;
      }

      /// <summary>
      /// Each composite kind maps to the one child kind it can take: both bar composites take a
      /// bar, the stacked line, area and point composites take their own kind, and the box-whisker
      /// cluster takes a box-whisker. The item goes to AddSeriesMenuItem_Click, which passes the
      /// composite held by the node and the item text to ChartHelper.CreateSeries.
      /// </summary>
      private ToolStripItem CreateAddChildSeriesItem(object series, TreeNode node)
      {
        ToolStripItem newItem = new ToolStripMenuItem();
        if (series is FarPoint.Win.Chart.ClusteredBarSeries)
        {
          newItem.Text = Resources.BarChart;
          newItem.Click += new EventHandler(this._designer.AddSeriesMenuItem_Click);
          newItem.Tag = node;
          newItem.Image = this._designer._defaultImageList.Images[19];
        }
        else if (series is FarPoint.Win.Chart.StackedBarSeries)
        {
          newItem.Text = Resources.BarChart;
          newItem.Click += new EventHandler(this._designer.AddSeriesMenuItem_Click);
          newItem.Tag = node;
          newItem.Image = this._designer._defaultImageList.Images[19];
        }
        else if (series is FarPoint.Win.Chart.StackedLineSeries)
        {
          newItem.Text = Resources.LineChart;
          newItem.Click += new EventHandler(this._designer.AddSeriesMenuItem_Click);
          newItem.Tag = node;
          newItem.Image = this._designer._defaultImageList.Images[11];
        }
        else if (series is FarPoint.Win.Chart.StackedAreaSeries)
        {
          newItem.Text = Resources.AreaChart;
          newItem.Click += new EventHandler(this._designer.AddSeriesMenuItem_Click);
          newItem.Tag = node;
          newItem.Image = this._designer._defaultImageList.Images[18];
        }
        else if (series is FarPoint.Win.Chart.StackedPointSeries)
        {
          newItem.Text = Resources.PointChart;
          newItem.Click += new EventHandler(this._designer.AddSeriesMenuItem_Click);
          newItem.Tag = node;
          newItem.Image = this._designer._defaultImageList.Images[13];
        }
        else if (series is ClusteredBoxWhiskerSeries)
        {
          newItem.Text = Resources.BoxWhiskerChart;
          newItem.Click += new EventHandler(this._designer.AddSeriesMenuItem_Click);
          newItem.Tag = node;
          newItem.Image = this._designer._defaultImageList.Images[42];
        }
        return newItem;
      }

      /// <summary>
      /// Tagged with the tree node; EditDataPointsMenuItem_Click unwraps the tag to reach the
      /// series.
      /// </summary>
      private ToolStripItem CreateEditDataPointItem(EventHandler handler, System.Windows.Forms.TreeNode node)
      {
        ToolStripItem newItem = new ToolStripMenuItem();
        newItem.Text = Resources.EditPointData;
        newItem.Click += new EventHandler(handler);
        newItem.Tag = node;
        newItem.Image = this._designer._defaultImageList.Images[33];
        newItem.Enabled = this._designer.CanEditDataPoint();
        return newItem;
      }

      /// <summary>
      /// Enabled reflects CanDeleteSelected, which is false for histogram bar and line series and
      /// for value axes that a histogram is bound to.
      /// </summary>
      private ToolStripItem CreateRemoveItem(EventHandler handler, System.Windows.Forms.TreeNode node)
      {
        ToolStripItem newItem = new ToolStripMenuItem();
        newItem.Text = Resources.ContextMenuTextRemove;
        newItem.Click += new EventHandler(handler);
        newItem.Tag = node;
        newItem.Image = this._designer._defaultImageList.Images[23];
        newItem.Enabled = this._designer.CanDeleteSelected();
        return newItem;
      }

      /// <summary>
      /// The tag may be a tree node, from tree menus, or a chart object such as the model, a
      /// SeriesInfo or an AxisInfo, from the chart menu; FormatMenuItem_Click accepts both. The
      /// text matters as well: that handler compares it with the data-labels text to choose between
      /// the series and data-label dialogs.
      /// </summary>
      private ToolStripItem CreateFormatItem(EventHandler handler, object tag, string text)
      {
        ToolStripItem newItem = new ToolStripMenuItem();
        newItem.Text = text;
        newItem.Click += new EventHandler(handler);
        newItem.Tag = tag;

        // Data label items get their own image.
        if (text == Resources.FormatDataLabels)
        {
          newItem.Image = this._designer._defaultImageList.Images[36];
        }
        else
        {
          newItem.Image = this._designer._defaultImageList.Images[35];
        }
        return newItem;
      }

      /// <summary>
      /// A label-area collection has a single addable kind, so the list has one entry.
      /// </summary>
      private List<ToolStripItem> CreateLabelAreaItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        this.AddMenuItem(items, node, Resources.ContextMenuTextLabelArea, new EventHandler(this._designer.AddLabelAreaMenuItem_Click), 1);

        return items;
      }

      /// <summary>
      /// Same shape as the label-area list, for legend areas.
      /// </summary>
      private List<ToolStripItem> CreateLegendAreaItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        this.AddMenuItem(items, node, Resources.ContextMenuTextLegendArea, new EventHandler(this._designer.AddLegendAreaMenuItem_Click), 2);

        return items;
      }

      /// <summary>
      /// One entry that opens the stripe dialog, through AddStripeMenuItem_Click, for the axis held
      /// by the node.
      /// </summary>
      private List<ToolStripItem> CreateStripeItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        this.AddMenuItem(items, node, Resources.ContextMenuTextNewStripe, new EventHandler(this._designer.AddStripeMenuItem_Click), 25);

        return items;
      }

      /// <summary>
      /// One entry that appends a new axis, through AddAxisMenuItem_Click, to the collection held
      /// by the node.
      /// </summary>
      private List<ToolStripItem> CreateAxisItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        this.AddMenuItem(items, node, Resources.ContextMenuTextNewAxis, new EventHandler(this._designer.AddAxisMenuItem_Click), 7);

        return items;
      }

      /// <summary>
      /// The cast assumes the node wraps a PlotArea; both callers check that before calling. Plot
      /// area types are compared exactly, so any other type yields an empty list. Each entry's text
      /// is the series kind later given to ChartHelper.CreateSeries, and its image index is the one
      /// GetSeriesImageIndex returns for that kind, so a new series node shows the same icon as the
      /// entry that made it.
      /// </summary>
      private List<ToolStripItem> CreateSeriesItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        FarPoint.Win.Chart.PlotArea psa = (FarPoint.Win.Chart.PlotArea)ChartHelper.UnwrapChartObject(node.Tag);
        EventHandler eventHandler = new EventHandler(this._designer.AddSeriesMenuItem_Click);
        if (psa.GetType() == typeof(FarPoint.Win.Chart.YPlotArea))
        {
          this.AddMenuItem(items, node, Resources.LineChart, eventHandler, 11);
          this.AddMenuItem(items, node, Resources.StackedLineChart, eventHandler, 16);
          this.AddMenuItem(items, node, Resources.PointChart, eventHandler, 13);
          this.AddMenuItem(items, node, Resources.StackedPointChart, eventHandler, 17);
          this.AddMenuItem(items, node, Resources.BarChart, eventHandler, 19);
          this.AddMenuItem(items, node, Resources.ClusteredBarChart, eventHandler, 21);
          this.AddMenuItem(items, node, Resources.StackedBarChart, eventHandler, 15);
          this.AddMenuItem(items, node, Resources.HighLowBarChart, eventHandler, 9);
          this.AddMenuItem(items, node, Resources.HighLowCloseChart, eventHandler, 10);
          this.AddMenuItem(items, node, Resources.OpenHighLowCloseChart, eventHandler, 12);
          this.AddMenuItem(items, node, Resources.CandleStickChart, eventHandler, 20);
          this.AddMenuItem(items, node, Resources.AreaChart, eventHandler, 18);
          this.AddMenuItem(items, node, Resources.StackedAreaChart, eventHandler, 14);
          this.AddMenuItem(items, node, Resources.HighLowAreaChart, eventHandler, 8);
          this.AddMenuItem(items, node, Resources.ClusterdBoxWhiskerChart, eventHandler, 42);
          this.AddMenuItem(items, node, Resources.FunnelChart, eventHandler, 43);
          this.AddMenuItem(items, node, Resources.HistogramChart, eventHandler, 45);
          this.AddMenuItem(items, node, Resources.ParetoChart, eventHandler, 44);
          this.AddMenuItem(items, node, Resources.WaterfallChart, eventHandler, 46);
        }
        else if (psa.GetType() == typeof(FarPoint.Win.Chart.XYPlotArea))
        {
          // xy-plot area exists.
          this.AddMenuItem(items, node, Resources.PointChart, eventHandler, 13);
          this.AddMenuItem(items, node, Resources.LineChart, eventHandler, 11);
          this.AddMenuItem(items, node, Resources.BubbleChart, eventHandler, 22);
        }
        else if (psa.GetType() == typeof(FarPoint.Win.Chart.XYZPlotArea))
        {
          this.AddMenuItem(items, node, Resources.PointChart, eventHandler, 13);
          this.AddMenuItem(items, node, Resources.LineChart, eventHandler, 11);
          // The surface kind is offered only in 3D view; switching view calls UpdateAddMenu again,
          // so the Add list follows the change.
          if (this._designer._viewType == ChartViewType.View3D)
          {
            this.AddMenuItem(items, node, Resources.SurfaceChart, eventHandler, 40);
          }
        }
        else if (psa.GetType() == typeof(FarPoint.Win.Chart.PiePlotArea))
        {
          // pie plot area exists.
          this.AddMenuItem(items, node, Resources.PieChart, eventHandler, 32);
        }
        else if (psa.GetType() == typeof(FarPoint.Win.Chart.PolarPlotArea))
        {
          // add polar series to strip.
          this.AddMenuItem(items, node, Resources.PointChart, eventHandler, 29);
          // Polar and radar areas reuse the generic point, line and area texts but with their own
          // image indices.
          this.AddMenuItem(items, node, Resources.LineChart, eventHandler, 28);
          this.AddMenuItem(items, node, Resources.AreaChart, eventHandler, 27);
        }
        else if (psa.GetType() == typeof(FarPoint.Win.Chart.RadarPlotArea))
        {
          // add radar series to strip
          this.AddMenuItem(items, node, Resources.PointChart, eventHandler, 26);
          this.AddMenuItem(items, node, Resources.LineChart, eventHandler, 30);
          this.AddMenuItem(items, node, Resources.AreaChart, eventHandler, 31);
        }
        else if (psa.GetType() == typeof(FarPoint.Win.Chart.SunburstPlotArea))
        {
          this.AddMenuItem(items, node, Resources.SunburstChart, eventHandler, 47);
        }
        else if (psa.GetType() == typeof(FarPoint.Win.Chart.TreemapPlotArea))
        {
          this.AddMenuItem(items, node, Resources.TreeMapChart, eventHandler, 41);
        }
        return items;
      }

      /// <summary>
      /// The right-click counterpart of CreateLightItems: same handler and images, different texts.
      /// </summary>
      private List<ToolStripItem> CreateNewLightItems(System.Windows.Forms.TreeNode node)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();
        this.AddMenuItem(items, node, Resources.ContextMenuTextNewDirectionalLight, new EventHandler(this._designer.AddLightMenuItem_Click), 38);
        this.AddMenuItem(items, node, Resources.ContextMenuTextNewPositionalLight, new EventHandler(this._designer.AddLightMenuItem_Click), 39);

        return items;
      }

      /// <summary>
      /// Shared by the list builders for area, axis, stripe, light and series kinds; the handler is
      /// attached as given and the tag is stored as it is.
      /// </summary>
      private void AddMenuItem(List<ToolStripItem> items, object tag, string text, EventHandler handler, int imageIndex)
      {
        ToolStripItem newItem = new ToolStripMenuItem();
        newItem.Text = text;
        newItem.Click += handler;
        newItem.Tag = tag;
        newItem.Image = this._designer._defaultImageList.Images[imageIndex];
        items.Add(newItem);
      }

      /// <summary>
      /// For a whole series selected in the preview chart. The SeriesInfo itself becomes the tag,
      /// so FormatMenuItem_Click reads the series and its group from it rather than from a tree
      /// node.
      /// </summary>
      private ToolStripItem[] CreateSeriesFormatItems(global::FarPoint.Win.Chart.SeriesInfo seriesInfo)
      {
        List<ToolStripItem> items = new List<ToolStripItem>();

        items.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, seriesInfo, Resources.FormatSeries));
        if (!(seriesInfo.Series is global::FarPoint.Win.Chart.XYZSurfaceSeries))
        {
          items.Add(this.CreateFormatItem(this._designer.FormatMenuItem_Click, seriesInfo, Resources.FormatDataLabels));
        }
        return items.ToArray();
      }

      /// <summary>
      /// Returns null for surface series so they get no data-point entry; GetContextMenuItems skips
      /// a null result.
      /// </summary>
      private ToolStripItem CreateDataPointFormatItem(global::FarPoint.Win.Chart.SeriesInfo seriesInfo)
      {
        if (seriesInfo.Series != null && seriesInfo.Series is FarPoint.Win.Chart.XYZSurfaceSeries)
        {
          return null;
        }

        return this.CreateFormatItem(this._designer.FormatMenuItem_Click, seriesInfo, Resources.FormatDataPoint);
      }

      /// <summary>
      /// Gets the items of the Add button for the specific tree node.
      /// </summary>
      /// <param name="node">The selected TreeNode.</param>
      /// <returns>The items that can be added to the node.</returns>
      internal List<ToolStripItem> GetMenuItemsFor(System.Windows.Forms.TreeNode node)
      {
        // Feeds the Add split button's drop-down. Unlike BuildContextMenu it offers only
        // additions, no format or remove entries, and it compares axis collections and axes by
        // exact type.
        object obj = ChartHelper.UnwrapChartObject(node.Tag);
        List<ToolStripItem> arrToolStripItem = new List<ToolStripItem>() { };

        //-----Level 1-PlotArea, Legend Area-----
        if (obj is PlotAreaCollection)
        {
          arrToolStripItem = this._designer._menuBuilder.CreatePlotAreaItems(node);
        }

        else if (obj is LabelAreaCollection)
        {
          arrToolStripItem = this._designer._menuBuilder.CreateLabelAreaItems(node);
        }

        else if (obj is LegendAreaCollection)
        {
          arrToolStripItem = this.CreateLegendAreaItems(node);
        }

        else if (obj is PlotArea)
        {
          arrToolStripItem = this.CreateSeriesItems(node);
        }

        else if (obj.GetType() == typeof(ValueAxisCollection)
          || obj.GetType() == typeof(PolarRadiusAxisCollection)
          || obj.GetType() == typeof(RadarValueAxisCollection))
        {
          arrToolStripItem = this.CreateAxisItems(node);
        }

        //-----Level 4-----
        //-----Value Axis-----
        //-----Category Axis-----
        else if (obj.GetType() == typeof(ValueAxis)
          || obj.GetType() == typeof(IndexAxis)
          || obj.GetType() == typeof(PolarRadiusAxis)
          || obj.GetType() == typeof(RadarValueAxis))
        {
          arrToolStripItem = this.CreateStripeItems(node);
        }

        // composite series can get child series.
        else if (obj is ClusteredBarSeries
          || obj is StackedBarSeries
          || obj is StackedLineSeries
          || obj is StackedAreaSeries
          || obj is StackedPointSeries
          || obj is ClusteredBoxWhiskerSeries)
        {
          // A composite series node offers exactly one addition, its child kind.
          arrToolStripItem.Add(this.CreateAddChildSeriesItem(obj, node));
        }

        else if (obj is LightCollection)
        {
          arrToolStripItem = this.CreateLightItems(node);
        }

        return arrToolStripItem;
      }

      /// <summary>
      /// Gets the context menu strip for the given object.
      /// </summary>
      /// <param name="selected">The object to for which we need context menu.</param>
      /// <returns>SpecificContextMenu For specific item.</returns>
      internal ToolStripItem[] GetContextMenuItems(object selected)
      {
        // Builds the preview chart's right-click items from its SelectedObject. The result may be
        // empty; ContextMenuStrip_Opening shows the menu only when at least one item was produced.
        List<ToolStripItem> arrToolStripItem = new List<ToolStripItem>();

        if (selected == null)
        {
          // Nothing selected on the chart means the chart area itself: the item's tag is the
          // model, which FormatMenuItem_Click sends to the chart-area dialog.
          ToolStripItem newItem = CreateFormatItem(_designer.FormatMenuItem_Click, _designer._designChart.Model, Resources.FormatChartArea);
          if (newItem != null)
          {
            arrToolStripItem.Add(newItem);
          }
        }
        //-----Selection Object-----
        else if (selected != null)
        {
          //-----Selection Object Properties-----
          if (selected is SeriesInfo)
          {
            SeriesInfo s = selected as SeriesInfo;
            if (s.Series != null) // s is null if, for instance, the model is empty.
            {
              // PointIndex -1 marks a whole series; any other value marks one data point of it,
              // which gets a single data-point format entry.
              if (s.PointIndex == -1)
              {
                ToolStripItem[] menus = this.CreateSeriesFormatItems(s);
                foreach (ToolStripItem menu in menus)
                {
                  arrToolStripItem.Add(menu);
                }
              }
              else
              {
                ToolStripItem menuItem = this.CreateDataPointFormatItem(s);
                if (menuItem != null)
                {
                  arrToolStripItem.Add(menuItem);
                }
              }
            }
          }
          else if (selected is global::FarPoint.Win.Chart.AxisInfo)
          {
            // The AxisInfo becomes the tag so FormatMenuItem_Click can read its axis type for the
            // dialog.
            global::FarPoint.Win.Chart.AxisInfo axisInfo = (global::FarPoint.Win.Chart.AxisInfo)selected;
            string text = Resources.FormatAxis;
            // With an empty format text resource the axis gets no entry.
            if (!string.IsNullOrEmpty(text))
            {
              ToolStripItem newItem = CreateFormatItem(_designer.FormatMenuItem_Click, axisInfo, text);
              if (newItem != null)
              {
                arrToolStripItem.Add(newItem);
              }
            }
          }
          else
          {
            // For other selections the text is picked by area kind; an object that is none of
            // these leaves menuText empty and produces no entry, so an empty array is returned.
            string menuText = string.Empty;

            //-----Menu-Properties-----
            #region Properties Menu
            if (selected is global::FarPoint.Win.Chart.LabelArea)
            {
              menuText = Resources.FormatLabelArea;
            }
            else if (selected is global::FarPoint.Win.Chart.LegendArea)
            {
              menuText = Resources.FormatLegendArea;
            }
            else if (selected is global::FarPoint.Win.Chart.PlotArea)
            {
              menuText = Resources.FormatPlotArea;
            }
            if (!string.IsNullOrEmpty(menuText))
            {
              ToolStripItem newItem = CreateFormatItem(_designer.FormatMenuItem_Click, selected, menuText);
              if (newItem != null)
              {
                arrToolStripItem.Add(newItem);
              }
            }
            #endregion
          }
        }
        return arrToolStripItem.ToArray();
      }
    }
  }
}
