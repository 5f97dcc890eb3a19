/*
 * Each value is mapped by an explicit switch case rather than a numeric cast, and anything not
 * listed falls to one default per method: General for horizontal, Bottom for vertical, Center for
 * the two content-alignment splits. The two To-SC methods are extension methods on the grid's
 * enumerations, while the To-Cell methods take worksheet values as plain arguments. No state is
 * kept, so the methods can be called in any order and from any thread.
 */
using GcHorizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;
using GcVerticalAlignment = GrapeCity.Spreadsheet.VerticalAlignment;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Converts cell alignments between the grid's enumerations and the worksheet model's, value by
    /// value (their numbers differ). The worksheet has no general vertical alignment: the grid's
    /// General is bottom there, as in a worksheet cell that sets none.
    /// </summary>
    internal static class AlignmentHelper
    {
        /// <summary>
        /// Each listed grid value goes to the worksheet value of the same name; nothing is passed
        /// through by number, so a value cast from an out-of-range integer still lands on a defined
        /// result.
        /// </summary>
        internal static GcHorizontalAlignment ToSCHorizontalAlignment(this CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left:
                    return GcHorizontalAlignment.Left;
                case CellHorizontalAlignment.Center:
                    return GcHorizontalAlignment.Center;
                case CellHorizontalAlignment.Right:
                    return GcHorizontalAlignment.Right;
                case CellHorizontalAlignment.Justify:
                    return GcHorizontalAlignment.Justify;
                case CellHorizontalAlignment.Distributed:
                    return GcHorizontalAlignment.Distributed;
                // The grid's General and any grid value not named above end here.
                default:
                    return GcHorizontalAlignment.General;
            }
        }

        /// <summary>
        /// Fill shows as left aligned and center-across-selection as centered, the nearest the grid
        /// has.
        /// </summary>
        internal static CellHorizontalAlignment ToCellHorizontalAlignment(GcHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case GcHorizontalAlignment.Left:
                // Because Fill and CenterContinuous share a branch with Left and Center, a round
                // trip through this method and ToSCHorizontalAlignment does not return the
                // original value: Fill comes back as Left, and CenterContinuous as Center.
                case GcHorizontalAlignment.Fill:
                    return CellHorizontalAlignment.Left;
                case GcHorizontalAlignment.Center:
                case GcHorizontalAlignment.CenterContinuous:
                    return CellHorizontalAlignment.Center;
                case GcHorizontalAlignment.Right:
                    return CellHorizontalAlignment.Right;
                case GcHorizontalAlignment.Justify:
                    return CellHorizontalAlignment.Justify;
                case GcHorizontalAlignment.Distributed:
                    return CellHorizontalAlignment.Distributed;
                // General and any worksheet value without a case above become the grid's General.
                default:
                    return CellHorizontalAlignment.General;
            }
        }

        internal static GcVerticalAlignment ToSCVerticalAlignment(this CellVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    return GcVerticalAlignment.Top;
                case CellVerticalAlignment.Center:
                    return GcVerticalAlignment.Center;
                case CellVerticalAlignment.Justify:
                    return GcVerticalAlignment.Justify;
                case CellVerticalAlignment.Distributed:
                    return GcVerticalAlignment.Distributed;
                // The grid's General and any other value not named above all become Bottom here.
                default:
                    return GcVerticalAlignment.Bottom;
            }
        }

        internal static CellVerticalAlignment ToCellVerticalAlignment(GcVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case GcVerticalAlignment.Top:
                    return CellVerticalAlignment.Top;
                case GcVerticalAlignment.Center:
                    return CellVerticalAlignment.Center;
                case GcVerticalAlignment.Justify:
                    return CellVerticalAlignment.Justify;
                case GcVerticalAlignment.Distributed:
                    return CellVerticalAlignment.Distributed;
                // Bottom and any worksheet value not named above become the grid's Bottom. General
                // is therefore never returned: a grid General written as Bottom reads back as
                // Bottom.
                default:
                    return CellVerticalAlignment.Bottom;
            }
        }

        /// <summary>
        /// The vertical part of a content alignment (TopLeft gives Top, MiddleRight gives Center).
        /// </summary>
        internal static FarPoint.Win.VerticalAlignment GetVerticalAlignment(System.Drawing.ContentAlignment alignment)
        {
            switch (alignment)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                case System.Drawing.ContentAlignment.TopCenter:
                case System.Drawing.ContentAlignment.TopRight:
                    return FarPoint.Win.VerticalAlignment.Top;
                case System.Drawing.ContentAlignment.BottomLeft:
                case System.Drawing.ContentAlignment.BottomCenter:
                case System.Drawing.ContentAlignment.BottomRight:
                    return FarPoint.Win.VerticalAlignment.Bottom;
                // MiddleLeft, MiddleCenter and MiddleRight all reach this branch, as does any
                // value that matches none of the six cases above.
                default:
                    return FarPoint.Win.VerticalAlignment.Center;
            }
        }

        /// <summary>
        /// The horizontal part of a content alignment (TopLeft gives Left, BottomCenter gives Center).
        /// </summary>
        internal static FarPoint.Win.HorizontalAlignment GetHorizontalAlignment(System.Drawing.ContentAlignment alignment)
        {
            switch (alignment)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                case System.Drawing.ContentAlignment.MiddleLeft:
                case System.Drawing.ContentAlignment.BottomLeft:
                    return FarPoint.Win.HorizontalAlignment.Left;
                case System.Drawing.ContentAlignment.TopRight:
                case System.Drawing.ContentAlignment.MiddleRight:
                case System.Drawing.ContentAlignment.BottomRight:
                    return FarPoint.Win.HorizontalAlignment.Right;
                // TopCenter, MiddleCenter and BottomCenter all reach this branch, as does any
                // value that matches none of the six cases above.
                default:
                    return FarPoint.Win.HorizontalAlignment.Center;
            }
        }
    }
}
