using System;
using System.IO;
using BRASATEC.Desktop.Data.Mbc.Core;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// A small menu-based choice study written to a temporary CSV file: per task the price level
    /// (1-3), the brand (1-2) and whether the item was bought (1 = yes, 2 = no). Respondent r1
    /// answers first, r2 second; the data and variable table are those of the program.
    /// </summary>
    internal sealed class ChoiceStudy : IDisposable
    {
        public const int Price = 0, Brand = 1, Buy = 2;

        public ChoiceStudy()
        {
            Folder = Path.Combine(Path.GetTempPath(), "analysis-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            DataFile = Path.Combine(Folder, "choices.csv");
            File.WriteAllText(DataFile,
                "ID,Price,Brand,Buy\n" +
                "r1,1,1,1\n" +
                "r1,2,2,1\n" +
                "r1,3,1,2\n" +
                "r2,1,2,2\n" +
                "r2,2,1,2\n" +
                "r2,3,2,2\n");

            Data = new MBCData { ApplicationSettings = Settings };
            Data.SetDataFile(DataFile);
            Data.BuildTaskList();

            Variables = new VariableTable();
            Variables.BuildVariableTable(DataFile, Settings.CurrentCulture);
            Variables.SetVariableType(Buy, MbcVariableType.Dependent);
            Variables.SetVariableCategoryOffstate(Buy, 1, true);
            for (int category = 0; category < 3; category++)
                Variables.SetVariableCategoryValue(Price, category, 10 * (category + 1));
            for (int category = 0; category < 2; category++)
                Variables.SetVariableCategoryValue(Brand, category, category + 1);
        }

        public string Folder { get; }
        public string DataFile { get; }
        public TestSettings Settings { get; } = new TestSettings();
        public MBCData Data { get; }
        public VariableTable Variables { get; }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
