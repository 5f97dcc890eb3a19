/*
 * Provides a rich text box for typing spreadsheet formulas, bound to a RalraNo through Attach. It
 * parses the text with the workbook's formula engine, colours references, offers an autocomplete
 * list and an argument tip, and lets arrow keys or picked cells insert and move references. User
 * edits pass from OnTextChanged to UpdateFormulaState, which reparses formulaRanges, recolours
 * them and updates the popups. Keys pass through ProcessWindowMessage and HandleKeyDown, which
 * forward input to the spread's editor or commit it to the active cell. Picks live in
 * ChoosingState, guard flags mute handlers during programmatic edits, and BeginUpdate/EndUpdate
 * nest and must stay paired.
 */
namespace FarPoint.Win.Spread
{
    using GrapeCity.CalcEngine;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    
    /// <summary>
    /// Represents a single line TextBox that supports the entry of formulas.
    /// </summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Designer("GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxDesigner, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [LicenseProvider(typeof(GrapeCity.Common.SpreadLicenseProvider))]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(RalraNo), "FormulaTextBoxV7.png")]
    [FpDescription("FormulaTextBox")]
    [DefaultEvent("FormulaChanged")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public class FormulaTextBox : Spread.Controls.RichTextBoxEx, global::IFormulaEditor2, global::IMessageHook, global::IKeyMessageHandler
    {
        /// <summary>
        /// Sent to the formula engine's AutoIndent as the width limit whenever FormatWidthLimit is
        /// negative; FormatFormula maps every negative limit to this single value.
        /// </summary>
        private const int UnlimitedWidth = -1;
        /// <summary>
        /// Sent as the width limit when FormatWidthLimit is zero, so a zero limit and a negative
        /// limit reach the engine as two distinct sentinels rather than as real widths.
        /// </summary>
        private const int DefaultWidth = -2;
        private const string AmpAccelerator = "&";
        /// <summary>
        /// The icons and the function image are static and loaded lazily by their property getters
        /// on first use, so every instance in the process shares one copy of each.
        /// </summary>
        private static Icon definedNameIcon;
        private static Icon tableIcon;
        private static Icon cardViewIcon;
        /// <summary>
        /// Bitmap drawn on demand by FunctionImage; ScaleControl resets it to null so that the next
        /// access redraws it at the newly computed iconSize.
        /// </summary>
        private static System.Drawing.Image functionImage;
        /// <summary>
        /// Caret position at which cachedSyntaxEntry was computed by GetSyntaxEntry. It is reset to
        /// 0 whenever the text or syntaxHighlight changes, which makes the next cached lookup miss.
        /// </summary>
        private int highlightCaret;
        /// <summary>
        /// When true, assigning SelectionStart does not raise SelectionPositionChanged;
        /// ColorizeReferences sets it while it moves the selection around to paint reference
        /// colours.
        /// </summary>
        private bool suppressSelectionEvent;
        /// <summary>
        /// Set while CommitEditedReferences pushes this box's text into the spread's editor;
        /// UpdateFormulaState then leaves the list and the tip alone, and the flag is restored
        /// afterwards.
        /// </summary>
        private bool isSyncingText;
        /// <summary>
        /// Pixel size of list icons, shared by every instance: 16 scaled by the DPI factor in the
        /// constructor and by the vertical factor in ScaleControl, so a factor of 1.5 gives 24.
        /// </summary>
        private static int iconSize;
        /// <summary>
        /// Function entry last returned by GetSyntaxEntry with caching on; it is valid only while
        /// highlightCaret still equals the current caret position.
        /// </summary>
        private GrapeCity.CalcEngine.SyntaxHighlightEntry cachedSyntaxEntry;
        /// <summary>
        /// Result of the last highlight pass; null means no parse is current, which GetSyntaxEntry
        /// and ShowFunctionArgumentHelp check before reading formula positions from it.
        /// </summary>
        private GrapeCity.CalcEngine.SyntaxHighlight syntaxHighlight;
        /// <summary>
        /// Text that syntaxHighlight was built from; OnCaretMoved refreshes the argument tip only
        /// while the current text still equals it.
        /// </summary>
        private string highlightedText;
        /// <summary>
        /// True during IME composition; the text, selection and caret handlers return early while
        /// it is set, and ProcessWindowMessage clears it on message 270.
        /// </summary>
        internal bool isComposing;
        private bool autoIndent;
        private int indentSize;
        /// <summary>
        /// Width limit handed to FormatFormula; the FormatWidthLimit setter keeps it at -1 or
        /// above.
        /// </summary>
        private int formatWidthLimit;
        /// <summary>
        /// Fallback palette returned by ReferenceColors when no custom colours are set or the
        /// custom array is empty.
        /// </summary>
        private static readonly Color[] defaultReferenceColors = new Color[] { Color.FromArgb(0x0, 0x0, 0xff), 
            Color.FromArgb(0x0, 0x80, 0x0), Color.FromArgb(0x99, 0x0, 0xcc), Color.FromArgb(0x80, 0x0, 0x0), Color.FromArgb(0x0, 0xcc, 0x33), 
            Color.FromArgb(0xff, 0x66, 0x0), Color.FromArgb(0xcc, 0x00, 0x99) };
        private const char FormulaPrefixChar = '=';
        private const string FormulaPrefix = "=";
        /// <summary>
        /// Read once from the current culture when the type is initialised, so a later culture
        /// change does not alter it, unlike IsReferenceBoundary which reads the culture on every
        /// call.
        /// </summary>
        private static char listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
        private const char RangeSeparatorChar = ':';
        /// <summary>
        /// Localised structured-reference keywords; IsKeywordPrefixChar compares a replacement
        /// against the four section keywords to decide whether '#' belongs to the word being
        /// replaced.
        /// </summary>
        private static string tableKeywordAll = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_All");
        private static string tableKeywordData = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_Data");
        private static string tableKeywordHeaders = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_Headers");
        private static string tableKeywordTotals = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_Totals");
        private static string tableKeywordThisRow = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_ThisRow");
        private static string tableAllInfo = global::SpreadResources.ResourceStrings2.GetString("TableAllInfo");
        private static string tableDataInfo = global::SpreadResources.ResourceStrings2.GetString("TableDataInfo");
        private static string tableHeadersInfo = global::SpreadResources.ResourceStrings2.GetString("TableHeadersInfo");
        private static string tableTotalsInfo = global::SpreadResources.ResourceStrings2.GetString("TableTotalsInfo");
        private static string tableThisRowInfo = global::SpreadResources.ResourceStrings2.GetString("TableThisRowInfo");
        /// <summary>
        /// Keys into the control's Events list under which FormulaChanged and ContentChanged
        /// handlers are stored.
        /// </summary>
        private static object FormulaChangedEvent = new object();
        private static object ContentChangedEvent = new object();
        /// <summary>
        /// Characters that open a formula when the editing control is an IEditorHost or a
        /// FormulaTextBox; other controls accept only '='.
        /// </summary>
        internal static char[] formulaStartChars = new char[] { '=', '-', '+' };
        /// <summary>
        /// Format passed to Paste so that Ctrl+V inserts plain Unicode text rather than rich
        /// content.
        /// </summary>
        private readonly DataFormats.Format unicodeTextFormat = DataFormats.GetFormat(DataFormats.UnicodeText);
        /// <summary>
        /// Tracks an in-progress range pick: the anchor caret, the start and end offsets of the
        /// inserted reference text, and the anchor cell used by arrow-key extension.
        /// </summary>
        private FormulaTextBox.ChoosingState choosingState = new FormulaTextBox.ChoosingState();
        /// <summary>
        /// References from the last highlight pass, in formula order. Their Index2 offsets exclude
        /// a leading '=', so callers add 1 when the text starts with one.
        /// </summary>
        private global::FormulaReference[] formulaRanges;
        /// <summary>
        /// Caret offset recorded when ReplaceSelection begins a pick with starting true; the next
        /// continuing call uses it as the insertion point, and a completed insertion resets it to
        /// -1.
        /// </summary>
        private int insertAnchor = -1;
        private string lastInput = string.Empty;
        /// <summary>
        /// Whether the autocomplete list was visible when another window took activation; null
        /// means not yet recorded. HandlePopupState uses it to decide whether to hide the list and
        /// later restore focus.
        /// </summary>
        private bool? wasAutoCompleteVisible;
        /// <summary>
        /// Set when the argument tip was hidden because the host form was minimized, so
        /// UpdatePopupPositions can reshow it when the form is restored.
        /// </summary>
        private bool popupHiddenByMinimize;
        private bool? wasArgumentTipVisible;
        /// <summary>
        /// Cleared by Alt+Down while the list is open and set again by Alt+Down while it is closed;
        /// CanShowIntelliSense requires it.
        /// </summary>
        private bool intelliSenseEnabled = true;
        /// <summary>
        /// Text seen by the last processed OnTextChanged; an identical value is ignored, and
        /// SetFormulaText clears it to force the next change through.
        /// </summary>
        private string lastText;
        private global::AutoCompleteList<GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry> autoCompleteList;
        private global::IntelliSenseWindow argumentTip;
        private global::ToggleMode editMode = global::ToggleMode.On;
        private Color[] referenceColors;
        /// <summary>
        /// Set by FocusEditor so that OnEnter and OnGotFocus skip their normal highlight and
        /// notification work for an internal focus change.
        /// </summary>
        private bool isFocusingInternally;
        /// <summary>
        /// While true, OnTextChanged and OnSelectionChanged return immediately; it is set around
        /// programmatic caret moves so they do not trigger a reparse.
        /// </summary>
        internal bool suppressSelectionSync;
        /// <summary>
        /// Reentrancy guard for ColorizeReferences; it also silences OnTextChanged and
        /// OnSelectionChanged while colours are being applied.
        /// </summary>
        internal bool isFormatting;
        /// <summary>
        /// Set while text is replaced programmatically; it suppresses change, selection and
        /// IntelliSense handling and stops the Text setter from moving the caret to the end.
        /// </summary>
        private bool isReplacingText;
        /// <summary>
        /// Starts true so the first update shows no list; HandleKeyDown clears it after each key,
        /// and OnIntelliSenseItemChosen raises it briefly while inserting an item.
        /// </summary>
        private bool suppressAutoComplete = true;
        /// <summary>
        /// Set while ReplaceReference rewrites the text, so UpdateIntelliSense does nothing in
        /// between.
        /// </summary>
        private bool isMergingRange;
        /// <summary>
        /// Nesting depth of BeginUpdate; only the outermost pair touches redraw, the event mask and
        /// the saved Modified flag.
        /// </summary>
        private int updateCount;
        /// <summary>
        /// Event mask returned when the outermost BeginUpdate ran, restored by the matching
        /// EndUpdate.
        /// </summary>
        private IntPtr savedEventMask = IntPtr.Zero;
        /// <summary>
        /// Modified flag saved by the outermost BeginUpdate; EndUpdate restores it, undoing any
        /// change that edits inside the batch made to the flag.
        /// </summary>
        private bool savedModified;
        private bool isHandlingFocusState;
        /// <summary>
        /// True after ReplaceSelection inserted a reference; FlushPendingEditsCore clears it
        /// together with the spread's FormulaCellChosen.
        /// </summary>
        private bool isChoosingCell;
        internal bool isSuppressingDrop;
        internal bool isCommitting;
        private System.Collections.Generic.List<GrapeCity.CalcEngine.RangeReference> choosingRanges;
        internal bool skipNextAction;
        private bool isMouseActivating;
        private bool skipMouseUp;
        private bool autoComplete = true;
        /// <summary>
        /// True after ApplyQuickComplete inserted a completion; CompleteAutoCompleteText acts only
        /// while it is set.
        /// </summary>
        private bool isAutoCompleted;
        internal bool isCommitKeyPressed;
        internal bool isDisposed;
        private GrapeCity.Spreadsheet.UI.IntelliSenseItems intelliSenseItems;
        /// <summary>
        /// Text before the caret that the list filters on; GetAutoCompleteLocation subtracts its
        /// length from the caret so the popup lines up with the start of the word.
        /// </summary>
        private string intelliSensePrefix;
        private bool forceFormulaPrefix;
        private bool skipReferenceSync = true;
        private bool inlineCompletionEnabled = true;
        /// <summary>
        /// Separator that ReplaceSelection appends between existing text and a newly picked
        /// reference on continuing calls; it defaults to the culture's list separator.
        /// </summary>
        private char argumentSeparator = listSeparator;
        private bool isSpreadAttached = true;
        private SheetView choosingSheet;
        private bool isTextLocked;
        private bool isReplacingReferences;
        /// <summary>
        /// When set, replaces IsFormulaMode in deciding whether messages stay in this box; message
        /// 269 sets it to false while forwarding, and message 270 clears it.
        /// </summary>
        private bool? forwardKeysOverride;
        /// <summary>
        /// Set by ProcessMessageDirect so that OnTextChanged ignores changes caused by a directly
        /// routed message.
        /// </summary>
        private bool isProcessingDirect;
        private bool isReferenceChoosing;
        internal bool isPickingCell;
        /// <summary>
        /// Set by BeginSheetPick; ReplaceSelection ends the sheet pick at the first ':' it meets
        /// while scanning back for the insertion point.
        /// </summary>
        private bool isPickingSheet;
        private EventHandler selectionPositionChanged;
        private FarPoint.Win.Spread.Model.SelectionUnit selectionUnit;
        /// <summary>
        /// Arguments for GetScrollInfo and GetWindowLong used by the scroll helpers at the end of
        /// the class.
        /// </summary>
        private const int SbVert = 1;
        private const int SifRange = 1;
        private const int SifPage = 2;
        private const int SifPos = 4;
        private const int SifAll = 7;
        private const int GwlStyle = -16;
        private const int WsVScroll = 2097152;

        [DllImport("user32.dll", EntryPoint = "GetScrollInfo")]
        private static extern bool GetScrollInfo(IntPtr hwnd, int bar, ref ScrollInfo info);
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// Public constructor for designers and user code: no custom XML callbacks, no modified
        /// callback and no startup theme.
        /// </summary>
        public FormulaTextBox() : this(false, false, false)
        {
        }

        /// <summary>
        /// Validates the licence, forces handle creation and sizes the box to a single line of its
        /// current font, then sets the shared icon size from the DPI factor.
        /// </summary>
        internal FormulaTextBox(bool spreadNotifyCustomXmlCallbacks = true, bool addToSpreadNotifyModifiedCallback = true, bool applyStartupTheme = false) : base(spreadNotifyCustomXmlCallbacks, addToSpreadNotifyModifiedCallback, applyStartupTheme)
        {
            // Licence validation is skipped when IsDesignerAssembly accepts the assembly reported
            // by GetCallingAssembly.
            if (!this.IsDesignerAssembly(System.Reflection.Assembly.GetCallingAssembly()))
            {
                GrapeCity.Common.SpreadLicenseProvider.ValidateLicense(this, base.GetType());
            }
            // The handle is created up front because BeginUpdate and the message helpers do
            // nothing without one.
            if (!base.IsHandleCreated)
            {
                this.CreateHandle();
            }
            Font font = this.Font;
            if (font == null)
            {
                font = Control.DefaultFont;
            }
            // Height is font height plus vertical margin plus a border allowance: a 15-pixel font
            // with margins of 3 and 3 and a FixedSingle border gives 15 + 6 + 3 = 24;
            // BorderStyle.None adds nothing.
            int num = font.Height;
            num += base.Margin.Vertical;
            switch (base.BorderStyle)
            {
                case System.Windows.Forms.BorderStyle.None:
                    break;

                case System.Windows.Forms.BorderStyle.FixedSingle:
                    num += 3;
                    break;

                case System.Windows.Forms.BorderStyle.Fixed3D:
                    num += 5;
                    break;
            }
            base.Height = num;
            float factor = global::FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
            // Icon size follows the DPI scale: 16 × 1.25 = 20, and midpoint results round away
            // from zero.
            iconSize = (int)Math.Round((double)(16f * factor), MidpointRounding.AwayFromZero);
            this.suppressSelectionEvent = false;
            this.selectionUnit = global::FarPoint.Win.Spread.Model.SelectionUnit.Cell;
        }
        
        /// <summary>
        /// Draws, once, an iconSize square bitmap with the text "&amp;" centred on white; the
        /// Graphics object is disposed, while the bitmap stays cached in the static field.
        /// </summary>
        private static Image FunctionImage
        {
            get
            {
                Image image = functionImage;
                if (image == null)
                {
                    int length = iconSize;
                    Rectangle rect = new Rectangle(0, 0, length, length);
                    Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
                    image = bitmap;
                    functionImage = bitmap;
                    Graphics graphics = Graphics.FromImage(image);
                    graphics.Clear(Color.White);
                    global::GraphicsDrawingContext.DrawCenteredString(graphics, rect, Control.DefaultForeColor, "&", 14f);
                    graphics.Dispose();
                }
                return image;
            }
        }
        /// <summary>
        /// Returns the embedded DefinedName icon, which GetEntryIcon uses for both defined-name and
        /// field entries.
        /// </summary>
        internal static Icon FormatCellsText
        {
            get
            {
                if (definedNameIcon == null)
                {
                    definedNameIcon = global::FarPoint.Win.Spread.Design.GetImageHelper.GetEmbeddedIcon("FarPoint.Win.Spread.SpreadResources.DefinedName.ico");
                }
                return definedNameIcon;
            }
        }
        private static Icon TableIcon
        {
            get
            {
                if (tableIcon == null)
                {
                    tableIcon = global::FarPoint.Win.Spread.Design.GetImageHelper.GetEmbeddedIcon("FarPoint.Win.Spread.SpreadResources.Table.ico");
                }
                return tableIcon;
            }
        }
        private static Icon CardViewIcon
        {
            get
            {
                if (cardViewIcon == null)
                {
                    cardViewIcon = global::FarPoint.Win.Spread.Design.GetImageHelper.GetEmbeddedIcon("FarPoint.Win.Spread.SpreadResources.CardViewData.ico");
                }
                return cardViewIcon;
            }
        }
        /// <summary>
        /// Writes each byte as two lowercase hex digits, padding single digits: byte 10 becomes "a"
        /// from Convert.ToString and is padded to "0a".
        /// </summary>
        private string ToHexString(byte[] bytes)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte b in bytes)
            {
                string text = Convert.ToString(b, 16);
                if (text.Length < 2)
                {
                    text = "0" + text;
                }
                stringBuilder.Append(text);
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Compares the caller's simple name, version, culture and public key token with the design
        /// assembly name derived from this assembly's own identity; any exception while reading the
        /// names counts as no match.
        /// </summary>
        private bool IsDesignerAssembly(System.Reflection.Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException();
            }
            bool result;
            try
            {
                System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Reflection.AssemblyName name = executingAssembly.GetName();
                string fullName = executingAssembly.FullName;
                // The expected design assembly name depends on whether this assembly's simple name
                // ends in 'J'.
                string designName = (name.Name.EndsWith("J") ? "FarPoint.Win.Spread.DesignJ" : "FarPoint.Win.Spread.Design");
                string version = name.Version.ToString();
                // Takes the third comma-separated part of the full name and drops its first nine
                // characters, so " Culture=neutral" becomes "neutral".
                string culture = fullName.Split(new char[] { ',' })[2].Substring(9);
                byte[] publicKeyToken = name.GetPublicKeyToken();
                string token = this.ToHexString(publicKeyToken);
                name = assembly.GetName();
                fullName = assembly.FullName;
                string callerName = name.Name;
                string callerVersion = name.Version.ToString();
                string callerCulture = fullName.Split(new char[] { ',' })[2].Substring(9);
                publicKeyToken = name.GetPublicKeyToken();
                string callerToken = this.ToHexString(publicKeyToken);
                result = (designName.Equals(callerName) && version.Equals(callerVersion) && culture.Equals(callerCulture) && token.Equals(callerToken));
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Finalizer path: calls Dispose with disposing false, which skips detaching from the
        /// spread and disposing the popups.
        /// </summary>
        ~FormulaTextBox()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// After base scaling, drops the cached function bitmap and recomputes the shared icon size
        /// from the vertical factor, so a factor of 2 gives 32.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            functionImage = null;
            iconSize = (int)Math.Round((double)(16f * factor.Height), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// References are coloured only outside a modeless form, with a live, enabled spread that
        /// is not editing an annotation, when this box is enabled and either focused or the view is
        /// in edit mode; without user formulas the box must also be focused.
        /// </summary>
        private bool CanColorizeReferences
        {
            get
            {
                if (this.IsInModelessForm)
                {
                    return false;
                }
                if ((this.Spread == null) || this.Spread.AnnotationHandler.IsEditing || (!this.Focused && !this.Spread.ActiveView2.EditMode))
                {
                    return false;
                }
                if (!this.Spread.Enabled)
                {
                    return false;
                }
                if (!base.Enabled)
                {
                    return false;
                }
                if (this.Spread.AllowUserFormulasInternal)
                {
                    return this.IsFormulaMode;
                }
                return (this.IsFormulaMode && this.Focused);
            }
        }
        /// <summary>
        /// The list may appear only in formula mode, while Alt+Down has not disabled it, while
        /// focused, and not during a programmatic replacement or a suppressed update.
        /// </summary>
        private bool CanShowIntelliSense
        {
            get
            {
                return (((this.IsFormulaMode && this.intelliSenseEnabled) && (!this.isReplacingText && !this.suppressAutoComplete)) && this.Focused);
            }
        }
        /// <summary>
        /// Overridable hooks for derived editors; in this class Alt+Enter inserts no line break,
        /// text changes are tracked, and only the autocomplete list counts as a popup.
        /// </summary>
        private protected virtual bool AcceptsEnterKey
        {
            get
            {
                return false;
            }
        }
        private protected virtual bool TracksTextChanges
        {
            get
            {
                return true;
            }
        }
        private protected bool IsIntelliSenseVisible
        {
            get
            {
                return ((this.autoCompleteList != null) && this.autoCompleteList.Visible);
            }
        }
        private protected virtual bool IsAnyPopupVisible
        {
            get
            {
                return this.IsIntelliSenseVisible;
            }
        }

        private bool IsArgumentTipVisible
        {
            get
            {
                return ((this.argumentTip != null) && this.argumentTip.Visible);
            }
        }
        [Browsable(false)]
        internal global::ToggleMode EditMode
        {
            get
            {
                return this.editMode;
            }
        }

        /// <summary>
        /// Reports whether this box is a hosted editor with no attached spread: its RalraNo
        /// parent's editing control is this IEditorHost, or it sits on a ModelessFormBase with an
        /// owner spread. An attached box reports false.
        /// </summary>
        internal bool IsHostedEditor
        {
            get
            {
                if (_spread == null)
                {
                    RalraNo parent = base.Parent as RalraNo;
                    if (parent == null || parent.EditingControl != this || !(this is global::IEditorHost))
                    {
                        ModelessFormBase modelessFormBase = base.FindForm() as ModelessFormBase;
                        if (modelessFormBase == null || modelessFormBase.OwnerSpread == null)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// For IEditorHost or FormulaTextBox controls a leading '=', '-' or '+' starts a formula,
        /// so "-A1" counts; any other control needs '=' first. Null or empty text never starts one.
        /// </summary>
        internal static bool IsFormulaStart(Control control, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (control is global::IEditorHost || control is FormulaTextBox)
                {
                    return Array.IndexOf<char>(formulaStartChars, text[0]) >= 0;
                }
                return text[0] == '=';
            }
            return false;
        }
        /// <summary>
        /// True when a picked reference should be inserted at the caret: an editor or annotation
        /// edit must be active (or this a hosted editor when unattached), HasRowOrColumnSelection
        /// must be false, and then a pick is active, the box is on a modeless form, or the
        /// character before the caret in formula text is a reference boundary.
        /// </summary>
        internal bool IsCaretInFormulaReference
        {
            get
            {
                if (_spread != null)
                {
                    if (_spread.EditingControl == null && !_spread.AnnotationHandler.IsEditing)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!this.IsHostedEditor)
                    {
                        return false;
                    }
                }
                if (this.HasRowOrColumnSelection(this.Spread))
                {
                    return false;
                }
                if (this.IsChoosing)
                {
                    return true;
                }
                string text = this.Text;
                if (this.IsInModelessForm)
                {
                    return true;
                }
                if (!FormulaTextBox.IsFormulaStart(this.Spread?.EditingControl, text))
                {
                    return false;
                }
                // Example: "=SUM(" with caret 5 checks '(' and returns true; caret 0 has no
                // previous character and returns false.
                int selectionStart = this.SelectionStart;
                if (selectionStart < 1 || selectionStart > text.Length)
                {
                    return false;
                }
                char ch = text[selectionStart - 1];
                return this.IsReferenceBoundary(ch);
            }
        }

        /// <summary>
        /// True when the active sheet returns any indexes from GetPinnedIndexesAfterFrozen for rows
        /// or for columns; a null spread or sheet gives false.
        /// </summary>
        internal bool HasRowOrColumnSelection(RalraNo spread)
        {
            if (spread == null)
            {
                return false;
            }
            SheetView activeSheet = spread.ActiveSheet;
            if (activeSheet != null)
            {
                int[] rows = activeSheet.GetPinnedIndexesAfterFrozen(true);
                if (rows.Length != 0)
                {
                    return true;
                }
                int[] columns = activeSheet.GetPinnedIndexesAfterFrozen(false);
                if (columns.Length != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Characters after which a new reference may begin: operators, '(', '!', '@', ':', '.',
        /// space and the current culture's list separator, which is read on every call.
        /// </summary>
        private bool IsReferenceBoundary(char ch)
        {
            switch (ch)
            {
                case ' ':
                case '!':
                case '&':
                case '(':
                case '*':
                case '+':
                case '-':
                case '.':
                case '/':
                case ':':
                case '<':
                case '=':
                case '>':
                case '@':
                case '^':
                    return true;
            }
            return ch == CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
        }

        /// <summary>
        /// Strict formula check of the current text; false whenever there is no editing sheet view.
        /// </summary>
        internal bool IsFormulaMode
        {
            get
            {
                return this.CanEditFormula(true);
            }
        }

        internal bool CanEditFormula(bool strict)
        {
            SheetView editingSheetView = this.EditingSheetView;
            if (editingSheetView != null)
            {
                string text = this.Text;
                return this.IsFormulaInput(text, strict);
            }
            return false;
        }
        /// <summary>
        /// Inside a modeless form every text counts as formula input; otherwise a spread must exist
        /// and IsFormulaForWorksheet decides, using the editing sheet's worksheet and the spread's
        /// editing control.
        /// </summary>
        internal bool IsFormulaInput(string text, bool strict = true)
        {
            if (this.IsInModelessForm)
            {
                return true;
            }
            RalraNo spread = this.Spread;
            return spread != null && FormulaTextBox.IsFormulaForWorksheet(this.EditingSheetView.Worksheet, spread.EditingControl, text, strict);
        }
        /// <summary>
        /// For IEditorHost editors the text must start with '=', '-' or '+'; strict mode accepts a
        /// lone start character and asks UIHelper.IsInputtedFormula about longer text, while
        /// non-strict mode rejects a lone character. Other editors need only a leading '='.
        /// Example: "+" alone is a formula when strict, not otherwise.
        /// </summary>
        internal static bool IsFormulaForWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet, Control editingControl, string text, bool strict = true)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (editingControl is global::IEditorHost)
                {
                    if (Array.IndexOf<char>(formulaStartChars, text[0]) >= 0)
                    {
                        // The worksheet is cast to SpreadWorksheet2 to reach the active view's
                        // editing row and column, against which the formula check is evaluated.
                        global::SpreadWorksheet2 spreadWorksheet = (global::SpreadWorksheet2)(object)worksheet;
                        SpreadView activeSpreadView = spreadWorksheet.SheetView.RalraNo.ActiveView;
                        if (strict)
                        {
                            if (text.Length != 1)
                            {
                                return GrapeCity.Spreadsheet.UI.UIHelper.IsInputtedFormula(worksheet, activeSpreadView.EditingRowModelIndex, activeSpreadView.EditingColumnModelIndex, text, null, true);
                            }
                            return true;
                        }
                        if (text.Length > 1)
                        {
                            return GrapeCity.Spreadsheet.UI.UIHelper.IsInputtedFormula(worksheet, activeSpreadView.EditingRowModelIndex, activeSpreadView.EditingColumnModelIndex, text, null, false);
                        }
                        return false;
                    }
                }
                else
                {
                    return text[0].Equals('=');
                }
            }
            return false;
        }
        internal bool IsMouseActivating
        {
            get
            {
                return this.isMouseActivating;
            }
        }

        /// <summary>
        /// Getter: when focused and the cursor position is read, maps that point to a character
        /// index and returns it, or the next index when the point lies right of that character's
        /// left edge; otherwise returns the selection end. Setter: clamps to the text length
        /// without triggering selection sync.
        /// </summary>
        internal int CaretPosition
        {
            get
            {
                Point p = default(Point);
                if (this.Focused && global::NativeMethods2.GetCursorPos(ref p))
                {
                    int charIndexFromPosition = this.GetCharIndexFromPosition(p);
                    Point positionFromCharIndex = this.GetPositionFromCharIndex(charIndexFromPosition);
                    if (p.Y >= 0 || Math.Abs(p.Y - positionFromCharIndex.Y) < this.Spread.Height)
                    {
                        if (p.X <= positionFromCharIndex.X)
                        {
                            return charIndexFromPosition;
                        }
                        return charIndexFromPosition + 1;
                    }
                }
                return this.SelectionStart + base.SelectionLength;
            }
            set
            {
                this.suppressSelectionSync = true;
                this.SelectionStart = Math.Min(value, this.Text.Length);
                this.suppressSelectionSync = false;
            }
        }

        /// <summary>
        /// Losing the attached spread hides any argument tip that was left open.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (_spread == null)
            {
                this.HideArgumentTip();
            }
        }
        /// <summary>
        /// True only when unattached, not parented directly by a RalraNo, and hosted on a
        /// ModelessFormBase.
        /// </summary>
        private bool IsInModelessForm
        {
            get
            {
                return _spread == null && !(base.Parent is RalraNo) && base.FindForm() is ModelessFormBase;
            }
        }

        internal bool IsFocusedAndEnabled
        {
            get
            {
                return this.Focused && base.Enabled;
            }
        }
        /// <summary>
        /// The explicit IFormulaEditor2 members map interface queries onto this control's own
        /// state; each body shows the member it delegates to.
        /// </summary>
        bool global::IFormulaEditor2.CanPaste
        {
            get
            {
                return this.IsFocusedAndEnabled;
            }
        }
        int global::IFormulaEditor2.SelectionStart
        {
            get
            {
                return this.SelectionStart;
            }
        }
        /// <summary>
        /// When the spread's active view shows a modeless form and this box is on it, the form
        /// formats the structured reference; otherwise the table builds the formula text itself.
        /// </summary>
        string global::IFormulaEditor2.ResolveStructuredReference(GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.Win.SpreadTable table, int row, int column, GrapeCity.CalcEngine.StructuredItemSpecifiers specifiers, int firstColumn, int lastColumn, bool useThisRow)
        {
            RalraNo spread = this.Spread;
            if (spread != null && spread.ActiveView.IsModelessFormShowing)
            {
                ModelessFormBase modelessFormBase = base.FindForm() as ModelessFormBase;
                if (modelessFormBase != null)
                {
                    return modelessFormBase.CreateFormulaText(worksheet, table, row, column, specifiers, firstColumn, lastColumn, useThisRow);
                }
            }
            return ((GrapeCity.Spreadsheet.Table)table).CreateFormula(worksheet, row, column, specifiers, firstColumn, lastColumn, useThisRow);
        }
        /// <summary>
        /// True when enabled and either focused, or the spread has focus while this is the view's
        /// active formula box in edit mode, or the box lives on a modeless form.
        /// </summary>
        internal bool IsEditingInSpread
        {
            get
            {
                if (base.Enabled)
                {
                    if (this.Focused)
                    {
                        return true;
                    }
                    RalraNo spread = this.Spread;
                    if (spread != null && spread.Focused)
                    {
                        return (this == spread.ActiveView.activeFormulaBox && spread.EditMode) || this.IsInModelessForm;
                    }
                }
                return false;
            }
        }

        internal bool IsHandlingFocusState
        {
            get
            {
                return this.isHandlingFocusState;
            }
        }
        /// <summary>
        /// Uses the attached workbook set's language package; unattached boxes fall back to
        /// English.
        /// </summary>
        internal GrapeCity.Spreadsheet.Localization.LanguagePackage LanguagePackage
        {
            get
            {
                RalraNo spread = this._spread;
                if (spread != null)
                {
                    return spread.AsWorkbook().WorkbookSet.LanguagePackage;
                }
                return GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
            }
        }

        /// <summary>
        /// Setting null or an empty list also forgets choosingSheet, so a stale sheet never
        /// outlives its ranges.
        /// </summary>
        internal System.Collections.Generic.List<GrapeCity.CalcEngine.RangeReference> ChoosingRanges
        {
            get
            {
                return this.choosingRanges;
            }
            set
            {
                this.choosingRanges = value;
                if (value == null || value.Count == 0)
                {
                    this.choosingSheet = null;
                }
            }
        }
        internal SheetView ChoosingSheet
        {
            get
            {
                return this.choosingSheet;
            }
            set
            {
                this.choosingSheet = value;
            }
        }
        internal global::FormulaReference[] FormulaRanges
        {
            get
            {
                return this.formulaRanges;
            }
        }
        /// <summary>
        /// True when the active cell can take this box's text directly: attached, not on a modeless
        /// form or in annotation editing, the cell has a type that does not take over formula
        /// editing, and no sheet is being edited or the active sheet is the edited one.
        /// </summary>
        internal bool CanEditActiveCell
        {
            get
            {
                RalraNo spread = this.Spread;
                if (!this.IsInModelessForm && spread != null && !spread.AnnotationHandler.IsEditing)
                {
                    SheetView activeSheet = spread.ActiveSheet;
                    if (activeSheet != null)
                    {
                        Cell activeCell = activeSheet.ActiveCell;
                        if (activeCell != null)
                        {
                            FarPoint.Win.Spread.CellType.ICellType cellType = activeCell.CellType;
                            if (cellType != null)
                            {
                                if (cellType is IFormulaEditingSupport)
                                {
                                    return false;
                                }
                                IFormulaEditingSupport2 formulaEditingSupport = cellType as IFormulaEditingSupport2;
                                if (formulaEditingSupport != null && formulaEditingSupport.CanSupportFormulaEditing)
                                {
                                    return false;
                                }
                                return spread.ActiveView.EditingSheetViewIndex == -1 || spread.ActiveSheetIndex == spread.ActiveView.EditingSheetViewIndex;
                            }
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Custom reference colours; a null or empty array falls back to the default palette.
        /// </summary>
        [Category("Formula")]
        internal Color[] ReferenceColors
        {
            get
            {
                if (this.referenceColors == null || this.referenceColors.Length == 0)
                {
                    return FormulaTextBox.defaultReferenceColors;
                }
                return this.referenceColors;
            }
            set
            {
                this.referenceColors = value;
            }
        }

        internal bool IsTextLocked
        {
            get
            {
                return this.isTextLocked;
            }
            set
            {
                this.isTextLocked = value;
            }
        }
        
        /// <summary>
        /// Defers to the spread's editing control when it is a formula editor; otherwise cutting is
        /// allowed.
        /// </summary>
        bool global::IFormulaEditor2.CanCut
        {
            get
            {
                RalraNo spread = this._spread;
                if (spread != null)
                {
                    global::IFormulaEditor2 editor = spread.EditingControl as global::IFormulaEditor2;
                    if (editor != null)
                    {
                        return editor.CanCut;
                    }
                }
                return true;
            }
        }
        
        /// <summary>
        /// Reads through GetDisplayText. Writes are ignored while IsTextLocked; otherwise formula
        /// text may be auto-indented, and the caret moves to the end unless a programmatic
        /// replacement positions it.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public override string Text
        {
            get
            {
                return this.GetDisplayText();
            }
            set
            {
                if (this.isTextLocked)
                {
                    return;
                }
                this.BeginUpdate();
                string text = value;
                RalraNo s = this.Spread;
                // Auto-indent first applies NormalizeNewlines, then formats to the client width
                // minus horizontal margins, never below zero.
                if (s != null && this.AutoIndent && this.IsFormulaInput(text, true))
                {
                    string text2 = this.NormalizeNewlines(text);
                    int num = Math.Max(0, base.ClientSize.Width - base.Margin.Left - base.Margin.Right);
                    text = this.FormatFormula(text2, this.FormatWidthLimit, num);
                }
                base.Text = text;
                if (!this.isReplacingText)
                {
                    this.suppressSelectionSync = true;
                    this.SelectionStart = this.Text.Length;
                    this.suppressSelectionSync = false;
                }
                this.EndUpdate(false);
            }
        }

        /// <summary>
        /// Reformats the current formula for the current width, restoring the caret (clamped to the
        /// new length) and the scroll line; the base text is replaced only when formatting changed
        /// it.
        /// </summary>
        internal void RefreshFormula()
        {
            int num = this.GetCurrentLine();
            this.BeginUpdate();
            string text = this.Text;
            RalraNo s = this.Spread;
            int selectionStart = this.SelectionStart;
            if (s != null && this.IsFormulaInput(text, true))
            {
                string text2 = this.NormalizeNewlines(text);
                int num2 = Math.Max(0, base.ClientSize.Width - base.Margin.Left - base.Margin.Right);
                text = this.FormatFormula(text2, this.FormatWidthLimit, num2);
            }
            if (!text.Equals(this.Text))
            {
                base.Text = text;
                this.SelectionStart = Math.Min(text.Length, selectionStart);
            }
            this.EndUpdate(true);
            this.ScrollCaretToLine(num);
        }

        /// <summary>
        /// Calls FormatFormula with limit 0 and width int.MaxValue; the Text setter and
        /// RefreshFormula apply it before the width-bound pass.
        /// </summary>
        internal string NormalizeNewlines(string text)
        {
            return this.FormatFormula(text, 0, int.MaxValue);
        }

        /// <summary>
        /// Only formula text on an attached, auto-indenting box is reformatted; other text returns
        /// unchanged. The engine is entered in the context of the editing sheet's active cell and
        /// always exited in finally, even when AutoIndent throws.
        /// </summary>
        internal string FormatFormula(string text, int widthLimit, int width)
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo != null && this.AutoIndent && this.IsFormulaInput(text, true))
            {
                // Negative limits become UnlimitedWidth (-1) and zero becomes DefaultWidth (-2);
                // positive limits pass unchanged, so 120 stays 120.
                if (widthLimit < 0)
                {
                    widthLimit = UnlimitedWidth;
                }
                else if (widthLimit == 0)
                {
                    widthLimit = DefaultWidth;
                }
                FormulaEngine formulaEngine = ralraNo.Workbook.FormulaEngine;
                string result = null;
                try
                {
                    SheetView editingSheetView = ralraNo.ActiveView2.EditingSheetView;
                    int rowIndex = editingSheetView.ActiveRowIndex;
                    int colIndex = editingSheetView.ActiveColumnIndex;
                    formulaEngine.EnterContext(editingSheetView.Worksheet, rowIndex, colIndex);
                    result = formulaEngine.AutoIndent(text, width, new Func<string, int>(this.MeasureTextWidth), widthLimit, this.IndentSize);
                }
                finally
                {
                    formulaEngine.ExitContext();
                }
                return result;
            }
            return text;
        }
        /// <summary>
        /// Enables quick completion from the spread's QuickCompleteList on key presses and after
        /// Ctrl+V.
        /// </summary>
        [DefaultValue(true), FpDescription("FormulaTextBox.AutoComplete")]
        public bool AutoComplete
        {
            get
            {
                return this.autoComplete;
            }
            set
            {
                this.autoComplete = value;
            }
        }

        /// <summary>
        /// Stores the text without its first character as the cell formula, so "=A1+1" becomes
        /// "A1+1"; if the assignment throws, both the formula and this box are cleared. Nothing
        /// happens outside formula mode or for a null cell.
        /// </summary>
        private void ApplyFormulaToCell(Cell cell)
        {
            if (cell == null)
            {
                return;
            }
            if (!this.IsFormulaMode)
            {
                return;
            }
            try
            {
                cell.Formula = this.Text.Substring(1);
            }
            catch
            {
                cell.Formula = string.Empty;
                this.Text = string.Empty;
            }
        }

        /// <summary>
        /// Writes this box's text to the active cell: formulas go through ApplyFormulaToCell; other
        /// text is parsed by the cell type, stored, and shown back formatted. A parse that throws
        /// or returns null clears the box.
        /// </summary>
        private void CommitToActiveCell()
        {
            if (!this.CanEditActiveCell)
            {
                return;
            }
            if (this.Spread == null)
            {
                return;
            }
            if (!this.Spread.Enabled)
            {
                return;
            }
            RalraNo spread = this.Spread;
            Cell activeCell = spread.ActiveSheet.ActiveCell;
            if (activeCell.CellType is IFormulaEditingSupport)
            {
                return;
            }
            if (activeCell.CellType is IFormulaEditingSupport2 && (activeCell.CellType as IFormulaEditingSupport2).CanSupportFormulaEditing)
            {
                return;
            }
            if (this.IsFormulaMode)
            {
                this.ApplyFormulaToCell(activeCell);
                return;
            }
            object value = null;
            try
            {
                value = activeCell.CellType.Parse(this.Text);
            }
            catch
            {
                value = null;
            }
            // Empty text that still parses to a value stores null instead of that value.
            if (value != null)
            {
                if (this.Text == string.Empty)
                {
                    activeCell.Value = null;
                }
                else
                {
                    activeCell.Value = value;
                }
                // In edit mode, non-universal cell types display their own formatting of the
                // stored value; otherwise the cell's display text is used.
                if (spread.EditMode)
                {
                    FarPoint.Win.Spread.CellType.IFormatter cellType = activeCell.CellType;
                    if (cellType != null && !(activeCell.CellType is FarPoint.Win.Spread.CellType.UniversalCellType))
                    {
                        this.Text = cellType.Format(activeCell.Value);
                        return;
                    }
                }
                this.Text = activeCell.Text;
                return;
            }
            this.Text = string.Empty;
        }
        
        /// <summary>
        /// Attaching a view commits the references picked so far onto that view's sheet.
        /// </summary>
        void global::IFormulaEditor2.AttachView(SheetView sheetView)
        {
            this.CommitEditedReferences(sheetView);
        }
        
        /// <summary>
        /// Rebuilds each picked reference against the given sheet, rewrites them into the text,
        /// mirrors the text to the spread's editor and clears the pick. Focus goes to this box when
        /// visible, else to the spread.
        /// </summary>
        internal void CommitEditedReferences(SheetView sheetView)
        {
            RalraNo ralraNo = this.Spread;
            if (base.Visible)
            {
                base.Focus();
            }
            else
            {
                ralraNo.Focus();
            }
            if (this.FormulaRanges != null)
            {
                bool flag = false;
                string text = this.Text;
                SpreadView activeView = ralraNo.ActiveView;
                System.Collections.Generic.List<global::FormulaReference> list = new System.Collections.Generic.List<global::FormulaReference>();
                for (int i = 0; i <= this.FormulaRanges.Length - 1; i++)
                {
                    global::FormulaReference reference = this.FormulaRanges[i];
                    if (this.IsInChoosingRange(reference) && !reference.Range.IsEmpty())
                    {
                        // A reference that already has both a start and an end source ends the
                        // whole commit, leaving text and picks untouched.
                        if (reference.Source != null && reference.EndSource != null)
                        {
                            return;
                        }
                        // The range is made absolute from its origin cell so BuildReferenceItem
                        // can rebuild it with relative rows and columns on the target sheet; if
                        // that yields nothing, a plain reference to that sheet's worksheet is
                        // created.
                        GrapeCity.CalcEngine.RangeReference absolute = reference.Range.ToAbsolute(reference.Row, reference.Column);
                        global::FormulaReference item = activeView.BuildReferenceItem(ref absolute, GrapeCity.CalcEngine.CellRelation.RowRelative | GrapeCity.CalcEngine.CellRelation.ColumnRelative, sheetView.Worksheet, false);
                        if (item == null)
                        {
                            GrapeCity.CalcEngine.IReferenceSource source = sheetView.Worksheet;
                            item = new global::FormulaReference(ralraNo, source, reference.Range, reference.Row, reference.Column, reference.IsAbsolute);
                        }
                        list.Add(item);
                        flag = true;
                    }
                }
                if (list.Count > 0)
                {
                    // isReplacingReferences keeps ReplaceSelection from resetting the pick's
                    // anchor cell while existing references are rewritten.
                    this.isReplacingReferences = true;
                    this.ReplaceSelection(list.ToArray(), false, true);
                    this.isReplacingReferences = false;
                }
                text = this.Text;
                // isSyncingText is raised so change handling skips IntelliSense while the editor
                // is updated; its previous value is restored at the end.
                bool syncing = this.isSyncingText;
                this.isSyncingText = true;
                // Without the Style legacy behaviour, the visible editing control gets the text
                // directly and is marked modified when any reference was replaced; with it, the
                // sheet's editor receives the text through SetEditorValue and its dirty or
                // Modified flag is set.
                bool flag2 = (activeView.Owner.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == (FarPoint.Win.Spread.LegacyBehaviors)0;
                SheetView editingSheet = (activeView.EditingSheetViewIndex != -1) ? this.Spread.Sheets[activeView.EditingSheetViewIndex] : activeView.GetSheetView();
                if (flag2)
                {
                    Control editingControl = activeView.EditingControl;
                    if (editingControl != null && editingControl.Visible)
                    {
                        if (flag)
                        {
                            if (text != editingControl.Text)
                            {
                                editingControl.Text = text;
                            }
                            global::EditorState.SetEditorModified(editingControl, true);
                        }
                    }
                    if (!text.Equals(this.Text))
                    {
                        this.Text = text;
                    }
                }
                else
                {
                    FarPoint.Win.Spread.CellType.IEditor editor = editingSheet.GetEditor(editingSheet.ActiveRowIndex, editingSheet.ActiveColumnIndex);
                    if (editor != null)
                    {
                        editor.SetEditorValue(text);
                        if (activeView.EditingControl is FarPoint.Win.Spread.CellType.GeneralEditor)
                        {
                            ((FarPoint.Win.Spread.CellType.GeneralEditor)activeView.EditingControl).SetDirtyState(true);
                        }
                        else if (activeView.EditingControl is TextBoxBase)
                        {
                            ((TextBoxBase)activeView.EditingControl).Modified = true;
                        }
                    }
                    if (!text.Equals(this.Text))
                    {
                        this.Text = text;
                    }
                }
                // References are recoloured, then the picked ranges are detached from the fields
                // before being handed to MarkRangeReferences.
                this.ApplyHighlightNow();
                System.Collections.Generic.List<GrapeCity.CalcEngine.RangeReference> ranges = this.choosingRanges;
                this.choosingRanges = null;
                this.choosingSheet = null;
                ralraNo.MarkRangeReferences(ranges);
                this.isSyncingText = syncing;
            }
        }
        /// <summary>
        /// Editing sheet view taken from the spread's root workbook; null when unattached.
        /// </summary>
        private SheetView EditingSheetView
        {
            get
            {
                RalraNo spread = this.Spread;
                if (spread != null)
                {
                    return spread.GetRootWorkbook().EditingSheetView;
                }
                return null;
            }
        }
        /// <summary>
        /// Parses the formula and, when references were produced, keeps the highlight for caret
        /// lookups and invalidates the cached function entry.
        /// </summary>
        internal global::FormulaReference[] HighlightFormula(string formula, RalraNo spread)
        {
            GrapeCity.CalcEngine.SyntaxHighlight calcHighlight;
            global::FormulaReference[] array = FormulaTextBox.BuildHighlightedRanges(formula, spread, out calcHighlight);
            if (array != null)
            {
                this.syntaxHighlight = calcHighlight;
                this.highlightCaret = 0;
            }
            return array;
        }
        /// <summary>
        /// Returns null unless the spread has an active sheet with the default data model, an
        /// active cell and non-empty formula text. Otherwise it highlights the formula in the
        /// context of the editing cell, lets the spread's shared HighlightCollector turn entries
        /// into FormulaReference objects, and stamps each with its order and origin cell.
        /// </summary>
        internal static global::FormulaReference[] BuildHighlightedRanges(string formula, RalraNo spread, out GrapeCity.CalcEngine.SyntaxHighlight highlight)
        {
            highlight = null;
            if (spread == null)
            {
                return null;
            }
            if (spread.ActiveSheet == null)
            {
                return null;
            }
            if (!(spread.ActiveSheet.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel))
            {
                return null;
            }
            if (spread.ActiveSheet.ActiveCell == null)
            {
                return null;
            }
            if (formula == null || formula.Length == 0)
            {
                return null;
            }
            FarPoint.Win.Spread.Model.DefaultSheetDataModel defaultSheetDataModel = spread.ActiveSheet.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
            if (defaultSheetDataModel == null)
            {
                return null;
            }
            FormulaEngine formulaEngine = ((GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook()).FormulaEngine;
            SheetView activeSheet = spread.ActiveSheet;
            SheetView editingSheetView = spread.ActiveView2.EditingSheetView;
            int rowIndex = editingSheetView.ActiveRowIndex;
            int colIndex = editingSheetView.ActiveColumnIndex;
            // The collector belongs to the spread and is reused, so it is reset before each pass
            // and again if highlighting throws, in which case an empty array results.
            FormulaTextBox.HighlightCollector collector = spread.FormulaEditor2;
            try
            {
                formulaEngine.EnterContext(editingSheetView.Worksheet, rowIndex, colIndex);
                highlight = ((GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook()).FormulaEngine.Highlight(formula, false);
                collector.Reset();
                if (highlight != null)
                {
                    highlight.Accept(collector, rowIndex, colIndex);
                }
            }
            catch
            {
                collector.Reset();
            }
            finally
            {
                formulaEngine.ExitContext();
            }
            global::FormulaReference[] array = collector.GetReferences();
            if (array != null)
            {
                int num = 0;
                // SortKey2 records formula order as 0, 1, 2 and so on; Row and Column hold the
                // editing cell, and IsAbsolute is true on R1C1 sheets.
                bool isR1C1 = activeSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                foreach (global::FormulaReference reference in array)
                {
                    reference.SortKey2 = num++;
                    reference.Row = rowIndex;
                    reference.Column = colIndex;
                    reference.IsAbsolute = isR1C1;
                }
            }
            return array;
        }
        /// <summary>
        /// Strips one leading '=' before highlighting, so offsets in the result are relative to the
        /// text after it; "=" alone and non-formula text yield null.
        /// </summary>
        internal global::FormulaReference[] ParseFormulaRanges(string text, RalraNo spread)
        {
            SheetView editingSheetView = this.EditingSheetView;
            if (editingSheetView != null && this.IsFormulaInput(text, true))
            {
                bool startsWith = text.StartsWith("=");
                text = (startsWith ? text.Substring(1, text.Length - 1) : text);
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }
                return this.HighlightFormula(text, spread);
            }
            return null;
        }

        /// <summary>
        /// Returns gray when dynamic arrays are enabled, no drawing object is selected, and the
        /// active cell lies inside a spill range without being its top-left cell; otherwise black.
        /// Example: a range starting at row 2 with the active cell on row 4 gives gray.
        /// </summary>
        private Color GetDefaultTextColor()
        {
            RalraNo spread = this._spread;
            if (spread != null && (spread.Workbook.WorkbookSet.CalculationEngine.CalcFeatures & GrapeCity.CalcEngine.CalcFeatures.DynamicArray) != (GrapeCity.CalcEngine.CalcFeatures)0)
            {
                SheetView activeSheet = spread.ActiveSheet;
                if (activeSheet != null && activeSheet.Worksheet.IsDrawingObjectAvailable() && activeSheet.Worksheet.Drawing.SelectedDrawingObjectCount == 0)
                {
                    int row = activeSheet.ActiveRowIndex;
                    int column = activeSheet.ActiveColumnIndex;
                    row = activeSheet.GetModelRowFromViewRow(row);
                    column = activeSheet.GetModelColumnFromViewColumn(column);
                    if (row >= 0 && column >= 0)
                    {
                        GrapeCity.Spreadsheet.Reference dynamicArrayRange = activeSheet.Worksheet.GetDynamicArrayRange(row, column, false, false);
                        if (!dynamicArrayRange.IsEmpty())
                        {
                            if (dynamicArrayRange.Row < row || dynamicArrayRange.Column < column)
                            {
                                return Color.Gray;
                            }
                        }
                    }
                }
            }
            return Color.Black;
        }
        /// <summary>
        /// Resets the whole text to the control font and default colour, then paints each defined,
        /// coloured reference; selection, caret and scroll line are restored afterwards, with
        /// events muted by isFormatting and suppressSelectionEvent throughout.
        /// </summary>
        private void ColorizeReferences(global::FormulaReference[] references, bool colorize)
        {
            if (this.isFormatting)
            {
                return;
            }
            this.isFormatting = true;
            int linesToScroll = this.GetCurrentLine();
            this.BeginUpdate();
            this.suppressSelectionEvent = true;
            int selectionStart = this.SelectionStart;
            int selectionLength = base.SelectionLength;
            base.SelectAll();
            this.SelectionFont = this.Font;
            this.SelectionColor = this.GetDefaultTextColor();
            if (colorize && references != null)
            {
                bool startsWith = this.Text.StartsWith("=");
                for (int i = 0; i < references.Length; i++)
                {
                    global::FormulaReference reference = references[i];
                    if (reference != null && reference.IsDefined && reference.HasColor)
                    {
                        // Index2 excludes the leading '=', hence the extra 1 when the text starts
                        // with one.
                        this.SelectionStart = reference.Index2 + (startsWith ? 1 : 0);
                        // IsReadOnly marks entries the collector built from parentheses: the first
                        // character is coloured and, unless IsSelected, the last one too. For
                        // "(A1)" at offset 4 that colours offsets 4 and 7 and leaves the inside
                        // alone.
                        if (reference.IsReadOnly)
                        {
                            base.SelectionLength = 1;
                            this.SelectionColor = reference.Color;
                            if (!reference.IsSelected)
                            {
                                this.SelectionStart += reference.Text.Length - 1;
                                base.SelectionLength = 1;
                                this.SelectionColor = reference.Color;
                            }
                        }
                        else
                        {
                            base.SelectionLength = reference.Text.Length;
                            this.SelectionColor = reference.Color;
                        }
                    }
                }
            }
            this.SelectionStart = selectionStart;
            base.SelectionLength = selectionLength;
            this.EndUpdate(true);
            this.ScrollCaretToLine(linesToScroll);
            this.suppressSelectionEvent = false;
            this.isFormatting = false;
        }
        /// <summary>
        /// Any spread selection change closes the list, unless the spread is holding a formula.
        /// </summary>
        private void OnSpreadSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.HideIntelliSense(false);
        }
        /// <summary>
        /// Keeps this box's enabled state equal to the spread's.
        /// </summary>
        private void OnSpreadEnabledChanged(object sender, EventArgs e)
        {
            base.Enabled = this.Spread.Enabled;
        }
        /// <summary>
        /// A starting call only records the caret as anchor. Otherwise, with removeSelected, the
        /// text from the previous pick (the selection, or anchor to caret) is deleted before a
        /// fresh anchor is set. Example: anchor 5, caret 9, no selection removes 4 characters at 5
        /// and moves the caret to 5.
        /// </summary>
        private void UpdateChoosingAnchor(global::FormulaReference reference, bool starting, bool removeSelected)
        {
            if (starting)
            {
                if (!this.choosingState.IsActive)
                {
                    this.choosingState.AnchorPosition = this.SelectionStart;
                    this.choosingState.IsActive = true;
                    return;
                }
            }
            else 
            {
                if (this.choosingState.IsActive && removeSelected)
                {
                    int newCaret;
                    int length;
                    int start;
                    if (base.SelectionLength > 0)
                    {
                        start = this.SelectionStart;
                        length = base.SelectionLength;
                        newCaret = start;
                    }
                    else
                    {
                        int selectionStart = this.SelectionStart;
                        start = this.choosingState.AnchorPosition;
                        length = selectionStart - start;
                        newCaret = this.SelectionStart - length;
                    }
                    if (length > 0)
                    {
                        int linesToScroll = this.GetCurrentLine();
                        this.BeginUpdate();
                        string text = this.Text;
                        text = text.Remove(start, length);
                        // With an enabled spread Text is assigned directly; otherwise existing
                        // range highlights are refreshed and the text goes through SetFormulaText
                        // without highlighting.
                        if (this.IsSpreadEnabled)
                        {
                            this.Text = text;
                        }
                        else
                        {
                            SpreadView activeView = this.Spread.ActiveView;
                            activeView.RefreshRanges(this.formulaRanges);
                            this.SetFormulaText(text, true, false);
                        }
                        // The reference's Index is pulled back to the deletion start, less one for
                        // a leading '=', so it stays inside the shortened text.
                        if (reference.Index > 0)
                        {
                            reference.Index = Math.Min(reference.Index, start - (text.StartsWith("=") ? 1 : 0));
                        }
                        this.SelectionStart = newCaret;
                        this.EndUpdate(true);
                        this.ScrollCaretToLine(linesToScroll);
                    }
                    this.choosingState.IsActive = false;
                    this.choosingState.StartIndex = -1;
                }
                if (!this.choosingState.IsActive)
                {
                    this.choosingState.AnchorPosition = this.SelectionStart;
                    this.choosingState.IsActive = true;
                }
            }
        }
        /// <summary>
        /// Builds list items from the active worksheet for a rich value and prefix, remembers the
        /// prefix for popup placement, and shows the items.
        /// </summary>
        private void ShowRichValueIntelliSense(object value, string prefix, bool reposition)
        {
            RalraNo spread = this.Spread;
            if (spread == null || spread.ActiveSheet == null)
            {
                return;
            }
            this.intelliSenseItems = GrapeCity.Spreadsheet.UI.IntelliSenseItems.Create(spread.Workbook.ActiveSheet, value, this.intelliSensePrefix = prefix, this.intelliSenseItems, true, true, true);
            this.ShowIntelliSenseItems(reposition);
        }

        /// <summary>
        /// Chooses a list for the character before the caret: table items inside an open structured
        /// reference, rich-value fields when the value shows in card view, completions for a word,
        /// or function argument help. Nothing happens while merging, unfocused, on a modeless form,
        /// or for empty or non-formula text.
        /// </summary>
        private void UpdateIntelliSense(object value, string fieldPrefix, bool reposition, bool keepArgumentOptions = false)
        {
            if (this.isMergingRange || !this.Focused || this.IsInModelessForm)
            {
                return;
            }
            string text = this.Text;
            if (text == null || text == string.Empty)
            {
                return;
            }
            if (!this.IsFormulaInput(text, true))
            {
                return;
            }
            int num = this.CaretPosition;
            // Caret 0 has no character to inspect, so the list closes.
            if (num == 0)
            {
                this.HideIntelliSense(false);
                return;
            }
            num--;
            string table;
            string columns;
            char c = text[num];
            if (this.TryParseStructuredReference(text, num, out table, out columns))
            {
                if (!string.IsNullOrEmpty(table))
                {
                    // With a table but no column text, '@' asks for every column with an empty
                    // prefix, while any other character passes null.
                    if (string.IsNullOrEmpty(columns))
                    {
                        if (c == '@')
                        {
                            columns = "";
                        }
                        else
                        {
                            columns = null;
                        }
                    }
                    this.ShowTableIntelliSense(table, reposition, columns);
                    return;
                }
                // Bracket text with no table name: card-view values list their fields, '[' tries
                // ShowTableIntelliSense with no table name, and otherwise the list is
                // force-hidden.
                if (char.IsLetterOrDigit(c) || c.Equals('_') || c.Equals('.') || c.Equals('['))
                {
                    if (!this.Spread.AnnotationHandler.IsEditing && GrapeCity.Spreadsheet.UI.UIHelper.IsShownInCardView(value))
                    {
                        this.ShowRichValueIntelliSense(value, fieldPrefix, reposition);
                        return;
                    }
                    if (c == '[' && this.Spread != null && this.ShowTableIntelliSense(null, reposition, columns))
                    {
                        return;
                    }
                    this.HideIntelliSense(true);
                    return;
                }
                this.HideIntelliSense(false);
                return;
            }
            // While argument options are listed and the caret is still inside a function argument,
            // the existing options stay as they are.
            if (keepArgumentOptions && this.intelliSenseItems != null && this.intelliSenseItems.IsFunctionArgumentOptions)
            {
                int argumentIndex;
                int argumentCount;
                GrapeCity.CalcEngine.SyntaxHighlightEntry entry;
                GrapeCity.CalcEngine.Function function = this.GetCurrentFunction(out argumentIndex, out argumentCount, out entry);
                if (function != null && argumentIndex >= 0)
                {
                    return;
                }
            }

            bool hasCardView = !this.Spread.AnnotationHandler.IsEditing && GrapeCity.Spreadsheet.UI.UIHelper.IsShownInCardView(value);
            if (char.IsLetterOrDigit(c) || c.Equals('_') || c.Equals('.'))
            {
                // Word characters complete the word before the caret, so "=SU" filters on "SU";
                // card-view values use the field prefix instead of the word.
                string word = this.GetWordBeforeCaret(text, num);
                if (word.Length > 0 || hasCardView)
                {
                    object itemValue = null;
                    if (hasCardView)
                    {
                        itemValue = value;
                    }
                    this.ShowRichValueIntelliSense(itemValue, hasCardView ? fieldPrefix : ((word.Length == 0) ? null : word), reposition);
                    return;
                }
                this.HideIntelliSense(true);
                return;
            }
            if (hasCardView)
            {
                this.ShowRichValueIntelliSense(value, fieldPrefix, reposition);
                return;
            }
            // Otherwise argument help is tried, repositioned only when its tip was hidden; if it
            // shows no options, the list is force-hidden.
            if (!this.ShowFunctionArgumentHelp(reposition && !this.IsArgumentTipVisible, true))
            {
                this.HideIntelliSense(true);
            }
        }

        /// <summary>
        /// Lets '#' count as part of the word being replaced when the replacement is a section
        /// keyword, and '@' when it is "@", so ReplaceCurrentWord swallows the typed prefix.
        /// </summary>
        private bool IsKeywordPrefixChar(string text, char ch)
        {
            if (text == FormulaTextBox.tableKeywordAll || text == FormulaTextBox.tableKeywordData || text == FormulaTextBox.tableKeywordHeaders || text == FormulaTextBox.tableKeywordTotals)
            {
                return ch.Equals('#');
            }
            return text == "@" && ch.Equals('@');
        }

        /// <summary>
        /// Finds the table containing the view's edit cell after converting view indexes to model
        /// indexes; null when unattached or no worksheet is active.
        /// </summary>
        private GrapeCity.Spreadsheet.Table GetActiveTable()
        {
            RalraNo spread = this.Spread;
            if (spread != null)
            {
                GrapeCity.Spreadsheet.Worksheet activeSheet = spread.Workbook.ActiveSheet;
                if (activeSheet != null)
                {
                    SpreadView view = spread.ActiveView2;
                    int modelRowFromViewRow = spread.ActiveSheet.GetModelRowFromViewRow(view.editRow);
                    int modelColumnFromViewColumn = spread.ActiveSheet.GetModelColumnFromViewColumn(view.editColumn);
                    return activeSheet.Tables.Find(modelRowFromViewRow, modelColumnFromViewColumn);
                }
            }
            return null;
        }
        /// <summary>
        /// Resolves the named table and lists its items filtered by the column text; a missing name
        /// or table clears the items, and ShowIntelliSenseItems then hides the list and returns
        /// false.
        /// </summary>
        private bool ShowTableIntelliSense(string tableName, bool reposition, string columns)
        {
            RalraNo spread = this.Spread;
            if (spread == null || spread.ActiveSheet == null)
            {
                return false;
            }
            GrapeCity.Spreadsheet.Table table = string.IsNullOrEmpty(tableName) ? null : spread.Workbook.GetTable(tableName);
            this.intelliSenseItems = ((table == null) ? null : GrapeCity.Spreadsheet.UI.IntelliSenseItems.Create(table, this.intelliSensePrefix = columns, this.intelliSenseItems));
            return this.ShowIntelliSenseItems(reposition);
        }
        /// <summary>
        /// Shows the current items, creating the list on first use with icon and description
        /// callbacks and hooking its choice event; later calls replace its items. Returns false,
        /// hiding the list, when there is nothing to show.
        /// </summary>
        private bool ShowIntelliSenseItems(bool reposition)
        {
            bool hasItems = this.intelliSenseItems != null && this.intelliSenseItems.Count > 0;
            if (!hasItems)
            {
                if (this.IsIntelliSenseVisible)
                {
                    this.HideIntelliSense(false);
                }
                return false;
            }
            if (this.autoCompleteList == null)
            {
                this.autoCompleteList = new global::AutoCompleteList<GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry>(this, this.intelliSenseItems, new Func<GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry, object>(this.GetEntryIcon), new Func<GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry, string>(this.GetEntryDescription));
                this.autoCompleteList.ItemChosen += new EventHandler<global::IntelliSenseItemEventArgs>(this.OnIntelliSenseItemChosen);
            }
            else
            {
                this.autoCompleteList.SetItems(null, this.intelliSenseItems, this.intelliSenseItems.Prefix);
            }
            if (reposition)
            {
                this.UpdatePopupPositions(false, true);
            }
            this.autoCompleteList.ShowAnchored(null);
            // Clearing the remembered visibility stops HandlePopupState from acting on a stale
            // state.
            this.wasAutoCompleteVisible = null;
            return true;
        }
        /// <summary>
        /// Icon per item type; argument and selector items show the text "(...)" instead of an
        /// image, and other types show nothing.
        /// </summary>
        private object GetEntryIcon(GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry entry)
        {
            switch (entry.Type)
            {
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.Function:
                    return FunctionImage;
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.Table:
                    return TableIcon;
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.DefinedName:
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.Field:
                    return FormatCellsText;
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.CardViewCaption:
                    return CardViewIcon;
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.FunctionArgument:
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.StructureReferenceSelector:
                    return "(...)";
            }
            return null;
        }
        /// <summary>
        /// Functions without their own description are looked up in the workbook's formula engine
        /// and described through the language package.
        /// </summary>
        private string GetEntryDescription(GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry entry)
        {
            if (entry.Type == GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.Function)
            {
                if (entry.Description != null)
                {
                    return entry.Description;
                }
                RalraNo ralraNo = this.Spread;
                GrapeCity.Spreadsheet.Workbook workbook = ralraNo.Workbook;
                Function function = workbook.FormulaEngine.GetFunction(entry.Name);
                return ralraNo.Workbook.WorkbookSet.LanguagePackage.GetDescription(function);
            }
            return entry.Description;
        }
        /// <summary>
        /// Finds the coloured, range-convertible reference starting last before the caret; if
        /// hidden field entries follow it, walks the field chain through IRichValue values and
        /// returns the value and field spanning the caret. With no fields, returns the cell value
        /// when the caret follows a word.
        /// </summary>
        private bool TryGetRichValueAtCaret(out object value, out string fieldName)
        {
            value = null;
            fieldName = null;
            if (this.formulaRanges == null || this.formulaRanges.Length == 0)
            {
                return false;
            }
            RalraNo ralraNo = this.Spread;
            SheetView activeSheet = ralraNo.ActiveSheet;
            FarPoint.Win.Spread.Model.CellRange cellRange = null;
            int num = this.CaretPosition;
            int index = -1;
            global::FormulaReference best = null;
            bool found = false;
            for (int i = 0; i < this.formulaRanges.Length; i++)
            {
                global::FormulaReference reference = this.formulaRanges[i];
                // References are in text order, so the scan stops at the first one at or past the
                // caret that does not match.
                if (reference.HasColor && (cellRange = reference.ToCellRange(ralraNo)) != null && reference.Index2 < num)
                {
                    if (!found)
                    {
                        best = reference;
                        found = true;
                        index = i;
                    }
                    else if (reference.Index2 > best.Index2)
                    {
                        best = reference;
                        index = i;
                    }
                }
                else if (reference.Index2 >= num)
                {
                    break;
                }
            }
            if (found)
            {
                cellRange = best.ToCellRange(ralraNo);
                int caret = this.CaretPosition;
                string text = this.Text;
                // The caret steps back one to look at the character just typed; the value lookup
                // needs a real cell, not a whole row or column reported as -1.
                if (!string.IsNullOrEmpty(text) && text[0].Equals('=') && caret > 0)
                {
                    caret--;
                    char c = text[caret];
                    if (caret > 0 && cellRange.Row >= 0 && cellRange.Column >= 0)
                    {
                        if (char.IsLetterOrDigit(c) || c.Equals('.'))
                        {
                            if (index < this.formulaRanges.Length - 1 && this.formulaRanges[index + 1].IsHidden)
                            {
                                object obj = activeSheet.GetValue(cellRange.Row, cellRange.Column);
                                fieldName = this.formulaRanges[index + 1].Text;
                                global::FormulaReference field = this.formulaRanges[index + 1];
                                index++;
                                // Each hidden entry whose field resolves to another rich value
                                // descends one level, so for A1.Address.City the final object is
                                // Address's value and the field is City.
                                for (; index < this.formulaRanges.Length - 1 && this.formulaRanges[index + 1].IsHidden; index++)
                                {
                                    GrapeCity.CalcEngine.IRichValue richValue = obj as GrapeCity.CalcEngine.IRichValue;
                                    object fieldValue;
                                    if (richValue != null && this.formulaRanges[index].IsHidden && !string.IsNullOrEmpty(this.formulaRanges[index].Text) && richValue.TryGetFieldValue(this.formulaRanges[index].Text, out fieldValue) && fieldValue is GrapeCity.CalcEngine.IRichValue)
                                    {
                                        obj = fieldValue;
                                        fieldName = this.formulaRanges[index + 1].Text;
                                        field = this.formulaRanges[index + 1];
                                    }
                                }
                                // The result counts only when the caret lies within or just after
                                // the last field's text.
                                if (obj != null && field.Index2 <= caret && caret <= field.Index2 + field.Text.Length)
                                {
                                    value = obj;
                                    fieldName = field.Text;
                                    return true;
                                }
                            }
                            else if (char.IsLetterOrDigit(text[caret - 1]) || (text[caret - 1].Equals('.') && char.IsLetter(text[caret])))
                            {
                                value = activeSheet.GetValue(cellRange.Row, cellRange.Column);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Designer serialization hook: the colour table is written only when custom colours exist.
        /// </summary>
        private bool ShouldSerializeColorTable()
        {
            return (this.referenceColors != null) && (this.referenceColors.Length != 0);
        }

        /// <summary>
        /// Feeds the key to the visible list as message 256 followed by 257, with the key code in
        /// WParam, so the list moves its own selection.
        /// </summary>
        private void ForwardKeyToIntelliSense(Keys key)
        {
            if (this.IsIntelliSenseVisible)
            {
                Message m = default(Message);
                m.Msg = 256;
                m.WParam = new IntPtr((int)key);
                m.LParam = new IntPtr(0);
                this.autoCompleteList.ForwardWindowMessage(m);
                m.Msg = 257;
                m.LParam = new IntPtr(0);
                this.autoCompleteList.ForwardWindowMessage(m);
            }
        }
        
        private bool IsQuote(char ch)
        {
            return ch == '"';
        }
        
        /// <summary>
        /// A character preceded by an apostrophe counts as escaped; index 0 never is.
        /// </summary>
        private bool IsEscaped(string text, int index)
        {
            return index > 0 && text[index - 1].Equals('\'');
        }
        
        /// <summary>
        /// Finds the outermost unclosed '[' at or before index and returns the text from the start
        /// of the name before it up to index, with openIndex set to the bracket's offset in that
        /// string. Example: "=Tbl[Col" at index 7 gives "Tbl[Col" and openIndex 3. Balanced
        /// brackets return "" and -1.
        /// </summary>
        private string GetOpenBracketText(string text, int index, out int openIndex)
        {
            int i = 0;
            int depth = 0;
            openIndex = -1;
            char c = text[index];
            for (; i <= index; i++)
            {
                c = text[i];
                if (c.Equals('[') && !this.IsEscaped(text, i))
                {
                    if (depth == 0)
                    {
                        openIndex = i;
                    }
                    depth++;
                }
                else if (c.Equals(']') && !this.IsEscaped(text, i))
                {
                    if (depth < 0)
                    {
                        openIndex = -1;
                    }
                    depth--;
                }
            }
            if (depth > 0)
            {
                i = openIndex;
                // Walks back over letters, digits, '_' and quotes to find where the table name
                // begins.
                for (; i > 0; i--)
                {
                    c = text[i - 1];
                    if (!this.IsQuote(c) && !char.IsLetterOrDigit(c) && !c.Equals('_'))
                    {
                        break;
                    }
                }
                openIndex -= i;
                return text.Substring(i, index - i + 1);
            }
            openIndex = -1;
            return string.Empty;
        }
        
        /// <summary>
        /// Splits the unclosed bracket text into the table name and the column text typed so far; a
        /// bracket with no name in front uses the active table's name or "". Example:
        /// "Tbl[[#Data],[Co" gives table "Tbl" and columns "Co".
        /// </summary>
        private bool TryParseStructuredReference(string text, int index, out string tableName, out string columns)
        {
            int openIndex;
            string reference = this.GetOpenBracketText(text, index, out openIndex);
            tableName = string.Empty;
            columns = string.Empty;
            if (string.IsNullOrEmpty(reference))
            {
                return false;
            }
            if (openIndex == 0)
            {
                GrapeCity.Spreadsheet.Table table = this.GetActiveTable();
                tableName = ((table == null) ? "" : table.Name);
            }
            else
            {
                tableName = reference.Substring(0, openIndex);
            }
            int i = openIndex;
            int lastOpen = -1;
            int length = reference.Length;
            char current = reference[i];
            bool closed = false;
            // A simple reference such as "Tbl[Col" needs no scanning: the column text is
            // everything after the bracket.
            if (i + 1 < length && !reference[i + 1].Equals('[') && !reference[i + 1].Equals('@'))
            {
                columns = reference.Substring(openIndex + 1, reference.Length - (openIndex + 1));
                return true;
            }
            char previous = '\0';
            // Tracks the latest '[' or single '@' that opens a new item after a closed one;
            // consecutive openers such as "[[" move lastOpen to the inner one, and the column text
            // starts after it.
            for (; i < length; i++)
            {
                current = reference[i];
                if ((current.Equals('[') || (current.Equals('@') && !previous.Equals('@'))) && !this.IsEscaped(text, i))
                {
                    if (closed || lastOpen == -1 || lastOpen == i - 1)
                    {
                        lastOpen = i;
                    }
                    closed = false;
                }
                else if (lastOpen > -1 && current.Equals(']') && !this.IsEscaped(text, i))
                {
                    closed = true;
                }
                else if (closed && !char.IsLetterOrDigit(current) && !current.Equals('_') && !this.IsEscaped(text, i))
                {
                    closed = true;
                }
                else if (closed)
                {
                    lastOpen = i - 1;
                }
                previous = current;
            }
            columns = reference.Substring(lastOpen + 1, reference.Length - (lastOpen + 1));
            return true;
        }

        /// <summary>
        /// Returns the word ending at index, made of letters, digits, '_', '.' and quotes, with
        /// leading digits dropped. Example: "=1+SUM" at 5 gives "SUM" and "=12ab" at 4 gives "ab";
        /// a non-word character at index gives "".
        /// </summary>
        private string GetWordBeforeCaret(string text, int index)
        {
            char c = text[index];
            if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
            {
                return string.Empty;
            }
            int i = index;
            for (; i > 0; i--)
            {
                c = text[i - 1];
                if (!this.IsQuote(c) && !char.IsLetterOrDigit(c) && c != '_' && c != '.')
                {
                    break;
                }
            }
            while (i <= index)
            {
                c = text[i];
                if (this.IsQuote(c) || char.IsLetter(c) || c == '_' || c == '.')
                {
                    break;
                }
                i++;
            }
            return text.Substring(i, index - i + 1);
        }
        /// <summary>
        /// Selects from the start of the word before the caret to the caret and replaces it; the
        /// backward scan also swallows keyword prefix characters, and a '"' when the replacement
        /// starts with a quote.
        /// </summary>
        private void ReplaceCurrentWord(string replacement)
        {
            string text = this.Text;
            int num = this.CaretPosition;
            int num2 = num;
            for (; num2 > 0; num2--)
            {
                char c = text[num2 - 1];
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && !this.IsKeywordPrefixChar(replacement, c) && (c != '"' || replacement[0] != '"'))
                {
                    break;
                }
            }
            // isReplacingText is saved and restored around the replacement so it triggers no caret
            // or change handling.
            bool replacing = this.isReplacingText;
            this.isReplacingText = true;
            this.SelectionStart = num2;
            base.SelectionLength = num - num2;
            base.SelectedText = replacement;
            this.isReplacingText = replacing;
        }

        /// <summary>
        /// Ignored during replacement, composition or when unfocused. At offset 0 parenthesis
        /// highlighting runs with selection sync suppressed; argument help refreshes only while the
        /// highlight matches the current text and the box is not on a modeless form.
        /// </summary>
        private void OnCaretMoved(EventArgs e)
        {
            if (this.isReplacingText || !this.Focused || this.isComposing)
            {
                return;
            }
            if (this.SelectionStart == 0)
            {
                bool flag = this.suppressSelectionSync;
                this.suppressSelectionSync = true;
                this.isReplacingText = true;
                global::NativeMethods.HighlightParentheses(this);
                this.isReplacingText = false;
                this.suppressSelectionSync = flag;
            }
            if (this.Text == this.highlightedText && !this.IsInModelessForm)
            {
                this.ShowFunctionArgumentHelp(!this.IsArgumentTipVisible, false);
            }
        }
        /// <summary>
        /// Hides the tip if it was ever created.
        /// </summary>
        internal void HideArgumentTip()
        {
            ((global::AnchoredFloatingForm)this.argumentTip)?.HideWindow();
        }
        /// <summary>
        /// Shows the tip anchored to the autocomplete list and forgets any remembered visibility.
        /// </summary>
        private void ShowArgumentTip()
        {
            this.argumentTip?.ShowAnchored(this.autoCompleteList);
            this.wasArgumentTipVisible = null;
        }
        /// <summary>
        /// Inserts the chosen list item. Field items rebuild the text so the field joins the
        /// rich-value chain before the caret; functions, names, selectors and values replace the
        /// current word. Argument help is then refreshed and, for a hosted editor in edit mode,
        /// overflow bounds are reapplied when the text changed.
        /// </summary>
        private void OnIntelliSenseItemChosen(object sender, global::IntelliSenseItemEventArgs e)
        {
            RalraNo ralraNo = this.Spread;
            string text = this.Text;
            bool startsWithEquals = text.Length > 0 && text[0] == '=';
            GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry entry = e.Entry;
            bool appendSuffix = true;
            bool replaceWord = false;
            string insertText = null;
            this.BeginUpdate();
            switch (entry.Type)
            {
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.Field:
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.CardViewCaption:
                    {
                        string fieldName = entry.Name;
                        string original = text;
                        int caret = this.CaretPosition;
                        bool found = false;
                        global::FormulaReference best = null;
                        int bestIndex = -1;
                        FarPoint.Win.Spread.Model.CellRange cellRange = null;
                        // Picks the reference starting last before the caret that is either an
                        // error-flagged name ending at the caret or before a '.', or one that
                        // converts to a cell range; entries without a position are skipped.
                        int count = this.formulaRanges.Length;
                        for (int j = 0; j < count; j++)
                        {
                            global::FormulaReference reference = this.formulaRanges[j];
                            if (reference.Index2 >= 0)
                            {
                                if (reference.Index2 >= caret)
                                {
                                    break;
                                }
                                bool matches = false;
                                if (reference.IsError)
                                {
                                    if (!string.IsNullOrEmpty(reference.Text))
                                    {
                                        // End offset in the full text is Index2 plus length, plus
                                        // one for '='. For "=Tbl." with a three-character name at
                                        // Index2 0 the end is 4, which holds '.', so a caret at 5
                                        // matches.
                                        int end = reference.Index2 + reference.Text.Length;
                                        if (startsWithEquals)
                                        {
                                            end++;
                                        }
                                        if (end == caret || (end < caret && text[end] == '.'))
                                        {
                                            matches = true;
                                        }
                                    }
                                }
                                else if (reference.HasColor)
                                {
                                    matches = ((cellRange = reference.ToCellRange(ralraNo)) != null);
                                }
                                if (matches)
                                {
                                    if (!found)
                                    {
                                        best = reference;
                                        found = true;
                                        bestIndex = j;
                                    }
                                    else if (reference.Index2 > best.Index2 || reference.Index2 == -1)
                                    {
                                        best = reference;
                                        bestIndex = j;
                                    }
                                }
                            }
                        }
                        string prefix = null;
                        bool abort = false;
                        if (found)
                        {
                            // Skips entries with negative Index2 to reach the next positioned one;
                            // only a hidden field entry there means the item extends an existing
                            // chain.
                            int next = bestIndex + 1;
                            while (next < count && this.formulaRanges[next].Index2 < 0)
                            {
                                next++;
                            }
                            if (next < count && this.formulaRanges[next].IsHidden)
                            {
                                // For an error-flagged name the cell comes from the entry right
                                // after it when that entry is coloured; otherwise the chosen
                                // reference supplies it.
                                if (best.IsError)
                                {
                                    if (bestIndex + 1 < next)
                                    {
                                        cellRange = (this.formulaRanges[bestIndex + 1].HasColor ? this.formulaRanges[bestIndex + 1].ToCellRange(ralraNo) : null);
                                    }
                                    else
                                    {
                                        cellRange = null;
                                    }
                                }
                                else
                                {
                                    cellRange = best.ToCellRange(ralraNo);
                                }
                                if (cellRange != null)
                                {
                                    SheetView activeSheet = ralraNo.ActiveSheet;
                                    int row = cellRange.Row;
                                    int column = cellRange.Column;
                                    // Whole-row or whole-column ranges report -1, so the value is
                                    // read from index 0 instead.
                                    if (row == -1)
                                    {
                                        row = 0;
                                    }
                                    if (column == -1)
                                    {
                                        column = 0;
                                    }
                                    object value = activeSheet.GetValue(row, column);
                                    // end marks where the kept prefix stops: after the last
                                    // resolved reference or field text, plus one for the dot, and
                                    // one or two more for one- or two-bracket field encoding.
                                    int end = caret;
                                    if (best.Index2 == -1)
                                    {
                                        if (bestIndex > 0 && this.formulaRanges[bestIndex - 1].IsError)
                                        {
                                            end = this.formulaRanges[bestIndex - 1].Index2 + this.formulaRanges[bestIndex - 1].Text.Length + 1;
                                        }
                                    }
                                    else
                                    {
                                        end = best.Index2 + best.Text.Length + 1;
                                    }
                                    bestIndex++;
                                    for (; bestIndex < this.formulaRanges.Length - 1 && this.formulaRanges[bestIndex + 1].IsHidden; bestIndex++)
                                    {
                                        GrapeCity.CalcEngine.IRichValue richValue = value as GrapeCity.CalcEngine.IRichValue;
                                        object field;
                                        if (richValue != null && this.formulaRanges[bestIndex].IsHidden && !string.IsNullOrEmpty(this.formulaRanges[bestIndex].Text) && richValue.TryGetFieldValue(this.formulaRanges[bestIndex].Text, out field))
                                        {
                                            // A field that resolves to a plain value cannot take a
                                            // sub-field, so the insertion is abandoned and the
                                            // text stays as it was.
                                            if (!(field is GrapeCity.CalcEngine.IRichValue))
                                            {
                                                abort = true;
                                                break;
                                            }
                                            if (this.formulaRanges[bestIndex].Index2 != -1)
                                            {
                                                int extra = 0;
                                                GrapeCity.CalcEngine.BuiltInFunctions.EncodeType encoding = this.formulaRanges[bestIndex].Encoding2;
                                                if (encoding == GrapeCity.CalcEngine.BuiltInFunctions.EncodeType.TwoBrackets)
                                                {
                                                    extra = 2;
                                                }
                                                else if (encoding == GrapeCity.CalcEngine.BuiltInFunctions.EncodeType.OneBracket)
                                                {
                                                    extra = 1;
                                                }
                                                end = this.formulaRanges[bestIndex].Index2 + this.formulaRanges[bestIndex].Text.Length + 1 + extra;
                                            }
                                            value = field;
                                        }
                                    }
                                    if (!abort)
                                    {
                                        bestIndex--;
                                        if (bestIndex < this.formulaRanges.Length - 1 && this.formulaRanges[bestIndex + 1].IsHidden && this.formulaRanges[bestIndex + 1].Encoding2 == GrapeCity.CalcEngine.BuiltInFunctions.EncodeType.TwoBrackets)
                                        {
                                            caret++;
                                        }
                                        // The prefix runs on to the next '.' or whitespace after
                                        // end, so a partly typed field name is replaced rather
                                        // than kept.
                                        while (end <= original.Length - 1 && !original[end].Equals('.') && !char.IsWhiteSpace(original[end]))
                                        {
                                            end++;
                                        }
                                        if (end != -1)
                                        {
                                            prefix = original.Substring(0, end);
                                        }
                                    }
                                }
                            }
                        }
                        if (abort)
                        {
                            break;
                        }
                        // Without a resolved chain, everything before the caret is kept.
                        if (prefix == null)
                        {
                            prefix = original.Substring(0, caret);
                        }
                        // Names are bracketed when the chain came from an error name or an
                        // unpositioned entry, or UIHelper says encoding is needed. Example: prefix
                        // "=A1" with Price gives "=A1.Price", prefix "=A1." gives the same, an
                        // encoded name gives "=A1.[Unit Price]", and an empty name drops a
                        // trailing dot.
                        bool encode = best != null && (best.IsError || best.Index2 == -1) || GrapeCity.Spreadsheet.UI.UIHelper.IsFieldNameEncodeRequired(fieldName);
                        bool endsWithDot = prefix.EndsWith(".");
                        string newText;
                        if (string.IsNullOrEmpty(fieldName))
                        {
                            newText = (endsWithDot ? prefix.Substring(0, prefix.Length - 1) : prefix);
                        }
                        else if (endsWithDot)
                        {
                            if (encode)
                            {
                                newText = prefix + "[" + fieldName + "]";
                            }
                            else
                            {
                                newText = prefix + fieldName;
                            }
                        }
                        else if (encode)
                        {
                            newText = prefix + ".[" + fieldName + "]";
                        }
                        else
                        {
                            newText = prefix + "." + fieldName;
                        }
                        // The text after the caret is appended back, the caret placed after the
                        // inserted field, and references reparsed and recoloured at once.
                        string fullText = newText + original.Substring(caret);
                        this.Text = fullText;
                        this.suppressSelectionSync = true;
                        this.SelectionStart = newText.Length;
                        this.suppressSelectionSync = false;
                        this.formulaRanges = this.ParseCurrentRanges();
                        this.ColorizeReferences(this.formulaRanges, this.CanColorizeReferences);
                        this.insertAnchor = -1;
                        break;
                    }
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.Function:
                    {
                        // Function names get '(' unless they are TRUE or FALSE or a '(' already
                        // follows the caret, so SUM becomes "SUM("; appendSuffix is cleared here.
                        insertText = entry.Name;
                        appendSuffix = false;
                        if (!string.Equals(entry.Name, "TRUE", StringComparison.OrdinalIgnoreCase) && !string.Equals(entry.Name, "FALSE", StringComparison.OrdinalIgnoreCase))
                        {
                            int selectionStart = this.SelectionStart;
                            string current = this.Text;
                            if (selectionStart >= current.Length || current[selectionStart] != '(')
                            {
                                insertText += "(";
                            }
                        }
                        replaceWord = true;
                        break;
                    }
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.DefinedName:
                    {
                        // Lambda defined names get '(' like functions; other names insert the
                        // entry's Value text when it has one, else the name itself.
                        insertText = entry.Name;
                        GrapeCity.Spreadsheet.IName name = ralraNo.Workbook.Names[insertText, entry.Worksheet];
                        object value;
                        if (name != null && GrapeCity.Spreadsheet.UI.IntelliSenseItems.IsLambdaDefinedName(name))
                        {
                            insertText += "(";
                            appendSuffix = false;
                        }
                        else if ((value = entry.Value) != null)
                        {
                            insertText = value.ToString();
                        }
                        replaceWord = true;
                        break;
                    }
                case GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.StructureReferenceSelector:
                    {
                        // Selector names get an apostrophe before special characters.
                        insertText = this.EscapeSheetName(entry.Name);
                        replaceWord = true;
                        break;
                    }
                default:
                    {
                        // A scalar "@" item keeps autocomplete active afterwards; error values are
                        // written with the engine's error text, other values with ToString, or the
                        // entry name when the value is null.
                        if (entry.Type == GrapeCity.Spreadsheet.UI.IntelliSenseItems.ItemType.ScalarValue)
                        {
                            string scalar = entry.Value as string;
                            if (scalar != null && scalar == "@")
                            {
                                appendSuffix = false;
                            }
                        }
                        object value = entry.Value;
                        if (value is CalcError)
                        {
                            CalcError calcError = (CalcError)value;
                            insertText = FormulaEngine.UnparseError(calcError);
                        }
                        else
                        {
                            insertText = ((value != null) ? value.ToString() : entry.Name);
                        }
                        replaceWord = true;
                        break;
                    }
            }
            // While the word is replaced, suppressAutoComplete is forced on whenever appendSuffix
            // is true, so the update does not reopen the list; its old value is then restored and
            // the picked ranges dropped.
            if (replaceWord)
            {
                this.ReplaceCurrentWord(insertText);
                bool suppress = this.suppressAutoComplete;
                this.suppressAutoComplete |= appendSuffix;
                this.UpdateFormulaState(false, false, false);
                this.suppressAutoComplete = suppress;
                this.choosingRanges = null;
            }
            if (!this.IsIntelliSenseVisible)
            {
                // With the list closed, the argument tip is refreshed with null options so the
                // list is left alone, repositioned only when CanShowArgumentTipAtCell allows.
                this.ShowFunctionArgumentHelp(this.CanShowArgumentTipAtCell(ralraNo), null);
            }
            SpreadView view = ralraNo.ActiveView2;
            if (!text.Equals(this.Text) && this.IsHostedEditor && view.EditMode)
            {
                view.ApplyOverflowBounds(view.EditingControl);
            }
            this.EndUpdate(false);
        }
        
        /// <summary>
        /// Inserts an apostrophe before each character TableReferenceFormatter.IsSpecialChar flags;
        /// null or empty names return unchanged.
        /// </summary>
        internal string EscapeSheetName(string name)
        {
            if (name != null && 0 < name.Length)
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < name.Length; i++)
                {
                    char c = name[i];
                    if (FarPoint.Win.Spread.Model.Parser.TableReferenceFormatter.IsSpecialChar(c, false))
                    {
                        stringBuilder.Append("'");
                    }
                    stringBuilder.Append(c);
                }
                name = stringBuilder.ToString();
            }
            return name;
        }

        /// <summary>
        /// Places the tip 10 pixels in from the left and 3 pixels below the box's bottom edge.
        /// </summary>
        private void PositionArgumentTip()
        {
            ((global::AnchoredFloatingForm)this.argumentTip).AnchorLocation = new Point(10, base.Height + 3);
        }
        /// <summary>
        /// Keeps popups in step with the host form: minimizing hides the tip and list and remembers
        /// it, restoring repositions the tip and reshows it if it was visible. The list is
        /// re-anchored when visible or when includeAutoComplete asks; force repositions a visible
        /// tip.
        /// </summary>
        internal virtual void UpdatePopupPositions(bool force, bool includeAutoComplete = false)
        {
            Form form = base.FindForm();
            bool hasForm = form != null;
            if (this.argumentTip != null)
            {
                if (this.IsArgumentTipVisible && !force)
                {
                    if (hasForm && form.WindowState == FormWindowState.Minimized)
                    {
                        this.popupHiddenByMinimize = true;
                        this.HideArgumentTip();
                    }
                }
                else if (!hasForm || form.WindowState != FormWindowState.Minimized)
                {
                    this.PositionArgumentTip();
                    if (this.popupHiddenByMinimize && !this.IsArgumentTipVisible)
                    {
                        this.popupHiddenByMinimize = false;
                        if (this.wasArgumentTipVisible.HasValue && this.wasArgumentTipVisible.Value)
                        {
                            this.ShowArgumentTip();
                        }
                    }
                }
                else
                {
                    this.popupHiddenByMinimize = true;
                    this.HideArgumentTip();
                }
            }
            // The condition groups as (includeAutoComplete and a list exists) or the list is
            // visible.
            if (includeAutoComplete && this.autoCompleteList != null || this.IsIntelliSenseVisible)
            {
                if (!hasForm || form.WindowState != FormWindowState.Minimized)
                {
                    ((global::AnchoredFloatingForm)this.autoCompleteList).AnchorLocation = this.GetAutoCompleteLocation();
                    return;
                }
                this.HideIntelliSense(false);
            }
        }
        /// <summary>
        /// Computes the list anchor in this box's client coordinates. Unattached, with the editing
        /// sheet differing from the view's sheet, it follows the view's formula box or the spread.
        /// x is the current argument's start when the tip shows, else the typed prefix's start; y
        /// is below the anchoring control, pushed below the tip when both show.
        /// </summary>
        private Point GetAutoCompleteLocation()
        {
            RalraNo ralraNo = this.Spread;
            SpreadView activeView = ralraNo.ActiveView;
            FormulaTextBox formulaTextBox = this;
            Control control = this;
            if (this._spread == null && activeView.EditingSheetView != activeView.GetSheetView())
            {
                control = formulaTextBox = activeView.FormulaTextBox;
                if (control == null)
                {
                    control = ralraNo;
                }
            }
            int x;
            if (ralraNo == control)
            {
                // Anchoring to the spread aligns x with the end of the row header and y with the
                // bottom of the column header.
                x = activeView.GetRowHeaderWidth();
            }
            else
            {
                if (this.IsArgumentTipVisible)
                {
                    int argumentIndex;
                    int argumentCount;
                    GrapeCity.CalcEngine.SyntaxHighlightEntry entry;
                    GrapeCity.CalcEngine.Function function = this.GetCurrentFunction(out argumentIndex, out argumentCount, out entry);
                    if (function != null && argumentIndex >= 0)
                    {
                        entry = entry[argumentIndex];
                    }
                    // CharIndex excludes '=', so one is added when the text starts with it.
                    x = entry.CharIndex;
                    if (this.Text.StartsWith("="))
                    {
                        x++;
                    }
                }
                else
                {
                    string prefix = this.intelliSensePrefix;
                    // Example: caret 6 after "=SUM(A" with prefix "A" gives index 5, the start of
                    // the typed word.
                    x = this.CaretPosition - ((prefix != null) ? prefix.Length : 0);
                }
                Point positionFromCharIndex = formulaTextBox.GetPositionFromCharIndex(x);
                x = positionFromCharIndex.X;
            }
            int y;
            if (control == this)
            {
                y = base.Height + 3;
            }
            else
            {
                // The control's origin is converted from screen to this box's client coordinates
                // so offsets combine across controls.
                Point point = control.PointToScreen(default(Point));
                point = base.PointToClient(point);
                if (ralraNo == control)
                {
                    y = point.Y + activeView.GetColumnHeaderHeight();
                }
                else
                {
                    y = point.Y + control.Height + 3;
                }
                x += point.X;
            }
            if ((ralraNo != control) && this.IsArgumentTipVisible)
            {
                y += this.argumentTip.Height;
            }
            return new Point(x, y);
        }
        /// <summary>
        /// Forwards activation notices to HandlePopupState.
        /// </summary>
        void global::IMessageHook.HandleMessage(global::NativeMethods2.MouseActivateResult state, IntPtr handle)
        {
            this.HandlePopupState(state, handle);
        }
        /// <summary>
        /// On Inactive, activation of any window other than the two popups hides them after
        /// remembering whether each was visible. On Active, focus returns here when a remembered
        /// popup was visible, and that memory is cleared. ClickActive does nothing.
        /// </summary>
        internal void HandlePopupState(global::NativeMethods2.MouseActivateResult state, IntPtr handle)
        {
            switch (state)
            {
                case global::NativeMethods2.MouseActivateResult.Inactive:
                    if (this.autoCompleteList != null)
                    {
                        bool containsFocus = this.autoCompleteList.ContainsFocus;
                    }
                    if ((this.argumentTip != null && this.argumentTip.IsHandleCreated && this.argumentTip.Handle == handle) || (this.autoCompleteList != null && this.autoCompleteList.IsHandleCreated && this.autoCompleteList.Handle == handle))
                    {
                        break;
                    }
                    // Only the first Inactive notice records the state, so repeated notices cannot
                    // overwrite true with false.
                    if (!this.wasAutoCompleteVisible.HasValue)
                    {
                        this.wasAutoCompleteVisible = new bool?(this.IsIntelliSenseVisible);
                    }
                    if (this.wasAutoCompleteVisible.Value)
                    {
                        this.HideIntelliSense(false);
                    }
                    if (!this.wasArgumentTipVisible.HasValue)
                    {
                        this.wasArgumentTipVisible = new bool?(this.IsArgumentTipVisible);
                    }
                    if (this.wasArgumentTipVisible.Value)
                    {
                        this.HideArgumentTip();
                    }
                    break;
                case global::NativeMethods2.MouseActivateResult.Active:
                    if (this.wasAutoCompleteVisible.HasValue)
                    {
                        if (this.wasAutoCompleteVisible.Value)
                        {
                            if (!this.Focused)
                            {
                                base.Focus();
                            }
                            this.wasAutoCompleteVisible = null;
                        }
                    }
                    else if (this.wasArgumentTipVisible.HasValue && this.wasArgumentTipVisible.Value)
                    {
                        if (!this.Focused)
                        {
                            base.Focus();
                        }
                        this.wasArgumentTipVisible = null;
                    }
                    break;
                case global::NativeMethods2.MouseActivateResult.ClickActive:
                    break;
                default:
                    return;
            }
        }
        private void OnSpreadDisposed(object sender, EventArgs e)
        {
            this.Detach();
        }
        /// <summary>
        /// Hooks for derived editors: one may take over a completing key press by setting
        /// e.Handled, the other runs after a completion changed the text.
        /// </summary>
        private protected virtual void OnAutoCompleteKey(string typedText, string completedText, KeyPressEventArgs e)
        {
        }
        private protected virtual void OnAutoCompleteChanged()
        {
        }

        /// <summary>
        /// Offers the first QuickCompleteList entry longer than the candidate text and starting
        /// with it, ignoring case. With a key press the candidate is the text with the typed
        /// character replacing the selection or appended; without one it is the current text.
        /// Example: "Ap" plus 'p' matches "Apple", and "le" is selected.
        /// </summary>
        private void ApplyQuickComplete(KeyPressEventArgs e)
        {
            RalraNo spread = this.Spread;
            if (!this.IsInModelessForm && this.Focused && spread != null && spread.QuickCompleteList != null && spread.QuickCompleteList.Count > 0)
            {
                AutoCompleteStringCollection list = spread.QuickCompleteList;
                string selectedText = base.SelectedText;
                string text;
                bool modified;
                if (e != null)
                {
                    modified = true;
                    if (selectedText.Length > 0)
                    {
                        text = this.Text.Substring(0, this.SelectionStart) + e.KeyChar.ToString(System.Globalization.CultureInfo.CurrentCulture) + this.Text.Substring(this.SelectionStart + base.SelectionLength);
                    }
                    else
                    {
                        text = this.Text + e.KeyChar.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
                else
                {
                    modified = this.Modified;
                    text = this.Text;
                }
                // Modified is set to true for a key press, else taken from the current flag, and
                // reapplied after completion so the completion alone does not change it.
                string originalText = this.Text;
                int length = text.Length;
                bool spreadEnabled = this.IsSpreadEnabled;
                for (int i = 0; i < list.Count; i++)
                {
                    if (length < list[i].Length && string.Compare(text, 0, list[i], 0, length, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        bool completed = false;
                        if (e != null)
                        {
                            string completedText = text + list[i].Substring(length);
                            this.OnAutoCompleteKey(text, completedText, e);
                            if (!e.Handled)
                            {
                                if (spreadEnabled)
                                {
                                    this.Text = completedText;
                                }
                                else
                                {
                                    this.SetFormulaText(completedText, false, false);
                                }
                                e.Handled = (completed = true);
                            }
                        }
                        else if (spreadEnabled)
                        {
                            this.Text = this.Text + list[i].Substring(this.Text.Length);
                        }
                        else
                        {
                            this.SetFormulaText(this.Text + list[i].Substring(this.Text.Length), false, false);
                        }
                        // When another formula editor is the spread's editing control, it receives
                        // the completed text as well.
                        if (spreadEnabled && spread.EditingControl != this)
                        {
                            global::IFormulaEditor2 editor = spread.EditingControl as global::IFormulaEditor2;
                            if (editor != null)
                            {
                                editor.Text = this.Text;
                            }
                        }
                        // Selects the completed tail so the next typed character replaces it.
                        base.Select(length, list[i].Length - length);
                        this.isAutoCompleted = true;
                        this.Modified = modified;
                        if (completed && !originalText.Equals(this.Text))
                        {
                            this.OnAutoCompleteChanged();
                        }
                        return;
                    }
                }
                this.Modified = modified;
            }
            this.isAutoCompleted = false;
        }
        /// <summary>
        /// On commit, snaps the editor's text to a custom source entry: an exact culture match
        /// wins; otherwise the case-insensitive equal or prefix match with the lowest index is
        /// used. Example: "ap" with entries Apple and Apricot becomes "Apple".
        /// </summary>
        private void CompleteAutoCompleteText()
        {
            if (this.IsSpreadEnabled && this.isAutoCompleted)
            {
                FarPoint.Win.Spread.CellType.GeneralEditor generalEditor = this.Spread.EditingControl as FarPoint.Win.Spread.CellType.GeneralEditor;
                if (generalEditor != null && !generalEditor.IsDisposed)
                {
                    string text = string.Empty;
                    bool flag = false;
                    for (int i = generalEditor.AutoCompleteCustomSource.Count - 1; i >= 0; i--)
                    {
                        if (generalEditor.AutoCompleteCustomSource[i].Equals(generalEditor.Text, StringComparison.CurrentCulture))
                        {
                            generalEditor.Text = generalEditor.AutoCompleteCustomSource[i];
                            flag = true;
                        }
                        else if (generalEditor.AutoCompleteCustomSource[i].Equals(generalEditor.Text, StringComparison.CurrentCultureIgnoreCase) || generalEditor.AutoCompleteCustomSource[i].Substring(0, Math.Min(generalEditor.Text.Length, generalEditor.AutoCompleteCustomSource[i].Length)).Equals(generalEditor.Text, StringComparison.CurrentCultureIgnoreCase))
                        {
                            text = generalEditor.AutoCompleteCustomSource[i];
                        }
                    }
                    if (!flag && text != string.Empty)
                    {
                        generalEditor.Text = text;
                    }
                }
            }
        }
        
        /// <summary>
        /// Moves or resizes the picked range by one visible row or column. Without extend, the
        /// result is the single cell beside the range's top-left. With extend, edges move relative
        /// to the anchor cell. A move that is not possible returns Empty.
        /// </summary>
        private GrapeCity.Spreadsheet.Reference MoveReference(Keys key, GrapeCity.Spreadsheet.Reference reference, bool extend)
        {
            if (reference.IsEmpty())
            {
                return GrapeCity.Spreadsheet.Reference.Empty;
            }
            SpreadView rootView = this.Spread.GetRootWorkbook();
            int index;
            switch (key)
            {
                case Keys.Down:
                    if (extend)
                    {
                        if (this.choosingState.AnchorRow != -1 && this.choosingState.AnchorColumn != -1)
                        {
                            // Extending down grows the bottom when the range starts at or below
                            // the anchor row, else shrinks the top: anchor row 3 with rows 3–5
                            // gives rows 3–6; anchor row 5 with rows 2–5 gives rows 3–5.
                            if (reference.Row >= this.choosingState.AnchorRow)
                            {
                                if (reference.Row + reference.RowCount < this.Spread.ActiveSheet.RowCount)
                                {
                                    if ((index = rootView.FindVisibleRow(reference.Row2 + 1, false)) != -1)
                                    {
                                        return new GrapeCity.Spreadsheet.Reference(reference.Row, reference.Column, index, reference.Column2);
                                    }
                                }
                            }
                            else if (reference.Row + 1 < this.Spread.ActiveSheet.RowCount)
                            {
                                if ((index = rootView.FindVisibleRow(reference.Row + 1, false)) != -1)
                                {
                                    return new GrapeCity.Spreadsheet.Reference(index, reference.Column, reference.Row2, reference.Column2);
                                }
                            }
                        }
                    }
                    else if (reference.Row + 1 < this.Spread.ActiveSheet.RowCount)
                    {
                        if ((index = rootView.FindVisibleRow(reference.Row + 1, false)) != -1)
                        {
                            return new GrapeCity.Spreadsheet.Reference(index, reference.Column, index, reference.Column);
                        }
                    }
                    break;
                case Keys.Up:
                    if (extend)
                    {
                        if (this.choosingState.AnchorRow != -1 && this.choosingState.AnchorColumn != -1)
                        {
                            // Extending up shrinks the bottom when it lies below the anchor row,
                            // else grows the top: anchor row 3 with rows 3–6 gives rows 3–5, while
                            // a single row 3 at the anchor becomes rows 2–3.
                            if (reference.Row + reference.RowCount - 1 > this.choosingState.AnchorRow)
                            {
                                if (reference.RowCount > 1)
                                {
                                    if ((index = rootView.FindPreviousVisibleRow(reference.Row2 - 1, false)) != -1)
                                    {
                                        return new GrapeCity.Spreadsheet.Reference(reference.Row, reference.Column, index, reference.Column2);
                                    }
                                }
                            }
                            else if (reference.Row + reference.RowCount - 1 < this.Spread.ActiveSheet.RowCount && reference.Row > 0)
                            {
                                if ((index = rootView.FindPreviousVisibleRow(reference.Row - 1, false)) != -1)
                                {
                                    return new GrapeCity.Spreadsheet.Reference(index, reference.Column, reference.Row2, reference.Column2);
                                }
                            }
                        }
                    }
                    else if (reference.Row > 0)
                    {
                        if ((index = rootView.FindPreviousVisibleRow(reference.Row - 1, false)) != -1)
                        {
                            return new GrapeCity.Spreadsheet.Reference(index, reference.Column, index, reference.Column);
                        }
                    }
                    break;
                case Keys.Left:
                    if (extend)
                    {
                        if (this.choosingState.AnchorRow != -1 && this.choosingState.AnchorColumn != -1)
                        {
                            // Left mirrors Up for columns: anchor column 2 with columns 2–4 gives
                            // columns 2–3.
                            if (reference.Column + reference.ColumnCount - 1 > this.choosingState.AnchorColumn)
                            {
                                if (reference.ColumnCount > 1)
                                {
                                    if ((index = rootView.FindPreviousVisibleColumn(reference.Column2 - 1, false, false)) != -1)
                                    {
                                        return (GrapeCity.Spreadsheet.Reference)new GrapeCity.CalcEngine.RangeReference(reference.Row, reference.Column, reference.Row2, index);
                                    }
                                }
                            }
                            else if (reference.Column + reference.ColumnCount - 1 < this.Spread.ActiveSheet.ColumnCount && reference.Column > 0)
                            {
                                if ((index = rootView.FindPreviousVisibleColumn(reference.Column - 1, false, false)) != -1)
                                {
                                    return (GrapeCity.Spreadsheet.Reference)new GrapeCity.CalcEngine.RangeReference(reference.Row, index, reference.Row2, reference.Column2);
                                }
                            }
                        }
                    }
                    else if (reference.Column > 0)
                    {
                        if ((index = rootView.FindPreviousVisibleColumn(reference.Column - 1, false, false)) != -1)
                        {
                            return (GrapeCity.Spreadsheet.Reference)new GrapeCity.CalcEngine.RangeReference(reference.Row, index, reference.Row, index);
                        }
                    }
                    break;
                case Keys.Right:
                    if (extend)
                    {
                        if (this.choosingState.AnchorRow != -1 && this.choosingState.AnchorColumn != -1)
                        {
                            // Right mirrors Down for columns: anchor column 2 with columns 2–4
                            // gives columns 2–5 when column 5 is visible.
                            if (reference.Column >= this.choosingState.AnchorColumn)
                            {
                                if (reference.Column + reference.ColumnCount < this.Spread.ActiveSheet.ColumnCount)
                                {
                                    if ((index = rootView.GetVisibleColumn(reference.Column2 + 1, false, false)) != -1)
                                    {
                                        return (GrapeCity.Spreadsheet.Reference)new GrapeCity.CalcEngine.RangeReference(reference.Row, reference.Column, reference.Row2, index);
                                    }
                                }
                            }
                            else if (reference.Column + 1 < this.Spread.ActiveSheet.ColumnCount)
                            {
                                if ((index = rootView.GetVisibleColumn(reference.Column + 1, false, false)) != -1)
                                {
                                    return (GrapeCity.Spreadsheet.Reference)new GrapeCity.CalcEngine.RangeReference(reference.Row, index, reference.Row2, reference.Column2);
                                }
                            }
                        }
                    }
                    else if (reference.Column + 1 < this.Spread.ActiveSheet.ColumnCount)
                    {
                        if ((index = rootView.GetVisibleColumn(reference.Column + 1, false, false)) != -1)
                        {
                            return (GrapeCity.Spreadsheet.Reference)new GrapeCity.CalcEngine.RangeReference(reference.Row, index, reference.Row, index);
                        }
                    }
                    break;
            }
            return (GrapeCity.Spreadsheet.Reference)GrapeCity.CalcEngine.RangeReference.Empty;
        }

        /// <summary>
        /// Applies an arrow key to the last reference inside the current pick. The anchor cell is
        /// set from the range on first use and follows plain moves; the moved reference replaces
        /// the old text, the caret goes after it, and the root view scrolls and switches panes to
        /// keep the new cell visible. Returns false when nothing is picked.
        /// </summary>
        private bool MoveChoosingReference(Keys key, bool extend)
        {
            global::FormulaReference current = null;
            if (this.choosingState != null && this.choosingState.IsActive && this.formulaRanges != null)
            {
                foreach (global::FormulaReference reference in this.formulaRanges)
                {
                    if (this.IsInChoosingRange(reference))
                    {
                        current = reference;
                    }
                }
            }
            if (current != null)
            {
                bool startsWith = this.Text.StartsWith("=");
                GrapeCity.CalcEngine.RangeReference rangeReference = current.GetAbsoluteReference();
                if (this.choosingState.AnchorRow == -1 || this.choosingState.AnchorColumn == -1)
                {
                    this.choosingState.AnchorRow = rangeReference.Row;
                    this.choosingState.AnchorColumn = rangeReference.Column;
                }
                rangeReference = (GrapeCity.CalcEngine.RangeReference)this.MoveReference(key, (GrapeCity.Spreadsheet.Reference)rangeReference, extend);
                if (!extend && !rangeReference.IsEmpty())
                {
                    this.choosingState.AnchorRow = rangeReference.Row;
                    this.choosingState.AnchorColumn = rangeReference.Column;
                }
                if (!rangeReference.IsEmpty())
                {
                    this.BeginUpdate();
                    this.isReplacingReferences = true;
                    // ReplaceSelection runs with the current reference while isReplacingReferences
                    // keeps the anchor cell chosen above; ReplaceReference then swaps in the moved
                    // text.
                    this.ReplaceSelection(new global::FormulaReference[] { current }, false, true);
                    this.isReplacingReferences = false;
                    this.choosingRanges = new System.Collections.Generic.List<GrapeCity.CalcEngine.RangeReference>(1) { rangeReference };
                    SpreadView rootView = this.Spread.GetRootWorkbook();
                    GrapeCity.Spreadsheet.Worksheet source = current.Source as GrapeCity.Spreadsheet.Worksheet;
                    global::FormulaReference moved = rootView.BuildReferenceItem(ref rangeReference, GrapeCity.CalcEngine.CellRelation.RowRelative | GrapeCity.CalcEngine.CellRelation.ColumnRelative, source, false);
                    if (moved == null)
                    {
                        // If the view cannot build a reference on the source sheet,
                        // CreateMovedReference derives one from the current reference; the sheet
                        // name and label are copied either way.
                        moved = rootView.CreateMovedReference(rootView.GetSheetView(), ref rangeReference, current, !this.Spread.AnnotationHandler.IsEditing && this.IsSpreadAttached);
                    }
                    moved.SheetName = current.SheetName;
                    moved.Label = current.Label;
                    this.ReplaceReference(current, moved);
                    if (moved != null && moved.Text != null)
                    {
                        string movedText = moved.Text;
                        this.SelectionStart = current.Index2 + movedText.Length + (startsWith ? 1 : 0);
                    }
                    if (rootView != null)
                    {
                        SheetView sheetView = rootView.GetSheetView();
                        // FormulaCellChoosing is on only while ShowCell runs; afterwards the move
                        // start pane changes when the new cell falls outside that pane's viewport.
                        rootView.FormulaCellChoosing = true;
                        int rowPane = rootView.MoveStartRow;
                        int columnPane = rootView.MoveStartColumn;
                        rootView.ShowCell(rowPane, columnPane, rangeReference.Row, rangeReference.Column, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                        rootView.FormulaCellChoosing = false;
                        int viewportLeftColumn = rootView.GetViewportLeftColumn(columnPane);
                        int viewportRightColumn = rootView.GetViewportRightColumn(columnPane);
                        if (rangeReference.Column < viewportLeftColumn || rangeReference.Column >= viewportRightColumn)
                        {
                            rootView.MoveStartColumn = rootView.GetFrozenColumnRegion(sheetView, rangeReference.Column);
                        }
                        int viewportTopRow = rootView.GetViewportTopRow(rowPane);
                        int viewportBottomRow = rootView.GetViewportBottomRow(rowPane);
                        if (rangeReference.Row < viewportTopRow || rangeReference.Row >= viewportBottomRow)
                        {
                            rootView.MoveStartRow = rootView.GetFrozenRowRegion(sheetView, rangeReference.Row);
                        }
                    }
                    this.EndUpdate(false);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
        }

        /// <summary>
        /// Clicking inside the text during a pick moves the pick anchor to the click position; a
        /// click at the very end keeps the old anchor.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (this.choosingState.IsActive && this.SelectionStart < this.TextLength)
            {
                this.choosingState.AnchorPosition = this.SelectionStart;
            }
        }

        /// <summary>
        /// Unless this mouse-up belongs to an activating click, closes the list, finishes any pick
        /// and refreshes range highlights in the spread.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!this.skipMouseUp)
            {
                if (this.IsIntelliSenseVisible)
                {
                    this.HideIntelliSense(false);
                }
                this.FlushPendingEditsCore();
                this.Spread?.ActiveView.RefreshRanges(this.formulaRanges);
            }
            this.skipMouseUp = false;
        }

        /// <summary>
        /// Routes messages through ProcessWindowMessage, forwarding to the spread only while it is
        /// enabled.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            this.ProcessWindowMessage(ref m, this.IsSpreadEnabled);
        }

        /// <summary>
        /// Processes a message without forwarding; isProcessingDirect makes OnTextChanged ignore
        /// the change it causes.
        /// </summary>
        internal void ProcessMessageDirect(ref Message m)
        {
            this.isProcessingDirect = true;
            this.ProcessWindowMessage(ref m, false);
            this.isProcessingDirect = false;
        }

        /// <summary>
        /// Message filter shared by WndProc and ProcessMessageDirect. Outside formula mode, the
        /// listed messages are also sent to the active view's editor so both stay in step; message
        /// 256 gets extra line-jump handling, and others may be consumed by ModelessFormBase.
        /// </summary>
        internal void ProcessWindowMessage(ref Message m, bool forwardToSpread)
        {
            RalraNo ralraNo = this.Spread;
            switch (m.Msg)
            {
                // Message 33 only flags mouse activation; OnGotFocus reads and clears the flag.
                case 33:
                    this.isMouseActivating = true;
                    break;
                // Message 270 ends composition state and drops any forwarding override.
                case 270:
                    if (this.isComposing)
                    {
                        this.isComposing = false;
                    }
                    this.forwardKeysOverride = null;
                    break;
                case 269:
                case 271:
                case 641:
                case 768:
                case 770:
                    if (forwardToSpread)
                    {
                        // Message 269 enters composition when, on the detected system version,
                        // this is the spread's formula editor in a Hangul IME mode, or when a live
                        // CellEditorTextBox is the editing control or this box is; it also forces
                        // later messages in this group to be forwarded.
                        if (m.Msg == 269)
                        {
                            bool composing = false;
                            if (this == ralraNo.FormulaEditor && global::WindowsVersionDetector.GetWindowsVersion() == global::ExtendedOption.Option17)
                            {
                                ImeMode imeMode = spreadImeHelper.GetImeMode(base.Handle);
                                if (imeMode == ImeMode.Hangul || imeMode == ImeMode.HangulFull)
                                {
                                    composing = true;
                                }
                            }
                            if (!composing)
                            {
                                global::CellEditorTextBox editor = ralraNo.EditingControl as global::CellEditorTextBox;
                                composing = !((editor == null || editor.IsDisposed) && this != ralraNo.EditingControl);
                            }
                            if (composing)
                            {
                                this.isComposing = true;
                            }
                            this.forwardKeysOverride = false;
                        }
                        // forwardKeysOverride, when set, replaces the IsFormulaMode test; a false
                        // result means the message is forwarded.
                        bool keepInEditor = this.forwardKeysOverride.HasValue ? this.forwardKeysOverride.Value : this.IsFormulaMode;
                        if (!keepInEditor)
                        {
                            ralraNo.ActiveView2.ForwardMessageToEditor(m, false);
                        }
                    }
                    break;
                case 258:
                    if (forwardToSpread)
                    {
                        // WParam 9 while the list is open stays here for the list; otherwise the
                        // message is forwarded outside formula mode.
                        bool tabInList = this.IsIntelliSenseVisible && m.WParam.ToInt32() == 9;
                        if (!tabInList && !this.IsFormulaMode)
                        {
                            ralraNo.ActiveView2.ForwardMessageToEditor(m, false);
                        }
                    }
                    break;
                case 256:
                    {
                        int key = m.WParam.ToInt32();
                        if (forwardToSpread)
                        {
                            // Key codes 13, and 9 while the list is open, are never forwarded from
                            // here.
                            bool handledHere = (key == 13 || (this.IsIntelliSenseVisible && key == 9));
                            if (!handledHere)
                            {
                                bool keepInEditor = this.forwardKeysOverride.HasValue ? this.forwardKeysOverride.Value : this.IsFormulaMode;
                                if (!keepInEditor)
                                {
                                    ralraNo.ActiveView2.ForwardMessageToEditor(m, false);
                                }
                            }
                        }
                        // With no popup and no pick, keys 38 and 40 run base handling first; if
                        // the caret stayed on its line with nothing selected, 38 jumps to offset 0
                        // and 40 to the end. Example: single-line "=A1+B1" with caret 3 and key 38
                        // ends with caret 0. The return avoids a second base call.
                        if (this.IsAnyPopupVisible || this.IsChoosing || (key != 38 && key != 40))
                        {
                            break;
                        }
                        int lineFromCharIndex = this.GetLineFromCharIndex(this.SelectionStart);
                        base.WndProc(ref m);
                        if (base.SelectionLength == 0)
                        {
                            int selectionStart = this.SelectionStart;
                            int lineFromCharIndex2 = this.GetLineFromCharIndex(selectionStart);
                            if (lineFromCharIndex == lineFromCharIndex2)
                            {
                                if (key == 38)
                                {
                                    if (selectionStart > 0)
                                    {
                                        this.SelectionStart = 0;
                                    }
                                }
                                else
                                {
                                    int length = this.Text.Length;
                                    if (selectionStart < length)
                                    {
                                        this.SelectionStart = length;
                                    }
                                }
                            }
                        }
                        return;
                    }
                default:
                    // Messages that ModelessFormBase filters are swallowed and never reach the
                    // base control.
                    if (ModelessFormBase.FilterWindowMessage(ref m, this._spread))
                    {
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// In formula mode F4 goes to the spread's dialog-key processing and is reported handled;
        /// other keys take the normal path.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData != Keys.F4 || !this.IsFormulaMode)
            {
                return base.ProcessDialogKey(keyData);
            }
            this.Spread.ProcessDialogKeyInternal(keyData);
            return true;
        }

        /// <summary>
        /// A resize rehighlights references and, with auto-indent on, reformats the formula for the
        /// new width.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            RalraNo ralraNo = this.Spread;
            if (ralraNo == null)
            {
                return;
            }
            this.ApplyHighlightNow();
            if (this.AutoIndent)
            {
                this.RefreshFormula();
            }
        }

        /// <summary>
        /// Completes autocomplete, commits to the active cell when allowed, refreshes range
        /// highlights, returns focus to the spread's editing control in edit mode, and closes
        /// popups the new focus does not own; a modeless-form box also drops its ranges.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            this.CompleteAutoCompleteText();
            base.OnLostFocus(e);
            RalraNo ralraNo = this.Spread;
            if (ralraNo == null || !ralraNo.Enabled)
            {
                return;
            }
            if (this.CanEditActiveCell)
            {
                this.CommitToActiveCell();
            }
            bool inModelessForm = this.IsInModelessForm;
            if (!ralraNo.AllowUserFormulasInternal || inModelessForm)
            {
                ralraNo.ActiveView.RefreshRanges(this.formulaRanges);
            }
            // Applies when focus moved inside the spread but not onto it, in edit mode on the
            // edited sheet, and the editing control did not take focus itself.
            if (ralraNo.ContainsFocus && !ralraNo.Focused && ralraNo.EditMode && ralraNo.ActiveView.EditingSheetViewIndex == ralraNo.ActiveSheetIndex)
            {
                Control editingControl = ralraNo.EditingControl;
                if (!editingControl.ContainsFocus)
                {
                    // When the editing control is itself a formula box, the view's active formula
                    // box is sent Undo, which in this class refocuses through FocusEditor.
                    if (editingControl is FormulaTextBox && ralraNo.ActiveView.activeFormulaBox != null)
                    {
                        ((global::IFormulaEditor2)ralraNo.ActiveView.activeFormulaBox).Undo();
                    }
                    else
                    {
                        editingControl.Focus();
                    }
                }
            }
            ralraNo.ActiveView.RefreshRanges(this.formulaRanges);
            if (!ralraNo.EditMode || !ralraNo.Focused)
            {
                this.HideArgumentTip();
            }
            if (this.autoCompleteList != null && !this.autoCompleteList.ContainsFocus)
            {
                this.HideIntelliSense(false);
            }
            if (inModelessForm)
            {
                this.ClearFormulaRanges(false);
            }
        }

        /// <summary>
        /// Drops the parsed references, optionally refreshing their highlight in the spread first;
        /// nothing happens when unattached or with no ranges.
        /// </summary>
        internal void ClearFormulaRanges(bool refresh)
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo != null && this.formulaRanges != null)
            {
                if (refresh)
                {
                    ralraNo.ActiveView.RefreshRanges(this.formulaRanges);
                }
                this.formulaRanges = null;
            }
        }

        /// <summary>
        /// Makes this the view's active formula box, closing the previous box's popups, then
        /// rehighlights, raises FormulaChanged and refreshes the spread unless focus came from
        /// FocusEditor; finally restores or hides the list and updates argument help.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            // Mouse activation is captured and cleared before base handling; on a modeless form it
            // also makes the next mouse-up be ignored.
            bool wasMouseActivating = this.isMouseActivating;
            if (this.IsInModelessForm)
            {
                this.skipMouseUp = this.isMouseActivating;
            }
            this.isMouseActivating = false;
            base.OnGotFocus(e);
            RalraNo ralraNo = this.Spread;
            if (ralraNo == null)
            {
                return;
            }
            if (!this.IsInModelessForm)
            {
                SpreadView activeView = ralraNo.ActiveView;
                FormulaTextBox previous = activeView.activeFormulaBox;
                if (previous != this)
                {
                    if (previous != null)
                    {
                        previous.HideIntelliSense(true);
                        previous.HideArgumentTip();
                    }
                    activeView.activeFormulaBox = this;
                }
            }
            if (!this.TracksTextChanges)
            {
                return;
            }
            if (!this.isFocusingInternally)
            {
                this.isHandlingFocusState = true;
                this.ApplyHighlightNow();
                this.RaiseFormulaChanged();
                if (ralraNo.AllowUserFormulasInternal)
                {
                    global::IFormulaEditor2 editor = ralraNo.EditingControl as global::IFormulaEditor2;
                    if (editor != null)
                    {
                        editor.Refocus();
                    }
                }
                else
                {
                    ralraNo.ActiveView.RefreshRanges(this.formulaRanges);
                }
                this.isHandlingFocusState = false;
            }
            // After a mouse activation the list stays closed; otherwise a list that was visible
            // before deactivation is rebuilt.
            if (wasMouseActivating)
            {
                this.HideIntelliSense(false);
            }
            else if (this.wasAutoCompleteVisible.HasValue && this.wasAutoCompleteVisible.Value)
            {
                this.RestoreIntelliSense();
            }
            this.ShowFunctionArgumentHelp(!this.IsArgumentTipVisible, true);
        }

        /// <summary>
        /// Focus changes made by FocusEditor skip the Enter event.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (this.isFocusingInternally)
            {
                return;
            }
            base.OnEnter(e);
        }

        /// <summary>
        /// Outside modeless forms Tab and Shift+Tab always reach key handling, Escape and F4 only
        /// while the list is open, and F3 never.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (!this.IsInModelessForm)
            {
                switch (keyData)
                {
                    case Keys.Tab:
                    case Keys.Tab | Keys.Shift:
                        return true;
                    case Keys.Escape:
                        if (this.IsIntelliSenseVisible)
                        {
                            return true;
                        }
                        break;
                    case Keys.F3:
                        return false;
                    case Keys.F4:
                        return this.IsIntelliSenseVisible;
                }
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Key handling runs only when focus is inside this control; otherwise only the base event
        /// fires.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (base.ContainsFocus)
            {
                this.HandleKeyDown(e, false, false);
                return;
            }
            this.ProcessKeyDownBase(e);
        }
        
        private protected void ProcessKeyDownBase(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        internal bool IsReferenceChoosing
        {
            get
            {
                return this.isReferenceChoosing;
            }
            set
            {
                this.isReferenceChoosing = value;
            }
        }

        /// <summary>
        /// Central key handler: ends or keeps a pick by key, routes navigation keys to an open
        /// list, and with the list closed handles Alt+Down, Ctrl+V, Tab, Alt+Enter and Escape.
        /// Enter then commits, Tab is suppressed, and Ctrl+Z is suppressed unless AllowUndo.
        /// closePopup closes the list first; fromCode marks a synthetic Enter.
        /// </summary>
        private void HandleKeyDown(KeyEventArgs e, bool closePopup, bool fromCode = false)
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo == null)
            {
                return;
            }
            if (!ralraNo.Enabled)
            {
                return;
            }
            Keys keyCode = e.KeyCode;
            // Ctrl+PageUp and Ctrl+PageDown go to the spread first and stop here when it handled
            // them.
            if (e.Control && (keyCode == Keys.PageUp || keyCode == Keys.PageDown) && ralraNo.ProcessDialogKeyInternal(keyCode | Keys.Control))
            {
                e.Handled = true;
                return;
            }
            bool plain = !e.Control && !e.Shift;
            // Modifier keys and Escape leave a pick alone; Enter outside reference choosing
            // completes autocomplete text and ends picking; arrows try to move the picked
            // reference; any other key ends the pick.
            switch (keyCode)
            {
                case Keys.None:
                case Keys.ShiftKey:
                case Keys.ControlKey:
                case Keys.Menu:
                case Keys.Escape:
                    break;
                case Keys.Return:
                    // During reference choosing, Enter only runs the base handler and returns,
                    // leaving the cell in edit.
                    if (this.IsReferenceChoosing)
                    {
                        base.OnKeyDown(e);
                        this.suppressAutoComplete = false;
                        return;
                    }
                    this.CompleteAutoCompleteText();
                    this.EndChoosing();
                    break;
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    if (!this.IsIntelliSenseVisible && this.MoveChoosingReference(keyCode, e.Shift))
                    {
                        this.ShowFunctionArgumentHelp(false, null);
                        e.Handled = true;
                    }
                    break;
                case Keys.F4:
                    if (plain)
                    {
                        this.HideIntelliSense(false);
                    }
                    break;
                default:
                    this.EndChoosing();
                    break;
            }
            if (closePopup && this.IsIntelliSenseVisible)
            {
                this.HideIntelliSense(false);
            }
            bool escapeHandled = false;
            if (this.IsIntelliSenseVisible)
            {
                if (e.Alt)
                {
                    // Alt+Down without Ctrl or Shift disables the list and hides it; other Alt
                    // combinations are ignored while it shows.
                    if (plain && keyCode == Keys.Down)
                    {
                        this.intelliSenseEnabled = false;
                        this.HideIntelliSense(false);
                    }
                }
                else
                {
                    switch (keyCode)
                    {
                        case Keys.PageUp:
                        case Keys.PageDown:
                        case Keys.Up:
                        case Keys.Down:
                            // Unmodified paging and vertical arrows move inside the list; with
                            // modifiers they close it. Either way the key is marked handled.
                            if (plain)
                            {
                                this.ForwardKeyToIntelliSense(keyCode);
                            }
                            else
                            {
                                this.HideIntelliSense(false);
                            }
                            e.Handled = true;
                            break;
                        case Keys.End:
                        case Keys.Home:
                        case Keys.Left:
                        case Keys.Right:
                            this.HideIntelliSense(false);
                            break;
                        case Keys.Tab:
                            this.ForwardKeyToIntelliSense(keyCode);
                            break;
                        // Plain Escape only closes the list here.
                        case Keys.Escape:
                            if (plain)
                            {
                                escapeHandled = true;
                                this.HideIntelliSense(false);
                            }
                            break;
                        case Keys.F4:
                            if (plain)
                            {
                                this.HideIntelliSense(false);
                            }
                            break;
                    }
                }
            }
            else
            {
                switch (e.KeyCode)
                {
                    case Keys.Down:
                        int caret = this.CaretPosition;
                        // Alt+Down alone with text before the caret re-enables the list and
                        // rebuilds it.
                        if (caret > 0 && e.Alt && !e.Control && !e.Shift)
                        {
                            this.intelliSenseEnabled = true;
                            this.UpdateFormulaState(false, false, false);
                        }
                        break;
                    case Keys.V:
                        if (e.Control)
                        {
                            // Ctrl+V pastes plain Unicode text, then tries quick completion; the
                            // key press is suppressed so nothing is typed twice.
                            base.Paste(this.unicodeTextFormat);
                            if (this.autoComplete && this.Text.Length > 0 && ralraNo != null && ralraNo.QuickCompleteList != null && ralraNo.QuickCompleteList.Count > 0)
                            {
                                this.ApplyQuickComplete(null);
                            }
                            e.SuppressKeyPress = true;
                        }
                        break;
                    case Keys.Tab:
                        // Tab in edit mode focuses the spread's editing control; if it is hidden
                        // or took focus, the edited sheet is activated with a visible editor under
                        // a focus lock and Tab, with Shift if held, goes to the spread. If the
                        // spread rejects it, the sheet switch is undone and focus returns here.
                        if (ralraNo != null && ralraNo.EditMode)
                        {
                            Control editingControl = ralraNo.EditingControl;
                            editingControl.Focus();
                            if (!editingControl.Visible || editingControl.ContainsFocus)
                            {
                                SpreadView activeView = ralraNo.ActiveView;
                                int previousSheet = -1;
                                if (activeView.EditingSheetViewIndex != -1)
                                {
                                    bool focusLocked = activeView.focusLocked;
                                    activeView.focusLocked = true;
                                    try
                                    {
                                        previousSheet = ralraNo.ActiveSheetIndex;
                                        ralraNo.ActiveSheetIndex = ralraNo.ActiveView.EditingSheetViewIndex;
                                        ralraNo.ActiveView.SetEditorVisible(true);
                                    }
                                    finally
                                    {
                                        activeView.focusLocked = focusLocked;
                                    }
                                }
                                Keys keys = e.KeyCode;
                                if (e.Shift)
                                {
                                    keys |= Keys.Shift;
                                }
                                if (!ralraNo.ProcessDialogKeyInternal(keys))
                                {
                                    if (previousSheet != -1)
                                    {
                                        bool focusLocked = activeView.focusLocked;
                                        activeView.focusLocked = true;
                                        try
                                        {
                                            ralraNo.ActiveView.SetEditorVisible(false);
                                            ralraNo.ActiveView.EditingSheetViewIndex = ralraNo.ActiveSheetIndex;
                                            ralraNo.ActiveSheetIndex = previousSheet;
                                        }
                                        finally
                                        {
                                            activeView.focusLocked = focusLocked;
                                        }
                                    }
                                    base.Focus();
                                }
                            }
                            else if (!base.ContainsFocus)
                            {
                                base.Focus();
                            }
                        }
                        break;
                    case Keys.Return:
                        // Alt+Enter inserts a line break only in derived editors that accept
                        // Enter.
                        if (e.Alt && this.AcceptsEnterKey)
                        {
                            base.SelectedText = "\n";
                            e.SuppressKeyPress = true;
                        }
                        break;
                    case Keys.Escape:
                        // Escape cancels: finishes any pick, resets the view, ends annotation text
                        // editing or cancels cell editing, closes popups and returns focus to the
                        // spread with isPickingCell raised for the duration.
                        if (!e.Alt)
                        {
                            this.FlushPendingEditsCore();
                            if (ralraNo != null && ralraNo.EditMode2)
                            {
                                ralraNo.ResetActiveView();
                                if (ralraNo.AnnotationHandler.IsEditing)
                                {
                                    ralraNo.AnnotationHandler.EndTextEdit(ralraNo.ActiveView, true);
                                }
                                else
                                {
                                    ralraNo.CancelCellEditing();
                                    if (!ralraNo.EditMode)
                                    {
                                        ralraNo.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                    }
                                }
                                this.HideIntelliSense(false);
                                this.HideArgumentTip();
                                bool pickingCell = this.isPickingCell;
                                this.isPickingCell = true;
                                if (!escapeHandled)
                                {
                                    ralraNo.Focus();
                                }
                                this.isPickingCell = pickingCell;
                                ralraNo.ActiveView.UpdateFormulaTextBox(false);
                            }
                        }
                        break;
                }
            }
            switch (keyCode)
            {
                // Enter closes the list; without Alt it finishes picks, commits to the active cell
                // when allowed, forwards this box to the spread and ends cell editing. Ctrl+Enter
                // and Ctrl+Shift+Enter use other layouts; plain Enter passes Forward, except a
                // user Enter with a disabled spread or an IEditorHost editor, which passes
                // Backward.
                case Keys.Return:
                    if (this.IsIntelliSenseVisible)
                    {
                        this.HideIntelliSense(false);
                        e.SuppressKeyPress = true;
                        e.Handled = true;
                    }
                    if (!e.Alt)
                    {
                        this.FlushPendingEditsCore();
                        if (ralraNo != null)
                        {
                            // isCommitting and isCommitKeyPressed are true only while this block
                            // runs.
                            this.isCommitting = true;
                            if (this.CanEditActiveCell)
                            {
                                this.CommitToActiveCell();
                            }
                            this.isCommitKeyPressed = true;
                            if (this.IsSpreadEnabled)
                            {
                                ralraNo.ForwardFormulaTextBox(this);
                            }
                            ralraNo.ResetActiveView();
                            this.HideIntelliSense(false);
                            this.HideArgumentTip();
                            if (!ralraNo.AnnotationHandler.IsEditing)
                            {
                                Control editingControl2 = ralraNo.EditingControl;
                                if (ralraNo.EditMode)
                                {
                                    FormulaTextBox editorBox = editingControl2 as FormulaTextBox;
                                    if (editorBox != null)
                                    {
                                        editorBox.FocusEditor();
                                    }
                                }
                                if (e.Control)
                                {
                                    if (e.Shift)
                                    {
                                        ralraNo.EndCellEditing(global::Layout.Layout2, GrapeCity.Spreadsheet.Direction.Forward);
                                    }
                                    else
                                    {
                                        ralraNo.EndCellEditing(global::Layout.Layout1, GrapeCity.Spreadsheet.Direction.Forward);
                                    }
                                }
                                else
                                {
                                    ralraNo.EndCellEditing(global::Layout.Layout0, (!fromCode && (!this.IsSpreadEnabled || editingControl2 is global::IEditorHost)) ? GrapeCity.Spreadsheet.Direction.Backward : GrapeCity.Spreadsheet.Direction.Forward);
                                }
                                if (!ralraNo.EditMode)
                                {
                                    ralraNo.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                }
                            }
                            // If focus left the spread entirely, it goes back there when editing
                            // ended or when this box holds focus without editing in the spread.
                            if (!ralraNo.ContainsFocus && !this.IsInModelessForm)
                            {
                                if (!ralraNo.EditMode || (this.Focused && !this.IsEditingInSpread))
                                {
                                    ralraNo.Focus();
                                }
                            }
                            if (ralraNo.AnnotationHandler.IsEditing)
                            {
                                ralraNo.AnnotationHandler.EndTextEdit(ralraNo.ActiveView, false);
                            }
                            this.isCommitKeyPressed = false;
                            this.isCommitting = false;
                        }
                        e.SuppressKeyPress = true;
                    }
                    this.CompleteAutoCompleteText();
                    break;
                case Keys.Tab:
                    e.SuppressKeyPress = true;
                    break;
                case Keys.Z:
                    // Ctrl+Z is swallowed unless AllowUndo, which is false in this class.
                    if (e.Control && !this.AllowUndo)
                    {
                        e.SuppressKeyPress = true;
                    }
                    break;
            }
            base.OnKeyDown(e);
            this.suppressAutoComplete = false;
        }
        private protected virtual void OnEditingFinished()
        {
        }
        /// <summary>
        /// Programmatic commit: finishes picks, writes to the active cell, stops editing, closes
        /// popups, focuses the spread and reapplies the text with highlighting.
        /// </summary>
        internal void CommitEdit()
        {
            this.FlushPendingEditsCore();
            RalraNo spread = this.Spread;
            if (spread != null)
            {
                this.isCommitting = true;
                if (this.CanEditActiveCell)
                {
                    this.CommitToActiveCell();
                }
                spread.StopCellEditing();
                if (!spread.EditMode)
                {
                    spread.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                }
                this.HideIntelliSense(false);
                this.HideArgumentTip();
                spread.Focus();
                spread.ResetActiveView();
                this.SetFormulaText(this.Text, false, true);
                this.isCommitting = false;
            }
        }
        /// <summary>
        /// Simulated Escape that closes the list first.
        /// </summary>
        internal void SendEscape()
        {
            this.HandleKeyDown(new KeyEventArgs(Keys.Escape), true, false);
        }
        /// <summary>
        /// Simulated Enter marked as coming from code, which always selects the Forward direction
        /// on commit.
        /// </summary>
        internal void SendEnter()
        {
            this.HandleKeyDown(new KeyEventArgs(Keys.Return), false, true);
        }

        /// <summary>
        /// After normal key-press handling, tries quick completion unless disabled or read-only.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (this.autoComplete && !base.ReadOnly)
            {
                this.ApplyQuickComplete(e);
            }
        }
        /// <summary>
        /// Raises the base TextChanged directly, bypassing this class's filtering.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        internal void RaiseTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Handles real user edits only: programmatic, formatting, composing, focus-handling and
        /// direct changes are skipped, as are repeats of the last text. Old highlights are cleared;
        /// then either UpdateFormulaState runs, or references are reparsed and change events
        /// raised.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (this.suppressSelectionSync || this.isFormatting || this.isHandlingFocusState || this.isReplacingText || !this.TracksTextChanges || this.isComposing || this.isProcessingDirect)
            {
                return;
            }
            int textLength = this.TextLength;
            if (textLength == 0)
            {
                this.isAutoCompleted = false;
            }
            string text = this.Text;
            if (this.lastText == text)
            {
                return;
            }
            this.lastText = text;
            RalraNo ralraNo = this.Spread;
            if (ralraNo == null)
            {
                if (textLength == 0)
                {
                    this.HideArgumentTip();
                }
                return;
            }
            if (!ralraNo.Enabled)
            {
                return;
            }
            // Range highlights of the previous parse are removed from the spread before anything
            // is reparsed.
            if (this.formulaRanges != null)
            {
                ralraNo.ActiveView.RefreshRanges(this.formulaRanges);
            }
            this.highlightCaret = 0;
            bool hadHighlight = this.syntaxHighlight != null;
            this.syntaxHighlight = null;
            this.highlightedText = null;
            bool highlighted = false;
            bool argumentOptions = false;
            // When IsReadOnlyMode (focus, in this class) or a modeless form applies and no sync is
            // running, hosted editors raise TextChanged and the argument tip updates, recording
            // whether options and a highlight resulted.
            if (!this.isSyncingText && (this.IsReadOnlyMode || this.IsInModelessForm))
            {
                if (this.IsHostedEditor)
                {
                    base.OnTextChanged(e);
                }
                if (!this.IsInModelessForm)
                {
                    if (!this.isComposing)
                    {
                        this.ShowFunctionArgumentHelp(this.CanShowArgumentTipAtCell(ralraNo), true);
                    }
                    argumentOptions = (this.intelliSenseItems != null && this.intelliSenseItems.IsFunctionArgumentOptions);
                    highlighted = (this.syntaxHighlight != null);
                }
            }

            // UpdateFormulaState runs when visible and no mouse button is down, or the left button
            // is down during a formula hold; otherwise references are reparsed and events raised
            // unless the branch above already highlighted.
            if (base.Visible &&
                ((Control.MouseButtons == MouseButtons.Left && ralraNo.FormulaHolding) || Control.MouseButtons == MouseButtons.None))
            {
                if (this.isComposing)
                {
                    return;
                }
                this.UpdateFormulaState(highlighted, hadHighlight, argumentOptions);
                return;
            }
            if (!highlighted)
            {
                this.formulaRanges = this.ParseCurrentRanges();
                this.RaiseFormulaChanged();
                this.RaiseContentChanged();
            }
        }

        /// <summary>
        /// Allows repositioning the tip only while it is hidden and the editing cell is on the
        /// view's sheet and visible in the active panes.
        /// </summary>
        private bool CanShowArgumentTipAtCell(RalraNo spread)
        {
            bool isCellInView = !this.IsArgumentTipVisible;
            if (isCellInView)
            {
                SpreadView activeView = spread.ActiveView;
                if (activeView.EditingSheetView != activeView.GetSheetView() || !spread.IsCellInView(activeView.GetActiveRowPaneIndex(), activeView.GetActiveColumnPaneIndex(), activeView.editRow, activeView.editColumn))
                {
                    isCellInView = false;
                }
            }
            return isCellInView;
        }

        private bool IsSpreadEnabled
        {
            get
            {
                RalraNo ralraNo = this.Spread;
                return ralraNo != null && ralraNo.Enabled;
            }
        }

        /// <summary>
        /// True when a highlight is current and produced at least one reference.
        /// </summary>
        private bool HasHighlightedRanges()
        {
            return this.syntaxHighlight != null && this.formulaRanges != null && this.formulaRanges.Length != 0;
        }

        /// <summary>
        /// Derived editors may keep formatting of non-formula text or allow undo; this class resets
        /// formatting and blocks Ctrl+Z.
        /// </summary>
        protected virtual bool ShouldResetFormat
        {
            get
            {
                return true;
            }
        }

        protected virtual bool AllowUndo
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Characters that may sit between a reference and the caret in a member-access chain:
        /// letters, digits, '.', '#', '[' and whitespace.
        /// </summary>
        private bool IsMemberAccessChar(char ch)
        {
            return char.IsLetterOrDigit(ch) || ch == '.' || ch == '#' || char.IsWhiteSpace(ch) || ch == '[';
        }

        /// <summary>
        /// The interface's ClearSelection reparses and refreshes the formula state.
        /// </summary>
        void global::IFormulaEditor2.ClearSelection()
        {
            this.UpdateFormulaState(false, false, false);
        }

        /// <summary>
        /// Refreshes parsing, colouring and IntelliSense after a change. For formula text on a
        /// bound box it reparses unless keepRanges, colours references and finds the rich value and
        /// field before the caret; other text clears ranges, closes popups and resets formatting.
        /// Unbound boxes only reparse. Every path raises both change events.
        /// </summary>
        private void UpdateFormulaState(bool keepRanges = false, bool resetFormat = false, bool keepArgumentOptions = false)
        {
            if (this._spread != null || base.Parent is RalraNo)
            {
                // If another formula editor is the spread's editing control and focus is
                // elsewhere, that editor owns the update and this box does nothing.
                if (!base.ContainsFocus && this.Spread != null && this.Spread.ActiveView.EditingControl is global::IFormulaEditor2)
                {
                    return;
                }
                this.BeginUpdate();
                string text = this.Text;
                SheetView editingSheetView = this.EditingSheetView;
                RalraNo ralraNo = this.Spread;
                if (editingSheetView != null && this.IsFormulaInput(text, true))
                {
                    if (!keepRanges)
                    {
                        this.formulaRanges = this.ParseCurrentRanges();
                    }
                    this.ColorizeReferences(this.formulaRanges, this.CanColorizeReferences);
                    object richValue = null;
                    string fieldName = null;
                    if (this.formulaRanges != null && this.formulaRanges.Length != 0)
                    {
                        int caret = this.CaretPosition;
                        bool found = false;
                        global::FormulaReference best = null;
                        int bestIndex = -1;
                        FarPoint.Win.Spread.Model.CellRange cellRange;
                        // Picks the last reference before the caret that converts to a cell range
                        // and either has no position, ends within one character of the caret, or
                        // is followed by a hidden field entry.
                        for (int i = 0; i < this.formulaRanges.Length; i++)
                        {
                            global::FormulaReference reference = this.formulaRanges[i];
                            if (reference.Index2 < caret)
                            {
                                cellRange = reference.ToCellRange(ralraNo);
                                if (cellRange != null && (reference.Index2 == -1 || caret <= reference.Index2 + reference.Text.Length + 1 || (i != this.formulaRanges.Length - 1 && this.formulaRanges[i + 1].IsHidden)))
                                {
                                    if (!found)
                                    {
                                        best = reference;
                                        found = true;
                                        bestIndex = i;
                                    }
                                    else if (reference.Index2 > best.Index2 || reference.Index2 == -1)
                                    {
                                        best = reference;
                                        bestIndex = i;
                                    }
                                }
                            }
                            else if (reference.Index2 >= caret)
                            {
                                break;
                            }
                        }
                        if (found)
                        {
                            cellRange = best.ToCellRange(ralraNo);
                            // A name ending in '.' that is flagged as error is resolved through
                            // the workbook's defined names; whole-row or whole-column parts take
                            // the owning sheet's full row or column count.
                            if (cellRange == null && best.Text.EndsWith(".") && best.IsError)
                            {
                                string name = best.Text.Substring(0, best.Text.Length - 1);
                                global::SpreadWorksheet2 worksheet;
                                if (best.Source != null)
                                {
                                    worksheet = (global::SpreadWorksheet2)best.Source;
                                }
                                else
                                {
                                    worksheet = ralraNo.ActiveSheet.Worksheet;
                                }
                                GrapeCity.Spreadsheet.IName definedName = worksheet.WorkbookImpl.Names.Get(name);
                                if (definedName != null)
                                {
                                    GrapeCity.Spreadsheet.IRange range = definedName.RefersToRange(best.Row, best.Column);
                                    if (range != null)
                                    {
                                        int row = (range.Row == -1) ? 0 : range.Row;
                                        int column = (range.Column == -1) ? 0 : range.Column;
                                        int rowCount;
                                        if (range.Row != -1)
                                        {
                                            rowCount = range.Row2 - range.Row + 1;
                                        }
                                        else
                                        {
                                            GrapeCity.Spreadsheet.IWorksheet owner = definedName.Worksheet;
                                            if (owner == null)
                                            {
                                                owner = worksheet;
                                            }
                                            rowCount = owner.RowCount;
                                        }
                                        int columnCount;
                                        if (range.Column != -1)
                                        {
                                            columnCount = range.Column2 - range.Column + 1;
                                        }
                                        else
                                        {
                                            GrapeCity.Spreadsheet.IWorksheet owner = definedName.Worksheet;
                                            if (owner == null)
                                            {
                                                owner = worksheet;
                                            }
                                            columnCount = owner.ColumnCount;
                                        }
                                        cellRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                                    }
                                }
                            }
                            caret = this.CaretPosition;
                            if (caret > 0)
                            {
                                string text2 = this.Text;
                                if (cellRange != null && this.IsFormulaInput(text2, true))
                                {
                                    // Everything between the reference's end and the caret must be
                                    // member-access characters, scanning back only until a '.';
                                    // any other character means the caret is past the reference.
                                    int afterReference = Math.Max(0, best.Index2 + best.Text.Length) + 1;
                                    bool invalid = false;
                                    if (caret > afterReference)
                                    {
                                        for (int j = caret - 1; j >= afterReference; j--)
                                        {
                                            char c = text2[j];
                                            if (c == '.')
                                            {
                                                break;
                                            }
                                            if (!this.IsMemberAccessChar(c))
                                            {
                                                invalid = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (!invalid)
                                    {
                                        global::SpreadWorksheet2 sourceSheet = best.Source as global::SpreadWorksheet2;
                                        SheetView sheetView;
                                        if (sourceSheet != null)
                                        {
                                            sheetView = sourceSheet.SheetView;
                                        }
                                        else
                                        {
                                            sheetView = ralraNo.ActiveSheet;
                                        }
                                        int row2 = cellRange.Row;
                                        int row3 = cellRange.Row2;
                                        int column2 = cellRange.Column;
                                        int column3 = cellRange.Column2;
                                        // Whole-row or whole-column ranges span the full sheet for
                                        // the bounds check.
                                        if (row2 == -1)
                                        {
                                            row2 = 0;
                                            row3 = sheetView.RowCount - 1;
                                        }
                                        if (column2 == -1)
                                        {
                                            column2 = 0;
                                            column3 = sheetView.ColumnCount - 1;
                                        }
                                        if (row2 >= 0 && row3 < sheetView.RowCount && column2 >= 0 && column3 < sheetView.ColumnCount)
                                        {
                                            caret--;
                                            char c2 = text2[caret];
                                            // When fields follow, a single cell supplies its value
                                            // and a larger range its rich value; a caret right
                                            // after the reference's '.' means no field is typed
                                            // yet.
                                            if (caret > 0 && (this.IsMemberAccessChar(c2) || this.IsTableReferenceText(best)))
                                            {
                                                if (bestIndex < this.formulaRanges.Length - 1 && this.formulaRanges[bestIndex + 1].IsHidden)
                                                {
                                                    if (row2 == row3 && column2 == column3)
                                                    {
                                                        richValue = sheetView.Worksheet.GetValue(row2, column2);
                                                    }
                                                    else
                                                    {
                                                        richValue = sheetView.Worksheet.GetRichValue(row2, column2, row3, column3);
                                                    }
                                                    if (c2 == '.' && caret == this.formulaRanges[bestIndex].Index2 + this.formulaRanges[bestIndex].Text.Length + 1)
                                                    {
                                                        fieldName = null;
                                                    }
                                                    else
                                                    {
                                                        fieldName = this.formulaRanges[bestIndex + 1].Text;
                                                        global::FormulaReference field = this.formulaRanges[bestIndex + 1];
                                                        bestIndex++;
                                                        bool emptyField = string.IsNullOrEmpty(fieldName);
                                                        // Walks nested fields as in TryGetRichValueAtCaret,
                                                        // stripping brackets from names that need no
                                                        // encoding; a non-rich field value, or two empty
                                                        // field entries in a row, stops with no value.
                                                        for (; bestIndex < this.formulaRanges.Length - 1 && this.formulaRanges[bestIndex + 1].IsHidden; bestIndex++)
                                                        {
                                                            GrapeCity.CalcEngine.IRichValue rich = richValue as GrapeCity.CalcEngine.IRichValue;
                                                            if (rich != null && this.formulaRanges[bestIndex].IsHidden)
                                                            {
                                                                if (string.IsNullOrEmpty(this.formulaRanges[bestIndex].Text))
                                                                {
                                                                    if (!emptyField)
                                                                    {
                                                                        emptyField = true;
                                                                        continue;
                                                                    }
                                                                    richValue = null;
                                                                    break;
                                                                }
                                                                emptyField = false;
                                                                string text3 = this.formulaRanges[bestIndex].Text;
                                                                if (text3.StartsWith("[") && text3.EndsWith("]") && !GrapeCity.Spreadsheet.UI.UIHelper.IsFieldNameEncodeRequired(text3.Substring(1, text3.Length - 2)))
                                                                {
                                                                    text3 = text3.Substring(1, text3.Length - 2);
                                                                }
                                                                object fieldValue;
                                                                if (rich.TryGetFieldValue(text3, out fieldValue))
                                                                {
                                                                    if (fieldValue is GrapeCity.CalcEngine.IRichValue)
                                                                    {
                                                                        richValue = fieldValue;
                                                                        fieldName = this.formulaRanges[bestIndex + 1].Text;
                                                                        field = this.formulaRanges[bestIndex + 1];
                                                                    }
                                                                    else
                                                                    {
                                                                        richValue = null;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // The field end counts one character for encoded
                                                        // names plus any trailing spaces, which are appended
                                                        // to the field name so filtering keeps them.
                                                        int extra = 0;
                                                        if (field.Encoding2 != GrapeCity.CalcEngine.BuiltInFunctions.EncodeType.None)
                                                        {
                                                            extra = 1;
                                                        }
                                                        int fieldEnd = field.Index2 + field.Text.Length + extra;
                                                        StringBuilder stringBuilder = new StringBuilder();
                                                        stringBuilder.Append(fieldName);
                                                        while (fieldEnd < text2.Length - 1 && char.IsWhiteSpace(text2[fieldEnd + 1]))
                                                        {
                                                            fieldEnd++;
                                                            stringBuilder.Append(" ");
                                                        }
                                                        fieldName = stringBuilder.ToString();
                                                        // The value is dropped unless the caret lies within
                                                        // the field text, or sits on the '.' directly before
                                                        // an empty field.
                                                        if (richValue == null || (field.Text.Length != 0 || caret != field.Index2 - 1 || !text2[caret].Equals('.')) && (field.Index2 > caret || caret > fieldEnd))
                                                        {
                                                            richValue = null;
                                                            fieldName = null;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // With no field following, the rich value of the
                                                    // whole range is offered with no field name.
                                                    richValue = sheetView.Worksheet.GetRichValue(row2, column2, row3, column3);
                                                    fieldName = null;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Popups are left alone while text is being synced to another editor.
                    if (!this.isSyncingText)
                    {
                        if (this.CanShowIntelliSense)
                        {
                            this.UpdateIntelliSense(richValue, fieldName, true, keepArgumentOptions);
                        }
                        else
                        {
                            this.HideIntelliSense(false);
                        }
                    }
                }
                else
                {
                    this.ClearFormulaRanges(false);
                    if (!this.isSyncingText)
                    {
                        this.HideIntelliSense(false);
                        this.HideArgumentTip();
                    }
                    // Non-formula text is reset to the control font and ForeColor with the
                    // selection preserved.
                    if (resetFormat || this.ShouldResetFormat)
                    {
                        int selectionStart = this.SelectionStart;
                        int selectionLength = base.SelectionLength;
                        base.SelectAll();
                        this.SelectionFont = this.Font;
                        this.SelectionColor = this.ForeColor;
                        this.SelectionStart = selectionStart;
                        base.SelectionLength = selectionLength;
                    }
                }
                this.RaiseFormulaChanged();
                this.RaiseContentChanged();
                this.EndUpdate(false);
                return;
            }
            if (!keepRanges)
            {
                this.formulaRanges = this.ParseCurrentRanges();
            }
            this.RaiseFormulaChanged();
            this.RaiseContentChanged();
        }
        /// <summary>
        /// True when the reference text equals the structured table reference the view would build
        /// for that range in a table on its sheet; Marked (spilled-cell) references never count.
        /// </summary>
        private bool IsTableReferenceText(global::FormulaReference reference)
        {
            if (!reference.Marked)
            {
                RalraNo spread = this.Spread;
                SheetView activeSheet;
                global::SpreadWorksheet2 worksheet = reference.Source as global::SpreadWorksheet2;
                if (worksheet != null)
                {
                    activeSheet = worksheet.SheetView;
                }
                else
                {
                    activeSheet = spread.ActiveSheet;
                }
                int activeRowIndex = activeSheet.ActiveRowIndex;
                int activeColumnIndex = activeSheet.ActiveColumnIndex;
                GrapeCity.CalcEngine.RangeReference rangeReference = reference.GetAbsoluteReference();
                GrapeCity.Spreadsheet.Win.SpreadTable spreadTable = (GrapeCity.Spreadsheet.Win.SpreadTable)GrapeCity.Spreadsheet.Win.TableCommonExtensions.Get(activeSheet.Worksheet.Tables, rangeReference.Row, rangeReference.Column);
                if (spreadTable != null)
                {
                    global::FormulaReference tableReference = spread.ActiveView2.CreateTableReference(rangeReference, activeSheet, spreadTable, activeRowIndex, activeColumnIndex, reference.IsAbsolute);
                    if (tableReference != null)
                    {
                        return string.Equals(reference.Text, tableReference.Text);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the view's active formula box if it is this one; on explicit disposal also
        /// detaches from the spread and disposes both popups.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.isDisposed = true;
            SpreadView view = this.Spread?.ActiveView;
            if (view != null && view.activeFormulaBox == this)
            {
                view.activeFormulaBox = null;
            }
            if (disposing)
            {
                this.Detach();
                if (this.autoCompleteList != null)
                {
                    this.autoCompleteList.Dispose();
                    this.autoCompleteList = null;
                }
                if (this.argumentTip != null)
                {
                    this.argumentTip.Dispose();
                    this.argumentTip = null;
                }
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Skipped during programmatic, formatting or composing changes; otherwise updates argument
        /// help, raises the base event and refreshes range highlights.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            if (this.suppressSelectionSync)
            {
                return;
            }
            if (this.isFormatting)
            {
                return;
            }
            if (this.isReplacingText)
            {
                return;
            }
            if (this.isComposing)
            {
                return;
            }
            this.OnCaretMoved(e);
            base.OnSelectionChanged(e);
            this.Spread?.ActiveView.RefreshRanges(this.formulaRanges);
        }

        /// <summary>
        /// On OS major version 6 or later with a build number below 22000, while the IME is in a
        /// Hangul or On mode, reads the text from the rich text model instead of the base control;
        /// null rich text gives "".
        /// </summary>
        private string GetDisplayText()
        {
            ImeMode imeMode = ImeMode.Off;
            if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Version.Build < 22000)
            {
                imeMode = spreadImeHelper.GetImeMode(base.Handle);
                if (imeMode == ImeMode.Hangul || imeMode == ImeMode.HangulFull || imeMode == ImeMode.On)
                {
                    GrapeCity.Spreadsheet.RichText richText = FarPoint.Win.Spread.Controls.RichTextBoxEx.GetRichText(this, true);
                    if (richText == null || richText.Text == null)
                    {
                        return "";
                    }
                    return richText.Text;
                }
            }
            return base.Text;
        }

        /// <summary>
        /// Ends an active pick and releases the view's pending formula ranges.
        /// </summary>
        internal void ExitChoosing()
        {
            if (this.choosingState.IsActive)
            {
                this.EndChoosing();
                RalraNo spread = this.Spread;
                if (spread != null)
                {
                    spread.ActiveView.ReleasePendingFormulaRanges();
                }
            }
        }

        internal bool IsSpreadInEditMode
        {
            get
            {
                RalraNo ralraNo = this.Spread;
                return ralraNo != null && ralraNo.EditMode;
            }
        }

        /// <summary>
        /// Replaces the text without change handling. With highlight, references are recoloured;
        /// without it, the current font is reapplied to all text. Alignment is preserved, the caret
        /// goes to the end when the text changed, and keepModified restores the earlier Modified
        /// flag. Nothing happens when unbound, disabled or locked.
        /// </summary>
        internal void SetFormulaText(string text, bool keepModified = false, bool highlight = true)
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo == null)
            {
                return;
            }
            if (!ralraNo.Enabled)
            {
                return;
            }
            if (this.isTextLocked)
            {
                return;
            }
            bool modified = keepModified && base.Modified;
            // Clearing lastText and highlightedText makes the next real change and caret move get
            // processed.
            this.lastText = (this.highlightedText = null);
            this.isReplacingText = true;
            HorizontalAlignment selectionAlignment = this.SelectionAlignment;
            Font font = null;
            bool changed = !string.Equals(text, this.Text);
            if (highlight)
            {
                if (changed)
                {
                    this.Text = text;
                }
                this.ApplyHighlightNow();
            }
            else
            {
                font = (this.SelectionFont ?? this.Font);
                if (changed)
                {
                    this.Text = text;
                }
            }
            this.suppressSelectionSync = true;
            bool alignmentChanged = this.SelectionAlignment != selectionAlignment;
            if (alignmentChanged || !highlight)
            {
                base.SelectAll();
                if (alignmentChanged)
                {
                    this.SelectionAlignment = selectionAlignment;
                }
                if (!highlight)
                {
                    this.ApplyFont2(font);
                }
            }
            if (changed)
            {
                this.SelectionStart = this.Text.Length;
            }
            this.suppressSelectionSync = false;
            this.isReplacingText = false;
            this.EndUpdate(false);
            if (keepModified)
            {
                base.Modified = modified;
            }
        }
        /// <summary>
        /// Hook that applies a font to the selection; derived editors may override it.
        /// </summary>
        private protected virtual void ApplyFont2(Font font)
        {
            this.SelectionFont = font;
        }
        void global::IFormulaEditor2.Refocus()
        {
            this.ApplyHighlightNow();
        }
        /// <summary>
        /// Rebuilds the list from the rich value at the caret when the list may show; otherwise
        /// closes both list and tip.
        /// </summary>
        private void RestoreIntelliSense()
        {
            if (this.CanShowIntelliSense)
            {
                object value;
                string fieldName;
                if (!this.TryGetRichValueAtCaret(out value, out fieldName))
                {
                    value = null;
                    fieldName = null;
                }
                this.UpdateIntelliSense(value, fieldName, true, false);
                return;
            }
            this.HideIntelliSense(false);
            this.HideArgumentTip();
        }
        /// <summary>
        /// Reparses and recolours references; when another formula editor is active and this box is
        /// unfocused, the ranges are dropped and, if highlights existed, the text is reset to clear
        /// their colours.
        /// </summary>
        internal void ApplyHighlightNow()
        {
            RalraNo ralraNo = this.Spread;
            bool otherEditorActive = !this.Focused && ralraNo.ActiveView.EditingControl is global::IFormulaEditor2;
            bool clearHighlight = otherEditorActive && this.HasHighlightedRanges();
            this.formulaRanges = (otherEditorActive ? null : this.ParseCurrentRanges());
            if (this.formulaRanges != null)
            {
                this.ColorizeReferences(this.formulaRanges, this.CanColorizeReferences);
                return;
            }
            if (clearHighlight)
            {
                this.SetFormulaText(this.Text, false, true);
            }
        }
        void global::IFormulaEditor2.Copy()
        {
            this.FlushPendingEditsCore();
        }
        /// <summary>
        /// Clears cell-choosing state on the spread and ends any active pick.
        /// </summary>
        internal void FlushPendingEditsCore()
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo == null)
            {
                return;
            }
            if (this.isChoosingCell)
            {
                this.isChoosingCell = false;
                ralraNo.FormulaCellChosen = false;
            }
            if (this.choosingState.IsActive)
            {
                this.EndChoosing();
            }
        }
        global::FormulaReference global::IFormulaEditor2.MergeRanges(global::FormulaReference oldReference, global::FormulaReference newReference)
        {
            return this.ReplaceReference(oldReference, newReference);
        }
        /// <summary>
        /// Swaps one reference's text and label for another's with auto-indent off, placing the
        /// caret after the new reference and extending the pick end to it. Example: "=SUM(A1)" with
        /// A1 at Index2 4 replaced by B2:C3 gives "=SUM(B2:C3)" and caret 10. Returns null when
        /// unbound or the old reference has no text.
        /// </summary>
        private global::FormulaReference ReplaceReference(global::FormulaReference oldReference, global::FormulaReference newReference)
        {
            if (this.Spread == null)
            {
                return null;
            }
            if (oldReference == null)
            {
                return null;
            }
            if (oldReference.Text == null)
            {
                return null;
            }
            bool indent = this.autoIndent;
            this.autoIndent = false;
            string text = this.Text;
            int start = oldReference.Index2;
            if (text.StartsWith("="))
            {
                start++;
            }
            int end = start + oldReference.Text.Length + ((oldReference.Label != null) ? oldReference.Label.Length : 0) - 1;
            string before = text.Substring(0, start);
            string after = text.Substring(end + 1);
            this.BeginUpdate();
            this.isMergingRange = true;
            string str = newReference.Text + newReference.Label;
            this.Text = before + str + after;
            this.isMergingRange = false;
            this.SelectionStart = (before + newReference.Text).Length;
            if (this.choosingState.IsActive)
            {
                this.choosingState.EndIndex = this.SelectionStart + base.SelectionLength;
            }
            this.RaiseContentChanged();
            this.EndUpdate(false);
            base.Modified = true;
            this.autoIndent = indent;
            return newReference;
        }
        /// <summary>
        /// A reference is in the pick when its offset in the full text falls between the pick's
        /// start, inclusive, and end, exclusive.
        /// </summary>
        internal bool IsInChoosingRange(global::FormulaReference reference)
        {
            if (reference == null)
            {
                return false;
            }
            if (!this.choosingState.IsActive)
            {
                return false;
            }
            string text = this.Text;
            if (reference.Index2 + (text.StartsWith("=") ? "=".Length : 0) >= this.choosingState.StartIndex && reference.Index2 < this.choosingState.EndIndex)
            {
                return true;
            }
            return false;
        }

        internal bool IsChoosing
        {
            get
            {
                return this.choosingState.IsActive;
            }
        }

        void global::IFormulaEditor2.SelectAll()
        {
            this.EndChoosing();
        }
        /// <summary>
        /// Resets every pick field, refreshes highlights, hands the picked ranges to
        /// MarkRangeReferences and marks the text modified.
        /// </summary>
        private void EndChoosing()
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo != null && this.choosingState.IsActive)
            {
                this.choosingState.AnchorRow = -1;
                this.choosingState.AnchorColumn = -1;
                this.choosingState.IsActive = false;
                this.choosingState.AnchorPosition = -1;
                this.choosingState.StartIndex = -1;
                this.choosingState.EndIndex = -1;
                ralraNo.ActiveView.RefreshRanges(this.formulaRanges);
                System.Collections.Generic.List<GrapeCity.CalcEngine.RangeReference> ranges = this.choosingRanges;
                this.choosingRanges = null;
                ralraNo.MarkRangeReferences(ranges);
                base.Modified = true;
            }
        }

        /// <summary>
        /// Whether text[index] ends an operand: '(', the list separator, space, '=', arithmetic,
        /// comparison and '&amp;'. A '-' right after '[' and a ':' right after ']' stay inside
        /// structured references.
        /// </summary>
        private bool IsOperatorAt(string text, int index)
        {
            char c = text[index];
            if (c == '(' || c == FormulaTextBox.listSeparator || c == ' ' || c == '=' || c == '+')
            {
                return true;
            }
            if (c == '-' && (index - 1 <= 0 || text[index - 1] != '['))
            {
                return true;
            }
            if (c == '*' || c == '/' || c == '^' || c == '&' || c == '<' || c == '>')
            {
                return true;
            }
            if (c == ':')
            {
                if (index - 1 <= 0)
                {
                    return true;
                }
                return text[index - 1] != ']';
            }
            return false;
        }

        private bool IsOperatorChar(char ch)
        {
            switch (ch)
            {
                case '+':
                case '-':
                case '*':
                case '/':
                case '^':
                    return true;
                default:
                    return ch == '&';
            }
        }
        /// <summary>
        /// Sheet picking flags the box and lets a showing modeless form react to mouse selection;
        /// ending it resets that form's setting.
        /// </summary>
        internal void BeginSheetPick()
        {
            this.isPickingSheet = true;
            this.NotifyChoosingStarted();
        }
        internal void EndSheetPick()
        {
            this.isPickingSheet = false;
            this.NotifyChoosingEnded();
        }

        /// <summary>
        /// Inserts references at the caret during a pick. A starting call records the anchor and
        /// insertion point; a continuing call replaces the previous reference, found from pick
        /// offsets, the selection or by scanning back to an operator. Separators are added as
        /// needed, the caret goes after the insertion, and both change events fire.
        /// </summary>
        internal virtual void ReplaceSelection(global::FormulaReference[] references, bool starting, bool removeSelected)
        {
            if (this.Spread == null)
            {
                return;
            }
            if (!this.IsCaretInFormulaReference)
            {
                return;
            }
            bool indent = this.autoIndent;
            this.autoIndent = false;
            int selectionStart = this.SelectionStart;
            int originalLength = this.Text.Length;
            global::FormulaReference first = references[0];
            bool wasChoosing = this.choosingState.IsActive;
            this.UpdateChoosingAnchor(first, starting, removeSelected);
            // A second starting call while an insertion point is pending does nothing.
            if (starting && this.insertAnchor > 0)
            {
                this.insertAnchor = -1;
                return;
            }
            try
            {
                int caret = this.SelectionStart;
                this.isChoosingCell = true;
                string text = this.Text;
                bool startsWith = text.StartsWith("=");
                if (caret > text.Length)
                {
                    caret = text.Length;
                }
                bool hasSelection = false;
                int start = caret;
                int end = -1;
                if (!starting)
                {
                    int selStart = this.SelectionStart;
                    int selLength = base.SelectionLength;
                    int selEnd = selStart + selLength - 1;
                    string selected = this.Text.Substring(selStart, selLength);
                    // During an active pick with selected text, the span covers every parsed
                    // reference overlapping the selection, or exactly one reference when the
                    // selection matches it.
                    if (wasChoosing)
                    {
                        if (this.formulaRanges != null)
                        {
                            int minStart = -1;
                            int maxEnd = -1;
                            if (this.choosingState != null && this.choosingState.IsActive && this.choosingState.StartIndex != -1)
                            {
                                minStart = this.choosingState.StartIndex;
                            }
                            if (!string.IsNullOrEmpty(selected))
                            {
                                foreach (global::FormulaReference reference in this.formulaRanges)
                                {
                                    int refStart = reference.Index2 + (startsWith ? 1 : 0);
                                    int refLength = reference.ToString().Length;
                                    int refEnd = refStart + refLength - 1;
                                    if (refEnd >= selStart && refStart <= selEnd)
                                    {
                                        if (minStart == -1)
                                        {
                                            minStart = refStart;
                                        }
                                        else
                                        {
                                            minStart = Math.Min(refStart, minStart);
                                        }
                                        if (maxEnd == -1)
                                        {
                                            maxEnd = refEnd;
                                        }
                                        else
                                        {
                                            maxEnd = Math.Max(refEnd, maxEnd);
                                        }
                                        hasSelection = true;
                                        if (selStart == refStart && selEnd == refEnd)
                                        {
                                            start = refStart;
                                            end = refEnd;
                                            break;
                                        }
                                        start = minStart;
                                        end = maxEnd;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        start = selStart;
                        if (selLength > 0)
                        {
                            end = selEnd;
                            hasSelection = true;
                        }
                        else
                        {
                            end = start;
                        }
                    }
                    // With no selection, start walks back to the previous operator, skipping
                    // quoted or bracketed text and stopping at the pick anchor. Example: "=A1+B"
                    // with caret 5 stops at 4, after '+', so "B" is replaced.
                    if ((!starting || this.insertAnchor > 0) && !hasSelection)
                    {
                        bool inQuotes = false;
                        int bracketDepth = 0;
                        while (start > 0 && start <= text.Length && start > this.choosingState.AnchorPosition)
                        {
                            char c = text[start - 1];
                            if (c == '\'')
                            {
                                inQuotes = !inQuotes;
                            }
                            else if (c == ']')
                            {
                                bracketDepth++;
                            }
                            else if (bracketDepth > 0 && c == '[')
                            {
                                bracketDepth--;
                            }
                            if (inQuotes || bracketDepth > 0)
                            {
                                start--;
                                continue;
                            }
                            if (this.IsOperatorAt(text, start - 1))
                            {
                                // A ':' with a letter or digit before it continues the scan, so
                                // "A1:B" is taken as one range; during sheet picking it ends the
                                // pick instead.
                                if (c.Equals(':'))
                                {
                                    if (this.isPickingSheet)
                                    {
                                        if (!this.IsInModelessForm)
                                        {
                                            this.EndSheetPick();
                                        }
                                        break;
                                    }
                                    if (start <= 1)
                                    {
                                        break;
                                    }
                                    if (char.IsLetterOrDigit(text[start - 2]))
                                    {
                                        start--;
                                        continue;
                                    }
                                    break;
                                }
                                // A list separator between ']' and '[' belongs to a structured
                                // reference and is skipped.
                                if (!c.Equals(FormulaTextBox.listSeparator) || start >= text.Length)
                                {
                                    break;
                                }
                                if (!text[start].Equals('[') || start - 1 <= 0)
                                {
                                    break;
                                }
                                if (!text[start - 2].Equals(']'))
                                {
                                    break;
                                }
                                start--;
                                continue;
                            }
                            start--;
                        }
                    }
                }
                // The prefix ends at start, or at the stored insertion point on a continuing call.
                string prefix = text.Substring(0, starting ? start : ((this.insertAnchor > 0) ? this.insertAnchor : start));
                if (starting)
                {
                    if (this.insertAnchor == -1)
                    {
                        this.insertAnchor = start;
                    }
                }
                else
                {
                    this.insertAnchor = -1;
                }
                if (this.choosingState.IsActive && this.choosingState.StartIndex == -1)
                {
                    this.choosingState.StartIndex = prefix.Length;
                }
                if (!starting && first != null && !this.isReplacingReferences)
                {
                    FarPoint.Win.Spread.Model.CellRange cellRange = first.ToCellRange(this.Spread);
                    if (cellRange != null)
                    {
                        this.choosingState.AnchorColumn = cellRange.Column;
                        this.choosingState.AnchorRow = cellRange.Row;
                    }
                    else
                    {
                        this.choosingState.AnchorColumn = -1;
                        this.choosingState.AnchorRow = -1;
                    }
                }
                // When the prefix does not end with the list separator, '(', '=', ':', '!', '@' or
                // an operator, a separator is added: ',' for a starting call, ArgumentSeparator
                // otherwise, so "=SUM(A1" plus B2 gives "=SUM(A1,B2".
                if (prefix.Length > 0 && prefix[prefix.Length - 1] != FormulaTextBox.listSeparator && prefix[prefix.Length - 1] != '(' && prefix[prefix.Length - 1] != '=' && prefix[prefix.Length - 1] != ':' && prefix[prefix.Length - 1] != '!' && prefix[prefix.Length - 1] != '@' && !this.IsOperatorAt(prefix, prefix.Length - 1))
                {
                    prefix += (starting ? "," : this.ArgumentSeparator.ToString());
                }
                int linesToScroll = this.GetCurrentLine();
                this.BeginUpdate();
                string newText = prefix;
                int insertedLength = 0;
                // Several references are joined with commas; insertedLength counts their text plus
                // one per comma.
                for (int i = 0; i < references.Length; i++)
                {
                    if (i != 0)
                    {
                        newText += ",";
                    }
                    newText += references[i].Text;
                    insertedLength += references[i].Text.Length;
                }
                insertedLength += references.Length - 1;
                newText += (hasSelection ? text.Substring(end + 1) : text.Substring(caret));
                bool prefixAdded = false;
                // With ForceFormulaPrefix a missing '=' is prepended, shifting the caret by one.
                if (this.ForceFormulaPrefix && !newText.StartsWith("="))
                {
                    newText = "=" + newText;
                    prefixAdded = true;
                }
                if (this.IsSpreadEnabled)
                {
                    this.Text = newText;
                }
                else
                {
                    this.SetFormulaText(newText, false, true);
                }
                int length = this.Text.Length;
                this.suppressSelectionSync = true;
                // The caret goes after the inserted references, or keeps its distance from the end
                // when text was applied without an enabled spread.
                if (hasSelection || this.IsSpreadEnabled)
                {
                    this.SelectionStart = (prefixAdded ? 1 : 0) + prefix.Length + insertedLength;
                }
                else
                {
                    this.SelectionStart = selectionStart + length - originalLength;
                }
                this.suppressSelectionSync = false;
                if (this.choosingState.IsActive)
                {
                    this.choosingState.EndIndex = this.SelectionStart + base.SelectionLength;
                }
                this.EndUpdate(true);
                this.ScrollCaretToLine(linesToScroll);
            }
            catch
            {
            }
            finally
            {
                // Whatever happened, auto-indent, the insertion point and sheet picking are reset,
                // the text is marked modified and both change events fire.
                this.autoIndent = indent;
                this.insertAnchor = -1;
                this.isPickingSheet = false;
                base.Modified = true;
                this.RaiseFormulaChanged();
                this.RaiseContentChanged();
            }
        }
        
        /// <summary>
        /// Returns the line under the top border when a vertical scroll bar shows and no update is
        /// open; otherwise -1.
        /// </summary>
        internal int GetCurrentLine()
        {
            if (this.updateCount == 0)
            {
                if (FormulaTextBox.IsVerticalScrollBarVisible(this))
                {
                    int y = (base.Height - base.ClientRectangle.Height) / 2;
                    int charIndexFromPosition = this.GetCharIndexFromPosition(new Point(0, y));
                    return this.GetLineFromCharIndex(charIndexFromPosition);
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Opens a nested update: the outermost call saves Modified, sends message 11 with 0 when
        /// visible and stores the result of message 1083 as the event mask. Without a created
        /// handle nothing is counted.
        /// </summary>
        internal void BeginUpdate()
        {
            if (!base.IsHandleCreated)
            {
                return;
            }
            if (this.updateCount == 0)
            {
                this.savedModified = base.Modified;
                if (base.Visible)
                {
                    global::NativeMethods.SendMessage(base.Handle, 11, 0, 0);
                }
                this.savedEventMask = global::NativeMethods.SendMessage(base.Handle, 1083, 0, IntPtr.Zero);
            }
            this.updateCount++;
        }
        
        internal void ScrollCaretToLine(int line)
        {
            if (this.updateCount == 0)
            {
                Point positionFromCharIndex = this.GetPositionFromCharIndex(this.SelectionStart);
                if (!base.ClientRectangle.Contains(positionFromCharIndex))
                {
                    base.ScrollToCaret();
                }
                else
                {
                    int lineHeight = global::NativeMethods.MeasureLineHeight(this);
                    int offset = lineHeight * line + 1;
                    bool scroll = false;
                    bool scrollBarVisible = FormulaTextBox.IsVerticalScrollBarVisible(this);
                    if (scrollBarVisible)
                    {
                        Point scrollPosition = Point.Empty;
                        if (line > 0)
                        {
                            scroll = true;
                            int verticalScrollMaximum = FormulaTextBox.GetVerticalScrollMaximum(this);
                            offset = Math.Min(offset, verticalScrollMaximum);
                        }
                        else if (global::NativeMethods.SendMessage(base.Handle, 1245, 0, ref scrollPosition) == 1 && scrollPosition.Y != 0)
                        {
                            scroll = true;
                        }
                    }
                    else if (line != 0)
                    {
                        scroll = true;
                        offset = 0;
                    }
                    if (scroll)
                    {
                        Point point = new Point(0, offset);
                        global::NativeMethods.SendMessage(base.Handle, 1246, 0, ref point);
                    }
                }
                global::NativeMethods.SendMessage(base.Handle, 183, 0, 0);
                global::NativeMethods.RedrawControl(this);
                this.Refresh();
            }
        }
        
        /// <summary>
        /// Closes one update level; the last restores the event mask with message 1093, sends 11
        /// with 1 when visible, refreshes unless skipRefresh, and restores the Modified flag saved
        /// by BeginUpdate. Calls with no open update are ignored.
        /// </summary>
        internal void EndUpdate(bool skipRefresh = false)
        {
            if (this.updateCount == 0)
            {
                return;
            }
            this.updateCount--;
            if (this.updateCount == 0)
            {
                global::NativeMethods.SendMessage(base.Handle, 1093, 0, this.savedEventMask);
                if (base.Visible)
                {
                    global::NativeMethods.SendMessage(base.Handle, 11, 1, 0);
                }
                if (!skipRefresh)
                {
                    this.Refresh();
                }
                base.Modified = this.savedModified;
            }
        }
        
        /// <summary>
        /// While the spread holds a formula, only a forced call hides the list.
        /// </summary>
        internal void HideIntelliSense(bool force = false)
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo != null && ralraNo.FormulaHolding && !force)
            {
                return;
            }
            if (this.IsIntelliSenseVisible)
            {
                this.autoCompleteList.HideWindow();
            }
        }
        
        /// <summary>
        /// Reparses the current text and records it as the highlighted text.
        /// </summary>
        private global::FormulaReference[] ParseCurrentRanges()
        {
            return this.ParseFormulaRanges(this.highlightedText = this.Text, this.Spread);
        }
        
        /// <summary>
        /// Shows the tip for the function around the caret, hiding it when there is none. true
        /// options also list choices for the current argument, false closes stale option lists,
        /// null leaves the list alone. Returns true only when options showed; nothing happens
        /// during a hold, outside formula mode, hidden, or on a modeless form.
        /// </summary>
        internal bool ShowFunctionArgumentHelp(bool reposition = true, bool? showArgumentOptions = false)
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo != null && ralraNo.FormulaHolding)
            {
                return false;
            }
            if (!this.IsFormulaMode || !base.Visible || this.IsInModelessForm)
            {
                return false;
            }
            bool hasValue = showArgumentOptions.HasValue;
            bool showOptions = hasValue ? showArgumentOptions.Value : false;
            // Options need a current highlight, so one is built first when missing.
            if (hasValue && showOptions && this.syntaxHighlight == null)
            {
                this.formulaRanges = this.ParseCurrentRanges();
            }
            int argumentIndex;
            int argumentCount;
            GrapeCity.CalcEngine.SyntaxHighlightEntry syntaxHighlightEntry;
            GrapeCity.CalcEngine.Function function = this.GetCurrentFunction(out argumentIndex, out argumentCount, out syntaxHighlightEntry);
            if (function == null)
            {
                this.HideArgumentTip();
                return false;
            }
            if (this.argumentTip == null)
            {
                this.argumentTip = new global::IntelliSenseWindow(this);
                this.argumentTip.ItemClicked += new EventHandler<global::IntelliSenseItemEventArgs>(this.OnArgumentClicked);
            }
            this.argumentTip.SetFunction(function, argumentIndex, argumentCount);
            bool shown = hasValue && showOptions && argumentIndex >= 0;
            if (shown)
            {
                // Uses the function entry's argument at the caret to get the current argument
                // text from the highlighted formula.
                GrapeCity.CalcEngine.SyntaxHighlightEntry argumentEntry = syntaxHighlightEntry[argumentIndex];
                string argumentText = this.syntaxHighlight.Formula.Substring(argumentEntry.CharIndex, argumentEntry.CharLength);
                GrapeCity.Spreadsheet.UI.IntelliSenseItems items = GrapeCity.Spreadsheet.UI.IntelliSenseItems.GetFunctionArgumentIntelliSense(ralraNo.Workbook, function, argumentIndex, argumentText);
                shown = (items != null);
                if (shown)
                {
                    this.intelliSensePrefix = null;
                    this.intelliSenseItems = items;
                }
                else if (this.intelliSenseItems != null && this.intelliSenseItems.IsFunctionArgumentOptions)
                {
                    this.intelliSensePrefix = null;
                    this.intelliSenseItems = null;
                }
            }
            if (reposition)
            {
                this.PositionArgumentTip();
            }
            this.ShowArgumentTip();
            if (hasValue)
            {
                if (shown)
                {
                    this.ShowIntelliSenseItems(true);
                }
                else
                {
                    if (this.intelliSenseItems != null && this.intelliSenseItems.IsFunctionArgumentOptions)
                    {
                        this.HideIntelliSense(false);
                    }
                    this.UpdatePopupPositions(reposition, false);
                }
            }
            return shown;
        }
        
        /// <summary>
        /// Clicking an argument in the tip selects its text in the box, moves the pick anchor
        /// there, and refreshes caret-dependent help when the caret moved.
        /// </summary>
        private void OnArgumentClicked(object sender, global::IntelliSenseItemEventArgs e)
        {
            int position = e.Position;
            GrapeCity.CalcEngine.SyntaxHighlightEntry syntaxHighlightEntry = this.GetSyntaxEntry(true)[position];
            int start = syntaxHighlightEntry.CharIndex + (this.Text.StartsWith("=") ? 1 : 0);
            int selectionStart = this.SelectionStart;
            base.Select(start, syntaxHighlightEntry.CharLength);
            if (this.choosingState.IsActive)
            {
                this.choosingState.AnchorPosition = start;
            }
            if (start != selectionStart)
            {
                this.OnCaretMoved(null);
            }
        }
        /// <summary>
        /// Interface access always bypasses the cache.
        /// </summary>
        GrapeCity.CalcEngine.SyntaxHighlightEntry global::IFormulaEditor2.SyntaxHighlight
        {
            get
            {
                return this.GetSyntaxEntry(false);
            }
        }
        
        /// <summary>
        /// Returns the innermost function entry around the caret from the current highlight,
        /// relative to the editing sheet's active cell; empty at caret 0 or without a highlight.
        /// With useCache the result is reused until the caret moves.
        /// </summary>
        internal GrapeCity.CalcEngine.SyntaxHighlightEntry GetSyntaxEntry(bool useCache = true)
        {
            int caret = this.CaretPosition;
            if (caret == 0 || this.syntaxHighlight == null)
            {
                return default(GrapeCity.CalcEngine.SyntaxHighlightEntry);
            }
            if (!useCache || this.highlightCaret != caret)
            {
                GrapeCity.Spreadsheet.Worksheet worksheet = this.EditingSheetView.Worksheet;
                int row;
                int column;
                worksheet.View.GetActiveCell(out row, out column);
                GrapeCity.CalcEngine.SyntaxHighlightEntry functionEntry = this.syntaxHighlight.GetFunctionEntry(this.GetFormulaCaretIndex(), row, column, useCache);
                if (useCache)
                {
                    this.highlightCaret = caret;
                    this.cachedSyntaxEntry = functionEntry;
                }
                return functionEntry;
            }
            return this.cachedSyntaxEntry;
        }

        /// <summary>
        /// Caret offset within the formula body, one less when the text starts with '='.
        /// </summary>
        private int GetFormulaCaretIndex()
        {
            int result = this.CaretPosition;
            if (!this.Text.StartsWith("="))
            {
                return result;
            }
            return result - 1;
        }

        /// <summary>
        /// Returns the visible function around the caret and its argument: index stays -1 until the
        /// caret passes the name, then is the first argument ending at or after the caret. Example:
        /// "SUM(A1,B2)" with caret 5 gives 0, caret 8 gives 1; maxIndex is the argument count.
        /// </summary>
        private GrapeCity.CalcEngine.Function GetCurrentFunction(out int index, out int maxIndex, out GrapeCity.CalcEngine.SyntaxHighlightEntry st)
        {
            index = -1;
            maxIndex = 0;
            st = this.GetSyntaxEntry(true);
            if (st.Function != null && !st.Function.Hidden)
            {
                int selectionStart = this.GetFormulaCaretIndex();
                if (selectionStart > st.CharIndex + st.Function.Name.Length)
                {
                    int count = st.Count;
                    for (int i = 0; i < count; i++)
                    {
                        GrapeCity.CalcEngine.SyntaxHighlightEntry syntaxHighlightEntry = st[i];
                        if (selectionStart <= syntaxHighlightEntry.CharIndex + syntaxHighlightEntry.CharLength)
                        {
                            index = i;
                            break;
                        }
                    }
                }
                maxIndex = st.Count;
                return st.Function;
            }
            return null;
        }
        /// <summary>
        /// Focuses without the OnEnter and OnGotFocus highlight side effects.
        /// </summary>
        internal void FocusEditor()
        {
            this.isFocusingInternally = true;
            base.Focus();
            this.isFocusingInternally = false;
        }
        /// <summary>
        /// Invokes the handler stored under ContentChangedEvent, if any.
        /// </summary>
        internal void RaiseContentChanged()
        {
            EventHandler eventHandler = base.Events[FormulaTextBox.ContentChangedEvent] as EventHandler;
            if (eventHandler != null)
            {
                eventHandler.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raises FormulaChanged and, when the attached spread has a UI manager, reports an edit
        /// change to it.
        /// </summary>
        internal void RaiseFormulaChanged()
        {
            EventHandler eventHandler = base.Events[FormulaTextBox.FormulaChangedEvent] as EventHandler;
            if (eventHandler != null)
            {
                eventHandler.Invoke(this, EventArgs.Empty);
            }
            RalraNo spread = this._spread;
            if (spread != null && spread.HasUIManager())
            {
                spread.NotifyUIState(new GrapeCity.Spreadsheet.UI.UserStateEventArgs
                {
                    EditChange = true
                });
            }
        }
        /// <summary>
        /// Acts only while a modeless form shows: refreshes highlights and lets the form handle
        /// mouse selection.
        /// </summary>
        internal void NotifyChoosingStarted()
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
            {
                ralraNo.ActiveView.RefreshRanges(this.formulaRanges);
                ModelessFormBase modelessFormBase = base.FindForm() as ModelessFormBase;
                if (modelessFormBase != null)
                {
                    modelessFormBase.HandleMouseSelection();
                }
            }
        }
        internal void NotifyChoosingEnded()
        {
            RalraNo ralraNo = this.Spread;
            if (ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
            {
                ModelessFormBase modelessFormBase = base.FindForm() as ModelessFormBase;
                if (modelessFormBase != null)
                {
                    modelessFormBase.ResetSettingValue();
                }
            }
        }
        /// <summary>
        /// Copies pick state, separator and selection from another box so editing can continue
        /// here; the choosing ranges list is shared, not copied.
        /// </summary>
        internal void CopyStateFrom(FormulaTextBox source)
        {
            FormulaTextBox.ChoosingState state = source.choosingState;
            this.choosingState.StartIndex = state.StartIndex;
            this.choosingState.EndIndex = state.EndIndex;
            this.choosingState.AnchorPosition = state.AnchorPosition;
            this.choosingState.IsActive = state.IsActive;
            this.choosingState.AnchorRow = state.AnchorRow;
            this.choosingState.AnchorColumn = state.AnchorColumn;
            this.isChoosingCell = source.isChoosingCell;
            this.argumentSeparator = source.argumentSeparator;
            this.SelectionStart = source.SelectionStart;
            base.SelectionLength = source.SelectionLength;
            this.choosingRanges = source.choosingRanges;
            this.choosingSheet = source.choosingSheet;
        }

        /// <summary>
        /// Starts a pick spanning offsets start to end with the anchor at start, then rehighlights.
        /// </summary>
        internal void StartRangeEdit(int start = 0, int end = 0)
        {
            this.choosingState.EndIndex = end;
            this.choosingState.AnchorPosition = (this.choosingState.StartIndex = start);
            this.choosingState.IsActive = true;
            this.ApplyHighlightNow();
        }

        internal void ShowFormulaHelp(bool show)
        {
            if (show)
            {
                this.UpdateIntelliSense(null, null, true, false);
                return;
            }
            this.HideIntelliSense(false);
        }

        /// <summary>
        /// Binds this box to a spread: throws if either side is already bound, becomes the active
        /// formula box when focused, and outside design mode sets ReadOnly from the active cell's
        /// lock on protected sheets and wires selection, enabled, change and validation events.
        /// </summary>
        public void Attach(RalraNo spread)
        {
            if (this._spread != null)
            {
                throw new System.InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FormulaTextBox.FormulaTextBoxAlreadyAttached"));
            }
            if (spread.FormulaEditor != null)
            {
                throw new System.InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FormulaTextBox.SpreadCannotBeAttachedTwice"));
            }
            if (this.Focused)
            {
                spread.ActiveView.activeFormulaBox = this;
            }
            this._spread = spread;
            this._spread.FormulaEditor = this;
            if (!base.DesignMode)
            {
                SheetView activeSheet = this._spread.ActiveSheet;
                // ReadOnly changes only with no sheet or an editable protected one; it becomes
                // true when there is no sheet or cell, or the cell's style is locked.
                if (activeSheet == null || (activeSheet != null && activeSheet.OperationModeInternal != OperationMode.ReadOnly && activeSheet.Protect))
                {
                    base.ReadOnly = (activeSheet == null || activeSheet.ActiveCell == null || activeSheet.GetStyleFormat(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex, false).Protection.Locked);
                }
                this._spread.SelectionChanged += new SelectionChangedEventHandler(this.OnSpreadSelectionChanged);
                this._spread.EnabledChanged += new EventHandler(this.OnSpreadEnabledChanged);
                this.FormulaChanged += new EventHandler(this._spread.ForwardEditEvent);
                base.Validating += new System.ComponentModel.CancelEventHandler(this._spread.ForwardEditCancel);
            }
        }

        /// <summary>
        /// Undoes Attach: unhooks events outside design mode, clears both links and drops the list
        /// items.
        /// </summary>
        public void Detach()
        {
            if (this._spread != null)
            {
                if (!base.DesignMode)
                {
                    this.FormulaChanged -= new EventHandler(this._spread.ForwardEditEvent);
                    base.Validating -= new System.ComponentModel.CancelEventHandler(this._spread.ForwardEditCancel);
                    this._spread.SelectionChanged -= new SelectionChangedEventHandler(this.OnSpreadSelectionChanged);
                    this._spread.EnabledChanged -= new EventHandler(this.OnSpreadEnabledChanged);
                    this._spread.FormulaEditor = null;
                }
                this._spread.FormulaEditor = null;
                this._spread = null;
                this.intelliSenseItems = null;
            }
        }

        /// <summary>
        /// Stored in the Events list; Attach subscribes the spread's edit forwarding to it.
        /// </summary>
        [Category("Formula"), FpDescription("FormulaTextBox.FormulaChanged")]
        public event EventHandler FormulaChanged
        {
            add { base.Events.AddHandler(FormulaTextBox.FormulaChangedEvent, value); }
            remove { base.Events.RemoveHandler(FormulaTextBox.FormulaChangedEvent, value); }
        }

        /// <summary>
        /// The setters of the hidden pass-through properties below discard the value, so these keep
        /// the base control's state.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool Multiline
        {
            get
            {
                return base.Multiline;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AcceptsTab
        {
            get
            {
                return base.AcceptsTab;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Point AutoScrollOffset
        {
            get
            {
                return base.AutoScrollOffset;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AutoWordSelection
        {
            get
            {
                return base.AutoWordSelection;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override BindingContext BindingContext
        {
            get
            {
                return base.BindingContext;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int BulletIndent
        {
            get
            {
                return base.BulletIndent;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool CanFocus
        {
            get
            {
                return base.CanFocus;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool Capture
        {
            get
            {
                return base.Capture;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool CausesValidation
        {
            get
            {
                return base.CausesValidation;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
            }
        }

        /// <summary>
        /// Lets derived editors set a context menu, since the public setter discards values.
        /// </summary>
        private protected void SetContextMenuStrip(ContextMenuStrip menu)
        {
            base.ContextMenuStrip = menu;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new ControlBindingsCollection DataBindings
        {
            get
            {
                return base.DataBindings;
            }
        }

        [DefaultValue(false), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new bool DetectUrls
        {
            get
            {
                return base.DetectUrls;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool EnableAutoDragDrop
        {
            get
            {
                return base.EnableAutoDragDrop;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool HideSelection
        {
            get
            {
                return base.HideSelection;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new string[] Lines
        {
            get
            {
                return base.Lines;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool Modified
        {
            get
            {
                return base.Modified;
            }
            set
            {
                base.Modified = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new string Rtf
        {
            get
            {
                return base.Rtf;
            }
            internal set
            {
                base.Rtf = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new string SelectedRtf
        {
            get
            {
                return base.SelectedRtf;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override string SelectedText
        {
            get
            {
                return base.SelectedText;
            }
            set
            {
                base.SelectedText = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new HorizontalAlignment SelectionAlignment
        {
            get
            {
                return base.SelectionAlignment;
            }
            internal set
            {
                base.SelectionAlignment = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Color SelectionBackColor
        {
            get
            {
                return base.SelectionBackColor;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool SelectionBullet
        {
            get
            {
                return base.SelectionBullet;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int SelectionCharOffset
        {
            get
            {
                return base.SelectionCharOffset;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Color SelectionColor
        {
            get
            {
                return base.SelectionColor;
            }
            set
            {
                base.SelectionColor = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Font SelectionFont
        {
            get
            {
                return base.SelectionFont;
            }
            set
            {
                base.SelectionFont = value;
            }
        }

        /// <summary>
        /// Applies a spreadsheet font to the selected range through the view when the spread is
        /// enabled.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public void ApplySelectionFont(GrapeCity.Spreadsheet.Font value)
        {
            if (this.IsSpreadEnabled)
            {
                this._spread.ActiveView2.ApplyRichTextFont(value, this.SelectionStart, base.SelectionLength);
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int SelectionHangingIndent
        {
            get
            {
                return base.SelectionHangingIndent;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int SelectionIndent
        {
            get
            {
                return base.SelectionIndent;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override int SelectionLength
        {
            get
            {
                return base.SelectionLength;
            }
            set
            {
                base.SelectionLength = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new bool SelectionProtected
        {
            get
            {
                return base.SelectionProtected;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int SelectionRightIndent
        {
            get
            {
                return base.SelectionRightIndent;
            }
        }

        /// <summary>
        /// Add and remove retry with Interlocked.CompareExchange until no concurrent change
        /// interferes.
        /// </summary>
        internal event EventHandler SelectionPositionChanged
        {
            add
            {
                EventHandler eventHandler = this.selectionPositionChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.selectionPositionChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.selectionPositionChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.selectionPositionChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raises SelectionPositionChanged after a real caret move unless suppressSelectionEvent is
        /// set.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int SelectionStart
        {
            get
            {
                return base.SelectionStart;
            }
            set
            {
                int selectionStart = base.SelectionStart;
                base.SelectionStart = value;
                if (selectionStart != value && !this.suppressSelectionEvent)
                {
                    this.selectionPositionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new int[] SelectionTabs
        {
            get
            {
                return base.SelectionTabs;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShortcutsEnabled
        {
            get
            {
                return base.ShortcutsEnabled;
            }
            set
            {
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new float ZoomFactor
        {
            get
            {
                return base.ZoomFactor;
            }
            internal set
            {
                base.ZoomFactor = value;
            }
        }

        /// <summary>
        /// skipNextAction swallows exactly one activation notice.
        /// </summary>
        void global::IKeyMessageHandler.HandleWindowMessage(global::NativeMethods2.MouseActivateResult state, IntPtr handle)
        {
            if (this.skipNextAction)
            {
                this.skipNextAction = false;
                return;
            }
            this.HandlePopupState(state, handle);
        }
        /// <summary>
        /// Scrolling forces the tip and list to re-anchor.
        /// </summary>
        void global::IKeyMessageHandler.HandleScrollEvent(int horizontal, int vertical)
        {
            this.UpdatePopupPositions(true, false);
        }
        /// <summary>
        /// With a popup open, WParam 27 gets a zero result.
        /// </summary>
        void global::IKeyMessageHandler.OnKeyDown(ref Message m)
        {
            if (this.IsAnyPopupVisible && m.WParam == (IntPtr)27)
            {
                m.Result = IntPtr.Zero;
            }
        }
        bool global::IFormulaEditor2.CanUndo
        {
            get
            {
                return this.IsFormulaMode;
            }
        }
        bool global::IFormulaEditor2.CanCopy
        {
            get
            {
                return this.IsCaretInFormulaReference;
            }
        }
        bool global::IFormulaEditor2.ContainsFocus
        {
            get
            {
                return this.Focused;
            }
        }
        /// <summary>
        /// Undo refocuses this box through FocusEditor.
        /// </summary>
        void global::IFormulaEditor2.Undo()
        {
            this.FocusEditor();
        }
        System.Collections.Generic.List<GrapeCity.CalcEngine.RangeReference> global::IFormulaEditor2.References
        {
            get
            {
                return this.ChoosingRanges;
            }
            set
            {
                this.ChoosingRanges = value;
            }
        }
        SheetView global::IFormulaEditor2.SheetView
        {
            get { return this.ChoosingSheet; }
            set { this.ChoosingSheet = value; }
        }
        /// <summary>
        /// Redo starts a sheet pick and Cut ends it.
        /// </summary>
        void global::IFormulaEditor2.Redo()
        {
            this.BeginSheetPick();
        }
        void global::IFormulaEditor2.ReplaceSelection(global::FormulaReference[] references, bool starting, bool removeSelected)
        {
            this.ReplaceSelection(references, starting, removeSelected);
        }
        void global::IFormulaEditor2.Cut()
        {
            this.EndSheetPick();
        }
        void global::IFormulaEditor2.InsertText(object value, string fieldName)
        {
            this.UpdateIntelliSense(value, fieldName, true, false);
        }
        /// <summary>
        /// Paste shows argument help with options and returns whether options were listed.
        /// </summary>
        bool global::IFormulaEditor2.Paste()
        {
            return this.ShowFunctionArgumentHelp(!this.IsArgumentTipVisible, true);
        }
        bool global::IFormulaEditor2.IsInSelection(global::FormulaReference reference)
        {
            return this.IsInChoosingRange(reference);
        }
        bool global::IFormulaEditor2.IsReadOnlyMode
        {
            get
            {
                return this.IsReadOnlyMode;
            }
        }
        /// <summary>
        /// HasSelection reports SkipReferenceSync.
        /// </summary>
        bool global::IFormulaEditor2.HasSelection
        {
            get
            {
                return this.SkipReferenceSync;
            }
        }
        bool global::IFormulaEditor2.IsAutoComplete
        {
            get { return this.InlineCompletionEnabled; }
            set { this.InlineCompletionEnabled = value; }
        }
        /// <summary>
        /// IsMultiLine reports IsSpreadAttached.
        /// </summary>
        bool global::IFormulaEditor2.IsMultiLine
        {
            get
            {
                return this.IsSpreadAttached;
            }
        }
        global::FormulaReference[] global::IFormulaEditor2.SelectedRanges
        {
            get { return this.FormulaRanges; }
        }

        /// <summary>
        /// Reports focus in this class; derived editors may override it.
        /// </summary>
        internal virtual bool IsReadOnlyMode
        {
            get
            {
                return this.Focused;
            }
        }

        internal bool ForceFormulaPrefix
        {
            get
            {
                return this.forceFormulaPrefix;
            }
            set
            {
                this.forceFormulaPrefix = value;
            }
        }
        internal bool SkipReferenceSync
        {
            get
            {
                return this.skipReferenceSync;
            }
            set
            {
                this.skipReferenceSync = value;
            }
        }
        internal bool InlineCompletionEnabled
        {
            get
            {
                return this.inlineCompletionEnabled;
            }
            set
            {
                this.inlineCompletionEnabled = value;
            }
        }

        internal char ArgumentSeparator
        {
            get
            {
                return this.argumentSeparator;
            }
            set
            {
                this.argumentSeparator = value;
            }
        }

        internal bool IsSpreadAttached
        {
            get
            {
                return this.isSpreadAttached;
            }
            set
            {
                this.isSpreadAttached = value;
            }
        }
        bool global::IFormulaEditor2.HasFocusFlag
        {
            get
            {
                return this.IsEditingInSpread;
            }
        }
        bool global::IFormulaEditor2.Focused
        {
            get
            {
                return this.Focused;
            }
        }
        /// <summary>
        /// IsInsertMode reports pending mouse activation.
        /// </summary>
        bool global::IFormulaEditor2.IsInsertMode
        {
            get
            {
                return this.IsMouseActivating;
            }
        }
        internal FarPoint.Win.Spread.Model.SelectionUnit SelectionUnit2
        {
            get
            {
                return this.selectionUnit;
            }
            set
            {
                this.selectionUnit = value;
            }
        }
        FarPoint.Win.Spread.Model.SelectionUnit global::IFormulaEditor2.SelectionUnit
        {
            get { return this.selectionUnit; }
            set { this.selectionUnit = value; }
        }
        /// <summary>
        /// Changing AutoIndent reassigns Text so the setter applies or skips formatting at once.
        /// </summary>
        [DefaultValue(false), FpDescription("FormulaTextBox.AutoIndent")]
        public bool AutoIndent
        {
            get
            {
                return this.autoIndent;
            }
            set
            {
                if (value != this.autoIndent)
                {
                    this.autoIndent = value;
                    this.Text = this.Text;
                }
            }
        }
        /// <summary>
        /// Negative or unchanged sizes are ignored; a change reformats through the Text setter.
        /// </summary>
        [DefaultValue(0), FpDescription("FormulaTextBox.IndentSize")]
        public int IndentSize
        {
            get
            {
                return this.indentSize;
            }
            set
            {
                if (value >= 0 && value != this.indentSize)
                {
                    this.indentSize = value;
                    this.Text = this.Text;
                }
            }
        }
        /// <summary>
        /// Values below -1 become -1, so -5 gives -1; every assignment reformats, even an unchanged
        /// value.
        /// </summary>
        [DefaultValue(0), FpDescription("FormulaTextBox.FormatWidthLimit")]
        public int FormatWidthLimit
        {
            get
            {
                return this.formatWidthLimit;
            }
            set
            {
                this.formatWidthLimit = Math.Max(-1, value);
                this.Text = this.Text;
            }
        }
        
        /// <summary>
        /// Pixel width without padding, which the formula engine uses when deciding where to break
        /// lines.
        /// </summary>
        private int MeasureTextWidth(string text)
        {
            return TextRenderer.MeasureText(text, this.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding).Width;
        }
        
        /// <summary>
        /// Reads the range part of the vertical scroll info; cbSize must hold the structure size
        /// for the call.
        /// </summary>
        public static int GetVerticalScrollMinimum(RichTextBox rtb)
        {
            ScrollInfo structure = default(ScrollInfo);
            structure.cbSize = (uint)Marshal.SizeOf(structure);
            structure.fMask = SifRange;
            FormulaTextBox.GetScrollInfo(rtb.Handle, SbVert, ref structure);
            return structure.nMin;
        }
        
        /// <summary>
        /// Largest usable scroll position is nMax minus the page size, so 200 − 50 = 150.
        /// </summary>
        public static int GetVerticalScrollMaximum(RichTextBox rtb)
        {
            ScrollInfo structure = default(ScrollInfo);
            structure.cbSize = (uint)Marshal.SizeOf(structure);
            structure.fMask = SifRange | SifPage;
            FormulaTextBox.GetScrollInfo(rtb.Handle, SbVert, ref structure);
            return structure.nMax - (int)structure.nPage;
        }
        
        /// <summary>
        /// Checks the window style for the vertical scroll bar bit.
        /// </summary>
        public static bool IsVerticalScrollBarVisible(RichTextBox rtb)
        {
            int style = FormulaTextBox.GetWindowLong(rtb.Handle, GwlStyle);
            return (style & WsVScroll) != 0;
        }
        
        /// <summary>
        /// Mutable pick state; -1 marks unset offsets and anchor cell, and a new instance is
        /// inactive.
        /// </summary>
        private class ChoosingState
        {
            public int AnchorPosition
            {
                get
                {
                    return this.anchorPosition;
                }
                set
                {
                    this.anchorPosition = value;
                }
            }

            public int StartIndex
            {
                get
                {
                    return this.startIndex;
                }
                set
                {
                    this.startIndex = value;
                }
            }
            public int EndIndex
            {
                get
                {
                    return this.endIndex;
                }
                set
                {
                    this.endIndex = value;
                }
            }
            public bool IsActive
            {
                get { return this.isActive; }
                set { this.isActive = value; }
            }

            private bool isActive;
            
            private int anchorPosition = -1;

            private int startIndex = -1;

            private int endIndex = -1;

            internal int AnchorRow = -1;

            internal int AnchorColumn = -1;
        }

        /// <summary>
        /// Visitor turning highlight entries into FormulaReference objects in visit order; entries
        /// with no range and none of the field, name, parameter or colour flags are skipped.
        /// </summary>
        internal class HighlightCollector : GrapeCity.CalcEngine.ISyntaxHighlighter
        {
            public HighlightCollector(RalraNo spread)
            {
                this.spread = spread;
                this.references = new System.Collections.Generic.List<global::FormulaReference>();
            }
            internal RalraNo Spread
            {
                get { return this.spread; }
            }
            void GrapeCity.CalcEngine.ISyntaxHighlighter.Visit(GrapeCity.CalcEngine.SyntaxHighlight highlight, ref GrapeCity.CalcEngine.SyntaxHighlightEntry entry)
            {
                GrapeCity.CalcEngine.RangeReference range = entry.Reference;
                if (range.IsEmpty() && !entry.IsFieldName && !entry.IsDefinedName && !entry.IsEvaluatedName && !entry.IsParameter && !entry.IsColorized)
                {
                    return;
                }
                int charIndex = entry.CharIndex;
                int charLength = entry.CharLength;
                string prefix;
                string suffix;
                // Leading whitespace before the entry is kept as a prefix string.
                if (entry.PrefixWhitespace > 0)
                {
                    prefix = highlight.Formula.Substring(charIndex - entry.PrefixWhitespace, entry.PrefixWhitespace);
                }
                else
                {
                    prefix = "";
                }
                // Field entries become hidden references carrying the field name and encoding,
                // with trailing whitespace split off after the name.
                if (entry.IsFieldName)
                {
                    if (entry.SuffixWhitespace > 0)
                    {
                        suffix = highlight.Formula.Substring(charIndex + ((entry.FieldName != null) ? entry.FieldName.Length : 0), entry.SuffixWhitespace);
                        charLength -= entry.SuffixWhitespace;
                    }
                    else
                    {
                        suffix = "";
                    }
                    global::FormulaReference fieldItem = new global::FormulaReference(charIndex, entry.FieldName ?? "", entry.ArgbColor, range.IsEmpty() ? GrapeCity.CalcEngine.RangeReference.Empty : range, entry.FirstSource, entry.LastSource, prefix, suffix);
                    fieldItem.IsHidden = true;
                    fieldItem.Encoding2 = entry.EncodeType;
                    this.references.Add(fieldItem);
                    return;
                }
                // Range-less entries such as names and parentheses keep their full text; flags map
                // to IsError (defined name), IsEditing (evaluated name), IsReadOnly (parenthesis)
                // and IsSelected (uncompleted).
                if (range.IsEmpty())
                {
                    if (entry.SuffixWhitespace > 0)
                    {
                        charLength -= entry.SuffixWhitespace;
                        suffix = highlight.Formula.Substring(charIndex + charLength, entry.SuffixWhitespace);
                    }
                    else
                    {
                        suffix = "";
                    }
                    global::FormulaReference nameItem = new global::FormulaReference(charIndex, (entry.CharLength == 0) ? "" : highlight.Formula.Substring(charIndex, entry.CharLength), entry.ArgbColor, GrapeCity.CalcEngine.RangeReference.Empty, null, null, prefix, suffix);
                    nameItem.IsError = entry.IsDefinedName;
                    nameItem.IsEditing = entry.IsEvaluatedName;
                    nameItem.IsReadOnly = entry.IsParenthesis;
                    nameItem.IsSelected = entry.IsUncompleted;
                    nameItem.Encoding2 = entry.EncodeType;
                    this.references.Add(nameItem);
                    return;
                }
                // A single-cell spilled reference on a worksheet widens to its dynamic array
                // range, made relative to the working sheet's active cell. When the range's Column
                // is negative, its bitwise complement becomes the column, e.g. ~(-3) = 2, and a
                // single cell results.
                if (range.IsOneCell())
                {
                    if (entry.FirstSource == null || entry.FirstSource is global::SpreadWorksheet2)
                    {
                        if (entry.IsSpilledCell)
                        {
                            global::SpreadWorksheet2 worksheet = (entry.FirstSource == null) ? this.Spread.ActiveSheet.Worksheet : ((global::SpreadWorksheet2)entry.FirstSource);
                            RalraNo ownerSpread = worksheet.SheetView.GetFirstOwnerSpread();
                            SheetView sheetView = ownerSpread.GetRootWorkbook().CurrentWorkingSheetView;
                            if (sheetView == null)
                            {
                                sheetView = ownerSpread.ActiveSheet;
                            }
                            int activeRowIndex = sheetView.ActiveRowIndex;
                            int activeColumnIndex = sheetView.ActiveColumnIndex;
                            GrapeCity.CalcEngine.RangeReference value = range.ToAbsolute(activeRowIndex, activeColumnIndex);
                            GrapeCity.Spreadsheet.Reference dynamicArrayRange = ((GrapeCity.Spreadsheet.Worksheet)worksheet).GetDynamicArrayRange(value.Row, value.Column, true, false);
                            if (!dynamicArrayRange.IsEmpty())
                            {
                                if (dynamicArrayRange.Column >= 0)
                                {
                                    range = new GrapeCity.CalcEngine.RangeReference(dynamicArrayRange.Row, dynamicArrayRange.Column, range.TopLeft.Relation, dynamicArrayRange.Row2, dynamicArrayRange.Column2, range.BottomRight.Relation);
                                    range = range.ToContextWithoutReorder(-activeRowIndex, -activeColumnIndex);
                                }
                                else
                                {
                                    GrapeCity.CalcEngine.CellReference cellReference = new GrapeCity.CalcEngine.CellReference(dynamicArrayRange.Row, ~dynamicArrayRange.Column, range.TopLeft.Relation);
                                    cellReference = cellReference.ToRelative(activeRowIndex, activeColumnIndex);
                                    range = new GrapeCity.CalcEngine.RangeReference(cellReference, cellReference);
                                }
                            }
                        }
                    }
                }
                if (entry.SuffixWhitespace > 0)
                {
                    charLength -= entry.SuffixWhitespace;
                    suffix = highlight.Formula.Substring(charIndex + charLength, entry.SuffixWhitespace);
                }
                else
                {
                    suffix = "";
                }
                // The colour is 0 while annotation text is edited; flags map to Marked (spilled),
                // IsError (defined name) and IsCircular (structure reference).
                global::FormulaReference item = new global::FormulaReference(charIndex, (charLength == 0) ? "" : highlight.Formula.Substring(charIndex, charLength), this.Spread.AnnotationHandler.IsEditing ? 0 : entry.ArgbColor, range.IsEmpty() ? GrapeCity.CalcEngine.RangeReference.Empty : range, entry.FirstSource, entry.LastSource, prefix, suffix);
                item.Marked = entry.IsSpilledCell;
                item.IsError = entry.IsDefinedName;
                item.IsCircular = entry.IsStructureReference;
                this.references.Add(item);
            }
            public global::FormulaReference[] GetReferences()
            {
                return this.references.ToArray();
            }
            public void Reset()
            {
                this.references.Clear();
            }
            private System.Collections.Generic.List<global::FormulaReference> references;
            private readonly RalraNo spread;
        }

        /// <summary>
        /// Field layout matching the Win32 SCROLLINFO structure that GetScrollInfo fills.
        /// </summary>
        private struct ScrollInfo
        {
            public uint cbSize;

            public uint fMask;

            public int nMin;

            public int nMax;

            public uint nPage;

            public int nPos;

            public int nTrackPos;
        }
    }
}
