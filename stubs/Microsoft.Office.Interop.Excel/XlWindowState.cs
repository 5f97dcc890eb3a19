// Stand-in for Excel's XlWindowState constants (the values of the automation model).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlWindowState
    {
        xlMaximized = -4137,
        xlMinimized = -4140,
        xlNormal = -4143
    }
}
