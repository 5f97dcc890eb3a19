#region using

using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

#endregion // using

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represent a range based cell element.
	/// </summary>
	public class RangeElement<T>
	{
		#region private fields

		private List<T> _relevantElements;
		private List<CellRange> _cellrRanges;

		#endregion

		#region properties

		/// <summary>
		/// Get formula infos
		/// </summary>
		public List<T> Objects
		{
			get
			{
				return this._relevantElements;
			}
		}
		
		/// <summary>
		/// Cell ranges
		/// </summary>
		public List<CellRange> CellRanges
		{
			get
			{
				return this._cellrRanges;
			}
		}

		#endregion

		#region ctor
		/// <summary>
		/// A RangeElement containing the relevant indexed element {T} and the CellRange covered by the element.
		/// </summary>
		/// <param name="objects">List of relevant elements, no duplicates allowed.</param>
		/// <param name="cellRanges"></param>
		public RangeElement(List<T> objects, List<CellRange> cellRanges)
		{
			// The lists are copied, so later changes to the caller's lists do not reach this
			// element. A null list throws here.
			_relevantElements = new List<T>(objects.Capacity);
			_relevantElements.AddRange(objects);

			_cellrRanges = new List<CellRange>(cellRanges.Capacity);
			_cellrRanges.AddRange(cellRanges);
		}
		/// <summary>
		/// A RangeElement containing the relevant indexed element {T} and the CellRange covered by the element
		/// </summary>
		/// <param name="obj">The relevant element.</param>
		/// <param name="cellRange"></param>
		public RangeElement(T obj, CellRange cellRange)
		{
			_relevantElements = new List<T>();
			_relevantElements.Add(obj);

			_cellrRanges = new List<CellRange>();
			_cellrRanges.Add(cellRange);
		}
		/// <summary>
		/// A RangeElement containing the uncertain yet to be settled indexed element {T}, to be acquired in objects property.
		/// and the CellRange covered by the element
		/// </summary>
        public RangeElement(List<CellRange> cellRanges)
		{
			_relevantElements = new List<T>();

			_cellrRanges = new List<CellRange>(cellRanges.Capacity);
			_cellrRanges.AddRange(cellRanges);
		}
		/// <summary>
		/// A RangeElement containing just the CellRange covered and the your indexed element
		/// will be stored in the <see cref="Objects" />.
		/// </summary>
		/// <param name="cellRange">range</param>
		public RangeElement(CellRange cellRange)
		{
			_relevantElements = new List<T>();

			_cellrRanges = new List<CellRange>();
			_cellrRanges.Add(cellRange);
		}


		#endregion // ctor

		#region instance method

		/// <summary>
		/// Get jointed (intersecting) formula info from this instance and the specified instances.
		/// When no common ranges are detected (much more common), NULL will be returned.
		/// </summary>
		/// <param name="element">Another range element.</param>
		/// <returns>Jointed formula info or NULL.</returns>
		public RangeElement<T> IntersecWith(RangeElement<T> element)
		{
			// these are how the intersections will be represented. If every single intersection in between this list has an item
			// that belongs to the collection in element, then an intersection is detected.
			List<CellRange> cellRanges = new List<CellRange>(this._cellrRanges.Count);
			foreach (var myRange in this._cellrRanges) // possibly 1 or more ranges.
			{
				// Every range of this element is paired with every range of the other, so m and n
				// ranges give up to m*n intersections.
				foreach (var comparer in element._cellrRanges) // possibly 1 range.
				{
					// intersectwith uses CellRange units.
					var intersectedRage = myRange.IntersectWith(comparer);
					// A null result means the pair does not overlap. Such pairs add nothing, so
					// disjoint pairs leave the list empty.
					if (intersectedRage != null)
					{
						cellRanges.Add(intersectedRage);
					}
				}

			}

			// With no overlap at all the result is null rather than an empty element, so callers
			// must check for null.
			if (cellRanges.Count == 0)
			{
				return null;
			}

			// The elements of both sides are concatenated without removing duplicates. An item
			// held by both sides appears twice in the result.
			var completeList = new List<T>(this._relevantElements.Count + element._relevantElements.Count);
			if (this._relevantElements != null && this._relevantElements.Count > 0)
			{
				completeList.AddRange(this._relevantElements);
			}

			if (element._relevantElements != null && element._relevantElements.Count > 0)
			{
				completeList.AddRange(element._relevantElements);
			}

			// when an intersection was detected, return a new RangeElementwith properties equal to the joints, properties including relevant elements 
			// and then the CellRange(s).
			return new RangeElement<T>(completeList, cellRanges);
		}

		#endregion // instance methods

		#region static

		/// <summary>
		/// Joints the lists of conditional formatting infos. 
		/// </summary>
		/// <param name="firstList">The first list.</param>
		/// <param name="secondList">The second list.</param>
		/// <returns>Jointed list</returns>
		public static List<RangeElement<T>> JointList(List<RangeElement<T>> firstList, List<RangeElement<T>> secondList)
		{
			List<RangeElement<T>> intersectedRanges = new List<RangeElement<T>>(firstList.Count + secondList.Count);
			// create a collection with all intersections detected 
			foreach (var first in firstList)
			{
				foreach (var second in secondList)
				{
                    // Each pair that overlaps gives one joined element. One element of the first
                    // list can appear in several results.
                    RangeElement<T> joint = first.IntersecWith(second);
					if (joint != null)
					{
						intersectedRanges.Add(joint);
					}
				}
			}

			// The result is empty rather than null when nothing overlaps, unlike IntersecWith.
			return intersectedRanges;
		}

        internal static List<RangeElement<T>> CreateFromCellRangeLists(params List<CellRange>[] collection)
		{
            List<RangeElement<T>> first = new List<RangeElement<T>>(collection.Length);
			foreach (var list in collection)
			{
				// Null or empty lists are skipped, so the result can be shorter than the argument
				// count.
				if (list != null && list.Count > 0)
				{
                    // Each element starts with an empty list of objects, to be filled in later
                    // through Objects.
                    first.Add(new RangeElement<T>(new List<T>(), list));
				}
			}

			if (first.Count == 0)
			{
				// Null is returned when no list had ranges, so callers must check for null rather
				// than for an empty list.
				first = null;
			}

			return first;
		}

		#endregion // static
	}

}
