using System;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The pager row shown above or below the grid when the pager is not in the command bar. It
	/// writes previous/next links (NextPrev and Both modes) and the page numbers of the current
	/// pager window (Number, Both and Slider modes); the windows before and after it are reached
	/// through "..." links. Every link posts a paging command back to the spread.
	/// </summary>
	internal class Pager : TableCell
	{
		static ResourceManager resMgr = new ResourceManager("FarPoint.Web.Spread.Spread", typeof(RalraNo).Assembly);

		RalraNo theSpread;
		bool designMode;
		bool top;

		public Pager(RalraNo spread, bool designMode, bool top)
		{
			theSpread = spread;
			this.designMode = designMode;
			this.top = top;
			// The links are rebuilt from the spread's state on every request.
			EnableViewState = false;
			PagerInfo info = spread.Pager;
			Font.CopyFrom(info.Font);
			if (!info.BackColor.IsEmpty)
				BackColor = info.BackColor;
			if (!info.ForeColor.IsEmpty)
				ForeColor = info.ForeColor;
			HorizontalAlign = info.Align;
			if (info.CssClass != null && info.CssClass.Length > 0)
				CssClass = info.CssClass;
			Wrap = false;
		}

		/// <summary>
		/// True for the pager above the grid.
		/// </summary>
		internal bool IsTop
		{
			get { return top; }
		}

		/// <summary>
		/// The number of pages of the active sheet. Frozen rows show on every page, so a page
		/// moves by PageSize minus the frozen rows; with data source paging, the total row count
		/// of the source decides.
		/// </summary>
		internal static int GetPageCount(RalraNo spread)
		{
			SheetView sheet = spread.ActiveSheetView;
			if (sheet == null || sheet.PageSize <= 0)
				return 1;
			if (spread.IsDataSourcePaging)
				return Math.Max(1, (spread.TotalRowCount + sheet.PageSize - 1) / sheet.PageSize);
			int frozen = (spread.safari && spread.EnableClientScript) ? 0 : sheet.FrozenRowCount;
			int move = sheet.PageSize - frozen;
			if (move <= 0)
				return 1;
			int rows = Math.Max(0, sheet.RowCount - frozen);
			return Math.Max(1, (rows + move - 1) / move);
		}

		private static string GetString(string id)
		{
			string s = resMgr.GetString(id);
			return s == null ? id : s;
		}

		private string GetCommand(string command)
		{
			if (designMode || theSpread.Page == null)
				return "javascript:void(0);";
			return "javascript:" + theSpread.Page.ClientScript.GetPostBackEventReference(theSpread, command);
		}

		private void WriteLink(HtmlTextWriter writer, string text, string command, bool enabled)
		{
			if (enabled)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, GetCommand(command));
				if (!ForeColor.IsEmpty)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Color, RalraNo.GetColorValue(ForeColor));
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(HttpUtility.HtmlEncode(text));
				writer.RenderEndTag();
			}
			else
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				writer.Write(HttpUtility.HtmlEncode(text));
				writer.RenderEndTag();
			}
			writer.Write("&nbsp;");
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			SheetView sheet = theSpread.ActiveSheetView;
			if (sheet == null)
				return;
			int pageCount = GetPageCount(theSpread);
			int current = theSpread.CurrentPage;
			PagerMode mode = theSpread.Pager.Mode;
			bool nextPrev = mode == PagerMode.NextPrev || mode == PagerMode.Both;
			bool numbers = mode != PagerMode.NextPrev;

			if (nextPrev)
				WriteLink(writer, GetString("prevPageCmdText"), "Prev", current > 0);

			if (numbers)
			{
				int window = Math.Max(1, theSpread.Pager.PageCount);
				int start = Math.Max(0, Math.Min(sheet.StartPage, pageCount - 1));
				int end = Math.Min(pageCount, start + window);
				if (start > 0)
					WriteLink(writer, "...", "Page,-1", true);
				for (int i = start; i < end; i++)
				{
					string text = (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
					if (i == current)
					{
						writer.RenderBeginTag(HtmlTextWriterTag.B);
						writer.Write(text);
						writer.RenderEndTag();
						writer.Write("&nbsp;");
					}
					else
						WriteLink(writer, text, "Page," + i.ToString(System.Globalization.CultureInfo.InvariantCulture), true);
				}
				if (end < pageCount)
					WriteLink(writer, "...", "Page,-2", true);
			}

			if (nextPrev)
				WriteLink(writer, GetString("nextPageCmdText"), "Next", current < pageCount - 1);
		}
	}
}
