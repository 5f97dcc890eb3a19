/*
 * An immutable value pairing a RowCalc with a sheet style model, both set only by its constructor.
 */
using FarPoint.Win.Spread.Model;

internal struct StyleBinding
{
	
	private ISheetStyleModel styleModel;
	
	private RowCalc calc;
	
	public ISheetStyleModel StyleModel => this.styleModel;

	public RowCalc Calc => this.calc;

	public StyleBinding(RowCalc calc, ISheetStyleModel styleModel)
	{
		this.styleModel = styleModel;
		this.calc = calc;
	}
}
