/*
 * Builds the program's real WinForms windows and drives them the way a user's edits would. Private
 * handlers and fields are reached by reflection, so these tests depend on those member names.
 * Study supplies the choice file and a project for each test and is disposed afterwards, along
 * with the form. Forms that need handles are shown before they are initialized.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Tests.Support;
using BRASATEC.Desktop.WinForms.Application.Csv;
using BRASATEC.Desktop.WinForms.Mbc.App;
using BRASATEC.Desktop.WinForms.Mbc.Data;
using BRASATEC.Desktop.WinForms.Mbc.Models;
using BRASATEC.Desktop.WinForms.Mbc.Simulation;
using Xunit;
using WinFormsCore = BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.Tests
{
    /// <summary>
    /// The jobs of the program's windows: the main window with its project view, the data editor
    /// and the settings. Windows are made, so these run under xvfb-run -a.
    /// </summary>
    public class AppJobTests
    {
        [Fact]
        public void MainWindowStopsAtTheGridLicenceOfItsCountsView()
        {
            // The project view (made through new TProjectView()) holds the counts view, whose report grid is the licensed grid control;
            // with no grid licence installed the main window is refused, so no job from it runs.
            var app = new MbcApplication();

            // MainForm is built through reflection, so the licence failure arrives wrapped in
            // TargetInvocationException.
            var refused = Assert.Throws<TargetInvocationException>(() => app.MainForm);
            Assert.IsType<LicenseException>(refused.InnerException);
        }

        [Fact]
        public void DataEditorLoadsTheChoiceFileUnderItsHeader()
        {
            using (var study = new Study())
            using (var editor = new CsvEditor())
            {
                // The invariant culture matches the comma-separated file.
                Assert.True(editor.LoadFile(study.DataFile, CultureInfo.InvariantCulture, CancellationToken.None));

                var grid = editor.Controls.OfType<DataGridView>().Single();
                // Column names come from the file's header row.
                Assert.Equal(new[] { "ID", "Price", "Brand", "Buy" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                // The placeholder new row is excluded, leaving the six data rows.
                Assert.Equal(6, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            }
        }

        [Fact]
        public void NettedVariableFormRenamesAVariable()
        {
            using (var study = new Study())
            using (var form = new NettedVariableForm())
            {
                var project = study.CreateProject();
                project.NettedVariableManager.AddVariable(new NettedVariable { Label = "Any" });
                // The project is saved before the rename, so IsDirty can only come from the rename
                // itself.
                project.SaveAs(Path.Combine(study.Folder, "netted.mbc"));
                form.Initialize(project.VariableInfo, project.NettedVariableManager);

                // This calls the handler that runs after an item's label is edited, for item 0
                // with the new text; the sender is not used.
                typeof(NettedVariableForm).GetMethod("lvVariables_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { null, new LabelEditEventArgs(0, "Either") });

                Assert.Equal(new[] { "Either" }, project.NettedVariableManager.VariableLabels);
                Assert.True(project.IsDirty);
            }
        }

        [Fact]
        public void NettedVariableFormListsARenamedVariableUnderItsTrimmedLabel()
        {
            using (var study = new Study())
            using (var form = new NettedVariableForm())
            {
                var project = study.CreateProject();
                project.NettedVariableManager.AddVariable(new NettedVariable { Label = "Any" });
                form.Initialize(project.VariableInfo, project.NettedVariableManager);

                // The padded label checks that both the stored label and the list item are
                // trimmed.
                typeof(NettedVariableForm).GetMethod("lvVariables_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { null, new LabelEditEventArgs(0, " Either ") });

                var list = (ListView)typeof(NettedVariableForm).GetField("lvVariables", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal(new[] { "Either" }, project.NettedVariableManager.VariableLabels);
                Assert.Equal("Either", list.Items[0].Text);
            }
        }

        [Fact]
        public void ScenarioGridTakesAValueOrACategoryLabelForACategoricalVariable()
        {
            using (var study = new Study())
            using (var form = new Form())
            {
                var project = study.CreateProject();
                var scenario = new MBCScenario { Label = "Scenario1", Option = new ScenarioOption(3) };
                scenario.Option.Variables[Study.Price].Value = "20";
                project.ScenarioManager.AddScenario(scenario);
                var view = new ScenarioView();
                form.Controls.Add(view);
                // Shown before Initialize so the controls have handles when the grid is filled.
                form.Show();
                view.Initialize(false, scenario, project.ScenarioManager, project.VariableInfo, project.NettedVariableManager,
                    project.DemographicData, project.UtilityManager, null);
                var grid = (MBCScenarioSpecGrid)typeof(ScenarioView).GetField("gridMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
                var cellValueChanged = typeof(MBCScenarioSpecGrid).GetMethod("gridOptions_CellValueChanged", BindingFlags.NonPublic | BindingFlags.Instance);

                // What the grid raises when an entry in the Price cell is committed.
                grid[Study.Price] = "30";
                // Column 1 is the value column, and the row index is the variable's index, Price.
                cellValueChanged.Invoke(grid, new object[] { null, new DataGridViewCellEventArgs(1, Study.Price) });
                Assert.Equal("30", scenario.Option.Variables[Study.Price].Value);

                // A category label is taken as well: "Category 1" maps back to the first
                // category's value, 10.
                grid[Study.Price] = "Category 1";
                cellValueChanged.Invoke(grid, new object[] { null, new DataGridViewCellEventArgs(1, Study.Price) });
                Assert.Equal("10", scenario.Option.Variables[Study.Price].Value);
            }
        }

        [Fact]
        public void PastedTypesAndValuesReachTheVariableTable()
        {
            using (var study = new Study())
            using (var form = new Form())
            {
                var project = study.CreateProject();
                var view = new VariableInfoView();
                form.Controls.Add(view);
                form.Show();
                view.Initialize(project.VariableInfo, CultureInfo.InvariantCulture);
                var grids = new[] { "gridVariables", "gridCategories" }.Select(n => (WinFormsCore.DataGridView)typeof(VariableInfoView).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view)).ToArray();

                // Selecting Price's row shows its categories in the second grid; the paste starts
                // at that grid's column 1, row 0.
                grids[0].CurrentCell = grids[0][0, Study.Price];
                grids[1].CurrentCell = grids[1][1, 0];
                // Three lines fill three categories; "abc" is not a number, so the second category
                // keeps its value of 20.
                grids[1].PasteText("12.5\nabc\n35");
                // Column 1 of the variables grid holds the type, here pasted as text for Brand.
                grids[0].CurrentCell = grids[0][1, Study.Brand];
                grids[0].PasteText("Independent (Continuous)");

                Assert.Equal(new[] { 12.5, 20, 35 }, project.VariableInfo.GetVariableCategoryValues(Study.Price));
                Assert.Equal(MbcVariableType.IndependentContinuous, project.VariableInfo.GetVariableType(Study.Brand));
            }
        }

        [Fact]
        public void ImportModelSpecificationsDialogIsMadeWithItsIntro()
        {
            // The project view's model import makes this dialog first.
            using (var form = new ImportModelSpecificationsForm())
            {
                // The dialog carries exactly one label, and its text is filled in.
                Assert.NotEmpty(form.Controls.OfType<Label>().Single().Text);
            }
        }
    }
}
