// Stand-in for Microsoft.Ink.Strokes of the Tablet PC ink library.
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
    /// <summary>
    /// The strokes of an ink object; each stroke is its points in ink space (0.01 mm units).
    /// </summary>
    public class Strokes
    {
        internal readonly List<Point[]> Items = new List<Point[]>();

        public int Count
        {
            get { return Items.Count; }
        }
    }
}
