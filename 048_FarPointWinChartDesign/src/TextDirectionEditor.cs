using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Provides a user interface for editing a <see cref="FarPoint.Win.Chart.TextDirection"/> value.
    /// </summary>
    public class TextDirectionEditor : UITypeEditor
    {
        /// <summary>
        /// Gets a value indicating whether drop-down editor should be resizable by the user.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the editor style used by the <see cref="M:System.Drawing.Design.UITypeEditor.EditValue"/> method.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <returns>The <see cref="T:System.Drawing.Design.UITypeEditorEditStyle"/> enumeration value that indicates the style of editor used by <see cref="M:System.Drawing.Design.UITypeEditor.EditValue(System.IServiceProvider,System.Object)"/>. If the <see cref="T:System.Drawing.Design.UITypeEditor"/> does not support this method, then <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> will return <see cref="F:System.Drawing.Design.UITypeEditorEditStyle.None"/>.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> method.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <param name="provider">An <see cref="T:System.IServiceProvider"/> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object hasn't changed, this method should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (service != null)
                {
                    DirectionListBox direction = new DirectionListBox();
                    if (value is TextDirection)
                    {
                        direction.SelectedItem = (TextDirection)value;
                    }

                    // The service travels in Tag so the shared SelectedIndexChanged handler can
                    // close the drop-down without keeping per-call state on the editor.
                    direction.Tag = service;
                    // The handler is attached after the initial selection is set, so preselecting
                    // the current value does not close the drop-down at once.
                    direction.SelectedIndexChanged += new EventHandler(this.SelectorSelectedIndexChanged);
                    // This call blocks until CloseDropDown is called or the user dismisses the
                    // drop-down.
                    service.DropDownControl(direction);

                    // Tag still holds the service when the drop-down closes without a selection,
                    // so this test returns the original value in that case.
                    if (direction.Tag is TextDirection)
                    {
                        return direction.Tag;
                    }
                    else
                    {
                        return value;
                    }
                }
            }

            // Without a provider or editor service, no drop-down can be shown and the base
            // behaviour applies.
            return base.EditValue(context, provider, value);
        }

        private void SelectorSelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox list = (ListBox)sender;
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)list.Tag;

            // Clearing Tag before storing the selection drops the editor service reference, so
            // EditValue afterwards only sees a TextDirection or null, never the service.
            list.Tag = null;
            list.Tag = list.SelectedItem;
            service.CloseDropDown();
        }

        private class DirectionListBox : ListBox
        {
            /// <summary>
            /// Index of the row under the mouse, or -1 when the mouse is over no row.
            /// </summary>
            private int iIndex = -1;

            public DirectionListBox()
            {
                DoubleBuffered = true;
                // Variable owner drawing is what makes OnMeasureItem get called, giving each
                // preview its own 60-pixel row.
                DrawMode = DrawMode.OwnerDrawVariable;
                BorderStyle = BorderStyle.None;
                this.Size = AlignmentControl.MeasureDirections(this, true);

                // Every TextDirection value is listed in its enum order, so a newly added
                // direction appears without changes here.
                foreach (object item in Enum.GetValues(typeof(TextDirection)))
                {
                    this.Items.Add(item);
                }
            }

            protected override void OnMeasureItem(MeasureItemEventArgs e)
            {
                base.OnMeasureItem(e);
                e.ItemHeight = 60;
            }

            protected override void OnDrawItem(DrawItemEventArgs e)
            {
                AlignmentControl.DrawDirectionItem(e, null, this);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);

                int newIndex = IndexFromPoint(e.Location);
                // Only the old and new rows are repainted, and only when the hovered row changes,
                // so the highlight moves without redrawing the whole list.
                if (newIndex != iIndex)
                {
                    if (iIndex != -1)
                    {
                        Invalidate(GetItemRectangle(iIndex));
                    }

                    iIndex = newIndex;

                    if (newIndex != -1)
                    {
                        Invalidate(GetItemRectangle(newIndex));
                    }
                }
            }
        }
    }
}
