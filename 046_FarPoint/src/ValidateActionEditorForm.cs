/*
 * Editor for a collection of validation actions, whose property grid is sited on the supplied
 * service container.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;

internal class ValidateActionEditorForm : CollectionEditorForm<ValidateActionBase>
{
    public ValidateActionEditorForm(ServiceContainer serviceContainer) : base(null, new ValidateActionTypeProvider(), serviceContainer)
    {
        ServiceContainerSite siteService = new ServiceContainerSite(serviceContainer);
        this.GridSite = siteService;
    }
    /// <summary>
    /// Lets several actions be selected and edited together.
    /// </summary>
    protected override bool IsMultiSelect()
    {
        return true;
    }
    protected override FormStartPosition GetStartPosition()
    {
        return FormStartPosition.WindowsDefaultLocation;
    }
}
