/*
 * Parses a stream of binary settings records and applies each one to the control, its active view,
 * its input maps or one of its sheets. ReadSpreadSettings loops over records that each begin with
 * a 2-byte id and a 4-byte length, where the length counts those 6 header bytes. It dispatches on
 * the id, reads the payload fields in a fixed order and writes them to properties. Ids it has no
 * case for go to the target sheet's m_cl method, whose false result ends the loop. FitsInRecord
 * bounds every variable-length read by the current record's end, and records 100, 101 and 102 can
 * change which sheet later records reach, so record order in the stream matters.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : System.Windows.Forms.Control,
        ISerializeSupport,
        ISerializeSettings,
        ISerializeStyles,
        ISerializeData,
        ISerializePresentation2, ISerializePresentation,
        IInternalCommunication,
        ISupportInitialize,
        ISerializeSupport3,
        ISerializeStyles2,
        ISerializeDrawing,
        IWindowlessChildSupport,
        IHostChildControls,
        IManipulationEvents,
        ITouchEvents,
        ITouchStatusProvider,
        ISheetViewInitializer,
        ICustomTypeDescriptor
    {

        /// <summary>
        /// Reads records from the reader's current position until the stream ends, a header is
        /// invalid, a bound check fails, or the default branch asks to stop. It returns 0 in all
        /// those cases except one: when a record declares a length larger than the whole stream, it
        /// moves back over the 6 header bytes and returns that length. A sheetIndex of -1 means the
        /// active sheet. charSet is passed to every encoded-string read and to m_cl. Each case must
        /// consume exactly its payload, because the loop never seeks to the record end before
        /// reading the next header.
        /// </summary>
        private int ReadSpreadSettings(System.IO.BinaryReader reader, int sheetIndex, byte charSet)
        {
            // Set only by the default branch when m_cl returns false. It is checked after the
            // switch, so the current record is fully handled before the loop exits.
            bool stopReading = false;
            if (sheetIndex == -1)
            {
                // -1 selects whichever sheet is active at entry. Records 100 and 102 can retarget
                // sheetIndex later in the same call, and every later case that indexes Sheets
                // follows that change.
                sheetIndex = ActiveSheetIndex;
            }
            while (true)
            {
                // A header needs 6 bytes: 2 for the id and 4 for the length. With fewer remaining,
                // for example 4 trailing bytes after the last record, those bytes are left unread
                // and the method returns 0.
                if (reader.BaseStream.Length - reader.BaseStream.Position < 6)
                {
                    return 0;
                }
                // The id chooses the case below. The length read next decides where the record
                // ends.
                short recordId = reader.ReadInt16();
                // An id of zero or below ends reading with 0. The 2 id bytes have already been
                // consumed here and are not moved back over.
                if (recordId <= 0)
                    return 0;
                // The length covers the whole record, header included, so the payload is
                // recordLength - 6 bytes. A record of length 10 therefore carries a 4-byte
                // payload, and one of length 6 carries none.
                int recordLength = (int)reader.ReadInt32();
                // A length larger than the entire stream is handed back to the caller rather than
                // read. This branch is tested before the end-of-record check, so a huge length is
                // reported instead of being treated as a short stream.
                if (recordLength > reader.BaseStream.Length)
                {
                    // Moving back 6 bytes leaves the position on this record's id, so a caller
                    // that receives the returned length finds the header unread.
                    reader.BaseStream.Position -= 6;
                    return recordLength;
                }
                // Here the length fits inside the stream size, but this record would still end
                // past the stream end. Example: a header at 990 in a 1000-byte stream with length
                // 20 would end at 1010. The position goes back to 990 and 0 is returned without
                // reading the payload.
                if ((reader.BaseStream.Position - 6 + recordLength) > reader.BaseStream.Length)
                {
                    reader.BaseStream.Position -= 6;
                    return 0;
                }
                // Absolute position just past this record, used by FitsInRecord to bound
                // variable-length reads. Example: with the header at 200 and length 30, the
                // position after the header is 206 and recordEnd is 230, leaving 24 payload bytes.
                long recordEnd = reader.BaseStream.Position - 6 + recordLength;
                // Each case reads its layout field by field in stream order. Reading fewer or more
                // bytes than the record holds would shift the next header read onto payload bytes
                // and misread every later record.
                switch (recordId)
                {
                    // 2-byte payload. The first byte sets user formula entry on the active view,
                    // and the second sets automatic calculation on the target sheet.
                    // Convert.ToBoolean turns any nonzero byte into true and only zero into false.
                    case 3:
                        {
                            byte allowUserFormulas = reader.ReadByte();
                            ActiveView.AllowUserFormulas = Convert.ToBoolean(allowUserFormulas, CultureInfo.InvariantCulture);
                            byte autoCalculation = reader.ReadByte();
                            Sheets[sheetIndex].AutoCalculation = Convert.ToBoolean(autoCalculation, CultureInfo.InvariantCulture);

                            break;
                        }
                    // 6-byte payload: one flag byte, a 16-bit button drawing code, then four more
                    // flag bytes. The button code, selection-block retention and cell overflow are
                    // the values written to the active view below.
                    case 11:
                        {
                            byte allowCellOverFlow = reader.ReadByte();
                            int buttonDrawMode = (int)reader.ReadInt16();
                            byte showScrollBar = reader.ReadByte();
                            byte retainSelectionBlock = reader.ReadByte();
                            byte AlltoXMLSpread = reader.ReadByte();
                            // For codes 1 to 31 the code packs ButtonDrawModes flags as bits: 1
                            // CurrentCell, 2 CurrentColumn, 4 CurrentRow, 8 AlwaysPrimaryButton
                            // and 16 AlwaysSecondaryButton. Example: 13 = 1 + 4 + 8 gives
                            // CurrentCell, CurrentRow and AlwaysPrimaryButton. A code with no case
                            // here, such as a negative value, leaves ButtonDrawMode as it was.
                            switch (buttonDrawMode)
                            {
                                // Zero is the one code that sets the Always value instead of a
                                // combination of bits.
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
                                    // 3 = 1 + 2, so both the current cell and current column flags
                                    // are set.
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn;
                                    break;
                                case 4:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentRow;
                                    break;
                                case 5:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow;
                                    break;
                                case 6:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow;
                                    break;
                                case 7:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow;
                                    break;
                                case 8:
                                    // From 8 upward, bit 8 adds AlwaysPrimaryButton to whatever
                                    // bits 1, 2 and 4 select. Example: 11 = 8 + 2 + 1.
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 9:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 10:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 11:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 12:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 13:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 14:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 15:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton;
                                    break;
                                case 16:
                                    // From 16 upward, bit 16 adds AlwaysSecondaryButton. Codes 24
                                    // to 31 carry both always-button flags together with the lower
                                    // bits.
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 17:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 18:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 19:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 20:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 21:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 22:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 23:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 24:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 25:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 26:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 27:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 28:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 29:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 30:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 31:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                                case 32:
                                    ActiveView.ButtonDrawMode = ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton;
                                    break;
                            }
                            // These two assignments run after the button switch whatever its
                            // outcome, including when no case matched the code.
                            ActiveView.RetainSelectionBlock = Convert.ToBoolean(retainSelectionBlock, CultureInfo.InvariantCulture);
                            ActiveView.AllowCellOverflow = Convert.ToBoolean(allowCellOverFlow, CultureInfo.InvariantCulture);

                            break;
                        }
                    // 11-byte payload: four flag bytes, a 16-bit Enter-key code, then five more
                    // flag bytes. The flags go to the active view and the target sheet's selection
                    // model. The Enter code and two of the flags rewrite key bindings in the
                    // active view's input maps.
                    case 12:
                        {
                            byte allowDragDrop = reader.ReadByte();
                            byte multiSelect = reader.ReadByte();
                            byte userResizeColumns = reader.ReadByte();
                            byte userResizeRows = reader.ReadByte();
                            short arrowsExitEditMode = reader.ReadInt16();
                            byte dragFill = reader.ReadByte();
                            byte editModePermanent = reader.ReadByte();
                            byte editModeReplace = reader.ReadByte();
                            byte moveActiveOnFocus = reader.ReadByte();
                            byte tabStripExitEditMode = reader.ReadByte();
                            ActiveView.AllowDragDrop = Convert.ToBoolean(allowDragDrop, CultureInfo.InvariantCulture);
                            // Only a nonzero byte changes the selection policy, to MultiRange.
                            // Zero leaves the sheet's current policy in place instead of resetting
                            // it.
                            if (Convert.ToBoolean(multiSelect, CultureInfo.InvariantCulture))
                            {
                                Sheets[sheetIndex].SelectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
                            }
                            ActiveView.AutoClipboard = Convert.ToBoolean(userResizeRows, CultureInfo.InvariantCulture);
                            ActiveView.EditModePermanent = Convert.ToBoolean(dragFill, CultureInfo.InvariantCulture);
                            ActiveView.EditModeReplace = Convert.ToBoolean(editModePermanent, CultureInfo.InvariantCulture);
                            ActiveView.MoveActiveOnFocus = Convert.ToBoolean(editModeReplace, CultureInfo.InvariantCulture);
                            // Twelve maps are fetched up front, one for each pairing of the two
                            // input map modes with the six operation modes. The switch and the Tab
                            // and arrow blocks below can then bind the same keystroke in every
                            // combination they need.
                            InputMap inputMapWAOwoOMNormal = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.Normal);
                            InputMap inputMapWAOwoOMReadOnly = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.ReadOnly);
                            InputMap inputMapWAOwoOMRowMode = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.RowMode);
                            InputMap inputMapWAOwoOMSingleSelect = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.SingleSelect);
                            InputMap inputMapWAOwoOMMultiSelect = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.MultiSelect);
                            InputMap inputMapWAOwoOMExtendedSelect = ActiveView.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.ExtendedSelect);
                            InputMap inputMapWFOwoOMNormal = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.Normal);
                            InputMap inputMapWFOwoOMReadOnly = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.ReadOnly);
                            InputMap inputMapWFOwoOMRowMode = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.RowMode);
                            InputMap inputMapWFOwoOMSingleSelect = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.SingleSelect);
                            InputMap inputMapWFOwoOMMultiSelect = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.MultiSelect);
                            InputMap inputMapWFOwoOMExtendedSelect = ActiveView.GetInputMap(InputMapMode.WhenFocused, OperationMode.ExtendedSelect);

                            // Selects what plain Enter does. Codes 0 and 7 write only four maps:
                            // Enter stops editing in the WhenAncestorOfFocused Normal and RowMode
                            // maps and starts editing in the WhenFocused ones. Codes 1 to 6 and 8
                            // write all twelve maps with a row or column move. Any other code
                            // leaves the existing Enter bindings untouched.
                            switch (arrowsExitEditMode)
                            {
                                case 0:
                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StopEditing);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StopEditing);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StartEditing);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StartEditing);
                                    break;

                                // Enter moves to the previous row in all twelve maps.
                                case 1:
                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWAOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWAOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWAOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWFOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWFOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    inputMapWFOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousRow);
                                    break;

                                // Codes 2 and 8 produce the same bindings: Enter moves to the next
                                // row in every map.
                                case 2:
                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    break;

                                // Codes 3 and 6 produce the same bindings: Enter moves to the
                                // previous column in every map.
                                case 3:
                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    break;

                                // Codes 4 and 5 produce the same bindings: Enter moves to the next
                                // column in every map.
                                case 4:
                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    break;

                                case 5:
                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWAOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    inputMapWFOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumn);
                                    break;

                                case 6:
                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWAOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    inputMapWFOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToPreviousColumn);
                                    break;

                                // Writes the same four bindings as code 0; the ReadOnly and
                                // selection-mode maps keep whatever Enter did before.
                                case 7:

                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StopEditing);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StopEditing);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StartEditing);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.StartEditing);
                                    break;

                                case 8:

                                    inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWAOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMSingleSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMMultiSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    inputMapWFOwoOMExtendedSelect.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
                                    break;
                            }
                            // Tab and Shift+Tab are written only into the Normal and ReadOnly maps
                            // of both map modes. The RowMode and selection-mode maps keep their
                            // Tab bindings either way. With a nonzero byte, Tab moves to the next
                            // column and Shift+Tab to the previous one.
                            if (Convert.ToBoolean(tabStripExitEditMode, CultureInfo.InvariantCulture))
                            {
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumn);
                                inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumn);
                                inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumn);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumn);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumn);
                                inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumn);
                                inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumn);
                            }
                            else
                            {
                                // Mapping to SpreadActions.None gives Tab and Shift+Tab no action
                                // in these four maps.
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
                                inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
                                inputMapWAOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
                                inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
                                inputMapWFOwoOMReadOnly.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
                            }

                            // A nonzero byte binds Left and Right, alone or with Shift, Control or
                            // both, in the WhenAncestorOfFocused Normal and RowMode maps. Plain
                            // and Control presses move one column, and the Shift variants extend
                            // the selection by one column.
                            if (Convert.ToBoolean(userResizeColumns, CultureInfo.InvariantCulture))
                            {
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.Shift), SpreadActions.ExtendToPreviousColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.Shift), SpreadActions.ExtendToNextColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.Shift | Keys.Control), SpreadActions.ExtendToPreviousColumn);
                                inputMapWAOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Control), SpreadActions.ExtendToNextColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.Shift), SpreadActions.ExtendToPreviousColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.Shift), SpreadActions.ExtendToNextColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.Shift | Keys.Control), SpreadActions.ExtendToPreviousColumn);
                                inputMapWAOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Control), SpreadActions.ExtendToNextColumn);
                            }
                            else
                            {
                                // The zero case writes SpreadActions.None for the same eight
                                // keystrokes, but into the WhenFocused Normal and RowMode maps.
                                // The WhenAncestorOfFocused bindings are left as they were.
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.Shift), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.Shift), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Left, Keys.Shift | Keys.Control), SpreadActions.None);
                                inputMapWFOwoOMNormal.Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Control), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.Shift), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.Shift), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Left, Keys.Shift | Keys.Control), SpreadActions.None);
                                inputMapWFOwoOMRowMode.Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Control), SpreadActions.None);
                            }
                            break;
                        }
                    // 4-byte payload. The last three bytes set the target sheet's visibility and
                    // the control-wide column and row move permissions.
                    case 107:
                        {
                            byte allowcopypaste = reader.ReadByte();
                            byte allowcolumnmove = reader.ReadByte();
                            byte chkAllowRowMove = reader.ReadByte();
                            byte chkSheetVisible = reader.ReadByte();
                            // System.Convert.ToBoolean on a byte treats any nonzero value as true.
                            Sheets[sheetIndex].Visible = System.Convert.ToBoolean(chkSheetVisible);
                            AllowColumnMove = System.Convert.ToBoolean(allowcolumnmove);
                            AllowRowMove = System.Convert.ToBoolean(chkAllowRowMove);
                            break;
                        }
                    // 2-byte payload. The 16-bit value is cast straight to OperationMode, so the
                    // stored number must equal that enum's value for the intended mode.
                    case 29:
                        {
                            short operationMode = reader.ReadInt16();
                            Sheets[sheetIndex].OperationMode = (OperationMode)operationMode;
                            break;
                        }
                    // 5-byte payload: two scroll bar policy codes, an appearance flag, and two
                    // flags for ScrollBarMaxAlign and ScrollBarShowMax, which are applied before
                    // the policies.
                    case 35:
                        {
                            byte VSBP = reader.ReadByte();
                            byte HSBP = reader.ReadByte();
                            byte ScrollBarsAppearance = reader.ReadByte();
                            byte scrollBarMaxAlign = reader.ReadByte();
                            byte scrollBarShowMax = reader.ReadByte();
                            ScrollBarMaxAlign = Convert.ToBoolean(scrollBarMaxAlign);
                            ScrollBarShowMax = Convert.ToBoolean(scrollBarShowMax);
                            // Code 0 gives Never. Code 1 gives Always when the appearance flag is
                            // nonzero and AsNeeded when it is zero. Any other code leaves that
                            // policy unchanged.
                            switch (VSBP)
                            {
                                case 0:
                                    ActiveView.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
                                    break;
                                case 1:
                                    if (Convert.ToBoolean(ScrollBarsAppearance))
                                    {
                                        ActiveView.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
                                    }
                                    else
                                    {
                                        ActiveView.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
                                    }
                                    break;
                            }
                            // Same rule as the switch above, read from the second policy byte and
                            // the same shared appearance flag.
                            switch (HSBP)
                            {
                                case 0:
                                    ActiveView.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
                                    break;
                                case 1:
                                    if (Convert.ToBoolean(ScrollBarsAppearance))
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
                    // 2-byte payload packing SelectionBlockOptions as bits: 1 Columns, 2 Rows, 4
                    // Cells and 8 Sheet, with 0 meaning None. Example: 14 = 8 + 4 + 2 gives Cells,
                    // Rows and Sheet. Values outside 0 to 15 match no case and leave the option as
                    // it was.
                    case 36:
                        {
                            short selectionBlockOption = reader.ReadInt16();
                            switch (selectionBlockOption)
                            {
                                case 0:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.None;
                                    break;
                                case 1:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Columns;
                                    break;
                                case 2:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Rows;
                                    break;
                                case 3:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Rows | SelectionBlockOptions.Columns;
                                    break;
                                case 4:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells;
                                    break;
                                case 5:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Columns;
                                    break;
                                case 6:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows;
                                    break;
                                case 7:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns;
                                    break;
                                case 8:
                                    // 8 alone is Sheet; codes 9 to 15 add Sheet to the
                                    // combinations that codes 1 to 7 produce.
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Sheet;
                                    break;
                                case 9:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
                                    break;
                                case 10:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Rows | SelectionBlockOptions.Sheet;
                                    break;
                                case 11:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
                                    break;
                                case 12:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Sheet;
                                    break;
                                case 13:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
                                    break;
                                case 14:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Sheet;
                                    break;
                                case 15:
                                    ActiveView.SelectionBlockOptions = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
                                    break;
                            }

                            break;
                        }
                    // Fixed 28-byte payload: two bytes, a 16-bit value and six 32-bit values. It
                    // is read field by field so the position ends on the next record header.
                    case 57:
                        {
                            byte reservedFlag1 = reader.ReadByte();
                            byte reservedFlag2 = reader.ReadByte();
                            short reservedShort = reader.ReadInt16();
                            int reservedValue1 = reader.ReadInt32();
                            int reservedValue2 = reader.ReadInt32();
                            int reservedValue3 = reader.ReadInt32();
                            int reservedValue4 = reader.ReadInt32();
                            int reservedValue5 = reader.ReadInt32();
                            int reservedValue6 = reader.ReadInt32();

                            break;
                        }
                    // The record length chooses the layout. A length of 10 means a 4-byte payload
                    // holding two 16-bit values. Any other length means a 16-bit value, four
                    // 32-bit sizes, then two bitmaps read in turn through the helper.
                    case 61:
                        {
                            if (recordLength == 10)
                            {
                                short reservedValue1 = reader.ReadInt16();
                                short reservedValue2 = reader.ReadInt16();
                            }
                            else
                            {
                                short horizontalScrollBarHeight = reader.ReadInt16();
                                long vscrollbarwidth = reader.ReadInt32();
                                long vdesignpreviewscrollbarwidth = reader.ReadInt32();
                                long hscrollbarheight = reader.ReadInt32();
                                long hdesignpreviewscrollbarheight = reader.ReadInt32();
                                // The two bitmaps are read in order, vertical then horizontal, and
                                // the helper leaves the position where the next read continues.
                                Bitmap vScrollBarImage = global::FormulaTokenHelpers.ReadDibBitmapToEnd(reader);
                                Bitmap hScrollBarImage = global::FormulaTokenHelpers.ReadDibBitmapToEnd(reader);
                            }

                            break;
                        }
                    // Same layout as the longer form of record 61: a 16-bit value, four 32-bit
                    // sizes, then two bitmaps read one after the other.
                    case 62:
                        {
                            short scrollBarKind = reader.ReadInt16();
                            long vscrollbarwidth = reader.ReadInt32();
                            long vdesignpreviewscrollbarwidth = reader.ReadInt32();
                            long hscrollbarheight = reader.ReadInt32();
                            long hdesignpreviewscrollbarheight = reader.ReadInt32();
                            Bitmap vScrollBarImage = global::FormulaTokenHelpers.ReadDibBitmapToEnd(reader);
                            Bitmap hScrollBarImage = global::FormulaTokenHelpers.ReadDibBitmapToEnd(reader);
                            break;
                        }
                    // 3-byte payload: a formula entry flag for the active view, a second flag for
                    // the target sheet, and one more byte that completes the record.
                    case 64:
                        {
                            byte allowUserFormulas = reader.ReadByte();
                            ActiveView.AllowUserFormulas = System.Convert.ToBoolean(allowUserFormulas, CultureInfo.InvariantCulture);
                            byte autoCalculation = reader.ReadByte();
                            Sheets[sheetIndex].bm = Convert.ToBoolean(autoCalculation, CultureInfo.InvariantCulture);
                            byte reservedFlag = reader.ReadByte();

                            break;
                        }
                    // 2-byte payload, read so the next header starts at the right offset.
                    case 66:
                        {
                            short reservedValue = reader.ReadInt16();

                            break;
                        }
                    // Payload: a 16-bit entry count and a 32-bit total length. Each entry then has
                    // five 32-bit text lengths, a 16-bit flags field, and five texts read one char
                    // at a time. A count of zero or below skips the loop entirely.
                    case 67:
                        {
                            short entryCount = reader.ReadInt16();
                            long totalLength = reader.ReadInt32();
                            for (int i = 0; i < entryCount; i++)
                            {
                                long nameLength = new long();
                                long valueLength = new long();
                                long allLength = new long();
                                long allValueLength = new long();
                                long previewTextLength = new long();
                                short entryFlags = new short();
                                StringBuilder textBuilder = new StringBuilder();
                                // The lengths are stored as 32-bit values but held in long, so
                                // their five-way sum in the check below cannot overflow even near
                                // int.MaxValue each.
                                nameLength = reader.ReadInt32();
                                valueLength = reader.ReadInt32();
                                allLength = reader.ReadInt32();
                                allValueLength = reader.ReadInt32();
                                previewTextLength = reader.ReadInt32();
                                entryFlags = reader.ReadInt16();
                                // Each entry is checked before any of its text is read. A negative
                                // length, or a total larger than what remains before recordEnd,
                                // ends the whole read with 0. Example: lengths 3, 4, 0, 0 and 2
                                // need recordEnd - position to be at least 9.
                                if (nameLength < 0 || valueLength < 0 || allLength < 0 || allValueLength < 0 || previewTextLength < 0
                                    || !FitsInRecord(reader, recordEnd, nameLength + valueLength + allLength + allValueLength + previewTextLength))
                                {
                                    return 0;
                                }
                                // BinaryReader.ReadChar decodes one character per call, so each
                                // loop runs its length value in characters.
                                for (int j = 0; j < nameLength; j++)
                                {
                                    textBuilder.Append(reader.ReadChar());
                                }
                                string allName = textBuilder.ToString();
                                StringBuilder valueBuilder = new StringBuilder();
                                for (int j = 0; j < valueLength; j++)
                                {
                                    textBuilder.Append(reader.ReadChar());
                                }
                                string value = textBuilder.ToString();
                                StringBuilder allBuilder = new StringBuilder();
                                for (int j = 0; j < allLength; j++)
                                {
                                    textBuilder.Append(reader.ReadChar());
                                }
                                string all = textBuilder.ToString();
                                StringBuilder allValueBuilder = new StringBuilder();
                                for (int j = 0; j < allValueLength; j++)
                                {
                                    textBuilder.Append(reader.ReadChar());
                                }
                                string allValue = textBuilder.ToString();
                                StringBuilder previewTextBuilder = new StringBuilder();
                                for (int j = 0; j < previewTextLength; j++)
                                {
                                    textBuilder.Append(reader.ReadChar());
                                }
                                string vdesignpreviewText = textBuilder.ToString();
                            }
                            break;
                        }
                    // 12-byte payload of three 32-bit values, gathered into a three-element array.
                    case 69:
                        {
                            int value1 = reader.ReadInt32();
                            int value2 = reader.ReadInt32();
                            int value3 = reader.ReadInt32();
                            int[] values = new int[3];
                            values[0] = value1;
                            values[1] = value2;
                            values[2] = value3;
                            break;
                        }
                    // 1-byte payload.
                    case 71:
                        {
                            byte reservedFlag = reader.ReadByte();
                            break;
                        }
                    // The payload is skipped as raw bytes, recordLength - 6 of them: 20 for a
                    // record of 26. The check fails only when that count is negative or exceeds
                    // what remains before recordEnd, and then the read ends with 0.
                    case 72:
                        {
                            if (!FitsInRecord(reader, recordEnd, recordLength - 6))
                            {
                                return 0;
                            }
                            reader.ReadBytes(recordLength - 6);
                            break;
                        }
                    // 2-byte payload setting ScrollBarTrackPolicy. Both bytes nonzero gives Both,
                    // only the first gives Vertical, only the second gives Horizontal, and both
                    // zero gives Off. Example: bytes 0 and 1 give Horizontal.
                    case 73:
                        {
                            byte verticalTrack = reader.ReadByte();
                            byte horizontalTrack = reader.ReadByte();
                            if ((verticalTrack != 0) && (horizontalTrack != 0))
                            {
                                this.ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Both;
                            }
                            else if (verticalTrack != 0)
                            {
                                this.ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Vertical;
                            }
                            else if (horizontalTrack != 0)
                            {
                                this.ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Horizontal;
                            }
                            else
                            {
                                this.ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Off;
                            }
                            break;
                        }
                    // 1-byte payload.
                    case 74:
                        {
                            byte reservedFlag = reader.ReadByte();

                            break;
                        }
                    // 2-byte payload.
                    case 80:
                        {
                            short reservedValue = reader.ReadInt16();
                            break;
                        }
                    // Text tip settings in order: a policy byte, a 32-bit delay, back and fore
                    // colors as four bytes each, four 32-bit values, eight single-byte flags, then
                    // a 32-bit font name length followed by the font name in the file's character
                    // set.
                    case 81:
                        {
                            byte textTipPolicy = reader.ReadByte();
                            int textTipDelay = reader.ReadInt32();
                            // The first three bytes of each color are red, green and blue. The
                            // fourth is read separately and decides below whether the color is
                            // applied.
                            int textTipBackColorR = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int textTipBackColorG = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int textTipBackColorB = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            byte textTipBackColorA = reader.ReadByte();
                            int textTipForeColorR = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int textTipForeColorG = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int textTipForeColorB = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            byte textTipForeColorA = reader.ReadByte();
                            // FromArgb with three arguments builds fully opaque colors from the
                            // red, green and blue values.
                            System.Drawing.Color textTipBackColor = System.Drawing.Color.FromArgb(textTipBackColorR, textTipBackColorG, textTipBackColorB);
                            System.Drawing.Color textTipForeColor = System.Drawing.Color.FromArgb(textTipForeColorR, textTipForeColorG, textTipForeColorB);
                            // The first of these four values carries the font size in hundredths,
                            // and the fourth carries the font weight; the middle two take part in
                            // nothing below.
                            int textTipAppearance = reader.ReadInt32();
                            int textTipInternalLeading = reader.ReadInt32();
                            int textTipLines = reader.ReadInt32();
                            int textTipWeight = reader.ReadInt32();
                            byte textTipItalic = reader.ReadByte();
                            byte textTipUnderline = reader.ReadByte();
                            byte textTipStrikethrough = reader.ReadByte();
                            byte textTipCharSet = reader.ReadByte();
                            byte successivePromptTips = reader.ReadByte();
                            byte textTipFadeOut = reader.ReadByte();
                            byte textTipReserved1 = reader.ReadByte();
                            byte textTipReserved2 = reader.ReadByte();
                            int textTipFontLength = reader.ReadInt32();
                            // The font name length is bounded by the bytes left in this record. A
                            // negative length also fails, and either failure ends the read with 0
                            // before any name bytes are read.
                            if (!FitsInRecord(reader, recordEnd, textTipFontLength))
                            {
                                return 0;
                            }
                            string textTipFont = global::FormulaTokenHelpers.ReadEncodedString(reader, textTipFontLength, charSet);
                            ActiveView.TextTipDelay = textTipDelay;
                            // The policy byte is cast directly to TextTipPolicy, so its numbers
                            // must match that enum's values.
                            ActiveView.TextTipPolicy = (TextTipPolicy)System.Convert.ToInt32(textTipPolicy);
                            // Each color is assigned only when its fourth byte is zero. A nonzero
                            // fourth byte keeps the current appearance color.
                            if (textTipBackColorA == 0)
                            {
                                ActiveView.TextTipAppearance.BackColor = textTipBackColor;
                            }
                            if (textTipForeColorA == 0)
                            {
                                ActiveView.TextTipAppearance.ForeColor = textTipForeColor;
                            }
                            // Only a weight of exactly 700 gives Bold, so 600 or 800 stay Regular.
                            // Italic, underline and strikeout bytes each add their style when
                            // nonzero. FontStyle.Regular is zero, so OR-ing it in adds nothing.
                            FontStyle Fstyle = (textTipWeight == 700) ? FontStyle.Bold : FontStyle.Regular;
                            Fstyle = Fstyle | (Convert.ToBoolean(textTipItalic, CultureInfo.InvariantCulture) ? FontStyle.Italic : FontStyle.Regular);
                            Fstyle = Fstyle | (Convert.ToBoolean(textTipUnderline, CultureInfo.InvariantCulture) ? FontStyle.Underline : FontStyle.Regular);
                            Fstyle = Fstyle | (Convert.ToBoolean(textTipStrikethrough, CultureInfo.InvariantCulture) ? FontStyle.Strikeout : FontStyle.Regular);

                            float fontSize;
                            // Integer division runs before Math.Abs, so the stored value is
                            // hundredths of a point, truncated toward zero. 1200 and -1200 both
                            // give 12, 1250 gives 12, and any value from -99 to 99 gives 0.
                            fontSize = (float)Math.Abs(textTipAppearance / 100);
                            // The Font constructor rejects a size of zero, so in that case the tip
                            // font is left unchanged and only delay, policy and colors take
                            // effect.
                            if (fontSize > 0)
                            {
                                ActiveView.TextTipAppearance.Font = new Font(textTipFont, fontSize, Fstyle);
                            }
                            break;
                        }
                    // 2-byte payload. The indicator is visible for any value up to 2, negatives
                    // included, and hidden above it.
                    case 83:
                        {
                            short showindicatorflag = reader.ReadInt16();
                            ActiveView.CellNoteIndicatorVisible = (showindicatorflag <= 2);
                            break;
                        }
                    // 2-byte payload. Codes 0 to 3 map to Off, Vertical, Horizontal and Both; any
                    // other code leaves ScrollTipPolicy unchanged.
                    case 84:
                        {
                            short scrolltipPolicy = reader.ReadInt16();

                            switch (scrolltipPolicy)
                            {
                                case 0:
                                    ScrollTipPolicy = ScrollTipPolicy.Off;
                                    break;

                                case 1:
                                    ScrollTipPolicy = ScrollTipPolicy.Vertical;
                                    break;

                                case 2:
                                    ScrollTipPolicy = ScrollTipPolicy.Horizontal;
                                    break;

                                case 3:
                                    ScrollTipPolicy = ScrollTipPolicy.Both;
                                    break;
                            }
                            break;
                        }
                    // 4-byte payload.
                    case 87:
                        {
                            int reservedValue = reader.ReadInt32();
                            break;
                        }
                    // Six 16-bit text lengths followed by six texts in the file's character set,
                    // read in the same order as their lengths.
                    case 88:
                        {
                            short textLength1 = reader.ReadInt16();
                            short textLength2 = reader.ReadInt16();
                            short textLength3 = reader.ReadInt16();
                            short textLength4 = reader.ReadInt16();
                            short textLength5 = reader.ReadInt16();
                            short textLength6 = reader.ReadInt16();
                            // The sum is taken in long. A negative length, or a total past
                            // recordEnd, ends the read with 0 before any text is read.
                            if (textLength1 < 0 || textLength2 < 0 || textLength3 < 0 || textLength4 < 0 || textLength5 < 0 || textLength6 < 0
                                || !FitsInRecord(reader, recordEnd, (long)textLength1 + textLength2 + textLength3 + textLength4 + textLength5 + textLength6))
                            {
                                return 0;
                            }
                            string text1 = global::FormulaTokenHelpers.ReadEncodedString(reader, textLength1, charSet);
                            string text2 = global::FormulaTokenHelpers.ReadEncodedString(reader, textLength2, charSet);
                            string text3 = global::FormulaTokenHelpers.ReadEncodedString(reader, textLength3, charSet);
                            string text4 = global::FormulaTokenHelpers.ReadEncodedString(reader, textLength4, charSet);
                            string text5 = global::FormulaTokenHelpers.ReadEncodedString(reader, textLength5, charSet);
                            string text6 = global::FormulaTokenHelpers.ReadEncodedString(reader, textLength6, charSet);
                            break;
                        }
                    // A 32-bit value, then text filling the rest of the record. The 6 header bytes
                    // plus those 4 leave recordLength - 10 bytes: 40 for a record of 50.
                    case 91:
                        {
                            int reservedId = reader.ReadInt32();
                            if (!FitsInRecord(reader, recordEnd, recordLength - 10))
                            {
                                return 0;
                            }
                            string reservedText = global::FormulaTokenHelpers.ReadEncodedString(reader, recordLength - 10, charSet);
                            break;
                        }
                    // 1-byte payload setting the control-wide AllowEditOverflow flag.
                    case 95:
                        {
                            byte allowEditOverFlow = reader.ReadByte();
                            AllowEditOverflow = Convert.ToBoolean(allowEditOverFlow, CultureInfo.InvariantCulture);

                            break;
                        }
                    // 2-byte payload. It makes the stored index the active sheet and points
                    // sheetIndex at it, so every later sheet-scoped record in this call, including
                    // those sent to m_cl, targets that sheet.
                    case 100:
                        {
                            short activeSheetIndex = reader.ReadInt16();
                            ActiveSheetIndex = activeSheetIndex;
                            sheetIndex = activeSheetIndex;
                            Sheets[activeSheetIndex].bb = Sheets[0].bb;
                            Sheets[activeSheetIndex].d5 = Sheets[0].d5;
                            break;
                        }
                    // 2-byte payload. The sheet collection is cleared before the count is set, so
                    // sheets created or configured by earlier records are discarded. Records that
                    // configure a sheet must come after this one to last.
                    case 101://SheetCount
                        {
                            short sheetCount = reader.ReadInt16();
                            Sheets.Clear();
                            SheetCount = sheetCount;
                            break;
                        }
                    // 2-byte payload. Retargets the active sheet and sheetIndex the same way
                    // record 100 does.
                    case 102://SheetIndex
                        {
                            short newSheetIndex = reader.ReadInt16();
                            ActiveSheetIndex = newSheetIndex;
                            sheetIndex = newSheetIndex;

                            break;
                        }
                    // The whole payload is the name: recordLength - 6 bytes in the file's
                    // character set. It is applied to whichever sheet is active at this point,
                    // which records 100 and 102 decide.
                    case 103://SheetsName
                        {
                            if (!FitsInRecord(reader, recordEnd, recordLength - 6))
                            {
                                return 0;
                            }
                            string sheetName = global::FormulaTokenHelpers.ReadEncodedString(reader, recordLength - 6, charSet);
                            ActiveSheet.SheetName = sheetName;
                            break;
                        }
                    // 12-byte payload: a 16-bit tab strip code, an 8-byte double ratio, and a
                    // 16-bit default tab index. Codes 0, 1 and 2 give AsNeeded, Always and Never,
                    // and other codes keep the current policy.
                    case 104:
                        {
                            short showtabstrip = reader.ReadInt16();
                            double tabStripRatio = reader.ReadDouble();
                            short defaultTabIndex = reader.ReadInt16();
                            switch (showtabstrip)
                            {
                                case 0:
                                    TabStripPolicy = TabStripPolicy.AsNeeded;
                                    break;

                                case 1:
                                    TabStripPolicy = TabStripPolicy.Always;
                                    break;

                                case 2:
                                    TabStripPolicy = TabStripPolicy.Never;
                                    break;
                            }
                            // The ratio is applied whatever the policy code was.
                            TabStripRatio = tabStripRatio;

                            // -1 marks no default tab setting, and in that case the default sheet
                            // tab's font is left alone.
                            if (defaultTabIndex != -1)
                            {
                                TabStrip.DefaultSheetTab.Font = ActiveSheet.bb[defaultTabIndex];
                                ActiveSheet.d5[defaultTabIndex]++;
                            }
                            break;
                        }
                    // 12-byte payload: two 16-bit values, then two colors of four bytes each. The
                    // two 16-bit values set the control's scroll bar height and width.
                    case 106:
                        {
                            short chkColHeadShow = reader.ReadInt16();
                            short chkRowHeadShow = reader.ReadInt16();
                            int hScrollBarBackAppearanceR = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int hScrollBarBackAppearanceG = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int hScrollBarBackAppearanceB = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            byte hScrollBarBackAppearanceA = reader.ReadByte();
                            int hScrollBarClearBackAppearanceR = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int hScrollBarClearBackAppearanceG = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            int hScrollBarClearBackAppearanceB = System.Convert.ToInt32(reader.ReadByte(), CultureInfo.InvariantCulture);
                            byte hScrollBarClearBackAppearanceA = reader.ReadByte();
                            System.Drawing.Color hScrollBarBackAppearance = System.Drawing.Color.FromArgb(hScrollBarBackAppearanceR, hScrollBarBackAppearanceG, hScrollBarBackAppearanceB);
                            System.Drawing.Color hScrollBarClearBackAppearance = System.Drawing.Color.FromArgb(hScrollBarClearBackAppearanceR, hScrollBarClearBackAppearanceG, hScrollBarClearBackAppearanceB);
                            HorizontalScrollBarHeight = chkRowHeadShow;
                            VerticalScrollBarWidth = chkColHeadShow;
                            break;
                        }
                    // Two 32-bit lengths come first, abort message then job name, but the texts
                    // follow in the other order: job name first, then abort message.
                    case 109:
                        {
                            long abortMessageLength = reader.ReadInt32();
                            long jobNameLength = reader.ReadInt32();
                            // Both lengths are bounded together against the bytes left in the
                            // record. This also keeps the (int) casts below within range, since
                            // neither length can exceed the record.
                            if (abortMessageLength < 0 || jobNameLength < 0
                                || !FitsInRecord(reader, recordEnd, abortMessageLength + jobNameLength))
                            {
                                return 0;
                            }
                            string jobName = global::FormulaTokenHelpers.ReadEncodedString(reader, (int)jobNameLength, charSet);
                            string abortMessage = global::FormulaTokenHelpers.ReadEncodedString(reader, (int)abortMessageLength, charSet);
                            // Both texts go to the print settings of the currently active sheet.
                            ActiveSheet.PrintInfo.AbortMessage = abortMessage;
                            ActiveSheet.PrintInfo.JobName = jobName;
                            break;
                        }
                    // Record 30 is treated as header only, and nothing is read from its payload.
                    case 30:
                        break;
                    // Any other id is passed to the target sheet's m_cl method with its header
                    // already consumed, together with the length, character set and the sheet
                    // collection.
                    default:
                        {
                            bool continueFlag = Sheets[sheetIndex].m_cl(reader, recordId, recordLength, charSet, Sheets);
                            // A false result makes this record the last one read; the loop still
                            // finishes the current pass first.
                            if (!continueFlag)
                            {
                                stopReading = true;
                            }
                            break;
                        }
                }
                // The loop also ends when the last record finishes exactly at the stream end.
                // Otherwise the next pass checks again that 6 header bytes remain.
                if ((reader.BaseStream.Position >= reader.BaseStream.Length) || stopReading)
                {
                    break;
                }
            }
            // Reached after a normal finish or a stop requested by the default branch, and both
            // report 0.
            return 0;
        }

        /// <summary>
        /// True when length is non-negative and no larger than the bytes between the current
        /// position and recordEnd. Example: recordEnd 120 with the position at 100 allows 20 but
        /// not 21. Callers pass it the sum of a record's declared lengths before reading any of
        /// them.
        /// </summary>
        private static bool FitsInRecord(System.IO.BinaryReader reader, long recordEnd, long length)
        {
            return length >= 0 && length <= recordEnd - reader.BaseStream.Position;
        }
    }
}
