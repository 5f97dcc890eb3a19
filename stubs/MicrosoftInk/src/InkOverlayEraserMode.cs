// Stand-in for Microsoft.Ink.InkOverlayEraserMode of the Tablet PC ink library.
namespace Microsoft.Ink
{
    /// <summary>
    /// How erasing works: StrokeErase removes each stroke the eraser touches as a whole.
    /// </summary>
    public enum InkOverlayEraserMode
    {
        StrokeErase
    }
}
