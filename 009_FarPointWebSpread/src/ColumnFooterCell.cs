/*
 * Builds one column-footer table cell. The renderer comes from the cell style or, failing that,
 * from the sheet default. The style is applied either through a generated CSS class or as inline
 * appearance and border, any background is applied, and the control the renderer paints for the
 * value is added to the cell. SpreadColumnFooter adds the cell to a row before calling
 * CreateFooterCell, which the CSS-class path depends on because it needs a parent.
 */
using System;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
	internal class ColumnFooterCell : TableCell
	{
		private RalraNo theSpread;

		/// <summary>
		/// The cell has no parent yet at this point, so here the style always goes inline and the
		/// footer value is null.
		/// </summary>
		public ColumnFooterCell(int row, int column, StyleInfo cellInfo, RalraNo spread) : this(spread)
		{
			CreateFooterCell(row, column, cellInfo, null);
		}

		public ColumnFooterCell(RalraNo spread)
		{
			theSpread = spread;
			this.EnableViewState = false;
		}

		private RalraNo Spread { get { return theSpread;} }

		private bool IsUpperLevel()
		{
			return this.Spread != null && this.Spread.IsUpperLevel();
		}

		internal void CreateFooterCell(int row, int column, StyleInfo cellInfo, object value)
		{
            if (this.Spread.firefox)
            {
                this.Attributes.CssStyle.Add("overflow", "hidden");
            }

			SheetView sheet = theSpread.ActiveSheetView;
			IRenderer ren = cellInfo.Renderer; 
			if (ren == null)
			{
				ren = sheet.GetDefaultRenderer();
			}
			// sheetStyle collects the appearance handed to the renderer; on the CSS-class path
			// only the combo-box back color can land in it.
			Appearance sheetStyle = new Appearance();

			// in system
			bool isSystem = ren is ICSSClassSupport || ren.GetType().Equals(typeof(DefaultRenderer));
			// A renderer counts as built-in when it supports ICSSClassSupport or is exactly
			// DefaultRenderer (subclasses do not match); a renderer with its own non-empty
			// CssClass keeps that class and takes the inline path.
			bool isCssClass = ren is ICSSClassSupport && ((ICSSClassSupport)ren).CssClass != null && ((ICSSClassSupport)ren).CssClass.Length > 0;
			// A CSS class is generated only for built-in renderers that carry no class of their
			// own, once the cell has a parent; otherwise the appearance and border go inline.
			bool useCssClass = isSystem && theSpread.RenderCSSClassInner && !isCssClass && this.Parent != null;
			if (useCssClass)
			{
				string styleName = null;
				if (this.Parent != null) 
				{
					// The style is registered against the cell's grandparent, the table holding
					// the row; a null or empty name leaves CssClass unset.
					styleName = theSpread.AddStyle(cellInfo, this.Parent.Parent, row, false);
				}
				if (styleName != null && styleName.Length > 0) 
				{
					this.CssClass = styleName;
				}
			}
			else
			{
				cellInfo.GetAppearance(sheetStyle);
				if (cellInfo.IsPropertySet(SheetStyleProperty.Border))
				{
					// set border
					Border.ApplyBorder(this, cellInfo.Border);
				}
			}
			if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background))
			{
				Background.Apply(this, cellInfo.Background, theSpread, useCssClass);
			}

			// set combo buttonbackcolor
			if (ren is ComboBoxCellType && ((ComboBoxCellType)ren).ShowButton && cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.BackColor))
			{
				// Combo boxes that show a button take the style's back color into the painted
				// appearance, on either path.
				sheetStyle.BackColor = cellInfo.BackColor;
			}

			// create control
			Control control = ren.PaintCell((row).ToString()
					+ "," + column.ToString() + ",cf", this, sheetStyle
					, null, value, this.IsUpperLevel());
			// The renderer gets an id of the form row,column,cf, such as 0,3,cf for footer row 0,
			// column 3; the painted control is added to the cell, and wrapping is then turned off.
			this.Controls.Add(control);

			// set no wrap
			this.Wrap = false;
		}

		/// <summary>
		/// Builds the client script for a column command. With client script enabled, firefox calls
		/// the_ralraNo.&lt;command&gt; with the spread element and the column, and other browsers
		/// call the command on the object named by the spread's ClientID. Without client script it
		/// posts back with the argument SortColumn,&lt;column&gt; and stops event bubbling.
		/// </summary>
		private string GetCmdString(string command, int column)
		{
			string codeStr = null;
			if (this.Spread.EnableClientScript)
			{
				if(this.Spread.firefox)
				{
					codeStr = "the_ralraNo." + command + "(document.getElementById('" 
								+ this.Spread.ClientID + "'), " + column.ToString() + "); return false;";
				}
				else
				{
					codeStr = "javascript:" + this.Spread.ClientID + "." + command + "(" 
								+ column.ToString() + "); return false;";
				}
			}
			else
			{
				codeStr = "javascript:" + theSpread.Page.ClientScript.GetPostBackEventReference( theSpread,  "SortColumn," + column)
					+ "; event.cancelBubble = true; return false; ";
			}
			return codeStr;
		}
	}
}
