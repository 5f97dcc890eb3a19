/*
 * Handler signature for note events, taking the sender and NoteEventArgs.
 */
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public delegate void NoteEventHandler(object sender, NoteEventArgs e);
}
