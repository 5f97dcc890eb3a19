/*
 * Tests that copies and saved forms of a chart model keep their settings: Clone of a model and of
 * a series collection, template save and load through RallaTec's SaveToTemplate and
 * LoadFromTemplate on memory streams, and BinaryFormatter serialization. Each test builds a small
 * ChartModel by hand, copies or saves it, and checks a few properties of the result. The template
 * tests rewind, rewrite or empty the stream between steps, so that each load or save sees only the
 * data meant for it.
 */
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using FarPoint.Win.Chart;
using Xunit;

public class ModelCopyTests
{
    [Fact]
    public void ACopiedModelKeepsItsTitle()
    {
        LabelArea title = new LabelArea();
        title.Text = "Sales";
        title.TextDirection = TextDirection.Rotate90Degree;
        ChartModel model = new ChartModel();
        model.LabelAreas.Add(title);

        // Clone returns object, hence the cast; the checks then read the copy's first label area.
        ChartModel copy = (ChartModel)model.Clone();
        Assert.Equal("Sales", copy.LabelAreas[0].Text);
        Assert.Equal(TextDirection.Rotate90Degree, copy.LabelAreas[0].TextDirection);
        // Saving the copy through a RallaTec must not throw; nothing about the saved data is
        // checked.
        using (RallaTec chart = new RallaTec())
        using (MemoryStream stream = new MemoryStream())
        {
            chart.Model = copy;
            chart.SaveToTemplate(stream);
        }
    }

    [Fact]
    public void ATitleBoundToCellsIsSaved()
    {
        // The title is bound to column Name of a two-row table, and the loaded text "Q1 Sales" is
        // the two rows' values joined by a space.
        DataTable cells = new DataTable("cells");
        cells.Columns.Add("Name");
        cells.Rows.Add("Q1");
        cells.Rows.Add("Sales");
        LabelArea title = new LabelArea();
        title.TextDataSource = cells;
        title.TextDataField = "Name";
        ChartModel model = new ChartModel();
        model.LabelAreas.Add(title);

        using (RallaTec chart = new RallaTec())
        using (RallaTec loaded = new RallaTec())
        using (MemoryStream stream = new MemoryStream())
        {
            chart.Model = model;
            chart.SaveToTemplate(stream);
            // Rewinds the stream so the load reads the template from its start.
            stream.Position = 0;
            loaded.LoadFromTemplate(stream);
            Assert.Equal("Name", loaded.Model.LabelAreas[0].TextDataField);
            Assert.Equal("Q1 Sales", loaded.Model.LabelAreas[0].Text);
        }
    }

    [Fact]
    public void LineSeriesLoadsAndKeepsItsErrorBars()
    {
        LineSeries series = new LineSeries();
        series.Values.Add(3);
        series.Values.Add(5);
        YPlotArea area = new YPlotArea();
        area.Series.Add(series);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);

        using (RallaTec chart = new RallaTec())
        using (MemoryStream stream = new MemoryStream())
        {
            chart.Model = model;
            chart.SaveToTemplate(stream);
            // An ErrorBars element is inserted after the PointMarkers element of the saved XML, so
            // the load must read error bars on a line series; the replace inserts it only where
            // the saver wrote "<PointMarkers />" exactly.
            string xml = Encoding.UTF8.GetString(stream.ToArray()).Replace("<PointMarkers />",
                "<PointMarkers /><ErrorBars Index=\"0\" NoEndCap=\"False\" ValueType=\"FixedValue\" Value=\"1\" />");
            chart.LoadFromTemplate(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            // The loaded model, error bars included, must paint without throwing before it is
            // saved again.
            using (Bitmap bitmap = new Bitmap(300, 200))
            using (Graphics g = Graphics.FromImage(bitmap))
                new Chart2DRenderer().Paint(g, new RectangleF(0, 0, 300, 200), chart.Model);
            // Empties the stream so the second save is not mixed with the first.
            stream.SetLength(0);
            chart.SaveToTemplate(stream);
            Assert.Contains("ValueType=\"FixedValue\"", Encoding.UTF8.GetString(stream.ToArray()));
        }
    }

    [Fact]
    public void AWaterfallChartSavesAndLoadsInBinary()
    {
        WaterfallSeries series = new WaterfallSeries();
        series.Values.Add(4);
        series.CategoryNames.Add("Start");
        YPlotArea area = new YPlotArea();
        area.Series.Add(series);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);

        // The designer's .bin save and open: the open tries a data contract read first.
        using (MemoryStream stream = new MemoryStream())
        {
            // Writes the model and then a view type into one stream, as two objects back to back.
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, model);
            formatter.Serialize(stream, ChartViewType.View3D);
            stream.Position = 0;
            // Reading the binary stream as a data contract must fail with a
            // SerializationException, so an open that tries that read first can fall back to the
            // binary one.
            DataContractSerializer contract = new DataContractSerializer(typeof(object),
                new DataContractSerializerSettings { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });
            Assert.ThrowsAny<SerializationException>(() => contract.ReadObject(stream));
            stream.Position = 0;
            // After rewinding, the two objects come back in the order they were written; the
            // loaded model passes through the ChartModel constructor, and its series must keep its
            // type and its category name.
            ChartModel loaded = new ChartModel((ChartModel)formatter.Deserialize(stream));
            Assert.Equal(ChartViewType.View3D, (ChartViewType)formatter.Deserialize(stream));
            WaterfallSeries loadedSeries = Assert.IsType<WaterfallSeries>(((YPlotArea)loaded.PlotAreas[0]).Series[0]);
            Assert.Equal("Start", loadedSeries.CategoryNames[0]);
        }
    }

    [Fact]
    public void AnEditInACopiedSeriesCollectionStaysInTheCopy()
    {
        YPlotArea area = new YPlotArea();
        area.Series.Add(new BarSeries());
        SeriesCollection copy = (SeriesCollection)area.Series.Clone();
        // The counter is attached after cloning and before the copy is edited, so any list change
        // that edit raised on the source would show.
        int sourceChanges = 0;
        area.Series.ListChanged += (sender, e) => sourceChanges++;

        copy[0].SeriesName = "Copy";

        Assert.Equal(0, sourceChanges);
    }
}
