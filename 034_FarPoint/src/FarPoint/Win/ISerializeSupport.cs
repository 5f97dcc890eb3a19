namespace FarPoint.Win
{
    using System.Xml;

    /// <summary>
    ///     Supports read/write from and to a .xml file or stream. 
    /// </summary>
    public interface ISerializeSupport
    {
        /// <summary>
        ///     Serialize object into XmlTextWriter
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        bool Serialize( XmlTextWriter w );

        /// <summary>
        ///     Deserialize object from XmlNodeReader
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        bool Deserialize( XmlNodeReader r );
    }

}
