/*
 * Loads a delimited file into an editable grid, tracks whether it has been edited, and offers to
 * write it back when the form closes. LoadFile must run first: it reads every record through
 * NumericCsvFileReader, builds the columns and rows, and can convert cells to doubles. It also
 * stores the path, locale and encoding that SaveFile reuses. Grid events set the bNeedsSave flag,
 * a timer polls that flag to mark the title, and the closing handler asks whether to save. F1
 * raises OnlineHelpRequested.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using BRASATEC.Files.Readers.Csv;

#endregion

namespace BRASATEC.Desktop.WinForms.Application.Csv
{
	public class CsvEditor : System.Windows.Forms.Form
	{
		private IContainer components;
		private Timer timerUpdate;
		private BRASATEC.Desktop.WinForms.Core.DataGridView viewData;
		private string strDataFile = string.Empty;
		/// <summary>
		/// Decides whether SaveFile writes the column names as the first line.
		/// </summary>
		private bool bContainsLabels = false;
		private bool bNeedsSave = false;

		private System.Text.Encoding encoding = System.Text.Encoding.UTF8;
		/// <summary>
		/// Set only by LoadFile, and SaveFile reads its list separator, so a file must be loaded
		/// before anything can be saved.
		/// </summary>
		private System.Globalization.CultureInfo locale;

		public event EventHandler OnlineHelpRequested;

		/// <summary>
		/// Read by LoadFile while it fills rows, so it has to be set before loading; the
		/// constructor makes it true.
		/// </summary>
		public bool ParseNumericData { get; set; }

		public CsvEditor()
		{
			InitializeComponent();

			ParseNumericData = true;
		}

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CsvEditor ) );
			this.timerUpdate = new System.Windows.Forms.Timer( this.components );
			this.viewData = new BRASATEC.Desktop.WinForms.Core.DataGridView();
			( (System.ComponentModel.ISupportInitialize)( this.viewData ) ).BeginInit();
			this.SuspendLayout();
			// 
			// timerUpdate
			// 
			this.timerUpdate.Enabled = true;
			this.timerUpdate.Tick += new System.EventHandler( this.timerUpdate_Tick );
			// 
			// viewData
			// 
			this.viewData.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.viewData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.viewData.DefaultCellStyle = dataGridViewCellStyle2;
			this.viewData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewData.GridColor = System.Drawing.SystemColors.Control;
			this.viewData.HideSelection = false;
			this.viewData.Location = new System.Drawing.Point( 0, 0 );
			this.viewData.Name = "viewData";
			this.viewData.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			this.viewData.Size = new System.Drawing.Size( 784, 564 );
			this.viewData.TabIndex = 0;
			this.viewData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler( this.viewData_CellValueChanged );
			this.viewData.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler( this.viewData_ColumnAdded );
			this.viewData.ColumnRemoved += new System.Windows.Forms.DataGridViewColumnEventHandler( this.viewData_ColumnRemoved );
			this.viewData.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler( this.viewData_RowsAdded );
			this.viewData.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler( this.viewData_RowsRemoved );
			// 
			// CSVEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size( 784, 564 );
			this.Controls.Add( this.viewData );
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.KeyPreview = true;
			this.Name = "CSVEditor";
			this.ShowInTaskbar = false;
			this.Text = "CSVEditor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.CSVEditor_FormClosing );
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CSVEditor_KeyUp);
			( (System.ComponentModel.ISupportInitialize)( this.viewData ) ).EndInit();
			this.ResumeLayout( false );

		}
		#endregion

		/// <summary>
		/// Returns false only when the reading is cancelled; the grid may already be partly filled
		/// by then.
		/// </summary>
		public bool LoadFile( string strFile, CultureInfo locale, System.Threading.CancellationToken cancellationToken )
		{
			using (NumericCsvFileReader file = new NumericCsvFileReader(strFile, locale))
			{
				string[] strLabels = file.HasHeader ? file.ColumnLabels : null;
				List<string[]> lstRows = new List<string[]>();
				// The header is stored as element 0, which shifts the data by one. For example, a
				// header plus 3 records gives strData a length of 4, and the fill loop reads
				// indices 1 to 3.
				if (strLabels != null) lstRows.Add(strLabels);
				// Cancellation is checked between records, so the loop stops after the current
				// record and the partial list is dropped below.
				for (string[] strRecord = file.ReadRecord(); strRecord != null && !cancellationToken.IsCancellationRequested; strRecord = file.ReadRecord()) lstRows.Add(strRecord);
				string[][] strData = lstRows.ToArray();

				if (cancellationToken.IsCancellationRequested) return false;

				if (strLabels != null)
				{
					viewData.ColumnCount = strLabels.Length;
					for (int i = 0; i < strLabels.Length; i++)
					{
						viewData.Columns[i].Name = strLabels[i];
					}
				}
				else if (strData.Length > 0)
				{
					// Without labels the first record sets the width. For example, 3 cells give
					// columns Variable0, Variable1 and Variable2.
					viewData.ColumnCount = strData[0].Length;
					for (int i = 0; i < viewData.ColumnCount; i++)
					{
						viewData.Columns[i].Name = string.Format("Variable{0}", i);
					}
				}

				// When labels exist, data row 0 is skipped because it holds the header line.
				for (int i = ( strLabels == null ? 0 : 1 ); i < strData.GetLength(0); i++)
				{
					object[] strRow = strData[i];

					if (ParseNumericData)
					{
						object[] parsedRow = new object[strRow.Length];

						for (int k = 0; k < strRow.Length; k++)
						{
							string cell = (string)strRow[k];
							parsedRow[k] = cell;

							// Empty cells stay as empty strings instead of being parsed.
							if (cell.Length > 0)
							{
								double val = 0;
								// Parsing uses the current culture, not the file's locale, so a
								// file with another decimal separator may stay as text.
								if (double.TryParse(cell, out val))
								{
									parsedRow[k] = val;
								}
							}
						}

						strRow = parsedRow;
					}

					viewData.Rows.Add(strRow);
				}

				foreach (DataGridViewColumn column in viewData.Columns)
				{
					// Sorting is turned off so row order on save matches the file order.
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
				}

				// These are stored only after the grid is filled, so a cancelled load leaves the
				// previous values in place.
				bContainsLabels = strLabels != null;
				encoding = file.Encoding;
			}

			strDataFile = strFile;
			this.locale = locale;

			// Filling the grid raises the row and column events that set the flag, so it is
			// cleared afterwards.
			bNeedsSave = false;

			return true;
		}

		/// <summary>
		/// Writes nothing unless there are edits; cells are joined with the locale's list
		/// separator, and values are written without quoting.
		/// </summary>
		private void SaveFile()
		{
			if (!bNeedsSave) return;

			// Overwrites the loaded file using the encoding the reader reported, so the saved file
			// keeps the original encoding.
			using (StreamWriter stream = new StreamWriter(strDataFile, false, encoding))
			{
				if (bContainsLabels && viewData.ColumnCount >= 1)
				{
					stream.Write(viewData.Columns[0].Name);

					for (int j = 1; j < viewData.ColumnCount; j++)
					{
						stream.Write("{0}{1}", locale.TextInfo.ListSeparator, viewData.Columns[j].Name);
					}
					stream.WriteLine();
				}

				if (viewData.RowCount >= 1 && viewData.ColumnCount >= 1)
				{
					for (int i = 0; i < viewData.RowCount; i++)
					{
						// Cells are written one after another with no separator before the first.
						// For example, cells a and b with a list separator of "," give the line
						// "a,b".
						stream.Write(viewData[0, i].Value);
						for (int j = 1; j < viewData.ColumnCount; j++)
						{
							stream.Write("{0}{1}", locale.TextInfo.ListSeparator, viewData[j, i].Value);
						}
						stream.WriteLine();
					}
				}
			}
		}

		private void CSVEditor_FormClosing( object sender, FormClosingEventArgs e )
		{
			// Commit the cell being edited first so its change sets the save flag before the
			// check.
			viewData.CommitEdit(DataGridViewDataErrorContexts.Commit);

			if (bNeedsSave)
			{
				// Yes saves, No closes and discards the edits, and Cancel keeps the form open.
				System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show( string.Format( "The file '{0}' has changed.  Would you like to save your changes?", strDataFile ), "Save Data File", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question );
				if (result == DialogResult.Yes)
				{
					try
					{
						SaveFile();
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						// A failed save keeps the form open so the edits are not lost.
						e.Cancel = true;
					}
				}
				else if (result == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// The title is refreshed by polling, so the " *" marker can lag an edit by one timer
		/// interval.
		/// </summary>
		private void timerUpdate_Tick( object sender, EventArgs e )
		{
			string strTitle = strDataFile;
			if( bNeedsSave )
			{
				strTitle += " *";
			}
			Text = strTitle;
		}

		private void viewData_CellValueChanged( object sender, System.Windows.Forms.DataGridViewCellEventArgs e )
		{
			bNeedsSave = true;
		}

		private void viewData_ColumnAdded( object sender, System.Windows.Forms.DataGridViewColumnEventArgs e )
		{
			bNeedsSave = true;
		}

		private void viewData_ColumnRemoved( object sender, DataGridViewColumnEventArgs e )
		{
			bNeedsSave = true;
		}

		private void viewData_RowsAdded( object sender, DataGridViewRowsAddedEventArgs e )
		{
			bNeedsSave = true;
		}

		private void viewData_RowsRemoved( object sender, DataGridViewRowsRemovedEventArgs e )
		{
			bNeedsSave = true;
		}

		private void CSVEditor_KeyUp( object sender, KeyEventArgs e )
		{
			if( e.KeyCode == Keys.F1 )
			{
				// With no subscribers F1 does nothing more, but it is still marked handled.
				if( OnlineHelpRequested != null ) OnlineHelpRequested( this, EventArgs.Empty );

				e.Handled = true;
			}
		}
	}
}
