namespace FarPoint.Win.Spread
{
    using System.Xml;

    /// <summary>
    /// Saves and loads the presentation part of the XML form (cell styles, spans, headers) of a spread, sheet or table.
    /// </summary>
    public interface ISerializePresentation
    {
        /// <summary>
        /// Writes the presentation into the element the caller has opened.
        /// </summary>
        bool Serialize(XmlTextWriter w);

        /// <summary>
        /// Reads the part back from the element the reader is on.
        /// </summary>
        bool Deserialize(XmlNodeReader r);
    }
}
