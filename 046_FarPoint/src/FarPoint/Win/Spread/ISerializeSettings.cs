namespace FarPoint.Win.Spread
{
    using System.Xml;

    /// <summary>
    /// Saves and loads the settings part of the XML form (behaviour and layout options) of a spread or sheet.
    /// </summary>
    public interface ISerializeSettings
    {
        /// <summary>
        /// Writes the settings into the element the caller has opened.
        /// </summary>
        bool Serialize(XmlTextWriter w);

        /// <summary>
        /// Reads the part back from the element the reader is on.
        /// </summary>
        bool Deserialize(XmlNodeReader r);
    }
}
