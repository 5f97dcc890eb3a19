// Stand-in for Excel's Window: the frozen-panes switch the export turns on.
namespace Microsoft.Office.Interop.Excel
{
    public class Window
    {
        public bool FreezePanes { get; set; }
    }
}
