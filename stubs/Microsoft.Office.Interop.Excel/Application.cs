// Stand-in for Excel's Application automation object: the running program with its open workbooks and the
// window state the export sets. Nothing is shown; the workbook stays in memory.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
            ActiveWindow = new Window();
        }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public bool ScreenUpdating { get; set; }

        public bool EnableEvents { get; set; }

        public XlWindowState WindowState { get; set; }

        public Workbooks Workbooks { get; }

        public Window ActiveWindow { get; }

        /// <summary>The worksheets of the active (last added) workbook.</summary>
        public Sheets Worksheets => Workbooks.Count == 0 ? null : Workbooks[Workbooks.Count].Worksheets;

        /// <summary>Closes the program: its workbooks are dropped.</summary>
        public void Quit()
        {
            Workbooks.Clear();
            Visible = false;
        }
    }
}
