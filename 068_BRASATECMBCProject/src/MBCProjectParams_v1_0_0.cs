/*
 * Holds every persistent part of an MBC project in one XML-serializable object: notes, UI
 * location, data, demographics, variable table, filters, weights, counts settings, and the model,
 * scenario and netted-variable managers. CopyValues moves a deserialized instance into a live one,
 * and ConnectHooks then wires settings and dirty events to the owning project.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.MBC.Counts;
using BRASATEC.MBC.Models;

namespace BRASATEC.MBC.Project
{
    public class MBCProjectParams_v1_0_0
    {
	    #region Public methods
        /// <summary>
        /// Field initializers create the data, demographic, variable, filter and weight objects,
        /// and the constructor adds the four settings and manager objects, so no component field of
        /// a new instance is null.
        /// </summary>
        public MBCProjectParams_v1_0_0()
		{
            CountsSettings = new CountsSettings();
            ModelManager = new ModelManager();
            ScenarioManager = new MBCScenarioManager();
            NettedVariableManager = new NettedVariableInfo();
		}
	    #endregion Public methods

        #region Project Params

            #region Notes

	        public string Notes { get; set; }

            #endregion Notes

            #region UILocation
            public string UILocation { get; set; }
            #endregion UILocation

            #region Member variables
                public MBCData MBCData = new MBCData();
	            public DemographicData DemographicData = new DemographicData();
                public VariableTable VariableTable = new VariableTable();
	            public RespondentFilterInfo RespondentFilterList = new RespondentFilterInfo(); 
                public RespondentWeightInfo RespondentWeightInfo = new RespondentWeightInfo();
                public CountsSettings CountsSettings;
                public ModelManager ModelManager;
                public MBCScenarioManager ScenarioManager;
                public NettedVariableInfo NettedVariableManager;
            #endregion Member variables
        #endregion Project Params
            #region CopyValues
            /// <summary>
            /// Assigns each component and string from oParams, replacing the objects this instance
            /// created. Dirty hooks on the replaced objects do not carry over, so ConnectHooks
            /// belongs after this call.
            /// </summary>
            public void CopyValues(MBCProjectParams_v1_0_0 oParams)
            {
                this.Notes = oParams.Notes;
                this.MBCData = oParams.MBCData;
                this.DemographicData = oParams.DemographicData;
                this.VariableTable = oParams.VariableTable;
                this.RespondentFilterList = oParams.RespondentFilterList;
                this.RespondentWeightInfo = oParams.RespondentWeightInfo;
                this.CountsSettings = oParams.CountsSettings;
                this.ModelManager = oParams.ModelManager;
                this.ScenarioManager = oParams.ScenarioManager;
                this.NettedVariableManager = oParams.NettedVariableManager;
                this.UILocation = oParams.UILocation;
            }
            #endregion CopyValues
        
            #region ConnectHooks
            /// <summary>
            /// Passes application settings to the data and demographic objects and subscribes
            /// delDirtyChanged to the dirty event of each of the nine components. Calling it twice
            /// subscribes the handler twice.
            /// </summary>
            public void ConnectHooks(IApplicationSettings IAppSettings, IRollbackManager IRollback, DirtyEventHandler delDirtyChanged)
            {            
                this.MBCData.ApplicationSettings = IAppSettings;
                this.DemographicData.ApplicationSettings = IAppSettings;
                
                this.MBCData.DirtyChanged += delDirtyChanged;
                ((ISupportDirtyEvents)this.DemographicData).DirtyChanged += delDirtyChanged;
                this.VariableTable.DirtyChanged += delDirtyChanged;
                ((ISupportDirtyEvents)this.RespondentFilterList).DirtyChanged += delDirtyChanged;
                ((ISupportDirtyEvents)this.RespondentWeightInfo).DirtyChanged += delDirtyChanged;
                this.CountsSettings.DirtyChanged += delDirtyChanged;
                this.ModelManager.DirtyChanged += delDirtyChanged;
                this.ScenarioManager.DirtyChanged += delDirtyChanged;
                this.NettedVariableManager.DirtyChanged += delDirtyChanged;
            }
            #endregion ConnectHooks

    }
}
