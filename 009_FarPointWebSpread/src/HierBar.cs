using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The path bar of a hierarchical sheet: the levels from the top sheet down to the child view
	/// on show (only the parent level when ShowWholePath is off). An upper level is a link posting
	/// "ChildView,relation", which goes back to it; the other relations of the parent row are
	/// links to those child views. ShowParentRow adds the values of the parent row.
	/// </summary>
	internal class HierBar : TableCell
	{
		RalraNo theSpread;
		bool designMode;

		public HierBar(RalraNo spread, bool designMode)
		{
			theSpread = spread;
			this.designMode = designMode;
			EnableViewState = false;
			HierBarInfo info = spread.HierBar;
			Font.CopyFrom(info.Font);
			if (!info.BackColor.IsEmpty)
				BackColor = info.BackColor;
			if (!info.ForeColor.IsEmpty)
				ForeColor = info.ForeColor;
			HorizontalAlign = info.Align;
			Wrap = false;
		}

		private string GetCommand(string relation)
		{
			if (designMode || theSpread.Page == null)
				return "javascript:void(0);";
			return "javascript:" + theSpread.Page.ClientScript.GetPostBackEventReference(theSpread, "ChildView," + relation);
		}

		private static string LevelName(SheetView level)
		{
			if (level.Parent == null || level.RelationName == null)
				return level.SheetName;
			return level.RelationName;
		}

		private void WriteLink(HtmlTextWriter writer, string text, string relation)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Href, GetCommand(relation));
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.Write(HttpUtility.HtmlEncode(text));
			writer.RenderEndTag();
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			int index = theSpread.ActiveSheetViewIndex;
			if (index < 0 || index >= theSpread.Sheets.Count)
				return;
			ArrayList path = new ArrayList();
			for (SheetView level = theSpread.Sheets[index]; level != null; level = level.ChildView)
				path.Add(level);
			SheetView active = (SheetView)path[path.Count - 1];
			HierBarInfo info = theSpread.HierBar;

			int first = info.ShowWholePath ? 0 : Math.Max(0, path.Count - 2);
			for (int i = first; i < path.Count - 1; i++)
			{
				SheetView level = (SheetView)path[i];
				WriteLink(writer, LevelName(level), i == 0 ? string.Empty : level.RelationName);
				writer.Write("&nbsp;&gt;&nbsp;");
			}
			writer.RenderBeginTag(HtmlTextWriterTag.B);
			writer.Write(HttpUtility.HtmlEncode(LevelName(active)));
			writer.RenderEndTag();

			SheetView parent = active.Parent;
			if (parent == null)
				return;
			if (info.ShowParentRow && active.ParentRowIndex >= 0 && active.ParentRowIndex < parent.DataModel.RowCount)
			{
				StringBuilder values = new StringBuilder();
				for (int c = 0; c < parent.DataModel.ColumnCount; c++)
				{
					object value = parent.DataModel.GetValue(active.ParentRowIndex, c);
					if (c > 0)
						values.Append(", ");
					values.Append(value == null ? string.Empty : value.ToString());
				}
				writer.Write("&nbsp;(" + HttpUtility.HtmlEncode(values.ToString()) + ")");
			}
			for (int r = 0; r < parent.ChildRelationCount; r++)
			{
				string relation = parent.GetChildRelation(r);
				if (relation == active.RelationName)
					continue;
				writer.Write("&nbsp;|&nbsp;");
				WriteLink(writer, relation, relation);
			}
		}
	}
}
