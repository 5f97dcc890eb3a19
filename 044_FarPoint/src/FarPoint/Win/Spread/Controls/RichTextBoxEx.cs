/*
 * Rich text editing control that converts between the Win32 rich edit control's character
 * formatting and the spreadsheet's Font and RichText model. LoadRichText writes the plain text and
 * then applies each run's font through ApplyCharFormat. ToRichText reads the text back:
 * RichTextRunReader walks runs of uniform formatting through the Text Object Model, and
 * ReadCharFormat turns each run's CHARFORMAT data into a Font. Both directions may select a range
 * temporarily and then restore the user's selection. A context menu is built lazily once an owning
 * spread can be found, and WndProc raises FormatChanged after messages that alter formatting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using Font = GrapeCity.Spreadsheet.Font;
using Color = GrapeCity.Spreadsheet.Color;

namespace FarPoint.Win.Spread.Controls
{
	/// <summary>
	/// Rich edit box used inside the spread; it also serves the IRichTextEditor contract so format
	/// dialogs can read and apply fonts on its selection.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class RichTextBoxEx : RichTextBox, IRichTextEditor
	{

		#region Construct

		/// <summary>
		/// The default instance has a border, is opaque and keeps the selection bar enabled, so
		/// mouse wheel messages are not filtered.
		/// </summary>
		public RichTextBoxEx() : this(false, false, true)
		{
		}

		/// <summary>
		/// borderless removes the border and scroll bars, transparent makes the background
		/// see-through, and selectionBarWidthEnabled controls whether WndProc zeroes flagged mouse
		/// wheel messages.
		/// </summary>
		internal RichTextBoxEx(bool borderless, bool transparent, bool selectionBarWidthEnabled)
		{
			// Double buffering is always requested; transparent back colors are allowed only when
			// asked for, and setting BackColor to Transparent below depends on that style.
			SetStyle((transparent ? ControlStyles.SupportsTransparentBackColor : 0) | ControlStyles.OptimizedDoubleBuffer, true);
			// Standard double-click detection is turned off for this control.
			SetStyle(ControlStyles.StandardDoubleClick,false);
			AcceptsTab = true;
			DetectUrls = false;
			Margin = new Padding(0);
			RightToLeft = RightToLeft.No;
            // The flag is set before RecreateHandle because CreateParams reads _transparent to add
            // the extended transparent style to the new window.
            if (transparent)
            {
                _transparent = true;
                BackColor = System.Drawing.Color.Transparent;
                RecreateHandle();
            }
			// A borderless box drops both the border and the scroll bars.
			if (borderless)
			{
				BorderStyle = BorderStyle.None;
				ScrollBars = RichTextBoxScrollBars.None;
			}
			_selectionBarWidthEnabled = selectionBarWidthEnabled;
		}

		#endregion

		#region Property

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RalraNo Spread
        {
            // An explicitly assigned spread takes precedence; otherwise the owner is looked up
            // from the parent chain on every read, so the result can change as the control is
            // reparented.
            get { return _spread ?? FindOwnerSpread(); }
            set { _spread = value; }
        }

		#endregion

		#region Private Method

        /// <summary>
        /// Builds the spread menu at most once. A strip that is already assigned is returned
        /// unchanged, and null is returned when no menu exists yet and none can be built.
        /// </summary>
        private ContextMenuStrip InitContextMenuStrip()
        {
            ContextMenuStrip strip = base.ContextMenuStrip;
            // All three conditions must hold: no strip has been assigned, no earlier attempt
            // succeeded, and SpreadMenuEnabled is true.
            if (strip == null && !_contextMenuInitialized && SpreadMenuEnabled)
            {
                RalraNo spread = Spread;
                if (spread != null)
                {
                    // The flag is set only when a spread was found, so an attempt made before the
                    // box is parented can be retried later.
                    _contextMenuInitialized = true;
                    base.ContextMenuStrip = strip = BuildContextMenu(spread);
                }
            }
            return strip;
        }

		#endregion

		#region Overrides

        /// <summary>
        /// Reading the property may build the menu as a side effect, so the base and WinForms code
        /// that read it receive the spread menu.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return InitContextMenuStrip();
            }
            set
            {
                base.ContextMenuStrip = value;
                // Any assignment, including null, marks the menu as initialized, so a value chosen
                // by the caller is never replaced by the built menu.
                _contextMenuInitialized = true;
            }
        }

        /// <summary>
        /// Spread-wide strip: a strip still alive in the spread's weak reference is reused, and
        /// only otherwise is a new Cut/Copy/Paste/Format Cells menu created and registered.
        /// </summary>
        private protected virtual ContextMenuStrip BuildContextMenu(RalraNo spread)
        {
		    ContextMenuStrip contextMenuStrip;
            // The weak reference lets every box of one spread share a single strip without keeping
            // it alive; once it has been collected, a new one is built.
            if (spread.contextMenuReference != null && spread.contextMenuReference.TryGetTarget(out contextMenuStrip))
            {
                ToolStripItemCollection items = contextMenuStrip.Items;
                // The reused strip must already contain an item named FORMAT_CELL_CONTEXT_NAME;
                // its label is refreshed from this box's FormatCellsLabel or the resource string.
                ToolStripItem formatItem = items[FORMAT_CELL_CONTEXT_NAME];
                formatItem.Text = FormatCellsLabel ?? global::SpreadResources.ResourceManager.GetString("ContextMenu.FormatCells");
                // Every item after Format Cells is hidden, so the reused strip shows only the
                // entries up to and including Format Cells.
                for (int i = items.IndexOf(formatItem) + 1, count = items.Count; i < count; i++)
                {
                    items[i].Visible = false;
                }
                contextMenuStrip.Renderer = spread.ActiveSkin.ContextMenuRenderer;
            }
            else
            {
                // Builds a new strip with the renderer of the current skin.
                contextMenuStrip = new ContextMenuStripEx();

				contextMenuStrip.Renderer = spread.ActiveSkin.ContextMenuRenderer;

				// The new strip is stored in the spread so other boxes of the same spread reuse
				// it.
				if (spread.contextMenuReference == null)
                {
					spread.contextMenuReference = new WeakReference<ContextMenuStrip>(contextMenuStrip);
                }
                else
                {
					spread.contextMenuReference.SetTarget(contextMenuStrip);
                }
                // Menu icons are loaded from resources in the assembly that defines the chart
                // context menu strip, scaled to the current DPI factor.
                Assembly assembly = typeof(FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip).Assembly;
                float scale = FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
                contextMenuStrip.Items.Add(new global::ChartContextMenuItem(global::SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.Cut"), FarPoint.Win.DPISupporting.DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Cut.gif", scale), null, "Cut"));
                contextMenuStrip.Items.Add(new ToolStripMenuItem(global::SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.Copy2"), FarPoint.Win.DPISupporting.DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif", scale), null, "Copy"));
                contextMenuStrip.Items.Add(new ToolStripMenuItem(global::SpreadResources.ResourceManager.GetString("RalraNo.ChartContextMenu.Paste"), FarPoint.Win.DPISupporting.DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Paste.gif", scale), null, "Paste"));
                contextMenuStrip.Items.Add(new ToolStripSeparator());
                // Item names ("Cut", "Copy", "Paste", FORMAT_CELL_CONTEXT_NAME) are the keys
                // ContextMenuClickHandler switches on, so they must stay in step.
                contextMenuStrip.Items.Add(new ToolStripMenuItem(FormatCellsLabel ?? global::SpreadResources.ResourceManager.GetString("ContextMenu.FormatCells"), null, null, FORMAT_CELL_CONTEXT_NAME));
                // The handler is attached only when the strip is created. Because it acts on the
                // strip's SourceControl, it serves every box that later opens the shared strip.
                contextMenuStrip.ItemClicked += ContextMenuClickHandler;
            }
            return contextMenuStrip;
        }

        /// <summary>
        /// Runs the clicked command against the control that opened the menu, which can be a
        /// different box from the one whose handler is attached.
        /// </summary>
        private void ContextMenuClickHandler(object sender, ToolStripItemClickedEventArgs e)
        {
            ContextMenuStrip contextMenuStrip = (ContextMenuStrip)sender;
            // A source that is not a TextBoxBase leaves the click without effect; the same happens
            // for names that are not listed, such as the separator.
            TextBoxBase textBox = contextMenuStrip.SourceControl as TextBoxBase;
            if (textBox != null)
            {
                switch (e.ClickedItem.Name)
                {
                    case "Cut":
                        textBox.Cut();
                        break;
                    case "Copy":
                        textBox.Copy();
                        break;
                    case "Paste":
                        textBox.Paste();
                        break;
                    case FORMAT_CELL_CONTEXT_NAME:
                        ShowFormatCellsDialog(textBox);
                        break;
                }
            }
        }

		/// <summary>
		/// With no active comment, the standard Format Cells dialog runs on the editor. With a
		/// comment, the comment font dialog opens on the Font tab and an OK result writes the
		/// chosen font to the editor's selection.
		/// </summary>
		private protected virtual void ShowFormatCellsDialog(TextBoxBase activeTextBox)
		{
			if (activeTextBox is IRichTextEditor activeRichTextEditor)
            {
                // The comment is taken from the box that opened the menu when that box is a
                // RichTextBoxEx, otherwise from this instance.
                Comment comment = activeTextBox is RichTextBoxEx sourceBox ? sourceBox.ActiveComment : ActiveComment;
                if (comment == null)
                {
                    BuiltInDialogs.FormatCells(activeRichTextEditor);
                }
                else
                {
                    RichTextBoxEx rt = activeRichTextEditor as RichTextBoxEx;
                    if (rt != null)
                    {
                        // IsFormatDialogOpen stays true for as long as the modal dialog is shown,
                        // so other code can tell that the comment font dialog is open.
                        rt.IsFormatDialogOpen = true;
                    }
                    FormatCells dialog = BuiltInDialogs.CreateCommentFormatDialog(comment, true, FormatCells.FormatCellsTab.Font);
                    // The dialog is shown modally, owned by this control's top-level control.
                    if (dialog.ShowDialog(this.TopLevelControl) == DialogResult.OK)
                    {
                        activeRichTextEditor.SelectionFont = dialog.StyleFormat.Font;
                    }
                    dialog.Dispose();
                    if (rt != null)
                    {
                        rt.IsFormatDialogOpen = false;
                    }
                }
            }
        }

		/// <summary>
		/// When the box is moved under a spread, the existing strip takes the renderer of the
		/// nearest RalraNo ancestor so it matches that spread's skin.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			ContextMenuStrip strip = base.ContextMenuStrip;
			if (strip != null)
			{
				Control p;
				// The walk stops at the first RalraNo found, so with nested spreads the innermost
				// one supplies the renderer.
				for (p = this.Parent; p != null; p = p.Parent)
				{
					if (p is RalraNo spread)
					{
						strip.Renderer = spread.ActiveSkin.ContextMenuRenderer;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Switches the window class to the newer rich edit class once its library is loaded, and
		/// adds the transparent extended style when requested.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
                CreateParams cp = base.CreateParams;
				// A class name that is already one of the 5.0 rich edit classes is left as it is.
				if (cp.ClassName != "RICHEDIT50W" && cp.ClassName != "RICHEDIT50A")
				{
					// The library handle is static, so the load happens once per process; a failed
					// load leaves it at zero and is retried on the next handle creation.
					if (_loadedMsftedit == IntPtr.Zero)
					{
						// The library search is restricted to the system directory by the
						// LOAD_LIBRARY_SEARCH_SYSTEM32 flag.
						_loadedMsftedit = global::NativeMethods.LoadLibraryEx("MsftEdit.DLL", IntPtr.Zero, LOAD_LIBRARY_SEARCH_SYSTEM32);
					}
					// Handles below 32 are treated as failure, and the class name then stays as
					// the base class set it.
					if ((long)(IntPtr)_loadedMsftedit >= 32L)
					{
						// The ANSI class is used when the platform default character size is one
						// byte, and the wide class otherwise.
						cp.ClassName = Marshal.SystemDefaultCharSize == 1 ?  "RICHEDIT50A" : "RICHEDIT50W";
					}
				}
				if (_transparent)
				{
                    cp.ExStyle |= 0x00000020; // WS_EX_TRANSPARENT
				}
                return cp;
            }
		}

        #endregion

        #region IRichTextEditor

        #region Property

        Font IRichTextEditor.SelectionFont
        {
            get
            {
                var textBox = this;
                // Index -1 makes ReadCharFormat read the current selection without changing it.
                return ReadCharFormat(textBox, -1, 0);
            }
            set
            {
                // Applies the font to the current selection (index -1); the workbook is needed to
                // resolve non-automatic colors to ARGB.
                ApplyCharFormat(this.Spread.Workbook, -1, -1, value);
            }
        }

        string IRichTextEditor.SelectedText
        {
            get
            {
                return SelectedText;
            }
            set
            {
                SelectedText = value;
            }
        }

        /// <summary>
        /// This box has no validation or pickup drop-downs, so both states always report false.
        /// </summary>
        bool IRichTextEditor.IsDataValidationDroppedDown
        {
            get
            {
                return false;
            }
        }

        bool IRichTextEditor.IsPickupDroppedDown
        {
            get
            {
                return false;
            }
        }

        #endregion Property

        #region Event

        /// <summary>
        /// Forwards interface subscriptions to the private event raised by OnFormatChanged.
        /// </summary>
        event EventHandler IRichTextEditor.FormatChanged
        {
            add
            {
                FormatChanged += value;
            }
            remove
            {
                FormatChanged -= value;
            }
        }

        private event EventHandler FormatChanged;

        #endregion Event

        #region Method

        /// <summary>
        /// Raised from WndProc after a message that changes text or formatting has been processed.
        /// </summary>
        private void OnFormatChanged()
        {
            FormatChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion Method

        #endregion IRichTextEditor

        #region internal/private Method

        /// <summary>
        /// The spread is found through a direct RalraNo parent or through the Spread of a
        /// ModelessFormBase that hosts the box; otherwise null is returned.
        /// </summary>
        internal RalraNo FindOwnerSpread()
        {
            Control parent = Parent;
            if (parent is RalraNo spread)
            {
                return spread;
            }
            if (FindForm() is ModelessFormBase form)
            {
                return form.Spread;
            }
            return null;
        }

        /// <summary>
        /// A plain Tab or Shift+Tab is not treated as an input key, so it reaches normal Tab
        /// handling outside the box even though AcceptsTab is true. Ctrl or Alt combinations go to
        /// the base logic.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & (Keys.Control | Keys.Alt)) == 0)
            {
                return false;
            }
            return base.IsInputKey(keyData);
        }

        #endregion

        #region internal Property

        /// <summary>
        /// Comment whose font the Format Cells command edits; when null, the command opens the
        /// standard cell format dialog.
        /// </summary>
        internal Comment ActiveComment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        internal string FormatCellsLabel
        {
            get { return _cellText; }
            set { _cellText = value; }
        }

        /// <summary>
        /// When false, WM_CONTEXTMENU does not trigger building the spread menu, and reading
        /// ContextMenuStrip never builds it.
        /// </summary>
        internal bool SpreadMenuEnabled
        {
            get { return _requestContextMenu; }
            set { _requestContextMenu = value; }
        }

        /// <summary>
        /// True only while ShowFormatCellsDialog has the comment font dialog open for this box.
        /// </summary>
        internal bool IsFormatDialogOpen
        {
            get { return _fromContextMenu; }
            set { _fromContextMenu = value; }
        }

        #endregion internal Property

        #region Override method

        /// <summary>
        /// Handles mouse wheel filtering and lazy context menu creation, and raises FormatChanged
        /// after messages that edit formatting.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEWHEEL:
                    if (!_selectionBarWidthEnabled)
                    {
                        long num = m.WParam.ToInt64();
                        // When the selection bar is disabled and bit value 8 is set in wParam,
                        // wParam and the result are zeroed before the base control sees the
                        // message.
                        if ((num & 8L) == 8L)
                        {
                            m.WParam = IntPtr.Zero;
                            m.Result = IntPtr.Zero;
                        }
                    }
                    break;
                // The menu is built before base processing so the strip exists when the base
                // control handles the context menu request.
                case WM_CONTEXTMENU:
                    if (_requestContextMenu)
                    {
                        InitContextMenuStrip();
                    }
                    break;
                case WM_PASTE:
                case EM_PASTESPECIAL:
                case EM_SETCHARFORMAT:
                case EM_SETPARAFORMAT:
                case 0x04DF:
                    // The base control processes the message first so FormatChanged listeners read
                    // the updated formatting; the early return avoids a second base call.
                    base.WndProc(ref m);
                    OnFormatChanged();
                    return;
            }
            base.WndProc(ref m);
        }

        #endregion Override method

        #region Internal method

        /// <summary>
        /// Replaces the box content with the RichText's text and applies each run's font at its
        /// offset and length; the caret handling afterwards depends on the last run.
        /// </summary>
        internal void LoadRichText(Workbook workbook, RichText value)
        {
            this.Text = value.Text;
            int index = 0;
            int length = 0;
            int runCount = value.RunCount;
            // Runs are applied in order; each call selects its range temporarily and restores the
            // previous selection.
            for (int i = 0; i < runCount; i++)
            {
                value.GetRun(i, out index, out length, out var font);
                ApplyCharFormat(workbook, index, length, font);
            }
            // After the loop, index and length still hold the last run, so index becomes the
            // offset just after it; with no runs it stays 0.
            index += length;
            // When the last run ends at index, its font is applied to a zero-length range there,
            // and the method returns without moving the caret.
            if (runCount > 0)
            {
                value.GetRun(runCount - 1, out var index2, out length, out var font2);
                if (index2 + length == index)
                {
                    ApplyCharFormat(workbook, index, 0, font2);
                    return;
                }
            }
            // Reached when there are no runs or the last run does not end at index; the caret is
            // collapsed at index.
            this.Select(index, 0);
        }

        /// <summary>
        /// Index -2 reads the control's default character format, -1 the current selection, and any
        /// other index the given range. Only attributes whose mask bit is set are copied into an
        /// otherwise empty Font.
        /// </summary>
        private protected static Font ReadCharFormat(RichTextBox textBox, int index, int length)
        {
            CharFormat fmt = new CharFormat();
            if (index == -2)
            {
                SendMessage(textBox.Handle, EM_GETCHARFORMAT, SCF_DEFAULT, fmt);
            }
            else
            {
                int selStart = textBox.SelectionStart;
                int selLength = textBox.SelectionLength;
                // A range is selected only if it differs from the current selection, and the
                // user's selection is restored right after the read.
                if (index != -1 && (index != selStart || length != selLength))
                {
                    textBox.Select(index, length);
                    SendMessage(textBox.Handle, EM_GETCHARFORMAT, SCF_SELECTION, fmt);
                    textBox.Select(selStart, selLength);
                }
                else
                {
                    SendMessage(textBox.Handle, EM_GETCHARFORMAT, SCF_SELECTION, fmt);
                }
            }
            // Mask bits say which attributes are uniform across the range; Effects holds their on
            // or off values, so an attribute with a clear mask bit stays unset in the Font.
            uint dwMask = fmt.Mask;
            uint dwEffects = fmt.Effects;

            Font font = GrapeCity.Spreadsheet.Font.Empty;
            if ((dwMask & CFM_FACE) != 0)
            {
                font.Name = fmt.FaceName;
            }
            if ((dwMask & CFM_BOLD) != 0)
            {
                font.Bold = (dwEffects & CFE_BOLD) != 0;
            }
            if ((dwMask & CFM_ITALIC) != 0)
            {
                font.Italic = (dwEffects & CFE_ITALIC) != 0;
            }
            if ((dwMask & CFM_STRIKEOUT) != 0)
            {
                font.Strikethrough = (dwEffects & CFE_STRIKEOUT) != 0;
            }
            if ((dwMask  & CFM_SIZE) != 0)
            {
                // Height is in twips, twenty per point, so the factor 0.05 turns it into points;
                // for example 240 becomes 12.
                font.Size = WindowsGraphics.ZoomFontSize(fmt.Height, 0.05);
            }
            if ((dwMask & CFM_COLOR) != 0)
            {
                if ((dwEffects & CFE_AUTOCOLOR) == 0)
                {
                    // The control stores color as 0x00BBGGRR; FixColorOrder swaps it to
                    // 0x00RRGGBB, and ORing with -16777216 (0xFF000000) makes it opaque. For
                    // example 0x00332211 becomes 0xFF112233.
                    font.Color = Color.FromArgb((FixColorOrder(fmt.TextColor) | -16777216));
                }
                else
                {
                    font.Color = Color.Auto;
                }
            }
            // CFM_SUPERSCRIPT covers both script bits; if neither effect is set the text is on the
            // baseline, and a value with both bits also falls to baseline.
            if ((dwMask & CFM_SUPERSCRIPT) != 0)
            {
                switch (dwEffects & (CFE_SUPERSCRIPT | CFE_SUBSCRIPT))
                {
                    case CFE_SUPERSCRIPT:
                        font.VerticalAlign = VerticalTextAlignment.Superscript;
                        break;
                    case CFE_SUBSCRIPT:
                        font.VerticalAlign = VerticalTextAlignment.Subscript;
                        break;
                    default:
                        font.VerticalAlign = VerticalTextAlignment.Baseline;
                        break;
                }
            }
            // With the underline effect set, the underline kind picks the style: none, double, or
            // single for any other kind.
            if ((dwMask & CFM_UNDERLINE) != 0)
            {
                if ((dwEffects & CFE_UNDERLINE) != 0)
                {
                    switch (fmt.UnderlineKind)
                    {
                        case UNDERLINE_TYPE_NONE:
                            font.Underline = UnderlineStyle.None;
                            break;
                        case UNDERLINE_TYPE_DOUBLE:
                            font.Underline = UnderlineStyle.Double;
                            break;
                        default:
                            font.Underline = UnderlineStyle.Single;
                            break;
                    }
                }
                else
                {
                    font.Underline = UnderlineStyle.None;
                }
            }
            return font;
        }

        /// <summary>
        /// Writes only the attributes set in the Font. Index -2 changes the default character
        /// format; -1 changes the current selection; any other index selects that range first. In
        /// the last two cases the original selection is restored afterwards.
        /// </summary>
        private protected void ApplyCharFormat(Workbook workbook, int index, int length, Font value)
        {
            // For the default format, no selection is read or restored and SCF_DEFAULT is sent.
            bool applyRange = index != -2;
            int selStart, selLength, wParam;
            if (applyRange)
            {
                selStart = SelectionStart;
                selLength = SelectionLength;
                if (index != -1)
                {
                    Select(index, length);
                }
                wParam = SCF_SELECTION;
            }
            else
            {
                selStart = selLength = 0;
                wParam = SCF_DEFAULT;
            }
            CharFormat fmt = new CharFormat();

			// The mask is assigned here rather than ORed because this is the first attribute
			// examined; Baseline leaves both script effects clear, which removes sub- and
			// superscript.
			if (value.IsSet(FontAttributes.VerticalTextAlignment))
            {
                fmt.Mask = CFM_SUPERSCRIPT;
                switch (value.VerticalAlign)
                {
                    case VerticalTextAlignment.Superscript:
                        fmt.Effects = CFE_SUPERSCRIPT;
                        break;
                    case VerticalTextAlignment.Subscript:
                        fmt.Effects = CFE_SUBSCRIPT;
                        break;
                }
            }

            // Underline None sets the mask bit with the effect clear, which removes an underline;
            // Double and DoubleAccounting both map to the double underline kind.
            if (value.IsSet(FontAttributes.Underline))
            {
                fmt.Mask |= CFM_UNDERLINE;
                switch (value.Underline)
                {
                    case UnderlineStyle.None:
                        break;
                    case UnderlineStyle.Double:
                    case UnderlineStyle.DoubleAccounting:
                        fmt.Effects |= CFE_UNDERLINE;
                        fmt.UnderlineKind = UNDERLINE_TYPE_DOUBLE;
                        break;
                    default:
                        fmt.Effects |= CFE_UNDERLINE;
                        fmt.UnderlineKind = UNDERLINE_TYPE_NORMAL;
                        break;
                }
            }

            // The constructor zero-fills the face buffer, so characters not overwritten by the
            // name act as its terminator.
            if (value.IsSet(FontAttributes.Name))
            {
                fmt.Mask |= CFM_FACE;
                string faceName = value.Name;
                for (int i = 0; i < faceName.Length; i++)
                {
                    fmt.FaceBuffer[i] = faceName[i];
                }
            }
            if (value.IsSet(FontAttributes.Size))
            {
                fmt.Mask |= CFM_SIZE;
                // Points are converted to twips (1440 per inch, 72 points per inch) and rounded
                // away from zero; for example 10.5 points gives 210 and 11 points gives 220.
                fmt.Height = (int)Math.Round(value.Size / 72d * 1440d, MidpointRounding.AwayFromZero);
            }
            if (value.IsSet(FontAttributes.Bold))
            {
                fmt.Mask |= CFM_BOLD;
                if (value.Bold)
                {
                    fmt.Effects |= CFE_BOLD;
                }
                else
                {
                    // Effects starts at zero, so clearing the bit only marks the attribute as off
                    // while the mask bit makes the control apply it.
                    fmt.Effects &= ~CFE_BOLD;
                }
            }
            if (value.IsSet(FontAttributes.Italic))
            {
                fmt.Mask |= CFM_ITALIC;
                if (value.Italic)
                {
                    fmt.Effects |= CFE_ITALIC;
                }
                else
                {
                    fmt.Effects &= ~CFE_ITALIC;
                }
            }
            if (value.IsSet(FontAttributes.Strikethrough))
            {
                fmt.Mask |= CFM_STRIKEOUT;
                if (value.Strikethrough)
                {
                    fmt.Effects |= CFE_STRIKEOUT;
                }
                else
                {
                    fmt.Effects &= ~CFE_STRIKEOUT;
                }
            }
            // An empty color is skipped with no mask bit, leaving the color unchanged; an
            // automatic color sets CFE_AUTOCOLOR; other colors are resolved through the workbook's
            // color manager to ARGB.
            if (value.IsSet(FontAttributes.Color))
            {
                Color colorKey = value.Color;
                if (!colorKey.IsEmpty())
                {
                    fmt.Mask |= CFM_COLOR;
                    if (colorKey.IsAutoColor())
                    {
                        fmt.Effects |= CFE_AUTOCOLOR;
                    }
                    else
                    {
                        int color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, colorKey).ToArgb();
                        fmt.TextColor = FixColorOrder(color);
                    }
                }
            }
            // The message is sent even if no attribute was set; the mask then stays zero.
            SendMessage(Handle, EM_SETCHARFORMAT, wParam, fmt);
            if (applyRange)
            {
                Select(selStart, selLength);
            }
        }

		/// <summary>
		/// Swaps the lowest and third bytes and drops the top byte, converting between 0xAARRGGBB
		/// order and the 0x00BBGGRR order used by the control; for example 0xFF112233 becomes
		/// 0x00332211.
		/// </summary>
		private static int FixColorOrder(int value)
        {
            return (value & 0xFF) << 16 | (value & 0xFF00) | (value >> 0x10 & 0xFF);
        }

        /// <summary>
        /// Converts CRLF pairs and lone CRs to LF; null or empty input returns null.
        /// </summary>
        private protected static string NormalizeNewlines(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Replace("\r\n", "\n").Replace('\r', '\n');
            }
            return null;
        }

        /// <summary>
        /// Builds a RichText by appending one segment per formatting run, each with its font read
        /// from the control or an empty font when suppressFormatting is true.
        /// </summary>
        internal static RichText ToRichText(RichTextBox textBox, bool suppressFormatting = false)
        {
            RichText result = new RichText((string)null);
            using (RichTextRunReader reader = new RichTextRunReader(textBox.Handle))
            {
                foreach (KeyValuePair<long, string> post in reader.EnumerateRuns())
                {
                    long key = post.Key;
                    // The run key packs the start offset in the upper 32 bits and the length in
                    // the lower 32 bits; for example offset 5 and length 3 arrive as (5 << 32) |
                    // 3.
                    var index = (int)(key >> 32);
                    var length = (int)key;
                    // Reading each run's format selects that run briefly and then restores the
                    // caller's selection.
                    Font font = suppressFormatting ? GrapeCity.Spreadsheet.Font.Empty : ReadCharFormat(textBox, index, length);
                    var text = NormalizeNewlines(post.Value);
                    result.Append(text, font);
                }
            }
            return result;
        }

        #endregion internal/private Method

        #region IRichTextEditor implementation

        #region Property

        /// <summary>
        /// Applies the font to the inclusive range from selectionStart to selectionEnd; an empty
        /// font changes nothing.
        /// </summary>
        void IRichTextEditor.ApplyFont(Font newValue, int selectionStart, int selectionEnd)
        {
            if (newValue.IsEmpty())
            {
                return;
            }
            // A name that does not match an installed family is detected by creating a 1-pixel
            // GDI+ font, whose Name reports the substituted family instead.
            if (newValue.IsSet(FontAttributes.Name))
            {
                string faceName = newValue.Name;
                using (System.Drawing.Font f = new System.Drawing.Font(faceName, 1f, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    // Names are compared case-insensitively, and a mismatch replaces the font with
                    // newValue.Fallback() before it is applied.
                    if (string.Compare(f.Name, faceName, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        newValue = newValue.Fallback();
                    }
                }
            }
            // selectionEnd is inclusive, so the length is end minus start plus one; for example
            // start 2 and end 5 give 4 characters.
            ApplyCharFormat(this.Spread.Workbook, selectionStart, selectionEnd - selectionStart + 1, newValue);
        }

        /// <summary>
        /// The validation and pickup list methods are no-ops, since this box has no such
        /// drop-downs.
        /// </summary>
        void IRichTextEditor.ShowDataValidationList(string dropListText)
        {
        }

        void IRichTextEditor.HideDataValidationList()
        {
        }

        void IRichTextEditor.ShowPickupList()
        {
        }

        void IRichTextEditor.HidePickupList()
        {
        }

        event EventHandler IRichTextEditor.SelectionChanged
        {
            add
            {
                SelectionChanged += value;
            }
            remove
            {
                SelectionChanged -= value;
            }
        }

        #endregion

        #endregion IRichTextEditor implementation


        #region Private

        /// <summary>
        /// Enumerates runs of uniform character formatting through the control's Text Object Model
        /// document. It owns raw COM pointers, which Dispose or the finalizer releases.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private sealed class RichTextRunReader : IDisposable
        {
            #region Field

            private IntPtr _editHandle;
            private IntPtr _docPtr;
            private IntPtr _comPtr;
            private ITextDocument _textDocument;

            #endregion Field

            #region Construct

            public RichTextRunReader(IntPtr handle)
            {
                _editHandle = handle;
            }

            #endregion Construct

            #region Property

            /// <summary>
            /// Obtained lazily and cached. Message 1084 is sent to the window and the returned
            /// object is queried for ITextDocument; any failure releases the raw pointers and
            /// yields null, so EnumerateRuns produces no runs.
            /// </summary>
            private ITextDocument TextDocumentPtr
            {
                get
                {
                    ITextDocument textDocument = this._textDocument;
                    if (textDocument == null)
                    {
                        try
                        {
                            HandleRef handleRef = new HandleRef(this, _editHandle);
                            object obj;
                            // A zero return from the message is treated as failure, and null is
                            // returned.
                            if (global::NativeMethods.SendMessage(handleRef, 1084, 0, out obj) != 0)
                            {
                                _comPtr = Marshal.GetIUnknownForObject(obj);
                                if (_comPtr != IntPtr.Zero)
                                {
                                    Guid iid = typeof(ITextDocument).GUID;
                                    try
                                    {
                                        // Both _comPtr and _docPtr remain held after success and
                                        // are released only by Cleanup.
                                        Marshal.QueryInterface(_comPtr, ref iid, out _docPtr);
                                        if (_docPtr != IntPtr.Zero)
                                        {
                                            textDocument = Marshal.GetObjectForIUnknown(_docPtr) as ITextDocument;
                                            if (textDocument != null)
                                            {
                                                _textDocument = textDocument;
                                                return textDocument;
                                            }
                                            else
                                            {
                                                Cleanup();
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        Cleanup();
                                    }
                                }
                            }
                        }
                        catch
                        {
                            Cleanup();
                        }
                    }
                    return textDocument;
                }
            }

            #endregion Property

            #region Method

            /// <summary>
            /// Each yielded key holds the run start and length, and the value holds the run text. A
            /// run is yielded only after the following position has been found to start another
            /// run. The last run is trimmed by one character, and none is yielded if that leaves
            /// only a CR.
            /// </summary>
            public IEnumerable<KeyValuePair<long, string>> EnumerateRuns()
            {
                ITextDocument textDocument = TextDocumentPtr;
                ITextRange range;
                if (textDocument != null)
                {
                    int pos = 0;
                    // Expand with tomCharFormat grows the collapsed range to the run of identical
                    // formatting around it and returns the new length; zero ends the walk at once.
                    range = textDocument.Range(0, 0);
                    var length = range.Expand(tomCharFormat);
                    while (length > 0)
                    {
                        string text = range.Text;

                        pos += length;
                        range = textDocument.Range(pos, pos);
                        // A collapsed range at pos that reports a different start, or that cannot
                        // expand, means the current run is the final one.
                        if (range.Start == pos)
                        {
                            int next = range.Expand(tomCharFormat);
                            if (next > 0)
                            {
                                // The yielded offset is pos - length because pos was already
                                // advanced past the run; for example a run of 4 at pos 6 is
                                // reported at offset 2.
                                yield return new KeyValuePair<long, string>((long)(pos - length) << 32 | (uint)length, text);
                                length = next;
                                continue;
                            }
                        }
                        // The final run has its last character removed; when that character is a
                        // CR and nothing is left, the document held no real text and nothing is
                        // yielded.
                        if (length > 0)
                        {
                            pos -= length;
                            length--; // remove trailing newline
                            if (text[length] == '\r' && length == 0)
                            {
                                yield break;
                            }
                            yield return new KeyValuePair<long, string>((long)pos << 32 | (uint)length, text.Substring(0, length));
                            break;
                        }
                        break;
                    }
                    range = null;
                }
            }

            /// <summary>
            /// Releases the QueryInterface result and the IUnknown pointer and zeroes them, so a
            /// repeated call from Dispose and the finalizer does nothing.
            /// </summary>
            private void Cleanup()
            {
                if (_docPtr != IntPtr.Zero)
                {
                    Marshal.Release(_docPtr);
                    _docPtr = IntPtr.Zero;
                }
                if (_comPtr != IntPtr.Zero)
                {
                    Marshal.Release(_comPtr);
                    _comPtr = IntPtr.Zero;
                }
            }

            #endregion Method

            #region Destruct

            ~RichTextRunReader()
            {
                Cleanup();
            }

            /// <summary>
            /// Releases the pointers right away and suppresses the finalizer, since nothing is left
            /// to clean.
            /// </summary>
            public void Dispose()
            {
                Cleanup();
                GC.SuppressFinalize(this);
            }

            #endregion Destruct
        }

        /// <summary>
        /// Dispatch interface for the Text Object Model document; Range is its only declared member
        /// and the only one used, by EnumerateRuns.
        /// </summary>
        [Guid("8CC497C0-A1DF-11ce-8098-00AA0047BE5D")]
        [ComImport]
        [SuppressUnmanagedCodeSecurity]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        private interface ITextDocument
        {
            ITextRange Range(int start, int end);
        }

        [Guid("8CC497C3-A1DF-11CE-8098-00AA0047BE5D")]
        [ComImport]
        [SuppressUnmanagedCodeSecurity]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        private interface ITextFont
        {
            bool CanChange();

            TriState Bold
            {
                get;
                set;
            }
            int ForeColor
            {
                get;
                set;
            }
            TriState Italic
            {
                get;
                set;
            }
            string Name
            {
                get;
                set;
            }
            TriState Outline
            {
                get;
                set;
            }
            TriState Shadow
            {
                get;
                set;
            }
            float Size
            {
                get;
                set;
            }
            TriState StrikeThrough
            {
                get;
                set;
            }
            TriState Subscript
            {
                get;
                set;
            }
            TriState Superscript
            {
                get;
                set;
            }
            UnderlineType Underline
            {
                get;
                set;
            }
            int Weight
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Text Object Model range. EnumerateRuns uses Start to check where a collapsed range
        /// landed, Expand to grow it over a formatting run, and Text to read the run.
        /// </summary>
        [Guid("8CC497C2-A1DF-11CE-8098-00AA0047BE5D")]
        [ComImport]
        [SuppressUnmanagedCodeSecurity]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        private interface ITextRange
        {
            int Start
            {
                get;
                set;
            }
            int End
            {
                get;
                set;
            }
            string Text
            {
                get;
            }
            ITextFont Font
            {
                get;
            }
            /// <summary>
            /// Returns the number of characters added when the range grows to cover the given unit.
            /// </summary>
            int Expand(int unit);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private enum UnderlineType : int
        {
            Undefined = -9999999,
            None = 0,
            Single = 1,
            Words = 2,
            Double = 3,
            Dotted = 4,
            Dash = 5,
            DashDot = 6,
            DashDotDot = 7,
            Wave = 8,
            Thick = 9,
            HairLine = 10,
            DoubleWave = 11,
            HeavyWave = 12,
            LongDash = 13,
            LongDashDot = 14,
            LongDashDotDot = 15,
            ThickDash = 16,
            ThickDashDot = 17,
            ThickDashDotDot = 18,
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private enum TriState : int
        {
            Undefined = -9999999,
            True = -1,
            False = 0,
        }

		/// <summary>
		/// Managed layout of the rich edit CHARFORMAT2 structure, passed by reference to
		/// EM_GETCHARFORMAT and EM_SETCHARFORMAT; field order and Pack = 4 must match the native
		/// layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
        internal sealed class CharFormat
        {
            /// <summary>
            /// Set to the marshaled size of this class, which the control uses to identify the
            /// structure version.
            /// </summary>
            public int ByteSize;
            public uint Mask;
            public uint Effects;
            public int Height;
            public int Offset;
            public int TextColor;
            public byte CharSetCode;
            public byte PitchAndFamily;
			/// <summary>
			/// Fixed 32-character face name buffer, marshaled inline.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] FaceBuffer;
            public short Weight2;
            public short Spacing;
            public int BackColor;
            public int Locale;
            public int Reserved;
            public short Style;
            public short Kerning;
            public byte UnderlineKind;
            public byte Animation;
            public byte RevisionAuthor;

            public CharFormat()
            {
                ByteSize = Marshal.SizeOf(typeof(CharFormat));
                FaceBuffer = new char[32];
            }

            /// <summary>
            /// Returns the characters before the first NUL, or the whole buffer when it has no
            /// terminator.
            /// </summary>
            public string FaceName
            {
                get
                {
                    int nullIndex = Array.IndexOf<char>(FaceBuffer, '\0');
                    if (nullIndex != -1)
                    {
                        return new string(FaceBuffer, 0, nullIndex);
                    }
                    return new string(FaceBuffer);
                }
            }
        }


		private const int WM_MOUSEWHEEL = 0x020A;
		private const int WM_PASTE = 0x0302;
		private const int EM_GETCHARFORMAT = 0x043A;//WM_USER + 58;
		private const int EM_PASTESPECIAL = 0x0440;//WM_USER + 64;
		private const int EM_SETCHARFORMAT = 0x0444;//WM_USER + 68;
		private const int EM_SETPARAFORMAT = 0x0447;//WM_USER + 71;

		/// <summary>
		/// Format target flags: SCF_DEFAULT addresses the default character format and
		/// SCF_SELECTION the current selection.
		/// </summary>
		private const int SCF_DEFAULT = 0;
		private const int SCF_SELECTION = 1;

		private const int WM_CONTEXTMENU = 0x007B;

		private const uint LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x00000800;

		/// <summary>
		/// Each CFM mask bit marks an attribute as valid, and most pair with a CFE effect bit of
		/// the same value.
		/// </summary>
		private const uint CFM_BOLD = 1U << 0;
        private const uint CFM_ITALIC = 1U << 1;
        private const uint CFM_UNDERLINE = 1U << 2;
        private const uint CFM_STRIKEOUT = 1U << 3;
        private const uint CFM_PROTECTED = 1U << 4;
        private const uint CFM_LINK = 1U << 5;
        private const uint CFM_SIZE = 0x80000000;
        private const uint CFM_COLOR = 0x40000000;
        private const uint CFM_FACE = 0x20000000;
		private const uint CFM_OFFSET = 0x10000000;
        private const uint CFM_CHARSET = 0x08000000;
        /// <summary>
        /// Combined mask covering both the subscript and superscript effect bits below.
        /// </summary>
        private const uint CFM_SUPERSCRIPT = 0x00030000;

		private const uint CFE_BOLD = 1U << 0;
        private const uint CFE_ITALIC = 1U << 1;
        private const uint CFE_UNDERLINE = 1U << 2;
        private const uint CFE_STRIKEOUT = 1U << 3;
        private const uint CFE_SUBSCRIPT = 0x00010000;
        private const uint CFE_SUPERSCRIPT = 0x00020000;
        /// <summary>
        /// Shares its value with CFM_COLOR; in Effects it means automatic text color instead of
        /// TextColor.
        /// </summary>
        private const uint CFE_AUTOCOLOR = 0x40000000;

        private const byte UNDERLINE_TYPE_NONE = 0;
        private const byte UNDERLINE_TYPE_NORMAL = 1;
        private const byte UNDERLINE_TYPE_DOUBLE = 3;

        /// <summary>
        /// Text Object Model unit that makes Expand cover a run of identical character formatting.
        /// </summary>
        private const int tomCharFormat = 13;

		/// <summary>
		/// Static handle of the loaded rich edit library, shared by every instance and never freed
		/// here.
		/// </summary>
		private static IntPtr _loadedMsftedit;
        private bool _transparent;
        /// <summary>
        /// When false, WndProc zeroes flagged mouse wheel messages.
        /// </summary>
        private bool _selectionBarWidthEnabled;
        /// <summary>
        /// Explicit owner spread; when null, the Spread property searches the parent chain.
        /// </summary>
        private protected RalraNo _spread;
        private bool _contextMenuInitialized;
        private Comment _comment;
        private string _cellText;
        private bool _requestContextMenu;
        private bool _fromContextMenu;
		/// <summary>
		/// CharFormat is marshaled in and out, so EM_GETCHARFORMAT can fill the same instance that
		/// was passed.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, [In, Out, MarshalAs(UnmanagedType.LPStruct)] CharFormat fmt);
		private protected const string FORMAT_CELL_CONTEXT_NAME = "FormatCells";
        #endregion Private
    }

}
