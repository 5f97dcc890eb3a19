/*
 * Handler signature for style container events, hidden from IntelliSense by EditorBrowsable Never.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void StyleContainerEventHandler(object sender, StyleContainerEventArgs e);
}
