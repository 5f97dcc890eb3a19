namespace BRASATEC.Desktop.WinForms.Analysis.Core
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Lists the parameters of a running estimation with their current values, each label marked
    /// with the colour its line has in the convergence graph.
    /// </summary>
    public class EstimationDisplayPanel : Panel
    {
        private readonly TableLayoutPanel _table = new TableLayoutPanel { AutoSize = true, ColumnCount = 3, Dock = DockStyle.Top };
        private Label[] _values = new Label[0];

        public EstimationDisplayPanel()
        {
            Controls.Add(_table);
        }

        /// <summary>
        /// The colours of the graph's lines; parameter i takes colour i modulo their number.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color[] GraphColors { get; set; } = new[] { Color.Black };

        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        /// <summary>
        /// The number of decimals the values are shown with.
        /// </summary>
        [DefaultValue(2)]
        public int Precision { get; set; } = 2;

        [Browsable(false)]
        public int NumVariables => _values.Length;

        /// <summary>
        /// Shows one row per parameter, with no values yet.
        /// </summary>
        public void Initialize(string[] labels)
        {
            _table.SuspendLayout();
            _table.Controls.Clear();
            _table.RowCount = labels.Length;
            _values = new Label[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                var swatch = new Panel { Width = 12, Height = 12, BackColor = GraphColors[i % GraphColors.Length], Margin = new Padding(3, 4, 3, 3) };
                var label = new Label { Text = labels[i], AutoSize = true, Margin = new Padding(3) };
                _values[i] = new Label { AutoSize = true, TextAlign = ContentAlignment.MiddleRight, Margin = new Padding(3) };
                _table.Controls.Add(swatch, 0, i);
                _table.Controls.Add(label, 1, i);
                _table.Controls.Add(_values[i], 2, i);
            }
            _table.ResumeLayout();
        }

        /// <summary>
        /// The current values, one per parameter.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double[] Values
        {
            set
            {
                for (int i = 0; i < _values.Length && i < value.Length; i++)
                {
                    _values[i].Text = value[i].ToString("F" + Precision, Culture);
                }
            }
        }
    }
}
