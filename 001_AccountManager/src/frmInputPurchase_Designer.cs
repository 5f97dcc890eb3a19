/*
 * Exposes each control of the purchase-entry form as a property over a private backing field, so
 * the rest of the partial class reaches labels, panels, combo boxes, number and date editors,
 * buttons and two grids through one access path. Most setters only swap the stored reference.
 * Setters for controls with event handlers also move those handlers off the old control and onto
 * the new one, keeping the events wired to this form whenever a control is assigned. The backing
 * fields are the only state here. Each handler is attached only when a non-null control is stored.
 */
namespace AccountManager
{
    using System;
    using System.Runtime.CompilerServices;
    using FarPoint.Win.Spread;
    using GrapeCity.Win.Buttons;
    using GrapeCity.Win.Editors;
    using System.Windows.Forms;

    public partial class frmInputPurchase : BaseForm
    {
        /// <summary>
        /// The getter reads the backing field without locking. Only the setter carries the
        /// Synchronized attribute, so reads can run while another thread is inside a setter.
        /// </summary>
        internal virtual System.Windows.Forms.Label lblTitleDate
        {
            get
            {
                return this._lblTitleDate;
            }
            // Synchronized on an instance member locks on this form object for the whole setter.
            // All setters here share that lock, so two assignments to any of these properties on
            // the same form run one after the other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleDate = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlHeader
        {
            get
            {
                return this._pnlHeader;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pnlHeader = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleShop
        {
            get
            {
                return this._lblTitleShop;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleShop = value;
            }
        }

        /// <summary>
        /// Unlike the other combo boxes here, this one has two handlers, one for
        /// SelectedIndexChanged and one for Leave. Both move together to any newly assigned
        /// control.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboShop
        {
            get
            {
                return this._cboShop;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A new delegate is built on every call. It can still remove the earlier
                // subscription because two EventHandler delegates with the same target object and
                // method compare equal. Here that means this form and
                // cboShop_SelectedIndexChanged.
                EventHandler handler = new EventHandler(this.cboShop_SelectedIndexChanged);
                EventHandler handler2 = new EventHandler(this.cboShop_Leave);
                // The null check covers the first assignment, when nothing is stored yet. If the
                // existing control is simply replaced, the old one stops raising events into this
                // form, so a discarded control cannot fire cboShop_Leave later.
                if (this._cboShop != null)
                {
                    this._cboShop.SelectedIndexChanged -= handler;
                    this._cboShop.Leave -= handler2;
                }
                // The field is written between the detach and the attach. If the same control is
                // assigned twice, its handlers are first removed and then added once, so it never
                // ends up with two subscriptions.
                this._cboShop = value;
                // Assigning null leaves both events detached and the field null. Any later read of
                // cboShop then returns null until a control is assigned again.
                if (this._cboShop != null)
                {
                    this._cboShop.SelectedIndexChanged += handler;
                    this._cboShop.Leave += handler2;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton1
        {
            get
            {
                return this._DropDownButton1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton1 = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.GcDate dtDate
        {
            get
            {
                return this._dtDate;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._dtDate = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton2
        {
            get
            {
                return this._DropDownButton2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton2 = value;
            }
        }

        /// <summary>
        /// The grid's type name is used as it stands. Its setter moves only the SelectionChanged
        /// handler. No other grid event is wired through this property.
        /// </summary>
        internal virtual FarPoint.Win.Spread.RalraNo sprDetail
        {
            get
            {
                return this._sprDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // SelectionChangedEventHandler is the grid library's own delegate type, not
                // EventHandler. The method it wraps therefore has to match that signature, and
                // removal depends on the same equality of target and method.
                FarPoint.Win.Spread.SelectionChangedEventHandler handler = new FarPoint.Win.Spread.SelectionChangedEventHandler(this.sprDetail_SelectionChanged);
                // The handler is detached from the old grid first. Swapping in another grid
                // therefore leaves the discarded one unable to call sprDetail_SelectionChanged.
                if (this._sprDetail != null)
                {
                    this._sprDetail.SelectionChanged -= handler;
                }
                this._sprDetail = value;
                if (this._sprDetail != null)
                {
                    this._sprDetail.SelectionChanged += handler;
                }
            }
        }

        /// <summary>
        /// The sheet is held separately from sprDetail. Nothing in this setter checks that the
        /// sheet stored here belongs to the grid stored in sprDetail, so callers have to assign the
        /// matching pair.
        /// </summary>
        internal virtual FarPoint.Win.Spread.SheetView sprDetail_Sheet1
        {
            get
            {
                return this._sprDetail_Sheet1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._sprDetail_Sheet1 = value;
            }
        }

        /// <summary>
        /// All four buttons with handlers in this file (add and clear detail, add and clear
        /// payment, plus delete detail) follow one pattern. Click is removed from the old button
        /// and added to the new one.
        /// </summary>
        internal virtual GrapeCity.Win.Buttons.GcButton btnAddDetail
        {
            get
            {
                return this._btnAddDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Only btnAddDetail_Click is bound to this button. Swapping the button in means
                // the new button triggers that same handler on this form.
                EventHandler handler = new EventHandler(this.btnAddDetail_Click);
                if (this._btnAddDetail != null)
                {
                    this._btnAddDetail.Click -= handler;
                }
                this._btnAddDetail = value;
                if (this._btnAddDetail != null)
                {
                    this._btnAddDetail.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleHinmei
        {
            get
            {
                return this._lblTitleHinmei;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleHinmei = value;
            }
        }

        /// <summary>
        /// The same Click handoff applies here with btnClearDetail_Click. Assigning null removes
        /// the handler and leaves the button unbound.
        /// </summary>
        internal virtual GrapeCity.Win.Buttons.GcButton btnClearDetail
        {
            get
            {
                return this._btnClearDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.btnClearDetail_Click);
                if (this._btnClearDetail != null)
                {
                    this._btnClearDetail.Click -= handler;
                }
                this._btnClearDetail = value;
                if (this._btnClearDetail != null)
                {
                    this._btnClearDetail.Click += handler;
                }
            }
        }

        /// <summary>
        /// numUnitPrice, numAmount and numQuantity all share one Leave handler, num_Leave. Leaving
        /// any of the three runs the same method, and it receives the control that raised the event
        /// as its sender.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcNumber numUnitPrice
        {
            get
            {
                return this._numUnitPrice;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The delegate here equals the ones built in the numAmount and numQuantity
                // setters, since they share target and method. The -= on this control still only
                // touches this control's own Leave event, so the other two keep their
                // subscriptions.
                EventHandler handler = new EventHandler(this.num_Leave);
                if (this._numUnitPrice != null)
                {
                    this._numUnitPrice.Leave -= handler;
                }
                this._numUnitPrice = value;
                if (this._numUnitPrice != null)
                {
                    this._numUnitPrice.Leave += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleUnitPrice
        {
            get
            {
                return this._lblTitleUnitPrice;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleUnitPrice = value;
            }
        }

        /// <summary>
        /// Reassigning this editor moves only its own num_Leave subscription. The unit-price and
        /// quantity editors stay as they were.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcNumber numAmount
        {
            get
            {
                return this._numAmount;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.num_Leave);
                if (this._numAmount != null)
                {
                    this._numAmount.Leave -= handler;
                }
                this._numAmount = value;
                if (this._numAmount != null)
                {
                    this._numAmount.Leave += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleAmount
        {
            get
            {
                return this._lblTitleAmount;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleAmount = value;
            }
        }

        /// <summary>
        /// This is the third editor bound to num_Leave. Assigning null here stops quantity edits
        /// from reaching that handler, while the other two editors still trigger it.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcNumber numQuantity
        {
            get
            {
                return this._numQuantity;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.num_Leave);
                if (this._numQuantity != null)
                {
                    this._numQuantity.Leave -= handler;
                }
                this._numQuantity = value;
                if (this._numQuantity != null)
                {
                    this._numQuantity.Leave += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleQuantity
        {
            get
            {
                return this._lblTitleQuantity;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleQuantity = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlDetail
        {
            get
            {
                return this._pnlDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pnlDetail = value;
            }
        }

        /// <summary>
        /// Unlike the three editors above, numAmountPayment gets no Leave handler from this setter.
        /// Assigning it only changes the stored reference.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcNumber numAmountPayment
        {
            get
            {
                return this._numAmountPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._numAmountPayment = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleAmountPayment
        {
            get
            {
                return this._lblTitleAmountPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleAmountPayment = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleTax
        {
            get
            {
                return this._lblTitleTax;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleTax = value;
            }
        }

        /// <summary>
        /// The tax combo box wires only SelectedIndexChanged to cboTax_SelectedIndexChanged.
        /// Leaving the control triggers nothing through this property.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboTax
        {
            get
            {
                return this._cboTax;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.cboTax_SelectedIndexChanged);
                if (this._cboTax != null)
                {
                    this._cboTax.SelectedIndexChanged -= handler;
                }
                this._cboTax = value;
                if (this._cboTax != null)
                {
                    this._cboTax.SelectedIndexChanged += handler;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton4
        {
            get
            {
                return this._DropDownButton4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton4 = value;
            }
        }

        /// <summary>
        /// The handoff works like cboTax, with cboPaymentMethod_SelectedIndexChanged as the
        /// handler. The old control is detached first, so a replaced combo box stops calling it.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentMethod
        {
            get
            {
                return this._cboPaymentMethod;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.cboPaymentMethod_SelectedIndexChanged);
                if (this._cboPaymentMethod != null)
                {
                    this._cboPaymentMethod.SelectedIndexChanged -= handler;
                }
                this._cboPaymentMethod = value;
                if (this._cboPaymentMethod != null)
                {
                    this._cboPaymentMethod.SelectedIndexChanged += handler;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton5
        {
            get
            {
                return this._DropDownButton5;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton5 = value;
            }
        }

        /// <summary>
        /// The setter for cboPaymentDetail wires no events. Its value changes raise nothing in this
        /// form through this property.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentDetail
        {
            get
            {
                return this._cboPaymentDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._cboPaymentDetail = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton6
        {
            get
            {
                return this._DropDownButton6;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton6 = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitlePaymentMethod
        {
            get
            {
                return this._lblTitlePaymentMethod;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitlePaymentMethod = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitle01
        {
            get
            {
                return this._lblTitle01;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitle01 = value;
            }
        }

        /// <summary>
        /// cboShopDetail is a plain reference swap, unlike cboShop, which carries both
        /// SelectedIndexChanged and Leave handlers.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboShopDetail
        {
            get
            {
                return this._cboShopDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._cboShopDetail = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton9
        {
            get
            {
                return this._DropDownButton9;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton9 = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitlePointRemarks
        {
            get
            {
                return this._lblTitlePointRemarks;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitlePointRemarks = value;
            }
        }

        /// <summary>
        /// numTaxIn wires no Leave handler, in contrast with the quantity, unit-price and amount
        /// editors. Assigning it only stores the reference.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcNumber numTaxIn
        {
            get
            {
                return this._numTaxIn;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._numTaxIn = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleTaxIn
        {
            get
            {
                return this._lblTitleTaxIn;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleTaxIn = value;
            }
        }

        /// <summary>
        /// Click is bound to btnAddPayment_Click with the same remove-then-add order. Reassigning
        /// the same button therefore keeps exactly one subscription.
        /// </summary>
        internal virtual GrapeCity.Win.Buttons.GcButton btnAddPayment
        {
            get
            {
                return this._btnAddPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.btnAddPayment_Click);
                if (this._btnAddPayment != null)
                {
                    this._btnAddPayment.Click -= handler;
                }
                this._btnAddPayment = value;
                if (this._btnAddPayment != null)
                {
                    this._btnAddPayment.Click += handler;
                }
            }
        }

        /// <summary>
        /// The payment grid mirrors sprDetail. Only SelectionChanged is moved between controls,
        /// here to sprPayment_SelectionChanged.
        /// </summary>
        internal virtual FarPoint.Win.Spread.RalraNo sprPayment
        {
            get
            {
                return this._sprPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // This delegate has the grid library's SelectionChangedEventHandler type. The -=
                // before reassignment works because a delegate with the same target and method
                // equals the one added earlier.
                FarPoint.Win.Spread.SelectionChangedEventHandler handler = new FarPoint.Win.Spread.SelectionChangedEventHandler(this.sprPayment_SelectionChanged);
                if (this._sprPayment != null)
                {
                    this._sprPayment.SelectionChanged -= handler;
                }
                this._sprPayment = value;
                if (this._sprPayment != null)
                {
                    this._sprPayment.SelectionChanged += handler;
                }
            }
        }

        /// <summary>
        /// This stores the payment sheet apart from sprPayment. The pairing between the two is not
        /// enforced here, as with the detail sheet.
        /// </summary>
        internal virtual FarPoint.Win.Spread.SheetView sprPayment_Sheet1
        {
            get
            {
                return this._sprPayment_Sheet1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._sprPayment_Sheet1 = value;
            }
        }

        /// <summary>
        /// Click is wired to btnClearPayment_Click. Assigning null detaches it and leaves the field
        /// null.
        /// </summary>
        internal virtual GrapeCity.Win.Buttons.GcButton btnClearPayment
        {
            get
            {
                return this._btnClearPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.btnClearPayment_Click);
                if (this._btnClearPayment != null)
                {
                    this._btnClearPayment.Click -= handler;
                }
                this._btnClearPayment = value;
                if (this._btnClearPayment != null)
                {
                    this._btnClearPayment.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleSumDetail
        {
            get
            {
                return this._lblTitleSumDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleSumDetail = value;
            }
        }

        /// <summary>
        /// lblSumDetail and lblSumPayment are plain label references. This file neither writes nor
        /// computes their text.
        /// </summary>
        internal virtual System.Windows.Forms.Label lblSumDetail
        {
            get
            {
                return this._lblSumDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblSumDetail = value;
            }
        }

        /// <summary>
        /// This setter is a plain swap with no events. Whatever shows the payment sum has to set
        /// the text through this property after a label is assigned.
        /// </summary>
        internal virtual System.Windows.Forms.Label lblSumPayment
        {
            get
            {
                return this._lblSumPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblSumPayment = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleSumPayment
        {
            get
            {
                return this._lblTitleSumPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleSumPayment = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleDetailRemarks
        {
            get
            {
                return this._lblTitleDetailRemarks;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleDetailRemarks = value;
            }
        }

        /// <summary>
        /// The detail remarks box has no handlers attached here. Typing in it raises nothing in
        /// this form through this property.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcTextBox txtDetailRemarks
        {
            get
            {
                return this._txtDetailRemarks;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtDetailRemarks = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.GcTextBox txtPaymentRemarks
        {
            get
            {
                return this._txtPaymentRemarks;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._txtPaymentRemarks = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitlePaymentRemarks
        {
            get
            {
                return this._lblTitlePaymentRemarks;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitlePaymentRemarks = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitle02
        {
            get
            {
                return this._lblTitle02;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitle02 = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitle03
        {
            get
            {
                return this._lblTitle03;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitle03 = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlPayment
        {
            get
            {
                return this._pnlPayment;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pnlPayment = value;
            }
        }

        /// <summary>
        /// cboDaiBunrui wires SelectedIndexChanged to cboDaiBunrui_SelectedIndexChanged. It is one
        /// of three classification combo boxes, and the only wired ones are this and cboChuBunrui.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboDaiBunrui
        {
            get
            {
                return this._cboDaiBunrui;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.cboDaiBunrui_SelectedIndexChanged);
                if (this._cboDaiBunrui != null)
                {
                    this._cboDaiBunrui.SelectedIndexChanged -= handler;
                }
                this._cboDaiBunrui = value;
                if (this._cboDaiBunrui != null)
                {
                    this._cboDaiBunrui.SelectedIndexChanged += handler;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton7
        {
            get
            {
                return this._DropDownButton7;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton7 = value;
            }
        }

        /// <summary>
        /// cboChuBunrui gets its own SelectedIndexChanged handler, moved to any new control the
        /// same way.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboChuBunrui
        {
            get
            {
                return this._cboChuBunrui;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.cboChuBunrui_SelectedIndexChanged);
                if (this._cboChuBunrui != null)
                {
                    this._cboChuBunrui.SelectedIndexChanged -= handler;
                }
                this._cboChuBunrui = value;
                if (this._cboChuBunrui != null)
                {
                    this._cboChuBunrui.SelectedIndexChanged += handler;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton8
        {
            get
            {
                return this._DropDownButton8;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton8 = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleBunrui
        {
            get
            {
                return this._lblTitleBunrui;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitleBunrui = value;
            }
        }

        /// <summary>
        /// Click is bound to btnDeleteDetail_Click. The old button loses the handler before the new
        /// one gains it.
        /// </summary>
        internal virtual GrapeCity.Win.Buttons.GcButton btnDeleteDetail
        {
            get
            {
                return this._btnDeleteDetail;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(this.btnDeleteDetail_Click);
                if (this._btnDeleteDetail != null)
                {
                    this._btnDeleteDetail.Click -= handler;
                }
                this._btnDeleteDetail = value;
                if (this._btnDeleteDetail != null)
                {
                    this._btnDeleteDetail.Click += handler;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitle04
        {
            get
            {
                return this._lblTitle04;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblTitle04 = value;
            }
        }

        /// <summary>
        /// cboShoBunrui, the third classification combo box, wires no events. Its selection changes
        /// reach nothing in this form through this property, unlike cboDaiBunrui and cboChuBunrui.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.GcComboBox cboShoBunrui
        {
            get
            {
                return this._cboShoBunrui;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._cboShoBunrui = value;
            }
        }

        /// <summary>
        /// This is a plain reference swap with no handlers, like the other DropDownButton
        /// properties in this file.
        /// </summary>
        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton11
        {
            get
            {
                return this._DropDownButton11;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._DropDownButton11 = value;
            }
        }
    }
}
