/*
 * Builds a spread control's command bar as a single-row HTML table. The row holds sheet tabs with
 * optional left and right paging ellipses, then the edit, update, cancel, clipboard, add, insert,
 * delete, page and print buttons, each in its own cell. CreateControl runs once from the
 * constructor in design mode and again in every OnPreRender; it clears the children first, so the
 * table always reflects the current state of the spread and its active sheet. Every button goes
 * through CreateCmdBtn, which raises the spread's OnCreateButton hook and then renders an image, a
 * Button or a link. Click handlers come from GetCmdString for buttons and from
 * GetCallBackCmdString for tabs, which choose between client script calls and postback references.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Resources;


namespace FarPoint.Web.Spread
{
    /// <summary>
    /// A div-rendered child control tied to one spread; apart from the spread reference and the
    /// design flag it keeps no state of its own between requests.
    /// </summary>
    internal class CommandBar : WebControl
    {

        #region internal
        /// <summary>
        /// The spread passed to the constructor. The Spread property may swap in its active child,
        /// but the tabs, background, pager and styling read this field directly.
        /// </summary>
        RalraNo theSpread;
        /// <summary>
        /// When true, hidden sheets still get tabs, designer region attributes are written and no
        /// onclick handlers are emitted.
        /// </summary>
        bool designMode;
        #endregion

        /// <summary>
        /// Runtime constructor; it passes designMode false, so the child table is not built until
        /// OnPreRender.
        /// </summary>
        public CommandBar(RalraNo spread) : this(spread, false)
        {
        }

        public CommandBar(RalraNo spread, bool designMode)
        {
            theSpread = spread;
            // The bar is rebuilt from the spread on every request, so its own view state is turned
            // off and nothing from an earlier request is restored into it.
            this.EnableViewState = false;
            this.designMode = designMode;
            // Only in design mode is the table built at construction; at runtime the build waits
            // for OnPreRender.
            if (designMode)
            {
                CreateControl(designMode);
            }
        }

        /// <summary>
        /// WebControl renders a span by default; returning Div makes the bar a block-level
        /// container.
        /// </summary>
        protected override HtmlTextWriterTag TagKey {
            get {
		    	return HtmlTextWriterTag.Div;
            }
        }

        /// <summary>
        /// Looks up a localized label or tooltip by key, such as "editCmdText". It returns an empty
        /// string only when the resource manager is null.
        /// </summary>
        private string GetString(string id)
        {
            if (resMgr == null) {
                return string.Empty;
            }
            return resMgr.GetString(id);
        }

        /// <summary>
        /// Static and shared by all command bars; it reads resources with this base name from the
        /// assembly that defines RalraNo.
        /// </summary>
        static ResourceManager resMgr = new ResourceManager("FarPoint.Web.Spread.Spread", typeof(RalraNo).Assembly);

        /// <summary>
        /// The spread that commands act on. When client script is off and a child spread is active,
        /// buttons target that child; otherwise they target the spread given to the constructor.
        /// </summary>
        RalraNo Spread
        {
            get {
                if ((theSpread.EnableClientScript == false) && (theSpread.ActiveChildSpread != null)) {
                    return theSpread.ActiveChildSpread;
                } else {
                    return theSpread;
                }
            }
        }

        /// <summary>
        /// The active sheet of whichever spread Spread returns, or null when there is none; button
        /// enable rules read this sheet.
        /// </summary>
        private SheetView ActiveSheetView
        {
            get {
                if (this.Spread != null) {
                    return this.Spread.ActiveSheetView;
                }
                return null;
            }
        }

        /// <summary>
        /// Guards against a null spread by answering false, which later keeps image state
        /// attributes and button bevels off.
        /// </summary>
        bool IsUpperLevel()
        {
            if (theSpread != null) {
                return theSpread.IsUpperLevel();
            }
            return false;
        }

        /// <summary>
        /// Postback references need a page, so callers skip onclick handlers when this returns
        /// null.
        /// </summary>
        Page GetPage() {
            if (theSpread != null) {
                return theSpread.Page;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the children and then, for the runtime client-script case, adds positioning and
        /// colour styles to the outer div.
        /// </summary>
        private void CreateControl(bool designMode)
        {
            // Clearing first keeps a second build from appending another table beside the first.
            this.Controls.Clear();

            CreateCommandBar();
            // The background always comes from the constructor's spread, even when the buttons
            // target a child spread.
            Background.Apply(this, theSpread.CommandBar.Background, theSpread);

            if ((ActiveSheetView != null) && 
                designMode == false &&
                theSpread.EnableClientScript == true) {
                // With the bar at the bottom, absolute positioning is added only when the page is
                // not in strict mode and the firefox flag is off. The white top border is added
                // when either the firefox flag is on or the page is not in strict mode. For
                // example, strict mode with the firefox flag off gets neither style.
                if (theSpread.CommandBarOnBottom) {
                    if ((theSpread.IsStrictMode() == false) &&
                        (theSpread.firefox == false)) {
                        Attributes.CssStyle.Add ("position", "absolute");
                    }
                    if ((theSpread.firefox == true) || (theSpread.IsStrictMode() == false)) {
                        Style.Add("border-top", "1px solid white");
                    }
                }

                BackColor = theSpread.CommandBar.BackColor;
                // Under the firefox flag the method returns before the GetAssemblyVersion call
                // below.
                if (theSpread.firefox) {
                    return;
                }
                theSpread.GetAssemblyVersion(); // this is needed to regist client javascript
            }
        }

        /// <summary>
        /// Cells are appended left to right in a fixed order: tabs, then, if the bar is visible,
        /// the edit group, clipboard group, row group, pager and print. Changing the order of the
        /// blocks below changes the order on the page.
        /// </summary>
        void CreateCommandBar()
        {
            // Buttons read state from Spread and its active sheet, which may belong to a child,
            // while the tab strip reads theSpread.
            RalraNo spread = this.Spread;
            SheetView sheetView = ActiveSheetView;
            // With no spread nothing is added, so the bar renders as an empty div.
            if (spread == null) {
                return;
            }

            Table cmdTable = new Table();
            cmdTable.ID = "cmdTable";
            cmdTable.Attributes.CssStyle.Add("padding-top", "2px");
            cmdTable.Attributes.CssStyle.Add("padding-bottom", "2px");
            cmdTable.BorderWidth = (Unit)0;
            cmdTable.CellPadding = 0;
            cmdTable.CellSpacing = 0;
            cmdTable.Attributes.CssStyle.Add("cursor", "default");

            TableRow tr = new TableRow();
            // Under the firefox flag the row gets a fixed height, and the outer div gets the bar
            // colour and full width as inline styles.
            if (theSpread.firefox) {
                tr.Attributes.CssStyle.Add("height", "21px");
                this.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(theSpread.CommandBar.BackColor));
                this.Attributes.CssStyle.Add("width", "100%");
            }
            cmdTable.Rows.Add(tr);
            bool disabled = false; 
            Control ctrl = null;
            TableCell tc = null;

            // start becomes the index of the first visible sheet. In design mode hidden sheets
            // count, so it stays 0. For example, visibility [false, true, true] gives start 1.
            int start = 0;
            if (designMode == false) {
                while ((start < theSpread.Sheets.Count) && theSpread.Sheets[start].Visible == false) {
                    start++;
                }
            }

            // end becomes the index of the last visible sheet. If every sheet is hidden at
            // runtime, start ends at Count and end at -1.
            int end = theSpread.Sheets.Count - 1;
            if (designMode == false) {
                while ((end >= 0) && theSpread.Sheets[end].Visible == false) {
                    end--;
                }
            }

            // add spread tab
            if (theSpread != null) {
                // Tabs are drawn always under Always. Under AsNeeded they appear only when at
                // least two visible sheets exist, so a single visible sheet gives end equal to
                // start and no tabs.
                if ((theSpread.Tab.TabControlPolicy == TabControlPolicy.Always) ||
                    ((theSpread.Tab.TabControlPolicy == TabControlPolicy.AsNeeded) && (end > start))) {

                    // cnt is how many tabs one strip shows, and index is the first sheet shown.
                    int cnt = theSpread.Tab.VisibleCount;
                    int index = theSpread.Tab.FirstVisibleTab;
                    // A first tab past the last visible sheet is pulled back and written to the
                    // spread so later requests start there. For example, end 7, cnt 3, start 0 and
                    // FirstVisibleTab 9 give Math.Max(4, 0), which is 4.
                    if (index > end) {
                        index = Math.Max(end - cnt, start);
                        theSpread.Tab.FirstVisibleTab = index;
                    }

                    // The left ellipsis appears only when sheets exist before the strip and the
                    // strip shows at least one tab. Its designer region is 0.
                    if (index > start && cnt > 0) {
                        //===Add space cell
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Width = (Unit)3;
                        //===Add space left
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Text = "...";
                        tc.Attributes.CssStyle.Add("cursor", "pointer");
                        if (designMode) {
                            tc.Attributes[DesignerRegion.DesignerRegionAttributeName] = (0).ToString();
                        }
                        if ((designMode == false) && GetPage() != null) {
                            // Passing -1 makes GetCallBackCmdString skip the sheet lookup. The
                            // command does not start with SelectView, so the callback path stays
                            // open.
                            tc.Attributes.Add("onclick", GetCallBackCmdString("TabLeft", -1));
                        }
                    }

                    int pagingCnt = 0;
                    int lastPagingIndex = 0;
                    // Walks forward until cnt tabs are emitted or the tabs run out, skipping
                    // hidden sheets except in design mode. lastPagingIndex remembers the last
                    // sheet shown, for the right ellipsis test.
                    for (int i = index; i < theSpread.Tab.Count && pagingCnt < cnt; i++) {
                        if (theSpread.Sheets[i].Visible || designMode) {
                            pagingCnt++;
                            lastPagingIndex = i;
                            //===Add space cell
                            tc = new TableCell();
                            tr.Cells.Add(tc);
                            tc.Width = (Unit)3;
                            
                            tc = new TableCell();
                            tr.Cells.Add(tc);

                            // The active tab gets no onclick, so clicking it does nothing.
                            if ((designMode == false) && GetPage() != null && i != theSpread.ActiveSheetViewIndex) {
                                // The target index travels inside the command text, for example
                                // "SelectView,2".
                                tc.Attributes.Add("onclick", GetCallBackCmdString("SelectView," + i, i));
                            }
                            // The tab text is trimmed when present; a null text adds nothing to
                            // the markup below.
                            string strTab = theSpread.GetTabText(i);
                            if (strTab != null) {
                                strTab = strTab.Trim();
                            }

                            SSPanel panel = new SSPanel();

                            // The active tab uses ActiveCssClass when it is set, or else a 1px
                            // solid border in the active colours. Inactive tabs get CssClass only
                            // when it is set.
                            if (i == theSpread.ActiveSheetViewIndex) {
                                if (theSpread.Tab.ActiveCssClass != null && theSpread.Tab.ActiveCssClass.Length > 0) {
                                    panel.CssClass = theSpread.Tab.ActiveCssClass;
                                } else {
                                    panel.BorderWidth = (Unit)1;
                                    panel.BorderStyle = BorderStyle.Solid;
                                    panel.BorderColor = theSpread.Tab.ActiveTabBorderColor;
                                    panel.BackColor = theSpread.Tab.ActiveTabBackColor;
                                }
                            } else {
                                if (theSpread.Tab.CssClass != null && theSpread.Tab.CssClass.Length > 0) {
                                    panel.CssClass = theSpread.Tab.CssClass;
                                }
                            }
                            panel.Font.CopyFrom(theSpread.CommandBar.Font);

                            // The tab text colour overrides the copied command bar styling only
                            // when it is set and not transparent.
                            if (theSpread.Tab.TextColor.IsEmpty == false && theSpread.Tab.TextColor != System.Drawing.Color.Transparent) {
                                panel.ForeColor = theSpread.Tab.TextColor;
                            }


                            // nobr keeps a sheet name on one line, and the non-breaking spaces pad
                            // it on both sides.
                            panel.Controls.Add(new LiteralControl("<nobr>&nbsp;" + strTab + "&nbsp;</nobr>"));

                            tc.Controls.Add(panel);
                            panel.Attributes.CssStyle.Add("cursor", "pointer");
                            if (designMode) {
                                // Tabs take designer regions i + 1, between region 0 for the left
                                // ellipsis and Count + 1 for the right, so the numbers never
                                // collide.
                                panel.Attributes[DesignerRegion.DesignerRegionAttributeName] = (i + 1).ToString();
                            }

                            // No separator follows the active tab or the tab just left of it, so
                            // separators never touch the active tab. For example, with active
                            // index 2, tabs 0, 3 and 4 get one, and tabs 1 and 2 do not.
                            if (i < theSpread.ActiveSheetViewIndex - 1 || i > theSpread.ActiveSheetViewIndex) {
                                //===Add separator between tabs
                                tc = new TableCell();
                                tc.Width = (Unit)1;
                                tc.Style.Add("padding-top", "3px");
                                tc.Style.Add("padding-bottom", "3px");
                                tr.Cells.Add(tc);

                                SSPanel sep = new SSPanel();
                                // Under the safari or firefox flag the separator bar gets an
                                // explicit height of 18.
                                if (theSpread.safari || theSpread.firefox) {
                                    sep.Height = (Unit)18;
                                }
                                sep.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "block");
                                sep.BackColor = System.Drawing.Color.Black;
                                sep.Width = (Unit)1; // user can not set this.
                                tc.Controls.Add(sep);
                            }
                        }
                    }

                    // The right ellipsis needs sheets past the window and a last shown tab before
                    // the last visible sheet. For example, Count 10, index 0, cnt 3, end 9 and
                    // last shown 2 give 3 < 10 and 2 < 9, so it is shown.
                    if (index + cnt < theSpread.Sheets.Count && cnt > 0 && lastPagingIndex < end) {
                        //===Add space cell
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Width = (Unit)3; 

                        //===Add space right
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Text = "...";
                        tc.Attributes.CssStyle.Add("cursor", "pointer");
                        if (designMode) {
                            tc.Attributes[DesignerRegion.DesignerRegionAttributeName] = (theSpread.Sheets.Count + 1).ToString();
                        }
                        if ((designMode == false) && GetPage() != null) {
                            tc.Attributes.Add("onclick", GetCallBackCmdString("TabRight", -1));
                        }
                    }
                }
            }

            // When the top spread's command bar is hidden, only the tab strip is kept and all
            // buttons are skipped. A child spread obeys its top spread's setting.
            if (spread.GetTopSpread().CommandBar.Visible == false) {
                this.Controls.Add(cmdTable);
                return;
            }


            string text = string.Empty;
            string tip = string.Empty;

            // A disabled spread skips the edit, clipboard and row groups, but the pager and print
            // buttons are still added.
            if (spread != null && spread.Enabled) {



                // The last row on the current page, or -1 without a sheet; Edit and Delete use it
                // to disable themselves when the active row lies below the page.
                int endRow = (sheetView != null) ? sheetView.GetLastVisibleRow() : -1;

                tc = new TableCell();
                tr.Cells.Add(tc);
                tc.Text = "&nbsp;";

                // The Edit, Update and Cancel group needs AutoPostBack off and either rendered
                // editors or Normal or RowMode.
                if (sheetView != null && sheetView.AutoPostBack == false) {
                    if (sheetView.RenderEditors ||
                        (sheetView.OperationMode == OperationMode.Normal || sheetView.OperationMode == OperationMode.RowMode)) {

                        if (sheetView.RenderEditors == false) {
                            if (sheetView.OperationMode == OperationMode.RowMode || sheetView.OperationMode == OperationMode.Normal) {
                                // The Edit button is built only when client script is off or the
                                // spread is not upper level.
                                if (!spread.EnableClientScript || !IsUpperLevel()) {
                                    disabled = false;

                                    // Edit is disabled while a row is already being edited, when
                                    // the active row is above TopRow, or, with paging, when it is
                                    // past endRow. For example, TopRow 10 and ActiveRow 5 disable
                                    // it.
                                    if (sheetView == null || sheetView.EditRow >= 0 ||
                                        sheetView.ActiveRow < sheetView.TopRow ||
                                        (sheetView.AllowPage && sheetView.ActiveRow > endRow)) {

                                        disabled = true;

                                    }
                                    // For an active row in range, the row-level style is read
                                    // (column -1), and a locked row on a protected sheet disables
                                    // Edit.
                                    if (sheetView.ActiveRow >= 0 && sheetView.ActiveRow < sheetView.RowCount) {
                                        StyleInfo style = sheetView.GetStyleInfo(sheetView.ActiveRow, -1);
                                        if (sheetView.Protect && style.Locked) {
                                            disabled = true;
                                        }
                                    }

                                    // A sheet with no columns has nothing to edit, so Edit is
                                    // disabled.
                                    if (sheetView.ColumnCount == 0) {
                                        disabled = true;
                                    }

                                    text = GetString("editCmdText");
                                    tip = GetString("editCmdTip");
                                    ctrl = CreateCmdBtn(text, disabled, "Edit", GetBtnType(), tip);

                                    if (ctrl != null) {
                                        tc = new TableCell();
                                        tr.Cells.Add(tc);

                                        tc.Controls.Add(ctrl);
                                        if (theSpread.firefox) {
                                            tc.Attributes.CssStyle.Add("padding-top", "2px");
                                        }
                                    }
                                }
                            }
                        }

                        // Update starts enabled. Without rendered editors in Normal or RowMode it
                        // is disabled when no row is being edited, and it is also disabled
                        // whenever editors are not rendered and client script is on.
                        disabled = false;
                        if (!sheetView.RenderEditors) {
                            if (sheetView.OperationMode == OperationMode.RowMode || sheetView.OperationMode == OperationMode.Normal) {
                                if (sheetView == null || sheetView.EditRow < 0) {
                                    disabled = true;
                                }
                            }
                        }

                        if (sheetView.RenderEditors == false && spread.EnableClientScript) {
                            disabled = true;
                        }

						// ***** prevent update event when error occur *****
                        bool hasErrors = false;
                        // Errors count as present when the first element under the data node has
                        // children. Their presence re-enables Update and later Cancel, so the user
                        // can retry or back out.
                        if (spread.EnableClientScript && spread.xmlDoc != null) {
                            System.Xml.XmlNode node = spread.xmlDoc.DocumentElement.SelectSingleNode ("//data");

                            hasErrors = (node.FirstChild != null && node.FirstChild.HasChildNodes);
                        }

                        if (hasErrors) {
                            disabled = false;
                        }


                        text = GetString("updateCmdText");
                        tip = GetString("updateCmdTip");
                        ctrl = CreateCmdBtn(text, disabled, "Update", GetBtnType(), tip);

                        if (ctrl != null) {
                            tc = new TableCell();
                            tr.Cells.Add(tc);
                            tc.Controls.Add(ctrl);
                            if (theSpread.firefox) {
                                tc.Attributes.CssStyle.Add("padding-top", "2px");
                            }
                        }


                        // Cancel inherits Update's disabled value but is re-enabled for a pending
                        // new row, for errors, or when the spread is not valid.
                        if (spread.IsNewRow || hasErrors || !spread.IsValid) {
                            disabled = false;
                        }



                        text = GetString("cancelCmdText");
                        tip = GetString("cancelCmdTip");
                        ctrl = CreateCmdBtn(text, disabled, "Cancel", GetBtnType(), tip);

                        if (ctrl != null) {
                            tc = new TableCell();
                            tr.Cells.Add(tc);
                            tc.Controls.Add(ctrl);
                            if (theSpread.firefox) {
                                tc.Attributes.CssStyle.Add("padding-top", "2px");
                            }
                        }
                    }
                }

                // The clipboard group needs client script on, Normal mode, no rendered editors and
                // AutoPostBack off.
                if (sheetView != null && sheetView.AutoPostBack == false && 
                    sheetView.RenderEditors == false && 
                    sheetView.OperationMode == OperationMode.Normal && spread.EnableClientScript) {
                    tc = new TableCell();
                    tr.Cells.Add(tc);
                    tc.Text = "&nbsp;";

                    text = GetString("cutCmdText");
                    tip = GetString("cutCmdTip");
                    // All three clipboard buttons are created disabled. They use the client
                    // overload, which renders a Button with a script onclick, except in a row
                    // template layout whose template has no rows, where the non-client overload is
                    // used.
                    if (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode &&
                            sheetView.RowTemplate.RowCount == 0) {
                        // The cut button uses command "Clear", so its image, resource and control
                        // ID are named after Clear.
                        ctrl = CreateCmdBtn(text, true, "Clear", GetBtnType(), tip);
                    } else {
                        ctrl = CreateCmdBtn(text, true, "Clear", GetBtnType(), true, tip);
                    }
                    if (ctrl != null) {
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Controls.Add(ctrl);
                        if (theSpread.firefox) {
                            tc.Attributes.CssStyle.Add("padding-top", "2px");
                        }
                    }

                    text = GetString("copyCmdText");
                    tip = GetString("copyCmdTip");
                    if (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode &&
                        sheetView.RowTemplate.RowCount == 0) {
                        ctrl = CreateCmdBtn(text, true, "Copy", GetBtnType(), tip);
                    } else {
                        ctrl = CreateCmdBtn(text, true, "Copy", GetBtnType(), true, tip);
                    }
                    if (ctrl != null) {
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Controls.Add(ctrl);
                        if (theSpread.firefox) {
                            tc.Attributes.CssStyle.Add("padding-top", "2px");
                        }
                    }

                    text = GetString("pasteCmdText");
                    tip = GetString("pasteCmdTip");
                    if (sheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode &&
                        sheetView.RowTemplate.RowCount == 0) {
                        ctrl = CreateCmdBtn(text, true, "Paste", GetBtnType(), tip);
                    } else {
                        ctrl = CreateCmdBtn(text, true, "Paste", GetBtnType(), true, tip);
                    }
                    if (ctrl != null) {
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Controls.Add(ctrl);
                        if (theSpread.firefox) {
                            tc.Attributes.CssStyle.Add("padding-top", "2px");
                        }
                    }
                }


                bool spacing = false;
                if (sheetView != null) {
                    // The row group is entered when the sheet has child relations, or under the
                    // same AutoPostBack, editor and mode conditions as the edit group.
                    if (sheetView.ChildRelationCount > 0 ||
                        (sheetView.AutoPostBack == false &&
                        sheetView.RenderEditors == false &&
                         (sheetView.OperationMode == OperationMode.Normal || sheetView.OperationMode == OperationMode.RowMode))) {

                        // Add and Insert appear only when the sheet has child relations or allows
                        // inserts. spacing records that a spacer cell was already added.
                        if (sheetView.ChildRelationCount > 0 || sheetView.AllowInsert) {
                            spacing = true;

                            tc = new TableCell();
                            tr.Cells.Add(tc);
                            tc.Text = "&nbsp;";


                            // Add and Insert share one disabled value. They are off when inserts
                            // are not allowed, while a row is edited, when the spread has a Site
                            // outside the web-based designer, or while a new row is pending.
                            disabled = (!sheetView.AllowInsert);
                            if (sheetView == null || sheetView.EditRow >= 0 ||
                                ((theSpread.Site != null) && (RalraNo.InWebBasedDesigner == false)) ||
                                theSpread.IsNewRow) {

                                disabled = true;
                            }

                            text = GetString("addCmdText");
                            tip = GetString("addCmdTip");
                            ctrl = CreateCmdBtn(text, disabled, "Add", GetBtnType(), tip);
                            if (ctrl != null) {
                                tc = new TableCell();
                                tr.Cells.Add(tc);
                                tc.Controls.Add(ctrl);
                                if (theSpread.firefox) {
                                    tc.Attributes.CssStyle.Add("padding-top", "2px");
                                }
                            }

                            text = GetString("insertCmdText");
                            tip = GetString("insertCmdTip");
                            ctrl = CreateCmdBtn(text, disabled, "Insert", GetBtnType(), tip);
                            if (ctrl != null) {
                                tc = new TableCell();
                                tr.Cells.Add(tc);
                                tc.Controls.Add(ctrl);
                                if (theSpread.firefox) {
                                    tc.Attributes.CssStyle.Add("padding-top", "2px");
                                }
                            }
                        }

                        if (sheetView != null) {
                            if (sheetView.ChildRelationCount > 0 || sheetView.AllowDelete) {
                                // A spacer is added here only if the insert group did not already
                                // add one.
                                if (spacing == false) {
                                    tc = new TableCell();
                                    tr.Cells.Add(tc);
                                    tc.Text = "&nbsp;";
                                }

                                // Delete is disabled on the same row tests as Edit. Without client
                                // script, with no row being edited and paging on, an active row
                                // inside the frozen rows re-enables it.
                                disabled = (!sheetView.AllowDelete);
                                if (sheetView == null || sheetView.EditRow >= 0 ||
                                    sheetView.ActiveRow < sheetView.TopRow ||
                                    (sheetView.AllowPage && sheetView.ActiveRow > endRow)) {
                                    disabled = true;
                                }
                                if (!theSpread.EnableClientScript && sheetView != null && sheetView.EditRow < 0) {
                                    if (sheetView.ActiveRow < sheetView.FrozenRowCount && sheetView.AllowPage) {
                                        disabled = false;
                                    }
                                }

                                text = GetString("deleteCmdText");
                                tip = GetString("deleteCmdTip");
                                ctrl = CreateCmdBtn(text, disabled, "Delete", GetBtnType(), tip);
                                if (ctrl != null) {
                                    tc = new TableCell();
                                    tr.Cells.Add(tc);
                                    tc.Controls.Add(ctrl);
                                    if (theSpread.firefox) {
                                        tc.Attributes.CssStyle.Add("padding-top", "2px");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The pager and print buttons read the constructor spread's active sheet, not the
            // possibly child sheet used above.
            sheetView = theSpread.ActiveSheetView;

            if (sheetView != null && sheetView.AllowPage) {
                // Page buttons are added only when the pager is placed in the command bar or the
                // top command bar.
                if (theSpread.Pager.Position == PagerPosition.CommandBar ||
                    theSpread.Pager.Position == PagerPosition.TopCommandBar) {
                    tc = new TableCell();
                    tr.Cells.Add(tc);
                    tc.Text = "&nbsp;";

                    disabled = false;
                    // fRows is the frozen row count, or 0 under the safari flag with client
                    // script. Prev is disabled when TopRow is at or before it; for example, 2
                    // frozen rows and TopRow 2 disable Prev.
                    int fRows = (theSpread.safari && theSpread.EnableClientScript) ? 0 : sheetView.FrozenRowCount;
                    if (sheetView.TopRow <= fRows) {
                        disabled = true;
                    }

                    bool isDataSource = theSpread.IsDataSourcePaging;
                    // With data source paging only the page number matters: Prev is disabled on
                    // page 0 alone.
                    if (isDataSource) {
                        disabled = theSpread.CurrentPage == 0;
                    }

                    text = GetString("prevPageCmdText");
                    tip = GetString("prevPageCmdTip");
                    ctrl = CreateCmdBtn(text, disabled, "Prev", GetBtnType(), tip);
                    if (ctrl != null) {
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Controls.Add(ctrl);
                        if (theSpread.firefox) {
                            tc.Attributes.CssStyle.Add("padding-top", "2px");
                        }
                    }
                    disabled = false;
                    // Next is disabled when the page size is below the frozen count or this page
                    // reaches RowCount. For example, fRows 2, TopRow 12, PageSize 10 and RowCount
                    // 20 give 12 + 10 - 2 = 20 >= 20, so it is disabled.
                    if (sheetView.PageSize < fRows ||
                        Math.Max(sheetView.TopRow, fRows) + sheetView.PageSize - fRows >= sheetView.RowCount) {

                        disabled = true;
                    }
                    if (isDataSource) {
                        // With data source paging the page number decides instead. For example,
                        // CurrentPage 1, PageSize 10 and TotalRowCount 25 give 20 >= 25, which is
                        // false, so it is enabled; CurrentPage 2 gives 30 >= 25, so it is disabled.
                        disabled = ((theSpread.CurrentPage * sheetView.PageSize) + sheetView.PageSize) >= theSpread.TotalRowCount;
                    }

                    text = GetString("nextPageCmdText");
                    tip = GetString("nextPageCmdTip");
                    ctrl = CreateCmdBtn(text, disabled, "Next", GetBtnType(), tip);
                    if (ctrl != null) {
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        tc.Controls.Add(ctrl);
                        if (theSpread.firefox) {
                            tc.Attributes.CssStyle.Add("padding-top", "2px");
                        }
                    }
                }
            }

            // Print is always created enabled whenever a sheet exists, and its spacer cell is
            // added only when the hook leaves the button visible.
            if (sheetView != null) {
                text = GetString("printCmdText");
                tip = GetString("printCmdTip");
                ctrl = CreateCmdBtn(text, false, "Print", GetBtnType(), tip);
                if (ctrl != null) {
                    //===Add space cell
                    tc = new TableCell();
                    tr.Cells.Add(tc);
                    tc.Text = "&nbsp;";

                    tc = new TableCell();
                    tr.Cells.Add(tc);
                    tc.Controls.Add(ctrl);
                    if (theSpread.firefox) {
                        tc.Attributes.CssStyle.Add("padding-top", "2px");
                    }
                }
            }

            // The table is added last, after every cell is in place.
            this.Controls.Add(cmdTable);
        }

        /// <summary>
        /// Non-client overload: the client flag is false, so rendering follows the configured
        /// button type and client script setting.
        /// </summary>
        Control CreateCmdBtn(string label, bool disabled, string command, ButtonType type, string tip)
        {
            return CreateCmdBtn(label, disabled, command, type, false, tip);
        }

        /// <summary>
        /// At design time it walks up from the active document's folder to the first web.config
        /// that loads, then reads the fp_client key from appSettings. Any failure or a missing key
        /// falls through to the fixed fallback at the end.
        /// </summary>
        private string GetDesignTimeFpClientLocation() {
            if ((theSpread != null) &&
                (theSpread.Site != null)) {

                try {
                    EnvDTE._DTE dte = (EnvDTE._DTE)theSpread.Site.GetService(typeof(EnvDTE._DTE));
                    string ap = dte.ActiveDocument.Path;
                    System.Configuration.ConfigXmlDocument cDoc = new System.Configuration.ConfigXmlDocument();
                    // A null resolver keeps the load from fetching external resources referenced
                    // by the file.
                    cDoc.XmlResolver = null;

                    bool loaded = false;
                    // Each failed load drops one trailing folder. For example,
                    // C:\site\sub\page.aspx tries C:\site\sub\web.config, then C:\site\web.config,
                    // then C:\web.config, and then the path becomes empty and the loop ends.
                    while (!loaded && ap.Length > 0) {
                        try {
                            int sp = ap.LastIndexOf("\\");
                            if (sp > 0) {
                                ap = ap.Substring(0, sp + 1);
                            }
                            cDoc.Load(ap + "web.config");
                            loaded = true;
                        } catch {
                            ap = ap.Substring(0, ap.Length - 1);
                            int lastIndex = ap.LastIndexOf("\\");
                            if (lastIndex > 0) {
                                ap = ap.Substring(0, lastIndex + 1);
                            } else {
                                ap = string.Empty;
                            }
                        }
                    }

                    if (loaded) {
                        // Finds the first appSettings element among the root's children, or leaves
                        // root null.
                        System.Xml.XmlNode root = cDoc.DocumentElement.FirstChild;
                        while (root != null){
                            if (root.LocalName == "appSettings") break;
                            else root = root.NextSibling;
                        }

                        if (root != null) {
                            for (System.Xml.XmlNode node = root.FirstChild; node != null; node = node.NextSibling) {               
                                if (node.Attributes != null) {
                                    // For the fp_client entry, tildes, then double dots, then
                                    // single dots are removed and the result is appended to the
                                    // folder found; for example, ~/fp_client becomes /fp_client.
                                    if (node.Attributes["key"].Value == "fp_client") {

                                        string link = node.Attributes["value"].Value;
                                        if (link != null) {
                                            link = link.Replace("~", string.Empty);
                                        }
                                        if (link != null) {
                                            link = link.Replace("..", string.Empty);
                                        }
                                        if (link != null) {
                                            link = link.Replace(".", string.Empty);
                                        }

                                        return ap + link;
                                    }
                                }
                            }
                        }
                    }
                } catch {
                }
            }            
            return "http://localhost/fp_client";
        }

        /// <summary>
        /// Raises OnCreateButton with the label, command and disabled flag. A hidden result returns
        /// null, and every caller then skips the cell. A hook returning true may supply an image
        /// URL, which is rendered as is, or a new label. Otherwise the configured button type and
        /// the client flag choose between a built-in image, a Button or a link.
        /// </summary>
        Control CreateCmdBtn(string label, bool disabled, string command, ButtonType type, bool client, string tip)
        {
            bool visible = false;
            CreateButtonEventArgs args = new CreateButtonEventArgs(label, command, disabled);
            // The hook's return value decides whether its image and label are used, while
            // args.Visible separately decides whether anything is rendered.
            visible = theSpread.OnCreateButton(args);
            if (!args.Visible) {
                return null;
            }
            if (visible) {
                if (args.EnabledImgUrl != null && args.EnabledImgUrl.Length > 0) {
                    Image img = new Image();
                    // For an upper-level spread with client script, both image URLs and the
                    // disabled state are written as attributes so that client code can read them.
                    if (IsUpperLevel()) {
                        if (theSpread.EnableClientScript) {
                            if (args.DisabledImgUrl != null && args.DisabledImgUrl.Length > 0) {
                                img.Attributes.Add("disabledImg", this.ResolveUrl(args.DisabledImgUrl));
                            }
                            img.Attributes.Add("enabledImg", this.ResolveUrl(args.EnabledImgUrl));
                            if (args.Disabled) {
                                img.Attributes.Add("disabled", "true");
                            }
                        }
                    }

                    // A null disabled URL falls back to the enabled one.
                    if (args.DisabledImgUrl == null) {
                        args.DisabledImgUrl = args.EnabledImgUrl;
                    }
                    // The custom image follows args.Disabled, which the hook may change, while the
                    // built-in image below follows the disabled parameter.
                    if (args.Disabled) {
                        img.ImageUrl = this.ResolveUrl(args.DisabledImgUrl);
                    } else {
                        img.ImageUrl = this.ResolveUrl(args.EnabledImgUrl);
                    }

                    // The onclick is added for client buttons or when client script is on;
                    // otherwise only enabled images get one, so a disabled image posts nothing.
                    if (designMode == false) {
                        if (client) {
                            img.Attributes.Add("onclick", GetCmdString(command, client));
                        } else if (theSpread.EnableClientScript) {
                            img.Attributes.Add("onclick", GetCmdString(command, client));
                        } else if (disabled == false) {
                            img.Attributes.Add("onclick", GetCmdString(command, client));
                        }
                    }

                    img.Attributes.Add("title", tip);

                    img.ID = command;
                    return img;
                }

                label = args.Label;
            }

            // For image buttons, block chooses between images embedded in the assembly and image
            // files under a client folder.
            if (theSpread.CommandBar.ButtonType == ButtonType.ImageButton) {
                string enabledUrl = null;
                string disabledUrl = null;
                bool block = designMode;
                if (block == false) {
                    // Outside design mode, LoadFromDll decides whether embedded images are used.
                    block = theSpread.LoadFromDll(theSpread.Page);
                }
                string v = theSpread.DTEVersion; // for VS2005 pre beta
                // A DTEVersion starting with "9" in design mode with a design page forces the
                // file-based path.
                if (v.StartsWith("9") && designMode && theSpread.designPage != null) {
                    block = false;
                }
                Page page = theSpread.Page;
                if (page == null) {
                    page = theSpread.designPage;
                }

                if (block && page != null)
                {
                    // Resource names follow the command, for example
                    // FarPoint.Web.Spread.img.Prev.gif and FarPoint.Web.Spread.img.Prev-d.gif for
                    // the disabled image.
                    enabledUrl = page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img." + command + ".gif");
                    disabledUrl = page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img." + command + "-d.gif");
                }
                else
                {
                    // The file path is the client location, then /ralrano/, the assembly version
                    // and /img/. Design mode or a missing page uses the location read from
                    // web.config.
                    string version = theSpread.GetAssemblyVersion();

                    string imgPath = null;
                    if (designMode || theSpread.Page == null) {
                        imgPath = GetDesignTimeFpClientLocation() + "/ralrano/" + version + "/img/";
                    } else {
                        imgPath = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/";
                    }
                    enabledUrl = this.ResolveUrl(imgPath + command + ".gif");
                    disabledUrl = this.ResolveUrl(imgPath + command + "-d.gif");
                }
                Image img = new Image();
                if (IsUpperLevel()) {
                    if (theSpread.EnableClientScript) {
                        if (disabledUrl != null && disabledUrl.Length > 0) {
                            img.Attributes.Add("disabledImg", disabledUrl);
                        }
                        img.Attributes.Add("enabledImg", enabledUrl);
                        if (args.Disabled) {
                            img.Attributes.Add("disabled", "true");
                        }
                    }
                }

                if (disabledUrl == null) {
                    disabledUrl = enabledUrl;
                }
                if (disabled) {
                    img.ImageUrl = disabledUrl;
                } else {
                    img.ImageUrl = enabledUrl;
                }

                if (designMode == false) {
                    if (client) {
                        img.Attributes.Add("onclick", GetCmdString(command, client));
                    } else if (theSpread.EnableClientScript) {
                        img.Attributes.Add("onclick", GetCmdString(command, client));
                    } else if (disabled == false) {
                        img.Attributes.Add("onclick", GetCmdString(command, client));
                    }
                }

                img.ID = command;
                img.Attributes.Add("title", tip);
                return img;
            } else {
                // A client button always gets a script onclick and bevelled borders, whatever the
                // configured button type is.
                if (client) {
                    Button btn = new Button();
                    btn.ID = command;

                    if (designMode == false) {
                        btn.Attributes.Add("onclick", GetCmdString(command, client));
                    }

                    if (disabled) {
                        btn.Enabled = false;
                    }
                    
                    // Command buttons skip page validation, so pressing one never triggers
                    // validators.
                    btn.CausesValidation = false;
                    btn.Text = label;
                    btn.BackColor = theSpread.CommandBar.ButtonFaceColor;
                    btn.ForeColor = theSpread.CommandBar.ButtonTextColor;
                    btn.Font.CopyFrom(theSpread.CommandBar.Font);
                    // Highlight colour on the top and left edges and shadow colour on the bottom
                    // and right give a raised look.
                    btn.Attributes.CssStyle.Add("border-top", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonHighlightColor));
                    btn.Attributes.CssStyle.Add("border-left", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonHighlightColor));
                    btn.Attributes.CssStyle.Add("border-bottom", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonShadowColor));
                    btn.Attributes.CssStyle.Add("border-right", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonShadowColor));
                    return btn;
                } else if (type == ButtonType.PushButton || theSpread.EnableClientScript) {
                    Button btn = new Button();
                    btn.ID = command;

                    if (designMode == false) {
                        btn.Attributes.Add("onclick", GetCmdString(command, client));
                    }

                    if (disabled) {
                        btn.Enabled = false;
                    }

                    btn.CausesValidation = false;
                    btn.Text = label;
                    btn.BackColor = theSpread.CommandBar.ButtonFaceColor;
                    btn.ForeColor = theSpread.CommandBar.ButtonTextColor;
                    btn.Font.CopyFrom(theSpread.CommandBar.Font);

                    if (theSpread.IsUpperLevel()) {
                        btn.Attributes.CssStyle.Add("border-top", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonHighlightColor));
                        btn.Attributes.CssStyle.Add("border-left", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonHighlightColor));
                        btn.Attributes.CssStyle.Add("border-bottom", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonShadowColor));
                        btn.Attributes.CssStyle.Add("border-right", "1 solid " + RalraNo.GetColorValue(theSpread.CommandBar.ButtonShadowColor));
                    }
                    return btn;
                } else {
                    SSPanel vButton = new SSPanel();
                    vButton.ForeColor = theSpread.CommandBar.ButtonTextColor;
                    vButton.Font.CopyFrom(theSpread.CommandBar.Font);
                    
                    LiteralControl literal = new LiteralControl();
                    if (disabled || designMode) {
                        literal.Text = "&nbsp;<span>" + label + "</span>&nbsp;";
                    } else {
                        literal.Text = "&nbsp;<a href=\"" + GetCmdString(command, client) + "\">" + label + "</a>&nbsp;";
                    }
                    vButton.Controls.Add(literal);

                    return vButton;
                }
            }
        }

        /// <summary>
        /// Falls back to PushButton when there is no spread.
        /// </summary>
        ButtonType GetBtnType()
        {
            if (theSpread != null) {
                return theSpread.CommandBar.ButtonType; 
            }
            return ButtonType.PushButton;
        }

        /// <summary>
        /// With client script it calls a client method named after the command, for example
        /// "javascript:" + ClientID + ".Edit(); return false;". Without client script it emits a
        /// postback reference, or an empty string when there is no page.
        /// </summary>
        string GetCmdString(string command, bool client)
        {
            RalraNo parent = this.Spread;
            if (parent == null) {
                return "";
            }
            string result = "";

            if (parent.EnableClientScript) {
                // Under the firefox flag the element is looked up by ID, and for push and link
                // buttons the_ralraNo.CancelDefault(event) is appended to cancel the default
                // action.
                if (parent.firefox) {
                    result = "document.getElementById('" + parent.ClientID + "')." + command + "();";
                    if ((parent.CommandBar.ButtonType == ButtonType.PushButton) || (parent.CommandBar.ButtonType == ButtonType.LinkButton)) {
                        result += "the_ralraNo.CancelDefault(event);";
                    }
                } else {
                    result = "javascript:" + parent.ClientID + "." + command + "(); return false;";
                }
            } else if (GetPage() != null) {

                // Next, Prev and Print post back to the constructor's spread, which owns the
                // pager; the other commands post back to Spread, which may be a child.
                if (command == "Next" || command == "Prev" || command == "Print") {
                    result = "javascript:" + GetPage().ClientScript.GetPostBackEventReference(theSpread, command) + ";";
                } else {

                    result = "javascript:" + GetPage().ClientScript.GetPostBackEventReference(parent, command) + ";";
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the click script for tabs and ellipses: a client callback when allowed, or else a
        /// postback reference followed by return false.
        /// </summary>
        string GetCallBackCmdString(string command, int sheetIndex)
        {
            RalraNo parent = theSpread;
            if (parent == null) {
                return "";
            }

            OperationMode mode = OperationMode.Normal;
            SheetView s;
            // An index in range reads that sheet's operation mode; -1 keeps Normal.
            if ((sheetIndex >= 0) && (sheetIndex < parent.Sheets.Count)) {
                s = parent.Sheets[sheetIndex];
                mode = s.OperationMode;
            }
            string result = "";
            // Commands other than SelectView are always eligible for a callback. SelectView is
            // eligible only when the target sheet is not ReadOnly, AutoPostBack is off and editors
            // are not rendered; for example, SelectView,3 on a ReadOnly sheet falls through to a
            // postback.
            if (!command.StartsWith("SelectView")
                || (mode != OperationMode.ReadOnly && !parent.Sheets[sheetIndex].AutoPostBack && !parent.Sheets[sheetIndex].RenderEditors)) {
                // A callback needs both client script and EnableAjaxCall on the constructor's
                // spread.
                if (parent.EnableClientScript && parent.EnableAjaxCall) {
                    if (parent.firefox) {
                        result = "javascript:document.getElementById('" + parent.ClientID + "').CallBack('" + command + "');return false;";
                    } else {
                        result = "javascript:" + parent.ClientID + ".CallBack('" + command + "');return false;";
                    }
                    return result;
                }
            }
            if (GetPage() != null) {
                result = "javascript:" + GetPage().ClientScript.GetPostBackEventReference(parent, command) + ";return false;";
            }
            return result;
        }
 
        /// <summary>
        /// Rebuilds the bar just before rendering, so it reflects changes made during event
        /// handling. It always passes false, so the runtime rendering is used even for a bar
        /// constructed in design mode.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Hidden overflow clips buttons or tabs that do not fit the bar's width.
            Attributes.CssStyle.Add(HtmlTextWriterStyle.Overflow, "hidden");
            this.Controls.Clear();
            // Clears the child controls' view state along with the controls, so the new table
            // starts without state recorded for the old one.
            this.ClearChildViewState();
            CreateControl(false);
            base.OnPreRender(e);
        }
    }
}
