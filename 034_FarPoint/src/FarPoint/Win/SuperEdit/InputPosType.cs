namespace FarPoint.Win.SuperEdit
{
/// <summary>
    /// These item are here to supply the input manager folks with some information about how they should
    /// report positions they return foundational routines.
    /// </summary>
    public enum InputPosType
    {
        /// <summary>
        /// Input position is considered a show-or-hide literal (On input these are moved over)
        /// This covers the likes of input mask separator type stuff.
        /// </summary>
        InsertPos,

        /// <summary>
        /// when caret position is over a numeric field
        /// </summary>
        FixedFldPos,

        /// <summary>
        /// This covers cases where text exists and should not be moved over. This input type
        /// also can occasionally be input as well. E.g. negative sign.
        /// </summary>
        LiteralPos
    }
}
