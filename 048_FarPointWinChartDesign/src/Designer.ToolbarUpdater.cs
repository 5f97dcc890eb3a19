/*
 * Keeps the designer's toolbar consistent with the model and the tree's selection.
 * InitializeToolbar runs once from the Designer constructor: it creates the four repeat buttons
 * for 3D elevation and rotation and the edit-data-points button at run time, appends them after
 * the items laid out in InitializeComponent, and applies localized texts. UpdateToolbar, reached
 * through Designer.ResetToolStrip after selection, view or option changes, then recomputes the Add
 * drop-down, Delete, Move Up/Down, the rotation buttons and the data-point button from the
 * selected node. It uses the run-time buttons, so it must not run before InitializeToolbar.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
  public partial class Designer : Form
  {
    /// <summary>
    /// Temporary Class for handling UI.
    /// </summary>
    private class ToolbarUpdater
    {
      /// <summary>
      /// Owning form; every toolbar item lives on it.
      /// </summary>
      private Designer _designer;

      public ToolbarUpdater(Designer designer)
      {
        this._designer = designer;
      }

      /// <summary>
      /// Gets the scale factor of the designer, or 1 if there is no designer.
      /// </summary>
      internal float ScaleFactor
      {
        // Toolbar bitmaps are rendered at the designer's scaling factor, which ScaleControl sets;
        // without a designer the factor falls back to 1, that is, unscaled.
        get
        {
          if (this._designer != null)
          {
            return this._designer.ScaleFactor;
          }
          return 1f;
        }
      }

      //****************Properties for Menu Item*************
      public void InitializeToolbar()
      {
        // The button bitmaps are embedded in the assembly that defines RallaTec, not in this one,
        // and are looked up by full resource name.
        System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetAssembly(typeof(FarPoint.Win.Chart.RallaTec));

        // forward direction
        this._designer._toolStripMenuItem2D.Text = Resources.ChartView2D;
        // The 2D/3D item texts are replaced with localized ones; the remaining English texts from
        // InitializeComponent are replaced at the end of this method.
        this._designer._toolStripMenuItem3D.Text = Resources.ChartView3D;
        
        //------Elevation Up-----
        this._designer._toolStripButtonElevationUp = new RepeatToolStripButton();
        // Each of the four 3D buttons raises Repeated, handled on the Designer; each handler call
        // steps the angle by one degree within its limit.
        this._designer._toolStripButtonElevationUp.Image = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(myAssembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.ElevationFront.bmp", ScaleFactor);
        this._designer._toolStripButtonElevationUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this._designer._toolStripButtonElevationUp.Repeated += this._designer.ElevationUpButton_Repeated;
        this._designer._toolStripButtonElevationUp.ToolTipText = Resources.Elevation;
        // Appended after _toolStripSeparator3D, the last item from InitializeComponent, so that
        // separator and these four buttons form the group UpdateRotationButtonsVisibility shows or
        // hides together.
        this._designer._toolStrip.Items.Add(this._designer._toolStripButtonElevationUp);

        //------Elevation Down-----
        this._designer._toolStripButtonElevationDown = new RepeatToolStripButton();
        this._designer._toolStripButtonElevationDown.Image = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(myAssembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.ElevationBack.bmp", ScaleFactor);
        this._designer._toolStripButtonElevationDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this._designer._toolStripButtonElevationDown.ToolTipText = Resources.Elevation;
        this._designer._toolStripButtonElevationDown.Repeated += this._designer.ElevationDownButton_Repeated;
        this._designer._toolStrip.Items.Add(this._designer._toolStripButtonElevationDown);

        //------Rotate Left-----
        this._designer._toolStripButtonTurnUpLeftPos = new RepeatToolStripButton();
        this._designer._toolStripButtonTurnUpLeftPos.Image = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(myAssembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.RotationLeft.bmp", ScaleFactor);
        this._designer._toolStripButtonTurnUpLeftPos.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this._designer._toolStripButtonTurnUpLeftPos.ToolTipText = Resources.Rotation;
        this._designer._toolStripButtonTurnUpLeftPos.Repeated += this._designer.RotateLeftButton_Repeated;
        this._designer._toolStrip.Items.Add(this._designer._toolStripButtonTurnUpLeftPos);

        //------Rotate Right-----
        this._designer._toolStripButtonTurnUpRightPos = new RepeatToolStripButton();
        this._designer._toolStripButtonTurnUpRightPos.Image = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(myAssembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.RotationRight.bmp", ScaleFactor);
        this._designer._toolStripButtonTurnUpRightPos.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this._designer._toolStripButtonTurnUpRightPos.Repeated += this._designer.RotateRightButton_Repeated;
        this._designer._toolStripButtonTurnUpRightPos.ToolTipText = Resources.Rotation;
        this._designer._toolStrip.Items.Add(this._designer._toolStripButtonTurnUpRightPos);

        // The data-point separator and button are added last and are not part of the 3D group, so
        // they stay visible in 2D view; only their enabled state changes.
        this._designer._toolStripSeparatorDataPoints = new ToolStripSeparator();
        this._designer._toolStrip.Items.Add(this._designer._toolStripSeparatorDataPoints);

        this._designer._toolStripButtonEditDataPoints = new ToolStripButton();
        this._designer._toolStripButtonEditDataPoints.Image = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(myAssembly, "FarPoint.Win.Chart.Source.Dialogs.Resources.EditPointData.png", ScaleFactor);
        this._designer._toolStripButtonEditDataPoints.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this._designer._toolStripButtonEditDataPoints.ToolTipText = Resources.EditPointData;
        this._designer._toolStrip.Items.Add(this._designer._toolStripButtonEditDataPoints);
        // Uses Click rather than Repeated, so each press opens one dialog.
        this._designer._toolStripButtonEditDataPoints.Click += this._designer.EditDataPointsButton_Click;
        #region Set ToolTipText to use the LocalizedResources .dll
        // Open, Save, Delete and the move buttons get the same localized string as text and
        // tooltip; the two split buttons only get tooltips.
        this._designer._toolStripButtonOpen.Text = Resources.TlStrBtnOpenText;
        this._designer._toolStripButtonOpen.ToolTipText = Resources.TlStrBtnOpenText;

        this._designer._toolStripButtonSave.Text = Resources.TlStrBtnSaveText;
        this._designer._toolStripButtonSave.ToolTipText = Resources.TlStrBtnSaveText;

        this._designer._toolStripSplitButtonChartView.ToolTipText = Resources.TlStrBtnChartView;

        this._designer._toolStripSplitButtonAdd.ToolTipText = Resources.TlStrBtnAdd;

        this._designer._toolStripButtonDelete.Text = Resources.TlStrBtnDeleteText;
        this._designer._toolStripButtonDelete.ToolTipText = Resources.TlStrBtnDeleteText;

        this._designer._toolStripButtonMoveDown.Text = Resources.TlStrBtnMoveDownText;
        this._designer._toolStripButtonMoveDown.ToolTipText = Resources.TlStrBtnMoveDownText;

        this._designer._toolStripButtonMoveUp.Text = Resources.TlStrBtnMoveUpText;
        this._designer._toolStripButtonMoveUp.ToolTipText = Resources.TlStrBtnMoveUpText;

        #endregion
      }

      //Action only happens when this tree node has been selected in Designer.treeView.
      public void UpdateToolbar()
      {
        // The selected node may be null; each helper below handles that case itself.
        TreeNode selectedNode = this._designer._treeView.SelectedNode;

        this.UpdateAddMenu(selectedNode);
        this.UpdateDeleteButton(selectedNode);
        this.UpdateRotationButtonsVisibility();
        this.UpdateRotationButtonsEnabled(selectedNode);
        // Move Up/Down also depends on whether the chart starts with a Pareto series, which
        // disables moving axes.
        UpdateMoveButtons(selectedNode, this._designer.ChartHasParetoSeries());

        // Recomputed on every update because it depends on the selected node as well as on
        // AllowEditDataPoint.
        this._designer._toolStripButtonEditDataPoints.Enabled = this._designer.CanEditDataPoint();

        // Open and Save share AllowSaveAndLoad; they are disabled, not hidden, when it is false.
        this._designer._toolStripButtonOpen.Enabled = this._designer._toolStripButtonSave.Enabled = this._designer.AllowSaveAndLoad;

        // The split button's face copies the image of the menu item for the current view.
        this._designer._toolStripSplitButtonChartView.Image = this._designer.ViewType == ChartViewType.View2D ?
          this._designer._toolStripMenuItem2D.Image : this._designer._toolStripMenuItem3D.Image;
      }

      /// <summary>
      /// Shows the 3D separator and the four rotation and elevation buttons only in 3D view;
      /// whether they are enabled is decided separately by UpdateRotationButtonsEnabled.
      /// </summary>
      private void UpdateRotationButtonsVisibility()
      {
        //-----2D Model: Turn Item Setting-----
        if (this._designer._viewType == ChartViewType.View2D)
        {
          this._designer._toolStripSeparator3D.Visible = false;
          this._designer._toolStripButtonTurnUpLeftPos.Visible = false;
          this._designer._toolStripButtonTurnUpRightPos.Visible = false;
          this._designer._toolStripButtonElevationUp.Visible = false;
          this._designer._toolStripButtonElevationDown.Visible = false;
        }
        //-----3D Model: Turn Item Setting-----
        else
        {
          this._designer._toolStripSeparator3D.Visible = true;
          this._designer._toolStripButtonTurnUpLeftPos.Visible = true;
          this._designer._toolStripButtonTurnUpRightPos.Visible = true;
          this._designer._toolStripButtonElevationUp.Visible = true;
          this._designer._toolStripButtonElevationDown.Visible = true;
        }
      }

      /// <summary>
      /// Finds the selected object's position (nSelectedNodeIndex) in the collection that owns it
      /// and that collection's size (nTList), then enables Down when the position is before the
      /// last and Up when it is after the first. Example: the third of three plot areas gives index
      /// 2 and count 3, so Down is off (2 &lt; 2 fails) and Up is on. Objects that match no branch
      /// keep 0 and 0, which disables both.
      /// </summary>
      private void UpdateMoveButtons(System.Windows.Forms.TreeNode node, bool hasParetoSeries)
      {
        int nSelectedNodeIndex = 0;
        int nTList = 0;
        bool nChartCannotMove = false;

        if (node == null)
        {
          this._designer._toolStripButtonMoveDown.Enabled = this._designer._toolStripButtonMoveUp.Enabled = false;
          return;
        }

        //Item for display on toolbar button and toolsplitbutton
        object obj = ChartHelper.UnwrapChartObject(node.Tag);
        // Plot, label and legend areas are located in the model's own collections rather than
        // through the tree.
        if (obj is global::FarPoint.Win.Chart.PlotArea)
        {
          nSelectedNodeIndex = ChartHelper.IndexOfItem(obj, this._designer._model.PlotAreas);
          nTList = this._designer._model.PlotAreas.Count;
        }
        else if (obj is LabelArea)
        {
          nSelectedNodeIndex = ChartHelper.IndexOfItem(obj, this._designer._model.LabelAreas);
          nTList = this._designer._model.LabelAreas.Count;
        }
        else if (obj is LegendArea && this._designer._model.LegendAreas.Count > 1)
        {
          // A legend area only takes its position when there are at least two; with a single one
          // it keeps the 0/0 defaults and both buttons stay off.
          nSelectedNodeIndex = ChartHelper.IndexOfItem(obj, this._designer._model.LegendAreas);
          nTList = this._designer._model.LegendAreas.Count;
        }
        else if (obj is FarPoint.Win.Chart.Series)
        {
          // parent is either a plot area or a composite series.
          TreeNode parentNode = node.Parent;
          System.Collections.IEnumerable parentCollection = null;
          // Child series are ordered within their parent: the plot area's Series, or the Series
          // list of the composite or histogram parent.
          object o = ChartHelper.UnwrapChartObject(parentNode.Tag);
          if (o is PlotArea)
          {
            PlotArea p = (PlotArea)o;
            nTList = p.Series.Count;
            parentCollection = p.Series;

          }
          else if (o is global::FarPoint.Win.Chart.ClusteredBarSeries)
          {
            global::FarPoint.Win.Chart.ClusteredBarSeries c = (global::FarPoint.Win.Chart.ClusteredBarSeries)o;
            nTList = c.Series.Count;
            parentCollection = c.Series;
          }
          else if (o is global::FarPoint.Win.Chart.StackedBarSeries)
          {
            global::FarPoint.Win.Chart.StackedBarSeries s = (global::FarPoint.Win.Chart.StackedBarSeries)o;
            nTList = s.Series.Count;
            parentCollection = s.Series;
          }
          else if (o is global::FarPoint.Win.Chart.StackedLineSeries)
          {
            global::FarPoint.Win.Chart.StackedLineSeries s = (global::FarPoint.Win.Chart.StackedLineSeries)o;
            nTList = s.Series.Count;
            parentCollection = s.Series;
          }
          else if (o is global::FarPoint.Win.Chart.StackedAreaSeries)
          {
            global::FarPoint.Win.Chart.StackedAreaSeries s = (global::FarPoint.Win.Chart.StackedAreaSeries)o;
            nTList = s.Series.Count;
            parentCollection = s.Series;
          }
          else if (o is global::FarPoint.Win.Chart.StackedPointSeries)
          {
            global::FarPoint.Win.Chart.StackedPointSeries s = (global::FarPoint.Win.Chart.StackedPointSeries)o;
            nTList = s.Series.Count;
            parentCollection = s.Series;
          }
          else if (o is FarPoint.Win.Chart.HistogramSeries)
          {
            FarPoint.Win.Chart.HistogramSeries lhs = (FarPoint.Win.Chart.HistogramSeries)o;
            nTList = lhs.Series.Count;
            parentCollection = lhs.Series;

            // Children of a Pareto parent cannot be reordered at all.
            if (o is ParetoSeries)
            {
              nChartCannotMove = true;
            }
          }
          else if (o is global::FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)
          {
            global::FarPoint.Win.Chart.ClusteredBoxWhiskerSeries c = (global::FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)o;
            nTList = c.Series.Count;
            parentCollection = c.Series;
          }

          nSelectedNodeIndex = ChartHelper.IndexOfItem(obj, parentCollection);

        }
        else if (obj is global::FarPoint.Win.Chart.Stripe)
        {
          // get parent
          TreeNode parentNode = node.Parent;
          // Stripes belong to several unrelated axis types, so their Stripes collection and its
          // Count are read by property name through reflection.
          System.Reflection.PropertyInfo pi;
          pi = ChartHelper.UnwrapChartObject(parentNode.Tag).GetType().GetProperty(StripesPropertyName);
          if (pi != null)
          {
            object jp = pi.GetValue(ChartHelper.UnwrapChartObject(parentNode.Tag), null);
            PropertyInfo li = jp.GetType().GetProperty(CountPropertyName);
            nSelectedNodeIndex = ChartHelper.IndexOfItem(obj, (System.Collections.IEnumerable)jp);
            nTList = (int)li.GetValue(jp, null);
          }
        }
        else if (obj is global::FarPoint.Win.Chart.ValueAxis
          || obj is global::FarPoint.Win.Chart.PolarRadiusAxis
          || obj is global::FarPoint.Win.Chart.RadarValueAxis)
        {
          // An axis node's parent wraps its axis collection directly; Count is read by reflection
          // for the same reason as with stripes.
          System.Collections.IEnumerable axes = (System.Collections.IEnumerable)ChartHelper.UnwrapChartObject(node.Parent.Tag);
          nSelectedNodeIndex = ChartHelper.IndexOfItem(obj, axes);
          object qi = axes.GetType().GetProperty(CountPropertyName).GetValue(axes, null);
          nTList = (int)qi;

          // When the first plot area's first series is a Pareto series, axes in collections cannot
          // be moved.
          if (hasParetoSeries)
          {
            nChartCannotMove = true;
          }
        }

        if (nChartCannotMove)
        {
          this._designer._toolStripButtonMoveDown.Enabled = false;
          this._designer._toolStripButtonMoveUp.Enabled = false;
        }
        else
        {
          this._designer._toolStripButtonMoveDown.Enabled = nSelectedNodeIndex < nTList - 1;
          this._designer._toolStripButtonMoveUp.Enabled = nSelectedNodeIndex > 0;
        }
      }

      private void UpdateRotationButtonsEnabled(System.Windows.Forms.TreeNode node)
      {
        // Rotation and elevation act on a plot area, so the four buttons are enabled only in 3D
        // view with a plot area node selected.
        bool elevationOption = this._designer.ViewType == ChartViewType.View3D
          && node != null && ChartHelper.UnwrapChartObject(node.Tag) is FarPoint.Win.Chart.PlotArea;

        this._designer._toolStripButtonTurnUpLeftPos.Enabled = elevationOption;
        this._designer._toolStripButtonTurnUpRightPos.Enabled = elevationOption;
        this._designer._toolStripButtonElevationUp.Enabled = elevationOption;
        this._designer._toolStripButtonElevationDown.Enabled = elevationOption;
      }

      /// <summary>
      /// Rebuilds the Add drop-down from MenuBuilder.GetMenuItemsFor. Old entries are cleared first
      /// so they don't pile up across selections; with no selection or an empty result the button
      /// is disabled.
      /// </summary>
      public void UpdateAddMenu(System.Windows.Forms.TreeNode node)
      {
        if (node == null)
        {
          this._designer._toolStripSplitButtonAdd.Enabled = false;
          return;
        }

        List<ToolStripItem> items = new List<ToolStripItem>();
        items = this._designer._menuBuilder.GetMenuItemsFor(node);
        if (items.Count > 0)
        {
          this._designer._toolStripSplitButtonAdd.Enabled = true;
          this._designer._toolStripSplitButtonAdd.DropDown.Items.Clear();
          this._designer._toolStripSplitButtonAdd.DropDown.Items.AddRange(items.ToArray());
        }
        else
        {
          this._designer._toolStripSplitButtonAdd.Enabled = false;
        }
      }

      /// <summary>
      /// Decides Delete from the selected node's object kind. Plot areas are tested with
      /// IsSubclassOf, so only derived plot area types count; label and legend areas, axes and
      /// stripes are compared by exact type; lights by is. Index axes, collections and the model
      /// root leave the button disabled.
      /// </summary>
      public void UpdateDeleteButton(System.Windows.Forms.TreeNode node)
      {
        if (node == null)
        {
          this._designer._toolStripButtonDelete.Enabled = false;
          return;
        }

        object obj = ChartHelper.UnwrapChartObject(node.Tag);
        if (obj.GetType().IsSubclassOf(typeof(PlotArea))
          || obj.GetType() == typeof(LabelArea)
          || obj.GetType() == typeof(LegendArea)
            // Hack for a histogram series -  which will not remove properly
          || (obj.GetType().IsSubclassOf(typeof(global::FarPoint.Win.Chart.Series))
            && (node.Parent == null || !(ChartHelper.UnwrapChartObject(node.Parent.Tag) is HistogramSeries)))
            // Value axes bound to a histogram must not be removed
          || (obj.GetType() == typeof(ValueAxis) && !ChartHelper.HasHistogramOnAxis(node))
          || obj.GetType() == typeof(PolarRadiusAxis)
          || obj.GetType() == typeof(RadarValueAxis)
          || obj.GetType() == typeof(Stripe)
          || obj is Light)
        {
          this._designer._toolStripButtonDelete.Enabled = true;
        }
        else
        {
          this._designer._toolStripButtonDelete.Enabled = false;
        }
      }
    }
  }
}
