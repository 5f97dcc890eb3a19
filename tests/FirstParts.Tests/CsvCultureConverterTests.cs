/*
 * Checks that converting a semicolon-separated de-DE CSV file into an en-US file rewrites both the
 * field separator and the decimal and group marks of every number.
 */
using System.Globalization;
using System.IO;
using BRASATEC.Files.Csv.CultureConverter;
using Xunit;

public class CsvCultureConverterTests
{
    [Fact]
    public void ConvertsSeparatorsAndNumbersToTheDestinationCulture()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string source = Path.Combine(dir, "de.csv"), destination = Path.Combine(dir, "en.csv");
        // In de-DE "1.000,25" has a dot for thousands and a comma for decimals, so it must come
        // out as 1000.25 with no group mark.
        File.WriteAllText(source, "Name;Wert\r\nA;1,5\r\nB;1.000,25\r\n");

        CsvFileCultureConverter.Convert(source, new CultureInfo("de-DE"), destination, new CultureInfo("en-US"));

        Assert.Equal(new[] { "Name,Wert", "A,1.5", "B,1000.25" }, File.ReadAllLines(destination));
    }
}
