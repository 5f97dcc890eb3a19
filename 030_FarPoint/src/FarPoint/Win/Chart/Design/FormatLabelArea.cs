/*
 * Edits one label area through four pages kept in a property list. Selecting a page binds or loads
 * the label's current value into that page's control and then shows the page. The fill and border
 * controls report edits through events, and their handlers assign the control's value back to the
 * label at once. The label reference is held for the dialog's life, and ProcessChartModelChanged
 * enables the pages only while the model still lists that label.
 */
using System;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Dialog that edits one label area (a chart title): its position over or above the plot, the
    /// direction and angle of its text, its fill and its border. Every page writes straight to the
    /// label, and the pages are disabled once the label is no longer in the chart model.
    /// </summary>
    public class FormatLabelArea : RallaTecBaseDialog
    {
        LabelArea labelArea;
        PositionControl positionControl;
        AlignmentControl alignmentControl;
        FillControl fillControl;
        BorderControl borderControl;

        public FormatLabelArea(ChartModel chartModel, ChartViewType viewType, LabelArea labelArea)
            : base(chartModel, viewType)
        {
            this.labelArea = labelArea;
            this.Text = DefaultResources.ResourceManager.GetString("FormatLabelArea");
            this.positionControl = new PositionControl();
            this.alignmentControl = new AlignmentControl();
            this.fillControl = new FillControl();
            this.borderControl = new BorderControl();
            // Each panel key is the same text added to propertyList below, because the selected
            // text is what ShowPanel uses to find the panel.
            AddPropertyPanel(new BorderedPanel(), this.positionControl, PositionItem);
            AddPropertyPanel(new BorderedPanel(), this.alignmentControl, AlignmentItem);
            AddPropertyPanel(new BorderedPanel(), this.fillControl, DefaultResources.Fill);
            AddPropertyPanel(new BorderedPanel(), this.borderControl, DefaultResources.Border);
            this.fillControl.FillChanged += new EventHandler(OnFillChanged);
            this.borderControl.LineChanged += new EventHandler(OnBorderChanged);
            this.propertyList.Items.AddRange(new object[] { PositionItem, AlignmentItem, DefaultResources.Fill, DefaultResources.Border });
            this.propertyList.SelectedIndex = 0;
        }

        /// <summary>
        /// Read from resources on every access, so the list item and the comparison in
        /// OnPropertySelectedChanged use the same localized text.
        /// </summary>
        static string PositionItem
        {
            get { return DefaultResources.ResourceManager.GetString("TitlePosition.Text"); }
        }

        static string AlignmentItem
        {
            get { return DefaultResources.ResourceManager.GetString("TitleAlignment"); }
        }

        protected override void ProcessChartModelChanged(EventArgs e)
        {
            base.ProcessChartModelChanged(e);
            // Runs after the base handler on every model change. A null model, or a label no
            // longer found in LabelAreas, disables the pages.
            SetPanelsEnabled(this.ChartModel != null && this.ChartModel.LabelAreas.Contains(this.labelArea));
        }

        protected override void OnPropertySelectedChanged(EventArgs e)
        {
            string selectedItem = this.propertyList.SelectedItem.ToString();
            // Position and alignment are bound to the label object itself, while fill and border
            // are loaded as values. Only the last two write back through the change handlers in
            // this class.
            if (selectedItem.Equals(PositionItem))
                this.positionControl.BindLabelArea(this.labelArea);
            else if (selectedItem.Equals(AlignmentItem))
                this.alignmentControl.BindLabel(this.labelArea);
            else if (selectedItem.Equals(DefaultResources.Fill))
                this.fillControl.LoadFill(this.labelArea.Fill);
            else if (selectedItem.Equals(DefaultResources.Border))
                this.borderControl.LoadLine(this.labelArea.Border);
            // The panel is shown after its control is loaded, so it never appears with stale
            // values.
            ShowPanel(selectedItem);
        }

        void OnFillChanged(object sender, EventArgs e)
        {
            // Each change event replaces the label's fill with the control's current fill.
            this.labelArea.Fill = this.fillControl.CurrentFill;
        }

        void OnBorderChanged(object sender, EventArgs e)
        {
            // Each change event replaces the label's border with the control's current line.
            this.labelArea.Border = this.borderControl.Line;
        }
    }
}
