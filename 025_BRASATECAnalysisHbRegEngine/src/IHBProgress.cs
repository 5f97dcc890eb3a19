/*
 * Callback surface through which a run reports status, graph setup and utility data, polls for
 * cancellation, and signals an abort with a reason or completion with a result status.
 */
using System;

namespace BRASATEC.Analysis.HbReg.Engine
{
    public interface IHBProgress
    {
        void Abort(String strReason);

        void Start();

        void SetGraphLegendText(String strLegend, String strHorzAxis, String strVertAxis);

        void SetGraphXScale(Int32 iXConvergence, Int32 iTotalIters);

        void SetGraphingSkipFactor(Int32 iSkipFactor);

        void SetStatusMessage(String strMsg, Double dProgress);

        void SetGraphStatistics(String strStats);

        void SetVariableLabels(String[] astrLabels);

        /// <summary>
        /// Each call passes the iteration number and two utility arrays, one for the graph and one
        /// for display.
        /// </summary>
        void SetGraphUtilities(Int32 iIteration, Double[] adGraphUtils, Double[] adDisplayUtils);

        Boolean CheckForCancel();

        void Finished(Shared.OperationResult.OperationResultStatus result);
    }
}
