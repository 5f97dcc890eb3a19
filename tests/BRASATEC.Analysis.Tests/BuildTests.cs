/*
 * Checks how the MBC build codes a choice study: the CSV design export, the respondent reader that
 * MbcBuild.Open returns, and the constraint list. Each test creates a ChoiceStudy in a using block
 * and describes the model as pairs of a variable and its coding method. It then either exports
 * through BuildExport.Export or pulls respondents with GetNextRespondent until the status is
 * NoneLeft.
 */
using System.IO;
using System.Linq;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Tests.Support;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Licensing.LicenseManager;
using Xunit;
using MbcBuild = BRASATEC.Analysis.Build.Mbc.Build;

namespace BRASATEC.Analysis.Tests
{
    public class BuildTests
    {
        [Fact]
        public void DesignOfTheFirstRespondentIsExportedToDesignCsv()
        {
            using (var study = new ChoiceStudy())
            {
                // Price as part-worths gives two columns, Price_2 and Price_3, with level 1 having
                // none. Brand coded linearly gives one column. Both follow the ASC column of the
                // first concept.
                var model = new ModelSpec((ChoiceStudy.Price, AttributeCodingMethod.PartWorth), (ChoiceStudy.Brand, AttributeCodingMethod.Linear));
                string file = Path.Combine(study.Folder, "Design.csv");

                Assert.True(BuildExport.Export(new LicenseManager(), file, study.Data, new NoDemographics(), study.Data, null, new NoWeighting(), study.Variables, model, study.Settings));

                // Two concepts (buy yes / no) per task; the codes sit on the "yes" row only.
                var lines = File.ReadAllLines(file);
                Assert.Equal("Respondent,Task,Concept,ASC (Category 1),Price_2 [Part-Worth],Price_3 [Part-Worth],Brand [Linear],Response", lines[0]);
                // A header plus r1's three tasks of two concepts each: 1 + 3 * 2 = 7 lines.
                Assert.Equal(7, lines.Length);
                Assert.All(lines.Skip(1), l => Assert.StartsWith("r1,", l));
                // Task 2, concept 1 (buy yes): ASC 1, price level 2 sets Price_2, Brand's linear
                // value is 0.5, and Response is 1 because r1 bought.
                Assert.Equal("r1,2,1,1,1,0,0.5,1", lines[3]);
                // Task 3, concept 2 (buy no): every code is 0 and Response is 1, as r1 did not buy
                // at price level 3.
                Assert.Equal("r1,3,2,0,0,0,0,1", lines[6]);
            }
        }
    
        [Fact]
        public void LinearCodingNeedsCategoryValues()
        {
            using (var study = new ChoiceStudy())
            {
                // Both Brand categories get the value 0, which Open reports as uninitialized for a
                // linear coding.
                for (int category = 0; category < 2; category++)
                    study.Variables.SetVariableCategoryValue(ChoiceStudy.Brand, category, 0);
                var model = new ModelSpec((ChoiceStudy.Brand, AttributeCodingMethod.Linear));

                // The check happens in Open itself, before any respondent is read, and it throws a
                // plain Exception naming the variable.
                var error = Assert.Throws<System.Exception>(() => MbcBuild.Open(study.Data, new NoDemographics(), study.Data, null, null, null, study.Variables, model));
                Assert.Contains("category values for Brand are uninitialized", error.Message);
            }
        }

        [Fact]
        public void PartWorthCodesCategoriesWhoseValuesAreUnset()
        {
            using (var study = new ChoiceStudy())
            {
                for (int category = 0; category < 2; category++)
                    study.Variables.SetVariableCategoryValue(ChoiceStudy.Brand, category, 0);
                string file = Path.Combine(study.Folder, "Design.csv");

                // With Brand alone the rows are Respondent, Task, Concept, ASC, Brand_2, Response.
                // Part-worth coding still sets Brand_2 for category 2 although every category
                // value is 0.
                Assert.True(BuildExport.Export(new LicenseManager(), file, study.Data, new NoDemographics(), study.Data, null, new NoWeighting(), study.Variables, new ModelSpec((ChoiceStudy.Brand, AttributeCodingMethod.PartWorth)), study.Settings));

                // r1, task 2 has Brand = 2.
                Assert.Equal("r1,2,1,1,1,1", File.ReadAllLines(file)[3]);
            }
        }

        [Fact]
        public void ExcludedTasksAreLeftOutOfTheDesign()
        {
            using (var study = new ChoiceStudy())
            {
                // Drops one of r1's three tasks from the build; the reader returns the other two
                // in order, so Tasks[1] is task 3.
                study.Data.SetIncludeTask(1, false);
                var model = new ModelSpec((ChoiceStudy.Price, AttributeCodingMethod.PartWorth));

                using (var build = MbcBuild.Open(study.Data, new NoDemographics(), study.Data, null, null, null, study.Variables, model))
                {
                    var first = build.GetNextRespondent();
                    Assert.Equal(BuildRespondentResultStatus.OK, first.Status);
                    // In the next check, X[0] is the yes concept's codes: ASC 1, Price_2 0,
                    // Price_3 1.
                    Assert.Equal(2, first.Respondent.Tasks.Length);
                    // Task 3 (price level 3, not bought): the "no" row carries the response.
                    Assert.Equal(new[] { 1.0, 0, 1 }, first.Respondent.Tasks[1].X[0]);
                    Assert.Equal(new[] { 0.0, 1 }, first.Respondent.Tasks[1].Y);
                    // A second respondent comes back OK, and the third call reports NoneLeft
                    // instead of throwing.
                    Assert.Equal(BuildRespondentResultStatus.OK, build.GetNextRespondent().Status);
                    Assert.Equal(BuildRespondentResultStatus.NoneLeft, build.GetNextRespondent().Status);
                }
            }
        }

        [Fact]
        public void ConstraintsSkipASpecWithoutAVariable()
        {
            using (var study = new ChoiceStudy())
            {
                // spec0 has no variable and adds no columns: ASC (1), Price (2), then Brand at column 3.
                var model = new ModelSpec((-1, AttributeCodingMethod.PartWorth), (ChoiceStudy.Price, AttributeCodingMethod.PartWorth), (ChoiceStudy.Brand, AttributeCodingMethod.Linear));
                var constraints = new BRASATEC.Desktop.Data.Mbc.Core.ConstraintInfo { Enabled = true };
                // The constraint names the model's third spec, Brand, by its ID spec2.
                // CreateConstraintList turns it into one int array per constraint, starting with
                // Brand's column.
                constraints.AddConstraint(new BRASATEC.Desktop.Data.Mbc.Core.LinearZeroConstraint { Variable = "spec2", Comparator = BRASATEC.Desktop.Data.Mbc.Core.ConstraintComparator.GreaterThan });

                var list = MbcBuild.CreateConstraintList(study.Variables, model, constraints);

                Assert.Equal(new[] { 3, int.MaxValue }, Assert.Single(list));
            }
        }
    }
}
