namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the style of range group button.
    /// </summary>
	public enum RangeGroupButtonStyle
	{
        /// <summary>
        /// Plus - Minus button.
        /// </summary>
		Standard,
        /// <summary>
        /// BoldFrame button with plus - minus character.
        /// </summary>
		System,
        /// <summary>
        /// Enhanced style button with plus - minus character.
        /// </summary>
		Enhanced
	}
}
