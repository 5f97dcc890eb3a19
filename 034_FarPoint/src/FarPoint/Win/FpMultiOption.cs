/*
 * Draws a group of radio items from a list of objects, keeps one selected index, and changes that
 * index on mouse clicks, arrow keys, Space and mnemonic characters. The input handlers update the
 * shared selectedItem, focusedItem, bMouseDown and mouseItem fields and then call Invalidate.
 * OnPaint passes that state to the static DoPaint, which can also be called without a control
 * instance. DoPaint and OnMouseDown both get item, picture and label rectangles from DoPaintCalc,
 * but only the mouse path stores them in rcItems, so OnMouseMove and OnMouseUp work with the
 * rectangles from the last press. GetPreferredSize measures the same elements to suggest a size,
 * and each glyph is either a per-state RadioPicture image or a theme or classic radio button.
 */
#pragma warning disable CS0108 // hides inherited member
using System;

using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win
{
    /// <summary>
    /// Displays a set of items with one selected.
    /// </summary>
    [Serializable]
    [ToolboxItem(false)]
    public class FpMultiOption : ControlBase
    {
        //--------------------------------------------------
        //
        // FpMultiOption Constructors and Destructor
        //
        //--------------------------------------------------

        #region Constructors and Destructor
        /// <include file='doc\FpMultiOption.uex' path='docs/ctor/*'/>
        public FpMultiOption() :
            base()
        {
            // Window colors give an editable-surface look. OnPaintBackground clears with BackColor
            // unless it is Transparent, which the SupportsTransparentBackColor style below allows.
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ForeColor = System.Drawing.SystemColors.WindowText;

            // Nothing is pressed, selected or focused at start. The value -1 means "no item"
            // throughout the input handlers and DoPaint.
            bMouseDown = false;
            selectedItem = -1;
            focusedItem = -1;

            backpict = null;

            // By default, Vertical orientation makes DoPaintCalc place items one after another
            // along X, each with its picture left of its label.
            nOrientation = RadioOrientation.Vertical;
            nAlign = ButtonTextAlign.TextRightPictLeft;
            radioPicture = new RadioPicture();
            // Starting with an empty list means the handlers that only check radioList for null
            // still see a usable list with zero items.
            radioList = new ArrayList();
            horizAlign = FarPoint.Win.HorizontalAlignment.Left;
            vertAlign = FarPoint.Win.VerticalAlignment.Top;
            useMnemonic = false;
            // ItemData creates its list on first read, so null is a valid starting value here.
            itemData = null;

            visualStyles = FarPoint.Win.VisualStyles.Auto;
            // Registers OnThemeChanged with the broker so a theme change repaints this control.
            // The method carries the matching Subscriber attribute.
            EventBroker.EventManager.Subscribe(this, "OnThemeChanged");
            // The counter is static and shared by all instances, so increments from different
            // threads are serialized on objectLocker.
            lock (objectLocker)
            {
                fpMultiOptionCount++;
            }
            // Double buffering, with all painting done in WM_PAINT under UserPaint, means
            // OnPaintBackground and OnPaint do all the drawing. This reduces flicker from the
            // frequent Invalidate calls made on mouse moves.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// The finalizer calls Dispose(false) to signal that managed objects should not be touched.
        /// Dispose suppresses finalization once it has run on a live control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        ~FpMultiOption()
        {
            this.Dispose(false);
        }

        #endregion

        //--------------------------------------------------
        //
        // FpMultiOption Members
        //
        //--------------------------------------------------

        #region Members

        #region Event members

        /// <include file='doc\FpMultiOption.uex' path='docs/evnt_ValueChanged/*'/>
        public new event System.EventHandler ValueChanged;

        /// <include file='doc\FpMultiOption.uex' path='docs/evnt_AfterFocus/*'/>
        public event System.EventHandler AfterFocus;

        #endregion

        #region Methods and properties

        /// <summary>
        /// Runs before the first instance is built, so the instance initializers for pictWidth and
        /// pictHeight read 14, not 0. The theme is a single VisualStyleTheme for the button class,
        /// shared by every instance and by the static DoPaint.
        /// </summary>
        static FpMultiOption()
        {
            DEFAULT_PICTURE_WIDTH = 14;
            DEFAULT_PICTURE_HEIGHT = 14;
            borderOffset = 2;
            fpMultiOptionCount = 0;
            objectLocker = new object();
            theme = new VisualStyleTheme("Button");
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_Dispose/*'/>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void Dispose(bool disposing)
        {
            // The handler removal and SuppressFinalize happen only while the control is not yet
            // disposed, so a repeated Dispose call goes straight to the base class.
            if (!this.IsDisposed)
            {
                // Detaches this instance from the shared static theme, whose delegate would
                // otherwise keep referring to the control.
                theme.ThemeChanged -= new EventHandler(this.OnThemeChanged);
                System.GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }


#pragma warning disable 1591
        /// <summary>
        /// When true and the orientation is Vertical, DoPaintCalc and GetPreferredSize size each
        /// item to its own label instead of the widest label. Right-to-left layout then goes
        /// through the alignment passes instead of reversing the arrays. The setter does not
        /// invalidate, so the change shows on the next paint.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Compact
        {
            get
            {
                return m_CompactMode;
            }
            set
            {
                m_CompactMode = value;
            }
        }
#pragma warning restore 1591


        /// <summary>
        /// This property hides the base image property with a Picture. The setter hooks
        /// PictureChanged on a new picture so later edits to it refresh the control, and calls the
        /// change handler directly so the new picture appears at once. Assigning the same object
        /// does nothing.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Picture BackgroundImage
        {
            get
            {
                return backpict;
            }
            set
            {
                if (this.backpict != value)
                {
                    this.backpict = value;
                    if (this.backpict != null)
                        backpict.PictureChanged += new EventHandler(OnBackgroundImageChanged);
                    this.OnBackgroundImageChanged(this, System.EventArgs.Empty);
                }
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnBackgroundImageChanged/*'/>
        new protected virtual void OnBackgroundImageChanged(object sender, System.EventArgs e)
        {
            // Raises the standard BackgroundImageChanged event through the base class, then
            // Refresh repaints synchronously instead of waiting for a queued paint.
            base.OnBackgroundImageChanged(e);
            this.Refresh();
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnAfterFocus/*'/>
        protected virtual void OnAfterFocus(System.EventArgs e)
        {
            // Called from OnGotFocus after the base focus handling, so GotFocus and AfterFocus
            // both fire on each focus gain.
            if (this.AfterFocus != null)
                this.AfterFocus(this, e);
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_VisualStyles/*'/>
        public FarPoint.Win.VisualStyles VisualStyles
        {
            // DoPaint reads this on every paint to choose between theme-drawn and classic glyphs
            // when no state image exists. The setter does not invalidate.
            get
            {
                return visualStyles;
            }
            set
            {
                visualStyles = value;
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnThemeChanged/*'/>
        [EventBroker.Subscriber("{D09DACE8-68E3-4617-AD82-7A786195C4C0}")]
        protected virtual void OnThemeChanged(object sender, System.EventArgs e)
        {
            // Only invalidates. DoPaint checks the theme state on its next call.
            this.Invalidate();
        }


        /// <summary>
        /// Useful for storing related primary keys, or payload data.
        /// itemData is not used by FpMultiOption directly.
        /// </summary> 
        public ArrayList ItemData
        {
            // The list is created on first read, so callers can add entries without assigning
            // ItemData first, and the setter also turns null into an empty list, so the getter
            // never returns null. Nothing here keeps its count in step with List.
            get
            {
                if (itemData == null)
                    itemData = new ArrayList();
                return itemData;
            }
            set
            {
                if (value == null)
                    itemData = new ArrayList();
                else
                    itemData = value;
            }
        }

        #region mnemonics
        /// <summary>
        /// UseMnemonic indicates whether FpMultiOption should treat the letter directly after "&" in 
        /// a string as a hot key.
        /// This allows keyboard shortcuts that switch selection to a specified radio button.
        /// </summary>
        public bool UseMnemonic
        {
            // ProcessMnemonic returns false immediately when this is off. DoPaint receives the
            // same flag and makes the StringFormat show the underlined hotkey.
            get
            {
                return useMnemonic;
            }
            set
            {
                useMnemonic = value;
            }
        }
        #endregion

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_TextAlign/*'/>
        public ButtonTextAlign TextAlign
        {
            // Chooses where the label sits relative to the picture; DoPaintCalc swaps left and
            // right for right-to-left. There is no Invalidate, so the change appears on the next
            // paint.
            get
            {
                return nAlign;
            }
            set
            {
                nAlign = value;
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_Orientation/*'/>
        public RadioOrientation Orientation
        {
            // With Vertical, DoPaintCalc and GetPreferredSize lay items out along X; with any
            // other value they stack along Y.
            get
            {
                return nOrientation;
            }
            set
            {
                nOrientation = value;
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_RadioPicture/*'/>
        public RadioPicture Picture
        {
            // Null is replaced with an empty RadioPicture, so the control always holds one. State
            // images that are missing fall back to theme or classic glyphs when painting.
            get
            {
                return radioPicture;
            }
            set
            {
                if (value == null)
                    radioPicture = new RadioPicture();
                else
                    radioPicture = value;
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_RadioList/*'/>
        public ArrayList List
        {
            // Returns the live list, so callers may add or remove items directly. Such edits do
            // not clamp Value or clear the cached rectangles the way the setter does.
            get
            {
                return radioList;
            }
            set
            {
                // Null becomes an empty list, which keeps radioList non-null for the handlers and
                // for painting.
                if (value == null)
                    radioList = new ArrayList();
                else
                    radioList = value;

                // Keeps the selection inside the new list. With selectedItem 5 and a three-item
                // list, Value becomes Math.Min(5, 2) = 2, and an empty list gives -1. Going
                // through Value repaints but does not raise ValueChanged.
                Value = Math.Min(selectedItem, radioList.Count - 1);

                // The old focus index and rectangles describe the previous list. Clearing them
                // sends OnMouseMove into its guarded hover search until the next mouse press
                // recomputes rcItems.
                focusedItem = -1;
                rcItems = null;
                rcPicts = null;
                rcLabels = null;
            }
        }


        /// <include file='doc\FpMultiOption.uex' path='docs/prop_Value/*'/>
        public int Value
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // Accepts indexes from -1 (no selection) up to Count - 1. A value below -1, equal
                // to the current index, or past the end is ignored. Changes made here repaint but
                // do not raise ValueChanged, which only the key, mnemonic and mouse handlers
                // raise.
                if (value >= -1 && value != selectedItem)
                {
                    // The setters never leave radioList null, so the upper bound normally applies;
                    // with three items, Value = 3 is ignored.
                    if (radioList == null || value < radioList.Count)
                    {
                        selectedItem = value;
                        Invalidate();
                    }
                }
            }
        }
        /// <include file='doc\FpMultiOption.uex' path='docs/prop_HorizontalAlignment/*'/>
        public HorizontalAlignment HorizontalAlignment
        {
            // Positions the whole group within the client area in DoPaintCalc; Left and Right are
            // swapped for right-to-left.
            get
            {
                return horizAlign;
            }
            set
            {
                horizAlign = value;
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_VerticalAlignment/*'/>
        public VerticalAlignment VerticalAlignment
        {
            // Top leaves the items at the inset. Center and Bottom shift them by the free height
            // that remains after layout.
            get
            {
                return vertAlign;
            }
            set
            {
                vertAlign = value;
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnValueChanged/*'/>
        protected virtual void OnValueChanged(System.EventArgs e)
        {
            if (this.ValueChanged != null)
                this.ValueChanged(this, e);
        }

        #region Mouse events

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnKeyUp/*'/>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (radioList == null)
                return;

            if (!(e.Handled))
            {
                switch (e.KeyCode)
                {
                    // Releasing Space completes the keyboard press begun in ProcessDialogKey: it
                    // clears the pressed look, and if a focused item other than the selection
                    // exists, selects it and raises ValueChanged. After arrow keys focusedItem
                    // already equals selectedItem, so Space alone changes nothing then.
                    case Keys.Space:
                        bMouseDown = false;
                        Invalidate();
                        if (focusedItem != selectedItem && focusedItem != -1)
                        {
                            selectedItem = focusedItem;
                            this.OnValueChanged(EventArgs.Empty);
                            Invalidate();
                        }
                        break;
                }
            }
        }

        // handles keyboard input
        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_ProcessMnemonic/*'/>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override bool ProcessMnemonic(char charCode)
        {
            // Searches first from the item after the current selection to the end, then wraps from
            // index 0 up to just before the selection. Repeated presses of a hotkey shared by
            // several labels therefore step through them. The selected item itself is never
            // tested, so a hotkey matching only that item returns false.
            if (useMnemonic)
            {
                bool bIsMatch = false;

                // Example: labels "&Apple", "&Avocado" and "&Banana" with Apple selected. Pressing
                // A tests Avocado first and selects index 1. Pressing A again tests Banana, finds
                // no match, wraps, and selects Apple. With no selection (-1) this loop covers the
                // whole list.
                for (int i = selectedItem + 1; i < radioList.Count; i++)
                {
                    if (Control.IsMnemonic(charCode, radioList[i].ToString()) && selectedItem != i)
                    {
                        bIsMatch = true;

                        selectedItem = i;
                        this.OnValueChanged(EventArgs.Empty);
                        Invalidate();
                        // Returning true tells Windows Forms the character was handled by this
                        // control.
                        return true;
                    }
                }

                if (!bIsMatch)
                {
                    for (int i = 0; i < selectedItem; i++)
                    {
                        if (Control.IsMnemonic(charCode, radioList[i].ToString()))
                        {
                            selectedItem = i;
                            this.OnValueChanged(EventArgs.Empty);
                            Invalidate();
                            return true;
                        }
                    }
                }
            }
            // With mnemonics off or no match, the character is left for other controls.
            return false;
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_IsInputChar/*'/>
        protected override bool IsInputChar(char charCode)
        {
            // The mnemonic search runs as part of the input-character check, so a matching
            // character already changes the selection here and is then reported as input; a
            // non-matching one is not.
            return ProcessMnemonic(charCode);
        }

        #region ProcessDialog helper methods and members

        // arrow key handling fxn
        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_ProcessDialogKey/*'/>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Arrow keys change the selection immediately, move focus with it, and wrap at both
            // ends; right-to-left swaps which keys go forward. Returning true consumes the key so
            // it does not move focus to another control. Space only shows the pressed look, and
            // OnKeyUp applies it.
            if (radioList != null)
            {
                bool isRightToLeft = false;
                if (RightToLeft == RightToLeft.Yes)
                    isRightToLeft = true;

                switch (keyData)
                {
                    case Keys.Left:
                    case Keys.Up:
                        bMouseDown = false;
                        // Left-to-right steps backward: with four items, index 2 goes to 1, and 0
                        // or -1 wraps to 3. Right-to-left steps forward instead, wrapping 3 or -1
                        // to 0.
                        if (isRightToLeft)
                            selectedItem = selectedItem == (radioList.Count) - 1 || selectedItem == -1 ? 0 : selectedItem + 1;
                        else
                            selectedItem = selectedItem == 0 || selectedItem == -1 ? (radioList.Count) - 1 : selectedItem - 1;

                        focusedItem = selectedItem;

                        // Raised without comparing the new index to the previous one.
                        this.OnValueChanged(EventArgs.Empty);
                        Invalidate();

                        return true;

                    case Keys.Right:
                    case Keys.Down:
                        bMouseDown = false;
                        // Mirrors the Left/Up case: forward in left-to-right, with 3 or -1
                        // wrapping to 0 for four items, and backward in right-to-left.
                        if (isRightToLeft)
                            selectedItem = selectedItem == 0 || selectedItem == -1 ? (radioList.Count) - 1 : selectedItem - 1;
                        else
                            selectedItem = selectedItem == (radioList.Count) - 1 || selectedItem == -1 ? 0 : selectedItem + 1;

                        focusedItem = selectedItem;

                        this.OnValueChanged(EventArgs.Empty);
                        Invalidate();
                        return true;

                    case Keys.Space:
                        // Marks the focused item as pressed for DoPaint. DoPaint draws the pressed
                        // state only for focusItem, so nothing looks pressed while focusedItem is
                        // -1.
                        bMouseDown = true;
                        Invalidate();
                        return true;
                }
            }
            // All other keys keep the default dialog handling, such as Tab navigation.
            return base.ProcessDialogKey(keyData);
        }
        #endregion

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnGotFocus/*'/>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            this.OnAfterFocus(EventArgs.Empty);
        }

        /// <include file='doc\FpMultiOption_MouseEvents.uex' path='docs/mthd_OnMouseDown/*'/>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A click takes focus even on empty space, before the list check, so keyboard input
            // follows the click.
            if (!Focused)
                this.Focus();

            if (radioList == null)
                return;

            // Layout is recomputed here on a temporary Graphics because this is the only path that
            // stores rectangles in rcItems, rcPicts and rcLabels, which OnMouseMove and OnMouseUp
            // reuse. It passes the same control state as OnPaint, so hit areas match what was
            // drawn.
            System.Drawing.Graphics g = this.CreateGraphics();
            DoPaintCalc(g, this.ClientRectangle, this.Font, horizAlign, vertAlign, nAlign, nOrientation, radioPicture, radioList,
                        ref rcItems, ref rcPicts, ref rcLabels, this.PictureWidth, this.PictureHeight, this.RightToLeft == RightToLeft.Yes, Compact);
            // A Graphics from CreateGraphics has to be released explicitly.
            g.Dispose();

            if (e.Button == MouseButtons.Left)
            {
                int i = 0;
                Point pt = new Point(e.X, e.Y);

                // When right-to-left layout leaves the first item starting at a negative X, the
                // point is shifted by that X before the hit test.
                if (this.RightToLeft == RightToLeft.Yes && radioList.Count > 0 && rcItems[0].X < 0)    // hscroll
                    pt.X = pt.X + rcItems[0].X;

                // Linear search for the first item rectangle containing the point. i ends at Count
                // when the click falls between or outside the items.
                while (i < radioList.Count && !(rcItems[i].Contains(pt)))
                    i++;

                // A hit only captures the mouse and records the pressed item. The selection
                // changes in OnMouseUp, so dragging off before release cancels the click. A miss
                // leaves focusedItem as it was but still repaints.
                if (i < radioList.Count)
                {
                    this.Capture = bMouseDown = true;
                    focusedItem = i;
                }
                Invalidate();
            }
        }

        /// <include file='doc\FpMultiOption_MouseEvents.uex' path='docs/mthd_OnMouseMove/*'/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // During a captured press the pressed look follows the pointer: it turns off when the
            // pointer leaves the pressed item's rectangle and back on when it returns. The control
            // repaints only when this changes.
            if (this.Capture == true && focusedItem != -1)
            {
                bool isInsideRect = rcItems[focusedItem].Contains(e.X, e.Y) ? true : false;
                if (isInsideRect != bMouseDown)
                {
                    bMouseDown = isInsideRect;
                    Invalidate();
                }
            }
            else
            {
                // Otherwise the handler finds the hovered item for DoPaint's hot theme state.
                // rcItems can be null or shorter than List before the first press or after List is
                // replaced, which is why both guards are there. Every such move repaints, whether
                // or not the hover item changed.
                mouseItem = -1;
                for (int i = 0; i < this.List.Count; i++)
                {
                    if (rcItems != null && i < rcItems.Length && rcItems[i].Contains(e.X, e.Y))
                    {
                        mouseItem = i;
                        break;
                    }
                }
                Invalidate();
            }
        }

        /// <include file='doc\FpMultiOption_MouseEvents.uex' path='docs/mthd_OnMouseLeave/*'/>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the hover index so no item stays drawn hot after the pointer leaves the
            // control.
            mouseItem = -1;
            Invalidate();
        }

        /// <include file='doc\FpMultiOption_MouseEvents.uex' path='docs/mthd_OnMouseUp/*'/>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (radioList == null)
                return;

            if (e.Button == MouseButtons.Left)
            {
                // Remembered so ValueChanged fires only when this release actually changes the
                // selection.
                int oldselectedItem = selectedItem;

                // Ends the capture begun in OnMouseDown and clears the pressed look, whether or
                // not the release is over an item.
                this.Capture = false;
                bMouseDown = false;

                // Applies the same right-to-left shift as OnMouseDown, using a new event-args
                // object so the item test below sees the adjusted X.
                if (this.RightToLeft == RightToLeft.Yes && focusedItem != -1 && rcItems[focusedItem].X < 0)    // hscroll
                    e = new MouseEventArgs(e.Button, e.Clicks, e.X + rcItems[focusedItem].X, e.Y, e.Delta);

                // The click counts only when released inside the item that was pressed. For
                // example, pressing item 1 and releasing over item 2 keeps the old selection.
                // focusedItem stays set, so a later Space release can still select it.
                if (focusedItem != -1 && rcItems[focusedItem].Contains(e.X, e.Y))
                    selectedItem = focusedItem;

                if (oldselectedItem != selectedItem)
                    this.OnValueChanged(EventArgs.Empty);

                Invalidate();
            }
        }
        #endregion

        // supports multiple pictures and string labels
        #region radio layout control

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_PictureWidth/*'/>
        public int PictureWidth
        {
            // Minimum width of the picture slot. DoPaintCalc and GetPreferredSize widen it to the
            // largest state image, so it matters only for smaller or missing images. It starts at
            // DEFAULT_PICTURE_WIDTH.
            get
            {
                return pictWidth;
            }
            set
            {
                pictWidth = value;
                this.Invalidate();
            }
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/prop_PictureHeight/*'/>
        public int PictureHeight
        {
            // Minimum height of the picture slot, grown in the same way to the tallest state
            // image.
            get
            {
                return pictHeight;
            }
            set
            {
                pictHeight = value;
                this.Invalidate();
            }
        }

        #region DoPaintCalc
        /// <summary>
        /// Static layout shared by painting and hit testing. It insets r by borderOffset, measures
        /// every label, grows the picture slot to the largest state image, then places each item's
        /// picture and label and advances along X for Vertical or along Y otherwise. The three ref
        /// arrays are replaced by new arrays with one entry per list item, so callers need not size
        /// them.
        /// </summary>
        static void DoPaintCalc(Graphics g, Rectangle r, Font font, HorizontalAlignment halign, VerticalAlignment valign, ButtonTextAlign nAlign,
            RadioOrientation nOrientation, RadioPicture radioPicture, ArrayList radioList, ref Rectangle[] rcItem, ref Rectangle[] rcPict, ref Rectangle[] rcLabel,
            int pictWidth, int pictHeight, bool rightToLeft, bool compact)
        {
            int i;
            int textWidth = 0;
            int textHeight = 0;
            // startx and starty end as the group's extent. Along the advance direction they add
            // each item plus borderOffset; across it they keep the last item's size. The alignment
            // passes shift items by the space these leave free.
            int starty = 0;
            int startx = 0;
            int pict_Local_Height = 0;
            int pict_Local_Width = 0;
            int pictWidthoffset = 0;
            int pictHeightOffset = 0;

            // The inner area starts 2 pixels in from each edge; a 200 x 50 client at 0,0 gives
            // 2,2,196,46.
            Rectangle workingRect = new Rectangle(r.X + borderOffset, r.Y + borderOffset, r.Width - (2 * borderOffset), r.Height - (2 * borderOffset));

            //for rightToLeft
            if (rightToLeft == true)
            {
                // Right-to-left mirrors the picture/label order and the Left/Right alignment.
                // These are value parameters, so the caller's settings stay unchanged. Top/bottom
                // label positions and Center are left alone.
                switch (nAlign)
                {
                    case ButtonTextAlign.TextRightPictLeft:
                        nAlign = ButtonTextAlign.TextLeftPictRight;
                        break;

                    case ButtonTextAlign.TextLeftPictRight:
                        nAlign = ButtonTextAlign.TextRightPictLeft;
                        break;
                }

                switch (halign)
                {
                    case HorizontalAlignment.Left:
                        halign = HorizontalAlignment.Right;
                        break;

                    case HorizontalAlignment.Right:
                        halign = HorizontalAlignment.Left;
                        break;
                }
            }

            // Label widths are rounded up to whole pixels. textHeight becomes the tallest label's
            // height, and every item uses it so rows line up.
            int[] sLabelwidth = new int[radioList.Count];
            int maxLabelwidth = 0;

            for (i = 0; i < radioList.Count; i++)
            {
                SizeF sizeF = g.MeasureString(radioList[i].ToString(), font);
                sLabelwidth[i] = (int)Math.Ceiling(sizeF.Width);
                maxLabelwidth = Math.Max(maxLabelwidth, (int)Math.Ceiling(sizeF.Width));
                textHeight = Math.Max(textHeight, (int)Math.Ceiling(sizeF.Height));
            }

            // find biggest picture and set it to the button size
            for (i = 0; i < STATE_COUNT; i++)
            {
                // Only state images that exist count. pictWidth and pictHeight are copies, so
                // growing them does not change PictureWidth or PictureHeight; a minimum of 14 with
                // a 16 x 12 checked image gives a 16 x 14 slot.
                if (radioPicture != null && radioPicture[i] != null)
                {
                    pictWidth = Math.Max(pictWidth, radioPicture[i].Width);
                    pictHeight = Math.Max(pictHeight, radioPicture[i].Height);
                }
            }

            // the bottom-most rect. for labels + pictures
            rcItem = new Rectangle[radioList.Count];
            // New arrays are made on each call, and the ref parameters hand them back to the
            // caller.
            rcLabel = new Rectangle[radioList.Count];
            rcPict = new Rectangle[radioList.Count];

            for (i = 0; i < radioList.Count; i++)
            {
                // set the rect. for the whole item
                textWidth = compact && nOrientation == RadioOrientation.Vertical ? sLabelwidth[i] : maxLabelwidth;
                // Each label's own width is measured again for centering in the top/bottom
                // layouts. textWidth, the widest label unless compact Vertical, sets the slot
                // width.
                SizeF sizeF = g.MeasureString(radioList[i].ToString(), font);
                int nTextWidth = (int)Math.Ceiling(sizeF.Width);

                // Each item starts at the current working corner, which moves after every item.
                // Across the advance direction the item spans the whole remaining working size.
                rcItem[i].X = workingRect.X;
                rcItem[i].Y = workingRect.Y;
                if (nOrientation == RadioOrientation.Vertical)
                    rcItem[i].Height = workingRect.Height;
                else
                    rcItem[i].Width = workingRect.Width;

                // set the rects. for the label & bitmap
                // set X & Y for each rect.
                switch (nAlign)
                {
                    // The picture sits on the left and the label borderOffset after it, both
                    // centered in the taller of the two. With a 14-pixel picture and 18-pixel text
                    // the row is 18 high, the picture sits 2 down and the label at 0. Item width
                    // is text + picture + 2, for example 40 + 14 + 2 = 56.
                    case ButtonTextAlign.TextRightPictLeft:
                        rcPict[i].X = workingRect.X;
                        rcLabel[i].X = rcPict[i].X + pictWidth + borderOffset;

                        pict_Local_Height = Math.Max(pictHeight, textHeight);
                        pictHeightOffset = pict_Local_Height - pictHeight;
                        rcPict[i].Y = workingRect.Y + pictHeightOffset / 2;

                        pictHeightOffset = pict_Local_Height - textHeight;
                        rcLabel[i].Y = workingRect.Y + pictHeightOffset / 2;

                        pict_Local_Width = textWidth + pictWidth + borderOffset;
                        break;

                    // Same vertical centering with the label first and the picture after the text
                    // slot, so pictures line up when labels share the widest width.
                    case ButtonTextAlign.TextLeftPictRight:
                        rcLabel[i].X = workingRect.X;
                        rcPict[i].X = rcLabel[i].X + textWidth + borderOffset;

                        pict_Local_Height = Math.Max(pictHeight, textHeight);
                        pictHeightOffset = pict_Local_Height - pictHeight;
                        rcPict[i].Y = workingRect.Y + pictHeightOffset / 2;

                        pictHeightOffset = pict_Local_Height - textHeight;
                        rcLabel[i].Y = workingRect.Y + pictHeightOffset / 2;

                        pict_Local_Width = textWidth + pictWidth + borderOffset;
                        break;

                    // The label goes on top and the picture below after a borderOffset gap, both
                    // centered across the wider of the picture and the text slot. The label is
                    // centered by its own measured width, so short labels are not left-aligned.
                    // Item height is picture plus text, without the gap.
                    case ButtonTextAlign.TextTopPictBottom:
                        rcLabel[i].Y = workingRect.Y;
                        rcPict[i].Y = rcLabel[i].Y + textHeight + borderOffset;

                        pict_Local_Width = Math.Max(pictWidth, textWidth);
                        pictWidthoffset = pict_Local_Width - pictWidth;
                        rcPict[i].X = (workingRect.X + pictWidthoffset / 2);

                        pictWidthoffset = pict_Local_Width - nTextWidth;
                        rcLabel[i].X = workingRect.X + pictWidthoffset / 2;
                        pict_Local_Height = pictHeight + textHeight;

                        pict_Local_Width = Math.Max(pictWidth, textWidth);
                        break;

                    // Picture on top and label below, otherwise as in the previous case.
                    case ButtonTextAlign.TextBottomPictTop:
                        rcPict[i].Y = workingRect.Y;
                        rcLabel[i].Y = rcPict[i].Y + pictHeight + borderOffset;

                        pict_Local_Width = Math.Max(pictWidth, textWidth);
                        pictWidthoffset = pict_Local_Width - pictWidth;
                        rcPict[i].X = (workingRect.X + pictWidthoffset / 2);

                        pictWidthoffset = pict_Local_Width - nTextWidth;
                        rcLabel[i].X = workingRect.X + pictWidthoffset / 2;
                        pict_Local_Height = pictHeight + textHeight;

                        pict_Local_Width = Math.Max(pictWidth, textWidth);
                        break;
                }

                // In Vertical orientation the working area moves right by item width +
                // borderOffset. With two 56-wide items the second starts 58 pixels after the first
                // and startx reaches 116; starty keeps the last item's height.
                if (nOrientation == RadioOrientation.Vertical)
                {
                    rcItem[i].Width = pict_Local_Width;

                    workingRect.X += pict_Local_Width + borderOffset;
                    workingRect.Width -= pict_Local_Width;

                    startx += pict_Local_Width + borderOffset;
                    starty = pict_Local_Height;
                }
                else
                {
                    // In the other orientation the same stepping goes downward: starty sums
                    // heights plus gaps and startx keeps the last item's width.
                    rcItem[i].Height = pict_Local_Height;

                    workingRect.Y += pict_Local_Height + borderOffset;
                    workingRect.Height -= pict_Local_Height;

                    starty += pict_Local_Height + borderOffset;
                    startx = pict_Local_Width;
                }

                // Picture and label rectangles get the full slot size, not the image or measured
                // text size, and DoPaint stretches pictures to rcPict.
                rcPict[i].Height = pictHeight;
                rcPict[i].Width = pictWidth;

                rcLabel[i].Height = textHeight;
                rcLabel[i].Width = textWidth;
            }

            // Non-compact right-to-left Vertical layouts reverse the arrays, so item 0 takes the
            // position computed for the last item and the order runs right to left. Compact
            // layouts skip this step and are repositioned by the alignment passes below.
            if (rightToLeft == true && nOrientation == RadioOrientation.Vertical && !compact)
            {
                Array.Reverse(rcItem);
                Array.Reverse(rcPict);
                Array.Reverse(rcLabel);
            }

            // Center shifts every rectangle by half the free width; a client 200 wide with startx
            // 116 gives (200 - 116) / 2 = 42 pixels.
            if (halign == HorizontalAlignment.Center)
            {
                for (i = 0; i < radioList.Count; i++)
                {
                    // Compact right-to-left Vertical mirrors each rectangle across r (new X = r.X
                    // + r.Right - old Right), then moves it left by the same centering offset.
                    if ((compact == true) && (rightToLeft == true) && (nOrientation == RadioOrientation.Vertical))
                    {
                        int offsetWidth = (r.Width - startx) / 2;
                        rcItem[i].X = r.X + (r.Right - rcItem[i].Right) - offsetWidth;
                        rcPict[i].X = r.X + (r.Right - rcPict[i].Right) - offsetWidth;
                        rcLabel[i].X = r.X + (r.Right - rcLabel[i].Right) - offsetWidth;
                    }
                    else
                    {
                        rcItem[i].X += (r.Width - startx) / 2;
                        rcPict[i].X += (r.Width - startx) / 2;
                        rcLabel[i].X += (r.Width - startx) / 2;
                    }
                }
            }

            else if (halign == HorizontalAlignment.Right)
            {
                // Right alignment shifts by the free width minus borderOffset. With width 200 at X
                // 0 and startx 116 the shift is 82, so the last item, which ended at 116, now ends
                // at 198.
                for (i = 0; i < radioList.Count; i++)
                {
                    if ((compact == true) && (rightToLeft == true) && (nOrientation == RadioOrientation.Vertical))
                    {
                        // Compact right-to-left Vertical is mirrored across r and kept
                        // borderOffset in from the mirrored edge.
                        rcItem[i].X = r.X + (r.Right - rcItem[i].Right - borderOffset);
                        rcPict[i].X = r.X + (r.Right - rcPict[i].Right - borderOffset);
                        rcLabel[i].X = r.X + (r.Right - rcLabel[i].Right - borderOffset);
                    }
                    else
                    {
                        rcItem[i].X += (r.Width - startx) - borderOffset;
                        rcPict[i].X += (r.Width - startx) - borderOffset;
                        rcLabel[i].X += (r.Width - startx) - borderOffset;
                    }
                }
            }
            // Vertical centering uses starty in the same way; a 50-high client with an 18-high row
            // shifts every rectangle down by (50 - 18) / 2 = 16.
            if (valign == VerticalAlignment.Center)
            {
                for (i = 0; i < radioList.Count; i++)
                {
                    rcItem[i].Y += (r.Height - starty) / 2;
                    rcPict[i].Y += (r.Height - starty) / 2;
                    rcLabel[i].Y += (r.Height - starty) / 2;
                }
            }
            else if (valign == VerticalAlignment.Bottom)
            {
                // Bottom shifts by the full free height, r.Height - starty, which is 32 in the
                // same example.
                for (i = 0; i < radioList.Count; i++)
                {
                    rcItem[i].Y += (r.Height - starty);
                    rcPict[i].Y += (r.Height - starty);
                    rcLabel[i].Y += (r.Height - starty);
                }
            }
            return;
        }
        #endregion
        #region GetPreferredSize

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_GetPreferredSize/*'/>
        static public System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Font font,
            ButtonTextAlign nAlign, RadioOrientation nOrientation, RadioPicture radioPicture, ArrayList radioList)
        {
            // Uses the 14 x 14 defaults as the minimum picture size and the non-compact layout.
            int pictWidth = DEFAULT_PICTURE_WIDTH;
            int pictHeight = DEFAULT_PICTURE_HEIGHT;

            return GetPreferredSize(g, font, nAlign, nOrientation, radioPicture, radioList, pictWidth, pictHeight);
        }


        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_GetPreferredSize1/*'/>
        static public System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Font font, ButtonTextAlign nAlign,
            RadioOrientation nOrientation, RadioPicture radioPicture, ArrayList radioList, int pictWidth, int pictHeight, bool compact = false)
        {
            // An empty list returns 0 x 0, without even the border.
            System.Drawing.Size optimalSize = new System.Drawing.Size(0, 0);
            int nItems = radioList.Count;

            if (nItems > 0)
            {
                int textWidth = 0;
                int textHeight = 0;
                int maxTextWidth = 0;
                int[] sItemWidth = new int[nItems];
                SizeF fi;

                // Grows the picture size the same way DoPaintCalc does, so the estimate follows
                // the largest state image.
                for (int i = 0; i < STATE_COUNT; i++)
                {
                    if (radioPicture != null && radioPicture[i] != null)
                    {
                        pictWidth = Math.Max(pictWidth, radioPicture[i].Width);
                        pictHeight = Math.Max(pictHeight, radioPicture[i].Height);
                    }
                }

                for (int i = 0; i < radioList.Count; i++)
                {
                    fi = g.MeasureString(radioList[i].ToString(), font);
                    sItemWidth[i] = (int)Math.Ceiling(fi.Width);
                    maxTextWidth = Math.Max(sItemWidth[i], maxTextWidth);
                    textHeight = Math.Max(textHeight, (int)Math.Ceiling(fi.Height));
                }

                // In Vertical, widths add up per item while the height takes the largest; other
                // orientations do the opposite. Example for Vertical with text right of the
                // picture, labels 40 and 30 wide, 18-pixel text and 14-pixel pictures: each item
                // adds 14 + 40 + 4 = 58, giving a width of 116 and a height of max(18, 14) + 2 =
                // 20 before the final border.
                for (int i = 0; i < radioList.Count; i++)
                {
                    if (nOrientation == RadioOrientation.Vertical)
                    {
                        // Compact uses each label's own width only in Vertical; the other branch
                        // always uses the widest label.
                        textWidth = compact == true ? sItemWidth[i] : maxTextWidth;

                        switch (nAlign)
                        {
                            case ButtonTextAlign.TextTopPictBottom:
                            // fall through
                            case ButtonTextAlign.TextBottomPictTop:
                                optimalSize.Width += Math.Max(textWidth, pictWidth) + borderOffset;
                                optimalSize.Height = Math.Max(optimalSize.Height, textHeight + pictHeight + (borderOffset * 2));
                                break;

                            case ButtonTextAlign.TextLeftPictRight:
                            // fall through
                            case ButtonTextAlign.TextRightPictLeft:
                                optimalSize.Width += pictWidth + textWidth + (borderOffset * 2);
                                optimalSize.Height = Math.Max(optimalSize.Height, Math.Max(textHeight, pictHeight) + borderOffset);
                                break;
                        }
                    }
                    else
                    {
                        textWidth = maxTextWidth;
                        switch (nAlign)
                        {
                            case ButtonTextAlign.TextTopPictBottom:
                            // fall through
                            case ButtonTextAlign.TextBottomPictTop:
                                optimalSize.Height += textHeight + pictHeight + (borderOffset * 2);
                                optimalSize.Width = Math.Max(optimalSize.Width, Math.Max(pictWidth, textWidth) + borderOffset);
                                break;

                            case ButtonTextAlign.TextLeftPictRight:
                            // fall through
                            case ButtonTextAlign.TextRightPictLeft:
                                optimalSize.Height += Math.Max(pictHeight, textHeight) + borderOffset;
                                optimalSize.Width = Math.Max(optimalSize.Width, textWidth + pictWidth + (borderOffset * 2));
                                break;
                        }
                    }
                }

                // Adds one more borderOffset on each axis, so the example becomes 118 x 22.
                optimalSize.Width += borderOffset;
                optimalSize.Height += borderOffset;
            }
            return optimalSize;
        }
        #endregion

        #region DoPaint
        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnPaintBackground/*'/>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Without a usable background picture the base background is painted, then overwritten
            // with BackColor unless it is Transparent, which keeps the base painting. With a
            // picture, the picture fills the client area instead.
            if (backpict == null || backpict.Image == null)
            {
                base.OnPaintBackground(e);
                if (this.BackColor != Color.Transparent)
                    e.Graphics.Clear(this.BackColor);
            }
            else
                backpict.Paint(e.Graphics, this.ClientRectangle);
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_OnPaint/*'/>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each paint lays out and draws from scratch through the static DoPaint with the
            // current state. A disabled control is passed as bLocked, which only changes the
            // theme-drawn glyphs, not state images or classic glyphs.
            FpMultiOption.DoPaint(e.Graphics, this.ClientRectangle, this.BackColor, this.ForeColor, Font,
                horizAlign, vertAlign, nAlign, nOrientation, radioPicture, radioList, selectedItem, focusedItem,
                bMouseDown, useMnemonic, backpict, !this.Enabled, this.PictureWidth, this.PictureHeight, mouseItem, this.visualStyles, this.RightToLeft == RightToLeft.Yes, Compact);
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_DoPaint/*'/>
        static public void DoPaint(System.Drawing.Graphics g, System.Drawing.Rectangle r,
            System.Drawing.Color backColor, System.Drawing.Color foreColor,
            System.Drawing.Font font, HorizontalAlignment halign, VerticalAlignment valign, ButtonTextAlign nAlign, RadioOrientation nOrientation,
            RadioPicture radioPicture, ArrayList radioList, int selectedItem, int focusItem, bool pressed, bool mnemonics, Picture backpict, bool bLocked, bool compact = false)
        {
            // Convenience overload using the 14 x 14 minimum picture size, no hover item, Auto
            // visual styles and left-to-right layout.
            int pictWidth = DEFAULT_PICTURE_WIDTH;
            int pictHeight = DEFAULT_PICTURE_HEIGHT;

            DoPaint(g, r, backColor, foreColor, font, halign, valign, nAlign, nOrientation, radioPicture, radioList,
                selectedItem, focusItem, pressed, mnemonics, backpict, bLocked, pictWidth, pictHeight, -1, FarPoint.Win.VisualStyles.Auto, false, compact);
        }

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_DoPaint1/*'/>
        static public void DoPaint(System.Drawing.Graphics g, System.Drawing.Rectangle r,
            System.Drawing.Color backColor, System.Drawing.Color foreColor,
            System.Drawing.Font font, HorizontalAlignment halign, VerticalAlignment valign, ButtonTextAlign nAlign, RadioOrientation nOrientation,
            RadioPicture radioPicture, ArrayList radioList, int selectedItem, int focusItem, bool pressed, bool mnemonics, Picture backpict, bool bLocked, int pictWidth, int pictHeight, int mouseItem, FarPoint.Win.VisualStyles visualStyles, bool rightToLeft, bool compact = false)
        {
            // Forwards to the full overload with grayscale off.
            DoPaint(g, r, backColor, foreColor, font, halign, valign, nAlign, nOrientation, radioPicture, radioList,
                selectedItem, focusItem, pressed, mnemonics, backpict, bLocked, pictWidth, pictHeight, mouseItem, visualStyles, rightToLeft, false, compact);
        }

        // Static version of DoPaint for printing or other 3rd party functionality

        /// <include file='doc\FpMultiOption.uex' path='docs/mthd_DoPaint2/*'/>
        static public void DoPaint(System.Drawing.Graphics g, System.Drawing.Rectangle r,
            System.Drawing.Color backColor, System.Drawing.Color foreColor,
            System.Drawing.Font font, HorizontalAlignment halign, VerticalAlignment valign, ButtonTextAlign nAlign, RadioOrientation nOrientation,
            RadioPicture radioPicture, ArrayList radioList, int selectedItem, int focusItem, bool pressed, bool mnemonics, Picture backpict, bool bLocked,
            int pictWidth, int pictHeight, int mouseItem, FarPoint.Win.VisualStyles visualStyles, bool rightToLeft, bool isGrayScale, bool compact = false)
        {
            int i;
            int numState = 0;
            System.Windows.Forms.ButtonState tempState = System.Windows.Forms.ButtonState.Normal;

            // Integer DPI scale used to enlarge the theme rectangles below: 96 dpi gives 1, 192
            // gives 2, and 144 truncates to 1.
            int horizDpi = (int)(g.DpiX / 96);
            int vertDpi = (int)(g.DpiY / 96);

            //Converts to grayscale for showing the disabled picture
            if (isGrayScale == true)
            {
                // Grayscale mode converts the colors here; state images and the background picture
                // are converted when drawn.
                backColor = ElementWindowless.ToGrayscale(backColor);
                foreColor = ElementWindowless.ToGrayscale(foreColor);
            }

            System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(backColor);
            System.Drawing.SolidBrush foreBrush = new System.Drawing.SolidBrush(foreColor);

            Rectangle[] rcItems = null;
            Rectangle[] rcPicts = null;
            Rectangle[] rcLabels = null;
            // Show draws the character after "&" underlined; otherwise the default None leaves the
            // ampersand as ordinary text.
            StringFormat sf = new StringFormat();
            if (mnemonics)
                sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

            // Fills the whole rectangle with the back color before the background picture and
            // items are drawn over it.
            g.FillRectangle(backBrush, r);

            if (rightToLeft == true)
                sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;


            // Layout goes into local arrays, so painting never changes a control's cached hit
            // rectangles.
            FpMultiOption.DoPaintCalc(g, r, font, halign, valign, nAlign, nOrientation, radioPicture,
                radioList, ref rcItems, ref rcPicts, ref rcLabels, pictWidth, pictHeight, rightToLeft, compact);

            // check for background picture
            if (backpict != null)
                backpict.Paint(g, r.X, r.Y, r.Width, r.Height, isGrayScale);

            // work with pictures
            for (i = 0; i < radioList.Count; i++)
            {
                // A selected item draws checked, and only the item that is both focusItem and
                // pressed draws pushed. For example, selected 2, focus 1 and pressed give states
                // 0, 1 and 2 for items 0 to 2.
                if (i == selectedItem)
                {
                    if (i == focusItem && pressed == true)
                        numState = STATE_CHECKED_PRESSED;
                    else
                        numState = STATE_CHECKED;
                }
                else
                {
                    if (i == focusItem && pressed == true)
                        numState = STATE_UNCHECKED_PRESSED;
                    else
                        numState = STATE_UNCHECKED;
                }

                // A state image, when present, takes priority and is stretched to the picture
                // slot; otherwise a theme or classic glyph is drawn.
                if (radioPicture != null && radioPicture[numState] != null)
                {
                    lock (radioPicture[numState]) // Frequently Access Violation at StateButton.DoPaint
                    {
                        if (isGrayScale == true)
                        {
                            // The grayscale copy is a new bitmap for each draw and is disposed
                            // right after it is drawn.
                            Bitmap grayScaleBmp = ElementWindowless.ToGrayscale(radioPicture[numState]);
                            g.DrawImage(grayScaleBmp, rcPicts[i].X, rcPicts[i].Y, rcPicts[i].Width, rcPicts[i].Height);
                            grayScaleBmp.Dispose();
                        }
                        else
                        {
                            g.DrawImage(radioPicture[numState], rcPicts[i].X, rcPicts[i].Y, rcPicts[i].Width, rcPicts[i].Height);
                        }
                    }
                }
                else
                {
                    // Maps the state to the ButtonState used by the classic ControlPaint fallback;
                    // checked and pressed combine both flags.
                    switch (numState)
                    {
                        case STATE_UNCHECKED:
                            tempState = System.Windows.Forms.ButtonState.Normal;
                            break;

                        case STATE_UNCHECKED_PRESSED:
                            tempState = System.Windows.Forms.ButtonState.Pushed;
                            break;

                        case STATE_CHECKED:
                            tempState = System.Windows.Forms.ButtonState.Checked;
                            break;

                        case STATE_CHECKED_PRESSED:
                            tempState = System.Windows.Forms.ButtonState.Checked | System.Windows.Forms.ButtonState.Pushed;
                            break;
                    }

                    //Check whether the device is a raster display
                    bool useVisualStyles = false;
                    // GetDeviceCaps on the target HDC tells a screen from other devices such as
                    // printers. The HDC is released right away because the Graphics cannot draw
                    // while it is held.
                    System.IntPtr hdc = g.GetHdc();
                    bool isRDP = (FarPoint.Win.VisualStyle.GetDeviceCaps(hdc, DEVICECAPS_TECHNOLOGY) == DT_RASDISPLAY);
                    g.ReleaseHdc(hdc);
                    if (isRDP)
                    {
                        // Only on a screen does the application's visual-style state, together
                        // with the VisualStyles setting, decide the renderer path.
                        useVisualStyles = FarPoint.Win.VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
                    }
                    if (useVisualStyles == true && isRDP == true)
                    {
                        // Picks the theme part per state; cases 0 to 3 are the STATE_ constants.
                        // Disabled wins over hot, and hot applies only to unpressed states when
                        // the item is under the mouse.
                        VisualStyleElement vsElement = VisualStyleElement.Button.RadioButton.UncheckedNormal;
                        switch (numState)
                        {
                            case 0:
                                {
                                    if (bLocked == true)
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.UncheckedDisabled;
                                    }
                                    else if (i == mouseItem)
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.UncheckedHot;
                                    }
                                    else
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.UncheckedNormal;
                                    }
                                }
                                break;
                            case 1:
                                {
                                    if (bLocked == true)
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.UncheckedDisabled;
                                    }
                                    else
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.UncheckedPressed;
                                    }
                                }
                                break;
                            case 2:
                                {
                                    if (bLocked == true)
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.CheckedDisabled;
                                    }
                                    else if (i == mouseItem)
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.CheckedHot;
                                    }
                                    else
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.CheckedNormal;
                                    }
                                }
                                break;
                            case 3:
                                {
                                    if (bLocked == true)
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.CheckedDisabled;
                                    }
                                    else
                                    {
                                        vsElement = VisualStyleElement.Button.RadioButton.CheckedPressed;
                                    }
                                }
                                break;
                        }
                        // An element the current theme lacks falls back to the classic glyph by
                        // clearing useVisualStyles.
                        if (VisualStyleRenderer.IsElementDefined(vsElement))
                        {
                            FpVisualStyleRenderer rander = new FpVisualStyleRenderer(vsElement);
                            rander.DrawBackground(g, rcPicts[i]);
                        }
                        else
                        {
                            useVisualStyles = false;
                        }
                    }
                    else
                    {
                        // Non-screen devices, or screens where visual styles were declined, ask
                        // IsVisualStyleActive with the shared theme. If it is active, the glyph is
                        // drawn through the theme handle directly on the HDC.
                        useVisualStyles = ElementWindowless.IsVisualStyleActive(visualStyles, FpMultiOption.theme);
                        if (useVisualStyles)
                        {
                            // The theme RECT holds right and bottom edges, computed from position
                            // plus size.
                            System.IntPtr themeHwnd = FpMultiOption.theme.hTheme;
                            VisualStyle.RECT rectngle;
                            rectngle.left = rcPicts[i].X;
                            rectngle.top = rcPicts[i].Y;
                            rectngle.bottom = rcPicts[i].Y + rcPicts[i].Height;
                            rectngle.right = rcPicts[i].X + rcPicts[i].Width;

                            VisualStyle.RECT clipRectRECT;
                            // Passes the current clip bounds so theme drawing stays within the
                            // region the Graphics is clipped to.
                            clipRectRECT.left = System.Convert.ToInt32(g.ClipBounds.X);
                            clipRectRECT.top = System.Convert.ToInt32(g.ClipBounds.Y);
                            clipRectRECT.bottom = System.Convert.ToInt32(g.ClipBounds.Bottom);
                            clipRectRECT.right = System.Convert.ToInt32(g.ClipBounds.Right);

                            // Coordinates are multiplied by the integer DPI factor before drawing
                            // on the raw HDC; at 192 dpi a 14-pixel slot at 10,10 becomes 20,20 to
                            // 48,48.
                            System.IntPtr hdcOutput = g.GetHdc();
                            rectngle.left = rectngle.left * horizDpi;
                            rectngle.top = rectngle.top * vertDpi;
                            rectngle.bottom = rectngle.bottom * vertDpi;
                            rectngle.right = rectngle.right * horizDpi;

                            clipRectRECT.left = clipRectRECT.left * horizDpi;
                            clipRectRECT.top = clipRectRECT.top * vertDpi;
                            clipRectRECT.bottom = clipRectRECT.bottom * vertDpi;
                            clipRectRECT.right = clipRectRECT.right * horizDpi;

                            // Same state choice as the VisualStyleElement switch, expressed as
                            // theme state numbers for BP_RADIOBUTTON.
                            int drawState = BUTTON_RADIOBUTTON_UNCHECKEDNORMAL;

                            switch (numState)
                            {
                                case 0:
                                    {
                                        if (bLocked == true)
                                        {
                                            drawState = BUTTON_RADIOBUTTON_UNCHECKEDDISABLED;
                                        }
                                        else if (i == mouseItem)
                                        {
                                            drawState = BUTTON_RADIOBUTTON_UNCHECKEDHOT;
                                        }
                                        else
                                        {
                                            drawState = BUTTON_RADIOBUTTON_UNCHECKEDNORMAL;
                                        }
                                    }
                                    break;
                                case 1:
                                    {
                                        if (bLocked == true)
                                        {
                                            drawState = BUTTON_RADIOBUTTON_UNCHECKEDDISABLED;
                                        }
                                        else
                                        {
                                            drawState = BUTTON_RADIOBUTTON_UNCHECKEDPRESSED;
                                        }
                                    }
                                    break;
                                case 2:
                                    {
                                        if (bLocked == true)
                                        {
                                            drawState = BUTTON_RADIOBUTTON_CHECKEDDISABLED;
                                        }
                                        else if (i == mouseItem)
                                        {
                                            drawState = BUTTON_RADIOBUTTON_CHECKEDHOT;
                                        }
                                        else
                                        {
                                            drawState = BUTTON_RADIOBUTTON_CHECKEDNORMAL;
                                        }
                                    }
                                    break;
                                case 3:
                                    {
                                        if (bLocked == true)
                                        {
                                            drawState = BUTTON_RADIOBUTTON_CHECKEDDISABLED;
                                        }
                                        else
                                        {
                                            drawState = BUTTON_RADIOBUTTON_CHECKEDPRESSED;
                                        }
                                    }
                                    break;
                            }

                            // Actually paint the pushbutton.
                            VisualStyle.DrawThemeBackground(themeHwnd, hdcOutput,
                                                   BP_RADIOBUTTON, drawState, ref rectngle, ref clipRectRECT);
                            // Releases the HDC before any further Graphics call.
                            g.ReleaseHdc(hdcOutput);
                        }
                    }

                    // Classic ControlPaint glyph whenever no theme path drew the button.
                    if (!useVisualStyles)
                    {
                        ControlPaint.DrawRadioButton(g, rcPicts[i].X, rcPicts[i].Y, rcPicts[i].Width, rcPicts[i].Height, tempState);
                    }
                }

                // draw strings
                if (rightToLeft == true)
                {
                    // Right-to-left text is drawn from the label slot's right edge, matching the
                    // DirectionRightToLeft flag set on sf.
                    g.DrawString(radioList[i].ToString(), font, foreBrush, rcLabels[i].X + rcLabels[i].Width, rcLabels[i].Y, sf);
                }
                else
                {
                    g.DrawString(radioList[i].ToString(), font, foreBrush, rcLabels[i].X, rcLabels[i].Y, sf);
                }
            }

            // The brushes and the format belong to this call and are disposed after the last item.
            backBrush.Dispose();
            foreBrush.Dispose();
            sf.Dispose();
        }
        #endregion
        #endregion

        #region Member Variables

        /// <summary>
        /// One theme shared by all instances and by static DoPaint calls, created in the static
        /// constructor.
        /// </summary>
        protected static VisualStyleTheme theme;

        /// <summary>
        /// Passed to DoPaint on every paint; Auto by default.
        /// </summary>
        private FarPoint.Win.VisualStyles visualStyles;

        /// <summary>
        /// Optional picture painted behind the items by OnPaintBackground and DoPaint.
        /// </summary>
        private Picture backpict;
        /// <summary>
        /// Backing list for ItemData, created on demand.
        /// </summary>
        ArrayList itemData;

        /// <summary>
        /// Counts constructed instances; it is incremented under objectLocker in the constructor.
        /// </summary>
        static int fpMultiOptionCount;
        static object objectLocker;

        /// <summary>
        /// Default width of the radio button picture.
        /// </summary>
        public static int DEFAULT_PICTURE_WIDTH;
        /// <summary>
        /// Default height of the radio button picture.
        /// </summary>
        public static int DEFAULT_PICTURE_HEIGHT;

        /// <summary>
        /// Gap in pixels used for the outer inset, between picture and label, and between items;
        /// the static constructor also sets it to 2.
        /// </summary>
        static private int borderOffset = 2;

        // picture states
        private const int STATE_UNCHECKED = 0;
        private const int STATE_UNCHECKED_PRESSED = 1;
        private const int STATE_CHECKED = 2;
        private const int STATE_CHECKED_PRESSED = 3;
        /// <summary>
        /// Number of per-state images that DoPaintCalc and GetPreferredSize scan when sizing the
        /// picture slot.
        /// </summary>
        private const int STATE_COUNT = 4;

        // GetDeviceCaps index and result for raster displays
        private const int DEVICECAPS_TECHNOLOGY = 2;
        private const int DT_RASDISPLAY = 1;

        // theme part and states of the radio button
        private const int BP_RADIOBUTTON = 2;
        private const int BUTTON_RADIOBUTTON_UNCHECKEDNORMAL = 1;
        private const int BUTTON_RADIOBUTTON_UNCHECKEDHOT = 2;
        private const int BUTTON_RADIOBUTTON_UNCHECKEDPRESSED = 3;
        private const int BUTTON_RADIOBUTTON_UNCHECKEDDISABLED = 4;
        private const int BUTTON_RADIOBUTTON_CHECKEDNORMAL = 5;
        private const int BUTTON_RADIOBUTTON_CHECKEDHOT = 6;
        private const int BUTTON_RADIOBUTTON_CHECKEDPRESSED = 7;
        private const int BUTTON_RADIOBUTTON_CHECKEDDISABLED = 8;

        /// <summary>
        /// True while an item should draw pushed. A mouse press on an item or Space down sets it,
        /// release clears it, and dragging in or out of the pressed item toggles it.
        /// </summary>
        private bool bMouseDown;
        /// <summary>
        /// Index of the checked item, -1 for none, exposed through Value.
        /// </summary>
        private int selectedItem;
        /// <summary>
        /// Item that receives a press or a Space commit; -1 when none, and reset when List is
        /// replaced.
        /// </summary>
        private int focusedItem;
        /// <summary>
        /// Item under the pointer, used for the hot theme states; -1 when none.
        /// </summary>
        private int mouseItem = -1;

        private RadioOrientation nOrientation;
        private RadioPicture radioPicture;
        private ArrayList radioList;
        private ButtonTextAlign nAlign;

        /// <summary>
        /// Hit-test rectangles from the last OnMouseDown; null until then and after List is
        /// replaced.
        /// </summary>
        private Rectangle[] rcItems;   // same size as radioList  
        private Rectangle[] rcPicts;   // same size as radioList
        private Rectangle[] rcLabels;  // same size as radioList

        private HorizontalAlignment horizAlign;
        private VerticalAlignment vertAlign;
        private bool useMnemonic;

        /// <summary>
        /// Minimum picture size, initialized from the public defaults that the static constructor
        /// has already set.
        /// </summary>
        private int pictWidth = DEFAULT_PICTURE_WIDTH;
        private int pictHeight = DEFAULT_PICTURE_HEIGHT;
        private bool m_CompactMode;
        #endregion
        #endregion
        #endregion
    }


}
