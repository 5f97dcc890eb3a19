using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    /// <summary>
    /// PartWorthConstraint constraints are defined when the variable has
    /// categories which need to be ranked (i.e. one category is greater or
    /// lesser than the other)
    /// </summary>
    /// <example>
    /// Pan 1's Temperature greater than Pan 2's Temperature.
    /// </example>
    public class PartWorthConstraint : Constraint
    {
        /// <summary>
        /// Gets or sets the variable the constraint applies to.
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// Gets or sets the first category for the constraint (starting from
        /// zero).
        /// </summary>
        public int Category1 { get; set; }

        /// <summary>
        /// Gets or sets the second category for the constraint (starting from
        /// zero).
        /// </summary>
        public int Category2 { get; set; }

        /// <summary>
        /// Returns a partworth constraint object with the correct type and
        /// comparator set.
        /// </summary>
        public PartWorthConstraint()
			: base()
		{
			// The comparator defaults to GreaterThan. ToString always says that Category1 is
			// preferred, whatever the comparator is.
			this.Type = ConstraintType.PartWorth;
			this.Comparator = ConstraintComparator.GreaterThan;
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
			string sCat1Label = "(no label)";
			string sCat2Label = "(no label)";

			if (provider.ContainsVariableSpec(this.Variable))
			{
				// A group variable has no single variable index, so category labels are built from
				// the group label and a 1-based number. For example, category 0 of "Size" becomes
				// "Size_1".
				if (provider.IsGroup(this.Variable))
				{
					int[] aiVars = null;
                    AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;

					provider.GetVariableSpec(this.Variable, ref sVarLabel, ref aiVars, ref codingMethod, ref aiLabels);

					sCat1Label = string.Format("{0}_{1}", sVarLabel, this.Category1 + 1);
					sCat2Label = string.Format("{0}_{1}", sVarLabel, this.Category2 + 1);
				}
				else
				{
					int iVar = -1;
                    AttributeCodingMethod codingMethod = AttributeCodingMethod.PartWorth;
					int[] aiLabels = null;
					provider.GetVariableSpec(this.Variable, ref iVar, ref codingMethod, ref aiLabels);

					// A single variable is looked up through its index, with categories counted
					// from zero.
					sVarLabel = varinfo.GetVariableLabel(iVar);
					sCat1Label = varinfo.GetVariableCategoryLabel(iVar, this.Category1);
					sCat2Label = varinfo.GetVariableCategoryLabel(iVar, this.Category2);
				}
			}
			// If the provider does not know the variable, every label stays "(no label)".
			return string.Format("'{0}': Prefer '{1}' to '{2}'", sVarLabel, sCat1Label, sCat2Label);
		}
	}
}
