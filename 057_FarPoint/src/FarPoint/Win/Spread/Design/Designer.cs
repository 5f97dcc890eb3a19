// Stand-in for the designer program (the ribbon window that edits a grid control, with
// its plug-ins, which no part holds): a plain window holding the command tool strip and a grid
// with a copy of the grid it edits; OK and Apply write the copy back to that grid, keeping its
// sheets' data sources, data members and row counts and its charts' menus, as the wizard does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.WinForms.Ribbon;

namespace FarPoint.Win.Spread.Design
{
	public class Designer : Form, IApplyEvents
	{
		internal SpreadDesignerRibbon spreadDesigner;
		private Panel buttonPanel;
		private Button okButton;
		private Button applyButton;
		private Button cancelButton;
		private RalraNo target;

		public event EventHandler Applying;

		public event EventHandler Applied;

		private Designer(RalraNo spread)
		{
			this.target = spread;
			InitializeComponent();
			CopySpread(spread, this.spreadDesigner.Spread);
		}

		private void InitializeComponent()
		{
			this.spreadDesigner = new SpreadDesignerRibbon();
			this.buttonPanel = new Panel();
			this.okButton = new Button();
			this.applyButton = new Button();
			this.cancelButton = new Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// spreadDesigner
			// 
			this.spreadDesigner.Dock = DockStyle.Fill;
			this.spreadDesigner.Name = "spreadDesigner";
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.AddRange(new Control[] { this.okButton, this.applyButton, this.cancelButton });
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Height = 40;
			this.buttonPanel.Name = "buttonPanel";
			// 
			// okButton
			// 
			this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.okButton.Location = new Point(546, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler(this.okButton_Click);
			// 
			// applyButton
			// 
			this.applyButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.applyButton.Location = new Point(627, 8);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new Size(75, 23);
			this.applyButton.Text = "&Apply";
			this.applyButton.Click += new EventHandler(this.applyButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(708, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Cancel";
			// 
			// Designer
			// 
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(792, 560);
			this.Controls.Add(this.spreadDesigner);
			this.Controls.Add(this.buttonPanel);
			this.Name = "Designer";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Designer";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A designer window over the grid; the designer itself comes back through
		/// <paramref name="designer"/>.
		/// </summary>
		public static Form CreateDesigner(RalraNo spread, out Designer designer)
		{
			designer = new Designer(spread);
			return designer;
		}

		/// <summary>
		/// The designer window the grid's design-time support opens (found by name).
		/// </summary>
		public static object SpreadDesigner(RalraNo spread)
		{
			return new Designer(spread);
		}

		/// <summary>
		/// A cell range as one cell whose properties set all cells of the range.
		/// </summary>
		internal static Cell GetCellWrapper(Cell cell)
		{
			return cell.GetCellWrapper(null);
		}

		private static void CopySpread(RalraNo source, RalraNo destination)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				source.Save(stream, false);
				stream.Seek(0, SeekOrigin.Begin);
				destination.Open(stream);
			}
		}

		/// <summary>
		/// Runs <paramref name="open"/>, which opens the sheets again from a saved stream, then gives
		/// them back, in sheet order, the data sources and data members the stream drops, and the row
		/// counts they opened with, which the rebinding changes.
		/// </summary>
		internal static void OpenKeepingBindings(IList sheets, MethodInvoker open)
		{
			ArrayList sources = new ArrayList();
			ArrayList members = new ArrayList();
			foreach (SheetView sheet in sheets)
			{
				sources.Add(sheet.DataSource);
				members.Add(sheet.DataMember);
			}
			open();
			for (int i = 0; i < sheets.Count && i < sources.Count; i++)
			{
				SheetView sheet = (SheetView)sheets[i];
				int rowCount = sheet.RowCount;
				sheet.DataSource = sources[i];
				if (!string.IsNullOrEmpty((string)members[i]) || !string.IsNullOrEmpty(sheet.DataMember))
					sheet.DataMember = (string)members[i];
				sheet.RowCount = rowCount;
			}
		}

		private void Apply()
		{
			if (Applying != null)
				Applying(this, EventArgs.Empty);
			Dictionary<string, ContextMenuStrip> menus = null;
			Dictionary<string, string> tags = null;
			common.SaveChartContextMenus(this.target, ref menus, ref tags);
			common.ResetChartContextMenus(this.target);
			OpenKeepingBindings(this.target.Sheets, delegate { CopySpread(this.spreadDesigner.Spread, this.target); });
			common.RestoreChartContextMenus(this.target, menus, tags);
			if (Applied != null)
				Applied(this, EventArgs.Empty);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			Apply();
			this.DialogResult = DialogResult.OK;
		}

		private void applyButton_Click(object sender, EventArgs e)
		{
			Apply();
		}
	}
}
