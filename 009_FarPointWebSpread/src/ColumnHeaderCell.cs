/*
 * Builds one column-header table cell for the grid held by a RalraNo. The four-argument
 * constructor stores the owner and then calls CreateHeaderCell at once. CreateHeaderCell picks a
 * renderer, applies either a generated CSS class or inline appearance, lets the renderer paint the
 * cell's child content, and may attach a double-click sort command. A sort arrow image is chosen
 * only for the sorted column, and only on the header row that carries automatic text. ListItem is
 * a separate plain text/value pair that a property grid can expand.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// The class to create header cell.
    /// </summary>
    internal class ColumnHeaderCell : TableCell
    {
        /// <summary>
        /// Owner grid; the active sheet, browser flags, page, styles and client ID used below all
        /// come from it.
        /// </summary>
        private RalraNo theSpread;

        /// <summary>
        /// Initialize a header cell.
        /// </summary>
        public ColumnHeaderCell(RalraNo spread)
        {
            theSpread = spread;
            // The cell's properties are not saved in view state, so its content has to be produced
            // again by CreateHeaderCell on each request.
            this.EnableViewState = false;
        }

        /// <summary>
        /// Constructs a header cell.
        /// </summary>
        /// <param name="row">The row number of the cell.</param>
        /// <param name="column">The column number of the cell.</param>
        /// <param name="cellInfo">The style info of the cell.</param>
        /// <param name="spread">The RalraNo.</param>
        public ColumnHeaderCell(int row, int column, StyleInfo cellInfo, RalraNo spread)
            : this(spread)
        {
            // The label is null here, so the renderer paints without an explicit label string.
            CreateHeaderCell(row, column, cellInfo, null);
        }

        private RalraNo Spread
        {
            get
            {
                return theSpread;
            }
        }

        /// <summary>
        /// False when there is no owner; the result is passed to PaintCell.
        /// </summary>
        private bool IsUpperLevel()
        {
            return Spread != null && Spread.IsUpperLevel();
        }

        internal void CreateHeaderCell(int row, int column, StyleInfo cellInfo, String label)
        {
            // With the Firefox flag set, overflow:hidden is added so content is clipped to the
            // cell.
            if (Spread.firefox)
            {
                this.Attributes.CssStyle.Add("overflow", "hidden");
            }

            SheetView sheetView = theSpread.ActiveSheetView;

            // A renderer set on the style wins; the sort-arrow and default logic below runs only
            // when none is set.
            FarPoint.Web.Spread.Renderer.IRenderer renderer = cellInfo.Renderer;
            if (renderer == null)
            {
                // Targets the AutoTextIndex row, or the last header row when AutoTextIndex is -1.
                // For example, with RowCount 3 and AutoTextIndex -1, only row 2 can show an arrow.
                if (row == sheetView.ColumnHeader.AutoTextIndex || (sheetView.ColumnHeader.AutoTextIndex == -1 && row == sheetView.ColumnHeader.RowCount - 1))
                {
                    // SortedColumn is converted to a view column before it is compared, because
                    // column is a view index.
                    if (sheetView.AllowSort && sheetView.GetViewColumnFromModelColumn(sheetView.SortedColumn) == column)
                    {
                        // The casts below assume that the header renderer is an ImageCellType.
                        renderer = sheetView.GetHeaderRender();
                        // use ImageCellType for up/down arrow
                        string version = theSpread.GetAssemblyVersion();
                        FarPoint.Web.Spread.Model.SortIndicator si = sheetView.GetColumnSortIndicator(column);
                        // Chooses between an embedded web resource URL and a path of the form
                        // client location + "/ralrano/" + version + "/img/".
                        bool loadfromdll = theSpread.LoadFromDll(theSpread.Page);
                        string url = string.Empty;
                        if (si == Model.SortIndicator.Ascending)
                        {
                            if (loadfromdll)
                                url = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.uparrow.gif");
                            else
                                url = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/uparrow.gif";
                            // A non-empty string from GetImage replaces the computed arrow URL.
                            String image = theSpread.GetImage(2);
                            if (image != null && image.Length > 0)
                            {
                                url = image;
                            }
                            ((ImageCellType)renderer).ImageUrl = url;
                        }
                        else if (si == Model.SortIndicator.Descending)
                        {
                            if (loadfromdll)
                                url = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.downarrow.gif");
                            else
                                url = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/downarrow.gif";
                            String image = theSpread.GetImage(3);
                            if (image != null && image.Length > 0)
                            {
                                url = image;
                            }
                            ((ImageCellType)renderer).ImageUrl = url;
                        }
                        else
                            renderer = null;
                    }
                }
                // Reached when no renderer was set and this is not the sorted column's arrow row,
                // or when the indicator is neither ascending nor descending.
                if (renderer == null)
                    renderer = sheetView.GetDefaultRenderer();
            }

            Appearance appearance = new Appearance();

            // Type equality matches DefaultRenderer exactly, not its subclasses.
            bool renderCSSClass = renderer is FarPoint.Web.Spread.Renderer.ICSSClassSupport || (renderer.GetType().Equals(typeof(FarPoint.Web.Spread.Renderer.DefaultRenderer)));
            // A combo that shows its button falls back to inline appearance.
            if (renderer is ComboBoxCellType && ((ComboBoxCellType)renderer).ShowButton)
                renderCSSClass = false;

            // A renderer's own non-empty CssClass blocks the generated class.
            bool cssClassSpecified = renderer is FarPoint.Web.Spread.Renderer.ICSSClassSupport && ((FarPoint.Web.Spread.Renderer.ICSSClassSupport)renderer).CssClass != null && ((FarPoint.Web.Spread.Renderer.ICSSClassSupport)renderer).CssClass.Length > 0;


            // In class mode the shared class replaces inline styling, so appearance stays empty.
            // Otherwise appearance is filled from cellInfo and passed to PaintCell.
            if (renderCSSClass && Spread.RenderCSSClassInner && !cssClassSpecified)
            {
                string className = null;
                // AddStyle receives the cell's grandparent control. Without a parent, no class is
                // assigned.
                if (Parent != null)
                    className = Spread.AddStyle(cellInfo, this.Parent.Parent, row, false);
                if (className != null && className.Length > 0)
                    this.CssClass = className;
            }
            else
            {
                cellInfo.GetAppearance(appearance);
                if (cellInfo.IsPropertySet(SheetStyleProperty.Border))
                    Border.ApplyBorder(this, cellInfo.Border);
            }

            if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background))
            {
                // The last argument repeats the class-mode condition above, so Background knows
                // which mode is in effect.
                Background.Apply(this, cellInfo.Background, Spread, renderCSSClass && Spread.RenderCSSClassInner && !cssClassSpecified);
            }

            // Identifies the cell as "row,column,ch"; for example, row 0 and column 3 give
            // "0,3,ch".
            Control ctrl2 = renderer.PaintCell(row + "," + column + ",ch", this, appearance, null, label, IsUpperLevel());
            this.Controls.Add(ctrl2);
            if (sheetView.AllowSort || sheetView.AllowGroup)
            {
                // The double-click command is attached only when the grid is enabled and not
                // printing, and the sheet and the row header have no spans. Even when only
                // grouping is allowed, the command is "SortColumn".
                if (Spread.Enabled && !Spread.IsPrint && sheetView.SpanModel.IsEmpty() && sheetView.RowHeaderSpanModel.IsEmpty())
                {
                    string castext = GetCmdString("SortColumn", column);
                    this.Attributes.Add("ondblclick", castext);
                }
            }
        }

        /// <summary>
        /// Has three forms. Firefox calls the global the_ralraNo object with the grid element.
        /// Other browsers call an object named by ClientID. Without client script, a postback
        /// reference whose argument is always "SortColumn,&lt;column&gt;" is used, and event
        /// bubbling is cancelled.
        /// </summary>
        private string GetCmdString(string command, int column)
        {
            string script = null;
            if (Spread.EnableClientScript)
            {
                if (Spread.firefox)
                {
                    script = "the_ralraNo." + command + "(document.getElementById('" + Spread.ClientID + "'), " + column + "); return false;";
                }
                else
                    script = "javascript:" + Spread.ClientID + "." + command + "(" + column + "); return false;";
            }
            else
            {
                script = "javascript:" + theSpread.Page.ClientScript.GetPostBackEventReference(theSpread, ("SortColumn," + column))
                     + "; event.cancelBubble = true; return false; ";
            }
            return script;
        }




    }


    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand an item into its Text and Value.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ListItem
    {
        private string text;

        private string value;

        /// <summary>
        /// Both text and value start as null.
        /// </summary>
        public ListItem() : this(null, null)
        {

        }
        public ListItem(string text, string value)
            
        {
            this.text = text;
            this.value = value;
         
        }

        [FpDescription("ListItem.Text")]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        [FpDescription("ListItem.Value")]
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }


    }
}
