/*
 * Wraps MonthCalendar as a drop-down date sub-editor. It reports picks through ValueChanged and
 * asks its host to close through CloseUp. SetValue loads a value, clamps it into MinDate..MaxDate
 * and sets the selection under the settingValue guard, so OnDateChanged stays silent. Later user
 * changes pass through OnDateChanged, which updates currentValue and the dirty flag and raises
 * ValueChanged. Enter, a click on a date or the today link, Escape, the hosting form hiding, or
 * removal from the parent all end the edit with CloseUp; the committed flag stops a commit
 * followed by unparenting from raising it twice. DateDefault and DateTimeInfo persist through both
 * XML and runtime serialization.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// This class is for internal use only.
	/// </summary>
	[Serializable(), DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", 
		 "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
	TypeConverter(typeof(global::DropDownMonthCalendarConverter)), ToolboxItem(false)]
	public class SpreadDropDownMonthCalendar : MonthCalendar, ISubEditor, ICloneable, ISerializeSupport, ISerializable
	{
		/// <summary>
		/// Raised after a user date change accepted by OnDateChanged, and again on every Enter, so
		/// Enter fires it even when the date did not move.
		/// </summary>
		public event EventHandler ValueChanged;
		/// <summary>
		/// Raised through RaiseCloseUp, which skips the call when nothing is subscribed.
		/// </summary>
		public event EventHandler CloseUp;

		/// <summary>
		/// A new DateTimeFormatInfo starts the week on Sunday; the current time becomes the default
		/// date.
		/// </summary>
		public SpreadDropDownMonthCalendar() : this(new DateTimeFormatInfo(), DateTime.Now)
		{
		}

		/// <summary>
		/// When parented, this moves the VisibleChanged subscription to the form that now contains
		/// the control. Removing and re-adding the handler keeps a single subscription even when
		/// the form is unchanged. When unparented, it raises CloseUp unless Enter or a date click
		/// already committed, clears committed for the next edit and detaches from the last form,
		/// while parentForm keeps its reference.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (Parent != null)
			{
				Form form = FindForm();
				if (form != parentForm || parentForm != null)
				{
					if (parentForm != null)
					{
						parentForm.VisibleChanged -= OnParentFormVisibleChanged;
					}
					form.VisibleChanged += OnParentFormVisibleChanged;
				}
				parentForm = form;
			}
			else if (parentForm != null)
			{
				if (!committed)
				{
					RaiseCloseUp();
				}
				committed = false;
				parentForm.VisibleChanged -= OnParentFormVisibleChanged;
			}
		}

		/// <summary>
		/// Ends the edit when the hosting form is hidden while this control is still inside it.
		/// </summary>
		private void OnParentFormVisibleChanged(object sender, EventArgs args)
		{
			if (Parent != null)
			{
				Form form = FindForm();
				if (!form.Visible)
				{
					RaiseCloseUp();
				}
			}
		}

		private void RaiseCloseUp()
		{
			if (CloseUp != null)
                CloseUp(this, EventArgs.Empty);
		}

		/// <summary>
		/// Form found by the last OnParentChanged; its VisibleChanged is the one watched.
		/// </summary>
		private Form parentForm;
		/// <summary>
		/// Set by the first user date change that OnDateChanged accepts; cleared only when SetValue
		/// loads the default for a null or empty value.
		/// </summary>
		private bool dirty;
		/// <summary>
		/// True after Enter or a date click has raised CloseUp, so the following unparenting does
		/// not raise it again; OnParentChanged resets it.
		/// </summary>
		private bool committed;
		/// <summary>
		/// True only while SetValue writes SelectionStart, so OnDateChanged ignores the change that
		/// write causes.
		/// </summary>
		private bool settingValue;
		private DateTime dateDefault;
        /// <summary>
        /// Date last accepted from SetValue or the user; GetValue returns it, and OnDateChanged
        /// compares against it to drop repeats.
        /// </summary>
        private DateTime currentValue = DateTime.Now;
        private DateTimeFormatInfo dateTimeInfo = new DateTimeFormatInfo();

		/// <summary>
		/// Maps the culture's DayOfWeek onto the Day enum the calendar uses, falling back to Sunday
		/// for anything outside the seven cases, and limits selection to one date. With a
		/// JapaneseCalendar, MinDate is raised so no date before the earliest one that calendar
		/// supports can be shown.
		/// </summary>
		public SpreadDropDownMonthCalendar(DateTimeFormatInfo info, DateTime dateDefault)
		{
            switch (info.FirstDayOfWeek)
            {
                case DayOfWeek.Monday:
                    FirstDayOfWeek = Day.Monday;
                    break;
                case DayOfWeek.Tuesday:
                    FirstDayOfWeek = Day.Tuesday;
                    break;
                case DayOfWeek.Wednesday:
                    FirstDayOfWeek = Day.Wednesday;
                    break;
                case DayOfWeek.Thursday:
                    FirstDayOfWeek = Day.Thursday;
                    break;
                case DayOfWeek.Friday:
                    FirstDayOfWeek = Day.Friday;
                    break;
                case DayOfWeek.Saturday:
                    FirstDayOfWeek = Day.Saturday;
                    break;
                case DayOfWeek.Sunday:
                    FirstDayOfWeek = Day.Sunday;
                    break;
                default:
                    FirstDayOfWeek = Day.Sunday;
                    break;
            }
			this.dateDefault = dateDefault;
			this.MaxSelectionCount = 1;
			this.dateTimeInfo = info;
			if (this.dateTimeInfo.Calendar is JapaneseCalendar)
			{
                MinDate = new DateTime(1868, 9, 8);
			}
		}

        /// <summary>
        /// Date that SetValue falls back to when given null or an empty string.
        /// </summary>
        public DateTime DateDefault
		{
			get
			{
				return dateDefault;
			}
			set
			{
				this.dateDefault = value;
			}
		}

		/// <summary>
		/// Re-derives FirstDayOfWeek the same way the constructor does and raises MinDate for a
		/// JapaneseCalendar; switching to any other calendar leaves MinDate as it was.
		/// </summary>
		public DateTimeFormatInfo DateTimeInfo
		{
			get
			{
				return dateTimeInfo;
			}
			set
			{
				dateTimeInfo = value;
                switch (dateTimeInfo.FirstDayOfWeek)
                {
                    case DayOfWeek.Monday:
                        FirstDayOfWeek = Day.Monday;
                        break;
                    case DayOfWeek.Tuesday:
                        FirstDayOfWeek = Day.Tuesday;
                        break;
                    case DayOfWeek.Wednesday:
                        FirstDayOfWeek = Day.Wednesday;
                        break;
                    case DayOfWeek.Thursday:
                        FirstDayOfWeek = Day.Thursday;
                        break;
                    case DayOfWeek.Friday:
                        FirstDayOfWeek = Day.Friday;
                        break;
                    case DayOfWeek.Saturday:
                        FirstDayOfWeek = Day.Saturday;
                        break;
                    case DayOfWeek.Sunday:
                        FirstDayOfWeek = Day.Sunday;
                        break;
                    default:
                        FirstDayOfWeek = Day.Sunday;
                        break;
                }
                if (dateTimeInfo.Calendar is JapaneseCalendar)
				{
                    MinDate = new DateTime(1868, 9, 8);
				}
			}
		}

		/// <summary>
		/// Writes the format info first, then DateDefault as invariant-culture text so it parses
		/// the same on any machine; Deserialize stops at the end of DateDefault, so that element
		/// has to stay last.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			Serializer.SerializeObject(dateTimeInfo, "DateTimeFormatInfo", w);
			w.WriteElementString("DateDefault", dateDefault.ToString(CultureInfo.InvariantCulture));
			return true;
		}

		/// <summary>
		/// Walks the reader's nodes until the DateDefault end element or the end of input; an empty
		/// element means nothing was stored, and the current values stay.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			bool readNext = true;
			bool inDateDefault = false;
			if (r.IsEmptyElement)
			{
				return true;
			}
			while (true)
			{
				if (readNext)
				{
					if (!r.Read())
					{
						return true;
					}
				}
				else
				{
					readNext = true;
				}
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("DateTimeFormatInfo"))
						{
							DateTimeInfo = (DateTimeFormatInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(DateTimeFormatInfo));
							// The nested deserializer has already moved the reader on, so the next
							// pass handles the current node instead of reading past it.
							readNext = false;
						}
						else if (r.Name.Equals("DateDefault"))
						{
							inDateDefault = true;
						}
						break;
					case XmlNodeType.Text:
						// Only text inside DateDefault is parsed, using the invariant culture it
						// was written with.
						if (inDateDefault)
						{
							DateDefault = DateTime.Parse(r.Value, CultureInfo.InvariantCulture);
						}
						break;
					case XmlNodeType.EndElement:
						if (inDateDefault && r.Name.Equals("DateDefault"))
						{
							return true;
						}
						break;
				}
			}
		}

        /// <summary>
        /// The copy shares the same DateTimeFormatInfo instance and gets the default date; the
        /// current value, the dirty state and any limits set on this instance are not carried over.
        /// </summary>
        public virtual object Clone()
		{
            return new SpreadDropDownMonthCalendar(dateTimeInfo, dateDefault);
		}

		/// <summary>
		/// Escape first detaches from the form's VisibleChanged, so hiding the form afterwards does
		/// not raise a second CloseUp; if the form is already hidden, nothing more is raised here.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape)
			{
                if (this.parentForm != null)
                {
                    parentForm.VisibleChanged -= OnParentFormVisibleChanged;
                    if (!parentForm.Visible)
                    {
                        return;
                    }
                }
                RaiseCloseUp();
				return;
			}
            if (e.KeyCode == Keys.Return)
            {
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
                if (this.parentForm != null)
                {
                    parentForm.VisibleChanged -= OnParentFormVisibleChanged;
                    if (!parentForm.Visible)
                    {
                        return;
                    }
                }
                this.committed = true;
                this.RaiseCloseUp();
            }
		}

		/// <summary>
		/// Releasing over a day or over the today link commits and closes; releasing over the
		/// title, the arrows or any other area leaves the drop-down open for more navigation.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
            bool onDate = this.HitTest(e.X, e.Y).HitArea == MonthCalendar.HitArea.Date;
			if (!onDate)
			{
                onDate = this.HitTest(e.X, e.Y).HitArea == MonthCalendar.HitArea.TodayLink;
			}
			if (onDate)
			{
				if (this.parentForm != null)
				{
					this.parentForm.VisibleChanged -= new EventHandler(this.OnParentFormVisibleChanged);
					if (!this.parentForm.Visible)
					{
						return;
					}
				}
				this.committed = true;
				this.RaiseCloseUp();
			}
		}

        internal bool IsDirty
		{
			get
			{
				return this.dirty;
			}
		}

        /// <summary>
        /// Ignores changes caused by SetValue, repeats of the current value and dates outside
        /// MinDate..MaxDate. Only an accepted change reaches the base handler, so the DateChanged
        /// event fires just for those. The handler then marks the editor dirty, stores the date and
        /// raises ValueChanged.
        /// </summary>
        protected override void OnDateChanged(DateRangeEventArgs drevent)
		{
			if (this.settingValue)
			{
				return;
			}
			if (DateTime.Compare(drevent.Start, this.currentValue) == 0)
			{
				return;
			}
            if (DateTime.Compare(drevent.Start, MinDate) >= 0 && DateTime.Compare(drevent.Start, MaxDate) <= 0)
			{
                base.OnDateChanged(drevent);
				if (!this.dirty)
				{
					this.dirty = true;
				}
				this.currentValue = drevent.Start;
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns Point.Empty whatever rectangle is passed in.
		/// </summary>
		public Point GetLocation(Rectangle rect)
		{
			return Point.Empty;
		}

		public Control GetSubEditorControl()
		{
			return this;
		}

		/// <summary>
		/// Returns the stored date boxed as a DateTime, not the calendar's live selection.
		/// </summary>
		public object GetValue()
		{
			return this.currentValue;
		}

		/// <summary>
		/// Resolves the value in order. A DateTime is used as is. Other non-empty text is parsed
		/// with the current culture, and any parse failure becomes an ArgumentException that the
		/// outer catch replaces with DateTime.Now. Null or empty input gives DateDefault and clears
		/// dirty.
		/// </summary>
		public void SetValue(object value)
		{
			this.settingValue = true;
			DateTime date;
			if (value is DateTime)
			{
				date = (DateTime)value;
			}
			else if (value != null && value.ToString().Length != 0)
			{
				try
				{
					try
					{
						date = DateTime.Parse(value.ToString(), CultureInfo.CurrentCulture);
					}
					catch
					{
						throw new ArgumentException();
					}
				}
				catch (ArgumentException)
				{
					date = DateTime.Now;
				}
			}
			else
			{
				date = this.dateDefault;
				this.dirty = false;
			}
            // A date past MaxDate becomes the day before MaxDate, so a value ten days beyond it
            // lands one day before it; when MaxDate equals DateTime.MinValue there is no day
            // before, so MinValue is used. A date before MinDate becomes MinDate.
            if (DateTime.Compare(date, MaxDate) > 0)
			{
                if (DateTime.Compare(DateTime.MinValue, MaxDate) != 0)
				{
                    date = MaxDate.AddDays(-1.0);
				}
				else
				{
					date = DateTime.MinValue;
				}
			}
            else if (DateTime.Compare(MinDate, date) > 0)
			{
                date = MinDate;
			}
            // settingValue is still true here, so OnDateChanged ignores the date change this
            // assignment triggers.
            SelectionStart = date;
			this.currentValue = date;
			// Text shows the date through this editor's format info as full weekday name, full
			// month name, two-digit day and four-digit year.
			base.Text = date.ToString("dddd, MMMM dd yyyy", this.dateTimeInfo);
			this.settingValue = false;
		}

		/// <summary>
		/// Lets the calendar size itself against a proposed area of 206 by 260.
		/// </summary>
		public Size GetPreferredSize()
		{
			return base.GetPreferredSize(new Size(206, 260));
		}

		/// <summary>
		/// Stores only the format info and the default date; the deserializing constructor runs the
		/// parameterless one first and then overwrites these two fields.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("DateTimeFormatInfo", dateTimeInfo);
			info.AddValue("DateDefault", dateDefault);
		}

		public SpreadDropDownMonthCalendar(SerializationInfo info, StreamingContext context) : this()
		{
			this.dateTimeInfo = (DateTimeFormatInfo)info.GetValue("DateTimeFormatInfo", typeof(DateTimeFormatInfo));
			this.dateDefault = (DateTime)info.GetValue("DateDefault", typeof(DateTime));
		}
    }
}
