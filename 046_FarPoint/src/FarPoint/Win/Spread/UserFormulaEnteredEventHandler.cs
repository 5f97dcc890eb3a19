/*
 * Handler signature for user formula entry events, taking UserFormulaEnteredEventArgs.
 */
namespace FarPoint.Win.Spread
{
    public delegate void UserFormulaEnteredEventHandler(object sender, UserFormulaEnteredEventArgs e);
}
