using BRASATEC.Shared.OperationResult;

namespace BRASATEC.Analysis.Mbc.Hb
{
	/// <summary>
	/// Shows an HB run as it goes: status text, the iteration graph and its statistics, and lets
	/// the user cancel.
	/// </summary>
	public interface IHBProgress
	{
		/// <summary>
		/// Stops the display of a run that cannot go on, giving the reason.
		/// </summary>
		void Abort(string strReason);

		void Start();

		/// <summary>
		/// dProgress is the fraction of the run done, from 0 to 1.
		/// </summary>
		void SetStatusMessage(string strMsg, double dProgress);

		/// <summary>
		/// The x axis: the iteration where burn-in ends and the total iteration count.
		/// </summary>
		void SetGraphXScale(int iXConvergence, int iTotalIters);

		void SetGraphLegendText(string strLegend, string strHorzAxis, string strVertAxis);

		/// <summary>
		/// How many iterations lie between two graphed points.
		/// </summary>
		void SetGraphingSkipFactor(int iSkipFactor);

		void SetVariableLabels(string[] astrLabels);

		void SetGraphStatistics(string strStats);

		void SetGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils);

		/// <summary>
		/// Polled each iteration; true stops the run.
		/// </summary>
		bool CheckForCancel();

		/// <summary>
		/// Called once when the run ends, however it ends.
		/// </summary>
		void Finished(OperationResultStatus result);
	}
}
