using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the support for named styles in a style model.
    /// </summary>
    public interface INamedStyleSupport
    {
        /// <summary>
        /// Gets or sets the collection of named styles.
        /// </summary>
        NamedStyleCollection NamedStyles { get; set; }

        /// <summary>
        /// Gets the name of the style applied directly to the specified cell.
        /// </summary>
        string GetDirectName(int row, int column);

        /// <summary>
        /// Sets the name of the style applied directly to the specified cell.
        /// </summary>
        void SetDirectName(int row, int column, string styleName);

        /// <summary>
        /// Gets the name of the style applied directly to the specified alternating row.
        /// </summary>
        string GetDirectAltRowName(int index);

        /// <summary>
        /// Sets the name of the style applied directly to the specified alternating row.
        /// </summary>
        void SetDirectAltRowName(int index, string styleName);
    }

    /// <summary>
    /// Provides the support for a parent style model.
    /// </summary>
    public interface IParentStyleModelSupport
    {
        /// <summary>
        /// Gets or sets the parent style model.
        /// </summary>
        ISheetStyleModel Parent { get; set; }
    }

    /// <summary>
    /// Provides the support for parse formats of cells.
    /// </summary>
    public interface IParseFormatSupport
    {
        /// <summary>
        /// Gets the parse format of the specified cell.
        /// </summary>
        void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info);

        /// <summary>
        /// Sets the parse format of the specified cell.
        /// </summary>
        void SetParseFormat(int row, int column, string formatString, IFormatProvider info);
    }
}
