/*
 * Handles paging to the last page, column sort commands, building and rendering a static
 * design-time preview, and browser and doctype detection for the RalraNo web control.
 * CreateDesignView wraps a Viewport in a Panel that copies the control's styling. RenderControl
 * either renders that panel and then detaches the viewport, or renders a bare Viewport.
 * IsUpperLevel sniffs the user agent and sets the firefox and safari fields; OnLastPage reads
 * safari to decide whether fixed rows count against the page size. IsStrictMode looks for a
 * DOCTYPE among the page's top-level literal controls, or asks the parent spread when there is
 * one.
 */
using FarPoint.Excel;
using FarPoint.Web.Spread.Model;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
    public partial class RalraNo : WebControl, System.Web.UI.IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        /// <summary>
        /// Moves the active sheet to its final page, either through data-source paging or through
        /// GotoPage on rows already loaded.
        /// </summary>
        protected void OnLastPage()
        {
            if (this.ActiveSheetView == null)
                return;
            if (this.IsDataSourcePaging)
            {
                int pageSize = this.ActiveSheetView.PageSize;
                int totalRowCount = this.TotalRowCount;
                // Page count is rounded up, so TotalRowCount 25 and PageSize 10 give 2 full pages
                // plus 1 partial page, and DoDataPage(2) is called.
                int pageCount = totalRowCount / pageSize;
                if (totalRowCount % pageSize > 0)
                    ++pageCount;
                this.DoDataPage(pageCount - 1);
            }
            else
            {
                // On Safari with client script, fixed rows are not subtracted from the page size.
                int frozenRowCount = this.safari && this.EnableClientScript ? 0 : this.ActiveSheetView.FrozenRowCount;
                int rowsPerPage = this.ActiveSheetView.PageSize - frozenRowCount;
                // When the fixed rows fill or exceed the page size, no page holds any data rows,
                // so nothing is paged and the division below is never reached with zero.
                if (rowsPerPage <= 0)
                    return;
                // Rows per data page exclude the fixed rows. For example, RowCount 25, 2 fixed
                // rows and PageSize 10 give 8 rows per page, and (25 - 2 - 1) / 8 gives page index 2.
                int gotoPageNumberIndex = (this.ActiveSheetView.RowCount - frozenRowCount - 1) / rowsPerPage;
                this.GotoPage(gotoPageNumberIndex);
            }
        }

        /// <summary>
        /// The command goes to the top-level spread's sortColumnCommand handler first, which can
        /// set Handled to stop the default action. The default also does nothing without an active
        /// sheet, when the sheet is not tracking view state, or when it has no rows.
        /// </summary>
        protected void OnSortColumn(int column)
        {
            RalraNo topSpread = this.GetTopSpread();
            SpreadCommandEventArgs e = new SpreadCommandEventArgs(this.ActiveSheetView, "SortColumn", (object)column, (ArrayList)null);
            if (topSpread.sortColumnCommand != null)
                topSpread.sortColumnCommand(topSpread, e);
            if (e.Handled || this.ActiveSheetView == null || (!this.ActiveSheetView.IsTrackingViewState || this.ActiveSheetView.RowCount <= 0))
                return;
            // When grouping is allowed, the column is grouped through Group(column, -1, true)
            // instead of being sorted.
            if (this.ActiveSheetView.AllowGroup)
            {
                this.Group(column, -1, true);
            }
            else
            {
                // A data model that implements IGroupSupport is left unsorted when grouping is
                // off.
                if (this.ActiveSheetView.DataModel as IGroupSupport != null)
                    return;
                this.ActiveSheetView.SortColumn(column);
            }
        }

        /// <summary>
        /// Passes a null location, which keeps the POSITION, LEFT and TOP styles in the preview.
        /// </summary>
        public Control CreateDesignView()
        {
            return this.CreateDesignView((string)null);
        }
        /// <summary>
        /// Creates the design view.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        public Control CreateDesignView(string location)
        {
            return this.CreateDesignView(location, (Page)null);
        }

        /// <summary>
        /// Child controls are created before the viewport is built. The location is stored in a
        /// static field, so it is shared by every instance.
        /// </summary>
        public Control CreateDesignView(string location, Page page)
        {
            this.CreateChildControls();
            this.designPage = page;
            RalraNo.designUrl = location;
            Panel panel = new Panel();
            panel.ControlStyle.CopyFrom(this.ControlStyle);
            panel.CssClass = this.CssClass;
            // A percentage height is dropped, and a percentage width becomes 100%, so the panel
            // fills its container instead of applying the percentage a second time.
            if (this.Height.Type == UnitType.Percentage)
                panel.Height = Unit.Empty;
            if (this.Width.Type == UnitType.Percentage)
                panel.Width = Unit.Percentage(100.0);
            panel.HorizontalAlign = HorizontalAlign.Left;
            // Every style except behavior and overflow is copied. When a location is given,
            // POSITION, LEFT and TOP are dropped as well, and these key comparisons are
            // case-sensitive.
            foreach (string key in this.Style.Keys)
            {
                if (location == null)
                {
                    if (key != "behavior" && key != "overflow")
                        ((WebControl)panel).Style.Add(key, this.Style[key]);
                }
                else if (key != "behavior" && key != "overflow" && (key != "POSITION" && key != "LEFT") && key != "TOP")
                    ((WebControl)panel).Style.Add(key, this.Style[key]);
            }
            // In the designer, the explicit Width and Height win, and matching inline style
            // entries are removed so the size is not given twice.
            if (this.Site != null && this.Site.DesignMode)
            {
                panel.Width = this.Width;
                panel.Height = this.Height;
                if (!this.Width.IsEmpty)
                    panel.Style.Remove("width");
                if (!this.Height.IsEmpty)
                    panel.Style.Remove("height");
            }
            ((CssStyleCollection)panel.Attributes.CssStyle).Add("overflow", "hidden");
            panel.ID = this.ID;
            // Without an active sheet, the preview is only the literal text "RalraNo".
            if (this.ActiveSheetView != null)
            {
                // A sheet without named styles takes the control's collection before the viewport
                // that renders it is created.
                if (this.ActiveSheetView.NamedStyles == null)
                    this.ActiveSheetView.NamedStyles = this.NamedStyles;
                // The viewport is kept in the field so that RenderControl can detach it after
                // rendering.
                this.viewport = new Viewport(this, true, false);
                panel.Controls.Add((Control)this.viewport);
            }
            else
                panel.Controls.Add((Control)new LiteralControl("RalraNo"));
            return (Control)panel;
        }
        /// <summary>
        /// Renders the control to the specified HTML writer object, writing the content that youu want to display
        ///             on the client.
        /// </summary>
        /// <param name="writer">A System.Web.UI.HtmlTextWriter that represents the output stream to render HTML content
        ///             on the client.</param>
        public void RenderControl(HtmlTextWriter writer)
        {
            // With client script, the full design-view panel is rendered. Without it, a fresh
            // viewport without the behavior style is rendered directly.
            if (this.EnableClientScript)
            {
                Control designView = this.CreateDesignView();
                designView.RenderControl(writer);

                //Remove viewport to prevent multiple render error
                if (viewport != null && viewport.Parent != null)
                {
                    viewport.Parent.Controls.Remove(viewport);
                    viewport = null;
                }
            }
            else
            {
                // This local variable hides the viewport field, so the field is left untouched in
                // this branch.
                Viewport viewport = new Viewport(this, true, false);
                viewport.Style.Remove("behavior");
                viewport.RenderControl(writer);
            }
        }
        /// <summary>
        /// Renders the web part to the specified HTML writer object, writing the content that you want to display
        ///             on the client.
        /// </summary>
        /// <param name="writer">A System.Web.UI.HtmlTextWriter that represents the output stream to render HTML content
        ///             on the client.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RenderWebPart(HtmlTextWriter writer)
        {
            // With an active sheet, the style buffer is cleared and the control is created before
            // the base rendering. Without one, only the behavior style is removed.
            if (this.ActiveSheetView != null)
            {
                styleBuffer.Clear();
                CreateControl();
            }
            else
                Attributes.CssStyle.Remove("behavior");
            base.RenderControl(writer);
        }

        /// <summary>
        /// Returns true when there is no page, in design mode, or in the web-based designer.
        /// Otherwise it returns true for Firefox or Safari user agents, or for Internet Explorer
        /// 5.5 and later.
        /// </summary>
        internal bool IsUpperLevel()
        {
            this.IsStrictMode();
            if (this.Page == null)
                return true;
            if (this.Page.Site != null && this.Page.Site.DesignMode)
                return true;
            if (InWebBasedDesigner)
                return true;
            bool flag = false;
            if (this.Page != null)
            {
                flag = this.firefox = (this.Page.Request.UserAgent ?? string.Empty).ToLower(CultureInfo.InvariantCulture).IndexOf("firefox") >= 0;
                if (!this.firefox)
                    flag = this.firefox = this.safari = (this.Page.Request.UserAgent ?? string.Empty).ToLower(CultureInfo.InvariantCulture).IndexOf("safari") >= 0;
                if (!this.firefox)
                {
                    HttpBrowserCapabilities browser = this.Page.Request.Browser;
                    try
                    {
                        // The first three characters of the version are parsed, so "6.0" gives 6.0
                        // and true, and "5.0" gives false. Parse failures and the caught
                        // exceptions leave the flag false.
                        if (browser.Browser.Substring(0, 2).Equals("IE"))
                        {
                            float result = 0.0f;
                            if (float.TryParse(browser.Version.Substring(0, 3), NumberStyles.Float | NumberStyles.AllowThousands, (IFormatProvider)CultureInfo.InvariantCulture, out result))
                                flag = (double)result >= 5.5;
                        }
                    }
                    catch (ArgumentNullException ex)
                    {
                    }
                    catch (OverflowException ex)
                    {
                    }
                    catch (FormatException ex)
                    {
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// A nested spread gets its answer from its parent. Otherwise the master page's controls,
        /// if there is a master, or the page's controls are scanned for a literal that contains a
        /// DOCTYPE.
        /// </summary>
        public bool IsStrictMode()
        {
            RalraNo parentSpread = this.GetParentSpread();
            if (parentSpread != null)
                return parentSpread.IsStrictMode();
            bool flag = false;
            if (this.Page != null)
            {
                Control container = this.Page;
                if (this.Page.Master != null)
                    container = this.Page.Master;
                foreach (Control control in container.Controls)
                {
                    if (control is LiteralControl)
                    {
                        string text = ((LiteralControl)control).Text;
                        if (text != null)
                        {
                            int num = text.IndexOf("<!DOCTYPE");
                            if (num < 0)
                                continue;
                            // The text is cut at the first line break after the DOCTYPE so that
                            // only that declaration is parsed.
                            int startIndex2 = text.IndexOf("\r\n", num + 1);
                            if (startIndex2 > 0)
                                text = text.Substring(num, startIndex2 - num);
                            // Splitting on quotes puts the public identifier in strArray[1]. A
                            // DOCTYPE with no quoted part, such as one with no public identifier,
                            // counts as strict through the else branch below.
                            string[] strArray = text.Split('"');
                            if (strArray.Length >= 2)
                            {
                                string[] strArray2 = strArray[1].Split(' ');
                                if (strArray2.Length >= 3)
                                {
                                    // For "-//W3C//DTD HTML 4.0//EN", the parts are "-//W3C//DTD",
                                    // "HTML" and "4.0//EN"; "4.0" parses to 4.0, and with exactly
                                    // three parts the result is strict. "4.01" does not equal 4.0,
                                    // so it stays false. An XHTML identifier, or a second word
                                    // without HTML, counts as strict.
                                    if (strArray2[1].IndexOf("HTML") >= 0 && strArray2[1].IndexOf("XHTML") < 0)
                                    {
                                        int startIndex1 = strArray2[2].IndexOf("//");
                                        if (startIndex1 > 0)
                                            strArray2[2] = strArray2[2].Substring(0, startIndex1);
                                        float result = 0.0f;
                                        float.TryParse(strArray2[2], NumberStyles.Float | NumberStyles.AllowThousands, (IFormatProvider)CultureInfo.InvariantCulture, out result);
                                        // With four or more words, the result is strict if the
                                        // fourth word contains "Strict" or a non-empty quoted
                                        // system identifier follows.
                                        if ((double)result == 4.0)
                                            flag = strArray2.Length == 3 || strArray2[3].IndexOf("Strict") >= 0 || strArray.Length >= 4 && strArray[3].Length > 0;
                                    }
                                    else
                                        flag = true;
                                }
                            }
                            else
                                flag = true;
                        }
                    }
                    // The scan stops at the first literal that sets the flag. Literals without a
                    // DOCTYPE, and DOCTYPEs that leave the flag false, let it continue.
                    if (flag)
                        break;
                }
            }
            return flag;
        }
    }
}
