/*
 * Represents an open project whose settings live in one parameters object read from and written to
 * an XML project file. Create and OpenProject fill Parameters by importing a data file or loading
 * a project file. They then attach a UtilityManager rooted at the project file's folder and name,
 * and finally subscribe to every part's dirty event so any change marks the project dirty. Save
 * writes the parameters with data and demographics paths made relative to the project file, then
 * restores the absolute paths. Other members expose the parts through interfaces, gather their
 * errors and derive covariates from demographic data.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Desktop.Data.Mbc.Counts;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;
using BRASATEC.Data.Abstractions;
using BRASATEC.Data.XmlSerializers.Core;
using BRASATEC.Extensions.File.Core;
using VariableType = BRASATEC.Data.Abstractions.VariableType;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    /// <summary>
    /// Mbc project contains the data and respondent filter information 
    /// </summary>
    public class MBCProject : IMBCProject, IProject, ISupportErrorQueries, ISupportDirtyEvents, ICovariateInfoProvider
    {
        #region Variables

        [XmlIgnore]
        public const string ProjectExtension = ".mbc";

        [XmlIgnore]
        public const string ProjectFilter = "MBC Project (*.mbc)|*.mbc||";

        /// <summary>
        /// Path of the project file; relative paths in the XML are resolved against it and the
        /// utility manager is named after it.
        /// </summary>
        private string _projectFile = string.Empty;  // the project file name

        /// <summary>
        /// Set only by UILocation changes, which need saving but neither raise DirtyChanged nor
        /// make IsDirty true.
        /// </summary>
        private bool _isMetaDirty = false;

        /// <summary>
        /// Parameters contains subscripts (Such as MBCData), respondent filter, access from XMl file.
        /// </summary>
        public MBCProjectParams_v1_0_0 Parameters { get; private set; }

        /// <summary>
        /// Starts true so that a newly created project counts as unsaved until Save or Load clears
        /// it.
        /// </summary>
        public bool IsDirty { get; private set; } = true;

        /// <summary>
        /// While true, SetDirty does nothing, so neither IsDirty nor DirtyChanged is affected;
        /// ClearDirty still works.
        /// </summary>
        public bool InitializingUI { get; set; } = false;   // used by Desktop forms to indicate ignore changes for now

        /// <summary>
        /// Built by Create, OpenProject and SaveAs from the project file's name and folder, so it
        /// follows the current file name.
        /// </summary>
        private UtilityManager _utilityManager;

        #endregion

        #region Load, Filename, Notes

        /// <summary>
        /// Load the project from .mbc file
        /// </summary>
        protected bool Load(string projectFile, IUserInteraction userInteraction)
        {
            try
            {
                // The file name is stored first because both paths below are resolved against it.
                _projectFile = projectFile;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(_projectFile);

                // Only a document whose last top-level node is named after MBCProjectParams_v1_0_0
                // is read; Load returns true whenever it does not throw.
                if (xmlDoc.LastChild.Name == typeof(MBCProjectParams_v1_0_0).Name)
                {
                    Parameters = new MBCProjectParams_v1_0_0();

                    // CopyValues replaces the parts of the new Parameters with the deserialized
                    // ones; MBCScenario is given to the reader as an extra type.
                    Parameters.CopyValues(XmlSerializer<MBCProjectParams_v1_0_0>.ReadFromFile(_projectFile, new Type[] { typeof(MBCScenario) }, "MBCProject"));
                    // Paths are stored relative to the project file and turned back into absolute
                    // ones here, the demographics path only when one is set.
                    Parameters.MBCData.DataFile = PathHelpers.ToAbsolutePath(_projectFile, Parameters.MBCData.DataFile);
                    if (!string.IsNullOrEmpty(Parameters.DemographicData.DemographicsFile))
                    {
                        Parameters.DemographicData.DemographicsFile = PathHelpers.ToAbsolutePath(_projectFile,
                            Parameters.DemographicData.DemographicsFile);
                    }
                    // Loading resets IsDirty and raises DirtyChanged with the not-dirty state.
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
            return _projectFile;
        }

        public string GetProjectPath()
        {
            return Path.GetDirectoryName(_projectFile);
        }

        /// <summary>
        /// Get project notes
        /// </summary>
        /// <returns></returns>
        public string GetNotes()
        {
            return Parameters.Notes;
        }

        /// <summary>
        /// Set project notes
        /// </summary>
        public bool SetNotes(string strNotes)
        {
            // The notes change, and the project becomes dirty, only when the new text differs
            // under string.Compare with the current culture; the result may already be true from
            // earlier changes.
            if (string.Compare(Parameters.Notes, strNotes) != 0)
            {
                Parameters.Notes = strNotes;
                SetDirty();
            }

            return IsDirty;
        }

        /// <summary>
        /// Save the project
        /// </summary>
        public bool? Save(IUserInteraction userInteraction = null)
        {
            // Nothing is written when neither flag is set, and the method still returns true.
            if (IsDirty || _isMetaDirty)
            {
                if (userInteraction != null)
                {
                    UserInteractionResult result = userInteraction.Present(
                        string.Format("The project '{0}' has changed.  Would you like to save your changes?", _projectFile), "Save Project",
                        UserInteractionOption.YesNoCancel, UserInteractionIcon.Question);

                    // Cancel returns null and No returns false, both leaving the dirty flags set;
                    // only a save or no prompt reaches true.
                    if (result == UserInteractionResult.Cancel)
                        return null;
                    else if (result == UserInteractionResult.No)
                        return false;
                }

                // The absolute paths are kept aside and written back after serialization, so the
                // in-memory project keeps absolute paths while the file holds relative ones.
                string strOldDataFile = Parameters.MBCData.DataFile;
                Parameters.MBCData.DataFile = PathHelpers.ToRelativePath(_projectFile, Parameters.MBCData.DataFile);

                // write demographics file to xml relative to project file
                string strOldDemographicsFile = string.Empty;
                if (!string.IsNullOrEmpty(Parameters.DemographicData.DemographicsFile))
                {
                    strOldDemographicsFile = Parameters.DemographicData.DemographicsFile ?? string.Empty;
                    Parameters.DemographicData.DemographicsFile = PathHelpers.ToRelativePath(_projectFile,
                        Parameters.DemographicData.DemographicsFile);
                }

                // Serialized with the same extra type and name string that Load reads with.
                XmlSerializer<MBCProjectParams_v1_0_0>.WriteToFile(_projectFile, Parameters, new Type[] { typeof(MBCScenario) }, "MBCProject");

                Parameters.MBCData.DataFile = strOldDataFile;
                Parameters.DemographicData.DemographicsFile = strOldDemographicsFile;

                // Both flags are cleared only when the write did not throw.
                ClearDirty();
                _isMetaDirty = false;
            }

            return true;
        }

        /// <summary>
        /// Save the project as a new filename.  This is called from SaveAs from the new MDI form
        /// --> Save the project AND... link project for utilities and calculations
        /// </summary>
        public bool SaveAs(string strNewProjectFile)
        {
            // The new name is taken before the UtilityManager is rebuilt so that it is rooted at
            // the new folder and name; no user interaction is passed to it.
            _projectFile = strNewProjectFile; 

            // UPDATE: project file has new name, connect to the new name
            _utilityManager = new UtilityManager(
                Path.GetFileNameWithoutExtension(GetProjectFileName()),
                Path.GetDirectoryName(_projectFile),
                VariableInfo,
                null);

            // Marking dirty makes Save write even with no pending changes, unless InitializingUI
            // is set and IsDirty was already false.
            SetDirty();
            Save(userInteraction: null); // save without user interaction

            // After a completed write IsDirty is false, so false here means the file was saved.
            return IsDirty;
        }

        public bool GetDirtyStatus()
        {
            return IsDirty;
        }

        /// <summary>
        /// A change marks only the meta flag, so Save writes it but QueryErrors and DirtyChanged do
        /// not see it.
        /// </summary>
        public string UILocation {
            get
            {
                return Parameters.UILocation;
            }
            set
            {
                if (Parameters.UILocation != value)
                {
                    Parameters.UILocation = value;
                    _isMetaDirty = true;
                }
            }
        }
        
        #endregion

        #region Getter and Setter Accessors

        public IData DataInfo => Parameters.MBCData;

        public IDemographicData DemographicData => Parameters.DemographicData;

        public IVariableInfo VariableInfo => Parameters.VariableTable;

        /// <summary>
        /// The same MBCData object serves as both DataInfo and TaskListInfo.
        /// </summary>
        public ITaskListInfo TaskListInfo => Parameters.MBCData;

        public bool UseRespondentFilter
        {
            get { return Parameters.RespondentFilterList.Enabled; }
            set
            {
                // Only a real change of the filter switch marks the project dirty.
                if (Parameters.RespondentFilterList.Enabled != value)
                {
                    Parameters.RespondentFilterList.Enabled = value;
                    SetDirty();
                }
            }
        }

        public IRespondentFilterInfo RespondentFilterInfo => Parameters.RespondentFilterList;

        public IRespondentWeightInfo RespondentWeightInfo => Parameters.RespondentWeightInfo;

        public ICountsSettings CountsSettingsInfo => Parameters.CountsSettings;

        public IModelManager ModelManager => Parameters.ModelManager;

        public IUtilityManager UtilityManager => _utilityManager;

        public IScenarioManager ScenarioManager => Parameters.ScenarioManager;

        public INettedVariableInfo NettedVariableManager => Parameters.NettedVariableManager;

        #endregion

        #region Checking for Errors

        /// <summary>
        /// Grab the errors from all the subparts of the project
        /// </summary>
        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> options = null)
        {
            // Errors are gathered from the parts in a fixed order; only ModelManager receives
            // options, holding the variable table under the key VariableInfo.
            ErrorQueryResultList errors = new ErrorQueryResultList();

            errors.AddRange(Parameters.MBCData.QueryErrors(null));
            errors.AddRange(Parameters.DemographicData.QueryErrors(null));
            errors.AddRange(Parameters.VariableTable.QueryErrors(null));
            errors.AddRange(Parameters.RespondentFilterList.QueryErrors(null));
            errors.AddRange(Parameters.ModelManager.QueryErrors(new Dictionary<string, object>() { { "VariableInfo", Parameters.VariableTable } }));
            errors.AddRange(Parameters.ScenarioManager.QueryErrors(null));

            // An unsaved project adds one warning at the end of the list.
            if(IsDirty)
            {
                errors.Add(ErrorQueryResultType.Warning, "The project has not been saved.");
            }

            return errors;
        }

        #endregion

        #region Dirty Events / Functions

        public event DirtyEventHandler DirtyChanged;

        /// <summary>
        /// IsDirty |= true always leaves it true, so outside UI initialization each call raises
        /// DirtyChanged with the dirty state, even if the project was already dirty.
        /// </summary>
        public void SetDirty()
        {
            bool bnewdirty = true;

            if (!InitializingUI)
            {
                IsDirty |= bnewdirty;

                if (DirtyChanged != null)
                    DirtyChanged(this, (IsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        /// <summary>
        /// Raises DirtyChanged with the not-dirty state on every call, including when the project
        /// was already clean; the meta flag is left alone.
        /// </summary>
        public void ClearDirty()
        {
            IsDirty = false;

            if (DirtyChanged != null)
                DirtyChanged(this, (IsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        /// <summary>
        /// Handles the (IsDirty = true) changed from any of the subparamters.
        /// </summary>
        private void Parameter_DirtyChanged(object sender, DirtyEventArgs e)
        {
            // Only dirty events are passed on; a part reporting itself clean does not clear the
            // project, since other parts may still hold changes.
            if(e.IsDirty)   // if the subparameter is dirty, then the project is dirty
            {
                SetDirty();
            }
        }

        #endregion

        #region Covariates

        /// <summary>
        /// ICovariateInfoProvider.CovariateInfoProvider: returns the IMbcProject interface 'this'
        /// </summary>
        public ICovariateInfoProvider CovariateInfoProvider {
            // The project itself acts as the provider.
            get { return this; }
        }

        /// <summary>
        /// Returns true if covariate data is available
        /// </summary>
        public bool IsCovariateDataAvailable {
            get { return DemographicData.IsDemographicDataAvailable; }
        }

        /// <summary>
        /// Adapter on the demographic data to get the covariates (Labels explicit defined)
        /// </summary>
        public IEnumerable<CovariateVariableInfo> Covariates {
            get {
                // if there is no demographic data, return null
                if (DemographicData.IsDemographicDataAvailable)
                {
                    // Labels and category counts are paired by index; they must be non-empty and
                    // of equal length, or an exception is thrown.
                    string[] astrLabels = DemographicData.DemographicLabels.ToArray();
                    int[] anCategories = DemographicData.DemographicCategories.ToArray();

                    // Sanity check
                    if (astrLabels.Length == 0 || anCategories.Length == 0)
                    {
                        throw new Exception("Could not find any variables in the demographic file.  The file may be corrupt for formatted for another region.");
                    }
                    else if (anCategories.Length != astrLabels.Length)
                    {
                        throw new Exception("The number of variable labels does not match the number of variables in the categories list.");
                    }

                    if (astrLabels.Length != 0)
                    {
                        CovariateVariableInfo[] astrCoVars = new CovariateVariableInfo[astrLabels.Length];
                        for (int iCov = 0; iCov < astrLabels.Length; ++iCov)
                        {
                            astrCoVars[iCov] = new CovariateVariableInfo() {
                                Label = astrLabels[iCov],
                                Include = false // by default the user needs to choose which covariates to use
                            };

                            // A negative category count marks a continuous covariate; otherwise it
                            // is categorical with that many categories, so counts {-1, 4} give one
                            // continuous covariate and one with 4 categories.
                            if (anCategories[iCov] < 0)
                            {
                                astrCoVars[iCov].Type = VariableType.Continuous;
                            }
                            else
                            {
                                astrCoVars[iCov].Type       = VariableType.Categorical;
                                astrCoVars[iCov].CategoryCount = anCategories[iCov];
                            }
                        }

                        return astrCoVars;
                    } 
                }

                // Reached when no demographic data is available.
                return null;
            }
        }

        private event EventHandler eventCovariatesChanged = null;

        public event EventHandler CovariateDataChanged
        {
            add
            {
                // A handler already in the invocation list is not added again, so subscribing
                // twice leaves one subscription.
                if (eventCovariatesChanged == null || !eventCovariatesChanged.GetInvocationList().Contains(value))
                    eventCovariatesChanged += value;
            }
            remove
            {
                eventCovariatesChanged -= value;
            }
        }

        #endregion

        #region Statics

        public static string CreateProjectFileName(string strDataFile)
        {
            // Same path with the extension swapped, so data\survey.csv becomes data\survey.mbc.
            return Path.ChangeExtension(strDataFile, ProjectExtension);
        }

        public static IMBCProject Create(string strDataFile, string strDemographicsFile, 
            IStatus status, IUserInteraction userInteraction, IApplicationSettings appSettings)
        {
            MBCProject project = new MBCProject();
            project._projectFile = CreateProjectFileName(strDataFile);
            // Parameters come from importing the data file; the demographics path is stored
            // afterwards as given.
            project.Parameters = CSVImport.Import(strDataFile, status, userInteraction, appSettings);
            // The project file is not written here; IsDirty keeps its initial true until a save.
            project.DemographicData.DemographicsFile = strDemographicsFile;

            // _utilityManager needs to connect to the project file.
            project._utilityManager = new UtilityManager(
                Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
                Path.GetDirectoryName(project._projectFile),
                project.VariableInfo,
                userInteraction);

            // Hooks are attached last, once Parameters holds its final part objects, so changes
            // made from here on reach Parameter_DirtyChanged.
            ConnectProjectHooks(ref project, appSettings);

            return project;
        }

        public static IMBCProject OpenProject(string strProjectFile, 
            BRASATEC.Desktop.Legacy.Progress.IStatus status, IUserInteraction userInteraction, IApplicationSettings appSettings)
        {
            MBCProject project = new MBCProject();
            // Load either returns true or throws, so a failed read reaches the caller as an
            // exception.
            if (!project.Load(strProjectFile, userInteraction))
                return null;

            // _utilityManager needs to connect to the project file.
            project._utilityManager = new UtilityManager(
                Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
                Path.GetDirectoryName(project._projectFile),
                project.VariableInfo,
                userInteraction);

            ConnectProjectHooks(ref project, appSettings);

            return project;
        }

        /// <summary>
        /// Passes the application settings and the project's dirty handler to
        /// Parameters.ConnectHooks; a null project is skipped.
        /// </summary>
        private static void ConnectProjectHooks(ref MBCProject project, IApplicationSettings appSettings)
        {
            if (project != null)
            {
                project.Parameters.ConnectHooks(appSettings, project.Parameter_DirtyChanged);
            }
        }

        #endregion
    }
}
