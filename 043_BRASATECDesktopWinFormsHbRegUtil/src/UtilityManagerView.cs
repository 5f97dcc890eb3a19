/*
 * Shows the utility runs held by an IUtilityManager as a sortable list of titles and creation
 * times. A WebView2 pane beside the list renders the settings of the single selected run.
 * Initialize must be called with the manager and locale; it subscribes to the manager's change
 * event and loads the list. Each reload ends by rerunning the selection handler, so the buttons
 * and the pane match the new list. Toolbar buttons rename a run by in-place label editing, delete
 * the selected runs, export one file through ExportFileForm or reload the list. While a label is
 * being edited, the Delete key and change-driven reloads are held back.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.IO;

using BRASATEC.Desktop.Data.HbReg.Utilities;
using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.HbReg.Utilities
{
	[ExcludeFromCodeCoverage]
	public partial class UtilityManagerView : UserControl
	{
		#region Events

		/// <summary>
		/// The constructor calls this without awaiting, so the control is usable before the browser
		/// engine exists. The handlers therefore check CoreWebView2 for null, and this method
		/// refreshes the pane once the engine is ready.
		/// </summary>
		private async void InitializeBrowserAsync()
		{
			// The browser profile is kept in a fixed folder under the user's temp directory.
			var props = new Microsoft.Web.WebView2.WinForms.CoreWebView2CreationProperties
			{
				UserDataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BRASATECWebView2UserData")
			};
			browserReport.CreationProperties = props;
			await browserReport.EnsureCoreWebView2Async();

			// show the content for the current selection now that the browser is ready
			lvRuns_SelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// A subscriber receives an archive name and returns the HTML shown in the settings pane.
		/// </summary>
		public delegate string ViewSettingsHandler(string strArchive);
		public event ViewSettingsHandler? ViewSettings;

		#endregion

		#region Constructor

		public UtilityManagerView()
		{
			InitializeComponent();
			InitializeBrowserAsync();

			// Column 1 holds creation times as formatted text, so it is marked as a date-time
			// column; the designer makes it the sort column.
			lvRuns[1] = SortableListView.ColumnType.DateTime;
		}

		#endregion

		#region Initialization and Cleanup

		IUtilityManager? _utilityManager;
		/// <summary>
		/// True from BeforeLabelEdit until AfterLabelEdit finishes.
		/// </summary>
		bool bEditingLabel = false;
		System.Globalization.CultureInfo _locale = System.Globalization.CultureInfo.CurrentCulture;

		public void Initialize(IUtilityManager manager, System.Globalization.CultureInfo locale)
		{
			_utilityManager = manager;
			// Each call adds another handler, so calling Initialize twice with the same manager
			// makes every change reload the list twice.
			_utilityManager.UtilitiesChanged += UtilityManager_UtilitiesChanged;
			_locale = locale;
			LoadRuns();
		}

		private void LoadRuns()
		{
			lvRuns.Items.Clear();
			foreach (string strArchive in _utilityManager!.ArchiveList)
			{
				// Archives for which no info is returned are left out of the list.
				UtilityArchiveInfo? info = _utilityManager.GetArchiveInfo(strArchive);
				if (info != null)
				{
					ListViewItem item = new ListViewItem(strArchive);
					// The "g" format gives the short date and short time of the chosen locale.
					item.SubItems.Add(info.Created.ToString("g", _locale));
					lvRuns.Items.Add(item);
				}
			}
			// Clearing the items drops the selection, so the handler is run to update the buttons
			// and the pane.
			lvRuns_SelectedIndexChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Event Handlers

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Forward Delete key to delete command
			if (keyData == Keys.Delete && !bEditingLabel)
				tsbtDelete.PerformClick();
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void UtilityManager_UtilitiesChanged(object? sender, EventArgs e)
		{
			// Refresh run list
			this.Invoke((MethodInvoker)(() =>
			{
				// A reload would clear the item being edited, so a change reported during an edit
				// does not reload the list.
				if (!bEditingLabel)
					LoadRuns();
			}));
		}

		private void lvRuns_SelectedIndexChanged(object? sender, EventArgs e)
		{
			// Enable or disable buttons
			tsbtRename.Enabled = lvRuns.SelectedItems.Count == 1;
			tsbtDelete.Enabled = lvRuns.SelectedItems.Count > 0;
			tsbtExport.Enabled = lvRuns.SelectedItems.Count == 1;

			// Display settings for selected run
			if (lvRuns.SelectedItems.Count == 1)
			{
				// Nothing is shown if no handler supplies HTML or the browser is not ready yet;
				// InitializeBrowserAsync calls this handler again once it is.
				if (ViewSettings != null && browserReport.CoreWebView2 != null)
				{
					this.Invoke((MethodInvoker)(() =>
					{
						browserReport.NavigateToString(ViewSettings(lvRuns.SelectedItems[0].Text));
					}));
				}
			}
			else if (browserReport.CoreWebView2 != null)
			{
				browserReport.NavigateToString("<html><body><p style='font-family:arial'>Select a run to view settings</p></body></html>");
			}
		}
		
		private void tsbtRename_Click(object? sender, EventArgs e)
		{
			if (lvRuns.SelectedItems.Count == 1)
				lvRuns.SelectedItems[0].BeginEdit();
		}

		private void tsbtDelete_Click(object? sender, EventArgs e)
		{
			// Answering No leaves every run in place.
			if (MessageBox.Show(
							"Are you sure you want to delete the selected utility runs?", "Delete",
							MessageBoxButtons.YesNo, MessageBoxIcon.Question)
						== DialogResult.No)
				return;

			// Loop through selected runs
			try
			{
				// A failure stops the loop, and runs removed before it stay removed.
				foreach (ListViewItem item in lvRuns.SelectedItems)
				{
					string strRun = item.Text;

					// Delete
					_utilityManager!.RemoveArchive(strRun);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Delete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void tsbtExport_Click(object? sender, EventArgs e)
		{
			ExportFileForm dlg = new ExportFileForm();
			// The button is enabled only when exactly one run is selected, so index 0 is that run.
			string strArchive = lvRuns.SelectedItems[0].Text;
			dlg.Initialize(_utilityManager!, strArchive, _locale);
			dlg.ShowDialog(this);
		}

		private void tsbtRefresh_Click(object? sender, EventArgs e)
		{
			// The click already arrives on the UI thread, so Invoke runs LoadRuns before
			// returning.
			this.Invoke((MethodInvoker)(() =>
			{
				LoadRuns();
			}));
		}

		private void lvRuns_BeforeLabelEdit(object? sender, LabelEditEventArgs e)
		{
			bEditingLabel = true;
		}

		private void lvRuns_AfterLabelEdit(object? sender, LabelEditEventArgs e)
		{
			try
			{
				// e.Item is the index of the edited row, and its Text still holds the old name at
				// this point.
				string strOldLabel = lvRuns.Items[e.Item].Text;
				// A null Label means the edit was cancelled, and an unchanged name needs no
				// rename.
				if (e.Label != null && String.Compare(strOldLabel, e.Label) != 0)
				{
					// Check for empty string
					if (e.Label.Trim().Length == 0)
						throw new Exception("The label cannot be empty.");

					// Check that the label doesn't contain invalid characters
					if (e.Label.Where(c =>
										 System.IO.Path.GetInvalidFileNameChars().Contains(c) ||
										 System.IO.Path.GetInvalidPathChars().Contains(c)).Count() > 0)
					{
						// The message lists each offending character once, in quotes, e.g. the
						// label "a?b?" reports ('?').
						var invalidChars = e.Label.ToCharArray()
								.Where(c =>System.IO.Path.GetInvalidFileNameChars().Contains(c) ||
										System.IO.Path.GetInvalidPathChars().Contains(c))
								.Distinct()
								.Select(c => string.Format("'{0}'", c))
								.ToArray();
						throw new Exception(string.Format("The label contains characters ({0}) which are not allowed in utility run labels.", string.Join(", ", invalidChars)));
					}

					// Try to rename
					if (!_utilityManager!.RenameArchive(strOldLabel, e.Label))
						throw new Exception("A utility run with this label already exists in the utilities folder.");
				}
			}
			catch (Exception ex)
			{
				// Any validation or rename failure is reported, and CancelEdit puts the old text
				// back.
				MessageBox.Show(ex.Message, "Rename", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				e.CancelEdit = true;
			}
			finally
			{
				// Cleared in every case so that the Delete key and reloads work again.
				bEditingLabel = false;
			}
		}

		/// <summary>
		/// Sizes the Title column to the width the Created column leaves, minus 20 pixels; e.g. a
		/// list 500 wide with Created at 150 gives Title 330.
		/// </summary>
		private void lvRuns_Resize(object? sender, EventArgs e)
		{
			// line up the Title column's right edge with the right edge of the list view
			lvRuns.Columns[0].Width = lvRuns.Width - lvRuns.Columns[1].Width - 20;
		}

		#endregion
	}
}
