/*
 * Handles column-sort, filter and data-column events, layout suspension, clipboard watching, reuse
 * of editor controls, Windows messages and PDF printing for the RalraNo control. Each public event
 * keeps its handlers in a private delegate field, and an internal Raise method builds the
 * arguments and calls the virtual On method. Many members pass their work to spreadView, the inner
 * view whose state the layout, IME and context menu code all share. HandlePrintPage is called once
 * per page by a PDF exporter and keeps its position between calls in fields such as
 * printSheetIndex, hoverIndex and CurrentPrintPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// スプレッドの中核となるコンポーネントです。
	/// </summary>
	public partial class RalraNo : 
		System.Windows.Forms.Control, 
		ISerializeSupport, 
		ISerializeSettings, 
		ISerializeStyles, 
		ISerializeData, 
		ISerializePresentation2, 
		ISerializePresentation, 
		IInternalCommunication, 
		ISupportInitialize,
        ISerializeSupport3, 
		ISerializeStyles2, 
		ISerializeDrawing, 
		IWindowlessChildSupport, 
		FarPoint.Win.Spread.DrawingSpace.IHostChildControls, 
		FarPoint.Win.Touch.IManipulationEvents,
		FarPoint.Win.Touch.ITouchEvents,
		ITouchStatusProvider,
		ISheetViewInitializer,
		ICustomTypeDescriptor
	{
		/// <summary>
		/// Handlers run before the formula text box is resynced. The resync happens only when the
		/// sorted sheet is the active sheet, no formula is being held and a formula box exists. The
		/// active row and the sorted column are both converted from view indexes to model indexes
		/// first.
		/// </summary>
		internal void RaiseAutoSortedColumn(SheetView sheet, int column, bool ascending, bool showIndicator)
		{
			AutoSortedColumnEventArgs e = new AutoSortedColumnEventArgs(sheet, column, ascending, showIndicator);
			OnAutoSortedColumn(e);
			if (ActiveSheet == sheet && !spreadView.IsFormulaHolding && spreadView.FormulaTextBox != null)
			{
				spreadView.SyncFormulaTextBox(sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex), sheet.GetModelColumnFromViewColumn(column), true);
			}
		}

		/// <summary>
		/// フィルタを実行しようとした時に発生します。
		/// </summary>
		[FpDescription("RalraNo.AutoFilteringColumn")]
		public event AutoFilteringColumnEventHandler AutoFilteringColumn
		{
			add { autoFilteringHandler += value; }
			remove { autoFilteringHandler -= value; }
		}

		protected virtual void OnAutoFilteringColumn(AutoFilteringColumnEventArgs e)
		{
			// With no subscribers the delegate field is null, and this check keeps the call from
			// throwing.
			if (autoFilteringHandler != null)
			{
				autoFilteringHandler(this, e);
			}
		}

		/// <summary>
		/// Returns whatever Cancel holds after all handlers have run, so a true result tells the
		/// caller that a handler asked to stop the filter.
		/// </summary>
		internal bool RaiseAutoFilteringColumn(SheetView sheet, int column, string filterString)
		{
			AutoFilteringColumnEventArgs e = new AutoFilteringColumnEventArgs(sheet, column, filterString);
			OnAutoFilteringColumn(e);
			return e.Cancel;
		}

		/// <summary>
		/// フィルタを実行した時に発生します。
		/// </summary>
		[FpDescription("RalraNo.AutoFilteredColumn")]
		public event AutoFilteredColumnEventHandler AutoFilteredColumn
		{
			add { autoFilteredHandler += value; }
			remove { autoFilteredHandler -= value; }
		}

		protected virtual void OnAutoFilteredColumn(AutoFilteredColumnEventArgs e)
		{
			if (autoFilteredHandler != null)
			{
				autoFilteredHandler(this, e);
			}
		}

		internal void RaiseAutoFilteredColumn(SheetView sheet, int column, string filterString)
		{
			AutoFilteredColumnEventArgs e = new AutoFilteredColumnEventArgs(sheet, column, filterString);
			OnAutoFilteredColumn(e);
		}

		[FpDescription("RalraNo.DataColumnConfigure")]
		public event DataColumnConfigureEventHandler DataColumnConfigure
		{
			add { dataColumnConfigureHandler += value; }
			remove { dataColumnConfigureHandler -= value; }
		}

		protected virtual void OnDataColumnConfigure(DataColumnConfigureEventArgs e)
		{
			if (dataColumnConfigureHandler != null)
			{
				dataColumnConfigureHandler(this, e);
			}
		}

		internal void RaiseDataColumnConfigure(SheetView sheet, int column)
		{
			DataColumnConfigureEventArgs e = new DataColumnConfigureEventArgs(sheet, column);
			OnDataColumnConfigure(e);
		}

		[Browsable(false)]
		public bool IsLayoutSuspended
		{
			// Reads spreadView's flag, not the base Control's own suspend state.
			get { return spreadView.LayoutSuspended; }
		}

		/// <summary>
		/// Because this hides the base method with new, a call made through a plain Control
		/// reference skips spreadView's flag. The view flag is set before the base layout is
		/// suspended.
		/// </summary>
		public new void SuspendLayout()
		{
			spreadView.LayoutSuspended = true;
			base.SuspendLayout();
		}

		public new void PerformLayout()
		{
			// All view layouts are reset, with false, before the base layout pass runs.
			spreadView.ResetAllLayouts(false);
			base.PerformLayout();
		}

		public new void PerformLayout(System.Windows.Forms.Control affectedControl, string affectedProperty)
		{
			// Unlike the parameterless overload, this one only forwards to the base and does not
			// reset the view layouts.
			base.PerformLayout(affectedControl, affectedProperty);
		}

		public new void ResumeLayout()
		{
			ResumeLayout(true);
		}

		public new void ResumeLayout(bool performLayout)
		{
			try
			{
				// resumingLayout stays true for the whole body and is cleared in finally even if a
				// step throws. The view's suspension is always reset, but layouts and the formula
				// box are refreshed only when performLayout is true and LayoutDeferred is false.
				resumingLayout = true;
				spreadView.ResetLayoutSuspension();
				if (performLayout && !LayoutDeferred)
				{
					spreadView.ResetAllLayouts(false);
				}
				base.ResumeLayout(performLayout);
				if (performLayout && !LayoutDeferred && spreadView.FormulaTextBox != null)
				{
					spreadView.UpdateFormulaTextBox(false);
				}
			}
			finally
			{
				resumingLayout = false;
			}
		}

		internal void EnsureClipboardNotifier()
		{
			// Creates the notifier at most once, and only on an STA thread; on other threads no
			// notifier exists and HandleClipboardEvent is never wired. Reading base.Handle creates
			// the window handle if it does not exist yet. The handle is assigned and Install is
			// called before the event is subscribed.
			if (clipboardNotifier == null && System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
			{
				clipboardNotifier = new ClipboardChangeNotifier();
				clipboardNotifier.AssignHandle(base.Handle);
				clipboardNotifier.Install();
				clipboardNotifier.ClipboardChanged += new EventHandler(HandleClipboardEvent);
			}
		}

		internal void ReleaseClipboardNotifier(bool keepIfSubscribed = false)
		{
			// With keepIfSubscribed the notifier stays while SpreadWorkbookFactory is set, which
			// is the same condition under which OnHandleCreated creates it.
			if (keepIfSubscribed && SpreadWorkbookFactory != null)
			{
				return;
			}
			if (clipboardNotifier != null)
			{
				// A new delegate for the same instance method compares equal to the one added, so
				// this removes the earlier subscription. The field is nulled afterwards so that
				// EnsureClipboardNotifier can build a fresh notifier later.
				clipboardNotifier.ClipboardChanged -= new EventHandler(HandleClipboardEvent);
				clipboardNotifier.Dispose();
				clipboardNotifier = null;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (SpreadWorkbookFactory != null)
			{
				EnsureClipboardNotifier();
			}
			// This calls ResumeLayout(true), so the view layouts are rebuilt once a window exists.
			ResumeLayout();
			spreadView.SetAutoImeMode();
		}

		protected override bool ScaleChildren
		{
			// Returning false stops WinForms from scaling child controls along with this control.
			get { return false; }
		}

		internal void RaiseLostFocus()
		{
			OnLostFocus(EventArgs.Empty);
		}

		internal System.Windows.Forms.Control GetReusedEditor(FarPoint.Win.Spread.CellType.IReuseEditorControl editor)
		{
			if (childControls == null)
			{
				return null;
			}
			// Editors are keyed by their runtime type, so all editor instances of one type share
			// one cached control.
			Type key = editor.GetType();
			if (childControls.Contains(key))
			{
				return (System.Windows.Forms.Control)childControls[key];
			}
			return null;
		}

		internal void AddReusedEditor(FarPoint.Win.Spread.CellType.IReuseEditorControl editor, System.Windows.Forms.Control control)
		{
			if (childControls == null)
			{
				childControls = new System.Collections.Hashtable();
			}
			Type key = editor.GetType();
			// Hashtable.Add throws if a control is already stored for this type, so a cached entry
			// must be removed before another is added.
			childControls.Add(key, control);
		}

		internal void RemoveReusedEditor(FarPoint.Win.Spread.CellType.IReuseEditorControl editor)
		{
			if (childControls != null)
			{
				Type key = editor.GetType();
				// Removing a type that is not cached does nothing.
				childControls.Remove(key);
			}
		}

		[TypeConverter(typeof(FarPoint.Win.FpImageConverter))]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public override System.Drawing.Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set
			{
				// A Metafile is replaced by a bitmap copy before it is stored; any other image, or
				// null, is stored as given.
				if (value is System.Drawing.Imaging.Metafile)
				{
					value = FarPoint.Win.Spread.CellType.ButtonCellType.CopyImageToBitmap(value);
				}
				base.BackgroundImage = value;
			}
		}

		private void OnTouchDeviceChanged(object sender, EventArgs e)
		{
			// The flag is true only when the tracker reports a touch device; any other device type
			// clears it.
			IsEditFormulaActive = mouseTapStylusTracker.DeviceType == FarPoint.Win.Touch.MessageDeviceType.Touch;
		}

		public override bool PreProcessMessage(ref Message msg)
		{
			// WM_CHAR
			if (msg.Msg == 258 && !IsInputChar((char)(int)msg.WParam))
			{
				// A character that IsInputChar rejects turns off the view's key suppression before
				// normal preprocessing.
				spreadView.IsSuppressingKeys = false;
			}
			return base.PreProcessMessage(ref msg);
		}

		protected override void WndProc(ref Message m)
		{
			// Cleared on every message; only message 646 in the IME group below sets it again.
			contextMenuKeyPressed = false;
			SheetView sheet = ActiveSheet;
			// The touch processor sees the message first, but only when there is no active sheet
			// or the active sheet is a worksheet. If it handles the message, everything else here
			// is skipped, including base.WndProc.
			if ((sheet == null || sheet.IsWorksheet) && touchProcessor != null && touchProcessor.PreProcessWndProc(ref m))
			{
				return;
			}
			try
			{
				switch (m.Msg)
				{
					// WM_INPUTLANGCHANGE
					case 81:
						// Restores the saved sentence mode only when the handle exists, the
						// control has focus, a mode was saved and the input language is Japanese.
						// The saved mode is cleared only when the effective IME mode is not
						// Disable, so it is kept for a later language change.
						if (base.IsHandleCreated && Focused && imeSentenceSaved != ImeSentenceMode.NoControl && "jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
						{
							System.Windows.Forms.ImeMode mode = base.ImeModeBase;
							CurrentSentenceMode = imeSentenceSaved;
							if (mode != System.Windows.Forms.ImeMode.NoControl && mode != System.Windows.Forms.ImeMode.Inherit && mode != System.Windows.Forms.ImeMode.Disable)
							{
								base.ImeModeBase = mode;
							}
							if (GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable)
							{
								imeSentenceSaved = ImeSentenceMode.NoControl;
							}
						}
						spreadView.SetAutoImeMode();
						break;
					// WM_GESTURENOTIFY
					case 282:
						if (global::WindowsVersionChecks.IsWindows8OrLater)
						{
							global::NativeMethods2.NativeWindowInfo info = (global::NativeMethods2.NativeWindowInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(m.LParam, typeof(global::NativeMethods2.NativeWindowInfo));
							global::NativeMethods2.NativeEntry[] entries = new global::NativeMethods2.NativeEntry[1];
							entries[0].Id = 0u;
							entries[0].Want = 0u;
							// A single entry is sent with Id and Want at 0, and Block at 1 only
							// when the structure's Target is this control's own handle.
							entries[0].Block = info.Target == base.Handle ? 1u : 0u;
							global::NativeMethods2.SetGestureConfig(base.Handle, 0u, (uint)entries.Length, entries, (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(global::NativeMethods2.NativeEntry)));
						}
						break;
					// WM_IME_STARTCOMPOSITION, WM_IME_ENDCOMPOSITION, WM_IME_COMPOSITION, WM_IME_CHAR
					case 269:
					case 270:
					case 271:
					case 646:
					{
						// While a touch strip exists, these messages get only default processing
						// and never reach base.WndProc.
						if (touchStrip != null)
						{
							base.DefWndProc(ref m);
							return;
						}
						System.Windows.Forms.Control editor = EditingControl;
						// When the editor has focus the message is posted to it instead of being
						// handled here. If the form's active control is some other control, the
						// target is replaced by the leaf control that GetActiveLeafControl
						// resolves from it.
						if (editor != null && editor.ContainsFocus)
						{
							Form form = editor.FindForm();
							if (form != null)
							{
								System.Windows.Forms.Control active = form.ActiveControl;
								if (active != null && active != editor)
								{
									editor = spreadView.GetActiveLeafControl(active);
								}
							}
							SpreadView.PostMessage(editor.Handle, (uint)m.Msg, (int)m.WParam, (int)m.LParam);
							return;
						}
						if (m.Msg == 646)
						{
							contextMenuKeyPressed = true;
						}
						break;
					}
					// WM_KEYDOWN
					case 256:
						// Bits 16 to 23 of LParam hold the scan code. For example, an LParam of
						// 0x001E0001 gives 30, which is not among IsImeBlockedKey's listed codes,
						// so that check passes. Editing also needs WParam 229, an IME that is not
						// Off for this handle, and the control not already in edit mode.
						if ((int)m.WParam == 229 && IsImeBlockedKey((int)m.LParam >> 16 & 255) && spreadImeHelper.GetImeMode(base.Handle) != System.Windows.Forms.ImeMode.Off && !EditMode)
						{
							SpreadView view = spreadView.GetActiveWorkbook();
							view.StartCellEditingCore(null, view.CanEditFormulaAtActiveCell(), ref m, null, false, false);
						}
						break;
					// WM_CONTEXTMENU
					case 123:
					{
						// While a modeless form is showing, no menu is built; the message gets
						// default processing and the form is activated.
						if (spreadView.IsModelessFormShowing)
						{
							m.Result = IntPtr.Zero;
							base.DefWndProc(ref m);
							spreadView.FindModelessForm(null)?.Activate();
							return;
						}
						// A chart element takes the message in every case; it is forwarded as a
						// mouse event only when the chart is not busy and fallback is allowed.
						if (windowlessElement != null && IsSpreadChart(windowlessElement))
						{
							if (!IsChartBusy(windowlessElement) && allowContextFallback)
							{
								ForwardChartMouseEvent(windowlessElement, null);
							}
							m.Result = IntPtr.Zero;
							return;
						}
						spreadView.CancelActiveOperations();
						bool hasHandlers = HasBeforeRightClickHandlers();
						ContextMenuStrip strip = ContextMenuStrip;
						// Menu building happens only when BeforeRightClick handlers exist or the
						// strip is a SpreadContextMenuStrip; otherwise the message goes on to
						// base.WndProc.
						if (hasHandlers || strip is SpreadContextMenuStrip)
						{
							ContextMenuStrip menu = strip;
							// The position comes from the current cursor rather than from LParam.
							System.Drawing.Point point = base.PointToClient(System.Windows.Forms.Control.MousePosition);
							MouseEventArgs args = new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 1, point.X, point.Y, 0);
							ContextMenuType menuType = spreadView.GetContextMenuType(point.X, point.Y);
							// When the hit test gives None, nothing is shown here and the message
							// falls through to the base.
							if (menuType != ContextMenuType.None)
							{
								if (strip is SpreadContextMenuStrip && !SpreadContextMenuStrip.HandleContextClick(this, menuType, args))
								{
									m.Result = IntPtr.Zero;
									return;
								}
								if (hasHandlers)
								{
									// Handlers may replace both the strip and the menu type; a
									// null strip or Cancel set to true suppresses the menu.
									BeforeRightClickEventArgs e = RaiseBeforeRightClick(this, args, strip, menuType);
									if (e != null)
									{
										menu = e.ContextMenuStrip;
										menuType = e.ContextMenuType;
										if (menu == null || e.Cancel)
										{
											m.Result = IntPtr.Zero;
											return;
										}
									}
								}
								SpreadContextMenuStrip spreadMenu = menu as SpreadContextMenuStrip;
								if (spreadMenu != null)
								{
									// Items are rebuilt when the menu is empty or was built for
									// another menu type. If the menu is still empty after that,
									// nothing is shown.
									if (spreadMenu.Items.Count == 0 || !spreadMenu.MatchesMenuState(menuType))
									{
										spreadMenu.GenerateMenuItems(this, menuType, false);
									}
									spreadMenu.UpdateMenuItemStates();
									if (spreadMenu.Items.Count == 0)
									{
										m.Result = IntPtr.Zero;
										return;
									}
								}
								if (menu != null)
								{
									spreadView.ShowContextMenuAt(menu, args);
									// Returning here keeps base.WndProc from handling the same
									// message again.
									m.Result = IntPtr.Zero;
									return;
								}
							}
						}
						break;
					}
					// WM_RBUTTONUP
					case 517:
						// Releasing the right button ends any selection in progress on the active
						// view.
						GetActiveSpreadView()?.StopActiveSelections();
						break;
					// WM_NOTIFYFORMAT
					case 85:
						// Selections stop when the control does not contain focus or does not hold
						// mouse capture.
						if (!base.ContainsFocus || !base.Capture)
						{
							GetActiveSpreadView()?.StopActiveSelections();
						}
						break;
					// WM_PARENTNOTIFY
					case 528:
						// WM_LBUTTONDOWN
						if (m.WParam.ToInt32() == 513)
						{
							// A left button press in a child control refreshes the split boxes of
							// the active workbook.
							spreadView.GetActiveWorkbook().UpdateSplitBoxes(true);
						}
						break;
					// WM_MOUSEACTIVATE
					case 33:
						if (!Focused)
						{
							// Records that the control was activated by a mouse click while it was
							// not focused.
							mouseActivated = true;
						}
						break;
					default:
						if (m.Msg == NativeMessages.KeyDown && AutoScrollWhenKeyboardShowing)
						{
							spreadView.GetActiveWorkbook().ActivateNoteUnderCursor();
						}
						break;
				}
				// Every branch that does not return ends here.
				base.WndProc(ref m);
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception ex)
			{
				// ObjectDisposedException is dropped without a trace. Any other exception is
				// wrapped in a new Exception with a resource message, and the original is kept as
				// the inner exception.
				throw new Exception(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ExceptionHandledInRalraNo.WndProc"), ex);
			}
		}

		private bool IsImeBlockedKey(int scanCode)
		{
			// Returns false for the seven listed scan codes and true for every other code.
			switch (scanCode)
			{
				case 41:
				case 58:
				case 112:
				case 121:
				case 123:
				case 241:
				case 242:
					return false;
				default:
					return true;
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// When BypassProtection is set, the edit mode and IME steps below are skipped.
			if (BypassProtection)
			{
				return;
			}
			// Permanent edit mode is entered again only when this control is the active control of
			// the top form, or of a form that is the top form's active control.
			if (base.Visible && spreadView.EditModePermanentInternal && base.TopLevelControl is Form)
			{
				Form topForm = (Form)base.TopLevelControl;
				Form innerForm = topForm.ActiveControl as Form;
				if (topForm.ActiveControl == this || innerForm != null && innerForm.ActiveControl == this)
				{
					EditMode = true;
				}
			}
			if (base.Visible)
			{
				// The IME is applied again only when ImeMode or the sentence mode holds an
				// explicit value.
				if (ImeMode != System.Windows.Forms.ImeMode.Inherit && ImeMode != System.Windows.Forms.ImeMode.NoControl || imeSentenceMode != ImeSentenceMode.NoControl && imeSentenceMode != ImeSentenceMode.Normal)
				{
					spreadView.SetAutoImeMode();
				}
			}
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			// A cancelled validation sets the view's cancelRequested flag and, in permanent edit
			// mode, turns edit mode back on.
			if (e.Cancel)
			{
				spreadView.cancelRequested = true;
				if (spreadView.EditModePermanentInternal)
				{
					spreadView.EditMode = true;
				}
			}
		}

		internal void RaiseValidating(CancelEventArgs e)
		{
			// Lets internal code raise the protected Validating and Validated paths.
			OnValidating(e);
		}

		internal void RaiseValidated(EventArgs e)
		{
			OnValidated(e);
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			// The drawing surface, if any, refreshes its layout after every client size change.
			FindDrawingSurface()?.RefreshLayout(false);
		}

		public bool StartInkNotation()
		{
			// The -1 pane indexes, a transparent back color and an alpha of 0 are passed through
			// as given. Only the four-argument overload checks the sheet and its size first.
			return spreadView.GetActiveWorkbook().ShowInkNotation(-1, -1, System.Drawing.Color.Transparent, 0);
		}

		public bool StartInkNotation(int rowPaneIndex, int columnPaneIndex)
		{
			return spreadView.GetActiveWorkbook().ShowInkNotation(rowPaneIndex, columnPaneIndex, System.Drawing.Color.Transparent, 0);
		}

		public bool StartInkNotation(System.Drawing.Color inkBackColor, int alphaBlend)
		{
			return spreadView.GetActiveWorkbook().ShowInkNotation(-1, -1, inkBackColor, alphaBlend);
		}

		public bool StartInkNotation(int rowPaneIndex, int columnPaneIndex, System.Drawing.Color inkBackColor, int alphaBlend)
		{
			// Because && stops early, this returns false without calling ShowInkNotation when
			// there are no sheets or the active sheet has no rows or no columns.
			return SheetCount != 0 && ActiveSheet.RowCount > 0 && ActiveSheet.ColumnCount > 0 && spreadView.GetActiveWorkbook().ShowInkNotation(rowPaneIndex, columnPaneIndex, inkBackColor, alphaBlend);
		}

		public bool ShouldSerializeGroupBarText()
		{
			return spreadView.ShouldSerializeGroupBarText();
		}

		[Category("Appearance")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string GroupBarText
		{
			get { return spreadView.GroupBarTextInternal; }
			set { spreadView.GroupBarText = value; }
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		[FpDescription("RalraNo.AllowUndo")]
		public bool AllowUndo
		{
			get { return spreadView.AllowUndo; }
			set { spreadView.AllowUndo = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public FarPoint.Win.Spread.UndoRedo.UndoManager UndoManager
		{
			get { return spreadView.UndoManager; }
			set { spreadView.UndoManager = value; }
		}

		[Category("Behavior")]
		[FpDescription("RalraNo.AllowSheetMove")]
		public bool AllowSheetMove
		{
			get { return spreadView.AllowSheetMove; }
			set { spreadView.AllowSheetMove = value; }
		}

		private bool ShouldSerializeAllowSheetMove()
		{
			// With the PropertyDefaults legacy flag, AllowSheetMove is written only when it is
			// true; without the flag it is written only when it is false.
			if ((this.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.PropertyDefaults) != 0)
			{
				return AllowSheetMove;
			}
			return !AllowSheetMove;
		}

		public bool GoalSeek(int variableSheet, int variableRow, int variableColumn, int formulaSheet, int formulaRow, int formulaColumn, double desiredResult)
		{
			return spreadView.GoalSeek(variableSheet, variableRow, variableColumn, formulaSheet, formulaRow, formulaColumn, desiredResult);
		}

		/// <summary>
		/// The sender is the PdfExporter whose page settings are changed below. A printSheetIndex
		/// of -1 ends printing at once.
		/// </summary>
		private void HandlePrintPage(object sender, global::PdfPageEventArgs e)
		{
			if (this.printSheetIndex == -1)
			{
				e.HasMorePages = false;
				return;
			}
			SheetView sheet = Sheets[this.printSheetIndex];
			PrintInfo info = sheet.PrintInfo;
			int pageStart = this.PageState.PrintInfo.PageStart;
			int pageEnd = this.PageState.PrintInfo.PageEnd;
			// hoverIndex counts pages. A negative value, or one below pageStart, is reset to
			// pageStart - 1 so the increment lands on pageStart: with pageStart 3 it becomes 2 and
			// then 3.
			if (this.hoverIndex < 0 || this.hoverIndex < pageStart)
			{
				this.hoverIndex = pageStart - 1;
			}
			this.hoverIndex++;
			// isPrinting is cleared at the end of every call and set again only when moving on to
			// the next sheet, so this runs on the first page of each newly chosen sheet.
			if (this.isPrinting)
			{
				this.HasPdfSplitPages = info.PrintNotes == PrintNotes.AtEnd && info.currentRow > 0;
			}
			// A real page is printed while the session has pages left and either pageEnd is
			// negative or hoverIndex is still within it.
			if (info.currentPageIndex < info.printSession.Count && (pageEnd < 0 || this.hoverIndex <= pageEnd))
			{
				List<float> pageEnds = GetPageEnds(sheet, false, false);
				if (pageEnds != null)
				{
					GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
					// Each branch places a pair of bounds at a base bound's bottom plus pageEnds
					// for this page, minus the bound's own height, plus CurrentColumn. For
					// example, ShapeBounds.Y 10 with Height 20, a pageEnds value of 100, a
					// ColumnHeaderBounds height of 15 and a CurrentColumn of 0 gives 10 + 20 + 100
					// - 15 = 115.
					if (IsExcelLayout)
					{
						info.ColumnHeaderBounds.Y = info.ShapeBounds.Y + info.ShapeBounds.Height + pageEnds[info.currentPageIndex] - info.ColumnHeaderBounds.Height + info.CurrentColumn;
						info.RowFooterBounds.Y = info.ColumnHeaderBounds.Y;
					}
					else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && info.currentPageIndex == 0)
					{
						info.ColumnFooterBounds.Y = info.CornerBounds.Y + info.CornerBounds.Height + pageEnds[info.currentPageIndex] - info.ColumnFooterBounds.Height + info.CurrentColumn;
						info.TitleBounds.Y = info.ColumnFooterBounds.Y;
					}
					else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && info.currentPageIndex % 2 == 1)
					{
						info.RowHeaderBounds.Y = info.ContentAreaBounds.Y + info.ContentAreaBounds.Height + pageEnds[info.currentPageIndex] - info.RowHeaderBounds.Height + info.CurrentColumn;
						info.SubtitleBounds.Y = info.RowHeaderBounds.Y;
					}
					else
					{
						info.ColumnHeaderBounds.Y = info.ShapeBounds.Y + info.ShapeBounds.Height + pageEnds[info.currentPageIndex] - info.ColumnHeaderBounds.Height + info.CurrentColumn;
						info.RowFooterBounds.Y = info.ColumnHeaderBounds.Y;
					}
				}
				PrintPage(e.Graphics, sheet, e.Settings.Landscape);
			}
			else if (info.PrintNotes == PrintNotes.AtEnd && this.HasPdfSplitPages)
			{
				// After the regular pages, notes printed at the end go on page by page while
				// HasPdfSplitPages stays true.
				this.HasPdfSplitPages = PrintSheetPage(global::GraphicsRenderer.MeasureGraphics, sheet, false, e.Graphics);
			}
			// Abort handlers can set IsPrintCancelled through the ref argument.
			RaisePrintAbort(ActiveView, ref this.IsPrintCancelled);
			this.isPrinting = false;
			// Printing ends on cancellation or once hoverIndex reaches a non-negative pageEnd.
			if (this.IsPrintCancelled || pageEnd >= 0 && this.hoverIndex >= pageEnd)
			{
				e.HasMorePages = false;
				if (IsLayoutSuspended2)
				{
					IsLayoutSuspended2 = false;
				}
			}
			else if (info.currentPageIndex >= info.printSession.Count || info.PrintType == PrintType.CurrentPage)
			{
				// Pending end notes keep the job going before any move to another sheet.
				if (info.PrintNotes == PrintNotes.AtEnd && this.HasPdfSplitPages && !this.IsPrintCancelled)
				{
					e.HasMorePages = true;
					return;
				}
				int nextSheetIndex;
				if (FindNextPrintSheet(this.PrintSheetCount, ref this.CurrentPrintPage, out nextSheetIndex))
				{
					this.isPrinting = true;
					this.printSheetIndex = nextSheetIndex;
					e.HasMorePages = true;
					sheet = Sheets[this.printSheetIndex];
					sheet.ClearMeasureCaches();
					sheet.PrintInfo.currentPageIndex = 0;
					FarPoint.PDF.PdfPageSettings settings = ((global::PdfExporter)sender).PageSettings;
					// The next sheet's landscape flag comes from PageState.GetSheetVisible at the
					// new position. Its margins come from the sheet's PrintInfo, and its paper
					// size only when ExcelCompatiblePrinting is on.
					settings.Landscape = this.PageState.GetSheetVisible(this.CurrentPrintPage);
					PrintInfo nextInfo = sheet.PrintInfo;
					PrintMargin margin = nextInfo.Margin;
					settings.Margins.Top = margin.Top;
					settings.Margins.Left = margin.Left;
					settings.Margins.Bottom = margin.Bottom;
					settings.Margins.Right = margin.Right;
					if (this.Features.ExcelCompatiblePrinting)
					{
						settings.PaperSize = nextInfo.PaperSize;
					}
					return;
				}
				e.HasMorePages = false;
				if (IsLayoutSuspended2)
				{
					IsLayoutSuspended2 = false;
				}
			}
			else
			{
				// The current sheet still has pages, so the exporter calls again.
				e.HasMorePages = true;
			}
		}

		private bool FindNextPrintSheet(int count, ref int position, out int sheetIndex)
		{
			// position is advanced one step at a time up to count - 1, skipping sheets with an
			// empty print session. With count 3 and position 0, indexes 1 and 2 are tried; if both
			// are empty, the method returns false with position left at 2 and sheetIndex at -1.
			while (position < count - 1)
			{
				position++;
				sheetIndex = this.PageSheetIndexes[position];
				if (Sheets[sheetIndex].PrintInfo.printSession.Count > 0)
				{
					return true;
				}
			}
			sheetIndex = -1;
			return false;
		}
	}
}
