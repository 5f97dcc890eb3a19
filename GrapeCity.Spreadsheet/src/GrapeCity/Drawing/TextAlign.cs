/*
 * Lists eleven text alignments with fixed numbers from 0 to 10, in alphabetical order of their
 * names.
 */
namespace GrapeCity.Drawing
{
    /// <summary>TextAlign values as the callers name them.</summary>
    public enum TextAlign
    {
        BottomCenter = 0,
        Center = 1,
        Distributed = 2,
        Left = 3,
        MiddleCenter = 4,
        Right = 5,
        TextBottomPictTop = 6,
        TextLeftPictRight = 7,
        TextRightPictLeft = 8,
        TextTopPictBottom = 9,
        TopCenter = 10,
    }
}
