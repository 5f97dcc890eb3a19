namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Drawing;

    /// <summary>
    /// A font as the settings file keeps it (family, size in points, style); it converts to and
    /// from Font.
    /// </summary>
    public class SerializableFont
    {
        public string FontFamily { get; set; } = "Courier New";

        public float Size { get; set; } = 8f;

        public FontStyle Style { get; set; }

        public static implicit operator Font(SerializableFont font)
        {
            return font == null ? null : new Font(font.FontFamily, font.Size, font.Style, GraphicsUnit.Point);
        }

        public static implicit operator SerializableFont(Font font)
        {
            return font == null ? null : new SerializableFont { FontFamily = font.FontFamily.Name, Size = font.SizeInPoints, Style = font.Style };
        }
    }
}
