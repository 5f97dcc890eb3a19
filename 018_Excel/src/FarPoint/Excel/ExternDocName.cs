using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The body of an EXTERNNAME that names something in another workbook or an add-in: the sheet
    /// index (0 for the workbook), the name and its definition.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExternDocName : IBiff8Structure
    {
        public ushort ixals { get; set; }

        public ShortXLUnicodeString extName { get; set; }

        public ExtNameParsedFormula nameDefinition { get; set; }

        public void Read(BinaryReader reader)
        {
            ixals = reader.ReadUInt16();
            reader.ReadUInt16();
            extName = new ShortXLUnicodeString();
            extName.Read(reader);
            nameDefinition = new ExtNameParsedFormula();
            nameDefinition.Read(reader);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(ixals);
            writer.Write((ushort)0);
            extName.Write(writer);
            nameDefinition.Write(writer);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 4 + extName.Size + nameDefinition.Size; }
        }
    }
}
