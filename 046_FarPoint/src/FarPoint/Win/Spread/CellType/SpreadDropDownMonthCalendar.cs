/*
 * A month calendar that serves as the drop-down date picker for a spreadsheet cell editor. The
 * editor pushes a value in with SetValue and reads it back with GetValue. User picks go through
 * OnDateChanged, which raises ValueChanged and marks the control dirty. Escape, Enter, a click on
 * a date or the today link, the host form being hidden, or removal from its parent all raise
 * CloseUp, which tells the owner to close the popup. The date format info sets the first day of
 * the week, the display text, and a Japanese-calendar lower bound, and it is kept through both XML
 * and binary serialization.
 */
namespace FarPoint.Win.Spread.CellType {
    [System.Serializable]
    [System.ComponentModel.ToolboxItemAttribute(false)]
    [System.ComponentModel.Design.Serialization.DesignerSerializerAttribute("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, " +
        "PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.TypeConverterAttribute(typeof(global::SpreadDropDownMonthCalendarTypeConverter))]
    public class SpreadDropDownMonthCalendar : System.Windows.Forms.MonthCalendar, ISubEditor, System.ICloneable, ISerializeSupport, System.Runtime.Serialization.ISerializable {
        // Fields
        private System.DateTime dateDefault;
        /// <summary>
        /// True only while SetValue assigns SelectionStart, so OnDateChanged ignores the change the
        /// control makes itself and does not report it as a user edit.
        /// </summary>
        private bool settingValue;
        /// <summary>
        /// Set when Enter or a date click has already raised CloseUp, so removal from the parent
        /// does not raise it a second time.
        /// </summary>
        private bool closedByUser;
        /// <summary>
        /// The form found when the control was last given a parent; its VisibleChanged event is
        /// watched so that hiding the form closes the popup.
        /// </summary>
        private System.Windows.Forms.Form parentForm;
        /// <summary>
        /// Becomes true on the first accepted user date change and goes back to false only when
        /// SetValue receives null or an empty value.
        /// </summary>
        private bool isDirty;
        /// <summary>
        /// The date last accepted from the user or from SetValue; GetValue returns it, and
        /// OnDateChanged compares against it to drop repeat notifications.
        /// </summary>
        private System.DateTime currentValue = System.DateTime.Now;
        private System.Globalization.DateTimeFormatInfo dateTimeInfo = new System.Globalization.DateTimeFormatInfo();

        // Events
        public event System.EventHandler ValueChanged;

        /// <summary>
        /// Raised to ask the owner to close the popup; it carries no date, so listeners read
        /// GetValue.
        /// </summary>
        public event System.EventHandler CloseUp;

        // Methods
        public SpreadDropDownMonthCalendar()
            : this(new System.Globalization.DateTimeFormatInfo(), System.DateTime.Now) {
        }
        /// <summary>
        /// Keeps the VisibleChanged subscription on the current host form; on losing its parent it
        /// raises CloseUp unless the user already closed it, then resets that flag for the next
        /// showing.
        /// </summary>
        protected override void OnParentChanged(System.EventArgs e) {
            base.OnParentChanged(e);
            if ((base.Parent != null)) {
                System.Windows.Forms.Form form = base.FindForm();
                if ((form != this.parentForm) || (this.parentForm != null)) {
                    if ((this.parentForm != null)) {
                        this.parentForm.VisibleChanged -= new System.EventHandler(OnFormVisiblChanged);
                    }
                    form.VisibleChanged += new System.EventHandler(OnFormVisiblChanged);
                }
                // Stored even when unchanged, so the later unsubscribes in OnKeyDown, OnMouseUp
                // and on removal target this form.
                this.parentForm = form;
            }
            else {
                if ((this.parentForm != null)) {
                    if (!this.closedByUser) {
                        this.OnCloseUp();
                    }
                    this.closedByUser = false;
                    this.parentForm.VisibleChanged -= new System.EventHandler(OnFormVisiblChanged);
                }
            }
        }

        /// <summary>
        /// Fires CloseUp as soon as the hosting form becomes hidden while the calendar still has a
        /// parent.
        /// </summary>
        private void OnFormVisiblChanged(object sender, System.EventArgs e) {
            if ((base.Parent != null)) {
                System.Windows.Forms.Form form = base.FindForm();
                if (!form.Visible) {
                    this.OnCloseUp();
                }
            }
        }

        private void OnCloseUp() {
            if ((this.CloseUp != null)) {
                this.CloseUp(this, System.EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Maps the .NET DayOfWeek from the format info onto the WinForms Day enum, which has its
        /// own values; anything outside the seven named days falls back to Sunday.
        /// </summary>
        public SpreadDropDownMonthCalendar(System.Globalization.DateTimeFormatInfo info, System.DateTime dateDefault) {
            switch (info.FirstDayOfWeek) {
                case (System.DayOfWeek.Monday): {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Monday;
                    break;
                }
                case (System.DayOfWeek.Tuesday): {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Tuesday;
                    break;
                }
                case (System.DayOfWeek.Wednesday): {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Wednesday;
                    break;
                }
                case (System.DayOfWeek.Thursday): {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Thursday;
                    break;
                }
                case (System.DayOfWeek.Friday): {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Friday;
                    break;
                }
                case (System.DayOfWeek.Saturday): {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Saturday;
                    break;
                }
                case (System.DayOfWeek.Sunday): {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Sunday;
                    break;
                }
                default: {
                    base.FirstDayOfWeek = System.Windows.Forms.Day.Sunday;
                    break;
                }
            }
            // initializes DateDefault - it will be use for default
            // date.
            this.dateDefault = dateDefault;
            // One selectable day, so the range's Start is the single chosen date.
            base.MaxSelectionCount = 1;
            this.dateTimeInfo = info;
            // Moves MinDate only when the Japanese calendar is used; other calendars keep the
            // control's own MinDate.
            if (this.dateTimeInfo.Calendar is System.Globalization.JapaneseCalendar) {
                base.MinDate = new System.DateTime(1868, 9, 8);
            }
        }


        public System.DateTime DateDefault {
            get {
                return this.dateDefault;
            }
            set {
                this.dateDefault = value;
            }
        }

        /// <summary>
        /// Setting this reapplies the first day of the week and the Japanese-calendar MinDate, the
        /// same way the constructor does.
        /// </summary>
        public System.Globalization.DateTimeFormatInfo DateTimeInfo {
            get {
                return this.dateTimeInfo;
            }
            set {
                this.dateTimeInfo = value;
                switch (this.dateTimeInfo.FirstDayOfWeek) {
                    case (System.DayOfWeek.Monday): {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Monday;
                        break;
                    }
                    case (System.DayOfWeek.Tuesday): {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Tuesday;
                        break;
                    }
                    case (System.DayOfWeek.Wednesday): {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Wednesday;
                        break;
                    }
                    case (System.DayOfWeek.Thursday): {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Thursday;
                        break;
                    }
                    case (System.DayOfWeek.Friday): {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Friday;
                        break;
                    }
                    case (System.DayOfWeek.Saturday): {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Saturday;
                        break;
                    }
                    case (System.DayOfWeek.Sunday): {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Sunday;
                        break;
                    }
                    default: {
                        base.FirstDayOfWeek = System.Windows.Forms.Day.Sunday;
                        break;
                    }
                }
                if (this.dateTimeInfo.Calendar is System.Globalization.JapaneseCalendar) {
                    base.MinDate = new System.DateTime(1868, 9, 8);
                }
            }
        }
        
        /// <summary>
        /// DateDefault is written with the invariant culture so that Deserialize, which also parses
        /// it with the invariant culture, reads it back the same on any machine.
        /// </summary>
        public virtual bool Serialize(System.Xml.XmlTextWriter w) {
            Serializer.SerializeObject(this.dateTimeInfo, "DateTimeFormatInfo", w);
            w.WriteElementString("DateDefault", this.dateDefault.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;
        }
        
        /// <summary>
        /// Reads forward until the DateDefault end tag or the end of input; an empty element leaves
        /// both values as they are.
        /// </summary>
        public virtual bool Deserialize(System.Xml.XmlNodeReader r) {
            // True means read the next node before inspecting it; it is cleared after the nested
            // format-info deserialization, which leaves the reader on the following node already.
            bool flag = true;
            // Set once a DateDefault element has been seen, so only its text is parsed as the
            // default date.
            bool flag2 = false;
            if (r.IsEmptyElement) {
                return true;
            }
            while (true) {
                if (flag) {
                    if (!r.Read()) {
                        return true;
                    }
                }
                else {
                    flag = true;
                }
                switch (r.NodeType) {
                    case (System.Xml.XmlNodeType.Element): {
                        if (r.Name.Equals("DateTimeFormatInfo")) {
                            // Goes through the property rather than the field so the first day of
                            // week and MinDate follow the restored culture.
                            this.DateTimeInfo = ((System.Globalization.DateTimeFormatInfo)(Serializer.CreateObjectInstanceAndDeserialize(r, typeof(System.Globalization.DateTimeFormatInfo))));
                            flag = false;
                        }
                        else {
                            if (r.Name.Equals("DateDefault")) {
                                flag2 = true;
                            }
                        }
                        
                        break;
                    }
                    case (System.Xml.XmlNodeType.Text): {
                        if (flag2) {
                            this.DateDefault = System.DateTime.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        
                        break;
                    }
                    case (System.Xml.XmlNodeType.EndElement): {
                        if ((flag2 && r.Name.Equals("DateDefault"))) {
                            return true;
                        }
                        
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies only the format info (the same instance, not a copy) and the default date; the
        /// current value and dirty state start fresh.
        /// </summary>
        public virtual object Clone() {
            return new SpreadDropDownMonthCalendar(this.dateTimeInfo, this.dateDefault);
        }
        
        /// <summary>
        /// Escape closes without reporting a value; Enter raises ValueChanged first and then
        /// closes. Both stop watching the host form first, and if that form is already hidden no
        /// CloseUp is raised here.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e) {
            base.OnKeyDown(e);
            switch (e.KeyCode) {
                case (System.Windows.Forms.Keys.Escape): {
                    if ((this.parentForm != null)) {
                        this.parentForm.VisibleChanged -= new System.EventHandler(this.OnFormVisiblChanged);
                        if (!this.parentForm.Visible) {
                            break;
                        }
                    }

                    this.OnCloseUp();
                    break;
                }
                case (System.Windows.Forms.Keys.Return): {
                    if ((this.ValueChanged != null)) {
                        this.ValueChanged(this, System.EventArgs.Empty);
                    }
                    if ((this.parentForm != null)) {
                        this.parentForm.VisibleChanged -= new System.EventHandler(this.OnFormVisiblChanged);
                        if (!this.parentForm.Visible) {
                            break;
                        }
                    }

                    // Marks the close as done so the later removal from the parent does not raise
                    // CloseUp again.
                    this.closedByUser = true;
                    this.OnCloseUp();
                    break;
                }
            }
        }

        /// <summary>
        /// Only a release over a day cell or the today link closes the popup; clicks on the month
        /// arrows or the title keep it open for more navigation.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseUp(e);
            if (((this.HitTest(e.X, e.Y).HitArea == System.Windows.Forms.MonthCalendar.HitArea.Date)
                        || (this.HitTest(e.X, e.Y).HitArea == System.Windows.Forms.MonthCalendar.HitArea.TodayLink))) {
                if ((this.parentForm != null)) {
                    this.parentForm.VisibleChanged -= new System.EventHandler(this.OnFormVisiblChanged);
                    if (!this.parentForm.Visible) {
                        return;
                    }
                }

                this.closedByUser = true;
                this.OnCloseUp();
            }
        }
        
        internal bool IsDirty {
            get {
                return this.isDirty;
            }
        }
        
        /// <summary>
        /// Reports only user-driven changes: it ignores calls during SetValue, repeats of the
        /// current value, and any date outside MinDate..MaxDate.
        /// </summary>
        protected override void OnDateChanged(System.Windows.Forms.DateRangeEventArgs drevent) {
            if (this.settingValue) {
                return;
            }
            int num1 = System.DateTime.Compare(drevent.Start, this.currentValue);
            if ((num1 == 0)) {
                return;
            }
            if (((System.DateTime.Compare(drevent.Start, base.MinDate) >= 0) 
                        && (System.DateTime.Compare(drevent.Start, base.MaxDate) <= 0))) {
                base.OnDateChanged(drevent);
                if (!this.isDirty) {
                    this.isDirty = true;
                }
                // Updated before ValueChanged fires, so handlers calling GetValue see the new
                // date.
                this.currentValue = drevent.Start;
                if ((this.ValueChanged != null)) {
                    this.ValueChanged(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Ignores the rectangle and always returns Point.Empty.
        /// </summary>
        public System.Drawing.Point GetLocation(System.Drawing.Rectangle rect) {
            return System.Drawing.Point.Empty;
        }
        
        public System.Windows.Forms.Control GetSubEditorControl() {
            return this;
        }
        
        /// <summary>
        /// Returns the boxed DateTime from the last accepted pick or SetValue, not a live read of
        /// SelectionStart.
        /// </summary>
        public object GetValue() {
            return this.currentValue;
        }
        
        /// <summary>
        /// A DateTime is used as is; any other non-empty value is parsed with the current culture,
        /// with Now used on failure; null or an empty string gives DateDefault and clears the dirty
        /// flag. The result is then clamped into the control's range before it is selected.
        /// </summary>
        public void SetValue(object value) {
            this.settingValue = true;
            System.DateTime dateTime;
            if ((value is System.DateTime)) {
                dateTime = ((System.DateTime)(value));
            }
            else if (((value != null) 
                        && (value.ToString().Length != 0))) {
                // The inner catch turns any parse failure into ArgumentException, and the outer
                // catch handles that by using the current time.
                try {
                    try {
                        dateTime = System.DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                    }
                    catch {
                        throw new System.ArgumentException();
                    }
                }
                catch(System.ArgumentException) {
                    dateTime = System.DateTime.Now;
                }
            }
            else {
                dateTime = this.dateDefault;
                this.isDirty = false;
            }
            // A date past MaxDate becomes the day before MaxDate, or DateTime.MinValue if MaxDate
            // equals MinValue. For example, with MaxDate on the 20th, the 25th becomes the 19th. A
            // date before MinDate becomes MinDate.
            if ((System.DateTime.Compare(dateTime, base.MaxDate) > 0)) {
                if ((System.DateTime.Compare(System.DateTime.MinValue, base.MaxDate) != 0)) {
                    dateTime = base.MaxDate.AddDays(-1);
                }
                else {
                    dateTime = System.DateTime.MinValue;
                }
            }
            else {
                if ((System.DateTime.Compare(base.MinDate, dateTime) > 0)) {
                    dateTime = base.MinDate;
                }
            }
            base.SelectionStart = dateTime;
            this.currentValue = dateTime;
            // Formats with the stored format info, so day and month names follow its culture
            // rather than the thread's.
            this.Text = dateTime.ToString("dddd, MMMM dd yyyy", this.dateTimeInfo);
            this.settingValue = false;
        }
        
        public System.Drawing.Size GetPreferredSize() {
            // Asks the base sizing for a 206 by 260 proposal and returns what the control reports
            // for it.
            return GetPreferredSize(new System.Drawing.Size(206, 260));
        }

        /// <summary>
        /// Constructor for serialization access.
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="context">Serialization Context</param>
        public SpreadDropDownMonthCalendar(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : this() {
            // Runs after the default constructor and assigns the fields directly, so
            // FirstDayOfWeek and MinDate are not set again from the restored format info.
            dateTimeInfo = (System.Globalization.DateTimeFormatInfo)info.GetValue("DateTimeFormatInfo", typeof(System.Globalization.DateTimeFormatInfo));
            dateDefault = (System.DateTime)info.GetValue("DateDefault", typeof(System.DateTime));
        }

        /// <summary>
        /// Implemented for serialization access.
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="context">Serialization Context</param>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) {
            // The key names must match the ones read in the serialization constructor.
            info.AddValue("DateTimeFormatInfo", dateTimeInfo);
            info.AddValue("DateDefault", dateDefault);
        }
    }
}
