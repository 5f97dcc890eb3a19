/*
 * Preset material names, four legacy ones first and then the rest, each written by name, so
 * softmetal stays all lower case. A field of this type left unset holds legacyMatte.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Preset materials of a 3-D shape.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_PresetMaterialType
    {
        legacyMatte,
        legacyPlastic,
        legacyMetal,
        legacyWireframe,
        matte,
        plastic,
        metal,
        warmMatte,
        translucentPowder,
        powder,
        dkEdge,
        softEdge,
        clear,
        flat,
        softmetal,
    }
}
