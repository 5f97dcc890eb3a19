/*
 * Shows a list of items in a popup window over an owner control, drawing each row itself with an
 * optional icon and with hover, selection and border colours. It raises ItemChosen when a row is
 * confirmed by Tab, Enter, double-click or mouse release. SetItems loads a list into the inner
 * ListBox and sizes the window from the measured text width and up to MaxDropDownItems rows. Key
 * input can be pushed into the list through SendKeyMessage or ForwardMessage. With a description
 * getter, a second window beside the selected row follows every change of selection, location,
 * size and visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// 指定した項目のリストを表示するためのオーバーレイ ウィンドウを表します。
/// </summary>
/// <typeparam name="TItem">リストに表示する項目のデータ型を指定します。</typeparam>
sealed class AutoCompleteWindow<TItem> : PopupWindowBase
{
	#region フィールド
	// オーバーレイのサイズを算出する際に使用する、ListBox 要素の高さのデフォルトの値。
	private const int DefaultItemHeight = 17;

	// リストボックスの位置を調整する場合に設定する上下余白サイズ。
	private const int VerticalPadding = 2;

	private ListBox listBox;
	/// <summary>
	/// Index of the row under the mouse, or -1; such a row is painted with HoverColor, and the
	/// value is reset to -1 whenever a new list is loaded.
	/// </summary>
	private int hoverIndex;
	/// <summary>
	/// Prefix of the current list, compared ignoring case in SetItems to decide whether scroll
	/// position and selection survive a reload.
	/// </summary>
	private string prefix;

	/// <summary>
	/// Created only when a description getter is passed, so a non-null value also means
	/// descriptionGetter is set.
	/// </summary>
	private DescriptionWindow descriptionWindow;
	private Func<TItem, string> descriptionGetter;
	private Func<TItem, object> iconGetter;
	/// <summary>
	/// DPI factor from ScaleControl, starting at 1 by 1; its width scales the icon padding and its
	/// height scales the row height.
	/// </summary>
	private SizeF scaleFactor;
	/// <summary>
	/// Font size of the new ListBox, kept so ApplyScaleFactor always scales from this base.
	/// </summary>
	private float baseFontSize;
	private int itemCount;
	private bool closeOnDeactivate;
	private bool acceptOnEnter;
	private bool selectOnDrag;
	/// <summary>
	/// Rows shown before scrolling; SetItems uses it both for the window height and for adding the
	/// scrollbar width.
	/// </summary>
	private int maxDropDownItems = 12;
	/// <summary>
	/// An empty colour in any of these four fields means the default drawing is used for that
	/// state.
	/// </summary>
	private Color hoverColor;
	private Color selectedColor;
	private Color selectedHoverColor;
	private Color selectedBorderColor;
	private bool showFocusRect = true;
	private bool keepFocus = true;
	private bool confirmOnMouseUp;
	private bool showIcons = true;
	#endregion

	#region プロパティ
	private protected override int ExtraBorderSize
	{
		get { return 0; }
	}

	protected override Cursor DefaultCursor
	{
		get { return Cursors.Default; }
	}
	#endregion

	#region イベント
	internal event EventHandler<IntelliSenseItemEventArgs> ItemChosen;
	#endregion

	#region プロパティ

	/// <summary>
	/// 行数を取得および設定します。
	/// </summary>
	internal int ItemCount
	{
		get { return itemCount; }
		set
		{
			itemCount = value;
			// At least one row is reserved, so 0 items with 17-pixel rows gives 17 + 2 = 19.
			Height = (ItemHeight * Math.Max(1, value)) + VerticalPadding;
		}
	}

	/// <summary>
	/// 要素の高さを取得します。
	/// </summary>
	internal int ItemHeight
	{
		get { return listBox.ItemHeight; }
	}
	#endregion

	#region コンストラクタ
	/// <summary>
	/// 指定した親コントロールについての <see cref="AutoCompleteWindow{TItem}"/> の新しいインスタンスを初期化します。
	/// </summary>
	/// <param name="ownerControl">このインスタンスのリストを適用する親コントロールを設定します。</param>
	/// <param name="list">要素を含むコレクションを設定します。</param>
	/// <param name="iconGetter">要素のアイコンを取得するメソッドを設定します。<c>null</c> の場合はアイコンは表示されません。</param>
	/// <param name="descriptionGetter">要素の説明を取得するメソッドを設定します。<c>null</c> の場合は説明は表示されません。</param>
	public AutoCompleteWindow(Control ownerControl, IList<TItem> list, Func<TItem, object> iconGetter = null, Func<TItem, string> descriptionGetter = null) : base(ownerControl)
	{
		if (descriptionGetter != null)
		{
			descriptionWindow = new DescriptionWindow(ownerControl, true);
			this.descriptionGetter = descriptionGetter;
		}
		this.iconGetter = iconGetter;
		IList<TItem> c = list;
		// Only a list of IntelliSenseItems carries a prefix; for any other list SetItems receives
		// null, which never counts as matching.
		GrapeCity.Spreadsheet.UI.IntelliSenseItems info = list as GrapeCity.Spreadsheet.UI.IntelliSenseItems;
		// A null owner here leaves the owner reference and RightToLeft untouched.
		SetItems(null, c, info?.Prefix);

		// スプレッドの名前をウィンドウのアクセス名とします。
		SpreadControl spreadView = ownerControl as SpreadControl;
		if (spreadView != null)
		{
			this.AccessibleName = spreadView.Spread.Name + "_AutoCompleteWindow";
			if (null != descriptionWindow)
			{
				descriptionWindow.AccessibleName = spreadView.Spread.Name + "_DescriptionWindow";
			}
		}
	}
	#endregion

	#region メソッド
	private protected override void CreateListBox()
	{
		base.CreateListBox();

		// 行の高さの取得倍率を初期化します。
		this.scaleFactor = new SizeF(1, 1);

		// リストボックスを作成します。
		ListBox lb = new ListBox();
		lb.Dock = DockStyle.Fill;
		// IntegralHeight off keeps the window height set by ItemCount and SetItems instead of
		// rounding to whole rows; OwnerDrawFixed sends every row through OnListDrawItem at one
		// fixed ItemHeight.
		lb.IntegralHeight = false;
		lb.DrawMode = DrawMode.OwnerDrawFixed;
		lb.ItemHeight = DefaultItemHeight;
		lb.BorderStyle = BorderStyle.None;
		lb.DrawItem += new DrawItemEventHandler(this.OnListDrawItem);
		lb.SelectedIndexChanged += new EventHandler(this.OnListSelectedIndexChanged);
		lb.KeyDown += new KeyEventHandler(this.OnListKeyDown);
		lb.MouseMove += new MouseEventHandler(this.OnListMouseMove);
		lb.MouseDown += new MouseEventHandler(this.OnListMouseDown);
		lb.MouseUp += new MouseEventHandler(this.OnListMouseUp);
		lb.DoubleClick += new EventHandler(this.OnListDoubleClick);
		lb.GotFocus += new EventHandler(this.OnListGotFocus);
		this.baseFontSize = lb.Font.Size;
		_e(lb);
		this.listBox = lb;
		this.hoverIndex = -1;

		this.BackColor = Color.White;
		this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
	}

	#region プロパティ
	/// <summary>
	/// 非アクティブになったときにオーバーレイを閉じるかどうかを取得および設定します。
	/// </summary>
	public bool CloseOnDeactivate
	{
		get { return this.closeOnDeactivate; }
		set { this.closeOnDeactivate = value; }
	}

	/// <summary>
	/// Enter キー押下時に要素を確定するかどうかを取得および設定します。
	/// </summary>
	public bool AcceptOnEnter
	{
		get { return this.acceptOnEnter; }
		set { this.acceptOnEnter = value; }
	}

	/// <summary>
	/// マウスを移動したときに要素を選択するかどうかを取得および設定します。
	/// </summary>
	public bool SelectOnDrag
	{
		get { return this.selectOnDrag; }
		set { this.selectOnDrag = value; }
	}

	/// <summary>
	/// スクロールせずに表示する要素の最大数を取得および設定します。
	/// </summary>
	public int MaxDropDownItems
	{
		get { return this.maxDropDownItems; }
		set { this.maxDropDownItems = value; }
	}
	#endregion

	#region イベント処理
	// ダブルクリックされたときに選択中の要素を確定します。
	private void OnListDoubleClick(object sender, EventArgs e)
	{
		// Double-clicking with nothing selected does nothing.
		if (listBox.SelectedIndex >= 0)
		{
			ChooseSelectedItem();
		}
	}

	protected override void OnDeactivate(EventArgs e)
	{
		base.OnDeactivate(e);
		if (this.CloseOnDeactivate && this.Visible)
		{
			_d();
		}
	}

	// マウスの左ボタンが押されたときに指定位置の要素を選択します。
	private void OnListMouseDown(object sender, MouseEventArgs e)
	{
		// IndexFromPoint returns -1 outside the rows, so a click on empty space keeps the current
		// selection.
		int index = this.listBox.IndexFromPoint(e.Location);
		if (index >= 0)
		{
			listBox.SelectedIndex = index;
		}
	}

	// マウスの左ボタンが離されたときに指定位置の要素が選択中であれば確定します。
	private void OnListMouseUp(object sender, MouseEventArgs e)
	{
		if (this.ConfirmOnMouseUp)
		{
			int index = this.listBox.IndexFromPoint(e.Location);
			// Confirms only when the button is released over the row that is selected, so
			// releasing over another row does nothing.
			if (index == this.listBox.SelectedIndex)
			{
				ChooseSelectedItem();
			}
		}
	}

	// リストボックスがフォーカスを受け取ったとき、フォーカスを親コントロールに戻します。
	private void OnListGotFocus(object sender, EventArgs e)
	{
		if (!this.KeepFocus)
		{
			// With KeepFocus off, focus is handed to je_ as soon as the list receives it.
			je_.Focus();
		}
	}

	// マウス移動時に移動先にある要素をハイライト表示します。
	private void OnListMouseMove(object sender, MouseEventArgs e)
	{
		// With SelectOnDrag, moving selects the row under the pointer just as a press does;
		// otherwise a non-empty HoverColor makes it track the hover row.
		if (this.SelectOnDrag)
		{
			OnListMouseDown(sender, e);
		}
		else if (!this.HoverColor.IsEmpty)
		{
			int newIndex = this.listBox.IndexFromPoint(e.Location);
			if (newIndex >= 0 && newIndex != this.hoverIndex)
			{
				// Only the old and new row rectangles are invalidated, so at most two rows are
				// redrawn per move, and moving within one row redraws nothing.
				if (this.hoverIndex >= 0)
				{
					this.listBox.Invalidate(this.listBox.GetItemRectangle(this.hoverIndex));	// 再描画を発行
				}
				this.hoverIndex = newIndex;
				if (newIndex >= 0)
				{
					this.listBox.Invalidate(this.listBox.GetItemRectangle(newIndex));	// 再描画を発行
				}
			}
		}
	}

	// キーが押されたときの操作に対する応答を行います。
	private void OnListKeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
			// Tab confirms whatever is selected regardless of AcceptOnEnter.
			case Keys.Tab:
				ChooseSelectedItem();
				break;
			case Keys.Enter:
				if (this.AcceptOnEnter)
				{
					ChooseSelectedItem();
				}
				break;
			case Keys.Escape:
				// Focus is returned to je_ before _d is called.
				je_.Focus();
				_d();
				break;
			default:	// リストボックス既定値の動作
				// Other keys return unhandled, keeping the ListBox's own arrow and page
				// navigation.
				return;
		}
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		// Tab is confirmed only when the base class reports the key as handled, and true then
		// stops further processing.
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
	#endregion

	// キー入力情報をリストボックスに送ります。
	internal void SendKeyMessage(KeyEventArgs e)
	{
		const int WM_KEYDOWN = 0x0100;
		// WM_KEYDOWN carries the key code as wParam and a repeat count of one in lParam, and goes
		// straight to the list's window target, so navigation keys move the selection without the
		// list having focus.
		Message msg = Message.Create(listBox.Handle, WM_KEYDOWN, new IntPtr(e.KeyValue), new IntPtr(1));
		listBox.WindowTarget.OnMessage(ref msg);
	}

	/// <summary>
	/// 選択した要素を確定して、開いているポップアップウィンドウを閉じます。
	/// </summary>
	private void ChooseSelectedItem()
	{
		// Item and index are read before _d is called; the event is raised afterwards with these
		// saved values.
		object data = listBox.SelectedItem;
		int index = listBox.SelectedIndex;
		_d();

		// The delegate is copied so that a handler removed between the check and the call cannot
		// leave a null delegate being invoked.
		EventHandler<IntelliSenseItemEventArgs> snapshot = ItemChosen;
		if (snapshot != null)
		{
			IntelliSenseItemEventArgs evt;
			// IntelliSenseItems entries are reported as the entry itself; any other row type is
			// reported by index, which is -1 when nothing is selected.
			var entry = data as GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry;
			if (entry != null)
			{
				evt = new IntelliSenseItemEventArgs(entry);
			}
			else
			{
				evt = new IntelliSenseItemEventArgs(index);
			}
			snapshot(this, evt);
		}
	}

	protected override void OnLocationChanged(EventArgs e)
	{
		base.OnLocationChanged(e);
		// Every move recomputes the description window's position so it stays beside the selected
		// row.
		UpdateDescriptionWindow();
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);
		UpdateDescriptionWindow();
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		// Showing refreshes the description; hiding calls _d on the description window if one
		// exists.
		if (this.Visible)
		{
			UpdateDescriptionWindow();
		}
		else
		{
			if (descriptionWindow != null) descriptionWindow._d();
		}
	}

	private void OnListSelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateDescriptionWindow();
	}

	/// <summary>
	/// 説明文ウィンドウの表示を更新します。
	/// </summary>
	private void UpdateDescriptionWindow()
	{
		if (this.Visible)
		{
			var descWindow = descriptionWindow;
			var lb = listBox;
			// Without a description window or a selection nothing happens.
			if ((descWindow != null) && lb.SelectedIndex != -1)
			{
				TItem item = (TItem)lb.SelectedItem;
				string itemDescription = this.descriptionGetter(item);
				// A null or empty description calls _d on a visible description window and leaves
				// its text and position unchanged.
				if (string.IsNullOrEmpty(itemDescription))
				{
					if (descWindow.Visible) descWindow._d();
					return;
				}

				// Text is assigned first; GetDescriptionLocation then reads the description
				// window's current Size.
				descWindow.Text = itemDescription;
				descWindow._b = this.GetDescriptionLocation();
				descWindow._c(null);
			}
		}
	}

	/// <summary>
	/// 呼び出し元の要求に答えて Windows メッセージをリストボックスに転送します。
	/// </summary>
	/// <param name="m">呼び出し元から送信された Windows メッセージです。</param>
	internal void ForwardMessage(Message m)
	{
		// Msg, WParam and LParam are passed on unchanged to the list's handle.
		NativeMessaging._g(listBox.Handle, m.Msg, m.WParam, m.LParam);
	}

	// 説明文ウィンドウを配置する位置を求めます。
	private Point GetDescriptionLocation()
	{
		Size descriptionSize = descriptionWindow.Size;
		ListBox lb = listBox;
		Rectangle itemRect = lb.GetItemRectangle(lb.SelectedIndex);
		// Row rectangles are in list coordinates; adding the window's Top makes the row's Bottom
		// comparable with the screen working area.
		itemRect.Offset(0, Top);

		Rectangle screenRect = Screen.GetWorkingArea(this);
		Point ownerPosition = new Point(Right, itemRect.Bottom);

		// A 3-pixel gap separates the two windows on whichever side is used.
		const int gap = 3;
		// Fits on the right when the popup's Right plus the description width stays left of the
		// working area's right edge.
		bool hasWindowSpace = ownerPosition.X + descriptionSize.Width < screenRect.Right;
		int x;
		// Example: row bottom 300, description height 40 and row height 17 give 300 - 40 + (40 -
		// 17) / 2 = 271 with integer division; a row at or below the working area's bottom pins
		// the window to that bottom edge.
		int y = (ownerPosition.Y < screenRect.Bottom) ? ownerPosition.Y - descriptionSize.Height + ((descriptionSize.Height - itemRect.Height) / 2) : screenRect.Bottom - descriptionSize.Height;

		// 右側に余白がなければ、説明文ウィンドウを左側に配置します。
		if (hasWindowSpace)
		{
			x = ownerPosition.X + gap;
		}
		else
		{
			x = Left - gap - descriptionSize.Width;
		}
		// The screen point is converted into je_ client coordinates.
		return je_.PointToClient(new Point(x, y));
	}

	// マウスポインタの下にある要素の背景色を取得、設定します。
	public Color HoverColor
	{
		get { return this.hoverColor; }
		set { this.hoverColor = value; }
	}

	// 現在の選択項目の背景色を取得、設定します。
	public Color SelectedColor
	{
		get { return this.selectedColor; }
		set { this.selectedColor = value; }
	}

	// マウスポインタの下にある選択項目の背景色を取得、設定します。
	public Color SelectedHoverColor
	{
		get { return this.selectedHoverColor; }
		set { this.selectedHoverColor = value; }
	}

	// マウスポインタの下にある選択項目の境界線色を取得、設定します。
	public Color SelectedBorderColor
	{
		get { return this.selectedBorderColor; }
		set { this.selectedBorderColor = value; }
	}

	/// <summary>
	/// フォーカスのある要素にフォーカス四角形を描画するかどうかを取得および設定します。
	/// </summary>
	public bool ShowFocusRect
	{
		get { return this.showFocusRect; }
		set { this.showFocusRect = value; }
	}

	/// <summary>
	/// リストボックスがフォーカスを保持するかどうかを取得および設定します。
	/// </summary>
	public bool KeepFocus
	{
		get { return this.keepFocus; }
		set { keepFocus = value; }
	}

	/// <summary>
	/// マウスの左ボタンを離したときに要素を確定するかどうかを取得および設定します。
	/// </summary>
	public bool ConfirmOnMouseUp
	{
		get { return this.confirmOnMouseUp; }
		set { this.confirmOnMouseUp = value; }
	}

	// リストボックスの要素を描画する時に呼び出されます。
	private void OnListDrawItem(object sender, DrawItemEventArgs e)
	{
		int index = e.Index;
		// A negative index, as for an empty list, gets only its background drawn.
		if (index < 0)
		{
			e.DrawBackground();
			return;
		}

		// 要素の描画位置を算出します。
		ListBox lb = this.listBox;
		var rect = e.Bounds;

		// 文字列の描画に使用する情報を取得します。
		TItem dataItem = (TItem)lb.Items[index];
		object icon = this.iconGetter?.Invoke(dataItem);

		// アイコンとテキストを表示する位置を算出します。
		var contextHeight = lb.ItemHeight;   // アイコンの高さはアイテムの高さと一致させます。
		// The icon column is a square one row high and exists only when an icon getter was passed.
		int iconPanelWidth = this.iconGetter == null ? 0 : contextHeight;
		// Padding follows the DPI width: factor 1 gives 2 pixels, 1.25 gives 2.5 rounded away from
		// zero to 3.
		int iconPanelPadding = (int)Math.Round(2.0f * scaleFactor.Width, MidpointRounding.AwayFromZero);
		int padding = iconPanelWidth + iconPanelPadding;
		// At default scale with icons, text starts 17 + 2 = 19 pixels in.
		var textBounds = new Rectangle(rect.X + padding, rect.Y, rect.Width - padding, rect.Height);

		// Get colors.
		var foreColor = e.ForeColor;
		Color backColor = Color.Empty;

		// Get paint.
		var g = e.Graphics;

		// Get backColor.
		if (index == this.hoverIndex && !this.HoverColor.IsEmpty)	// 現在のマウスカーソルの下のアイテムの背景色。
		{
			backColor = this.HoverColor;
			if ((e.State & DrawItemState.Selected) != 0 && !this.SelectedHoverColor.IsEmpty)
			{
				// 選択中の場合は背景色を変更します。
				backColor = this.SelectedHoverColor;
			}
		}
		else if ((e.State & DrawItemState.Selected) != 0)	// 選択されたアイテムの背景色。
		{
			backColor = this.SelectedColor;
		}

		// Draw backColor.
		if (backColor.IsEmpty)
		{
			e.DrawBackground();
		}
		else
		{
			using (var brush = new SolidBrush(backColor))
				g.FillRectangle(brush, rect);
			// With a custom background the list's ForeColor replaces e.ForeColor, which for
			// selected rows is the system highlight text colour.
			foreColor = lb.ForeColor;
		}

		// アイコン表示パネルの背景を描画します。
		if (iconPanelWidth > 0)
		{
			// Repainting the icon column and padding with the list background keeps hover and
			// selection colours on the text area only.
			using (var brush = new SolidBrush(lb.BackColor))
			{
				g.FillRectangle(brush, new Rectangle(rect.X, rect.Y, padding, rect.Height));
			}
		}

		// Draw icon.
		switch (icon)
		{
			case Image iconImage:
				{
					// Images are stretched to fill the square column.
					g.DrawImage(iconImage, rect.X + iconPanelPadding, rect.Y, iconPanelWidth, iconPanelWidth);
					break;
				}
			case Icon iconIcon:
				{
					bool disposeIcon;   // 縮小したアイコンのみ破棄するためのフラグです。
					// Icons larger than the column are replaced by a resized copy, and only that
					// copy is disposed; the icon from the getter is left alone.
					if (iconPanelWidth < iconIcon.Width || iconPanelWidth < iconIcon.Height)
					{
						iconIcon = new Icon(iconIcon, iconPanelWidth, iconPanelWidth);
						disposeIcon = true;
					}
					else
					{
						disposeIcon = false;
					}
					// Centres the icon, e.g. a 16-pixel icon in a 22-pixel row is offset by (22 -
					// 16) / 2 = 3.
					int iconPadding = (contextHeight - iconIcon.Width) / 2;
					g.DrawIcon(iconIcon, rect.X + iconPanelPadding + iconPadding, rect.Y + iconPadding);
					if (disposeIcon) iconIcon.Dispose();
					break;
				}
			case string iconString:
				{
					// A string is drawn as centred text inside the icon column in the list's
					// ForeColor.
					TextRenderer.DrawText(
						g, iconString, e.Font,
						new Rectangle(rect.X + iconPanelPadding, rect.Y, iconPanelWidth, iconPanelWidth),
						lb.ForeColor,
						TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
					break;
				}
		}

		// Draw text.
		TextRenderer.DrawText(g, dataItem.ToString(), e.Font, textBounds, foreColor, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);

		// マウスカーソルの下にある選択要素を枠線で囲みます。
		if (index == this.hoverIndex && (e.State & DrawItemState.Selected) != 0)
		{
			var color = this.SelectedBorderColor;
			if (!color.IsEmpty)
			{
				var pen = new Pen(color);
				// 枠線の調整
				rect.Width = rect.Width - 1;
				rect.Height = rect.Height - 1;
				g.DrawRectangle(pen, rect);
				pen.Dispose();
			}
		}

		// The focus rectangle surrounds the text only, and is skipped when ShowFocusRect is off or
		// the state asks to hide focus cues.
		if (this.ShowFocusRect && (e.State & (DrawItemState.Focus)) == DrawItemState.Focus
			&& (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
		{
			ControlPaint.DrawFocusRectangle(g, textBounds, foreColor, e.BackColor);
		}
	}

	internal object DataSource
	{
		get { return this.listBox.DataSource; }
	}

	internal int SelectedIndex
	{
		get { return listBox.SelectedIndex; }
		// Out-of-range values, including Items.Count, clear the selection with -1 instead of
		// throwing.
		set { listBox.SelectedIndex = value < 0 || value >= this.listBox.Items.Count ? -1 : value; }
	}

	// リストボックスに表示する要素を設定し、ウィンドウのサイズを調整します。
	internal void SetItems(Control ownerControl, IList<TItem> newList, string prefix)
	{
		// A non-null owner replaces je_ and copies its RightToLeft to the list.
		if (ownerControl != null)
		{
			this.je_ = ownerControl;
			this.listBox.RightToLeft = ownerControl.RightToLeft;
		}
		ListBox lb = this.listBox;
		object oldList = lb.DataSource;
		// Passing the same list instance again changes neither size nor selection.
		if (oldList != (object)newList)
		{
			// 要素の一致を判定します。
			bool matched = oldList != null && newList.Count == ((IList)oldList).Count	// 要素数がリストボックスの要素数と同じ時は、一致を疑います。
				&& (!string.IsNullOrEmpty(prefix) && string.Equals(prefix, this.prefix, StringComparison.OrdinalIgnoreCase));	// かつ接頭辞も同じです。

			// リストボックスの選択情報を退避し、後で復帰させます。
			int selectedIndex = lb.SelectedIndex;
			int topIndex = lb.TopIndex;

			StringBuilder stringBuilder = new StringBuilder();
			int itemCount = newList.Count;
			for (int i = 0; i < itemCount; i++)
			{
				var item = newList[i];
				var text = item.ToString();
				// Line breaks are removed so each item measures as one line, and the width of the
				// joined text is that of the widest item.
				stringBuilder.AppendLine(text.Replace("\r\n", "").Replace("\n", "").Replace("\r", ""));
			}

			// 表示に必要な幅を算出します。
			int width = TextRenderer.MeasureText(stringBuilder.ToString(), lb.Font, new Size(10000, 10000), TextFormatFlags.NoPrefix).Width;

			SizeF magnificationRatio = this.scaleFactor;

			// An IList<T> that does not also implement IList is copied, since DataSource takes a
			// non-generic list.
			var rows = newList as IList ?? new List<TItem>(newList);
			int visibleRows = Math.Min(itemCount, this.MaxDropDownItems);
			int itemHeight = lb.ItemHeight;
			// Example: 20 items, MaxDropDownItems 12 and 17-pixel rows give 12 * 17 = 204, so the
			// window is 206 high; an empty list still gets one row.
			int listHeight = Math.Max(1, visibleRows) * itemHeight;

			int iconPanelWidth = this.ShowIcons ? itemHeight : 0;
			int listWidth = iconPanelWidth + width;

			if (itemCount > this.MaxDropDownItems)    // 縦スクロールバーの幅を加えます。
				listWidth += SystemInformation.VerticalScrollBarWidth;

			int iconPanelPadding = (int)Math.Round(magnificationRatio.Width * 2.0f, MidpointRounding.AwayFromZero);

			// At default scale with icons and no scrollbar the width is text width + 17 + 2 + 2.
			Size = new Size(listWidth + iconPanelPadding + 2, listHeight + 2);

			// hoverIndex is reset because row indexes now refer to the new list.
			lb.DataSource = rows;
			this.prefix = prefix;
			this.hoverIndex = -1;

			if (matched)
			{
				lb.TopIndex = topIndex;
				lb.SelectedIndex = selectedIndex;
			}
		}
	}

	// アイコンのスペースを作成するかどうか。
	internal bool ShowIcons
	{
		get { return this.showIcons; }
		set { this.showIcons = value; }
	}

	// 親コントロールで dpi が変更された時に変更倍率を保存し、要素の高さを変更します。
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		this.scaleFactor = factor;
		// Row height is rounded up: factor 1.25 gives 17 * 1.25 = 21.25, so 22.
		this.listBox.ItemHeight = (int)Math.Ceiling(factor.Height * DefaultItemHeight);
	}

	// 指定した倍率でリストボックスの高さとフォントを変更します。
	internal void ApplyScaleFactor(float magnificationRatio)
	{
		var lb = this.listBox;
		// Combines the DPI factor and the given ratio, e.g. 1.25 * 1.2 * 17 = 25.5, so 26; the
		// font is always built from baseFontSize, so repeated calls do not compound.
		lb.ItemHeight = (int)Math.Ceiling(this.scaleFactor.Height * magnificationRatio * DefaultItemHeight);
		lb.Font = FontScaling._c(lb.Font, this.baseFontSize * magnificationRatio);
	}
	#endregion

	/// <summary>
	/// 使用中のリソースをすべてクリーンアップします。
	/// </summary>
	/// <param name="disposing">マネージド リソースを破棄する場合は true を設定し、それ以外で false を設定します。</param>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		// The description window created in the constructor is disposed after the base class.
		if (this.descriptionWindow != null)
		{
			this.descriptionWindow.Dispose();
		}
	}
}
