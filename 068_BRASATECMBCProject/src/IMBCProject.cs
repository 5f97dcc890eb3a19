/*
 * Defines what an MBC project offers the rest of the program: its data, demographics, variable
 * table, task list, respondent filter and weights, counts settings, and the model, utility,
 * scenario, covariate and netted-variable managers. It also carries error queries and dirty-change
 * events from its base interfaces.
 */
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Simulation;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.MBC.Counts;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.MBC.Project
{
    public interface IMBCProject : IProject, ISupportErrorQueries, ISupportDirtyEvents
    {
        #region UI
        /// <summary>
        /// In the implementation, while this is true, requests to mark the project dirty are
        /// ignored.
        /// </summary>
        bool InitializingUI { get; set; }
        #endregion UI

        #region Properties
        IData DataInfo { get; }
        IDemographicData DemographicData { get; }
        IVariableInfo VariableInfo { get; }
        ITaskListInfo TaskListInfo { get; }

        bool UseRespondentFilter{ get; set; }
        IRespondentFilterInfo RespondentFilterInfo { get; }

	    IRespondentWeightInfo RespondentWeightInfo { get; }

		ICountsSettings CountsSettingsInfo { get; }
        IModelManager ModelManager { get; }
        IUtilityManager UtilityManager { get; }
        IScenarioManager ScenarioManager { get; }
        ICovariateInfoProvider CovariateInfoProvider { get; }
        INettedVariableInfo NettedVariableManager { get; }
		#endregion Properties
    }
}
