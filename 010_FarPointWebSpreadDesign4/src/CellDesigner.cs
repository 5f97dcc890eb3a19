/*
 * Supplies the cell command group when the selection is a cell range, pointing each command at
 * that block of cells. Otherwise it clears every command's target and supplies nothing.
 */
using System;

namespace FarPoint.Web.Spread.Design4
{
	using HtmlElement = System.Windows.Forms.HtmlElement;
	using RalraNo = FarPoint.Web.Spread.RalraNo;

	[Designer("Cell")]
	class CellDesigner : Designer
	{
		public override Node PrepareCommands(HtmlElement elt)
		{
			Range? selection = Util.GetRange(Root);

			if (selection == null) return null;

			RalraNo spread = Util.GetSpread(Root);
			Range s = selection.Value;
			Node commands;

			if (spread != null && spread.ActiveSheetView != null && s.Type == "Cell" && s.Row >= 0 && s.Col >= 0 && s.RowCount > 0 && s.ColCount > 0)
			{
				// The end row and column are clamped to the last existing index. For example, Row
				// 8 and RowCount 5 on a 10-row sheet give rows 8 to 9, not 8 to 12.
				var target = (object)spread.Cells[s.Row, s.Col, Math.Min(s.Row + s.RowCount - 1, spread.Rows.Count - 1), Math.Min(s.Col + s.ColCount - 1, spread.Columns.Count - 1)];
				commands = Root["Commands.Cell"];
				Node.ForEachValue<ICommand>(commands, cmd => cmd.Target = target);
				return commands;
			}
			
			// Clearing the targets here stops the commands from keeping a range set by an earlier
			// selection.
			Node.ForEachValue<ICommand>(Root["Commands.Cell"], cmd => cmd.Target = null);
			
			return null;
		}
	}
}
