namespace FarPoint.Excel
{
    /// <summary>
    /// A shape written to a sheet: its drawing container and the OBJ record that goes with it.
    /// </summary>
    internal class ShapeEntry
    {
        public OfficeArtSpContainer ShapeContainer { get; set; }

        public OBJ ObjRecord { get; set; }
    }
}
