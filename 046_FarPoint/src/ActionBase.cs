/// <summary>
/// Abstract spreadsheet action whose instances start enabled, through the base constructor's true
/// argument.
/// </summary>
internal abstract class ActionBase : FarPoint.Win.Spread.Action
{
	public ActionBase()
		: base( true )
	{
	}
}
