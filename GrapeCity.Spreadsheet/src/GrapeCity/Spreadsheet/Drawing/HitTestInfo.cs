using GrapeCity.Native;
using GrapeCity.Spreadsheet.API.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// What a point over the drawing layer hits: a hit code (<see cref="HitTestNative"/> values, or the codes of
    /// the shape editor's handles), the object hit, a part index (handle, path or node) and the free-form node hit.
    /// </summary>
    public struct HitTestInfo
    {
        /// <summary>Nothing hit: the point falls through to the cells.</summary>
        public static readonly HitTestInfo Transparent = new HitTestInfo((int)HitTestNative.Transparent, null, -1, null);

        public HitTestInfo(int hitTest, DrawingObject target)
            : this(hitTest, target, -1, null)
        {
        }

        public HitTestInfo(int hitTest, DrawingObject target, int value, FreeFormNode? node)
        {
            HitTest = hitTest;
            Target = target;
            Value = value;
            Node = node;
        }

        public int HitTest { get; set; }

        public DrawingObject Target { get; }

        public int Value { get; }

        public FreeFormNode? Node { get; }
    }
}
