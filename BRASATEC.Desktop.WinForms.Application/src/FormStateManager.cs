namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Keeps the size and place of each kind of window in the settings. An attached window takes
    /// the stored state when it loads (if it still fits a screen) and stores its state when it
    /// closes.
    /// </summary>
    public class FormStateManager : IFormStateManager
    {
        private readonly List<FormState> _states = new List<FormState>();

        [XmlElement("Form")]
        public FormState[] States
        {
            get { return _states.ToArray(); }
            set
            {
                _states.Clear();
                if (value != null)
                {
                    _states.AddRange(value);
                }
            }
        }

        public void Attach(Form form)
        {
            string name = form.GetType().FullName;
            form.Load += (o, e) =>
            {
                FormState state = _states.FirstOrDefault(s => s.FormName == name);
                if (state != null && Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(state.Bounds)))
                {
                    form.StartPosition = FormStartPosition.Manual;
                    form.Bounds = state.Bounds;
                    if (state.WindowState == FormWindowState.Maximized)
                    {
                        form.WindowState = FormWindowState.Maximized;
                    }
                }
            };
            form.FormClosed += (o, e) =>
            {
                _states.RemoveAll(s => s.FormName == name);
                _states.Add(new FormState
                {
                    FormName = name,
                    Bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds,
                    WindowState = form.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : form.WindowState
                });
            };
        }
    }
}
