/*
 * Carries copied charts through the clipboard: a data format registered under this type's full
 * name, the list of charts, a parallel list of integer indexes, and a reactivation flag.
 */
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Chart
{
    [System.Serializable]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class SpreadChartClipboardInfo
    {
        public static readonly DataFormats.Format ClipboardFormat = DataFormats.GetFormat(typeof(SpreadChartClipboardInfo).FullName);
        
		public System.Collections.Generic.List<SpreadChart> Charts;
        public System.Collections.Generic.List<int> ChartIndexes;
        public bool ReActivate;
    }
}
