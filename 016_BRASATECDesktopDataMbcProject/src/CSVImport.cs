/*
 * Builds a new project parameters object from a .csv data file. It attaches the file to the
 * project data and asks DataFile for per-variable category counts, types and optional labels. It
 * turns each variable into a Variable with placeholder categories, then fills the task list from
 * the same file. A non-null status reporter is begun before the work and ended in the finally
 * block, so it closes on success and on failure alike.
 */
using System;
using System.IO;
using System.Linq;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Legacy.Progress;

namespace BRASATEC.Desktop.Data.Mbc.Project
{
    internal class CSVImport
    {
        #region Internal Static Methods

        /// <summary>
        /// Converts a csv data file into a project parameters object
        /// </summary>
        /// <param name="strDataFile">The path of the data file to convert</param>
        /// <returns>The project parameters object</returns>
        public static MBCProjectParams_v1_0_0 Import
        (
            string strDataFile,
            IStatus IStatus,
            IUserInteraction userInteraction,
            IApplicationSettings ISettings
        )
        {
            #region Initialize

            MBCProjectParams_v1_0_0 ret = new MBCProjectParams_v1_0_0();

            try
            {
                if (IStatus != null)
                {
                    IStatus.Begin();
                    IStatus.SetPosition(0, "Creating a new project, please wait...");
                }
            #endregion

                // import of a mbc data file
                if (String.Compare(Path.GetExtension(strDataFile), ".csv", true) == 0)
                {
                    // Add a data file
                    ret.MBCData.SetDataFile(strDataFile);

                    // These are filled through ref by BuildVariableTable. The loop below reads
                    // catCounts.Length and variableTypes[i] directly, while variableLabels is
                    // allowed to stay null.
                    int[] catCounts = null;
                    MbcVariableType[] variableTypes = null;
                    string[] variableLabels = null;

                    DataFile.BuildVariableTable(ret.MBCData.DataFile, ISettings.CurrentCulture, ref catCounts, ref variableTypes, ref variableLabels);

                    // Add the variables to the table
                    for (int i = 0; i < catCounts.Length; ++i)
                    {
                        // This default label is kept when the file supplies no labels; for
                        // example, index 0 gives "Variable 1".
                        string sVariableLabel = String.Format("Variable {0}", i + 1);

                        if (variableLabels != null)
                        {
                            sVariableLabel = variableLabels[i];
                        }

                        // Add a new variable
                        Variable newVar = new Variable(sVariableLabel, variableTypes[i]);

                        // Add the categories
                        for (int j = 0; j < catCounts[i]; ++j)
                        {
                            // Each category gets a generic label with value 0 and Offstate false.
                            // A count of 3 yields "Category 1" through "Category 3".
                            newVar.AddCategory(new VariableCategory()
                            {
                                Label = String.Format("Category {0}", j + 1),
                                Value = 0,
                                Offstate = false
                            });
                        }

                        // Add the variable
                        ret.VariableTable.AddVariable(newVar);
                    }

                    // Add the task list
                    ret.MBCData.TaskInfoList = DataFile.BuildTaskList(ret.MBCData.DataFile, ISettings.CurrentCulture).ToArray();
                }
                else
                {
                    // The extension test above ignores case, so ".CSV" is accepted. Any other
                    // extension lands here, and the finally block still calls End.
                    throw new Exception("The data file is invalid.");
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace; the catch only lets the
                // finally cleanup run first.
                throw;
            }
            #region Cleanup
            finally
            {
                if (IStatus != null)
                {
                    IStatus.End();
                }
            }
            #endregion

            return ret;
        }
        #endregion    
    }
}
