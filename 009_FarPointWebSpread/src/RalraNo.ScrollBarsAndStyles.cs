/*
 * Builds the rendered form of the spread control: scroll bar CSS, counts of visible rows and
 * columns, the child control tree, CSS text for cell styles, an image URL registry, and an XML
 * block of formula results sent back on an Ajax "UpdateValues" post. Nested spreads hand shared
 * state to their ancestors. Styles go into the outermost spread's buffer through GetTopSpread, and
 * images go to the nearest enclosing spread through GetParentSpread. The firefox and safari flags
 * change how overflow is written, how style names are formed and how frozen rows are counted.
 * CreateControl and GetFormulaValues read the same posted fields, __EVENTARGUMENT and fpcallback,
 * so on a valid UpdateValues callback the first adds no child controls and the second builds the
 * reply.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Configuration;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model;
using EnvDTE;
using System.Security;
using Microsoft.Win32;


namespace FarPoint.Web.Spread
{
	/// <summary>
    /// Creates a Spread sheet within ASP.NET web pages.
	/// </summary>
	public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
	{
		#region ClientScripting

        #region Scroll bars

        /// <summary>
        /// Each scroll bar color that is not Color.Empty becomes the matching scrollbar-*-color
        /// entry in the panel's inline style. An empty color adds nothing, so the browser's default
        /// is used for that part.
        /// </summary>
        private void ApplyScrollbarColors(WebControl panel)
        {
            if (ScrollBar3DLightColor != Color.Empty && ScrollBar3DLightColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-3dlight-color", GetColorValue(ScrollBar3DLightColor));
            }
            if (ScrollBarArrowColor != Color.Empty && ScrollBarArrowColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-arrow-color", GetColorValue(ScrollBarArrowColor));
            }
            if (ScrollBarBaseColor != Color.Empty && ScrollBarBaseColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-base-color", GetColorValue(ScrollBarBaseColor));
            }
            if (ScrollBarDarkShadowColor != Color.Empty && ScrollBarDarkShadowColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-darkshadow-color", GetColorValue(ScrollBarDarkShadowColor));
            }
            if (ScrollBarFaceColor != Color.Empty && ScrollBarFaceColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-face-color", GetColorValue(ScrollBarFaceColor));
            }
            if (ScrollBarHighlightColor != Color.Empty && ScrollBarHighlightColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-highlight-color", GetColorValue(ScrollBarHighlightColor));
            }
            if (ScrollBarShadowColor != Color.Empty && ScrollBarShadowColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-shadow-color", GetColorValue(ScrollBarShadowColor));
            }
            if (ScrollBarTrackColor != Color.Empty && ScrollBarTrackColor != Color.Empty)
            {
                panel.Attributes.CssStyle.Add("scrollbar-track-color", GetColorValue(ScrollBarTrackColor));
            }
        }

        private void ApplyScrollbarPolicy(WebControl panel)
        {
            // With firefox set, one overflow value serves both axes. If either axis is Always or
            // AsNeeded, both get "scroll", so horizontal Never with vertical AsNeeded still shows
            // both bars. Only Never on both axes gives "hidden".
            if (firefox)
            {
                if (HorizontalScrollBarPolicy == ScrollBarPolicy.Always || VerticalScrollBarPolicy == ScrollBarPolicy.Always ||
                    HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded || VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded)
                {
                    panel.Attributes.CssStyle.Add("overflow", "scroll");
                }
                else
                {
                    panel.Attributes.CssStyle.Add("overflow", "hidden");
                }
            }
            else
            {
                // Other browsers get a separate value per axis: Always maps to scroll, AsNeeded to
                // auto and Never to hidden. A policy value outside these three writes nothing for
                // that axis.
                switch (HorizontalScrollBarPolicy)
                {
                    case ScrollBarPolicy.Always:
                        {
                            panel.Attributes.CssStyle.Add("overflow-x", "scroll");
                            break;
                        }
                    case ScrollBarPolicy.AsNeeded:
                        {
                            panel.Attributes.CssStyle.Add("overflow-x", "auto");
                            break;
                        }
                    case ScrollBarPolicy.Never:
                        {
                            panel.Attributes.CssStyle.Add("overflow-x", "hidden");
                            break;
                        }
                }

                switch (VerticalScrollBarPolicy)
                {
                    case ScrollBarPolicy.Always:
                        {
                            panel.Attributes.CssStyle.Add("overflow-y", "scroll");
                            break;
                        }
                    case ScrollBarPolicy.AsNeeded:
                        {
                            panel.Attributes.CssStyle.Add("overflow-y", "auto");
                            break;
                        }
                    case ScrollBarPolicy.Never:
                        {
                            panel.Attributes.CssStyle.Add("overflow-y", "hidden");
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Counts only columns whose visible flag is set. The row header has its own column axis,
        /// and the data area uses the sheet's columns; for example, 5 data columns with columns 1
        /// and 3 hidden gives 3. ActiveSheetView must not be null here.
        /// </summary>
        private int GetVisibleColCount(bool rowHeader)
        {
            SheetView sheet = ActiveSheetView;
            int count = 0;

            if (rowHeader)
            {
                for (int c = 0; c < sheet.RowHeader.ColumnCount; c++)
                {
                    if (sheet.RowHeaderColumnAxisModel.GetVisible(c))
                    {
                        count++;
                    }
                }
            }
            else
            {
                for (int c = 0; c < sheet.ColumnCount; c++)
                {
                    if (sheet.GetColumnVisible(c))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        private int GetVisibleRowCount(bool columnHeader)
        {
            SheetView sheet = ActiveSheetView;
            int count = 0;

            // The column header branch counts visible header rows over all of the header's rows,
            // with no paging limit.
            if (columnHeader)
            {
                for (int r = 0; r < sheet.ColumnHeader.RowCount; r++)
                {
                    if (sheet.ColumnHeaderRowAxisModel.GetVisible(r))
                    {
                        count++;
                    }
                }
            }
            else
            {
                // The data branch starts at TopRow rather than 0, so it counts the visible rows
                // from the current top of the view to the end of the sheet.
                for (int r = sheet.TopRow; r < sheet.RowCount; r++)
                {
                    if (sheet.GetRowVisible(r))
                    {
                        count++;
                    }

                    // Under paging, the page limit is PageSize less the frozen rows, except with
                    // firefox, where frozen rows are not subtracted. For example, PageSize 10 with
                    // FrozenRowCount 2 stops at 8 visible rows, or at 10 with firefox.
                    int frozenCount = sheet.FrozenRowCount;

                    if (firefox)
                    {
                        frozenCount = 0;
                    }

                    // The test runs after each row, hidden or not. If PageSize is no larger than
                    // the frozen count, the limit is zero or below and the loop stops after the
                    // first row, returning 0 or 1.
                    if (sheet.AllowPage && count >= sheet.PageSize - frozenCount)
                    {
                        break;
                    }
                }
            }
            return count;
        }

        #endregion
		#endregion

        #region Controls
        /// <summary>
        /// Rebuilds all child controls from the active sheet. With no active sheet it returns
        /// before clearing anything, so the existing controls stay.
        /// </summary>
        private void CreateControl()
        {
            if (ActiveSheetView ==  null)
            {
                return;
            }

            this.Controls.Clear();

            CreateTemplateContainers();
            this.ClearChildViewState();
            // Clears any back color on the control's own style before the children are built.
            ControlStyle.BackColor = Color.Empty;

            RalraNo parentSpread = GetParentSpread();
            // A child spread whose sheet's parent is no longer one of the parent spread's sheets
            // is taken out of the parent's childSpreads list and hidden. It then stops with no
            // children added.
            if (parentSpread != null && ActiveSheetView.Parent != null && !parentSpread.Sheets.Contains(ActiveSheetView.Parent))
            {
                parentSpread.childSpreads.Remove(this);
                Visible = false;
                return;
            }

            Table table = null;

            if (EnableClientScript)
            {
                try
                {
                    if (Page != null && Page.Request != null)
                    {
                        string k = "__EVENTARGUMENT";
                        string s = Page.Request.Form[k];
                        string ajaxValue = null;

                        // The posted fpcallback field is read only when Ajax calls are enabled.
                        // When it is "true", the event argument is URL-decoded before it is
                        // compared.
                        if (EnableAjaxCall)
                        {
                            ajaxValue = Page.Request.Form["fpcallback"];

                            if (ajaxValue == "true")
                            {
                                s = HttpUtility.UrlDecode(s);
                            }
                        }

                        // The mere presence of fpcallback, whatever its value, together with an
                        // UpdateValues argument and valid set, returns with the controls already
                        // cleared and none added. GetFormulaValues builds the XML reply for this
                        // same request.
                        if (ajaxValue != null)
                        {
                            if (s != null && s.Equals("UpdateValues") && valid)
                            {
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }

                table = CreateControlInternal(false);
                this.Controls.Add(table);

                // After the table is built, a descendant with ID "vp2" takes the viewport's
                // height, but only when both exist.
                WebControl vp2 = this.FindControl("vp2") as WebControl;
                if (vp2 != null && viewport != null)
                {
                    vp2.Height = viewport.Height;
                }
            }
            else
            {
                // Without client script, a plain left-to-right viewport is rendered. The client
                // behavior, the marker attributes and the overflow style are removed from the
                // control's own attributes.
                Attributes.CssStyle.Add("direction", "ltr");
                Attributes.CssStyle.Remove("behavior");
                Attributes.Remove("RalraNo");
                Attributes.Remove("RowHeaders");
                Attributes.Remove("ColHeaders");
                Attributes.Remove("AcceptFormula");
                Attributes.CssStyle.Remove("overflow");

                // The viewport is created once and then reused on later calls, and it always gets
                // the ID "viewport".
                if (viewport == null)
                {
                    viewport = new Viewport(this, false);
                }
                viewport.ID = "viewport";
                this.Controls.Add(viewport);
            }
        }

        #endregion

        /// <summary>
        /// Raises the createButton event. It returns true only when a handler was attached and has
        /// run.
        /// </summary>
        internal bool OnCreateButton(CreateButtonEventArgs e)
        {
            if (createButton != null)
            {
                createButton(this, e);
                return true;
            }
            return false;
        }

        #region Misc
        /// <summary>
        /// The whole ancestor chain is walked and the last RalraNo found is kept, so this returns
        /// the outermost spread, or this control when there is none.
        /// </summary>
        internal RalraNo GetTopSpread()
        {
            Control parent = this.Parent;
            RalraNo theParent = this;
            while (parent != null)
            {
                if (parent is RalraNo)
                {
                    theParent = (RalraNo)parent;
                }
                parent = parent.Parent;
            }
            return theParent;
        }

        /// <summary>
        /// Returns the nearest enclosing RalraNo. It returns null when a MultiColumnComboBox is
        /// met first, so a spread inside a combo keeps its own images.
        /// </summary>
        internal RalraNo GetParentSpread()
        {
            Control parent = this.Parent;
            while (parent != null && !(parent is RalraNo))
            {
                if (parent is MultiColumnComboBox)
                {
                    return null;
                }
                parent = parent.Parent;
            }
            // Casting a null parent gives null when no spread encloses this control.
            return (RalraNo)parent;
        }

        internal string AddStyle(StyleInfo info, RalraNo ss, int row)
        {
            // Registers the style as a non-default entry.
            return AddStyle(info, ss, row, false);
        }

        /// <summary>
        /// Returns the CSS class name under which info is registered. A null or empty style returns
        /// an empty string and adds no entry.
        /// </summary>
        internal string AddStyle(StyleInfo info, Control ss, int row, bool isDefault)
        {
            if (info == null || info.IsEmpty)
            {
                return string.Empty;
            }

            // Every spread below the outermost one delegates to it. All nested spreads therefore
            // share one styleBuffer, and the names they get stay unique across the tree.
            if (GetTopSpread() != this)
            {
                return GetTopSpread().AddStyle(info, ss, row, isDefault);
            }

            // Keys are scanned one by one. An existing name is reused only when the style is equal
            // and its recorded prefix is ss's ClientID. When ss is null no entry is reused, so
            // each such call adds a new one.
            foreach (StyleInfo k in styleBuffer.Keys)
            {
                if (k.Equals(info))
                {
                    CssName value = (CssName)styleBuffer[k];
                    if (ss != null)
                    {
                        if (value.Prefix == ss.ClientID)
                        {
                            return value.Name;
                        }
                    }
                }
            }

            string name;
            // Using the buffer count keeps each name distinct. For example, row 3 with 5 entries
            // gives "s3s5", and with safari or firefox on sheet index 1 it gives "s3s5s1".
            name = "s" + row + "s" + styleBuffer.Count;

            if (safari || firefox)
            {
                name += "s" + ActiveSheetViewIndex;
            }
            // The prefix records which control owns the name. It is this spread's ClientID when ss
            // is null, and ss's ClientID otherwise.
            if (ss == null)
            {
                styleBuffer.Add(info.Clone(), new CssName(this.ClientID, name, isDefault));
            }
            else
            {
                styleBuffer.Add(info.Clone(), new CssName(ss.ClientID, name, isDefault));
            }
            return name; ;
        }

        /// <summary>
        /// Wraps the declarations in "name{...}", using the selector exactly as passed. It returns
        /// null when the name or the style is empty.
        /// </summary>
        private string GetCssStyle(string name, StyleInfo info)
        {
            if (name == null || name.Length == 0)
            {
                return null;
            }

            if (info == null || info.IsEmpty)
            {
                return null;
            }

            StringBuilder str = new StringBuilder();
            str.Append(name + "{");
            str.Append(GetStyleString(info));
            str.Append("}");
            return str.ToString();
        }

        /// <summary>
        /// Writes declarations only for properties marked as set on info, in a fixed order: back
        /// color, fore color, alignments, border, font, margin and background. info must not be
        /// null. Alignment values are written through the enum's ToString.
        /// </summary>
        internal string GetStyleString(StyleInfo info)
        {
            StringBuilder sb = new StringBuilder();
            if (info.IsPropertySet(SheetStyleProperty.BackColor))
            {
                sb.Append("background-color: " + GetColorValue(info.BackColor) + ";");
            }
            if (info.IsPropertySet(SheetStyleProperty.ForeColor))
            {
                sb.Append("color: " + GetColorValue(info.ForeColor) + ";");
            }
            if (info.IsPropertySet(SheetStyleProperty.HorizontalAlign))
            {
                sb.Append("text-align: " + info.HorizontalAlign.ToString() + ";");
            }
            if (info.IsPropertySet(SheetStyleProperty.VerticalAlign))
            {
                sb.Append("vertical-align: " + info.VerticalAlign.ToString() + ";");
            }
            if (info.IsPropertySet(SheetStyleProperty.Border))
            {
                sb.Append(GetBorderAttributes(info.Border));
            }
            if (info.IsPropertySet(SheetStyleProperty.Font))
            {
                sb.Append(GetFontAttributes(info.Font));
            }
            if (info.IsPropertySet(SheetStyleProperty.Margin))
            {
                sb.Append(GetMarginAttributes(info.Margin));
            }
            if (info.IsPropertySet(SheetStyleProperty.Background))
            {
                sb.Append(Background.GetAttributesString(info.Background, this));
            }
            return sb.ToString();
        }

        /// <summary>
        /// A null font gives an empty string. Each decoration word is followed by a space except
        /// underline, so Overline with Underline gives "text-decoration: overline underline;".
        /// </summary>
        private static string GetFontAttributes(FontInfo font)
        {
            string attrib = string.Empty;
            if (font != null)
            {
                StringBuilder sb = new StringBuilder();
                if (font.Name != null && font.Name.Length > 0)
                {
                    sb.Append("font-family: " + font.Name + ";");
                }
                FontUnit fs = font.Size;
                if (!fs.IsEmpty)
                {
                    sb.Append("font-size: " + font.Size.ToString() + ";");
                }
                if (font.Bold)
                {
                    sb.Append("font-weight: bold;");
                }
                if (font.Italic)
                {
                    sb.Append("font-style: italic;");
                }
                if (font.Overline || font.Strikeout || font.Underline)
                {
                    sb.Append("text-decoration: ");
                    if (font.Overline)
                    {
                        sb.Append("overline ");
                    }
                    if (font.Strikeout)
                    {
                        sb.Append("line-through ");
                    }
                    if (font.Underline)
                    {
                        sb.Append("underline");
                    }
                    sb.Append(";");
                }
                attrib = sb.ToString();
            }
            return attrib;
        }

        /// <summary>
        /// Margin values are written as CSS padding in px, and only for sides greater than zero.
        /// For example, Top 2 with Left 4 gives "padding-top: 2px;padding-left: 4px;".
        /// </summary>
        private static string GetMarginAttributes(Inset margin)
        {
            string attribs = string.Empty;
            if (margin != null)
            {
                StringBuilder sb = new StringBuilder();
                if (margin.Top > 0)
                {
                    sb.Append("padding-top: " + margin.Top + "px;");
                }
                if (margin.Right > 0)
                {
                    sb.Append("padding-right: " + margin.Right + "px;");
                }
                if (margin.Bottom > 0)
                {
                    sb.Append("padding-bottom: " + margin.Bottom + "px;");
                }
                if (margin.Left > 0)
                {
                    sb.Append("padding-left: " + margin.Left + "px;");
                }
                attribs = sb.ToString();
            }
            return attribs;
        }

        /// <summary>
        /// Sides are written in the order left, top, right and bottom, each with width, color and
        /// style. A side-specific value wins, then the general one, otherwise nothing is written.
        /// For example, BorderSize 1 with BorderSizeTop 3 gives a top width of 3px and 1px on the
        /// other sides.
        /// </summary>
        private static string GetBorderAttributes(Border border)
        {
            if (border == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            if (border.IsDefined(BorderProperty.BorderSizeLeft))
            {
                sb.Append("border-left-width: " + border.BorderSizeLeft + "px;");
            }
            else if (border.IsDefined(BorderProperty.BorderSize))
            {
                sb.Append("border-left-width: " + border.BorderSize + "px;");
            }
            if (border.IsDefined(BorderProperty.BorderColorLeft))
            {
                sb.Append("border-left-color: " + GetColorValue(border.BorderColorLeft) + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderColor))
            {
                sb.Append("border-left-color: " + GetColorValue(border.BorderColor) + ";");
            }
            if (border.IsDefined(BorderProperty.BorderStyleLeft))
            {
                sb.Append("border-left-style: " + border.BorderStyleLeft + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderStyle))
            {
                sb.Append("border-left-style: " + border.BorderStyle + ";");
            }
            if (border.IsDefined(BorderProperty.BorderSizeTop))
            {
                sb.Append("border-top-width: " + border.BorderSizeTop + "px;");
            }
            else if (border.IsDefined(BorderProperty.BorderSize))
            {
                sb.Append("border-top-width: " + border.BorderSize + "px;");
            }
            if (border.IsDefined(BorderProperty.BorderColorTop))
            {
                sb.Append("border-top-color: " + GetColorValue(border.BorderColorTop) + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderColor))
            {
                sb.Append("border-top-color: " + GetColorValue(border.BorderColor) + ";");
            }
            if (border.IsDefined(BorderProperty.BorderStyleTop))
            {
                sb.Append("border-top-style: " + border.BorderStyleTop + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderStyle))
            {
                sb.Append("border-top-style: " + border.BorderStyle + ";");
            }
            if (border.IsDefined(BorderProperty.BorderSizeRight))
            {
                sb.Append("border-right-width: " + border.BorderSizeRight + "px;");
            }
            else if (border.IsDefined(BorderProperty.BorderSize))
            {
                sb.Append("border-right-width: " + border.BorderSize + "px;");
            }
            if (border.IsDefined(BorderProperty.BorderColorRight))
            {
                sb.Append("border-right-color: " + GetColorValue(border.BorderColorRight) + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderColor))
            {
                sb.Append("border-right-color: " + GetColorValue(border.BorderColor) + ";");
            }
            if (border.IsDefined(BorderProperty.BorderStyleRight))
            {
                sb.Append("border-right-style: " + border.BorderStyleRight + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderStyle))
            {
                sb.Append("border-right-style: " + border.BorderStyle + ";");
            }
            if (border.IsDefined(BorderProperty.BorderSizeBottom))
            {
                sb.Append("border-bottom-width: " + border.BorderSizeBottom + "px;");
            }
            else if (border.IsDefined(BorderProperty.BorderSize))
            {
                sb.Append("border-bottom-width: " + border.BorderSize + "px;");
            }
            if (border.IsDefined(BorderProperty.BorderColorBottom))
            {
                sb.Append("border-bottom-color: " + GetColorValue(border.BorderColorBottom) + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderColor))
            {
                sb.Append("border-bottom-color: " + GetColorValue(border.BorderColor) + ";");
            }
            if (border.IsDefined(BorderProperty.BorderStyleBottom))
            {
                sb.Append("border-bottom-style: " + border.BorderStyleBottom + ";");
            }
            else if (border.IsDefined(BorderProperty.BorderStyle))
            {
                sb.Append("border-bottom-style: " + border.BorderStyle + ";");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Registers the URL of an image under the specified identifier.
        /// </summary>
        public void SetImage(int id, string url)
        {
            // Images are stored in the nearest enclosing spread. Since that spread calls SetImage
            // in turn, the entry ends up in the outermost spread reachable before any
            // MultiColumnComboBox.
            RalraNo ss = this.GetParentSpread();
            if (ss != null)
            {
                ss.SetImage(id, url);
                return;
            }
            // Removing first lets a second call with the same id replace the earlier URL.
            imgList.Remove(id);
            imgList.Add(id, url);
        }

        /// <summary>
        /// Gets the URL of the image registered under the specified identifier.
        /// </summary>
        public string GetImage(int id)
        {
            // Lookups climb the spread tree the same way SetImage does, so reads find what was
            // stored.
            RalraNo ss = this.GetParentSpread();
            if (ss != null)
            {
                return ss.GetImage(id);
            }
            // An id that is missing or holds a non-string value returns null.
            object o = imgList[id];
            if (o is string)
            {
                return (string)o;
            }
            return null;
        }
        #endregion

        #region Subsheet
        /// <summary>
        /// Adds ss's ClientID, then recurses depth-first through childSpreads. A child with no
        /// Parent is skipped together with all of its own children.
        /// </summary>
        private void GetChildren(RalraNo ss, System.Collections.ArrayList list)
        {
            if (ss == null)
            {
                return;
            }
            list.Add(ss.ClientID);
            foreach (RalraNo s in ss.childSpreads)
            {
                if (s.Parent != null)
                    GetChildren(s, list);
            }
        }
        #endregion

        /// <summary>
        /// On an Ajax UpdateValues post aimed at this control, builds XML with the display text of
        /// each visible formula cell in the frozen rows and the current page. It registers that XML
        /// as startup script and returns it, and returns null otherwise.
        /// </summary>
        private string GetFormulaValues()
        {
            SheetView sheet = ActiveSheetView;
            if (sheet == null)
            {
                return null;
            }

            string k = "__EVENTARGUMENT";
            // Page and its Request must not be null here, since they are read without a check.
            string s = this.Page.Request.Form[k];
            string ajaxValue = null;

            // fpcallback is read only when client script and Ajax calls are both enabled.
            // Otherwise ajaxValue stays null and the method returns null.
            if (EnableClientScript && EnableAjaxCall)
            {
                ajaxValue = this.Page.Request.Form["fpcallback"];

                if (ajaxValue == "true")
                {
                    s = HttpUtility.UrlDecode(s);
                }
            }

            if (ajaxValue != null)
            {
                if (valid && s != null && s.Equals("UpdateValues"))
                {
                    // The event target must equal this control's UniqueID, so only the spread that
                    // posted the callback answers it.
                    if (this.Page.Request.Form["__EVENTTARGET"] != this.UniqueID)
                    {
                        return null;
                    }

                    string output = "<xml id=\"" + this.ClientID + "_values\"><data>";
                    // Except with firefox, frozen rows are written first. With firefox there is no
                    // separate pass, and frozen rows appear only if the paged loop below reaches
                    // them from TopRow.
                    if (!firefox)
                    {
                        for (int r = 0; r < sheet.FrozenRowCount; r++)
                        {
                            if (sheet.GetRowVisible(r))
                            {
                                for (int c = 0; c < sheet.ColumnCount; c++)
                                {
                                    if (sheet.GetColumnVisible(c))
                                    {
                                        string formula = sheet.GetFormula(r, c);
                                        if ((formula != null) && (formula.Length > 0))
                                        {
                                            string text = sheet.GetText(r, c);
                                            if (text == null)
                                            {
                                                text = "";
                                            }
                                            // Cell text is HTML-encoded so that characters such as
                                            // "<" or "&" in a value do not break the XML markup.
                                            text = this.Page.Server.HtmlEncode(text);
                                            output += "<t r=\"" + r + "\" c=\"" + c + "\">" + text + "</t>";
                                        }
                                    }
                                }
                            }
                        }
                    }

                    int pageSize = 0;
                    // Starting at the larger of TopRow and FrozenRowCount keeps frozen rows from
                    // being written twice. For example, TopRow 0 with 2 frozen rows starts the
                    // page loop at row 2.
                    int top = System.Math.Max(ActiveSheetView.TopRow, ActiveSheetView.FrozenRowCount);

                    if (firefox)
                    {
                        top = ActiveSheetView.TopRow;
                    }

                    // With paging, the loop ends after PageSize visible rows, since hidden rows do
                    // not add to pageSize. Without paging, it runs to the last row.
                    for (int r = top; (ActiveSheetView.AllowPage ? (pageSize < ActiveSheetView.PageSize) : true) && r < ActiveSheetView.RowCount; r++)
                    {
                        if (ActiveSheetView.GetRowVisible(r))
                        {
                            pageSize++;

                            for (int c = 0; c < sheet.ColumnCount; c++)
                            {
                                if (sheet.GetColumnVisible(c))
                                {
                                    string formula = sheet.GetFormula(r, c);
                                    if ((formula != null) && (formula.Length > 0))
                                    {
                                        string text = sheet.GetText(r, c);
                                        if (text == null)
                                        {
                                            text = "";
                                        }
                                        text = this.Page.Server.HtmlEncode(text);
                                        output += "<t r=\"" + r + "\" c=\"" + c + "\">" + text + "</t>";
                                    }
                                }
                            }
                        }
                    }

                    output += "</data></xml>";
                    // The script key is ClientID plus "UpdateValues", so each spread registers its
                    // own block.
                    ScriptManagerHelper.RegisterStartupScript(this, GetType(), ClientID + "UpdateValues", output, false);

                    return output;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false in the web-based designer and whenever the fp_client app setting is
        /// non-empty. Otherwise it returns true only for a request to host "localhost" on a
        /// non-default port, and a null page gives false.
        /// </summary>
        internal bool LoadFromDll(Page page)
        {
            if (InWebBasedDesigner)
            {
                return false;
            }
            bool load = false;
            string jsVirtualPath = System.Configuration.ConfigurationManager.AppSettings["fp_client"];
            if (jsVirtualPath == null || jsVirtualPath.Length == 0)
            {
                try
                {
                    if (page != null)
                    {
                        load = page.Request.Url.Host == "localhost" && !page.Request.Url.IsDefaultPort;
                    }
                }
                catch
                {
                    // Any exception while reading the request URL makes the method return true.
                    return true;
                }
            }
            return load;
        }
	}
}
