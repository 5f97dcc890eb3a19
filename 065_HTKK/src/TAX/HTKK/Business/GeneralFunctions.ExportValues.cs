using System;
using System.Globalization;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Cell values as the declaration's files need them (rows and columns 1-based).
    /// </summary>
    public static partial class GeneralFunctions
    {
        /// <summary>
        /// A cell's value for the exported declaration: check box "1"/"0", number without
        /// grouping, date yyyy-MM-dd, month MM/yyyy, otherwise the text; an empty cell gives
        /// <paramref name="defaultValue"/> ("" when it has none, so the template's value stays).
        /// </summary>
        public static object GetValueExportXML(SheetView sView, string controlType, int row, int col, string defaultValue)
        {
            string value = WinSpreadProcess.GetCellValue(sView, row, col, controlType);
            if (value == "")
                return defaultValue ?? "";
            switch (controlType)
            {
                case "2":
                    return value == "True" ? "1" : "0";
                case "14":
                    {
                        bool ok;
                        DateTime date = HTKKFormater.ConvertToDateTime(value, out ok);
                        return ok ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
                    }
                default:
                    return value;
            }
        }

        /// <summary>
        /// A cell's value as the data files keep it: check box "True"/"False", number in
        /// invariant text, date dd/MM/yyyy, month MM/yyyy, otherwise the text.
        /// </summary>
        public static string GetValueCustom(SheetView sView, int row, int col, string controlType)
        {
            return WinSpreadProcess.GetCellValue(sView, row, col, controlType);
        }

        /// <summary>
        /// A cell's value for the barcode: as GetValueCustom, with numbers rounded to whole units.
        /// </summary>
        public static string GetValueCustomMV(SheetView sView, int row, int col, string controlType)
        {
            string value = WinSpreadProcess.GetCellValue(sView, row, col, controlType);
            if (controlType == "16" && value != "")
                return Math.Round(ConvertHelpers.ConvertToDouble(value), 0, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
            return value;
        }
    }
}
