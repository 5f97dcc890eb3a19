/*
 * Checks which typed text counts as a hyperlink address, and that the command turns an e-mail
 * address into a mailto link on a cell, which Undo removes again.
 */
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Typed text that becomes a hyperlink, and the link the command makes of it.</summary>
    public class HyperlinkCommandRules
    {
        [Theory]
        [InlineData("http://example.org/a", true)]
        [InlineData("www.example.org", true)]
        [InlineData("someone@example.org", true)]
        [InlineData(@"\\server\share\file.txt", true)]
        [InlineData("plain words", false)]
        [InlineData("12.5", false)]
        public void TextReadsAsAHyperlinkOnlyWhenItIsAnAddress(string text, bool expected)
        {
            // Web, www, e-mail and network share paths qualify, while ordinary words and a number
            // do not.
            Assert.Equal(expected, CreateHyperlinkCommand.CanCreateHyperlink(text));
        }

        [Fact]
        public void MailAddressGetsAMailLinkUndoneByTheCommand()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            var command = new CreateHyperlinkCommand(sheet, 0, 0, "someone@example.org");
            Assert.True(command.Execute().Success);
            // The mailto: prefix is added in front of the bare address.
            Assert.Equal("mailto:someone@example.org", sheet.GetHyperlink(0, 0).Address);
            command.Undo();
            Assert.Null(sheet.GetHyperlink(0, 0));
        }
    }
}
