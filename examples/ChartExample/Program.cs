using System;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;

namespace ChartExample
{
    /// <summary>
    /// A bar chart over a few values in a window (the chart runs unlicensed and says so on its face), with a button
    /// that opens the chart designer on a copy of that chart's model, as the chart's designer verb does; OK in the
    /// designer gives the chart the designed model, Cancel leaves the chart as it was.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            var series = new BarSeries();
            foreach (double value in new[] { 3.0, 7.5, 5.0, 9.0 })
            {
                series.Values.Add(value);
            }
            var area = new YPlotArea();
            area.Series.Add(series);
            var model = new ChartModel();
            model.PlotAreas.Add(area);
            var chart = new RallaTec { Dock = DockStyle.Fill, Model = model };

            var designButton = new Button { Text = "Designer...", Dock = DockStyle.Bottom };
            designButton.Click += (sender, e) =>
            {
                using (var designer = new Designer { Model = (ChartModel)chart.Model.Clone() })
                {
                    if (designer.ShowDialog() == DialogResult.OK)
                    {
                        chart.Model = designer.Model;
                    }
                }
            };
            var form = new Form { Text = "Chart", ClientSize = new System.Drawing.Size(520, 400) };
            form.Controls.Add(chart);
            form.Controls.Add(designButton);
            Application.Run(form);
        }
    }
}
