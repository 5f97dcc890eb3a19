namespace BRASATEC.Analysis.Mbc.Simulation
{
    using System.Drawing;

    using BRASATEC.Shared.ReportGrid.Abstractions;

    /// <summary>
    /// A report grid that keeps nothing: the sensitivity simulator runs each step of a table
    /// through the choice-probability simulator, which writes a full report, and reads only its
    /// shares.
    /// </summary>
    internal class NullReportGrid : IReportGrid
    {
        public void BeginWriting(bool addTab, string title = "")
        {
        }

        public void AddTab(string title = "")
        {
        }

        public void Write(object data, ReportGridContentType contentType = ReportGridContentType.Text, int? numericPrecision = null, ReportGridAlignment alignment = ReportGridAlignment.Left, ReportGridCellStyles cellStyle = ReportGridCellStyles.Normal, int? fontSize = null, ReportGridFontStyles fontStyle = ReportGridFontStyles.Regular, Color? fontColor = null, Color? cellColor = null)
        {
        }

        public void NextColumn(int columnCount = 1)
        {
        }

        public void LineFeed(int rowCount = 1)
        {
        }

        public void FinishedWriting()
        {
        }
    }
}
