/*
 * Builds a new MBC project object from a .csv data file. After the project is pointed at the file,
 * DataFile.BuildVariableTable reports a category count, a type and optionally a name for each
 * variable. Each variable is added to the project's variable table with that many placeholder
 * categories, and the task list is then read from the same file. The optional status object is
 * started first and is always ended in finally, even when the import throws.
 */
using System;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data.MBC;

namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// <para>Implements import of data from a delimited text file.</para>
    /// </summary>
    internal class CSVImport
    {
        /// <summary>Imports a delimited text file as MBC data.</summary>
        /// <param name="strDataFile">The full path for delimited text data file.</param>
        /// <param name="IStatus">The status object.</param>
        /// <param name="IRequest">The user request object.</param>
        /// <param name="ISettings">The application settings object.</param>
        public static MBCProjectParams_v1_0_0 Import(string strDataFile, IStatus IStatus, IInterfaceRequest IRequest, IApplicationSettings ISettings)
        {
            // New data object.
            MBCProjectParams_v1_0_0 MBCNewData = new MBCProjectParams_v1_0_0();

            // A file with any other extension is rejected with an exception. Exceptions reach the
            // caller unchanged, after the status has been ended.
            try
            {
                // Update progress...
                if (IStatus != null)
                {
                    IStatus.Begin();
                    IStatus.SetPosition(0, "Creating a new project, please wait...");
                }

                // Get the file extension.
                string strExt = Path.GetExtension(strDataFile);

                // Is this a delimited file?
                if (string.Compare(strExt, ".csv", true) == 0)
                {
                    // Populate fields.
                    MBCNewData.MBCData.SetDataFile(strDataFile);
                    int[] numbers = null;
                    VariableType[] mbcVariableTypes = null;
                    string[] strNames = null;

                    // ISettings must be non-null here because its culture is used to read the
                    // file. The three arrays come back filled and are indexed in parallel, one
                    // entry per variable.
                    DataFile.BuildVariableTable(MBCNewData.MBCData.DataFile, ISettings.CurrentCulture, ref numbers, ref mbcVariableTypes, ref strNames);

                    for (int i = 0; i < numbers.Length; i++)
                    {
                        // When the file supplies no names, labels are numbered from one, so the
                        // third variable becomes "Variable 3".
                        string variableLabel = string.Format("Variable {0}", i + 1);
                        if (strNames != null)
                        {
                            variableLabel = strNames[i];
                        }
                        var variable = new Variable(variableLabel, mbcVariableTypes[i]);
                        // numbers[i] sets how many categories the variable gets. Each starts as
                        // "Category n" with value 0 and not off-state, so a count of 3 gives
                        // Category 1 to Category 3.
                        for (int j = 0; j < numbers[i]; j++)
                        {
                            var category = new VariableCategory
                            {
                                Label = string.Format("Category {0}", j + 1),
                                Value = 0,
                                Offstate = false
                            };
                            variable.AddCategory(category);
                        }

                        MBCNewData.VariableTable.AddVariable(variable);
                    }

                    MBCNewData.MBCData.TaskInfoList = DataFile.BuildTaskList(MBCNewData.MBCData.DataFile, ISettings.CurrentCulture).ToArray();
                }
                else
                {
                    throw new Exception("The data file is invalid.");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Update progress...
                if (IStatus != null)
                {
                    IStatus.End();
                }
            }

            return MBCNewData;
        }
    }
}
