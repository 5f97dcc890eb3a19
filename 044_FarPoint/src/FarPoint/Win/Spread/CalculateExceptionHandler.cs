/*
 * Delegate receiving the sender and a CalculateExceptionEventArgs, with the parameter named arg.
 */
namespace FarPoint.Win.Spread
{
	public delegate void CalculateExceptionHandler(object sender, CalculateExceptionEventArgs arg);
}
