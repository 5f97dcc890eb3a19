using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using System;
using System.Xml.Serialization;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    /// <summary>
    /// Base class of the constraints that can be placed on the estimates.
    /// </summary>
	[XmlInclude(typeof(PartWorthConstraint))]
	[XmlInclude(typeof(LinearZeroConstraint))]
	[XmlInclude(typeof(TwoLinearsConstraint))]
	public abstract class Constraint : IComparable
	{

		/// <summary>
		/// Gets or sets the comparator of this constraint object.
		/// </summary>
		/// <remarks>
		/// The comparator is how the partworths compare (&lt; or &gt;).
		/// </remarks>
		public ConstraintComparator Comparator { get; set; }

		/// <summary>
		/// Gets or sets the type of this constraint object.
		/// </summary>
		[XmlIgnore]
		public ConstraintType Type { get; protected set; }

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an integer that indicates whether 
		/// the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
		/// </summary>
		/// <returns>
		/// A value that indicates the relative order of the objects being compared. The return value has these meanings: 
		/// Value 
		/// Meaning 
		/// Less than zero 
		/// This instance precedes <paramref name="obj"/> in the sort order. 
		/// Zero 
		/// This instance occurs in the same position in the sort order as <paramref name="obj"/>. 
		/// Greater than zero 
		/// This instance follows <paramref name="obj"/> in the sort order. 
		/// </returns>
		/// <param name="obj">An object to compare with this instance.</param>
		public int CompareTo(object obj)
		{
			// The sort order is: first by variable (Variable1 for TwoLinears); then for the same
			// variable, PartWorth comes before LinearZero, which comes before TwoLinears.
			if (obj is Constraint)
			{

				if (this is PartWorthConstraint)
				{
					PartWorthConstraint clThis = this as PartWorthConstraint;
					if (obj is PartWorthConstraint)
					{
						PartWorthConstraint clOther = obj as PartWorthConstraint;
						// Two PartWorth constraints on the same variable are ordered by Category1
						// and then Category2.
						int iCompare = clThis.Variable.CompareTo(clOther.Variable);
						if (iCompare < 0)
							return -1;
						if (iCompare > 0)
							return 1;
						if (clThis.Category1 < clOther.Category1)
							return -1;
						if (clThis.Category1 > clOther.Category1)
							return 1;
						if (clThis.Category2 < clOther.Category2)
							return -1;
						if (clThis.Category2 > clOther.Category2)
							return 1;
						return 0;
					}
					if (obj is LinearZeroConstraint)
					{
						LinearZeroConstraint clOther = obj as LinearZeroConstraint;
						int iCompare = clThis.Variable.CompareTo(clOther.Variable);
						if (iCompare != 0)
							return iCompare;
						return -1;
					}
					if (obj is TwoLinearsConstraint)
					{
						TwoLinearsConstraint clOther = obj as TwoLinearsConstraint;
						int iCompare = clThis.Variable.CompareTo(clOther.Variable1);
						if (iCompare != 0)
							return iCompare;
						return -1;
					}
				}
				else if (this is LinearZeroConstraint)
				{
					LinearZeroConstraint clThis = this as LinearZeroConstraint;
					if (obj is PartWorthConstraint)
					{
						PartWorthConstraint clOther = obj as PartWorthConstraint;
						int iCompare = clThis.Variable.CompareTo(clOther.Variable);
						if (iCompare != 0)
							return iCompare;
						return 1;
					}
					if (obj is LinearZeroConstraint)
					{
						LinearZeroConstraint clOther = obj as LinearZeroConstraint;
						return clThis.Variable.CompareTo(clOther.Variable);
					}
					if (obj is TwoLinearsConstraint)
					{
						TwoLinearsConstraint clOther = obj as TwoLinearsConstraint;
						int iCompare = clThis.Variable.CompareTo(clOther.Variable1);
						if (iCompare != 0)
							return iCompare;
						return -1;
					}
				}
				else if (this is TwoLinearsConstraint)
				{
					TwoLinearsConstraint clThis = this as TwoLinearsConstraint;
					if (obj is PartWorthConstraint)
					{
						PartWorthConstraint clOther = obj as PartWorthConstraint;
						int iCompare = clThis.Variable1.CompareTo(clOther.Variable);
						if (iCompare != 0)
							return iCompare;
						return 1;
					}
					if (obj is LinearZeroConstraint)
					{
						LinearZeroConstraint clOther = obj as LinearZeroConstraint;
						int iCompare = clThis.Variable1.CompareTo(clOther.Variable);
						if (iCompare != 0)
							return iCompare;
						return 1;
					}
					if (obj is TwoLinearsConstraint)
					{
						TwoLinearsConstraint clOther = obj as TwoLinearsConstraint;
						int iCompare = clThis.Variable1.CompareTo(clOther.Variable1);
						if (iCompare != 0)
							return iCompare;
						// Two TwoLinears constraints with the same Variable1 are ordered by
						// Variable2.
						return clThis.Variable2.CompareTo(clOther.Variable2);
					}
				}
			}
			// Anything that is not a Constraint, including null, returns -1.
			return -1; // can't compare
		}

		/// <summary>
		/// Returns a string representation of this object.
		/// </summary>
		/// <param name="varinfo">Variable information.</param>
		/// <param name="provider">Constraint data provider.</param>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public abstract string ToString(IVariableInfo varinfo, IConstraintDataProvider provider);
	}
}
