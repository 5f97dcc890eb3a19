/*
 * Holds the controls and working state of a Windows Forms spreadsheet designer window, and
 * releases them when the window is disposed. The fields form a menu bar, four tool strips
 * (general, style, cell type and formula), a status strip, two context menus, a property grid, a
 * browser control and a web-based preview designer. After those come the fields that tie editing
 * together: the edited RalraNo, a designer object, a command UI manager, and bookkeeping for the
 * formula bar and property grid. Disposal runs in a fixed order: the component container, then
 * every owned form, then the preview designer's server, and only then the base form teardown.
 */
namespace FarPoint.Web.Spread.Design4
{
	using FarPoint.CalcEngine;
    using FarPoint.Web.Spread.Design4.Editor;
    using FarPoint.Web.Spread;
    using FarPoint.Web.Spread.Design;
    using FarPoint.Web.Spread.Model;
    using System.ComponentModel;
    using System.Web;
    using System.Windows.Forms;

    public partial class DesignerForm : Form
	{
		#region Fields

		private const string TITLE = "FarPoint Spread for ASP.NET - Spread Designer";
		private const string TITLE_SHORT = "FarPoint Spread Designer";
		/// <summary>
		/// Container for non-control components. Dispose releases it first and checks it for null
		/// before doing so.
		/// </summary>
		private IContainer components;
		/// <summary>
		/// First of four ToolStrip fields: styleToolStrip, generalToolStrip, cellTypeToolStrip and
		/// formulaToolStrip. Many actions are declared up to three times, as a tool strip button, a
		/// menu item and a context* menu item; cut, for example, has toolStripButtonCut,
		/// cutToolStripMenuItem and contextCut.
		/// </summary>
		private ToolStrip styleToolStrip;
		private ToolStripContainer toolStripContainer1;
		private SplitContainer splitContainer1;
		private Panel panel1;
		private FpWebBrowser fpWebBrowser1;
		private PropertyGrid propertyGrid1;
		private ComboBox comboBox1;
		private ToolStripButton fontButton;
		private ToolStripButton backColorButton;
		private ToolStripButton foreColorButton;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton boldButton;
		private ToolStripButton italicButton;
		private ToolStripButton underlineButton;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton hAlignLeftButton;
		private ToolStripButton hAlignCenterButton;
		private ToolStripButton hAlignRightButton;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton borderButton;
		private ToolStripButton spanButton;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStrip generalToolStrip;
		private ToolStripButton newButton;
		private ToolStripButton openButton;
		private ToolStripButton saveButton;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private ToolStripButton applyButton;
		private ToolStripButton columnHeaderButton;
		private ToolStripButton multiRowButton;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripSeparator toolStripSeparator9;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStrip cellTypeToolStrip;
		private ToolStripButton sheetSkinButton;
		/// <summary>
		/// Cell-type toolbar buttons: nineteen named cell types plus a clear entry. The cell-type
		/// menu items and the context* cell-type items declare the same nineteen types plus a clear
		/// entry, so the three sets match one to one by type name.
		/// </summary>
		private ToolStripButton toolStripButtonClearCellType;
		private ToolStripButton toolStripButtonTextCellType;
		private ToolStripButton toolStripButtonButtonCellType;
		private ToolStripButton toolStripButtonCheckBoxCellType;
		private ToolStripButton toolStripButtonGeneralCellType;
		private ToolStripButton toolStripButtonHyperLinkCellType;
		private ToolStripButton toolStripButtonImageCellType;
		private ToolStripButton toolStripButtonLabelCellType;
		private ToolStripButton toolStripButtonListBoxCellType;
		private ToolStripButton toolStripButtonMultiColumnComboBoxCellType;
		private ToolStripButton toolStripButtonRadioButtonListCellType;
		private ToolStripButton toolStripButtonComboBoxCellType;
		private ToolStripButton toolStripButtonCurrencyCellType;
		private ToolStripButton toolStripButtonDateTimeCellType;
		private ToolStripButton toolStripButtonDoubleCellType;
		private ToolStripButton toolStripButtonEmptyCellType;
		private ToolStripButton toolStripButtonPercentCellType;
		private ToolStripButton toolStripButtonRegExpCellType;
		private ToolStripButton toolStripButtonTagCloudCellType;
		private ToolStripButton toolStripButtonIntegerCellType;
		private ImageList imageListCellTypes;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem openToolStripMenuItem;
		private ToolStripMenuItem saveToolStripMenuItem;
		private ToolStripMenuItem editToolStripMenuItem;
		private ToolStripMenuItem viewToolStripMenuItem;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripMenuItem exitToolStripMenuItem;
		private ToolStripMenuItem formatToolStripMenuItem;
		private ToolStripMenuItem cellsToolStripMenuItem;
		private ToolStripMenuItem cellTypesToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem3;
		private ToolStripMenuItem spanToolStripMenuItem;
		private ToolStripMenuItem lockToolStripMenuItem;
		private ToolStripMenuItem bordersToolStripMenuItem;
		private ToolStripMenuItem sheetsToolStripMenuItem;
		private ToolStripMenuItem sheetSettingsToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem4;
		private ToolStripMenuItem addSheetToolStripMenuItem;
		private ToolStripMenuItem deleteSheetToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem5;
		private ToolStripMenuItem ralraNoToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem freezeFrameToolStripMenuItem;
		private ToolStripMenuItem unFreezeFrameToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripMenuItem styleEditorToolStripMenuItem;
		private ToolStripMenuItem skinToolStripMenuItem;
		private ToolStripMenuItem spreadSettingsToolStripMenuItem;
		private ToolStripMenuItem namedStyleEditorToolStripMenuItem;
		/// <summary>
		/// Cell-type menu items. They are declared in a different order from the toolbar buttons,
		/// so match entries by type name, not by position.
		/// </summary>
		private ToolStripMenuItem buttonToolStripMenuItem;
		private ToolStripMenuItem checkBoxToolStripMenuItem;
		private ToolStripMenuItem comboBoxToolStripMenuItem;
		private ToolStripMenuItem dateTimeToolStripMenuItem;
		private ToolStripMenuItem doubleToolStripMenuItem;
		private ToolStripMenuItem emptyToolStripMenuItem;
		private ToolStripMenuItem generalToolStripMenuItem;
		private ToolStripMenuItem hyperLinkToolStripMenuItem;
		private ToolStripMenuItem imageToolStripMenuItem;
		private ToolStripMenuItem integerToolStripMenuItem;
		private ToolStripMenuItem labelToolStripMenuItem;
		private ToolStripMenuItem listBoxToolStripMenuItem;
		private ToolStripMenuItem multiColumnComboBoxToolStripMenuItem;
		private ToolStripMenuItem percentToolStripMenuItem;
		private ToolStripMenuItem radioButtonListToolStripMenuItem;
		private ToolStripMenuItem regExpToolStripMenuItem;
		private ToolStripMenuItem textToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem6;
		private ToolStripMenuItem clearCellTypeToolStripMenuItem;
		private ToolStripMenuItem tagCloudToolStripMenuItem;
		private ToolStripMenuItem currencyToolStripMenuItem;
		private ToolStripButton toolStripButtonLock;
		private ToolStripButton hAlignJustifyButton;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripMenuItem rowTemplateEditorToolStripMenuItem;
		private ToolStripButton toolStripButtonVAlignTop;
		private ToolStripButton toolStripButtonVAlignMiddle;
		private ToolStripButton toolStripButtonVAlignBottom;
		private ToolStripMenuItem openToolStripMenuItem1;
		private ToolStripMenuItem saveAsToolStripMenuItem;
		private ToolStripMenuItem applyToolStripMenuItem;
		private ToolStripMenuItem applyAndExitToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem7;
		private ToolStripMenuItem resetToolStripMenuItem;
		private ToolStripMenuItem printToolStripMenuItem;
		private ToolStripMenuItem printPdfToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem8;
		private ToolStripMenuItem preferencesToolStripMenuItem;
		private ToolStripMenuItem doubleClickToHideToolbarsToolStripMenuItem;
		private ToolStripMenuItem autoLaunchDesignerToolStripMenuItem;
		private ToolStripMenuItem showStartUpScreenToolStripMenuItem;
		private ToolStripMenuItem clearRecentFileListToolStripMenuItem;
		private ToolStripMenuItem cutToolStripMenuItem;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem pasteToolStripMenuItem;
		private ToolStripMenuItem clearToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem findToolStripMenuItem;
        /// <summary>
        /// The generalVisible, cellTypeVisible and styleVisible items match three of the four tool
        /// strips by name; the formula strip's counterpart is formulaBarToolStripMenuItem.
        /// </summary>
        private ToolStripMenuItem toolbarsToolStripMenuItem;
        private ToolStripMenuItem formulaBarToolStripMenuItem;
        private ToolStripMenuItem statusBarToolStripMenuItem;
        private ToolStripMenuItem generalVisibleToolStripMenuItem;
        private ToolStripMenuItem cellTypeVisibleToolStripMenuItem;
        private ToolStripMenuItem styleVisibleToolStripMenuItem;
        private ToolStripMenuItem propertyGridToolStripMenuItem;
        private ToolStripButton toolStripButtonPrint;
        private ToolStripButton toolStripButtonPrintPdf;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripButton toolStripButtonCut;
        private ToolStripButton toolStripButtonCopy;
        private ToolStripButton toolStripButtonPaste;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripButton toolStripButtonHelp;
        private ToolStripMenuItem getHelpToolStripMenuItem;
        private ToolStripMenuItem headerEditorToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripButton refreshButton;
        /// <summary>
        /// Dispose calls Server.Stop on this field without a null check. It and its Server must
        /// therefore be set before the form is disposed with disposing true; otherwise disposal
        /// throws NullReferenceException before base.Dispose can run.
        /// </summary>
        private WebBasedDesigner webBasedDesigner1;
        private MinablePanel minablePanel1;
        private ToolStrip formulaToolStrip;
        private ToolStripButton applyValueButton;
        private ToolStripButton cancelValueButton;
        private ToolStripButton formulaButton;
        /// <summary>
        /// Despite its Button-style name, this is a ToolStripTextBox, so it holds editable text
        /// rather than acting as a click target.
        /// </summary>
        private ToolStripTextBox cellRefButton;
        private ToolStripButton columnsButton;
        private ToolStripButton altRowButton;
        /// <summary>
        /// contextMenuStrip1 and contextMenuStrip2 are the two context menus; the context* item
        /// fields follow each of them.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem contextCellType;
        private ToolStripMenuItem contextButtonCellType;
        private ToolStripMenuItem contextCheckBoxCellType;
        private ToolStripMenuItem contextComboBoxCellType;
        private ToolStripMenuItem contextCurrencyCellType;
        private ToolStripMenuItem contextDateTimeCellType;
        private ToolStripMenuItem contextDoubleCellType;
        private ToolStripMenuItem contextEmptyCellType;
        private ToolStripMenuItem contextGeneralCellType;
        private ToolStripMenuItem contextHyperLinkCellType;
        private ToolStripMenuItem contextImageCellType;
        private ToolStripMenuItem contextIntegerCellType;
        private ToolStripMenuItem contextLabelCellType;
        private ToolStripMenuItem contextListBoxCellType;
        private ToolStripMenuItem contextMultiColumnComboBoxCellType;
        private ToolStripMenuItem contextPercentCellType;
        private ToolStripMenuItem contextRadioButtonListCellType;
        private ToolStripMenuItem contextRegExpCellType;
        private ToolStripMenuItem contextTagCloudCellType;
        private ToolStripMenuItem contextTextCellType;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem contextClearCellType;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripMenuItem contextSpan;
        private ToolStripMenuItem contextLock;
        private ToolStripMenuItem contextBorders;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem contextSpreadSettings;
        private ToolStripMenuItem contextSheetSettings;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem contextHeaders;
        private ToolStripMenuItem contextColumns;
        private ToolStripMenuItem contextRowTemplate;
        private ToolStripMenuItem contextAltRow;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripMenuItem contextSheetSkin;
        private ToolStripMenuItem contextNamedStyle;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripMenuItem contextInsert;
        private ToolStripMenuItem contextDelete;
        private ToolStripSeparator toolStripSeparator19;
        private ToolStripMenuItem contextCut;
        private ToolStripMenuItem contextCopy;
        private ToolStripMenuItem contextPaste;
        private ToolStripMenuItem contextClear;
        private ToolStripButton toolStripButtonPrintPreview;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripMenuItem printPreviewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripMenuItem moreSettingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripButton sizeModeButton;
        private ToolStripSeparator toolStripSeparator22;
		/// <summary>
		/// This holds the RalraNo instance that the designer edits. It is distinct from the
		/// preview hosted in webBasedDesigner1.
		/// </summary>
		private RalraNo _externalSpread;
		/// <summary>
		/// Written with its full namespace so the field's type is always the one in
		/// FarPoint.Web.Spread.Design. This holds even though the Design4, Design and Spread
		/// namespaces are all in scope and could otherwise make a short name ambiguous.
		/// </summary>
		private FarPoint.Web.Spread.Design.SpreadDesigner _spreadDesigner;
		private CommandUIManager _uiManager;

		/// <summary>
		/// Formula-bar and property-grid state starts at its defaults: the int is 0, the two bool
		/// flags are false, and _formulaEditor and _formulaTargetCell are null. Anything reading
		/// these before they are first assigned sees those values.
		/// </summary>
		private int _propertyGridWidth;
		/// <summary>
		/// Being readonly, this can only be assigned in an initializer or a constructor. The text
		/// box instance is therefore fixed for the form's lifetime, though its text can still
		/// change.
		/// </summary>
		private readonly ToolStripSpringTextBox _formulaTextBox;
		private FormulaEditor _formulaEditor;
		private bool _formulaWorking;
		private Cell _formulaTargetCell;
		private bool _propertyGridChanging;

		#endregion Fields 

		#region Methods

		/// <summary>
		/// Extends the standard Form disposal. With disposing true (an explicit Dispose, or closing
		/// a form shown modelessly), the managed parts below are released. With disposing false,
		/// the finalizer path, only base.Dispose runs, because other managed objects may already
		/// have been finalized and must not be touched.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                // components can be null; the check prevents a NullReferenceException on the first
                // disposal step.
                if (components != null)
                {
                    components.Dispose();
                }

                // Owned forms are disposed along with this window so that windows it owns do not
                // outlive it. The Length test only skips a loop that would do nothing on an empty
                // array; the null test guards the foreach.
                if (OwnedForms != null && OwnedForms.Length > 0)
                {
                    foreach (Form f in OwnedForms)
                    {
                        // Each owned form's window handle and controls are released here, before
                        // this form's own teardown in base.Dispose.
                        f.Dispose();
                    }
                }

                // Runs after the container and owned forms but before base.Dispose, which disposes
                // the form's child controls; calling Stop here reaches webBasedDesigner1 before
                // that teardown. It sits inside the disposing branch, so the finalizer path never
                // calls it.
                this.webBasedDesigner1.Server.Stop();
            }

			// Runs last on both paths and releases the form's own handle and child controls once
			// the custom cleanup above is done. Without it, that release would be left to
			// finalization.
			base.Dispose(disposing);
		}
		
		#endregion Methods 
	}
}
