/*
 * Builds and maintains the designer's tree view as a mirror of the chart model. RebuildTree
 * discards every node and recreates a fixed shape: a model root whose first three children are the
 * plot area, label area and legend area collections, and under each plot area node its series,
 * then a Lights node, then its axis nodes. Each node's Tag holds the model object it stands for,
 * axes wrapped in an AxisBinding with their kind, and lookups compare
 * ChartHelper.UnwrapChartObject(Tag) by reference. SyncTree later reconciles an existing tree with
 * the model without rebuilding it: it adds missing nodes, reorders them like the model and removes
 * nodes whose objects are gone, finding children by position and so depending on that fixed shape.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
  public partial class Designer : Form
  {
    /// <summary>
    /// The helper class containing logic for the TreeView control.
    /// </summary>
    private class TreeBuilder
    {
      /// <summary>
      /// Owning form; supplies Model and the handlers attached to objects of new nodes.
      /// </summary>
      private Designer _designer;

      /// <summary>
      /// The default constructor for a TreeBuilder.
      /// </summary>
      /// <param name="designer">The parent Form; used to call events</param>
      public TreeBuilder(Designer designer)
      {
        this._designer = designer;
      }

      /// <summary>
      /// Discards every node and rebuilds from Model, so any expansion or selection the user had is
      /// lost; the Model setter and OnFormLoad reselect the root afterwards.
      /// </summary>
      public void RebuildTree(global::System.Windows.Forms.TreeView treeView)
      {
        treeView.Nodes.Clear();

        // The model root and the three area-collection nodes are created in a fixed order;
        // SyncTree later reads them back as Nodes[0] and its children 0, 1 and 2.
        TreeNode cmRoot = new TreeNode(Resources.TreeNodeChartModel, 4, 4);
        cmRoot.Tag = _designer.Model;
        treeView.Nodes.Add(cmRoot);

        // handles area nodes
        TreeNode pareaRoot = new TreeNode(Resources.TreeNodePlotAreas, 5, 5);
        // Collection nodes are tagged with the collection object itself, so FindNode can locate
        // them, as AddLabelArea and the undo handlers do.
        pareaRoot.Tag = _designer.Model.PlotAreas;
        cmRoot.Nodes.Add(pareaRoot);

        TreeNode labelRoot = new TreeNode(Resources.TreeNodeLabelAreas, 5, 5);
        labelRoot.Tag = _designer.Model.LabelAreas;
        cmRoot.Nodes.Add(labelRoot);

        TreeNode legRoot = new TreeNode(Resources.TreeNodeLegendAreas, 5, 5);
        legRoot.Tag = _designer.Model.LegendAreas;
        cmRoot.Nodes.Add(legRoot);

        //Add children in area collection
        foreach (PlotArea p in _designer.Model.PlotAreas)
        {
          AddPlotAreaNode(pareaRoot, p);
        }

        foreach (LabelArea la in _designer.Model.LabelAreas)
        {
          AddLabelAreaNode(labelRoot, la);
        }

        foreach (LegendArea lg in _designer.Model.LegendAreas)
        {
          AddLegendAreaNode(legRoot, lg);
        }

        // Every node starts expanded.
        treeView.ExpandAll();
      }

      public void AddLegendAreaNode(System.Windows.Forms.TreeNode parentNode, LegendArea legendArea)
      {
        InsertLegendAreaNode(parentNode, legendArea, -1);
      }

      public void InsertLegendAreaNode(TreeNode parentNode, global::FarPoint.Win.Chart.LegendArea legendArea, int index)
      {
        // The caption is built from LegendAreaId; SyncTree and LegendAreaChanged rebuild it the
        // same way when the id changes.
        TreeNode legendNode = new TreeNode(Resources.ContextMenuTextLegendArea + " " + legendArea.LegendAreaId.ToString(CultureInfo.CurrentCulture), 2, 2);
        legendNode.Tag = legendArea;
        // With no parent node nothing is inserted and no handler is attached.
        if (parentNode == null)
        {
          return;
        }

        // Index -1 appends; any other value inserts at that position, as when an undone delete
        // puts an area back in its old place.
        if (index == -1)
        {
          parentNode.Nodes.Add(legendNode);
        }
        else
        {
          parentNode.Nodes.Insert(index, legendNode);
        }
        // Removing before adding keeps exactly one subscription even when the same area is
        // inserted again, for example by AddLegendArea, which already attached the handler, or
        // after an undo.
        legendArea.Changed -= _designer.LegendAreaChanged;
        legendArea.Changed += _designer.LegendAreaChanged;
      }

      public void AddLabelAreaNode(TreeNode parentNode, LabelArea labelArea)
      {
        InsertLabelAreaNode(parentNode, labelArea, -1);
      }

      public void InsertLabelAreaNode(TreeNode parentNode, LabelArea labelArea, int index)
      {
        // Label-area nodes show the area's Text; PropertyGrid_PropertyValueChanged and SyncTree
        // refresh it when the text changes.
        TreeNode labelNode = new TreeNode(Resources.ContextMenuTextLabelArea + ": " + labelArea.Text, 1, 1);
        labelNode.Tag = labelArea;
        if (parentNode == null)
        {
          return;
        }

        if (index == -1)
        {
          parentNode.Nodes.Add(labelNode);
        }
        else
        {
          parentNode.Nodes.Insert(index, labelNode);
        }
      }

      public void AddPlotAreaNode(global::System.Windows.Forms.TreeNode parentNode, PlotArea plotArea)
      {
        InsertPlotAreaNode(parentNode, plotArea, -1);
      }

      /// <summary>
      /// The plot area node is placed first and then filled: the Lights node is appended, series
      /// are inserted ahead of it, and axis nodes are appended last, giving the order series,
      /// Lights, axes that SyncPlotAreaNode depends on.
      /// </summary>
      public void InsertPlotAreaNode(TreeNode parentNode, PlotArea plotArea, int index)
      {
        // Caption from ChartResourceMaps by exact plot area type, falling back to the type name.
        TreeNode plotNode = new TreeNode(GetPlotAreaName(plotArea.GetType()), 24, 24);
        plotNode.Tag = plotArea;
        if (parentNode == null)
        {
          return;
        }

        if (index == -1)
        {
          parentNode.Nodes.Add(plotNode);
        }
        else
        {
          parentNode.Nodes.Insert(index, plotNode);
        }

        AddLightsNode(plotNode, plotArea);

        // Each series goes through InsertSeriesNode's search, which lands it before the Lights
        // node already present.
        foreach (Series ser in plotArea.Series)
        {
          AddSeriesNode(plotNode, ser);
        }
        // Plot area types that AddAxesNodes does not list, such as pie, get no axis nodes.
        AddAxesNodes(plotNode, plotArea);
      }

      internal void AddLightNode(TreeNode parentNode, Light light)
      {
        InsertLightNode(parentNode, light, -1);
      }

      /// <summary>
      /// Adds a light node to the specified TreeNode with the given index.
      /// </summary>
      /// <param name="parentNode">The node to add the specified node to</param>
      /// <param name="light">The node information to be added to the parent node</param>
      /// <param name="index">Optional index of node insertion location</param>
      private void InsertLightNode(TreeNode parentNode, Light light, int index)
      {
        // The light's kind decides caption and image; index -1 appends.
        TreeNode lightNode = null;
        if (light is PositionalLight)
        {
          lightNode = new TreeNode(Resources.PositionalLight, 39, 39);
        }
        else if (light is DirectionalLight)
        {
          lightNode = new TreeNode(Resources.DirectionalLight, 38, 38);
        }

        lightNode.Tag = light;
        if (index == -1)
        {
          parentNode.Nodes.Add(lightNode);
        }
        else
        {
          parentNode.Nodes.Insert(index, lightNode);
        }
      }

      /// <summary>
      /// Adds the lights node of a plot area to the tree view.
      /// </summary>
      /// <param name="plotNode">The plot area node to add the lights node to.</param> 
      public void AddLightsNode(global::System.Windows.Forms.TreeNode plotNode, PlotArea plotArea)
      {
        // The Lights node is added even when there are no lights, because SyncPlotAreaNode expects
        // it right after the series.
        TreeNode parentNode = new TreeNode(Resources.Lights, 37, 37);
        parentNode.Tag = plotArea.Lights;
        plotNode.Nodes.Add(parentNode);

        foreach (Light l in plotArea.Lights)
        {
          AddLightNode(parentNode, l);
        }
      }

      /// <summary>
      /// Adds a node to the specified TreeNode.
      /// </summary>
      /// <param name="parentNode">The node to add the specified node to</param>
      /// <param name="series">The node information to be added to the parent node</param>
      public void AddSeriesNode(TreeNode parentNode, Series series)
      {
        InsertSeriesNode(parentNode, series, -1);
      }

      /// <summary>
      /// Adds a node to the specified TreeNode with the given index.
      /// </summary>
      /// <param name="parentNode">The node to add the specified node to</param>
      /// <param name="series">The node information to be added to the parent node</param>
      /// <param name="index">Optional index of node insertion location</param>
      public void InsertSeriesNode(global::System.Windows.Forms.TreeNode parentNode, Series series, int index)
      {
        // Builds the node, including any error-bar children, before placing it.
        TreeNode serNode = CreateSeriesNode(series);

        // An explicit index is used when the model position is known, as in sync and undo.
        if (index != -1)
        {
          parentNode.Nodes.Insert(index, serNode);
        }
        else
        {
          int nIndex;
          // With -1 the new node goes in front of the first child that is not a series. Example:
          // children [Line, Bar, Lights, X axis] stop the scan at 2, so the new series becomes the
          // third child and Lights moves to 3. Under a composite, whose children are all series,
          // the scan runs to the end and the node is appended.
          for (nIndex = 0; nIndex < parentNode.Nodes.Count; nIndex++)
          {
            TreeNode nd = parentNode.Nodes[nIndex];
            if (!(ChartHelper.UnwrapChartObject(nd.Tag) is Series))
            {
              break;
            }
          }
          parentNode.Nodes.Insert(nIndex, serNode);
        }

        // Composite parents get one child node per member series; members get their error-bar
        // nodes but no further nesting.
        if (series is ClusteredBarSeries)
        {
          ClusteredBarSeries cbs = (ClusteredBarSeries)series;
          for (int i = 0; i < cbs.Series.Count; i++)
          {
            TreeNode node = CreateSeriesNode(cbs.Series[i]);
            serNode.Nodes.Add(node);
          }
        }
        else if (series is StackedBarSeries)
        {
          StackedBarSeries sbs = (StackedBarSeries)series;
          for (int i = 0; i < sbs.Series.Count; i++)
          {
            TreeNode node = CreateSeriesNode(sbs.Series[i]);
            serNode.Nodes.Add(node);
          }
        }
        else if (series is StackedLineSeries)
        {
          StackedLineSeries sls = (StackedLineSeries)series;
          for (int i = 0; i < sls.Series.Count; i++)
          {
            TreeNode node = CreateSeriesNode(sls.Series[i]);
            serNode.Nodes.Add(node);
          }
        }
        else if (series is StackedAreaSeries)
        {
          StackedAreaSeries sas = (StackedAreaSeries)series;
          for (int i = 0; i < sas.Series.Count; i++)
          {
            TreeNode node = CreateSeriesNode(sas.Series[i]);
            serNode.Nodes.Add(node);
          }
        }
        else if (series is StackedPointSeries)
        {
          StackedPointSeries sps = (StackedPointSeries)series;
          for (int i = 0; i < sps.Series.Count; i++)
          {
            TreeNode node = CreateSeriesNode(sps.Series[i]);
            serNode.Nodes.Add(node);
          }
        }
        else if (series is HistogramSeries)
        {
          HistogramSeries lhs = (HistogramSeries)series;
          for (int i = 0; i < lhs.Series.Count; i++)
          {
            TreeNode node = CreateSeriesNode(lhs.Series[i]);
            serNode.Nodes.Add(node);
          }
        }
        else if (series is ClusteredBoxWhiskerSeries)
        {
          ClusteredBoxWhiskerSeries bws = (ClusteredBoxWhiskerSeries)series;
          for (int i = 0; i < bws.Series.Count; i++)
          {
            TreeNode node = CreateSeriesNode(bws.Series[i]);
            serNode.Nodes.Add(node);
          }
        }
      }

      /// <summary>
      /// Axis nodes are created in a per-type order that SyncPlotAreaNode reads back by position,
      /// so the two methods must change together. Y plot areas get the X index axis, the Z index
      /// axis, then the Y value-axis collection; XY areas the Z index axis, then the X and Y
      /// collections; XYZ areas the Z, X and Y collections; polar and radar areas their single
      /// angle or index axis, then the radius or value collection. Other plot area types get none.
      /// </summary>
      public void AddAxesNodes(global::System.Windows.Forms.TreeNode plotNode, PlotArea plotArea)
      {
        if (plotArea.GetType() == typeof(YPlotArea))
        {
          YPlotArea ypa = (YPlotArea)plotArea;
          // The X axis flag is set from IsFirstSeriesOfKind each time the axes are built, before
          // its node is made.
          ypa.XAxis.showPropertyForChartEx = ypa.IsFirstSeriesOfKind();
          AddTypedAxisNode(plotNode, Resources.TreeNodeXIndexAxis, ypa.XAxis, AxisInfo.AxisType.X);
          AddTypedAxisNode(plotNode, Resources.TreeNodeZIndexAxis, ypa.ZAxis, AxisInfo.AxisType.Z);
          AddAxisCollectionNode(plotNode, Resources.TreeNodeYValueAxis, ypa.YAxes, AxisInfo.AxisType.Y);
        }
        else if (plotArea.GetType() == typeof(XYPlotArea))
        {
          XYPlotArea xypa = (XYPlotArea)plotArea;
          AddTypedAxisNode(plotNode, Resources.TreeNodeZIndexAxis, xypa.ZAxis, AxisInfo.AxisType.Z);
          AddAxisCollectionNode(plotNode, Resources.TreeNodeXValueAxis, xypa.XAxes, AxisInfo.AxisType.X);
          AddAxisCollectionNode(plotNode, Resources.TreeNodeYValueAxis, xypa.YAxes, AxisInfo.AxisType.Y);
        }
        else if (plotArea.GetType() == typeof(XYZPlotArea))
        {
          XYZPlotArea xyzpa = (XYZPlotArea)plotArea;
          AddAxisCollectionNode(plotNode, Resources.TreeNodeZValueAxis, xyzpa.ZAxes, AxisInfo.AxisType.Z);
          AddAxisCollectionNode(plotNode, Resources.TreeNodeXValueAxis, xyzpa.XAxes, AxisInfo.AxisType.X);
          AddAxisCollectionNode(plotNode, Resources.TreeNodeYValueAxis, xyzpa.YAxes, AxisInfo.AxisType.Y);
        }
        else if (plotArea.GetType() == typeof(PolarPlotArea))
        {
          PolarPlotArea ppa = (PolarPlotArea)plotArea;
          AddAxisNode(plotNode, Resources.TreeNodePolarAngleAxis, ppa.XAxis);
          AddAxisCollectionNode(plotNode, Resources.TreeNodePolarRadiusAxis, ppa.YAxes);
        }
        else if (plotArea.GetType() == typeof(RadarPlotArea))
        {
          RadarPlotArea rpa = (RadarPlotArea)plotArea;
          AddAxisNode(plotNode, Resources.TreeNodeRadarIndexAxis, rpa.XAxis);
          AddAxisCollectionNode(plotNode, Resources.TreeNodeRadarValueAxis, rpa.YAxes);
        }
      }

      /// <summary>
      /// Overload for polar and radar collections, which are given no X/Y/Z kind; they default to
      /// Z.
      /// </summary>
      private void AddAxisCollectionNode(global::System.Windows.Forms.TreeNode parentNode, string text, global::System.Collections.IEnumerable axes)
      {
        AddAxisCollectionNode(parentNode, text, axes, AxisInfo.AxisType.Z);
      }

      /// <summary>
      /// The collection node is tagged with the collection itself, and each child axis gets a node
      /// of the given kind.
      /// </summary>
      internal void AddAxisCollectionNode(System.Windows.Forms.TreeNode parentNode, string text, System.Collections.IEnumerable axes, AxisInfo.AxisType axisType)
      {
        TreeNode axesTNode = new TreeNode(text, 5, 5);
        axesTNode.Tag = axes;
        parentNode.Nodes.Add(axesTNode);

        // add child axes
        foreach (object ax in axes)
        {
          Axis bax = (Axis)(ax);
          // AxisId is read through reflection and appended to the axis caption; an axis with id 2
          // is shown as the axis text followed by " 2".
          string sAxisName = bax.GetType().GetProperty(AxisIdPropertyName).GetValue(bax, null).ToString();
          this.AddTypedAxisNode(axesTNode, Resources.TreeNodeAxis + " " + sAxisName, bax, axisType);
        }
      }

      public void AddAxisNode(global::System.Windows.Forms.TreeNode parentNode, string text, FarPoint.Win.Chart.Axis axis)
      {
        AddTypedAxisNode(parentNode, text, axis, FarPoint.Win.Chart.AxisInfo.AxisType.Z);
      }

      public void AddTypedAxisNode(global::System.Windows.Forms.TreeNode parentNode, string text, FarPoint.Win.Chart.Axis axis, FarPoint.Win.Chart.AxisInfo.AxisType axisType)
      {
        TreeNode airTNode = new TreeNode(text, 7, 7);
        // The AxisBinding pairs the axis with its kind so FormatMenuItem_Click can pass the kind
        // to FormatAxis, while lookups and menus see the bare axis through UnwrapChartObject.
        airTNode.Tag = new AxisBinding(axis, axisType);
        parentNode.Nodes.Add(airTNode);

        //Add children for an Axis i.e. Axis Stripe
        if (axis.GetType() == typeof(FarPoint.Win.Chart.ValueAxis))
        {
          // Stripe child nodes are made only for these four exact axis types.
          FarPoint.Win.Chart.ValueAxis cvax = (FarPoint.Win.Chart.ValueAxis)(axis);
          foreach (FarPoint.Win.Chart.Stripe st in cvax.Stripes)
          {
            AddStripeNode(airTNode, st);
          }
        }
        else if (axis.GetType() == typeof(FarPoint.Win.Chart.IndexAxis))
        {
          FarPoint.Win.Chart.IndexAxis ica = (FarPoint.Win.Chart.IndexAxis)(axis);
          foreach (FarPoint.Win.Chart.Stripe st in ica.Stripes)
          {
            AddStripeNode(airTNode, st);
          }
        }
        else if (axis.GetType() == typeof(FarPoint.Win.Chart.PolarRadiusAxis))
        {
          FarPoint.Win.Chart.PolarRadiusAxis rax = (FarPoint.Win.Chart.PolarRadiusAxis)(axis);
          foreach (FarPoint.Win.Chart.Stripe st in rax.Stripes)
          {
            AddStripeNode(airTNode, st);
          }
        }
        else if (axis.GetType() == typeof(FarPoint.Win.Chart.RadarValueAxis))
        {
          FarPoint.Win.Chart.RadarValueAxis rax = (FarPoint.Win.Chart.RadarValueAxis)(axis);
          foreach (FarPoint.Win.Chart.Stripe st in rax.Stripes)
          {
            AddStripeNode(airTNode, st);
          }
        }
      }

      public void AddStripeNode(global::System.Windows.Forms.TreeNode parentNode, FarPoint.Win.Chart.Stripe stripe)
      {
        InsertStripeNode(parentNode, stripe, -1);
      }

      private void InsertStripeNode(System.Windows.Forms.TreeNode parentNode, FarPoint.Win.Chart.Stripe stripe, int index)
      {
        // Stripe nodes are captioned with the stripe's type name, which is not localized.
        TreeNode stripeTree = new TreeNode(stripe.GetType().Name, 25, 25);
        stripeTree.Tag = stripe;
        if (index == -1)
        {
          parentNode.Nodes.Add(stripeTree);
          return;
        }
        parentNode.Nodes.Insert(index, stripeTree);
      }

      private TreeNode CreateSeriesNode(Series series)
      {
        // Caption and icon come from the series' exact type; a type with no entry shows its type
        // name and image 0.
        TreeNode serTNode = new TreeNode(Designer.GetSeriesName(series.GetType()));
        serTNode.Tag = series;
        serTNode.ImageIndex = Designer.GetSeriesImageIndex(series.GetType());
        serTNode.SelectedImageIndex = serTNode.ImageIndex;

        // Error-bar child nodes are added only when the series has active error bars; the last
        // constructor argument picks the entry of the error-bar collection each node edits.
        if (series.ActiveErrorBars != null)
        {
          // XY series get a horizontal bar at entry 0 and a vertical bar at entry 1.
          if (series is FarPoint.Win.Chart.XYSeries)
          {
            TreeNode childNode = new TreeNode(Resources.TreeNodeHorizontalErrorBar);
            serTNode.Nodes.Add(childNode);
            childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, FarPoint.Win.Chart.ErrorBarDirection.X, 0);

            childNode = new TreeNode(Resources.TreeNodeVerticalErrorBar);
            serTNode.Nodes.Add(childNode);
            childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 1);
          }
          else
          {
            // High-low-close series get high, low and close bars at entries 0, 1 and 2;
            // candlesticks get open, high, low and close at 0 to 3. The checks run in this order,
            // so a type matching several takes the first.
            FarPoint.Win.Chart.HighLowCloseSeries xyseries = series as FarPoint.Win.Chart.HighLowCloseSeries;
            if (xyseries != null)
            {
              TreeNode childNode = new TreeNode(Resources.TreeNodeHighErrorBar);
              serTNode.Nodes.Add(childNode);
              childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 0);

              childNode = new TreeNode(Resources.TreeNodeLowErrorBar);
              serTNode.Nodes.Add(childNode);
              childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 1);

              childNode = new TreeNode(Resources.TreeNodeCloseErrorBar);
              serTNode.Nodes.Add(childNode);
              childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 2);
            }
            else
            {
              FarPoint.Win.Chart.CandlestickSeries candlestickSeries = series as FarPoint.Win.Chart.CandlestickSeries;
              if (candlestickSeries != null)
              {
                TreeNode childNode = new TreeNode(Resources.TreeNodeOpenErrorBar);
                serTNode.Nodes.Add(childNode);
                childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 0);

                childNode = new TreeNode(Resources.TreeNodeHighErrorBar);
                serTNode.Nodes.Add(childNode);
                childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 1);

                childNode = new TreeNode(Resources.TreeNodeLowErrorBar);
                serTNode.Nodes.Add(childNode);
                childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 2);

                childNode = new TreeNode(Resources.TreeNodeCloseErrorBar);
                serTNode.Nodes.Add(childNode);
                childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, ErrorBarDirection.Y, 3);
              }
              else
              {
                // Any other series gets one vertical bar at entry 0.
                TreeNode childNode = new TreeNode(Resources.TreeNodeErrorBar);
                serTNode.Nodes.Add(childNode);

                childNode.Tag = new ErrorBarsOptionsItem(series.ActiveErrorBars, FarPoint.Win.Chart.ErrorBarDirection.Y, 0);
              }
            }
          }
        }
        return serTNode;
      }

      /// <summary>
      /// Searches everything below rootNode, not rootNode itself, depth first; the first node whose
      /// unwrapped tag is the very same object reference wins, and null means none.
      /// </summary>
      internal TreeNode FindNode(TreeNode rootNode, object item)
      {
        return FindNodeIn(rootNode.Nodes, item, true);
      }

      /// <summary>
      /// With recursive false only direct children are searched, which the sync code uses so that
      /// an object cannot match a node elsewhere in the tree.
      /// </summary>
      private TreeNode FindNodeIn(TreeNodeCollection nodes, object item, bool recursive)
      {
        foreach (TreeNode nd in nodes)
        {
          if (ChartHelper.UnwrapChartObject(nd.Tag) == item)
          {
            return nd;
          }
          else if (recursive)
          {
            TreeNode found = FindNodeIn(nd.Nodes, item, recursive);
            if (found != null)
            {
              return found;
            }
          }
        }
        return null;
      }

      /// <summary>
      /// Assumes the tree shape RebuildTree made. For each area collection it adds nodes for new
      /// objects, orders them like the model and drops nodes whose objects are gone, refreshing
      /// label and legend captions on the way; each plot area node is then synced in turn.
      /// BeginUpdate and EndUpdate hold off repainting until all of it is done.
      /// </summary>
      public void SyncTree(System.Windows.Forms.TreeView treeView)
      {
        // initialize all missing nodes into tree view.
        treeView.BeginUpdate();
        FarPoint.Win.Chart.ChartModel cm = this._designer.Model;
        TreeNode cmrTreeNode = treeView.Nodes[0];
        TreeNode prcTreeNode = cmrTreeNode.Nodes[0];// PlotArea Root TNode
        TreeNode labRTNode = cmrTreeNode.Nodes[1];
        TreeNode legRTNode = cmrTreeNode.Nodes[2];
        foreach (FarPoint.Win.Chart.PlotArea newPltArea in cm.PlotAreas)
        {
          if (FindNodeIn(prcTreeNode.Nodes, newPltArea, false) == null)
          {
            AddPlotAreaNode(prcTreeNode, newPltArea);
          }
        }
        // Ordering first moves the model's nodes into positions 0 to n-1 and pushes stale ones
        // behind them; the removal that follows leaves node i standing for item i.
        SyncNodeOrder(cm.PlotAreas, prcTreeNode);
        RemoveStaleNodes(typeof(FarPoint.Win.Chart.PlotArea), cm.PlotAreas, prcTreeNode.Nodes);

        foreach (FarPoint.Win.Chart.LabelArea la in cm.LabelAreas)
        {
          TreeNode tn = FindNodeIn(labRTNode.Nodes, la, false);
          if (tn == null)
          {
            AddLabelAreaNode(labRTNode, la);
          }
          else
          {
            tn.Text = Resources.ContextMenuTextLabelArea + ": " + la.Text;
          }
        }
        SyncNodeOrder(cm.LabelAreas, labRTNode);
        RemoveStaleNodes(typeof(FarPoint.Win.Chart.LabelArea), cm.LabelAreas, labRTNode.Nodes);

        foreach (FarPoint.Win.Chart.LegendArea lga in cm.LegendAreas)
        {
          TreeNode tn = FindNodeIn(legRTNode.Nodes, lga, false);
          if (tn == null)
          {
            AddLegendAreaNode(legRTNode, lga);
          }
          else
          {
            tn.Text = Resources.ContextMenuTextLegendArea + " " + lga.LegendAreaId.ToString(CultureInfo.CurrentCulture);
          }
        }
        SyncNodeOrder(cm.LegendAreas, legRTNode);
        RemoveStaleNodes(typeof(FarPoint.Win.Chart.LegendArea), cm.LegendAreas, legRTNode.Nodes);

        // Relies on that alignment: plot node i belongs to PlotAreas[i].
        for (int i = 0; i < cm.PlotAreas.Count; i++)
        {
          SyncPlotAreaNode(cm.PlotAreas[i], prcTreeNode.Nodes[i]);
        }

        treeView.EndUpdate();
      }

      /// <summary>
      /// Syncs a plot node's children in their fixed order: series, the Lights node, then axis
      /// nodes in the order AddAxesNodes made them.
      /// </summary>
      private void SyncPlotAreaNode(global::FarPoint.Win.Chart.PlotArea plotArea, TreeNode plotNode)
      {
        if (plotArea.Series.Count > 0)
        {
          // Series nodes (children of the plot area)
          for (int i = 0; i < plotArea.Series.Count; i++)
          {
            FarPoint.Win.Chart.Series ser = plotArea.Series[i];
            TreeNode tn = FindNodeIn(plotNode.Nodes, ser, false);
            if (tn == null)
            {
              // A missing series is inserted at its model index.
              InsertSeriesNode(plotNode, ser, i);
            }
            else if (ser is FarPoint.Win.Chart.ICompositeSeries)
            {
              // For an existing composite its member nodes are synced the same way: add missing,
              // order, drop stale.
              FarPoint.Win.Chart.ICompositeSeries ics = ser as FarPoint.Win.Chart.ICompositeSeries;
              foreach (FarPoint.Win.Chart.Series vser in ics.Series)
              {
                if (FindNodeIn(tn.Nodes, vser, false) == null)
                {
                  AddSeriesNode(tn, vser);
                }
              }
              // The members' collection is treated as an IList for ordering and removal.
              SyncNodeOrder((System.Collections.IList)ics.Series, tn);
              RemoveStaleNodes(typeof(FarPoint.Win.Chart.Series), (System.Collections.IList)ics.Series, tn.Nodes);
            }
          }

          // Puts the series nodes at positions 0 to count-1, pushing Lights and axis nodes behind
          // them.
          SyncNodeOrder(plotArea.Series, plotNode);
        }
        // Runs even with no series, so deleting a plot area's last series still removes its node.
        // Only nodes wrapping a Series are candidates, so the Lights and axis nodes survive.
        RemoveStaleNodes(typeof(FarPoint.Win.Chart.Series), plotArea.Series, plotNode.Nodes);

        // Lights node
        int count = plotArea.Series.Count;
        // After the series sync the Lights node sits at index count. Example: two series put
        // Lights at 2 and the first axis node at 3.
        TreeNode lightRoot = plotNode.Nodes[count];
        count++;
        if (plotArea.Lights.Count > 0)
        {
          for (int i = 0; i < plotArea.Lights.Count; i++)
          {
            FarPoint.Win.Chart.Light lg = plotArea.Lights[i];
            if (FindNodeIn(lightRoot.Nodes, lg, false) == null)
            {
              InsertLightNode(lightRoot, lg, i);
            }
          }
          SyncNodeOrder(plotArea.Lights, lightRoot);
          RemoveStaleNodes(typeof(FarPoint.Win.Chart.Light), plotArea.Lights, lightRoot.Nodes);
        }
        else
        {
          // With no lights the Lights node stays but loses all its children.
          lightRoot.Nodes.Clear();
        }

        // add axes - these are handled and sorted uniquely since there are 3 types of axis collections.
        if (plotArea is FarPoint.Win.Chart.PiePlotArea)
        {
          //nothing left to do exit method
          return;
        }

        // Axis nodes are read by position in the order AddAxesNodes made them; for a Y plot area
        // that is the X index axis, the Z index axis, then the Y collection.
        if (plotArea is YPlotArea)
        {
          YPlotArea ypa = plotArea as YPlotArea;
          TreeNode tnX = plotNode.Nodes[count];
          TreeNode tnZ = plotNode.Nodes[count + 1];
          TreeNode tny = plotNode.Nodes[count + 2];
          SyncIndexAxis(ypa.XAxis, tnX, Resources.TreeNodeXIndexAxis);
          SyncIndexAxis(ypa.ZAxis, tnZ, Resources.TreeNodeZIndexAxis);
          SyncValueAxes(ypa.YAxes, tny);
        }
        else if (plotArea is XYPlotArea)
        {
          XYPlotArea xypa = plotArea as XYPlotArea;
          // For XY areas the nodes after Lights are, in order, the Z index axis and the X and Y
          // value collections.
          TreeNode tny = plotNode.Nodes[count];
          TreeNode tnX = plotNode.Nodes[count + 1];
          TreeNode tnZ = plotNode.Nodes[count + 2];
          SyncIndexAxis(xypa.ZAxis, tny, Resources.TreeNodeZIndexAxis);
          SyncValueAxes(xypa.XAxes, tnX);
          SyncValueAxes(xypa.YAxes, tnZ);
        }
        else if (plotArea is XYZPlotArea)
        {
          XYZPlotArea xyzpa = plotArea as XYZPlotArea;
          // For XYZ areas the order is the Z, X and Y value collections.
          TreeNode tnZ = plotNode.Nodes[count];
          TreeNode tnX = plotNode.Nodes[count + 1];
          TreeNode tnY = plotNode.Nodes[count + 2];
          SyncValueAxes(xyzpa.XAxes, tnX);
          SyncValueAxes(xyzpa.YAxes, tnY);
          SyncValueAxes(xyzpa.ZAxes, tnZ);
        }
        else if (plotArea is PolarPlotArea)
        {
          PolarPlotArea ppa = plotArea as PolarPlotArea;
          // Polar and radar areas have their single axis node first and the axis collection
          // second.
          TreeNode tna = plotNode.Nodes[count];
          TreeNode tnr = plotNode.Nodes[count + 1];
          SyncPolarAngleAxis(ppa.XAxis, tna, Resources.TreeNodePolarAngleAxis);
          SyncPolarRadiusAxes(ppa.YAxes, tnr);
        }
        else if (plotArea is RadarPlotArea)
        {
          RadarPlotArea rpa = plotArea as RadarPlotArea;
          TreeNode tna = plotNode.Nodes[count];
          TreeNode tnr = plotNode.Nodes[count + 1];
          SyncRadarIndexAxis(rpa.XAxis, tna, Resources.TreeNodeRadarIndexAxis);
          SyncRadarValueAxes(rpa.YAxes, tnr);
        }
      }

      /// <summary>
      /// Removes children whose tag is of itemType, or derives from it, and whose object the model
      /// list no longer contains. Children of other types are skipped, which lets series, lights
      /// and axis nodes share one parent.
      /// </summary>
      private static void RemoveStaleNodes(global::System.Type itemType, global::System.Collections.IList items, System.Windows.Forms.TreeNodeCollection nodes)
      {
        // extra items not in the model, but in the tree.
        for (int k = 0; k < nodes.Count; k++)
        {
          TreeNode nd = nodes[k];
          global::System.Type nodeType = ChartHelper.UnwrapChartObject(nd.Tag).GetType();
          if (nodeType == itemType || nodeType.IsSubclassOf(itemType))
          {
            if (!items.Contains(ChartHelper.UnwrapChartObject(nd.Tag)))
            {
              nodes.RemoveAt(k);
              k--; //Rollback the position of index variable due to remove item.
            }
          }
        }
      }

      /// <summary>
      /// Reorders parentNode's children to follow items by swapping. Example: items [A, B, C] over
      /// nodes [B, C, A]: at 0, B swaps with A giving [A, C, B]; at 1, C swaps with B giving [A, B,
      /// C]. Every item must already have a child node, otherwise FindNodeIn returns null and
      /// SwapNodes throws.
      /// </summary>
      private void SyncNodeOrder(System.Collections.IList items, System.Windows.Forms.TreeNode parentNode)
      {
        // Zero or one item needs no ordering.
        if (items.Count < 2)
        {
          return;
        }
        for (int i = 0; i < items.Count; i++)
        {
          object obj = items[i];
          // Positions beyond the number of child nodes are skipped.
          if (parentNode.Nodes.Count > i && ChartHelper.UnwrapChartObject(parentNode.Nodes[i].Tag) != obj)
          {
            TreeNode tmpTNode = FindNodeIn(parentNode.Nodes, obj, false);
            this.SwapNodes(parentNode, tmpTNode, parentNode.Nodes[i]);
          }
        }
      }

      /// <summary>
      /// Swaps two children of parentNode. Both nodes are removed and put back at each other's old
      /// index, lower index first, so the higher index is valid again after the first insert.
      /// Example: nodes [X, Y, Z], from X at 0 and to Z at 2: removing both leaves [Y], inserting Z
      /// at 0 gives [Z, Y], inserting X at 2 gives [Z, Y, X].
      /// </summary>
      private void SwapNodes(System.Windows.Forms.TreeNode parentNode, System.Windows.Forms.TreeNode fromNode, System.Windows.Forms.TreeNode toNode)
      {
        int index_f = -1;
        int index_t = -1;
        for (int i = 0; i < parentNode.Nodes.Count; i++)
        {
          if (parentNode.Nodes[i] == fromNode)
          {
            index_f = i;
          }
          else if (parentNode.Nodes[i] == toNode)
          {
            index_t = i;
          }
        }

        // Either node missing from the direct children is an error.
        if (index_f == -1 || index_t == -1)
        {
          throw new ArgumentException("Node not found");
        }

        // Swap node position in tree view.
        if (index_t > index_f)
        {
          parentNode.Nodes.Remove(fromNode);
          parentNode.Nodes.Remove(toNode); // Remove from tree
          parentNode.Nodes.Insert(index_f, toNode);
          parentNode.Nodes.Insert(index_t, fromNode);
        }
        else
        {
          parentNode.Nodes.Remove(toNode);
          parentNode.Nodes.Remove(fromNode);
          parentNode.Nodes.Insert(index_t, fromNode);
          parentNode.Nodes.Insert(index_f, toNode);
        }
      }

      /// <summary>
      /// Syncs a radar value-axis collection node with the model. For each model axis,
      /// ValidateAxisNode checks, and prunes, the node at that position; a missing node is
      /// appended, while an existing one is recaptioned with its id and has its stripes synced.
      /// Surplus nodes are then cut from the end, and an empty collection clears the node. Example:
      /// model [A, B] over nodes [B]: at 0, B is removed and A appended; at 1, B is appended,
      /// giving [A, B].
      /// </summary>
      private void SyncRadarValueAxes(FarPoint.Win.Chart.RadarValueAxisCollection axes, System.Windows.Forms.TreeNode axesNode)
      {
        if (axes.Count > 0)
        {
          for (int i = 0; i < axes.Count; i++)
          {
            bool nodeExist = ValidateAxisNode(typeof(FarPoint.Win.Chart.RadarValueAxis), axesNode, i, axes[i]);
            string axisName = string.Format("{0} {1}", Resources.TreeNodeAxis, axes[i].AxisId);

            if (!nodeExist)
            {
              this.AddAxisNode(axesNode, axisName, axes[i]);
            }
            else
            {
              TreeNode axisNode = FindNodeIn(axesNode.Nodes, axes[i], false);
              axisNode.Text = axisName;
              // After validation the node at position i holds axis i, so stripes are synced
              // through it.
              this.SyncStripes(axes[i].Stripes, axesNode.Nodes[i]);
            }
          }
          while (axesNode.Nodes.Count > axes.Count)
          {
            axesNode.Nodes.RemoveAt(axesNode.Nodes.Count - 1);
          }
        }
        else
        {
          axesNode.Nodes.Clear();
        }
      }

      /// <summary>
      /// When the node's tag is not this axis, a node for the axis is added beneath the given node;
      /// when it is, nothing is synced, stripes included.
      /// </summary>
      private void SyncRadarIndexAxis(FarPoint.Win.Chart.RadarIndexAxis axis, System.Windows.Forms.TreeNode axisNode, string text)
      {
        if (ChartHelper.UnwrapChartObject(axisNode.Tag) != axis)
        {
          this.AddAxisNode(axisNode, text, axis);
        }
      }

      /// <summary>
      /// Same steps as SyncRadarValueAxes, for polar radius axes.
      /// </summary>
      private void SyncPolarRadiusAxes(FarPoint.Win.Chart.PolarRadiusAxisCollection axes, System.Windows.Forms.TreeNode axesNode)
      {
        if (axes.Count > 0)
        {
          for (int i = 0; i < axes.Count; i++)
          {
            bool nodeExist = ValidateAxisNode(typeof(FarPoint.Win.Chart.PolarRadiusAxis), axesNode, i, axes[i]);
            string axisName = string.Format("{0} {1}", Resources.TreeNodeAxis, axes[i].AxisId);

            if (!nodeExist)
            {
              this.AddAxisNode(axesNode, axisName, axes[i]);
            }
            else
            {
              TreeNode axisNode = FindNodeIn(axesNode.Nodes, axes[i], false);
              axisNode.Text = axisName;
              this.SyncStripes(axes[i].Stripes, axesNode.Nodes[i]);
            }
          }
          while (axesNode.Nodes.Count > axes.Count)
          {
            axesNode.Nodes.RemoveAt(axesNode.Nodes.Count - 1);
          }
        }
        else
        {
          axesNode.Nodes.Clear();
        }
      }

      /// <summary>
      /// Same handling as SyncRadarIndexAxis, for the polar angle axis.
      /// </summary>
      private void SyncPolarAngleAxis(FarPoint.Win.Chart.PolarAngleAxis axis, System.Windows.Forms.TreeNode axisNode, string text)
      {
        if (ChartHelper.UnwrapChartObject(axisNode.Tag) != axis)
        {
          this.AddAxisNode(axisNode, text, axis);
        }
      }

      /// <summary>
      /// Same steps as SyncRadarValueAxes, for value axes.
      /// </summary>
      private void SyncValueAxes(FarPoint.Win.Chart.ValueAxisCollection axes, System.Windows.Forms.TreeNode axesNode)
      {
        if (axes.Count > 0)
        {
          for (int i = 0; i < axes.Count; i++)
          {
            bool nodeExist = ValidateAxisNode(typeof(FarPoint.Win.Chart.ValueAxis), axesNode, i, axes[i]);
            string axisName = string.Format("{0} {1}", Resources.TreeNodeAxis, axes[i].AxisId);

            if (!nodeExist)
            {
              this.AddAxisNode(axesNode, axisName, axes[i]);
            }
            else
            {
              TreeNode axisNode = FindNodeIn(axesNode.Nodes, axes[i], false);
              axisNode.Text = axisName;
              this.SyncStripes(axes[i].Stripes, axesNode.Nodes[i]);
            }
          }
          while (axesNode.Nodes.Count > axes.Count)
          {
            axesNode.Nodes.RemoveAt(axesNode.Nodes.Count - 1);
          }
        }
        else
        {
          axesNode.Nodes.Clear();
        }
      }

      /// <summary>
      /// A matching index axis has its stripes synced; otherwise a node for the axis is added
      /// beneath the given node.
      /// </summary>
      private void SyncIndexAxis(FarPoint.Win.Chart.IndexAxis axis, System.Windows.Forms.TreeNode axisNode, string text)
      {
        if (ChartHelper.UnwrapChartObject(axisNode.Tag) == axis)
        {
          TreeNode rootNode = axisNode;
          this.SyncStripes(axis.Stripes, rootNode);
        }
        else
        {
          this.AddAxisNode(axisNode, text, axis);
        }
      }

      //*******************Help Method for Using Sync Area or Elements********
      private void SyncStripes(FarPoint.Win.Chart.StripeCollection stripes, System.Windows.Forms.TreeNode axisNode)
      {
        // Stripes missing from the tree are inserted at their model index; ordering and removal
        // then bring the children to exactly the model's stripes.
        for (int i = 0; i < stripes.Count; i++)
        {
          FarPoint.Win.Chart.Stripe stp = stripes[i];
          if (FindNodeIn(axisNode.Nodes, stp, false) == null)
          {
            InsertStripeNode(axisNode, stp, i);
          }
        }
        SyncNodeOrder(stripes, axisNode);
        RemoveStaleNodes(typeof(FarPoint.Win.Chart.Stripe), stripes, axisNode.Nodes);
      }

      /// <summary>
      /// Returns whether the child at position index already holds axis. On the way it removes,
      /// among children of axisType, a non-matching node at that position and every node of that
      /// type past it, stopping as soon as the match is found; a false result therefore leaves no
      /// node of the type at or after index, so the caller's append lands the new node there.
      /// </summary>
      private static bool ValidateAxisNode(System.Type axisType, System.Windows.Forms.TreeNode axesNode, int index, object axis)
      {
        // extra axes not in the model, but in the tree.
        bool flag = false;
        for (int k = 0; k < axesNode.Nodes.Count; k++)
        {
          TreeNode nd = axesNode.Nodes[k];
          System.Type type = ChartHelper.UnwrapChartObject(nd.Tag).GetType();
          if (type == axisType || type.IsSubclassOf(axisType))
          {
            // Search Axis with specific injecting index
            if (k == index)
            {
              if (ChartHelper.UnwrapChartObject(nd.Tag) == axis)
              {
                flag = true;
                break;
              }
              else
              {
                //To make sure Tree Collection can contain the object node. Remove extra node.
                axesNode.Nodes.RemoveAt(k);
                k--; //Rollback the position of index variable due to remove item.
              }
            }
            else if (k > index)
            {
              // If the tree node is beyond the model index, remove this invalid node.
              axesNode.Nodes.RemoveAt(k);
              k--; //Rollback the position of index variable due to remove item.
            }
          }
        }
        return flag;
      }

      /// <summary>
      /// Removes a given axis from the collection held by its parent node.
      /// </summary>
      /// <param name="parentNode">The parent node of the axis node.</param>
      /// <param name="axis">The axis to remove.</param>
      /// <returns>True if the axis was removed.</returns>
      internal bool RemoveAxisFromModel(System.Windows.Forms.TreeNode parentNode, FarPoint.Win.Chart.Axis axis)
      {
        // Only axes in the three collection types can be removed, and the parent node must wrap
        // the collection. An index or angle axis under a plot area returns false, and RemoveNode
        // then keeps its node.
        if (axis is ValueAxis || axis is PolarRadiusAxis || axis is RadarValueAxis)
        {
          object obj = ChartHelper.UnwrapChartObject(parentNode.Tag);
          if (obj is ValueAxisCollection)
          {
            (obj as ValueAxisCollection).Remove(axis as FarPoint.Win.Chart.ValueAxis);
            return true;
          }
          else if (obj is PolarRadiusAxisCollection)
          {
            (obj as PolarRadiusAxisCollection).Remove(axis as FarPoint.Win.Chart.PolarRadiusAxis);
            return true;
          }
          else if (obj is RadarValueAxisCollection)
          {
            (obj as RadarValueAxisCollection).Remove(axis as FarPoint.Win.Chart.RadarValueAxis);
            return true;
          }
        }
        return false;
      }

      /// <summary>
      /// Removes a given stripe from the axis held by its parent node.
      /// </summary>
      /// <param name="parentNode">The node's Parent node.</param>
      /// <param name="stripe">The stripe to remove.</param>
      /// <returns>True if the stripe was removed.</returns>
      internal bool RemoveStripeFromModel(System.Windows.Forms.TreeNode parentNode, FarPoint.Win.Chart.Stripe stripe)
      {
        // The parent node wraps the axis that owns the stripe; any other parent returns false and
        // the stripe node is kept.
        object obj = ChartHelper.UnwrapChartObject(parentNode.Tag);
        if (obj is ValueAxis)
        {
          (obj as ValueAxis).Stripes.Remove(stripe);
          return true;
        }
        else if (obj is IndexAxis)
        {
          (obj as IndexAxis).Stripes.Remove(stripe);
          return true;
        }
        else if (obj is PolarRadiusAxis)
        {
          (obj as PolarRadiusAxis).Stripes.Remove(stripe);
          return true;
        }
        else if (obj is RadarValueAxis)
        {
          (obj as RadarValueAxis).Stripes.Remove(stripe);
          return true;
        }
        return false;
      }

      /// <summary>
      /// A simple definition for the options available in the Error Bars tab.
      /// </summary>
      private class ErrorBarsOptionsItem
      {
        /// <summary>
        /// The error-bar collection of the series and the entry that one tree node edits.
        /// </summary>
        private ErrorBarCollection _errorBars;
        private FarPoint.Win.Chart.ErrorBars _barsOptions;
        private int _index;

        /// <summary>
        /// Default Constructor to create a selection item
        /// </summary>
        /// <param name="errorBars">Corresponds ErrorBars for sending parameters to Error Bar Dialog</param>
        /// <param name="barDirection">Type of Error Bar</param>
        /// <param name="index">Index of ErrorBar in ErrorBarCollection.</param>
        public ErrorBarsOptionsItem(ErrorBarCollection errorBars, ErrorBarDirection barDirection, int index)
        {
          this._errorBars = errorBars;
          this._index = index;
          // The entry is read by index at construction; an empty slot gets a default ErrorBars for
          // the given direction with both sides and a fixed value, which this constructor does not
          // store into the collection.
          this._barsOptions = this._errorBars[this._index];
          if (this._barsOptions == null)
          {
            this._barsOptions = new ErrorBars(null, barDirection, ErrorBarType.Both, ErrorBarValueType.FixedValue, false);
          }
        }
      }
    }
  }
}
