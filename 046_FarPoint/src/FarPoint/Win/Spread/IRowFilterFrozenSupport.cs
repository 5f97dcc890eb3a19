/*
 * Adds one read-write switch that controls whether frozen rows are filtered.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public interface IRowFilterFrozenSupport
    {
        bool FilterFrozenRows { get; set; }
    }
}
