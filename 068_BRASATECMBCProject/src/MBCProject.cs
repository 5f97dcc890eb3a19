/*
 * Represents an open MBC project whose persistent state lives in a Parameters object, which is
 * written to and read from an XML project file; its properties hand out parts of that object
 * through the project interfaces. A project comes from Create, which imports a data file, or from
 * OpenProject, which loads a saved file. Both then build the utility manager from the file's name
 * and folder and hook every component's dirty event to this object. Component changes flow into
 * SetDirty, which raises DirtyChanged unless the UI is initializing; Load and Save clear the flag.
 * The class also acts as its own covariate provider, built from the demographic data.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using BRASATEC.Application.Licensing;
using BRASATEC.Application;
using BRASATEC.Common;
using BRASATEC.Data;
using BRASATEC.Data.HB;
using BRASATEC.Data.Simulation;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Counts;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBC.HB;

namespace BRASATEC.MBC.Project
{
    public class MBCProject : IMBCProject, ISupportErrorQueries, ISupportDirtyEvents, ICovariateInfoProvider
	{
		#region Member variables
        string strProjectFile = String.Empty;
	    /// <summary>
	    /// Starts dirty, so a project made by Create counts as unsaved until its first save; Load
	    /// clears it.
	    /// </summary>
	    bool bIsDirty = true;	// This should start out as true!
        [XmlIgnore]
        public const string ProjectExtension = ".mbc";
        [XmlIgnore]
        public const string ProjectFilter = "MBC Project (*.mbc)|*.mbc||";
	    /// <summary>
	    /// Marks UI-only changes such as UILocation. Save writes when either flag is set, but only
	    /// bIsDirty raises DirtyChanged or adds the unsaved notice.
	    /// </summary>
	    private bool bIsMetaDirty = false;
        public MBCProjectParams_v1_0_0 Parameters { get; private set; }
        /// <summary>
        /// Built by Create, OpenProject and SaveAs from the project file's name and folder; null
        /// until one of them runs.
        /// </summary>
        private BRASATEC.MBC.Utilities.UtilityManager oUtilMgr = null;
		/// <summary>
		/// While true, SetDirty does nothing, so filling controls during UI setup does not mark the
		/// project changed; ClearDirty is not affected.
		/// </summary>
		public bool InitializingUI {get;set;}
		#endregion Member variables
	    #region Public methods
            #region Load
	            /// <summary>
	            /// Reads the XML and checks the name of the document's last top-level node. Only a
	            /// file whose node matches MBCProjectParams_v1_0_0 is deserialized and copied into
	            /// a new Parameters, after which the dirty flag is cleared. Read failures propagate
	            /// to the caller.
	            /// </summary>
	            protected bool Load(string strProjectFile, IInterfaceRequest IRequest)
	            {
		            try
		            {
			            this.strProjectFile = strProjectFile;

                        XmlDocument doc = new XmlDocument();
                        doc.Load(this.strProjectFile);

                        string strRoot = doc.LastChild.Name;

                        if (strRoot == typeof(MBCProjectParams_v1_0_0).Name)
                        {
                            Parameters = new MBCProjectParams_v1_0_0();
                            // MBCScenario is passed as an extra known type so that scenarios
                            // stored in the file can be deserialized.
                            Parameters.CopyValues(XmlSerializer<MBCProjectParams_v1_0_0>.ReadFromFile(this.strProjectFile, new Type[] { typeof(MBCScenario) }, "MBCProject"));

                            ClearDirty();
                        }

		            }
		            catch (Exception)
		            {
			            throw;
		            }

		            return true;

	            }

	            public string GetProjectFileName()
	            {
		            // Returns a separate string instance rather than the field itself.
		            return String.Copy(strProjectFile);
	            }

                public string GetProjectPath()
                {
                    return Path.GetDirectoryName(strProjectFile);
                }
			#endregion Load

			#region Notes 
                public string GetNotes()
                {
                    return Parameters.Notes;
                }
                    
	            /// <summary>
	            /// Marks the project dirty only when the text differs. The return value is the
	            /// project's dirty state, which can be true from earlier changes even when the
	            /// notes were unchanged.
	            /// </summary>
	            public bool SetNotes(string strNotes)
	            {
		            if (String.Compare(Parameters.Notes, strNotes) != 0)
		            {
                        Parameters.Notes = strNotes;
			            SetDirty();
		            }

		            return IsDirty;
	            }
			#endregion Notes 

				#region Save 
                    /// <summary>
                    /// With no request, the file is written without asking. With a request, No or
                    /// Cancel is returned at once and both flags stay set, while Yes writes the
                    /// file. OK is returned after writing or when nothing had changed.
                    /// </summary>
                    public System.Windows.Forms.DialogResult Save(IInterfaceRequest request = null)
	                {
		                // Only prompt the user if the project has been dirtied.
		                if (IsDirty || bIsMetaDirty)
		                {
			                if (request != null)
			                {
				                // Ask whether or not the user wants to save the project.
				                System.Windows.Forms.DialogResult result = request.Request(
									                                                    string.Format("The project '{0}' has changed.  Would you like to save your changes?",
									                                                                    strProjectFile),
									                                                    "Save Project",
                                                                                        System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                                                                                        System.Windows.Forms.MessageBoxIcon.Question);
            		
				                if (result == System.Windows.Forms.DialogResult.No ||
					                result == System.Windows.Forms.DialogResult.Cancel)
				                {
					                return result;
				                }
			                }

                            // Serialize the file
                            XmlSerializer<MBCProjectParams_v1_0_0>.WriteToFile(strProjectFile, Parameters, new Type[] { typeof(MBCScenario) }, "MBCProject");
			    
			                // Clear the dirty bit
			                ClearDirty();
                            // The metadata flag is reset here because ClearDirty resets only
                            // bIsDirty.
                            bIsMetaDirty = false;
		                }

                        return System.Windows.Forms.DialogResult.OK;
	                }

		            /// <summary>
		            /// Points the project at the new path, rebuilds the utility manager for the new
		            /// name and folder, then saves without prompting. The result is the dirty state
		            /// after that save.
		            /// </summary>
		            public bool SaveAs(string strNewProjectFile)
		            {
			            strProjectFile = strNewProjectFile;

                        oUtilMgr = new UtilityManager(Path.GetFileNameWithoutExtension(GetProjectFileName()), Path.GetDirectoryName(strProjectFile), VariableInfo);
            			
			            SetDirty();

			            Save();

			            return IsDirty;
		            }
			    #endregion Save

            #region Dirty
                public bool GetDirtyStatus()
                {
                    return IsDirty;
                }
			#endregion Dirty

            #region UILocation
                public string UILocation
                {
                    get { return Parameters.UILocation; }
                    // A location change raises only the metadata flag, so no DirtyChanged event
                    // fires.
                    set { if (Parameters.UILocation != value) { Parameters.UILocation = value; bIsMetaDirty = true; } }
                }
            #endregion UILocation
            
            #region Properties

                public IData DataInfo
                {
                    get { return Parameters.MBCData;  }
                }

                public IDemographicData DemographicData
                {
                    get { return Parameters.DemographicData; }
                }

                public IVariableInfo VariableInfo
                {
                    get { return Parameters.VariableTable; }
                }

                /// <summary>
                /// DataInfo and TaskListInfo both return the same MBCData object, seen through two
                /// interfaces.
                /// </summary>
                public ITaskListInfo TaskListInfo
                {
                    get { return Parameters.MBCData; }
                }

                public bool UseRespondentFilter
                {
                    get { return Parameters.RespondentFilterList.Enabled; }
                    set
                    {
                        // The flag is set only on a real change; assigning the current value
                        // leaves it alone.
                        if (Parameters.RespondentFilterList.Enabled != value)
                        {
                            Parameters.RespondentFilterList.Enabled = value;
                            SetDirty();
                        }
                    }
                }

                public IRespondentFilterInfo RespondentFilterInfo
                {
                    get { return Parameters.RespondentFilterList; }
                }

                public IRespondentWeightInfo RespondentWeightInfo
                {
                    get { return Parameters.RespondentWeightInfo; }
                }

                public BRASATEC.MBC.Counts.ICountsSettings CountsSettingsInfo
                {
                    get { return Parameters.CountsSettings; }
                }

                public IModelManager ModelManager
                {
                    get { return Parameters.ModelManager; }
                }

                public IUtilityManager UtilityManager
                {
                    // Held outside Parameters and rebuilt from the project path rather than loaded
                    // from the file.
                    get { return oUtilMgr; }
                }

                public BRASATEC.Data.Simulation.IScenarioManager ScenarioManager
                {
                    get { return Parameters.ScenarioManager; }
                }

                public BRASATEC.Data.Simulation.MBC.INettedVariableInfo NettedVariableManager
                {
                    get { return Parameters.NettedVariableManager; }
                }
		    #endregion Properties
		#endregion Public methods

        #region ISupportErrorQueries
            /// <summary>
            /// Gathers error entries from the data, demographics, variable table, respondent
            /// filter, models (checked against the variable table) and scenarios, in that order. It
            /// then adds a notice if the project is unsaved.
            /// </summary>
            public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
            {
                ErrorQueryList list = new ErrorQueryList();

	            list.AddRange(Parameters.MBCData.QueryErrors(null));
                list.AddRange(((ISupportErrorQueries)Parameters.DemographicData).QueryErrors(null));
                list.AddRange(Parameters.VariableTable.QueryErrors(null));
                list.AddRange(((ISupportErrorQueries)Parameters.RespondentFilterList).QueryErrors(null));
                list.AddRange(Parameters.ModelManager.QueryErrors(Parameters.VariableTable));
                list.AddRange(Parameters.ScenarioManager.QueryErrors(null));

                // Only bIsDirty counts here; a pending UI location change alone adds no notice.
                if (this.IsDirty == true)
                {
                    list.Add(ErrorQueryType.Notice, "The project has not been saved.");
                }

		        return list;
            }
	    #endregion ISupportErrorQueries

	    #region ISupportDirtyEvents Members
		    public event DirtyEventHandler DirtyChanged;

            public bool IsDirty { get { return bIsDirty; } }

            /// <summary>
            /// Even when the project is already dirty, each call outside UI initialization raises
            /// DirtyChanged again, so listeners can see repeated Dirty events.
            /// </summary>
            public void SetDirty()
		    {
			    if (this.InitializingUI == false)
			    {
				    bIsDirty = true;

				    // Only pass notification if there are events to pass it to!
				    if (DirtyChanged != null)
				    {
					    // bIsDirty was just set, so this always sends Dirty.
					    DirtyChanged(this, bIsDirty == true ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
				    }
			    }
		    }

		    /// <summary>
		    /// Unlike SetDirty, this runs even during UI initialization and always sends NotDirty
		    /// to listeners.
		    /// </summary>
		    public void ClearDirty()
		    {
			    bIsDirty = false;

			    // Only pass notification if there are events to pass it to!
			    if (DirtyChanged != null)
			    {
				    DirtyChanged(this, bIsDirty == true ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			    }
		    }

            /// <summary>
            /// Only dirty notifications from components pass through, so a component reporting
            /// itself clean never clears the project flag.
            /// </summary>
            private void Parameter_DirtyChanged(object sender, DirtyEventArgs e)
            {
                if (e.IsDirty)
                {
                    this.SetDirty();
                }
            }
	    #endregion 

	    #region Static methods

		    public static string CreateProjectFileName(string strDataFile)
		    {
                // Swaps the data file's extension for .mbc; for example, survey.csv becomes
                // survey.mbc in the same folder.
                return Path.ChangeExtension(strDataFile, MBCProject.ProjectExtension);
		    }

		    /// <summary>
		    /// Builds a new project that is still marked dirty, named after the data file. It
		    /// imports the CSV into Parameters, records the demographics file, creates the utility
		    /// manager, and then hooks component events.
		    /// </summary>
		    public static IMBCProject Create(string strDataFile, string strDemographicsFile, IStatus IStatus, IInterfaceRequest IRequest, IApplicationSettings IAppSettings)
		    {
			    // Create the project
			    MBCProject proj = new MBCProject();

			    // Set its name
                proj.strProjectFile = MBCProject.CreateProjectFileName(strDataFile);

                // Import the file
                proj.Parameters = CSVImport.Import(strDataFile, IStatus, IRequest, IAppSettings);

                // DemographicData is read through Parameters, so this must follow the import that
                // supplies Parameters.
                proj.DemographicData.SetDemographicFile(strDemographicsFile);

                proj.oUtilMgr = new UtilityManager(Path.GetFileNameWithoutExtension(proj.GetProjectFileName()), Path.GetDirectoryName(proj.strProjectFile), proj.VariableInfo);

                // Connect the dirty hooks and the IApplicationSettings.
                ConnectProjectHooks(ref proj, IAppSettings);

                return proj;
		    }

            public static IMBCProject OpenProject(string strProjectFile, IStatus IStatus, IInterfaceRequest IRequest, IApplicationSettings IAppSettings)
            {
                // Create the project
                MBCProject proj = new MBCProject();

                // A false result gives null to the caller; exceptions from loading are not caught
                // here.
                if (proj.Load(strProjectFile, IRequest) == false)
                {
                    return null;
                }

                proj.oUtilMgr = new UtilityManager(Path.GetFileNameWithoutExtension(proj.GetProjectFileName()), Path.GetDirectoryName(proj.strProjectFile), proj.VariableInfo);

                // Connect the dirty hooks and the IApplicationSettings.
                ConnectProjectHooks(ref proj, IAppSettings);
                return proj;
            }

            /// <summary>
            /// Runs after Parameters is final, because the hooks bind to the component objects it
            /// holds at this moment; no rollback manager is passed.
            /// </summary>
            private static void ConnectProjectHooks(ref MBCProject project, IApplicationSettings IAppSettings)
            {
                if (project != null)
                {
                    project.Parameters.ConnectHooks(IAppSettings, null, new DirtyEventHandler(project.Parameter_DirtyChanged));
                }
            }

	    #endregion

        #region ICovariateInfoProvider Members

            public ICovariateInfoProvider CovariateInfoProvider
            {
                // The project itself is the provider, answering from its demographic data.
                get { return this; }
            }

            public bool IsCovariateDataAvailable
            {
                get { return this.DemographicData.IsDemographicDataAvailable; }
            }

            /// <summary>
            /// Builds a fresh array on each read from the demographic labels and category counts.
            /// It returns null when no demographic data exists and throws when either list is empty
            /// or their lengths differ. A negative count marks a continuous covariate; otherwise it
            /// is categorical with that many categories, so counts -1 and 4 give one continuous and
            /// one four-category covariate. Each covariate starts with Include set to false.
            /// </summary>
            public IEnumerable<CovariateVariableInfo> Covariates
            {
                get
                {
                    if (this.DemographicData.IsDemographicDataAvailable == true)
                    {
                        string[] astrLabels = this.DemographicData.DemographicLabels.ToArray();
                        int[] aiCategories = this.DemographicData.DemographicCategories.ToArray();

                        if (astrLabels.Length == 0 || aiCategories.Length == 0)
                        {
                            throw new Exception("Could not find any variables in the demographic file.  The file may be corrupt for formatted for another region.");
                        }

                        if (aiCategories.Length != astrLabels.Length)
                        {
                            throw new Exception("The number of variable labels does not match the number of variables in the categories list.");
                        }

                        if (astrLabels.Length > 0)
                        {
                            CovariateVariableInfo[] aoCovariates = new CovariateVariableInfo[astrLabels.Length];
                            for (int i = 0; i < astrLabels.Length; i++)
                            {
                                aoCovariates[i] = new CovariateVariableInfo();
                                aoCovariates[i].Label = astrLabels[i];
                                aoCovariates[i].Include = false;

                                if (aiCategories[i] < 0)
                                {
                                    aoCovariates[i].Type = CovariateType.Continuous;
                                }
                                else
                                {
                                    aoCovariates[i].Type = CovariateType.Categorical;
                                    aoCovariates[i].NumCategories = aiCategories[i];
                                }
                            }
                            return aoCovariates;
                        }
                    }

                    return null;
                }
            }

            private event EventHandler eventCovariatesChanged;
            public event EventHandler CovariateDataChanged
            {
                // A handler already in the invocation list is ignored, so repeated subscriptions
                // by the same handler register only once; remove works as normal event removal.
                add
                {
                    // Prevent me from registering for the eventCovariatesChanged event multiple times...
                    if (eventCovariatesChanged == null || Enumerable.Contains(eventCovariatesChanged.GetInvocationList(), value) == false)
                    {
                        eventCovariatesChanged += value;
                    }
                }
                remove
                {
                    eventCovariatesChanged -= value;
                }
            }

        #endregion

	}
}
