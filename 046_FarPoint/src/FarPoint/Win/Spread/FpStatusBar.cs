/*
 * Hosts a row of status bar elements at the bottom of the RalraNo owner: it lays them out, paints
 * them, routes mouse input and tooltips to them, and keeps the summary elements up to date from
 * the active sheet's selection. The Owner setter and the IFpStatusBar.Visible setter call
 * DetachSpreadContext and AttachSpreadContext, which subscribe to the owner and to the active
 * sheet's data, selection, axis and style models. Every model event that touches the selection
 * ends in RefreshElements, which resets the aggregates, re-accumulates cell values through
 * UpdateSelectionValues and passes the context change on to the elements. LayoutElements rebuilds
 * elementBounds with one rectangle per element, and OnPaint and the mouse handlers index it in
 * step with the elements collection. The skin supplies colors, font and height, and Serialize and
 * Deserialize write and read the elements, the skin and the context menu flag as XML.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
#endregion

namespace FarPoint.Win.Spread 
{
	/// <summary>
	/// The Spread status bar is displayed at the bottom of a Spread control and displays information about the current cell.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[ToolboxItem(false)]
	public class FpStatusBar	: Control, ISerializeSupport, IFpStatusBar
	{
		#region Public Interface

		/// <summary>
		/// When true, the Skin getter does not create a skin from the owner's active skin, so Skin
		/// stays null until one is assigned.
		/// </summary>
		internal bool skinSuppressed;

		/// <summary>
		/// Null until assigned through the Skin setter or created lazily by the Skin getter;
		/// Serialize reads this field directly, so serializing never creates a skin.
		/// </summary>
		StatusBarSkin skin;

		/// <summary>
		/// Gets or sets the skin of the StatusBar.
		/// </summary>
		public StatusBarSkin Skin
		{
			get
			{
				// A skin is created only when none exists, creation is not suppressed, the owner
				// exists and is not initializing, and the owner's active skin carries a status bar
				// skin.
				if(skin == null && !skinSuppressed && owner != null && !owner.initializing && owner.ActiveSkin != null && owner.ActiveSkin.StatusBarSkin != null)
				{
					// The new StatusBarSkin is built from the owner's status bar skin and kept by
					// this bar.
					skin = new StatusBarSkin(owner.ActiveSkin.StatusBarSkin);
					// The change handler is added only while the bar is visible and the owner's
					// handle exists; OnVisibleChanged and the Owner setter add it later in the
					// other cases.
					if( Visible && owner.IsHandleCreated )
					{
						skin.OnStatusBarSkinChanged += new EventHandler(OnSkinChanged);
					}
				}
				return skin;
			}
			set
			{
				// Only a different reference does any work; the old skin is unsubscribed so it can
				// no longer trigger height or layout updates on this bar.
				if( skin != value )
				{
					if( skin != null )
					{
						skin.OnStatusBarSkinChanged -= new EventHandler(OnSkinChanged);
					}
					skin = value;
					if( skin != null )
					{
						// Removing first means the conditional add below leaves at most one
						// subscription on the new skin.
						skin.OnStatusBarSkinChanged -= new EventHandler(OnSkinChanged);
						if( Visible && owner != null && owner.IsHandleCreated)
						{
							skin.OnStatusBarSkinChanged += new EventHandler(OnSkinChanged);
						}
					}
					// The skin can supply the font, and Font feeds UpdateHeight, so the height is
					// fixed before the elements are laid out.
					UpdateHeight();
					LayoutElements();
				}
			}
		}

		/// <summary>
		/// The active sheet and its models are cached so handlers can be removed from the same
		/// instances they were added to; AttachSheetModels fills these fields and DetachSheetModels
		/// clears them.
		/// </summary>
		SheetView sheetView;

		ISheetDataModel dataModel;

		ISheetSelectionModel selectionModel;

		ISheetAxisModel rowAxisModel;

		ISheetAxisModel columnAxisModel;

		ISheetStyleModel styleModel;

		/// <summary>
		/// True for null and for any sheet whose worksheet Type is not Worksheet; RefreshElements
		/// rebuilds aggregates only when this is false.
		/// </summary>
		static internal bool IsNotWorksheet(SheetView a)
		{
			return a == null || ((GrapeCity.Spreadsheet.ISheet)a.Worksheet).Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet;
		}

		/// <summary>
		/// Set by MarkZoomToFitPending and consumed by the next OnPaint that finds an active sheet.
		/// </summary>
		bool zoomToFitPending;

		FpStatusBarElementCollection elements;

		ToolTip toolTip;

		StatusBarMenuStrip contextMenu;

		/// <summary>
		/// Created in the constructor and separate from the elements collection; its value backs
		/// NumericalCountValue.
		/// </summary>
		FpStatusBarNumericalCountElement numericalCountElement;

		/// <summary>
		/// Also separate from the collection; its value backs CountValue, and its Owner being
		/// non-null marks the bar as attached to the spread context.
		/// </summary>
		FpStatusBarCountElement countElement;

		/// <summary>
		/// Element count of the default layout checked by ShouldSerialize.
		/// </summary>
		private const int DefaultElementCount = 8;

        /// <summary>
        /// Gets the collection of all of the elements that are part of the Spread status bar.
        /// </summary>
		public FpStatusBarElementCollection Elements
		{
			get
			{
				return elements;
			}
		}

		/// <summary>
		/// Gets and sets the value indicating whether the FpStatusBar is visible.
		/// </summary>
		bool IFpStatusBar.Visible
		{
			get { return Visible; }
			set
			{
                // countElement.Owner is set by AttachSpreadContext and cleared by
                // DetachSpreadContext, so this runs only when the requested visibility differs
                // from the current attach state.
                if( (countElement.Owner != null) != value )
				{
					// Detaching first means a later AttachSpreadContext does not subscribe the
					// handlers twice.
					DetachSpreadContext();
					Visible = value;
					// The elements are recalculated after Visible is set, because LayoutElements
					// returns early while the bar is hidden.
					RecalculateElements();	
					UpdateHeight();
					if (value)
					{
						AttachSpreadContext();
					}
				}
			}
		}

		/// <summary>
		/// fires when Visible value has changed or the underlying Win32 window handle has been recreated.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Nothing happens while the owner is initializing; otherwise the skin subscription
			// follows visibility, so a hidden bar ignores skin changes.
			if( owner != null && !owner.initializing )
			{
				if( Visible && owner.IsHandleCreated)
				{
					if( skin == null && owner != null && owner.ActiveSkin != null)
					{
						ApplySkin(owner.ActiveSkin.StatusBarSkin);
					}
					else if( skin != null )
					{
						// Remove then add keeps a single subscription however often visibility
						// toggles.
						skin.OnStatusBarSkinChanged -= new EventHandler(OnSkinChanged);
						skin.OnStatusBarSkinChanged += new EventHandler(OnSkinChanged);
					}
				}
				else if(skin != null)
				{
					skin.OnStatusBarSkinChanged -= new EventHandler(OnSkinChanged);
				}
				// UpdateHeight sets the height to zero when the bar is hidden and to the computed
				// height when it is shown.
				UpdateHeight();
			}
		}

		/// <summary>
		/// Sets the status bar elements.
		/// </summary>
		/// <param name="arr"></param>
		public void SetStatusBarElements(IFpStatusBarElement[] arr)
		{
			// Every current element is detached from the spread context before the collection is
			// cleared and refilled.
			foreach(IFpStatusBarElement elem in elements)
			{
				elem.OnDetachSpreadContext();
			}
			elements.Clear();
			elements.AddRange(arr);
		}

		/// <summary>
		/// Detaches every element before disposing any of them, then unsubscribes from the
		/// collection so clearing it no longer runs OnElementCollectionChanged.
		/// </summary>
		void ReleaseElements()
		{
			foreach(IFpStatusBarElement elem in elements )
			{
				elem.OnDetachSpreadContext();
			}	
			foreach(IFpStatusBarElement elem in elements )
			{
				if(elem is IDisposable)
				{
					((IDisposable)elem).Dispose();
				}
			}
			elements.Changed -= new DataHandler(OnElementCollectionChanged);
			elements.Clear();
		}

		/// <summary>
		/// Reapplies the owner's skin, empties the collection and the context menu, and subscribes
		/// to the collection again so elements added afterwards are wired up.
		/// </summary>
		internal void ReinitializeElements()
		{
			if(Owner != null && Owner.ActiveSkin != null)
			{
				ApplySkin(Owner.ActiveSkin.StatusBarSkin);
			}
			ReleaseElements();
			elements.Changed += new DataHandler(OnElementCollectionChanged);
			contextMenu.Items.Clear();
			LayoutElements();
		}

		/// <summary>
		/// Range status elements are refreshed from the selection first, then each element computes
		/// its value, and the layout follows because preferred widths may have changed.
		/// </summary>
		internal void RecalculateElements()
		{
			RefreshElements(this, EventArgs.Empty); //update RangeStatusElement
			
			for(int i = 0; i < elements.Count; i++)
			{
				elements[i].CalculateValue();
			}
			LayoutElements();
		}

		internal void MarkZoomToFitPending()
		{
			zoomToFitPending = true;
		}

		Rectangle[] elementBounds;

		/// <summary>
		/// Two passes place the elements: right-aligned elements are packed against the right edge,
		/// then left-aligned elements fill from the left up to where the right group begins. With
		/// width 300 and right elements of 100 and 80, the right group starts at 120 and spans
		/// 120–220 and 220–300, and left elements must end by 120. If the right elements would need
		/// 350, the loop stops at the one that overflows, the ones that fit are placed from the
		/// left edge, and no left element is placed.
		/// </summary>
		internal void LayoutElements()
		{
			if(!Visible || owner == null)
			{
				return;
			}
			Rectangle r = base.ClientRectangle;
			// A fresh array starts every entry as an empty rectangle, so hidden or unplaced
			// elements keep zero size, which OnPaint skips and which no point is ever inside.
			elementBounds = new Rectangle[elements.Count];
			int width = 0;
			bool bFit = true;
			// Index of the last right-aligned element that fits; the placement pass stops there.
			int lastIndex = -1;
            IFpStatusBarElement e;

            for (int i = 0; i < elements.Count; i++)
			{
				e = elements[i];
				if(e.Visible && !IsHiddenForSheet(e))
				{
					if(e.Align == ElementAlign.Right)
					{
						int ww = e.GetPreferedWidth();
						if(width + ww > r.Width)
						{
							bFit = false;
							break;
						}
						width += ww;
						lastIndex = i;
					}
				}
			}
			// Flush right when everything fits, otherwise from the left edge.
			int x = bFit ? (r.X + r.Width - width) :r.X;
			for(int i = 0; i <= lastIndex; i++)
			{
				e = elements[i];
				if(e.Visible && !IsHiddenForSheet(e))
				{
					if(e.Align == ElementAlign.Right)
					{
						int ww = e.GetPreferedWidth();
						elementBounds[i] = new Rectangle(x, r.Y, ww, r.Height);
						e.SetBound(elementBounds[i]);
						x += ww;
					}
				}
			}
			if(bFit)
			{
				x = r.X;
				// x2 is the left edge of the right group; the first left-aligned element that
				// would cross it stops the pass, so later left elements get no bounds even if they
				// are narrower.
				int x2 = r.X + r.Width - width;
				for(int i = 0; i < elements.Count; i++)
				{
					e = elements[i];
					if(e.Visible && !IsHiddenForSheet(e))
					{
						if(e.Align == ElementAlign.Left)
						{
							int ww = e.GetPreferedWidth();
							if(x + ww > x2)
								break;
							elementBounds[i] = new Rectangle(x, r.Y, ww, r.Height);
							e.SetBound(elementBounds[i]);
							x += ww;
						}
					}
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Acts only on a chart sheet with ZoomToFit on, sizing it to viewport 0 of the root view.
		/// A factor of 0.625 gives 62.5, which rounds away from zero to 63 percent.
		/// </summary>
		internal void UpdateZoomToFit()
		{
			if (owner == null)
				return;
			var sheet = ((GrapeCity.Spreadsheet.Workbook)owner.AsWorkbook()).ActiveSheet;
			if (sheet == null || ((GrapeCity.Spreadsheet.ISheet)sheet).Type != GrapeCity.Spreadsheet.WorksheetType.ChartSheet || !sheet.View.ZoomToFit)
				return;
			
			SpreadView view = owner.GetRootWorkbook();
			var zoomVal = ShapeResolver.PaperZoomFactor(sheet, owner.AnnotationHandler.GetViewportWidth(view, 0), owner.AnnotationHandler.GetViewportHeight(view, 0));
			var zoomPercent = (float)Math.Round((double)(zoomVal * 100), MidpointRounding.AwayFromZero);
			SetZoomPercent(zoomPercent);
		}

		/// <summary>
		/// val is a percentage: the slider receives the factor val/100 mapped to a position, and
		/// the zoom text receives val followed by "%", so 63 becomes "63%".
		/// </summary>
		internal void SetZoomPercent(float val)
		{
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i] is ZoomSliderStatusBarElement)
				{
					var ele = elements[i] as ZoomSliderStatusBarElement;
					ele.SetPosition(ele.ZoomToPosition(val / 100f));
				}
				else if (elements[i] is ZoomStatusBarElement)
				{
					var ele = elements[i] as ZoomStatusBarElement;
					ele.SetZoomText(val.ToString() + "%");
				}
			}
			// The zoom text can change width, so the layout is rebuilt.
			LayoutElements();
		}

		/// <summary>
		/// Only Elements[0] of the event is handled. The First case wires an element into the bar,
		/// the Second case unwires that element, and the Third case clears the menu and detaches
		/// every element still in the collection.
		/// </summary>
		private void OnElementCollectionChanged(object sender, ElementCollectionChangedEventArgs e)
		{
			switch(e.Type)
			{
				case Order2.First:
				{
					// Base elements get this bar as their owner before they are attached.
					if(e.Elements[0] is FpBaseStatusBarElement)
					{
						((FpBaseStatusBarElement)e.Elements[0]).Owner = this;
					}
					e.Elements[0].OnChanged += new ElementChangeHandler(OnElementChanged);
					StatusBarElementMenuItem item = new StatusBarElementMenuItem(e.Elements[0]);
					contextMenu.Items.Add(item);
					e.Elements[0].OnAttachSpreadContext();
					// A range status element is recomputed from the selection through
					// RefreshElements, and any other element computes its own value.
					if (e.Elements[0] is FpStatusBarRangeStatusElement)
						RefreshElements(this, EventArgs.Empty);
					else
						e.Elements[0].CalculateValue();
					LayoutElements();
				}
					break;
				case Order2.Third:
				{
					contextMenu.Items.Clear();
					foreach(IFpStatusBarElement elem in elements )
					{
						elem.OnDetachSpreadContext();
					}	
					LayoutElements();
				}
					break;
				case Order2.Second:
				{
					e.Elements[0].OnDetachSpreadContext();
					// The menu item that refers to the element is matched through its
					// SuppressCheckMark value.
					foreach(StatusBarElementMenuItem item in contextMenu.Items)
					{
						if(item.SuppressCheckMark == e.Elements[0])
						{
							contextMenu.Items.Remove(item);
							// Leaving right after Remove avoids continuing a foreach over the item
							// collection it has just changed.
							break;
						}
					}
					LayoutElements();
				}
					break;
			}
		}

		///<summary>
		///Raises the <see cref="SizeChanged"></see> event.
		///</summary>
		///
		///<param name="e">An <see cref="EventArgs"></see> that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The width and top are taken from the owner first, then zoom-to-fit is recalculated
			// because it depends on the viewport size.
			UpdateBounds();
			UpdateZoomToFit();
			LayoutElements();
		}

		///<summary>
		///Raises the <see cref="MouseLeave"></see> event when the mouse pointer leaves the control.
		///</summary>
		///
		///<param name="e">An <see cref="EventArgs"></see> that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			toolTip.Hide(this);
			// The hovered element gets a leave notification unless the owner is editing or a
			// modeless form is showing; the hover index is reset in every case.
			if(hoverIndex >= 0 && hoverIndex < elements.Count && !IsInEditMode && !this.modelessFormShowing)
			{
				elements[hoverIndex].OnMouseLeave(e);
			}
			hoverIndex = -1;
		}

        /// <summary>
        /// -1 means no element is hovered.
        /// </summary>
        private int hoverIndex = -1;  //index of element that currently contains the mouse pointer


        ///<summary>
        ///Raises the <see cref="MouseMove"></see> event when the mouse pointer is moved.
        ///</summary>
        ///
        ///<param name="e">An <see cref="MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
	
			// While a button is held, moves go only to the element that was pressed, with no hit
			// test and no tooltip change.
			if(mouseButtonDown) //mouse button down
			{
				if(mouseDownIndex > -1 && !IsInEditMode && !this.modelessFormShowing)
				{
					elements[mouseDownIndex].OnMouseMove(e);
				}
				return;
			}
			
			// Hit testing follows collection order, and the first element whose bounds contain the
			// point wins.
			for(int i = 0; i < elements.Count; i++)
			{
                if (elementBounds[i].Contains(e.Location))
				{
                    // The tip text is requested for the current cursor position converted to
                    // client coordinates.
                    Point point = PointToClient(MousePosition);
					// The tooltip is reset only when its text differs; otherwise it would be
					// hidden and set again on every move.
					if( string.IsNullOrEmpty(toolTip.GetToolTip(this)) ||
						!toolTip.GetToolTip(this).Equals(elements[i].GetTextTip(point)))
					{
						toolTip.Hide(this);
						toolTip.SetToolTip(this, elements[i].GetTextTip(point));
					}
					// The previously hovered element is told it was left before the new element
					// receives the move.
					if(hoverIndex != i && hoverIndex >= 0 && hoverIndex < elements.Count && !IsInEditMode && !this.modelessFormShowing)
					{
						elements[hoverIndex].OnMouseLeave(e);
					}
					hoverIndex = i;
					if(!IsInEditMode && !this.modelessFormShowing)
					{
						elements[i].OnMouseMove(e);
					}
                    return;
                }

            }
			//out of bound
			if(hoverIndex >= 0 && hoverIndex < elements.Count && !IsInEditMode && !this.modelessFormShowing)
			{
				elements[hoverIndex].OnMouseLeave(e);
			}
			toolTip.SetToolTip(this, "");
		}

        /// <summary>
        /// -1 means no press is being tracked.
        /// </summary>
        private int mouseDownIndex = -1;  //index of element that mouse down on

        ///<summary>
        ///Raises the <see cref="MouseDown"></see> event when the mouse pointer button is pressed while over the control.
        ///</summary>
        ///
        ///<param name="e">An <see cref="MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// While the owner is editing or a modeless form is showing, presses are ignored and
			// mouseButtonDown is left unchanged.
			if( this.editing || this.modelessFormShowing)
				return;
			
			// Set even when no element is hit, so later moves return early until the button is
			// released.
			mouseButtonDown = true;
			for(int i = 0; i < elements.Count; i++)
			{
                if (elementBounds[i].Contains(e.Location))
                {
                    // A press is dispatched only when a hover index is already recorded; otherwise
                    // the loop stops with no element tracked.
                    if (hoverIndex < 0 || hoverIndex >= elements.Count)
                        break;

                    mouseDownIndex = i;
                    elements[i].OnMouseDown(e);
                    return;
                }

            }
		}

		///<summary>
		///Raises the <see cref="MouseUp"></see> event when the mouse pointer button is released while over the control.
		///</summary>
		///
		///<param name="e">An <see cref="MouseEventArgs"></see> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if( this.editing || this.modelessFormShowing)
				return;
			
			mouseButtonDown = false;
			if(mouseDownIndex >= 0)
			{
				// The index is cleared before the element is called, so tracking has already ended
				// when the element's handler runs.
				int i = mouseDownIndex;
				mouseDownIndex = -1;
				elements[i].OnMouseUp(e);
			}
		}

		/// <summary>
		/// Gets the value of the numerical count.
		/// </summary>
		internal double NumericalCountValue
		{
			get
			{
                object obj = numericalCountElement.value;
				if(obj == null)
					return 0;
				try
				{
					return Convert.ToDouble(obj);
				}
				catch
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// Gets the value of count.
		/// </summary>
		internal double CountValue
		{
			get
			{
                // Uses the same conversion rules as NumericalCountValue.
                object obj = countElement.value;
				if(obj == null)
					return 0;
				try
				{
					return Convert.ToDouble(obj);
				}
				catch
				{
					return 0;
				}
			}
		}

		internal void OnElementChanged( object o, StatusBarElementChangeArgs e )
		{
			// Change notifications are ignored before the first layout or while the bar is hidden.
			if(elementBounds == null || !Visible)
				return;
			IFpStatusBarElement ele = o as IFpStatusBarElement;
			int index = elements.IndexOf(ele);
			if( index >= 0 && index < elementBounds.Length )
			{
				// A full layout runs when Align or Visible changed, when the element needs more
				// width than it has, or when its preferred width is zero. With bounds 60 wide, a
				// new preferred width of 75 relayouts, while 50 only repaints the existing
				// 60-pixel cell.
				if(e.PropertyName.Equals("Align") || e.PropertyName.Equals("Visible") || ele.GetPreferedWidth() > elementBounds[index].Width || ele.GetPreferedWidth() == 0)
				{
					LayoutElements();
				}
				else
				{
					Invalidate(elementBounds[index]);
				}
			}
		}

        /// <summary>
        /// Base elements are hidden while they have no active sheet; other element types are never
        /// hidden by this check.
        /// </summary>
        private bool IsHiddenForSheet(IFpStatusBarElement a)
        {
            var ele = a as FpBaseStatusBarElement;
            return ele != null && !ele.HasActiveSheet;
        }

        ///<summary>
        ///Raises the <see cref="OnPaint "></see> event.
        ///</summary>
        ///
        ///<param name="e">A <see cref="PaintEventArgs"></see> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
		{
			// Zoom-to-fit that was marked pending is applied once, at the first paint that finds
			// an active sheet.
			if(zoomToFitPending && owner.ActiveSheet != null)
			{
				zoomToFitPending = false;
				UpdateZoomToFit();
			}
			// BackColor comes from the skin when there is one.
			SolidBrush brush = new SolidBrush(BackColor);
			e.Graphics.FillRectangle(brush, ClientRectangle);
			brush.Dispose();
			for(int i = 0; i < elements.Count; i++)
			{
				if(elements[i].Visible)
				{
					// Elements that got no bounds in LayoutElements, including those hidden for
					// the sheet, have zero size and are skipped.
					if(elementBounds[i].Width == 0 || elementBounds[i].Height == 0)
						continue;

                    // The graphics state is saved and restored around each element so every
                    // element draws inside its own rectangle and the next one starts unclipped.
                    var g = e.Graphics.Save();
					e.Graphics.SetClip(elementBounds[i]);
					elements[i].Dopaint(e.Graphics, elementBounds[i]);
					e.Graphics.Restore(g);
				}
			}

		}
		#endregion

		#region Designer Support

		RalraNo owner;

		/// <summary>
		/// Gets or sets a reference to the <see cref="FarPoint.Win.Spread.RalraNo"/> owning the status bar.
		/// </summary>
		public RalraNo Owner
		{
			get
			{
				return owner;
			}
			// The old owner is detached before it is replaced, because DetachSpreadContext
			// unsubscribes through Owner.
			internal set
			{
				if(skin != null)
				{
					skin.OnStatusBarSkinChanged -= new EventHandler(OnSkinChanged);
				}
				DetachSpreadContext();
				owner = value;
				if(owner != null)
				{
					// Visibility follows the owner's StatusBarVisible, and the skin is taken from
					// the owner's active skin if none is set yet.
					Visible = owner.StatusBarVisible;
					if( skin == null)
					{
						Skin = owner.ActiveSkin.StatusBarSkin;
					}
					else if( Visible && owner.IsHandleCreated && skin != null)
					{
						skin.OnStatusBarSkinChanged -= new EventHandler(OnSkinChanged);
						skin.OnStatusBarSkinChanged += new EventHandler(OnSkinChanged);
					}
					UpdateHeight();
					if(Visible)
					{
						// Detaching again first keeps the attach below from doubling any handlers
						// already on the new owner.
						DetachSpreadContext();
						AttachSpreadContext();
					}
				}
			}
		}

		/// <summary>
		/// A skin change can alter the font or the sizes, so the height is recomputed and the
		/// elements are laid out again.
		/// </summary>
		private void OnSkinChanged(object a, EventArgs e)
		{
			UpdateHeight();
			LayoutElements();
		}
		#endregion

		private bool mouseButtonDown;

		#region Color

        /// <summary>
        /// Gets or sets the background color of the StatusBar.
        /// </summary>
        public override Color BackColor
		{
			// Reading Skin here can create the skin lazily; without a skin the base control's
			// color is used.
			get
			{
				if( Skin == null )
				{
					return base.BackColor;
				}
				return Skin.BackColor;
			}
			set
			{
				// Without a skin the value is discarded and the base color is left unchanged;
				// ForeColor and the zoom colors below follow the same rule.
				if(Skin != null && Skin.BackColor != value)
				{
					Skin.BackColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the StatusBar.
		/// </summary>
		public override Color ForeColor
		{
			get
			{
				if( Skin == null )
				{
					return base.ForeColor;
				}
				return Skin.ForeColor;
			}
			set
			{
				if(Skin != null && Skin.ForeColor != value)
				{
					Skin.ForeColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the slider track in zoom slider.    
		/// </summary>
		public Color ZoomSliderTrackColor
		{
			get
			{
				// Color.Empty marks that no skin supplies the zoom colors.
				if( Skin == null )
				{
					return Color.Empty;
				}
				return Skin.ZoomSliderTrackColor;
			}
			set
			{
				if (Skin != null && Skin.ZoomSliderTrackColor != value)
				{
					Skin.ZoomSliderTrackColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the hover color of the slider thumb and the slider highlight.
		/// </summary>
		public Color ZoomSliderHoverColor
		{
			get
			{
				if( Skin == null )
				{
					return Color.Empty;
				}
				return Skin.ZoomSliderHoverColor;
			}
			set
			{
				if (Skin != null && Skin.ZoomSliderHoverColor != value)
				{
					Skin.ZoomSliderHoverColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or set the  color of the slider thumb.
		/// </summary>
		public Color ZoomSliderColor
		{
			get
			{
				if( Skin == null )
				{
					return Color.Empty;
				}
				return Skin.ZoomSliderColor;
			}
			set
			{
				if (Skin != null && Skin.ZoomSliderColor != value)
				{
					Skin.ZoomSliderColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the hover color of the zoom buttons.
		/// </summary>
		public Color ZoomButtonHoverColor
		{
			get
			{
				if( Skin == null )
				{
					return Color.Empty;
				}
				return Skin.ZoomButtonHoverColor;
			}
			set
			{
				if (Skin != null && Skin.ZoomButtonHoverColor != value)
				{
					Skin.ZoomButtonHoverColor = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Height

		/// <summary>
		/// Base height in pixels at zoom factor 1.
		/// </summary>
		private static int defaultHeight = 20;


		private void UpdateHeight()
		{
            if (Visible)
            {
                // The scaled default is compared with the font height, then the padding is added.
                // With zoom 1.5, a font height of 15 and padding 2 and 2, this gives max(30, 15) +
                // 4 = 34; the int cast truncates, so zoom 1.25 gives 25.
                int height = Math.Max((int)(defaultHeight * (Owner != null ? Owner.EffectiveZoomFactor : 1)), Font.Height);
                height += Padding.Top + Padding.Bottom;

                if(Height != height)
                {
                    Height = height;
                }
            }
            else
            {
                // A hidden bar takes no vertical space.
                Height = 0;
            }
		}
		#endregion

		#region Autosize

		/// <summary>
		/// Hides Control.UpdateBounds: it stretches the bar to the owner's client width and puts
		/// its bottom on the owner's bottom edge, so Height must already be current.
		/// </summary>
		internal new void UpdateBounds()
		{
			if(owner != null)
			{
				Rectangle r = owner.ClientRectangle;
				Width = r.Width;
				Top = r.Bottom - Height;
			}
		}
		#endregion
	
		#region Font
		/// <summary>
		/// Gets or sets the font of the StatusBar.
		/// </summary>
		public override Font Font
		{
			get
			{
				// The skin's font wins when one is set; the setter ignores the value when there is
				// no skin.
				if (Skin != null && null != Skin.Font) return Skin.Font;
				return base.Font;
			}
			set
			{
				if (Skin != null && Font != value) 
				{
					Skin.Font = value;
					UpdateHeight();
					LayoutElements();
				}
			}
		}
		
		#endregion

		#region ContextMenuStrip
		/// <summary>
		/// When this property is set to true, Spread will populate ContextMenuStrip when running.  
		/// </summary>
		bool enableContextMenu;

		/// <summary>
		/// Gets or set a value indicating whether the context menu is enabled.
		/// </summary>
		public bool EnableContextMenu
		{
			get
			{
				return enableContextMenu;
			}
			set
			{
				// The flag has no side effects of its own; OnContextMenuOpening reads it each time
				// the menu opens.
				if(enableContextMenu != value)
				{
					enableContextMenu = value;
				}
			}
		}
		#endregion

		#region FpStatusBar mouse movement
		/// <summary>
		/// Toggled by the owner's EditModeOn and EditModeOff events; while true, mouse input is not
		/// dispatched to the elements.
		/// </summary>
		bool editing;

		private void OnEditModeOff(object sender, EventArgs e)
		{
			editing = false;
		}

        private void OnEditModeOn(object sender, EventArgs e)
        {
            editing = true;
        }

        bool modelessFormShowing;
        private void OnModelessFormChanged(object sender, EventArgs e)
        {
            // The sender must be a SpreadView or the cast throws.
            SpreadView view = (SpreadView)sender;
            modelessFormShowing = view.IsModelessFormShowing;
        }


		internal bool IsInEditMode
		{
			get
			{
				return editing;
			}
		}

        internal bool IsModelessFormShowing
        {
            get
            {
                return modelessFormShowing;
            }
        }
        #endregion

        #region Template

        /// <summary>
        /// Subscribes to the owner's edit-mode, content and sheet-change events, all sheet changes
        /// being routed to OnActiveSheetChanged, which hooks the models again. It then marks the
        /// internal count elements as owned (the attach flag), attaches every element and refreshes
        /// the values.
        /// </summary>
        internal void AttachSpreadContext()
		{
			if (owner != null)
			{
				owner.EditModeOff += new EventHandler(OnEditModeOff);
				owner.EditModeOn += new EventHandler(OnEditModeOn);
                owner.ContentChanged += new EventHandler(OnModelessFormChanged);

                AttachSheetModels();

				Owner.ActiveSpreadViewChanged += new EventHandler(OnActiveSheetChanged);
				Owner.ActiveSheetChanged += new EventHandler(OnActiveSheetChanged);
				Owner.Sheets.Changed += new System.ComponentModel.CollectionChangeEventHandler(OnActiveSheetChanged);
			}

			numericalCountElement.Owner = this;
			countElement.Owner = this;
			foreach(IFpStatusBarElement elem in elements)
			{
				elem.OnAttachSpreadContext();
			}
			RefreshElements(this, EventArgs.Empty);
            
        }

        /// <summary>
        /// Hooks up only when the active view has a valid active sheet. Model handlers are added
        /// only for worksheets, while the reset and property-change handlers are added for every
        /// sheet kind.
        /// </summary>
        private void AttachSheetModels()
        {
            if (Owner != null && Owner.ActiveView2 != null)
            {
                SpreadView view = Owner.ActiveView2;
                if (view.ActiveSheetIndex != -1 && view.ActiveSheetIndex < view.Sheets.Count && view.Sheets[view.ActiveSheetIndex] != null)
                {
                    sheetView = view.Sheets[view.ActiveSheetIndex];

                    if (sheetView.IsWorksheet)
                    {
                        dataModel = sheetView.DataModel;
                        selectionModel = sheetView.SelectionModel;
                        rowAxisModel = sheetView.RowAxisModel;
                        columnAxisModel = sheetView.ColumnAxisModel;
                        styleModel = sheetView.StyleModel;
                        styleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
                        columnAxisModel.Changed += new SheetAxisModelEventHandler(OnColumnAxisModelChanged);
                        rowAxisModel.Changed += new SheetAxisModelEventHandler(OnRowAxisModelChanged);
                        dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
                        sheetView.RowFilterChanged += new EventHandler(OnSheetModified);
                        sheetView.RangeGroupModelChanged += new RangeGroupModelEventHandler(OnRangeGroupModelChanged);
                        // The selection Changed handler is attached unless the model is exactly
                        // DefaultSheetSelectionModel with a non-null sheet. The same test is repeated
                        // when the selection model is replaced.
                        if (selectionModel.GetType() != typeof(DefaultSheetSelectionModel) || ((DefaultSheetSelectionModel)(object)selectionModel).sheet == null)
                        {
                            selectionModel.Changed += new SheetSelectionModelEventHandler(RefreshElements);
                        }
                    }
                    sheetView.SheetViewEndReset += new EventHandler(this.OnActiveSheetChanged);
                    sheetView.PropertyChanged += new SheetViewPropertyChangeEventHandler(this.OnSheetViewPropertyChanged);
                }
            }
        }

        // cleanup
        private void DetachSheetModels()
        {
            // Unsubscribes from the cached sheet and models and nulls the models; sheetView itself
            // stays assigned.
            if (sheetView != null)
            {
                sheetView.SheetViewEndReset -= new System.EventHandler(OnActiveSheetChanged);
                sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
                sheetView.RowFilterChanged -= new EventHandler(OnSheetModified);
                sheetView.RangeGroupModelChanged -= new RangeGroupModelEventHandler(OnRangeGroupModelChanged);
            }

            if (selectionModel != null)
            {
                selectionModel.Changed -= new SheetSelectionModelEventHandler(RefreshElements);
                selectionModel = null;
            }
            if (dataModel != null)
            {
                dataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                dataModel = null;
            }
            if (rowAxisModel != null)
            {
                rowAxisModel.Changed -= new SheetAxisModelEventHandler(OnRowAxisModelChanged);
                rowAxisModel = null;
            }
            if (columnAxisModel != null)
            {
                columnAxisModel.Changed -= new SheetAxisModelEventHandler(OnColumnAxisModelChanged);
                columnAxisModel = null;
            }
            if (styleModel != null)
            {
                styleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
                styleModel = null;
            }
        }

        /// <summary>
        /// Refreshes only when the event comes from the tracked sheet.
        /// </summary>
        internal virtual void OnSheetModified(object sender, EventArgs e) // Fix Defect8930
        {
            SheetView view = (SheetView)sender;
            if (view != null && view == sheetView)
            {
                RefreshElements(sender, e);
            }
        }

        /// <summary>
        /// Any sheet or view switch fully rewires the model subscriptions before the values are
        /// recomputed.
        /// </summary>
        internal virtual void OnActiveSheetChanged(object sender, EventArgs e)
        {
            DetachSheetModels();
            AttachSheetModels();
            RefreshElements(this, EventArgs.Empty);
        }

        /// <summary>
        /// Refreshes when the changed block intersects any selected range, or when rows or columns
        /// were removed at or just before the selection's end. Removing rows from row 10 refreshes
        /// for a selection ending at row 9 (9 &gt;= 9), but not for one ending at row 5 that does
        /// not intersect.
        /// </summary>
        private void OnDataModelChanged(object o, SheetDataModelEventArgs e)
        {
            CellRange r = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
            foreach(CellRange sel in sheetView.SelectionModel)
            {
                if( e.Type == SheetDataModelEventType.RowsRemoved 
                    && sel.Row2 >= r.Row - 1
                    || e.Type == SheetDataModelEventType.ColumnsRemoved
                    && sel.Column2 >= r.Column - 1
                    || sel.Intersects(r))
                {
                    RefreshElements(o, e);
                    return;
                }
            }
        }

		///<summary>
		///Recalculates the summary elements of the StatusBar when the selection or the content of the selected cells changes.
		///</summary>
		///
		///<param name="o">The object calling the method.</param>
		///
		///<param name="e">An <see cref="EventArgs"></see> that contains the event data.</param>
		internal void RefreshElements(object o, EventArgs e)
		{
            // Does nothing without an owner, while owner.IsInitialized is true, or while the
            // owner's layout is deferred.
            if (owner != null && !owner.IsInitialized && !owner.LayoutDeferred)
            {
                if (!IsNotWorksheet(owner.ActiveSheet))
                {
                    // Aggregates are rebuilt only on a worksheet where HasColumnMapping or
                    // HasHorizontalGridLines is true; otherwise the elements only receive the
                    // context change.
                    if (owner.ActiveSheet.HasColumnMapping || owner.ActiveSheet.HasHorizontalGridLines)
                    {
                        foreach (IFpStatusBarElement element in this.Elements)
                        {
                            if (element is FpStatusBarRangeStatusElement)
                                ((FpStatusBarRangeStatusElement)element).ResetAggregate();
                        }

                        // Resetting before accumulation keeps totals from the previous selection
                        // from carrying over.
                        numericalCountElement.ResetAggregate();
                        countElement.ResetAggregate();
                        UpdateSelectionValues();
                    }
                }
                // The internal count elements always receive the context change, but collection
                // elements receive it only when they are visible range status elements.
                numericalCountElement.HandleContextChanged(o, e);
                countElement.HandleContextChanged(o, e);
                foreach (IFpStatusBarElement element in this.Elements)
                {
                    if (element is FpStatusBarRangeStatusElement && element.Visible)
                    {
                        ((FpStatusBarRangeStatusElement)element).HandleContextChanged(o, e);
                    }
                }

            }
        }

		/// <summary>
		/// Walks every cell of the active sheet's selection and feeds each value to both internal
		/// counters and to every range status element, visible or not. It does nothing while the
		/// bar is hidden.
		/// </summary>
		internal void UpdateSelectionValues()
		{

            if (!Visible)
				return;
			RangeCellEnumerable cells = null;
			List<CellRange> selRanges = new List<CellRange>() ;
			// The tracked sheet field is replaced by the owner's current active sheet.
			sheetView = owner.ActiveSheet;
			for (int i = 0; i < sheetView.SelectionModel.Count; i++)
			{
				selRanges.Add(sheetView.SelectionModel[i]) ;
            }
            // GetUncoveredRanges returning null ends the accumulation with nothing added.
            selRanges = CellRangeConverter2.GetUncoveredRanges(selRanges, sheetView.RowCount, sheetView.ColumnCount);
			if(selRanges == null)
				return;
			for (long i = 0; i < selRanges.Count; i++)
			{
				// Works on a clone so the selection model's own ranges are not changed.
				CellRange fullRange = selRanges[(int)i].Clone2();
				// -1 marks a whole row or column: a row selection such as (4, -1, 1, -1) becomes
				// row 4 across columns 0 to ColumnCount-1.
				if (fullRange.ColumnCount == -1)
				{
					fullRange.Column = 0;
					fullRange.ColumnCount = sheetView.ColumnCount;
				}
				if (fullRange.Row == -1)
				{
					fullRange.Row = 0;
					fullRange.RowCount = sheetView.RowCount;
                }
                cells = new RangeCellEnumerable(fullRange, sheetView);

				foreach (CellEntry outvar in cells)
				{
					object obj;
					obj = sheetView.GetValue(outvar.Row, outvar.Column);
					numericalCountElement.Accumulate(obj);
					countElement.Accumulate(obj);
					foreach (IFpStatusBarElement element in this.Elements)
					{
						if (element is FpStatusBarRangeStatusElement)
						{
							((FpStatusBarRangeStatusElement)element).Accumulate(obj);
						}
					}
				}
			}
		}

		private void OnStyleModelChanged(object o, SheetStyleModelEventArgs e)
		{
            // Acts only while owner.IsInitialized is false, and only when the changed block
            // contains the active cell, whose format drives the format elements.
            if (owner != null && !owner.IsInitialized)
            {
                CellRange r = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                if (r.Contains(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex))
                {
                    foreach (IFpStatusBarElement element in this.Elements)
                    {
                        if (element is FpStatusBarRangeStatusFormatElement)
                            ((FpStatusBarRangeStatusFormatElement)element).UpdateFormatterFromActiveCell();
                    }
                }
            }
		}

		private void OnColumnAxisModelChanged(object o, SheetAxisModelEventArgs e)
		{
			// Only model or appearance updates matter; the changed columns become a whole-column
			// range that is tested against each selected range.
			if(e.Type != SheetAxisModelEventType.ModelUpdated && e.Type != SheetAxisModelEventType.AppearanceItemsUpdated)
				return;
			CellRange cr = new CellRange(-1, e.Index, -1, e.Count);
			foreach(CellRange sel in sheetView.SelectionModel)
			{
				if(sel.Intersects(cr))
				{
					RefreshElements(o, e);
					return;
				}
			}
		}

		private void OnRowAxisModelChanged(object o, SheetAxisModelEventArgs e)
		{
			// Only ModelUpdated events on rows are considered, tested as whole-row ranges.
			if(e.Type != SheetAxisModelEventType.ModelUpdated)
				return;
			CellRange cr = new CellRange(e.Index, -1, e.Count, -1);
			foreach(CellRange sel in sheetView.SelectionModel)
			{
				if(sel.Intersects(cr))
				{
					RefreshElements(o, e);
					return;
				}
			}
		}

		private void OnRangeGroupModelChanged(object o,RangeGroupModelEventArgs e)
		{
			CellRange cr;
			// A row group becomes a whole-row range and a column group a whole-column range, and a
			// refresh follows if any selection overlaps it.
			if (e.IsRowGroup)
			{
				cr = new CellRange(e.StartIndex, -1, e.Count, -1);
            }else
            {
                 cr = new CellRange(-1, e.StartIndex, -1,e.Count);
			}

			foreach (CellRange sel in sheetView.SelectionModel)
			{
				if(sel.Intersects(cr))
				{
					RefreshElements(o, e);
					return;
				}
			}
		}

		/// <summary>
		/// When the sheet replaces one of its models, the handler moves from the old model to the
		/// new one and the values are refreshed.
		/// </summary>
		internal virtual void OnSheetViewPropertyChanged(object a, SheetViewPropertyChangeEventArgs b)
		{
			if(b.PropertyName == "StyleModel")
			{
				if(styleModel != sheetView.StyleModel)
				{
					styleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
					styleModel = sheetView.StyleModel;
					styleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);

					// A style model swap is reported as a ModelUpdated event with -1 coordinates
					// through OnStyleModelChanged instead of a full refresh.
					SheetStyleModelEventArgs evt = new SheetStyleModelEventArgs(-1, -1, -1, -1, SheetStyleModelEventType.ModelUpdated);
					OnStyleModelChanged(a, evt);
				}
			}
			else if(b.PropertyName == "DataModel")
			{
				if(dataModel != sheetView.DataModel)
				{
					dataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
					dataModel = sheetView.DataModel;
					dataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
					RefreshElements(a, b);
				}
			}
			else if(b.PropertyName == "RowAxisModel")
			{
				if(rowAxisModel != sheetView.RowAxisModel)
				{
					rowAxisModel.Changed -= new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnRowAxisModelChanged);
					rowAxisModel = sheetView.RowAxisModel;
					rowAxisModel.Changed += new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnRowAxisModelChanged);
					RefreshElements(a, b);
				}
			}
			else if(b.PropertyName == "ColumnAxisModel")
			{
				if(columnAxisModel != sheetView.RowAxisModel)
				{
					columnAxisModel.Changed -= new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnColumnAxisModelChanged);
					columnAxisModel = sheetView.ColumnAxisModel;
					columnAxisModel.Changed += new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnColumnAxisModelChanged);
					RefreshElements(a, b);
				}
			}
			else if(b.PropertyName == "SelectionModel")
			{
				if(selectionModel != sheetView.RowAxisModel)
				{
					selectionModel.Changed -= new FarPoint.Win.Spread.Model.SheetSelectionModelEventHandler(RefreshElements);
					selectionModel = sheetView.SelectionModel;
					if (selectionModel.GetType() != typeof(DefaultSheetSelectionModel) || ((DefaultSheetSelectionModel)(object)selectionModel).sheet == null)
					{
						selectionModel.Changed += new FarPoint.Win.Spread.Model.SheetSelectionModelEventHandler(RefreshElements);
					}
					RefreshElements(a, b);
				}
			}
		}
		#endregion

		#region Event
		/// <summary>
		/// Backing field for ElementVisibleChanged.
		/// </summary>
		EventHandler elementVisibleChanged;
		/// <summary>
		/// occurs every time an Element.Visble changes  
		/// </summary>
		public event EventHandler ElementVisibleChanged
		{
			add
			{
				EventHandler handler; 
				// Lock-free add: a new combined delegate is built from the current value, and the
				// field is replaced only if it still holds that value; otherwise the loop retries
				// with what another thread stored.
				EventHandler handler2 = elementVisibleChanged; 
				do
				{ 
					handler = handler2; 
					EventHandler handler3 = (EventHandler)Delegate.Combine(handler, value); 
					handler2 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref elementVisibleChanged, handler3, handler); 
				}while((object)handler2 != (object)handler );

			}
			remove
			{
				EventHandler handler; 
				// Removal uses the same compare-and-swap retry.
				EventHandler handler2 = elementVisibleChanged; 
				do
				{ 
					handler = handler2; 
					EventHandler handler3 = (EventHandler)Delegate.Remove(handler, value); 
					handler2 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref elementVisibleChanged, handler3, handler); 
				}while((object)handler2 != (object)handler );
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		public void FireElementVisibleChanged()
		{
			if(elementVisibleChanged != null) elementVisibleChanged(this, EventArgs.Empty);
		}
		#endregion

		///<summary>
		///Raises the <see cref="LostFocus"></see> event and ends any mouse interaction with the elements.
		///</summary>
		///
		///<param name="e">An <see cref="EventArgs"></see> that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Losing focus ends any press tracking, so later moves are hit-tested again instead of
			// going to the pressed element.
			mouseButtonDown = false;
			if(mouseDownIndex >= 0)
			{
				mouseDownIndex = -1;
			}
			toolTip.Hide(this);
			if(hoverIndex >= 0 && hoverIndex < elements.Count && !IsInEditMode && !this.modelessFormShowing)
			{
				elements[hoverIndex].OnMouseLeave(e);
			}
			hoverIndex = -1;
		}

		/// <summary>
		/// The two internal count elements are owned by this bar from the start. The collection is
		/// subscribed before any element is added so later additions get menu items, and the menu
		/// also becomes the control's ContextMenuStrip.
		/// </summary>
		internal FpStatusBar()
        {
            RightToLeft = System.Windows.Forms.RightToLeft.Inherit;
            elements = new FpStatusBarElementCollection();
			numericalCountElement = new FpStatusBarNumericalCountElement();
			numericalCountElement.Owner = this;
			countElement = new FpStatusBarCountElement();
			countElement.Owner = this;
			elements.Changed += new DataHandler(OnElementCollectionChanged);
			contextMenu = new StatusBarMenuStrip();

			ContextMenuStrip = contextMenu;
			enableContextMenu = true;
			this.contextMenu.Opening +=new CancelEventHandler(OnContextMenuOpening);
			this.contextMenu.Closing +=new ToolStripDropDownClosingEventHandler(OnContextMenuClosing);
			toolTip = new ToolTip();
			toolTip.ShowAlways = true;
			toolTip.InitialDelay = 500;
			base.Height = defaultHeight;
			// UserPaint lets OnPaint draw the background and every element itself.
			SetStyle(ControlStyles.UserPaint, true);
			Dock = DockStyle.Bottom; // Defect8192 - Set Docking = bottom

			editing = false;
		}

        /// <summary>
        /// A click on an item keeps the menu open, so several items can be toggled in one visit.
        /// </summary>
        private void OnContextMenuClosing(object a, ToolStripDropDownClosingEventArgs b)
        {
            if(b.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                b.Cancel = true;

        }

        /// <summary>
        /// Copies the bar's RightToLeft to the menu and cancels opening when the context menu is
        /// disabled; otherwise each item is rescaled for the owner's touch scale and its text
        /// refreshed before the menu is sized and shown.
        /// </summary>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
		{
            contextMenu.RightToLeft = RightToLeft;
            if(!enableContextMenu)
            {
                e.Cancel = true;
                return;
            }
			foreach( StatusBarElementMenuItem ele in contextMenu.Items)
			{
				ele.SetScaledHeight(Owner.IsEditFormulaActive, Owner.TouchDropDownScale);
				ele.RefreshText();
			}
			contextMenu.Size = GetPreferredSize(Size.Empty);
			contextMenu.Show();
		}

		#region Deserializer
		///<summary>
		///For internal use only.
		///</summary>
		///
		///<param name="w"> An <see cref="Xml.XmlTextWriter"></see> that receives the serialized data.</param>
		///
		///<returns>True if the serializer was serialized successfully; otherwise, false.</returns>
		public bool Serialize(XmlTextWriter w)
		{
			// Only elements the serializer accepts are written; the skin is written only if the
			// field is set, and the flag as "True" or "False".
			foreach(IFpStatusBarElement o in elements)
			{
                if (Serializer.CanSerializeObject(o))
                    Serializer.SerializeObjectInternal(o, "Element", w);
			}
			if(skin != null) Serializer.SerializeObjectInternal(skin, "Skin", w);

			w.WriteElementString("EnableContextMenu", enableContextMenu.ToString());

			return true;
		}

		///<summary>
		///For internal use only.
		///</summary>
		///
		///<param name="r"> An <see cref="Xml.XmlNodeReader"></see> used deserializing SheetView object.</param>
		///
		///<returns>True if the deserializer was deserialized successfully; otherwise, false.</returns>
		public bool Deserialize(XmlNodeReader r)
		{
			// readNext is false after an extracted element, so the next pass inspects the reader's
			// current node instead of reading another one first.
			bool readNext = true;
			while(!readNext || r.Read())
			{
				readNext = true;
				if(r.NodeType == XmlNodeType.Element)
				{
					if(r.Name.Equals("Element"))
					{
						IFpStatusBarElement o = (IFpStatusBarElement)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IFpStatusBarElement));
						// Deserialized elements are appended to whatever the collection already
						// holds.
						elements.Add(o);
						readNext = false;
					}
					else if(r.Name.Equals("Skin"))
					{
						StatusBarSkin a = (StatusBarSkin)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StatusBarSkin));
						ApplySkin(a);
						readNext = false;
					}
					else if(r.Name.Equals("EnableContextMenu"))
					{
						// Moves to the text content; bool.Parse throws on anything other than true
						// or false text.
						r.Read();
						EnableContextMenu = bool.Parse(r.Value);
					}
				}
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Applies the specified skin.
		/// </summary>
		/// <param name="statusbarSkin"></param>
		public void ApplySkin(StatusBarSkin statusbarSkin)
		{
			// Goes through the Skin setter, so the subscription, height and layout are all
			// updated.
			Skin = statusbarSkin;
		}

		/// <summary>
		/// Gets whether the currnt selection can produce the status bar summary for serialization.
		/// </summary>
		/// <returns>True if the current selection will produce the status bar summary; otherwise, False.</returns>
		public bool ShouldSerialize()
		{
            // a default StatusBar have 8 elements
            if(elements.Count != DefaultElementCount)
            {
                return true;
            }
			if( !(elements[0] is FpStatusBarAverageElement) || elements[0].Align != ElementAlign.Right || !elements[0].Visible)
			{
				return true;
			}
            if (!(elements[1] is FpStatusBarCountElement) || elements[1].Align != ElementAlign.Right || !elements[1].Visible)
			{
				return true;
			}
            if (!(elements[2] is FpStatusBarNumericalCountElement) || elements[2].Align != ElementAlign.Right || elements[2].Visible)
			{
				return true;
			}
            if (!(elements[3] is FpStatusBarMinElement) || elements[3].Align != ElementAlign.Right || elements[3].Visible)
			{
				return true;
			}
            if (!(elements[4] is FpStatusBarMaxElement) || elements[4].Align != ElementAlign.Right || elements[4].Visible)
			{
				return true;
			}
            if (!(elements[5] is FpStatusBarSumElement) || elements[5].Align != ElementAlign.Right || !elements[5].Visible)
			{
				return true;
			}
            if (!(elements[6] is ZoomSliderStatusBarElement) || elements[6].Align != ElementAlign.Right || !elements[6].Visible)
            {
                return true;
            }
            if (!(elements[7] is ZoomStatusBarElement) || elements[7].Align != ElementAlign.Right || !elements[7].Visible)
            {
                return true;
            }

                return false;
		}

		/// <summary>
		/// Mirror of AttachSpreadContext; clearing countElement.Owner marks the bar as detached for
		/// IFpStatusBar.Visible.
		/// </summary>
		private void DetachSpreadContext()
		{
			if(Owner != null)
			{
				Owner.EditModeOff -= new EventHandler(OnEditModeOff);
				Owner.EditModeOn -= new EventHandler(OnEditModeOn);
				Owner.ContentChanged -= new EventHandler(OnModelessFormChanged);
                DetachSheetModels();
				Owner.ActiveSpreadViewChanged -= new EventHandler(OnActiveSheetChanged);
				Owner.ActiveSheetChanged -= new EventHandler(OnActiveSheetChanged);
				Owner.Sheets.Changed -= new System.ComponentModel.CollectionChangeEventHandler(OnActiveSheetChanged);
			}

			this.numericalCountElement.Owner = null;
			this.countElement.Owner = null;
			foreach(IFpStatusBarElement elem in elements)
			{
				elem.OnDetachSpreadContext();
			}
		}

		internal void ReleaseResources()
        {
            // Detaching must run before owner is nulled, because it unsubscribes through Owner.
            DetachSpreadContext();
			owner = null;
			ReleaseElements();
            if (skin != null)
                skin.OnStatusBarSkinChanged -= new EventHandler(OnSkinChanged);
			skin = null;
            sheetView = null;
            dataModel = null;
            selectionModel = null;
            rowAxisModel = null;
            columnAxisModel = null;
            styleModel = null;

            if (contextMenu != null)
			{
				contextMenu.Opening -= new CancelEventHandler(OnContextMenuOpening);
				contextMenu.Closing -= new ToolStripDropDownClosingEventHandler(OnContextMenuClosing);
				contextMenu.Dispose();
                contextMenu = null;
			}
			if(ContextMenuStrip != null)
			{
				ContextMenuStrip.Dispose();
				ContextMenuStrip = null;
            }
            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
        }

        /// <summary>
        /// Explicit IFpStatusBar members forward to the Control methods.
        /// </summary>
        void IFpStatusBar.Invalidate(Rectangle a)
        {
            Invalidate(a);
        }

        Point IFpStatusBar.PointToClient(Point a)
        {
            return PointToClient(a);
        }

        /// <summary>
        /// Releases all resources used by the Control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the subscriptions and components; the finalizer
            // path goes straight to the base class.
            if (disposing)
            {
                ReleaseResources();
            }
            base.Dispose(disposing);
        }

    }
}
