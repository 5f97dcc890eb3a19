/*
 * Builds the in-memory ASP.NET page that hosts the spread control in the designer's browser view.
 * CreatePage returns a new Page whose Init handler writes the HTML skeleton, a head with any
 * imported CSS, a form and an absolutely positioned panel. That handler also resets and sizes the
 * reused _spread control and registers the designer script. The Load handler then stores the page
 * and spread as nodes under _root and raises PageLoad. Settings are read from the static
 * s_mainRoot, which all instances share. OnError saves the spread to a crash file in the temp
 * folder and tells the user whether that worked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread.Design4
{
    internal class SpreadPageFactory : IPageFactory
    {
        /// <summary>
        /// Shared by all instances: the first constructor call sets it, and only SetMainRoot
        /// replaces it later.
        /// </summary>
        private static Node s_mainRoot;
        private readonly Node _root;
        private readonly RalraNo _spread;

        private Dictionary<string, string> _header;

        public event EventHandler PageLoad;

        public SpreadPageFactory(Node root, RalraNo spread)
        {
            if (s_mainRoot == null)
            {
                s_mainRoot = root;
            }

            _root = root;
            _spread = spread;
        }

        #region IPageFactory members

        IHttpHandler IPageFactory.CreatePage()
        {
            Page page = new Page();
            page.Init += new EventHandler(page_Init);
            page.Load += new EventHandler(page_Load);
            return page;
        }

        IDictionary<string, string> IPageFactory.AddtionalHeaders 
        {
            get 
            {
                if (_header == null)
                {
                    _header = new Dictionary<string, string>();
                }

                DesignerSettings designerSettings = Util.GetValue<DesignerSettings>(s_mainRoot, "DesignerSettings");
                // The value is rewritten on every read. It falls back to the same "fpdesign:res:"
                // prefix that the script include in page_Init uses when no settings exist.
                _header["fp_client"] = designerSettings != null ? designerSettings.FpClient : "fpdesign:res:";         
                return _header;    
            }
        }

        bool IPageFactory.OnError(Exception ex)
        {
            bool saved = false;
            // The file name is fixed, so each crash overwrites the previous crash file.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "spread_designer_crash.xml");
            string errorMessage = string.Empty;
            try
            {
                saved = _spread.Save(path, false);
            }
            catch (Exception e)
            {
                // Walks to the innermost exception so the message shown names the root cause.
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }
                errorMessage = e.Message;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(SR.GetString("Designer.CrashPrompt", new object[] { ex.ToString() }));
            if (saved)
            {
                sb.Append(SR.GetString("Designer.CrashSaved", new object[] { path }));
            }
            else
            {
                sb.Append(SR.GetString("Designer.CrashNotSaved", new object[] { errorMessage }));
            }

            MessageBox.Show(sb.ToString(), "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // An "Error" node is put under the root; the method returns true whether or not the
            // save worked.
            Util.CreateNode(_root, "Error", true);

            return true;
        }

        #endregion

        public static void SetMainRoot(Node root)
        {
            s_mainRoot = root;
        }

        private void page_Init(object sender, EventArgs e)
        {
            Page page = sender as Page;
            if (page == null)
            {
                return;
            }

            // When the IsPrint node is missing or false, IsPrint is reset to false; when it is
            // true, the spread's current value is kept.
            Node isPrint = _root["IsPrint"];
            if (isPrint == null || !(bool)isPrint.Value)
            {
                _spread.IsPrint = false;
            }

            page.Controls.Add(new LiteralControl("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n"));
            page.Controls.Add(new LiteralControl("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n"));

            HtmlMeta meta = new HtmlMeta { HttpEquiv = "content-type", Content = "text/html; charset=UTF-8" };
            HtmlHead head = new HtmlHead();
            head.Controls.Add(meta);

            DesignerSettings designerSettings = Util.GetValue<DesignerSettings>(s_mainRoot, "DesignerSettings");
            if (designerSettings != null)
            {
                foreach(string css in designerSettings.ImportedCss)
                {
                    HtmlLink link = new HtmlLink { Href = css };
                    link.Attributes.Add("rel", "stylesheet");
                    link.Attributes.Add("type", "text/css");
                    head.Controls.Add(link);
                }
            }
            page.Controls.Add(head);
            page.Controls.Add(new LiteralControl("<body style=\"font-family:Tahoma; font-size: 9pt; margin: 0px;\">\r\n"));

            HtmlForm form = new HtmlForm { ID = "form1" };
            page.Controls.Add(form);

            System.Web.UI.WebControls.Panel spreadHolder = new System.Web.UI.WebControls.Panel();
            spreadHolder.Style.Add(HtmlTextWriterStyle.Position, "absolute");
            spreadHolder.Width = Unit.Percentage(99);
            spreadHolder.Height = Unit.Percentage(99);
            form.Controls.Add(spreadHolder);

            // The same _spread instance is placed into each new page, so leftover attributes and
            // child controls are cleared first.
            _spread.Attributes.Clear();
            _spread.Controls.Clear();

            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // Reflection sets the non-public ControlState property of the reused control to 0
            // before it joins the new page.
            typeof(System.Web.UI.Control).GetProperty("ControlState", flags).SetValue(_spread, 0, null);
            _spread.Site = (WebBasedDesigner)_root.Value;
            _spread.ID = "RalraNo1";

            // In custom size mode an empty width becomes 400 and an empty height becomes 200. A
            // width or height that is already set is replaced by the SpreadWidth or SpreadHeight
            // node value, but only if that node value is not empty.
            if (designerSettings != null && designerSettings.CustomSizeMode)
            {
                if (_spread.Width.IsEmpty)
                {
                    _spread.Width = 400;
                }
                else
                {
                    Unit spreadWidth = Util.GetValue<Unit>(_root, "SpreadWidth");
                    if (!spreadWidth.IsEmpty)
                    {
                        _spread.Width = spreadWidth;
                    }
                }

                if (_spread.Height.IsEmpty)
                {
                    _spread.Height = 200;
                }
                else
                {
                    Unit spreadHeight = Util.GetValue<Unit>(_root, "SpreadHeight");
                    if (!spreadHeight.IsEmpty)
                    {
                        _spread.Height = spreadHeight;
                    }
                }
            }
            else
            {
                // Outside custom size mode the spread fills its holder panel, which itself takes
                // 99% of the form.
                _spread.Width = Unit.Percentage(100);
                _spread.Height = Unit.Percentage(100);
            }

            _spread.Style.Add(HtmlTextWriterStyle.Position, "relative");
            _spread.EnableViewState = false;
            _spread.Attributes.Add("inDesign", "true");

            FarPoint.Web.Spread.Design.SpreadDesigner sd = Util.GetValue<FarPoint.Web.Spread.Design.SpreadDesigner>(_root, "SpreadDesigner");
            // A design-time data source is fetched only when a SpreadDesigner node exists and a
            // DataSourceID and active sheet are set. The active sheet's RowCount is passed along
            // with the DataSourceID and DataMember.
            if (sd != null && _spread.DataSourceID != null && _spread.ActiveSheetView != null)
            {
                _spread.DataSource = sd.GetDesignTimeDataSource(_spread.DataSourceID, _spread.DataMember, _spread.ActiveSheetView.RowCount);
            }

            page.RegisterRequiresPostBack(_spread);

            spreadHolder.Controls.Add(_spread);

            page.ClientScript.RegisterClientScriptInclude("fpdesigner", "fpdesign:res:FarPoint.Web.Spread.Design4.fpdesigner.js");
            page.ClientScript.GetPostBackEventReference(_spread, "Update");

            // The closing tags are added last, after the form and its panel, so the markup nests
            // in the right order.
            page.Controls.Add(new LiteralControl("</body>\r\n"));
            page.Controls.Add(new LiteralControl("</html>\r\n"));
        }

        private void page_Load(object sender, EventArgs e)
        {
            // The Page and Spread nodes are created before PageLoad is raised, so its handlers can
            // read them from _root.
            Util.CreateNode(_root, "Page", sender);
            Util.CreateNode(_root, "Spread", _spread);

            if (PageLoad != null)
            {
                PageLoad(this, EventArgs.Empty);
            }
        }
    }
}
