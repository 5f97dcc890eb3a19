namespace FarPoint.Win.Spread
{
    using System.Xml;

    /// <summary>
    /// Saves the styles part with the styles that the presentation part has merged in (the style-merging save).
    /// </summary>
    public interface ISerializeStyles2 : ISerializeStyles
    {
        /// <summary>
        /// Writes the named styles together with the merged styles that context carries.
        /// </summary>
        bool Serialize2(XmlTextWriter w, object context);
    }
}
