/*
 * Runs the legacy choice-file converters through their dialogs. ChoToChs merges a CSV of
 * allocations into each respondent's concept responses and writes a .chs file. ChoToCsv flattens
 * the choices into one CSV row per concept. Each test writes its input files into a temporary
 * StudyFiles folder, then opens the dialog with ExampleForm.CreateDialog, fills in its file
 * browsers and clicks Begin. It then checks the report text sent to ReportToUser and the file that
 * was written. CSVFile's label reading is also checked directly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using BRASATEC.Data.CBC;
using BRASATEC.Data.IO;
using BRASATEC.Forms.CBC;
using BRASATEC.Forms.Controls;
using CbcToolsExample;
using Xunit;

namespace BRASATEC.Legacy.Tests
{
    public class ChoConverterTests
    {
        /// <summary>
        /// Two respondents (values 30 and 45), two tasks of two concepts on two attributes, the
        /// chosen concept answered 1.
        /// </summary>
        private static string[] Cho(string strNoneOption)
        {
            // The first value is the none-option setting: "0" in most tests and "2" in the
            // dual-response test. Each concept line lists its two attribute levels and then its
            // response, so "3 1 0" is concept 1 of task 2 for respondent 101. Respondent 102's
            // header line carries the 45 that the ChoToChs test expects as its demographic.
            return new[]
            {
                strNoneOption + " 0",
                "101 2 2 1 30", "2 0 0 0", "1 2 1", "2 1 0", "2 0 0 0", "3 1 0", "1 2 1",
                "102 2 2 1 45", "2 0 0 0", "1 1 0", "2 2 1", "2 0 0 0", "2 1 1", "3 2 0"
            };
        }

        /// <summary>
        /// Only the two converter forms get a culture and a report handler; for any other dialog
        /// the result stays null. The handler keeps the last report sent, which is the text
        /// returned once the dialog is disposed.
        /// </summary>
        private static string Convert(string strDialog, string strCho, string strResponses, CultureInfo culture = null)
        {
            string strReport = null;
            using (var form = ExampleForm.CreateDialog(strDialog))
            {
                if (form is ChoToChsConverterForm chsForm)
                {
                    // When no culture is given, the allocation file is read in the invariant
                    // culture.
                    chsForm.CurrentCulture = culture ?? CultureInfo.InvariantCulture;
                    chsForm.ReportToUser += r => strReport = r;
                }
                if (form is ChoToCSVConverterForm csvForm)
                {
                    csvForm.CurrentCulture = CultureInfo.InvariantCulture;
                    csvForm.ReportToUser += r => strReport = r;
                }
                form.Show();
                Dialogs.Find<FileBrowser>(form, "browserCho").FileName = strCho;
                // The CSV conversion has no response file, so its browser is only set when a file
                // is given.
                if (strResponses != null) Dialogs.Find<FileBrowser>(form, "browserResponse").FileName = strResponses;
                Dialogs.ClickBegin(form);
            }
            return strReport;
        }

        [Fact]
        public void ChoToChsPutsEachRespondentsAllocationsIntoTheConcepts()
        {
            using (StudyFiles files = new StudyFiles())
            {
                string strCho = files.Write("study.cho", Cho("0"));
                // Allocations are listed per task and concept in order. They must replace the 1/0
                // choices, so 101's four responses become 70, 30, 40, 60.
                string strCsv = files.Write("alloc.csv", "Resp,T1C1,T1C2,T2C1,T2C2", "101,70,30,40,60", "102,100,0,50,50");
                string strChs = Path.Combine(files.Folder, "study.chs");

                string strReport = Convert("ChoToChs", strCho, strCsv);

                // The output file takes the name of the .cho file with a .chs extension, in the
                // same folder.
                Assert.Equal(string.Format("The file '{0}' has been written successfully.", strChs), strReport);
                List<CBCRespondent> lstResp = new List<CBCRespondent>();
                LegacyChoFile chs = LegacyChoFile.OpenFile(strChs);
                CBCRespondent resp;
                while (chs.ReadNextRespondent(out resp)) lstResp.Add(resp);
                chs.Close();

                Assert.Equal(new[] { "101", "102" }, lstResp.Select(r => r.RespondentID));
                Assert.Equal(new[] { 70.0, 30, 40, 60 }, lstResp[0].Tasks.SelectMany(t => t.Responses));
                Assert.Equal(new[] { 100.0, 0, 50, 50 }, lstResp[1].Tasks.SelectMany(t => t.Responses));
                // Task 2, concept 1, attribute 1 of respondent 101 comes from the line "3 1 0", so
                // the level must be 3.
                Assert.Equal(3.0, lstResp[0].Tasks[1][0, 0]);
                Assert.Equal(new[] { 45.0 }, lstResp[1].Demographics);
            }
        }

        [Fact]
        public void ChoToChsReportsARespondentMissingFromTheResponseFile()
        {
            using (StudyFiles files = new StudyFiles())
            {
                string strCho = files.Write("study.cho", Cho("0"));
                // The file has no header and no row for 102, so the conversion stops and names
                // that respondent.
                string strCsv = files.Write("alloc.csv", "101,70,30,40,60");

                Assert.Equal("The following error occurred: The respondent (102) was not found in the response file.",
                    Convert("ChoToChs", strCho, strCsv));
            }
        }

        /// <summary>
        /// Converts the study with an allocation file of the given lines, read in the given culture (the
        /// invariant one if none), and gives the first respondent's allocations from the .chs file written.
        /// </summary>
        private static IEnumerable<double> FirstRespondentsAllocations(CultureInfo culture, params string[] allocationLines)
        {
            using (StudyFiles files = new StudyFiles())
            {
                string strCho = files.Write("study.cho", Cho("0"));
                string strCsv = files.Write("alloc.csv", allocationLines);
                string strChs = Path.Combine(files.Folder, "study.chs");

                Assert.Equal(string.Format("The file '{0}' has been written successfully.", strChs), Convert("ChoToChs", strCho, strCsv, culture));
                LegacyChoFile chs = LegacyChoFile.OpenFile(strChs);
                CBCRespondent resp;
                Assert.True(chs.ReadNextRespondent(out resp));
                chs.Close();
                // The responses are copied into a list before the StudyFiles folder is deleted at
                // the end of the using block.
                return resp.Tasks.SelectMany(t => t.Responses).ToList();
            }
        }

        [Fact]
        public void ChoToChsReadsAHeaderlessFileWhoseFirstRowLeavesAnAllocationBlank()
        {
            // Without a header, the first row is read as data, and its blank second allocation is
            // read as 0.
            Assert.Equal(new[] { 70.0, 0, 40, 60 }, FirstRespondentsAllocations(null, "101,70,,40,60", "102,100,0,50,50"));
        }

        [Fact]
        public void ChoToChsReadsTheAllocationsInTheChosenLocale()
        {
            // In de-DE the cells are split on semicolons and decimals use a comma, so "70,5" must
            // be read as 70.5.
            Assert.Equal(new[] { 70.5, 29.5, 40, 60 },
                FirstRespondentsAllocations(new CultureInfo("de-DE"), "Resp;T1C1;T1C2;T2C1;T2C2", "101;70,5;29,5;40;60", "102;100;0;50;50"));
        }

        [Fact]
        public void AllocationFileLabelsReadMidFileLeaveTheNextRowInPlace()
        {
            using (StudyFiles files = new StudyFiles())
            {
                // A header followed by 400 data rows, for respondents 101 to 500.
                string[] lines = new[] { "Resp,T1C1,T1C2" }.Concat(Enumerable.Range(101, 400).Select(r => r + ",70,30")).ToArray();
                using (CSVFile csv = CSVFile.Open(files.Write("alloc.csv", lines), CultureInfo.InvariantCulture))
                {
                    // These two reads take the header line and the row for 101.
                    csv.ReadLine();
                    csv.ReadLine();

                    // Asking for the labels at this point must not move the read position, so the
                    // next read still returns 102's row.
                    Assert.Equal(new[] { "Resp", "T1C1", "T1C2" }, csv.GetLabels());
                    Assert.Equal(new[] { "102", "70", "30" }, csv.ReadLine());
                }
            }
        }

        [Fact]
        public void ChoToCsvWritesOneRowPerConcept()
        {
            using (StudyFiles files = new StudyFiles())
            {
                string strCho = files.Write("study.cho", Cho("0"));
                string strCsv = Path.Combine(files.Folder, "study.csv");

                // Each row holds the respondent, task, concept, the concept's attribute levels and
                // its 1/0 response, taken from the .cho concept lines.
                Assert.Equal(string.Format("The file '{0}' has been written successfully.", strCsv), Convert("ChoToCsv", strCho, null));
                Assert.Equal(new[]
                {
                    "RespondentNumber,Task,Concept,Attribute1,Attribute2,Response",
                    "101,1,1,1,2,1", "101,1,2,2,1,0", "101,2,1,3,1,0", "101,2,2,1,2,1",
                    "102,1,1,1,1,0", "102,1,2,2,2,1", "102,2,1,2,1,1", "102,2,2,3,2,0"
                }, File.ReadAllLines(strCsv));
            }
        }

        [Fact]
        public void ChoToCsvRefusesDualResponseNoneFiles()
        {
            using (StudyFiles files = new StudyFiles())
            {
                string strCho = files.Write("study.cho", Cho("2"));

                // A dual-response none file stops the CSV conversion with this message, and no
                // study.csv is written.
                Assert.Equal("The following error occurred: Using a dual response none option is not compatible with single CSV file layouts.  Conversion cannot continue.",
                    Convert("ChoToCsv", strCho, null));
                Assert.False(File.Exists(Path.Combine(files.Folder, "study.csv")));
            }
        }
    }
}
