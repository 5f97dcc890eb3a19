/*
 * Handler signature for group bar background painting, given its event arguments.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    public delegate void PaintGroupBarBackgroundEventHandler(object sender, PaintGroupBarBackgroundEventArgs e);
}
