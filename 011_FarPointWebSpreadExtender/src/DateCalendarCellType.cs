/*
 * Lets a spreadsheet cell be edited as text with a pop-up calendar from the AJAX Control Toolkit
 * CalendarExtender, and every calendar property on the class reads or writes that extender.
 * GetEditorControl fills the text box from the cell value and also pushes the value, as a date,
 * into the extender's selection. With ShowButton on, the container's PreRender wraps the editor in
 * a table next to an image button that opens the calendar. Parse, ValidateEditorValue and Format
 * all use DateFormat, which is the extender's own Format.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Xml;
using AjaxControlToolkit;
namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public class DateCalendarCellType : ExtenderCellType
    {
        /// <summary>
        /// Kept on the cell type rather than on the extender, which is why SerializeEditor and
        /// DeserializeEditor handle it here; it is false unless set, so no button is added.
        /// </summary>
        private bool showButton;
        public DateCalendarCellType()
        {
            // Must stay the first extender, because E and Editor_PreRender both cast Extenders[0]
            // to CalendarExtender.
            Extenders.Add(new CalendarExtender());
        }
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            ExtenderContainer c = base.GetEditorControl(id, parent, style, margin, value, upperLevel) as ExtenderContainer;
            if (c == null)
            {
                return null;
            }
            TextBox t = c.Editor as TextBox;
            if (t != null)
            {
                if (value != null)
                {
                    t.Text = value.ToString();
                }
                t.Width = Unit.Percentage(97);
            }
            // SelectedDate lives on the extender and so carries over between calls; when Parse
            // throws FormatException for text that does not match DateFormat, the catch keeps the
            // previous selection.
            try
            {
                if (value != null && value is DateTime)
                {
                    this.SelectedDate = (DateTime)value;
                }
                else if (value is string && !string.IsNullOrEmpty((string)value))
                {
                    this.SelectedDate = (DateTime?)this.Parse((string)value);
                }
                else
                {
                    // Null, an empty string, or any value that is neither a DateTime nor a string,
                    // such as a number, clears the selection.
                    this.SelectedDate = null;
                }
            }
            catch (FormatException)
            {
            }

            if (ShowButton)
            {
                c.PreRender += new EventHandler(Editor_PreRender);
            }
            return c;
        }



        /// <summary>
        /// Moves the container's current children into the left cell of a one-row table, puts an
        /// image button in a 16-pixel right cell, and then makes that button the calendar's popup
        /// trigger.
        /// </summary>
        void Editor_PreRender(object sender, EventArgs e)
        {
            ExtenderContainer ec = (ExtenderContainer)sender;
            Table t = new Table();
            t.Style.Add("table-layout", "fixed");
            t.CellSpacing = 0;
            t.CellPadding = 0;
            t.Width = Unit.Percentage(100);
            TableRow r = new TableRow();
            TableCell row1_left = new TableCell();
            row1_left.Style.Add(HtmlTextWriterStyle.Padding, "0px");
            // In ASP.NET, adding a control to another collection removes it from its old parent,
            // so ec.Controls shrinks by one on each pass and the loop ends once every child has
            // moved.
            while (ec.Controls.Count != 0)
            {
                row1_left.Controls.Add(ec.Controls[0]);
            }
            r.Cells.Add(row1_left);

            row1_left.Width = Unit.Percentage(100);
            TableCell row1_right = new TableCell();
            row1_right.Width = Unit.Pixel(16);
            row1_right.Style.Add(HtmlTextWriterStyle.Padding, "0px");
            ImageButton i = new ImageButton();
            // The GUID's 32 hex digits, with dashes removed, give each button a distinct ID when
            // several editors render on one page.
            i.ID = "dc_" + Guid.NewGuid().ToString().Replace("-", "");
            i.ImageUrl = ec.Page.ClientScript.GetWebResourceUrl(GetType(), "FarPoint.Web.Spread.Extender.Calendar_scheduleHS.png");
            row1_right.Controls.Add(i);

            r.Cells.Add(row1_right);
            t.Rows.Add(r);
            // The table becomes the container's only child, and then the button's ClientID, the ID
            // it has in the rendered page, becomes the calendar's PopupButtonID.
            ec.Controls.Add(t);
            ((CalendarExtender)ec.Extenders[0]).PopupButtonID = i.ClientID;
        }

        
        /// <summary>
        /// Returns null when the value is acceptable and an error message otherwise; null and the
        /// empty string count as acceptable, so a cell may be left blank.
        /// </summary>
        public override string ValidateEditorValue(object value)
        {
            if (value == null || string.Empty.Equals(value))
            {
                return null;
            }
            DateTime d;
            if (!DateTime.TryParseExact((string)value, this.DateFormat, null, System.Globalization.DateTimeStyles.None, out d))
            {
                return "Invalid date value";
            }
            return null;
        }

        /// <summary>
        /// Null or empty text maps to a null value; any other text must match DateFormat exactly,
        /// or ParseExact throws FormatException, which GetEditorControl catches.
        /// </summary>
        public override object Parse(string s)
        {
            if (s == null || s.Length == 0)
            {
                return null;
            }
            return System.DateTime.ParseExact(s, this.DateFormat, null);
        }
        /// <summary>
        /// DateTime values use DateFormat, TimeSpan uses its default text, and null gives an empty
        /// string; strings and other values are read as OLE Automation day counts, so "1.5" means
        /// one and a half days from that base, i.e. noon, formatted with DateFormat.
        /// </summary>
        public override string Format(object o)
        {
            if (o == null)
            {
                return "";
            }
            if (o is DateTime)
            {
                return ((DateTime)o).ToString(this.DateFormat);
            }
            if (o is TimeSpan)
            {
                return ((TimeSpan)o).ToString();
            }
            if (o is string && ((string)o).Length > 0)
            {
                // Any failure returns the string unchanged: non-numeric text throws
                // FormatException, a number too large for a double throws OverflowException, and a
                // number outside the OLE Automation range throws ArgumentException from
                // FromOADate.
                try
                {
                    double num = double.Parse(o.ToString());
                    DateTime dateTime = DateTime.FromOADate(num);
                    return dateTime.ToString(this.DateFormat);
                }
                catch (ArgumentException)
                {
                    return (string)o;
                }
                catch (FormatException)
                {
                    return (string)o;
                }
                catch (OverflowException)
                {
                    return (string)o;
                }
            }
            double doubleValue = 0;
            try
            {
                doubleValue = System.Convert.ToDouble(o);
            }
            catch
            {
                throw new ArgumentException("Cannot convert value to DateTime");
            }
            DateTime dateTimeValue = DateTime.FromOADate(doubleValue);
            return dateTimeValue.ToString(this.DateFormat);
        }

        [FpDescription("DateCalendarCellType.ShowButton")]
        public bool ShowButton
        {
            get { return this.showButton; }
            set { this.showButton = value; }
        }


        /// <summary>
        /// Writes the base editor data first and ShowButton after it; DeserializeEditor reads in
        /// the same order, so the two methods must change together.
        /// </summary>
        protected override bool SerializeEditor(XmlTextWriter w)
        {
            base.SerializeEditor(w);
            w.WriteElementString("ShowButton", ShowButton.ToString());

            return true;
        }


        protected override bool DeserializeEditor(XmlNodeReader r)
        {
            base.DeserializeEditor(r);
            ShowButton = Convert.ToBoolean(r.ReadElementString("ShowButton"));

            return true;
        }

        #region CalendarExtender
        private CalendarExtender E { get { return this.Extenders[0] as CalendarExtender; } }
        [FpDescription("DateCalendarCellType.ExtenderCssClass"), DefaultValue("")]
        public string ExtenderCssClass
        {
            get { return E.CssClass; }
            set { E.CssClass = value; }
        }

        /// <summary>
        /// Shared by Parse, ValidateEditorValue, Format and the calendar popup, so typed text and a
        /// picked date follow one pattern; the default "d" is the current culture's short date
        /// pattern.
        /// </summary>
        [FpDescription("DateCalendarCellType.DateFormat"), DefaultValue("d")]
        public string DateFormat
        {
            get { return E.Format; }
            set { E.Format = value; }
        }

        [DefaultValue(true), FpDescription("DateCalendarCellType.EnableOnClient")]
        public bool EnableOnClient
        {
            get { return E.EnabledOnClient; }
            set { E.EnabledOnClient = value; }
        }

        [FpDescription("DateCalendarCellType.Animated"), DefaultValue(true)]
        public bool Animated
        {
            get { return E.Animated; }
            set { E.Animated = value; }
        }

        [FpDescription("DateCalendarCellType.FirstDayOfWeek"), DefaultValue(System.Web.UI.WebControls.FirstDayOfWeek.Default)]
        public System.Web.UI.WebControls.FirstDayOfWeek FirstDayOfWeek
        {
            get { return E.FirstDayOfWeek; }
            set { E.FirstDayOfWeek = value; }
        }


        [FpDescription("DateCalendarCellType.PopupButtonID"), DefaultValue(""), IDReferenceProperty]
        internal string PopupButtonID
        {
            get { return E.PopupButtonID; }
            set { E.PopupButtonID = value; }
        }

        [FpDescription("DateCalendarCellType.PopupPosition"), DefaultValue( CalendarPosition.BottomLeft)]
        public CalendarPosition PopupPosition
        {
            get { return E.PopupPosition; }
            set { E.PopupPosition = value; }
        }



        [DefaultValue((string)null), FpDescription("DateCalendarCellType.SelectedDate")]
        internal DateTime? SelectedDate
        {
            get { return E.SelectedDate; }
            set { E.SelectedDate = value; }
        }

        [FpDescription("DateCalendarCellType.OnClientShowing"), DefaultValue("")]
        public string OnClientShowing
        {
            get { return E.OnClientShowing; }
            set { E.OnClientShowing = value; }
        }

        [DefaultValue(""), FpDescription("DateCalendarCellType.OnClientShown")]
        public string OnClientShown
        {
            get { return E.OnClientShown; }
            set { E.OnClientShown = value; }
        }

        [DefaultValue(""), FpDescription("DateCalendarCellType.OnClientHiding")]
        public string OnClientHiding
        {
            get { return E.OnClientHiding; }
            set { E.OnClientHiding = value; }
        }

        [DefaultValue(""), FpDescription("DateCalendarCellType.OnClientHidden")]
        public string OnClientHidden
        {
            get { return E.OnClientHidden; }
            set { E.OnClientHidden = value; }
        }


        [DefaultValue(""), FpDescription("DateCalendarCellType.OnClientDateSelectionChanged")]
        public string OnClientDateSelectionChanged
        {
            get { return E.OnClientDateSelectionChanged; }
            set { E.OnClientDateSelectionChanged = value; }
        }
        #endregion
    }
}
