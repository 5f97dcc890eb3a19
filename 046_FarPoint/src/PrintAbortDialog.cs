/*
 * A small, fixed-size dialog shows an abort message above a Cancel button, stays topmost and is
 * centered on its parent. The button closes it with DialogResult.Cancel, and Escape presses it
 * through CancelButton.
 */
using System.Windows.Forms;
using System.Resources;

internal class PrintAbortDialog:Form
{
 public Button    CancelActionButton;
 public Label     AbortLabel;
 private TableLayoutPanel layoutPanel;
 private System.ComponentModel.Container components;
 
 public PrintAbortDialog()
 {
  InitializeComponent();
  ApplyLocalizedText();
 }
 
 private void ApplyLocalizedText()
 {
  ResourceManager resources=null;
  resources=SpreadResources.ResourceStrings2;
  Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this,"Capiton",resources.GetString("PrintAbortDialog.Title"));
  AbortLabel.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this,"Abort",resources.GetString("Label.Abort"));
  CancelActionButton.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this,"Cancel",resources.GetString("Button.Cancel"));
 }
 
 protected override void Dispose(bool disposing)
 {
  if(disposing && components!=null)
  {
   components.Dispose();
  }
  base.Dispose(disposing);
 }
 
 /// <summary>
 /// The button sits in the middle cell of a three-column table (25/50/25 percent) docked to the
 /// bottom, with blank controls filling the side cells so the button stays centered.
 /// </summary>
 private void InitializeComponent()
 {
  this.CancelActionButton = new Button();
  this.AbortLabel = new Label();
  this.layoutPanel = new TableLayoutPanel();
  SuspendLayout();
  this.layoutPanel.SuspendLayout();
  this.CancelActionButton.DialogResult = DialogResult.Cancel;
  this.CancelActionButton.Location = new System.Drawing.Point(72, 88);
  this.CancelActionButton.Name = "button1";
  this.CancelActionButton.Size = new System.Drawing.Size(56, 32);
  this.CancelActionButton.TabIndex = 0;
  this.CancelActionButton.Text = "Cancel";
  this.CancelActionButton.Dock=DockStyle.Fill;
  AbortLabel.Location = new System.Drawing.Point(8, 8);
  AbortLabel.Name = "label1";
  AbortLabel.Size = new System.Drawing.Size(184, 72);
  AbortLabel.TabIndex = 1;
  AbortLabel.Text = "Abort";
  AbortLabel.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
  layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,25.0f));
  layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,50.0f));
  layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,25.0f));
  layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent,100.0f));
  layoutPanel.Size = new System.Drawing.Size(200,35);
  layoutPanel.Dock=DockStyle.Bottom;
  layoutPanel.Controls.Add(new Control(),0,0);
  layoutPanel.Controls.Add(this.CancelActionButton,1,0);
  layoutPanel.Controls.Add(new Control(),2,0);
  AutoScaleMode = AutoScaleMode.Dpi;
  AutoScaleDimensions = new System.Drawing.SizeF(96,96);
  CancelButton = this.CancelActionButton;
  ClientSize = new System.Drawing.Size(200,125);
  Controls.AddRange(new Control[] {AbortLabel,layoutPanel});
  FormBorderStyle = FormBorderStyle.FixedDialog;
  MaximizeBox = false;
  MinimizeBox = false;
  Name = "PrintAbortDialog";
  ShowInTaskbar = false;
  StartPosition = FormStartPosition.CenterParent;
  Text = "PrintAbortDialog";
  TopMost = true;
  layoutPanel.ResumeLayout();
  ResumeLayout(false);
  PerformLayout();
 }
} 
