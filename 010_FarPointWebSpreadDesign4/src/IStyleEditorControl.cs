namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// This interface is used to edit style object.
    /// </summary>
    internal interface IStyleEditorControl
    {
        /// <summary>
        /// Gets or sets a style (plus with owner cell) that should be modified.
        /// </summary>
        StyleWrapper Style { get; set; }

        /// <summary>
        /// Gets or sets a node that represent the target object for this style (maybe cell, column row ... or something else).
        /// </summary>
        Node Root { get; set; }

        /// <summary>
        /// Called when initial this control.
        /// </summary>
        /// <returns>true if the Style was loaded on this control.</returns>
        bool OnPreInit();

        /// <summary>
        /// Gets a value indicates whether the style was changed.
        /// </summary>
        /// <param name="style">Style wrapper instance.</param>
        /// <returns>true if the style changed.</returns>
        bool OnCompareStyle(StyleWrapper style);

        /// <summary>
        /// Initialize user interface.
        /// </summary>
        bool OnInit();

        /// <summary>
        /// Apply the modified Style into target object.
        /// </summary>
        bool OnApply();

        /// <summary>
        /// Validate a the modified Style. If anything is wrong the message will popup to tell user.
        /// </summary>
        bool OnValidate();
    }
}
