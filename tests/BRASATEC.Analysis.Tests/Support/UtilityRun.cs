using System;
using System.Globalization;
using System.Text;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Utilities;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// A utility run of the choice study saved as the program saves one: Buy on Price (linear,
    /// acting on "yes") with an alternative-specific constant, with the given utilities
    /// (constant, price) - as a logit run, or as an HB run giving respondent r1 those utilities.
    /// </summary>
    internal static class UtilityRun
    {
        public const string Name = "run1";

        public static UtilityManager Save(ChoiceStudy study, string generator, double constant, double price, string name = Name, int dependentVariable = ChoiceStudy.Buy)
        {
            var utilities = new UtilityManager("study", study.Folder, study.Variables, null);
            var model = new Model { DependentVariable = dependentVariable, IncludeAlternativeSpecificConstant = true };
            model.AddVariableSpec(ChoiceStudy.Price, AttributeCodingMethod.Linear, new[] { 0 });
            string values = string.Format(CultureInfo.InvariantCulture, "{0},{1}", constant, price);

            var info = new UtilityArchiveInfo { Generator = generator, Project = "study", DependentVariable = dependentVariable, Created = DateTime.Now };
            using (var archive = utilities.CreateArchive(name))
            {
                archive.AddFile(utilities.DefaultProjectIDFile, info.ToString(), Encoding.UTF8);
                archive.AddFile(utilities.DefaultSettingsFile, ((IModel)model).SerializeModel(), Encoding.UTF8);
                if (generator == "Logit")
                {
                    archive.AddFile(utilities.DefaultUtilitiesFile, "ASC,Price\n" + values + "\n", Encoding.UTF8);
                }
                else
                {
                    archive.AddFile("meanbeta.csv", "ASC,Price\n" + values + "\n", Encoding.UTF8);
                    archive.AddFile("points.csv", "Respondent,RLH,ASC,Price\nr1,0.8," + values + "\n", Encoding.UTF8);
                    archive.AddFile(utilities.DefaultUtilitiesFile, "Respondent,Draw,RLH,ASC,Price\nr1,1,0.8," + values + "\n", Encoding.UTF8);
                }
                archive.Save();
            }
            return utilities;
        }
    }
}
