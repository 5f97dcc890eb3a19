/*
 * Holds the calendar's elements and offers re-enumerable filtered views of them: controls, plain
 * days, recurring dates, specific dates and all elements. Each view property builds a new view
 * object on every read, and each GetEnumerator call starts a FilteredElementEnumerator whose
 * MoveNext skips entries that fail its filter; the two date counts just enumerate those views.
 * FindDayElement scans the items by name or by day fields, and AddElement checks and usually
 * copies an element before adding it, or handing it to Replace if one of the same type and name
 * exists.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.PluginCalendar.WinForms;

internal class CalendarElements : Elements
{
	/// <summary>
	/// Each view keeps only the owner, so the same view can be enumerated repeatedly, each time
	/// with a new enumerator.
	/// </summary>
	private class ControlElementsView : IEnumerable
	{
		private Elements owner;

		public ControlElementsView(Elements owner)
		{
			this.owner = owner;
		}

		public IEnumerator GetEnumerator()
		{
			return new FilteredElementEnumerator(owner, ElementFilter.Controls);
		}
	}

	private class DayElementsView : IEnumerable
	{
		private Elements owner;

		public DayElementsView(Elements owner)
		{
			this.owner = owner;
		}

		public IEnumerator GetEnumerator()
		{
			return new FilteredElementEnumerator(this.owner, ElementFilter.PlainDays);
		}
	}

	private class RecurringDatesView : IEnumerable
	{
		private Elements owner;

		public RecurringDatesView(Elements owner)
		{
			this.owner = owner;
		}

		public IEnumerator GetEnumerator()
		{
			return new FilteredElementEnumerator(this.owner, ElementFilter.RecurringDates);
		}
	}

	private class SpecificDatesView : IEnumerable
	{
		private Elements owner;

		public SpecificDatesView(Elements owner)
		{
			this.owner = owner;
		}

		public IEnumerator GetEnumerator()
		{
			return new FilteredElementEnumerator(this.owner, ElementFilter.SpecificDates);
		}
	}

	private class AllElementsView : IEnumerable
	{
		private Elements owner;

		public AllElementsView(Elements owner)
		{
			this.owner = owner;
		}

		public IEnumerator GetEnumerator()
		{
			return new FilteredElementEnumerator(this.owner, ElementFilter.All);
		}
	}

	/// <summary>
	/// The filter is applied only in MoveNext; elements, index, returnIndex, min and max are
	/// inherited from ElementEnumerator.
	/// </summary>
	protected class FilteredElementEnumerator : ElementEnumerator
	{
		private ElementFilter filter;

		public FilteredElementEnumerator(Elements owner)
			: base(owner)
		{
			filter = ElementFilter.All;
		}

		public FilteredElementEnumerator(Elements owner, ElementFilter filter)
			: this(owner)
		{
			this.filter = filter;
		}

		public FilteredElementEnumerator(Elements owner, ElementFilter filter, bool returnIndices, int minIndex, int maxIndex)
			: this(owner, filter)
		{
			returnIndex = returnIndices;
			min = minIndex;
			max = maxIndex;
		}

		public override object Current
		{
			get
			{
				int num = ((elements != null) ? elements.Count : 0);
				// Throws with a localized message when index is negative or beyond Count.
				if (index < 0 || index > num)
				{
					throw new InvalidOperationException(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.IndexOutOfRange"));
				}
				if (elements != null)
				{
					// Every branch returns the same item, so Current yields elements[index]
					// whatever the filter.
					if (filter == ElementFilter.RecurringDates && elements[index] is RecurringDateElement)
					{
						return elements[index];
					}
					if (filter == ElementFilter.SpecificDates && elements[index] is SpecificDateElement)
					{
						return elements[index];
					}
					if (filter == ElementFilter.PlainDays && elements[index] is DayElement && !(elements[index] is RecurringDateElement) && !(elements[index] is SpecificDateElement))
					{
						return elements[index];
					}
					if (filter == ElementFilter.Controls)
					{
						return elements[index];
					}
					return elements[index];
				}
				return null;
			}
		}

		/// <summary>
		/// Steps index forward once, then past every item failing the filter, and reports whether
		/// it stopped inside the list. With items plain day, recurring date, plain day and the
		/// PlainDays filter, a call from index 0 skips index 1 and stops at 2 (true); the next call
		/// reaches 3, equal to Count (false).
		/// </summary>
		public override bool MoveNext()
		{
			int num = ((elements != null) ? elements.Count : 0);
			// A null element list ends enumeration at once instead of throwing.
			if (elements == null)
			{
				return false;
			}
			index++;
			if (filter == ElementFilter.RecurringDates)
			{
				while (index < num && !(elements[index] is RecurringDateElement))
				{
					index++;
				}
			}
			else if (filter == ElementFilter.SpecificDates)
			{
				while (index < num && !(elements[index] is SpecificDateElement))
				{
					index++;
				}
			}
			else if (filter == ElementFilter.PlainDays)
			{
				// Recurring and specific date elements derive from DayElement, so they must be
				// excluded explicitly to leave only plain days.
				while (index < num && (!(elements[index] is DayElement) || elements[index] is RecurringDateElement || elements[index] is SpecificDateElement))
				{
					index++;
				}
			}
			else if (filter == ElementFilter.Controls)
			{
				while (index < num && !(elements[index] is Control))
				{
					index++;
				}
			}
			else
			{
				// ElementFilter.All, and any other filter value, stops on any IElement.
				while (index < num && !(elements[index] is IElement))
				{
					index++;
				}
			}
			return index < num;
		}
	}


	internal CalendarElements()
	{
	}

	/// <summary>
	/// Each read walks the whole item list through the filtered view.
	/// </summary>
	internal int SpecificDateCount
	{
		get
		{
			int num = 0;
			foreach (SpecificDateElement item in SpecificDates)
			{
				num++;
			}
			return num;
		}
	}

	internal int RecurringDateCount
	{
		get
		{
			int num = 0;
			foreach (RecurringDateElement item in RecurringDates)
			{
				num++;
			}
			return num;
		}
	}

	internal IEnumerable ControlElements => new ControlElementsView(this);

	internal IEnumerable DayElements => new DayElementsView(this);

	internal IEnumerable RecurringDates => new RecurringDatesView(this);

	internal IEnumerable SpecificDates => new SpecificDatesView(this);

	internal IEnumerable AllElements => new AllElementsView(this);

	/// <summary>
	/// With matchDayName, returns the first DayElement whose Name is the day's text and whose Day
	/// equals day. Otherwise a specific date matching year, month and day ends the search, while
	/// recurring matches (day and month) and plain matches (day only) just overwrite result, so the
	/// last one wins: for month 3, day 5, a plain day 5 followed by a recurring month 3 day 5
	/// yields the recurring one. Returns null if nothing matches.
	/// </summary>
	internal virtual object FindDayElement(int year, int month, int day, bool matchDayName)
	{
		object result = null;
		for (int i = 0; i < base.items.Count; i++)
		{
			if (matchDayName)
			{
				if (!(items[i] is DayElement) || !((IElement)items[i]).Name.Equals(day.ToString()) || ((DayElement)items[i]).Day != day)
				{
					continue;
				}
				result = items[i];
				break;
			}
			if (items[i] is DayElement)
			{
				if (items[i] is SpecificDateElement)
				{
					if (((SpecificDateElement)items[i]).Day == day && ((SpecificDateElement)items[i]).Month == month && ((SpecificDateElement)items[i]).Year == year)
					{
						result = items[i];
						break;
					}
				}
				else if (items[i] is RecurringDateElement)
				{
					if (((RecurringDateElement)items[i]).Day == day && ((RecurringDateElement)items[i]).Month == month)
					{
						result = items[i];
					}
				}
				else if (((DayElement)items[i]).Day == day)
				{
					result = items[i];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the index from Add or Replace, or -1 for null or an element that is neither an
	/// ElementControl nor an ElementWindowless.
	/// </summary>
	internal int AddElement(object element, bool useInstance)
	{
		object obj;
		string name;
		int result = -1;
		if (element == null)
		{
			return result;
		}
		if (!useInstance)
		{
			// Recurring and specific dates must be tested before DayElement, their base; otherwise
			// they would be copied as plain days and fail the 1 to 31 check, e.g. a recurring name
			// 0612 parses to 612.
			if (element is RecurringDateElement)
			{
				name = ((RecurringDateElement)element).Name;
				obj = new RecurringDateElement(element);
			}
			else if (element is SpecificDateElement)
			{
				name = ((SpecificDateElement)element).Name;
				obj = new SpecificDateElement(element);
			}
			else if (element is DayElement)
			{
				name = ((DayElement)element).Name;
				int dayNumber;
				// A non-numeric name surfaces as a general Exception with the localized message,
				// not the FormatException.
				try
				{
					dayNumber = Convert.ToInt32(name);
				}
				catch (Exception)
				{
					throw new Exception(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.AddingDayElementsNotSupported"));
				}
				if (dayNumber < 1 || dayNumber > 31)
				{
					throw new Exception(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.AddingDayElementsNotSupported"));
				}
				obj = new DayElement(element);
			}
			else if (element is YearElement)
			{
				name = ((ElementWindowless)element).Name;
				if (name != "Year")
				{
					throw new Exception(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.AddingYearElementsNotSupported"));
				}
				obj = new YearElement(element);
			}
			else if (element is WeekdaysElement)
			{
				name = ((WeekdaysElement)element).Name;
				if (name != "Weekdays")
				{
					throw new Exception(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.AddingWeekdaysElementsNotSupported"));
				}
				obj = new WeekdaysElement(element);
			}
			else if (element is MonthElement)
			{
				name = ((ElementWindowless)element).Name;
				if (name != "Month")
				{
					throw new Exception(PluginCalendarResource.ResourceManager.GetString("PluginCalendar.AddingMonthElementsNotSupported"));
				}
				obj = new MonthElement(element);
			}
			else if (element is ElementControl)
			{
				name = ((ElementControl)element).Name;
				obj = ((ElementControl)element).Clone();
			}
			else
			{
				if (!(element is ElementWindowless))
				{
					return result;
				}
				name = ((ElementWindowless)element).Name;
				obj = ((ElementWindowless)element).Clone();
			}
		}
		else if (element is ElementControl)
		{
			name = ((ElementControl)element).Name;
			obj = (ElementControl)element;
		}
		else
		{
			if (!(element is ElementWindowless))
			{
				return result;
			}
			name = ((ElementWindowless)element).Name;
			obj = (ElementWindowless)element;
		}
		// The lookup uses the stored object's runtime type and name, so a matching element goes to
		// Replace rather than being added twice; notification follows only a real index.
		object existing = FindByType(obj.GetType(), name);
		result = ((existing == null) ? base.items.Add(obj) : Replace(obj, existing));
		if (result != -1)
		{
			FireElementNotify(obj);
		}
		return result;
	}
}
