using BRASATEC.Analysis.LegacyHb;

namespace BRASATEC.Analysis.Mbc.Hb
{
	/// <summary>
	/// The model settings of an HB estimation: priors, constraints, covariates and output files.
	/// </summary>
	public interface IHBSettings
	{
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
	}
}
