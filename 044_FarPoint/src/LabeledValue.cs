using System;
using FarPoint.CalcEngine;

/// <summary>
/// Storing data for listing in AutoFilter and other features
/// </summary>
internal class LabeledValue : IComparable<LabeledValue>, IEquatable<LabeledValue>
{
	// text is displayed text
	// value is used when filtering

	/// <summary>
	/// Formatted text
	/// </summary>
	public string Text;
	/// <summary>
	/// real value
	/// </summary>
	public object Value;

	/// <summary>
	/// Initializes a new instance of the <see cref="LabeledValue"/> class.
	/// </summary>
	/// <param name="obj">The obj.</param>
	/// <param name="text">The text.</param>
	public LabeledValue(object obj, string text)
	{
		this.Value = obj;
		this.Text = text;
	}

	/// <summary>
	/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
	/// </summary>
	/// <returns>
	/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
	/// </returns>
	public override string ToString()
	{
		return this.Text;
	}

	/// <summary>
	/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
	/// </summary>
	/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
	/// <returns>
	/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
	/// </returns>
	public override bool Equals(object obj)
	{
        if (obj is LabeledValue)
        {
            LabeledValue lo = obj as LabeledValue;
            if (this.Text == lo.Text)
            {
                // Text must match first. Values must then share a type, though DateTime and
                // DateTimeOffset count as one kind and are compared through their numeric form.
                if (this.Value.GetType() == lo.Value.GetType() || ((this.Value is DateTime || this.Value is DateTimeOffset) && (lo.Value is DateTime || lo.Value is DateTimeOffset)))
                {
                    if (this.Value is DateTime || this.Value is DateTimeOffset)
                        return CalcConvert.ToDouble(this.Value) == CalcConvert.ToDouble(lo.Value);
                    else
                        return object.Equals(this.Value, lo.Value);
                }
            }
        }
        return false;
	}
    
    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
    /// </returns>
	public override int GetHashCode()
	{
        // Equal objects always have equal Text, so hashing on Text alone stays consistent with
        // Equals.
        return this.Text.GetHashCode();
	}

    #region IComparable<LabeledValue> Members

    /// <summary>
    /// Dates sort after non-dates. Later years sort first, and within a year earlier days sort
    /// first. Any two non-dates compare as 0.
    /// </summary>
    int IComparable<LabeledValue>.CompareTo(LabeledValue other)
    {
        bool dateTime = this.Value is DateTime || this.Value is DateTimeOffset;
        bool dateTime2 = other.Value is DateTime || other.Value is DateTimeOffset;

        if (dateTime)
        {
            if (!dateTime2)
                return 1;

            System.DateTime dt1 = CalcConvert.ToDateTime(this.Value);
            System.DateTime dt2 = CalcConvert.ToDateTime(other.Value);
            if (dt1.Year == dt2.Year)
            {
                // The cast truncates the fraction of a day, so times on the same day give 0 and
                // fall back to comparing Text ignoring case.
                int diff = (int)(dt1.ToOADate() - dt2.ToOADate());
                if (diff == 0)
                {
                    return string.Compare(this.Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
                }
                else
                    return diff;
            }
            else
                return (dt2.Year - dt1.Year);
        }
        else if (dateTime2)
            return -1;

        return 0; //Not compared.
    }

    bool IEquatable<LabeledValue>.Equals(LabeledValue other)
    {
        // Equality here follows Equals(object), so it stays consistent with GetHashCode.
        return this.Equals((object)other);
    }
    #endregion
}
