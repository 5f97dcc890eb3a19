/*
 * Renders a list-box cell as a full-width HTML table with no border, spacing or padding, with one
 * row per non-null item and the item whose text equals the cell value highlighted. PaintCell
 * styles the parent cell, copies the defined font and fore colour onto the table, then builds the
 * rows. Each item's text is HTML-encoded and its spaces are turned into non-breaking spaces. In
 * upper-level output, the selected cell gets its colours as properties plus a selected="true"
 * attribute, and the table is wrapped in a div panel that carries both selection colours as
 * attributes. Otherwise the colours are written as inline CSS and the bare table is returned.
 */
namespace FarPoint.Web.Spread.Renderer
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Drawing;

    /// <summary>
    /// Summary description for ListBoxRenderer
    /// </summary>
    [
    Serializable()
    ]
    public class ListBoxRenderer : DefaultRenderer, IRenderer2
    {
        /// <summary>
        /// Backing field for the internal CssClass, which is null by default; PaintCell copies it
        /// onto the table.
        /// </summary>
        private string cssClass;

        /// <summary>
        /// Items are compared and displayed through ToString; null entries are skipped when
        /// painting.
        /// </summary>
        ArrayList items = new ArrayList();
        /// <summary>
        /// These colours are written out through RalraNo.GetColorValue, either as cell styles or as
        /// panel attributes.
        /// </summary>
        private System.Drawing.Color selectedBackColor = System.Drawing.Color.DarkBlue;
        private System.Drawing.Color selectedForeColor = System.Drawing.Color.White;

        /// <summary>
        /// This is the only constructor; it copies each element into Items, in order. The list can
        /// still be changed afterwards through Items.
        /// </summary>
        public ListBoxRenderer(object[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                Items.Add(items[i]);
            }
        }

        /// <summary>
        /// Gets the list of items in the list box.
        /// </summary>
        /// <remarks>
        /// Because the array is Serializable, you can store the contents of a <see cref="ArrayList"/>
        /// object in a ListBoxRenderer .
        /// </remarks>
        public ArrayList Items
        {
            // Returns the live list, so any change shows up on the next PaintCell.
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Gets or sets the BackColor of the currently selected item.
        /// </summary>
        public Color SelectedBackColor
        {
            get { return selectedBackColor; }
            set { selectedBackColor = value; }
        }

        /// <summary>
        /// Gets or sets the ForeColor of the currently selected item.
        /// </summary>
        public Color SelectedForeColor
        {
            get { return selectedForeColor; }
            set { selectedForeColor = value; }
        }



        public override System.Web.UI.Control PaintCell(String id, System.Web.UI.WebControls.TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            // The parent cell is styled before the content table is built.
            ApplyStyleTo(parent, style, margin, upperLevel);

            Table t = new Table();
            t.BorderWidth = 0;
            t.CellSpacing = 0;
            t.CellPadding = 0;
            t.Width = Unit.Percentage(100);

            if (style.IsDefined(AppearanceProperty.Font))
            {
                t.Font.CopyFrom(style.Font);
            }

            if (style.IsDefined(AppearanceProperty.ForeColor))
            {
                t.ForeColor = style.ForeColor;
            }

            foreach (Object o in Items)
            {
                if (o != null)
                {
                    TableRow tr = new TableRow();
                 
                    TableCell tc = null;
                    RalraNo s = GetSpread(parent);
                    // When a RalraNo is found with its firefox flag set and the output is upper
                    // level, the cell is an SSCell, and the font and colour also go onto the table
                    // as inline CSS.
                    if (s != null && upperLevel && s.firefox)
                    {
                        tc = new SSCell();

                        t.Attributes.CssStyle.Add("color", RalraNo.GetColorValue(style.ForeColor));
                        if (style.Font.Name != null && style.Font.Name.Length > 0)
                        {
                            t.Attributes.CssStyle.Add("font-family", style.Font.Name);
                        }
                        FontUnit f = style.Font.Size;
                        if (!f.IsEmpty)
                        {
                            t.Attributes.CssStyle.Add("font-size", style.Font.Size.ToString());
                        }
                        if (style.Font.Bold)
                        {
                            t.Attributes.CssStyle.Add("font-weight", "bold");
                        }
                        if (style.Font.Italic)
                        {
                            t.Attributes.CssStyle.Add("font-style", "italic");
                        }
                        // The decoration string is built from the flags. For example, Overline
                        // plus Underline gives "overline underline", and Strikeout alone gives
                        // "line-through " with a trailing space.
                        if (style.Font.Overline || style.Font.Strikeout || style.Font.Underline)
                        {
                            String text = "";
                            if (style.Font.Overline)
                            {
                                text += "overline ";
                            }
                            if (style.Font.Strikeout)
                            {
                                text += "line-through ";
                            }
                            if (style.Font.Underline)
                            {
                                text += "underline";
                            }
                            t.Attributes.CssStyle.Add("text-decoration", text);
                        }
                    }
                    else
                    {
                        tc = new TableCell();
                    }
                    // Encoding comes before the space replacement, so "A & B" becomes
                    // "A&nbsp;&amp;&nbsp;B". Runs of spaces therefore stay visible.
                    tc.Text = System.Web.HttpUtility.HtmlEncode(o.ToString());
                    tc.Text = tc.Text.Replace(" ", "&nbsp;");
                    
                    if (style.IsDefined(AppearanceProperty.HorizontalAlign))
                    {
                        tc.HorizontalAlign = style.HorizontalAlign;
                    }
                    // An item whose text is empty still gets a non-breaking space, so its row is
                    // not empty.
                    if (tc.Text.Length == 0)
                    {
                        tc.Text = "&nbsp;";
                    }

                    // Matching is by case-sensitive string equality, so an int item 2 matches the
                    // value "2". Duplicate matching items are all highlighted, and a null value
                    // selects none.
                    if (value != null && o.ToString().Equals(value.ToString()))
                    {
                        // Upper-level cells get colour properties and a selected marker; other
                        // cells get inline colour styles only.
                        if (upperLevel)
                        {
                            tc.BackColor = this.SelectedBackColor;
                            tc.ForeColor = this.SelectedForeColor;
                            tc.Attributes.Add("selected", "true");
                        }
                        else
                        {
                            tc.Style.Add("color", RalraNo.GetColorValue(SelectedForeColor));
                            tc.Style.Add("background-color", RalraNo.GetColorValue(SelectedBackColor));
                        }
                    }

                    t.Controls.Add(tr);
                    tr.Controls.Add(tc);
                }
            }

            t.CssClass = CssClass;
            
            if(upperLevel)
            {
                // The wrapper div exposes both selection colours as attributes alongside the
                // table.
                SSPanel p = new SSPanel("div");
                if (style.IsDefined(AppearanceProperty.Font))
                {
                    p.Font.CopyFrom(style.Font);
                }
                p.Attributes.Add("SelectedBackColor", RalraNo.GetColorValue(SelectedBackColor));
                p.Attributes.Add("SelectedForeColor", RalraNo.GetColorValue(SelectedForeColor));
                p.Controls.Add(t);
                return p;
            }
            return t;
        }

        [
        FpDescription("CellType.CssClass"),
        DefaultValue(null)
        ]
        internal string CssClass
        {
            get { return cssClass; }
            set { cssClass = value; }
        }

        /// <summary>
        /// Null makes RendererClientScriptUrl2 serve the embedded listbox script.
        /// </summary>
        public override string RendererClientScriptUrl
        {
            get { return null; }
        }

        /// <summary>
        /// The extra locked, print and editMode flags are not used; the call goes to the overridden
        /// six-argument PaintCell above.
        /// </summary>
        Control IRenderer2.PaintCell(String id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel, bool locked, bool print, bool editMode)
        {
            return PaintCell(id, parent, style, margin, value, upperLevel);
        }

        string IRenderer2.RendererClientScriptUrl2(RalraNo spread)
        {
            string url = RendererClientScriptUrl;
            if (url != null)
            {
                return url;
            }
            return spread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc.listboxrender.htc");
        }
    }
}
