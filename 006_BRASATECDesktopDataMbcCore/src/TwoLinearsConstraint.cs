using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using System;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
	/// <summary>
	/// TwoLinears constraints are defined when two variables over continuous
	/// values are compared (i.e. y = 0 and y = x)
	/// </summary>
	/// <example>
	/// Pan 1's Temperature greater than Pan 2's Temperature
	/// </example>
	public class TwoLinearsConstraint : Constraint
	{
		/// <summary>
		/// Gets or sets the first variable of the constraint.
		/// </summary>
		public string Variable1 { get; set; }

		/// <summary>
		/// Gets or sets the second variable of the constraint.
		/// </summary>
		public string Variable2 { get; set; }

		/// <summary>
		/// Returns a TwoLinear constraint object with the correct type set.
		/// </summary>
		public TwoLinearsConstraint()
			: base()
		{
			this.Type = ConstraintType.TwoLinears;
		}

		/// <summary>
		/// Returns a string representation of this object.
		/// </summary>
		/// <param name="varinfo">Variable information.</param>
		/// <param name="provider">Constraint data provider.</param>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString(IVariableInfo varinfo, IConstraintDataProvider provider)
		{
			// Labels start empty, so a variable the provider does not know shows as ''.
			string sVar1Label = string.Empty;
			string sVar2Label = string.Empty;

			if (provider.ContainsVariableSpec(this.Variable1))
			{
				if (provider.IsGroup(this.Variable1))
				{
					int[] aiVars = null;
					AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;
					provider.GetVariableSpec(this.Variable1, ref sVar1Label, ref aiVars, ref codingMethod, ref aiLabels);
				}
				else
				{
					int iVar = -1;
					AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;
					provider.GetVariableSpec(this.Variable1, ref iVar, ref codingMethod, ref aiLabels);

					sVar1Label = varinfo.GetVariableLabel(iVar);
				}
			}

			if (provider.ContainsVariableSpec(this.Variable2))
			{
				if (provider.IsGroup(this.Variable2))
				{
					int[] aiVars = null;
					AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;
					provider.GetVariableSpec(this.Variable2, ref sVar2Label, ref aiVars, ref codingMethod, ref aiLabels);
				}
				else
				{
					int iVar = -1;
					AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;
					provider.GetVariableSpec(this.Variable2, ref iVar, ref codingMethod, ref aiLabels);

					sVar2Label = varinfo.GetVariableLabel(iVar);
				}
			}

			if (this.Comparator == ConstraintComparator.GreaterThan)
				return string.Format("Prefer '{0}' to '{1}'",  sVar1Label, sVar2Label);
			if (this.Comparator == ConstraintComparator.LessThan)
				return string.Format("Prefer '{0}' to '{1}'",  sVar2Label, sVar1Label);
			throw new Exception("how did we get here?");
		}
	}
}
