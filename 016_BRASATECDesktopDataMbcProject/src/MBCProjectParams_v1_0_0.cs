/*
 * Holds every part of a project that is written to the project file: notes, data, demographics,
 * variables, respondent filter and weighting, counts settings, models, scenarios, netted variables
 * and the UI location. Each part field is created up front with a default instance. CopyValues
 * takes over the parts of a deserialized instance, and ConnectHooks must follow it, since it
 * attaches handlers to whichever part objects are current.
 */
using System.Xml.Serialization;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Data.XmlSerializers.Core;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Data.Mbc.Counts;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Data.Abstractions;
using BRASATEC.Extensions.File.Core;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    /// <summary>
    /// MBC project paramters define the parameters that are written to the XML file.
    /// </summary>
    public class MBCProjectParams_v1_0_0
    {
        /// <summary>
        /// Define all parameters in the MBC Project
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Each field initializer gives the part a fresh default instance until CopyValues or an
        /// import replaces it.
        /// </summary>
        public MBCData MBCData = new MBCData();

        public DemographicData DemographicData = new DemographicData();

        public VariableTable VariableTable = new VariableTable();

        public RespondentFilterInfo.RespondentFilterInfo RespondentFilterList = new RespondentFilterInfo.RespondentFilterInfo();

        public RespondentWeightInfo.RespondentWeightInfo RespondentWeightInfo = new RespondentWeightInfo.RespondentWeightInfo();

        public CountsSettings CountsSettings = new CountsSettings();
        
        public ModelManager ModelManager = new ModelManager();

        public MBCScenarioManager ScenarioManager = new MBCScenarioManager();

        public NettedVariableInfo NettedVariableManager = new NettedVariableInfo();

        public string UILocation { get; set; }

        /// <summary>
        /// Assigns every member from oParams, so handlers attached to the parts this instance held
        /// before do not carry over to the new ones.
        /// </summary>
        public void CopyValues(MBCProjectParams_v1_0_0 oParams)
        {
            this.Notes              = oParams.Notes;
            this.MBCData            = oParams.MBCData;
            this.DemographicData    = oParams.DemographicData;
            this.VariableTable      = oParams.VariableTable;
            this.RespondentFilterList = oParams.RespondentFilterList;
            this.RespondentWeightInfo = oParams.RespondentWeightInfo;
            this.CountsSettings     = oParams.CountsSettings;
            this.ModelManager = oParams.ModelManager;
            this.ScenarioManager = oParams.ScenarioManager;
            this.NettedVariableManager = oParams.NettedVariableManager;
            this.UILocation = oParams.UILocation;
        }

        /// <summary>
        /// Only MBCData and DemographicData receive the application settings; the one handler is
        /// subscribed to the DirtyChanged event of all nine parts, and each call adds it again
        /// rather than replacing it.
        /// </summary>
        public void ConnectHooks(IApplicationSettings appSettings, DirtyEventHandler delDirtyChanged)
        {
            this.MBCData.ApplicationSettings = appSettings;
            this.DemographicData.ApplicationSettings = appSettings;

            this.MBCData.DirtyChanged               += delDirtyChanged;
            this.DemographicData.DirtyChanged       += delDirtyChanged;
            this.VariableTable.DirtyChanged         += delDirtyChanged;
            this.RespondentFilterList.DirtyChanged  += delDirtyChanged;
            this.RespondentWeightInfo.DirtyChanged  += delDirtyChanged;
            this.CountsSettings.DirtyChanged        += delDirtyChanged;
            this.ModelManager.DirtyChanged          += delDirtyChanged;
            this.ScenarioManager.DirtyChanged       += delDirtyChanged;
            this.NettedVariableManager.DirtyChanged += delDirtyChanged;
        }
    }
}
