namespace FarPoint.Win.Spread
{
    using System.Xml;

    /// <summary>
    /// Saves and loads the styles part of the XML form (the named styles) of a spread or sheet.
    /// </summary>
    public interface ISerializeStyles
    {
        /// <summary>
        /// Writes the named styles into the element the caller has opened.
        /// </summary>
        bool Serialize(XmlTextWriter w);

        /// <summary>
        /// Reads the part back from the element the reader is on.
        /// </summary>
        bool Deserialize(XmlNodeReader r);
    }
}
