// Stand-in for the ribbon of the designer program (its command ribbon over the grid it
// edits), which no part holds: a tool strip with the file and print commands over a grid control.
// Each command is announced through CommandExecuting first; when no handler takes it, the plain
// action runs (open or save the grid's XML, print the active sheet as its print settings say,
// preview it, or write it to a PDF file).
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	public class SpreadDesignerRibbon : UserControl
	{
		private ToolStrip commandStrip;
		private RalraNo spread;

		public event EventHandler<ExecuteCommandEventArgs> CommandExecuting;

		public SpreadDesignerRibbon()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.commandStrip = new ToolStrip();
			// The grid validates its licence here; without one the designer cannot be built.
			this.spread = new RalraNo();
			this.SuspendLayout();
			this.commandStrip.Name = "commandStrip";
			this.commandStrip.GripStyle = ToolStripGripStyle.Hidden;
			AddCommand("Open", "&Open...");
			AddCommand("Save", "&Save");
			AddCommand("SaveAs", "Save &As...");
			this.commandStrip.Items.Add(new ToolStripSeparator());
			AddCommand("Print", "&Print");
			AddCommand("PrintPdf", "Print to P&DF");
			AddCommand("PrintPreview", "Print Pre&view");
			this.spread.Name = "spread";
			this.spread.Dock = DockStyle.Fill;
			this.Controls.Add(this.spread);
			this.Controls.Add(this.commandStrip);
			this.Name = "SpreadDesignerRibbon";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void AddCommand(string commandName, string text)
		{
			ToolStripButton button = new ToolStripButton(text);
			button.Name = commandName;
			button.Click += delegate { ExecuteCommand(commandName); };
			this.commandStrip.Items.Add(button);
		}

		/// <summary>
		/// The grid the designer edits.
		/// </summary>
		public RalraNo Spread
		{
			get { return this.spread; }
		}

		private string fileName;

		public void ExecuteCommand(string commandName)
		{
			ExecuteCommandEventArgs e = new ExecuteCommandEventArgs(commandName);
			if (CommandExecuting != null)
				CommandExecuting(this, e);
			if (e.Handled)
				return;
			switch (commandName)
			{
				case "Open":
					using (OpenFileDialog dialog = new OpenFileDialog())
					{
						dialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
						if (dialog.ShowDialog(this) == DialogResult.OK && this.spread.Open(dialog.FileName))
							this.fileName = dialog.FileName;
					}
					break;
				case "Save":
				case "SaveAs":
					if (commandName == "SaveAs" || this.fileName == null)
					{
						using (SaveFileDialog dialog = new SaveFileDialog())
						{
							dialog.Filter = "XML files (*.xml)|*.xml";
							if (dialog.ShowDialog(this) != DialogResult.OK)
								break;
							this.fileName = dialog.FileName;
						}
					}
					this.spread.Save(this.fileName, false);
					break;
				case "Print":
					// The active sheet's print settings (printer, PDF, preview) decide how it prints.
					this.spread.PrintSheet(this.spread.ActiveSheet);
					break;
				case "PrintPdf":
				case "PrintPreview":
					// Preview, or the PDF file asked for, through a copy of the sheet's print settings
					// put on the sheet while it prints (here, not on a new thread) and taken off after.
					PrintInfo settings = this.spread.ActiveSheet.PrintInfo;
					PrintInfo info = (PrintInfo)settings.Clone();
					info.Preview = commandName == "PrintPreview";
					if (!info.Preview)
					{
						using (SaveFileDialog dialog = new SaveFileDialog())
						{
							dialog.Filter = "PDF files (*.pdf)|*.pdf";
							if (dialog.ShowDialog(this) != DialogResult.OK)
								break;
							info.PrintToPdf = true;
							info.PdfWriteTo = PdfWriteTo.File;
							info.PdfFileName = dialog.FileName;
						}
					}
					this.spread.ActiveSheet.PrintInfo = info;
					try
					{
						this.spread.PrintSheet(this.spread.ActiveSheetIndex, false);
					}
					finally
					{
						this.spread.ActiveSheet.PrintInfo = settings;
					}
					break;
			}
		}
	}
}
