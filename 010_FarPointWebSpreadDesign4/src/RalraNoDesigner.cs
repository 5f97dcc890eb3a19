namespace FarPoint.Web.Spread.Design4
{
	using HtmlElement = System.Windows.Forms.HtmlElement;
	using RalraNo = FarPoint.Web.Spread.RalraNo;

	[Designer("RalraNo")]
	class RalraNoDesigner : Designer
	{
		/// <summary>
		/// Always returns the RalraNo command group, whatever is selected, with every command
		/// pointed at the spread.
		/// </summary>
		public override Node PrepareCommands(HtmlElement elt)
		{
			Node commands = Root["Commands.RalraNo"];
			RalraNo target = Util.GetSpread(Root);
			Node.ForEachValue<ICommand>(commands, cmd => cmd.Target = target);
			return commands;
		}
	}
}
