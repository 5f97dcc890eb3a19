using System.Windows.Forms;

namespace TAX.HTKK.Utilities.Core
{
    public static class FormProcess
    {
        /// <summary>
        /// Holds back the layout of a control while many of its children move; pair with
        /// EndControlUpdate.
        /// </summary>
        public static void BeginControlUpdate(System.Windows.Forms.Control control)
        {
            if (control != null)
                control.SuspendLayout();
        }

        public static void EndControlUpdate(System.Windows.Forms.Control control)
        {
            if (control != null)
            {
                control.ResumeLayout(true);
                control.Invalidate(true);
            }
        }

        /// <summary>
        /// Shows a form inside a panel of its parent form, over the parent's other controls.
        /// </summary>
        public static void ShowChildForm(Form parentForm, Panel panelChild, Form childForm)
        {
            childForm.TopLevel = false;
            childForm.FormBorderStyle = FormBorderStyle.None;
            panelChild.Controls.Clear();
            panelChild.Controls.Add(childForm);
            panelChild.Size = childForm.Size;
            panelChild.Location = new System.Drawing.Point((parentForm.ClientSize.Width - panelChild.Width) / 2, (parentForm.ClientSize.Height - panelChild.Height) / 2);
            panelChild.Visible = true;
            panelChild.BringToFront();
            childForm.Show();
        }

        /// <summary>
        /// Takes a closed child form out of its panel and gives the parent back the focus.
        /// </summary>
        public static void ChildFormClosed(Form parentForm, Panel panelChild)
        {
            panelChild.Controls.Clear();
            panelChild.Visible = false;
            parentForm.Activate();
        }
    }
}
