/*
 * Reads a stream of settings records for a spreadsheet control and applies them to the control,
 * its active view and its sheets. Each record starts with a 6-byte header: a 2-byte type and a
 * 4-byte length that counts the header as well. ReadRecord switches on the type, reads that
 * record's body and sets the matching properties. Types it does not handle go to the current
 * sheet's own ReadRecord, which also receives the sheets collection. FitsInStream checks string
 * lengths in several record types before the strings are read. Records 100, 101 and 102 change
 * which sheet later records target, so their order in the stream matters.
 */
using System;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
		/// <summary>
		/// Returns true when length is non-negative and no larger than the bytes left between the
		/// current position and the end. For a 100-byte stream at position 90, a length of 10
		/// passes and 11 fails. Callers run it before a length-prefixed string read, so a negative
		/// or oversized length ends parsing instead of starting the read.
		/// </summary>
		private static bool FitsInStream(System.IO.BinaryReader binaryReader, long length)
		{
			// Remaining bytes are computed from the stream's Length and Position, so the stream
			// must support both properties.
			return length >= 0 && length <= binaryReader.BaseStream.Length - binaryReader.BaseStream.Position;
		}

		/// <summary>
		/// Applies records one after another until the stream runs out, a record fails a check, or
		/// a header is unusable. sheetIndex picks the sheet whose per-sheet properties are set,
		/// with -1 meaning the active one. stringFormat is passed to every string read so the
		/// helper can decode the text. The result is the record length when that length exceeds the
		/// whole stream, with the position moved back onto that header; every other exit returns 0.
		/// </summary>
		private int ReadRecord(
			System.IO.BinaryReader binaryReader,
			int sheetIndex,
			byte stringFormat)
		{
			// Set when a record's contents fail a check. The break in that case leaves only the
			// switch, and the test after the switch then ends the loop, leaving the position
			// wherever the failed case stopped reading.
			bool flag = false;
			if (sheetIndex == -1)
			{
				// Resolved once here; records 100 and 102 can later point it at a different sheet
				// for the records that follow.
				sheetIndex = ActiveSheetIndex;
			}
			// Six bytes is the header size, so with fewer than six remaining no complete header
			// can follow and the loop ends with a result of 0.
			while (binaryReader.BaseStream.Length - binaryReader.BaseStream.Position >= (long)6)
			{
				// The two-byte record type. Zero or a negative value ends parsing at once, with
				// the position left just after this field rather than moved back.
				short num = binaryReader.ReadInt16();
				if (num <= (short)0)
				{
					return 0;
				}
				// Length of the whole record including the 6-byte header, which is why cases 72
				// and 103 take num2 - 6 as their body size.
				int num2 = binaryReader.ReadInt32();
				// A length larger than the entire stream is handed back to the caller after moving
				// back over the header, so the caller finds the header unread at the current
				// position and gets the raw length as the result.
				if ((long)num2 > binaryReader.BaseStream.Length)
				{
					binaryReader.BaseStream.Position -= 6L;
					return num2;
				}
				// A length that fits the stream as a whole but runs past its end from this
				// record's start counts as a truncated record: move back over the header and
				// return 0. Example: stream length 50, header starting at 40 and num2 = 20 gives
				// 40 + 20 = 60, which is more than 50.
				if (binaryReader.BaseStream.Position - 6L + (long)num2 > binaryReader.BaseStream.Length)
				{
					binaryReader.BaseStream.Position -= 6L;
					return 0;
				}
				// Each case reads its body straight from the reader, and nothing afterwards seeks
				// to the record's end. The next header is read from wherever the case stopped, so
				// a case that reads more or fewer than num2 - 6 bytes shifts every later header.
				switch (num)
				{
				// Two bytes: whether users may enter formulas in the active view, then whether the
				// target sheet recalculates automatically. Convert.ToBoolean on a byte treats any
				// nonzero value as true.
				case 3:
					{
						byte b = binaryReader.ReadByte();
						ActiveView.AllowUserFormulas = Convert.ToBoolean(b, System.Globalization.CultureInfo.InvariantCulture);
						byte b2 = binaryReader.ReadByte();
						// This setting goes to Sheets[sheetIndex], while the formula setting above
						// goes to ActiveView; the two can differ when sheetIndex was passed in
						// explicitly.
						Sheets[sheetIndex].AutoCalculation = Convert.ToBoolean(b2, System.Globalization.CultureInfo.InvariantCulture);
						break;
					}
				// Seven-byte body: a cell overflow byte, a 2-byte button draw code, a
				// retain-selection byte, and two more bytes.
				case 11:
					{
						byte b3 = binaryReader.ReadByte();
						short num4 = binaryReader.ReadInt16();
						byte b4 = binaryReader.ReadByte();
						byte b5 = binaryReader.ReadByte();
						byte b6 = binaryReader.ReadByte();
						// The draw code is a bit set: 1 CurrentCell, 2 CurrentColumn, 4
						// CurrentRow, 8 AlwaysPrimaryButton, 16 AlwaysSecondaryButton, and 0 means
						// Always. For example, 13 = 8 + 4 + 1 selects CurrentCell, CurrentRow and
						// AlwaysPrimaryButton. Any code outside 0 to 32 leaves ButtonDrawMode as
						// it was.
						switch (num4)
						{
						case 0:
							ActiveView.ButtonDrawMode = ButtonDrawModes.Always;
							break;
						case 1:
							ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell;
							break;
						case 2:
							ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn;
							break;
						case 3:
							// Code 3 = 1 + 2, so both the cell and column bits are combined.
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn);
							break;
						case 4:
							ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentRow;
							break;
						case 5:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow);
							break;
						case 6:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow);
							break;
						case 7:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow);
							break;
						case 8:
							ActiveView.ButtonDrawMode = ButtonDrawModes.AlwaysPrimaryButton;
							break;
						case 9:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton);
							break;
						case 10:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton);
							break;
						case 11:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton);
							break;
						case 12:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
							break;
						case 13:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
							break;
						case 14:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
							break;
						case 15:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
							break;
						case 16:
							ActiveView.ButtonDrawMode = ButtonDrawModes.AlwaysSecondaryButton;
							break;
						case 17:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 18:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 19:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 20:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 21:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 22:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 23:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 24:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 25:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 26:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 27:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 28:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 29:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 30:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 31:
							ActiveView.ButtonDrawMode = (ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						case 32:
							// Code 32 produces the same combination as code 24.
							ActiveView.ButtonDrawMode = (ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
							break;
						}
						// Both flags are applied whatever the draw code was, including codes the
						// switch did not match.
						ActiveView.RetainSelectionBlock = Convert.ToBoolean(b4, System.Globalization.CultureInfo.InvariantCulture);
						ActiveView.AllowCellOverflow = Convert.ToBoolean(b3, System.Globalization.CultureInfo.InvariantCulture);
						break;
					}
				// Eleven-byte body, in order: drag-drop, multi-range selection, arrow keys, auto
				// clipboard, a 2-byte Enter action code, permanent edit mode, replace edit mode,
				// move on focus, one further byte, and Tab handling.
				case 12:
					{
						byte b7 = binaryReader.ReadByte();
						byte b8 = binaryReader.ReadByte();
						byte b9 = binaryReader.ReadByte();
						byte b10 = binaryReader.ReadByte();
						short num5 = binaryReader.ReadInt16();
						byte b11 = binaryReader.ReadByte();
						byte b12 = binaryReader.ReadByte();
						byte b13 = binaryReader.ReadByte();
						byte b14 = binaryReader.ReadByte();
						byte b15 = binaryReader.ReadByte();
						ActiveView.AllowDragDrop = Convert.ToBoolean(b7, System.Globalization.CultureInfo.InvariantCulture);
						// Only a true byte changes the selection policy; a false byte leaves the
						// sheet's current policy alone.
						if (Convert.ToBoolean(b8, System.Globalization.CultureInfo.InvariantCulture))
						{
							Sheets[sheetIndex].SelectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
						}
						ActiveView.AutoClipboard = Convert.ToBoolean(b10, System.Globalization.CultureInfo.InvariantCulture);
						ActiveView.EditModePermanent = Convert.ToBoolean(b11, System.Globalization.CultureInfo.InvariantCulture);
						ActiveView.EditModeReplace = Convert.ToBoolean(b12, System.Globalization.CultureInfo.InvariantCulture);
						ActiveView.MoveActiveOnFocus = Convert.ToBoolean(b13, System.Globalization.CultureInfo.InvariantCulture);
						// Fetches twelve input maps. The first six are the WhenAncestorOfFocused
						// maps and the last six the WhenFocused maps, each group in the order
						// Normal, ReadOnly, RowMode, SingleSelect, MultiSelect, ExtendedSelect.
						// The Put calls below add or replace bindings in these maps.
						InputMap inputMap = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.Normal);
						InputMap inputMap2 = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.ReadOnly);
						InputMap inputMap3 = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.RowMode);
						InputMap inputMap4 = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.SingleSelect);
						InputMap inputMap5 = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.MultiSelect);
						InputMap inputMap6 = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.ExtendedSelect);
						InputMap inputMap7 = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.Normal);
						InputMap inputMap8 = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.ReadOnly);
						InputMap inputMap9 = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.RowMode);
						InputMap inputMap10 = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.SingleSelect);
						InputMap inputMap11 = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.MultiSelect);
						InputMap inputMap12 = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.ExtendedSelect);
						// Enter key action. Codes 0 and 7 make Enter stop editing in the ancestor
						// Normal and RowMode maps and start editing in the focused Normal and
						// RowMode maps. Code 1 moves to the previous row, 2 and 8 to the next row,
						// 3 and 6 to the previous column, 4 and 5 to the next column, each in all
						// twelve maps. Any other code leaves the Enter bindings unchanged.
						switch (num5)
						{
						case 0:
							// Only four maps change for this code; the ReadOnly and selection-mode
							// maps keep whatever Enter binding they already had.
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StopEditing);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StopEditing);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StartEditing);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StartEditing);
							break;
						case 1:
							// Every map gets the same binding, so Enter moves up a row in every
							// operation mode and focus state.
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap4.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap5.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap6.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap10.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap11.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							inputMap12.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousRow);
							break;
						case 2:
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap4.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap5.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap6.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap10.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap11.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap12.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							break;
						case 3:
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap4.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap5.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap6.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap10.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap11.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap12.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							break;
						case 4:
							// Codes 4 and 5 write identical bindings.
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap4.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap5.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap6.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap10.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap11.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap12.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							break;
						case 5:
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap4.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap5.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap6.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap10.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap11.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap12.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							break;
						case 6:
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap4.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap5.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap6.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap10.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap11.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap12.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							break;
						case 7:
							// Code 7 writes the same bindings as code 0.
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StopEditing);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StopEditing);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StartEditing);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.StartEditing);
							break;
						case 8:
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap4.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap5.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap6.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap10.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap11.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							inputMap12.Put(new Keystroke(System.Windows.Forms.Keys.Return, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextRow);
							break;
						}
						// Tab handling touches only the Normal and ReadOnly maps of both groups. A
						// true byte binds Tab and Shift+Tab to wrapping column moves; a false byte
						// binds both strokes to SpreadActions.None.
						if (Convert.ToBoolean(b15, System.Globalization.CultureInfo.InvariantCulture))
						{
							// Shift+Tab is a separate Keystroke from plain Tab, so each modifier
							// combination needs its own Put.
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumnWrap);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumnWrap);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumnWrap);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumnWrap);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
						}
						else
						{
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.None);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap2.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.None);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap8.Put(new Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), SpreadActions.None);
						}
						// Arrow key byte. True binds Left and Right, plain and with Shift, Control
						// or both, to column moves and extends in the ancestor Normal and RowMode
						// maps. False binds the same eight strokes to None in the focused Normal
						// and RowMode maps. Each branch writes a different map group, so one
						// branch does not undo what the other set in an earlier record.
						if (Convert.ToBoolean(b9, System.Globalization.CultureInfo.InvariantCulture))
						{
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift), SpreadActions.ExtendToPreviousColumn);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift), SpreadActions.ExtendToNextColumn);
							// With Control held, the arrows do the same plain column move as
							// without it.
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Control), SpreadActions.MoveToPreviousColumn);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Control), SpreadActions.MoveToNextColumn);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.ExtendToPreviousColumn);
							inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.ExtendToNextColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.None), SpreadActions.MoveToPreviousColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.None), SpreadActions.MoveToNextColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift), SpreadActions.ExtendToPreviousColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift), SpreadActions.ExtendToNextColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Control), SpreadActions.MoveToPreviousColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Control), SpreadActions.MoveToNextColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.ExtendToPreviousColumn);
							inputMap3.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.ExtendToNextColumn);
						}
						else
						{
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Control), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Control), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.None);
							inputMap7.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.None), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Control), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Control), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.None);
							inputMap9.Put(new Keystroke(System.Windows.Forms.Keys.Right, System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control), SpreadActions.None);
						}
						break;
					}
				// Four bytes. The second, third and fourth set column moving, row moving and the
				// target sheet's visibility; the moves apply to the control as a whole.
				case 107:
					{
						byte b16 = binaryReader.ReadByte();
						byte b17 = binaryReader.ReadByte();
						byte b18 = binaryReader.ReadByte();
						byte b19 = binaryReader.ReadByte();
						Sheets[sheetIndex].Visible = Convert.ToBoolean(b19);
						AllowColumnMove = Convert.ToBoolean(b17);
						AllowRowMove = Convert.ToBoolean(b18);
						break;
					}
				// The 2-byte value is cast straight to OperationMode with no range check, so the
				// numbers in the stream must match that enum's values.
				case 29:
					{
						short num6 = binaryReader.ReadInt16();
						Sheets[sheetIndex].OperationMode = (OperationMode)num6;
						break;
					}
				// Five bytes: horizontal mode, vertical mode, a shared always-show flag, and the
				// max-align and show-max settings.
				case 35:
					{
						byte b20 = binaryReader.ReadByte();
						byte b21 = binaryReader.ReadByte();
						byte b22 = binaryReader.ReadByte();
						byte b23 = binaryReader.ReadByte();
						byte b24 = binaryReader.ReadByte();
						ScrollBarMaxAlign = Convert.ToBoolean(b23);
						ScrollBarShowMax = Convert.ToBoolean(b24);
						// Mode 0 hides the bar. Mode 1 shows it always when the shared flag is
						// set, or as needed otherwise. Any other mode leaves that bar's policy as
						// it was.
						switch (b20)
						{
						case 0:
							ActiveView.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
							break;
						case 1:
							if (Convert.ToBoolean(b22))
							{
								ActiveView.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
							}
							else
							{
								ActiveView.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
							}
							break;
						}
						// The vertical bar uses the same shared flag as the horizontal one, so
						// both bars cannot differ between Always and AsNeeded.
						switch (b21)
						{
						case 0:
							ActiveView.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
							break;
						case 1:
							if (Convert.ToBoolean(b22))
							{
								ActiveView.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
							}
							else
							{
								ActiveView.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
							}
							break;
						}
						break;
					}
				// Bit set for SelectionBlockOptions: 1 Columns, 2 Rows, 4 Cells, 8 Sheet, with 0
				// meaning None. For example, 6 = 4 + 2 gives Cells | Rows. Values outside 0 to 15
				// leave the option unchanged.
				case 36:
					{
						short num7 = binaryReader.ReadInt16();
						switch (num7)
						{
						case 0:
							ActiveView.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
							break;
						case 1:
							ActiveView.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Columns;
							break;
						case 2:
							ActiveView.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Rows;
							break;
						case 3:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Columns);
							break;
						case 4:
							ActiveView.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Cells;
							break;
						case 5:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Columns);
							break;
						case 6:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows);
							break;
						case 7:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Columns);
							break;
						case 8:
							ActiveView.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Sheet;
							break;
						case 9:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet);
							break;
						case 10:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Sheet);
							break;
						case 11:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet);
							break;
						case 12:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Sheet);
							break;
						case 13:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet);
							break;
						case 14:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Sheet);
							break;
						case 15:
							ActiveView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows | FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet);
							break;
						}
						break;
					}
				// Fixed 28-byte body (two bytes, a short and six integers), read so that the
				// position reaches the next header.
				case 57:
					{
						byte b25 = binaryReader.ReadByte();
						byte b26 = binaryReader.ReadByte();
						short num8 = binaryReader.ReadInt16();
						int num9 = binaryReader.ReadInt32();
						int num10 = binaryReader.ReadInt32();
						int num11 = binaryReader.ReadInt32();
						int num12 = binaryReader.ReadInt32();
						int num13 = binaryReader.ReadInt32();
						int num14 = binaryReader.ReadInt32();
						break;
					}
				// The layout depends on the record length. A length of 10 means a 4-byte body of
				// two shorts. Any other length means a short, four integers, then two bitmaps
				// taking as many bytes as SpreadBinaryHelper.ReadBitmap consumes.
				case 61:
					{
						if (num2 == 10)
						{
							short num15 = binaryReader.ReadInt16();
							short num16 = binaryReader.ReadInt16();
						}
						else
						{
							short num17 = binaryReader.ReadInt16();
							long num18 = binaryReader.ReadInt32();
							long num19 = binaryReader.ReadInt32();
							long num20 = binaryReader.ReadInt32();
							long num21 = binaryReader.ReadInt32();
							System.Drawing.Bitmap bitmap = SpreadBinaryHelper.ReadBitmap(binaryReader);
							System.Drawing.Bitmap bitmap2 = SpreadBinaryHelper.ReadBitmap(binaryReader);
						}
						break;
					}
				// Same layout as the longer form of record 61, with no length-based choice.
				case 62:
					{
						short num22 = binaryReader.ReadInt16();
						long num23 = binaryReader.ReadInt32();
						long num24 = binaryReader.ReadInt32();
						long num25 = binaryReader.ReadInt32();
						long num26 = binaryReader.ReadInt32();
						System.Drawing.Bitmap bitmap3 = SpreadBinaryHelper.ReadBitmap(binaryReader);
						System.Drawing.Bitmap bitmap4 = SpreadBinaryHelper.ReadBitmap(binaryReader);
						break;
					}
				// Three bytes: formula entry for the active view, the target sheet's
				// LegacyCalcFlag, and one more byte that brings the position to the record's end.
				case 64:
					{
						byte b27 = binaryReader.ReadByte();
						ActiveView.AllowUserFormulas = Convert.ToBoolean(b27, System.Globalization.CultureInfo.InvariantCulture);
						byte b28 = binaryReader.ReadByte();
						Sheets[sheetIndex].LegacyCalcFlag = Convert.ToBoolean(b28, System.Globalization.CultureInfo.InvariantCulture);
						byte b29 = binaryReader.ReadByte();
						break;
					}
				case 66:
					{
						short num27 = binaryReader.ReadInt16();
						break;
					}
				// Body: an entry count and a 4-byte value, then for each entry five integer
				// lengths and a short, followed by five runs of characters with those lengths. A
				// count of zero or less reads no entries.
				case 67:
					{
						short num28 = binaryReader.ReadInt16();
						long num29 = binaryReader.ReadInt32();
						for (int num30 = 0; num30 < (int)num28; num30++)
						{
							int num31 = (int)binaryReader.ReadInt32();
							int num32 = (int)binaryReader.ReadInt32();
							int num33 = (int)binaryReader.ReadInt32();
							int num34 = (int)binaryReader.ReadInt32();
							int num35 = (int)binaryReader.ReadInt32();
							int num36 = (int)binaryReader.ReadInt16();
							System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
							// Each ReadChar takes as many bytes as the reader's encoding needs for
							// one character, so the byte size of a run is not simply its length.
							for (int j = 0; j < num31; j++)
							{
								stringBuilder.Append(binaryReader.ReadChar());
							}
							string text = stringBuilder.ToString();
							System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
							for (int k = 0; k < num32; k++)
							{
								stringBuilder.Append(binaryReader.ReadChar());
							}
							string secondText = stringBuilder.ToString();
							System.Text.StringBuilder stringBuilder3 = new System.Text.StringBuilder();
							for (int l = 0; l < num33; l++)
							{
								stringBuilder.Append(binaryReader.ReadChar());
							}
							string text2 = stringBuilder.ToString();
							System.Text.StringBuilder stringBuilder4 = new System.Text.StringBuilder();
							for (int m = 0; m < num34; m++)
							{
								stringBuilder.Append(binaryReader.ReadChar());
							}
							string text3 = stringBuilder.ToString();
							System.Text.StringBuilder stringBuilder5 = new System.Text.StringBuilder();
							for (int n = 0; n < num35; n++)
							{
								stringBuilder.Append(binaryReader.ReadChar());
							}
							string text4 = stringBuilder.ToString();
						}
						break;
					}
				// Twelve-byte body of three integers.
				case 69:
					{
						int[] array = new int[]
						{
							binaryReader.ReadInt32(),
							binaryReader.ReadInt32(),
							binaryReader.ReadInt32()
						};
						break;
					}
				case 71:
					{
						byte b30 = binaryReader.ReadByte();
						break;
					}
				// Skips the whole body: num2 - 6 is the record length without the header. For a
				// length below 6 the count is negative, and ReadBytes throws for a negative count.
				case 72:
					{
						binaryReader.ReadBytes(num2 - 6);
						break;
					}
				// The first byte turns on vertical tracking and the second horizontal. Both
				// nonzero gives Both, exactly one gives that direction, and neither gives Off.
				case 73:
					{
						byte b31 = binaryReader.ReadByte();
						byte b32 = binaryReader.ReadByte();
						if (b31 != 0 && b32 != 0)
						{
							ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Both;
						}
						else if (b31 != 0)
						{
							ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Vertical;
						}
						else if (b32 != 0)
						{
							ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Horizontal;
						}
						else
						{
							ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Off;
						}
						break;
					}
				case 74:
					{
						byte b33 = binaryReader.ReadByte();
						break;
					}
				case 80:
					{
						short num37 = binaryReader.ReadInt16();
						break;
					}
				// Text tip record. Layout: policy byte, 4-byte delay, back color RGB plus a byte,
				// fore color RGB plus a byte, four integers, eight flag bytes, a 4-byte name
				// length and the font name.
				case 81:
					{
						byte b34 = binaryReader.ReadByte();
						int num38 = (int)binaryReader.ReadInt32();
						int num39 = Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture);
						int num40 = Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture);
						int num41 = Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture);
						byte b35 = binaryReader.ReadByte();
						int num42 = Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture);
						int num43 = Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture);
						int num44 = Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture);
						byte b36 = binaryReader.ReadByte();
						System.Drawing.Color backColor = System.Drawing.Color.FromArgb(num39, num40, num41);
						System.Drawing.Color foreColor = System.Drawing.Color.FromArgb(num42, num43, num44);
						int num45 = (int)binaryReader.ReadInt32();
						int num46 = (int)binaryReader.ReadInt32();
						int num47 = (int)binaryReader.ReadInt32();
						int num48 = (int)binaryReader.ReadInt32();
						byte b37 = binaryReader.ReadByte();
						byte b38 = binaryReader.ReadByte();
						byte b39 = binaryReader.ReadByte();
						byte b40 = binaryReader.ReadByte();
						byte b41 = binaryReader.ReadByte();
						byte b42 = binaryReader.ReadByte();
						byte b43 = binaryReader.ReadByte();
						byte b44 = binaryReader.ReadByte();
						int num49 = (int)binaryReader.ReadInt32();
						// Checked before any property is set, so a bad name length applies nothing
						// from this record and ends the loop.
						if (!FitsInStream(binaryReader, num49))
						{
							flag = true;
							break;
						}
						// The font family name, decoded according to stringFormat.
						string string2 = SpreadBinaryHelper.ReadString(binaryReader, num49, stringFormat);
						ActiveView.TextTipDelay = num38;
						ActiveView.TextTipPolicy = (TextTipPolicy)Convert.ToInt32(b34);
						// A color is applied only when the byte after it is 0; any other value
						// keeps the current color.
						if (b35 == 0)
						{
							ActiveView.TextTipAppearance.BackColor = backColor;
						}
						if (b36 == 0)
						{
							ActiveView.TextTipAppearance.ForeColor = foreColor;
						}
						// A weight of exactly 700 in the fourth integer gives Bold; any other
						// weight, heavier ones included, stays Regular. The first three flag bytes
						// then add Italic, Underline and Strikeout.
						System.Drawing.FontStyle fontStyle = (num48 == 700) ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;
						fontStyle |= (Convert.ToBoolean(b37, System.Globalization.CultureInfo.InvariantCulture) ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular);
						fontStyle |= (Convert.ToBoolean(b38, System.Globalization.CultureInfo.InvariantCulture) ? System.Drawing.FontStyle.Underline : System.Drawing.FontStyle.Regular);
						fontStyle |= (Convert.ToBoolean(b39, System.Globalization.CultureInfo.InvariantCulture) ? System.Drawing.FontStyle.Strikeout : System.Drawing.FontStyle.Regular);
						// The division is on integers before the result becomes a float, so only
						// whole units survive. For example, -1250 gives -12 and then 12. Any value
						// from -99 to 99 gives 0, and the font is then left unchanged.
						float num50 = global::System.Math.Abs(num45 / 100);
						if (num50 > 0f)
						{
							// Font sizes given this way are in points, the default unit of this
							// Font constructor.
							ActiveView.TextTipAppearance.Font = new System.Drawing.Font(string2, num50, fontStyle);
						}
						break;
					}
				case 83:
					{
						// Values up to 2, negatives included, show the cell note indicator; 3 and
						// above hide it.
						short num51 = binaryReader.ReadInt16();
						ActiveView.CellNoteIndicatorVisible = (num51 <= 2);
						break;
					}
				case 84:
					{
						short num52 = binaryReader.ReadInt16();
						// Codes 0 to 3 map to Off, Vertical, Horizontal and Both; other values
						// leave ScrollTipPolicy unchanged.
						switch (num52)
						{
						case 0:
							ScrollTipPolicy = FarPoint.Win.Spread.ScrollTipPolicy.Off;
							break;
						case 1:
							ScrollTipPolicy = FarPoint.Win.Spread.ScrollTipPolicy.Vertical;
							break;
						case 2:
							ScrollTipPolicy = FarPoint.Win.Spread.ScrollTipPolicy.Horizontal;
							break;
						case 3:
							ScrollTipPolicy = FarPoint.Win.Spread.ScrollTipPolicy.Both;
							break;
						}
						break;
					}
				case 87:
				{
					int num53 = (int)binaryReader.ReadInt32();
					break;
				}
				// Six string lengths followed by six strings.
				case 88:
				{
					short num54 = binaryReader.ReadInt16();
					short num55 = binaryReader.ReadInt16();
					short num56 = binaryReader.ReadInt16();
					short num57 = binaryReader.ReadInt16();
					short num58 = binaryReader.ReadInt16();
					short num59 = binaryReader.ReadInt16();
					// All six lengths must be non-negative, and their sum, taken as a long, must
					// fit in the remaining bytes before any string is read. A failure reads none
					// of the strings.
					if (num54 < 0 || num55 < 0 || num56 < 0 || num57 < 0 || num58 < 0 || num59 < 0 || !FitsInStream(binaryReader, (long)num54 + num55 + num56 + num57 + num58 + num59))
					{
						flag = true;
						break;
					}
					string string3 = SpreadBinaryHelper.ReadString(binaryReader, num54, stringFormat);
					string string4 = SpreadBinaryHelper.ReadString(binaryReader, num55, stringFormat);
					string string5 = SpreadBinaryHelper.ReadString(binaryReader, num56, stringFormat);
					string string6 = SpreadBinaryHelper.ReadString(binaryReader, num57, stringFormat);
					string string7 = SpreadBinaryHelper.ReadString(binaryReader, num58, stringFormat);
					string string8 = SpreadBinaryHelper.ReadString(binaryReader, num59, stringFormat);
					break;
				}
				// A 4-byte integer, then a string filling the rest of the record: num2 - 10 is the
				// record length less the 6-byte header and that integer.
				case 91:
					{
						int num60 = (int)binaryReader.ReadInt32();
						if (!FitsInStream(binaryReader, (long)num2 - 10L))
						{
							flag = true;
							break;
						}
						string text5 = SpreadBinaryHelper.ReadString(binaryReader, num2 - 10, stringFormat);
						break;
					}
				// One byte setting whether edit text may overflow into neighboring cells.
				case 95:
					{
						byte b45 = binaryReader.ReadByte();
						AllowEditOverflow = Convert.ToBoolean(b45, System.Globalization.CultureInfo.InvariantCulture);
						break;
					}
				// Makes an existing sheet active and the target of the records that follow. The
				// index must be below the current sheet count, so a 101 record that sets the count
				// has to come earlier in the stream.
				case 100:
					{
						short num61 = binaryReader.ReadInt16();
						if (num61 < 0 || (int)num61 >= Sheets.Count)
						{
							flag = true;
							break;
						}
						ActiveSheetIndex = (int)num61;
						sheetIndex = (int)num61;
						// Sheet 0's cachedFonts and cachedFontHeights are assigned to the chosen
						// sheet; record 104 indexes these caches through ActiveSheet.
						Sheets[(int)num61].cachedFonts = Sheets[0].cachedFonts;
						Sheets[(int)num61].cachedFontHeights = Sheets[0].cachedFontHeights;
						break;
					}
				// Clears all sheets and then sets SheetCount to the given number; a negative count
				// stops parsing. The local sheetIndex keeps its earlier value.
				case 101:
					{
						short num62 = binaryReader.ReadInt16();
						if (num62 < 0)
						{
							flag = true;
							break;
						}
						Sheets.Clear();
						SheetCount = (int)num62;
						break;
					}
				// Same checks and effect as record 100, without the font cache assignment.
				case 102:
					{
						short num63 = binaryReader.ReadInt16();
						if (num63 < 0 || (int)num63 >= Sheets.Count)
						{
							flag = true;
							break;
						}
						ActiveSheetIndex = (int)num63;
						sheetIndex = (int)num63;
						break;
					}
				// Sheet name filling the body, num2 - 6 bytes after the header. It is applied to
				// ActiveSheet rather than to Sheets[sheetIndex].
				case 103:
					{
						if (!FitsInStream(binaryReader, (long)num2 - 6L))
						{
							flag = true;
							break;
						}
						string value = SpreadBinaryHelper.ReadString(binaryReader, num2 - 6, stringFormat);
						ActiveSheet.SheetName = value;
						break;
					}
				// Tab strip settings: a policy code, an 8-byte ratio applied as read, and a font
				// index into ActiveSheet's font cache.
				case 104:
					{
						short num64 = binaryReader.ReadInt16();
						double num65 = binaryReader.ReadDouble();
						short num66 = binaryReader.ReadInt16();
						// Codes 0, 1 and 2 map to AsNeeded, Always and Never; other codes leave
						// TabStripPolicy unchanged.
						switch (num64)
						{
						case 0:
							TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.AsNeeded;
							break;
						case 1:
							TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Always;
							break;
						case 2:
							TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;
							break;
						}
						TabStripRatio = num65;
						// -1 means no font, so it skips the lookup; any other negative value fails
						// the check below.
						if (num66 != -1)
						{
							// The index must be valid for both cachedFonts and cachedFontHeights.
							// After the font is applied, the entry at the same index in
							// cachedFontHeights is raised by one.
							if (num66 < 0 || (int)num66 >= ((System.Collections.ICollection)ActiveSheet.cachedFonts).Count || (int)num66 >= ((System.Collections.ICollection)ActiveSheet.cachedFontHeights).Count)
							{
								flag = true;
								break;
							}
							TabStrip.DefaultSheetTab.Font = ActiveSheet.cachedFonts[(int)num66];
							ActiveSheet.cachedFontHeights[(int)num66]++;
						}
						break;
					}
				// Scroll bar sizes: the first short is the vertical bar width and the second the
				// horizontal bar height. Two RGB colors follow, each with one extra byte.
				case 106:
					{
						short num67 = binaryReader.ReadInt16();
						short num68 = binaryReader.ReadInt16();
						System.Drawing.Color backColor2 = System.Drawing.Color.FromArgb(Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture));
						binaryReader.ReadByte();
						System.Drawing.Color foreColor2 = System.Drawing.Color.FromArgb(Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(binaryReader.ReadByte(), System.Globalization.CultureInfo.InvariantCulture));
						binaryReader.ReadByte();
						HorizontalScrollBarHeight = (int)num68;
						VerticalScrollBarWidth = (int)num67;
						break;
					}
				// Print strings. The first integer is the abort message length and the second the
				// job name length, but the job name is read first, so the lengths are used in
				// reverse order. Both lengths must be non-negative and together fit in the
				// remaining bytes.
				case 109:
					{
						long num69 = binaryReader.ReadInt32();
						long num70 = binaryReader.ReadInt32();
						if (num69 < 0 || num70 < 0 || !FitsInStream(binaryReader, num69 + num70))
						{
							flag = true;
							break;
						}
						// The cast to int holds because both values come from ReadInt32 and passed
						// the checks above.
						string jobName = SpreadBinaryHelper.ReadString(binaryReader, (int)num70, stringFormat);
						string abortMessage = SpreadBinaryHelper.ReadString(binaryReader, (int)num69, stringFormat);
						ActiveSheet.PrintInfo.AbortMessage = abortMessage;
						ActiveSheet.PrintInfo.JobName = jobName;
						break;
					}
				// Reads no body, so the position stays just after the header.
				case 30:
				{
					break;
				}
				// Any other type goes to the target sheet's own ReadRecord with the type, full
				// length, string format and the sheets collection. A false return ends the loop.
				default:
				{
					bool num71 = Sheets[sheetIndex].ReadRecord(binaryReader, num, num2, stringFormat, Sheets);
					if (!num71)
					{
						flag = true;
					}
					break;
				}
				}
				// Parsing stops after a record that leaves the position at the end of the stream
				// or that set flag; otherwise the loop checks for another full header.
				if (binaryReader.BaseStream.Position >= binaryReader.BaseStream.Length || flag)
				{
					break;
				}
			}
			// Reached when fewer than six bytes remain, the stream is used up, or a record failed
			// a check. Each of these returns 0, so the result alone does not tell them apart.
			return 0;
		}
    }
}
