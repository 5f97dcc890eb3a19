namespace FarPoint.Win.Spread
{
    using System.Xml;

    /// <summary>
    /// Saves and loads the drawing part of the XML form (shapes, pictures and charts) of a spread or sheet.
    /// </summary>
    public interface ISerializeDrawing
    {
        /// <summary>
        /// Writes the drawing objects into the element the caller has opened.
        /// </summary>
        bool Serialize(XmlTextWriter w);

        /// <summary>
        /// Reads the part back from the element the reader is on.
        /// </summary>
        bool Deserialize(XmlNodeReader r);
    }
}
