namespace FarPoint.Win.Spread
{
    using System.Xml;

    /// <summary>
    /// Saves and loads the data part of the XML form (values and formulas) of a spread, sheet or table.
    /// </summary>
    public interface ISerializeData
    {
        /// <summary>
        /// Writes the data into the element the caller has opened.
        /// </summary>
        bool Serialize(XmlTextWriter w);

        /// <summary>
        /// Writes the data; with dataOnly, the values alone.
        /// </summary>
        bool Serialize(XmlTextWriter w, bool dataOnly);

        /// <summary>
        /// Reads the part back from the element the reader is on.
        /// </summary>
        bool Deserialize(XmlNodeReader r);
    }
}
