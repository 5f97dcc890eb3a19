/*
 * Dialog that hosts a ConditionalFormattingRuleEditor as its content and exposes that editor's
 * item collection as its own, so a collection editor can read and replace the items through this
 * form.
 */
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.ObjectModel;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;

class ConditionalStyleEditorForm : DialogFormBase, ICollectionHost<ConditionalStyleItem>
{
	public Collection<ConditionalStyleItem> Items
	{
		get { return (Content as ICollectionHost<ConditionalStyleItem>).Items; }
		set { (Content as ICollectionHost<ConditionalStyleItem>).Items = value; }
	}

	public ConditionalStyleEditorForm(ServiceContainer a)
		: base(a)
	{
		this.SizeGripStyle = SizeGripStyle.Show;
		this.FormBorderStyle = FormBorderStyle.Sizable;
		Content = new ConditionalFormattingRuleEditor(a);
		// Read after Content is set, because assigning Content fits the client size to the editor;
		// the resizable form then cannot shrink below that fitted size.
		this.MinimumSize = this.Size;
		Content.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
	}

	public override void LocalizeText()
	{
		this.Text = SpreadResources.ResourceStrings2.GetString("ConditionalCellStyleEditorForm:Text");
		base.LocalizeText();
	}

	protected override string GetHelpKeyword()
	{
		return "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_ConditionalFormattingRuleEditor_v70";
	}
}
