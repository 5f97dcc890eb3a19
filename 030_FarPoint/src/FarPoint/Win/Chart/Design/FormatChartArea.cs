/*
 * Shows a single Fill page for the chart area. Selecting the page loads the model's current fill
 * into the fill control. Every FillChanged event from the control writes the control's fill
 * straight back to the model, with no separate apply step.
 */
using System;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Dialog that edits the chart area (the background of the whole chart). Its page writes
    /// straight to the model.
    /// </summary>
    public class FormatChartArea : RallaTecBaseDialog
    {
        FillControl fillControl;

        public FormatChartArea(ChartModel chartModel, ChartViewType viewType)
            : base(chartModel, viewType)
        {
            this.Text = DefaultResources.ResourceManager.GetString("FormatChartArea");
            this.fillControl = new FillControl();
            AddPropertyPanel(new BorderedPanel(), this.fillControl, DefaultResources.Fill);
            this.fillControl.FillChanged += new EventHandler(OnFillChanged);
            // The list item is the same text used as the panel key, because
            // OnPropertySelectedChanged passes the selected text to ShowPanel.
            this.propertyList.Items.Add(DefaultResources.Fill);
            this.propertyList.SelectedIndex = 0;
        }

        protected override void OnPropertySelectedChanged(EventArgs e)
        {
            string selectedItem = this.propertyList.SelectedItem.ToString();
            // Loading before ShowPanel makes the page show the model's fill as it is now, not as
            // it was when the dialog opened.
            if (selectedItem.Equals(DefaultResources.Fill))
                this.fillControl.LoadFill(this.ChartModel.Fill);
            ShowPanel(selectedItem);
        }

        void OnFillChanged(object sender, EventArgs e)
        {
            this.ChartModel.Fill = this.fillControl.CurrentFill;
        }
    }
}
