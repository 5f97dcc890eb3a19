using System.Collections.Generic;
using System.Xml;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// The state the forms share while one declaration is open: the menu entry and its business
    /// class, the taxpayer, the period, the declaration's sheets and the open windows.
    /// </summary>
    public static partial class WinSettings
    {
        public static global::HTKK.frmHTKKSystems myHTKKSystems;
        /// <summary>The Menu element of VersionToKhai.XML chosen.</summary>
        public static XmlNode xmlMenuNode;
        public static string MenuID = "";
        /// <summary>The menu's period layout code (its KieuKy attribute).</summary>
        public static string KieuKy = "";
        /// <summary>The form's business class, whose handlers the events are forwarded to.</summary>
        public static object InstanceClass;
        public static HTKKHeaderInfo HTKKHeaderInfo = new HTKKHeaderInfo();
        public static HTKKPeriodInfo TTPeriodInfo = new HTKKPeriodInfo();
        public static HTKKCMCTTinChungInfo TTinChung = new HTKKCMCTTinChungInfo();
        public static HTKKCMCToKhaiInfo ToKhaiInfo = new HTKKCMCToKhaiInfo();
        /// <summary>Sheets taken into the declaration by name: 1 when new, 2 when read from a file.</summary>
        public static Dictionary<string, int> DicSheet = new Dictionary<string, int>();
        /// <summary>Rows of a very large appendix, written straight into the exported text.</summary>
        public static string ExportingData = "";
        public static bool isActionPrint;
        /// <summary>The declaration carries a supplementary explanation sheet.</summary>
        public static bool KHBS;
    }
}
