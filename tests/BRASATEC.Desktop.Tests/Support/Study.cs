using System;
using System.IO;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Project;

namespace BRASATEC.Desktop.Tests.Support
{
    /// <summary>
    /// A small menu-based choice study in a temporary folder: per task the price level (1-3), the
    /// brand (1-2) and whether the item was bought (1 = yes, 2 = no), for respondents r1 and r2,
    /// and a demographics file giving each an age and a weight.
    /// </summary>
    internal sealed class Study : IDisposable
    {
        public const int Price = 0, Brand = 1, Buy = 2;

        public Study()
        {
            Folder = Path.Combine(Path.GetTempPath(), "desktop-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            DataFile = Path.Combine(Folder, "choices.csv");
            File.WriteAllText(DataFile,
                "ID,Price,Brand,Buy\n" +
                "r1,1,1,1\n" +
                "r1,2,2,1\n" +
                "r1,3,1,2\n" +
                "r2,1,2,1\n" +
                "r2,2,1,2\n" +
                "r2,3,2,2\n");
            DemographicsFile = Path.Combine(Folder, "demographics.csv");
            File.WriteAllText(DemographicsFile,
                "ID,Age,Weight\n" +
                "r1,25,1.5\n" +
                "r2,40,0.5\n");
        }

        public string Folder { get; }
        public string DataFile { get; }
        public string DemographicsFile { get; }
        public TestSettings Settings { get; } = new TestSettings();

        /// <summary>
        /// The project the program makes from the two files, with Buy as dependent variable
        /// ("no" its off state) and the prices 10, 20, 30.
        /// </summary>
        public IMBCProject CreateProject()
        {
            IMBCProject project = MBCProject.Create(DataFile, DemographicsFile, null, null, Settings);
            project.VariableInfo.SetVariableType(Buy, MbcVariableType.Dependent);
            project.VariableInfo.SetVariableCategoryOffstate(Buy, 1, true);
            for (int category = 0; category < 3; category++)
                project.VariableInfo.SetVariableCategoryValue(Price, category, 10 * (category + 1));
            for (int category = 0; category < 2; category++)
                project.VariableInfo.SetVariableCategoryValue(Brand, category, category + 1);
            return project;
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
