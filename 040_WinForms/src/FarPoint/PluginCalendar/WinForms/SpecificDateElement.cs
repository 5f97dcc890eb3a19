/*
 * A day element for one calendar date, built from an eight-digit year, month and day string or
 * copied from another element; Clone goes through the copy constructor.
 */
using System;
using System.Data;
using System.Drawing;
using FarPoint.Win;

namespace FarPoint.PluginCalendar.WinForms;

public class SpecificDateElement : DayElement
{
	private int _year;

	private int _month;

	private int _day;

	public bool Visible => base.Visible;

	public string Name => base.Name;

	/// <summary>
	/// Built on every read, so an invalid month or day, which the constructor does not check beyond
	/// requiring digits, throws ArgumentOutOfRangeException here.
	/// </summary>
	public virtual DateTime SpecificDate => new DateTime(_year, _month, _day);

	public virtual int Year => _year;

	public virtual int Month => _month;

	public override int Day => _day;

	public SpecificDateElement(string specificDate)
	{
		if (specificDate.Length != 8)
		{
			throw new InvalidExpressionException(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.InvalidDate"));
		}
		for (int i = 0; i < specificDate.Length; i++)
		{
			if (!char.IsDigit(specificDate, i))
			{
				throw new InvalidExpressionException(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.InvalidDate"));
			}
		}
		Border = new BevelBorder(BevelBorderType.Raised, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
		base.Name = specificDate;
		// Digits 0-3 are the year, 4-5 the month and 6-7 the day: 00010203 gives year 1, month 2,
		// day 3 and Text 3.
		_year = Convert.ToInt32(specificDate.Substring(0, 4));
		_month = Convert.ToInt32(specificDate.Substring(4, 2));
		_day = Convert.ToInt32(specificDate.Substring(6, 2));
		Text = _day.ToString();
	}

	internal SpecificDateElement(object source)
		: base(source)
	{
		if (source != null && source is SpecificDateElement)
		{
			_year = ((SpecificDateElement)source).Year;
			_month = ((SpecificDateElement)source).Month;
			_day = ((SpecificDateElement)source).Day;
			base.Name = ((SpecificDateElement)source).Name;
			// Keeps the source's Text unless the base copy left Text empty, then shows the day
			// number; a source of another type leaves year, month and day at 0.
			if (Text == null || Text.Length == 0)
			{
				Text = _day.ToString();
				return;
			}
			Text = ((SpecificDateElement)source).Text;
		}
	}

	public override object Clone()
	{
		return new SpecificDateElement(this);
	}
}
