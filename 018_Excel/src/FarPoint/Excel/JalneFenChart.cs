namespace FarPoint.Excel
{
    /// <summary>
    /// Optional side of a chart host that tells whether its charts can place an axis where another
    /// axis crosses it; a host that cannot has its axis locations adjusted after the axes are read.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChart
    {
        bool SupportCrossAxis();

        void AdjustAxisLocation(short sheetIndex, int chartIndex);
    }
}
