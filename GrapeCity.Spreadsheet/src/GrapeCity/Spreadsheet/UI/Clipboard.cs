using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// The system clipboard as the sheet's commands see it: which formats it holds (by name or by format id), its
    /// picture, emptying it, and the listing of its formats (open, enumerate, name, close).
    /// </summary>
    public static class Clipboard
    {
        private static List<uint> listed;

        /// <summary>True when the clipboard holds data of the named format.</summary>
        public static bool IsAvailable(string format)
        {
            try { return System.Windows.Forms.Clipboard.ContainsData(format); }
            catch (System.Runtime.InteropServices.ExternalException) { return false; }
        }

        /// <summary>True when the clipboard holds data of the format with that id (13 Unicode text, 17 device-independent bitmap...).</summary>
        public static bool IsAvailable(int format) => IsAvailable(System.Windows.Forms.DataFormats.GetFormat(format).Name) || (format == 17 && HasImage()) || (format == 13 && HasText());

        private static bool HasImage()
        {
            try { return System.Windows.Forms.Clipboard.ContainsImage(); }
            catch (System.Runtime.InteropServices.ExternalException) { return false; }
        }

        private static bool HasText()
        {
            try { return System.Windows.Forms.Clipboard.ContainsText(); }
            catch (System.Runtime.InteropServices.ExternalException) { return false; }
        }

        public static void Clear()
        {
            try { System.Windows.Forms.Clipboard.Clear(); }
            catch (System.Runtime.InteropServices.ExternalException) { }
        }

        /// <summary>The clipboard's picture as PNG data for a sheet to insert, or null when it holds none.</summary>
        public static Stream GetBitmap(IWorksheet worksheet)
        {
            System.Drawing.Image image;
            try { image = System.Windows.Forms.Clipboard.GetImage(); }
            catch (System.Runtime.InteropServices.ExternalException) { return null; }
            if (image == null) return null;
            var stream = new MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            image.Dispose();
            stream.Position = 0;
            return stream;
        }

        /// <summary>Takes the list of the clipboard's formats for <see cref="EnumClipboardFormats"/>; false when the clipboard can't be read.</summary>
        public static bool OpenClipboard(IntPtr owner)
        {
            try
            {
                var data = System.Windows.Forms.Clipboard.GetDataObject();
                listed = new List<uint>();
                if (data != null)
                    foreach (var name in data.GetFormats(false))
                        listed.Add((uint)System.Windows.Forms.DataFormats.GetFormat(name).Id);
                return true;
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                listed = null;
                return false;
            }
        }

        /// <summary>The format after <paramref name="format"/> in the list (the first for 0), or 0 at the end.</summary>
        public static uint EnumClipboardFormats(uint format)
        {
            if (listed == null || listed.Count == 0) return 0;
            if (format == 0) return listed[0];
            int i = listed.IndexOf(format);
            return i >= 0 && i + 1 < listed.Count ? listed[i + 1] : 0;
        }

        /// <summary>Writes the name of a format into <paramref name="name"/> (up to <paramref name="maxLength"/> characters); its length, 0 when unknown.</summary>
        public static int GetClipboardFormatName(uint format, StringBuilder name, int maxLength)
        {
            string text = System.Windows.Forms.DataFormats.GetFormat((int)format).Name;
            if (string.IsNullOrEmpty(text)) return 0;
            if (text.Length > maxLength) text = text.Substring(0, maxLength);
            name.Clear().Append(text);
            return text.Length;
        }

        public static void CloseClipboard() => listed = null;
    }
}
