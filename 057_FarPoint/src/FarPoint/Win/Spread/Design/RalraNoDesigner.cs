using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using FarPoint.Win;
using FarPoint.Excel;

namespace FarPoint.Win.Spread.Design
{
#pragma warning disable 0067
    /// <summary>
    /// Summary description for RalraNoDesigner.
    /// </summary>	
    [System.ComponentModel.LicenseProvider(typeof(GrapeCity.Common.SpreadLicenseProvider))]
    [ToolboxItem(true), ToolboxBitmap(typeof(RalraNoDesigner), "RalraNoDesignerV7.png")]
    [RalraNoDesigner.LocalizedDescription("RalraNoDesigner")]
    public class RalraNoDesigner : System.ComponentModel.Component
    {

        #region methods

        #region Event Handling

        /// <summary>
        /// Events use private delegate fields with explicit add and remove so the fields can be
        /// raised from the protected On methods.
        /// </summary>
        [LocalizedDescription("RalraNoDesigner_PrintEvent")]
        private Print m_print;

        /// <summary>
        /// The Print event fires when the user clicks the Print button.
        /// </summary>
        public event Print Print
        {
            add
            {
                m_print += value;
            }
            remove
            {
                m_print -= value;
            }
        }

        /// <summary>
        /// The protected method that actually fires the event.  Use this event if you
        /// are creating a derived class from this control and want to fire
        /// the event without the user actually clicking the button.
        /// </summary>
        protected void OnPrintEventHandler(PrintArgs e)
        {
            if (m_print != null)
            {
                this.m_print(this, e);
            }
        }

        

        [LocalizedDescription("RalraNoDesigner_SaveEvent")]
        private Save m_save;

        /// <summary>
        /// The Save event fires when the user clicks the Save button.
        /// </summary>
        public event Save Save
        {
            add
            {
                m_save += value;
            }
            remove
            {
                m_save -= value;
            }
        }

        /// <summary>
        /// The protected method that actually fires the event.  Use this event if you
        /// are creating a derived class from this control and want to fire
        /// the event without the user actually clicking the button.
        /// </summary>
        protected void OnSaveEventHandler(SaveArgs e)
        {
            if (m_save != null)
            {
                this.m_save(this, e);
            }
        }

        [LocalizedDescription("RalraNoDesigner_OpenEvent")]
        private Open m_open;

        /// <summary>
        /// The Open event fires when the user clicks the Open button.
        /// </summary>
        public event Open Open
        {
            add
            {
                m_open += value;
            }
            remove
            {
                m_open -= value;
            }
        }

        /// <summary>
        /// The protected method that actually fires the event.  Use this event if you
        /// are creating a derived class from this control and want to fire
        /// the event without the user actually clicking the button.
        /// </summary>
        protected void OnOpenEventHandler(OpenArgs e)
        {
            if (m_open != null)
            {
                this.m_open(this, e);
            }
        }

        void designer_FormClosed(object sender, FormClosedEventArgs e)
        {
            DesignerOnFormClosed(sender, e);

        }

        /// <summary>
        /// Undoes both subscriptions from DesignerOnFormShowing so a closed designer form no longer
        /// raises events on this component.
        /// </summary>
        void DesignerOnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Each open form is mapped to its own designer, so closing one form detaches only
            // that designer's handler.
            Form closedForm = (Form)sender;
            Designer closedDesigner;
            if (_openDesigners.TryGetValue(closedForm, out closedDesigner))
            {
                closedDesigner.spreadDesigner.CommandExecuting -= RibbonCommandExecuting;
                _openDesigners.Remove(closedForm);
            }
           
           closedForm.FormClosed -= designer_FormClosed;

        }

        private Designer _designer;
        private readonly Dictionary<Form, Designer> _openDesigners = new Dictionary<Form, Designer>();
       
        #region Ribbon Event Bridges
        /// <summary>
        /// Translates designer ribbon commands into this component's events; setting Cancel in a
        /// handler marks the command handled, which stops the designer's own action.
        /// </summary>
        private void RibbonCommandExecuting(object sender, GrapeCity.Spreadsheet.WinForms.Ribbon.ExecuteCommandEventArgs e)
        {

            switch (e.CommandName)
            {
                case "Open":
                    OpenArgs oa = new OpenArgs();
                    OnOpenEventHandler(oa);
                    e.Handled = oa.Cancel;
                    break;
                case "Save":
                // Save and SaveAs both raise the single Save event, so handlers cannot tell them
                // apart.
                case "SaveAs":
                    SaveArgs sa = new SaveArgs();
                    OnSaveEventHandler(sa);
                    e.Handled = sa.Cancel;
                    break;
                case "Print":
                case "PrintPdf":
                // All three print commands raise Print; the option reflects only the active
                // sheet's PrintToPdf flag, not which command was clicked.
                case "PrintPreview":

                    var option = _designer.spreadDesigner.Spread.ActiveSheet.PrintInfo.PrintToPdf
                        ? PrintOption.Pdf
                        : PrintOption.Dialog;
                    PrintArgs pa = new PrintArgs();
                    pa.PrintOption = option;
                    OnPrintEventHandler(pa);
                    e.Handled = pa.Cancel;
                    break;

                // Commands other than those listed pass through untouched.
                default:
                    break;
            }
        }
        #endregion

        [AttributeUsage(AttributeTargets.All)]
        internal class LocalizedDescriptionAttribute : DescriptionAttribute
        {
            private ResourceManager rm;
            private string tagvalue;

            /// <summary>
            /// The resource manager is created once per attribute instance; lookups happen lazily
            /// when Description is read.
            /// </summary>
            public LocalizedDescriptionAttribute(string descriptionTag)
            {
                tagvalue = descriptionTag;
                rm = new ResourceManager("FarPoint.Win.Spread.Description", typeof(RalraNo).Assembly);
            }

            public override string Description
            {
                get
                {
                    string objValue = null;
                    if (rm != null)
                        objValue = rm.GetString(tagvalue);
                    // A missing resource yields an empty description rather than null.
                    if (objValue == null)
                        return string.Empty;
                    return objValue;
                }
            }
        }

        #endregion

       
        public void Show(RalraNo spread)
        {
            Show(spread, null);
        }

        /// <summary>
        /// Show returns at once; the designer stays wired to this component until its form closes.
        /// </summary>
        public void Show(RalraNo spread, IWin32Window owner)
        {

            Form designer = CreateDesigner(spread);
            designer.Show(owner);
        }

        private Form CreateDesigner(RalraNo spread)
        {
            // Also stores the designer wrapper in _designer, which must be set before
            // DesignerOnFormShowing uses it.
            var designer = Designer.CreateDesigner(spread, out _designer);
            DesignerOnFormShowing(designer);
            return designer;
        }

        private void DesignerOnFormShowing(Form designer)
        {
            _designer.spreadDesigner.CommandExecuting += RibbonCommandExecuting;
            _openDesigners[designer] = _designer;
            designer.FormClosed += designer_FormClosed;
        }

        public DialogResult ShowDialog(RalraNo spread)
        {
            return ShowDialog(spread, null);
        }
        /// <summary>
        /// Blocks until the designer closes; the handlers are detached by then through FormClosed.
        /// </summary>
        public DialogResult ShowDialog(RalraNo spread, IWin32Window owner)
        {

            Form designer = CreateDesigner(spread);
            return designer.ShowDialog(owner);

        }


        #endregion

        #region CLR

        /// <summary>
        /// Constructor
        /// </summary>
        public RalraNoDesigner() : base()
        {
            // Throws if the license is not valid, so an unlicensed component cannot be
            // constructed.
            GrapeCity.Common.SpreadLicenseProvider.ValidateLicense(this, this.GetType());
        }

        #endregion

    }
#pragma warning restore 0067
}
