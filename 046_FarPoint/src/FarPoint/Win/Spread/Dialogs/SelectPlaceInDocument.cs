/*
 * Lets the user pick a location inside the current workbook and returns it as a link address. The
 * constructor takes either the first selected drawing object or the cell selection from the owner
 * sheet, along with its existing hyperlink. It exposes these through IShapeSource to an embedded
 * LinkDocumentControl. When editing, OnLoad preselects the place tree and the reference box from
 * the current address. Pressing OK validates the input through the same control, then either
 * stores the result and closes or warns and keeps the dialog open.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.Dialogs
{
    partial class SelectPlaceInDocument : Form, IShapeSource
    {
        private MultilingualResourcesManager _resources;
        private IRange _selectedRange;
        private Shape _selectedShape;
        private SpreadWorksheet2 _hostSheet;
        private Hyperlink _hyperlink;
        private bool _isEditLink;
        private string url;
        private bool isDefinedName;
        private LinkDocumentControl _linkControl;

        private SelectPlaceInDocument() :  base()
        {
            InitializeComponent();
            // Resource strings are looked up against the HyperlinkForm type, not this form's type.
            _resources = new MultilingualResourcesManager(typeof(HyperlinkForm));
        }

        public SelectPlaceInDocument(SpreadWorksheet2 owner, bool isEditLink) : this()
        {
            _hostSheet = owner;
            // Any selected drawing object wins over the cell selection, and only the first one is
            // used; in that case _selectedRange stays null.
            if (owner.Drawing.ContainsSelectedDrawingObjects)
            {
                _selectedShape = owner.Drawing.SelectedDrawingObjects[0];
                _hyperlink = _selectedShape.GetHyperlink();
            }
            else
            {
                _selectedRange = owner.Selection;
                // The existing hyperlink is read from the selection's top-left cell only, even for
                // a multi-cell selection.
                _hyperlink = owner.GetHyperlink(_selectedRange.Row, _selectedRange.Column);
            }
            _isEditLink = isEditLink;
            _linkControl = new LinkDocumentControl(this, true);
            _linkControl.Visible = true;
            tableLayoutPanel1.SuspendLayout();
            // Cell (0, 0) is the percent-sized row above the fixed 35-pixel button row.
            tableLayoutPanel1.Controls.Add(_linkControl, 0, 0);
            tableLayoutPanel1.ResumeLayout();
            LocalizeComponent();
        }

        /// <summary>
        /// At most one of TargetRange and Shape is non-null, depending on which branch the
        /// constructor took.
        /// </summary>
        IRange IShapeSource.TargetRange => _selectedRange;
        Shape IShapeSource.Shape => _selectedShape;
        SpreadWorksheet2 IShapeSource.ShapeAnchor => _hostSheet;
        Hyperlink IShapeSource.Hyperlink => _hyperlink;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _linkControl.Width = 435;
            _linkControl.Height = 300;
            _linkControl.Dock = DockStyle.Fill;
            _linkControl.Margin = new Padding(3, 0, 3, 0);
            // Focus is first put on OK and then moved to the reference box, so typing starts in
            // the box.
            btnOk.Focus();
            ActiveControl = _linkControl.CellReferenceBox;

            if (_isEditLink)
            {
                // Edit mode requires the caller to have put a FileLinkPickerControl in Tag before
                // the form loads.
                string value = (Tag as FileLinkPickerControl).LinkAddress;
                if (!String.IsNullOrEmpty(value) && value[0] == '#')
                {
                    // An in-document address such as "#Sheet1!B3" becomes "Sheet1!B3" before
                    // lookup.
                    value = value.Substring(1);
                }                

                if (string.IsNullOrEmpty(value))
                {
                    // With no address, the first child of the first root node is selected and the
                    // reference box is cleared.
                    _linkControl.PlacesTree.SelectedNode = _linkControl.PlacesTree.Nodes[0].Nodes[0];
                    _linkControl.CellReferenceBox.Text = null;
                    return;
                }

                // A defined name is matched by comparing node tags under the second root node to
                // the same IName. If no node matches, nothing is preselected.
                if (_hostSheet.WorkbookImpl.Names[value, null] != null)
                {
                    foreach (TreeNode node in _linkControl.PlacesTree.Nodes[1].Nodes)
                    {
                        var refName = node.Tag as IName;
                        if (refName != null && refName == _hostSheet.WorkbookImpl.Names[value, null])
                        {
                            _linkControl.PlacesTree.SelectedNode = node;
                            _linkControl.CellReferenceBox.Text = String.Empty;
                            return;
                        }
                    }
                }
                else
                {
                    var evaluationContext = _hostSheet.WorkbookImpl.WorkbookSet.CalculationEngine.EvaluationContext;
                    // Anything that is not a name is evaluated as a formula on the host sheet,
                    // anchored at cell (0, 0). Only results of reference type are used; anything
                    // else leaves the defaults.
                    IValue valReference = _hostSheet.WorkbookImpl.WorkbookSet.CalculationEngine.Evaluate(value, _hostSheet, new CellReference(0, 0));

                    if (valReference != null && (valReference.ValueType == GrapeCity.CalcEngine.ValueType.UniReference || valReference.ValueType == GrapeCity.CalcEngine.ValueType.Reference))
                    {
                        var refSource = valReference.GetReferenceSource(evaluationContext);
                        var r = valReference.GetReference(evaluationContext, 0);
                        bool isA1Style = _hostSheet.WorkbookImpl.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
                        // In A1 style the reference becomes absolute (shown with $ marks); in R1C1
                        // style it is made relative.
                        r.SwitchReferenceType(isA1Style ? CellRelation.Absolute | CellRelation.Absolute : CellRelation.Relative);
                        if (r.IsOneCell())
                        {
                            // A single cell is unparsed from TopLeft alone, so it appears as one
                            // cell rather than a one-cell range.
                            if (isA1Style)
                            {
                                _linkControl.CellReferenceBox.Text = FormulaEngine.UnparseA1Reference(r.TopLeft);
                            }
                            else
                            {
                                _linkControl.CellReferenceBox.Text = FormulaEngine.UnparseR1C1Reference(r.TopLeft);
                            }
                        }
                        else if (isA1Style)
                        {
                            _linkControl.CellReferenceBox.Text = FormulaEngine.UnparseA1Reference(r);
                        }
                        else
                        {
                            _linkControl.CellReferenceBox.Text = FormulaEngine.UnparseR1C1Reference(r);
                        }

                        // The sheet node is found by matching its reference source against the
                        // source the evaluated reference came from.
                        foreach (TreeNode node in _linkControl.PlacesTree.Nodes[0].Nodes)
                        {
                            var refIndirect = node.Tag as IReferenceSource;
                            if (refIndirect != null && refIndirect == refSource)
                            {
                                _linkControl.PlacesTree.SelectedNode = node;
                                return;
                            }
                        }
                    }
                }
            }
        }

        private void LocalizeComponent()
        {
            Text = _resources.GetString("SelectPlaceInDocument");
            btnOk.Text = _resources.GetString("OK");
            btnCancel.Text = _resources.GetString("Cancel");
        }

        public string SelectedPlace => url;

        public bool IsExternalLink => isDefinedName;

        internal void OnOkClicked(object sender, EventArgs e)
        {            
            string urlValue;
            bool isTemp;
            // ValidateInput receives the current url by ref and reports the normalized address and
            // a flag. That flag is what IsExternalLink later returns.
            if (_linkControl.ValidateInput(ref url, out urlValue, out isTemp))
            {                
                url = urlValue;
                isDefinedName = isTemp; 
                DialogResult = DialogResult.OK;
                Close();                
            }
            else
            {
                // Setting None stops the AcceptButton press from closing the form, so the user can
                // correct the input. Clearing url makes SelectedPlace null.
                DialogResult = DialogResult.None;
                url = null;                
                MessageBox.Show(_resources.GetString("HyperLinkForm_LinkDocumentControl_WarningReferenceNotValid"),
                                _hostSheet.WorkbookImpl.spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Lets other code in the assembly turn the OK button on or off.
        /// </summary>
        internal bool OkEnabled
        {
            get { return this.btnOk.Enabled; }
            set { this.btnOk.Enabled = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
