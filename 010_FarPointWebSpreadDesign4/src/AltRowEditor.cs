/*
 * Runs a modal dialog that edits the alternating-row styles of the active sheet of the spread
 * taken from a designer node. The constructor builds a one-sheet, three-column preview spread
 * seeded from the original's alternating rows. OnLoad wires a web-based designer, registers a page
 * factory that serves the preview to the embedded browser, and loads an editing list of
 * design-time rows from the original sheet. Selection, property-grid edits, add/remove and up/down
 * all work on that list and redraw the preview. OK and Apply copy the list back onto the original
 * sheet, while Cancel just closes through its DialogResult.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Web;

namespace FarPoint.Web.Spread.Design4
{
	internal class AltRowEditor : Form
	{
		private IContainer components;

		private WebBasedDesigner webBasedDesigner1;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private FpWebBrowser fpWebBrowser1;
		private SplitContainer spcMain;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListBox lstAltRows;
		private System.Windows.Forms.Panel panel2;
		private PropertyGrid ppGridAltRow;
		private GroupBox groupBox1;
		private ToolStrip tspCmdBar;
		private ToolStripButton tspBtnAdd;
		private ToolStripButton tspBtnRemove;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton tspBtnUp;
		private ToolStripButton tspDown;

		/// <summary>
		/// Designer node the dialog was opened for; Util.GetSpread resolves the original spread
		/// from it, and a save pushes updates through it.
		/// </summary>
		private readonly Node _mainRoot;
		/// <summary>
		/// Spread whose active sheet is read on load and written on OK or Apply.
		/// </summary>
		private readonly RalraNo _orignalSpread;
		/// <summary>
		/// Throwaway spread that only feeds the preview browser; nothing copies it back to the
		/// original.
		/// </summary>
		private readonly RalraNo _previewSpread;
		/// <summary>
		/// Working copies edited in the property grid; item i is shown as list-box entry i, so both
		/// must be rebound together after any change.
		/// </summary>
		private readonly List<DesignTimeAlternatingRow> _editingAltRows = new List<DesignTimeAlternatingRow>();

		#region --- Constructor/Dispose ---
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FarPoint.Web.Spread.Design4.AltRowEditor));
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.spcMain = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lstAltRows = new System.Windows.Forms.ListBox();
            this.tspCmdBar = new System.Windows.Forms.ToolStrip();
            this.tspBtnAdd = new System.Windows.Forms.ToolStripButton();
            this.tspBtnRemove = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tspBtnUp = new System.Windows.Forms.ToolStripButton();
            this.tspDown = new System.Windows.Forms.ToolStripButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ppGridAltRow = new System.Windows.Forms.PropertyGrid();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fpWebBrowser1 = new FarPoint.Web.Spread.Design4.FpWebBrowser();
            this.webBasedDesigner1 = new FarPoint.Web.Spread.Design4.WebBasedDesigner();
            this.spcMain.Panel1.SuspendLayout();
            this.spcMain.Panel2.SuspendLayout();
            this.spcMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tspCmdBar.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnApply.Location = new System.Drawing.Point(367, 400);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(286, 400);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(205, 400);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // spcMain
            // 
            this.spcMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spcMain.Location = new System.Drawing.Point(12, 12);
            this.spcMain.Name = "spcMain";
            // 
            // spcMain.Panel1
            // 
            this.spcMain.Panel1.Controls.Add(this.panel1);
            // 
            // spcMain.Panel2
            // 
            this.spcMain.Panel2.Controls.Add(this.panel2);
            this.spcMain.Size = new System.Drawing.Size(430, 248);
            this.spcMain.SplitterDistance = 187;
            this.spcMain.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lstAltRows);
            this.panel1.Controls.Add(this.tspCmdBar);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(187, 248);
            this.panel1.TabIndex = 0;
            // 
            // lstAltRows
            // 
            this.lstAltRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstAltRows.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstAltRows.FormattingEnabled = true;
            this.lstAltRows.IntegralHeight = false;
            this.lstAltRows.Location = new System.Drawing.Point(0, 25);
            this.lstAltRows.Name = "lstAltRows";
            this.lstAltRows.Size = new System.Drawing.Size(187, 223);
            this.lstAltRows.TabIndex = 1;
            this.lstAltRows.SelectedIndexChanged += new System.EventHandler(this.lstAltRows_SelectedIndexChanged);
            // 
            // tspCmdBar
            // 
            this.tspCmdBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tspBtnAdd,
            this.tspBtnRemove,
            this.toolStripSeparator1,
            this.tspBtnUp,
            this.tspDown});
            this.tspCmdBar.Location = new System.Drawing.Point(0, 0);
            this.tspCmdBar.Name = "tspCmdBar";
            this.tspCmdBar.Size = new System.Drawing.Size(187, 25);
            this.tspCmdBar.TabIndex = 0;
            // 
            // tspBtnAdd
            // 
            this.tspBtnAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tspBtnAdd.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnAdd.Image")));
            this.tspBtnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tspBtnAdd.Name = "tspBtnAdd";
            this.tspBtnAdd.Size = new System.Drawing.Size(23, 22);
            this.tspBtnAdd.Text = "Add";
            this.tspBtnAdd.Click += new System.EventHandler(this.tspBtnAdd_Click);
            // 
            // tspBtnRemove
            // 
            this.tspBtnRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tspBtnRemove.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnRemove.Image")));
            this.tspBtnRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tspBtnRemove.Name = "tspBtnRemove";
            this.tspBtnRemove.Size = new System.Drawing.Size(23, 22);
            this.tspBtnRemove.Text = "Remove";
            this.tspBtnRemove.Click += new System.EventHandler(this.tspBtnRemove_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tspBtnUp
            // 
            this.tspBtnUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tspBtnUp.Image = ((System.Drawing.Image)(resources.GetObject("tspBtnUp.Image")));
            this.tspBtnUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tspBtnUp.Name = "tspBtnUp";
            this.tspBtnUp.Size = new System.Drawing.Size(23, 22);
            this.tspBtnUp.Text = "Up";
            this.tspBtnUp.Click += new System.EventHandler(this.tspBtnUp_Click);
            // 
            // tspDown
            // 
            this.tspDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tspDown.Image = ((System.Drawing.Image)(resources.GetObject("tspDown.Image")));
            this.tspDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tspDown.Name = "tspDown";
            this.tspDown.Size = new System.Drawing.Size(23, 22);
            this.tspDown.Text = "Down";
            this.tspDown.Click += new System.EventHandler(this.tspDown_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ppGridAltRow);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(239, 248);
            this.panel2.TabIndex = 20;
            // 
            // ppGridAltRow
            // 
            this.ppGridAltRow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ppGridAltRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ppGridAltRow.Location = new System.Drawing.Point(0, 0);
            this.ppGridAltRow.Name = "ppGridAltRow";
            this.ppGridAltRow.Size = new System.Drawing.Size(239, 248);
            this.ppGridAltRow.TabIndex = 0;
            this.ppGridAltRow.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.ppGridAltRow_PropertyValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.fpWebBrowser1);
            this.groupBox1.Location = new System.Drawing.Point(12, 266);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(430, 128);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview";
            // 
            // fpWebBrowser1
            // 
            this.fpWebBrowser1.Designer = this.webBasedDesigner1;
            this.fpWebBrowser1.Location = new System.Drawing.Point(6, 20);
            this.fpWebBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.fpWebBrowser1.Name = "fpWebBrowser1";
            this.fpWebBrowser1.Size = new System.Drawing.Size(418, 102);
            this.fpWebBrowser1.TabIndex = 0;
            // 
            // webBasedDesigner1
            // 
            this.webBasedDesigner1.Browser = this.fpWebBrowser1;
            // 
            // AltRowEditor
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(454, 435);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.spcMain);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AltRowEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Alternating Rows Editor";
            this.spcMain.Panel1.ResumeLayout(false);
            this.spcMain.Panel2.ResumeLayout(false);
            this.spcMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tspCmdBar.ResumeLayout(false);
            this.tspCmdBar.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#region --- Constructor ---
		/// <summary>
		/// Expects root to resolve to a spread, since its named styles are read straight away; the
		/// preview sheet gets locked cells, no command bar, no column header, three columns and no
		/// paging.
		/// </summary>
		public AltRowEditor(Node root)
		{
			InitializeComponent();

			_mainRoot = root;
			_orignalSpread = Util.GetSpread(_mainRoot);
			_previewSpread = new RalraNo(1);

			// Gives the preview the original's named styles, so ParentStyleName values copied from
			// the original rows name styles that exist there too.
			_previewSpread.NamedStyles.AddRange(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<NamedStyle>(_orignalSpread.NamedStyles))); //named styles
			_previewSpread.ActiveSheetView.SelectionBackColor = Color.Empty;
			_previewSpread.CommandBar.Visible = false;
			_previewSpread.ColumnHeader.Visible = false;
			_previewSpread.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
			_previewSpread.Sheets[0].DefaultStyle.Locked = true;

			_previewSpread.Sheets[0].ColumnCount = 3;
			_previewSpread.Sheets[0].AllowPage = false;

			// The first preview comes from the original sheet because the editing list is only
			// filled later in OnLoad.
			RefeshPreviewSpread("fromMainSpread", _orignalSpread, null);
		}
		#endregion

		#region --- Event Handlers ---
		protected override void OnLoad(EventArgs e)
		{
			// The designer must be initialized before its root, server and services are used
			// below.
			webBasedDesigner1.Initialize();

			if (_mainRoot != null)
			{
				// An ExternalSpread value on the main node is copied onto the designer's root
				// before its service is loaded.
				RalraNo ralraNo = Util.GetValue<RalraNo>(_mainRoot, "ExternalSpread");
				if (ralraNo != null)
				{
					Util.CreateNode(webBasedDesigner1.Root, "ExternalSpread",
						ralraNo);
					webBasedDesigner1.LoadService();
				}
			}
			// Siting the grid on the designer lets its editors get services such as component
			// change notification from it.
			ppGridAltRow.Site = webBasedDesigner1;
			IComponentChangeService componentChangeService = ((IServiceProvider)webBasedDesigner1).GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if(componentChangeService != null)
			{
				// Removing before adding keeps a single subscription even if OnLoad runs again.
				componentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ccs_ComponentChanged);
				componentChangeService.ComponentChanged += new ComponentChangedEventHandler(ccs_ComponentChanged);
			}

		    // The factory is registered under the page name before the browser navigates to that
		    // same name.
		    var previewPageFactory = new SpreadPageFactory(webBasedDesigner1.Root, _previewSpread);
            ((FpDesignWebServer)(object)webBasedDesigner1.Server).RegisterPageFactory("AltRowEditor.htm", previewPageFactory);
            Util.CreateNode(webBasedDesigner1.Root, "PageFactory",
                    previewPageFactory);

			fpWebBrowser1.Navigate("fpdesign:page:AltRowEditor.htm");
			GetAlternatingRows("load", _editingAltRows, _orignalSpread.ActiveSheetView, 0);
			BindListBoxAltRow(lstAltRows, _editingAltRows);
			// Selecting entry 0 runs lstAltRows_SelectedIndexChanged, which fills the grid,
			// redraws the preview and enables both buttons.
			lstAltRows.SelectedIndex = 0; //to trigger selection change event
			// Runs after the selection so Apply and OK start disabled until the user makes a
			// change.
			SetButtonState(0);
			SetButtonState(2);
			base.OnLoad(e);
		}

		/// <summary>
		/// Changes to the TagCloudItems member of a tag-cloud cell type get the same preview
		/// refresh as a grid edit; the handler ignores its arguments, so nulls are passed.
		/// </summary>
		private void ccs_ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e.Component is TagCloudCellType)
			{
				if (e.Member != null)
				{
					if (e.Member.Name == "TagCloudItems")
					{
						this.ppGridAltRow_PropertyValueChanged(null, null); 
					}
				}
			}
		}

		private void lstAltRows_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The guard skips the -1 state that occurs while nothing is selected.
			if (lstAltRows.SelectedIndex != -1 && _editingAltRows != null && _editingAltRows.Count > 0)
			{

				ppGridAltRow.SelectedObject = _editingAltRows[lstAltRows.SelectedIndex];
				GetAlternatingRows("preview", _editingAltRows, _previewSpread.Sheets[0], lstAltRows.SelectedIndex);
				SetButtonState(1);
				SetButtonState(3);

				lstAltRows.Focus();
			}
		}

		private void ppGridAltRow_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if(lstAltRows.SelectedIndex != -1 && _editingAltRows != null && _editingAltRows.Count > 0)
			{
				GetAlternatingRows("preview", _editingAltRows, _previewSpread.Sheets[0], lstAltRows.SelectedIndex);
				SetButtonState(1);
				SetButtonState(3);
				ppGridAltRow.Focus();
			}
		}
		private void tspBtnAdd_Click(object sender, EventArgs e)
		{
			// Add and Remove pass the count they want next to the current count, so
			// AltRowCountChanged can tell which way to go.
			AltRowCountChanged(lstAltRows.Items.Count + 1, lstAltRows.Items.Count, lstAltRows.SelectedIndex);
		}

		private void tspBtnRemove_Click(object sender, EventArgs e)
		{
			AltRowCountChanged(lstAltRows.Items.Count - 1, lstAltRows.Items.Count, lstAltRows.SelectedIndex);
		}

		/// <summary>
		/// Holds at least two rows: with two rows, Remove gives newCount 1, shows the warning and
		/// changes nothing. Add appends a default row and selects it. Delete removes the selected
		/// row and selects the one before; deleting index 0 of three gives -1, which is clamped to
		/// 0.
		/// </summary>
		private void AltRowCountChanged(int newCount, int oldCount, int activeindex)
		{
			bool isDoContinue = true;
			if (newCount < 2)
			{
				MessageBox.Show("You must have at least 2 rows defined.", "AltRowEditor",
				                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				isDoContinue = false;
			}

			if (isDoContinue)
			{
				if (newCount > oldCount)
				{
					// The new row is bound to the preview sheet's RalraNo; "add" does nothing if
					// the list is empty.
					GetAlternatingRows("add", _editingAltRows, _previewSpread.Sheets[0],
					                   activeindex);
					activeindex = _editingAltRows.Count - 1;
				}
				else
				{
					GetAlternatingRows("delete", _editingAltRows, _previewSpread.Sheets[0], activeindex);
					activeindex = activeindex - 1;
					if (activeindex < 0 && _editingAltRows.Count > 0)
						activeindex = 0;
				}

				// Rebinding clears the list box, so the selection is set again, which also redraws
				// the preview.
				BindListBoxAltRow(lstAltRows, _editingAltRows);
				lstAltRows.SelectedIndex = activeindex;
				SetButtonState(1);
				SetButtonState(3);
			}
		}

		private void tspBtnUp_Click(object sender, EventArgs e)
		{
			MoveLstAtRowsItem("up");
		}
		private void tspDown_Click(object sender, EventArgs e)
		{
			MoveLstAtRowsItem("down");
		}
		/// <summary>
		/// Swaps the selected row with its neighbour; moving the first row up or the last row down
		/// returns at once. For three rows with index 1 moving down, the row is removed at 1 and
		/// inserted at 2.
		/// </summary>
		private void MoveLstAtRowsItem(string derection)
		{
			int currentIndex = lstAltRows.SelectedIndex;
			int changeTo = 0;
			if (derection == "down")
			{
				if (currentIndex == _editingAltRows.Count-1)
					return;
				else
					changeTo = currentIndex + 1;
			}
			else //move up
			{
				if (currentIndex == 0)
					return;
				else
					changeTo = currentIndex - 1;
			}

			DesignTimeAlternatingRow designAltRow1 = _editingAltRows[currentIndex];
			_editingAltRows.RemoveAt(currentIndex);
			_editingAltRows.Insert(changeTo, designAltRow1);
			BindListBoxAltRow(lstAltRows, _editingAltRows);
			// Setting the selection runs the selection handler, which redraws the preview in the
			// new order.
			lstAltRows.SelectedIndex = changeTo;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// btnOk's DialogResult closes the dialog after this save.
			GetAlternatingRows("save", _editingAltRows, null, -1);
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			GetAlternatingRows("save", _editingAltRows, null, -1);
			// Apply stays disabled until the next edit turns it back on.
			SetButtonState(0);
		}
		#endregion

		#region --- Methods ---
		/// <summary>
		/// Labels entries by position only ("AltRow 0", "AltRow 1", …), so labels renumber after
		/// moves and deletes; returns whether any row was listed.
		/// </summary>
		private static bool BindListBoxAltRow(System.Windows.Forms.ListBox target, List<DesignTimeAlternatingRow> altRows)
		{
			bool hasIList = false;
			target.Items.Clear();

			//set up the ListBox Item
			int count = 0;
			if (altRows.Count > 0)
			{
				foreach (DesignTimeAlternatingRow altRow in altRows)
				{
					target.Items.Add("AltRow " + count);
					count++;
				}
				hasIList = true;

			}
			return hasIList;
		}

		/// <summary>
		/// Any condition other than "fromMainSpread" reads editingAltRows. The preview always shows
		/// at least two styles: with one source row, the modulo copies it into both preview rows.
		/// </summary>
		private void RefeshPreviewSpread(string conditon, RalraNo mainSpead,
			IList<DesignTimeAlternatingRow> editingAltRows)
		{
			//source
			if (conditon == "fromMainSpread")
			{
				#region --- fromMainSpread ---
				_previewSpread.Sheets[0].AlternatingRows.Count = mainSpead.ActiveSheetView.AlternatingRows.Count;

				if (_previewSpread.Sheets[0].AlternatingRows.Count < 2)
				{
					_previewSpread.Sheets[0].AlternatingRows.Count = 2;
				}

				for (int count = 0; count < _previewSpread.Sheets[0].AlternatingRows.Count; count++)
				{
					TranslateAltRow("ToPreviewAlternatingRow", null, mainSpead.ActiveSheetView.AlternatingRows[count % mainSpead.ActiveSheetView.AlternatingRows.Count],
							_previewSpread.ActiveSheetView.AlternatingRows[count]);
				}
				#endregion
			}
			else
			{
				#region --- fromDesignAltRow ---
				_previewSpread.Sheets[0].AlternatingRows.Count = editingAltRows.Count;

				if (_previewSpread.Sheets[0].AlternatingRows.Count < 2)
				{
					_previewSpread.Sheets[0].AlternatingRows.Count = 2;
				}

				for (int count = 0; count < _previewSpread.Sheets[0].AlternatingRows.Count; count++)
				{
					TranslateAltRow("ToAlternatingRow", editingAltRows[count % editingAltRows.Count], _previewSpread.ActiveSheetView.AlternatingRows[count], null);
				}
				#endregion
			}
			int altRowsCount = _previewSpread.Sheets[0].AlternatingRows.Count;

			// Each style is shown twice. For example, three styles give six rows; row 4 uses style
			// 4 % 3 = 1 and shows "444".
			_previewSpread.Sheets[0].RowCount = 2 * altRowsCount;
			for (int i = 0; i < _previewSpread.Rows.Count; i++)
			{
				ICellType currentCellType = _previewSpread.Sheets[0].AlternatingRows[(i % altRowsCount)].CellType;
				Object oj = string.Format("{0}{0}{0}", i); //to show index
				// List-like cell types get a null value instead of the index text.
				if (currentCellType is ComboBoxCellType || currentCellType is ListBoxCellType || currentCellType is RadioButtonListCellType || currentCellType is TagCloudCellType)
					oj = null;
				for (int j = 0; j < _previewSpread.Columns.Count; j++)
				{
					_previewSpread.Cells[i, j].Value = oj;
				}
			}
		}

		/// <summary>
		/// Dispatches on a command string. "load" rebuilds altRows from activeSheet; "add" and
		/// "delete" change the list only; "preview" redraws the preview and refreshes the designer;
		/// "save" writes to the original. An unknown string does nothing.
		/// </summary>
		private void GetAlternatingRows(string condition, List<DesignTimeAlternatingRow> altRows, SheetView activeSheet,
			int activeAltRowindex)
		{
			switch (condition)
			{
				case "load":
					altRows.Clear();
					foreach (AlternatingRow orignalAltRows in activeSheet.AlternatingRows)
					{
						var previewAltRow = new DesignTimeAlternatingRow(activeSheet.RalraNo); //to fix the ralrano is null binding to the convertor
						TranslateAltRow("ToDesignTimeAlternatingRow", previewAltRow, orignalAltRows, null);
						altRows.Add(previewAltRow);
					}
					break;
				case "add":
					if (altRows != null && altRows.Count > 0)
						altRows.Add(new DesignTimeAlternatingRow(activeSheet.RalraNo));
					break;
				case "delete":
					if (altRows != null && altRows.Count > 0 && activeAltRowindex > -1)
						altRows.RemoveAt(activeAltRowindex);
					break;
				case "preview":
					if (altRows != null && altRows.Count > 0 && activeAltRowindex > -1)
					{
						RefeshPreviewSpread("fromEditingAltRows", null, altRows);
						Util.UpdateSpread(webBasedDesigner1.Root);
					}
					break;
				case "save":
					if (altRows != null && altRows.Count > 0)
					{
						// Resizing first makes the original's row count match the list, so index i
						// lines up with list item i.
						_orignalSpread.ActiveSheetView.AlternatingRows.Count = altRows.Count;
						int index = 0;
						foreach (DesignTimeAlternatingRow altRow in altRows)
						{
							TranslateAltRow("ToAlternatingRow", altRow, _orignalSpread.ActiveSheetView.AlternatingRows[index], null);
							index++;
						}
						// Pushes the saved rows out through the main designer node.
						Util.UpdateSpread(_mainRoot);
					}
					break;
			}
		}

		/// <summary>
		/// Copies style members in one of three directions. In "ToAlternatingRow" the orignalAltRow
		/// argument is the target and may be a preview row or an original row. The load and
		/// preview-from-original paths clone Border and build a new Background, so the copy gets
		/// its own instances of these. An unknown condition does nothing.
		/// </summary>
		private void TranslateAltRow(string condition, DesignTimeAlternatingRow designerAltRow, AlternatingRow orignalAltRow, AlternatingRow previewAltRow)
		{
			switch (condition)
			{
				case "ToDesignTimeAlternatingRow":
					designerAltRow.Color.BackColor = orignalAltRow.BackColor;
					designerAltRow.Color.ForeColor = orignalAltRow.ForeColor;
					designerAltRow.Borders = (Border)orignalAltRow.Border.Clone();
					designerAltRow.Alignment.HorizontalAlign = orignalAltRow.HorizontalAlign;
					designerAltRow.Alignment.VerticalAlign = orignalAltRow.VerticalAlign;
					designerAltRow.Margins = orignalAltRow.Margin;
					designerAltRow.Font = orignalAltRow.Font;
					designerAltRow.CellType = orignalAltRow.CellType;
					designerAltRow.ParentStyleName = orignalAltRow.ParentStyleName;
					designerAltRow.Background = new Background(orignalAltRow.Background);
					break;
				case "ToAlternatingRow":
					orignalAltRow.BackColor = designerAltRow.Color.BackColor;
					orignalAltRow.ForeColor = designerAltRow.Color.ForeColor;
					orignalAltRow.Border = designerAltRow.Borders;
					orignalAltRow.HorizontalAlign = designerAltRow.Alignment.HorizontalAlign;
					orignalAltRow.VerticalAlign = designerAltRow.Alignment.VerticalAlign;
					orignalAltRow.Margin = designerAltRow.Margins;
					orignalAltRow.Font = designerAltRow.Font;
					orignalAltRow.CellType = designerAltRow.CellType;
					orignalAltRow.ParentStyleName = designerAltRow.ParentStyleName;
					orignalAltRow.Background = designerAltRow.Background;
					break;
				case "ToPreviewAlternatingRow":
					previewAltRow.BackColor = orignalAltRow.BackColor;
					previewAltRow.ForeColor = orignalAltRow.ForeColor;
					previewAltRow.Border = (Border)orignalAltRow.Border.Clone();
					previewAltRow.HorizontalAlign = orignalAltRow.HorizontalAlign;
					previewAltRow.VerticalAlign = orignalAltRow.VerticalAlign;
					previewAltRow.Margin = orignalAltRow.Margin;
					previewAltRow.Font = orignalAltRow.Font;
					previewAltRow.CellType = orignalAltRow.CellType;
					previewAltRow.ParentStyleName = orignalAltRow.ParentStyleName;
					previewAltRow.Background = new Background(orignalAltRow.Background);
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// Code 0 disables Apply, 1 enables it, 2 disables OK and 3 enables it; any other code
		/// changes nothing.
		/// </summary>
		private void SetButtonState(int StateCode)
		{
			switch (StateCode)
			{
				case 0:
					this.btnApply.Enabled = false;
					break;
				case 1:
					this.btnApply.Enabled = true;
					break;
				case 2:
					this.btnOk.Enabled = false;
					break;
				case 3:
					this.btnOk.Enabled = true;
					break;
			}
		}

		#endregion
	}
}
