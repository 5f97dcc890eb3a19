using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>What a graphic frame shows (a chart, a slicer), with the frame it is in: a drawing object inside its frame.</summary>
    public abstract class GraphicObject : DrawingObject
    {
        protected GraphicObject(IGraphicAssociatedObject associated)
            : base(null)
        {
            AssociatedObject = associated;
        }

        public IGraphicAssociatedObject AssociatedObject { get; set; }

        /// <summary>The frame the object is in.</summary>
        public new GraphicFrame Parent
        {
            get => base.Parent as GraphicFrame;
            internal set => base.Parent = value;
        }
    }
}
