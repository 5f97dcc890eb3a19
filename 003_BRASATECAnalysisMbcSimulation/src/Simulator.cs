/*
 * Declares the shared vocabulary of the simulation module: which simulator to run, how
 * combinatorial results are drawn, how netted variables are reported, and the interfaces a
 * simulator reads its inputs through. A caller picks a SimulatorType, gets an ISimulator for it,
 * and runs one scenario through SimulateAsync, passing every data source and output sink as an
 * argument.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Shared.ReportGrid.Abstractions;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    public enum SimulatorType
    {
        ChoiceProbability,
        CombinatorialChoices,
        Sensitivity
    };

    public enum CombinatorialDrawType
    {
        WeightedDraws,
        Draws,
        PointEstimates
    }

    public enum NettedVariableReporting
    {
        DependentsAndNets,
        DependentsOnly,
        NetsOnly
    }

    // Define the event handler
    public delegate void LabelChangedHandler(string strOldLabel, string strNewLabel);

    // Define the interfaces
    public interface IProjectDataProvider
    {
        /// <summary>
        /// Variables and categories are addressed by integer index; category labels and numeric
        /// values can be fetched for one category or as a whole sequence per variable.
        /// </summary>
        IEnumerable<string> VariableLabels { get; }
        IEnumerable<BRASATEC.Data.Abstractions.VariableType> VariableTypes { get; }
        BRASATEC.Data.Abstractions.VariableType GetVariableType(int var);
        IEnumerable<string> GetCategoryLabels(int var);
        string GetCategoryLabel(int var, int cat);
        IEnumerable<double> GetCategoryValues(int var);
        double GetCategoryValue(int var, int cat);
    }

    public interface INettedVariableInfo
    {
        /// <summary>
        /// Netted variables are keyed by label rather than index, and LabelChanged reports a rename
        /// with the old and new label so anything holding a label can follow it.
        /// </summary>
        IEnumerable<string> VariableLabels { get; }
        void AddVariable(NettedVariable variable);
        void RemoveVariable(string label);
        NettedVariable GetVariable(string label);
        void SetVariable(string label, NettedVariable variable);

        // Define the label changed event handler
        event LabelChangedHandler LabelChanged;
    }

    public interface ISimulator
    {
        /// <summary>
        /// Runs one scenario; the inputs, the report grid to write to, the output precision and the
        /// progress meter are all passed per call.
        /// </summary>
        Task SimulateAsync(
            ILicenseManager licenseManager,
            MBCScenario scenario,
            IVariableInfo varinfo,
            INettedVariableInfo netinfo,
            IData datainfo,
            IDemographicData demoinfo,
            ITaskListInfo tasklist,
            IUtilityManager utilinfo,
            IReportGrid reportgrid,
            int precision,
            IProgressMeter progress);
    }
}
