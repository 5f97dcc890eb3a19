namespace FarPoint.Win.SuperEdit
{
    /// <summary>
    /// ISEditFormatter provides the input interface so that the format supplied can be externally supplied in three places.
    /// Namely, it can be set
    /// 
    ///     1) By directly setting this object in code,
    ///     2) by using the FormatProvider property on the superedit,
    ///     3) by using the MaskType property on the superedit.
    ///     
    /// MaskType's provide the easiest options for the low to moderately difficult Data types. FormatProvider's provide
    /// for greater flexibility and customizability of the input mechanism of the superedit. Lastly, setting the
    /// <see cref="FarPoint.Win.SuperEdit.ISEditFormatter" /> directly would allow for unlimited complexity and flexibility
    /// that could be supplying a dropdown inside a grid with active html.
    /// </summary>
    public interface ISEditFormatter
    {
        /// <summary>
        /// General purpose Regional setting variable from which users can get/set members of the
        /// editor's regional settings directly
        /// </summary>
        IRegionalSettings RegionSettings { get; set; }
        /// <summary>
        /// Pointer to the actual input manageer interface, explained in another doc.
        /// </summary>
        IManageFmtInput ManageInput { get; }
        /// <summary>
        /// Return Object/value from formatted string.
        /// </summary>
        /// <param name="value"> Formatted input string</param>
        /// <returns> Value parsed from the formatted string.</returns>
        object FromFormattedString(string value);
        /// <summary>
        /// Format this input a certain way based on the regional settings of the formatter.
        /// </summary>
        /// <param name="value"> Object value to be converted to formatted string</param>
        /// <returns> Returns string value.</returns>
        string ToFormattedString(object value);
        /// <summary>
        /// Returns formatted string based on regional settings from an unformatted string (i.e) a simple raw string.
        /// </summary>
        /// <param name="value"> string to be converted to formatted string.</param>
        /// <returns> Formatted (as per regional settings) output string.</returns>
        object FromUnformattedString(string value);
        /// <summary>
        /// Reverse of FromUnformattedString. Returns unformatted string value from a string value
        /// that has been formatted as per the regional settings.
        /// </summary>
        /// <param name="value">Valid formatted (as per regional settings) string.</param>
        /// <returns>Unformatted raw string.</returns>
        string ToUnformattedString(object value);
    }
}
