using GrapeCity.Drawing.Effects;

namespace GrapeCity.Drawing
{
    /// <summary>A shape as it is painted: its bounds, children and effects.</summary>
    public interface IVisualShape
    {
        Rectangle Bounds { get; set; }

        IVisualShape Parent { get; }

        int ChildCount { get; }

        IVisualShape this[int index] { get; }

        /// <summary>The element that shows the shape's text, or null.</summary>
        IVisualShape TextVisualElement { get; }

        bool ClipToBounds { get; }

        Effect[] Effects { get; }

        void Reset();
    }
}
