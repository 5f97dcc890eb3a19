using System.Collections.Generic;

using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.LegacyHb;

namespace BRASATEC.Analysis.Mbc.Hb
{
	/// <summary>
	/// The settings and built respondents an HB estimation reads.
	/// </summary>
	public interface IHBDataProvider
	{
		int BurnInIterations { get; }
		int NumDrawsToSave { get; }
		int SkipDraws { get; }
		int SkipGraph { get; }
		int SkipPrinting { get; }

		/// <summary>
		/// Pairs of column indexes (see Build.CreateConstraintList); null for none.
		/// </summary>
		int[][] Constraints { get; }
		int PriorDegreesOfFreedom { get; }
		double PriorVariance { get; }
		double TargetAcceptance { get; }

		/// <summary>
		/// 0 asks for a seed from the clock.
		/// </summary>
		int RandomSeed { get; }
		GraphData GraphData { get; }

		bool UseCovariates { get; }

		/// <summary>
		/// The covariate labels, read when UseCovariates is set.
		/// </summary>
		string[] Covariates { get; }

		/// <summary>
		/// Whether the alpha draws, the prior covariance matrix and the log are written to files.
		/// </summary>
		bool ALP { get; }
		bool PRC { get; }
		bool LOG { get; }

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
