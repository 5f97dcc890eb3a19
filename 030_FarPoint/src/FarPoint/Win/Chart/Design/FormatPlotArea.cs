using System;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Dialog that edits one plot area: the fill and the border of its back wall, the background
    /// the series are drawn on. A plot area without walls (pie, polar, radar...) has no pages. The
    /// pages write straight to the wall and are disabled once the plot area is no longer in the
    /// chart model.
    /// </summary>
    public class FormatPlotArea : RallaTecBaseDialog
    {
        PlotArea plotArea;
        FillControl fillControl;
        BorderControl borderControl;

        public FormatPlotArea(ChartModel chartModel, ChartViewType viewType, PlotArea plotArea)
            : base(chartModel, viewType)
        {
            this.plotArea = plotArea;
            this.Text = DefaultResources.ResourceManager.GetString("FormatPlotArea");
            if (plotArea is IWallSet)
            {
                this.fillControl = new FillControl();
                this.borderControl = new BorderControl();
                AddPropertyPanel(new BorderedPanel(), this.fillControl, DefaultResources.Fill);
                AddPropertyPanel(new BorderedPanel(), this.borderControl, DefaultResources.Border);
                this.fillControl.FillChanged += new EventHandler(OnFillChanged);
                this.borderControl.LineChanged += new EventHandler(OnBorderChanged);
                this.propertyList.Items.AddRange(new object[] { DefaultResources.Fill, DefaultResources.Border });
                this.propertyList.SelectedIndex = 0;
            }
        }

        Wall BackWall
        {
            get { return ((IWallSet)this.plotArea).BackWall; }
        }

        protected override void ProcessChartModelChanged(EventArgs e)
        {
            base.ProcessChartModelChanged(e);
            SetPanelsEnabled(this.ChartModel != null && this.ChartModel.PlotAreas.Contains(this.plotArea));
        }

        protected override void OnPropertySelectedChanged(EventArgs e)
        {
            string selectedItem = this.propertyList.SelectedItem.ToString();
            if (selectedItem.Equals(DefaultResources.Fill))
                this.fillControl.LoadFill(BackWall.Fill);
            else if (selectedItem.Equals(DefaultResources.Border))
                this.borderControl.LoadLine(BackWall.Border);
            ShowPanel(selectedItem);
        }

        void OnFillChanged(object sender, EventArgs e)
        {
            BackWall.Fill = this.fillControl.CurrentFill;
        }

        void OnBorderChanged(object sender, EventArgs e)
        {
            BackWall.Border = this.borderControl.Line;
        }
    }
}
