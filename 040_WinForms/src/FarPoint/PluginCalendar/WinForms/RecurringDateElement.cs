/*
 * A day element for a month and day that repeat yearly, built from a four-digit month-then-day
 * string or copied from another element.
 */
using System;
using System.Data;
using System.Drawing;
using FarPoint.Win;

namespace FarPoint.PluginCalendar.WinForms;

public class RecurringDateElement : DayElement
{
	private int _month;

	private int _day;

	public bool Visible => base.Visible;

	public string Name => base.Name;

	/// <summary>
	/// Year 4 is a leap year, so February 29 fits; an out-of-range month or day throws here, since
	/// the constructor checks only digits.
	/// </summary>
	public virtual DateTime RecurringDate => new DateTime(4, _month, _day);

	public virtual int Month => _month;

	public override int Day => _day;

	public RecurringDateElement(string recurringDate)
	{
		if (recurringDate.Length != 4)
		{
			throw new InvalidExpressionException(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.InvalidRecurringDate"));
		}
		for (int i = 0; i < recurringDate.Length; i++)
		{
			if (!char.IsDigit(recurringDate, i))
			{
				throw new InvalidExpressionException(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.InvalidRecurringDate"));
			}
		}
		Border = new BevelBorder(BevelBorderType.Raised, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
		base.Name = recurringDate;
		// Digits 0-1 give the month and 2-3 the day: 0612 gives month 6, day 12 and Text 12.
		_month = Convert.ToInt32(recurringDate.Substring(0, 2));
		_day = Convert.ToInt32(recurringDate.Substring(2, 2));
		Text = _day.ToString();
	}

	internal RecurringDateElement(object source)
		: base(source)
	{
		if (source != null && source is RecurringDateElement)
		{
			_month = ((RecurringDateElement)source).Month;
			_day = ((RecurringDateElement)source).Day;
			base.Name = ((RecurringDateElement)source).Name;
			// If the base copy left Text empty the day number is shown, otherwise the source's
			// Text is kept; a source of another type leaves month and day at 0.
			if (Text == null || Text.Length == 0)
			{
				Text = _day.ToString();
				return;
			}
			Text = ((RecurringDateElement)source).Text;
		}
	}

	public override object Clone()
	{
		return new RecurringDateElement(this);
	}
}
