/*
 * Renders a cell as HTML-encoded text. PaintCell applies the appearance and padding to the hosting
 * cell through ApplyStyleTo, then asks CreateContent for the content control, which subclasses can
 * override to produce other content.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Reflection;

namespace FarPoint.Web.Spread.Renderer
{
    /// <summary>
    /// DefaultRenderer.
    /// </summary>
    [Serializable]
    public class DefaultRenderer : BaseRenderer
    {
        /// <summary>
        /// When false, CreateContent makes the text non-breaking.
        /// </summary>
        private bool allowWrap = true;
        #region Public Properties
        /// <summary>
        /// default value is true
        /// </summary>
        public bool AllowWrap
        {
            get
            {
                return allowWrap;
            }
            set
            {
                allowWrap = value;
            }
        }
        #endregion
        #region Renderer Members
        /// <summary>
        /// PaintCell.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parent"></param>
        /// <param name="style"></param>
        /// <param name="margin"></param>
        /// <param name="value"></param>
        /// <param name="upperLevel"></param>
        /// <returns></returns>
        public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            // For a null or empty value, overline, strikeout and underline are turned off on the
            // font of the Appearance passed in, before the style is applied. The change stays on
            // the caller's object.
            if(value == null || value.ToString().Length == 0)
            {
                if(style.IsDefined(AppearanceProperty.Font))
                {
                    if(style.Font.Overline)
                    {
                        style.Font.Overline = false;
                    }
                    if(style.Font.Strikeout)
                    {
                        style.Font.Strikeout = false;
                    }
                    if(style.Font.Underline)
                    {
                        style.Font.Underline = false;
                    }
                }
            }
            ApplyStyleTo(parent, style, margin, upperLevel);
            return CreateContent(parent, style, value, upperLevel);
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// CreateContent.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="style"></param>
        /// <param name="value"></param>
        /// <param name="upperLevel"></param>
        /// <returns></returns>
        protected virtual Control CreateContent(TableCell parent, Appearance style, object value, bool upperLevel)
		{
			LiteralControl l = new LiteralControl();
			if (value != null)
			{
				// The value is HTML-encoded; only the &nbsp; and nobr markup added below is raw.
				l.Text = HttpUtility.HtmlEncode(value.ToString());
			} 
			else 
			{
				l.Text = "&nbsp;";
			}

            if (!this.AllowWrap)
            {
                // Example: "a b" becomes "<nobr>a&nbsp;b</nobr>". An empty value becomes
                // "<nobr></nobr>", which is not empty, so the check below leaves it alone.
                l.Text = l.Text.Replace(" ", "&nbsp;");
                l.Text = "<nobr>" + l.Text + "</nobr>";
            }
            
            // Reached with empty text only for an empty string value while wrapping is allowed; it
            // is replaced with &nbsp;.
            if (l.Text.Length == 0)
            {
                l.Text = "&nbsp;";
            }

			return l;
		}
        #endregion
    }
}
