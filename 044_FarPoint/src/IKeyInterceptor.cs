/*
 * Like IKeyHandler, but it also receives a SpreadView along with the KeyEventArgs.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UI;
using System.Windows.Forms;

internal interface IKeyInterceptor
{
    bool InterceptKey(SpreadView view, KeyEventArgs e);
}
