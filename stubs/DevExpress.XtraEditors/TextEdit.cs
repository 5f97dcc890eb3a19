// Stand-in for the vendor's DevExpress.XtraEditors.TextEdit, on a standard TextBox filling the control.
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TextEdit : BaseEdit
    {
        private readonly TextBox _box = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };

        public TextEdit()
        {
            _box.KeyDown += (sender, e) => MoveNextOnEnter(e.KeyCode);
            _box.TextChanged += (sender, e) => OnTextChanged(e);
            Controls.Add(_box);
        }

        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();

        /// <summary>
        /// EditValue reads back this string, not the object assigned, unlike DevExpress.
        /// </summary>
        public override string Text
        {
            get => _box.Text;
            set => _box.Text = value;
        }
    }
}
