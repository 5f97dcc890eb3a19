/*
 * Maps a custGeom element. The guide lists and the path list become arrays, and each array is
 * wrapped in its own list element.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A custom shape geometry: its guides, text rectangle and paths.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_CustomGeometry2D
    {
        /// <summary>
        /// Adjust values, which are guides a user can change. A null array leaves avLst out, and an
        /// empty array writes an empty avLst.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("avLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("gd", IsNullable=false)]
        public CT_GeomGuide[] avLst;

        /// <summary>
        /// Computed guides, each a gd item inside gdLst; null and empty are handled as for avLst.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("gdLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("gd", IsNullable=false)]
        public CT_GeomGuide[] gdLst;

        /// <summary>
        /// The text rectangle; null leaves it out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("rect")]
        public CT_GeomRect rect;

        /// <summary>
        /// The paths that draw the shape, each written as a path element inside pathLst.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("pathLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("path", IsNullable=false)]
        public CT_Path2D[] pathLst;
    }
}
