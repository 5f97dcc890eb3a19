/*
 * Walks every menu of the declaration catalogue and checks what choosing one needs: its business
 * class loads by the built name, each sheet template reads into at least one static cell or table,
 * and any schema file it names exists. The sheet's data file or the schema path is the failure
 * message.
 */
using System;
using System.IO;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests
{
    [Collection("HTKK")]
    public class CatalogueTests
    {
        /// <summary>
        /// Choosing a declaration loads its business class by name and reads every sheet's
        /// template; each menu of the catalogue must name ones that exist.
        /// </summary>
        [Fact]
        public void EveryDeclarationOfTheCatalogueHasItsBusinessClassAndSheetTemplates()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(HTKKConfig.PROJECT, "VersionToKhai.XML"));
            foreach (XmlNode menu in doc.SelectNodes("/Root/Menu"))
            {
                // The version's dots go first, then any '-', '_' or '.' left in the joined name;
                // version 2.0.0 adds 200.
                string className = (menu.Attributes["Class"].Value + HTKKConfig.APP_PREFIX + menu.Attributes["VersionXML"].Value.Replace(".", ""))
                    .Replace("-", "").Replace("_", "").Replace(".", "");
                // Passing true makes a missing type throw instead of returning null.
                Assert.NotNull(Activator.CreateInstance(Type.GetType("TAX.HTKK.Business." + className + ",TAX.HTKK.Business", true)));

                XmlNode validity = menu.SelectSingleNode("Validity");
                HTKKCMCToKhaiInfo toKhai = WinFnProcess.GetToKhaiInfo(menu, validity);
                XmlNodeList sheets = validity.SelectNodes("Sheet");
                for (int i = 0; i < sheets.Count; i++)
                {
                    HTKKCMCSheetInfo sheet = WinFnProcess.GetHTKKSheetInfo(toKhai, sheets, i, false, new HTKKPeriodInfo());
                    Assert.True(sheet.StaticCells.Count + sheet.Tables.Count > 0, sheet.DataFile);
                }
                if (toKhai.XsdFileName != "")
                    Assert.True(File.Exists(toKhai.XsdFileName), toKhai.XsdFileName);
            }
        }
    }
}
