/*
 * Checks the chart's undo manager using delete actions on a model attached to a chart. A deleted
 * legend area or Pareto series comes back in its old place on Undo. An Undo or Redo cancelled
 * through its event returns false and leaves the action where it was, so CanUndo or CanRedo stays
 * true.
 */
using FarPoint.Win.Chart;
using Xunit;

public class UndoTests
{
    [Fact]
    public void ADeletedAreaComesBackOnUndo()
    {
        ChartModel model = new ChartModel();
        LegendArea legend = new LegendArea();
        model.LegendAreas.Add(legend);

        using (RallaTec chart = new RallaTec())
        {
            chart.Model = model;
            // PerformUndoAction carries out the delete at once, which is why the legend list is
            // already empty.
            Assert.True(chart.UndoManager.PerformUndoAction(new DeleteUndoAction(model, legend)));
            Assert.Empty(model.LegendAreas);
            Assert.True(chart.UndoManager.CanUndo);

            Assert.True(chart.UndoManager.Undo());
            Assert.Same(legend, model.LegendAreas[0]);
        }
    }

    [Fact]
    public void ADeletedParetoBarRemovesItsGroupAndComesBackOnUndo()
    {
        ParetoSeries first = new ParetoSeries();
        ParetoSeries second = new ParetoSeries();
        YPlotArea area = new YPlotArea();
        ValueAxis lineAxis = new ValueAxis();
        lineAxis.AxisId = 1;
        lineAxis.Location = AxisLocation.Far;
        area.YAxes.Add(lineAxis);
        // Both Pareto lines are put on the far axis with id 1 added above.
        first.ParetoLine.YAxisId = 1;
        second.ParetoLine.YAxisId = 1;
        area.Series.Add(first);
        area.Series.Add(second);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);

        using (RallaTec chart = new RallaTec())
        {
            chart.Model = model;
            // The selection names the second series' bar part with index -1, and deleting it
            // removes that whole series, leaving only the first.
            SeriesInfo selected = new SeriesInfo(area, second, second.Bar, -1);
            Assert.True(chart.UndoManager.PerformUndoAction(new DeleteUndoAction(model, selected)));
            Assert.Same(first, Assert.Single(area.Series));

            // Undo puts the second series back at its old index, after the first.
            Assert.True(chart.UndoManager.Undo());
            Assert.Equal(2, area.Series.Count);
            Assert.Same(first, area.Series[0]);
            Assert.Same(second, area.Series[1]);
        }
    }

    [Fact]
    public void ACancelledUndoOrRedoStaysOnItsStack()
    {
        ChartModel model = new ChartModel();
        LegendArea legend = new LegendArea();
        model.LegendAreas.Add(legend);

        using (RallaTec chart = new RallaTec())
        {
            chart.Model = model;
            // One flag read by both handlers lets each step be tried first cancelled, then
            // allowed.
            bool cancel = true;
            chart.UndoManager.UndoPerforming += (sender, e) => e.Cancel = cancel;
            chart.UndoManager.RedoPerforming += (sender, e) => e.Cancel = cancel;
            chart.UndoManager.PerformUndoAction(new DeleteUndoAction(model, legend));

            Assert.False(chart.UndoManager.Undo());
            Assert.True(chart.UndoManager.CanUndo);
            cancel = false;
            Assert.True(chart.UndoManager.Undo());
            Assert.Same(legend, model.LegendAreas[0]);

            cancel = true;
            // Redo here deletes the legend again, so an empty list shows it ran.
            Assert.False(chart.UndoManager.Redo());
            Assert.True(chart.UndoManager.CanRedo);
            cancel = false;
            Assert.True(chart.UndoManager.Redo());
            Assert.Empty(model.LegendAreas);
        }
    }
}
