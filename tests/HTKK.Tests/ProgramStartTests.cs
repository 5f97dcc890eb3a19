/*
 * Opens the main form on a taxpayer whose folder holds a saved header, and checks the header is
 * read back and the declarations tree filled; a five-digit tax code is refused with one message
 * and false.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using Xunit;

namespace HTKK.Tests
{
    [Collection("HTKK")]
    public class ProgramStartTests
    {
        [Fact]
        public void StartLogsTheTaxpayerInWithTheSavedHeaderAndListsTheDeclarations()
        {
            string data = TestData.NewDataFolder();
            Directory.CreateDirectory(Path.Combine(data, "0101234567"));
            XmlDocument header = new XmlDocument();
            // The header starts from the template, and only the name and department code are
            // filled in before it is saved in the taxpayer's folder.
            header.Load(Path.Combine(HTKKConfig.INTERFACE_TEMPLATE, "header", "HTKKHeader.xml"));
            header.SelectSingleNode("//Cell[@Path='tenNNT']").Attributes["Value"].Value = "Công ty TNHH A";
            header.SelectSingleNode("//Cell[@Path='maCQTCapCuc']").Attributes["Value"].Value = "10100";
            header.Save(Path.Combine(data, "0101234567", "HTKKHeader.xml"));

            using (frmHTKKSystems main = new frmHTKKSystems())
            {
                Assert.True(main.OpenTaxpayer("0101234567"));
                Assert.Equal("Công ty TNHH A", WinSettings.HTKKHeaderInfo.tenNNT);
                // Only the code 10100 was saved; the full "code - name" label comes from looking
                // the code up.
                Assert.Equal("10100 - Cục Thuế Thành phố Hà Nội", WinSettings.HTKKHeaderInfo.tenCQTCapCuc);
                TreeView tree = (TreeView)main.Controls.Find("tvToKhai", true)[0];
                // Flattens the tree's second level, the entries under each group, to their names,
                // such as 72, the menu id used in the other tests.
                Assert.Equal(new[] { "100_1", "72" }, tree.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).Select(n => n.Name).ToArray());
            }
        }

        [Fact]
        public void AWrongTaxCodeIsRefusedWithAMessage()
        {
            TestData.NewDataFolder();
            using (frmHTKKSystems main = new frmHTKKSystems())
            {
                bool result = true;
                var messages = TestData.AnswerMessages(true, () => result = main.OpenTaxpayer("01234"));
                Assert.False(result);
                Assert.Equal(new[] { "0001" }, messages);
            }
        }
    }
}
