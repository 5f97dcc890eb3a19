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
            Assert.True(chart.UndoManager.PerformUndoAction(new DeleteUndoAction(model, legend)));
            Assert.Empty(model.LegendAreas);
            Assert.True(chart.UndoManager.CanUndo);

            Assert.True(chart.UndoManager.Undo());
            Assert.Same(legend, model.LegendAreas[0]);
        }
    }
}
