/*
 * Supplies the descriptor context and editor service that a property editor asks for when one
 * object's property is edited without a designer host. It exposes the edited instance and its
 * PropertyDescriptor, and GetService hands out the context itself as IWindowsFormsEditorService.
 * ShowDialog runs the editor's form modally and records its DialogResult and the last list box
 * selection. A caller reads these afterwards through DropDownResult and SelectedIndex. Change
 * notifications and drop-down calls do nothing.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    internal class PropertyEditorContext : ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
    {
        private object _inst;
        private PropertyDescriptor _desc;
        DialogResult diareturn;
        /// <summary>
        /// Stays -1 until a list box selection changes during a dialog. It is never reset, so a
        /// later dialog with no selection change keeps the earlier index.
        /// </summary>
        private int _index = -1;

        public PropertyEditorContext(object inst, PropertyDescriptor desc)
        {
            _inst = inst;
            _desc = desc;
        }
 
        #region ITypeDescriptorContext Members

        public IContainer Container
        {
            get
            {
                // There is no container, so callers get null.
                return null;
            }
        }

        public object Instance
        {
            get
            {
                return this._inst;
            }
        }



        public DialogResult DropDownResult
        {
            get
            {
                return this.diareturn;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _index;
            }

        }

        public void OnComponentChanged()
        {

        }

        /// <summary>
        /// Always allows the change; OnComponentChanged above does nothing afterwards.
        /// </summary>
        public bool OnComponentChanging()
        {
            return true;
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return this._desc;
            }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Only the editor service request is answered; any other service type yields null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType.Equals(typeof(IWindowsFormsEditorService)))
                return this;
            return null;
        }

        #endregion

        #region IWindowsFormsEditorService Members

        /// <summary>
        /// Drop-down editing is not supported: this method and DropDownControl return at once
        /// without showing anything.
        /// </summary>
        public void CloseDropDown()
        {
        }

        public void DropDownControl(Control control)
        {
        }

        public DialogResult ShowDialog(Form dialog)
        {
            // add an update event handler for the list
            foreach (Control c in dialog.Controls)
            {
                if (c is ListBox)
                    ((ListBox)c).SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
            }
            this.diareturn = dialog.ShowDialog();

            // cleanup handler
            foreach (Control c in dialog.Controls)
            {
                if (c is ListBox)
                    ((ListBox)c).SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged);
            }
            return this.diareturn;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // This records the latest selection, which is -1 when the list box has nothing
            // selected.
            this._index = ((ListBox)sender).SelectedIndex;
        }

        #endregion
    }
}
