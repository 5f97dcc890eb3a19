/*
 * Drives HB alpha-matrix views and the interaction dialog as a user would. Each view is placed on
 * a shown form, child controls are found by name with Dialogs.Find, and changes are made through
 * clicks, checks and value settings. Each test then checks the data object behind the view.
 */
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data.HierarchicalBayes;
using BRASATEC.Forms;
using BRASATEC.Forms.Controls;
using CbcToolsExample;
using Xunit;

namespace BRASATEC.Legacy.Tests
{
    public class AlphaMatrixAndInteractionTests
    {
        /// <summary>
        /// Hosts the view on a new form and shows it. The caller disposes the returned form with
        /// using, which also disposes the view.
        /// </summary>
        private static Form Show(Control view)
        {
            Form form = new Form();
            form.Controls.Add(view);
            form.Show();
            return form;
        }

        [Fact]
        public void AlphaMatrixViewSetsACustomPriorOfTheSizesAskedFor()
        {
            ExampleAlphaMatrix info = new ExampleAlphaMatrix();
            AlphaMatrixView view = new AlphaMatrixView { AlphaMatrixInfo = info };
            using (Show(view))
            {
                // The prior means grid starts disabled and only becomes usable once custom prior
                // is chosen.
                Control means = Dialogs.Find<MatrixView>(view, "viewPriorAlphaMeans");
                Assert.False(means.Enabled);
                // The custom prior panel holds one radio button; clicking it must switch the info
                // object to CustomPrior and enable the means grid.
                Dialogs.Find<RadioPanel>(view, "rdpCustomPriorAlpha").Controls.OfType<RadioButton>().Single().PerformClick();
                Assert.Equal(AlphaMatrixTypes.CustomPrior, info.GetAlphaMatrixType());
                Assert.True(means.Enabled);

                Dialogs.Find<NumericUpDown>(means, "nudColumns").Value = 4;
                Dialogs.Find<NumericUpDown>(Dialogs.Find<SquareMatrixView>(view, "viewPriorAlphaVariances"), "nudColumns").Value = 2;
            }
            // Read after the form is gone: the resized grids have left 4 zero means and a 2 by 2
            // identity variance matrix in the info object.
            Assert.Equal(new double[4], info.GetCustomPriorAlphaMeans());
            Assert.Equal(new double[,] { { 1, 0 }, { 0, 1 } }, info.GetCustomPriorAlphaVariances());
        }

        [Fact]
        public void SimpleAlphaMatrixViewSwitchesCovariatesOnAndOff()
        {
            ExampleAlphaMatrix info = new ExampleAlphaMatrix();
            SimpleAlphaMatrixView view = new SimpleAlphaMatrixView();
            view.Initialize(info);
            using (Show(view))
            {
                CheckBox check = Dialogs.Find<CheckBoxPanel>(view, "rdpCovariates").Controls.OfType<CheckBox>().Single();
                // Checking the box selects covariates and unchecking it returns the type to None.
                check.Checked = true;
                Assert.Equal(AlphaMatrixTypes.Covariates, info.GetAlphaMatrixType());
                check.Checked = false;
                Assert.Equal(AlphaMatrixTypes.None, info.GetAlphaMatrixType());
            }
        }

        [Fact]
        public void InteractionFormAddsAnInteractionOnlyOnce()
        {
            ExampleAttributes attributes = new ExampleAttributes();
            using (InteractionForm form = new InteractionForm())
            {
                form.SetAddMode(attributes);
                form.Show();
                Dialogs.Find<ListBox>(form, "lbAtt1").SelectedIndex = 0;   // Brand, 3 levels part worth
                Dialogs.Find<ListBox>(form, "lbAtt2").SelectedIndex = 1;   // Price, linear
                Assert.Equal("This interaction will create 2 interaction term(s).", Dialogs.Find<Label>(form, "lblSummary").Text);
                // Clicking OK must store exactly one interaction, between attribute 0 and
                // attribute 1.
                Dialogs.Find<Button>(form, "btOK").PerformClick();
            }
            Assert.Equal(new[] { 0, 1 }, new[] { attributes.Interactions.Single().Attribute1, attributes.Interactions.Single().Attribute2 });

            using (InteractionForm form = new InteractionForm())
            {
                form.SetAddMode(attributes);
                form.Show();
                // The same pair is chosen in reverse order, and OK must be disabled because that
                // interaction already exists.
                Dialogs.Find<ListBox>(form, "lbAtt1").SelectedIndex = 1;
                Dialogs.Find<ListBox>(form, "lbAtt2").SelectedIndex = 0;
                Assert.False(Dialogs.Find<Button>(form, "btOK").Enabled);
            }
        }
    }
}
