/*
 * Exposes the control's scroll bar, tab strip and split box settings, its edit-mode events, its
 * keyboard routing and its viewport and layout-rectangle queries, mostly by passing through to the
 * shared spreadView. Property getters and setters read or write spreadView, or the fields
 * tabStrip, hyperLinkTab and formatCellsTab, and keep no state of their own. Edit-mode changes
 * come in through HandleEditModeOn and HandleEditModeOff, which update editFlagTertiary, repaint
 * the selection when needed and then raise the public events. Keys pass through the WinForms
 * chain: public DialogChar and DialogKey events first, then input-map lookups, then spreadView's
 * key handlers, then the base Control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, DrawingSpace.IHostChildControls, Touch.IManipulationEvents, Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		/// <summary>
		/// The designer serializes the bar's content rather than replacing it; the
		/// ShouldSerializeHorizontalScrollBar and ResetHorizontalScrollBar pair below decide when
		/// that content is written and how it is restored.
		/// </summary>
		[TypeConverter(typeof(ScrollBarTypeConverter))]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Behavior")]
		[ToolboxItem(false)]
		[FpDescription("RalraNo.SpreadHScrollBar")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SpreadHScrollBar HorizontalScrollBar
		{
			get
			{
				SpreadHScrollBar result;
				result = spreadView.HorizontalScrollBar;
				return result;
			}
			set
			{
				// Assigning the bar already in use is skipped, so spreadView sees no assignment
				// when the designer or a caller writes back the same instance.
				if (!object.ReferenceEquals(spreadView.HorizontalScrollBar, value))
				{
					spreadView.HorizontalScrollBar = value;
				}
			}
		}
		[Category("Behavior")]
		[DefaultValue(HorizontalScrollMode.Column)]
		[FpDescription("RalraNo.HorizontalScrollbarMode")]
		public HorizontalScrollMode HorizontalScrollBarMode
		{
			get
			{
				HorizontalScrollMode result;
				result = spreadView.HorizontalScrollbarMode;
				return result;
			}
			set
			{
				spreadView.HorizontalScrollbarMode = value;
			}
		}
		/// <summary>
		/// Returns true as soon as the bar's renderer is not the very object the active skin
		/// supplies; otherwise the bar is written only when its buttons differ from
		/// FpScrollBarButtonCollection.DefaultSet.
		/// </summary>
		internal bool ShouldSerializeHorizontalScrollBar()
		{
			IScrollBarRenderer renderer = ActiveSkin.ScrollBarRenderer;
			if ((object)renderer != (object)HorizontalScrollBar.Renderer || (renderer != null && !renderer.Equals(HorizontalScrollBar.Renderer)))
			{
				return true;
			}
			return !FpScrollBarButtonCollection.DefaultSet.Equals(HorizontalScrollBar.Buttons);
		}
		/// <summary>
		/// A designer reset swaps in a freshly constructed bar, which goes through the reference
		/// check in the setter and reaches spreadView.
		/// </summary>
		private void ResetHorizontalScrollBar()
		{
			HorizontalScrollBar = new SpreadHScrollBar();
		}
		[TypeConverter(typeof(ScrollBarTypeConverter))]
		[FpDescription("RalraNo.SpreadVScrollBar")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Behavior")]
		[ToolboxItem(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SpreadVScrollBar VerticalScrollBar
		{
			get
			{
				SpreadVScrollBar result;
				result = spreadView.VerticalScrollBar;
				return result;
			}
			set
			{
				if (!object.ReferenceEquals(spreadView.VerticalScrollBar, value))
				{
					spreadView.VerticalScrollBar = value;
				}
			}
		}
		[Category("Behavior")]
		[FpDescription("RalraNo.ScrollBarTrackPolicy")]
		[DefaultValue(ScrollBarTrackPolicy.Off)]
		public ScrollBarTrackPolicy ScrollBarTrackPolicy
		{
			get
			{
				ScrollBarTrackPolicy result;
				result = spreadView.ScrollBarTrackPolicy;
				return result;
			}
			set
			{
				spreadView.ScrollBarTrackPolicy = value;
			}
		}
		[DefaultValue(ScrollTipPolicy.Off)]
		[Category("Behavior")]
		[FpDescription("RalraNo.ScrollTipPolicy")]
		public ScrollTipPolicy ScrollTipPolicy
		{
			get
			{
				ScrollTipPolicy result;
				result = spreadView.ScrollTipPolicy;
				return result;
			}
			set
			{
				spreadView.ScrollTipPolicy = value;
			}
		}
		/// <summary>
		/// Kept only in hyperLinkTab and hidden from the property grid and from designer
		/// serialization, so the value lasts for the life of the control and is not stored in the
		/// form.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DefaultValue(HyperLinkTab.FileOrWebPage)]
		public HyperLinkTab LastHyperLinkTab
		{
			get
			{
				return hyperLinkTab;
			}
			set
			{
				if (hyperLinkTab != value)
				{
					hyperLinkTab = value;
				}
			}
		}
		/// <summary>
		/// Like LastHyperLinkTab, backed by the formatCellsTab field and hidden from the designer;
		/// the setter stores every value without comparing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(FormatCells.FormatCellsTab.Number)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FormatCells.FormatCellsTab LastFormatCellsTab
		{
			get
			{
				return formatCellsTab;
			}
			set
			{
				formatCellsTab = value;
			}
		}
		/// <summary>
		/// Same rule as ShouldSerializeHorizontalScrollBar: a renderer other than the active skin's
		/// forces serialization, and otherwise only a button set differing from the default one
		/// does.
		/// </summary>
		internal bool ShouldSerializeVerticalScrollBar()
		{
			IScrollBarRenderer renderer = ActiveSkin.ScrollBarRenderer;
			if ((object)renderer != (object)VerticalScrollBar.Renderer || (renderer != null && !renderer.Equals(VerticalScrollBar.Renderer)))
			{
				return true;
			}
			return !FpScrollBarButtonCollection.DefaultSet.Equals(VerticalScrollBar.Buttons);
		}
		private void ResetVerticalScrollBar()
		{
			VerticalScrollBar = new SpreadVScrollBar();
		}
		[Category("Behavior")]
		[DefaultValue(true)]
		[FpDescription("RalraNo.ScrollBarMaxAlign")]
		public bool ScrollBarMaxAlign
		{
			get
			{
				bool result;
				result = spreadView.ScrollBarMaxAlign;
				return result;
			}
			set
			{
				spreadView.ScrollBarMaxAlign = value;
			}
		}
		[FpDescription("RalraNo.ScrollBarShowMax")]
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool ScrollBarShowMax
		{
			get
			{
				bool result;
				result = spreadView.ScrollBarShowMax;
				return result;
			}
			set
			{
				spreadView.ScrollBarShowMax = value;
			}
		}
		[Category("Layout")]
		[FpDescription("RalraNo.VerticalScrollBarPolicy")]
		[DefaultValue(ScrollBarPolicy.Always)]
		public ScrollBarPolicy VerticalScrollBarPolicy
		{
			get
			{
				ScrollBarPolicy result;
				result = spreadView.VerticalScrollBarPolicy;
				return result;
			}
			set
			{
				spreadView.VerticalScrollBarPolicy = value;
			}
		}
		/// <summary>
		/// Has no setter; the instance lives in tabStrip and is changed in place, which is why the
		/// designer serializes its content.
		/// </summary>
		[Category("Layout")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[FpDescription("RalraNo.TabStrip")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public TabStrip TabStrip
		{
			get
			{
				TabStrip result;
				result = tabStrip;
				return result;
			}
		}
		/// <summary>
		/// With create true, a new TabStrip bound to this control replaces the field; with false,
		/// the existing instance is reset, so tabStrip must already exist in that case.
		/// </summary>
		internal void SetTabStripVisible(bool create)
		{
			if (create)
			{
				tabStrip = new TabStrip(this);
			}
			else
			{
				tabStrip.ResetState();
			}
		}
		/// <summary>
		/// The tab strip is written when any of these differs from its default: back color other
		/// than SystemColors.Control, Editable set, a ButtonPolicy other than zero, or an active or
		/// default sheet tab that itself needs serializing.
		/// </summary>
		private bool ShouldSerializeTabStrip()
		{
			return tabStrip.BackColor != SystemColors.Control || tabStrip.Editable || tabStrip.ButtonPolicy != 0 || tabStrip.ShouldSerializeActiveSheetTab() || tabStrip.ShouldSerializeDefaultSheetTab();
		}
		[Category("Layout")]
		[DefaultValue(TabStripPlacement.WithHorizontalScrollBar)]
		[FpDescription("RalraNo.TabStripPlacement")]
		public TabStripPlacement TabStripPlacement
		{
			get
			{
				TabStripPlacement result;
				result = spreadView.TabStripPlacement;
				return result;
			}
			set
			{
				spreadView.TabStripPlacement = value;
			}
		}
		[Category("Layout")]
		[FpDescription("RalraNo.TabStripPolicy")]
		public TabStripPolicy TabStripPolicy
		{
			get
			{
				TabStripPolicy result;
				result = spreadView.TabStripPolicy;
				return result;
			}
			set
			{
				spreadView.TabStripPolicy = value;
			}
		}
		/// <summary>
		/// The default depends on LegacyBehaviors: with PropertyDefaults set, AsNeeded counts as
		/// default, so a policy of AsNeeded is not written; without it, only the enum's zero value
		/// is default and AsNeeded is written unless it is that value.
		/// </summary>
		private bool ShouldSerializeTabStripPolicy()
		{
			bool result;
			result = (LegacyBehaviors & (LegacyBehaviors.PropertyDefaults)) != (LegacyBehaviors)0 ? TabStripPolicy != TabStripPolicy.AsNeeded : (int)TabStripPolicy != (int)default(TabStripPolicy);
			return result;
		}
		[FpDescription("RalraNo.TabStripRatio")]
		[Category("Layout")]
		[DefaultValue(0.5)]
		public double TabStripRatio
		{
			// The value is read from the workbook's SheetTabRatio, while the setter writes it
			// through spreadView.
			get
			{
				double result;
				result = ((GrapeCity.Spreadsheet.Workbook)Workbook).SheetTabRatio;
				return result;
			}
			set
			{
				spreadView.TabStripRatio = value;
			}
		}
		[DefaultValue(SplitBoxPolicy.Always)]
		[global::LocalizedCategory("CategorySplitters")]
		[FpDescription("RalraNo.ColumnSplitBoxPolicy")]
		public SplitBoxPolicy ColumnSplitBoxPolicy
		{
			get
			{
				SplitBoxPolicy result;
				result = spreadView.ColumnSplitBoxPolicy;
				return result;
			}
			set
			{
				spreadView.ColumnSplitBoxPolicy = value;
			}
		}
		[FpDescription("RalraNo.ColumnSplitBoxAlignment")]
		[DefaultValue(SplitBoxAlignment.Leading)]
		[global::LocalizedCategory("CategorySplitters")]
		public SplitBoxAlignment ColumnSplitBoxAlignment
		{
			get
			{
				SplitBoxAlignment result;
				result = spreadView.ColumnSplitBoxAlignment;
				return result;
			}
			set
			{
				spreadView.ColumnSplitBoxAlignment = value;
			}
		}
		[DefaultValue(SplitBoxPolicy.Always)]
		[FpDescription("RalraNo.RowSplitBoxPolicy")]
		[global::LocalizedCategory("CategorySplitters")]
		public SplitBoxPolicy RowSplitBoxPolicy
		{
			get
			{
				SplitBoxPolicy result;
				result = spreadView.RowSplitBoxPolicy;
				return result;
			}
			set
			{
				spreadView.RowSplitBoxPolicy = value;
			}
		}
		[DefaultValue(SplitBoxAlignment.Leading)]
		[global::LocalizedCategory("CategorySplitters")]
		[FpDescription("RalraNo.RowSplitBoxAlignment")]
		public SplitBoxAlignment RowSplitBoxAlignment
		{
			get
			{
				SplitBoxAlignment result;
				result = spreadView.RowSplitBoxAlignment;
				return result;
			}
			set
			{
				spreadView.RowSplitBoxAlignment = value;
			}
		}
		[FpDescription("RalraNo.EditModeStarting")]
		public event EditModeStartingEventHandler EditModeStarting
		{
			// Lock-free subscription: the new combined delegate is stored only if the field still
			// holds the snapshot y; if another thread changed it between the read and
			// CompareExchange, x gets the newer value and the loop retries with it, so no
			// concurrent subscription is lost.
			add
			{
				EditModeStartingEventHandler x = editModeStartingHandler;
				EditModeStartingEventHandler y;
				do
				{
					y = x;
					EditModeStartingEventHandler value2 = (EditModeStartingEventHandler)Delegate.Combine(y, value);
					x = Interlocked.CompareExchange(ref editModeStartingHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
			// Same compare-and-retry loop as add, with Delegate.Remove; removing a handler that
			// was never added leaves the list unchanged.
			remove
			{
				EditModeStartingEventHandler x = editModeStartingHandler;
				EditModeStartingEventHandler y;
				do
				{
					y = x;
					EditModeStartingEventHandler value2 = (EditModeStartingEventHandler)Delegate.Remove(y, value);
					x = Interlocked.CompareExchange(ref editModeStartingHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
		}
		/// <summary>
		/// Calls the subscribers stored in editModeStartingHandler; with none, the arguments keep
		/// the values BeginEdit put in them.
		/// </summary>
		protected virtual void OnEditModeStarting(EditModeStartingEventArgs e)
		{
			if (editModeStartingHandler != null)
			{
				editModeStartingHandler(this, e);
			}
		}
		/// <summary>
		/// Builds the arguments so handlers can veto or reshape the edit, then copies their choices
		/// back to the caller. Rich text is offered only when Features.RichTextEdit is not its
		/// default value, and starts on when the mode is On or the caller forces it; for example, a
		/// non-default mode other than On with forceRichText false starts with RichText false but
		/// still offered. The return value is the handlers' final EditFormula.
		/// </summary>
		internal bool BeginEdit(bool editFormula, bool forceRichText, ref bool cancel, out bool richText)
		{
			RichTextEditMode richTextEdit = Features.RichTextEdit;
			bool flag = richTextEdit != default(RichTextEditMode);
			EditModeStartingEventArgs editModeStartingEventArgs = new EditModeStartingEventArgs(editFormula, cancel, flag);
			// The non-short-circuit | evaluates both operands; the result only matters when flag
			// is true, since && with false yields false.
			editModeStartingEventArgs.RichText = flag && (richTextEdit == RichTextEditMode.On | forceRichText);
			OnEditModeStarting(editModeStartingEventArgs);
			cancel = editModeStartingEventArgs.Cancel;
			richText = editModeStartingEventArgs.RichText;
			return editModeStartingEventArgs.EditFormula;
		}
		[FpDescription("RalraNo.EditModeOn")]
		public event EventHandler EditModeOn
		{
			// EditModeOn stores its subscribers in the SheetChangedHandler field, with the same
			// compare-and-retry loop used for EditModeStarting.
			add
			{
				EventHandler x = SheetChangedHandler;
				EventHandler y;
				do
				{
					y = x;
					EventHandler value2 = (EventHandler)Delegate.Combine(y, value);
					x = Interlocked.CompareExchange(ref SheetChangedHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
			remove
			{
				EventHandler x = SheetChangedHandler;
				EventHandler y;
				do
				{
					y = x;
					EventHandler value2 = (EventHandler)Delegate.Remove(y, value);
					x = Interlocked.CompareExchange(ref SheetChangedHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
		}
		protected virtual void OnEditModeOn(EventArgs e)
		{
			// Raises EditModeOn by calling the delegates kept in SheetChangedHandler.
			if (SheetChangedHandler != null)
			{
				SheetChangedHandler(this, e);
			}
		}
		/// <summary>
		/// Called when editing begins: clears editFlagTertiary, repaints the selection only while a
		/// formula edit is active, and raises EditModeOn last, so handlers see the updated state.
		/// </summary>
		internal void HandleEditModeOn()
		{
			editFlagTertiary = false;
			if (IsEditFormulaActive)
			{
				GetActiveSpreadView().RefreshSelectionPaint();
			}
			OnEditModeOn(EventArgs.Empty);
		}
		/// <summary>
		/// Ignored while the control is disabled; otherwise the sender and arguments go unchanged
		/// to the active workbook view's SyncFormulaText.
		/// </summary>
		internal void ForwardEditEvent(object sender, EventArgs e)
		{
			if (base.Enabled)
			{
				SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
				activeWorkbook.SyncFormulaText(sender, e);
			}
		}
		internal void ForwardFormulaTextBox(FormulaTextBox formulaTextBox)
		{
			if (base.Enabled)
			{
				SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
				activeWorkbook.ValidateFormulaInput(formulaTextBox);
			}
		}
		/// <summary>
		/// Formula text box validation is not forwarded while the in-cell editing control still
		/// holds focus; the active workbook view receives it only when focus has left the editor.
		/// </summary>
		internal void ForwardEditCancel(object sender, CancelEventArgs e)
		{
			if (base.Enabled)
			{
				if (EditingControl != null && EditingControl.ContainsFocus)
				{
					return;
				}
				SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
				activeWorkbook.OnFormulaTextBoxValidating(sender, e);
			}
		}
		/// <summary>
		/// Releases pending formula ranges on the active workbook view; unlike the Forward methods,
		/// this runs whether or not the control is enabled.
		/// </summary>
		internal void RefreshActiveWorkbook()
		{
			SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
			activeWorkbook.ReleasePendingFormulaRanges();
		}
		/// <summary>
		/// A null or empty list does nothing; otherwise each range is invalidated on the active
		/// workbook view in list order, one call per item, duplicates included.
		/// </summary>
		internal void MarkRangeReferences(List<GrapeCity.CalcEngine.RangeReference> ranges)
		{
			if (ranges != null && ranges.Count > 0)
			{
				SpreadView activeWorkbook = spreadView.GetActiveWorkbook();
				foreach (GrapeCity.CalcEngine.RangeReference item in ranges)
				{
					activeWorkbook.InvalidateRange(item);
				}
			}
		}
		/// <summary>
		/// EditModeOff keeps its subscribers in the HeaderFooterPainter field, with the same
		/// lock-free add and remove loop as the other events here.
		/// </summary>
		[FpDescription("RalraNo.EditModeOff")]
		public event EventHandler EditModeOff
		{
			add
			{
				EventHandler x = HeaderFooterPainter;
				EventHandler y;
				do
				{
					y = x;
					EventHandler value2 = (EventHandler)Delegate.Combine(y, value);
					x = Interlocked.CompareExchange(ref HeaderFooterPainter, value2, y);
				}
				while ((object)x != (object)y);
			}
			remove
			{
				EventHandler x = HeaderFooterPainter;
				EventHandler y;
				do
				{
					y = x;
					EventHandler value2 = (EventHandler)Delegate.Remove(y, value);
					x = Interlocked.CompareExchange(ref HeaderFooterPainter, value2, y);
				}
				while ((object)x != (object)y);
			}
		}
		protected virtual void OnEditModeOff(EventArgs e)
		{
			if (HeaderFooterPainter != null)
			{
				HeaderFooterPainter(this, e);
			}
		}
		/// <summary>
		/// Called when editing ends: editFlagTertiary takes the current formula-edit state, the
		/// selection is repainted when a formula edit is active or PaintSelectionBorder is set, and
		/// EditModeOff is raised after that.
		/// </summary>
		internal void HandleEditModeOff()
		{
			editFlagTertiary = IsEditFormulaActive;
			if (IsEditFormulaActive || PaintSelectionBorder)
			{
				GetActiveSpreadView().RefreshSelectionPaint();
			}
			OnEditModeOff(EventArgs.Empty);
		}
		public SpreadView GetRootWorkbook()
		{
			return ActiveView;
		}
		/// <summary>
		/// spreadView sees the key before the base class raises PreviewKeyDown to subscribers.
		/// </summary>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			spreadView.HandlePreviewKeyDown(e);
			base.OnPreviewKeyDown(e);
		}
		/// <summary>
		/// The Apps (context menu) key sets allowContextFallback before any KeyDown subscriber
		/// runs; spreadView handles the key only if no subscriber marked it Handled.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Apps)
			{
				allowContextFallback = true;
			}
			base.OnKeyDown(e);
			if (!e.Handled)
			{
				spreadView.HandleKeyDown(e);
			}
		}
		/// <summary>
		/// KeyPress subscribers run first; setting Handled keeps the character from spreadView.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled)
			{
				spreadView.HandleKeyPress(e);
			}
		}
		/// <summary>
		/// On re-enabling while spreadView reports the formula as locked, the formula text box is
		/// refreshed.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (base.Enabled && spreadView.IsFormulaLocked)
			{
				spreadView.UpdateFormulaTextBox(false);
			}
		}
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (!e.Handled)
			{
				spreadView.HandleKeyUp(e);
			}
		}
		/// <summary>
		/// Whether a character reaches OnKeyPress rather than dialog processing is left to
		/// spreadView.
		/// </summary>
		protected override bool IsInputChar(char charCode)
		{
			return spreadView.CanAcceptKeyPress(charCode);
		}
		/// <summary>
		/// A key is treated as input for this control, and so delivered to OnKeyDown, when
		/// spreadView reports it as handled by a shortcut.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			return spreadView.IsKeyHandledByShortcut(keyData);
		}
		[Category("Key")]
		[FpDescription("RalraNo.DialogChar")]
		public event DialogCharEventHandler DialogChar
		{
			add
			{
				DialogCharEventHandler x = dialogCharHandler;
				DialogCharEventHandler y;
				do
				{
					y = x;
					DialogCharEventHandler value2 = (DialogCharEventHandler)Delegate.Combine(y, value);
					x = Interlocked.CompareExchange(ref dialogCharHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
			remove
			{
				DialogCharEventHandler x = dialogCharHandler;
				DialogCharEventHandler y;
				do
				{
					y = x;
					DialogCharEventHandler value2 = (DialogCharEventHandler)Delegate.Remove(y, value);
					x = Interlocked.CompareExchange(ref dialogCharHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
		}
		protected virtual void OnDialogChar(DialogCharEventArgs e)
		{
			if (dialogCharHandler != null)
			{
				dialogCharHandler(this, e);
			}
		}
		/// <summary>
		/// Order of handling: DialogChar subscribers first, whose Handled ends processing; then
		/// spreadView.ProcessCharKey; the base class runs only if spreadView returns false.
		/// </summary>
		protected override bool ProcessDialogChar(char charCode)
		{
			DialogCharEventArgs dialogCharEventArgs = new DialogCharEventArgs(charCode, false);
			OnDialogChar(dialogCharEventArgs);
			if (dialogCharEventArgs.Handled)
			{
				return true;
			}
			return spreadView.ProcessCharKey(charCode) || base.ProcessDialogChar(charCode);
		}
		[FpDescription("RalraNo.DialogKey")]
		[Category("Key")]
		public event DialogKeyEventHandler DialogKey
		{
			add
			{
				DialogKeyEventHandler x = dialogKeyHandler;
				DialogKeyEventHandler y;
				do
				{
					y = x;
					DialogKeyEventHandler value2 = (DialogKeyEventHandler)Delegate.Combine(y, value);
					x = Interlocked.CompareExchange(ref dialogKeyHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
			remove
			{
				DialogKeyEventHandler x = dialogKeyHandler;
				DialogKeyEventHandler y;
				do
				{
					y = x;
					DialogKeyEventHandler value2 = (DialogKeyEventHandler)Delegate.Remove(y, value);
					x = Interlocked.CompareExchange(ref dialogKeyHandler, value2, y);
				}
				while ((object)x != (object)y);
			}
		}
		protected virtual void OnDialogKey(DialogKeyEventArgs e)
		{
			if (dialogKeyHandler != null)
			{
				dialogKeyHandler(this, e);
			}
		}
		/// <summary>
		/// Picks the input map that matches what holds focus: a windowless object uses the shape
		/// map, a child control in design mode uses the child map, anything else uses the
		/// WhenFocused map. When the enhanced shape engine has selected drawing objects on the
		/// active sheet, no map is consulted.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			object obj = null;
			SheetView activeSheet = ActiveSheet;
			bool flag = activeSheet != null && FeatureSet.EnhancedShapeEngine && ((GrapeCity.Spreadsheet.Worksheet)activeSheet.Worksheet).Drawing.ContainsSelectedDrawingObjects;
			if (!flag)
			{
				if (ActiveWindowlessObject != null)
				{
					// keyData is split into its low 16 bits, the key code, and its high 16 bits,
					// the modifier flags, to build the Keystroke used as the map key.
					obj = GetInputMapWhenShapeHasFocus()?.Get(new Keystroke((Keys)((long)keyData & 65535), (Keys)((long)keyData & -65536)));
				}
				else if (ActiveChildControl != null && activeSheet.ControlContainer.DesignMode)
				{
					obj = GetInputMapWhenChildHasFocus()?.Get(new Keystroke((Keys)((long)keyData & 65535), (Keys)((long)keyData & -65536)));
				}
				else
				{
					obj = GetInputMap(InputMapMode.WhenFocused)?.Get(new Keystroke((Keys)((long)keyData & 65535), (Keys)((long)keyData & -65536)));
				}
			}
			// A key that maps to an action present in the action map returns false here, so it is
			// not consumed as a command key and continues to the normal key-down path where that
			// action is run.
			if (obj != null && GetActionMap().Get(obj) != null)
			{
				return false;
			}
			// Otherwise spreadView may consume arrow-key messages; the base class sees the key
			// only when spreadView does not.
			return spreadView.ProcessArrowKeyMessage(ref msg, keyData) || base.ProcessCmdKey(ref msg, keyData);
		}
		/// <summary>
		/// Order of handling: a chart element with focus gets the key first, then DialogKey
		/// subscribers, then spreadView.ProcessPreviewKey, and the base class last; the first to
		/// handle it ends the chain with true.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (windowlessElement != null && HandleChartDialogKey(spreadView, windowlessElement, keyData))
			{
				return true;
			}
			DialogKeyEventArgs dialogKeyEventArgs = new DialogKeyEventArgs(keyData, false);
			OnDialogKey(dialogKeyEventArgs);
			if (dialogKeyEventArgs.Handled)
			{
				return true;
			}
			return spreadView.ProcessPreviewKey(keyData) || base.ProcessDialogKey(keyData);
		}
		/// <summary>
		/// Lets other code in the assembly run the protected ProcessDialogKey chain, subscribers
		/// included.
		/// </summary>
		internal bool ProcessDialogKeyInternal(Keys keyData)
		{
			bool result;
			result = ProcessDialogKey(keyData);
			return result;
		}
		/// <summary>
		/// For message 256 while Control is held, Home, End, PageUp and PageDown are sent to
		/// spreadView with the Control flag added, since WParam carries only the key code; the base
		/// preview runs if spreadView declines, and every other message goes straight to the base.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message msg)
		{
			Keys keys = (Keys)msg.WParam.ToInt32();
			if (msg.Msg == 256 && (ModifierKeys & Keys.Control) == Keys.Control && (keys == Keys.Home || keys == Keys.End || keys == Keys.PageUp || keys == Keys.PageDown))
			{
				return spreadView.ProcessPreviewKey(keys | Keys.Control) || base.ProcessKeyPreview(ref msg);
			}
			return base.ProcessKeyPreview(ref msg);
		}
		public void AddViewport(int rowViewportIndex, int columnViewportIndex)
		{
			spreadView.AddViewport(rowViewportIndex, columnViewportIndex);
		}
		/// <summary>
		/// Sheet index must lie in 0..Sheets.Count-1; with 3 sheets, index 3 throws and the message
		/// ends with the highest valid index, 2.
		/// </summary>
		public void AddViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
			}
			spreadView.AddViewport(sheetIndex, rowViewportIndex, columnViewportIndex);
		}
		public Model.CellRange GetCellFromPixel(int rowViewportIndex, int columnViewportIndex, int x, int y)
		{
			return spreadView.GetCellFromPixel(rowViewportIndex, columnViewportIndex, x, y);
		}
		public Rectangle GetCellRectangle(int rowViewportIndex, int columnViewportIndex, int row, int column)
		{
			return spreadView.GetCellRectangle(rowViewportIndex, columnViewportIndex, row, column);
		}
		public Rectangle GetRowHeaderRectangle(int rowViewportIndex)
		{
			return spreadView.GetRowHeaderRectangle(rowViewportIndex);
		}
		public Rectangle GetColumnHeaderRectangle(int columnViewportIndex)
		{
			return spreadView.GetColumnHeaderRectangle(columnViewportIndex);
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CustomIconContainer CustomIconContainer
		{
			// Created on first read and kept in the field, so every later read returns the same
			// container.
			get
			{
				if (customIconContainer == null)
				{
					customIconContainer = new CustomIconContainer();
				}
				return customIconContainer;
			}
		}
		public Rectangle GetFilterBarRectangle(int columnViewportIndex)
		{
			return spreadView.GetFilterBarRectangle(columnViewportIndex);
		}
		public Rectangle GetFilterBarHeaderRectangle()
		{
			return spreadView.GetFilterBarHeaderRectangle();
		}
		public int GetRowRangeGroupWidth()
		{
			return spreadView.GetRowRangeGroupWidth();
		}
		public int GetColumnRangeGroupHeight()
		{
			return spreadView.GetColumnRangeGroupHeight();
		}
		/// <summary>
		/// Passes true as the third argument to spreadView's overload.
		/// </summary>
		public Rectangle GetViewportRectangle(int rowViewportIndex, int columnViewportIndex)
		{
			return spreadView.GetViewportRectangle(rowViewportIndex, columnViewportIndex, true);
		}
		public Rectangle GetRowSplitBarRectangle(int rowViewportIndex)
		{
			return spreadView.GetRowSplitBarRectangle(rowViewportIndex);
		}
		public Rectangle GetColumnSplitBarRectangle(int columnViewportIndex)
		{
			return spreadView.GetColumnSplitBarRectangle(columnViewportIndex);
		}
		public Rectangle GetRowSplitBoxRectangle(int rowViewportIndex)
		{
			return spreadView.GetRowSplitBoxRectangle(rowViewportIndex);
		}
		public Rectangle GetColumnSplitBoxRectangle(int columnViewportIndex)
		{
			return spreadView.GetColumnSplitBoxRectangle(columnViewportIndex);
		}
		public Rectangle GetHorizontalScrollBarRectangle(int columnViewportIndex)
		{
			return spreadView.GetHorizontalScrollBarRectangle(columnViewportIndex);
		}
		public Rectangle GetVerticalScrollBarRectangle(int rowViewportIndex)
		{
			return spreadView.GetVerticalScrollBarRectangle(rowViewportIndex);
		}
		public Rectangle GetTabStripRectangle()
		{
			return spreadView.GetTabStripRectangle();
		}
		public Rectangle GetTabSplitBoxRectangle()
		{
			return spreadView.GetTabSplitBoxRectangle();
		}
		/// <summary>
		/// With no sheets the call does nothing. Passing -1 for both indexes removes every viewport
		/// instead of one, and the drawing surface, when found, then refreshes its layout.
		/// </summary>
		public void RemoveViewport(int rowViewportIndex, int columnViewportIndex)
		{
			if (Sheets.Count == 0)
			{
				return;
			}
			if (rowViewportIndex == -1 && columnViewportIndex == -1)
			{
				spreadView.RemoveAllViewports();
			}
			else
			{
				spreadView.RemoveViewport(rowViewportIndex, columnViewportIndex);
			}
			FindDrawingSurface()?.RefreshLayout(false);
		}
		/// <summary>
		/// Same sheet-index check as AddViewport; -1 for both viewport indexes removes all
		/// viewports of that sheet.
		/// </summary>
		public void RemoveViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex)
		{
			if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1));
			}
			if (rowViewportIndex == -1 && columnViewportIndex == -1)
			{
				spreadView.RemoveSheetViewports(sheetIndex);
			}
			else
			{
				spreadView.RemoveViewport(sheetIndex, rowViewportIndex, columnViewportIndex);
			}
		}
		public void SetCursor(CursorType index, Cursor cursor)
		{
			spreadView.SetCursor(index, cursor);
		}
		public void SetInsertSheetImage(Image newSheetImage)
		{
			spreadView.SetTabStripInsertTabImage(newSheetImage);
		}
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[TypeConverter(typeof(FpImageConverter))]
		[FpDescription("RalraNo.TabStripInsertTabImage")]
		public Image TabStripInsertTabImage
		{
			get
			{
				Image result;
				result = spreadView.TabStripInsertTabImage;
				return result;
			}
			// A Metafile is converted to a bitmap with ButtonCellType.CopyImageToBitmap before
			// being stored; other images and null are passed to spreadView as given.
			set
			{
				if (value is Metafile)
				{
					value = CellType.ButtonCellType.CopyImageToBitmap(value);
				}
				spreadView.TabStripInsertTabImage = value;
			}
		}
		/// <summary>
		/// Virtual, so a subclass can supply another map; ProcessCmdKey calls this for the
		/// WhenFocused lookup and so picks up any override.
		/// </summary>
		public virtual InputMap GetInputMap(InputMapMode inputMapMode)
		{
			InputMap result;
			result = spreadView.GetInputMap(inputMapMode);
			return result;
		}
	}
}
