/*
 * Windows Forms window hosting one DALNOTIXDateControl. InitializeComponent builds it with
 * spread-style scroll bars, split boxes and tab strip turned off and an empty Value, and the Load
 * handler then fills in the current date and time.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DateContolPoc
{

	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class Form1 : System.Windows.Forms.Form
	{

		public Form1()
		{
			Load += Form1_Load;
			InitializeComponent();
		}
		private void Form1_Load(object sender, EventArgs e)
		{
			// Load fires after InitializeComponent has set Value to null, so the control opens on
			// the current local date and time instead of empty.
			DalnotixDateControl1.Value = DateTime.Now;
		}

		#region Windows Form Designer generated code

		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
					components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[AccessedThroughProperty("DalnotixDateControl1")]
		private DALNOTIXDateControl _DalnotixDateControl1;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			DalnotixDateControl1 = new DALNOTIXDateControl(components);
			((System.ComponentModel.ISupportInitialize)DalnotixDateControl1).BeginInit();
			SuspendLayout();
			// 
			//DalnotixDateControl1
			// 
			DalnotixDateControl1.AccessibleDescription = "DalnotixDateControl1, DALNOTIXDateControl, Row 0, Column 0";
			DalnotixDateControl1.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			DalnotixDateControl1.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			DalnotixDateControl1.Location = new System.Drawing.Point(142, 25);
			DalnotixDateControl1.MaxDate = new DateTime(9999, 12, 31, 23, 59, 59, 999);
			DalnotixDateControl1.MinDate = new DateTime(0L);
			DalnotixDateControl1.Name = "DalnotixDateControl1";
			DalnotixDateControl1.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			DalnotixDateControl1.Size = new System.Drawing.Size(193, 33);
			DalnotixDateControl1.TabIndex = 0;
			DalnotixDateControl1.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;
			DalnotixDateControl1.Value = null;
			DalnotixDateControl1.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			//Form1
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(406, 237);
			Controls.Add(DalnotixDateControl1);
			Name = "Form1";
			Text = "Form1";
			((System.ComponentModel.ISupportInitialize)DalnotixDateControl1).EndInit();
			ResumeLayout(false);
		}
		internal virtual DALNOTIXDateControl DalnotixDateControl1
		{
			get
			{
				return _DalnotixDateControl1;
			}
			// Synchronized locks on the form instance while the backing field is replaced.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DalnotixDateControl1 = value;
			}
		}
		#endregion
	}

}
