namespace FarPoint.Win.Spread
{
    using System.Collections;
    using System.Xml;

    /// <summary>
    /// Saves the presentation part with its cell styles merged into named styles (the style-merging save).
    /// </summary>
    public interface ISerializePresentation2 : ISerializePresentation
    {
        /// <summary>
        /// Writes the presentation, naming each cell style through styleNames and adding the
        /// styles it merges to the list that context carries.
        /// </summary>
        bool Serialize2(XmlTextWriter w, Hashtable styleNames, object context);
    }
}
