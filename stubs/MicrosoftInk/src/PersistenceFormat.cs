// Stand-in for Microsoft.Ink.PersistenceFormat of the Tablet PC ink library.
namespace Microsoft.Ink
{
    /// <summary>
    /// The format Ink.Save writes: Gif is a picture of the strokes.
    /// </summary>
    public enum PersistenceFormat
    {
        Gif
    }
}
