/*
 * Calls the program's static helper modules directly and checks their results against local
 * resources: files under the fixture's temporary folder, an FtpTestServer, or an HttpFileServer on
 * the loopback address. Each test works in its own subfolder of Folder, which the fixture deletes
 * when it is disposed.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SolveDex.Tests
{
    /// <summary>The program's helpers: 3DES, FTP, HTTP download, shortcut, gzip, month grid, amount in words.</summary>
    [Collection("SolveDex")]
    public class ToolTests
    {
        private readonly StandInFixture _fixture;

        public ToolTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        private string NewFolder(string name)
        {
            string folder = Path.Combine(_fixture.Folder, name);
            // CreateDirectory doesn't fail when the folder already exists.
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void TripleDesRoundTrip()
        {
            string cipher = MOD_3DES.MakeENC("tradenet");

            // The cipher text must differ from the input and still decrypt back to it.
            Assert.NotEqual("tradenet", cipher);
            Assert.Equal("tradenet", MOD_3DES.MakeDEC(cipher));
        }

        [Fact]
        public void TripleDesGivesEmptyTextForCipherTextItCannotDecrypt()
        {
            // Cipher text that fails to decrypt gives an empty string instead of an exception.
            Assert.Equal("", MOD_3DES.MakeDEC("AAAAAAAAAAAAAAAAAAAAAA=="));
        }

        [Fact]
        public void FtpMakesAFolderOnceAndUploadsIntoIt()
        {
            string source = Path.Combine(NewFolder("ftp-source"), "report.txt");
            byte[] content = Encoding.UTF8.GetBytes(new string('x', 10000));
            File.WriteAllBytes(source, content);
            using (var ftp = new FtpTestServer(Path.Combine(_fixture.Folder, "ftp-root"), "tradenet", "ftppw"))
            {
                string port = ftp.Port.ToString();

                Assert.True(MOD_FTP.FTP_Upload_MakeFolder("upload", "127.0.0.1", port, "tradenet", "ftppw"));
                // The second call returns false because the server answers 550 for a folder that
                // already exists.
                Assert.False(MOD_FTP.FTP_Upload_MakeFolder("upload", "127.0.0.1", port, "tradenet", "ftppw"));
                Assert.True(MOD_FTP.FTP_Upload(source, "report.txt", "upload", "127.0.0.1", port, "tradenet", "ftppw", new ProgressBar(), new Label()));
                // The upload went into the folder made above, so the file is found at Root/upload.
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(ftp.Root, "upload", "report.txt")));
            }
        }

        [Fact]
        public void HttpDownloadWritesTheFile()
        {
            string target = Path.Combine(NewFolder("http"), "setup.zip");
            byte[] content = Encoding.ASCII.GetBytes(new string('z', 5000));
            using (var http = new HttpFileServer())
            {
                http.Add("/common/DownLoad/SETUP.ZIP", content);

                // The served bytes are written to the target path and the call returns true.
                Assert.True(MOD_DOWNLOAD.VerDownLoad("http://127.0.0.1:" + http.Port + "/common/DownLoad/SETUP.ZIP", target));
                Assert.Equal(content, File.ReadAllBytes(target));
            }
        }

        [Fact]
        public void HttpDownloadOfAMissingFileFails()
        {
            string target = Path.Combine(NewFolder("http-missing"), "none.zip");
            using (var http = new HttpFileServer())
            {
                Assert.False(MOD_DOWNLOAD.VerDownLoad("http://127.0.0.1:" + http.Port + "/common/DownLoad/NONE.ZIP", target));
                // On a 404 the call returns false and leaves no file at the target.
                Assert.False(File.Exists(target));
            }
        }

        [Fact]
        public void ShortcutFileIsWritten()
        {
            // This folder isn't created beforehand, and the read below still finds the file, so
            // CreateShortCut creates the folder too.
            string desktop = Path.Combine(_fixture.Folder, "desktop");

            Assert.True(MOD_ShortCut.CreateShortCut("TradeNet", desktop, "C:\\RALVATRO\\TradeNet\\TRADENET.EXE", "C:\\RALVATRO\\TradeNet", "C:\\RALVATRO\\TradeNet\\TRADENET.EXE", 0));

            byte[] link = File.ReadAllBytes(Path.Combine(desktop, "TradeNet.lnk"));
            // 0x4C is the first byte of a Windows shell link file, the size of its header.
            Assert.Equal(0x4C, link[0]);
            // The whole file is decoded as UTF-16, so a path stored as a UTF-16 string shows up in
            // the text.
            string text = Encoding.Unicode.GetString(link);
            Assert.Contains("C:\\RALVATRO\\TradeNet\\TRADENET.EXE", text);
        }

        [Fact]
        public void GzipCompressesAndUnpacks()
        {
            string folder = NewFolder("gzip");
            string original = Path.Combine(folder, "data.txt");
            string packed = Path.Combine(folder, "data.gz");
            string unpacked = Path.Combine(folder, "data.out");
            // Repeated text compresses well, which makes the size check below dependable.
            byte[] content = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("거래명세서 0123456789 ", 500)));
            File.WriteAllBytes(original, content);

            MOD_TGZ.CompressFile(original, packed);
            Assert.True(MOD_TGZ.UncompressFile(packed, unpacked));

            Assert.True(new FileInfo(packed).Length < content.Length);
            Assert.Equal(content, File.ReadAllBytes(unpacked));
        }

        [Fact]
        public void MonthGridPutsTheFirstOnItsWeekdayAfterTheLastDaysOfThePreviousMonth()
        {
            // 1 March 2024 is a Friday and each grid row runs Sunday to Saturday. Cell [0,0] is
            // therefore Sunday 25 February, [0,4] is Thursday 29 February (2024 is a leap year),
            // and [0,5] holds the label for 1 March. The sixth row starts on 31 March and carries
            // on into April.
            MOD_CALANDAR.CC_SetCAL(2024, 3);

            Assert.Equal("2024-02-25", MOD_CALANDAR.CC_CAL_DATE[0, 0]);
            Assert.Equal("2024-02-29", MOD_CALANDAR.CC_CAL_DATE[0, 4]);
            Assert.Equal("03월 01일", MOD_CALANDAR.CC_CAL[0, 5]);
            Assert.Equal("2024-03-31", MOD_CALANDAR.CC_CAL_DATE[5, 0]);
            Assert.Equal("2024-04-01", MOD_CALANDAR.CC_CAL_DATE[5, 1]);
        }

        [Fact]
        public void MonthGridOfAMonthStartingOnSundayBeginsInTheFirstCell()
        {
            // 1 September 2024 is a Sunday, so it fills [0,0]. The 29th starts row 4, which puts
            // the 30th at [4,1].
            MOD_CALANDAR.CC_SetCAL(2024, 9);

            Assert.Equal("2024-09-01", MOD_CALANDAR.CC_CAL_DATE[0, 0]);
            Assert.Equal("2024-09-30", MOD_CALANDAR.CC_CAL_DATE[4, 1]);
        }

        [Fact]
        public void AmountInKoreanWords()
        {
            Assert.Equal("일금일만이천삼백사십오원정", MOD_COMMON.CHAN_HAN(12345));
        }

        [Fact]
        public void AmountInKoreanWordsLeavesOutAnEmptyTenThousandsGroup()
        {
            // Korean numbers group by 10^4 and 10^8. 100000000 is one 10^8 with an empty 10^4
            // group, which is left out. 120050000 splits into 1 for the 10^8 group and 2005 for
            // the 10^4 group, with nothing below.
            Assert.Equal("일금일억원정", MOD_COMMON.CHAN_HAN(100000000));
            Assert.Equal("일금일억이천오만원정", MOD_COMMON.CHAN_HAN(120050000));
        }
    }
}
