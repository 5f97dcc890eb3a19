// Stand-in for Excel's XlHAlign constants (the values of the automation model).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
        xlHAlignGeneral = 1,
        xlHAlignLeft = -4131,
        xlHAlignRight = -4152
    }
}
