using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>What a graphic frame shows (a chart, a slicer), with the frame it is in.</summary>
    public abstract class GraphicObject
    {
        protected GraphicObject(IGraphicAssociatedObject associated)
        {
            AssociatedObject = associated;
        }

        public IGraphicAssociatedObject AssociatedObject { get; set; }

        public string Name { get; set; }

        /// <summary>The frame the object is in.</summary>
        public GraphicFrame Parent { get; internal set; }
    }
}
