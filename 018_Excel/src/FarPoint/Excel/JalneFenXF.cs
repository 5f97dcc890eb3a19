using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// A cell format record: font, number format, alignment, protection, borders and fill.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenXF
    {
        /// <summary>
        /// Gets or sets the font ID.
        /// </summary>
        short FontID { get;set;}

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        Font Font { get;set;}

        /// <summary>
        /// Gets or sets the format ID.
        /// </summary>
        short FormatID { get;set;}

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        string Format { get;set;}

        /// <summary>
        /// Gets whether the Locked or Hidden properties are set.
        /// </summary>
        bool IsLockedOrHiddenSet { get;set;}

        /// <summary>
        /// Gets or sets the locked property.
        /// </summary>
        bool Locked { get;set;}

        /// <summary>
        /// Gets or sets the hidden property.
        /// </summary>
        bool Hidden { get;set;}

        /// <summary>
        /// Gets or sets whether the xf is style or not.
        /// </summary>
        bool Style { get;set;}

        /// <summary>
        /// Gets or sets the 123 prefix property.
        /// </summary>
        bool L123Prefix { get;set;}

        /// <summary>
        /// Gets or sets horizontal justification.
        /// </summary>
        byte AlignHorz { get;set;}

        /// <summary>
        /// Gets or sets vertical justification.
        /// </summary>
        byte AlignVert { get;set;}

        /// <summary>
        /// Gets or sets whether the last line of merged cell is justified.
        /// </summary>
        bool JustLast { get;set;}

        /// <summary>
        /// Gets or sets whether the text wraps inside the cell.
        /// </summary>
        bool Wrap { get;set;}

        /// <summary>
        /// Gets or sets rotation of the text in xf.
        /// </summary>
        byte Rotation { get;set;}
        
        /// <summary>
        /// Gets or sets the ident value.
        /// </summary>
        byte Indent { get;set;}

        /// <summary>
        /// Gets or sets whether shrink to fit is set.
        /// </summary>
        bool ShrinkToFit { get;set;}

        /// <summary>
        /// Gets or sets whether merge cell or not.
        /// </summary>
        bool MergeCell { get;set;}
        
        /// <summary>
        /// Gets or sets the text reading order.
        /// </summary>
        byte ReadingOrder { get;set;}

        /// <summary>
        /// Gets or sets is border set.
        /// </summary>
        bool BorderSet { get;set;}

        /// <summary>
        /// Gets or sets the borders diagonal style.
        /// </summary>
        byte DiagonalStyle { get; set;}

        /// <summary>
        /// Gets or sets back color which is used in the model.
        /// </summary>
        Color BackBackColor { get;set;}

        /// <summary>
        /// Gets or sets back fore color which is used in the model.
        /// </summary>
        Color BackForeColor { get;set;}

        /// <summary>
        /// Gets or sets whether the back color has been set.
        /// </summary>
        bool IsBackSet { get;set;}

        /// <summary>
        /// Gets whether the font is set.
        /// </summary>
        bool IsFontSet { get;set;}

        /// <summary>
        /// Gets or sets the fore color.
        /// </summary>
        Color ForeColor { get;set;}

        /// <summary>
        /// Gets or sets the cell type of the XF.
        /// </summary>
        FormatType CellType { get;set;}

        /// <summary>
        /// Gets borders style. The array has 8 elements for left, right, top, bottom,descending diagonal, asending diagonal, horizontal inside, Vertical inside borders.
        /// </summary>
        int[] GetBorderStyle();

        /// <summary>
        /// Sets borders style. The array has 8 elements for left, right, top, bottom,descending diagonal, asending diagonal, horizontal inside, Vertical inside borders.
        /// </summary>
        /// <param name="styles">An array to represent the border style.</param>
        void SetBorderStyle(int[] styles);

        /// <summary>
        /// Gets borders colors. The array has 8 elements for left, right, top, bottom,descending diagonal, asending diagonal, horizontal inside, Vertical inside borders.
        /// </summary>
        Color[] GetBorderColor();

        /// <summary>
        /// Sets borders colors. The array has 8 elements for left, right, top, bottom,descending diagonal, asending diagonal, horizontal inside, Vertical inside borders.
        /// </summary>
        void SetBorderColor(Color[] colors);
    }
}
