/*
 * Supplies the column command group, aimed at the selected columns, when the selection is of type
 * Column. Otherwise it clears the group's targets and returns null.
 */
using System;

namespace FarPoint.Web.Spread.Design4
{
	using RalraNo = global::FarPoint.Web.Spread.RalraNo;

	[Designer("Column")]
	class ColumnDesigner : Designer
	{
		public override Node PrepareCommands(System.Windows.Forms.HtmlElement elt)
		{
			RalraNo spread = Util.GetSpread(Root);
			Range? selection = Util.GetRange(Root);
			if (selection == null) return null;
			Range s = selection.Value;
			Node commands;

			if (s.Type == "Column" && s.Col >= 0 && s.ColCount > 0)
			{
				// The last column is clamped to Columns.Count - 1. For example, Col 3 and ColCount
				// 4 on a 5-column sheet give columns 3 to 4 rather than 3 to 6.
				var target = (object)spread.Columns[s.Col, Math.Min(s.Col + s.ColCount - 1, spread.Columns.Count - 1)];
				commands = Root["Commands.Column"];
				Node.ForEachValue<ICommand>(commands, cmd => cmd.Target = target);
				return commands;
			}

			Node.ForEachValue<ICommand>(Root["Commands.Column"], cmd => cmd.Target = null);

			return null;
		}
	}
}
