using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handles a key the view passes on; the handler that claims editing on a view
    /// (SpreadView.TryClaimEditOwner) keeps it until it releases it.
    /// </summary>
    internal interface IViewKeyHandler
    {
        /// <summary>Handles the key; true when it did, so the view does nothing more with it.</summary>
        bool HandleKey(SpreadView view, KeyEventArgs e);
    }
}
