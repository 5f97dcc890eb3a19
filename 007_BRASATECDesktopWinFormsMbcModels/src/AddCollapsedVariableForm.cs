/*
 * Lets the user pick two or more variable specs of a model and collapse them under a new label
 * that no existing spec uses. Initialize must run before the form is shown. It registers the
 * model's existing labels with the label manager, proposes a default label, and lists part-worth
 * specs under Categorical and linear specs under Continuous. Each list item stores its spec index
 * in ImageIndex. The label validator and the check handler each set their own flag, and OK is
 * enabled only when both flags hold; clicking OK collapses the checked specs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Extensions.Core;
using BRASATEC.Shared.UniqueLabelManager;

namespace BRASATEC.Desktop.WinForms.Mbc.Models {
  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  public partial class AddCollapsedVariableForm : Form {
    private IVariableInfo VariableInfo { get; set; }
    private IModel Model { get; set; }
    private bool bIsLabelValid;
    private bool bAreVariablesValid;
    /// <summary>
    /// Reads the spec indices back from ImageIndex, where Initialize stored them, and sorts them
    /// ascending; checked items for specs 5 and 2 give {2, 5}.
    /// </summary>
    private int[] Variables {
      get {
        int[] vars = new int[lvVariableSpecs.CheckedItems.Count];
        for (int i = 0; i < lvVariableSpecs.CheckedItems.Count; i++) {
          vars[i] = lvVariableSpecs.CheckedItems[i].ImageIndex;
        }
        Array.Sort(vars);
        return vars;
      }
    }

    private UniqueLabelManager labelmgr = new UniqueLabelManager();
    private ListViewGroup lvgCategorical = new ListViewGroup("Categorical", HorizontalAlignment.Left);
    private ListViewGroup lvgContinuous = new ListViewGroup("Continuous", HorizontalAlignment.Left);

    public AddCollapsedVariableForm() {
      InitializeComponent();

      this.lvgCategorical.Header = "Categorical";
      this.lvgCategorical.Name = "lvgCategorical";

      this.lvgContinuous.Header = "Continuous";
      this.lvgContinuous.Name = "lvgContinuous";

      this.lvVariableSpecs.Groups.AddRange(new ListViewGroup[] { lvgCategorical, lvgContinuous });

      // Attaches the validator here, replacing the null handler set in InitializeComponent.
      this.extenderLabel.SetHandler(this.txtVariable, this.txtVariable_IsValid);
    }

    public void Initialize(IVariableInfo varinfo, IModel model) {
      this.VariableInfo = varinfo;
      this.Model = model;

      this.labelmgr.AddRange(this.Model.GetVariableSpecLabels(), true);
      this.txtVariable.Text = this.labelmgr.Uniqueify("Var");
      // The proposed label is unique by construction, so it is marked valid without running the
      // validator.
      this.bIsLabelValid = true;

      this.lvVariableSpecs.Items.Clear();
      for (int index = 0; index < this.Model.NumVariableSpecs; index++) {
        if (!this.Model.IsGroup(index)) {
          int variable = this.Model.GetVariableSpecVariable(index);
          if (variable != -1) {
            string str = $"{VariableInfo.GetVariableLabel(variable)} [{this.Model.GetVariableSpecCoding(index).ToDescription()}]";
            int[] categories = this.Model.GetVariableSpecCategories(index);

            // Appends the spec's category labels in braces after the coding description.
            if (categories != null && categories.Length > 0) {
              str += $" {{ {string.Join(", ", categories.Select(c => VariableInfo.GetVariableCategoryLabel(Model.DependentVariable, c)))} }}";
            }

            switch (this.Model.GetVariableSpecCoding(index)) {
              case AttributeCodingMethod.PartWorth:
                this.lvVariableSpecs.Items.Add(new ListViewItem(str, index, this.lvgCategorical));
                break;
              case AttributeCodingMethod.Linear:
                this.lvVariableSpecs.Items.Add(new ListViewItem(str, index, this.lvgContinuous));
                break;
              // Continuous and log-linear specs get no list item, so they cannot be chosen for
              // collapsing.
              case AttributeCodingMethod.Continuous:
              case AttributeCodingMethod.LogLinear:
                break;
            }
          }
        }
      }

      this.lblError.Text = string.Empty;
    }

    private string txtVariable_IsValid(string str) {
      if (string.IsNullOrEmpty(str)) {
        this.bIsLabelValid = false;
        this.btOK.Enabled = false;
        return "The variable label cannot be empty.";
      }

      if (!this.labelmgr.IsUnique(str)) {
        this.bIsLabelValid = false;
        this.btOK.Enabled = false;
        return "A variable with this label already exists.";
      }

      this.bIsLabelValid = true;
      // OK still waits for the check handler to confirm at least two specs.
      this.btOK.Enabled = bAreVariablesValid;
      return string.Empty;
    }

    private void lvVariables_ItemChecked(object sender, ItemCheckedEventArgs e) {
      // With fewer than two checked items the model is never consulted.
      bAreVariablesValid = lvVariableSpecs.CheckedItems.Count >= 2;
      if (!bAreVariablesValid) {
        this.btOK.Enabled = false;
        lblError.Text = "At least two variables must be chosen.";
        return;
      }

      // A non-empty string from the model is an error message explaining why this set cannot be
      // collapsed under the current label.
      string error = Model.CanCollapseVariables(VariableInfo, txtVariable.Text, Variables);
      if (!string.IsNullOrEmpty(error)) {
        bAreVariablesValid = false;
        lblError.Text = error;
      }

      // The error text is cleared only when OK ends enabled; an invalid label alone leaves the
      // previous message showing.
      this.btOK.Enabled = bAreVariablesValid && bIsLabelValid;
      if (btOK.Enabled) {
        lblError.Text = string.Empty;
      }
    }

    private void btOK_Click(object sender, EventArgs e) {
      // The button's DialogResult of OK closes the dialog after this call.
      this.Model.CollapseVariables(VariableInfo, txtVariable.Text, Variables);
    }
  }
}
