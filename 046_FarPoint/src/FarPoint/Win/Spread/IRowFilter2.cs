/*
 * Extends IRowFilter with a handler for style-model change events and a check for whether any
 * filter is currently applied.
 */
using FarPoint.Win.Spread.Model;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public interface IRowFilter2 : IRowFilter, ISerializeSupport
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        void OnStyleModelChanged(object sender, SheetStyleModelEventArgs e);
        bool IsAnyFilterApplied();
    }
}
