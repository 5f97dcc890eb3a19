/*
 * Implements a combo-box-style editor on top of SuperEditBase. The items live in an ArrayList or
 * in an optional caller-supplied ListBox, alongside a selected index. On open, ShowList builds a
 * drop-down ListBox inside a borderless top-most Form, and on close it tears that Form down.
 * Keyboard input reaches the selection through WndProc, HandleValidKey, ProcessDialogKey and
 * OnEditKeyPress, which call the SelectNext, SelectPrevious and SelectPage helpers or
 * AutoSearchRoutine; mouse input goes through OnMouseDown, OnEditMouseUp and the list box
 * handlers. While the list is open, the list box's SelectedIndexChanged handler raises the
 * selection events; while it is closed, the selection code raises them itself. The m_validating
 * flag marks text changes made by the control so OnEditTextChanged clears the dirty flag instead
 * of setting it, and moving, clicking or closing the host window, or the popup helper and message
 * filter, close the list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;
using System.ComponentModel;
using System.Globalization;
using System.Security.Permissions;
using FarPoint.Win.Touch;
using System.Runtime.InteropServices;

namespace FarPoint.Win
{
    /// <summary>
    /// The FpCombo class defines an object that is similar to a ComboBox.
    /// </summary>
    [ToolboxItem(false)]
    public class FpCombo : FarPoint.Win.SuperEditBase
    {
        /// <summary>
        /// Items used for matching, searching and the text shown in the edit box. The ListControl
        /// setter may fill it from a supplied ListBox, and ShowList copies it into the drop-down as
        /// strings, turning null entries into empty strings.
        /// </summary>
        private System.Collections.ArrayList m_list;
        /// <summary>
        /// Per-item objects exposed through ItemData; the selection and search code in this class
        /// does not read them.
        /// </summary>
        private System.Collections.ArrayList m_item_data;
        private System.Windows.Forms.ImageList m_image_list;
        private ComboCharacterSet m_cCharacterSet;
        /// <summary>
        /// When true, OnEditTextChanged skips the base handler and sets DirtyFlag to false, so text
        /// the control writes itself (formatter start text, paste rollback, navigation while the
        /// list is open) is not counted as a user edit.
        /// </summary>
        private bool m_validating;
        /// <summary>
        /// Index into m_list, or into m_list_box items when a box is supplied; -1 means no
        /// selection. Many paths write it directly, and each one that changes it decides on its own
        /// whether to raise the selection events.
        /// </summary>
        private int m_selected_index;
        /// <summary>
        /// The list box currently used as the drop-down. It is the same object as m_list_box when
        /// one is supplied; otherwise ShowList creates it on open and disposes and nulls it on
        /// close.
        /// </summary>
        private System.Windows.Forms.ListBox m_listControl;
        private System.Windows.Forms.Form m_form;
        /// <summary>
        /// Maximum number of visible rows (default 8). It also sets the page step,
        /// Math.Max(m_maxDrop - 1, 1): with 8, PageDown moves 7 items.
        /// </summary>
        private int m_maxDrop;
        /// <summary>
        /// Drop-down width rule: -1 uses the combo's client width plus 2, 0 measures the widest
        /// item, and a positive value is used as given.
        /// </summary>
        private int m_width;
        /// <summary>
        /// Horizontal shift of the drop-down in pixels: OnListBoxResize adds it for left alignment
        /// and subtracts it for right alignment.
        /// </summary>
        private int m_offset;
        /// <summary>
        /// ListBox supplied through ListControl. When set, it is read in preference to m_list for
        /// item text in several paths, and ShowList never disposes it.
        /// </summary>
        private System.Windows.Forms.ListBox m_list_box;
        /// <summary>
        /// True from the end of a successful ShowList(true) until the close path finishes; it
        /// decides whether list box events or direct calls raise the selection events.
        /// </summary>
        private bool m_showed;
        private AutoSearch m_auto_search;
        private ListAlignment m_alignment;
        private System.Windows.Forms.Timer m_dropdown;
        /// <summary>
        /// Set when ShowList starts opening a list; OnLocationChanged repositions the drop-down
        /// only when it is set, and OnDropDownDeactivated reads it.
        /// </summary>
        private bool dropDowning;
        private PopupWindowHelper popUpXP1;
        private AutoCompleteSource m_AutoCompleteSource;
        /// <summary>
        /// Raised for the duration of OnListBoxMouseMove so that hover-driven SelectedIndex changes
        /// on the list box are ignored by OnListBoxSelectedIndexChanged.
        /// </summary>
        private bool m_MouseChanged;
        private System.EventHandler m_closeUp;
        private System.EventHandler m_afterFocus;
        /// <summary>
        /// Upper-cased text typed so far for multi-character search. It is cleared when the list
        /// closes and, outside MultipleCharacter mode, on every selected index change.
        /// </summary>
        private string m_search_buffer;
        private bool m_editable;
        /// <summary>
        /// When false, OnDropDownDeactivated starts the short refocus timer; ShowList,
        /// DropdownAction and the mouse and key handlers switch it as the list opens and closes.
        /// </summary>
        private bool m_disableHighlight;
        private System.EventHandler m_selectedIndexChanged;
        private System.EventHandler m_SelectedValueChanged;
        private System.EventHandler m_selectionChangeCommitted;
        private System.EventHandler m_itemSubmited;
        private Font m_originalFont;
        private float m_TouchDropDownScale;
        /// <summary>
        /// Filter added to the application while the list is open and removed on close; it closes
        /// the list on a system key-up of Tab.
        /// </summary>
        internal ComboMessageFilter messageFilter;
        /// <summary>
        /// Re-entry guard for OnEditTextChanged, which assigns Text itself and would otherwise
        /// recurse.
        /// </summary>
        private bool m_inEditTextChanged;
        /// <summary>
        /// Set by OnMouseDown after it has toggled the list, so the edit box's following mouse-up
        /// does not toggle it a second time.
        /// </summary>
        private bool m_mouseDown;
        /// <summary>
        /// Outermost ancestor found by walking Parent; its Move and MouseDown events close the list
        /// while it is open.
        /// </summary>
        private Control m_control;
        /// <summary>
        /// TopLevelControl when it differs from m_control; it gets the same close-on-move and
        /// close-on-click handlers, and is null otherwise.
        /// </summary>
        private Control m_control2;
        /// <summary>
        /// True while m_listControl.Font is a scaled font created here for touch input. That font
        /// must be disposed before it is replaced, on close and in Dispose.
        /// </summary>
        private bool touchFont;
        /// <summary>
        /// True between mouse down and mouse up on the list box; it stops
        /// OnListBoxSelectedIndexChanged from copying item text into the edit box during a click.
        /// </summary>
        private bool m_isMouseDown;
        /// <summary>
        /// Last mouse position handled by OnListBoxMouseMove; repeated move messages at the same
        /// point are skipped.
        /// </summary>
        private Point point;
        /// <summary>
        /// Set while ShowList briefly shrinks the list box, so OnListBoxResize does not reposition
        /// the form for that temporary size.
        /// </summary>
        private bool m_changingSize;

        /// <summary>
        /// Win32 GetParent returns a window's parent (or owner for a top-level window), or zero at
        /// the top. ShowList calls it repeatedly to find the outermost native window when no Form
        /// ancestor exists.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetParent", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Event definition of CloseUp. The event is fired after the drop down list is closed.
        /// </summary>
        public event System.EventHandler CloseUp
        {
            // Subscribes without a lock. The handler is combined with a snapshot of the field, and
            // CompareExchange stores the result only if the field still holds that snapshot;
            // otherwise the value it returns becomes the new snapshot and the loop retries, so
            // concurrent subscribers do not overwrite each other.
            add
            {
                System.EventHandler handler2;
                System.EventHandler closeUp = this.m_closeUp;
                do
                {
                    handler2 = closeUp;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    closeUp = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_closeUp, handler3, handler2);
                }
                while (closeUp != handler2);
            }
            // Unsubscribes with the same retry loop using Delegate.Remove; removing a handler that
            // was never added leaves the field unchanged.
            remove
            {
                System.EventHandler handler2;
                System.EventHandler closeUp = this.m_closeUp;
                do
                {
                    handler2 = closeUp;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    closeUp = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_closeUp, handler3, handler2);
                }
                while (closeUp != handler2);
            }
        }
        /// <summary>
        /// Event definition of AfterFocus. The event is fired when the control receives the focus.
        /// </summary>
        public event System.EventHandler AfterFocus
        {
            // Same retry loop on m_afterFocus; OnGotFocus raises it at the end of a focus change
            // that was not skipped.
            add
            {
                System.EventHandler handler2;
                System.EventHandler afterFocus = this.m_afterFocus;
                do
                {
                    handler2 = afterFocus;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    afterFocus = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_afterFocus, handler3, handler2);
                }
                while (afterFocus != handler2);
            }
            remove
            {
                System.EventHandler handler2;
                System.EventHandler afterFocus = this.m_afterFocus;
                do
                {
                    handler2 = afterFocus;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    afterFocus = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_afterFocus, handler3, handler2);
                }
                while (afterFocus != handler2);
            }
        }
        /// <summary>
        /// Event definition of SelectedIndexChanged. The event is fired after the selected item has been changed.
        /// </summary>
        public event System.EventHandler SelectedIndexChanged
        {
            // Same retry loop on m_selectedIndexChanged. The selection code raises it directly
            // while the list is closed; OnListBoxSelectedIndexChanged raises it while the list is
            // open.
            add
            {
                System.EventHandler handler2;
                System.EventHandler selectedIndexChanged = this.m_selectedIndexChanged;
                do
                {
                    handler2 = selectedIndexChanged;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    selectedIndexChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_selectedIndexChanged, handler3, handler2);
                }
                while (selectedIndexChanged != handler2);
            }
            remove
            {
                System.EventHandler handler2;
                System.EventHandler selectedIndexChanged = this.m_selectedIndexChanged;
                do
                {
                    handler2 = selectedIndexChanged;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    selectedIndexChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_selectedIndexChanged, handler3, handler2);
                }
                while (selectedIndexChanged != handler2);
            }
        }
        /// <summary>
        /// Event definition of SelectedValueChanged. The event is fired after the selected item has been changed.
        /// </summary>
        public event System.EventHandler SelectedValueChanged
        {
            // Same retry loop on m_SelectedValueChanged; each path in this class that raises it
            // does so just before SelectedIndexChanged.
            add
            {
                System.EventHandler handler2;
                System.EventHandler selectedValueChanged = this.m_SelectedValueChanged;
                do
                {
                    handler2 = selectedValueChanged;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    selectedValueChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_SelectedValueChanged, handler3, handler2);
                }
                while (selectedValueChanged != handler2);
            }
            remove
            {
                System.EventHandler handler2;
                System.EventHandler selectedValueChanged = this.m_SelectedValueChanged;
                do
                {
                    handler2 = selectedValueChanged;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    selectedValueChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_SelectedValueChanged, handler3, handler2);
                }
                while (selectedValueChanged != handler2);
            }
        }
        /// <summary>
        /// Event definition of SelectionChangeCommitted.
        /// </summary>
        public event System.EventHandler SelectionChangeCommitted
        {
            // Same retry loop on m_selectionChangeCommitted; the SelectedItem and SelectedIndex
            // setters, the navigation helpers and most search matches raise it after the text is
            // updated.
            add
            {
                System.EventHandler handler2;
                System.EventHandler selectionChangeCommitted = this.m_selectionChangeCommitted;
                do
                {
                    handler2 = selectionChangeCommitted;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    selectionChangeCommitted = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_selectionChangeCommitted, handler3, handler2);
                }
                while (selectionChangeCommitted != handler2);
            }
            remove
            {
                System.EventHandler handler2;
                System.EventHandler selectionChangeCommitted = this.m_selectionChangeCommitted;
                do
                {
                    handler2 = selectionChangeCommitted;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    selectionChangeCommitted = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_selectionChangeCommitted, handler3, handler2);
                }
                while (selectionChangeCommitted != handler2);
            }
        }
        /// <summary>
        /// Event definition of ItemSubmited. The event is fired after the Enter key is submited.
        /// </summary>
        public event System.EventHandler ItemSubmited
        {
            // Same retry loop on m_itemSubmited; raised on Enter when the combo is not editable
            // and the list ends closed, on Enter inside the list, and after a click in the list.
            add
            {
                System.EventHandler handler2;
                System.EventHandler itemSubmited = this.m_itemSubmited;
                do
                {
                    handler2 = itemSubmited;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    itemSubmited = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_itemSubmited, handler3, handler2);
                }
                while (itemSubmited != handler2);
            }
            remove
            {
                System.EventHandler handler2;
                System.EventHandler itemSubmited = this.m_itemSubmited;
                do
                {
                    handler2 = itemSubmited;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    itemSubmited = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.m_itemSubmited, handler3, handler2);
                }
                while (itemSubmited != handler2);
            }
        }


        /// <summary>
        /// Get or set the action of click default button, default value is inherit.
        /// </summary>
        [DefaultValue(typeof(DropDownOptions), "Inherit")]
        public DropDownOptions DropDownOptions
        {
            get
            {
                return m_dropDownOptions;
            }
            set
            {
                m_dropDownOptions = value;
            }
        }

        /// <summary>
        /// Get or set the original font.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Font OriginalFont
        {
            get
            {
                return m_originalFont;
            }
            set
            {
                m_originalFont = value;
            }
        }

        /// <summary>
        /// Get or set the scale factor of drop down popup.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public float TouchDropDownScale
        {
            get
            {
                return m_TouchDropDownScale;
            }
            set
            {
                m_TouchDropDownScale = value;
            }
        }

        /// <summary>
        /// Selection saved before an editable keystroke. OnEditKeyPress restores it for control
        /// keys, and AutoSearchRoutine skips raising events when a match lands on this same index.
        /// </summary>
        private int m_back_index = -1;
        /// <summary>
        /// With Inherit, the button always toggles the list, while a click on the text toggles it
        /// only when the combo is not editable (see DropdownAction).
        /// </summary>
        private DropDownOptions m_dropDownOptions = DropDownOptions.Inherit;
        /// <summary>
        /// When true, Enter in the closed combo opens the list instead of only submitting.
        /// </summary>
        private bool m_showDropDownWhenEnter = true;

        /// <summary>
        /// Constructor of FpCombo.
        /// </summary>
        public FpCombo()
        {
            // Assigning null through the List and ItemData setters stores new empty lists. After
            // construction m_list is never null, because its only other assignment is the non-null
            // value in the List setter or the lazy getter.
            this.List = null;
            this.ItemData = null;
            this.m_form = null;
            this.m_maxDrop = 8;
            this.m_width = -1;
            this.m_offset = 0;
            this.m_selected_index = -1;
            this.m_showed = false;
            this.m_list_box = null;
            this.m_listControl = null;
            this.m_editable = false;
            // The constructor leaves ControlType at Normal even though m_editable is false; only
            // an assignment to Editable switches between Normal and ButtonEdit.
            this.ControlType = ControlType.Normal;
            this.AllowNull = true;
            this.m_auto_search = AutoSearch.SingleCharacter;
            this.m_alignment = ListAlignment.Left;
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            m_search_buffer = null;
            this.m_disableHighlight = true;
            this.messageFilter = null;
            this.m_AutoCompleteSource = AutoCompleteSource.None;
        }

        //------------------------------------------------
        // Public Properties
        //------------------------------------------------
        /// <summary>
        /// Gets or sets the list control with the items for display.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.ListBox ListControl
        {
            // Returns the supplied box, not m_listControl, so it stays null for a combo that only
            // uses List.
            get
            {
                return this.m_list_box;
            }
            set
            {
                // Both fields point at the supplied box, making it the drop-down and the preferred
                // source of item text. Items are copied into List only when List is empty, as
                // strings with null shown as "". Example: List {"a"} and a box holding {"x","y"}
                // leaves List as {"a"}, while the drop-down shows x and y.
                this.m_listControl = this.m_list_box = value;
                if (value != null && this.m_list_box.Items != null && this.List.Count == 0)
                {
                    for (int x = 0; x < this.m_list_box.Items.Count; x++)
                    {
                        this.m_list.Add(this.m_list_box.Items[x] == null ? "" : this.m_list_box.Items[x].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value whether or not the up and down arrow keys select off the end of the shown items, if they do, we return and allow the chance for the user to store the data.
        /// </summary>
        public AcceptsArrowKeys AcceptsArrowKeys
        {
            // AcceptsArrowKeys.None turns off Up/Down handling in IsInputKey, ProcessDialogKey and
            // HandleValidKey.
            get { return TextboxPriv.AcceptsArrowKeys; }
            set { TextboxPriv.AcceptsArrowKeys = value; }
        }
        /// <summary>
        /// Gets or sets the List alignment.
        /// </summary>
        public ListAlignment ListAlignment
        {
            get { return this.m_alignment; }
            set { this.m_alignment = value; }
        }
        /// <summary>
        /// Gets or sets a value that determines whether the items in the list wrap when echoed in the input field of the SwiftList.
        /// </summary>
        public bool WordWrap
        {
            get { return TextboxPriv.WordWrap; }
            set { TextboxPriv.WordWrap = value; }
        }
        /// <summary>
        /// Gets or sets a value specifying the AutoCompleteMode behavior of the FpCombo.
        /// </summary>
        public AutoCompleteMode AutoCompleteMode
        {
            get
            {
                // Before the inner text box exists, the mode reads as None and assignments are
                // dropped.
                if (TextboxPriv == null)
                    return AutoCompleteMode.None;
                else
                    return TextboxPriv.AutoCompleteMode;
            }
            set
            {
                if (TextboxPriv != null)
                    TextboxPriv.AutoCompleteMode = value;
            }
        }
        /// <summary>
        /// Gets or sets a value specifying the source for AutoCompleteMode.
        /// </summary>
        public AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return m_AutoCompleteSource;
            }
            set
            {
                this.m_AutoCompleteSource = value;

                // ListItems cannot be handed to the text box directly, so the current List strings
                // are copied into a new custom source. Later changes to List are not seen until
                // this property is set again.
                if (value == AutoCompleteSource.ListItems)
                {
                    TextboxPriv.AutoCompleteSource = AutoCompleteSource.CustomSource;
                    AutoCompleteStringCollection txts = new AutoCompleteStringCollection();
                    foreach (var item in this.List)
                    {
                        txts.Add(item.ToString());
                    }
                    TextboxPriv.AutoCompleteCustomSource = txts;
                }
                else
                {
                    TextboxPriv.AutoCompleteSource = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets a value specifying the custom source strings.
        /// </summary>
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return TextboxPriv.AutoCompleteCustomSource;
            }
            set
            {
                TextboxPriv.AutoCompleteCustomSource = value;
            }
        }

        /// <summary>
        /// Performs the work of setting the specified text into the value of the cut method.
        /// </summary>
        protected override void OnEditTextCut(object sender, EventArgs e)
        {
            // After a cut, re-matches the remaining text to an item through SelectedItem. Because
            // that setter resets the index first, text that no longer names an item clears the
            // selection.
            this.SelectedItem = this.Text;
        }
        /// <summary>
        /// Performs the work of setting the specified text into the value of the paste method.
        /// </summary>
        protected override void OnEditTextPasted(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
            if (Text != null)
            {
                // Scans the pasted text with HandleValidCharacter; the first rejected character
                // undoes the paste under m_validating, so the rollback is not marked dirty.
                // Example: with CharacterSet Numeric, pasting "12a" is rejected at 'a' and undone.
                for (int i = 0; i < Text.Length; i++)
                {
                    int keyData = Text[i];
                    if (this.HandleValidCharacter(ref keyData))
                    {
                        bool saveValidating = m_validating;
                        m_validating = true;
                        Undo();
                        m_validating = saveValidating;
                        break;
                    }
                }
                // Whatever text remains is then matched to an item, so a paste that names an item
                // selects it.
                SelectedItem = this.Text;
            }
        }
        /// <summary>
        /// Gets or sets the character set to use, valid values are AlphaNumeric, Alpha, Numeric and Ascii.
        /// </summary>
        public ComboCharacterSet CharacterSet
        {
            get { return m_cCharacterSet; }
            set { m_cCharacterSet = value; }
        }
        /// <summary>
        /// Gets or sets a System.Windows.Forms.CharacterCasing value that determines whether the control modifies the case of characters as they are typed.
        /// </summary>
        public CharacterCasing CharacterCasing
        {
            get { return TextboxPriv.CharacterCasing; }
            set { TextboxPriv.CharacterCasing = value; }
        }


        /// <summary>
        /// Performs the work of setting the specified text into the value of the lost focus method.
        /// </summary>
        protected override void OnLostFocus(System.EventArgs e)
        {
            // Runs only while the list is closed. It looks for an item equal to the typed text
            // ignoring case, starting at the current selection and wrapping. Example: with 5 items
            // and selection 2, it checks 2, 3, 4 and then 0, 1.
            if (!m_showed)
            {
                int index = -1;
                for (int i = m_selected_index == -1 ? 0 : m_selected_index; i < this.m_list.Count; i++)
                {
                    if (this.m_list[i] != null && string.Compare(this.m_list[i].ToString().ToUpper(), TextboxPriv.Text.ToUpper()) == 0)
                    {
                        index = i;
                        break;
                    }
                }

                if (index == -1)
                {
                    for (int i = 0; i < m_selected_index; i++)
                    {
                        if (this.m_list[i] != null && string.Compare(this.m_list[i].ToString().ToUpper(), TextboxPriv.Text.ToUpper()) == 0)
                        {
                            index = i;
                            break;
                        }
                    }
                }

                // Text that matches no item leaves the old selection in place rather than clearing
                // it.
                if (m_selected_index != index)
                {
                    if (index != -1)
                        this.SelectedIndex = index;
                }

                // Keeps a live list box's selection in step with m_selected_index.
                if (m_listControl != null)
                {
                    if (m_selected_index != m_listControl.SelectedIndex)
                        m_listControl.SelectedIndex = m_selected_index;
                }

            }

            base.OnLostFocus(e);
        }
        /// <summary>
        /// Performs the work of setting the specified text into the value of the got focus method.
        /// </summary>
        protected override void OnGotFocus(System.EventArgs e)
        {

            // Returns early when focus is already where this control expects it (the text box when
            // editable, the control itself otherwise), so AfterFocus is not raised twice and the
            // text is not re-initialised.
            if ((this.m_editable && TextboxPriv.Focused)
                || (!this.m_editable && this.Focused))
                return;

            // When empty, the formatter's ManageInput supplies starting text through
            // ChangeText(null, out value); it is assigned under m_validating so OnEditTextChanged
            // does not mark it dirty. Without a formatter, null is assigned.
            if (this.Text == null || this.Text.Length == 0)
            {
                string value = null;
                if (this.Formatter != null)
                {
                    if (Formatter.ManageInput != null)
                    {
                        Formatter.ManageInput.ChangeText(null, out value);
                    }
                }
                m_validating = true;
                this.Text = value;
                m_validating = false;

            }
            // The base focus handling runs only when the inner text box does not already have
            // focus.
            if (TextboxPriv == null || (TextboxPriv != null && !TextboxPriv.Focused))
            {
                base.OnGotFocus(e);
            }
            OnAfterFocus(System.EventArgs.Empty);
        }
        /// <summary>
        /// Performs the work of setting the specified text into the value of the edit text changed method.
        /// </summary>
        protected override void OnEditTextChanged(object sender, EventArgs e)
        {
            // The guard makes nested Text assignments made further down return at once.
            if (m_inEditTextChanged)
                return;
            m_inEditTextChanged = true;
            // User edits run the base handler and set DirtyFlag; changes made under m_validating
            // clear it instead. Edits arriving after disposal, or with no text box, leave the flag
            // alone.
            if (!m_validating)
            {
                base.OnEditTextChanged(sender, e);

                // Mark the sheet as dirty if we 
                // are not inside the Value setting
                if (!IsDisposed)
                {
                    if (TextboxPriv != null)
                    {
                        this.DirtyFlag = true;
                    }
                }
            }
            else
            {
                this.DirtyFlag = false;
            }

            // A non-editable combo keeps its whole text selected after each change, so the next
            // key replaces it.
            if (!m_editable && !IsDisposed && TextboxPriv.CanSelect)
            {
                SelectAll();
            }
            else if (!IsDisposed && AutoCompleteMode != AutoCompleteMode.None && CharacterCasing == CharacterCasing.Normal)
            {
                // Autocomplete matching scans from the current selection and wraps, keeping the
                // first case-insensitive match but stopping at the first exact case match, which
                // wins. Example: items {"abc","ABC"}, no selection, typed "ABC": item 0 becomes
                // the case-insensitive candidate, item 1 is exact, so 1 is chosen.
                int index = -1;
                int exactMatchPos = -1;
                string uper = TextboxPriv.Text.ToUpper();
                string text = TextboxPriv.Text.ToString();
                for (int i = m_selected_index == -1 ? 0 : m_selected_index; i < m_list.Count; i++)
                {
                    if (index == -1 && m_list[i] != null && string.Compare(m_list[i].ToString().ToUpper(), uper) == 0)
                    {
                        index = i;
                    }
                    if (m_list[i] != null && string.Compare(m_list[i].ToString(), text) == 0)
                    {
                        exactMatchPos = i;
                        break;
                    }
                }

                if (exactMatchPos == -1)
                {
                    for (int i = 0; i < m_selected_index; i++)
                    {
                        if (index == -1 && m_list[i] != null && string.Compare(m_list[i].ToString().ToUpper(), uper) == 0)
                        {
                            index = i;
                        }
                        if (m_list[i] != null && string.Compare(m_list[i].ToString(), text) == 0)
                        {
                            exactMatchPos = i;
                            break;
                        }
                    }
                }
                if (exactMatchPos != -1)
                {
                    index = exactMatchPos;
                }
                // A new match goes through the SelectedIndex setter (events, text, caret);
                // otherwise only the list box selection is brought back in line.
                if (m_selected_index != index && index != -1)
                {
                    SelectedIndex = index;
                }
                else
                {
                    if (m_listControl != null)
                    {
                        if (m_selected_index != m_listControl.SelectedIndex)
                        {
                            m_listControl.SelectedIndex = m_selected_index;

                        }
                    }
                }

            }

            // Any character rejected by HandleValidCharacter clears both the text and the
            // selection. Example: CharacterSet Alpha with text "ab1" empties the box.
            if ((this.Text != null) && (this.Text.Length > 0))
            {
                for (int i = 0; i < this.Text.Length; i++)
                {
                    int keyData = this.Text[i];
                    if (this.HandleValidCharacter(ref keyData))
                    {
                        this.Text = null;
                        SelectedIndex = -1;
                        break;
                    }
                }
            }

            // When the text equals the selected item ignoring case, it is rewritten in the item's
            // spelling or the forced casing, with the caret restored. With SuggestAppend, the Text
            // setter ignores values equal ignoring case, so the rewrite has effect only in the
            // other modes.
            if (AutoCompleteMode != AutoCompleteMode.None)
            {
                if (!IsDisposed
                     && SelectedIndex != -1
                     && string.Compare(m_list[SelectedIndex].ToString().ToUpper(), TextboxPriv.Text.ToUpper()) == 0)
                {
                    int saveStart = SelectionStart;
                    switch (CharacterCasing)
                    {
                        case CharacterCasing.Lower:
                            Text = m_list[SelectedIndex].ToString().ToLower();
                            break;
                        case CharacterCasing.Normal:
                            Text = m_list[SelectedIndex].ToString();
                            break;
                        case CharacterCasing.Upper:
                            Text = m_list[SelectedIndex].ToString().ToUpper();
                            break;
                    }
                    SelectionStart = saveStart;
                }
            }


            // Cleared only on this normal exit path, which lets later edits be processed again.
            m_inEditTextChanged = false;
        }


        /// <summary>
        /// Gets or sets a value indicating whether the user can edit the text in the fpList.
        /// </summary>
        public bool Editable
        {
            get { return m_editable; }
            set
            {
                // Editable combos use ControlType Normal; non-editable ones use ButtonEdit.
                m_editable = value;
                if (m_editable)
                    this.ControlType = FarPoint.Win.ControlType.Normal;
                else
                    this.ControlType = FarPoint.Win.ControlType.ButtonEdit;
            }
        }
        /// <summary>
        /// Gets or sets the border style for the control.
        /// </summary>
        public System.Windows.Forms.BorderStyle BorderStyle
        {
            get { return TextboxPriv.BorderStyle; }
            set
            {
                // Besides the inner text box style, each value is mapped to the control's own
                // Border object: none, a black line, or a lowered bevel.
                TextboxPriv.BorderStyle = value;

                switch (value)
                {
                    case System.Windows.Forms.BorderStyle.None:
                        Border = new EmptyBorder();
                        break;
                    case System.Windows.Forms.BorderStyle.FixedSingle:
                        Border = new LineBorder(System.Drawing.Color.Black);
                        break;
                    case System.Windows.Forms.BorderStyle.Fixed3D:
                        Border = new BevelBorder(BevelBorderType.Lowered);
                        break;
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this is a multi-line fpList control.
        /// </summary>
        public bool Multiline
        {
            get { return TextboxPriv.Multiline; }
            set { TextboxPriv.Multiline = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a multiline fpList control should accept return characters.
        /// </summary>
        public bool AcceptsReturn
        {
            get { return TextboxPriv.AcceptsReturn; }
            set { TextboxPriv.AcceptsReturn = value; }
        }
        /// <summary>
        /// Gets or sets the maximum number of characters the user can type into the fpList control.
        /// </summary>
        public int MaximumLength
        {
            get { return TextboxPriv.MaxLength; }
            set { TextboxPriv.MaxLength = value; }
        }
        /// <summary>
        /// Gets or sets the offset from the fpList's control left to use for the fpList's height.
        /// </summary>
        public int ListOffset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }
        /// <summary>
        /// Gets or sets the background for the fpList control.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get { return this.BackColor; }
            set { this.BackColor = value; }
        }
        /// <summary>
        /// Gets or sets the width of the drop down of a fpList.
        /// </summary>
        public int ListWidth
        {
            get { return m_width; }
            // Values below -1 are ignored; see m_width for the meaning of -1 and 0.
            set { if (value >= -1) m_width = value; }
        }
        /// <summary>
        /// Gets or sets the maximum number of items that are always visible in the drop-down list.
        /// </summary>
        public int MaxDrop
        {
            get { return m_maxDrop; }
            // Zero or negative values are ignored, so the row count and page step stay at least 1.
            set { if (value > 0)m_maxDrop = value; }
        }
        /// <summary>
        /// Gets or sets how to search for the character entered if AutoSearch is enabled.
        /// </summary>
        public AutoSearch AutoSearch
        {
            get { return m_auto_search; }
            set { m_auto_search = value; }
        }
        /// <summary>
        /// Gets or sets the items of the System.Windows.Forms.ComboBox.
        /// </summary>
        public System.Collections.ArrayList List
        {
            get
            {
                // Created on first read, so callers can add items without assigning a list first.
                if (this.m_list == null)
                    this.m_list = new System.Collections.ArrayList();
                return this.m_list;
            }
            set
            {
                if (value == null)
                    this.m_list = new System.Collections.ArrayList();
                else
                    this.m_list = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of objects associated with the fpList items.
        /// </summary>
        public System.Collections.ArrayList ItemData
        {
            get
            {
                if (this.m_item_data == null)
                    this.m_item_data = new System.Collections.ArrayList();
                return this.m_item_data;
            }
            // Null replaces the list with a new empty one; a non-null list is stored by reference,
            // so later changes by the caller are seen here.
            set
            {
                if (value == null)
                    this.m_item_data = new System.Collections.ArrayList();
                else
                    this.m_item_data = value;
            }
        }
        /// <summary>
        /// Gets or sets the ImageList from the fpList control's drop list.
        /// </summary>
        public System.Windows.Forms.ImageList ImageList
        {
            get { return this.m_image_list; }
            set { this.m_image_list = value; }
        }
        /// <summary>
        /// Gets or sets currently selected item in the fpList.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                // With a supplied box, the item's string is returned rather than the object held
                // in List.
                if (this.m_selected_index == -1)
                    return null;
                if (this.m_list_box != null)
                {
                    return this.m_list_box.Items[this.m_selected_index].ToString();
                }
                else if (this.m_list != null)
                {
                    return this.m_list[this.m_selected_index];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Resets the index to -1 first, so a value matching no item clears the selection.
                // An exact case-sensitive match wins; otherwise the last case-insensitive match is
                // used. Example: items {"abc","ABC"} and value "Abc" has no exact match, and the
                // partial index ends at 1.
                if (this.m_list != null)
                {
                    int old_selected_index = this.m_selected_index;
                    this.m_selected_index = -1;

                    object[] items = null;
                    // Searches the supplied box's items when it has any, otherwise the List
                    // snapshot; the chosen index then refers to that source.
                    if (this.m_list_box != null && this.m_list_box.Items != null && this.m_list_box.Items.Count > 0)
                    {
                        items = new object[this.m_list_box.Items.Count];
                        this.m_list_box.Items.CopyTo(items, 0);

                    }
                    else
                    {
                        items = new object[this.m_list.Count];
                        this.m_list.CopyTo(items, 0);
                    }
                    string find = value != null ? value.ToString() : null;
                    bool found = false;

                    int index = -1;
                    int partIndex = -1;
                    for (int i = 0; i < items.Length; i++)
                    {
                        // index advances with i, so it always equals the loop position, including
                        // for null items that are skipped.
                        index++;
                        if (items[i] != null)
                        {
                            if (string.Compare(items[i].ToString(), find, false) == 0)
                            {
                                found = true;
                                partIndex = -1;
                                break;
                            }
                            else if (string.Compare(items[i].ToString(), find, true) == 0)
                            {
                                partIndex = index;
                            }
                        }
                    }
                    if (!found && partIndex != -1)
                    { found = true; index = partIndex; }


                    if(found)
                        this.m_selected_index = index;

                    // Nothing below happens unless the index actually changed.
                    if (this.m_selected_index != old_selected_index)
                    {
                        // When a list box exists, assigning its SelectedIndex raises the change
                        // events only through OnListBoxSelectedIndexChanged, which is subscribed
                        // only while the list is open; without any list box, the events are raised
                        // here directly.
                        if (this.m_list_box != null)
                        {
                            this.m_list_box.SelectedIndex = this.m_selected_index;
                        }
                        else if (this.m_listControl != null)
                        {
                            this.m_listControl.SelectedIndex = this.m_selected_index;
                        }
                        if (this.m_listControl == null && this.m_list_box == null)
                        {
                            this.OnSelectedValueChanged(System.EventArgs.Empty);
                            this.OnSelectedIndexChanged(System.EventArgs.Empty);
                        }

                        // The text is only written for a found item; clearing the selection leaves
                        // the current text untouched.
                        if (this.m_selected_index != -1)
                        {
                            if (this.m_list_box != null)
                            {
                                this.Text = this.m_list_box.Items[this.m_selected_index].ToString();
                            }
                            else
                            {
                                this.Text = this.m_list[this.m_selected_index].ToString();
                            }
                        }
                        this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the currently selected item in the fpList.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_selected_index; }
            set
            {
                int old_selected_index = this.m_selected_index;
                // Values outside -1 to Count-1 are silently ignored. Example: with 3 items,
                // assigning 5 keeps the old index and raises nothing.
                if (-1 <= value && value < this.m_list.Count)
                    this.m_selected_index = value;

                if (old_selected_index != this.m_selected_index)
                {
                    // Same event routing as in SelectedItem: through the live list box when there
                    // is one, directly otherwise.
                    if (this.m_listControl != null)
                    {
                        this.m_listControl.SelectedIndex = this.m_selected_index;
                    }
                    else
                    {
                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                    }

                    if (this.m_selected_index != -1)
                    {
                        // The caret position is saved and restored around the text update, so
                        // selecting by index does not jump the caret.
                        int savedStart = SelectionStart;
                        if (this.m_list_box != null)
                            this.Text = this.m_list_box.Items[this.m_selected_index].ToString();
                        else
                        {
                            this.Text = this.m_list[this.m_selected_index].ToString();
                        }
                        SelectionStart = savedStart;
                    }
                    else if (!this.m_editable)
                    {
                        // Clearing the selection empties the text only for non-editable combos; an
                        // editable one keeps what the user typed.
                        this.Text = null;
                    }

                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the fpList's drop-list portion is collapsed. 
        /// </summary>
        public bool DroppedDown
        {
            get
            {
                // Reports the open state tracked by ShowList; assigning calls ShowList, which
                // ignores a request matching the current state.
                return this.m_showed;
            }
            set
            {
                this.ShowList(value);
            }
        }


        //------------------------------------------------
        // End of Public Properties
        //------------------------------------------------
        /// <summary>
        /// Selects the next page of drop down.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void SelectPageDown()
        {
            // Moves down by Math.Max(m_maxDrop - 1, 1), clamped to the last item. Example: 20
            // items, MaxDrop 8: index 2 goes to 9, index 15 would reach 22 and is clamped to 19,
            // and from -1 it goes to 6.
            if (this.m_list_box != null)
            {
                if (m_selected_index < this.m_list_box.Items.Count - 1)
                {
                    this.m_selected_index = this.m_selected_index + Math.Max(this.m_maxDrop - 1, 1);
                    if (this.m_selected_index > this.m_list_box.Items.Count - 1)
                        this.m_selected_index = this.m_list_box.Items.Count - 1;

                    this.m_list_box.SelectedIndex = this.m_selected_index;
                    // Scrolls the moved-to item to the top of the visible rows.
                    this.m_listControl.TopIndex = this.m_selected_index;

                    // While closed, the events are raised here, because the list box handler is
                    // not subscribed; while open, the list box handler raised them when
                    // SelectedIndex was assigned.
                    if (!this.m_showed)
                    {
                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                    }
                    else if (!this.m_editable)
                    {
                        // An open non-editable combo updates its text under m_validating, so
                        // navigating the list does not mark it dirty.
                        this.m_validating = true;
                    }

                    // Items whose text is empty clear the box through ClearAll instead of
                    // assigning an empty Text, which the Text setter would route to Validate.
                    string text = this.m_list_box.Items[this.m_selected_index].ToString();
                    if (text.Length != 0)
                    {
                        this.Text = text;
                    }
                    else
                    {
                        this.ClearAll();
                    }
                    if (this.m_showed && !this.m_editable)
                    {
                        this.m_validating = false;
                    }
                    // Selecting the whole text afterwards lets the next typed key replace it.
                    if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                    {
                        this.TextboxPriv.SelectAll();
                    }
                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                    return;
                }
            }
            else if (this.m_list != null)
            {
                if (this.m_list.Count > 0)
                {
                    if (m_selected_index < this.m_list.Count - 1)
                    {
                        // Same paging without a supplied box; the live list control, when present,
                        // is scrolled and selected as well.
                        this.m_selected_index = this.m_selected_index + Math.Max(this.m_maxDrop - 1, 1);
                        if (this.m_selected_index > this.m_list.Count - 1)
                            this.m_selected_index = this.m_list.Count - 1;
                        if (this.m_listControl != null)
                        {
                            this.m_listControl.SelectedIndex = this.m_selected_index;
                            this.m_listControl.TopIndex = this.m_selected_index;
                        }
                        if (!this.m_showed)
                        {
                            this.OnSelectedValueChanged(System.EventArgs.Empty);
                            this.OnSelectedIndexChanged(System.EventArgs.Empty);
                        }
                        else if (!this.m_editable)
                        {
                            this.m_validating = true;
                        }

                        string text = this.m_list[this.m_selected_index].ToString();
                        if (text.Length != 0)
                        {
                            this.Text = text;
                        }
                        else
                        {
                            this.ClearAll();
                        }
                        if (this.m_showed && !this.m_editable)
                        {
                            this.m_validating = false;
                        }
                        if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                        {
                            this.TextboxPriv.SelectAll();
                        }
                        this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Selects next item of drop down.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void SelectNext()
        {
            if (this.m_list_box != null)
            {
                // Steps from the supplied box's own SelectedIndex; on the last item nothing
                // changes and no events are raised.
                int index = this.m_list_box.SelectedIndex;
                if (index < this.m_list_box.Items.Count - 1)
                {
                    index++;
                    this.m_selected_index = index;
                    this.m_list_box.SelectedIndex = this.m_selected_index;

                    if (!this.m_showed)
                    {
                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                    }
                    else if (!this.m_editable)
                    {
                        this.m_validating = true;
                    }

                    string text = this.m_list_box.Items[this.m_selected_index].ToString();
                    if (text.Length != 0)
                    {
                        this.Text = text;
                    }
                    else
                    {
                        this.ClearAll();
                    }


                    if (this.m_showed && !this.m_editable)
                    {
                        this.m_validating = false;
                    }
                    if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                    {
                        this.TextboxPriv.SelectAll();
                    }
                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);

                    return;
                }
            }
            else if (this.m_list != null)
            {
                int cnt = this.m_list.Count;
                if (cnt > 0)
                {
                    // Without a supplied box, starts from the open list's selection when there is
                    // one, else from m_selected_index; from -1 it moves to item 0.
                    int index = (this.m_listControl != null) ? this.m_listControl.SelectedIndex : this.m_selected_index;

                    if (index < this.m_list.Count - 1)
                    {
                        index++;

                        this.m_selected_index = index;
                        if (this.m_listControl != null)
                        {
                            this.m_listControl.SelectedIndex = this.m_selected_index;
                        }
                        if (!this.m_showed)
                        {
                            this.OnSelectedValueChanged(System.EventArgs.Empty);
                            this.OnSelectedIndexChanged(System.EventArgs.Empty);
                        }
                        else if (!this.m_editable)
                        {
                            this.m_validating = true;
                        }
                        // Writes the text the same way as the supplied-box branch, including the
                        // ClearAll case for empty item text.
                        if (this.m_selected_index >= 0)
                        {
                            string text = this.m_list[this.m_selected_index].ToString();
                            if (text.Length != 0)
                            {
                                this.Text = text;
                            }
                            else
                            {
                                this.ClearAll();
                            }
                        }

                        if (this.m_showed && !this.m_editable)
                        {
                            this.m_validating = false;
                        }
                        if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                        {
                            this.TextboxPriv.SelectAll();
                        }
                        this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Selects the front page of drop down.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void SelectPageUp()
        {
            // Nothing to page up from at the first item or with no selection.
            if (this.m_selected_index <= 0) return;
            if (this.m_list_box != null)
            {
                if (this.m_selected_index > 0)
                {
                    // Moves up by the same page step, clamped at 0. Example: MaxDrop 8 and index
                    // 10 goes to 3; index 4 goes to 0.
                    this.m_selected_index = this.m_selected_index - Math.Max(this.m_maxDrop - 1, 1);
                    if (this.m_selected_index < 0)
                        this.m_selected_index = 0;

                    this.m_list_box.SelectedIndex = this.m_selected_index;
                    this.m_list_box.TopIndex = this.m_selected_index;

                    if (!this.m_showed)
                    {
                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                    }
                    else if (!this.m_editable)
                    {
                        this.m_validating = true;
                    }

                    string text = this.m_list_box.Items[this.m_selected_index].ToString();
                    if (text.Length != 0)
                    {
                        this.Text = text;
                    }
                    else
                    {
                        this.ClearAll();
                    }
                    if (this.m_showed && !this.m_editable)
                    {
                        this.m_validating = false;
                    }
                    if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                    {
                        this.TextboxPriv.SelectAll();
                    }
                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                    return;
                }
            }
            else if (this.m_list != null)
            {
                if (this.m_list.Count > 0)
                {
                    if (this.m_selected_index > 0)
                    {

                        // Same paging for List without a supplied box.
                        this.m_selected_index = this.m_selected_index - Math.Max(this.m_maxDrop - 1, 1);
                        if (this.m_selected_index < 0)
                            this.m_selected_index = 0;

                        if (this.m_listControl != null)
                        {
                            this.m_listControl.SelectedIndex = this.m_selected_index;
                            this.m_listControl.TopIndex = this.m_selected_index;
                        }
                        if (!this.m_showed)
                        {
                            this.OnSelectedValueChanged(System.EventArgs.Empty);
                            this.OnSelectedIndexChanged(System.EventArgs.Empty);
                        }
                        else if (!this.m_editable)
                        {
                            this.m_validating = true;
                        }

                        string text = this.m_list[this.m_selected_index].ToString();
                        if (text.Length != 0)
                        {
                            this.Text = text;
                        }
                        else
                        {
                            this.ClearAll();
                        }
                        if (this.m_showed && !this.m_editable)
                        {
                            this.m_validating = false;
                        }

                        if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                        {
                            this.TextboxPriv.SelectAll();
                        }
                        this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Selects previous item of drop down.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void SelectPrevious()
        {
            if (this.m_list_box != null)
            {
                // Stops at the first item; from -1 nothing happens because index is not above 0.
                int index = this.m_list_box.SelectedIndex;
                if (index > 0)
                {
                    index--;
                    this.m_selected_index = index;
                    this.m_list_box.SelectedIndex = this.m_selected_index;

                    if (!this.m_showed)
                    {
                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                    }
                    else if (!this.m_editable)
                    {
                        this.m_validating = true;
                    }

                    string text = this.m_list_box.Items[this.m_selected_index].ToString();
                    if (text.Length != 0)
                    {
                        this.Text = text;
                    }
                    else
                    {
                        this.ClearAll();
                    }


                    if (this.m_showed && !this.m_editable)
                    {
                        this.m_validating = false;
                    }
                    if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                    {
                        this.TextboxPriv.SelectAll();
                    }

                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                    return;
                }
            }
            else if (this.m_list != null)
            {
                int cnt = this.m_list.Count;
                if (cnt > 0)
                {
                    // Without a supplied box, starts from the open list's selection when there is
                    // one; at 0 or -1 it returns without changes.
                    int index = (this.m_listControl != null) ? this.m_listControl.SelectedIndex : this.m_selected_index;
                    if (index <= 0) return;

                    index--;

                    this.m_selected_index = index;

                    if (this.m_listControl != null)
                    {
                        this.m_listControl.SelectedIndex = this.m_selected_index;
                    }
                    if (!this.m_showed)
                    {
                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                    }
                    else if (!this.m_editable)
                    {
                        this.m_validating = true;
                    }

                    if (this.m_selected_index >= 0)
                    {
                        string text = this.m_list[this.m_selected_index].ToString();
                        if (text.Length != 0)
                        {
                            this.Text = text;
                        }
                        else
                        {
                            this.ClearAll();
                        }
                    }

                    if (this.m_showed && !this.m_editable)
                    {
                        this.m_validating = false;
                    }
                    if (this.TextboxPriv != null && !this.TextboxPriv.IsDisposed)
                    {
                        this.TextboxPriv.SelectAll();
                    }
                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// The performer of OnEditKeyPress event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditKeyPress(object sender,
            System.Windows.Forms.KeyPressEventArgs e)
        {
            // The base handler runs first, so subscribers see the key before the selection logic
            // below.
            base.OnEditKeyPress(sender, e); // fire the event
            char key_char = e.KeyChar;
            bool is_normal = (char.IsLetterOrDigit(key_char) || char.IsPunctuation(key_char)
                || char.IsSeparator(key_char) || char.IsSymbol(key_char));
            // An editable combo without autocomplete does its own incremental search over the text
            // typed so far.
            if (this.m_editable && this.AutoCompleteMode == AutoCompleteMode.None)
            {
                if (is_normal || char.IsControl(key_char))
                {
                    // The old selection is saved, then cleared, and the current text becomes the
                    // search buffer.
                    this.m_back_index = this.m_selected_index;
                    this.m_selected_index = -1;
                    this.m_search_buffer = this.Text;
                    // Control keys other than backspace (8) restore the saved selection and do not
                    // search.
                    if (char.IsControl(key_char) && key_char != 8)
                        this.m_selected_index = this.m_back_index;
                    else
                    {
                        // Selected text is removed from the buffer because the typed character
                        // replaces it. Example: "Apple" with "ple" selected leaves "Ap", so typing
                        // 'r' searches for "APR".
                        if (this.SelectionLength != 0)
                            this.m_search_buffer =
                                this.Text.Remove(this.SelectionStart, this.SelectionLength);
                        // This path searches in MultipleCharacter mode whatever the AutoSearch
                        // property says.
                        this.AutoSearchRoutine(e.KeyChar, AutoSearch.MultipleCharacter);
                    }
                    // When a printable key leaves no match after a previous selection, the change
                    // events are raised here (only while closed); the condition excludes
                    // backspace.
                    if (this.m_selected_index == -1 && this.m_back_index != -1)
                    {
                        if (!char.IsControl(key_char) || key_char != 8)
                        {
                            if (!this.m_showed)
                            {
                                this.OnSelectedValueChanged(System.EventArgs.Empty);
                                this.OnSelectedIndexChanged(System.EventArgs.Empty);
                            }
                        }
                    }
                }
            }
            else
            {
                // With autocomplete on and the list open, a printable key drops the selection
                // index and leaves matching to OnEditTextChanged.
                if ((this.m_editable && this.AutoCompleteMode != AutoCompleteMode.None) && is_normal && this.m_showed)
                {
                    this.m_selected_index = -1;
                    return;
                }
                if (!this.m_editable)
                {
                    // A non-editable combo re-sends the key as a WM_CHAR message to its own window
                    // target; WndProc then handles Enter or runs AutoSearchRoutine with the
                    // AutoSearch setting.
                    int msg = 0x0102;
                    Message m = Message.Create(base.Handle, msg,
                        new IntPtr(e.KeyChar), new IntPtr(0));
                    base.WindowTarget.OnMessage(ref m);
                }
            }
        }
        /// <summary>
        /// The performer of OnMouseUp event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_mouseDown = false;
            base.OnMouseUp(e);
        }
        /// <summary>
        /// true comes from the button (DropDownDefaultAction), false from clicks on the text area;
        /// the DropDownOptions value decides which of them may toggle the list.
        /// </summary>
        private void DropdownAction(bool isFixText)
        {
            if (isFixText)
            {
                // The button toggles for Button, Inherit and ButtonAndText; Text alone leaves the
                // button inert.
                if (this.m_dropDownOptions == DropDownOptions.Button
                    || this.m_dropDownOptions == DropDownOptions.Inherit
                    || this.m_dropDownOptions == DropDownOptions.ButtonAndText)
                {
                    ShowList(!this.m_showed);
                }
            }
            else
            {
                // A text click toggles for a non-editable Inherit combo, for Text and
                // ButtonAndText, and always when the list is already open, so clicking the text of
                // an open list closes it.
                if ((!this.Editable && this.m_dropDownOptions == DropDownOptions.Inherit)
                    || this.m_dropDownOptions == DropDownOptions.Text
                    || this.m_dropDownOptions == DropDownOptions.ButtonAndText || this.m_showed == true)
                {
                    ShowList(!this.m_showed);
                    // Highlighting is disabled while closed and enabled while open; an editable
                    // combo also gets focus back in its text box.
                    this.m_disableHighlight = !this.m_showed;
                    if (this.m_editable && !TextboxPriv.Focused)
                    {
                        TextboxPriv.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// The performer of OnEditMouseUp event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditMouseUp(object sender,
            System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // m_mouseDown is set when OnMouseDown already toggled the list for this click, so
                // only a click that started in the edit box toggles here.
                if (!m_mouseDown && e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    DropdownAction(false);
                }
                // fire the event
                base.OnEditMouseUp(sender, e);
            }
            finally
            {
                // Cleared in finally so the next click is judged on its own even if a handler
                // throws.
                m_mouseDown = false;
            }
        }
        /// <summary>
        /// The performer of the OnEditMouseDown event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnEditMouseDown(object sender,
            System.Windows.Forms.MouseEventArgs e)
        {
            base.OnEditMouseDown(sender, e);
        }
        /// <summary>
        /// Determines whether the specified key is a regular input key or a special key that requires preprocessing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            // Return is always an input key. Up and Down count as input keys only when Alt
            // (Keys.Alt is 262144) is not held and arrow keys are accepted, so Alt+Up/Down stays
            // available to dialog processing.
            Keys key = keyData & Keys.KeyCode;
            if (key == Keys.Return)
                return true;
            else if ((key == Keys.Up || key == Keys.Down)
                && ((int)keyData & ((int)Keys.Alt)) != 262144
                && this.AcceptsArrowKeys != AcceptsArrowKeys.None)
                return true;
            return base.IsInputKey(keyData);
        }
        /// <summary>
        /// The performer of the OnKeyDown event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnKeyDown(object sender,
            System.Windows.Forms.KeyEventArgs e)
        {
            // Return toggles the list and turns highlighting on.
            if (e.KeyCode == Keys.Return)
            {
                ShowList(!this.m_showed);
                this.m_disableHighlight = false;
            }
        }
        /// <summary>
        /// The performer of the OnKeyPress event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnKeyPress(object sender,
            System.Windows.Forms.KeyPressEventArgs e)
        {
            int k = e.KeyChar;
            // The validity result is not used here; the character is still passed to the base
            // handler.
            this.HandleValidCharacter(ref k);
            base.OnKeyPress(e); // fire the event
        }
        /// <summary>
        /// Incremental search over the items. It builds an upper-cased search string from the
        /// buffer and the key, picks a start point by mode, then selects the first acceptable item
        /// whose start matches, with wrap-around and, for SingleGreaterThan, a first-letter
        /// fallback. The supplied-box branch and the List branch below follow the same steps.
        /// </summary>
        private void AutoSearchRoutine(int keyData, AutoSearch aSearch)
        {
            //get character from e to update searching buffer
            if (this.m_list_box != null)
            {
                if (aSearch != AutoSearch.Off)
                {
                    //init search start point
                    int start_index;
                    int search_len;
                    start_index = 0;
                    // SingleGreaterThan and MultipleCharacter start at item 0; SingleCharacter
                    // starts just after the current selection, so repeated presses cycle through
                    // items that share a first letter.
                    if (aSearch == AutoSearch.SingleGreaterThan)
                        start_index = 0;
                    else if (aSearch != AutoSearch.MultipleCharacter)
                        start_index = this.m_selected_index + 1;

                    // init search buffer
                    string s = string.Empty;
                    // Printable keys extend the buffer; backspace drops its last character; other
                    // control keys leave an empty string, which matches any item; any other key
                    // ends the search.
                    if (char.IsLetterOrDigit((char)keyData) ||
                        char.IsPunctuation((char)keyData) ||
                        char.IsSeparator((char)keyData) ||
                        char.IsSymbol((char)keyData))
                    {
                        s = (this.m_search_buffer + (char)keyData).ToUpper(CultureInfo.CurrentCulture);
                    }
                    else if (char.IsControl((char)keyData))
                    {
                        if (keyData == 8 && this.m_search_buffer != null && this.m_search_buffer.Length > 0)
                            s = this.m_search_buffer.Substring(0, this.m_search_buffer.Length - 1);
                    }
                    else
                        return;

                    if (s != null && s.Length > 0)
                        s = s.ToString().ToUpper(CultureInfo.CurrentCulture);
                    // find a item in the fpList
                    search_len = s.Length;
                    // IndexOf with a count of min(s.Length, text.Length) can only find s at
                    // position 0, so this is a prefix test. Example: s "AP" matches "APPLE" but
                    // not "GRAPE", and an item shorter than s never matches.
                    for (int i = start_index; i < this.m_list_box.Items.Count; i++)
                    {
                        string text;
                        text = this.m_list_box.Items[i] == null ? string.Empty :
                            this.m_list_box.Items[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                        if (s.Length == 0 || text.IndexOf(s, 0,
                            s.Length < text.Length ? s.Length : text.Length) >= 0)
                        {
                            // The mode decides which matches count: SingleGreaterThan needs an
                            // item after the selection, SingleCharacter any item other than the
                            // selection, MultipleCharacter any item.
                            if ((aSearch == AutoSearch.SingleGreaterThan && this.m_selected_index < i
                                || (aSearch == AutoSearch.SingleCharacter && this.m_selected_index != i
                                || aSearch == AutoSearch.MultipleCharacter)))
                            {
                                this.m_selected_index = i;
                                // A visible list is updated through its SelectedIndex; otherwise
                                // the events are raised here unless the match is the selection
                                // saved in m_back_index.
                                if (this.m_list_box.Visible)
                                {
                                    this.m_list_box.SelectedIndex = this.m_selected_index;
                                }
                                else if (this.m_selected_index != this.m_back_index)
                                {
                                    this.OnSelectedValueChanged(System.EventArgs.Empty);
                                    this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                }

                                // Only a non-editable combo replaces the text; an editable one
                                // keeps what the user typed.
                                if (!this.m_editable)
                                {
                                    this.Text = this.m_list_box.Items[i] == null ? string.Empty :
                                        this.m_list_box.Items[i].ToString();
                                }
                                this.Invalidate();
                                this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                                // MultipleCharacter keeps the grown buffer for the next key; the
                                // other modes start over.
                                if (aSearch != AutoSearch.MultipleCharacter)
                                    this.m_search_buffer = null;
                                else
                                    this.m_search_buffer = s;
                                return;
                            }
                        }
                        // In an editable combo every item passed over clears the selection, so a
                        // search with no match ends with none.
                        if (this.m_editable)
                        {
                            this.m_selected_index = -1;
                        }
                    }
                    this.m_list_box.SelectedIndex = this.m_selected_index;
                    // nonmatch search, ignore current char, don't move
                    if (start_index != 0)
                    {
                        // search from begining
                        for (int i = 0; i <= this.m_selected_index; i++)
                        {
                            // Wrap-around pass over items 0 to the current selection, reached only
                            // when the first pass did not start at 0 (SingleCharacter with a
                            // selection). Example: items Apple, Avocado, Banana with Avocado
                            // selected; typing 'a' finds nothing after it, so this pass selects
                            // Apple.
                            string text;
                            text = this.m_list_box.Items[i] == null ? string.Empty :
                                this.m_list_box.Items[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                            if (text.IndexOf(s, 0, s.Length < text.Length ? s.Length : text.Length) >= 0)
                            {
                                if ((aSearch == AutoSearch.SingleGreaterThan && this.m_selected_index < i
                                    || (aSearch == AutoSearch.SingleCharacter && this.m_selected_index != i
                                    || aSearch == AutoSearch.MultipleCharacter)))
                                {
                                    this.m_selected_index = i;
                                    if (this.m_list_box.Visible)
                                    {
                                        this.m_list_box.SelectedIndex = this.m_selected_index;
                                    }
                                    else if (this.m_selected_index != this.m_back_index)
                                    {
                                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                    }

                                    if (!this.m_editable)
                                    {
                                        this.Text = this.m_list_box.Items[i] == null ? string.Empty :
                                            this.m_list_box.Items[i].ToString();
                                    }
                                    this.Invalidate();
                                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                                    if (aSearch != AutoSearch.MultipleCharacter)
                                        this.m_search_buffer = null;
                                    else
                                        this.m_search_buffer = s;
                                    return;
                                }
                            }
                        }
                    }
                    // MultipleCharacter keeps the buffer even without a match, so further keys
                    // extend it.
                    if (aSearch == AutoSearch.MultipleCharacter)
                        this.m_search_buffer = s;
                    // Only SingleGreaterThan goes on to the first-letter fallback.
                    if (aSearch != AutoSearch.SingleGreaterThan)
                        return;
                    start_index = this.m_selected_index + 1;

                    for (int i = start_index; i < this.m_list_box.Items.Count; i++)
                    {
                        string text;
                        text = this.m_list_box.Items[i] == null ? string.Empty :
                            this.m_list_box.Items[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                        // Fallback: the first item after the selection whose first letter is not
                        // below the typed one. Example: items Apple, Cherry, Date with Apple
                        // selected; typing 'B' matches no prefix, and 'C' ≥ 'B' selects Cherry.
                        if (text[0] >= s.ToString().ToUpper(CultureInfo.CurrentCulture)[0])
                        {
                            this.m_selected_index = i;
                            if (this.m_list_box.Visible)
                            {
                                this.m_listControl.SelectedIndex = this.m_selected_index;
                            }
                            else if (this.m_selected_index != this.m_back_index)
                            {
                                this.OnSelectedValueChanged(System.EventArgs.Empty);
                                this.OnSelectedIndexChanged(System.EventArgs.Empty);
                            }

                            if (!this.m_editable)

                                this.Text = this.m_list_box.Items[i] == null ? string.Empty :
                                    this.m_list_box.Items[i].ToString();
                            this.Invalidate();
                            if (aSearch != AutoSearch.MultipleCharacter)
                                this.m_search_buffer = null;
                            return;
                        }
                    }
                    // nonmatch search, ignore current char, don't move
                    if (start_index != 0)
                    {
                        // search from beginning
                        for (int i = 0; i <= this.m_selected_index; i++)
                        {
                            // Wrap-around prefix pass from the top up to the current selection for
                            // SingleGreaterThan.
                            string text;
                            text = this.m_list_box.Items[i] == null ? string.Empty :
                                this.m_list_box.Items[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                            if (text.IndexOf(s, 0, s.Length < text.Length ? s.Length : text.Length) >= 0)
                            {
                                this.m_selected_index = i;
                                if (this.m_list_box.Visible)
                                {
                                    this.m_listControl.SelectedIndex = this.m_selected_index;
                                }
                                else if (this.m_selected_index != this.m_back_index)
                                {
                                    this.OnSelectedValueChanged(System.EventArgs.Empty);
                                    this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                }

                                if (!this.m_editable)
                                    this.Text = this.m_list_box.Items[i] == null ? string.Empty :
                                        this.m_list_box.Items[i].ToString();
                                this.Invalidate();
                                this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                                this.m_search_buffer = null;
                                return;
                            }
                        }
                        // Match on the first letter only
                        for (int i = 0; i <= this.m_selected_index; i++)
                        {
                            // Last resort for SingleGreaterThan: the first-letter test again, from
                            // the top up to the current selection.
                            string text;
                            text = this.m_list_box.Items[i] == null ? string.Empty :
                                this.m_list_box.Items[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                            if (text[0] >= s.ToString().ToUpper(CultureInfo.CurrentCulture)[0])
                            {
                                this.m_selected_index = i;
                                if (this.m_list_box.Visible)
                                {
                                    this.m_listControl.SelectedIndex = this.m_selected_index;
                                }
                                else if (this.m_selected_index != this.m_back_index)
                                {
                                    this.OnSelectedValueChanged(System.EventArgs.Empty);
                                    this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                }
                                if (!this.m_editable)
                                    this.Text = this.m_list_box.Items[i] == null ? string.Empty :
                                        this.m_list_box.Items[i].ToString();
                                this.Invalidate();
                                if (aSearch != AutoSearch.MultipleCharacter)
                                    this.m_search_buffer = null;
                                return;
                            }
                        }
                    }
                }
            }
            else if (this.m_list != null)
            {
                // Same search over List when no box is supplied. Events go through the live list
                // control when one exists, else directly; backspace is handled differently for
                // editable combos.
                if (aSearch != AutoSearch.Off)
                {
                    //init search start point
                    int start_index;
                    int search_len;
                    start_index = 0;
                    if (aSearch == AutoSearch.SingleGreaterThan)
                        start_index = 0;
                    else if (aSearch != AutoSearch.MultipleCharacter)
                        start_index = this.m_selected_index + 1;

                    // init search buffer
                    string s = string.Empty;
                    if (char.IsLetterOrDigit((char)keyData) ||
                        char.IsPunctuation((char)keyData) ||
                        char.IsSeparator((char)keyData) ||
                        char.IsSymbol((char)keyData))
                    {
                        s = (this.m_search_buffer + (char)keyData).ToUpper(CultureInfo.CurrentCulture);
                    }
                    else if (char.IsControl((char)keyData))
                    {
                        if (keyData == 8 && this.m_search_buffer != null && this.m_search_buffer.Length > 0)
                        {
                            // Non-editable combos drop the buffer's last character. Editable ones
                            // remove the character before the caret, and only when nothing is
                            // selected. Example: buffer "ABC" with the caret at 2 gives "AC".
                            if (!m_editable)
                                s = this.m_search_buffer.Substring(0, this.m_search_buffer.Length - 1);
                            else if (this.SelectionStart > 0 && this.SelectionLength == 0)
                                s = this.m_search_buffer.Remove(this.SelectionStart - 1, 1);
                        }
                    }
                    else
                        return;

                    if (s != null && s.Length > 0)
                        s = s.ToString().ToUpper(CultureInfo.CurrentCulture);
                    // find a item in the fpList
                    search_len = s.Length;
                    // Same prefix test and mode rules as the supplied-box branch.
                    for (int i = start_index; i < this.m_list.Count; i++)
                    {
                        string text;
                        text = this.m_list[i] == null ? string.Empty :
                            this.m_list[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                        if (s.Length == 0 || text.IndexOf(s, 0,
                            s.Length < text.Length ? s.Length : text.Length) >= 0)
                        {
                            if ((aSearch == AutoSearch.SingleGreaterThan && this.m_selected_index < i
                                || (aSearch == AutoSearch.SingleCharacter && this.m_selected_index != i
                                || aSearch == AutoSearch.MultipleCharacter)))
                            {
                                this.m_selected_index = i;
                                if (this.m_listControl != null)
                                {
                                    this.m_listControl.SelectedIndex = this.m_selected_index;
                                }
                                else if (this.m_selected_index != this.m_back_index)
                                {
                                    this.OnSelectedValueChanged(System.EventArgs.Empty);
                                    this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                }

                                if (!this.m_editable)
                                {
                                    this.Text = this.m_list[i] == null ?
                                        string.Empty : this.m_list[i].ToString();
                                }
                                this.Invalidate();
                                this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                                if (aSearch != AutoSearch.MultipleCharacter)
                                    this.m_search_buffer = null;
                                else
                                    this.m_search_buffer = s;
                                return;
                            }
                        }
                        // Editable combos clear the selection for each item passed over, as in the
                        // supplied-box branch.
                        if (this.m_editable)
                        {
                            this.m_selected_index = -1;
                        }
                    }
                    // Keeps an open list's highlight in line with the outcome of the first pass.
                    if (this.m_listControl != null)
                    {
                        this.m_listControl.SelectedIndex = this.m_selected_index;
                    }
                    // nonmatch search, ignore current char, don't move
                    if (start_index != 0)
                    {
                        // search from begining
                        for (int i = 0; i <= this.m_selected_index; i++)
                        {
                            // Wrap-around prefix pass for SingleCharacter, from the top up to the
                            // current selection.
                            string text;
                            text = this.m_list[i] == null ?
                                string.Empty : this.m_list[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                            if (text.IndexOf(s, 0, s.Length < text.Length ?
                                s.Length : text.Length) >= 0)
                            {
                                if ((aSearch == AutoSearch.SingleGreaterThan && this.m_selected_index < i
                                    || (aSearch == AutoSearch.SingleCharacter && this.m_selected_index != i
                                    || aSearch == AutoSearch.MultipleCharacter)))
                                {
                                    this.m_selected_index = i;
                                    if (this.m_listControl != null)
                                    {
                                        this.m_listControl.SelectedIndex = this.m_selected_index;
                                    }
                                    else if (this.m_selected_index != this.m_back_index)
                                    {
                                        this.OnSelectedValueChanged(System.EventArgs.Empty);
                                        this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                    }

                                    if (!this.m_editable)
                                    {
                                        this.Text = this.m_list[i] == null ?
                                            string.Empty : this.m_list[i].ToString();
                                    }
                                    this.Invalidate();
                                    this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                                    if (aSearch != AutoSearch.MultipleCharacter)
                                        this.m_search_buffer = null;
                                    else
                                        this.m_search_buffer = s;
                                    return;
                                }
                            }
                        }
                    }
                    if (aSearch == AutoSearch.MultipleCharacter)
                        this.m_search_buffer = s;
                    if (aSearch != AutoSearch.SingleGreaterThan)
                        return;
                    start_index = this.m_selected_index + 1;
                    // (1) if keyData is a normal character, match with the first one
                    // (2) else if wrap to last item, search from begining
                    for (int i = start_index; i < this.m_list.Count; i++)
                    {
                        string text;
                        text = this.m_list[i] == null ?
                            string.Empty : this.m_list[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                        // First-letter fallback after the selection, compared on the upper-cased
                        // first character.
                        if (text[0] >= s.ToString().ToUpper(CultureInfo.CurrentCulture)[0])
                        {
                            this.m_selected_index = i;
                            if (this.m_listControl != null)
                            {
                                this.m_listControl.SelectedIndex = this.m_selected_index;
                            }
                            else if (this.m_selected_index != this.m_back_index)
                            {
                                this.OnSelectedValueChanged(System.EventArgs.Empty);
                                this.OnSelectedIndexChanged(System.EventArgs.Empty);
                            }

                            if (!this.m_editable)
                                this.Text = this.m_list[i] == null ?
                                    string.Empty : this.m_list[i].ToString();
                            this.Invalidate();
                            if (aSearch != AutoSearch.MultipleCharacter)
                                this.m_search_buffer = null;
                            return;
                        }
                    }
                    // nonmatch search, ignore current char, don't move
                    if (start_index != 0)
                    {
                        // search from begining
                        for (int i = 0; i <= this.m_selected_index; i++)
                        {
                            string text;
                            // In this pass, without a list control, the events are raised whether
                            // or not the match equals m_back_index.
                            text = this.m_list[i] == null ?
                                string.Empty : this.m_list[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                            if (text.IndexOf(s, 0, s.Length < text.Length ?
                                s.Length : text.Length) >= 0)
                            {
                                this.m_selected_index = i;
                                if (this.m_listControl != null)
                                {
                                    this.m_listControl.SelectedIndex = this.m_selected_index;
                                }
                                else
                                {
                                    this.OnSelectedValueChanged(System.EventArgs.Empty);
                                    this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                }
                                if (!this.m_editable)
                                    this.Text = this.m_list[i] == null ?
                                        string.Empty : this.m_list[i].ToString();
                                this.Invalidate();
                                this.OnSelectionChangeCommitted(System.EventArgs.Empty);
                                this.m_search_buffer = null;
                                return;
                            }
                        }
                        // Match on the first letter only
                        for (int i = 0; i <= this.m_selected_index; i++)
                        {
                            string text;
                            // First-letter fallback from the top up to the current selection; it
                            // leaves the buffer cleared for single-character modes.
                            text = this.m_list[i] == null ?
                                string.Empty : this.m_list[i].ToString().ToUpper(CultureInfo.CurrentCulture);
                            if (text[0] >= s.ToString().ToUpper(CultureInfo.CurrentCulture)[0])
                            {
                                this.m_selected_index = i;
                                if (this.m_listControl != null)
                                {
                                    this.m_listControl.SelectedIndex = this.m_selected_index;
                                }
                                else if (this.m_selected_index != this.m_back_index)
                                {
                                    this.OnSelectedValueChanged(System.EventArgs.Empty);
                                    this.OnSelectedIndexChanged(System.EventArgs.Empty);
                                }


                                if (!this.m_editable)
                                    this.Text = this.m_list[i] == null ?
                                        string.Empty : this.m_list[i].ToString();
                                this.Invalidate();
                                if (aSearch != AutoSearch.MultipleCharacter)
                                    this.m_search_buffer = null;
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Routes Windows messages through the method's event-handling method.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // Exact key values are compared, so a modifier such as Shift+Up does not match these
            // cases.
            switch (keyData)
            {
                case Keys.Up:
                    // Editable combos move the selection on Up/Down here; non-editable ones are
                    // handled through HandleValidKey from WndProc.
                    if (this.m_editable && this.AcceptsArrowKeys != AcceptsArrowKeys.None)
                    {
                        SelectPrevious();
                        return true;
                    }
                    break;
                case Keys.Down:
                    if (this.m_editable && this.AcceptsArrowKeys != AcceptsArrowKeys.None)
                    {
                        SelectNext();
                        return true;
                    }
                    break;
                case Keys.Tab:
                    // Tab closes the list, then falls through to the base so focus still moves on.
                    ShowList(false);
                    break;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Ensures that only certain key characters will go through.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool HandleValidCharacter(ref int key)
        {
            // Returns true when the character is rejected. Only editable combos filter; the checks
            // below accept control characters so editing keys keep working.
            if (m_editable)
            {
                bool invalid = false;

                switch (this.m_cCharacterSet)
				{
					// AlphaNumeric
					case ComboCharacterSet.AlphaNumeric:
						// AlphaNumeric accepts letters, digits, whitespace, control characters and
						// '.', '-' and ','; any code above 256 is rejected even if it is a letter.
						// Example: '7' and '-' pass, '#' fails.
						if (!char.IsLetterOrDigit((char) key) 
                            && !char.IsWhiteSpace((char) key)
                            && !char.IsControl((char) key) 
                            && key != '.' && key != '-' && key != ',' 
							|| key > 256 )
							invalid = true;
						break;

					// Alpha
					case ComboCharacterSet.Alpha:
						// Alpha accepts letters, whitespace and control characters, up to code
						// 256.
						if (!char.IsLetter((char) key) && !char.IsWhiteSpace((char) key)
                            && !char.IsControl((char) key) || key > 256)
							invalid = true;
						break;

					// Numeric
					case ComboCharacterSet.Numeric:
						// Numeric accepts digits, control characters, '.' and '-', up to code 256;
						// whitespace is rejected.
						if (!char.IsDigit((char) key) 
                            && !char.IsControl((char) key) && key != '.' 
                            && key != '-' || key > 256)
							invalid = true;
						break;
					// Ascii
					case ComboCharacterSet.Ascii:
						// Ascii accepts every character.
						break;

				}
                return invalid;
            }
            // Non-editable combos accept every character here.
            return false;
        }
        /// <summary>
        /// This method will do some miscellaneous processing of valid keys during some key events.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool HandleValidKey(int key)
        {
            // Returns true only when a navigation key was handled. Paging and arrows act only for
            // non-editable combos without Alt held (Keys.Alt is 262144); editable combos handle
            // arrows in ProcessDialogKey.
            if (null != this.m_list)
            {
                switch ((Keys)key)
                {
                    case Keys.PageDown:
                        if (((int)ModifierKeys & (int)Keys.Alt) != 262144
                            && !this.m_editable)
                        {
                            this.SelectPageDown();
                            return true;
                        }
                        break;
                    case Keys.PageUp:
                        if (((int)ModifierKeys & (int)Keys.Alt) != 262144
                            && !this.m_editable)
                        {
                            this.SelectPageUp();
                            return true;
                        }
                        break;
                    case Keys.Up:
                        if (((int)ModifierKeys & (int)Keys.Alt) != 262144
                            && !this.m_editable
                            && this.AcceptsArrowKeys != AcceptsArrowKeys.None)
                        {
                            this.SelectPrevious();
                            return true;
                        }
                        break;
                    case Keys.Down:
                        if (((int)ModifierKeys & (int)Keys.Alt) != 262144
                            && !this.m_editable
                            && this.AcceptsArrowKeys != AcceptsArrowKeys.None)
                        {
                            this.SelectNext();
                            return true;
                        }
                        break;
                    case Keys.Delete: // Delete key, keeps the text in the TB
                    case Keys.Back:	// Back key
                        // Delete or Backspace with the caret anywhere but the end of the text
                        // clears the selection index and keeps the text. Example: text "Apple"
                        // with the caret at 2 clears the selection; with the caret at 5 nothing
                        // changes.
                        if (!this.m_editable)
                        {
                            if (this.Text != null && this.SelectionStart != this.Text.Length)
                                this.SelectedIndex = -1;
                        }
                        else
                        {
                            if (AutoCompleteMode == AutoCompleteMode.None
                                || this.m_editable)
                            {
                                if (this.Text != null && this.SelectionStart != this.Text.Length)
                                    this.SelectedIndex = -1;
                            }
                        }
                        break;
                }
            }
            return false;
        }
        /// <summary>
        /// Performer of the close up event.
        /// </summary>
        protected virtual void OnCloseUp(System.EventArgs e)
        {
            // Handlers are called on this thread with the control as sender.
            if (this.m_closeUp != null)
            {
                this.m_closeUp(this, e);
            }
        }
        /// <summary>
        /// Performer of the drop down event.
        /// </summary>
        protected virtual void OnDropDown(DropDownEventArgs e)
        {
            // Passes the arguments to the base drop-down notification; ShowList checks their
            // Cancel flag afterwards.
            base.OnDropDown(this, e);
        }
        /// <summary>
        /// Performer of the after focus event.
        /// </summary>
        protected virtual void OnAfterFocus(System.EventArgs e)
        {
            if (this.m_afterFocus != null)
            {
                this.m_afterFocus(this, e);
            }
        }
        /// <summary>
        /// Performer of the selected index changed event.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(System.EventArgs e)
        {
            // Outside MultipleCharacter mode the search buffer is cleared on each index change, so
            // the next key starts a new search.
            if (this.m_auto_search != AutoSearch.MultipleCharacter)
                this.m_search_buffer = null;
            if (this.m_selectedIndexChanged != null)
            {
                this.m_selectedIndexChanged(this, e);
            }
        }
        /// <summary>
        /// Performer of the selected value changed event.
        /// </summary>
        protected virtual void OnSelectedValueChanged(System.EventArgs e)
        {
            if (this.m_SelectedValueChanged != null)
            {
                this.m_SelectedValueChanged(this, e);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether popup showed when user press Enter key.
        /// </summary>
        public bool ShowDropDownWhenEnter
        {
            get { return this.m_showDropDownWhenEnter; }
            set { this.m_showDropDownWhenEnter = value; }
        }

        /// <summary>
        /// Performer of the selected item submited event.
        /// </summary>
        protected virtual void OnItemSubmited(System.EventArgs e)
        {
            if (this.m_itemSubmited != null)
            {
                this.m_itemSubmited(this, e);
            }
        }
        /// <summary>
        /// Performer of the selection changed committed event.
        /// </summary>
        protected virtual void OnSelectionChangeCommitted(System.EventArgs e)
        {
            if (this.m_selectionChangeCommitted != null)
            {
                this.m_selectionChangeCommitted(this, e);
            }
        }
        /// <summary>
        /// The action of the drop action.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void DropDownDefaultAction()
        {
            // Focus is moved according to whether the list is about to open (!m_showed) before the
            // button's toggle runs.
            Focus(!m_showed);
            DropdownAction(true);

            // Handlers run during the toggle may dispose the control, so nothing else is touched
            // then except the highlight flag.
            if (IsDisposed)
            {
                this.m_disableHighlight = false;
                return;
            }
            // An editable combo returns focus to its text box after the button click, and
            // highlighting is turned on.
            if (this.m_editable && !TextboxPriv.Focused)
            {
                TextboxPriv.Focus();
            }
            this.m_disableHighlight = false;
        }
        /// <summary>
        /// Verifies general things about the key being pressed. We are trapping up/down arrows, page up, and page down.
        /// </summary>
        /// <param name="m"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Handles key-down, character and mouse-wheel messages before the base; every other
            // message goes straight to base.WndProc.
            int msg = m.Msg;
            switch (msg)
            {
                case 0x0100: // WM_KEYDOWN
                    int cc = m.WParam.ToInt32();
                    // Result starts at 0 meaning not trapped; the cases below set it to 1 for keys
                    // they claim.
                    m.Result = new IntPtr(0);
                    switch (cc)
                    {
                        case 33: // Page Up
                        case 34: // Page Down
                        case (int)Keys.Up:			// Up arrow data trap
                        case (int)Keys.Down:		// Down arrow data trap
                            // May trap the key if it is valid
                            HandleValidKey(cc);
                            // Navigation keys are marked as trapped whether or not HandleValidKey
                            // acted on them; the message still reaches base.WndProc after the
                            // switch.
                            m.Result = new IntPtr(1);
                            break;
                        case (int)Keys.Back:
                            // Backspace is trapped only for non-editable combos, where it must not
                            // edit the text.
                            if (!m_editable)
                                m.Result = new IntPtr(1);
                            break;
                    }
                    // Keys not trapped are handed to the parent's window target while the list is
                    // open, and the base never sees them.
                    if (m.Result.ToInt32() == 0 && !IsDisposed && Parent != null && m_showed)
                    {
                        Parent.WindowTarget.OnMessage(ref m);
                        return;
                    }
                    break;

                case 0x0102: // WM_CHAR
                    // Enter (13) toggles the list when it is open or ShowDropDownWhenEnter allows
                    // opening, then submits if a non-editable combo ended closed. Example:
                    // non-editable and open, Enter closes and submits; closed with
                    // ShowDropDownWhenEnter false, it only submits.
                    if (m.WParam.ToInt32() == 13) //Enter
                    {
                        if (this.m_showed || this.m_showDropDownWhenEnter)
                        {
                            ShowList(!m_showed);
                            this.m_disableHighlight = !m_showed;
                        }
                        if (!this.m_editable && !this.m_showed)
                            OnItemSubmited(System.EventArgs.Empty); // fire the event
                    }
                    else if (!this.m_editable)
                    {
                        // Other characters drive the non-editable auto-search; editable combos
                        // leave them to the text box.
                        int k = m.WParam.ToInt32();

                        // Handle Backspace
                        if (k == 8 && this.m_auto_search == AutoSearch.MultipleCharacter
                            && this.m_search_buffer != null
                            && this.m_search_buffer.Length > 0)
                        {
                            // In MultipleCharacter mode, backspace (8) just shortens the buffer
                            // without moving the selection.
                            this.m_search_buffer = this.m_search_buffer.Substring(0,
                                this.m_search_buffer.Length - 1);
                        }
                        else if (char.IsLetterOrDigit((char)k) ||
                            char.IsPunctuation((char)k) ||
                            char.IsSeparator((char)k) ||
                            char.IsSymbol((char)k))
                        {
                            // Printable characters search with the AutoSearch setting.
                            this.AutoSearchRoutine(k, this.m_auto_search);
                        }
                    }
                    break;

                case 0x020A: // WM_MOUSEWHEEL
                    // While the list is open, the wheel scrolls the list instead of this control.
                    if (this.m_showed)
                    {
                        int msg2 = 0x020A;
                        int mod = 1;
                        int hiwParam;
                        // On 64-bit, the shift pair keeps the low 32 bits of wParam with their
                        // sign, matching the 32-bit cast.
                        if (IntPtr.Size == 8)
                        {
                            hiwParam = (int)(((long)m.WParam << 32) >> 32);
                        }
                        else
                        {
                            hiwParam = (int)m.WParam;
                        }
                        // The arithmetic shift yields the signed wheel delta from the high word.
                        // Example: one notch toward the user gives -120.
                        int wParam = hiwParam >> 16;
                        int x = m.LParam.ToInt32() & 0xffff;
                        int y = m.LParam.ToInt32() >> 16;

                        // The coordinates from lParam are mapped through this control to the
                        // screen and then into the list's client space.
                        Point pt = m_listControl.PointToClient(PointToScreen(new Point(x, y)));
                        // The message is rebuilt with the same delta, mod in the low word and the
                        // mapped point, and sent to the list, skipping the base.
                        Message m2 = Message.Create(m_listControl.Handle, msg2,
                            new IntPtr((wParam << 16 | mod)), new IntPtr(pt.Y << 16 | pt.X));
                        m_listControl.WindowTarget.OnMessage(ref m2);
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Returns a list control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override void DropDownNotify(object o)
        {
            //ignore for static
            if (this.ControlType == ControlType.ReadOnly || this.ControlType == ControlType.Static)
                return;
            // The mouse is captured before the default action toggles the list.
            if (!Capture) Capture = true;
            DropDownDefaultAction();

        }

        /// <summary>
        /// Shows or hides the drop-down list and sets whether highlighting is disabled.
        /// </summary>
        /// <param name="bShow">Whether to show the drop-down list.</param>
        /// <param name="highlight">Whether highlighting is disabled.</param>
        internal void ShowListWithFocusFlag(bool bShow, bool highlight)
        {
            // Opens or closes the list, then sets m_disableHighlight to the given value,
            // overriding what ShowList left.
            ShowList(bShow);
            this.m_disableHighlight = highlight;
        }
        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // In design mode assignments are ignored, so the designer cannot change the text
                // through this property.
                if (!this.DesignMode)
                {
                    // An empty string with a selection and a non-empty list goes to Validate and
                    // returns without changing the base text.
                    if (value == string.Empty)
                    {
                        if (this.m_selected_index != -1
                            && this.m_list != null && this.m_list.Count > 0)
                        {
                            Validate(value);
                            return;
                        }
                    }

                    // With SuggestAppend, a value equal to the current text ignoring case is
                    // skipped, so the user's casing and caret stay as they are.
                    if (this.AutoCompleteMode == AutoCompleteMode.SuggestAppend
                         && string.Compare(base.Text, value, StringComparison.InvariantCultureIgnoreCase) == 0)
                    { return; }
                    base.Text = value;
                }
            }
        }
        /// <summary>
        /// Return a value indicates  whether should  allow a selection gripper.
        /// </summary>
        public override bool CanShowSelectionGripper
        {
            get
            {
                // The selection gripper is offered only for an editable combo whose list is
                // closed.
                return base.CanShowSelectionGripper && this.m_editable && !this.m_showed;
            }
        }

        /// <summary>
        /// Displays the items in the drop-down portion of the fpList.
        /// </summary>
        public void ShowList(bool bShow)
        {
            // Nothing to do when the list is already in the requested state or the control has no
            // parent; a close request still clears the search buffer.
            if ((bShow && m_showed) || (!bShow && !m_showed) || Parent == null)
            {
                if (!bShow)
                    this.m_search_buffer = null;
                return;
            }
            // Alt held with no mouse button pressed turns highlighting back on.
            if (ModifierKeys == Keys.Alt && Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
            {
                this.m_disableHighlight = false;
            }
            if (!this.m_editable)
            {
                // A non-editable combo resets its button state before toggling.
                ButtonPriv.SpecialResetState();
            }

            if (bShow)
            {
                // Marks an open in progress; OnLocationChanged and OnDropDownDeactivated read this
                // flag.
                dropDowning = true;
                HideSelectionGripper();
                // fire the event
                DropDownEventArgs e = new DropDownEventArgs();
                // Subscribers may cancel the open, or dispose the control, through the drop-down
                // event; either stops the open here.
                this.OnDropDown(e);
                if (e.Cancel || this.IsDisposed)
                {
                    return;
                }
                // forbidden the drop-down menu if the strings are empty
                if (this.m_list_box == null)
                {
                    // An empty list opens nothing: with no supplied box List must have items,
                    // otherwise either the box or List must.
                    if (List.Count == 0)
                        return;
                }
                else if (this.m_list_box.Items.Count == 0 && List.Count == 0)
                    return;
                // An h of 0 means the height is not computed yet; t is the margin added to the
                // combo width when width is -1.
                int h = 0;
                int t = 2; // top and bottom margin
                int width = m_width;
                // The drop-down button is drawn inverted while the list is open.
                this.ButtonPriv.dropDown.State = ElementState.Inverted;

                // create popup & listbox instance
                this.m_form = new Form();
                // set the border style to NONE
                m_form.FormBorderStyle = FormBorderStyle.None;
                // A borderless form with no caption buttons, no taskbar entry, no auto scaling and
                // manual placement, so the sizes and positions set below are used exactly.
                m_form.MaximizeBox = false;
                m_form.MinimizeBox = false;
                m_form.ControlBox = false;
                m_form.AutoScaleMode = AutoScaleMode.None;
                m_form.StartPosition = FormStartPosition.Manual;
                m_form.ShowInTaskbar = false;
                m_form.Font = this.Font;
                if (this.RightToLeft == RightToLeft.Yes)
                    m_form.RightToLeft = RightToLeft.Yes;

                // prepare control
                if (this.m_list_box == null)
                {
                    // Without a supplied box, a new ListBox is filled from List, with null items
                    // as "".
                    this.m_listControl = new System.Windows.Forms.ListBox();
                    this.m_listControl.BorderStyle = BorderStyle.FixedSingle;
                    if (this.m_list != null)
                    {
                        for (int i = 0; i < this.m_list.Count; i++)
                        {
                            this.m_listControl.Items.Add(this.m_list[i] == null ? "" : this.m_list[i].ToString());
                        }
                    }
                }
                else
                {
                    // A supplied box is reused and filled from List only when it has no items.
                    this.m_listControl = this.m_list_box;
                    if (this.m_listControl.Items == null || this.m_listControl.Items.Count == 0)
                    {
                        for (int i = 0; i < this.m_list.Count; i++)
                        {
                            this.m_listControl.Items.Add(this.m_list[i] == null ? "" : this.m_list[i].ToString());
                        }
                    }
                }
                if (this.m_image_list != null)
                {
                    // With an ImageList, rows are owner-drawn by DrawListBoxItem at the image
                    // height plus 2 pixels.
                    this.m_listControl.DrawMode = DrawMode.OwnerDrawFixed;
                    this.m_listControl.ItemHeight = this.m_image_list.ImageSize.Height + 2;

                    this.m_listControl.DrawItem += new DrawItemEventHandler(DrawListBoxE);
                }
                // A scaled font left from an earlier open is disposed before the font is replaced.
                if (this.touchFont)
                {
                    if (this.m_listControl.Font != null)
                    {
                        this.m_listControl.Font.Dispose();
                        this.m_listControl.Font = null;
                    }
                    this.touchFont = false;
                }
                this.m_listControl.Font = this.Font;

                // On touch input with a non-zero scale, a font of OriginalFont's family and style
                // at its size times the scale is created and owned here. Example: 9 pt with scale
                // 1.5 gives 13.5 pt.
                if (TouchDeviceType == MessageDeviceType.Touch && this.TouchDropDownScale != 0)
                {
                    this.m_listControl.Font = null;
                    this.m_listControl.Font = new Font(this.OriginalFont.FontFamily, this.OriginalFont.Size * this.TouchDropDownScale, this.OriginalFont.Style);
                    this.touchFont = true;
                }

                // Visible rows are the smaller of MaxDrop and the item count.
                int max_items = (this.m_maxDrop
                    < this.m_listControl.Items.Count) ? this.m_maxDrop : this.m_listControl.Items.Count;
                if (width == -1)
                {
                    // -1 means the combo's client width plus the 2-pixel margin.
                    width = this.ClientRectangle.Width + t;
                }

                // compute drop-list's size automatically
                if (width == 0)
                {
                    // resize width
                    Graphics g = CreateGraphics();
                    // Width 0 measures every item, adding the image width plus 5 when the item has
                    // an image. Example: items measuring 60, 85 and 70 pixels without images give
                    // 85.
                    for (int i = 0; i < this.m_listControl.Items.Count; i++)
                    {
                        int imageWidth = 0;
                        SizeF size = TextRenderer.MeasureText(this.m_listControl.Items[i].ToString(), Font);
                        if (this.m_image_list != null && m_image_list.Images != null
                            && i < m_image_list.Images.Count && m_image_list.Images[i] != null)
                        {
                            imageWidth = m_image_list.Images[i].Size.Width + 5;
                        }
                        if (size.Width + imageWidth > width)
                        {
                            width = (int)Math.Ceiling(size.Width) + imageWidth;
                        }

                        // The first measured text height sets h = (rows + 1) × height + 4 when the
                        // list has no handle yet and draws normally. Example: 8 rows at 15 pixels
                        // give 139.
                        if (h == 0 && !m_listControl.IsHandleCreated
                            && m_listControl.DrawMode == DrawMode.Normal
                            && size.Height > 0)
                        {
							h = (int)((max_items + 1) * size.Height) + 4;
                        }
                    }

                    // If no item gave a height, the height of "0" is used for the same formula.
                    if (h == 0 && max_items > 0
                            && !m_listControl.IsHandleCreated
                            && m_listControl.DrawMode == DrawMode.Normal)
                    {
                        SizeF size = TextRenderer.MeasureText("0", Font);
                        h = (int)((max_items + 1) * size.Height) + 4;
                    }

                    // A scroll bar will appear when items exceed MaxDrop, so its width is added.
                    if (m_listControl.Items.Count > m_maxDrop)
                        width += SystemInformation.VerticalScrollBarWidth;
                    g.Dispose();
                }

                // init listbox first SelectedIndex
                this.m_listControl.SelectedIndexChanged += new EventHandler(OnListBoxSelectedIndexChanged);

                // The handler is subscribed first, so setting the list's index updates
                // m_selected_index and, since m_showed is still false, syncs the text of a
                // non-editable combo without raising events.
                if (!this.m_editable)
                    this.m_listControl.SelectedIndex = this.m_selected_index;
                else if (this.Text == null || this.Text.Length == 0)
                    this.m_listControl.SelectedIndex = this.m_selected_index;
                else
                {
                    // Editable text picks the first item that starts with it, ignoring case.
                    // Example: "ap" selects "Apple". Without a match m_selected_index becomes -1
                    // while the list keeps its own selection.
                    bool found = false;
                    for (int i = 0; i < this.m_listControl.Items.Count; i++)
                    {
                        if (this.m_listControl.Items[i].ToString().ToUpper().StartsWith(this.Text.ToUpper()))
                        {
                            this.m_listControl.SelectedIndex = i;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        m_selected_index = -1;
                }

                // init listbox events
                this.m_listControl.MouseDown += new MouseEventHandler(OnListBoxMouseDown);
                this.m_listControl.MouseUp += new MouseEventHandler(OnListBoxMouseUp);
                this.m_listControl.KeyDown += new KeyEventHandler(OnListBoxKeyDown);
                this.m_listControl.KeyUp += new KeyEventHandler(OnListBoxKeyUp);
                this.m_listControl.KeyPress += new KeyPressEventHandler(OnListBoxKeyPress);
                this.m_listControl.Resize += new EventHandler(OnListBoxResize);

                // Walks Parent to the outermost ancestor; when that is a Form it owns the popup
                // form and is the host form.
                Control form = null;
                this.m_control = this.Parent;
                while (this.m_control.Parent != null)
                    this.m_control = this.m_control.Parent;
                if (this.m_control is Form)
                {
                    m_form.Owner = (Form)m_control;
                    form = this.m_control;
                }
                // Moving or clicking the ancestor closes the list.
                this.m_control.Move += new EventHandler(OnControlMove);
                this.m_control.MouseDown += new MouseEventHandler(OnControlMouseDown);
                // A different TopLevelControl gets the same close handlers and may supply the
                // owner form; otherwise it is not tracked.
                this.m_control2 = this.TopLevelControl;
                if (this.m_control != this.m_control2 && this.m_control2 != null)
                {
                    this.m_control2.Move += new EventHandler(OnControlMove);
                    this.m_control2.MouseDown += new MouseEventHandler(OnControlMouseDown);
                    if (this.m_control2 is Form)
                    {
                        this.m_form.Owner = (Form)m_control2;
                        if (null == form)
                            form = this.m_control2;
                    }
                }
                else
                {
                    this.m_control2 = null;
                }
                // Closing the host form closes the list first.
                if (form != null)
                {
                    ((Form)form).Closing +=
                        new CancelEventHandler(OnFormClosing);
                }

                IntPtr hwnd = IntPtr.Zero;
                if (form == null)
                {
                    // Without a host Form, the native GetParent chain is followed until it ends,
                    // to find the outermost window.
                    IntPtr parentHandle = GetParent(Handle);
                    do
                    {
                        hwnd = parentHandle;
                        parentHandle = GetParent(hwnd);
                    }
                    while (parentHandle != IntPtr.Zero);
                }
                else
                {
                    hwnd = form.Handle;
                }

                // While the form is being shown, its activation hands focus back to an editable
                // text box.
                this.m_form.Activated += new EventHandler(OnDropDownActivated);

                if (h == 0)
                {
                    // Fallback height for a normally drawn list: from ItemHeight when the list has
                    // a handle, else from the first non-empty item's text measured with the list
                    // font.
                    if (this.m_listControl.DrawMode == DrawMode.Normal)
                    {
                        if (this.m_listControl.IsHandleCreated)
                            h = (max_items + 1) * this.m_listControl.ItemHeight + 4;
                        else
                        {
                            using (Graphics g = CreateGraphics())
                            {
                                int index = 0;
                                // Empty leading items are skipped because they give no useful text
                                // height.
                                while (index < max_items && string.IsNullOrEmpty(this.m_listControl.Items[index].ToString()))
                                    index++;

                                if (index < max_items)
                                {
                                    h = max_items * (int)g.MeasureString(this.m_listControl.Items[index].ToString(),
                                        this.m_listControl.Font).Height + 4;
                                }
                                else
                                {
                                    h = (max_items + 1) * this.m_listControl.ItemHeight + 4;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Owner-drawn lists use (rows + 1) × the first item's height with no
                        // margin.
                        h = (max_items + 1) * this.m_listControl.GetItemHeight(0);
                    }
                }
                // The form is placed far off-screen before sizing; OnListBoxResize moves it next
                // to the combo once the list size changes.
                this.m_form.SetDesktopLocation(-32000, -32000);
                this.m_form.Size = new System.Drawing.Size(width + 1, h + 1);
                this.m_listControl.Size = new System.Drawing.Size(width, h);
                int hh = h;

                // The list fills the form from the top-left corner.
                this.m_form.Controls.Add(this.m_listControl);

                // current index anchor
                this.m_listControl.Location = new Point(0, 0);

                this.m_listControl.Visible = true;
                this.m_form.TopMost = true;
                // The popup helper is attached to the host window; its closed and cancel events
                // close the list.
                this.popUpXP1 = new PopupWindowHelper(this);
                this.popUpXP1.AssignHandle(hwnd);
                this.popUpXP1.PopupClosed += new PopupClosedEventHandler(OnDropDownClosed);
                this.popUpXP1.PopupCancel += new PopupCancelEventHandler(OnDropDownCancelled);
                this.popUpXP1.ShowPopup(form, this.m_form, new Point(-32000, -32000));

                if (inputScope.HasValue)
                {
                    // A configured input scope is applied to both the list and the form handles.
                    InputScopeHelper.ApplyInputScope(m_listControl.Handle, inputScope.Value);
                    InputScopeHelper.ApplyInputScope(m_form.Handle, inputScope.Value);
                }

                if (m_listControl != null)
                {
                    if (this.m_listControl.DrawMode == DrawMode.Normal)
                    {
                        // With a handle now created, the height is recomputed for normal drawing
                        // as rows × ItemHeight + 4. Example: 8 rows at 13 pixels give 108.
                        h = max_items * this.m_listControl.ItemHeight + 4;
                    }
                    // When the recomputed height equals the size already assigned, the list is
                    // shrunk by a row under m_changingSize. Assigning an unchanged size raises no
                    // Resize, so this makes the final assignment a real change whose Resize
                    // handler places the form.
                    if (width > 0 && h > 0 && hh == h)
                    {
                        try
                        {
                            m_changingSize = true;
                            if (h > this.m_listControl.ItemHeight)
                                this.m_listControl.Size = new Size(this.m_width, h - this.m_listControl.ItemHeight);
                            else
                                this.m_listControl.Size = new Size(this.m_width, 0);
                        }
                        finally
                        {
                            m_changingSize = false;
                        }
                    }
                    this.m_listControl.Invalidate();
                    // The final list size, with the form one pixel larger in each direction.
                    this.m_listControl.Size = new Size(width, h);
                    m_form.Size = new Size(m_listControl.Size.Width + 1, this.m_listControl.Size.Height + 1);
                    // Scrolls so the selected item is the top visible row.
                    if (this.m_listControl.SelectedIndex != -1)
                        this.m_listControl.TopIndex = this.m_listControl.SelectedIndex;
                    this.m_listControl.Update();
                }

                // The text box shows its selection while focus is in the list.
                this.TextboxPriv.HideSelection = false;
                this.TextboxPriv.SelectAll();

                // The list counts as open only from here; failures earlier leave m_showed false.
                this.m_showed = true;

                // After showing, activation is no longer watched, and deactivation of the popup
                // form starts the refocus logic.
                this.m_form.Activated -= new EventHandler(OnDropDownActivated);
                this.m_form.Deactivate += new EventHandler(OnDropDownDeactivated);

                // event for click other place to close the popup
                this.messageFilter = new ComboMessageFilter(this);

                // Registered last so a system Tab key-up closes the list from now on.
                Application.AddMessageFilter(messageFilter);
                this.m_form.BringToFront();
                this.m_form.TopMost = true;

                this.m_listControl.MouseMove += new MouseEventHandler(OnListBoxMouseMove);
                if (this.m_editable)
                {
                    // While open, an editable combo's text box cannot take focus, shows an arrow
                    // cursor unless the control has its own cursor, and the control itself is made
                    // selectable.
                    TextboxPriv.SwitchControlStyle(ControlStyles.Selectable, false);
                    if (this.Cursor == Cursors.Default)
                    {
                        this.TextboxPriv.Cursor = Cursors.Arrow;
                    }
                    else
                    {
                        this.TextboxPriv.Cursor = this.Cursor;
                    }
                    SetStyle(ControlStyles.Selectable, true);
                }
            }
            else
            {
                if (this.m_editable)
                {
                    // Closing restores the editable text box's focusability and cursor.
                    TextboxPriv.SwitchControlStyle(ControlStyles.Selectable, true);
                    TextboxPriv.Cursor = this.Cursor;
                    SetStyle(ControlStyles.Selectable, true);
                }
                // Recovers the list from the popup form if the field was cleared.
                if (this.m_listControl == null && this.m_form != null && this.m_form.Controls.Count > 0)
                    this.m_listControl = this.m_form.Controls[0] as System.Windows.Forms.ListBox;

                if (this.m_listControl != null
                    && this.m_showed)
                {
                    // Records whether the list had focus, so focus can return to the text box
                    // after it is hidden.
                    bool save_has_focus = this.m_listControl.Focused;
                    this.m_disableHighlight = true;
                    // Every handler added on open is detached again, so reopening does not stack
                    // duplicate handlers on a supplied box.
                    this.m_form.Deactivate -= new EventHandler(OnDropDownDeactivated);
                    this.m_listControl.MouseDown -= new MouseEventHandler(OnListBoxMouseDown);
                    this.m_listControl.SelectedIndexChanged -= new EventHandler(OnListBoxSelectedIndexChanged);
                    this.m_listControl.MouseUp -= new MouseEventHandler(OnListBoxMouseUp);
                    this.m_listControl.KeyDown -= new KeyEventHandler(OnListBoxKeyDown);
                    this.m_listControl.KeyUp -= new KeyEventHandler(OnListBoxKeyUp);
                    this.m_listControl.KeyPress -= new KeyPressEventHandler(OnListBoxKeyPress);
                    this.m_listControl.MouseMove -= new MouseEventHandler(OnListBoxMouseMove);

                    // A scaled touch font owned here is disposed before the list is reused or
                    // discarded.
                    if (this.touchFont)
                    {
                        if (this.m_listControl.Font != null)
                        {
                            this.m_listControl.Font.Dispose();
                            this.m_listControl.Font = null;
                        }
                        this.touchFont = false;
                    }

                    // The top-level and root ancestors lose their close handlers and are
                    // forgotten.
                    if (this.m_control2 != null)
                    {
                        this.m_control2.Move -= new EventHandler(OnControlMove);
                        this.m_control2.MouseDown -= new MouseEventHandler(OnControlMouseDown);
                        if (this.m_control2 is Form)
                        {
                            ((Form)this.m_control2).Closing -=
                                new CancelEventHandler(OnFormClosing);
                        }
                        this.m_control2 = null;
                    }
                    if (this.m_control != null)
                    {
                        this.m_control.Move -= new EventHandler(OnControlMove);
                        this.m_control.MouseDown -= new MouseEventHandler(OnControlMouseDown);
                        if (this.m_control is Form)
                        {
                            ((Form)this.m_control).Closing -=
                                new CancelEventHandler(OnFormClosing);
                        }
                        this.m_control = null;
                    }
                    // The list is hidden and removed from the popup form so a supplied box
                    // survives the form's disposal.
                    this.m_listControl.Resize -= new EventHandler(OnListBoxResize);
                    this.m_listControl.Visible = false;
                    this.m_form.Visible = false;
                    this.m_form.Controls.Remove(this.m_listControl);

                    // Focus returns to an editable text box when the list held it.
                    if (save_has_focus)
                    {
                        if (this.m_editable)
                            if (!this.TextboxPriv.Focused)
                            {
                                TextboxPriv.Focus();
                            }
                    }
                    // The chosen item's text, taken from List when it has items, else from the
                    // supplied box, is written back to the edit box.
                    if (this.m_selected_index != -1)
                    {
                        string text = null;
                        if (this.m_list != null && this.m_list.Count != 0)
                        {
                            text = this.m_list[this.m_selected_index] != null
                                ? this.m_list[this.m_selected_index].ToString()
                                : string.Empty;
                        }
                        else if (this.m_list_box != null && this.m_list_box.Items != null && this.m_list_box.Items.Count != 0)
                        {
                            text = this.m_list_box.Items[this.m_selected_index] != null
                                ? this.m_list_box.Items[this.m_selected_index].ToString()
                                : string.Empty;
                        }

                        // Forced casing is applied with the invariant culture before the text is
                        // assigned.
                        switch (TextboxPriv.CharacterCasing)
                        {
                            case CharacterCasing.Upper:
                                text = text.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case CharacterCasing.Lower:
                                text = text.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }

                        this.Text = text;
                    }
                    // Only a list created by ShowList is disposed and released; a supplied box is
                    // kept.
                    if (this.m_list_box == null && this.m_listControl != null)
                    {
                        if (this.touchFont)
                        {
                            this.touchFont = false;
                            this.m_listControl.Font.Dispose();
                            this.m_listControl.Font = null;
                        }
                        this.m_listControl.Dispose();
                        this.m_listControl = null;
                    }

                    this.TextboxPriv.SelectAll();

                    // The drop-down button returns to its normal state.
                    ButtonPriv.dropDown.State = ElementState.Normal;

                    if (this.popUpXP1 != null)
                    {
                        // Popup helper handlers are detached and its closed notification is
                        // suppressed while the form is closed and disposed.
                        this.popUpXP1.PopupClosed -= new PopupClosedEventHandler(OnDropDownClosed);
                        this.popUpXP1.PopupCancel -= new PopupCancelEventHandler(OnDropDownCancelled);
                        this.popUpXP1.suppressClosedEvent = true;
                    }
                    this.m_form.Close();

                    this.m_form.Dispose();
                    this.m_showed = false;
                    // Records whether the host form holds focus before the message filter and
                    // popup helper are released.
                    Form hostForm = this.FindForm();
                    bool hostFormFocused = hostForm != null && hostForm.ContainsFocus;
                    Application.RemoveMessageFilter(messageFilter);

                    if (this.popUpXP1 != null)
                    {
                        if (this.popUpXP1.suppressClosedEvent)
                        {
                            this.popUpXP1.suppressClosedEvent = false;
                        }
                        this.popUpXP1.ClosePopup();
                        this.popUpXP1 = null;
                    }

                    if (hostFormFocused)
                    {
                        // During CloseUp handlers, deactivation of the host form marks the popup
                        // form's Tag; the handler is detached right after.
                        hostForm.Deactivate += new EventHandler(hostForm_Deactivate);
                    }

                    this.OnCloseUp(EventArgs.Empty);

                    if (hostFormFocused)
                    {
                        hostForm.Deactivate -= new EventHandler(hostForm_Deactivate);
                    }

                    // Any partly typed search is dropped on close.
                    this.m_search_buffer = null;
                }
            }

            // Reached after both an open and a close, but not after the early returns.
            ShowSelectionGripper();
        }

        void OnListBoxMouseDown(object sender, MouseEventArgs e)
        {
            // Marks a press in the list so selection changes during the click do not rewrite the
            // text.
            this.m_isMouseDown = true;
        }


        void hostForm_Deactivate(object sender, EventArgs e)
        {
            // Records the host form's deactivation in the popup form's Tag while CloseUp handlers
            // run.
            if (m_form != null)
                m_form.Tag = true;
        }
        /// <summary>
        /// Releases the unmanaged resources used by the FpCombo and optionally releases the managed resources.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A scaled touch font still owned here is disposed with the control.
                if (this.touchFont)
                {
                    this.touchFont = false;
                    if (this.m_listControl != null && this.m_listControl.Font != null)
                    {
                        this.m_listControl.Font.Dispose();
                        this.m_listControl.Font = null;
                    }
                }
            }
            base.Dispose(disposing);
        }
        private void OnDropDownCancelled(object sender, PopupCancelEventArgs e)
        {
            // Cancelling the popup closes an open list; when nothing is open, the cancellation
            // itself is refused.
            if (this.m_showed)
            {
                this.ShowList(false);
                return;
            }
            e.Cancel = true;
        }
        private void OnDropDownClosed(object sender, PopupClosedEventArgs e)
        {
            // The popup helper reported closing, so an open list is closed the normal way.
            if (this.m_showed)
            {
                this.ShowList(false);
            }
        }
        private void OnListBoxMouseMove(object sender,
            System.Windows.Forms.MouseEventArgs e)
        {
            // The flag makes OnListBoxSelectedIndexChanged ignore the hover selections made here;
            // it is cleared on every exit, including after an exception.
            this.m_MouseChanged = true;
            try
            {
                if (!point.Equals(e.Location))
                {
                    point = e.Location;
                    if (e.Button == System.Windows.Forms.MouseButtons.None)
                    {
                        // With no button held, the row under the pointer is highlighted; a point
                        // below the last row sets -1.
                        this.m_listControl.SelectedIndex = this.m_listControl.IndexFromPoint(e.X, e.Y);
                    }
                    else if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    {
                        // While dragging with the left button, rows are walked from TopIndex until
                        // one's bottom reaches the pointer, the client bottom or the last item.
                        // Example: TopIndex 3 with 13-pixel rows and Y = 30 stops at row 5.
                        int topIndex = this.m_listControl.TopIndex;
                        int maxIndex = this.m_listControl.Items.Count - 1;
                        int controlHeight = m_listControl.ClientSize.Height;
                        Rectangle lastRect = Rectangle.Empty;
                        do
                        {
                            lastRect = this.m_listControl.GetItemRectangle(topIndex);
                            if (e.Y <= lastRect.Bottom || controlHeight <= lastRect.Bottom || topIndex == maxIndex)
                            {
                                this.m_listControl.SelectedIndex = topIndex;
                                break;
                            }
                            topIndex++;
                        } while (topIndex <= maxIndex);
                    }
                }
            }
            catch
            {
                this.m_MouseChanged = false;
            }
            this.m_MouseChanged = false;
        }
        private void OnDropDownActivated(object sender, System.EventArgs e)
        {
            if (this.m_editable && !TextboxPriv.Focused)
            {
                TextboxPriv.Focus();
            }
        }
        private void OnTimerTicked(object sender, System.EventArgs e)
        {
            // The timer fires once: it is stopped on its first tick before refocusing the control
            // and detaching the deactivate handler.
            this.m_dropdown.Stop();
            if (!IsDisposed)
            {
                this.Focus(true);
                this.m_form.Deactivate -= new EventHandler(OnDropDownDeactivated);
                this.Focus(true);
            }
        }
        private void OnDropDownDeactivated(object sender, System.EventArgs e)
        {
            // Runs when no open is in progress or the combo is not editable, and only while
            // highlighting is enabled.
            if (!this.dropDowning || !this.m_editable)
            {
                if (!this.m_disableHighlight)
                {
                    // A 100 ms timer refocuses the combo after the popup form loses activation.
                    this.m_dropdown = new System.Windows.Forms.Timer();
                    this.m_dropdown.Tick += new EventHandler(this.OnTimerTicked);
                    this.m_dropdown.Interval = 100;
                    this.m_dropdown.Start();
                    // An editable combo whose focus moved elsewhere closes its list at once.
                    if (!this.ContainsFocus && this.m_editable)
                        ShowList(false);
                }
            }
        }
        private void OnControlMouseDown(object sender,
            System.Windows.Forms.MouseEventArgs e)
        {
            // Any mouse press on the host closes the list unless the control is disposed.
            if (!this.IsDisposed)
            {
                ShowList(false);
            }
        }
        private void OnControlMove(object sender, System.EventArgs e)
        {
            // Moving the host closes the list so it does not float detached from the combo.
            if (!this.IsDisposed)
            {
                ShowList(false);
            }
        }
        private void OnFormClosing(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
            // The list closes before the host form closes.
            if (!this.IsDisposed)
            {
                ShowList(false);
            }
        }
        private void OnListBoxResize(object sender, System.EventArgs e)
        {
            // Places the popup form; skipped when the form is gone or during ShowList's temporary
            // shrink.
            if (this.m_form != null && !this.m_form.IsDisposed && !this.m_changingSize)
            {
                int height = 0;
                int margin = 2;
                int width = this.m_width;
                Rectangle r = RectangleToScreen(ClientRectangle);
                Rectangle working = Screen.GetWorkingArea(this);
                // width is used only for right alignment, with the same -1 and 0 rules as in
                // ShowList.
                if (width == -1)
                {
                    width = this.ClientRectangle.Width + margin;
                }
                if (width == 0)
                {
                    Graphics g = CreateGraphics();
                    for (int i = 0; i < this.m_listControl.Items.Count; i++)
                    {
                        SizeF size = g.MeasureString(this.m_listControl.Items[i].ToString(), Font);
                        if (size.Width > width)
                        {
                            width = Convert.ToInt32(size.Width);
                        }
                    }
                    if (this.m_listControl.Items.Count > this.m_maxDrop)
                        width += SystemInformation.VerticalScrollBarWidth;
                    g.Dispose();
                }
                // The form is sized to the list plus one pixel.
                height = this.m_listControl.Size.Height + 1;
                int px = 0;
                int py = 0;
                this.m_form.Size = new Size(this.m_listControl.Size.Width + 1, this.m_listControl.Size.Height + 1);
                // The list opens upward when it would pass the working area's bottom and that area
                // is taller than the list. Example: combo at Y 700, height 20, list 140, bottom
                // 800: 860 > 800, so Y = 560.
                if (r.Y + r.Height + height > working.Bottom && working.Bottom > height)
                {
                    py = r.Y - height;
                }
                else
                {
                    py = r.Y + r.Height;
                }

                // Right alignment lines up the right edges. Example: X 100, combo width 120, list
                // width 200, offset 0 gives X 20. Left alignment gives X + offset - 1.
                if (this.m_alignment == ListAlignment.Right)
                {
                    px = r.X - m_offset + (r.Width - width);
                }
                else
                {
                    px = r.X + m_offset - margin / 2;
                }
                this.m_form.Location = new Point(px, py);
            }
        }
        /// <summary>
        /// Raises the LocationChanged event and repositions the drop-down list.
        /// </summary>
        protected override void OnLocationChanged(System.EventArgs e)
        {
            base.OnLocationChanged(e);
            // While an open is in progress, moving the combo also moves the drop-down.
            if (this.dropDowning)
            {
                OnListBoxResize(this, System.EventArgs.Empty);
            }
        }
        private void OnListBoxKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter, Escape and Alt+Up/Down close the list; Enter also submits.
            if (!this.IsDisposed
                && (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape
                || ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && e.Alt)))
            {
                ShowList(false);
                this.Invalidate();
                if (e.KeyCode == Keys.Return)
                    OnItemSubmited(System.EventArgs.Empty); // fire the event
                return;
            }
            // Other keys are replayed as WM_KEYDOWN to this control's WndProc, so paging and
            // arrows move the combo's selection; marking them handled keeps the list box from
            // moving on its own.
            Message m = new Message();
            m.Msg = 0x0100;
            m.WParam = new IntPtr((int)e.KeyCode);
            m.LParam = IntPtr.Zero;
            WndProc(ref m);
            e.Handled = true;
        }
        private void OnListBoxKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            e.Handled = true;
            // Tab closes the list, focuses the combo with ControlType briefly ReadOnly and then
            // ButtonEdit, and sends Tab on so focus moves to the next control.
            if (e.KeyCode == Keys.Tab)
            {
                ShowList(false);
                this.ControlType = ControlType.ReadOnly;
                Focus(true);
                this.ControlType = ControlType.ButtonEdit;
                SendKeys.SendWait("{TAB}");
            }
        }
        private void OnListBoxKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Characters typed in the list are replayed as WM_CHAR to this control, so auto-search
            // and Enter work from the list.
            Message m = new Message();
            m.Msg = 0x0102;
            m.WParam = new IntPtr(e.KeyChar);
            m.LParam = IntPtr.Zero;
            WndProc(ref m);
            e.Handled = true;
        }
        /// <summary>
        /// The performer of the OnMouseDown event.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A left click outside the button toggles the list unless it lands on the text box of
            // an open list; m_mouseDown stops the edit box's mouse-up from toggling again.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && !IsPointOverButton(PointToScreen(e.Location)))
            {
                if (!IsOverTextbox(PointToScreen(e.Location)) || !this.m_showed)
                {
                    DropdownAction(false);
                    m_mouseDown = true;
                }
            }
            // While open, a click keeps the popup in front and gives focus back to an editable
            // text box with its selection restored.
            if (this.m_showed && this.m_form != null)
            {
                int start = SelectionStart;
                int length = SelectionLength;
                this.m_form.BringToFront();
                if (this.m_editable)
                {
                    if (!TextboxPriv.Focused)
                    {
                        TextboxPriv.Focus();
                    }
                    SelectionStart = start;
                    SelectionLength = length;
                }
            }
            // Clicks on a non-editable combo turn highlighting on.
            if (!this.m_editable)
            {
                this.m_disableHighlight = false;
            }
        }
        private void OnListBoxMouseUp(object sender,
            System.Windows.Forms.MouseEventArgs e)
        {
            this.m_isMouseDown = false;
            if (!this.IsDisposed)
            {
                // Editable combos copy the clicked item's text; non-editable ones get it when the
                // close path writes the selected item back.
                if (m_selected_index != -1 && this.m_editable)
                {
                    this.Text = ((System.Windows.Forms.ListBox)sender).Items[this.m_selected_index].ToString();
                }
                try
                {
                    // Closing and submitting may dispose the control; that exception is ignored
                    // and the disposed check below returns.
                    ShowList(false);
                    OnItemSubmited(System.EventArgs.Empty); // fire the event
                }
                catch (System.ObjectDisposedException)
                {
                }
                //in certain cases like popup window, do nothing here
                if (this.IsDisposed)
                {
                    return;
                }

                // Focus goes to the editable text box, or to the control itself with the same
                // ReadOnly-then-ButtonEdit switch used for Tab.
                if (this.m_editable)
                {
                    if (!this.TextboxPriv.Focused)
                    {
                        this.TextboxPriv.Focus();
                    }
                }
                else
                {
                    this.ControlType = ControlType.ReadOnly;
                    Focus(true);
                    this.ControlType = ControlType.ButtonEdit;
                }
                this.Invalidate();
            }
        }
        private void OnListBoxSelectedIndexChanged(object sender,
            System.EventArgs e)
        {
            // Ignored after disposal and during hover; otherwise the list's index becomes the
            // combo's selection.
            if (!this.IsDisposed && !m_MouseChanged)
            {
                this.m_selected_index = ((System.Windows.Forms.ListBox)sender).SelectedIndex;
                // The change events are raised here only while the list is open; while closed the
                // selection code raises them.
                if (m_showed)
                {
                    OnSelectedValueChanged(System.EventArgs.Empty);
                    OnSelectedIndexChanged(System.EventArgs.Empty);
                }
                if (this.m_selected_index != -1 && !this.m_editable)
                {
                    System.Windows.Forms.ListBox oo = (System.Windows.Forms.ListBox)sender;
                    // A non-editable combo copies the item's text unless a mouse button is held in
                    // the list; empty item text clears the box.
                    if (oo != null && !oo.IsDisposed && oo.Items.Count > this.m_selected_index && !this.m_isMouseDown)
                    {
                        string text = oo.Items[this.m_selected_index].ToString();
                        if (text.Length != 0)
                        {
                            this.Text = text;
                        }
                        else
                        {
                            this.ClearAll();
                        }
                    }
                }
                this.Invalidate();
            }
        }
        /// <summary>
        /// Use the subproperty Proprietor to simulate the on/off of its state.	
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override void ToggleState()
        {
        }
        /// <summary>
        /// Gets the dropped list. Used for Rendering only.
        /// </summary>
        public ListBox GetDroppedList()
        {
            return this.m_listControl;
        }
        private void DrawListBoxE(object sender, DrawItemEventArgs e)
        {
            // Owner-draw callback that renders each row with DrawListBoxItem.
            DrawListBoxItem((System.Windows.Forms.ListBox)sender, e);
        }
        /// <summary>
        /// Draws the items when ImageList is used.
        /// </summary>
        /// <param name="ctlListBox">Instance of a fpList.</param>
        /// <param name="e">Instance containing the event data.</param>
        public void DrawListBoxItem(System.Windows.Forms.ListBox ctlListBox, DrawItemEventArgs e)
        {
            e.DrawBackground();
            Brush itemBackground;
            Brush itemForeground;
            Font itemFont;

            string itemText = ctlListBox.Items[e.Index].ToString();
            // Selected rows use the system highlight with white text; others are white with black
            // text.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                itemBackground = new SolidBrush(System.Drawing.SystemColors.Highlight);
                itemForeground = new SolidBrush(System.Drawing.Color.White);
            }
            else
            {
                itemBackground = new SolidBrush(System.Drawing.Color.White);
                itemForeground = new SolidBrush(System.Drawing.Color.Black);
            }
            itemFont = ctlListBox.Font;

            // Background
            e.Graphics.FillRectangle(itemBackground, e.Bounds);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            // ImageList Image
            if (e.Index < this.m_image_list.Images.Count)
            {
                // Rows with an image get text shifted right by the image width plus 5, and the
                // image is drawn at X 1; rows beyond the image count get text at X plus 5.
                e.Graphics.DrawString(
                    itemText,
                    itemFont,
                    itemForeground,
                    new RectangleF(e.Bounds.X + 5 + this.m_image_list.Images[e.Index].Width,
                    e.Bounds.Y,
                    (float)Math.Ceiling(e.Graphics.MeasureString(itemText, itemFont).Width),
                    e.Bounds.Height), format);
                e.Graphics.DrawImage(this.m_image_list.Images[e.Index], 1, e.Bounds.Top + 1);
            }
            else
            {
                e.Graphics.DrawString(
                    itemText,
                    itemFont,
                    itemForeground,
                    new RectangleF(e.Bounds.X + 5,
                    e.Bounds.Y,
                    (float)Math.Ceiling(e.Graphics.MeasureString(itemText, itemFont).Width),
                    e.Bounds.Height), format);
            }
            // The focus rectangle is drawn, then the format and brushes are disposed; the font
            // belongs to the list and is not disposed.
            e.DrawFocusRectangle();
            format.Dispose();
            itemBackground.Dispose();
            itemForeground.Dispose();
        }
        /// <summary>
        /// Gets a value indicating whether a character may be processed as a mnemonic by the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override bool ProcessDialogChar(char charCode)
        {
            // Mnemonics are processed only while Alt (Keys.Alt is 262144) is held.
            return ((int)ModifierKeys & (int)Keys.Alt) == 262144
                && base.ProcessDialogChar(charCode);
        }

        // messagefilter closing the drop-down on system key up of Tab
        internal class ComboMessageFilter : System.Windows.Forms.IMessageFilter
        {
            public FpCombo m_parent;
            /// <summary>
            /// Keeps the combo whose list it closes.
            /// </summary>
            public ComboMessageFilter(FpCombo parent)
            {
                this.m_parent = parent;
            }
            public bool PreFilterMessage(ref System.Windows.Forms.Message m)
            {
                // A system key-up (0x0105) of Tab closes the list. Returning false lets every
                // message continue to its target.
                if (m.Msg == 0x0105)// WM_SYSKEYUP
                {
                    int value = m.WParam.ToInt32();
                    if (value == (int)System.Windows.Forms.Keys.Tab)
                    {
                        this.m_parent.ShowList(false);
                    }
                }
                return false;
            }
        }
    }
}
