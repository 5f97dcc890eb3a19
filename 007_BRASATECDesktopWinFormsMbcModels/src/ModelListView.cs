using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Desktop.Data.Mbc.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
	/// <summary>
	/// Handles a change of the selected model.
	/// </summary>
	/// <param name="iSelectedVariable">The i selected variable.</param>
    public delegate void ModelListViewSelectionHandler(int iSelectedVariable);

	
	/// <summary>
	/// A model listing user control
	/// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class ModelListView : UserControl
    {
		private IVariableInfo VariableInfo { get; set; }

		/// <summary>
		/// Occurs when [selection changed].
		/// </summary>
		public event ModelListViewSelectionHandler SelectionChanged;

		/// <summary>
		/// Occurs when [import models clicked].
		/// </summary>
		public event EventHandler ImportModelsClicked
		{
			add { this.tsbtImportModels.Click += value; }
			remove { this.tsbtImportModels.Click -= value; }
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ModelListView"/> class.
		/// </summary>
		public ModelListView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the specified varinfo.
		/// </summary>
		/// <param name="varinfo">The varinfo.</param>
		/// <param name="bSelectFirst">if set to <c>true</c> [b select first].</param>
		public void Initialize(IVariableInfo varinfo, bool bSelectFirst = true)
		{
			this.VariableInfo = varinfo;
			// Any type, label or off-state change rebuilds the list through VariableChanged.
			this.VariableInfo.VariableTypeChanged += new VariableTypeChangedHandler(VariableTypeChanged);
			this.VariableInfo.VariableLabelChanged += new EventHandler(VariableChanged);
			this.VariableInfo.VariableOffstateChanged += new VariableOffstateChangedHandler(VariableInfo_VariableOffstateChanged);

			List<IndexedListBoxItem> models = new List<IndexedListBoxItem>();
	
			// Only SELECT variables with at least one category not off-state are listed. Index
			// keeps the variable's position in VariableInfo, so list position and variable index
			// differ. Example: if only variables 1 and 3 qualify, they sit at list positions 0 and
			// 1.
			for (int iLoop = 0; iLoop < this.VariableInfo.VariableCount; iLoop++)
			{
				if (this.VariableInfo.GetVariableType(iLoop) == MbcVariableType.Dependent)
				{
					int activeCategories = 0;

					for (int iInnerLoop = 0; iInnerLoop < this.VariableInfo.GetVariableCategoryCount(iLoop); iInnerLoop++)
					{
						if (!this.VariableInfo.GetVariableCategoryOffstate(iLoop, iInnerLoop))
						{
							activeCategories++;
						}
					}

					if (activeCategories > 0)
					{
						models.Add(new IndexedListBoxItem() {Label = this.VariableInfo.GetVariableLabel(iLoop), Index = iLoop });
					}
				}
			}

			this.lbDependentVariables.Items.Clear();
			this.lbDependentVariables.Items.AddRange(models.ToArray());

			// A rebuild passes false, so VariableChanged can restore the previous choice itself.
			if (bSelectFirst && models.Count > 0)
			{
				this.lbDependentVariables.SelectedIndex = 0;
			}

			// With an empty list no selection event fires, so subscribers are told -1 directly.
			if (models.Count == 0)
			{
				try
				{
					if (this.SelectionChanged != null)
					{
						this.Invoke(this.SelectionChanged, -1);
					}
				}
				catch (Exception exc)
				{
					MessageBox.Show((exc.InnerException ?? exc).Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		/// <summary>
		/// Variables the type changed.
		/// </summary>
		/// <param name="iVariable">The i variable.</param>
		/// <param name="enumType">Type of the enum.</param>
		private void VariableTypeChanged(int iVariable, MbcVariableType enumType)
		{
			// The arguments are ignored; any change triggers a full rebuild.
			VariableChanged(this, EventArgs.Empty);
		}


		/// <summary>
		/// Variables the info_ variable offstate changed.
		/// </summary>
		/// <param name="iVariable">The i variable.</param>
		/// <param name="iCategory">The i category.</param>
		/// <param name="bOffstate">if set to <c>true</c> [b offstate].</param>
		private void VariableInfo_VariableOffstateChanged(int iVariable, int iCategory, bool bOffstate)
		{
			VariableChanged(this, EventArgs.Empty);
		}


		/// <summary>
		/// Variables the changed.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void VariableChanged(object sender, EventArgs e)
		{
			// The selection is remembered by variable index, not list position, because the
			// rebuild may add or drop entries before it. If that variable is no longer listed,
			// nothing is selected afterwards.
			int iSelectedVariable = -1;

			if (this.lbDependentVariables.SelectedIndex > -1)
			{
				iSelectedVariable = ((IndexedListBoxItem)this.lbDependentVariables.SelectedItem).Index;
			}

			Initialize(this.VariableInfo, false);

			for (int iLoop = 0; iLoop < this.lbDependentVariables.Items.Count; iLoop++)
			{
				if (((IndexedListBoxItem)this.lbDependentVariables.Items[iLoop]).Index == iSelectedVariable)
				{
					this.lbDependentVariables.SelectedIndex = iLoop;
				}
			}
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the lbDependentVariables control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void lbDependentVariables_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Turns the list position into the variable's index in VariableInfo; -1 passes through
			// when nothing is selected.
			int iSelectedVariable = this.lbDependentVariables.SelectedIndex;

			if (iSelectedVariable != -1)
			{
				iSelectedVariable = ((IndexedListBoxItem)this.lbDependentVariables.SelectedItem).Index;
			}

			// A failing SelectionChanged handler is shown in a message box instead of propagating
			// out of the list.
			try
			{
				if (this.SelectionChanged != null)
				{
					this.Invoke(this.SelectionChanged, iSelectedVariable);
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show((exc.InnerException ?? exc).Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
    }
}
