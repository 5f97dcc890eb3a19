/*
 * Shows a list of items of type T in a floating drop-down owned by another control. The user picks
 * one with the mouse or keyboard, and ItemChosen is raised with the picked entry or index.
 * OnInitialize builds an owner-drawn ListBox that every other member works through. SetItems fills
 * it and sizes the window from the measured item text, while ScaleControl and ApplyScale set the
 * row height. When a description delegate is given, a second DescriptionWindow follows the
 * selection and is repositioned on each selection change, move, resize and show. ForwardKeyDown
 * and ForwardWindowMessage let keys reach the list while focus stays in the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.UI;

internal sealed class AutoCompleteList<T> : DropDownHost
{
	/// <summary>
	/// Row height in pixels at a scale of 1; ScaleControl and ApplyScale multiply it and round up.
	/// </summary>
	const int DefaultItemHeight = 17;
	
	const int BorderSize = 2;

	ListBox _listBox;

	/// <summary>
	/// Index of the row under the mouse, or -1. It is updated only in OnListMouseMove, and only
	/// when SelectOnMove is off and HoverBackColor is set.
	/// </summary>
	int _mouseOverIndex;

	/// <summary>
	/// Prefix of the last accepted item set, compared case-insensitively by SetItems to decide
	/// whether the old selection and scroll position are kept.
	/// </summary>
	string _prefix;

	DescriptionWindow _descriptionWindow;
	
	Func<T, string> _getDescription;

	Func<T, object> _getImage;

	/// <summary>
	/// DPI factor from the last ScaleControl call, (1,1) until then; drawing, sizing and ApplyScale
	/// all read it.
	/// </summary>
	SizeF _scalingFactor;

	/// <summary>
	/// Font size at creation, so ApplyScale always scales from this base and repeated calls do not
	/// compound.
	/// </summary>
	float _originalFontSize;

	private protected override int CornerPreference
	{
		get
		{
			return 0;
		}
	}

	protected override Cursor DefaultCursor
	{
		get
		{
			return Cursors.Default;
		}
	}

	// Events

	EventHandler<IntelliSenseItemEventArgs> _itemChosen;

	internal event EventHandler<IntelliSenseItemEventArgs> ItemChosen
	{
		add
		{
			// Lock-free subscribe: the new delegate is built from a snapshot, and the loop retries
			// whenever another thread replaced _itemChosen between the read and the
			// CompareExchange.
			EventHandler<IntelliSenseItemEventArgs> h, t;
			h = _itemChosen;
			do
			{
				t = h;
				EventHandler<IntelliSenseItemEventArgs> n = (EventHandler<IntelliSenseItemEventArgs>)Delegate.Combine(t, value);
				h = System.Threading.Interlocked.CompareExchange(ref _itemChosen, n, t);
			}
			while (h != t);
		}
		remove
		{
			// Same retry loop as add, so a concurrent add or remove is never lost.
			EventHandler<IntelliSenseItemEventArgs> h, t;
			h = _itemChosen;
			do
			{
				t = h;
				EventHandler<IntelliSenseItemEventArgs> n = (EventHandler<IntelliSenseItemEventArgs>)Delegate.Remove(t, value);
				h = System.Threading.Interlocked.CompareExchange(ref _itemChosen, n, t);
			}
			while (h != t);
		}
	}

	// Properties

	internal new int AnchorControl
	{
		get
		{
			return _visibleRowCount;
		}
		set
		{
			_visibleRowCount = value;
			// The height fits the given number of rows, with at least one row, plus the border: a
			// row height of 17 and a value of 5 give 87; a value of 0 gives 19.
			this.Height = AnchorLocation * Math.Max(1, value) + BorderSize;
		}
	}

	int _visibleRowCount;

	internal new int AnchorLocation
	{
		get
		{
			return _listBox.ItemHeight;
		}
	}

	int _maxVisibleItems = 12;

	bool _reserveIconSpace = true;

	bool _showFocusRectangle = true;

	bool _preserveFocus = true;

	bool _closeOnDeactivate;

	bool _acceptOnEnter;

	bool _selectOnMove;

	bool _selectOnMouseUp;

	Color _hoverBackColor;

	Color _selectedBackColor;

	Color _hoverSelectedBackColor;

	Color _focusBorderColor;

	// Constructors

	public AutoCompleteList(Control owner, IList<T> items, Func<T, object> getImage = null, Func<T, string> getDescription = null) : base(owner)
	{
		// The description window is created only when a description delegate exists; later code
		// checks _descriptionWindow for null to skip descriptions.
		bool showDescription = (getDescription != null);
		if (showDescription)
		{
			_descriptionWindow = new DescriptionWindow(owner, true);
			_getDescription = getDescription;
		}
		if (getImage != null)
		{
			_getImage = getImage;
		}
		// SetItems works on _listBox, so the list box from OnInitialize must exist by now. With a
		// null owner, the anchor is left unchanged. A prefix is passed only when items is an
		// IntelliSenseItems.
		SetItems(null, items, (items as IntelliSenseItems)?.Prefix);

		if (owner is CellEditorTextBox ajaContainer)
		{
			this.AccessibleName = ajaContainer.Spread.Name + "_AutoCompleteWindow";
			if (showDescription)
			{
				_descriptionWindow.AccessibleName = ajaContainer.Spread.Name + "_DescriptionWindow";
			}
		}
	}

	private protected override void OnInitialize()
	{
		base.OnInitialize();

		// Starts at no scaling so sizing and drawing work before any ScaleControl call.
		_scalingFactor = new SizeF(1, 1);

		// IntegralHeight is off so the list fills the window height set by SetItems exactly; owner
		// drawing routes all painting through OnListDrawItem.
		var innerControl = new ListBox {
			Dock = DockStyle.Fill,
			IntegralHeight = false,
			DrawMode = DrawMode.OwnerDrawFixed,
			ItemHeight = DefaultItemHeight,
			BorderStyle = BorderStyle.None
		};

		innerControl.DrawItem += OnListDrawItem;
		innerControl.SelectedIndexChanged += OnListSelectedIndexChanged;
		innerControl.KeyDown += OnListKeyDown;
		innerControl.MouseUp += OnListMouseUp;
		innerControl.MouseDown += OnListMouseDown;
		innerControl.MouseMove += OnListMouseMove;
		innerControl.DoubleClick += OnListDoubleClick;
		innerControl.GotFocus += OnListGotFocus;

		_originalFontSize = innerControl.Font.Size;

		AttachControl(innerControl);

		_listBox = innerControl;

		_mouseOverIndex = -1;
		this.BackColor = Color.White;
		this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
	}

	//Properties

	public bool CloseOnDeactivate
	{
		get
		{
			return _closeOnDeactivate;
		}
		set
		{
			_closeOnDeactivate = value;
		}
	}

	public bool AcceptOnEnter
	{
		get
		{
			return _acceptOnEnter;
		}
		set
		{
			_acceptOnEnter = value;
		}
	}

	public bool SelectOnMove
	{
		get
		{
			return _selectOnMove;
		}
		set
		{
			_selectOnMove = value;
		}
	}

	public int MaxVisibleItems
	{
		get
		{
			return _maxVisibleItems;
		}
		set
		{
			_maxVisibleItems = value;
		}
	}


	void OnListDoubleClick(System.Object sender, EventArgs e)
	{
		int index = _listBox.SelectedIndex;
		if (index >= 0)
		{
			ChooseSelectedItem();
		}
	}

	protected override void OnDeactivate(EventArgs e)
	{
		base.OnDeactivate(e);

		// Hides only when the option is on and the window is showing, so an already hidden window
		// is not hidden again.
		if (CloseOnDeactivate && this.Visible)
		{
			HideWindow();
		}
	}

	void OnListMouseDown(System.Object sender, MouseEventArgs e)
	{
		int i = _listBox.IndexFromPoint(e.Location);
		if (i >= 0)
		{
			_listBox.SelectedIndex = i;
		}
	}

	void OnListMouseUp(System.Object sender, MouseEventArgs e)
	{
		// Chooses only when the row released over is the one MouseDown selected, so a press on one
		// row and a release on another chooses nothing.
		if (SelectOnMouseUp)
		{
			int i = _listBox.IndexFromPoint(e.Location);
			if (i == _listBox.SelectedIndex)
			{
				ChooseSelectedItem();
			}
		}
	}

	void OnListGotFocus(System.Object sender, EventArgs e)
	{
		// With PreserveFocus off, focus given to the list is sent straight back to the anchor
		// control, so typing continues there.
		if (!PreserveFocus)
		{
			base.AnchorControl.Focus();
		}
	}

	void OnListMouseMove(System.Object sender, MouseEventArgs e)
	{
		if (SelectOnMove)
		{
			// select item on mouse hover
			this.OnListMouseDown(sender, e);
		}
		else if (!HoverBackColor.IsEmpty)
		{
			int hoverIndex = _listBox.IndexFromPoint(e.Location);
			// Only the old and new hovered rows are invalidated, so a hover change repaints two
			// rows instead of the whole list.
			if (hoverIndex >= 0 && hoverIndex != _mouseOverIndex)
			{
				if (_mouseOverIndex >= 0)
				{
					_listBox.Invalidate(_listBox.GetItemRectangle(_mouseOverIndex));
				}
				_mouseOverIndex = hoverIndex;
				if (hoverIndex >= 0)
				{
					// repaint hovered item
					_listBox.Invalidate(_listBox.GetItemRectangle(hoverIndex));
				}
			}
		}
	}

	void OnListKeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
			case Keys.Tab:
				this.ChooseSelectedItem();
				break;
			case Keys.Return:
				if (AcceptOnEnter)
				{
					this.ChooseSelectedItem();
				}
				break;
			case Keys.Escape:
				//set focus to owner and auto hide
				base.AnchorControl.Focus();
				this.HideWindow();
				break;
			default:
				break;
		}
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		// Tab is chosen here too, but only when the base class consumed it, because such a key may
		// never reach OnListKeyDown.
		if (base.ProcessDialogKey(keyData))
		{
			if (keyData == Keys.Tab)
			{
				ChooseSelectedItem();
			}
			return true;
		}
		return false;
	}

	internal void ForwardKeyDown(KeyEventArgs e)
	{
		int WM_KEYDOWN = 0x100;
		// Builds a WM_KEYDOWN for the list box with the key as wParam and a repeat count of 1 in
		// lParam. It is handed straight to the list's window procedure, so arrow keys typed in the
		// owner move the selection and OnListKeyDown runs as if the list had focus.
		var m = Message.Create(_listBox.Handle, WM_KEYDOWN,
			new IntPtr(e.KeyValue), new IntPtr(1));
		_listBox.WindowTarget.OnMessage(ref m);
	}

	void ChooseSelectedItem()
	{
		// The selection is read before the window hides. An Entry is reported as the entry itself;
		// any other item is reported by its index, which is -1 when nothing is selected.
		var item = _listBox.SelectedItem;
		int selectedIndex = _listBox.SelectedIndex;
		this.HideWindow();
		IntelliSenseItemEventArgs args;
		if (item is IntelliSenseItems.Entry)
		{
			IntelliSenseItems.Entry entry = (IntelliSenseItems.Entry)item;
			args = new IntelliSenseItemEventArgs(entry);
		}
		else
		{
			args = new IntelliSenseItemEventArgs(selectedIndex);
		}
		_itemChosen?.Invoke(this, args);
	}

	protected override void OnLocationChanged(EventArgs e)
	{
		base.OnLocationChanged(e);
		UpdateDescription();
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);
		UpdateDescription();
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		if (this.Visible)
		{
			UpdateDescription();
		}
		else
		{
			_descriptionWindow?.HideWindow();
		}
	}

	void OnListSelectedIndexChanged(System.Object sender, EventArgs e)
	{
		UpdateDescription();
	}

	void UpdateDescription()
	{
		// Nothing happens while hidden; OnVisibleChanged calls this again once the list is shown.
		if (this.Visible)
		{
			DescriptionWindow description = _descriptionWindow;
			var boxInner = _listBox;
			if (description != null && boxInner.SelectedIndex != -1)
			{
				T selectedItem = (T)boxInner.SelectedItem;
				string descText = _getDescription(selectedItem);
				// An empty or null description hides the window instead of showing an empty box.
				if (string.IsNullOrEmpty(descText))
				{
					if (description.Visible)
					{
						description.HideWindow();
					}
					return;
				}
				description.Text = descText;
				description.AnchorLocation = GetDescriptionLocation();
				description.ShowAnchored(null);
			}
		}
	}

	internal void ForwardWindowMessage(Message m)
	{
		// Sent synchronously, so the list box has handled the message before this returns.
		NativeMethods.SendMessage(_listBox.Handle, m.Msg, m.WParam, m.LParam);
	}


	Point GetDescriptionLocation()
	{
		var descSize = _descriptionWindow.Size;
		var boxInner = _listBox;

		// Offsetting by Top turns the row's list-relative Y into a screen Y, which is compared
		// with the screen working area below.
		var itemBounds = boxInner.GetItemRectangle(boxInner.SelectedIndex);
		itemBounds.Offset(0, Top);

		var workingArea = Screen.GetWorkingArea(this);

		var rightPt = new Point(Right, itemBounds.Bottom);
		// The tip goes right of the list when it fits inside the working area, otherwise left of
		// it.
		bool putOnRight = rightPt.X + descSize.Width < workingArea.Right;

		// The tip is centred on the row: with a row bottom of 300, a row height of 17 and a tip
		// height of 40, y = 300 - 40 + 11 = 271. If the row bottom lies below the working area,
		// the tip is pinned to that area's bottom.
		int y = (rightPt.Y < workingArea.Bottom)
			? rightPt.Y - descSize.Height + (descSize.Height - itemBounds.Height) / 2
			: workingArea.Bottom - descSize.Height;

		int LeftRightPadding = 3;

		int x = (putOnRight)
			? rightPt.X + LeftRightPadding
			: Left - LeftRightPadding - descSize.Width;

		// AnchorLocation is in the anchor control's client coordinates, so the screen point is
		// converted back.
		return base.AnchorControl.PointToClient(new Point(x, y));
	}

	public Color HoverBackColor
	{
		get
		{
			return _hoverBackColor;
		}
		set
		{
			_hoverBackColor = value;
		}
	}

	public Color SelectedBackColor
	{
		get
		{
			return _selectedBackColor;
		}
		set
		{
			_selectedBackColor = value;
		}
	}

	public Color HoverSelectedBackColor
	{
		get
		{
			return _hoverSelectedBackColor;
		}
		set
		{
			_hoverSelectedBackColor = value;
		}
	}

	public Color FocusBorderColor
	{
		get
		{
			return _focusBorderColor;
		}
		set
		{
			_focusBorderColor = value;
		}
	}

	public bool ShowFocusRectangle
	{
		get
		{
			return _showFocusRectangle;
		}
		set
		{
			_showFocusRectangle = value;
		}
	}

	public bool PreserveFocus
	{
		get
		{
			return _preserveFocus;
		}
		set
		{
			_preserveFocus = value;
		}
	}

	public bool SelectOnMouseUp
	{
		get
		{
			return _selectOnMouseUp;
		}
		set
		{
			_selectOnMouseUp = value;
		}
	}

	void OnListDrawItem(System.Object sender, DrawItemEventArgs e)
	{
		int index = e.Index;
		// A negative index comes with an empty list; only the background is painted.
		if (index < 0)
		{
			e.DrawBackground();
			return;
		}

		var boxInner = _listBox;

		Rectangle bounds = e.Bounds;
		T item = (T)boxInner.Items[index];
		object image = _getImage?.Invoke(item);

		int itemHeight = boxInner.ItemHeight;
		// The image column is one row-height square, present only when an image delegate exists.
		// Its left gap is 2 pixels times the horizontal scale, rounded away from zero, so a scale
		// of 1.5 gives 3.
		int imageSize = _getImage == null ? 0 : itemHeight;
		int topPadding = (int)Math.Round(2 * _scalingFactor.Width, MidpointRounding.AwayFromZero);
		int imageAreaWidth = imageSize + topPadding;

		var textBounds = new Rectangle(bounds.X + imageAreaWidth,
			bounds.Y, bounds.Width - imageAreaWidth, bounds.Height);

		Color foreColor = e.ForeColor;
		Color backColor = Color.Empty;

		Graphics graphics = e.Graphics;
		// Hover colour wins over selection colour; a hovered and selected row uses
		// HoverSelectedBackColor when it is set. An empty result falls back to the system
		// background and text colours.
		if (index == _mouseOverIndex && !HoverBackColor.IsEmpty)
		{
			backColor = HoverBackColor;
			if ((e.State & DrawItemState.Selected) != 0 && !HoverSelectedBackColor.IsEmpty)
			{
				backColor = HoverSelectedBackColor;
			}
		}
		else if ((e.State & DrawItemState.Selected) != 0)
		{
			backColor = SelectedBackColor;
		}

		if (backColor.IsEmpty)
		{
			// Default draw
			e.DrawBackground();
		}
		else
		{
			using (Brush brush = new SolidBrush(backColor))
			{
				graphics.FillRectangle(brush, bounds);
			}
			foreColor = boxInner.ForeColor;
		}

		if (imageSize > 0)
		{
			// The image column is repainted in the list's own back colour, so the highlight covers
			// only the text area.
			using (Brush brush = new SolidBrush(boxInner.BackColor))
			{
				graphics.FillRectangle(brush, new Rectangle(bounds.X,
					bounds.Y, imageAreaWidth, bounds.Height));
			}

			bool iconResized;

			if (image is Image storedImage)
			{
				graphics.DrawImage(storedImage,
					bounds.X + topPadding,
					bounds.Y,
					imageSize,
					imageSize);
			}
			else if (image is Icon icon)
			{
				Icon icon2;

				// An icon larger than the square is copied at the square's size and that copy is
				// disposed after drawing. A smaller icon is drawn as is, centred by the padding.
				if (imageSize < icon.Width || imageSize < icon.Height)
				{
					icon2 = new Icon(icon, new Size(imageSize, imageSize));
					iconResized = true;
				}
				else
				{
					icon2 = icon;
					iconResized = false;
				}

				int padding = (itemHeight - icon2.Width) / 2;
				graphics.DrawIcon(icon2, bounds.X + topPadding + padding, bounds.Y + padding);

				if (iconResized)
				{
					icon2.Dispose();
				}
			}
			else if (image is string imageText)
			{
				TextRenderer.DrawText(graphics, imageText, e.Font,
					new Rectangle(bounds.X + topPadding, bounds.Y, imageSize, imageSize),
					boxInner.ForeColor,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
			}
		}

		TextRenderer.DrawText(graphics, item.ToString(), e.Font, textBounds, foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
		// Focus rectangle
		if (index == _mouseOverIndex && (e.State & DrawItemState.Selected) != 0)
		{
			Color borderColor = FocusBorderColor;
			if (!borderColor.IsEmpty)
			{
				Pen pen = new Pen(borderColor);
				// The size shrinks by one because DrawRectangle draws one pixel past width and
				// height, which would leave the border outside the row.
				bounds.Width--;
				bounds.Height--;
				graphics.DrawRectangle(pen, bounds);
				pen.Dispose();
			}
		}
		// The focus rectangle is drawn only when enabled, when the row has focus and when the
		// system has not asked to hide focus cues.
		if (ShowFocusRectangle && (e.State & DrawItemState.Focus) == DrawItemState.Focus && (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
		{
			ControlPaint.DrawFocusRectangle(graphics, textBounds, foreColor, e.BackColor);
		}
	}
	// Model

	internal object ItemSource
	{
		get
		{
			return _listBox.DataSource;
		}
	}

	// Current selection

	internal int CurrentIndex
	{
		get
		{
			return _listBox.SelectedIndex;
		}
		set
		{
			//validate index, set -1 for unexist index
			_listBox.SelectedIndex = (value < 0 || value >= _listBox.Items.Count) ? -1 : value;
		}
	}

	// Items

	internal void SetItems(Control owner, IList<T> items, string prefix)
	{
		if (owner != null)
		{
			// A null owner keeps the current anchor and reading direction.
			base.AnchorControl = owner;
			_listBox.RightToLeft = owner.RightToLeft;
		}
		var box = _listBox;

		// Save last selected index if user is in IntelliSenseItems
		bool selectLastSelectedItem = false;

		var currentItems = box.DataSource;
		// local var to avoid redundancy in showing intellisense pop-up
		if(currentItems != items)
		{
			if (currentItems != null)
			{
				/* If current and new item sources have the same count of items
				 * and the same prefix then try preserving selected index and first item maintaining scroll
				 */
				selectLastSelectedItem = (currentItems != null) 
					&& items.Count == (currentItems as IList).Count
					&& !string.IsNullOrEmpty(prefix)
					&& string.Equals(prefix, _prefix, StringComparison.OrdinalIgnoreCase);
			}

			int lastSelectedIndex = box.SelectedIndex;
			int lastFirstIndex = box.TopIndex;
			//else new call is different from older call so reset caches, precompute the best size
			int itemsCount = items.Count;

			// Compute width from items

			var text = new System.Text.StringBuilder();
			// All item texts go into one block, one per line with their own line breaks stripped,
			// so a single measurement gives the width of the widest item.
			for (int i = 0; i < itemsCount; i++)
			{
				var item = items[i];

				var str = item.ToString();

				text.AppendLine(str.Replace("\r\n", "").Replace("\n", "").Replace("\r", ""));
			}
			int maxWidthString = TextRenderer.MeasureText(text.ToString(), box.Font,
				new Size(10000, 10000), TextFormatFlags.NoPrefix).Width;

			var s = _scalingFactor;

			// DataSource needs a non-generic IList, so an IList<T> that is not one is copied into
			// a List<T>.
			var itemsCollection = items as IList ?? new List<T>(items);
			int shownItemsCount = Math.Min(itemsCount, MaxVisibleItems);
			int itemOrChildHeight = box.ItemHeight;

			// The window shows at most MaxVisibleItems rows and at least one. With 20 items, a
			// limit of 12 and a row height of 17, that is 204 pixels tall, and the scroll bar
			// width is added because 20 > 12.
			int mainBoxHeight = Math.Max(1, shownItemsCount) * itemOrChildHeight;
			int imagesWidth = ReserveIconSpace ? itemOrChildHeight : 0;
			int boxWidth = imagesWidth + maxWidthString;

			if (itemsCount > MaxVisibleItems)
			{
				boxWidth += SystemInformation.VerticalScrollBarWidth;
			}

			int topPadding = (int)Math.Round(s.Width * BorderSize, MidpointRounding.AwayFromZero);
			this.Size = new Size(boxWidth + topPadding + 2, mainBoxHeight + 2);

			box.DataSource = itemsCollection;
			_prefix = prefix;
			_mouseOverIndex = -1;

			// The saved positions were read from the old list and are restored only after the new
			// DataSource is bound.
			if (selectLastSelectedItem)
			{
				box.TopIndex = lastFirstIndex;
				box.SelectedIndex = lastSelectedIndex;
			}
		}
	}

	internal bool ReserveIconSpace
	{
		get
		{
			return _reserveIconSpace;
		}
		set
		{
			_reserveIconSpace = value;
		}
	}


	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		_scalingFactor = factor;
		// At a factor of 1.25, the row height is ceil(21.25) = 22.
		_listBox.ItemHeight = (int)Math.Ceiling(factor.Height * DefaultItemHeight);
	}

	internal void ApplyScale(float factor)
	{
		//user changed font size; 
		_listBox.ItemHeight = (int)Math.Ceiling(_scalingFactor.Height * factor * DefaultItemHeight);
		_listBox.Font = FontScaler.WithSize(_listBox.Font, _originalFontSize * factor);
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		// The description window is a separate window created in the constructor, so it is
		// disposed here along with the list.
		_descriptionWindow?.Dispose();
	}

}
