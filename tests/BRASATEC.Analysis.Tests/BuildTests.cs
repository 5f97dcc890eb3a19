using System.IO;
using System.Linq;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Tests.Support;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Licensing.LicenseManager;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    public class BuildTests
    {
        [Fact]
        public void DesignOfTheFirstRespondentIsExportedToDesignCsv()
        {
            using (var study = new ChoiceStudy())
            {
                var model = new ModelSpec((ChoiceStudy.Price, AttributeCodingMethod.PartWorth), (ChoiceStudy.Brand, AttributeCodingMethod.Linear));
                string file = Path.Combine(study.Folder, "Design.csv");

                Assert.True(BuildExport.Export(new LicenseManager(), file, study.Data, new NoDemographics(), study.Data, null, new NoWeighting(), study.Variables, model, study.Settings));

                // Two concepts (buy yes / no) per task; the codes sit on the "yes" row only.
                var lines = File.ReadAllLines(file);
                Assert.Equal("Respondent,Task,Concept,ASC (Category 1),Price_2 [Part-Worth],Price_3 [Part-Worth],Brand [Linear],Response", lines[0]);
                Assert.Equal(7, lines.Length);
                Assert.All(lines.Skip(1), l => Assert.StartsWith("r1,", l));
                Assert.Equal("r1,2,1,1,1,0,0.5,1", lines[3]);
                Assert.Equal("r1,3,2,0,0,0,0,1", lines[6]);
            }
        }
    }
}
