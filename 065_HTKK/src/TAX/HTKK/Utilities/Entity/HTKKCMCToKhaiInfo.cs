using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// The declaration being worked on: which form (menu, file code, folder), which template
    /// versions, where its templates and schema are, and its sheets (null where an appendix is
    /// not taken).
    /// </summary>
    public class HTKKCMCToKhaiInfo
    {
        public string MenuID { get; set; }
        public string MaFile { get; set; }
        public string FolderName { get; set; }
        public string Version { get; set; }
        public string VersionXML { get; set; }
        public string VersionKBSXML { get; set; }
        public string XsdFileName { get; set; }
        /// <summary>Folder of the form's templates, ending with a separator.</summary>
        public string InterfaceTemplateXml { get; set; }
        /// <summary>Kind of supplementary explanation sheet ("" none, "1" or "2").</summary>
        public string KieuKHBS { get; set; }
        public string StartDate { get; set; }
        public string UseDate { get; set; }
        public List<HTKKCMCSheetInfo> SheetInfos { get; set; }

        public HTKKCMCToKhaiInfo()
        {
            MenuID = "";
            MaFile = "";
            FolderName = "";
            Version = "";
            VersionXML = "";
            VersionKBSXML = "";
            XsdFileName = "";
            InterfaceTemplateXml = "";
            KieuKHBS = "";
            StartDate = "";
            UseDate = "0";
            SheetInfos = new List<HTKKCMCSheetInfo>();
        }
    }
}
