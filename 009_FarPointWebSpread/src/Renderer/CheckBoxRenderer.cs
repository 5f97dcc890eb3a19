/*
 * Renders a checkbox cell value either as plain text or as a checked or unchecked image, depending
 * on whether both image URLs are set. CreateContent first turns any non-empty value other than
 * "true" or "false" (in any letter case) into false. With either URL missing, it writes the value
 * text, or a non-breaking space for null or empty. With both URLs, upper-level output is a panel
 * holding the visible image plus the other state's image hidden with display:none, each tagged
 * with a name attribute; other output is a single image with alternate text. The IRenderer2
 * members forward to the inherited PaintCell and supply the client script URL.
 */
namespace FarPoint.Web.Spread.Renderer
{
    using System;
    using System.Globalization;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    

    /// <summary>
    /// Summary description for CheckBoxRenderer
    /// </summary>
    [
    Serializable()
    ]
    public class CheckBoxRenderer : DefaultRenderer, IRenderer2
    {
        /// <summary>
        /// An empty string counts as no image, and CreateContent uses images only when both URLs
        /// are non-empty.
        /// </summary>
        private string checkedImg = "";
        private string uncheckedImg = "";

        /// <summary>
        /// The default construct of the class CheckBoxRenderer.
        /// </summary>
        public CheckBoxRenderer()
        {
        }

        /// <summary>
        /// The construct of the class CheckBoxRenderer.
        /// </summary>
        /// <param name="checkedImageUrl">
        /// Set the image url for rendering checked cell. 
        /// </param>
        /// <param name="uncheckedImageUrl">
        /// Set the image url for rendering unchecked cell.
        /// </param>
        public CheckBoxRenderer(string checkedImageUrl, string uncheckedImageUrl)
        {
            // Stored as given, so null or empty for either argument leaves the renderer in text
            // mode.
            this.checkedImg = checkedImageUrl;
            this.uncheckedImg = uncheckedImageUrl;
        }

        /// <summary>
        /// <para>Gets or Sets the image URL for rendering checked cell.</para>
        /// <para>The default value is an empty string.</para>
        /// </summary>
        public string CheckedImageUrl
        {
            get { return checkedImg; }
            set { checkedImg = value; }
        }

        /// <summary>
        /// <para>Gets or Sets the image URL for rendering unchecked cell.</para> 
        /// The default value is an empty string.
        /// </summary>
        public string UncheckedImageUrl
        {
            get { return uncheckedImg; }
            set { uncheckedImg = value; }
        }

        protected override Control CreateContent(TableCell parent, Appearance style, object value, bool upperLevel)
        {
            // Values that are not true or false become the boolean false. For example, "Yes"
            // becomes false, whose ToString is "False", so it later compares equal to "false" and
            // renders as unchecked. "TRUE" is left as it is.
            if(value != null && value.ToString().Length != 0)
            {
                if (!value.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("true") &&
                    !value.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("false"))
                    value = false;
            }

            // Both URLs are required; if either is missing, the value is shown as text.
            if (checkedImg == null || checkedImg.Length == 0 || uncheckedImg == null || uncheckedImg.Length == 0)
            {
                bool ret = value == null || value.ToString().Length == 0;
                if(ret)
                {
                    // A null or empty value gives the cell a non-breaking space rather than no
                    // content.
                    return new LiteralControl("&nbsp;");
                }
                // The text is written without HTML encoding; after the normalization above, it can
                // only be true or false in some letter case.
                return new LiteralControl(value.ToString());
            }
            else
            {
                if( value == null || value.ToString().Length == 0 || value.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("true") || value.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("false"))
                {
                    // Upper-level output carries both state images in the markup, with the
                    // inactive one hidden. The name attribute tells the two apart.
                    if (upperLevel)
                    {
                        Panel p = new Panel();
                        Image img = new Image();
                        p.Controls.Add(img);
                        // A null or empty value falls through to the unchecked branch.
                        if(value != null && value.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("true"))
                        {
                            img.ImageUrl = this.CheckedImageUrl;
                            if (upperLevel)
                            {
                                img.Attributes.Add("name", "checked");
                                Image img2 = new Image();
                                img2.ImageUrl = this.UncheckedImageUrl;
                                img2.Attributes.CssStyle.Add("display", "none");
                                img2.Attributes.Add("name", "unchecked");
                                p.Controls.Add(img2);
                            }
                        }
                        else
                        {
                            img.ImageUrl = this.UncheckedImageUrl;
                            if (upperLevel)
                            {
                                img.Attributes.Add("name", "unchecked");
                                Image img2 = new Image();
                                img2.ImageUrl = this.CheckedImageUrl;
                                img2.Attributes.CssStyle.Add("display", "none");
                                img2.Attributes.Add("name", "checked");
                                p.Controls.Add(img2);
                            }
                        }
                        return p;
                    }
                    else
                    {
                        // Otherwise only the current state's image is emitted, and its alternate
                        // text names that state.
                        Image img = new Image();
                        if (value != null && value.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals("true"))
                        {
                            img.ImageUrl = this.CheckedImageUrl;
                            img.AlternateText = "checked image";
                        }
                        else
                        {
                            img.ImageUrl = this.UncheckedImageUrl;
                            img.AlternateText = "unchecked image";
                        }
                        return img;
                    }
                }
                return new LiteralControl("invalidate");
            }
        }

        /// <summary>
        /// Returning null makes RendererClientScriptUrl2 fall back to the embedded checkbox script.
        /// </summary>
        public override string RendererClientScriptUrl
        {
            get { return null; }
        }

        /// <summary>
        /// The locked, print and editMode flags are not used; the call goes to the six-argument
        /// PaintCell inherited from DefaultRenderer.
        /// </summary>
        Control IRenderer2.PaintCell(String id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel, bool locked, bool print, bool editMode)
        {
            return PaintCell(id, parent, style, margin, value, upperLevel);
        }

        /// <summary>
        /// A non-null RendererClientScriptUrl from a derived renderer takes precedence over the
        /// embedded resource.
        /// </summary>
        string IRenderer2.RendererClientScriptUrl2(RalraNo spread)
        {
            string url = RendererClientScriptUrl;
            if (url != null)
            {
                return url;
            }
            // With no script URL of its own, the checkbox client behaviour is served as an
            // embedded web resource of the RalraNo assembly.
            return spread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc.checkboxrender.htc");
        }
    }
}
