/*
 * Lets the user pick one file from a utility archive and save a copy of it outside the archive.
 * The constructor builds a map from file names inside the archive to the names shown in the list.
 * Initialize must be called before the form is shown: it stores the manager, archive name and
 * locale, and lists only the archive files that have an entry in that map. Selecting a row enables
 * OK. OK, or a double-click, reopens the archive, maps the shown name back to the internal one and
 * asks for a destination. CSV entries are then converted from invariant culture to the chosen
 * locale, and any other entry is extracted unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Globalization;

using BRASATEC.Desktop.Data.HbReg.Utilities;
using BRASATEC.Files.Archive;
using BRASATEC.Files.Csv.CultureConverter;

namespace BRASATEC.Desktop.WinForms.HbReg.Utilities
{
	[ExcludeFromCodeCoverage]
	public partial class ExportFileForm : Form
	{
		#region Constructor
		public ExportFileForm()
		{
			InitializeComponent();
			// Keys are names as they appear in the archive's file list. Values are both the list
			// text and the default save file name, so the reverse lookup in OK_Click relies on
			// each value being distinct.
			_fileDescriptions["alpha.csv"] = "Alpha Draws.csv";
			_fileDescriptions["covariances.csv"] = "Covariance Draws.csv";
			_fileDescriptions["draws.csv"] = "Beta Draws.csv";
			_fileDescriptions["log.txt"] = "Estimation Log.txt";
			_fileDescriptions["point_estimates.csv"] = "Point Estimates of Beta.csv";
			_fileDescriptions["priorcovariances.csv"] = "Prior Covariance Matrix.csv";
			_fileDescriptions["standard_deviations.csv"] = "Standard Deviations.csv";
		}
		#endregion

		#region Initialization and Cleanup

		IUtilityManager? _utilityManager;
		string _archive = string.Empty;
		CultureInfo _locale = CultureInfo.CurrentCulture;
		Dictionary<string, string> _fileDescriptions = [];

		public void Initialize(IUtilityManager utilitymgr, string strArchive, CultureInfo locale)
		{
			_utilityManager = utilitymgr;
			_archive = strArchive;
			_locale = locale;
			// OK stays disabled until a row is selected, because OK_Click reads the selected item.
			btOK.Enabled = false;

			// Fill the list with the known files in the archive
			using (BRASATECArchive archive = _utilityManager.OpenArchive(strArchive))
			{
				lbFiles.Items.Clear();
				foreach (string strFilename in archive.FileList)
				{
					// Archive files with no entry in the map are not offered, so an unknown entry
					// such as 'notes.dat' is skipped.
					if (_fileDescriptions.ContainsKey(strFilename))
						lbFiles.Items.Add(_fileDescriptions[strFilename]);
				}
			}
		}

		#endregion

		#region Event Handlers

		private void Files_SelectedIndexChanged(object? sender, EventArgs e)
		{
			btOK.Enabled = lbFiles.SelectedIndex != -1;
		}

		private void Files_MouseDoubleClick(object? sender, MouseEventArgs e)
		{
			// IndexFromPoint gives a negative value when the double-click lands below the last
			// row, so only a click on an actual item starts the export.
			if (lbFiles.IndexFromPoint(e.Location) >= 0)
				OK_Click(sender, e);
		}

		private void OK_Click(object? sender, EventArgs e)
		{
			// Get name of file to export
			try
			{
				using (BRASATECArchive archive = _utilityManager!.OpenArchive(_archive))
				{
					var strDest = (string)lbFiles!.SelectedItem!;
					// Reverse lookup from the shown name to the archive entry, e.g. 'Beta
					// Draws.csv' gives 'draws.csv'.
					string strSource = _fileDescriptions.Where(pair => pair.Value == strDest).Select(pair => pair.Key).First();

					// Configure save file dialog box
					SaveFileDialog dlg = new SaveFileDialog
						{
							OverwritePrompt = true,
							Title = "Save Utility Data",
							FileName = strDest,
							InitialDirectory = _utilityManager.CurrentExportFolder
						};

					// Export CSV files
					if (strSource.EndsWith(".csv", true, _locale))
					{
						// The CSV entry is read with invariant-culture formatting and written with
						// _locale formatting, so numbers come out in the user's chosen culture.
						dlg.Filter = "Comma-separated values (*.csv)|*.csv";
						dlg.DefaultExt = ".csv";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							Cursor = Cursors.WaitCursor;
							CsvFileCultureConverter.Convert(
								archive.GetWorkingPath(strSource),
								CultureInfo.InvariantCulture,
								dlg.FileName, _locale);
							// Storing the destination folder makes the next save dialog open
							// there.
							_utilityManager.CurrentExportFolder =
									System.IO.Path.GetDirectoryName(dlg.FileName)!;
							Cursor = Cursors.Default;
						}
					}

					// Export text files
					else
					{
						dlg.Filter = "Text Files (*.txt)|*.txt";
						dlg.DefaultExt = ".txt";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							Cursor = Cursors.WaitCursor;
							// With the names in the map, the log is the only entry that reaches
							// this branch; the lambda returns true for any argument.
							archive.ExtractFile(strSource, dlg.FileName, str => true);
							_utilityManager.CurrentExportFolder = 
										System.IO.Path.GetDirectoryName(dlg.FileName)!;
							Cursor = Cursors.Default;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, from opening the archive to writing the file, is shown in a message
				// box instead of propagating.
				MessageBox.Show(ex.Message, "Export", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			// The form closes after OK whether the export succeeded, failed or the save dialog was
			// cancelled.
			Close();
		}

		private void Cancel_Click(object? sender, EventArgs e)
		{
			Close();
		}

		#endregion
	}
}
