/*
 * Drives the login form end to end against the database of the shared StandInFixture, clicking its
 * buttons and checking its label, whether it was disposed, and the static MOD_TYPE settings. Forms
 * that the click opens modally are handled through FormWatcher callbacks registered before the
 * click, because PerformClick returns only after such a form closes. Tests that create 1stinfo.xml
 * delete it in finally, so a later test starts without the file.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace SolveDex.Tests
{
    /// <summary>
    /// The program's start form (My.MyProject.Forms.frmLOGIN, as MyApplication opens it): logging in, the
    /// updater it runs, and the administrator's connection settings. 1stinfo.xml lives beside the program, here
    /// the test host, and is removed after each test.
    /// </summary>
    [Collection("SolveDex")]
    public class LoginTests
    {
        private readonly StandInFixture _fixture;

        public LoginTests(StandInFixture fixture)
        {
            _fixture = fixture;
            // xUnit builds a new instance for each test, so every test starts from the fixture's
            // company settings even after an earlier test changed MOD_TYPE.
            _fixture.PointAtCompanyDatabase();
        }

        private static string InfoFile => Application.StartupPath + "\\1stinfo.xml";

        [Fact]
        public void WrongPasswordIsRefused()
        {
            frmLOGIN login = My.MyProject.Forms.frmLOGIN;
            login.Show();
            login.txtID.Text = "admin";
            login.txtPW.Text = "wrong";

            login.btnLOGIN.PerformClick();

            Assert.Equal("아이디 또는 비밀번호가 맞지 않습니다.", login.labMSG.Text);
            // A refused login clears the password box and keeps the form open.
            Assert.Equal("", login.txtPW.Text);
            Assert.False(login.IsDisposed);
            login.Close();
        }

        [Fact]
        public void LoginRunsTheUpdaterWhichDownloadsTheUpdateListAndWritesVer()
        {
            string runFolder = Path.Combine(_fixture.Folder, "run");
            byte[] program = Encoding.ASCII.GetBytes("new program");
            byte[] report = Encoding.ASCII.GetBytes("new report library");
            using (var http = new HttpFileServer())
            {
                http.Add("/common/DownLoad/TRADENET.EXE.ZIP", program);
                http.Add("/common/DownLoad/SYSTEM/REPORT.DLL.ZIP", report);
                // This points the company row's run folder and HTTP port at this test's folder and
                // server, so the updater downloads from HttpFileServer.
                _fixture.Execute("ralvatro", "update companypg set RUNFOLDER = @F, HTTP_PORT = @P where CID = 'C001'",
                    new SqlParameter("@F", runFolder), new SqlParameter("@P", http.Port.ToString()));
                MOD_TYPE.JC_RUNFOLDER = runFolder;
                MOD_XML.CreateXml1stInfo(Application.StartupPath);
                try
                {
                    frmLOGIN login = My.MyProject.Forms.frmLOGIN;
                    login.Show();
                    login.txtID.Text = "admin";
                    login.txtPW.Text = "admin1234";
                    // The updater form comes up while the click runs, so the callback has to be
                    // queued before the click.
                    FormWatcher.WhenOpen<A_ReportDownload>(FormWatcher.Activate);

                    login.btnLOGIN.PerformClick();

                    // A successful login disposes the login form.
                    Assert.True(login.IsDisposed);
                    // The downloaded files land under the run folder without the .ZIP suffix,
                    // holding exactly the bytes that were served.
                    Assert.Equal(program, File.ReadAllBytes(Path.Combine(runFolder, "TRADENET.EXE")));
                    Assert.Equal(report, File.ReadAllBytes(Path.Combine(runFolder, "SYSTEM", "REPORT.DLL")));
                    Assert.Equal("1.0.0", XDocument.Load(Path.Combine(runFolder, "ver.xml")).Root.Element("PGVER").Value);
                }
                finally
                {
                    File.Delete(InfoFile);
                }
            }
        }

        [Fact]
        public void TheShippedSettingsLogInToTheStandInsCompany()
        {
            // The settings file shipped with the tests is copied into place, overwriting any file
            // already there.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shipped", "1stinfo.xml"), InfoFile, true);
            try
            {
                frmLOGIN login = My.MyProject.Forms.frmLOGIN;
                login.Show();
                login.txtID.Text = "admin";
                login.txtPW.Text = "admin1234";
                // Closing the updater straight away limits this test to the credentials that were
                // read.
                FormWatcher.WhenOpen<A_ReportDownload>(updater => updater.Close());

                login.btnLOGIN.PerformClick();

                Assert.True(login.IsDisposed);
                // These values come from the shipped file and match what PointAtCompanyDatabase
                // sets.
                Assert.Equal("tradenet", MOD_TYPE.x1stID);
                Assert.Equal("YOUR_DB_PASSWORD", MOD_TYPE.x1stPW);
            }
            finally
            {
                File.Delete(InfoFile);
            }
        }

        [Fact]
        public void AdministratorEditsTheConnectionSettingsAndTheyReadBack()
        {
            frmLOGIN login = My.MyProject.Forms.frmLOGIN;
            login.Show();
            login.txtID.Text = "admin";
            login.txtPW.Text = "admin1234";
            // The editor opens modally from btnSETUP. The callback fills in every field and
            // presses Button1, which saves the settings to 1stinfo.xml.
            FormWatcher.WhenOpen<frm1stInfo_EDIT>(editor =>
            {
                editor.txtDBSERVER.Text = "127.0.0.1";
                editor.txtDBNAME.Text = "TradeNet";
                editor.txtDBPORT.Text = _fixture.Port.ToString();
                editor.txtDBID.Text = "tradenet";
                editor.txtDBPASS.Text = "s3cret";
                editor.txtCOMPANYID.Text = "C001";
                editor.ComboBox1.Text = "외부연결";
                editor.Button1.PerformClick();
            });
            try
            {
                login.btnSETUP.PerformClick();
                // Clearing these fields means the assertions below only pass if Read1stInfoXML
                // really reloads them from the file.
                MOD_TYPE.x1stServer = MOD_TYPE.x1stPW = MOD_TYPE.x1stCONTYPE = null;

                Assert.True(MOD_XML.Read1stInfoXML());
                Assert.Equal("127.0.0.1", MOD_TYPE.x1stServer);
                Assert.Equal(_fixture.Port.ToString(), MOD_TYPE.x1stDBPORT);
                Assert.Equal("s3cret", MOD_TYPE.x1stPW);
                Assert.Equal("외부연결", MOD_TYPE.x1stCONTYPE);
                // The password reads back correctly but doesn't appear as plain text in the file.
                Assert.DoesNotContain("s3cret", File.ReadAllText(InfoFile));
            }
            finally
            {
                File.Delete(InfoFile);
                login.Close();
            }
        }

        [Fact]
        public void OnlyAnAdministratorMayOpenTheConnectionSettings()
        {
            frmLOGIN login = My.MyProject.Forms.frmLOGIN;
            login.Show();
            // This is an ordinary account, not the administrator.
            login.txtID.Text = "user01";
            login.txtPW.Text = "user1234";

            login.btnSETUP.PerformClick();

            Assert.Equal("관리자만 접속설정을 바꿀 수 있습니다.", login.labMSG.Text);
            // The refusal writes no settings file.
            Assert.False(File.Exists(InfoFile));
            login.Close();
        }
    }
}
