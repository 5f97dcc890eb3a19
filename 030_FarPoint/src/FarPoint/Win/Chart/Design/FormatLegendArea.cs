/*
 * Edits one legend area through a Fill page and a Border page. Selecting a page loads the legend's
 * current fill or border into its control before showing it. Each change event from a control
 * writes the control's value straight back to the legend. ProcessChartModelChanged keeps the pages
 * enabled only while the model's LegendAreas still holds this legend.
 */
using System;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Dialog that edits one legend area: its fill and its border. Every page writes straight to
    /// the legend, and the pages are disabled once the legend is no longer in the chart model.
    /// </summary>
    public class FormatLegendArea : RallaTecBaseDialog
    {
        LegendArea legendArea;
        FillControl fillControl;
        BorderControl borderControl;

        public FormatLegendArea(ChartModel chartModel, ChartViewType viewType, LegendArea legendArea)
            : base(chartModel, viewType)
        {
            this.legendArea = legendArea;
            this.Text = DefaultResources.ResourceManager.GetString("FormatLegendArea");
            this.fillControl = new FillControl();
            this.borderControl = new BorderControl();
            AddPropertyPanel(new BorderedPanel(), this.fillControl, DefaultResources.Fill);
            AddPropertyPanel(new BorderedPanel(), this.borderControl, DefaultResources.Border);
            this.fillControl.FillChanged += new EventHandler(OnFillChanged);
            this.borderControl.LineChanged += new EventHandler(OnBorderChanged);
            // The item texts must match the keys given to AddPropertyPanel, because the selected
            // text is passed to ShowPanel.
            this.propertyList.Items.AddRange(new object[] { DefaultResources.Fill, DefaultResources.Border });
            this.propertyList.SelectedIndex = 0;
        }

        protected override void ProcessChartModelChanged(EventArgs e)
        {
            base.ProcessChartModelChanged(e);
            // Checked after the base handler runs, on every model change. A null model also
            // disables the pages.
            SetPanelsEnabled(this.ChartModel != null && this.ChartModel.LegendAreas.Contains(this.legendArea));
        }

        protected override void OnPropertySelectedChanged(EventArgs e)
        {
            string selectedItem = this.propertyList.SelectedItem.ToString();
            // Reloading on each selection makes the page reflect changes made to the legend
            // elsewhere since the page was last shown.
            if (selectedItem.Equals(DefaultResources.Fill))
                this.fillControl.LoadFill(this.legendArea.Fill);
            else if (selectedItem.Equals(DefaultResources.Border))
                this.borderControl.LoadLine(this.legendArea.Border);
            ShowPanel(selectedItem);
        }

        void OnFillChanged(object sender, EventArgs e)
        {
            // Assigns on every event, so each edit in the control reaches the legend immediately.
            this.legendArea.Fill = this.fillControl.CurrentFill;
        }

        void OnBorderChanged(object sender, EventArgs e)
        {
            this.legendArea.Border = this.borderControl.Line;
        }
    }
}
