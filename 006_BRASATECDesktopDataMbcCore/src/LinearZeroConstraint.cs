using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
	/// <summary>
	/// Zero linear constraints are defined when the variable has
	/// continuous values which need to be ranked greater/less zero
	/// (e.g. y = 0)
	/// </summary>
	/// <example>
	/// Pan 1's Temperature should be greater than zero.
	/// </example>
	public class LinearZeroConstraint : Constraint
    {
		/// <summary>
		/// Gets or sets the variable the constraint applies to.
		/// </summary>
		public string Variable { get; set; }

		/// <summary>
		/// Returns a zero linear constraint object.
		/// </summary>
        public LinearZeroConstraint()
			: base()
		{
			// Comparator is not set here, so it keeps the enum's default value until it is
			// assigned.
			this.Type = ConstraintType.LinearZero;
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
			string sVarLabel = "(no label)";

			if (provider.ContainsVariableSpec(this.Variable))
			{
				if (provider.IsGroup(this.Variable))
				{
					int[] aiVars = null;
					AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;

					provider.GetVariableSpec(this.Variable, ref sVarLabel, ref aiVars, ref codingMethod, ref aiLabels);
				}
				else
				{
					int iVar = -1;
					AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;
					provider.GetVariableSpec(this.Variable, ref iVar, ref codingMethod, ref aiLabels);

					sVarLabel = varinfo.GetVariableLabel(iVar);
				}
			}
			if (this.Comparator == ConstraintComparator.GreaterThan)
				return string.Format("'{0}' should be greater than zero", sVarLabel);
			if (this.Comparator == ConstraintComparator.LessThan)
				return string.Format("'{0}' should be less than zero", sVarLabel);
			// Comparators other than GreaterThan and LessThan cannot be described, so they throw.
			throw new System.Exception("how did we get here?");
		}
	}
}
