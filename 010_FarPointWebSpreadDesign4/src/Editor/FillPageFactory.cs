/*
 * Builds an in-memory ASP.NET page consisting only of a full-window panel painted with a back
 * color and a spread background. The page is assembled in render order from literal markup and
 * controls: doctype and opening html tag, a head with a UTF-8 meta tag, the body, the panel, then
 * the closing tags. BackColor, Background and Root are plain settable values that are read only
 * when CreatePage runs, so they take effect only if assigned before it is called.
 */
namespace FarPoint.Web.Spread.Design4.Editor
{
    using System.Collections.Generic;
    using System;
    using System.Web;
    using System.Web.UI;

    internal class FillPageFactory : IPageFactory
    {
        private Background _background;
        private Node _root;
        private System.Drawing.Color _color;
        public Background  Background
        {
            get
            {
                return this._background;
            }
            set
            {
                this._background = value;
            }
        }

        public System.Drawing.Color BackColor
        {
            get
            {
                return this._color;
            }
            set
            {
                this._color = value;
            }
        }
        public Node  Root
        {
            get
            {
                return this._root;
            }
            set
            {
                this._root = value;
            }
        }

        IHttpHandler IPageFactory.CreatePage()
        {
            Page p = new Page();
            p.Controls.Add(new LiteralControl("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n"));
            p.Controls.Add(new LiteralControl("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n"));

            System.Web.UI.HtmlControls.HtmlMeta m = new System.Web.UI.HtmlControls.HtmlMeta();
            m.HttpEquiv = "content-type";
            m.Content = "text/html; charset=UTF-8";
            System.Web.UI.HtmlControls.HtmlHead h = new System.Web.UI.HtmlControls.HtmlHead();
            h.Controls.Add(m);
            p.Controls.Add(h);
            // A zero body margin lets the 100% width and height panel below fill the window edge
            // to edge.
            p.Controls.Add(new LiteralControl("<body style=\"font-family:Tahoma; font-size: 9pt; margin: 0px;\">\r\n"));

            System.Web.UI.WebControls.Panel d = new System.Web.UI.WebControls.Panel();
            d.Style.Add(System.Web.UI.HtmlTextWriterStyle.Position, "absolute");
            d.Style.Add(System.Web.UI.HtmlTextWriterStyle.Overflow, "hidden");
            d.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            d.Height = System.Web.UI.WebControls.Unit.Percentage(100);
            d.BackColor = this.BackColor;
            // The spread passed to Apply is looked up from Root at this point, so a Root assigned
            // after CreatePage has no effect on this page.
            FarPoint.Web.Spread.Background.Apply(d, this.Background, FarPoint.Web.Spread.Design4.Util.GetSpread(this.Root));


            // A fixed 1000 by 1000 inner panel inside the outer panel, whose hidden overflow clips
            // any part of it that extends past the window.
            System.Web.UI.WebControls.Panel p1 = new System.Web.UI.WebControls.Panel();
            p1.Width = 1000;
            p1.Height = 1000;
            p1.Style.Add(System.Web.UI.HtmlTextWriterStyle.Cursor, "default");
            d.Controls.Add(p1);
            // Added after the body literal and before the closing literals, so the panel renders
            // inside the body.
            p.Controls.Add(d);
            p.Controls.Add(new LiteralControl("</body>\r\n"));
            p.Controls.Add(new LiteralControl("</html>\r\n"));
            return p;
        }

        /// <summary>
        /// Returns null, so this factory supplies no extra headers.
        /// </summary>
        IDictionary<string, string> IPageFactory.AddtionalHeaders
        {
            get { return null; }
        }

        /// <summary>
        /// Returns true for every exception without inspecting it.
        /// </summary>
        bool IPageFactory.OnError(Exception ex)
        {
            return true;
        }
    }
}
