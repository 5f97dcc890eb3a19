/*
 * Renders a div whose content is rebuilt from the active sheet's data model on each render. The
 * grouping levels come from the model's SortInfo, and only when the model supports grouping. Each
 * level becomes a span with the column's name and an up or down triangle.
 */
using System;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The bar above the grid that lists the columns the active sheet is grouped by, in grouping
	/// order, each with its sort direction. Clicking a column posts "GroupBar,column", which
	/// flips that level's direction; with no grouping the bar shows a hint.
	/// </summary>
	internal class GroupBar : SSPanel
	{
		/// <summary>
		/// Takes the hint from the assembly's "Spread" resources under groupBarText; a missing
		/// entry writes nothing.
		/// </summary>
		static ResourceManager resMgr = new ResourceManager("FarPoint.Web.Spread.Spread", typeof(RalraNo).Assembly);

		RalraNo theSpread;
		bool designMode;

		public GroupBar(RalraNo spread) : this(spread, false)
		{
		}

		public GroupBar(RalraNo spread, bool designMode) : base("div")
		{
			theSpread = spread;
			this.designMode = designMode;
			// The content is rebuilt from the sheet on every render, so nothing is kept in view
			// state.
			EnableViewState = false;
		}

		private string GetCommand(int column)
		{
			// In the designer, or before the control is on a page, the spans get no click handler.
			if (designMode || theSpread.Page == null)
				return string.Empty;
			return theSpread.Page.ClientScript.GetPostBackEventReference(theSpread, "GroupBar," + column);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			SheetView sheet = theSpread.ActiveSheetView;
			// A model without IGroupSupport counts as ungrouped, so the hint is shown.
			IGroupSupport model = sheet == null ? null : sheet.DataModel as IGroupSupport;
			SortInfo[] levels = model == null ? null : model.SortInfo;
			if (levels == null || levels.Length == 0)
			{
				string hint = resMgr.GetString("groupBarText");
				writer.Write(HttpUtility.HtmlEncode(hint == null ? string.Empty : hint));
				return;
			}
			string css = theSpread.GroupColumnHeaderCssClass;
			for (int i = 0; i < levels.Length; i++)
			{
				int column = levels[i].Index;
				string name = model.GetColumnName(column);
				// Falls back to the label in the first header row at the view position of the
				// model column. For example, model column 4 shown at view column 1 uses the label
				// of view column 1.
				if (name == null || name.Length == 0)
					name = sheet.GetColumnLabel(0, sheet.GetViewColumnFromModelColumn(column));
				// A GroupColumnHeaderCssClass replaces all the inline styles below.
				if (css != null && css.Length > 0)
					writer.AddAttribute(HtmlTextWriterAttribute.Class, css);
				else
				{
					writer.AddStyleAttribute("border", "1px solid #808080");
					writer.AddStyleAttribute("padding", "1px 4px");
					writer.AddStyleAttribute("margin", "2px");
					writer.AddStyleAttribute("cursor", "pointer");
				}
				// Holds the model column, the same number the postback argument carries.
				writer.AddAttribute("column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));
				string command = GetCommand(column);
				if (command.Length > 0)
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, command);
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				writer.Write(HttpUtility.HtmlEncode(name));
				writer.Write(levels[i].Ascending ? "&nbsp;&#9650;" : "&nbsp;&#9660;");
				writer.RenderEndTag();
			}
		}
	}
}
