/*
 * Records what a Logit or HB estimation reports, so that one object can be passed to either
 * estimation. Abort, AddMessage and SetStatusMessage text goes into Messages, CheckForCancel
 * returns Cancel, and Finished keeps the final status in Result. Graph, report and display calls
 * are accepted and ignored.
 */
using System.Collections.Generic;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Analysis.Mbc.Logit;
using BRASATEC.Shared.OperationResult;

namespace BRASATEC.Desktop.Tests.Support
{
    /// <summary>
    /// Progress of an estimation as the estimation queue would show it; Cancel makes the run see a
    /// cancel request.
    /// </summary>
    internal class Progress : ILogitProgress, IHBProgress
    {
        /// <summary>
        /// Set before the run starts; while true, each cancel check the estimation makes sees a
        /// cancel request.
        /// </summary>
        public bool Cancel { get; set; }
        public List<string> Messages { get; } = new List<string>();
        /// <summary>
        /// Stays null until Finished is called.
        /// </summary>
        public OperationResultStatus? Result { get; private set; }

        public void Abort(string strReason) => Messages.Add(strReason);
        public void ShowProgress() { }
        public void AddMessage(string strText, double dProgress) => Messages.Add(strText);
        public bool CheckForCancel() => Cancel;
        public void SetFinalReport(bool bCompleted, string strReport) { }
        public void Start() { }
        public void SetStatusMessage(string strMsg, double dProgress) => Messages.Add(strMsg);
        public void SetGraphXScale(int iXConvergence, int iTotalIters) { }
        public void SetGraphLegendText(string strLegend, string strHorzAxis, string strVertAxis) { }
        public void SetGraphingSkipFactor(int iSkipFactor) { }
        public void SetVariableLabels(string[] astrLabels) { }
        public void SetGraphStatistics(string strStats) { }
        public void SetGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils) { }
        public void Finished(OperationResultStatus result) => Result = result;
    }
}
