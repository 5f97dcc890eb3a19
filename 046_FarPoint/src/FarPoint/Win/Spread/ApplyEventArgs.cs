/*
 * Carries the formula text that an Apply action passes to its handlers.
 */
namespace FarPoint.Win.Spread
{
	using System;

	public class ApplyEventArgs : EventArgs
	{
		private readonly string _formula;

		public ApplyEventArgs( string newFormula )
		{
			_formula = newFormula;
		}

		public string Formula => _formula;
	}
}
