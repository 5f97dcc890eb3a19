/*
 * Hosts a RichTextBox-based editor for spreadsheet rich text and translates between the control's
 * character formatting and the spreadsheet Font and RichText model. LoadRichText writes text and
 * then each run's font through EM_SETCHARFORMAT. GetRichText reads runs back through the control's
 * text object model and reads each run's font through EM_GETCHARFORMAT. Both directions move the
 * selection temporarily and put the user's selection back afterwards. For each owning RalraNo, one
 * context menu is built on first need and offers cut, copy, paste and a Format Cells dialog.
 * WndProc raises FormatChanged after paste and character-format messages, and can suppress
 * Ctrl+wheel zoom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;

using GrapeCity.Spreadsheet;
using GrapeCity.Native;

namespace FarPoint.Win.Spread.Controls
{
	/// <summary>
	/// <see cref="System.Windows.Forms.RichTextBox" /> を拡張するコンポーネントです。
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class RichTextBoxEx : RichTextBox, IRichTextEditor
	{
		#region メッセージ
		/// <summary>
		/// MK_CONTROL is tested against the key-state bits that WM_MOUSEWHEEL carries in its
		/// wParam.
		/// </summary>
		private const int MK_CONTROL = 8;
		private const int WM_MOUSEWHEEL = 0x20A;
		#endregion

		/// <summary>
		/// nameof yields "FormatCells". The same string names the menu item when it is created,
		/// looks it up when a shared menu is reused, and selects the case in the click handler.
		/// </summary>
		private protected const string FORMAT_CELL_CONTEXT_NAME = nameof(FormatCells); // "FormatCells";

		#region CHARFORMAT2 の定数
		/// <summary>
		/// SCF_DEFAULT targets the control's default character format and SCF_SELECTION targets the
		/// current selection. The start value -2 chooses the default format in both the read and
		/// the write helper.
		/// </summary>
		private const int SCF_DEFAULT = 0;
		private const int SCF_SELECTION = 1;

		/// <summary>
		/// CFM_ bits go into CharFormat2.Mask and say which attributes are valid. When reading, a
		/// cleared bit means the selection mixes values for that attribute.
		/// </summary>
		private const uint CFM_BOLD = 1;
		private const uint CFM_ITALIC = 2;
		private const uint CFM_UNDERLINE = 4;
		private const uint CFM_STRIKEOUT = 8;
		private const uint CFM_PROTECTED = 0x10;
		private const uint CFM_LINK = 0x20;
		private const uint CFM_SIZE = 0x80000000;
		private const uint CFM_COLOR = 0x40000000;
		private const uint CFM_FACE = 0x20000000;
		private const uint CFM_OFFSET = 0x10000000;
		private const uint CFM_CHARSET = 0x08000000;
		/// <summary>
		/// Covers both the subscript and superscript bits, so it equals CFE_SUBSCRIPT |
		/// CFE_SUPERSCRIPT. One mask test, followed by a switch on the masked effects, tells the
		/// three states apart.
		/// </summary>
		private const uint CFM_SUBSCRIPT_SUPERSCRIPT = 0x00030000;

		/// <summary>
		/// CFE_ bits go into CharFormat2.Effects and give the on or off value of each attribute
		/// that the mask marks as valid.
		/// </summary>
		private const uint CFE_BOLD = 1;
		private const uint CFE_SUBSCRIPT = 0x00010000;
		private const uint CFE_SUPERSCRIPT = 0x00020000;
		private const uint CFE_ITALIC = 2;
		private const uint CFE_UNDERLINE = 4;
		private const uint CFE_STRIKEOUT = 8;
		private const uint CFE_AUTOCOLOR = 0x40000000;

		/// <summary>
		/// Values for the UnderlineType byte. Only none, single and double are mapped to and from
		/// the spreadsheet UnderlineStyle.
		/// </summary>
		private const int CFU_UNDERLINEDOUBLE = 3;
		private const int CFU_UNDERLINE = 1;
		private const int CFU_UNDERLINENONE = 0;
		#endregion

		#region フィールド
		/// <summary>
		/// Static, so the library is loaded once per process and every instance shares it. It stays
		/// zero until a load returns a handle, and CreateParams retries the load each time while it
		/// is zero.
		/// </summary>
		private static IntPtr g_richEdit50Version;
		/// <summary>
		/// Read by CreateParams, which adds the transparent extended style when this is set.
		/// </summary>
		private bool _isTransparent;
		/// <summary>
		/// When false, WndProc strips Ctrl+wheel messages. The default constructor passes true,
		/// which leaves Ctrl+wheel to the base control.
		/// </summary>
		private bool _maskingCrLf;
		/// <summary>
		/// Owner that was set explicitly. When this is null, Spread resolves the owner from the
		/// parent chain on every read.
		/// </summary>
		private protected RalraNo _spread;
		/// <summary>
		/// Set once a menu has been built or assigned. It stops GetContextMenuStripCore from
		/// building another one, even after an explicit null assignment.
		/// </summary>
		private bool _defaultContextMenuStrip;
		private Comment _commentEditing;
		private string _formatCellsText;
		private bool _defaultContextMenu;
		private bool _formatCellsMode;
		#endregion

		/// <summary>
		/// Creates a bordered, opaque editor with Ctrl+wheel left to the base control.
		/// </summary>
		public RichTextBoxEx()
			: this(false, false, true)
		{
		}

		#region RichEditControl のコンストラクタで割り当てるスタイルの組み合わせ
		internal RichTextBoxEx(bool borderless, bool transparent, bool maskingCrLf)
		{
			// WinForms rejects a transparent BackColor unless SupportsTransparentBackColor is set,
			// so that style must be in place before BackColor is assigned below.
			SetStyle((transparent) ? (ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor) : ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.StandardDoubleClick, false);

			AcceptsTab = true;
			DetectUrls = false;
			Margin = new Padding(0);

			RightToLeft = RightToLeft.No;

			if (transparent)
			{
				// The flag must be set before RecreateHandle. Otherwise the new handle would be
				// created from CreateParams without the transparent extended style.
				_isTransparent = true;
				BackColor = System.Drawing.Color.Transparent;
				RecreateHandle();
			}
			if (borderless)
			{
				// Removes both the border and the scroll bars, so text beyond the client area can
				// only be reached with the caret.
				BorderStyle = BorderStyle.None;
				ScrollBars = RichTextBoxScrollBars.None;
			}
			_maskingCrLf = maskingCrLf;
		}
		#endregion

		#region NativeMethods SendMessage
		/// <summary>
		/// Marshals CharFormat2 in and out, so EM_GETCHARFORMAT fills the same object that was
		/// passed in.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, [In, Out, MarshalAs(UnmanagedType.LPStruct)] CharFormat2 lParam);
		#endregion

		#region EditorBrowsable Spread
		/// <summary>
		/// この <see cref="RichTextBoxEx" /> を所有する <see cref="RalraNo" /> コントロールを取得又は設定します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RalraNo Spread
		{
			// Falls back to ResolveSpread on every read without caching the result, so the owner
			// can be null while the control has no RalraNo parent and no owning modeless form.
			get { return _spread ?? ResolveSpread(); }
			set { _spread = value; }
		}
		#endregion

		#region ContextMenuStrip
		/// <summary>
		/// Builds the default menu lazily, and only when ShowFormatMenu is on, no menu is assigned
		/// and no menu has been built yet. If no owner is found, the flag stays false so a later
		/// call can try again.
		/// </summary>
		ContextMenuStrip GetContextMenuStripCore()
		{
			ContextMenuStrip cms = base.ContextMenuStrip;
			if ((cms == null) && !_defaultContextMenuStrip && ShowFormatMenu)
			{
				RalraNo spread = Spread;
				if (spread != null)
				{
					_defaultContextMenuStrip = true;
					base.ContextMenuStrip = cms = BuildContextMenu(spread);
				}
			}
			return cms;
		}
		/// <summary>
		/// SubEdit で使用する <see cref="System.Windows.Forms.ContextMenuStrip" /> を取得又は設定します。
		/// </summary>
		public override ContextMenuStrip ContextMenuStrip
		{
			get { return GetContextMenuStripCore(); }
			set
			{
				// Setting the flag here keeps a deliberately assigned menu, or a null, from being
				// replaced by the built-in menu.
				base.ContextMenuStrip = value;
				_defaultContextMenuStrip = true;
			}
		}
		/// <summary>
		/// Keeps one menu per owner through a weak reference. A menu that is still alive is reused,
		/// and a new one is built only after the old one has been collected.
		/// </summary>
		private protected virtual ContextMenuStrip BuildContextMenu(RalraNo spread)
		{
			ContextMenuStrip cms;
			if (spread.EditorContextMenu != null && spread.EditorContextMenu.TryGetTarget(out cms))
			{
				ToolStripItemCollection items = cms.Items;
				// When reused, the menu is retitled for this editor, and every item after Format
				// Cells is hidden so only the editing items remain visible.
				ToolStripItem formatCellsItem = items[FORMAT_CELL_CONTEXT_NAME];
				formatCellsItem.Text = FormatCellsText ?? SpreadResources.ResourceStrings2.GetString("ContextMenu.FormatCells");
				for (int i = items.IndexOf(formatCellsItem) + 1, m = items.Count; i < m; i++)
				{
					items[i].Visible = false;
				}
				// Applies the owner's current skin renderer again, because the skin may have
				// changed since the menu was built.
				cms.Renderer = spread.ActiveSkin.ContextMenuRenderer;
			}
			else
			{
				cms = new ContextMenuStripEx();
				cms.Renderer = spread.ActiveSkin.ContextMenuRenderer;

				// Keeps only a weak reference, so the owner does not keep the menu alive on its
				// own.
				if (spread.EditorContextMenu == null)
					spread.EditorContextMenu = new WeakReference<ContextMenuStrip>(cms);
				else
					spread.EditorContextMenu.SetTarget(cms);

				Assembly assembly = typeof(SpreadChartContextMenuStrip).Assembly;
				// The current DPI scale factor, used to load icons that match the display scaling.
				float ch1 = DPIUtils.ScaleFactor;

				cms.Items.Add(new DropDownMenuItemEx(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Cut"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Cut.gif", ch1), null, "Cut"));
				cms.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Copy2"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Copy.gif", ch1), null, "Copy"));
				cms.Items.Add(new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartContextMenu.Paste"), DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.Chart.Paste.gif", ch1), null, "Paste"));
				cms.Items.Add(new ToolStripSeparator());
				// The item name, not its text, is what the click handler switches on, so the
				// localized or overridden caption can vary freely.
				cms.Items.Add(new ToolStripMenuItem(FormatCellsText ?? SpreadResources.ResourceStrings2.GetString("ContextMenu.FormatCells"), null, null, FORMAT_CELL_CONTEXT_NAME));
				// The handler is attached only when the menu is built, so a reused menu does not
				// receive duplicate subscriptions.
				cms.ItemClicked += QuickFeaturesContextMenuRichTextBox_ItemClicked;
			}
			return cms;
		}

		/// <summary>
		/// Works on the menu's SourceControl, not on this instance, because the shared menu can be
		/// opened from any editor of the same owner.
		/// </summary>
		void QuickFeaturesContextMenuRichTextBox_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			ContextMenuStrip cms = (ContextMenuStrip)sender;
			TextBoxBase rteAsTextBoxBase = cms.SourceControl as TextBoxBase;
			if (rteAsTextBoxBase != null)
			{
				switch (e.ClickedItem.Name)
				{
					case "Cut":
						rteAsTextBoxBase.Cut();
						break;
					case "Copy":
						rteAsTextBoxBase.Copy();
						break;
					case "Paste":
						rteAsTextBoxBase.Paste();
						break;
					case FORMAT_CELL_CONTEXT_NAME:
						ShowFormatCellsDialog(rteAsTextBoxBase);
						break;
				}

			}
		}

		/// <summary>
		/// Without a pending comment, it opens the general cell format dialog on the editor. With a
		/// pending comment, it opens the comment font tab and writes the chosen font to the
		/// selection only when the user presses OK.
		/// </summary>
		private protected virtual void ShowFormatCellsDialog(TextBoxBase target)
		{
			IRichTextEditor editor = target as IRichTextEditor;
			if (editor != null)
			{
				// Prefers the comment held by the editor that opened the menu, and falls back to
				// this instance's comment.
				Comment comment = target is RichTextBoxEx source ? source.PendingComment : PendingComment;
				if (comment == null)
				{
					FarPoint.Win.Spread.Dialogs.BuiltInDialogs.FormatCells(editor);
				}
				else
				{
					RichTextBoxEx editorEx = editor as RichTextBoxEx;
					// SuppressFormatting is held on while the modal dialog is open and turned off
					// after it closes.
					if (editorEx != null)
						editorEx.SuppressFormatting = true;
					using (FormatCells dlg = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateCommentFormatCells(comment, true, FormatCells.FormatCellsTab.Font))
					{
						if (dlg.ShowDialog(TopLevelControl) == System.Windows.Forms.DialogResult.OK)
						{
							editor.SelectionFont = dlg.StyleFormat.Font;
						}
					}
					if (editorEx != null)
						editorEx.SuppressFormatting = false;
				}
			}
		}
		#endregion

		#region OnParentChanged
		/// <summary>
		/// <para>親コントールの変更時に親の <see cref="RalraNo" /> のスキンをコンテキストメニューに反映します。</para>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// ContextMenuStrip
			ContextMenuStrip cms = base.ContextMenuStrip;
			// Reads the base property so that a parent change does not trigger lazy menu building.
			// It only restyles a menu that already exists, using the skin of the nearest RalraNo
			// ancestor.
			if (cms != null)
			{
				Control parent;
				for (parent = Parent; parent != null; parent = parent.Parent)
				{
					RalraNo spread = parent as RalraNo;
					if (spread != null)
					{
						cms.Renderer = spread.ActiveSkin.ContextMenuRenderer;
						break;
					}
				}
			}
		}
		#endregion

		#region RichEdit50

		/// <summary>
		/// コントロールの作成に必要な情報を取得します。
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				// Switches the window class to the newer rich edit class only when the base class
				// is not one already. The A or W variant is chosen from the system character size.
				CreateParams cp = base.CreateParams;
				if (cp.ClassName != "RICHEDIT50W" && cp.ClassName != "RICHEDIT50A")
				{
					if (g_richEdit50Version == IntPtr.Zero)
						g_richEdit50Version = NativeMethods2.LoadLibraryEx("MsftEdit.DLL", IntPtr.Zero, 0x800u); // LOAD_LIBRARY_SEARCH_SYSTEM32
					// If loading failed, the class from the base control is kept.
					if (g_richEdit50Version.ToInt64() >= 32)
						cp.ClassName = Marshal.SystemDefaultCharSize == 1 ? "RICHEDIT50A" : "RICHEDIT50W";
				}
				if (_isTransparent)
					cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT
				return cp;
			}
		}

		#endregion

		#region Text/Style

		#region Text(内部向け)

		#region GetSelectionFont
		Font IRichTextEditor.SelectionFont
		{
			// -1 reads the current selection. The setter uses the owner's Workbook to turn
			// spreadsheet colors into RGB values.
			get { return GetSelectionFont(this, -1, 0); }
			set { ApplySelectionFont2(Spread.Workbook, -1, -1, value); }
		}
		#endregion
		#region SelectedText
		string IRichTextEditor.SelectedText { get { return SelectedText; } set { SelectedText = value; } }
		#endregion
		#endregion

		#region IsDataValidationDroppedDown
		/// <summary>
		/// This editor has no data-validation or pickup lists, so these always report closed and
		/// the matching show and hide methods do nothing.
		/// </summary>
		bool IRichTextEditor.IsDataValidationDroppedDown { get { return false; } }
		#endregion

		#region IsPickupDroppedDown
		bool IRichTextEditor.IsPickupDroppedDown { get { return false; } }
		#endregion

		#region FormatChanged
		/// <summary>
		/// Private backing event for the explicit interface event. OnFormatChanged raises it after
		/// WndProc has handled a paste or format message.
		/// </summary>
		event EventHandler _formatChanged;

		event EventHandler IRichTextEditor.FormatChanged
		{
			add { _formatChanged += value; }
			remove { _formatChanged -= value; }
		}

		void OnFormatChanged()
		{
			_formatChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion
		#endregion// of テキストとスタイル

		#region ResolveSpread
		/// <summary>
		/// Checks only the direct parent for a RalraNo, then the owning spread of an enclosing
		/// ModelessFormBase. It returns null otherwise.
		/// </summary>
		internal RalraNo ResolveSpread()
		{
			Control parent = Parent;
			RalraNo spread = parent as RalraNo;
			if (spread != null)
				return spread;
			ModelessFormBase form = FindForm() as ModelessFormBase;
			if (form != null)
				return form.OwnerSpread;
			return null;
		}
		#endregion

		#region IsInputKey
		/// <summary>
		/// Returns false for Tab and Shift+Tab without Alt or Control, so those keys go to dialog
		/// navigation even though AcceptsTab is true. With Ctrl or Alt, the base decision applies.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			// Override IsInputKey to handle tab key
			if ((((int)keyData & 0xFFFF) == 9) && (((int)keyData & (int)(Keys.Alt | Keys.Control)) == 0))
			{
				return false;
			}
			return base.IsInputKey(keyData);
		}
		#endregion

		#region RichTextボックスからCommentの情報をもらう
		/// <summary>
		/// Comment being edited in this box. When it is non-null, the Format Cells item opens the
		/// comment font dialog and not the general one.
		/// </summary>
		internal Comment PendingComment
		{
			get { return _commentEditing; }
			set { _commentEditing = value; }
		}

		/// <summary>
		/// Overrides the Format Cells caption. When null, the localized resource string is used.
		/// </summary>
		internal string FormatCellsText
		{
			get { return _formatCellsText; }
			set { _formatCellsText = value; }
		}

		internal bool ShowFormatMenu
		{
			get { return _defaultContextMenu; }
			set { _defaultContextMenu = value; }
		}

		/// <summary>
		/// Held on while the comment font dialog is open.
		/// </summary>
		internal bool SuppressFormatting
		{
			get { return _formatCellsMode; }
			set { _formatCellsMode = value; }
		}
		#endregion

		#region Ctrl+Wheel, RightClick and format messages
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_MOUSEWHEEL:
					// Ctrl+ホイールによる拡大縮小を無効にする.
					if (!_maskingCrLf && ((m.WParam.ToInt64() & MK_CONTROL) == MK_CONTROL))
					{
						// Zeroing wParam clears both the wheel delta in the high word and the key
						// state, so the base control neither zooms nor scrolls.
						m.WParam = IntPtr.Zero;
						m.Result = IntPtr.Zero;
					}
					break;

				// Builds the menu before the base shows it, because the base handling of this
				// message looks up the menu that is in place at that moment.
				case 0x7B: // WM_CONTEXTMENU
					if (ShowFormatMenu)
						GetContextMenuStripCore();
					break;

				case 0x302: // WM_PASTE
				case 0x440: // EM_PASTESPECIAL
				case 0x444: // EM_SETCHARFORMAT
				case 0x447: // EM_SETPARAFORMAT
				case 0x4DF: // EM_SETFONTSIZE
					// The base handles the message first, so FormatChanged listeners see the
					// formatting that is already applied.
					base.WndProc(ref m);
					OnFormatChanged();
					return;
			}
			base.WndProc(ref m);
		}
		#endregion

		#region Replace RTF
		/// <summary>
		/// Sets the plain text first, then applies each run's font by selecting its range. For
		/// example, runs (0,3,bold) and (3,2,italic) give "abc" bold and "de" italic.
		/// </summary>
		internal void LoadRichText(Workbook book, RichText value)
		{
			Text = value.Text;

			int start = 0, length = 0;
			int count = value.RunCount;
			for (int i = 0; i < count; i++)
			{
				Font font;
				value.GetRun(i, out start, out length, out font);
				ApplySelectionFont2(book, start, length, font);
			}

			// After the loop, start and length still hold the last run's values, so start becomes
			// the end of the text the runs cover. With no runs, it stays 0.
			start += length;
			if (count > 0)
			{
				int textStart;
				// Reads the last run again. When it ends exactly at that end position, its font is
				// applied to an empty range there, and the method returns without moving the
				// caret.
				value.GetRun(count - 1, out textStart, out length, out var lastFont);
				if (textStart + length == start)
				{
					ApplySelectionFont2(book, start, 0, lastFont);
					return;
				}
			}
			// Otherwise the caret is placed at the computed end position.
			Select(start, 0);
		}
		#endregion

		#region 書式付プロパティをまとめて変更する
		/// <summary>
		/// start -2 reads the default format, -1 reads the current selection, and any other value
		/// temporarily selects start and length and then restores the user's selection. The result
		/// begins as an empty Font, and only attributes the control reports as uniform are set.
		/// </summary>
		private protected static Font GetSelectionFont(RichTextBox rtb, int start, int length)
		{
			CharFormat2 cf = new CharFormat2();
			if (start == -2)
			{
				SendMessage(rtb.Handle, 0x43A /* EM_GETCHARFORMAT */, SCF_DEFAULT, cf);
			}
			else
			{
				int tmpStart = rtb.SelectionStart;
				int tmpLength = rtb.SelectionLength;
				if (start != -1 && (start != tmpStart || length != tmpLength))
				{
					rtb.Select(start, length);
					SendMessage(rtb.Handle, 0x43A /* EM_GETCHARFORMAT */, SCF_SELECTION, cf);
					rtb.Select(tmpStart, tmpLength);
				}
				else
				{
					SendMessage(rtb.Handle, 0x43A /* EM_GETCHARFORMAT */, SCF_SELECTION, cf);
				}
			}
			// A cleared mask bit means the range mixes values, so that attribute stays unset in
			// the result.
			uint validMask = cf.Mask;
			uint effectMask = cf.Effects;
			var ret = GrapeCity.Spreadsheet.Font.Empty;
			if ((validMask & CFM_FACE) != 0)
			{
				ret.Name = cf.FaceName;
			}
			if ((validMask & CFM_BOLD) != 0)
			{
				ret.Bold = (effectMask & CFE_BOLD) != 0;
			}
			if ((validMask & CFM_ITALIC) != 0)
			{
				ret.Italic = (effectMask & CFE_ITALIC) != 0;
			}
			if ((validMask & CFM_STRIKEOUT) != 0)
			{
				ret.Strikethrough = (effectMask & CFE_STRIKEOUT) != 0;
			}
			if ((validMask & CFM_SIZE) != 0)
			{
				ret.Size = WindowsGraphics.ZoomFontSize(cf.Height, 0.05);
			}
			if ((validMask & CFM_COLOR) != 0)
			{
				// The control stores color as 0x00BBGGRR. It is swapped back to RGB and made
				// opaque, for example 0x00563412 becomes 0xFF123456.
				if ((effectMask & CFE_AUTOCOLOR) == 0)
					ret.Color = Color.FromArgb(RGBtoBGR(cf.TextColor) | unchecked((int)0xFF000000));
				else
					ret.Color = Color.Auto;
			}
			// If both effect bits are set, or neither is, the default case yields Baseline.
			if ((validMask & CFM_SUBSCRIPT_SUPERSCRIPT) != 0)
			{
				switch (effectMask & CFM_SUBSCRIPT_SUPERSCRIPT)
				{
					case CFE_SUBSCRIPT:
						ret.VerticalAlign = VerticalTextAlignment.Subscript;
						break;
					case CFE_SUPERSCRIPT:
						ret.VerticalAlign = VerticalTextAlignment.Superscript;
						break;
					default:
						ret.VerticalAlign = VerticalTextAlignment.Baseline;
						break;
				}
			}
			// If the underline bit is on, the type decides: none gives None, double gives Double,
			// and every other type, such as dotted, is reported as Single.
			if ((validMask & CFM_UNDERLINE) != 0)
			{
				if ((effectMask & CFE_UNDERLINE) != 0)
				{
					switch (cf.UnderlineType)
					{
						case CFU_UNDERLINENONE:
							ret.Underline = UnderlineStyle.None;
							break;
						case CFU_UNDERLINEDOUBLE:
							ret.Underline = UnderlineStyle.Double;
							break;
						default:
							ret.Underline = UnderlineStyle.Single;
							break;
					}
				}
				else
				{
					ret.Underline = UnderlineStyle.None;
				}
			}
			return ret;
		}

		/// <summary>
		/// Applies only the attributes that setTarget has set, to the range chosen by start as in
		/// GetSelectionFont. For example, a Font with only Bold true sends mask CFM_BOLD with
		/// effect CFE_BOLD and leaves face, size and color alone.
		/// </summary>
		private protected void ApplySelectionFont2(Workbook book, int start, int length, Font setTarget)
		{
			int tmpStart, tmpLength;
			bool restore = start != -2;
			int wParam;
			if (restore)
			{
				tmpStart = SelectionStart;
				tmpLength = SelectionLength;
				if (start != -1)
					Select(start, length);
				wParam = SCF_SELECTION;
			}
			else
			{
				tmpStart = tmpLength = 0;
				wParam = SCF_DEFAULT;
			}

			CharFormat2 cf = new CharFormat2();
			uint validMask = 0;
			uint effectMask = 0;
			// Baseline sets the mask but no effect bit, so it clears any subscript or superscript.
			if (setTarget.IsSet(FontAttributes.VerticalAlign))
			{
				validMask |= CFM_SUBSCRIPT_SUPERSCRIPT;
				switch (setTarget.VerticalAlign)
				{
					case VerticalTextAlignment.Superscript:
						effectMask |= CFE_SUPERSCRIPT;
						break;
					case VerticalTextAlignment.Subscript:
						effectMask |= CFE_SUBSCRIPT;
						break;
				}
			}
			// None sets the mask without the effect bit, which removes underlining.
			// DoubleAccounting has no equivalent in the control and is written as double.
			if (setTarget.IsSet(FontAttributes.Underline))
			{
				validMask |= CFM_UNDERLINE;
				var u = setTarget.Underline;
				switch (u)
				{
					case UnderlineStyle.None:
						break;
					case UnderlineStyle.Double:
					case UnderlineStyle.DoubleAccounting:
						effectMask |= CFE_UNDERLINE;
						cf.UnderlineType = CFU_UNDERLINEDOUBLE;
						break;
					default:
						effectMask |= CFE_UNDERLINE;
						cf.UnderlineType = CFU_UNDERLINE;
						break;
				}
			}
			if (setTarget.IsSet(FontAttributes.Name))
			{
				validMask |= CFM_FACE;
				string name = setTarget.Name;
				// Copies the name into the fixed 32-character buffer. The remaining zero
				// characters end the string.
				name.CopyTo(0, cf.FaceNameChars, 0, name.Length);
			}
			if (setTarget.IsSet(FontAttributes.Size))
			{
				validMask |= CFM_SIZE;
				// The control's height field is in twips, and one point equals 20 twips. For
				// example, 11 pt becomes 11 / 72 × 1440 = 220, and midpoint values round away from
				// zero.
				cf.Height = (int)Math.Round(setTarget.Size / 72d * 1440d, MidpointRounding.AwayFromZero);
			}
			if (setTarget.IsSet(FontAttributes.Bold))
			{
				validMask |= CFM_BOLD;
				if (setTarget.Bold)
				{
					effectMask |= CFE_BOLD;
				}
				else
				{
					effectMask &= ~CFE_BOLD;
				}
			}
			if (setTarget.IsSet(FontAttributes.Italic))
			{
				validMask |= CFM_ITALIC;
				if (setTarget.Italic)
				{
					effectMask |= CFE_ITALIC;
				}
				else
				{
					effectMask &= ~CFE_ITALIC;
				}
			}
			if (setTarget.IsSet(FontAttributes.Strikethrough))
			{
				validMask |= CFM_STRIKEOUT;
				if (setTarget.Strikethrough)
				{
					effectMask |= CFE_STRIKEOUT;
				}
				else
				{
					effectMask &= ~CFE_STRIKEOUT;
				}
			}
			// An empty color leaves the color untouched. Automatic color sets only the effect bit,
			// and any other color is resolved through the workbook's color manager and stored as
			// BGR.
			if (setTarget.IsSet(FontAttributes.Color))
			{
				var col = setTarget.Color;
				if (!col.IsEmpty())
				{
					validMask |= CFM_COLOR;
					if (col.IsAutoColor())
					{
						effectMask |= CFE_AUTOCOLOR;
					}
					else
					{
						int rgb = book.WorkbookSet.ColorManager.ToArgbColor(book, col).ToArgb();
						cf.TextColor = RGBtoBGR(rgb);
					}
				}
			}

			cf.Mask = validMask;
			cf.Effects = effectMask;
			// A single message applies every attribute together, and the original selection is
			// restored afterwards unless the default format was the target.
			SendMessage(this.Handle, 0x444 /* EM_SETCHARFORMAT */, wParam, cf);
			if (restore)
				Select(tmpStart, tmpLength);
		}

		/// <summary>
		/// Swaps the low and high bytes and drops any alpha. For example, 0x123456 becomes
		/// 0x563412, and the same call converts in both directions.
		/// </summary>
		private static int RGBtoBGR(int n) => (((n & 0xff) << 16) | (n & 0xff00) | ((n >> 16) & 0xff));

		/// <summary>
		/// Turns CRLF and lone CR into LF, for example "a\r\nb\rc" becomes "a\nb\nc". A null or
		/// empty input returns null.
		/// </summary>
		private protected static string NormalizeNewlines(string value)
		{
			if (!string.IsNullOrEmpty(value))
				return value.Replace("\r\n", "\n").Replace('\r', '\n');
			return null;
		}

		#region Mode of converting a text
		/// <summary>
		/// Each run's font is read by selecting that run, which changes the selection while it
		/// runs. skipGetFont avoids this by pairing every run with an empty Font.
		/// </summary>
		internal static RichText GetRichText(RichTextBox rtb, bool skipGetFont = false)
		{
			RichText ret = new RichText(null);
			using (TextRunReader text = new TextRunReader(rtb.Handle))
			{
				foreach (var kv in text.EnumerateRuns())
				{
					var loc = kv.Key;
					// Unpacks the key written by EnumerateRuns. For example, (5 << 32) | 3 gives
					// start 5 and length 3.
					int start = (int)(loc >> 32), length = (int)loc;
					var font = skipGetFont ? GrapeCity.Spreadsheet.Font.Empty : GetSelectionFont(rtb, start, length);
					ret.Append(NormalizeNewlines(kv.Value), font);
				}
			}
			return ret;
		}
		#endregion

		/// <summary>
		/// end is inclusive, so start 2 and end 4 give length 3. An empty font changes nothing.
		/// </summary>
		void IRichTextEditor.ApplyFont(Font value, int start, int end)
		{
			if (value.IsEmpty())
				return;
			if (value.IsSet(FontAttributes.Name))
			{
				string name = value.Name;
				// A face name that is not installed resolves to a different family, so a name
				// mismatch switches the font to its fallback before it is applied.
				using (var font = new System.Drawing.Font(name, 1, System.Drawing.GraphicsUnit.Pixel))
				{
					if (string.Compare(font.Name, name, StringComparison.InvariantCultureIgnoreCase) != 0)
						value = value.Fallback();
				}
			}
			ApplySelectionFont2(Spread.Workbook, start, end - start + 1, value);
		}

		void IRichTextEditor.ShowDataValidationList(string value)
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

		#region SelectionChanged
		/// <summary>
		/// Forwards to the control's own SelectionChanged event.
		/// </summary>
		event EventHandler IRichTextEditor.SelectionChanged
		{
			add { SelectionChanged += value; }
			remove { SelectionChanged -= value; }
		}
		#endregion
		#endregion

		#region UnmanagedCode

		#region EM_SETCHARFORMAT
		/// <summary>
		/// Sequential layout with packing 4 and Unicode characters, following the Win32
		/// CHARFORMAT2W structure that the EM_ messages exchange.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
		internal sealed class CharFormat2
		{
			public int CbSize;
			public uint Mask;
			public uint Effects;
			public int Height;
			public int Offset;
			public int TextColor;
			public byte PitchAndFamily;
			public byte CharacterSet;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public char[] FaceNameChars;

			public short Weight2;
			public short Spacing;
			public int BackColor; // Color.ToArgb() の順とは異なる.
			public int Lcid;
			public int Reserved;
			public short Style;
			public short Kerning;
			public byte UnderlineType;
			public byte Animation;
			public byte RevAuthor;

			public CharFormat2()
			{
				// cbSize is set from the marshaled size, and the control uses it to tell which
				// structure version it received.
				CbSize = Marshal.SizeOf(typeof(CharFormat2));
				FaceNameChars = new char[32];
			}
			public string FaceName
			{
				get
				{
					// Returns the characters up to the first null. When there is no null, it
					// returns all 32.
					int index = Array.IndexOf(FaceNameChars, '\0');
					if (index != -1)
						return new string(FaceNameChars, 0, index);
					return new string(FaceNameChars);
				}
			}
		}
		#endregion

		#region TextRunReader
		/// <summary>
		/// Holds raw COM pointers to the control's text document. Dispose or the finalizer releases
		/// them, so callers wrap it in using.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private sealed class TextRunReader : IDisposable
		{
			private IntPtr _handle;
			private IntPtr _documentPtr;
			private IntPtr _unknown;
			private ITextDocument _document;

			public TextRunReader(IntPtr handle)
			{
				_handle = handle;
			}

			/// <summary>
			/// Resolved on first access through EM_GETOLEINTERFACE and QueryInterface for
			/// ITextDocument. Any failure releases the pointers and returns null, which makes
			/// EnumerateRuns yield nothing.
			/// </summary>
			private ITextDocument Document
			{
				get
				{
					ITextDocument document = _document;
					if (document == null)
					{
						try
						{
							object oleInterface;
							if (NativeMethods2.SendMessage(new HandleRef(this, _handle), 0x43C /* EM_GETOLEINTERFACE */, 0, out oleInterface) != 0)
							{
								// Both the IUnknown pointer and the queried pointer are stored so
								// that ReleaseInterfaces can release each of them exactly once.
								_unknown = Marshal.GetIUnknownForObject(oleInterface);
								if (_unknown != IntPtr.Zero)
								{
									Guid iid = typeof(ITextDocument).GUID;
									try
									{
										Marshal.QueryInterface(_unknown, ref iid, out _documentPtr);
										if (_documentPtr != IntPtr.Zero)
										{
											document = Marshal.GetObjectForIUnknown(_documentPtr) as ITextDocument;
											if (document != null)
												_document = document;
											else
												ReleaseInterfaces();
										}
									}
									catch
									{
										ReleaseInterfaces();
									}
								}
							}
						}
						catch
						{
							ReleaseInterfaces();
						}
					}
					return document;
				}
			}

			/// <summary>
			/// Walks ranges of uniform character formatting from position 0 and yields (start
			/// &lt;&lt; 32 | length, text) for each.
			/// </summary>
			public IEnumerable<KeyValuePair<long, string>> EnumerateRuns()
			{
				const int tomCharFormat = 13;

				ITextDocument document = Document;
				if (document == null)
					yield break;
				int position = 0;
				// An empty range at 0, expanded by character format, covers the first run. A
				// non-positive length means there are no runs.
				ITextRange range = document.Range(0, 0);
				int length = range.Expand(tomCharFormat);
				if (length <= 0)
					yield break;
				while (true)
				{
					string text = range.Text;
					position += length;
					range = document.Range(position, position);
					// A run is yielded as soon as a further run is found after it. When the next
					// range does not start at the expected position, or does not expand, the
					// current run is the last one.
					if (range.Start == position)
					{
						int nextLength = range.Expand(tomCharFormat);
						if (nextLength > 0)
						{
							yield return new KeyValuePair<long, string>(((long)(position - length) << 32) | (uint)length, text);
							length = nextLength;
							continue;
						}
					}
					// 最後の書式範囲は末尾の段落記号を除く.
					position -= length;
					length--;
					// If the last run is only the final paragraph mark, nothing is yielded.
					// Otherwise the run is yielded without that mark, for example "ab\r" becomes
					// "ab".
					if (text[length] == '\r' && length == 0)
						yield break;
					yield return new KeyValuePair<long, string>(((long)position << 32) | (uint)length, text.Substring(0, length));
					yield break;
				}
			}

			/// <summary>
			/// Zeroes each pointer after releasing it, so calling this again from Dispose and then
			/// the finalizer does not release twice.
			/// </summary>
			private void ReleaseInterfaces()
			{
				if (_documentPtr != IntPtr.Zero)
				{
					Marshal.Release(_documentPtr);
					_documentPtr = IntPtr.Zero;
				}
				if (_unknown != IntPtr.Zero)
				{
					Marshal.Release(_unknown);
					_unknown = IntPtr.Zero;
				}
			}

			~TextRunReader()
			{
				ReleaseInterfaces();
			}

			/// <summary>
			/// SuppressFinalize skips the finalizer once the pointers are already released.
			/// </summary>
			public void Dispose()
			{
				ReleaseInterfaces();
				GC.SuppressFinalize(this);
			}
		}
		#endregion

		#region EM_GETOLEINTERFACE
		/// <summary>
		/// These are dispatch interfaces, so members are called by name through IDispatch, and only
		/// the members listed here are available.
		/// </summary>
		[ComImport, EditorBrowsable(EditorBrowsableState.Never), Guid("8CC497C0-A1DF-11ce-8098-00AA0047BE5D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), SuppressUnmanagedCodeSecurity]
		private interface ITextDocument
		{
			ITextRange Range(int start, int end);
		}
		[ComImport, EditorBrowsable(EditorBrowsableState.Never), Guid("8CC497C2-A1DF-11CE-8098-00AA0047BE5D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), SuppressUnmanagedCodeSecurity]
		private interface ITextRange
		{
			int Start { get; set; }
			int End { get; set; }
			string Text { get; }
			ITextFont Font { get; }
			int Expand(int unit);
		}
		[ComImport, EditorBrowsable(EditorBrowsableState.Never), Guid("8CC497C3-A1DF-11CE-8098-00AA0047BE5D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), SuppressUnmanagedCodeSecurity]
		private interface ITextFont
		{
			bool CanChange();
			TextTriState Bold { get; set; }
			int ForeColor { get; set; }
			TextTriState Italic { get; set; }
			string Name { get; set; }
			TextTriState Outline { get; set; }
			TextTriState Shadow { get; set; }
			float Size { get; set; }
			TextTriState StrikeThrough { get; set; }
			TextTriState Subscript { get; set; }
			TextTriState Superscript { get; set; }
			TextUnderlineType Underline { get; set; }
			int Weight { get; set; }
		}
		/// <summary>
		/// None is 0, and the members after it count upward, so Single2 is 1 and Double is 3.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private enum TextUnderlineType
		{
			Undefined = -9999999,
			None = 0,
			Single2,
			Words,
			Double,
			Dotted,
			Dash,
			DashDot,
			DashDotDot,
			Wave,
			Thick,
			HairLine,
			DoubleWave,
			HeavyWave,
			LongDash,
			ThickDash,
			ThickDashDot,
			ThickDashDotDot,
			ThickDotted,
			ThickLongDash,
		}
		/// <summary>
		/// True is -1, and False follows it as 0.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private enum TextTriState
		{
			Undefined = -9999999,
			True = -1,
			False,
		}
		#endregion

		#endregion // of UnmanagedCode
	}
}
