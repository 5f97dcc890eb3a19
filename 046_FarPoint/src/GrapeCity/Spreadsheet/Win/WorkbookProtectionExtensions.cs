using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Workbook structure protection as the grid saves it in its own XML: the element
    /// "wbProtection" with the workbook locks and, when there is one, the password of a legacy file
    /// (kept as bytes, it is never turned back into text).
    /// </summary>
    internal static class WorkbookProtectionExtensions
    {
        private const string LocksAttribute = "locks";
        private const string LegacyPasswordAttribute = "legacyPassword";

        /// <summary>Writes the wbProtection element of a protected workbook.</summary>
        internal static void SerializeProtectedStructure(Workbook workbook, byte[] legacyPassword, XmlTextWriter writer)
        {
            if (workbook == null || writer == null)
                return;
            writer.WriteStartElement("wbProtection");
            writer.WriteAttributeString(LocksAttribute, ((int)workbook.Locks).ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (legacyPassword != null && legacyPassword.Length > 0)
                writer.WriteAttributeString(LegacyPasswordAttribute, Convert.ToBase64String(legacyPassword));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the wbProtection element the reader stands on and protects the workbook with its
        /// locks; the legacy password is handed back and kept by a grid workbook.
        /// </summary>
        internal static void DeserializeProtectedStructure(Workbook workbook, out byte[] legacyPassword, XmlNodeReader reader)
        {
            legacyPassword = null;
            if (workbook == null || reader == null || reader.NodeType != XmlNodeType.Element)
                return;
            int locks;
            string text = reader.GetAttribute(LocksAttribute);
            if (!int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out locks))
                locks = (int)WorkbookLocks.LockStructure;
            string password = reader.GetAttribute(LegacyPasswordAttribute);
            if (!string.IsNullOrEmpty(password))
                legacyPassword = Convert.FromBase64String(password);
            workbook.Protect((WorkbookLocks)locks, null);
            (workbook as SpreadWorkbook)?.SetLegacyPassword(legacyPassword);
        }
    }

    /// <summary>The password a legacy file gave a worksheet, kept as bytes beside the worksheet.</summary>
    internal static class WorksheetProtectionExtensions
    {
        private sealed class Holder
        {
            internal byte[] Password;
        }

        private static readonly ConditionalWeakTable<Worksheet, Holder> passwords = new ConditionalWeakTable<Worksheet, Holder>();

        internal static byte[] GetLegacyPassword(Worksheet worksheet)
        {
            Holder holder;
            return worksheet != null && passwords.TryGetValue(worksheet, out holder) ? holder.Password : null;
        }

        internal static void SetLegacyPassword(Worksheet worksheet, byte[] password)
        {
            if (worksheet == null)
                return;
            passwords.Remove(worksheet);
            if (password != null)
                passwords.Add(worksheet, new Holder { Password = password });
        }
    }
}
