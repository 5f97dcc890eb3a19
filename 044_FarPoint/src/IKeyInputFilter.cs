/*
 * Contract for handling a key event against a spread view, with the outcome returned as a bool.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal interface IKeyInputFilter
{
    bool HandleKey(SpreadView view, KeyEventArgs e);
}
