
/*
 * Holds a file name with begin and end sheet names, set by the three-argument constructor or
 * assigned directly afterwards.
 */
namespace FarPoint.Web.Spread
{
    internal class ExcelExternSheet
    {
        public string fileName;
        public string beginSheetName;
        public string endSheetName;

        public ExcelExternSheet()
        {
        }

        public ExcelExternSheet(string fn, string begin, string end)
        {
            fileName = fn;
            beginSheetName = begin;
            endSheetName = end;
        }
    }
}
