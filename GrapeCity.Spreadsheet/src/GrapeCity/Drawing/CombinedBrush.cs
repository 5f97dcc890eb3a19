/*
 * A brush made of other brushes held in a list; Count gives their number.
 */
using System.Collections.Generic;

namespace GrapeCity.Drawing
{
    /// <summary>Fills laid one over another.</summary>
    public class CombinedBrush : Brush
    {
        /// <summary>
        /// Never replaced, and the inherited Clone copies only this reference, so clones share one
        /// list.
        /// </summary>
        public List<Brush> Brushes { get; } = new List<Brush>();

        public int Count => Brushes.Count;
    }
}
