/*
 * Edits the filter for one spreadsheet column inside a filter-bar cell, turning clicks, typed
 * text, list picks, calendar picks and fill or icon picks into a new IFilterItem. The
 * ActiveFilterItem setter is the hub: it stores the item, derives labelText and objectValue,
 * creates or removes the embedded TextBox, and re-runs LayoutParts, whose rectangles OnPaint draws
 * and OnMouseUp hit-tests. Changes go out through filterChanged, either at once or after
 * changeDelay on a Windows Forms timer, and EndEditing or CancelEditing tell the host when an edit
 * is finished. sheetView, filterColumn, formatter and the button images must be set before the
 * control is laid out at a nonzero size or clicked. Reset returns every field to its blank state
 * so one instance can be reused for another cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.EnhancedFilter;
using FarPoint.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Touch;
using FarPoint.Win;
using FarPoint.Win.Text;
using Color = System.Drawing.Color;
using Timer = System.Windows.Forms.Timer;
using Font = System.Drawing.Font;
using ImeMode = System.Windows.Forms.ImeMode;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Hosts the whole filter-bar cell UI in one control; the IME and input-scope interfaces let
	/// the host forward text-input settings to whichever window actually receives typing, the
	/// embedded TextBox when it exists and the control itself otherwise.
	/// </summary>
	[ToolboxItem(false)]
	public class FilterBarEditor : Control, IEditorImeSenteceModeSupport, IInputScopeSupport
	{

		/// <summary>
		/// Backing delegates for the two public events; both stay null until a handler is added,
		/// which is why the raise helpers check for null first.
		/// </summary>
		private EventHandler endEditing;
		private EventHandler cancelEditing;

		/// <summary>
		/// Custom accessors make subscription lock-free: each add or remove reads the current
		/// delegate, builds the combined or reduced delegate, and publishes it with CompareExchange
		/// only if the field still holds what was read.
		/// </summary>
		public event EventHandler EndEditing
		{
			add
			{
				var handler = this.endEditing;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler handler3 = (EventHandler)Delegate.Combine(comparand, value);
					// CompareExchange returns the value it found; if another thread changed the
					// field in between, that value differs from comparand and the loop retries
					// with it, so no concurrent subscription is lost.
					handler = Interlocked.CompareExchange(ref this.endEditing, handler3, comparand);
				}
				while (handler != comparand);
			}
			remove
			{
				var handler = this.endEditing;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler handler3 = (EventHandler)Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange(ref this.endEditing, handler3, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Same lock-free pattern as EndEditing; CancelEditing is raised only when the custom
		/// filter dialog closes without OK.
		/// </summary>
		public event EventHandler CancelEditing
		{
			add
			{
				var handler = this.cancelEditing;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler handler3 = (EventHandler)Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange(ref this.cancelEditing, handler3, comparand);
				}
				while (handler != comparand);
			}
			remove
			{
				var handler = this.cancelEditing;
				EventHandler comparand;
				do
				{
					comparand = handler;
					EventHandler handler3 = (EventHandler)Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange(ref this.cancelEditing, handler3, comparand);
				}
				while (handler != comparand);
			}
		}

		/// <summary>
		/// Raised after a context menu choice, a confirmed dialog or a picker click, so the host
		/// knows the user has finished with this cell.
		/// </summary>
		private void OnEndEditing()
		{
			if (this.endEditing != null) this.endEditing(this, EventArgs.Empty);
		}

		private void OnCancelEditing()
		{
			if (this.cancelEditing != null) this.cancelEditing(this, EventArgs.Empty);
		}

		/// <summary>
		/// Tracks whether the latest input came from mouse, pen or touch; IsStylusDevice reads it
		/// to enlarge menu items, pickers and list fonts for touch, and it is attached in the
		/// constructor and detached in Dispose.
		/// </summary>
		private MouseTapStylusStatusTracker statusTracker;
		/// <summary>
		/// Owning sheet; OnMouseUp ignores all clicks while this is null, and the drop-downs read
		/// the worksheet, its AutoFilter and its workbook through it.
		/// </summary>
		internal SheetView sheetView;
		/// <summary>
		/// Column whose filter this editor shows; a negative value, as set by Reset, disables mouse
		/// handling entirely.
		/// </summary>
		internal int filterColumn;
		/// <summary>
		/// Minimum width of the value area before scaling; LayoutParts multiplies it by
		/// scaleFactor, so 20 at a scale of 1.5 reserves at least 30 pixels.
		/// </summary>
		internal int dropButtonWidth;
		/// <summary>
		/// Display switches read by LayoutParts; Reset turns all four back on.
		/// </summary>
		internal bool showDropButton;
		internal bool showEditButton;
		internal bool showValue;
		internal bool measureText;
		/// <summary>
		/// Colour used only for the label text in OnPaint.
		/// </summary>
		internal Color textColor = SystemColors.GrayText;
		/// <summary>
		/// Chooses which of the Color, Text, Number or DateTime menus OnMouseUp builds, and
		/// DateTime also changes how comparison items are created in OnMenuItemClicked.
		/// </summary>
		internal FilterBarContextMenuType contextMenuType = FilterBarContextMenuType.Text;
		/// <summary>
		/// Unscaled side length of the square drop and edit buttons; LayoutParts multiplies it by
		/// scaleFactor, so 16 at scale 1.5 gives 24-pixel buttons.
		/// </summary>
		internal int buttonBaseSize;
		/// <summary>
		/// Images drawn into the button rectangles; OnPaint draws them whenever the matching
		/// rectangle is non-empty, so they must be set before a layout that shows the buttons.
		/// </summary>
		internal Image editButtonImage;
		internal Image dropButtonImage;
		internal Image dropButtonActiveImage;
		/// <summary>
		/// When it has a value it alone decides between the active and normal drop-button image;
		/// when null, IsFilterItemActive decides.
		/// </summary>
		internal bool? activeOverride;
		/// <summary>
		/// Zoom factor for fonts and sizes; when it is not 1 a scaled font is created and disposed
		/// in each paint and layout, and its integer part is the inset applied to each laid-out
		/// part.
		/// </summary>
		internal float scaleFactor = 1f;
		/// <summary>
		/// Host callback for a changed filter, raised by NotifyFilterChanged, the change timer and
		/// CommitPendingChange.
		/// </summary>
		internal EventHandler filterChanged;
		/// <summary>
		/// Milliseconds to wait after a text edit before raising filterChanged; zero or less raises
		/// it at once.
		/// </summary>
		internal int changeDelay;
		/// <summary>
		/// Blocks filterChanged from NotifyFilterChanged while still letting TextChanged fire.
		/// </summary>
		internal bool suppressChanged;
		/// <summary>
		/// Created on first delayed notification and reused; Reset drops it after unhooking its
		/// Tick handler.
		/// </summary>
		private Timer changeTimer;
		/// <summary>
		/// Remember which button opened the current popup; a second mouse-up on the same button
		/// only clears these flags, so clicking a button whose popup is open does not reopen it.
		/// </summary>
		private bool dropButtonPressed;
		private bool valueButtonPressed;
		private bool editButtonPressed;
		/// <summary>
		/// The unwrapped filter item; an empty-item wrapper passed to ActiveFilterItem is stored
		/// here as its inner item with isEmptyItem set.
		/// </summary>
		private IFilterItem filterItem;
		/// <summary>
		/// Column values used to fill the pickers, list and dialog; loaded once on first need and
		/// marked stale again by Reset.
		/// </summary>
		private FilterData filterData;
		private bool filterDataLoaded;
		/// <summary>
		/// Layout rectangles computed by LayoutParts in client coordinates; an empty rectangle
		/// means that part is neither painted nor hit by a click.
		/// </summary>
		private Rectangle dropButtonBounds = Rectangle.Empty;
		private Rectangle editButtonBounds = Rectangle.Empty;
		private Rectangle valueBounds = Rectangle.Empty;
		private Rectangle valueButtonBounds = Rectangle.Empty;
		private Rectangle valueTextBounds = Rectangle.Empty;
		private Rectangle labelBounds = Rectangle.Empty;
		/// <summary>
		/// Text drawn in labelBounds, derived in the ActiveFilterItem setter.
		/// </summary>
		private string labelText = string.Empty;
		private TextBox valueTextBox;
		/// <summary>
		/// Current value of a list-style filter item; it may be a string, a Color, an Icon or any
		/// value the formatter can show.
		/// </summary>
		private object objectValue;
		/// <summary>
		/// Last nonzero size laid out; the ActiveFilterItem setter re-lays out with it because the
		/// label and value widths depend on the item.
		/// </summary>
		private Size lastSize = Size.Empty;
		private ToolStripDropDown calendarDropDown;
		private MonthCalendar monthCalendar;
		private ToolStripDropDown valueDropDown;
		/// <summary>
		/// Set while a popup is open or while text is being set from code; it stops the TextBox
		/// handlers and OnMouseUp from reacting.
		/// </summary>
		internal bool suppressTextEvents;
		/// <summary>
		/// Keeps suppressTextEvents on after the context menu closes while the custom filter dialog
		/// is still modal.
		/// </summary>
		private bool dialogShowing;
		private PaddedContextMenu contextMenu;
		/// <summary>
		/// True when the current item is only a placeholder, either wrapped or null; the getter
		/// re-wraps it and the pickers then open with nothing selected.
		/// </summary>
		private bool isEmptyItem;
		/// <summary>
		/// Set in the ActiveFilterItem setter when a CustomFilterItem's first condition uses Equal;
		/// in that mode values are kept as formatted strings rather than typed values.
		/// </summary>
		private bool isEqualCondition;
		/// <summary>
		/// True only while the list drop-down uses a font scaled for touch, so OnDropDownClosed
		/// knows it may dispose that font.
		/// </summary>
		private bool ownsListFont;
		private GeneralFormatter formatter;
		private bool formatterEnabled;
		/// <summary>
		/// Multiplier used only for touch input to enlarge menu items, picker cells and the list
		/// font; OnMouseUp treats zero as 1 for the menu.
		/// </summary>
		private float dpiScale = 1.5f;
		private FilterBarDropDownSelectionChangingEventHandler selectionChanging;
		/// <summary>
		/// Input scope to apply to the list drop-down; it is only applied when it differs from this
		/// initial value.
		/// </summary>
		private InputScopeNameValue inputScope = (InputScopeNameValue)0xffff;

		/// <summary>
		/// Starts tracking the input device at construction so IsStylusDevice is valid on the first
		/// click.
		/// </summary>
		public FilterBarEditor()
		{
			this.statusTracker = new MouseTapStylusStatusTracker();
			this.statusTracker.Attach();
		}

		/// <summary>
		/// Getter wraps the stored item again when it is a placeholder, so callers get back the
		/// same kind of object they assigned.
		/// </summary>
		public IFilterItem ActiveFilterItem
		{
			get
			{
				if (this.filterItem != null && this.isEmptyItem)
				{
					return new FilterBarEmptyItemWrapper(this.filterItem);
				}
				return this.filterItem;
			}
			set
			{
				// A wrapper is unwrapped and marked empty; a null value is stored as null and also
				// counts as empty.
				this.isEmptyItem = value is FilterBarEmptyItemWrapper;
				if (this.isEmptyItem)
				{
					this.filterItem = ((FilterBarEmptyItemWrapper)value).innerItem;
				}
				else
				{
					this.filterItem = value;
					this.isEmptyItem = value == null;
				}
				// Computed only for custom items: an Equal first condition makes text and list
				// edits store formatted strings.
				if (this.filterItem is CustomFilterItem)
				{
					CustomFilterItem item = this.filterItem as CustomFilterItem;
					this.isEqualCondition = item.FirstCondition != null && item.FirstCondition.Operator == CustomFilterOperatorType.Equal;
				}
				// Label preference: a list item's own Label, then DisplayName, then the no-filter
				// resource text when the item is null.
				this.labelText = (this.filterItem is IFilterListItem) ? (this.filterItem as IFilterListItem).Label : ((this.filterItem != null) ? this.filterItem.DisplayName : ((this.filterItem != null) ? this.filterItem.ToString() : ResourceStrings3.GetString("FilterBar.NoFilter")));
				// Only list items carry an editable value; any other item clears objectValue so no
				// value area is laid out for it.
				if (this.filterItem is IFilterListItem)
				{
					this.objectValue = ((IFilterListItem)this.filterItem).ObjectValue;
				}
				else
				{
					this.objectValue = null;
				}
				// The TextBox exists only when a value is shown, the item allows editing and there
				// is a value; in every other case an existing box is removed.
				if ((this.showValue && (this.filterItem is IFilterListItem)) && (this.filterItem as IFilterListItem).IsObjectValueEditable && (this.objectValue != null))
				{
					if (this.valueTextBox == null)
					{
						this.valueTextBox = new TextBox();
						this.valueTextBox.BorderStyle = BorderStyle.None;
						// Strings go in unchanged and other values through the formatter, so
						// formatter must already be set when a non-string value is assigned.
						this.valueTextBox.Text = (this.objectValue != null) ? ((this.objectValue is string) ? ((string)this.objectValue) : this.formatter.FormatValue(this.objectValue)) : string.Empty;
						this.valueTextBox.LostFocus += new EventHandler(this.OnTextBoxLostFocus);
						this.valueTextBox.TextChanged += new EventHandler(this.OnTextBoxTextChanged);
						this.valueTextBox.ImeMode = ImeMode.Inherit;
						// Copies the host window's IME sentence mode to the new box; reading
						// Handle here creates both window handles if needed.
						spreadImeHelper.SetImeSentenceMode(this.valueTextBox.Handle, spreadImeHelper.GetImeSentenceMode(this.Handle));
						base.Controls.Add(this.valueTextBox);
					}
					else
					{
						// Text is set with text events suppressed so this refresh does not run
						// OnTextBoxTextChanged and report a filter change back to the host.
						bool old = this.suppressTextEvents;
						this.suppressTextEvents = true;
						this.valueTextBox.Text = (this.objectValue != null) ? ((this.objectValue is string) ? ((string)this.objectValue) : this.formatter.FormatValue(this.objectValue)) : string.Empty;
						this.suppressTextEvents = old;
					}
				}
				else if (this.valueTextBox != null)
				{
					// Handlers are removed before the box is disposed so no event from it reaches
					// this editor afterwards.
					this.valueTextBox.LostFocus -= new EventHandler(this.OnTextBoxLostFocus);
					this.valueTextBox.TextChanged -= new EventHandler(this.OnTextBoxTextChanged);
					base.Controls.Remove(this.valueTextBox);
					this.valueTextBox.Dispose();
					this.valueTextBox = null;
				}
				// Re-lays out with the last size because label width, value width and the presence
				// of the TextBox all depend on the new item.
				this.LayoutParts(this.lastSize);
			}
		}

		/// <summary>
		/// Applies the scope to the TextBox when its handle exists, otherwise to the control; the
		/// stored value is also applied later to the list drop-down.
		/// </summary>
		void IInputScopeSupport.InputScope(InputScopeNameValue value)
		{
			this.inputScope = value;
			if (this.valueTextBox != null && this.valueTextBox.IsHandleCreated)
			{
				NativeMethods2.SetInputScope(this.valueTextBox.Handle, value);
			}
			else if (base.IsHandleCreated)
			{
				NativeMethods2.SetInputScope(base.Handle, value);
			}
		}

		/// <summary>
		/// Reports the TextBox's IME mode when the box has its own mode, and the control's mode
		/// when the box inherits.
		/// </summary>
		protected override ImeMode ImeModeBase
        {
			get
			{
				if (this.valueTextBox != null)
				{
					if (this.valueTextBox.ImeMode == ImeMode.Inherit)
					{
						return base.ImeModeBase;
					}
					return this.valueTextBox.ImeMode;
				}
				return base.ImeModeBase;
			}
			// Setting the mode forces the TextBox back to Inherit so both windows follow the
			// single value stored on the control.
			set
			{
				if (this.valueTextBox != null)
				{
					this.valueTextBox.ImeMode = ImeMode.Inherit;
				}
				base.ImeModeBase = value;
			}
        }

		/// <summary>
		/// Closes only the popups that are currently visible; used by CommitPendingChange and
		/// CancelPendingChange.
		/// </summary>
		private void CloseDropDowns()
		{
			if ((this.calendarDropDown != null) && this.calendarDropDown.Visible)
			{
				this.calendarDropDown.Close();
			}
			if ((this.valueDropDown != null) && this.valueDropDown.Visible)
			{
				this.valueDropDown.Close();
			}
			if ((this.contextMenu != null) && this.contextMenu.Visible)
			{
				this.contextMenu.Close();
			}
		}

		/// <summary>
		/// Returns the editor to its default state so it can be bound to another cell; every popup
		/// loses its handlers so none can call back into the old state.
		/// </summary>
		public void Reset()
		{
			this.sheetView = null;
			this.filterColumn = -1;
			this.showDropButton = true;
			this.showEditButton = true;
			this.showValue = true;
			this.measureText = true;
			this.contextMenuType = FilterBarContextMenuType.Text;
			this.buttonBaseSize = 0;
			this.editButtonImage = null;
			this.dropButtonImage = null;
			this.dropButtonActiveImage = null;
			this.scaleFactor = 1f;
			this.filterItem = null;
			// A fresh FilterData with the loaded flag cleared forces the next value drop-down or
			// dialog to load data for the new column.
			this.filterData = new FilterData();
			this.filterDataLoaded = false;
			if (this.valueTextBox != null)
			{
				this.valueTextBox.LostFocus -= new EventHandler(this.OnTextBoxLostFocus);
				this.valueTextBox.TextChanged -= new EventHandler(this.OnTextBoxTextChanged);
				base.Controls.Remove(this.valueTextBox);
				this.valueTextBox = null;
			}
			if (this.changeTimer != null)
			{
				this.changeTimer.Tick -= new EventHandler(this.OnChangeTimerTick);
				this.changeTimer = null;
			}
			if (this.calendarDropDown != null)
			{
				this.calendarDropDown.Opened -= new EventHandler(this.OnDropDownOpened);
				this.calendarDropDown.Closed -= new ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
				this.calendarDropDown.Dispose();
				this.calendarDropDown = null;
			}
			if (this.monthCalendar != null)
			{
				this.monthCalendar.DateSelected -= new DateRangeEventHandler(this.OnDateSelected);
				this.monthCalendar = null;
			}
			if (this.valueDropDown != null)
			{
				this.valueDropDown.Close();
				this.valueDropDown.Opened -= new EventHandler(this.OnDropDownOpened);
				this.valueDropDown.Closed -= new ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
				this.valueDropDown.Dispose();
				this.valueDropDown = null;
			}
			if (this.contextMenu != null)
			{
				this.contextMenu.Close();
				this.contextMenu.Opened -= new EventHandler(this.OnDropDownOpened);
				this.contextMenu.Closed -= new ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
				this.contextMenu.ItemClicked -= new ToolStripItemClickedEventHandler(this.OnMenuItemClicked);
				this.contextMenu.Dispose();
				this.contextMenu = null;
			}
			this.dropButtonBounds = Rectangle.Empty;
			this.editButtonBounds = Rectangle.Empty;
			this.valueBounds = Rectangle.Empty;
			this.valueButtonBounds = Rectangle.Empty;
			this.valueTextBounds = Rectangle.Empty;
			this.labelBounds = Rectangle.Empty;
			this.labelText = string.Empty;
			this.textColor = SystemColors.GrayText;
			this.objectValue = null;
			this.lastSize = Size.Empty;
			this.suppressTextEvents = false;
			this.dialogShowing = false;
			this.dropButtonPressed = false;
			this.valueButtonPressed = false;
			this.editButtonPressed = false;
		}

		/// <summary>
		/// Reset runs only on explicit disposal, then the device tracker is detached so it stops
		/// observing input.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Reset();
				if (this.statusTracker != null)
				{
					this.statusTracker.Detach();
					this.statusTracker = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Paints in a fixed order: background, drop button, edit button, value area, label. It
		/// reads only the rectangles from LayoutParts, so any change in what is shown must go
		/// through a new layout.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle cr = e.ClipRectangle;
			System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
			Brush brush = null;
			
			// Right-to-left only changes how text is drawn here; the mirrored positions were
			// already decided in LayoutParts.
			var isRtl = this.RightToLeft == RightToLeft.Yes;

			// background
			if(this.BackColor != Color.Empty)
            {
				brush = new SolidBrush(this.BackColor);
				e.Graphics.FillRectangle(brush, cr);
				brush.Dispose();
			}

			// drop down button
			if (!this.dropButtonBounds.IsEmpty)
			{
				// The active image is used when activeOverride is true, or when it is unset and
				// the current item counts as active.
				if ((!this.activeOverride.HasValue && this.IsFilterItemActive(ActiveFilterItem)) || (this.activeOverride.HasValue && this.activeOverride.Value))
				{
					e.Graphics.DrawImage(this.dropButtonActiveImage, this.dropButtonBounds);
				}
				else
				{
					e.Graphics.DrawImage(this.dropButtonImage, this.dropButtonBounds);
				}
			}

			// With a value shown, the value appears in a text-box frame with optional edit and
			// arrow buttons; otherwise a value is drawn plain and centred.
			bool isLabel = this.showValue && this.objectValue != null;
			Font font = (this.Font == null) ? EditBaseCellType.DefaultFont : this.Font;
			// The font is scaled by scaleFactor times 96 over the device DPI; at 144 DPI with
			// scaleFactor 1.5 the factor is exactly 1, and at 96 DPI with scaleFactor 2 the font
			// doubles.
			if (this.scaleFactor != 1f)
			{
				font = FontScaler.Scale(font, this.scaleFactor * 96f / e.Graphics.DpiX);
			}
			if (isLabel)
			{
				if (!this.editButtonBounds.IsEmpty)
				{
					e.Graphics.DrawImage(this.editButtonImage, this.editButtonBounds);
				}
			}
			if (!this.valueBounds.IsEmpty)
			{
				if (isLabel)
				{
					// Uses visual-style rendering when available and falls back to a
					// window-coloured fill with a border.
					if(TextBoxRenderer.IsSupported)
						TextBoxRenderer.DrawTextBox(e.Graphics, this.valueBounds, System.Windows.Forms.VisualStyles.TextBoxState.Normal);
					else
                    {
						e.Graphics.FillRectangle(SystemBrushes.Window, this.valueBounds);
						ControlPaint.DrawVisualStyleBorder(e.Graphics, this.valueBounds);
					}
					// A colour value is painted as a swatch inset by the integer part of
					// scaleFactor so the frame stays visible.
					if (this.objectValue is Color)
					{
						brush = new SolidBrush((Color)this.objectValue);
						Rectangle rect = this.valueBounds;
						rect.Inflate(-(int)this.scaleFactor, -(int)this.scaleFactor);
						e.Graphics.FillRectangle(brush, rect);
						brush.Dispose();
					}
					if (!this.valueButtonBounds.IsEmpty)
					{
						if(ComboBoxRenderer.IsSupported)
							ComboBoxRenderer.DrawDropDownButton(e.Graphics, this.valueButtonBounds, System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
						else
							ControlPaint.DrawComboButton(e.Graphics, this.valueButtonBounds, ButtonState.Normal);
					}
					if (!this.valueTextBounds.IsEmpty && !(this.objectValue is Color))
					{
						// Icons are centred without stretching: a 40-pixel-wide area with a
						// 16-pixel icon gives X + 12 and width 16, and height is handled the same
						// way.
						if (this.objectValue is Icon)
						{
							Icon icon = this.objectValue as Icon;
							Rectangle iconRect = this.valueTextBounds;
							if (iconRect.Width > icon.Size.Width)
							{
								iconRect.X += (iconRect.Width - icon.Size.Width) / 2;
								iconRect.Width = icon.Size.Width;
							}
							if (iconRect.Height > icon.Size.Height)
							{
								iconRect.Y += (iconRect.Height - icon.Size.Height) / 2;
								iconRect.Height = icon.Size.Height;
							}
							e.Graphics.DrawIcon(icon, iconRect);
						}
						else if (this.valueTextBox == null && this.objectValue != null)
						{
							// Text is painted only when there is no TextBox, since the TextBox
							// shows its own text over this area.
							DrawTextArgs textArgs = new DrawTextArgs(e.Graphics, this.formatter.FormatValue(this.objectValue), font, ForeColor, this.valueTextBounds)
							{
								VerticalAlignment = VerticalAlignment.Center,
								StringTrimming = StringTrimming.EllipsisCharacter,
								DrawRectHeight = this.valueTextBounds.Height,
								RightToLeft = isRtl
							};
							TextHelper.Draw(textArgs);
						}
					}
				}
				else if (this.objectValue != null)
				{
					// Without the text-box frame a colour fills the whole value rectangle and text
					// is centred horizontally.
					if (this.objectValue is Color)
					{
						brush = new SolidBrush((Color)this.objectValue);
						e.Graphics.FillRectangle(brush, this.valueBounds);
						brush.Dispose();
					}
					else if (this.objectValue is Icon)
					{
						Icon icon2 = this.objectValue as Icon;
						Rectangle iconRect2 = this.valueBounds;
						if (iconRect2.Width > icon2.Size.Width)
						{
							iconRect2.X += (iconRect2.Width - icon2.Size.Width) / 2;
							iconRect2.Width = icon2.Size.Width;
						}
						if (iconRect2.Height > icon2.Size.Height)
						{
							iconRect2.Y += (iconRect2.Height - icon2.Size.Height) / 2;
							iconRect2.Height = icon2.Size.Height;
						}
						e.Graphics.DrawIcon(icon2, iconRect2);
					}
					else if (this.objectValue != null)
					{
						DrawTextArgs textArgs2 = new DrawTextArgs(e.Graphics, this.formatter.FormatValue(this.objectValue), font, ForeColor, this.valueBounds)
						{
							HorizontalAlignment = HorizontalAlignment.Center,
							VerticalAlignment = VerticalAlignment.Center,
							StringTrimming = StringTrimming.EllipsisCharacter,
							DrawRectHeight = this.valueBounds.Height,
							RightToLeft = isRtl
						};
						TextHelper.Draw(textArgs2);
					}
				}
			}
			// The label takes whatever space is left on the leading side after the buttons and
			// value area.
			if (!this.labelBounds.IsEmpty)
			{
				DrawTextArgs textArgs3 = new DrawTextArgs(e.Graphics, this.labelText, font, this.textColor, this.labelBounds)
				{
					VerticalAlignment = VerticalAlignment.Center,
					StringTrimming = StringTrimming.EllipsisCharacter,
					DrawRectHeight = this.labelBounds.Height,
					RightToLeft = isRtl
				};
				TextHelper.Draw(textArgs3);
			}
			// Only the scaled font is disposed; the unscaled one belongs to the control or to the
			// default font.
			if (this.scaleFactor != 1f)
			{
				font.Dispose();
				font = null;
			}
			// Restoring the saved state undoes any transform or clip changes made while drawing.
			e.Graphics.Restore(state);
		}

        /// <summary>
        /// Carves the client area from its trailing edge, right in left-to-right and left in
        /// right-to-left: drop button, then edit button, then value area with an optional arrow,
        /// and the rest becomes the label. Each step shrinks full, so every later part sees only
        /// what is left.
        /// </summary>
        private void LayoutParts(Size a)
        {
            using (Graphics g = this.CreateGraphics())
            {
                bool isRtl = this.RightToLeft == RightToLeft.Yes;
                Rectangle full = new Rectangle(new Point(0, 0), a);
                if (!full.IsEmpty)
                {
                    // Square button side; for example buttonBaseSize 16 with scaleFactor 1.5 gives
                    // 24.
                    int drowDownButtonSize = (int)(this.buttonBaseSize * this.scaleFactor);
                    // The button is centred vertically when the row is taller than it: a 30-pixel
                    // row with a 24-pixel button gives Y = 3.
                    if (this.showDropButton)
                    {
                        // DropDown button begin
                        this.dropButtonBounds = new Rectangle(full.X, full.Height > drowDownButtonSize ? full.Y + ((full.Height - drowDownButtonSize) / 2) : full.Y, drowDownButtonSize, drowDownButtonSize);
                        if (!isRtl)
                        {
                            // In left-to-right the button is pushed to the right edge; in
                            // right-to-left it stays at the left and the free area starts after
                            // it.
                            this.dropButtonBounds.X += full.Width - this.dropButtonBounds.Width;
                        }
                        full.Width -= this.dropButtonBounds.Width;
                        if (isRtl)
                        {
                            full.X += this.dropButtonBounds.Width;
                        }
                        // Shrinks the button by the integer part of scaleFactor on each side, so a
                        // 24-pixel button at scale 1.5 becomes 22 pixels.
                        this.dropButtonBounds.Inflate(-(int)this.scaleFactor, -(int)this.scaleFactor);
                        // DropDown button end
                    }
                    else
                    {
                        this.dropButtonBounds = Rectangle.Empty;
                    }
                    // When the buttons use up the width nothing else is laid out, and the value
                    // and label rectangles keep their previous values.
                    if (full.Width > 0)
                    {
                        bool isLabel = this.showValue && this.objectValue != null;
                        Font font = (this.Font == null) ? EditBaseCellType.DefaultFont : this.Font;
                        if (this.scaleFactor != 1f)
                        {
                            font = FontScaler.Scale(font, this.scaleFactor * 96f / g.DpiX);
                        }
                        StringFormat format = new StringFormat();
                        format.FormatFlags |= StringFormatFlags.NoWrap;
                        DrawTextArgs dta = new DrawTextArgs(g, this.labelText, font, Color.Empty, full);
                        // Label width is measured only when measureText is on; otherwise it counts
                        // as zero and no label is laid out.
                        var labelTextSize = this.measureText ? Size.Ceiling(FarPoint.Win.Text.TextHelper.Measure(dta)) : Size.Empty;
                        dta.Text = this.formatter.FormatValue(this.objectValue);
                        // Natural width of the value: an icon's own size, a fixed 50 by 14 for a
                        // colour, or the measured formatted text.
                        Size itemSize = (this.objectValue is Icon) ? ((Icon)this.objectValue).Size : ((this.objectValue is Color) ? new Size(50, 14) : ((this.objectValue != null) ? Size.Ceiling(FarPoint.Win.Text.TextHelper.Measure(dta)) : Size.Empty));
                        // The value area is never narrower than dropButtonWidth times scaleFactor.
                        itemSize.Width = Math.Max(itemSize.Width, (int)(this.dropButtonWidth * this.scaleFactor));
                        if (format != null)
                        {
                            format.Dispose();
                            format = null;
                        }
                        if (isLabel)
                        {
                            // The edit button is laid out only for an editable list item with a
                            // visible value, the same conditions under which the setter creates
                            // the TextBox.
                            if (this.showEditButton && this.filterItem is IFilterListItem && (this.filterItem as IFilterListItem).IsObjectValueEditable)
                            {
                                this.editButtonBounds = new Rectangle(full.X, full.Height > drowDownButtonSize ? full.Y + (full.Height - drowDownButtonSize) / 2 : full.Y, drowDownButtonSize, drowDownButtonSize);
                                if (!isRtl)
                                {
                                    this.editButtonBounds.X += full.Width - this.editButtonBounds.Width;
                                }
                                full.Width -= this.editButtonBounds.Width;
                                if (isRtl)
                                {
                                    full.X += this.editButtonBounds.Width;
                                }
                                this.editButtonBounds.Inflate(-(int)this.scaleFactor, -(int)this.scaleFactor);
                            }
                            else
                            {
                                this.editButtonBounds = Rectangle.Empty;
                            }
                            if (full.Width > 0)
                            {
                                // Colour, custom and icon items get an arrow button inside the
                                // value area that opens the value drop-down.
                                bool isArrow = (this.filterItem is ColorFilterItem) || (this.filterItem is CustomFilterItem) || (this.filterItem is IconFilterItem);
                                // If label, value, arrow and padding fit, the value area takes
                                // everything except the label width; otherwise it takes only what
                                // it needs. With full 200, label 60, value 50, arrow 24 and scale
                                // 1, 138 is less than 200 so the width is 140.
                                int aw = ((labelTextSize.Width + itemSize.Width) + (isArrow ? drowDownButtonSize : 0)) + (int)(this.scaleFactor * 2) + 2 < full.Width ? (full.Width - labelTextSize.Width) : (itemSize.Width + (isArrow ? drowDownButtonSize : 0)) + (int)(this.scaleFactor * 2) + 2;
                                this.valueBounds = new Rectangle(full.X, full.Y, aw, full.Height);
                                if (!isRtl)
                                {
                                    this.valueBounds.X += full.Width - this.valueBounds.Width;
                                }
                                // Intersect clips the value area to the free space when its needed
                                // width is larger than what is left.
                                this.valueBounds.Intersect(full);
                                full.Width -= this.valueBounds.Width;
                                if (isRtl)
                                {
                                    full.X += this.valueBounds.Width;
                                }
                                this.valueBounds.Inflate(-(int)this.scaleFactor, -(int)this.scaleFactor);
                                if (!this.valueBounds.IsEmpty)
                                {
                                    // The text area sits one pixel inside the value frame so the
                                    // border stays visible.
                                    this.valueTextBounds = this.valueBounds;
                                    this.valueTextBounds.Inflate(-1, -1);
                                    if (isArrow)
                                    {
                                        // The arrow is as tall as the text area and 2 times
                                        // scaleFactor narrower than a button, placed at the
                                        // trailing edge of the text area.
                                        this.valueButtonBounds = new Rectangle(this.valueTextBounds.X, this.valueTextBounds.Y, drowDownButtonSize - (int)(this.scaleFactor * 2f), this.valueTextBounds.Height);
                                        if (!isRtl)
                                        {
                                            this.valueButtonBounds.X += this.valueTextBounds.Width - this.valueButtonBounds.Width;
                                        }
                                        this.valueButtonBounds.Intersect(this.valueTextBounds);
                                        this.valueTextBounds.Width -= this.valueButtonBounds.Width;
                                        if (isRtl)
                                        {
                                            this.valueTextBounds.X += this.valueButtonBounds.Width;
                                        }
                                        this.valueButtonBounds.Inflate(-1, -1);
                                    }
                                    else
                                    {
                                        this.valueButtonBounds = Rectangle.Empty;
                                    }
                                    // If the box's preferred height plus 2 does not fit, it is
                                    // stretched to fill the text area; otherwise it keeps its
                                    // height and is centred, so a 24-pixel area and an 18-pixel
                                    // box give Y + 3.
                                    if (this.valueTextBox != null)
                                    {
                                        this.valueTextBox.Font = font;
                                        this.valueTextBox.ForeColor = this.ForeColor;
                                        Size preferredSize = this.valueTextBox.GetPreferredSize(Size.Empty);
                                        if (preferredSize.Height + 2 > this.valueTextBounds.Height)
                                        {
                                            this.valueTextBox.Location = new Point(this.valueTextBounds.X + 2, this.valueTextBounds.Y);
                                            this.valueTextBox.AutoSize = false;
                                            this.valueTextBox.SetBounds(this.valueTextBounds.X + 2, this.valueTextBounds.Y, this.valueTextBounds.Width - 2, this.valueTextBounds.Height);
                                        }
                                        else
                                        {
                                            this.valueTextBox.Location = new Point(this.valueTextBounds.X + 2, this.valueTextBounds.Y + (this.valueTextBounds.Height - preferredSize.Height) / 2);
                                            this.valueTextBox.Width = this.valueTextBounds.Width - 2;
                                        }
                                    }
                                }
                            }
                        }
                        else if (this.objectValue != null)
                        {
                            // Without the text-box frame the value needs only its natural width
                            // plus 5 pixels, using the same fit-or-shrink rule as above.
                            int aw = (labelTextSize.Width + itemSize.Width + 5) < full.Width ? (full.Width - labelTextSize.Width) : (itemSize.Width + 5);
                            this.valueBounds = new Rectangle(full.X, full.Y, aw, full.Height);
                            if (!isRtl)
                            {
                                this.valueBounds.X += full.Width - this.valueBounds.Width;
                            }
                            this.valueBounds.Intersect(full);
                            full.Width -= this.valueBounds.Width;
                            if (isRtl)
                            {
                                full.X += this.valueBounds.Width;
                            }
                            this.valueBounds.Inflate(-(int)this.scaleFactor, -(int)this.scaleFactor);
                        }
                        // The label gets the remaining space, inset vertically by the integer part
                        // of scaleFactor and clipped back to that space.
                        if (full.Width > 0 && this.measureText)
                        {
                            this.labelBounds = full;
                            this.labelBounds.Inflate(0, -(int)this.scaleFactor);
                            this.labelBounds.Intersect(full);
                        }
                        else
                        {
                            this.labelBounds = Rectangle.Empty;
                        }
                        if (this.scaleFactor != 1f)
                        {
                            font.Dispose();
                            font = null;
                        }
                    }
                }
            }
            // Always repaints, even when the size was empty and nothing was recalculated.
            base.Invalidate();
        }

        /// <summary>
        /// Layout runs only when the size actually changes to a nonzero value, so repeated size
        /// events with the same size do no work.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            var bounds = base.Bounds;
            if (bounds.Size != Size.Empty)
            {
                var newSize = bounds.Size;
                if (this.lastSize != newSize)
                {
                    this.lastSize = newSize;
                    this.LayoutParts(this.lastSize);
                }
            }
        }

        /// <summary>
        /// Focus is passed on to the TextBox with its text selected so typing replaces the value.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (this.valueTextBox != null)
            {
                this.valueTextBox.Focus();
                this.valueTextBox.Select(this.valueTextBox.TextLength, 0);
                this.valueTextBox.SelectAll();
            }
        }


		/// <summary>
		/// Reports the TextBox losing focus as the editor losing focus, except while a popup or
		/// programmatic change has events suppressed.
		/// </summary>
		private void OnTextBoxLostFocus(object sender, EventArgs e)
		{
			if (!this.suppressTextEvents)
			{
				this.OnLostFocus(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Converts typed text into the item's value and schedules a delayed filter change; empty
		/// text stores null.
		/// </summary>
		private void OnTextBoxTextChanged(object sender, EventArgs e)
		{
			if (!this.suppressTextEvents && this.filterItem is IFilterListItem)
			{
				var str = ((TextBox)sender).Text;
				object value = null;
				if (!string.IsNullOrEmpty(str))
				{
					// For Equal the value stays a string: with the formatter enabled it is parsed
					// and formatted back to a normal form, otherwise the raw text is kept.
					if (this.isEqualCondition)
					{
						if (this.FormatterEnabled)
						{
							value = this.formatter.FormatValue(this.formatter.Parse(str));
						}
						else
						{
							value = str;
						}
					}
					else
					{
						// Other operators need a typed value, so the text is parsed with exact
						// parsing turned on for this call and the formatter's previous setting is
						// put back afterwards.
						var isFormatEnabled = this.formatter.ExactParseEnabled;
						this.formatter.ExactParseEnabled = true;
						value = this.formatter.Parse(str);
						this.formatter.ExactParseEnabled = isFormatEnabled;
					}
				}
				((IFilterListItem)this.filterItem).ObjectValue = value;
				// Uses changeDelay so each keystroke does not refilter the sheet right away.
				this.NotifyFilterChanged(this.changeDelay);
			}
		}

		/// <summary>
		/// Raises TextChanged, then raises filterChanged either at once or after a delay. A pending
		/// timer is stopped first, so with a 500 ms delay and keystrokes at 0, 200 and 400 ms only
		/// one change is raised, at about 900 ms.
		/// </summary>
		private void NotifyFilterChanged(int a)
		{
			// TextChanged goes out before the suppress check, so listeners hear about every edit
			// even when filterChanged is suppressed.
			this.OnTextChanged(EventArgs.Empty);
			if (this.suppressChanged || this.filterChanged == null)
			{
				return;
			}
			if (this.changeTimer == null)
			{
				this.changeTimer = new Timer();
				this.changeTimer.Tick += this.OnChangeTimerTick;
			}
			else
			{
				this.changeTimer.Stop();
			}
			// An immediate change also repaints the drop button, since the new item may switch
			// between the active and normal image.
			if (a <= 0)
			{
				this.filterChanged(this, EventArgs.Empty);
				if (!this.dropButtonBounds.IsEmpty)
				{
					base.Invalidate(this.dropButtonBounds);
				}
			}
			else
			{
				this.changeTimer.Interval = a;
				this.changeTimer.Start();
			}
		}

		/// <summary>
		/// The timer is one-shot: it stops before raising, so each delayed notification fires once.
		/// </summary>
		private void OnChangeTimerTick(object a, EventArgs b)
		{
			this.changeTimer.Stop();
			this.filterChanged(this, EventArgs.Empty);
			if (!this.dropButtonBounds.IsEmpty)
			{
				base.Invalidate(this.dropButtonBounds);
			}
		}

		/// <summary>
		/// Set by the host; read only when touch input is detected.
		/// </summary>
		internal float DpiScale
		{
			get
			{
				return this.dpiScale;
			}
			set
			{
				this.dpiScale = value;
			}
		}

		/// <summary>
		/// True only when the last input was touch, not mouse or pen.
		/// </summary>
		internal bool IsStylusDevice
		{
			get
			{
				return this.statusTracker.DeviceType == MessageDeviceType.Touch;
			}
		}

		/// <summary>
		/// Creates a menu item whose Name is both the key used to check items and the value
		/// OnMenuItemClicked switches on, so names must match those cases and the enum names parsed
		/// there.
		/// </summary>
		private ToolStripMenuItem CreateMenuItem(string a, string b)
		{
			ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
			toolStripMenuItem.Name = a;
			toolStripMenuItem.Text = b;
			toolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
			toolStripMenuItem.ImageAlign = ContentAlignment.MiddleCenter;
			// For touch the item is made taller: with an auto-sized menu, a 22-pixel item at
			// DpiScale 1.5 becomes 33 pixels, so 11 extra pixels are split as 5 of padding above
			// and below; otherwise the height is set directly.
			if (this.IsStylusDevice)
			{
				if (this.contextMenu.AutoSize)
				{
					int num = (int)Math.Round(this.DpiScale * (double)toolStripMenuItem.Height);
					num = (num - toolStripMenuItem.Height) / 2;
					toolStripMenuItem.Padding = new Padding(toolStripMenuItem.Padding.Left, num, toolStripMenuItem.Padding.Right, num);
				}
				else
				{
					toolStripMenuItem.Height = (int)Math.Round((double)toolStripMenuItem.Height * this.DpiScale);
				}
			}
			return toolStripMenuItem;
		}

		/// <summary>
		/// Moves a popup so it stays on the screen of its anchor point: a negative Y becomes 0, and
		/// a popup that would pass the bottom of the working area is flipped above the anchor
		/// rectangle with a 5-pixel gap.
		/// </summary>
		private Point AdjustPopupLocation(Point a, Control b, Rectangle c)
		{
			Point result = a;
			Screen screen = Screen.FromPoint(a);
			if (a.Y < 0)
			{
				a.Y = 0;
			}
			Size preferredSize = b.GetPreferredSize(new Size(0, 0));
			// Example: anchor Y 900, popup 300 high, anchor 20 high and working-area bottom 1040;
			// 1200 passes 1040, so Y becomes 900 - 300 - 20 - 5 = 575.
			if (a.Y + preferredSize.Height > screen.WorkingArea.Bottom)
			{
				a.Y = a.Y - preferredSize.Height - c.Height - 5;
				// When the flipped position is still near the top, the popup is moved 15 pixels
				// right, or placed to the left of the original X if that would pass the right
				// edge.
				if (a.Y - preferredSize.Height < 0)
				{
					a.X += 15;
					if (a.X + preferredSize.Width > screen.WorkingArea.Right)
					{
						a.X = result.X - preferredSize.Width - 5;
					}
				}
			}
			return a;
		}

		/// <summary>
		/// Runs the filter-bar click logic on mouse-up; it does nothing while a popup is open or
		/// before a sheet and column are bound.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (this.suppressTextEvents || this.sheetView == null || this.filterColumn < 0)
			{
				return;
			}
			bool flag = this.dropButtonBounds.Contains(e.Location);
			bool flag2 = this.editButtonBounds.Contains(e.Location);
			bool flag3 = this.valueButtonBounds.Contains(e.Location);
			// A mouse-up on the button whose popup was just open only clears the pressed flags and
			// returns, so the popup is not reopened.
			if ((flag && this.dropButtonPressed) || (flag2 && this.editButtonPressed) || (flag3 && this.valueButtonPressed))
			{
				this.dropButtonPressed = (this.editButtonPressed = (this.valueButtonPressed = false));
				return;
			}
			this.dropButtonPressed = flag;
			this.editButtonPressed = flag2;
			this.valueButtonPressed = flag3;
			// The drop button opens the operator menu; one menu instance is reused, its items are
			// rebuilt on every open and cleared again in OnDropDownClosed.
			if (flag)
			{
				if (this.contextMenu == null)
				{
					this.contextMenu = new PaddedContextMenu();
					this.contextMenu.Renderer = new ModernMenuRenderer();
					this.contextMenu.AutoSizeItems = false;
					this.contextMenu.AutoSize = true;
					this.contextMenu.Opened += new EventHandler(this.OnDropDownOpened);
					this.contextMenu.Closed += new ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
					this.contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(this.OnMenuItemClicked);
				}
				// Item height scaling falls back to 1 when DpiScale is zero.
				if (this.DpiScale == 0f)
				{
					this.contextMenu.ItemHeightScale = 1f;
				}
				else
				{
					this.contextMenu.ItemHeightScale = this.DpiScale;
				}
				this.contextMenu.ScaleItemHeight = this.IsStylusDevice;
				// The colour menu chooses between cell colour, font colour and icon filtering; the
				// current item decides which entry is checked.
				if (this.contextMenuType == FilterBarContextMenuType.Color)
				{
					this.contextMenu.Items.Add(this.CreateMenuItem("NoFilter", ResourceStrings3.GetString("FilterBarContextMenu.NoFilter")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ByCell", ResourceStrings3.GetString("FilterBarContextMenu.ByCell")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ByFont", ResourceStrings3.GetString("FilterBarContextMenu.ByFont")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ByIcon", ResourceStrings3.GetString("FilterBarContextMenu.ByIcon")));
					if (this.filterItem == null)
					{
						((ToolStripMenuItem)this.contextMenu.Items["NoFilter"]).Checked = true;
					}
					else if (this.contextMenuType == FilterBarContextMenuType.Color)
					{
						if (this.filterItem is ColorFilterItem)
						{
							if (((ColorFilterItem)this.filterItem).FilterTextColor)
							{
								((ToolStripMenuItem)this.contextMenu.Items["ByFont"]).Checked = true;
							}
							else
							{
								((ToolStripMenuItem)this.contextMenu.Items["ByCell"]).Checked = true;
							}
						}
						else if (this.filterItem is IconFilterItem)
						{
							((ToolStripMenuItem)this.contextMenu.Items["ByIcon"]).Checked = true;
						}
					}
				}
				else if (this.contextMenuType == FilterBarContextMenuType.Text)
				{
					// The text menu offers equality, prefix, suffix, contains, blank and custom
					// options, checked according to the current item.
					this.contextMenu.Items.Add(this.CreateMenuItem("NoFilter", ResourceStrings3.GetString("FilterBarContextMenu.NoFilter")));
					this.contextMenu.Items.Add(this.CreateMenuItem("Equal", ResourceStrings3.GetString("FilterBarContextMenu.Equal")));
					this.contextMenu.Items.Add(this.CreateMenuItem("NotEqual", ResourceStrings3.GetString("FilterBarContextMenu.NotEqual")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("BeginsWith", ResourceStrings3.GetString("FilterBarContextMenu.BeginsWith")));
					this.contextMenu.Items.Add(this.CreateMenuItem("DoesNotBeginWith", ResourceStrings3.GetString("FilterBarContextMenu.DoesNotBeginWith")));
					this.contextMenu.Items.Add(this.CreateMenuItem("EndsWith", ResourceStrings3.GetString("FilterBarContextMenu.EndsWith")));
					this.contextMenu.Items.Add(this.CreateMenuItem("DoesNotEndWith", ResourceStrings3.GetString("FilterBarContextMenu.DoesNotEndWith")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("Contains", ResourceStrings3.GetString("FilterBarContextMenu.Contains")));
					this.contextMenu.Items.Add(this.CreateMenuItem("DoesNotContain", ResourceStrings3.GetString("FilterBarContextMenu.DoesNotContain")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("Blanks", ResourceStrings3.GetString("MultiValuesFilter.byBlank")));
					this.contextMenu.Items.Add(this.CreateMenuItem("NonBlanks", ResourceStrings3.GetString("MultiValuesFilter.byNotBlank")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("CustomFilter", ResourceStrings3.GetString("FilterBarContextMenu.CustomFilter")));
					if (this.filterItem == null)
					{
						((ToolStripMenuItem)this.contextMenu.Items["NoFilter"]).Checked = true;
					}
					else if (this.contextMenuType == FilterBarContextMenuType.Text)
					{
						// Two conditions always count as a custom filter; a single Equal or
						// NotEqual condition is mapped to a text option through SupportType, and
						// any other operator counts as custom.
						if (this.filterItem is CustomFilterItem)
						{
							CustomFilterItem customFilterItem = this.filterItem as CustomFilterItem;
							if (customFilterItem.FirstCondition != null && customFilterItem.SecondCondition != null)
							{
								((ToolStripMenuItem)this.contextMenu.Items["CustomFilter"]).Checked = true;
							}
							else if (customFilterItem.FirstCondition != null || customFilterItem.SecondCondition != null)
							{
								FilterCondition filterCondition = (customFilterItem.FirstCondition != null) ? customFilterItem.FirstCondition : customFilterItem.SecondCondition;
								if (filterCondition.Operator == CustomFilterOperatorType.Equal)
								{
									if (customFilterItem.SupportType == CustomFilterItem.FilterSupportType.Contains)
									{
										((ToolStripMenuItem)this.contextMenu.Items["Contains"]).Checked = true;
									}
									else if (customFilterItem.SupportType == CustomFilterItem.FilterSupportType.BeginsWith)
									{
										((ToolStripMenuItem)this.contextMenu.Items["BeginsWith"]).Checked = true;
									}
									else if (customFilterItem.SupportType == CustomFilterItem.FilterSupportType.EndsWith)
									{
										((ToolStripMenuItem)this.contextMenu.Items["EndsWith"]).Checked = true;
									}
									else
									{
										((ToolStripMenuItem)this.contextMenu.Items["Equal"]).Checked = true;
									}
								}
								else if (filterCondition.Operator == CustomFilterOperatorType.NotEqual)
								{
									if (customFilterItem.SupportType == CustomFilterItem.FilterSupportType.Contains)
									{
										((ToolStripMenuItem)this.contextMenu.Items["DoesNotContain"]).Checked = true;
									}
									else if (customFilterItem.SupportType == CustomFilterItem.FilterSupportType.BeginsWith)
									{
										((ToolStripMenuItem)this.contextMenu.Items["DoesNotBeginWith"]).Checked = true;
									}
									else if (customFilterItem.SupportType == CustomFilterItem.FilterSupportType.EndsWith)
									{
										((ToolStripMenuItem)this.contextMenu.Items["DoesNotEndWith"]).Checked = true;
									}
									else
									{
										((ToolStripMenuItem)this.contextMenu.Items["NotEqual"]).Checked = true;
									}
								}
								else
								{
									((ToolStripMenuItem)this.contextMenu.Items["CustomFilter"]).Checked = true;
								}
							}
						}
						else if (this.filterItem is MultiValuesFilterItem)
						{
							// A multi-values item with no listed values means a blanks or
							// non-blanks filter; with listed values no entry is checked.
							MultiValuesFilterItem multiValuesFilterItem = this.filterItem as MultiValuesFilterItem;
							if (multiValuesFilterItem.FilterItems.Count == 0)
							{
								if (multiValuesFilterItem.FilterBlank)
								{
									((ToolStripMenuItem)this.contextMenu.Items["Blanks"]).Checked = true;
								}
								else
								{
									((ToolStripMenuItem)this.contextMenu.Items["NonBlanks"]).Checked = true;
								}
							}
						}
					}
				}
				else if(this.contextMenuType == FilterBarContextMenuType.Number)
				{
					// The number menu adds comparison, between, top and bottom, and average
					// options to the common entries.
					this.contextMenu.Items.Add(this.CreateMenuItem("NoFilter", ResourceStrings3.GetString("FilterBarContextMenu.NoFilter")));
					this.contextMenu.Items.Add(this.CreateMenuItem("Equal", ResourceStrings3.GetString("FilterBarContextMenu.Equal")));
					this.contextMenu.Items.Add(this.CreateMenuItem("NotEqual", ResourceStrings3.GetString("FilterBarContextMenu.NotEqual")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("GreaterThan", ResourceStrings3.GetString("FilterBarContextMenu.GreaterThan")));
					this.contextMenu.Items.Add(this.CreateMenuItem("GreaterThanOrEqual", ResourceStrings3.GetString("FilterBarContextMenu.GreaterThanOrEqual")));
					this.contextMenu.Items.Add(this.CreateMenuItem("LessThan", ResourceStrings3.GetString("FilterBarContextMenu.LessThan")));
					this.contextMenu.Items.Add(this.CreateMenuItem("LessThanOrEqual", ResourceStrings3.GetString("FilterBarContextMenu.LessThanOrEqual")));
					this.contextMenu.Items.Add(this.CreateMenuItem("Between", ResourceStrings3.GetString("FilterBarContextMenu.Between")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("ByTopItems", ResourceStrings3.GetString("FilterBarContextMenu.ByTopItems")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ByBottomItems", ResourceStrings3.GetString("FilterBarContextMenu.ByBottomItems")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ByTopPercent", ResourceStrings3.GetString("FilterBarContextMenu.ByTopPercent")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ByBottomPercent", ResourceStrings3.GetString("FilterBarContextMenu.ByBottomPercent")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("AboveAverage", ResourceStrings3.GetString("FilterBarContextMenu.AboveAverage")));
					this.contextMenu.Items.Add(this.CreateMenuItem("BelowAverage", ResourceStrings3.GetString("FilterBarContextMenu.BelowAverage")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("Blanks", ResourceStrings3.GetString("MultiValuesFilter.byBlank")));
					this.contextMenu.Items.Add(this.CreateMenuItem("NonBlanks", ResourceStrings3.GetString("MultiValuesFilter.byNotBlank")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("CustomFilter", ResourceStrings3.GetString("FilterBarContextMenu.CustomFilter")));
					if (this.filterItem == null)
					{
						((ToolStripMenuItem)this.contextMenu.Items["NoFilter"]).Checked = true;
					}
					else if (this.contextMenuType == FilterBarContextMenuType.Number)
					{
						// For top or bottom filters IsDescending means top and IsPercent chooses
						// between the percent and item-count variants.
						if (this.filterItem is Top10FilterItem)
						{
							Top10FilterItem top10FilterItem = this.filterItem as Top10FilterItem;
							if (top10FilterItem.IsDescending)
							{
								if (top10FilterItem.IsPercent)
								{
									((ToolStripMenuItem)this.contextMenu.Items["ByTopPercent"]).Checked = true;
								}
								else
								{
									((ToolStripMenuItem)this.contextMenu.Items["ByTopItems"]).Checked = true;
								}
							}
							else if (top10FilterItem.IsPercent)
							{
								((ToolStripMenuItem)this.contextMenu.Items["ByBottomPercent"]).Checked = true;
							}
							else
							{
								((ToolStripMenuItem)this.contextMenu.Items["ByBottomItems"]).Checked = true;
							}
						}
						else if (this.filterItem is DynamicFilterItem)
						{
							DynamicFilterItem dynamicFilterItem = this.filterItem as DynamicFilterItem;
							if (dynamicFilterItem.Type == DynamicFilterType.AboveAverage)
							{
								((ToolStripMenuItem)this.contextMenu.Items["AboveAverage"]).Checked = true;
							}
							else if (dynamicFilterItem.Type == DynamicFilterType.BelowAverage)
							{
								((ToolStripMenuItem)this.contextMenu.Items["BelowAverage"]).Checked = true;
							}
						}
						else if (this.filterItem is CustomFilterItem)
						{
							CustomFilterItem customFilterItem2 = this.filterItem as CustomFilterItem;
							if (customFilterItem2.SecondCondition != null)
							{
								// Between means AND of a greater-or-equal and a less-or-equal
								// condition in either order; any other two-condition item is
								// custom.
								bool flag4 = customFilterItem2.And && ((customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.GreaterThanOrEqual && customFilterItem2.SecondCondition.Operator == CustomFilterOperatorType.LessThanOrEqual) || (customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.LessThanOrEqual && customFilterItem2.SecondCondition.Operator == CustomFilterOperatorType.GreaterThanOrEqual));
								if (flag4)
								{
									((ToolStripMenuItem)this.contextMenu.Items["Between"]).Checked = true;
								}
								else
								{
									((ToolStripMenuItem)this.contextMenu.Items["CustomFilter"]).Checked = true;
								}
							}
							else
							{
								// Equal is checked unless the condition matches display text with
								// a wildcard pattern: a leading star, or a trailing star not
								// escaped as "~*". So "abc" and "abc~*" check Equal, while "*abc"
								// falls through to the custom entry.
								if (customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.Equal && (!customFilterItem2.FirstCondition.UseDisplayText || string.IsNullOrEmpty(customFilterItem2.FirstCondition.TextValue) || (!customFilterItem2.FirstCondition.TextValue.StartsWith("*") && (!customFilterItem2.FirstCondition.TextValue.EndsWith("*") || customFilterItem2.FirstCondition.TextValue.EndsWith("~*")))))
								{
									((ToolStripMenuItem)this.contextMenu.Items["Equal"]).Checked = true;
								}
								else if (customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.NotEqual && (!customFilterItem2.FirstCondition.UseDisplayText || string.IsNullOrEmpty(customFilterItem2.FirstCondition.TextValue) || (!customFilterItem2.FirstCondition.TextValue.StartsWith("*") && (!customFilterItem2.FirstCondition.TextValue.EndsWith("*") || customFilterItem2.FirstCondition.TextValue.EndsWith("~*")))))
								{
									((ToolStripMenuItem)this.contextMenu.Items["NotEqual"]).Checked = true;
								}
								else if (customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.GreaterThan)
								{
									((ToolStripMenuItem)this.contextMenu.Items["GreaterThan"]).Checked = true;
								}
								else if (customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.GreaterThanOrEqual)
								{
									((ToolStripMenuItem)this.contextMenu.Items["GreaterThanOrEqual"]).Checked = true;
								}
								else if (customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.LessThan)
								{
									((ToolStripMenuItem)this.contextMenu.Items["LessThan"]).Checked = true;
								}
								else if (customFilterItem2.FirstCondition.Operator == CustomFilterOperatorType.LessThanOrEqual)
								{
									((ToolStripMenuItem)this.contextMenu.Items["LessThanOrEqual"]).Checked = true;
								}
								else
								{
									((ToolStripMenuItem)this.contextMenu.Items["CustomFilter"]).Checked = true;
								}
							}
						}
						else if (this.filterItem is MultiValuesFilterItem)
						{
							MultiValuesFilterItem multiValuesFilterItem2 = this.filterItem as MultiValuesFilterItem;
							if (multiValuesFilterItem2.FilterItems.Count == 0)
							{
								if (multiValuesFilterItem2.FilterBlank)
								{
									((ToolStripMenuItem)this.contextMenu.Items["Blanks"]).Checked = true;
								}
								else
								{
									((ToolStripMenuItem)this.contextMenu.Items["NonBlanks"]).Checked = true;
								}
							}
						}
					}
				}
				else if(this.contextMenuType == FilterBarContextMenuType.DateTime)
				{
					// The date menu uses the same item names as the number menu, so the shared
					// click handling applies, with Before and After texts on the LessThan and
					// GreaterThan items.
					this.contextMenu.Items.Add(this.CreateMenuItem("NoFilter", ResourceStrings3.GetString("FilterBarContextMenu.NoFilter")));
					this.contextMenu.Items.Add(this.CreateMenuItem("Equal", ResourceStrings3.GetString("FilterBarContextMenu.Equal")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("LessThan", ResourceStrings3.GetString("FilterBarContextMenu.Before")));
					this.contextMenu.Items.Add(this.CreateMenuItem("GreaterThan", ResourceStrings3.GetString("FilterBarContextMenu.After")));
					this.contextMenu.Items.Add(this.CreateMenuItem("Between", ResourceStrings3.GetString("FilterBarContextMenu.Between")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("Tomorrow", ResourceStrings3.GetString("FilterBarContextMenu.Tomorrow")));
					this.contextMenu.Items.Add(this.CreateMenuItem("Today", ResourceStrings3.GetString("FilterBarContextMenu.Today")));
					this.contextMenu.Items.Add(this.CreateMenuItem("Yesterday", ResourceStrings3.GetString("FilterBarContextMenu.Yesterday")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("NextWeek", ResourceStrings3.GetString("FilterBarContextMenu.NextWeek")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ThisWeek", ResourceStrings3.GetString("FilterBarContextMenu.ThisWeek")));
					this.contextMenu.Items.Add(this.CreateMenuItem("LastWeek", ResourceStrings3.GetString("FilterBarContextMenu.LastWeek")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("NextMonth", ResourceStrings3.GetString("FilterBarContextMenu.NextMonth")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ThisMonth", ResourceStrings3.GetString("FilterBarContextMenu.ThisMonth")));
					this.contextMenu.Items.Add(this.CreateMenuItem("LastMonth", ResourceStrings3.GetString("FilterBarContextMenu.LastMonth")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("NextQuarter", ResourceStrings3.GetString("FilterBarContextMenu.NextQuarter")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ThisQuarter", ResourceStrings3.GetString("FilterBarContextMenu.ThisQuarter")));
					this.contextMenu.Items.Add(this.CreateMenuItem("LastQuarter", ResourceStrings3.GetString("FilterBarContextMenu.LastQuarter")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("NextYear", ResourceStrings3.GetString("FilterBarContextMenu.NextYear")));
					this.contextMenu.Items.Add(this.CreateMenuItem("ThisYear", ResourceStrings3.GetString("FilterBarContextMenu.ThisYear")));
					this.contextMenu.Items.Add(this.CreateMenuItem("LastYear", ResourceStrings3.GetString("FilterBarContextMenu.LastYear")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("YearToDate", ResourceStrings3.GetString("FilterBarContextMenu.YearToDate")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					// The period submenu holds quarter and month items; its clicks do not reach
					// the menu's ItemClicked, so the same handler is wired to it here and unwired
					// in OnDropDownClosed.
					ToolStripMenuItem toolStripMenuItem = this.CreateMenuItem("AllDatesInThePeriod", ResourceStrings3.GetString("FilterBarContextMenu.AllDatesInThePeriod"));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("Q1", ResourceStrings3.GetString("FilterBarContextMenu.Q1")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("Q2", ResourceStrings3.GetString("FilterBarContextMenu.Q2")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("Q3", ResourceStrings3.GetString("FilterBarContextMenu.Q3")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("Q4", ResourceStrings3.GetString("FilterBarContextMenu.Q4")));
					toolStripMenuItem.DropDownItems.Add(new NonSelectableSeparator());
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M1", ResourceStrings3.GetString("FilterBarContextMenu.M1")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M2", ResourceStrings3.GetString("FilterBarContextMenu.M2")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M3", ResourceStrings3.GetString("FilterBarContextMenu.M3")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M4", ResourceStrings3.GetString("FilterBarContextMenu.M4")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M5", ResourceStrings3.GetString("FilterBarContextMenu.M5")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M6", ResourceStrings3.GetString("FilterBarContextMenu.M6")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M7", ResourceStrings3.GetString("FilterBarContextMenu.M7")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M8", ResourceStrings3.GetString("FilterBarContextMenu.M8")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M9", ResourceStrings3.GetString("FilterBarContextMenu.M9")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M10", ResourceStrings3.GetString("FilterBarContextMenu.M10")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M11", ResourceStrings3.GetString("FilterBarContextMenu.M11")));
					toolStripMenuItem.DropDownItems.Add(this.CreateMenuItem("M12", ResourceStrings3.GetString("FilterBarContextMenu.M12")));
                    toolStripMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(OnMenuItemClicked);
					this.contextMenu.Items.Add(toolStripMenuItem);
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("Blanks", ResourceStrings3.GetString("MultiValuesFilter.byBlank")));
					this.contextMenu.Items.Add(this.CreateMenuItem("NonBlanks", ResourceStrings3.GetString("MultiValuesFilter.byNotBlank")));
					this.contextMenu.Items.Add(new NonSelectableSeparator());
					this.contextMenu.Items.Add(this.CreateMenuItem("CustomFilter", ResourceStrings3.GetString("FilterBarContextMenu.CustomFilter")));
					if (this.filterItem == null)
					{
						((ToolStripMenuItem)this.contextMenu.Items["NoFilter"]).Checked = true;
					}
					else if (this.contextMenuType == FilterBarContextMenuType.DateTime)
					{
						// Records whether any date entry was checked, so a custom item that
						// matched none of them can fall back to the custom entry.
						bool isChecked = false;
						if (this.filterItem is DynamicFilterItem)
						{
							DynamicFilterItem dynamicFilterItem2 = this.filterItem as DynamicFilterItem;
							switch (dynamicFilterItem2.Type)
							{
							// Average types have no entry in the date menu, so nothing is checked
							// for them.
							case DynamicFilterType.AboveAverage:
							case DynamicFilterType.BelowAverage:
								break;
							// Quarter and month types check both the period submenu and the child
							// whose Name equals the enum name.
							case DynamicFilterType.M1:
							case DynamicFilterType.M2:
							case DynamicFilterType.M3:
							case DynamicFilterType.M4:
							case DynamicFilterType.M5:
							case DynamicFilterType.M6:
							case DynamicFilterType.M7:
							case DynamicFilterType.M8:
							case DynamicFilterType.M9:
							case DynamicFilterType.M10:
							case DynamicFilterType.M11:
							case DynamicFilterType.M12:
							case DynamicFilterType.Q1:
							case DynamicFilterType.Q2:
							case DynamicFilterType.Q3:
							case DynamicFilterType.Q4:
								ToolStripMenuItem toolStripMenuItem2 = (ToolStripMenuItem)this.contextMenu.Items["AllDatesInThePeriod"];
								toolStripMenuItem2.Checked = true;
								((ToolStripMenuItem)toolStripMenuItem2.DropDownItems[dynamicFilterItem2.Type.ToString()]).Checked = (isChecked = true);
								break;
							// Every other dynamic type is looked up by its enum name, which relies
							// on a top-level item with exactly that Name existing in this menu.
							default:
								((ToolStripMenuItem)this.contextMenu.Items[dynamicFilterItem2.Type.ToString()]).Checked = (isChecked = true);
								break;
							}
						}
						else if (this.filterItem is CustomFilterItem)
						{
							CustomFilterItem customFilterItem3 = this.filterItem as CustomFilterItem;
							if (customFilterItem3.FirstCondition != null && customFilterItem3.SecondCondition != null)
							{
								// Only a greater-or-equal and less-or-equal pair joined by AND
								// counts as Between here; other pairs fall to the custom entry
								// below.
								if (customFilterItem3.And && ((customFilterItem3.FirstCondition.Operator == CustomFilterOperatorType.GreaterThanOrEqual && customFilterItem3.SecondCondition.Operator == CustomFilterOperatorType.LessThanOrEqual) || (customFilterItem3.FirstCondition.Operator == CustomFilterOperatorType.LessThanOrEqual && customFilterItem3.SecondCondition.Operator == CustomFilterOperatorType.GreaterThanOrEqual)))
								{
									((ToolStripMenuItem)this.contextMenu.Items["Between"]).Checked = (isChecked = true);
								}
							}
							else if (customFilterItem3.FirstCondition != null || customFilterItem3.SecondCondition != null)
							{
								FilterCondition filterCondition2 = (customFilterItem3.FirstCondition != null) ? customFilterItem3.FirstCondition : customFilterItem3.SecondCondition;
								// Uses the same wildcard test as the number menu to tell plain
								// equality from a text pattern.
								if (filterCondition2.Operator == CustomFilterOperatorType.Equal && (!filterCondition2.UseDisplayText || string.IsNullOrEmpty(filterCondition2.TextValue) || (!filterCondition2.TextValue.StartsWith("*") && (!filterCondition2.TextValue.EndsWith("*") || filterCondition2.TextValue.EndsWith("~*")))))
								{
									((ToolStripMenuItem)this.contextMenu.Items["Equal"]).Checked = (isChecked = true);
								}
								else if (filterCondition2.Operator == CustomFilterOperatorType.LessThan)
								{
									((ToolStripMenuItem)this.contextMenu.Items["LessThan"]).Checked = (isChecked = true);
								}
								else if (filterCondition2.Operator == CustomFilterOperatorType.GreaterThan)
								{
									((ToolStripMenuItem)this.contextMenu.Items["GreaterThan"]).Checked = (isChecked = true);
								}
							}
							// A custom item with a condition that matched no specific entry checks
							// the custom entry.
							if (!isChecked && (customFilterItem3.FirstCondition != null || customFilterItem3.SecondCondition != null))
							{
								((ToolStripMenuItem)this.contextMenu.Items["CustomFilter"]).Checked = true;
							}
						}
						else if (this.filterItem is MultiValuesFilterItem)
						{
							MultiValuesFilterItem multiValuesFilterItem3 = this.filterItem as MultiValuesFilterItem;
							if (multiValuesFilterItem3.FilterItems.Count == 0)
							{
								if (multiValuesFilterItem3.FilterBlank)
								{
									((ToolStripMenuItem)this.contextMenu.Items["Blanks"]).Checked = true;
								}
								else
								{
									((ToolStripMenuItem)this.contextMenu.Items["NonBlanks"]).Checked = true;
								}
							}
						}
					}
				}
				// The menu is anchored just below the drop button, then kept on screen by
				// AdjustPopupLocation.
				Point point2 = base.PointToScreen(new Point(this.dropButtonBounds.X, this.dropButtonBounds.Y + this.dropButtonBounds.Height));
				point2 = this.AdjustPopupLocation(point2, this.contextMenu, this.dropButtonBounds);
				ContextMenuStrip menuStrip = this.contextMenu;
				// The sheet's RalraNo.RaiseBeforeRightClick lets the host replace the menu strip
				// or cancel showing it.
				BeforeRightClickEventArgs opening = this.sheetView.RalraNo.RaiseBeforeRightClick(this, e, menuStrip, ContextMenuType.FilterBar);
				if (opening != null)
					menuStrip = opening.ContextMenuStrip;
				if (opening == null || !opening.Cancel)
				{
					menuStrip.Show(point2);
					menuStrip.Focus();
					return;
				}
			}
			else
			{
				// The edit button opens a calendar hosted in a drop-down, created once and reused.
				if (flag2)
				{
					if (this.monthCalendar == null)
					{
						this.monthCalendar = new MonthCalendar();
						this.monthCalendar.Dock = DockStyle.Fill;
						this.monthCalendar.DateSelected += new DateRangeEventHandler(this.OnDateSelected);
						ToolStripControlHost calendarHost = new ToolStripControlHost(this.monthCalendar);
						calendarHost.Padding = (calendarHost.Margin = Padding.Empty);
						this.calendarDropDown = new ToolStripDropDown();
						this.calendarDropDown.Opened += new EventHandler(this.OnDropDownOpened);
						this.calendarDropDown.Closed += new ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
						this.calendarDropDown.Items.Add(calendarHost);
						this.calendarDropDown.Padding = (this.calendarDropDown.Margin = Padding.Empty);
					}
					// When the box text parses as a date, the calendar opens on that date;
					// otherwise it keeps its current date.
					object parsedValue = this.formatter.Parse(this.valueTextBox.Text);
					if (parsedValue is DateTime)
					{
						this.monthCalendar.SetDate((DateTime)parsedValue);
					}
					Point calendarLocation = base.PointToScreen(new Point(this.editButtonBounds.X, this.editButtonBounds.Y + this.editButtonBounds.Height));
					calendarLocation = this.AdjustPopupLocation(calendarLocation, this.calendarDropDown, this.editButtonBounds);
					this.calendarDropDown.Show(calendarLocation);
					this.calendarDropDown.Focus();
					return;
				}
				// The arrow button opens a value drop-down that is rebuilt on every click, after
				// closing, unhooking and disposing any earlier one.
				if (flag3)
				{
					if (this.valueDropDown != null)
					{
						this.valueDropDown.Close();
						this.valueDropDown.Opened -= new EventHandler(this.OnDropDownOpened);
						this.valueDropDown.Closed -= new ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
						this.valueDropDown.Dispose();
						this.valueDropDown = null;
					}
					this.valueDropDown = new ToolStripDropDown();
					this.valueDropDown.Padding = (this.valueDropDown.Margin = Padding.Empty);
					this.valueDropDown.Opened += new EventHandler(this.OnDropDownOpened);
					this.valueDropDown.Closed += new ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
					// Column values are loaded with ResourceStrings3.GetFilterData only on first
					// use and cached until Reset.
					if (!this.filterDataLoaded)
					{
						this.filterData = ResourceStrings3.GetFilterData(this.sheetView, this.sheetView.Worksheet.AutoFilter, this.filterColumn);
						this.filterDataLoaded = true;
					}
					Point location = Point.Empty;
					// Colour items get a fill picker listing either font colours or cell fills
					// from the column, chosen by FilterTextColor; if that list is empty no popup
					// is shown.
					if (this.filterItem is ColorFilterItem)
					{
						ColorFilterItem colorFilterItem = this.filterItem as ColorFilterItem;
						SpreadWorkbookImpl workbook = (SpreadWorkbookImpl)this.sheetView.Worksheet.Workbook;
						bool fontColorsFlag;
						bool fillsFlag;
						GrapeCity.Spreadsheet.Fill[] fills = FilterHelpers.GetFontColorFills(this.filterData, out fontColorsFlag, colorFilterItem.FilterTextColor);
						GrapeCity.Spreadsheet.Fill[] fills2 = FilterHelpers.GetFills(this.filterData, out fillsFlag, !colorFilterItem.FilterTextColor);
						if ((colorFilterItem.FilterTextColor && (fills == null || fills.Length == 0)) || (!colorFilterItem.FilterTextColor && (fills2 == null || fills2.Length == 0)))
						{
							return;
						}
						FillIconPicker dropDown = null;
						// An empty item opens the picker with nothing selected; otherwise the
						// current colour is preselected as a solid fill, or no fill when the value
						// is not a colour.
						if (this.isEmptyItem)
						{
							dropDown = new FillIconPicker(colorFilterItem.FilterTextColor ? fills : fills2, true, colorFilterItem.FilterTextColor ? fontColorsFlag : fillsFlag, workbook);
						}
						else
						{
							GrapeCity.Spreadsheet.Fill emptyFill;
							if (this.objectValue is Color)
							{
								GrapeCity.Spreadsheet.Color colorData = ((Color)this.objectValue).ToColorData();
								emptyFill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, colorData, colorData);
							}
							else
							{
								emptyFill = GrapeCity.Spreadsheet.Fill.NoFill;
							}
							dropDown = new FillIconPicker(colorFilterItem.FilterTextColor ? fills : fills2, emptyFill, colorFilterItem.FilterTextColor ? fontColorsFlag : fillsFlag, workbook);
						}
						// The picker is scaled from 96 DPI to the screen's DPI, so at 144 DPI it
						// grows by 1.5.
						using (Graphics graphics = dropDown.CreateGraphics())
						{
							dropDown.Scale(new SizeF(graphics.DpiX / 96f, graphics.DpiX / 96f));
						}
						if (this.IsStylusDevice)
						{
							dropDown.CellSize = new Size((int)Math.Round(dropDown.CellSize.Width * this.DpiScale), (int)Math.Round(dropDown.CellSize.Height * this.DpiScale));
						}
						dropDown.HasFooter = false;
						dropDown.ShowBorder = true;
						dropDown.Size = dropDown.CalculateFullSize();
						dropDown.HeaderText = ResourceStrings3.GetString(colorFilterItem.FilterTextColor ? "ColorFilter.byFontValue" : "ColorFilter.byCellValue");
						dropDown.ItemClicked += new FillIconPicker.ItemClickedHandler(this.OnPickerItemClicked);
						ToolStripControlHost toolStripControlHost = new ToolStripControlHost(dropDown);
						toolStripControlHost.AutoSize = false;
						toolStripControlHost.Padding = (toolStripControlHost.Margin = Padding.Empty);
						this.valueDropDown.Items.Add(toolStripControlHost);
						// The picker's right edge is aligned with the value area's right edge,
						// just below it.
						Point point3 = new Point(this.valueBounds.X + this.valueBounds.Width - dropDown.CalculateFullSize().Width, this.valueBounds.Y + this.valueBounds.Height);
						Point screenLocation = base.PointToScreen(point3);
						screenLocation = this.AdjustPopupLocation(screenLocation, this.valueDropDown, this.valueBounds);
						this.valueDropDown.Show(screenLocation);
						dropDown.Focus();
						return;
					}
					// Icon items get an icon picker built from the column's icon-set indexes; with
					// no icons in the data no popup is shown.
					if (this.filterItem is IconFilterItem)
					{
						if (this.filterData.Icons.Length == 0)
						{
							return;
						}
						bool iconsFlag;
						ConditionalFormattingIconSetIndex[] icons = FilterHelpers.GetIconSetIndexes(this.filterData, out iconsFlag);
						FillIconPicker dropDown = null;
						// An empty item opens with nothing selected; otherwise the item's current
						// icon is preselected.
						dropDown = ((this.isEmptyItem) ? new FillIconPicker(icons, iconsFlag, true) : new FillIconPicker(icons, iconsFlag, ((IconFilterItem)this.filterItem).IconSetIndex));
						using (Graphics graphics2 = dropDown.CreateGraphics())
						{
							dropDown.Scale(new SizeF(graphics2.DpiX / 96f, graphics2.DpiX / 96f));
						}
						if (this.IsStylusDevice)
						{
							dropDown.CellSize = new Size((int)Math.Round(dropDown.CellSize.Width * this.DpiScale), (int)Math.Round(dropDown.CellSize.Height * this.DpiScale));
							dropDown.BaseIconSize = (int)Math.Round(dropDown.BaseIconSize * this.DpiScale);
						}
						dropDown.HasFooter = false;
						dropDown.ShowBorder = true;
						dropDown.HeaderText = ResourceStrings3.GetString("IconFilter.Value");
						dropDown.Size = dropDown.CalculateFullSize();
						dropDown.ItemClicked += new FillIconPicker.ItemClickedHandler(this.OnPickerItemClicked);
						ToolStripControlHost toolStripControlHost2 = new ToolStripControlHost(dropDown);
						toolStripControlHost2.Padding = (toolStripControlHost2.Margin = Padding.Empty);
						toolStripControlHost2.AutoSize = false;
						this.valueDropDown.Items.Add(toolStripControlHost2);
						Point point = new Point(this.valueBounds.X + this.valueBounds.Width - dropDown.CalculateFullSize().Width, this.valueBounds.Y + this.valueBounds.Height);
						Point screenLocation2 = base.PointToScreen(point);
						screenLocation2 = this.AdjustPopupLocation(screenLocation2, this.valueDropDown, this.valueBounds);
						this.valueDropDown.Show(screenLocation2);
						dropDown.Focus();
						return;
					}
					// All other list items get a plain list of the column's distinct values, using
					// a larger font for touch.
					ListBox listBox = new ListBox();
					if (this.IsStylusDevice)
					{
						listBox.Font = FontScaler.Scale(listBox.Font, this.DpiScale);
						this.ownsListFont = true;
					}
					object[] items = FilterHelpers.BuildFilterValues(this.filterData, this.sheetView.Worksheet);
					if (items.Length == 0)
					{
						return;
					}
					listBox.Items.AddRange(items);
					listBox.MouseMove += new MouseEventHandler(this.OnListBoxMouseMove);
					listBox.MouseUp += new MouseEventHandler(this.OnListBoxMouseUp);
					listBox.KeyDown += new KeyEventHandler(this.OnListBoxKeyDown);
					listBox.AutoSize = false;
					Size preferredSize = listBox.GetPreferredSize(Size.Empty);
					// Height is set to whole rows for at most 10 items, so 25 items of 15 pixels
					// give a 150-pixel client area with scrolling.
					listBox.IntegralHeight = false;
					int itemHeight = listBox.GetItemRectangle(0).Height;
					listBox.ClientSize = new Size(listBox.ClientSize.Width, itemHeight * Math.Min(listBox.Items.Count, 10));
					// Width is at least the value area's width and otherwise the preferred width
					// capped at 150 pixels.
					listBox.Width = Math.Max(this.valueBounds.Width, Math.Min(preferredSize.Width, 150));
					ToolStripControlHost toolStripControlHost3 = new ToolStripControlHost(listBox);
					toolStripControlHost3.AutoSize = false;
					toolStripControlHost3.Padding = (toolStripControlHost3.Margin = Padding.Empty);
					this.valueDropDown.Items.Add(toolStripControlHost3);
					Point point4 = new Point(this.valueBounds.X, this.valueBounds.Y + this.valueBounds.Height);
					Point point5 = base.PointToScreen(point4);
					point5 = this.AdjustPopupLocation(point5, this.valueDropDown, this.valueBounds);
					this.valueDropDown.Show(point5);
					// The stored input scope is applied to the list and its drop-down once they
					// have window handles, but only when it was set from its initial value.
					if (listBox != null)
					{
						if (listBox.IsHandleCreated)
						{
							if (this.inputScope != (InputScopeNameValue)0xffff)
							{
								NativeMethods2.SetInputScope(listBox.Handle, this.inputScope);
								NativeMethods2.SetInputScope(this.valueDropDown.Handle, this.inputScope);
							}
						}
					}
					listBox.Focus();
					return;
				}
				// A click in the text area gives the TextBox focus if it does not already have it.
				if (this.valueTextBounds.Contains(e.Location) && this.valueTextBox != null && !this.valueTextBox.Focused)
				{
					this.valueTextBox.Focus();
				}
			}
		}

		/// <summary>
		/// Applies the chosen menu entry by replacing ActiveFilterItem according to the item's
		/// Name. Most cases end by raising EndEditing; the dialog cases raise End or Cancel
		/// themselves and return, and unknown names return without either.
		/// </summary>
		private void OnMenuItemClicked(object a, ToolStripItemClickedEventArgs b)
		{
			string name = b.ClickedItem.Name;
			switch (name)
			{
			// Clearing is reported at once and skipped when no filter is set.
			case "NoFilter":
				if (this.filterItem != null)
				{
					this.ActiveFilterItem = null;
					this.NotifyFilterChanged(0);
				}
				break;
			// A blanks filter is a multi-values item with no values and FilterBlank set; nothing
			// changes if that is already the current item.
			case "Blanks":
				if (!(this.filterItem is MultiValuesFilterItem) || ((MultiValuesFilterItem)this.filterItem).FilterItems.Count != 0 || !((MultiValuesFilterItem)this.filterItem).FilterBlank)
				{
					MultiValuesFilterItem item = new MultiValuesFilterItem();
					item.FilterBlank = true;
					this.ActiveFilterItem = item;
					this.NotifyFilterChanged(0);
				}
				break;
			// Non-blanks is stored as a custom NotEqual condition against a single space.
			case "NonBlanks":
				if (!(this.filterItem is MultiValuesFilterItem) || ((MultiValuesFilterItem)this.filterItem).FilterItems.Count != 0 || ((MultiValuesFilterItem)this.filterItem).FilterBlank)
				{
					CustomFilterItem item = new CustomFilterItem();
					item.FirstCondition = new FilterCondition(CustomFilterOperatorType.NotEqual, " ");
					this.ActiveFilterItem = item;
					this.NotifyFilterChanged(0);
				}
				break;
			// Switching between cell and font colour keeps the current colour and whether the item
			// is only a placeholder.
			case "ByCell":
			{
				if (this.isEmptyItem)
				{
					this.ActiveFilterItem = new FilterBarEmptyItemWrapper(new ColorFilterItem(false, (this.objectValue is Color) ? ((Color)this.objectValue) : Color.Empty));
				}
				else
				{
					this.ActiveFilterItem = new ColorFilterItem(false, (this.objectValue is Color) ? ((Color)this.objectValue) : Color.Empty);
				}
				break;
			}
			case "ByFont":
			{
				if (this.isEmptyItem)
				{
					this.ActiveFilterItem = new FilterBarEmptyItemWrapper(new ColorFilterItem(true, (this.objectValue is Color) ? ((Color)this.objectValue) : Color.Empty));
				}
				else
				{
					this.ActiveFilterItem = new ColorFilterItem(true, (this.objectValue is Color) ? ((Color)this.objectValue) : Color.Empty);
				}
				break;
			}
			// A new icon filter starts as a placeholder with no icon, so its picker opens with
			// nothing selected.
			case "ByIcon":
				if (!(this.filterItem is IconFilterItem))
				{
					this.ActiveFilterItem = new FilterBarEmptyItemWrapper(new IconFilterItem(ConditionalFormattingIconSetIndex.NoIcon));
				}
				break;
			case "NotEqual":
			case "LessThan":
			case "Equal":
			case "GreaterThan":
			case "GreaterThanOrEqual":
			case "LessThanOrEqual":
			{
				// The item Name is parsed directly as the operator enum, so each of these names
				// must match an enum member exactly.
				CustomFilterOperatorType operatorType = (CustomFilterOperatorType)Enum.Parse(typeof(CustomFilterOperatorType), b.ClickedItem.Name);
				CustomFilterItem customFilterItem;
				if (!(this.filterItem is CustomFilterItem))
				{
					FilterCondition value = new FilterCondition()
					{
						Operator = operatorType
					};
					customFilterItem = new CustomFilterItem(value, null, false);
				}
				else
				{
					FilterCondition filterCondition = new FilterCondition()
					{
						Operator = operatorType
					};
					// The current value is carried over: switching to Equal turns it into a
					// formatted string, and leaving an Equal condition parses that string back
					// with exact parsing, so "12" under Equal can become the number 12 under
					// GreaterThan.
					object current = ((CustomFilterItem)this.filterItem).ObjectValue;
					if(operatorType == CustomFilterOperatorType.Equal)
                    {
						current = this.formatter.FormatValue(current);
					}
					else if (((CustomFilterItem)this.filterItem).FirstCondition.Operator == CustomFilterOperatorType.Equal)
					{
						var enableFormat = this.formatter.ExactParseEnabled;
						this.formatter.ExactParseEnabled = true;
						current = ((current != null) ? this.formatter.Parse(current.ToString()) : null);
						this.formatter.ExactParseEnabled = enableFormat;
					}
					filterCondition.SetValueAllowingNull(current);
					customFilterItem = new CustomFilterItem(filterCondition, null, false);
				}
				// Comparison items chosen from the date menu are marked for date comparison.
				if (this.contextMenuType == FilterBarContextMenuType.DateTime)
				{
					customFilterItem.SupportType = CustomFilterItem.FilterSupportType.DateComparison;
				}
				this.ActiveFilterItem = customFilterItem;
				break;
			}
			case "Contains":
			case "EndsWith":
			case "DoesNotContain":
			case "DoesNotEndWith":
			case "BeginsWith":
			case "DoesNotBeginWith":
			{
				// Maps the name to a match kind: Contains and DoesNotContain to Contains, the
				// begin names to BeginsWith, the rest to EndsWith.
				CustomFilterItem.FilterSupportType textCondition = (b.ClickedItem.Name == "Contains" || b.ClickedItem.Name == "DoesNotContain") ? CustomFilterItem.FilterSupportType.Contains : ((b.ClickedItem.Name == "BeginsWith" || b.ClickedItem.Name == "DoesNotBeginWith") ? CustomFilterItem.FilterSupportType.BeginsWith : CustomFilterItem.FilterSupportType.EndsWith);
				// Positive names use Equal and negative names use NotEqual on the pattern.
				CustomFilterOperatorType textOperator = (b.ClickedItem.Name == "Contains" || b.ClickedItem.Name == "BeginsWith" || b.ClickedItem.Name == "EndsWith") ? CustomFilterOperatorType.Equal : CustomFilterOperatorType.NotEqual;
				CustomFilterItem customFilterItem2 = this.filterItem as CustomFilterItem;
				// The item is rebuilt only when it is not already a single-condition custom item
				// with the same operator and match kind.
				if (customFilterItem2 == null || customFilterItem2.SecondCondition != null || customFilterItem2.FirstCondition.Operator != textOperator || customFilterItem2.SupportType != textCondition)
				{
					// A non-empty current value becomes a wildcard pattern: "abc" gives "*abc*"
					// for contains, "abc*" for begins and "*abc" for ends.
					if (this.filterItem is CustomFilterItem && ((CustomFilterItem)this.filterItem).ObjectValue != null && ((CustomFilterItem)this.filterItem).ObjectValue.ToString().Length != 0)
					{
						string text = ((CustomFilterItem)this.filterItem).ObjectValue.ToString();
						if (textCondition == CustomFilterItem.FilterSupportType.Contains)
						{
							text = "*" + text + "*";
						}
						else if (textCondition == CustomFilterItem.FilterSupportType.BeginsWith)
						{
							text += "*";
						}
						else
						{
							text = "*" + text;
						}
						customFilterItem2 = new CustomFilterItem(new FilterCondition(textOperator, text), null, false);
					}
					else
					{
						FilterCondition value2 = new FilterCondition()
						{
							Operator = textOperator
						};
						customFilterItem2 = new CustomFilterItem(value2, null, false);
					}
					customFilterItem2.SupportType = textCondition;
					this.ActiveFilterItem = customFilterItem2;
				}
				break;
			}
			case "Between":
			case "CustomFilter":
			{
				CustomAutoFilterDialog filterDialog;
				// The dialog needs the column values, so they are loaded here if no drop-down has
				// loaded them yet.
				if (!this.filterDataLoaded)
				{
					this.filterData = ResourceStrings3.GetFilterData(this.sheetView, this.sheetView.Worksheet.AutoFilter, this.filterColumn);
					this.filterDataLoaded = true;
				}
				// The custom entry, or a Between that is already checked, opens the general dialog
				// prefilled with the current item's Filter2; an unchecked Between opens a dialog
				// set to that type by name.
				if ((b.ClickedItem as ToolStripMenuItem).Checked || b.ClickedItem.Name == "CustomFilter")
				{
					object[] items = FilterHelpers.BuildFilterValues(this.filterData, this.sheetView.Worksheet);
					filterDialog = new CustomAutoFilterDialog(items, EnhancedFilter.CustomAutoFilterType.CustomFilter, this.contextMenuType == FilterBarContextMenuType.DateTime, FilterHelpers.GetColumnHeaderText(this.sheetView, this.filterColumn), true, ((IAutoFilterHost)this.filterItem)?.Filter2, this.filterData.DateValues != null && this.filterData.DateValues.Length != 0, this.formatterEnabled ? this.formatter : null, this.sheetView, false);
				}
				else
				{
					object[] items = FilterHelpers.BuildFilterValues(this.filterData, this.sheetView.Worksheet);
					filterDialog = new CustomAutoFilterDialog(items, (EnhancedFilter.CustomAutoFilterType)Enum.Parse(typeof(EnhancedFilter.CustomAutoFilterType), b.ClickedItem.Name), this.contextMenuType == FilterBarContextMenuType.DateTime, FilterHelpers.GetColumnHeaderText(this.sheetView, this.filterColumn), true, this.formatterEnabled ? this.formatter : null, this.sheetView, false);
				}
				// While the dialog is open, dialogShowing keeps text events suppressed after the
				// menu closes; both flags are cleared once it returns.
				this.dialogShowing = true;
				if (filterDialog.ShowDialog(this) == DialogResult.OK)
				{
					// The dialog's filter becomes the active item, taken from the result directly
					// when it can supply a filter item and converted from the worksheet filter
					// otherwise.
					this.ActiveFilterItem = ((filterDialog.AppliedFilter is IFilterItemProvider) ? ((IFilterItemProvider)filterDialog.AppliedFilter).FilterItem : FilterHelpers.ToSpreadFilterItem(this.sheetView.Worksheet, filterDialog.AppliedFilter));
					this.NotifyFilterChanged(0);
					this.OnEndEditing();
				}
				else
				{
					this.OnCancelEditing();
				}
				this.suppressTextEvents = (this.dialogShowing = false);
				return;
			}
			case "LastWeek":
			case "LastYear":
			case "Tomorrow":
			case "NextWeek":
			case "NextYear":
			case "ThisWeek":
			case "ThisYear":
			case "NextMonth":
			case "Yesterday":
			case "ThisMonth":
			case "LastMonth":
			case "Today":
			case "NextQuarter":
			case "ThisQuarter":
			case "LastQuarter":
			case "YearToDate":
			case "AboveAverage":
			case "BelowAverage":
			case "Q1":
			case "M1":
			case "Q2":
			case "M2":
			case "Q3":
			case "M3":
			case "Q4":
			case "M4":
			case "M5":
			case "M6":
			case "M7":
			case "M8":
			case "M9":
			case "M10":
			case "M11":
			case "M12":
			{
				// Relative date and average entries are parsed by name into the dynamic filter
				// type and applied only when they differ from the current one.
				DynamicFilterType dynamicType = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), b.ClickedItem.Name);
				if (!(this.filterItem is DynamicFilterItem) || ((DynamicFilterItem)this.filterItem).Type != dynamicType)
				{
					this.ActiveFilterItem = new DynamicFilterItem(dynamicType);
					this.NotifyFilterChanged(0);
				}
				break;
			}
			case "ByBottomPercent":
			case "ByTopItems":
			case "ByTopPercent":
			case "ByBottomItems":
			{
				// Top entries sort descending and percent entries filter by percentage; these two
				// flags select the variant.
				bool flag = b.ClickedItem.Name == "ByTopItems" || b.ClickedItem.Name == "ByTopPercent";
				bool flag2 = b.ClickedItem.Name == "ByTopPercent" || b.ClickedItem.Name == "ByBottomPercent";
				if (!(this.filterItem is Top10FilterItem) || ((Top10FilterItem)this.filterItem).IsDescending != flag || ((Top10FilterItem)this.filterItem).IsPercent != flag2)
				{
					// Switching between top or bottom variants keeps the current rank; a new top
					// or bottom filter starts at 10.
					if (this.filterItem is Top10FilterItem)
					{
						this.ActiveFilterItem = new Top10FilterItem(flag, ((Top10FilterItem)this.filterItem).Rank, flag2);
					}
					else
					{
						this.ActiveFilterItem = new Top10FilterItem(flag, 10, flag2);
					}
					this.NotifyFilterChanged(0);
				}
				break;
			}
			default:
				return;
			}
			// Reached by the cases that break rather than return, including those that left the
			// item unchanged.
			this.OnEndEditing();
		}

		/// <summary>
		/// Enter in the value list applies the selected entry, like a click, and closes the
		/// drop-down whether or not anything was applied.
		/// </summary>
		private void OnListBoxKeyDown(object a, KeyEventArgs b)
		{
			if (b.KeyCode == Keys.Return)
			{
				if (this.filterItem is IFilterListItem && ((ListBox)a).SelectedItem != null)
                {
                    object value = null;
                    // Equal without the formatter takes the entry's display text; otherwise the
                    // entry's stored value is used.
                    if (isEqualCondition && !formatterEnabled)
                    {
						value = ((FilterValueEntry)((ListBox)a).SelectedItem).Text;
					}
					else
                    {
						value = ((FilterValueEntry)((ListBox)a).SelectedItem).Value;
					}
					// Equal values are kept as strings, so a non-string value is formatted first.
					if (isEqualCondition && !(value is string))
                    {
						value = this.formatter.FormatValue(value);
					}
                    ((IFilterListItem)this.filterItem).ObjectValue = value;

					// Assigning the same item again re-runs the setter, which refreshes the label,
					// the TextBox text and the layout.
					this.ActiveFilterItem = this.filterItem;
					this.NotifyFilterChanged(0);
				}
				this.valueButtonPressed = false;
				this.valueDropDown.Close();
			}
		}

		/// <summary>
		/// A mouse-up inside the list applies the entry under the cursor, which OnListBoxMouseMove
		/// has already selected, and closes the drop-down.
		/// </summary>
		private void OnListBoxMouseUp(object a, MouseEventArgs b)
		{
			ListBox listBox = (ListBox)a;
			if (listBox.ClientRectangle.Contains(new Point(b.X, b.Y)))
			{
				if (this.filterItem is IFilterListItem)
				{
					object obj = null;
                    if (isEqualCondition && !formatterEnabled)
                    {
						obj = ((FilterValueEntry)((ListBox)a).SelectedItem).Text;
					}
					else
                    {
						obj = ((FilterValueEntry)((ListBox)a).SelectedItem).Value;
					}

					if (isEqualCondition && !(obj is string))
                    {
						obj = this.formatter.FormatValue(obj);
					}
					if (this.filterItem is CustomFilterItem)
					{
						CustomFilterItem customFilterItem = this.filterItem as CustomFilterItem;
						// Non-Equal conditions need a typed value, so the text is tried in order
						// as a calc error, a double, a boolean and a date; "3.5" becomes 3.5 and
						// "True" fails the number test and becomes true.
						if (customFilterItem.FirstCondition != null && customFilterItem.FirstCondition.Operator != CustomFilterOperatorType.Equal)
						{
							string str = obj.ToString();
							FarPoint.CalcEngine.CalcError calcError;
							double num;
							bool flag;
							DateTime dateTime;
							if (FarPoint.CalcEngine.CalcError.TryParse(str, out calcError))
							{
								obj = calcError;
							}
							else if (double.TryParse(str, out num))
							{
								obj = num;
							}
							else if (bool.TryParse(str, out flag))
							{
								obj = flag;
							}
							else if (DateTime.TryParse(str, out dateTime))
							{
								obj = dateTime;
							}
						}
					}
					((IFilterListItem)this.filterItem).ObjectValue = obj;
					this.ActiveFilterItem = this.filterItem;
					this.NotifyFilterChanged(0);
				}
				this.valueButtonPressed = false;
				this.valueDropDown.Close();
			}
		}

		/// <summary>
		/// Selection follows the mouse so the highlighted entry is the one a mouse-up applies.
		/// </summary>
		private void OnListBoxMouseMove(object a, MouseEventArgs b)
		{
			((ListBox)a).SelectedIndex = ((ListBox)a).IndexFromPoint(b.X, b.Y);
		}
		/// <summary>
		/// A picker click stores either the chosen fill's pattern colour or the chosen icon, after
		/// letting SelectionChanging replace it, then reports the change and ends editing.
		/// </summary>
		private void OnPickerItemClicked(object a, EventArgs b)
		{
			if (this.filterItem is IFilterListItem)
			{
				FillIconPicker colorFilterEditor = (FillIconPicker)a;
				object value = null;
				if (colorFilterEditor.IsFillMode)
				{
					value = colorFilterEditor.SelectedFill.PatternColor.ToDrawingColor(this.sheetView.Worksheet.Workbook);
				}
				else
				{
					value = colorFilterEditor.SelectedIcon;
				}
				((IFilterListItem)this.filterItem).ObjectValue = RaiseSelectionChanging(value);
				this.ActiveFilterItem = this.filterItem;
				this.NotifyFilterChanged(0);
				this.OnEndEditing();
			}
			this.valueDropDown.Close();
		}

		/// <summary>
		/// A calendar pick stores the date, as a formatted string under Equal, after
		/// SelectionChanging handlers may replace it.
		/// </summary>
		private void OnDateSelected(object a, DateRangeEventArgs b)
		{
			if (this.filterItem is IFilterListItem)
			{
				var value = RaiseSelectionChanging(isEqualCondition ? this.formatter.FormatValue(b.Start.Date) : b.Start.Date);
				// A handler may return a non-string under Equal, so the value is formatted again
				// to keep the string rule.
				if (this.isEqualCondition && !(value is string))
				{
					value = this.formatter.FormatValue(value);
				}
				((IFilterListItem)this.filterItem).ObjectValue = value;
				this.ActiveFilterItem = this.filterItem;
				this.NotifyFilterChanged(0);
			}
			this.calendarDropDown.Close();
		}

        /// <summary>
        /// Every popup sets this on opening so the TextBox handlers and OnMouseUp ignore events
        /// while it is shown.
        /// </summary>
        private void OnDropDownOpened(object a, EventArgs b)
        {
            this.suppressTextEvents = true;
        }

        /// <summary>
        /// Cleans up after any popup closes. Pressed flags survive only when the cursor is still
        /// over the matching button, so the mouse-up that closed the popup is seen as a second
        /// click and does not reopen it.
        /// </summary>
        private void OnDropDownClosed(object a, ToolStripDropDownClosedEventArgs b)
        {
            Point point = this.PointToClient(Cursor.Position);
            if (this.dropButtonPressed && !this.dropButtonBounds.Contains(point))
            {
                this.dropButtonPressed = false;
            }
            if (this.editButtonPressed && !this.editButtonBounds.Contains(point))
            {
                this.editButtonPressed = false;
            }
            if (this.valueButtonPressed && !this.valueButtonBounds.Contains(point))
            {
                this.valueButtonPressed = false;
            }
            // The context menu's submenu handler is removed and its items cleared, to be rebuilt
            // on the next open.
            if (a is PaddedContextMenu)
            {
                PaddedContextMenu filterBarContextMenu = a as PaddedContextMenu;
                if (filterBarContextMenu.Items["AllDatesInThePeriod"] != null)
                {
                    ((ToolStripMenuItem)filterBarContextMenu.Items["AllDatesInThePeriod"]).DropDownItemClicked -= new ToolStripItemClickedEventHandler(this.OnMenuItemClicked);
                }
                filterBarContextMenu.Items.Clear();
                // While the custom dialog is open the suppression stays on; the dialog code clears
                // it when it returns.
                if (!this.dialogShowing)
                {
                    this.suppressTextEvents = false;
                    return;
                }
            }
            else if (a is ToolStripDropDown)
            {
                // Value drop-downs unhook the picker or list handlers, return focus to the TextBox
                // and dispose a touch-scaled list font this editor created.
                ToolStripDropDown toolStripDropDown = a as ToolStripDropDown;
                bool flag = false;
                foreach (ToolStripItem toolStripItem in toolStripDropDown.Items)
                {
                    if (toolStripItem is ToolStripControlHost)
                    {
                        FillIconPicker colorFilterEditor = ((ToolStripControlHost)toolStripItem).Control as FillIconPicker;
                        if (colorFilterEditor != null)
                        {
                            colorFilterEditor.ItemClicked -= new FillIconPicker.ItemClickedHandler(this.OnPickerItemClicked);
                            flag = true;
                        }
                        ListBox listBox = ((ToolStripControlHost)toolStripItem).Control as ListBox;
                        if (listBox != null)
                        {
                            if (this.valueTextBox != null)
                            {
                                this.valueTextBox.SelectAll();
                                this.valueTextBox.Focus();
                            }
                            listBox.MouseMove -= new MouseEventHandler(this.OnListBoxMouseMove);
                            listBox.MouseUp -= new MouseEventHandler(this.OnListBoxMouseUp);
                            listBox.KeyDown -= new KeyEventHandler(this.OnListBoxKeyDown);
                            if (listBox.Font != null && this.ownsListFont)
                            {
                                listBox.Font.Dispose();
                                this.ownsListFont = false;
                            }
                            flag = true;
                        }
                    }
                }
                if (flag)
                {
                    toolStripDropDown.Items.Clear();
                }
                this.suppressTextEvents = false;
            }
        }

        /// <summary>
        /// Reads the mode from the TextBox when one exists; setting writes it to both the TextBox
        /// and the control so either window keeps it.
        /// </summary>
        public ImeSentenceMode ImeSentenceMode
        {
            get
            {
                if (this.valueTextBox != null)
                {
                    return spreadImeHelper.GetImeSentenceMode(this.valueTextBox.Handle);
                }
                return spreadImeHelper.GetImeSentenceMode(base.Handle);
            }
            set
            {
                if (this.valueTextBox != null)
                {
                    spreadImeHelper.SetImeSentenceMode(this.valueTextBox.Handle, value);
                }
                spreadImeHelper.SetImeSentenceMode(base.Handle, value);
            }
        }

        /// <summary>
        /// Stops any pending delayed change, closes popups and raises filterChanged at once,
        /// whether or not a change was pending and regardless of suppressChanged.
        /// </summary>
        internal void CommitPendingChange()
        {
            if (this.changeTimer != null && this.changeTimer.Enabled)
            {
                this.changeTimer.Stop();
            }
            this.CloseDropDowns();
            if (this.filterChanged != null)
            {
                this.filterChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops any pending delayed change without raising it, so that edit is never reported, and
        /// closes popups.
        /// </summary>
        internal void CancelPendingChange()
        {
            if (this.changeTimer != null && this.changeTimer.Enabled)
            {
                this.changeTimer.Stop();
            }
            this.CloseDropDowns();
        }

        /// <summary>
        /// Converts between typed values and text for the TextBox, list, calendar and menu
        /// conversions; it must be set before a non-string value is shown or laid out.
        /// </summary>
        internal GeneralFormatter Formatter
        {
            get
            {
                return this.formatter;
            }
            set
            {
                this.formatter = value;
            }
        }

        /// <summary>
        /// When off, Equal edits keep raw text and list display text, and the custom dialog gets no
        /// formatter.
        /// </summary>
        internal bool FormatterEnabled
        {
            get
            {
                return this.formatterEnabled;
            }
            set
            {
                this.formatterEnabled = value;
            }
        }

		/// <summary>
		/// Lets the host adjust a value picked from a fill, icon or calendar popup before it is
		/// stored; same lock-free accessors as the public events.
		/// </summary>
		internal event FilterBarDropDownSelectionChangingEventHandler SelectionChanging
		{
			add
			{
				var handler = this.selectionChanging;
				FilterBarDropDownSelectionChangingEventHandler comparand;
				do
				{
					comparand = handler;
					FilterBarDropDownSelectionChangingEventHandler handler3 = (FilterBarDropDownSelectionChangingEventHandler)Delegate.Combine(comparand, value);
					handler = Interlocked.CompareExchange(ref this.selectionChanging, handler3, comparand);
				}
				while (handler != comparand);
			}
			remove
			{
				var handler = this.selectionChanging;
				FilterBarDropDownSelectionChangingEventHandler comparand;
				do
				{
					comparand = handler;
					FilterBarDropDownSelectionChangingEventHandler handler3 = (FilterBarDropDownSelectionChangingEventHandler)Delegate.Remove(comparand, value);
					handler = Interlocked.CompareExchange(ref this.selectionChanging, handler3, comparand);
				}
				while (handler != comparand);
			}
		}
		/// <summary>
		/// Returns the replacement value only when a handler set Handled; with no handlers, or none
		/// handling it, the picked value is returned unchanged.
		/// </summary>
		private object RaiseSelectionChanging(object a)
		{
			if (this.selectionChanging != null)
			{
				var value = new FilterBarDropDownSelectionChangingEventArgs(this.filterColumn, a);
				this.selectionChanging(this, value);
				if (value.Handled)
				{
					return value.ChangesObject;
				}
			}
			return a;
		}

		/// <summary>
		/// Decides which drop-button image OnPaint uses when activeOverride is unset. A custom item
		/// with a missing or empty condition value counts as inactive, a placeholder wrapper counts
		/// as active only when its IsEmpty is false, and any other non-null item counts as active.
		/// </summary>
		internal bool IsFilterItemActive(IFilterItem filterItem)
		{
			if (filterItem is CustomFilterItem)
			{
				CustomFilterItem customFilterItem = filterItem as CustomFilterItem;
				// A condition whose value is null or converts to an empty string does not filter
				// anything, so an Equal with value "" leaves the drop button in its normal image.
				if (customFilterItem.FirstCondition != null && (customFilterItem.FirstCondition.Value == null || customFilterItem.FirstCondition.Value.ToString().Length == 0))
				{
					return false;
				}
				if (customFilterItem.SecondCondition != null && (customFilterItem.SecondCondition.Value == null || customFilterItem.SecondCondition.Value.ToString().Length == 0))
				{
					return false;
				}
			}
			else if (filterItem is FilterBarEmptyItemWrapper)
			{
				return !((FilterBarEmptyItemWrapper)filterItem).IsEmpty;
			}
			return filterItem != null;
		}
	}

}
