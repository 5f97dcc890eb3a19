/*
 * Declares the contracts for a conjoint project: IMBCProject joins the general project,
 * error-query and dirty-event contracts with read access to the data, filter, weight, counts,
 * model, utility, scenario, covariate and netted-variable components, and IScenarioManager
 * describes a collection of simulation scenarios keyed by label.
 */
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Counts;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Analysis.Mbc.Simulation;
using System.Collections.Generic;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    public interface IMBCProject : IProject, ISupportErrorQueries, ISupportDirtyEvents
    {
        bool InitializingUI { get; set; }
        IData DataInfo { get; }
        IDemographicData DemographicData { get; }
        IVariableInfo VariableInfo { get; }
        ITaskListInfo TaskListInfo { get; }
        /// <summary>
        /// The filter switch is settable on its own, apart from the filter definition exposed
        /// below.
        /// </summary>
        bool UseRespondentFilter { get; set; }
        IRespondentFilterInfo RespondentFilterInfo { get; }
        IRespondentWeightInfo RespondentWeightInfo { get; }
        ICountsSettings CountsSettingsInfo { get; }

        IModelManager ModelManager { get; }
        IUtilityManager UtilityManager { get; }
        
        IScenarioManager ScenarioManager { get; }
        ICovariateInfoProvider CovariateInfoProvider { get; }
        INettedVariableInfo NettedVariableManager { get; }
    }

    /// <summary>
    /// Scenarios are addressed only by their string label, through the indexer and through the get,
    /// set and remove methods.
    /// </summary>
    public interface IScenarioManager
    {
        int ScenarioCount { get; }

        IEnumerable<string> ScenarioLabels { get; }
        MBCScenario this[string strLabel] { get; }

        /// <summary>
        /// The empty default lets a caller ask for a fresh label without proposing one.
        /// </summary>
        string SuggestLabel(string strCandidate="");
        void AddScenario(MBCScenario scenario);
        void RemoveScenario(string label);
        MBCScenario GetScenario(string label);
        void SetScenario(string label, MBCScenario scenario);
    }
}
