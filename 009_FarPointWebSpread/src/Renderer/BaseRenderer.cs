/*
 * Abstract base for cell renderers. Subclasses implement PaintCell to produce a cell's control and
 * can call three helpers: ApplyStyleTo copies an Appearance and padding onto the hosting
 * TableCell, GetSpread finds the enclosing RalraNo, and GetAssemblyVersion gives a version string.
 * RendererClientScriptUrl defaults to null, meaning the renderer names no client script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Drawing;

namespace FarPoint.Web.Spread.Renderer
{
    /// <summary>
    /// BaseRenderer.
    /// </summary>
    [Serializable]
    public abstract class BaseRenderer : IRenderer
    {
        #region IRenderer Members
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
        public abstract Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel);

        /// <summary>
        /// RendererClientScriptUrl.
        /// </summary>
        public virtual string RendererClientScriptUrl
        {
            get
            {
                return null;
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// ApplyStyleTo.
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="style"></param>
        /// <param name="margin"></param>
        /// <param name="upperLevel"></param>
		protected void	ApplyStyleTo(TableCell tc, Appearance style, Inset margin, bool upperLevel)
		{
			// Nothing is applied when either the style or the cell is null.
			if (style == null || tc == null)
				return;
			if (style.IsDefined(AppearanceProperty.HorizontalAlign))
				tc.HorizontalAlign = style.HorizontalAlign;
			// Vertical alignment is set both as the cell property and as a lowercase inline style,
			// so Middle becomes vertical-align: middle.
			if (style.IsDefined(AppearanceProperty.VerticalAlign))
            {
                tc.VerticalAlign = style.VerticalAlign;
                tc.Style.Add(HtmlTextWriterStyle.VerticalAlign, style.VerticalAlign.ToString().ToLowerInvariant());
            }
			if (style.IsDefined(AppearanceProperty.ForeColor))
            {
                // At the upper level the color goes through the cell's ForeColor property;
                // otherwise it is written as an inline color style.
                if (upperLevel)
                {
                    tc.ForeColor = style.ForeColor;
                }
                else
                {
                    tc.Style.Add("color", RalraNo.GetColorValue(style.ForeColor));
                }		
            }
			if (style.IsDefined(AppearanceProperty.BackColor))
			{
                // Upper-level cells also get a bgColor attribute, on top of the background-color
                // style that every cell receives.
                if(upperLevel)
                {
                    tc.Attributes.Add("bgColor", RalraNo.GetColorValue(style.BackColor));
                }
                tc.Style.Add("background-color", RalraNo.GetColorValue(style.BackColor));
			}
			if (style.IsDefined(AppearanceProperty.Font))
				tc.Font.CopyFrom(style.Font);
            // Each side is written as pixel padding only when it is zero or more. Example: top 2,
            // right 0, bottom 0 and left -1 give padding-top 2px, padding-right 0px and
            // padding-bottom 0px, with no padding-left.
            if(margin != null)
            {
                if(margin.Top >= 0) tc.Attributes.CssStyle.Add("padding-top", margin.Top + "px");
                if(margin.Right >= 0) tc.Attributes.CssStyle.Add("padding-right", margin.Right + "px");
                if(margin.Bottom >= 0) tc.Attributes.CssStyle.Add("padding-bottom", margin.Bottom + "px");
                if(margin.Left >= 0) tc.Attributes.CssStyle.Add("padding-left", margin.Left + "px");
            }
		}

        /// <summary>
        /// GetSpread.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        protected RalraNo GetSpread(Control c)
        {
            // Walks up the parents and stops at the Page. Returns null when the control is not
            // inside an RalraNo, for example at design time.
            Control parentControl = c;
            while(parentControl != null && !(parentControl is Page))
            {
                if(parentControl is RalraNo)
                {
                    return (RalraNo) parentControl;
                }
                parentControl = parentControl.Parent;
            }
            return null;
        }
        /// <summary>
        /// Returns the text between "Version=" and the next comma in RalraNo's assembly full name,
        /// trimmed and with dots replaced by underscores. If either marker is missing, the empty
        /// string is returned.
        /// </summary>
        internal string GetAssemblyVersion()
        {
            string strAsmbFullName = string.Empty;
            string strFullName = typeof(RalraNo).Assembly.FullName;
            int nLoc1 = strFullName.IndexOf("Version=");
            if (nLoc1 > 0)
            {
                // 8 is the length of "Version=", so both the search and the substring start just
                // past it.
                int nLoc2 = strFullName.IndexOf(",", nLoc1 + 8);
                if (nLoc2 > 0)
                {
                    strAsmbFullName = strFullName.Substring(nLoc1 + 8, nLoc2 - nLoc1 - 8);
                    strAsmbFullName = strAsmbFullName.Trim();
                    strAsmbFullName = strAsmbFullName.Replace(".", "_");
                }
            }
            return strAsmbFullName;
        }
        #endregion
    }

}
