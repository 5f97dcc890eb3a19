namespace FarPoint.Web.Spread.Renderer
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Summary description for ImageRenderer
    /// </summary>
    [
    Serializable()
    ]
    public class ImageRenderer : DefaultRenderer
    {
        private string imgUrl = null;
        private string alttext = null;
        private System.Web.UI.WebControls.ImageAlign imageAlign = ImageAlign.Middle;
        private bool textOnRight = true;

        /// <summary>
        /// The default construct of the class ImageRenderer.
        /// </summary>
        public ImageRenderer()
        { 
        }
        /// <summary>
        /// The construct of the class ImageRenderer.
        /// </summary>
        /// <param name="imageUrl">Set the image url for rendering this class.</param>
        public ImageRenderer(string imageUrl )
        {
            this.imgUrl = imageUrl;
        }

        /// <summary>
        /// The construct of the class ImageRender.
        /// </summary>
        /// <param name="imageUrl">Set the image url for rendering this class.</param>
        /// <param name="textOnRight">
        /// <para>Whethre show the text depending on the cell type in the image.</para>
        /// <para><b>true :</b>Text is displayed on the image's right side.</para>
        /// <para><b>false :</b>Text is not displayed.</para>
        /// </param>
        public ImageRenderer(string imageUrl, bool textOnRight)
        {
            this.imgUrl = imageUrl;
            this.textOnRight = textOnRight;
        }

        /// <summary>
        /// Gets or sets the alternate string when the mouse is onto the image.
        /// </summary>
        [
        Browsable(false)
        ]
        public string AlternateText
        {
            get { return alttext; }
            set { alttext = value; }
        }

        /// <summary>
        /// <para>Gets or sets the image alignment and text display on the right side of the image.</para>
        /// The default value is true.
        /// <para><b>true :</b>Text is displayed on the image's right side.</para>
        /// <para><b>false :</b>Text is not displayed.</para>
        /// </summary>
        public bool TextOnRight
        {
            get { return textOnRight; }
            set { textOnRight = value; }
        }


        /// <summary>
        /// <para>Gets or sets the image URL.</para>
        /// The default value is <b>null</b>
        /// </summary>
        public string ImageUrl
        {
            get { return imgUrl; }
            set { imgUrl = value; }
        }

        /// <summary>
        /// <para>Gets or sets the image alignment.</para>
        /// The default value is <b>ImageAlign.Middle</b>
        /// </summary>
        public ImageAlign ImageAlign
        {
            get { return imageAlign; }
            set { imageAlign = value; }
        }
        /// <summary>
        /// Creates the image and text content of the cell.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="style"></param>
        /// <param name="value"></param>
        /// <param name="upperLevel"></param>
        /// <returns></returns>
        protected override Control CreateContent(TableCell parent, Appearance style, object value, bool upperLevel)
        {
            // Marks the cell as read-only on the client, so the grid's script does not open an
            // editor for it.
            parent.Attributes.Add("FpCellType", "readonly");
            parent.Attributes.Add("CellType2", "ImageCellType");
            // The panel takes the full cell width and hides overflow, so a wide image or long text
            // is clipped and the column width is kept.
            Panel p = new Panel();
            p.Attributes.CssStyle.Add("width", "100%");
            p.Attributes.CssStyle.Add("overflow", "hidden");

            if (style.IsDefined(AppearanceProperty.HorizontalAlign))
            {
                p.HorizontalAlign = style.HorizontalAlign;
            }

            String text = null;
            if (value != null) { text = value.ToString(); }
            // With TextOnRight false, the text is written before the image rather than left out,
            // whatever the property's summary says.
            if (text != null && !this.TextOnRight)
            {
                p.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(text)));
            }

            // An image element is made when there is a URL or a non-empty alternate text, so an
            // alt-only cell still shows its alternate text.
            if (this.ImageUrl != null || (this.AlternateText != null && this.AlternateText.Length > 0))
            {
                Image img = new Image();
                if (this.AlternateText != null && this.AlternateText.Length > 0)
                {
                    img.AlternateText = this.AlternateText;
                }
                img.ImageAlign = this.ImageAlign;
                RalraNo s = GetSpread(parent);
                // With no spread found above the cell and a design URL set, the image URL is taken
                // as relative to that design URL.
                if (s == null && RalraNo.designUrl != null)
                {
                    img.ImageUrl = RalraNo.designUrl + this.ImageUrl;
                }
                else
                {                
                    img.ImageUrl = this.ImageUrl;
                }

                p.Controls.Add(img);
            }
            else
            {
                // With no image and no text, a non-breaking space is returned so the cell keeps
                // its height in the rendered table.
                if (text == null)
                {
                    return new LiteralControl("&nbsp;");
                }
            }

            // The text is HTML-encoded, so markup in a cell value is shown as literal characters.
            if (text != null && this.TextOnRight)
            {
                p.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(text)));
            }
            return p;
        }  
    }
}
