using System.Collections.Generic;

using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.LegacyHb;

namespace BRASATEC.Analysis.Mbc.Hb
{
	/// <summary>
	/// The settings and built respondents an HB estimation reads.
	/// </summary>
	public interface IHBDataProvider : IHBSettings
	{
		int BurnInIterations { get; }
		int NumDrawsToSave { get; }
		int SkipDraws { get; }
		int SkipGraph { get; }
		int SkipPrinting { get; }

		IEnumerable<string> VariableLabels { get; }
		int NumVariables { get; }

		/// <summary>
		/// Column counts of the design blocks, adding up to NumVariables.
		/// </summary>
		int[] VariableGroups { get; }
		int NumRespondents { get; }

		BuildRespondent GetRespondent(int idx);
	}
}
