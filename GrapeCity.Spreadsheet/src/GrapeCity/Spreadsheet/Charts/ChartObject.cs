using System.ComponentModel;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// A chart on a sheet: the graphic object of its frame, shown and saved by its associated object (the host's
    /// chart), with the part of it the user has selected.
    /// </summary>
    public class ChartObject : GraphicObject, IChartObject, IChart, ICompositeShape
    {
        public ChartObject(IGraphicAssociatedObject associated)
            : base(associated)
        {
        }

        public new bool Visible
        {
            get => Parent?.Visible ?? false;
            set { if (Parent != null) Parent.Visible = value; }
        }

        /// <summary>Takes the chart's frame off its sheet.</summary>
        public override void Delete() => Parent?.Delete();

        /// <summary>How the chart follows the cells under it; null when it follows its frame.</summary>
        public Placement? Anchor { get; set; }

        /// <summary>The part of the chart selected (a series, labels, the legend), or null.</summary>
        public ChartHitTestResult SelectedElement { get; private set; }

        IChart IChartObject.Chart => this;

        /// <summary>Selects a part of the chart (null: the chart as a whole).</summary>
        public void Select(ChartHitTestResult element, bool notify)
        {
            SelectedElement = element;
            if (notify) AssociatedObject?.NotifyUI();
        }

        /// <summary>Deselects the selected part; false when none was selected.</summary>
        public bool DeselectChartElement()
        {
            if (SelectedElement == null) return false;
            SelectedElement = null;
            AssociatedObject?.NotifyUI();
            return true;
        }

        /// <summary>Raised before the chart's context menu shows; a handler cancels it to show its own.</summary>
        public event CancelEventHandler BeforeRightClick;

        public void OnBeforeRightClick(object sender, CancelEventArgs e) => BeforeRightClick?.Invoke(sender, e);

        /// <summary>Reads the shapes drawn over the chart (its drawing part) into the chart's object.</summary>
        public void ImportUserShapes(PackagePart part, string partName, ImportContext context, Worksheet sheet)
        {
            if (part == null || AssociatedObject == null) return;
            using (var stream = part.GetStream())
            using (var reader = System.Xml.XmlReader.Create(stream))
                AssociatedObject.Import(reader, part, context, sheet);
        }

        // The shapes drawn on the chart are those of its frame.
        public int Count => Parent?.Count ?? 0;

        IShape ICompositeShape.this[int index] => ((ICompositeShape)Parent)[index];

        public bool ContainsSelectedChild() => Parent?.ContainsSelectedChild() ?? false;

        public Shape[] GetSelectedChilds() => Parent?.GetSelectedChilds() ?? new Shape[0];

        public override GrapeCity.Drawing.Rectangle CalculateRect(GrapeCity.Drawing.IDrawingContext context, DrawingObject child, GrapeCity.Drawing.Rectangle bounds, double zoom)
            => Parent == null ? bounds : Parent.CalculateRect(context, child, bounds, zoom);

        public override void Paint(Workbook workbook, GrapeCity.Drawing.IDrawingContext context, GrapeCity.Drawing.Rectangle bounds) => Parent?.Paint(workbook, context, bounds);

        void IChart.Location(ChartLocation location, string name)
        {
            if (name != null) Name = name;
        }
    }
}
