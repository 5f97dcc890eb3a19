using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// The select-data dialog of a chart on the sheet: the series of the chart in a list and the data
    /// range (a reference formula) of the selected one, edited in place. With OK the edited ranges are
    /// kept on the chart, which applies them when the dialog has closed (<see cref="SpreadChart.ApplyDataSource"/>).
    /// </summary>
    public class ChartSelectDataSource : Form
    {
        /// <summary>The chart whose data is selected.</summary>
        internal SpreadChart chart;
        private readonly ListBox seriesList = new ListBox();
        private readonly TextBox rangeBox = new TextBox();
        private readonly Label rangeLabel = new Label();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        /// <summary>
        /// Creates the dialog for <paramref name="chart"/> of <paramref name="spread"/>: one entry per
        /// series holding data, with the data range its data source has now.
        /// </summary>
        public ChartSelectDataSource(RalraNo spread, SpreadChart chart)
        {
            this.chart = chart;
            this.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.SelectData");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(360, 250);

            this.seriesList.SetBounds(12, 12, 336, 140);
            this.seriesList.SelectedIndexChanged += this.OnSeriesSelected;
            this.rangeLabel.SetBounds(12, 162, 336, 16);
            this.rangeLabel.Text = SpreadResources.ResourceStrings2.GetString("DataRangeLabel");
            this.rangeBox.SetBounds(12, 180, 336, 20);
            this.rangeBox.TextChanged += this.OnRangeChanged;
            this.okButton.SetBounds(192, 214, 75, 24);
            this.okButton.Text = SpreadResources.ResourceStrings2.GetString("Button.OK");
            this.okButton.Click += this.OnOkClick;
            this.cancelButton.SetBounds(273, 214, 75, 24);
            this.cancelButton.Text = SpreadResources.ResourceStrings2.GetString("Button.Cancel");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.Controls.AddRange(new Control[] { this.seriesList, this.rangeLabel, this.rangeBox, this.okButton, this.cancelButton });

            if (chart != null)
            {
                foreach (Series series in chart.SeriesContainsData)
                {
                    SeriesDataSource dataSource = SpreadChartExtension.Instance.CreateSeriesDataSource(series, chart);
                    string formula = dataSource != null && dataSource.Data.Count > 0 && dataSource.Data[0] != null ? dataSource.Data[0].Formula : null;
                    this.seriesList.Items.Add(new SeriesSelection(series, formula));
                }
            }
            if (this.seriesList.Items.Count > 0)
            {
                this.seriesList.SelectedIndex = 0;
            }
            else
            {
                this.rangeBox.Enabled = false;
            }
        }

        private void OnSeriesSelected(object sender, EventArgs e)
        {
            SeriesSelection selection = this.seriesList.SelectedItem as SeriesSelection;
            this.rangeBox.Text = selection != null ? selection.DataFormula ?? string.Empty : string.Empty;
        }

        private void OnRangeChanged(object sender, EventArgs e)
        {
            SeriesSelection selection = this.seriesList.SelectedItem as SeriesSelection;
            if (selection != null && !string.Equals(selection.DataFormula ?? string.Empty, this.rangeBox.Text))
            {
                selection.DataFormula = this.rangeBox.Text;
                selection.Changed = true;
            }
        }

        /// <summary>Keeps the series whose range was edited on the chart and closes with OK.</summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            List<SeriesSelection> changed = new List<SeriesSelection>();
            foreach (SeriesSelection selection in this.seriesList.Items)
            {
                if (selection.Changed)
                {
                    changed.Add(selection);
                }
            }
            if (this.chart != null)
            {
                this.chart.PendingDataSelections = changed;
            }
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>A series of the chart in the dialog's list, with the data range edited for it.</summary>
        public class SeriesSelection
        {
            internal SeriesSelection(Series series, string dataFormula)
            {
                this.Series = series;
                this.DataFormula = dataFormula;
            }

            /// <summary>Gets the series.</summary>
            public Series Series { get; }

            /// <summary>Gets the data range (reference formula) of the series.</summary>
            public string DataFormula { get; internal set; }

            /// <summary>Gets whether the range was edited in the dialog.</summary>
            internal bool Changed { get; set; }

            /// <summary>The series name, as the list shows it.</summary>
            public override string ToString()
            {
                return this.Series != null ? this.Series.SeriesName ?? string.Empty : string.Empty;
            }
        }
    }
}
