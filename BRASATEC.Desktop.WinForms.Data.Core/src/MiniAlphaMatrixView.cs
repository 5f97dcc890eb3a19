/*
 * Edits the covariate setting of an alpha matrix info object. Two option buttons choose the
 * default type or covariates, and a checked list in a foldable group marks which covariates are
 * included. Initialize stores the info and a refresh callback, then loads the display.
 * RefreshDisplay rebuilds the controls from the info under a loading flag, so the controls' own
 * events do not write back. User changes go straight to the info: the type when an option changes,
 * and the covariate array when an item is checked.
 */
namespace BRASATEC.Desktop.WinForms.Data.Core
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using BRASATEC.Data.Abstractions;
    using BRASATEC.Desktop.Data.AlphaMatrixInfo;
    using BRASATEC.Desktop.WinForms.Core;

    /// <summary>
    /// The upper-level settings of an HB model in a small space: no covariates, or covariates
    /// chosen from the demographic variables in a list that can be folded away. A change of the
    /// view's height (folding, more covariates) is told through HeightChanged.
    /// </summary>
    public class MiniAlphaMatrixView : UserControl
    {
        /// <summary>
        /// Both option buttons sit directly in this control, so checking one clears the other.
        /// </summary>
        private readonly RadioButton _default = new RadioButton { Text = "Do not use covariates", AutoSize = true, Location = new Point(4, 4) };
        private readonly RadioButton _covariates = new RadioButton { Text = "Use covariates", AutoSize = true, Location = new Point(4, 26) };
        private readonly GroupPanel _group = new GroupPanel { Text = "Covariates", Location = new Point(20, 50), Width = 460, Height = 160 };
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        private readonly LinkLabel _refresh = new LinkLabel { Text = "Read the covariates again from the demographics file", Dock = DockStyle.Bottom, Height = 20 };
        private IAlphaMatrixInfo _info;
        private Action _refreshCovariates;
        /// <summary>
        /// Set while RefreshDisplay fills the controls, so the handlers below leave the info alone.
        /// </summary>
        private bool _loading;

        public event HeightChangedHandler HeightChanged;

        public MiniAlphaMatrixView()
        {
            _group.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _group.Controls.Add(_list);
            _group.Controls.Add(_refresh);
            Controls.Add(_group);
            Controls.Add(_covariates);
            Controls.Add(_default);
            // The starting height is the group's bottom plus a 4 pixel margin: 50 + 160 + 4 = 214.
            Size = new Size(500, _group.Bottom + 4);

            // Switching options changes both buttons, so TypeChanged can run twice. Each run reads
            // the covariates button, so after the last run the type matches the buttons.
            _default.CheckedChanged += (o, e) => TypeChanged();
            _covariates.CheckedChanged += (o, e) => TypeChanged();
            _list.ItemCheck += (o, e) =>
            {
                if (_loading || _info == null)
                {
                    return;
                }
                // ItemCheck fires before the item's state changes, so the new state comes from
                // e.NewValue. List indexes match the CovariateInfo order because RefreshDisplay
                // adds items in that order. The whole array is assigned back through the setter.
                CovariateVariableInfo[] covariates = _info.CovariateInfo.ToArray();
                covariates[e.Index].Include = e.NewValue == CheckState.Checked;
                _info.CovariateInfo = covariates;
            };
            _refresh.LinkClicked += (o, e) => _refreshCovariates?.Invoke();
            // When the group folds or grows, the view follows its bottom edge. For example, if the
            // bottom moves from 210 to 90, the height goes from 214 to 94.
            _group.HeightChanged += (o, pixels) => ResizeTo(_group.Bottom + 4);
        }

        /// <summary>
        /// Whether the covariate list is folded away.
        /// </summary>
        public bool CovariatesClosed
        {
            get { return _group.Closed; }
            set { _group.Closed = value; }
        }

        /// <summary>
        /// Shows the settings; refreshCovariates is called when the user asks for the covariates
        /// to be read again.
        /// </summary>
        public void Initialize(IAlphaMatrixInfo info, Action refreshCovariates)
        {
            _info = info;
            _refreshCovariates = refreshCovariates;
            RefreshDisplay();
        }

        /// <summary>
        /// Shows the settings as they are now (after the covariates were read again).
        /// </summary>
        public void RefreshDisplay()
        {
            if (_info == null)
            {
                return;
            }
            _loading = true;
            // A type other than these two leaves both buttons unchecked and the covariate group
            // disabled.
            _default.Checked = _info.Type == AlphaMatrixType.Default;
            _covariates.Checked = _info.Type == AlphaMatrixType.Covariates;
            _list.Items.Clear();
            foreach (CovariateVariableInfo covariate in _info.CovariateInfo)
            {
                // Categorical covariates show their category count, as in "Region (categorical, 4
                // categories)"; other covariates show as continuous.
                string text = covariate.Type == VariableType.Categorical
                    ? string.Format("{0} (categorical, {1} categories)", covariate.Label, covariate.CategoryCount)
                    : string.Format("{0} (continuous)", covariate.Label);
                _list.Items.Add(text, covariate.Include);
            }
            _group.Enabled = _covariates.Checked;
            _loading = false;
        }

        public void RestoreDefaults(AlphaMatrixType defaultType)
        {
            if (_info == null)
            {
                return;
            }
            // Only the type is reset; the Include flags of the covariates stay as they are.
            _info.Type = defaultType;
            RefreshDisplay();
        }

        private void TypeChanged()
        {
            // The group is enabled or disabled even while loading, so it always follows the
            // buttons.
            _group.Enabled = _covariates.Checked;
            if (_loading || _info == null)
            {
                return;
            }
            _info.Type = _covariates.Checked ? AlphaMatrixType.Covariates : AlphaMatrixType.Default;
        }

        private void ResizeTo(int height)
        {
            int old = Height;
            Height = height;
            // HeightChanged is raised only when the height actually changed. It carries the
            // difference, which is -120 in the 214 to 94 example.
            if (Height != old)
            {
                HeightChanged?.Invoke(this, Height - old);
            }
        }
    }
}
