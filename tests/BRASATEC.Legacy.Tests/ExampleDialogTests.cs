using System.Windows.Forms;

using BRASATEC.Data.CBC;
using BRASATEC.Forms.CBC;
using CbcToolsExample;
using Xunit;

namespace BRASATEC.Legacy.Tests
{
    public class ExampleDialogTests
    {
        public static TheoryData<string> Names()
        {
            TheoryData<string> data = new TheoryData<string>();
            foreach (string strName in ExampleForm.DialogNames) data.Add(strName);
            return data;
        }

        [Theory]
        [MemberData(nameof(Names))]
        public void EachDialogOpensFromTheExample(string strName)
        {
            using (Form form = ExampleForm.CreateDialog(strName))
            {
                form.Show();
                System.Windows.Forms.Application.DoEvents();
                Assert.True(form.Visible);
                form.Close();
            }
        }

        [Fact]
        public void DataFileViewKeepsTheResponseTypeChosenAndItsWindowShowsTheDesignAndResponseLayout()
        {
            using (Form form = ExampleForm.CreateDialog("DataFile"))
            {
                form.Show();
                Dialogs.Find<RadioButton>(form, "rdDualCSV").Checked = true;
                Control view = form.Controls[0];
                Assert.True(form.ClientSize.Height >= view.Bottom);

                Dialogs.Find<RadioButton>(form, "rdConstantSum").Checked = true;
                Assert.Equal(ChoiceTaskResponseType.PerConcept, ExampleForm.Data.GetResponseType());
                Assert.False(Dialogs.Find<CheckBox>(form, "ckDualResponseNone").Enabled);

                Dialogs.Find<RadioButton>(form, "rdChoice").Checked = true;
                Assert.Equal(ChoiceTaskResponseType.PerTask, ExampleForm.Data.GetResponseType());
                Assert.True(Dialogs.Find<CheckBox>(form, "ckDualResponseNone").Enabled);
                form.Close();
            }
        }

        [Fact]
        public void AddConstraintBestToWorstConstrainsEveryNeighbouringLevelPair()
        {
            ConstraintInfo constraints = new ConstraintInfo();
            using (AddConstraintForm form = (AddConstraintForm)ExampleForm.CreateDialog("AddConstraint"))
            {
                form.ConstraintInfo = constraints;
                form.Show();
                Dialogs.Find<ListBox>(form, "listBoxSelectAttribute").SelectedIndex = 0;   // Brand: A, B, C
                Dialogs.Find<ListBox>(form, "listBoxSelectOption").SelectedIndex = 0;      // best-to-worst
                Dialogs.Find<Button>(form, "btSave").PerformClick();
            }

            Assert.Equal(2, constraints.GetConstraintCount());
            int iAtt = -1, iLev1 = -1, iLev2 = -1;
            constraints.GetLevelConstraint(1, ref iAtt, ref iLev1, ref iLev2);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { iAtt, iLev1, iLev2 });
            Assert.Equal(3, ((LevelConstraint)constraints[1]).Level2);   // stored one-based
        }

        [Fact]
        public void ConstraintViewListsEachConstraintAtItsOwnPositionEvenWithAnUnknownComparator()
        {
            ConstraintInfo constraints = new ConstraintInfo();
            constraints.AddTwoLinearsConstraint(0, (ConstraintComparator)2, 1);
            constraints.AddLinearZeroConstraint(1, ConstraintComparator.LessThan);
            using (ConstraintView view = new ConstraintView { AttributeInfo = ExampleForm.Attributes, ConstraintInfo = constraints })
            {
                ListBox list = Dialogs.Find<ListBox>(view, "listBoxConstraints");
                // Remove deletes the constraint at each selected list position.
                Assert.Equal(2, list.Items.Count);
                Assert.EndsWith("should be less than zero", (string)list.Items[1]);
            }
        }
    }
}
