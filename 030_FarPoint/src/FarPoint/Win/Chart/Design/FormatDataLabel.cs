/*
 * Shows a two-page dialog for the data labels of one series: a general page and an alignment page,
 * each held in a bordered panel keyed by its list text. Choosing a list entry hands the series to
 * the matching page, then shows the panel whose key equals the entry.
 */
using System;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Dialog that edits the data labels of one series: what they contain and their number format,
    /// and the direction and angle of their text. The pages write to the series.
    /// </summary>
    public class FormatDataLabel : RallaTecBaseDialog
    {
        Series series;
        GeneralLabelControl generalControl;
        AlignmentControl alignmentControl;

        public FormatDataLabel(ChartModel chartModel, ChartViewType viewType, Series series)
            : base(chartModel, viewType)
        {
            this.series = series;
            this.Text = DefaultResources.ResourceManager.GetString("FormatDataLabel");
            this.generalControl = new GeneralLabelControl();
            this.alignmentControl = new AlignmentControl();
            AddPropertyPanel(new BorderedPanel(), this.generalControl, DefaultResources.General);
            AddPropertyPanel(new BorderedPanel(), this.alignmentControl, AlignmentItem);
            // The list entries must be the same strings used as panel keys above, because the
            // selection handler compares and shows panels by the selected entry's text.
            this.propertyList.Items.AddRange(new object[] { DefaultResources.General, AlignmentItem });
            this.propertyList.SelectedIndex = 0;
        }

        static string AlignmentItem
        {
            get { return DefaultResources.ResourceManager.GetString("LabelAlignment"); }
        }

        protected override void OnPropertySelectedChanged(EventArgs e)
        {
            // Each selection binds the series again, so the page shows the series as it is when
            // the page is opened. An entry that matches neither key binds nothing but is still
            // passed to ShowPanel.
            string selectedItem = this.propertyList.SelectedItem.ToString();
            if (selectedItem.Equals(DefaultResources.General))
                this.generalControl.SetSeries(this.series);
            else if (selectedItem.Equals(AlignmentItem))
                this.alignmentControl.BindSeries(this.series);
            ShowPanel(selectedItem);
        }
    }
}
