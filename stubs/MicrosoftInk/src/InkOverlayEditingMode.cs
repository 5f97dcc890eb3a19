// Stand-in for Microsoft.Ink.InkOverlayEditingMode of the Tablet PC ink library.
namespace Microsoft.Ink
{
    /// <summary>
    /// What dragging on an ink picture does: draw strokes (Ink) or erase them (Delete).
    /// </summary>
    public enum InkOverlayEditingMode
    {
        Ink,
        Delete
    }
}
