/*
 * Shows a password dialog that protects or unprotects the structure of the RalraNo spread, with
 * the mode chosen from IsProtectedStructure in the constructor. To unprotect, the typed password
 * is passed to SetProtect; a wrong one shows a message and keeps the dialog open. To protect, a
 * non-empty password must be typed again in a second dialog, while an empty one protects at once.
 * Any success raises a full cell-state update and closes the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.UI;

internal class ProtectSheetDialog2 : InputTextDialog
{
	private ComponentResourceManager resources;

	private RalraNo spread;

	private IContainer components;

	internal ProtectSheetDialog2(RalraNo spread)
		: base(capsLockVisible: true)
	{
		this.spread = spread;
		InitializeComponent();
		UseSystemPasswordChar = true;
		resources = new ComponentResourceManager(typeof(ProtectSheetDialog2));
		bool isProtectedStructure = spread.IsProtectedStructure;
		CultureInfo currentCulture = CultureInfo.CurrentCulture;
		if (isProtectedStructure)
		{
			Title = resources.GetString("Unprotected.Title", currentCulture);
			Label = resources.GetString("Unprotected.PasswordLabel", currentCulture);
			SetCompactLayout();
		}
		else
		{
			Title = resources.GetString("Protected.Title", currentCulture);
			Label = resources.GetString("Protected.PasswordLabel", currentCulture);
		}
	}

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		SetTextboxFocus();
	}

	protected override void OnAccept()
	{
		if (spread.IsProtectedStructure)
		{
			if (!spread.SetProtect(protect: false, Text))
			{
				MessageBox.Show(resources.GetString("Unprotected.WrongPassword", CultureInfo.CurrentCulture), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				SetTextboxFocus();
				return;
			}
		}
		else
		{
			string text = Text;
			if (!string.IsNullOrEmpty(text))
			{
				// Makes this dialog invisible while the confirmation dialog is open. Opacity comes
				// back only on failure, because success closes the dialog.
				base.Opacity = 0d;
				if (!InputPasswordAgain(text))
				{
					base.Opacity = 1d;
					SetTextboxFocus();
					return;
				}
			}
			// Also reached with an empty or null text, which skips confirmation.
			spread.SetProtect(protect: true, text);
		}
		SpreadWinUIManager spreadWinUIManager = spread.AsWorkbook().WorkbookSet.UIManager as SpreadWinUIManager;
		spreadWinUIManager?.RaiseStateChanged(StateEventArgs.GetFullUpdateEventArgs(StateType.Cell));
		base.DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Returns true only if the second entry is accepted with OK and exactly equals pwd. A
	/// cancelled confirmation returns false without a message.
	/// </summary>
	private bool InputPasswordAgain(string pwd)
	{
		using InputTextDialog inputTextDialog = new InputTextDialog(capsLockVisible: true);
		inputTextDialog.UseSystemPasswordChar = true;
		CultureInfo currentCulture = CultureInfo.CurrentCulture;
		inputTextDialog.Title = resources.GetString("ProtectedConfirm.Title", currentCulture);
		inputTextDialog.Label = resources.GetString("ProtectedConfirm.PasswordLabel", currentCulture);
		inputTextDialog.Text = "";
		inputTextDialog.SetTextboxFocus();
		if (inputTextDialog.ShowDialog(this) == DialogResult.OK)
		{
			if (!pwd.Equals(inputTextDialog.Text))
			{
				MessageBox.Show(resources.GetString("ProtectedConfirm.WrongPassword", currentCulture), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			return true;
		}
		return false;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
	}
}
