/*
 * Supplies the row command group, aimed at the selected rows, when the selection is of type Row.
 * Otherwise it clears the group's targets and returns null.
 */
using System;

namespace FarPoint.Web.Spread.Design4
{
	using RalraNo = FarPoint.Web.Spread.RalraNo;

	[Designer("Row")]
	class RowDesigner : Designer
	{
		public override Node PrepareCommands(System.Windows.Forms.HtmlElement elt)
		{
			RalraNo spread = Util.GetSpread(Root);
			Range? selection = Util.GetRange(Root);
			if (selection == null) return null;
			Range s = selection.Value;
			Node commands;

			if (s.Type == "Row" && s.Row >= 0 && s.RowCount > 0)
			{
				// The end index is Row + RowCount - 1, with no clamping to Rows.Count. For
				// example, Row 2 and RowCount 3 give rows 2 to 4.
				var target = (object)spread.Rows[s.Row, s.Row + s.RowCount - 1];
				commands = Root["Commands.Row"];
				Node.ForEachValue<ICommand>(commands, cmd => cmd.Target = target);
				return commands;
			}

			Node.ForEachValue<ICommand>(Root["Commands.Row"], cmd => cmd.Target = null);

			return null;
		}
	}
}
