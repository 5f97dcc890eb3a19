/*
 * Writes a build to a CSV file. The header holds Respondent, Task, one label per coded column and
 * Response, followed by one record per included task of each OK respondent. It opens a Build
 * without an alpha matrix, so no covariates are coded. Respondents are read until none are left or
 * the license respondent limit is reached.
 */
using System.Collections.Generic;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;
using BRASATEC.Desktop.Data.HbReg.Core;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Files.Writers.Csv;
using BRASATEC.Shared.UniqueLabelManager;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Build.HbReg
{
    public static class BuildExport
    {
        /// <summary>
        /// Numbers are formatted with the application's current culture. The Task column counts 1,
        /// 2, 3 over the included tasks only, so it runs without gaps even when the task list drops
        /// tasks.
        /// </summary>
        public static void Export(ILicenseManager licenseManager, string fileName, IData data, IDemographicData demographicData,
                                        ITaskListInfo taskListInfo, IRespondentFilterInfo respondentFilterInfo, IVariableInfo variableInfo,
                                        IBuildModelInfoProvider buildModelInfoProvider, IApplicationSettings applicationSettings)
        {
            int maxMatrices = licenseManager.GetLicenseLimit(ProductCode.HbReg, LicenseComponent.Respondents);

            using (var cw = new CsvFileWriter(fileName, applicationSettings.CurrentCulture))
            {
                // Header
                List<string> record = new List<string>() { "Respondent", "Task" };
                // The labels come from the same walk over the model as the row columns, so header
                // and data columns line up.
                record.AddRange(Build.CreateVariableLabelList(variableInfo, buildModelInfoProvider));
                record.Add("Response");

                cw.WriteRecord(record);

                using (var build = Build.Open(
                    data,
                    demographicData,
                    taskListInfo,
                    respondentFilterInfo,
                    null,
                    variableInfo,
                    buildModelInfoProvider))
                {
                    int matrices = 0;
                    BuildRespondentResult result = build.GetNextRespondent();
                    while (result.Status != BuildRespondentResultStatus.NoneLeft)
                    {
                        if (result.Status == BuildRespondentResultStatus.OK)
                        {
                            BuildRespondent br = result.Respondent;
                            if (br.X != null && br.X.RowCount() > 0)
                            {
                                for (int i = 0; i < br.X.RowCount(); i++)
                                {
                                    record = new List<string>();
                                    record.AddRange(new string[] { br.ID, (i + 1).ToString() });
                                    for (int j = 0; j < br.X.ColumnCount(); j++)
                                    {
                                        record.Add(br.X[i][j].ToString(applicationSettings.CurrentCulture));
                                    }
                                    record.Add(br.Y[i].ToString(applicationSettings.CurrentCulture));

                                    cw.WriteRecord(record);
                                }
                                // Only respondents that wrote rows count toward the limit; with a
                                // limit of 100, export stops after the 100th such respondent.
                                matrices++;
                                if (matrices >= maxMatrices)
                                {
                                    break;
                                }
                            }
                        }
                        result = build.GetNextRespondent();
                    }
                }
            }
            return;
        }
    }
}
