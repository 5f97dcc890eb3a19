/*
 * Provides a dialog-style form with a month calendar above OK and Cancel buttons, used as a date
 * sub-editor through GetSubEditorControl, SetValue and GetValue. SetValue clamps the incoming date
 * into the calendar's MinDate/MaxDate range, and GetValue returns SelectionStart. The buttons, the
 * Space key, Escape and double-clicks report results through the ValueChanged and CloseUp events,
 * with ValueChanged raised only on accepting paths. Layout is computed in the constructor and
 * again when the calendar's visibility changes, using the scale recorded in ScaleControl, and
 * GetLocation and GetPreferredSize read that stored size. Settings persist as XML through
 * Serialize/Deserialize or through ISerializable, both keyed by the same five names.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization;
namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Month calendar sub-editor with OK and Cancel buttons.
	/// </summary>
	[System.Serializable()]
	[TypeConverter(typeof(SpreadMonthCalendarConverter)),
	DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class SpreadMonthCalendar : Form, ISubEditor, System.ICloneable, ISerializeSupport, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Raised on OK by click or Space and on a double-click in the calendar, each time before
		/// CloseUp in those handlers.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Raised by OK, Cancel, Space on either button, Escape and a double-click; only the button
		/// paths set DialogResult first.
		/// </summary>
		public event EventHandler CloseUp;

		System.Windows.Forms.MonthCalendar m_MonthCalendar;

		FpButton m_OK;

		FpButton m_Cancel;
		/// <summary>
		/// Uses resource texts for the buttons, a new DateTimeFormatInfo, a fixed long date pattern
		/// and the current time, captured at construction, as the default date.
		/// </summary>
		public SpreadMonthCalendar() : this(SpreadResources.ResourceStrings2.GetString("RalraNo.OK"), SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel"), new System.Globalization.DateTimeFormatInfo(), "dddd, MMMM dd yyyy", System.DateTime.Now)
		{
		}

		/// <summary>
		/// Keeps only the horizontal factor; _MonthCalendar_VisibleChanged later divides both
		/// calendar dimensions by it.
		/// </summary>
		protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
		{
			m_Local_scale = factor.Width;
			base.ScaleControl(factor, specified);
		}

		
		private string m_Local_okText;

		private string m_Local_cancelText;

		/// <summary>
		/// Starts as the size proposal passed to GetPreferredSize in the constructor, then holds
		/// the calendar's measured size, which GetPreferredSize and GetLocation read.
		/// </summary>
		private System.Drawing.Size m_Local_calendarMonthEditorSize = new System.Drawing.Size(180, 180);

		private System.Globalization.DateTimeFormatInfo m_Local_dateTimeInfo;

		/// <summary>
		/// 1 means unscaled; it must not be zero because it is a divisor in
		/// _MonthCalendar_VisibleChanged.
		/// </summary>
		private float m_Local_scale = 1;
		
		private string m_Local_calendarFormat;

		private DateTime m_Local_defaultDate;

		public SpreadMonthCalendar(string okText, string cancelText, System.Globalization.DateTimeFormatInfo info, string calFormat, System.DateTime dateDefault)
		{
			m_Local_okText = okText;
			m_Local_cancelText = cancelText;
			m_Local_dateTimeInfo = info;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ControlBox = false;
			
			m_MonthCalendar = new System.Windows.Forms.MonthCalendar();
			this.m_OK = new FpButton();
			m_Cancel = new FpButton();
			
			// KeyPreview lets f_CalKeyOut see key releases from the child controls before they do.
			this.KeyPreview = true;
			this.KeyUp += new KeyEventHandler(f_CalKeyOut);
			
			m_Local_calendarFormat = calFormat;
			m_Local_defaultDate = dateDefault;
			this.SuspendLayout();
			
			// The layout below is in 96 DPI units; Dpi auto-scaling later calls ScaleControl with
			// the factor relative to that.
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			// Maps the culture's first day to the calendar's Day enum; any value outside the seven
			// days falls back to Sunday.
			switch (info.FirstDayOfWeek)
			{
				case DayOfWeek.Monday:
					m_MonthCalendar.FirstDayOfWeek = Day.Monday;
					break;
				case DayOfWeek.Tuesday:
					m_MonthCalendar.FirstDayOfWeek = Day.Tuesday;
					break;
				case DayOfWeek.Wednesday:
					m_MonthCalendar.FirstDayOfWeek = Day.Wednesday;
					break;
				case DayOfWeek.Thursday:
					m_MonthCalendar.FirstDayOfWeek = Day.Thursday;
					break;
				case DayOfWeek.Friday:
					m_MonthCalendar.FirstDayOfWeek = Day.Friday;
					break;
				case DayOfWeek.Saturday:
					m_MonthCalendar.FirstDayOfWeek = Day.Saturday;
					break;
				case DayOfWeek.Sunday:
					m_MonthCalendar.FirstDayOfWeek = Day.Sunday;
					break;
				default:
					m_MonthCalendar.FirstDayOfWeek = Day.Sunday;
					break;
			}
			m_MonthCalendar.Location = new System.Drawing.Point(0, 0);
			// Only one day can be selected, so SelectionStart alone is the value.
			m_MonthCalendar.MaxSelectionCount = 1;
			m_Local_calendarMonthEditorSize = m_MonthCalendar.GetPreferredSize(m_Local_calendarMonthEditorSize);
			// Centers each 50-pixel button in one half of the calendar width. Example: preferred
			// width 178 gives half (178+2)/2 = 90, left = (90-50)/2 = 20 and right = 90+20 = 110,
			// so OK spans 20 to 70 and Cancel 110 to 160.
			int btnPosLeft = (m_Local_calendarMonthEditorSize.Width + 2) / 2 - 50;
			btnPosLeft = btnPosLeft / 2;
			int btnPosRight = (m_Local_calendarMonthEditorSize.Width + 2) / 2 + btnPosLeft;
			// The buttons sit 5 pixels below the calendar here; the visibility handler moves them
			// to 15.
			m_OK.Location = new System.Drawing.Point(btnPosLeft, m_Local_calendarMonthEditorSize.Height + 5);
			m_OK.Size = new System.Drawing.Size(50, 22);
			m_Cancel.Location = new System.Drawing.Point(btnPosRight, m_Local_calendarMonthEditorSize.Height + 5);
			m_Cancel.Size = new System.Drawing.Size(50, 22);
			m_Cancel.Text = cancelText;
			m_OK.Text = okText;
			this.Controls.Add(m_MonthCalendar);
			this.Controls.Add(m_OK);
			this.Controls.Add(m_Cancel);
			//
			// m_OK
			//
			this.AcceptButton = this.m_OK;
			// With AcceptButton set just above, Form key handling routes Enter to OK and Escape to
			// Cancel.
			this.CancelButton = m_Cancel;
			//
			// m_MonthCalendar
			//
			this.m_MonthCalendar.DateChanged += new DateRangeEventHandler(f_DateChanged);
			this.m_MonthCalendar.MouseDown += new MouseEventHandler(f_MouseDown);
			// Under the Japanese calendar the earliest selectable date is raised to this fixed
			// date; the DateTimeInfo setter repeats this check.
			if (this.m_Local_dateTimeInfo.Calendar is System.Globalization.JapaneseCalendar)
			{
				m_MonthCalendar.MinDate = new System.DateTime(1868, 9, 8);
			}
			this.m_OK.Click += new EventHandler(f_OKClick);
			this.m_Cancel.Click += new EventHandler(f_CancelClick);
			
			this.m_Cancel.KeyUp += new KeyEventHandler(f_CancelKeyOut);
			this.m_OK.KeyUp += new KeyEventHandler(f_OKKeyOut);
			
			// Matching the form background to the calendar hides the margin around it.
			this.BackColor = m_MonthCalendar.BackColor;
			
			// The final layout runs in this handler, which uses the scale stored by ScaleControl.
			m_MonthCalendar.VisibleChanged += new EventHandler(_MonthCalendar_VisibleChanged);
			
			this.ResumeLayout();
		}
		
		void  _MonthCalendar_VisibleChanged(Object eventSender, System.EventArgs eventArgs)
		{
			// Undoes the DPI factor on the calendar size: at scale 1.5 a 270x240 calendar is set
			// to 180x160. The size is read back after assignment so the button math uses whatever
			// size the calendar kept.
			m_Local_calendarMonthEditorSize = m_MonthCalendar.Size;
			m_Local_calendarMonthEditorSize = new System.Drawing.Size((int) (m_Local_calendarMonthEditorSize.Width / m_Local_scale), (int) (m_Local_calendarMonthEditorSize.Height / m_Local_scale));
			m_MonthCalendar.Size = m_Local_calendarMonthEditorSize;
			m_Local_calendarMonthEditorSize = m_MonthCalendar.Size;
			// Same halves-centering as the constructor but using the actual button width; with
			// width 178 and 50-pixel buttons, left = 20 and right = 110.
			int btnPosLeft = ((m_Local_calendarMonthEditorSize.Width + 2) / 2 - m_Cancel.Width) / 2;
			int btnPosRight = ((m_Local_calendarMonthEditorSize.Width + 2) / 2 + btnPosLeft);
			m_OK.Location = new System.Drawing.Point(btnPosLeft, m_MonthCalendar.Location.Y + m_Local_calendarMonthEditorSize.Height + 15);
			m_Cancel.Location = new System.Drawing.Point(btnPosRight, m_MonthCalendar.Location.Y + m_Local_calendarMonthEditorSize.Height + 15);
			// Client height leaves the button height plus 20 pixels: 15 above the buttons and 5
			// below.
			this.ClientSize = new System.Drawing.Size(m_Local_calendarMonthEditorSize.Width, m_Local_calendarMonthEditorSize.Height + m_OK.Height + 20);
		}

		/// <summary>
		/// Gets or sets the date shown in the month calendar when the value passed to SetValue is null or empty.
		/// <seealso cref="SetValue" ></seealso>
		/// </summary>
		public System.DateTime DateDefault
		{
			get
			{
				return m_Local_defaultDate;
			}
			set
			{
				m_Local_defaultDate = value;
			}
		}

		/// <summary>
		/// Gets or sets a <code>DateTimeInfo</code> that contains culture-specific properties used
		/// when displaying a <code>Value</code> or parsing text to set a <code>Value</code> value.
		/// </summary>
		public System.Globalization.DateTimeFormatInfo DateTimeInfo
		{
			get
			{
				return m_Local_dateTimeInfo;
			}
			set
			{
				m_Local_dateTimeInfo = value;
				// Same day mapping as the constructor; a null value is stored first and then
				// throws on this dereference.
				switch (m_Local_dateTimeInfo.FirstDayOfWeek)
				{
					case DayOfWeek.Monday:
						m_MonthCalendar.FirstDayOfWeek = Day.Monday;
						break;
					case DayOfWeek.Tuesday:
						m_MonthCalendar.FirstDayOfWeek = Day.Tuesday;
						break;
					case DayOfWeek.Wednesday:
						m_MonthCalendar.FirstDayOfWeek = Day.Wednesday;
						break;
					case DayOfWeek.Thursday:
						m_MonthCalendar.FirstDayOfWeek = Day.Thursday;
						break;
					case DayOfWeek.Friday:
						m_MonthCalendar.FirstDayOfWeek = Day.Friday;
						break;
					case DayOfWeek.Saturday:
						m_MonthCalendar.FirstDayOfWeek = Day.Saturday;
						break;
					case DayOfWeek.Sunday:
						m_MonthCalendar.FirstDayOfWeek = Day.Sunday;
						break;
					default:
						m_MonthCalendar.FirstDayOfWeek = Day.Sunday;
						break;
				}
				if (m_Local_dateTimeInfo.Calendar is System.Globalization.JapaneseCalendar)
				{
					m_MonthCalendar.MinDate = new System.DateTime(1868, 9, 8);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text for the <code>OKButton</code>.
		/// </summary>
		public string OkText
		{
			get
			{
				return m_Local_okText;
			}
			set
			{
				m_Local_okText = value;
				// Updates the field and the visible button text together, so Serialize writes what
				// is shown.
				m_OK.Text = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the text for the <code>CancelButton</code>.
		/// </summary>
		public string CancelText
		{
			get
			{
				return m_Local_cancelText;
			}
			set
			{
				m_Local_cancelText = value;
				m_Cancel.Text = value;
			}
		}
		
		/// <summary>
		/// Builds a default instance first, then copies through the setters so the button texts and
		/// the calendar's first day update; min, max and the current selection are not copied.
		/// </summary>
		public SpreadMonthCalendar(SpreadMonthCalendar g) : this()
		{
			this.OkText = g.OkText;
			this.CancelText = g.CancelText;
			this.CalendarFormat = g.CalendarFormat;
			this.DateTimeInfo = g.DateTimeInfo;
			this.DateDefault = g.DateDefault;
		}
		
		public virtual object Clone()
		{
			// Passes the same DateTimeFormatInfo reference, so the clone and the source share it;
			// like the copy constructor, MinDate, MaxDate and the selection are not carried over.
			return new SpreadMonthCalendar(m_Local_okText, m_Local_cancelText, m_Local_dateTimeInfo, m_Local_calendarFormat, m_Local_defaultDate);
		}
		
		void  f_MouseDown(Object eventSender, MouseEventArgs eventArgs)
		{
			// Only a double-click accepts; it raises ValueChanged and CloseUp without setting
			// DialogResult.
			if (eventArgs.Clicks == 2)
			{
				if (ValueChanged != null)
				{
					ValueChanged(this, EventArgs.Empty);
				}
				if (CloseUp != null)
				{
					CloseUp(this, EventArgs.Empty);
				}
			}
		}

		void  f_DateChanged(Object eventSender, DateRangeEventArgs eventArgs)
		{
			DateTime t = eventArgs.Start;
		}

		void  f_CancelKeyOut(Object eventSender, KeyEventArgs eventArgs)
		{
			// Space on Cancel mirrors f_CancelClick: a Cancel result and CloseUp, with no
			// ValueChanged.
			if (eventArgs.KeyCode == Keys.Space)
			{
				DialogResult = DialogResult.Cancel;
				if (CloseUp != null)
				{
					CloseUp(this, EventArgs.Empty);
				}
			}
		}

		void  f_OKKeyOut(Object eventSender, KeyEventArgs eventArgs)
		{
			// Space on OK mirrors f_OKClick.
			if (eventArgs.KeyCode == Keys.Space)
			{
				DialogResult = DialogResult.OK;
				if (ValueChanged != null)
				{
					ValueChanged(this, EventArgs.Empty);
				}
				if (CloseUp != null)
				{
					CloseUp(this, EventArgs.Empty);
				}
			}
		}

		void  f_CalKeyOut(Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			// Escape raises CloseUp without ValueChanged or a DialogResult.
			if (eventArgs.KeyCode == Keys.Escape)
			{
				if (CloseUp != null)
				{
					CloseUp(this, EventArgs.Empty);
				}
			}
			else
			{
				
					// Navigation keys apply only while the calendar has focus; SetDate also runs
					// for any other key, reapplying the unchanged SelectionStart.
					if (ReferenceEquals(this.ActiveControl, m_MonthCalendar))
					{
						System.DateTime date = m_MonthCalendar.SelectionStart;
						switch (eventArgs.KeyData & Keys.KeyCode)
						{
							
								//Left Key (Left Key + Ctrl = Previous Month)
							case Keys.Left: 
								// ModifierKeys must equal Control exactly, so Ctrl+Shift+Left is
								// not a month step. In January of year 1 AddMonths(-1) would leave
								// the DateTime range, so the date is pinned to DateTime.MinValue.
								if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
								{
									if (date.Year == 1 && date.Month == 1)
									{
										date = DateTime.MinValue;
									}
									else
									{
										date = date.AddMonths(-1);
									}
									
								}
								
								break;
							
								//Right Key (Right Key + Ctrl = Next Month)
							case Keys.Right: 
								if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
								{
									// December 9999 has no next month, so the date is pinned to
									// DateTime.MaxValue instead of calling AddMonths(1).
									if (date.Year == 9999 && date.Month == 12)
									{
										date = DateTime.MaxValue;
									}
									else
									{
										date = date.AddMonths(1);
									}
								}
								break;
							
								//Page up (Previous year)
							case Keys.PageUp: 
								// Year 1 is skipped because AddYears(-1) would leave the DateTime
								// range; PageDown guards year 9999 the same way.
								if (date.Year != 1)
								{
									date = date.AddYears(-1);
								}
								break;
							
								//Page down (Next year)
							case Keys.PageDown: 
								if (date.Year != 9999)
								{
									date = date.AddYears(1);
								}
								break;
						}
						m_MonthCalendar.SetDate(date);
					}
				
			}
		}
		
		void  f_OKClick(Object eventSender, EventArgs eventArgs)
		{
			// The result is set before the events so CloseUp handlers can read DialogResult.OK.
			this.DialogResult = DialogResult.OK;
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
			if (CloseUp != null)
			{
				CloseUp(this, EventArgs.Empty);
			}
		}
		
		void  f_CancelClick(Object eventSender, EventArgs eventArgs)
		{
			this.DialogResult = DialogResult.Cancel;
			if (CloseUp != null)
			{
				CloseUp(this, EventArgs.Empty);
			}
		}
		public Point GetLocation(Rectangle rect)
		{
			// Resets both buttons' Value to 0 on every placement request.
			m_OK.Value = 0;
			m_Cancel.Value = 0;
			
			Point loc = new Point(0);
			System.Drawing.Size calMonthSize = GetPreferredSize();
			
			// rect only selects the screen; the editor is centered in that screen's working area.
			// Example: an area at (0,0) sized 1920x1040 and a preferred size of 180x215 give X =
			// 960-90 = 870 and Y = 520-107 = 413.
			Rectangle TotalScreen = System.Windows.Forms.Screen.FromRectangle(rect).WorkingArea;
			loc.Y = TotalScreen.Y + TotalScreen.Height / 2 - calMonthSize.Height / 2;
			loc.X = TotalScreen.X + TotalScreen.Width / 2 - calMonthSize.Width / 2;
			
			return loc;
		}
		/// <summary>
		/// Gets or sets a value indicating how DataTime values or the number that is stored in this ICellType are to be displayed.
		/// </summary>
		public string CalendarFormat
		{
			get
			{
				return m_Local_calendarFormat;
			}
			set
			{
				m_Local_calendarFormat = value;
			}
		}
		public void  SetMinDate(System.DateTime dt)
		{
			// Replaces the calendar bound; SetValue clamps later values to it.
			m_MonthCalendar.MinDate = dt;
		}
		public void  SetMaxDate(System.DateTime dt)
		{
			m_MonthCalendar.MaxDate = dt;
		}


		/// <summary>
		/// Returns the control used as the subeditor.
		/// </summary>
		/// <returns>The <see cref="Control"/> to use as a subeditor.</returns>
		/// <seealso cref="GetValue"/>
		/// <seealso cref="SetValue"/>
		public System.Windows.Forms.Control GetSubEditorControl()
		{
			return this;
		}
		

		/// <summary>
		/// Returns the current value of the subeditor control.
		/// </summary>
		/// <returns>The current value of the subeditor control.</returns>
		/// <seealso cref="GetSubEditorControl"/>
		/// <seealso cref="SetValue"/>
		public object GetValue()
		{
			// Returns a DateTime boxed as object; MaxSelectionCount 1 makes SelectionStart the
			// only selected day.
			return m_MonthCalendar.SelectionStart;
		}

		/// <summary>
		/// Sets the value of the subeditor control.
		/// </summary>
		/// <param name="value">The value of the subeditor control.</param>
		/// <seealso cref="GetSubEditorControl"/>
		/// <seealso cref="GetValue"/>
		public void  SetValue(object value)
		{
			DateTime tempDate;
			// A DateTime is used as is. Other non-empty values are parsed with the current
			// culture, and any parse failure becomes an ArgumentException that the outer catch
			// turns into DateTime.Now. Null or empty text yields DateDefault.
			if (value is DateTime)
			{
				tempDate = (DateTime) value;
			}
			else if (value != null && value.ToString().Length != 0)
			{
				try
				{
					try
					{
						tempDate = System.DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.CurrentCulture);
					}
					catch
					{
						throw new System.ArgumentException();
					}
				}
				catch (System.ArgumentException)
				{
					// it's a new date
					tempDate = System.DateTime.Now;
				}
			}
			else // value == null || value.ToString().Length == 0
			{
				tempDate = m_Local_defaultDate;
			}
			// A date after MaxDate becomes the day before MaxDate, unless MaxDate equals
			// DateTime.MinValue, where it becomes MinValue; a date before MinDate becomes MinDate.
			// Example: with MaxDate on the 31st of a month, a later input selects the 30th.
			if (DateTime.Compare(tempDate, m_MonthCalendar.MaxDate) > 0)
			{
				if (DateTime.Compare(System.DateTime.MinValue, m_MonthCalendar.MaxDate) != 0)
				{
					tempDate = m_MonthCalendar.MaxDate.AddDays(- 1);
				}
				else
				{
					tempDate = System.DateTime.MinValue;
				}
			}
			else if (DateTime.Compare(m_MonthCalendar.MinDate, tempDate) > 0)
			{
				tempDate = m_MonthCalendar.MinDate;
			}
			m_MonthCalendar.SetDate(tempDate);
		}
		/// <summary>
		/// Returns the size of the subeditor control.
		/// </summary>
		/// <returns>The size of the subeditor control.</returns>
		public System.Drawing.Size GetPreferredSize()
		{
			// Adds 2 pixels of width and 35 of height for the button row; the result depends on
			// whether the visibility handler has already replaced the stored size.
			return new System.Drawing.Size(m_Local_calendarMonthEditorSize.Width + 2, (m_Local_calendarMonthEditorSize.Height + 35));
		}
		/// <summary>
		/// Serializes properties of this Control
		/// </summary>
		/// <param name="w">The XmlTextWriter to serialize to</param>
		/// <returns>A 'true' value indicating success. A return value of 'false' indicates the control was
		/// not or could not be serialized.
		/// </returns>
		public virtual bool Serialize(System.Xml.XmlTextWriter w)
		{
			// Element order matters: Deserialize returns as soon as it leaves DateDefault, so that
			// element must stay last.
			w.WriteElementString("OKText", this.OkText);
			w.WriteElementString("CancelText", this.CancelText);
			w.WriteElementString("CalFormat", this.CalendarFormat);
			
			Serializer.SerializeObject(this.m_Local_dateTimeInfo, "DateTimeFormatInfo", w);
			// Invariant culture here matches the invariant parse in Deserialize, so the text
			// round-trips across cultures.
			w.WriteElementString("DateDefault", this.m_Local_defaultDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
			
			return true;
		}
		/// <summary>
		/// Deserializes properties for this Control.
		/// </summary>
		/// <param name="r">is the XmlNodeReader to pull serialization values from.
		/// </param>
		/// <returns>'true' value indicating success. A return value of 'false' indicates the control was
		/// not or could not be deserialized.
		/// </returns>
		public virtual bool Deserialize(System.Xml.XmlNodeReader r)
		{
			// dstr false makes the next loop pass inspect the current node without reading, which
			// is used after the nested DateTimeFormatInfo deserialization has positioned the
			// reader; sPtr marks that the DateDefault element has been entered so its text node is
			// parsed.
			bool dstr = true;
			bool sPtr = false;
			// A self-closing element carries nothing, so the current settings stay.
			if (r.IsEmptyElement)
				return true;
			while (true)
			{
				if (dstr)
				{
					if (!r.Read())
					{
						break;
					}
				}
				else
				{
					dstr = true;
				}
				
				switch (r.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						if (r.Name.Equals("OKText"))
						{
							this.OkText = Serializer.DeserializeString(r);
						}
						else if (r.Name.Equals("CancelText"))
						{
							this.CancelText = Serializer.DeserializeString(r);
						}
						else if (r.Name.Equals("CalFormat"))
						{
							this.CalendarFormat = Serializer.DeserializeString(r);
						}
						else if (r.Name.Equals("DateTimeFormatInfo"))
						{
							// Goes through the DateTimeInfo setter so the calendar's first day and
							// the Japanese minimum follow the restored value.
							this.DateTimeInfo = (System.Globalization.DateTimeFormatInfo) Serializer.CreateObjectInstanceAndDeserialize(r, typeof(System.Globalization.DateTimeFormatInfo));
							dstr = false;
						}
						else if (r.Name.Equals("DateDefault"))
						{
							sPtr = true;
						}
						break;
					case System.Xml.XmlNodeType.Text:
						if (sPtr)
						{
							this.DateDefault = DateTime.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
						}
						break;
					case System.Xml.XmlNodeType.EndElement:
						if (sPtr && r.Name.Equals("DateDefault"))
						{
							// Returning at the DateDefault end tag leaves the reader there for the
							// caller; input without that tag reads to the end of the reader and
							// still returns true.
							return true;
						}
						break;
				}
			}
			sPtr = false;
			//  SPR_9601 - check that we're at the end node and return
			return true;
		}
		
		#region ISerializable Members
		
		public void  GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These keys must match the reads in the serialization constructor.
			info.AddValue("OKText", this.m_Local_okText);
			info.AddValue("CancelText", this.m_Local_cancelText);
			info.AddValue("CalFormat", this.m_Local_calendarFormat);
			
			info.AddValue("DateTimeFormatInfo", this.m_Local_dateTimeInfo);
			
			info.AddValue("DateDefault", this.m_Local_defaultDate);
		}
		
		/// <summary>
		/// The base constructor builds the controls with the defaults first. The stored values are
		/// then applied, partly through the property setters, so the button texts and the first
		/// day of the week follow the restored values after deserialization.
		/// </summary>
		public SpreadMonthCalendar(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : this()
		{
			this.OkText = (string) info.GetValue("OKText", typeof(string));
			this.CancelText = (string) info.GetValue("CancelText", typeof(string));
			// Field writes here match the setters' effect, since neither CalendarFormat nor
			// DateDefault touches a control.
			this.m_Local_calendarFormat = (string) info.GetValue("CalFormat", typeof(string));
			
			this.DateTimeInfo = (System.Globalization.DateTimeFormatInfo) info.GetValue("DateTimeFormatInfo", typeof(System.Globalization.DateTimeFormatInfo));
			
			this.m_Local_defaultDate = (System.DateTime) info.GetValue("DateDefault", typeof(System.DateTime));
		}
		#endregion
	}
}

/// <summary>
/// A form whose painting, both foreground and background, can be switched off by setting
/// SuppressPaint.
/// </summary>
internal class PaintSuppressForm:Form
{
	/// <summary>
	/// Checked on each paint; while true nothing is drawn, not even the background.
	/// </summary>
	internal bool SuppressPaint = false;
	/// <summary>
	/// Skips painting while SuppressPaint is set.
	/// </summary>
	/// <param name="e">Data associated with the Paint event.</param>
	protected override void  OnPaint(PaintEventArgs e)
	{
		if (!this.SuppressPaint)
		{
			base.OnPaint(e);
		}
	}
	protected override void  OnPaintBackground(PaintEventArgs e)
	{
		if (!this.SuppressPaint)
		{
			base.OnPaintBackground(e);
		}
	}
}
