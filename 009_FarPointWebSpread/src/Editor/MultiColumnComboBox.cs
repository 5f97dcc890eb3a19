/*
 * Renders a drop-down, multi-column picker as a Panel. It holds a read-only text input and a ▼
 * button in a fixed-layout table, plus a hidden, absolutely positioned container. The container
 * holds a nested RalraNo bound to DataSource and DataMember, framed by shadow images and a resize
 * handle. Settings live in plain properties and become markup only in CreateControl, which
 * OnPreRender calls after clearing any existing children, so values set before pre-render take
 * effect. Values for the client script travel as Mccb* attributes on the outer element, and a
 * startup script keyed per UniqueID creates the client object.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// This class is ComboBox control like Windows Form Control.  This control level is same as TextBox, and is using in CellTypes.CellEditorType as ComboBoxType.
    /// </summary>
    internal class MultiColumnComboBox : Panel
    {
        /// <summary>
        /// RGB values 212,208,200 and 128,128,128 equal #d4d0c8 and #808080, the border colours
        /// that CreateControl writes as CSS.
        /// </summary>
        private static readonly Color _BUTTON_FACE_COLOR = Color.FromArgb(212, 208, 200);
        private static readonly Color _BUTTON_BORDER_COLOR = Color.FromArgb(128, 128, 128);
        private static readonly Color _COMBO_DARK_COLOR = Color.FromArgb(64, 64, 64);

        /// <summary>
        /// The init key is combined with UniqueID at registration, so each control instance
        /// registers its own startup script.
        /// </summary>
        private static readonly string _CLIENT_SCRIPT_INCLUDE_KEY = "MultiComBoScriptInclude";
        private static readonly string _CLIENT_SCRIPT_INIT_KEY = "MultiComBoScriptInit";
        /// <summary>
        /// Names of custom HTML attributes written by CreateControl; their values are the settings
        /// converted to strings.
        /// </summary>
        private static readonly string _ATTRI_MULTICOMBO_PART_TYPE = "MccbPartType";
        private static readonly string _ATTRI_LIST_ALIGNMENT = "MccbListAlignment";
        private static readonly string _ATTRI_LIST_OFFSET = "MccbListOffset";
        private static readonly string _ATTRI_LIST_WIDTH = "MccbListWidth";
        private static readonly string _ATTRI_LIST_HEIGHT = "MccbListHEIGHT";
        private static readonly string _ATTRI_COLUMN_EDIT = "MccbColumnEdit";
        private static readonly string _ATTRI_COLUMN_DATA = "MccbColumnData";
        private static readonly string _ATTRI_ID = "MccbId";
        private static readonly string _ATTRI_LIST_MIN_HEIGHT = "MccbListMinHeight";
        private static readonly string _ATTRI_LIST_MIN_WIDTH = "MccbListMinWidth";
        /// <summary>
        /// This part type is written on both the button and the text input.
        /// </summary>
        private static readonly string _TYPE_DROPDOWNBUTTON = "DropDownButton";
        /// <summary>
        /// Suffixes appended to ClientID or GetUniqueID to name child elements.
        /// </summary>
        private static readonly string _ID_BUTTON_OUTSIDE = "_DropDownButtonOutside";
        private static readonly string _ID_BUTTON_INSIDE = "_DropDownButtonInside";
        private static readonly string _ID_INPUT = "_Input";
        private static readonly string _ID_CONTAINER = "_Container";
        private static readonly string _ID_CONTAINER_DIV = "_ContainerDiv";
        private static readonly string _ID_SPREAD = "_RalraNo";
        private static readonly string _ID_STATUS_RESIZE = "_ResizeButton";
        private static readonly string _OBJECT_SUFFIX = "_Obj";
        /// <summary>
        /// Not readonly because CreateControl resets these to bare names and then prefixes them, so
        /// repeated calls never stack prefixes.
        /// </summary>
        private string _CLIENT_SCRIPT_URL = "multicolumncombobox.js";
        private string _CLIENT_STYLE_SHEET = "multicolumncombobox.css";
        private string _CLIENT_IMAGE_SHADOW_1 = "lshadow.png";
        private string _CLIENT_IMAGE_SHADOW_2 = "bshadow.png";
        private string _CLIENT_IMAGE_SHADOW_3 = "cshadow.png";
        private string _CLIENT_IMAGE_RESIZE = "resize.gif";

        /// <summary>
        /// Host grid; it supplies the browser flags, skin, client-script setting and client ID for
        /// hostspread.
        /// </summary>
        private RalraNo mainspread;
        /// <summary>
        /// Used only when ColumnEditName is empty or the bound model is not a
        /// DefaultSheetDataModel.
        /// </summary>
        private int columnEdit = 0;         // 0..n-1
        /// <summary>
        /// The default of -1 is out of range, so CreateControl clamps it to 0.
        /// </summary>
        private int dataColumn = -1;        // 0..n-1
        private string columnEditName = String.Empty;
        private string dataColumnName = String.Empty;
        private string dataMember = String.Empty;
        private object dataSource;
        private ListAlignment listAlignment;
        private int listOffset = 0;
        /// <summary>
        /// A negative value makes the list container use the control's own Width.
        /// </summary>
        private int listWidth = -1;
        private int listHeight = 200;
        /// <summary>
        /// GetSelectedRowIndex looks for this exact string in the edit column.
        /// </summary>
        private string text = String.Empty;
        private bool autoPostBack = false;
        private Color foreColor = Color.Empty;
        private Color backColor = Color.Empty;
        private int listMinWidth = 50;
        private int listMinHeight = 50;
        /// <summary>
        /// Applied by position to the first columns of the nested grid.
        /// </summary>
        private int[] columnWidths;
        //internal
        private int listSelectedIndex = -1;

        /// <summary>
        /// Initialize the new instance of MultiColumnComboBox.
        /// </summary>
        public MultiColumnComboBox(RalraNo mainspread)
        {
            //Defult setting Width and Height 
            this.Width = 100;
            this.Height = 20;
            this.mainspread = mainspread;
        }

        /// <summary>
        /// Gets or sets the index of the column shown in the edit box.
        /// </summary>
        /// <value>Index value. It must be Non Negative Number.</value>
        public int ColumnEdit
        {
            get { return columnEdit; }
            set { columnEdit = value; }
        }

        /// <summary>
        /// Gets or sets the name of the column shown in the edit box.
        /// </summary>
        /// <value>Column Name.</value>
        public string ColumnEditName
        {
            get { return columnEditName; }
            set { columnEditName = value; }
        }
        
        /// <summary>
        /// Gets or sets the index of the data column.
        /// </summary>
        /// <value>Index value. It must be Non Negative Number.</value>
        public int DataColumn
        {
            get { return dataColumn; }
            set { dataColumn = value; }
        }

        /// <summary>
        /// Gets or sets the name of the data column.
        /// </summary>
        /// <value>Column Name.</value>
        public string DataColumnName
        {
            get { return dataColumnName; }
            set { dataColumnName = value; }
        }

        /// <summary>
        /// Gets or sets the data member of the list.
        /// </summary>
        /// <value>Data member name.</value>
        public string DataMember
        {
            get { return dataMember; }
            set { dataMember = value; }
        }

        /// <summary>
        /// Gets or sets the data source of the list.
        /// </summary>
        /// <value>Data to source.</value>
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// Gets or sets ListAlignment value of the multicolumncombox.
        /// </summary>
        /// <value>The alignment of the list.</value>
        public ListAlignment ListAlignment
        {
            get { return listAlignment; }
            set { listAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the offset of the list.
        /// </summary>
        /// <value>Offset value.</value>
        public int ListOffset
        {
            get { return listOffset; }
            set { listOffset = value; }
        }

        /// <summary>
        /// Gets or sets the width of the list.
        /// </summary>
        /// <value>Width value. A negative value uses the width of the control.</value>
        public int ListWidth
        {
            get { return listWidth; }
            set { listWidth = value; }
        }

        /// <summary>
        /// Gets or sets the size of list items when the dropdown button is clicked. 
        /// </summary>
        /// <value>The listheight value.</value>
        public int ListHeight
        {
            get { return listHeight; }
            set { listHeight = value; }
        }

        /// <summary>
        /// Set the Text of this TextBox.
        /// </summary>
        public string Text
        {
            // Write-only; the value is used only to find the initially selected row.
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets whether AutoPostBack is required.
        /// </summary>
        public bool AutoPostBack
        {
            get { return autoPostBack; }
            set { autoPostBack = value; }
        }

        /// <summary>
        /// Gets or sets the minimum width size of list items when the dropdown button is clicked. 
        /// </summary>
        public int ListMinWidth
        {
            get { return listMinWidth; }
            set { listMinWidth = value; }
        }

        /// <summary>
        /// Gets or sets the minimum height size of list items when the dropdown button is clicked. 
        /// </summary>
        public int ListMinHeight
        {
            get { return listMinHeight; }
            set { listMinHeight = value; }
        }

        /// <summary>
        /// Gets or sets the width for each column of list box when list box is opened.
        /// </summary>
        public int[] ColumnWidths
        {
            get { return columnWidths; }
            set { columnWidths = value; }
        }

        internal int ListSelectedIndex
        {
            get
            {
               return listSelectedIndex;
            }
            set
            {
                listSelectedIndex = value;
            }
        }

        internal void CreateControl()
        {

            // Resets each name to its bare file so the prefixing below starts fresh on every call.
            _CLIENT_SCRIPT_URL = "multicolumncombobox.js";
            _CLIENT_STYLE_SHEET = "multicolumncombobox.css";
            _CLIENT_IMAGE_SHADOW_1 = "lshadow.png";
            _CLIENT_IMAGE_SHADOW_2 = "bshadow.png";
            _CLIENT_IMAGE_SHADOW_3 = "cshadow.png";
            _CLIENT_IMAGE_RESIZE = "resize.gif";

            // Images come from the client location tree, e.g. a location of "/fp_client" gives
            // "/fp_client/ralrano/<version>/img/lshadow.png".
            string mainpath = RalraNo.GetFpClientLocation() + "/ralrano/" + RalraNo.GetVersion() + "/";
            // Only in the web-based designer do the script and stylesheet get a path. The script
            // uses GetFpClientLocation(true), while the stylesheet uses mainpath.
            if (RalraNo.InWebBasedDesigner)
            {
                string path2 = RalraNo.GetFpClientLocation(true) + "/ralrano/" + RalraNo.GetVersion() + "/";
                _CLIENT_SCRIPT_URL = path2 + "htc/" + _CLIENT_SCRIPT_URL;
                _CLIENT_STYLE_SHEET = mainpath + "htc/" + _CLIENT_STYLE_SHEET;
            }
            // Image names are always prefixed with mainpath + "img/" first.
            _CLIENT_IMAGE_SHADOW_1 = mainpath+"img/" + _CLIENT_IMAGE_SHADOW_1;
            _CLIENT_IMAGE_SHADOW_2 = mainpath + "img/" + _CLIENT_IMAGE_SHADOW_2;
            _CLIENT_IMAGE_SHADOW_3 = mainpath + "img/" + _CLIENT_IMAGE_SHADOW_3;
            _CLIENT_IMAGE_RESIZE = mainpath + "img/" + _CLIENT_IMAGE_RESIZE;



            // With no client location, the image URLs are replaced by embedded web resources and
            // the prefixed paths are discarded.
            if (RalraNo.GetFpClientLocation() == null)
            {
                _CLIENT_IMAGE_SHADOW_1 = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img." + "lshadow.png");
                _CLIENT_IMAGE_SHADOW_2 = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img." + "bshadow.png");
                _CLIENT_IMAGE_SHADOW_3 = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img." + "cshadow.png");
                _CLIENT_IMAGE_RESIZE = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img." + "resize.gif");
            }

            this.Style.Add(HtmlTextWriterStyle.Padding, "1px");
            this.Style.Add(HtmlTextWriterStyle.Height, "auto");
            AttributeCollection attrs = this.Attributes;
            // Alignment is written as its numeric short value rather than its name.
            attrs.Add(_ATTRI_LIST_ALIGNMENT, ((short)this.ListAlignment).ToString());
            attrs.Add(_ATTRI_LIST_OFFSET, this.ListOffset.ToString());
            attrs.Add(_ATTRI_LIST_HEIGHT, this.ListHeight.ToString());
            attrs.Add(_ATTRI_LIST_WIDTH, this.ListWidth.ToString());
            attrs.Add(_ATTRI_LIST_MIN_WIDTH, this.ListMinWidth.ToString());
            attrs.Add(_ATTRI_LIST_MIN_HEIGHT, this.ListMinHeight.ToString());
            attrs.Add(_ATTRI_ID, GetUniqueID());
            // The browser code is 0 by default, 1 for Firefox and 2 for Safari. Firefox is checked
            // first, so it wins if both flags are set.
            int mybrowser = 0;
            if (mainspread.firefox)
            {
                mybrowser = 1;
            }
            else if (mainspread.safari)
            {
                mybrowser = 2;
            }
            this.Attributes.Add("browser", mybrowser.ToString());

            // put frame in
            Panel frame = new Panel();
            frame.Style.Add(HtmlTextWriterStyle.Width, "100%");
            frame.Style.Add(HtmlTextWriterStyle.Height, "100%");
            frame.Style.Add(HtmlTextWriterStyle.Display, "block");
            this.Controls.Add(frame);
            Table table = new Table();
            table.CellSpacing = 0;
            table.Style.Add(HtmlTextWriterStyle.Width, "100%");
            table.Style.Add(HtmlTextWriterStyle.Height, "100%");
            table.CellPadding = 0;
            // Fixed layout takes column widths from the styles set here, so the 100% input cell
            // leaves room for the button cell. The darker top/left and lighter right/bottom
            // borders frame the box.
            table.Style.Add("table-layout", "fixed");
            table.Style.Add("border-top", "solid 1px #808080");
            table.Style.Add("border-left", "solid 1px #808080");
            table.Style.Add("border-right", "solid 1px #d4d0c8");
            table.Style.Add("border-bottom", "solid 1px #d4d0c8");
            frame.Controls.Add(table);

            // put row
            TableRow tr = new TableRow();
            table.Rows.Add(tr);

            // cells of inside the frame
            TableCell td1 = new TableCell();
            tr.Cells.Add(td1);
            td1.Style.Add("width", "100%");
            td1.Style.Add("border-style", "none");
            td1.Style.Add("padding", "0px");

            TableCell td2 = new TableCell();
            // The button cell is 30px for Safari and 21px otherwise.
            if (mainspread.safari)
                td2.Style.Add("width", "30px");
            else
                td2.Style.Add("width", "21px");
            td2.Style.Add("padding", "0px");
            td2.Style.Add("table-layout", "fixed");
            td2.Style.Add("height", "100%");
            td2.Style.Add("border", "medium none");
            tr.Cells.Add(td2);           

            // button
            string buttonCode = "<input type='button' value='&#9660;' {0}='{1}' style='width:100%;height:100%;font-size:xx-small;' HIDEFOCUS=\"true\" />";
            // Tags the button with MccbPartType=DropDownButton; Safari then drops the 100% sizing.
            buttonCode = string.Format(buttonCode, _ATTRI_MULTICOMBO_PART_TYPE, _TYPE_DROPDOWNBUTTON);
            if (mainspread.safari)
                buttonCode = buttonCode.Replace("width:100%;height:100%;", "");
            // The disabled attribute is added only for Safari and Firefox.
            if (mainspread.safari || mainspread.firefox)
            {

                if (this.Enabled == false)
                    buttonCode = buttonCode.Replace("/>", " disabled='true'/>");

            }
            td2.Text = buttonCode;

            // put container in
            Panel container = new Panel();
            // A negative ListWidth or ListHeight falls back to the control's size. For example,
            // ListWidth -1 with Width 100 gives 100, and ListWidth 300 gives 300px; contTable
            // below repeats the same rule.
            if (this.ListWidth < 0)
                container.Width = this.Width;
            else
                container.Width = Unit.Pixel(this.ListWidth);
            if (this.ListHeight < 0)
                container.Height = this.Height;
            else
                container.Height = Unit.Pixel(this.ListHeight);

            // The container starts hidden and absolutely positioned, taking no space in the
            // layout.
            container.Style.Add(HtmlTextWriterStyle.Position, "absolute");
            container.Style.Add(HtmlTextWriterStyle.Display, "none");
            container.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            container.Style.Add("padding", "0px");
            // The container's id is ClientID + "_ContainerDiv".
            container.Attributes.Add("id", this.ClientID + _ID_CONTAINER_DIV);
            this.Controls.Add(container);

            Table contTable = new Table();
            contTable.CellPadding = 0;
            contTable.CellSpacing = 0;

            if (this.ListWidth < 0)
                contTable.Width = this.Width;
            else
                contTable.Width = Unit.Pixel(this.ListWidth);

            if (this.ListHeight < 0)
                contTable.Height = this.Height;
            else
                contTable.Height = Unit.Pixel(this.ListHeight);
            contTable.Style.Add(HtmlTextWriterStyle.Position, "absolute");
            contTable.Style.Add("padding", "0px");
            contTable.Attributes.Add("id", this.ClientID + _ID_CONTAINER);
            // This 2×2 table holds the list in [0,0], shadow images in [0,1] and [1,0], and a 5×5
            // corner image in [1,1].
            contTable.Rows.Add(new TableRow());
            contTable.Rows.Add(new TableRow());
            contTable.Rows[0].Cells.Add(new TableCell());
            contTable.Rows[0].Cells.Add(new TableCell());
            contTable.Rows[1].Cells.Add(new TableCell());
            contTable.Rows[1].Cells.Add(new TableCell());
            // ResolveClientUrl turns each image path into a URL usable from the rendered page.
            contTable.Rows[0].Cells[1].Attributes.CssStyle.Add(HtmlTextWriterStyle.BackgroundImage, this.ResolveClientUrl(_CLIENT_IMAGE_SHADOW_1));
            contTable.Rows[0].Cells[1].Attributes.CssStyle.Add("background-repeat", "no-repeat");
            contTable.Rows[1].Cells[0].Attributes.CssStyle.Add(HtmlTextWriterStyle.BackgroundImage, this.ResolveClientUrl(_CLIENT_IMAGE_SHADOW_2));
            contTable.Rows[1].Cells[0].Attributes.CssStyle.Add("background-repeat", "no-repeat");
            contTable.Rows[1].Cells[1].Attributes.CssStyle.Add(HtmlTextWriterStyle.BackgroundImage, this.ResolveClientUrl(_CLIENT_IMAGE_SHADOW_3));
            contTable.Rows[1].Cells[1].Attributes.CssStyle.Add("background-repeat", "no-repeat");
            contTable.Rows[1].Cells[1].Width = Unit.Pixel(5);
            contTable.Rows[1].Cells[1].Height = Unit.Pixel(5);
            container.Controls.Add(contTable);

            // list control
            Table t2 = new Table();
            t2.CellPadding = 0;
            t2.CellSpacing = 0;
            // Row 0 holds the nested grid; row 1 is the status strip carrying the resize image.
            t2.Rows.Add(new TableRow());
            t2.Rows.Add(new TableRow());
            TableCell t2c1 = new TableCell();
            t2c1.Style.Add("padding", "0px");
            t2c1.Style.Add("width", "10000px");
            TableCell t2c2 = new TableCell();
            t2c2.Style.Add("padding", "0px");
            t2c2.Style.Add("text-align", "right");
            t2c2.Style.Add("background-color", "#D4E8F3"); //STATUS_COLOR
            t2.Rows[0].Cells.Add(t2c1);
            t2.Rows[1].Cells.Add(t2c2);
            contTable.Rows[0].Cells[0].Controls.Add(t2);

            // put resize button in
            System.Web.UI.WebControls.Image resize = new System.Web.UI.WebControls.Image();
            resize.ImageUrl = this._CLIENT_IMAGE_RESIZE;
            resize.CssClass = "resizeButton";
            // The resize image's id is ClientID + "_ResizeButton".
            resize.Attributes.Add("id", this.ClientID + _ID_STATUS_RESIZE);
            resize.Style.Add(HtmlTextWriterStyle.Cursor, "nw-resize");
            resize.Attributes.Add("onmousemove", "return false;");
            t2c2.Controls.Add(resize);
            
            // put spread in
            RalraNo spread = new RalraNo();
            // Clearing every scrollbar colour leaves the nested grid's scrollbars unstyled.
            spread.ScrollBar3DLightColor = Color.Empty;           
            spread.ScrollBarArrowColor = Color.Empty;
            spread.ScrollBarBaseColor = Color.Empty;          
            spread.ScrollBarDarkShadowColor = Color.Empty;         
            spread.ScrollBarFaceColor = Color.Empty;        
            spread.ScrollBarHighlightColor = Color.Empty;         
            spread.ScrollBarShadowColor = Color.Empty;
            spread.ScrollBarTrackColor = Color.Empty;
            // Marks the nested grid's element with mcctCellType="true".
            spread.Attributes.Add("mcctCellType", "true");
            if (mainspread != null)
            {
                // hostspread is the host's ClientID. When the host has client script off, the
                // ClientID of its first child is used instead, and the nested grid gets
                // EnableClientScript="0".
                string hostspread = mainspread.ClientID;
                if (mainspread.EnableClientScript == false)
                {
                    hostspread = mainspread.Controls[0].ClientID;
                    spread.Attributes.Add("EnableClientScript", "0");
                }
                spread.Attributes.Add("hostspread", hostspread);
            }
            // For example, a ClientID of "a,b" gives the ID "a_b_RalraNo".
            spread.ID = GetUniqueID() + _ID_SPREAD;
            spread.RenderCSSClass = false;
            spread.BorderStyle = BorderStyle.None;
            // One new sheet is added, and the host's active skin is copied onto it when set.
            spread.Sheets.Add(new SheetView());
            if(mainspread.ActiveSheetView.ActiveSkin!=null)
                spread.ActiveSheetView.ActiveSkin = mainspread.ActiveSheetView.ActiveSkin;
            
            spread.ActiveSheetView.BackColor = Color.White;
            
            // The list is locked down: single selection, protected cells, and no row header,
            // command bar, paging, column or row moves, or grouping.
            spread.RowHeader.Visible = false;
            spread.ActiveSheetViewIndex = 0;
            spread.ActiveSheetView.OperationMode = OperationMode.SingleSelect;
            spread.ActiveSheetView.Protect = true;
            spread.Width = Unit.Percentage(100);
            spread.Height = Unit.Percentage(100);
            spread.CommandBar.Visible = false;
            spread.ActiveSheetView.AllowPage = false;
            spread.ActiveSheetView.AllowColumnMove = false;
            spread.ActiveSheetView.AllowGroup = false;
            spread.ActiveSheetView.AllowRowMove = false;
            spread.DataSource = this.DataSource;
            spread.DataMember = this.DataMember;
            // Binding fills the sheet before column widths and indices are resolved, because both
            // depend on the bound columns.
            spread.DataBind();
            if (columnWidths != null && columnWidths.Length > 0)
            {
                // Stops at whichever is shorter: sheet columns or widths. Given 3 widths and 5
                // columns, only columns 0 to 2 change.
                for (int i = 0; i < spread.ActiveSheetView.Columns.Count && i< columnWidths.Length; i++)
                {
                    spread.ActiveSheetView.Columns[i].Width = columnWidths[i];
                }
            }

            // Name lookups can return any index. Anything below 0 or at or beyond ColumnCount
            // becomes 0; for example, DataColumn -1 resolves to 0.
            int columnDataIndex = GetColumnDataIndex(spread.ActiveSheetView.DataModel);
            int columnEditIndex = GetColumnEditIndex(spread.ActiveSheetView.DataModel);
            if (columnDataIndex < 0 || columnDataIndex >= spread.ActiveSheetView.ColumnCount)
            {
                columnDataIndex = 0;
            }
            if (columnEditIndex < 0 || columnEditIndex >= spread.ActiveSheetView.ColumnCount)
            {
                columnEditIndex = 0;
            }

            // The matched row becomes the active cell only when both indices are in range.
            int rowSelected = GetSelectedRowIndex(spread, columnEditIndex);
            if (rowSelected >= 0 && rowSelected < spread.Rows.Count && columnEditIndex >= 0 && columnEditIndex < spread.Columns.Count)
            {
                spread.ActiveSheetView.ActiveRow = rowSelected;
                spread.ActiveSheetView.ActiveColumn = columnEditIndex;
            }
            // The resolved indices, not the raw settings, are exposed as attributes.
            this.Attributes.Add(_ATTRI_COLUMN_EDIT, columnEditIndex.ToString());
            this.Attributes.Add(_ATTRI_COLUMN_DATA, columnDataIndex.ToString());
            t2c1.Controls.Add(spread);
            // put input
            string inputValue = rowSelected >= 0 && rowSelected < spread.Rows.Count ? spread.Cells[rowSelected, columnEditIndex].Text : "";
            inputValue = HttpUtility.HtmlEncode(inputValue);
            string textbox = "<input type='text' id='{0}' name='{1}' class='{2}' value=\"{3}\" {4}='{5}' style='width:100%;border:medium none;' readonly />";
            // The id is GetUniqueID + "_Input", and the name is UniqueID with underscores turned
            // into commas. The input carries the same DropDownButton part type as the button.
            textbox = string.Format(textbox,
                GetUniqueID() + _ID_INPUT, 
                this.UniqueID.Replace("_", ","), 
                "txtInput", 
                inputValue, 
                _ATTRI_MULTICOMBO_PART_TYPE, 
                _TYPE_DROPDOWNBUTTON);
            // As with the button, disabled is added only for Safari and Firefox.
            if (mainspread.safari || mainspread.firefox)
            {
                if (this.Enabled == false)
                    textbox = textbox.Replace("/>", " disabled='true'/>");

            }
            td1.Text = textbox;

            // event attachment
            this.Attributes.Add("onMouseDown", "javascript:FarPoint.System.WebControl.MultiColumnComboBoxCellType.CheckInit(this.id);");
            // Declares a global ClientID + "_Obj" variable and fills it in a zero-delay
            // setTimeout, so construction runs after the current script finishes.
            Page.ClientScript.RegisterStartupScript(this.GetType(), _CLIENT_SCRIPT_INIT_KEY + this.UniqueID, "var " + this.ClientID + _OBJECT_SUFFIX + ";"+"setTimeout(function(){"+this.ClientID + _OBJECT_SUFFIX + " = new FarPoint.System.WebControl.MultiColumnComboBoxCellType(document.getElementById('" + this.ClientID + "'));},0);\r\n", true);
        }

        /// <summary>
        /// Clears the children and their view state before rebuilding, so CreateControl never adds
        /// a second copy and the markup reflects the final property values.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            this.Controls.Clear();
            this.ClearChildViewState();
            CreateControl();
            base.OnPreRender(e);
        }

        /// <summary>
        /// Replaces commas with underscores; "grid,3" becomes "grid_3".
        /// </summary>
        private string GetUniqueID()
        {
            return this.ClientID.Replace(",", "_");
        }

        /// <summary>
        /// A non-empty name with a DefaultSheetDataModel takes precedence over the ColumnEdit
        /// index. The lookup result is range-checked by the caller, not here.
        /// </summary>
        private int GetColumnEditIndex(ISheetDataModel model)
        {
            if (model is FarPoint.Web.Spread.Model.DefaultSheetDataModel && ColumnEditName != null && ColumnEditName.Length > 0)
            {
                return ((FarPoint.Web.Spread.Model.DefaultSheetDataModel)model).GetColumnIndex(ColumnEditName);    
            }
            return ColumnEdit;
        }

        /// <summary>
        /// Follows the same precedence as GetColumnEditIndex, using DataColumnName over DataColumn.
        /// </summary>
        private int GetColumnDataIndex(ISheetDataModel model)
        {
            if (model is FarPoint.Web.Spread.Model.DefaultSheetDataModel && DataColumnName != null &&  DataColumnName.Length > 0)
            {
                return ((FarPoint.Web.Spread.Model.DefaultSheetDataModel)model).GetColumnIndex(DataColumnName);                
            }
            return DataColumn;
        }

        /// <summary>
        /// Returns -1 when text is null, spread is null or columnIndex is negative.
        /// </summary>
        private int GetSelectedRowIndex(RalraNo spread, int columnIndex)
        {
            if(text == null || spread == null || columnIndex < 0)
            {
                return -1;
            }

            // A linear scan with exact, case-sensitive Equals where the first match wins. An empty
            // text matches the first row whose cell text is empty, and no match gives -1.
            for (int i = 0; i < spread.Rows.Count; i++)
            {
                if (spread.Cells[i, columnIndex].Text.Equals(text))
                {
                    return i;
                }
            }
            return -1;
        }
    
       
    }
}
