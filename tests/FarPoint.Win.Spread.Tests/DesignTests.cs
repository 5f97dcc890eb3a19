using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design.Wizard;
using Xunit;

public class DesignTests
{
    // Run under xvfb-run -a. The wizard's own pages need the licensed grid; its controller and
    // dialog are driven here over two plain pages: Next moves on, Finish closes with OK.
    [Fact]
    public void WizardStepsThroughItsPagesAndFinishes()
    {
        var first = new WizardPage { StepName = "First" };
        var second = new WizardPage { StepName = "Second" };
        var data = new WizardData();
        data.Steps.Add(first);
        data.Steps.Add(second);
        var dialog = new WizardDialog();
        var controller = new WizardController { Dialog = dialog, Data = data };
        bool backOnFirst = true, secondShown = false, nextOnLast = true;
        dialog.Shown += (s, e) =>
        {
            backOnFirst = Find(dialog, "backButton").Enabled;
            Find(dialog, "nextButton").PerformClick();
            secondShown = second.Visible && !first.Visible;
            nextOnLast = Find(dialog, "nextButton").Enabled;
            Find(dialog, "finishButton").PerformClick();
        };

        Assert.True(controller.ShowWizard(-1));
        Assert.False(backOnFirst);
        Assert.True(secondShown);
        Assert.False(nextOnLast);
        Assert.Equal(1, data.ActiveStepIndex);
        dialog.Dispose();
    }

    private static Button Find(Form form, string name)
    {
        return (Button)form.Controls.Find(name, true)[0];
    }

    // The column footer as the designer writes it into the form's code.
    [Fact]
    public void AShownFooterIsWrittenByTheDesignerAndAHiddenOneIsNot()
    {
        var sheet = new SheetView();
        PropertyDescriptor visible = TypeDescriptor.GetProperties(sheet.ColumnFooter)["Visible"];
        Assert.False(visible.ShouldSerializeValue(sheet.ColumnFooter));

        sheet.ColumnFooter.Visible = true;
        Assert.True(visible.ShouldSerializeValue(sheet.ColumnFooter));
    }
}
