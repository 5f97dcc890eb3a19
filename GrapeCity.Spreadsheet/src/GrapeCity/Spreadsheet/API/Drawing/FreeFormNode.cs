using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Drawing
{
    /// <summary>
    /// One node of a free-form path: where it is, the kind of segment that ends at it (with its two Bezier control
    /// points for a curve), how it keeps its handles, and whether it closes its path.
    /// </summary>
    public struct FreeFormNode
    {
        public FreeFormNode(int pathIndex, int nodeIndex, Point location, SegmentType segmentType, EditingType editingType, Point? control1, Point? control2, bool isClosedNode)
        {
            PathIndex = pathIndex;
            NodeIndex = nodeIndex;
            Location = location;
            SegmentType = segmentType;
            EditingType = editingType;
            Control1 = control1;
            Control2 = control2;
            IsClosedNode = isClosedNode;
        }

        /// <summary>The path of the builder holding the node.</summary>
        public int PathIndex { get; }

        /// <summary>The node's place in its path.</summary>
        public int NodeIndex { get; }

        public Point Location { get; }

        public SegmentType SegmentType { get; }

        public EditingType EditingType { get; }

        /// <summary>The control point near the previous node (curves only).</summary>
        public Point? Control1 { get; }

        /// <summary>The control point near this node (curves only).</summary>
        public Point? Control2 { get; }

        /// <summary>True for the node that closes its path back to the first one.</summary>
        public bool IsClosedNode { get; }
    }
}
