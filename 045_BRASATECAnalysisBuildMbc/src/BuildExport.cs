/*
 * Writes an MBC build to a CSV file with one row per concept of each task of each respondent.
 * Respondents come one at a time from an opened Build until it reports NoneLeft. Each row holds
 * the respondent ID, the task and concept numbers, that concept's coded variable values and its
 * response. Output stops after the licensed number of respondents. The method returns false
 * instead of throwing when any step fails.
 */
namespace BRASATEC.Analysis.Build.Mbc
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    using BRASATEC.Desktop.Application.Abstractions;
    using BRASATEC.Desktop.Data.Mbc.Core;
    using BRASATEC.Desktop.Data.RespondentFilterInfo;
    using BRASATEC.Desktop.Data.RespondentWeightInfo;
    using BRASATEC.Desktop.Legacy.Demographics;
    using BRASATEC.Desktop.Licensing.LicenseManager;
    using BRASATEC.Extensions.Core;
    using BRASATEC.Files.Writers.Csv;

    [ExcludeFromCodeCoverage]
    public static class BuildExport
    {
        /// <summary>
        /// Exports the build to a csv file.
        /// </summary>
        public static bool Export(
            ILicenseManager licenseManager,
            string fileName,
            IData data,
            IDemographicData demographicData,
            ITaskListInfo taskListInfo,
            IRespondentFilterInfo respondentFilterInfo,
            IRespondentWeightInfo respondentWeightInfo,
            IVariableInfo variableInfo,
            IBuildModelInfoProvider buildModelInfoProvider,
            IApplicationSettings applicationSettings)
        {
            try
            {
                // Only respondents that are written and have at least one task count toward this
                // limit.
                var limit = licenseManager.GetLicenseLimit(ProductCode.MBC, LicenseComponent.Respondents);
                
                using (var writer = new CsvFileWriter(fileName, applicationSettings.CurrentCulture))
                {
                    // The header has the fixed columns, then one label per coded variable, then
                    // Response, so its width must match the record built below.
                    var header = new System.Collections.Generic.List<string>() { "Respondent", "Task", "Concept" };
                    header.AddRange(Build.CreateVariableLabelList(variableInfo, buildModelInfoProvider));
                    header.Add("Response");
                    writer.WriteRecord(header);

                    using (var build = Build.Open(data, demographicData, taskListInfo, respondentFilterInfo, respondentWeightInfo, null, variableInfo, buildModelInfoProvider))
                    {
                        var respondentCount = 0;
                        var respondentResult = build.GetNextRespondent();
                        // Respondents rejected by the filter fall through to the next fetch, and
                        // only NoneLeft ends the loop.
                        while (respondentResult.Status != BuildRespondentResultStatus.NoneLeft)
                        {
                            if (respondentResult.Status == BuildRespondentResultStatus.OK)
                            {
                                var respondent = respondentResult.Respondent;         
                                // A respondent with null or empty Tasks writes no rows and is not
                                // counted against the limit.
                                if (respondent.Tasks != null && respondent.Tasks.Length > 0)
                                {
                                    for (int t = 0; t < respondent.Tasks.Length; t++)
                                    {
                                        var task = respondent.Tasks[t];

                                        // Y has one entry per concept and X one row per concept,
                                        // so each index a gives one CSV record.
                                        for (int a = 0; a < task.Y.Length; a++)
                                        {
                                            // Task and concept numbers are written 1-based. For
                                            // example, t = 0 and a = 2 give "1" and "3".
                                            var record = new System.Collections.Generic.List<string>() { respondent.ID, (t + 1).ToString(), (a + 1).ToString() };
                                            for (int i = 0; i < task.X.ColumnCount(); i++)
                                            {
                                                // Values are formatted with the application's
                                                // current culture, the same culture the writer was
                                                // given.
                                                record.Add(task.X[a][i].ToString(applicationSettings.CurrentCulture));
                                            }

                                            record.Add(task.Y[a].ToString(applicationSettings.CurrentCulture));

                                            writer.WriteRecord(record);
                                        }
                                    }

                                    respondentCount++;
                                    // With a limit of 3, the loop breaks right after the third
                                    // counted respondent's rows are written, so no fourth
                                    // respondent is read.
                                    if (respondentCount >= limit)
                                    {
                                        break;
                                    }
                                }
                            }

                            respondentResult = build.GetNextRespondent();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including from opening the file or the build, is traced by its
                // message only, and the caller sees just false.
                Trace.WriteLine(ex.Message);
                return false;
            }

            return true;
        }
    }
}
