/*
 * Renders one row-header cell of the spread as a server TableCell. CreateHeaderCell uses the
 * cell's own renderer when it has one; otherwise it uses an expand/collapse image renderer for
 * expandable hierarchical rows or the sheet's default renderer. Style is applied either as a CSS
 * class registered through the spread or as inline appearance, border and background, and the
 * painted control is added to the cell. For expandable rows it also attaches an onclick script
 * built by GetCmdString, either a client-side ExpandRow call or a postback.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;

using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Row Header renderer.  No Public Class interface support.
	/// </summary>
    internal class RowHeaderCell : TableCell
    {
        #region member variables
        private RalraNo theSpread;
        #endregion

        public RowHeaderCell(RalraNo spread)
        {
            this.theSpread = spread;
            //stop view state stuff in cell
            EnableViewState = false;
        }
        private RalraNo Spread
        {
            get { return theSpread; }
        }

        /// <summary>
        /// Without a spread this returns false; the result is passed to every PaintCell call.
        /// </summary>
        private bool IsUpperLevel()
        {
            if (this.Spread == null)
                return false;
            return (this.Spread.IsUpperLevel());
        }
        
		#region CreateHeaderCell
        internal void CreateHeaderCell(int row, int column, StyleInfo cellInfo, String label, bool newRow)
        {
			CreateHeaderCell(row, column, cellInfo, label, newRow, false);
        }

        /// <summary>
        /// When previewRowHeader is set, a cell renderer is swapped for the sheet default renderer
        /// and no expand image is drawn.
        /// </summary>
        internal void CreateHeaderCell(int row, int column, StyleInfo cellInfo, String label, bool newRow, bool previewRowHeader)
        {
			if (theSpread.firefox) {
				Attributes.CssStyle.Add("overflow", "hidden");
			}

			SheetView sheet = theSpread.ActiveSheetView;

			Appearance appe = new Appearance();
			FarPoint.Web.Spread.Renderer.IRenderer renderer = cellInfo.Renderer;
			// A cell-level renderer handles everything here and returns early, so expand icons
			// never appear on such cells.
			if (renderer != null)
			{
				// defaultCSS holds when the renderer supports CSS classes or is exactly
				// DefaultRenderer, not a subclass. rendererCSS holds when the renderer already has
				// a non-empty CssClass. A generated class is used only with inner CSS enabled and
				// no renderer class; otherwise style is applied inline.
				bool defaultCSS = (renderer is FarPoint.Web.Spread.Renderer.ICSSClassSupport || renderer.GetType().Equals(typeof(FarPoint.Web.Spread.Renderer.DefaultRenderer)));
				bool rendererCSS = (renderer is FarPoint.Web.Spread.Renderer.ICSSClassSupport && ((FarPoint.Web.Spread.Renderer.ICSSClassSupport)renderer).CssClass != null && ((FarPoint.Web.Spread.Renderer.ICSSClassSupport)renderer).CssClass.Length > 0);
				if (defaultCSS && theSpread.RenderCSSClassInner && !rendererCSS)
				{
					String cellStyle = theSpread.AddStyle(cellInfo, this.Parent.Parent, row, false);
					if (cellStyle != null && cellStyle.Length > 0)
					{
						this.CssClass = cellStyle;
					}
				}
				else
				{
					cellInfo.GetAppearance(appe);
					//set border to the cell
					if (cellInfo.IsPropertySet(SheetStyleProperty.Border))
						Border.ApplyBorder(this, cellInfo.Border);
				}   

				//set Background to the cell
				if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background))
				{
					// The last argument tells Background.Apply whether the CSS-class path was
					// taken.
					Background.Apply(this, cellInfo.Background, theSpread, defaultCSS && theSpread.RenderCSSClassInner && !rendererCSS);
				}

				if (previewRowHeader)
				{
					renderer = theSpread.ActiveSheetView.GetDefaultRenderer();
				}
				
				// The id string is "row,column,rh"; row 3, column 0 gives "3,0,rh".
				Control c = renderer.PaintCell(row + "," + column + ",rh", this, appe, null, label, IsUpperLevel());

				Controls.Add(c);

				return;
			}

            // AutoTextIndex -1 means the last header column; with two header columns that is
            // column 1.
            bool textcell = (column == sheet.RowHeader.AutoTextIndex || (sheet.RowHeader.AutoTextIndex == -1 && column == sheet.RowHeader.ColumnCount - 1));
            bool imageCell = (sheet.ChildRelationCount > 0 && ! newRow && sheet.GetRowExpandable(row));

            // Inline styling is used when inner CSS is off, or when the cell will show the expand
            // image in the text column.
            if (! (theSpread.RenderCSSClassInner) || (imageCell && ! newRow && textcell != false)) 
            {
                cellInfo.GetAppearance(appe);
                //set border to the cell
                if(cellInfo.IsPropertySet(SheetStyleProperty.Border))
                    Border.ApplyBorder(this, cellInfo.Border);

                //set Background to the cell
               if(cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background))
                    Background.Apply(this, cellInfo.Background, theSpread, false);
           
            } 
            else 
            {
                String cellStyle = theSpread.AddStyle(cellInfo, this.Parent.Parent, row, false);

                if (cellStyle != null && cellStyle.Length > 0) 
                {
                    this.CssClass = cellStyle;
                }

                //set background
                if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background))
                    Background.Apply(this, cellInfo.Background, theSpread, true);
            }

            // With no page, or in the designer, the image path is skipped because it relies on
            // Page.ClientScript and a live page.
            if (theSpread.Site != null && theSpread.Site.DesignMode || theSpread.Page == null) 
            {
                imageCell = false;
            }

            if (imageCell && !newRow && textcell != false && !previewRowHeader)
            {
                // The header renderer must be an ImageCellType, as the cast that sets ImageUrl
                // requires.
                renderer = sheet.GetHeaderRender();
                
                String version = theSpread.GetAssemblyVersion();    
    			      
                
                String src = null;
                // The minus image is used only when the top spread is hierarchical and this row is
                // expanded; otherwise the plus image is used.
                bool isExpand = theSpread.GetTopSpread().HierarchicalView && sheet.IsRowExpanded(row);

                bool loadFromDll = theSpread.LoadFromDll(theSpread.Page);

                if (loadFromDll) 
                {
                    if (isExpand) 
                    {
                        src = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.minus.gif");
                    } 
                    else 
                    {
                        src = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.plus.gif");
                    }
                } 
                else if (isExpand) 
                {
                    // The path embeds the assembly version, e.g.
                    // "<location>/ralrano/<version>/img/plus.gif".
                    src = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/minus.gif";
                } 
                else 
                {
                    src = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/plus.gif";
                }



                // A non-empty custom image from GetImage, with 1 for expanded and 0 for collapsed,
                // overrides the default source.
                string imageUrl = null;
                if (isExpand) 
                {
                    imageUrl = theSpread.GetImage(1);
                } 
                else 
                {
                    imageUrl = theSpread.GetImage(0);
                }
                if (imageUrl != null && imageUrl.Length > 0) 
                {
                    src = imageUrl;
                }


                ((ImageCellType)renderer).ImageUrl = src;
                
				// Text is placed right of the icon unless ExpandIconOnRight is set; both renderer
				// types are handled alike.
				if (!theSpread.ExpandIconOnRight) {
					if (renderer is FarPoint.Web.Spread.Renderer.ImageRenderer)
					{
						((FarPoint.Web.Spread.Renderer.ImageRenderer)renderer).TextOnRight = true;
					}
					else if (renderer is ImageCellType)
					{
						((ImageCellType)renderer).TextOnRight = true;
					}
				}
				if (renderer is FarPoint.Web.Spread.Renderer.ImageRenderer)
				{
					((FarPoint.Web.Spread.Renderer.ImageRenderer)renderer).ImageAlign = ImageAlign.Baseline;
				}
				else if (renderer is ImageCellType)
				{
					((ImageCellType)renderer).ImageAlign = ImageAlign.Baseline;
				}

                Control c = renderer.PaintCell(row + "," + column + ",rh", this, appe, null, label, IsUpperLevel());

                Controls.Add(c);

                // No click handler is attached when the spread is disabled or printing.
                if (theSpread.Enabled && !theSpread.IsPrint) 
                {
                    // Without client script, or when header clicks should not expand, only the
                    // first Image child gets onclick; otherwise the whole cell does.
                    if (!theSpread.EnableClientScript || !sheet.ClickHeaderCellToExpand) 
                    {
                        for(int i = 0; i< c.Controls.Count; i++)
                        {
                            Control control = c.Controls[i];
                            if(control is Image)
                            {
                                ((Image)control).Attributes.Add("onclick", this.GetCmdString(row));
                                break;
                            }
                        }

                    } 
                    else 
                    {
                        Attributes.Add("onclick", this.GetCmdString(row));
                    }
                }
            } 
            else 
            {


				// Non-null renderers returned earlier, so renderer is always null here and the
				// sheet default is used.
				if (renderer == null) {
					renderer = sheet.GetDefaultRenderer();
				}
				// A combo box showing its button gets the cell back color copied explicitly into
				// the appearance.
				if (renderer is ComboBoxCellType && ((ComboBoxCellType)renderer).ShowButton && cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.BackColor)) {
					appe.BackColor = cellInfo.BackColor;
				}
                Control c = renderer.PaintCell (row + "," + column + ",rh", this, appe, null, label, IsUpperLevel());

                Controls.Add(c);
            }
        }

		#endregion

        /// <summary>
        /// Returns an empty string when there is no spread or page. With client script, Firefox
        /// finds the element by ClientID through the_ralraNo, while other browsers call ExpandRow
        /// on the ClientID object. Without client script, a postback is raised with argument
        /// "ExpandView, 5" for row 5. Client forms end in "return false;" to cancel the click's
        /// default action.
        /// </summary>
        private string GetCmdString(int row)
        {
            RalraNo spread = this.theSpread;

            if (spread == null)
            {
                return "";
            }

            String output = "";
            if (spread.Page != null) 
            {
                if (spread.EnableClientScript) 
                {
                    if (spread.firefox) 
                    {
                        output = "the_ralraNo.ExpandRow(document.getElementById('" 
	                            + spread.ClientID + "'), " + row 
	                            + "); return false;";            
                    } 
                    else 
                    {
                        output = "javascript:" + spread.ClientID 
                            + ".ExpandRow(" + row + "); return false;";

                    }
                } 
                else 
                {

                    output = "javascript:" 
                            + spread.Page.ClientScript.GetPostBackEventReference(spread, "ExpandView, " + row)
                            + ";";

                }
            }

            return output;
        }
    }
}
