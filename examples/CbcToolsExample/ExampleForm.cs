/*
 * Opens each CBC tool against one example study. The static fields build that study once, the
 * constructor lays out one button per entry of DialogNames, and a click runs Open, which gets a
 * window from CreateDialog, hooks its report event where it has one, shows it modally and disposes
 * it. CreateDialog returns a dialog form as it is, or wraps a view control in a plain form through
 * Host.
 */
using System;
using System.Windows.Forms;

using BRASATEC.Data.CBC;
using BRASATEC.Forms;
using BRASATEC.Forms.CBC;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms.Controls.CBC;

namespace CbcToolsExample
{
    /// <summary>
    /// One button per CBC tool dialog or view; each opens it for the example study. The study's
    /// constraints start with "Fast preferred over Slow" and "Price less than zero".
    /// </summary>
    public class ExampleForm : Form
    {
        /// <summary>
        /// Each name is both a button caption and a case in CreateDialog; a name with no case
        /// throws when its button is clicked.
        /// </summary>
        public static readonly string[] DialogNames =
            { "ChoToChs", "ChoToCsv", "TieDraws", "AddConstraint", "Constraints", "DataFile", "TaskFilter", "SingleCsv", "DualCsv",
              "AlphaMatrix", "SimpleAlphaMatrix", "Interaction" };

        /// <summary>
        /// Static, so every window opened from here is handed the same objects, and what one dialog
        /// changes in them is there for the next.
        /// </summary>
        public static readonly ExampleAttributes Attributes = new ExampleAttributes();
        public static readonly ConstraintInfo Constraints = new ConstraintInfo();
        public static readonly CBCData Data = new CBCData();
        public static readonly ExampleAlphaMatrix AlphaMatrix = new ExampleAlphaMatrix();

        static ExampleForm()
        {
            Constraints.AddLevelConstraint(2, 1, 0);
            Constraints.AddLinearZeroConstraint(1, ConstraintComparator.LessThan);
            // Two random tasks and a fixed holdout task make up the task list that the DataFile
            // and TaskFilter views are given.
            Data.TaskList = new[]
            {
                new CBCData.ChoiceTaskListItem("Task 1", ChoiceTaskType.Random, true),
                new CBCData.ChoiceTaskListItem("Task 2", ChoiceTaskType.Random, true),
                new CBCData.ChoiceTaskListItem("Holdout", ChoiceTaskType.Fixed, false)
            };
        }

        public ExampleForm()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            foreach (string strName in DialogNames)
            {
                Button button = new Button { Text = strName, Width = 160 };
                // Since C# 5 the foreach variable is new on each pass, so each lambda keeps its
                // own name.
                button.Click += (s, e) => Open(strName);
                panel.Controls.Add(button);
            }
            Controls.Add(panel);
            // One column: each button with its margins is 29 pixels high.
            ClientSize = new System.Drawing.Size(180, DialogNames.Length * 29 + 6);
            Text = "CBC tools";
        }

        /// <summary>
        /// Creates the named dialog, or a form hosting the named view, for the example study.
        /// </summary>
        public static Form CreateDialog(string strName)
        {
            switch (strName)
            {
                case "ChoToChs": return new ChoToChsConverterForm();
                case "ChoToCsv": return new ChoToCSVConverterForm();
                case "TieDraws": return new TieDrawsForm { ConstraintInfo = Constraints };
                case "AddConstraint": return new AddConstraintForm { AttributeInfo = Attributes, ConstraintInfo = Constraints };
                case "Constraints": return Host(strName, new ConstraintView { AttributeInfo = Attributes, ConstraintInfo = Constraints });
                case "DataFile":
                    CBCDataFileView dataFile = new CBCDataFileView { DataInfo = Data };
                    Form dataHost = Host(strName, dataFile);
                    // The view grows and shrinks with the file layout chosen: the window follows it.
                    dataFile.HeightChanged += (sender, iNumPixels) => dataHost.Height += iNumPixels;
                    return dataHost;
                case "TaskFilter": return Host(strName, new TaskFilterView { TaskInfo = Data });
                case "SingleCsv": return Host(strName, new SingleCSVFileView());
                case "DualCsv": return Host(strName, new DualCSVFileView());
                case "AlphaMatrix": return Host(strName, new AlphaMatrixView { AlphaMatrixInfo = AlphaMatrix });
                case "SimpleAlphaMatrix":
                    SimpleAlphaMatrixView simple = new SimpleAlphaMatrixView();
                    simple.Initialize(AlphaMatrix);
                    return Host(strName, simple);
                case "Interaction":
                    InteractionForm interaction = new InteractionForm();
                    // Returned without Host since it is a form already; SetAddMode hands it the
                    // example attributes before it is shown.
                    interaction.SetAddMode(Attributes);
                    return interaction;
                default: throw new ArgumentException("Unknown dialog " + strName);
            }
        }

        /// <summary>
        /// Leaves a 12-pixel margin on every side: a 300 × 200 view gets a 324 × 224 client area.
        /// The size is read once, so a view that grows later needs the form resized for it, as the
        /// DataFile case does.
        /// </summary>
        private static Form Host(string strName, Control view)
        {
            Form form = new Form { Text = strName, ClientSize = new System.Drawing.Size(view.Width + 24, view.Height + 24) };
            view.Location = new System.Drawing.Point(12, 12);
            form.Controls.Add(view);
            return form;
        }

        private void Open(string strName)
        {
            // using disposes the window, and with it any hosted view, once ShowDialog returns.
            using (Form dialog = CreateDialog(strName))
            {
                // Only these three windows get ReportToUser hooked; their messages reach Report
                // while the dialog is open.
                if (dialog is ChoToChsConverterForm) ((ChoToChsConverterForm)dialog).ReportToUser += Report;
                if (dialog is ChoToCSVConverterForm) ((ChoToCSVConverterForm)dialog).ReportToUser += Report;
                if (dialog is TieDrawsForm) ((TieDrawsForm)dialog).ReportToUser += Report;
                dialog.ShowDialog(this);
            }
        }

        private void Report(string strReport)
        {
            // Shown over this form, with its title "CBC tools" as caption.
            MessageBox.Show(this, strReport, Text);
        }
    }
}
