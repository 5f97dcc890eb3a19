namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of a drawing object, as the ot field of its OBJ record's common object data holds it.
    /// </summary>
    internal enum ObjectType
    {
        Group = 0x00,
        Line = 0x01,
        Rectangle = 0x02,
        Oval = 0x03,
        Arc = 0x04,
        Chart = 0x05,
        Text = 0x06,
        Button = 0x07,
        PictureObj = 0x08,
        Polygon = 0x09,
        CheckBox = 0x0B,
        OptionButton = 0x0C,
        EditBox = 0x0D,
        Label = 0x0E,
        DialogBox = 0x0F,
        Spinner = 0x10,
        Scrollbar = 0x11,
        List = 0x12,
        GroupBox = 0x13,
        ComboBox = 0x14,
        Comment = 0x19,
        OfficeArt = 0x1E,
    }
}
