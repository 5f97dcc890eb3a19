/*
 * Always returns the sheet-view command group, with every command aimed at the spread's active
 * sheet view, whatever is selected.
 */
namespace FarPoint.Web.Spread.Design4
{
	using FarPoint.Web.Spread;

	[Designer("SheetView")]
	class SheetViewDesigner : Designer
	{
		public override Node PrepareCommands(System.Windows.Forms.HtmlElement elt)
		{
			Node commands = Root["Commands.SheetView"];
			var spread = Util.GetSpread(Root);
			// When there is no active sheet view, the commands receive that value as it is.
			var target = spread.ActiveSheetView;
			Node.ForEachValue<ICommand>(commands, cmd => cmd.Target = target);
			return commands;
		}
	}
}
