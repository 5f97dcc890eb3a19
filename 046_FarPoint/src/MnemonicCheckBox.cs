/*
 * When a focused, already checked box gets its own mnemonic, focus moves to the next control
 * instead of reaching the base handling.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class MnemonicCheckBox : CheckBox
	{
		protected override bool ProcessMnemonic(char charCode)
		{
			if (base.Checked && Focused && Control.IsMnemonic(charCode, Text))
			{
				FindForm().GetNextControl(this, forward: true)?.Focus();
				return false;
			}
			return base.ProcessMnemonic(charCode);
		}
	}
