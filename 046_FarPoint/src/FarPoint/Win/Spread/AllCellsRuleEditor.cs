/*
 * Shows a panel with a bold heading and a drop-down of four localized format style names. Changing
 * the selection raises FormatStyleChanged, which carries the chosen text in a
 * FormatStyleEventArgs. Static helpers turn a ConditionalFormattingValueType into its localized
 * text and check a value string for that type. The constructor that takes a form builds the
 * controls first and only then replaces the designer texts with resource strings and fills the
 * list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    internal class AllCellsRuleEditor : RuleEditorBase
    {
        private System.ComponentModel.IContainer components;
        protected NameStyleComboBox FormatStyleCombo;
        protected Label FormatStyleLabel;
        protected Label MainLabel;
        protected TableLayoutPanel HeaderLayout;
        protected TableLayoutPanel MainLayout;
        [Description("FormatStyleChanged event")]
        [Category("Behavior")]
        public event RequestHandler FormatStyleChanged;
        /// <summary>
        /// These resource strings are loaded once, when the type is first used. The combo items are
        /// these exact strings, so FormatStyleChanged handlers get one of the first four of them.
        /// </summary>
        internal static string TwoColorScaleText = SpreadResources.ResourceStrings2.GetString("CFAllCellsRuleEditor.TwoColorScale");
        internal static string ThreeColorScaleText = SpreadResources.ResourceStrings2.GetString("CFAllCellsRuleEditor.ThreeColorScale");
        internal static string DataBarText = SpreadResources.ResourceStrings2.GetString("CFAllCellsRuleEditor.DataBar");
        internal static string IconSetText = SpreadResources.ResourceStrings2.GetString("CFAllCellsRuleEditor.IconSet");
        internal static string MainLabelText = SpreadResources.ResourceStrings2.GetString("CFAllCellsRuleEditor.MainLabelText");
        internal static string FormatStyleLabelText = SpreadResources.ResourceStrings2.GetString("CFAllCellsRuleEditor.LabelFormatStyleText");
        internal static string AutoMaxText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.AutoMax");
        internal static string AutoMinText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.AutoMin");
        internal static string FormulaText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.Formula");
        internal static string MaxText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.Max");
        internal static string MinText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.Min");
        internal static string NumberText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.Number");
        internal static string PercentText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.Percent");
        internal static string PercentileText = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.Percentile");
        protected virtual void OnFormatStyleChanged(FormatStyleEventArgs a)
        {
            // The event is raised only when at least one handler is attached.
            if (this.FormatStyleChanged != null)
            {
                FormatStyleChanged(this, a);
            }
        }
        /// <summary>
        /// This constructor never calls InitializeComponent, so every control field stays null on
        /// an instance built with it.
        /// </summary>
        public AllCellsRuleEditor() : base(null) { }
        public AllCellsRuleEditor(ConditionalFormatEditForm a) : base(a)
        {
            // This must run first because it creates the controls that the next lines set up.
            this.InitializeComponent();

            MainLabel.Text = MainLabelText;
            FormatStyleLabel.Text = FormatStyleLabelText;

            // DropDownList blocks typed text, so SelectedItem can only be one of the four added
            // strings, or null when nothing is selected.
            FormatStyleCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            FormatStyleCombo.DrawMode = DrawMode.OwnerDrawFixed;
            FormatStyleCombo.Items.Add(TwoColorScaleText);
            FormatStyleCombo.Items.Add(ThreeColorScaleText);
            FormatStyleCombo.Items.Add(DataBarText);
            FormatStyleCombo.Items.Add(IconSetText);

            // The widest item is measured here to shrink the combo so it fits its longest entry.
            Graphics g = FormatStyleCombo.CreateGraphics();

            float maximum = 0;
            float current = 0;
            foreach (object item in FormatStyleCombo.Items)
            {
                string itemText = FormatStyleCombo.GetItemText(item);
                // With a layout width of 100, longer text wraps, so each measured width stays near
                // 100 at most.
                current = g.MeasureString(itemText, FormatStyleCombo.Font, 100).Width;
                if (maximum < current) maximum = current;
            }

            // Example: the widest item measures 82.3 and the scroll bar is 17 wide. Ceiling(99.3)
            // gives 100, plus 10 makes 110, so a 160-wide combo shrinks to 110. A wider result
            // leaves the width unchanged; the combo is never widened.
            int max = (int)Math.Ceiling(maximum + SystemInformation.VerticalScrollBarWidth) + 10;
            if (max < FormatStyleCombo.Width) FormatStyleCombo.Width = max;

            g.Dispose();

        }

        protected internal bool IsValidValue(ConditionalFormattingValueType a, string b)
        {
            switch (a)
            {
                case ConditionalFormattingValueType.Number:
                case ConditionalFormattingValueType.Percent:
                case ConditionalFormattingValueType.Percentile:
                    try
                    {
                        FarPoint.CalcEngine.CalcConvert.ToDouble(b);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    break;
                case ConditionalFormattingValueType.Formula:
                    if (b == null || b.Length == 0)
                        return false;
                    break;
            }

            return true;
        }

        protected virtual void OnFormatStyleSelectionChanged(object a, System.EventArgs b)
        {
            // When no item is selected, the event carries a null style.
            string selection = (string)FormatStyleCombo.SelectedItem;
            OnFormatStyleChanged(new FormatStyleEventArgs(selection));

        }
        /// <summary>
        /// Any value without a case, including ones outside the listed members, maps to an empty
        /// string.
        /// </summary>
        public static string GetValueTypeText(ConditionalFormattingValueType a)
        {
            switch (a)
            {
                case ConditionalFormattingValueType.AutoMax:
                    return AutoMaxText;
                case ConditionalFormattingValueType.AutoMin:
                    return AutoMinText;
                case ConditionalFormattingValueType.Formula:
                    return FormulaText;
                case ConditionalFormattingValueType.Max:
                    return MaxText;
                case ConditionalFormattingValueType.Min:
                    return MinText;
                case ConditionalFormattingValueType.Number:
                    return NumberText;
                case ConditionalFormattingValueType.Percent:
                    return PercentText;
                case ConditionalFormattingValueType.Percentile:
                    return PercentileText;
                default:
                    return "";
            }
        }
        protected override void Dispose(bool a)
        {
            // The components container is disposed only on an explicit Dispose and only if it was
            // set; base cleanup always follows.
            if (a && (components != null))
                components.Dispose();
            base.Dispose(a);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.FormatStyleCombo = new NameStyleComboBox();
            this.FormatStyleLabel = new Label();
            MainLabel = new Label();
            this.HeaderLayout = new TableLayoutPanel();
            MainLayout = new TableLayoutPanel();
            SuspendLayout();
            MainLayout.SuspendLayout();
            HeaderLayout.SuspendLayout();
            // 
            // cmbFormatStyle
            //
            FormatStyleCombo.FormattingEnabled = true;
            FormatStyleCombo.Name = "cmbFormatStyle";
            FormatStyleCombo.Size = new System.Drawing.Size(160, 23);
            FormatStyleCombo.Dock = DockStyle.Top;
            FormatStyleCombo.TabIndex = 2;
            FormatStyleCombo.SelectedIndexChanged += new EventHandler(OnFormatStyleSelectionChanged);
            // 
            // lblFormatStyle
            // 
            FormatStyleLabel.AutoSize = true;
            FormatStyleLabel.Name = "lblFormatStyle";
            FormatStyleLabel.MinimumSize = new System.Drawing.Size(0, 23);
            FormatStyleLabel.TabIndex = 1;
            FormatStyleLabel.Text = "F&ormat Style:";
            FormatStyleLabel.TextAlign = ContentAlignment.MiddleLeft;
            FormatStyleLabel.Margin = new Padding(0, 3, 3, 3);
            // 
            // lblMainLabel
            // 
            MainLabel.Name = "lblMainLabel";
            MainLabel.AutoSize = true;
            MainLabel.Font = new Font(Font.FontFamily, Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
            MainLabel.MinimumSize = new System.Drawing.Size(0, 23);
            MainLabel.TabIndex = 0;
            MainLabel.Text = "Format all cells based on their values:";
            MainLabel.TextAlign = ContentAlignment.MiddleLeft;
            MainLabel.Margin = new Padding(0, 3, 3, 3);
            // 
            // baseFormHeaderLayout
            // 
            HeaderLayout.Dock = DockStyle.Top;
            HeaderLayout.AutoSize = true;
            HeaderLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            HeaderLayout.ColumnCount = 3;
            HeaderLayout.ColumnStyles.Add(new ColumnStyle());
            HeaderLayout.ColumnStyles.Add(new ColumnStyle());
            HeaderLayout.ColumnStyles.Add(new ColumnStyle());
            HeaderLayout.Controls.Add(MainLabel, 0, 0);
            HeaderLayout.Controls.Add(FormatStyleLabel, 0, 1);
            HeaderLayout.Controls.Add(FormatStyleCombo, 1, 1);
            HeaderLayout.Name = "tblBaseFormHeaderLayout";
            HeaderLayout.RowCount = 2;
            HeaderLayout.RowStyles.Add(new RowStyle());
            HeaderLayout.RowStyles.Add(new RowStyle());
            HeaderLayout.SetColumnSpan(MainLabel, 3);
            HeaderLayout.TabIndex = 99;
            // 
            // tblBaseFormLayout
            // 
            MainLayout.AutoSize = true;
            MainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MainLayout.Dock = DockStyle.Fill;
            MainLayout.ColumnCount = 1;
            MainLayout.ColumnStyles.Add(new ColumnStyle());
            MainLayout.Name = "tblBaseFormMainLayout";
            MainLayout.RowCount = 1;
            MainLayout.Controls.Add(HeaderLayout, 0, 0);
            MainLayout.RowStyles.Add(new RowStyle());
            //
            // CFAllCellsRuleEditor
            //
            Controls.Add(MainLayout);
            Name = "CFAllCellsRuleEditor";
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Dock = DockStyle.Fill;
            HeaderLayout.ResumeLayout(false);
            HeaderLayout.PerformLayout();
            MainLayout.ResumeLayout(false);
            MainLayout.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
