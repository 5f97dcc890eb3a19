/*
 * Hosts `CellStyleCollectionEditor` in a resizable dialog. The `Items` property passes straight
 * through to the hosted control, so callers get and set styles on the form as if on the editor.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;

internal class CellStyleCollectionEditorForm : DialogFormBase, ICollectionHost<AppearanceStyleInfo>
{
    public CellStyleCollectionEditorForm(ServiceContainer serviceContainer)
        : base(serviceContainer)
    {
        SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        Content = new CellStyleCollectionEditor(serviceContainer);
        // Taken after Content is set, so the dialog cannot shrink below its starting size.
        MinimumSize = Size;
        Content.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    }
    public override void LocalizeText()
    {
        // Sets the title before the base class localizes the rest of the dialog.
        Text = SpreadResources.ResourceStrings2.GetString("CombinedCellStyleEditorForm:Text");
        base.LocalizeText();
    }
    /// <summary>
    /// Returns a fixed help keyword for this dialog.
    /// </summary>
    protected override string GetHelpKeyword()
    {
        return "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_CellStyleCollectionEditor_v70";
    }
    #region Public property############################
    public Collection<AppearanceStyleInfo> Items
    {
        get
        {
            return (this.Content as ICollectionHost<AppearanceStyleInfo>).Items;
        }
        set
        {
            (this.Content as ICollectionHost<AppearanceStyleInfo>).Items = value;
        }
    }
    #endregion
}
