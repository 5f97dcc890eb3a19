namespace FarPoint.Excel
{
    /// <summary>
    /// The type word that starts each subrecord of an OBJ record.
    /// </summary>
    internal enum SubrecordType : short
    {
        End = 0x00,
        Macro = 0x04,
        Button = 0x05,
        Gmo = 0x06,
        ClipboardFormat = 0x07,
        PictFlags = 0x08,
        PictFmla = 0x09,
        CheckBoxLink = 0x0A,
        RadioButton = 0x0B,
        ScrollBar = 0x0C,
        Note = 0x0D,
        ScrollbarFmla = 0x0E,
        GroupBoxData = 0x0F,
        EditBoxData = 0x10,
        RadioButtonData = 0x11,
        CheckBoxData = 0x12,
        ListBoxData = 0x13,
        ObjLink = 0x14,
        CommonObject = 0x15,
    }
}
