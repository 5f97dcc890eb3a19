/*
 * Drives the ChartExample program's own window end to end. A timer polls until Main has shown the
 * visible window titled Chart. It then opens the designer twice through the window's only button
 * and sets the first bar to 100 each time, closing it once with Cancel and once with OK. The first
 * bar read back after each run shows that Cancel leaves the chart at 3 and OK gives it 100.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using Xunit;

public class ChartExampleTests
{
    private static BarSeries FirstBar(ChartModel model)
    {
        return (BarSeries)model.PlotAreas[0].Series[0];
    }

    /// <summary>Sets the first bar to 100 in the designer the example's button opens, and ends it with result.</summary>
    private static double Design(Form window, DialogResult result)
    {
        // The button's click does not return until the designer closes, so the edit has to come
        // from this timer's tick.
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            Designer designer = Application.OpenForms.OfType<Designer>().FirstOrDefault(d => d.Visible);
            if (designer == null)
                return;
            timer.Dispose();
            FirstBar(designer.Model).Values[0] = 100;
            if (result == DialogResult.OK)
                ((Button)designer.Controls.Find("btnOK", true)[0]).PerformClick();
            else
                designer.DialogResult = DialogResult.Cancel; // as its Cancel button does, the changes not kept
        };
        timer.Start();
        window.Controls.OfType<Button>().Single().PerformClick();
        return FirstBar(window.Controls.OfType<RallaTec>().Single().Model).Values[0];
    }

    [Fact]
    public void TheExamplesDesignerKeepsTheChartOnCancelAndGivesItTheEditOnOk()
    {
        double afterCancel = 0, afterOk = 0;
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            Form window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Chart" && f.Visible);
            if (window == null)
                return;
            timer.Dispose();
            try
            {
                afterCancel = Design(window, DialogResult.Cancel);
                afterOk = Design(window, DialogResult.OK);
            }
            finally
            {
                window.Close();
            }
        };
        timer.Start();
        // Main runs the window's message loop and returns only after the tick handler closes the
        // window, so both results are set before the asserts.
        Assembly.Load("ChartExample").GetType("ChartExample.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

        Assert.Equal(3.0, afterCancel);
        Assert.Equal(100.0, afterOk);
    }
}
