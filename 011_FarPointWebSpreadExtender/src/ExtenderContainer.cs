/*
 * Renders a DIV that hosts an editor control and its AJAX extenders for one cell.
 * CreateChildControls fixes the IDs and adds the container's own client behavior extender, then
 * the editor, then each extender targeting the editor. It also writes the extender type names into
 * an Extenders attribute.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;

namespace FarPoint.Web.Spread.Extender
{
    // container of extenders
    internal class ExtenderContainer : WebControl
    {
        private List<ExtenderControlBase> extenders;
        private WebControl editor;

        public WebControl Editor
        {
            get { return this.editor; }
            set { this.editor = value; }
        }

        public IList<ExtenderControlBase> Extenders
        {
            get
            {
                if (this.extenders == null)
                {
                    this.extenders = new List<ExtenderControlBase>();
                }

                return this.extenders;
            }
        }

        public ExtenderContainer()
            : base("DIV")
        {
        }

        /// <summary>
        /// Copies the sequence into a new list, so later changes to the caller's list do not reach
        /// this container; both arguments must be non-null.
        /// </summary>
        public ExtenderContainer(WebControl editor, IEnumerable<ExtenderControlBase> extenders)
            : base("DIV")
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            if (extenders == null)
            {
                throw new ArgumentNullException("extenders");
            }

            this.editor = editor;
            this.extenders = new List<ExtenderControlBase>(extenders);
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            ExtenderContainerExtender cmp = new ExtenderContainerExtender();
            // With no ID set, the IDs derive from the editor's: editor c1 gives container c1Ex,
            // editor c1Ex_input, and extenders named c1Ex_ plus their type name.
            if (this.ID == null)
            {
                this.ID = this.editor.ID + "Ex";
            }

            cmp.TargetControlID = this.ID;
            this.Controls.Add(cmp);

            this.editor.ID = this.ID + "_input";
            this.Controls.Add(this.editor);

            string extendersNames = string.Empty;
            foreach (ExtenderControlBase ext in this.extenders)
            {
                ext.ID = this.ID + "_" + ext.GetType().Name;
                //this is to support Json serialization
                ext.BehaviorID = this.ClientID + "_" + ext.GetType().Name;
                // Every extender targets the editor by its server ID, set above to the container
                // ID plus _input.
                ext.TargetControlID = this.editor.ID;
                this.Controls.Add(ext);

                if (extendersNames.Length != 0)
                {
                    extendersNames += ',';
                }

                extendersNames += ext.GetType().Name;
            }

            //add extender of editor
            foreach (Control itor in this.editor.Controls)
            {
                // Extenders already inside the editor's own Controls are listed too, but they are
                // not retargeted or added again.
                ExtenderControlBase ext = itor as ExtenderControlBase;
                if (ext != null)
                {
                    if (extendersNames.Length != 0)
                    {
                        extendersNames += ',';
                    }

                    extendersNames += ext.GetType().Name;
                }
            }

            // Comma-separated type names, the container's extenders first, for example
            // TextBoxWatermarkExtender,AutoCompleteExtender; empty when there are none.
            this.Attributes.Add("Extenders", extendersNames);
        }
    }
}
