/*
 * Handler signature for sticky note events, taking StickyNoteEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void StickyNoteEventHandler(object sender, StickyNoteEventArgs e);
}
