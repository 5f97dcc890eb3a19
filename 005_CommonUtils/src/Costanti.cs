/*
 * Gathers the library's shared strings in one static class: names of the Gb .Mdb database files,
 * file and folder paths for executables and XML configuration files, and values taken from the
 * running session. The const members are literals fixed at compile time. The static readonly
 * members are computed once, when the class is first used, from the machine name, the user name,
 * special folders, the clock or the ServerAddress application setting. Paths without a drive
 * letter are relative and resolve against the current directory unless they are joined to a root
 * such as C_Path, G_Path or M_Path.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace CommonUtils {
    public static class Costanti {
        /// <summary>
        /// Built once per process from the machine and user names: on a machine named PC1 with user
        /// u it reads GbLauncher.PC1.u.exe, so each machine-and-user pair gets its own name.
        /// </summary>
        public static readonly string GbLauncherInstance = "GbLauncher." + System.Environment.MachineName + "." + System.Environment.UserName + ".exe";

        #region File Mdb di Gb

        /// <summary>
        /// Bare file names with no folder, so a folder must be put in front before use. Their
        /// extensions mix cases (.Mdb, .mdb), which matters only where a comparison is
        /// case-sensitive.
        /// </summary>
        public const string DocFix = "Doc_Fix.Mdb";

        public const string GbAnaPath = "Gb_Ana.Mdb";

        public const string GbComPath = "Gb_COM.mdb";

        public const string GbCont = "Gb_Cont.Mdb";

        public const string GbFixPath = "Gb_Fix.Mdb";

        public const string GbKeyPath = "Gb_Key.Mdb";

        public const string GbTabPath = "Gb_Tab.Mdb";

        public const string GbTelematicoPath = "Gb_Telematico.Mdb";

        #endregion



        /// <summary>
        /// Per-user template folders built under C:\Users from the user name rather than from the
        /// profile special folder, so they point to drive C whatever the real profile location is.
        /// </summary>
        public static readonly string CartellaTemplatesVs17 = "C:\\Users\\" + System.Environment.UserName + @"\Documents\Visual Studio 2017\Templates\";

        public static readonly string CartellaTemplatesVs19 = "C:\\Users\\" + System.Environment.UserName + @"\Documents\Visual Studio 2019\Templates\";

        /// <summary>
        /// Begins with a backslash but has no drive, so Path.Combine treats it as rooted and
        /// returns it unchanged, dropping its first argument. The same holds for every other
        /// constant here that starts with a backslash.
        /// </summary>
        public static readonly string CartellaVisualStudio = @"\Users\" + System.Environment.UserName + @"\AppData\Local\Microsoft\VisualStudio\";

        /// <summary>
        /// Read from the clock once, at type initialization, in the current culture's short date
        /// format; a process still running after midnight keeps the earlier day.
        /// </summary>
        public static readonly string DataAttuale = DateTime.Now.ToShortDateString();

        public static readonly string DbSorgFolder = "App\\" + @"\Base";

        /// <summary>
        /// A configuration file on G: for each machine and user: for machine PC1 and user u the
        /// name ends in FileConfig.PC1.u.xml.
        /// </summary>
        public static readonly string FileConfigFullName = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\Configurazioni\FileConfig." + System.Environment.MachineName + "." + System.Environment.UserName + ".xml";

        public static readonly string GbAppFolderPath = "App\\";

        /// <summary>
        /// Path.Combine adds no separator because the first part already ends with one, which gives
        /// the relative path Gb\GbUpload.lock.
        /// </summary>
        public static readonly string GbUploadLock = Path.Combine("Gb\\", "GbUpload.lock");

        public static readonly string NomePc = System.Environment.MachineName;

        public static readonly string NomeUtente = System.Environment.UserName;

        /// <summary>
        /// The current user's Startup special folder, resolved once when the class is first used.
        /// </summary>
        public static readonly string StartupFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);

        public static readonly string TestoACapo = System.Environment.NewLine;
        /// <summary>
        /// Drive roots, each ending with a backslash, so Path.Combine with a relative constant such
        /// as GbPath gives, for example, C:\Gb\Gb.exe.
        /// </summary>
        public const string C_Path = @"C:\";

        public const string G_Path = @"G:\";

        public const string M_Path = @"M:\";

        public const string CartellaGalmeTorEvoMessage = @"G:\GB\Prog\GalmeTor.Evo\GalmeTor.Evo.Common.Messages.exe";

        public const string EmfVersionChecker = @"G:\Appoggio\DevTeam\EMF_version_checker.exe";

        public const string FilezillaOld = @"Program Files\Filezilla\FileZilla.exe";

        public const string GbBackup = @"\Gb\Prog\GB_Backup\GalmeTor.GbBackup.exe";

        public const string GbCloudStart = @"GBCloud\Prog\GBCloudStart.exe";

        public const string GbExePath = @"\Gb.exe";

        public const string GbFullPath = @"Gb\GbF.exe";

        public const string GbLauncherExeName = "GbLauncher.exe";

        public const string GbLauncherFullName = @"G:\Appoggio\DevTeam\GbLauncher.exe";

        public const string GbLauncherShortcutFullName = @"G:\Appoggio\DevTeam\GbLauncherShortcut.exe";

        public const string GbPath = @"Gb\Gb.exe";

        public const string GbUploadPath = @"Gb\GbUpload.exe";

        public const string GlobalSignFolder_Signed = @"G:\GB\GlobalSign\signed\";

        public const string GlobalSignFolder_ToSign = @"G:\GB\GlobalSign\tosign\";

        public const string RicevutaTelematicaChecker = @"Gb\ConsoleTelematicaRicevuteChecker\RicevuteConsoleTelematicaChecker.exe";

        public const string SdBMacrovociFileCrypting = @"Appoggio\DevTeam\SdBMacrovociFileCrypting.exe";

        public const string Spypp = @"G:\Appoggio\DevTeam\GbLauncherLib\spyxx_amd64.exe";

        public const string SqlManagementStudio = @"\Program Files (x86)\Microsoft SQL Server\120\Tools\Binn\ManagementStudio\Ssms.exe";

        public const string Supremo = @"Program Files\Supremo\Supremo.exe";

        public const string SupremoNoExe = "SupremoNoExe";

        public const string TeamViewer = @"Program Files (x86)\TeamViewer\TeamViewer.exe";

        public const string TokenGenerator = @"Appoggio\DevTeam\GbTokenGenerator\GalmeTor.Evo.LoginTokenGenerator.exe";

        public const string TracerX = @"\GB\Prog\GalmeTor.Evo\TracerX-Viewer.exe";

        public const string UpdateExe = @"\GB\Update.exe";

        public const string VisualizzatoreLog = @"GB\Prog\GalmeTor.Evo\GalmeTor.Evo.Gestioni.VisualizzatoreLog.exe";

        /// <summary>
        /// Fixed workstation names, and further down fixed user names; unlike NomePc and NomeUtente
        /// they do not depend on the machine the code runs on.
        /// </summary>
        public const string PcChristianO = "WS01-DEV10";

        public const string PcDanieleC = "WS02-DEV10";

        public const string PcDanieleV = "WS03-DEV10";

        public const string PcFilippoF = "WS04-DEV10";

        public const string PcLucaC = "WS05-DEV10";

        public const string PcLucaM = "WS06-DEV10";

        public const string PcMassiM = "WS07-pc";

        public const string PcMatteoM = "WS08-DEV10";

        public const string PcMicheleF = "WS09-PC";

        public const string PcRiccardoQ = "WS10-DEV10";

        public const string PcValentivoV = "WS11-DEV10";

        /// <summary>
        /// Read from the ServerAddress application setting once, when the class is first used.
        /// Later changes to the setting in the same process do not reach this field or the other
        /// fields built from it.
        /// </summary>
        public static readonly string UrlDiscoG = Properties.Settings.Default.ServerAddress;

        public const string UrlGoogle = "www.google.it";

        public const string FilippoF = "USER04";

        public const string LucaC = "USER05";

        public const string LucaM = "USER06";

        public const string MatteoM = "USER08";

        public const string ValentinoV = "USER11";

        /// <summary>
        /// Configuration XML files in the same shared folder as ConfigFolder; their full paths
        /// repeat that folder's text rather than being built from ConfigFolder.
        /// </summary>
        public const string ExeExceptionFileFullName = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\ExeExceptionFile.xml";

        public const string FileProgettiEvo = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\FileProgetti.xml";

        public const string GenitorialitaProgetti = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\GenitorialitaProgetti.xml";

        public const string Logger = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\Logger.xml";

        public const string SchedeDiReteFullName = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\SchedeDiRete.xml";

        public const string XmlCloud = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\XmlCloud.xml";

        public const string CartellaProgettiEvoApp = @"C:\Progetti.NET\GalmeTor.Evo.App";

        public const string CartellaProgettiEvoFramework = @"C:\Progetti.NET\GalmeTor.Evo.Framework";

        public const string CartellaProgettiEvoUserControl = @"C:\Progetti.NET\GalmeTor.Evo.UserControl";

        public const string CartellaProgettiNonEvo = @"G:\Progetti.NET";

        public const string CartellaAppoggio = @"\Appoggio";

        public const string CartellaAppoggioDevTeam = @"\Appoggio\DevTeam";

        public const string CartellaAppStampe = @"\GB\App\Stampe";

        public const string CartellaC1 = "C:\\";

        public const string CartellaC2 = @"C:\Gb\";

        public const string CartellaConsoleTelematica = @"Prog\ConsoleTelematica";

        public const string CartellaG = "G:\\";

        public const string CartellaGalmeTorEvo = @"Prog\GalmeTor.Evo";

        public const string CartellaGbStampe = "Stampe";

        public const string CartellaIcoEvo = @"App\Ico\Net\Evo";

        public const string CartellaRiaperture = @"\Appoggio\Dichiarativi\GUIDA TECNICA\Riaperture\RiapertureProgrammatori";

        public const string CartellaServizio = @"GB\Servizio\";

        public const string CartellaTemplates = @"\Appoggio\DevTeam\Evo\Templates";

        public const string CartellaWinSock = @"App\WinSock";

        public const string CartellaWrk = @"App\WRK ";

        public static readonly string CentralinoCastello = Properties.Settings.Default.ServerAddress + ":82";

        public static readonly string CentralinoPietralunga = Properties.Settings.Default.ServerAddress + ":82";

        public const string ConfigFolder = @"G:\Appoggio\DevTeam\GbLauncherConfigFiles\";

        public const string DbDitta = "DB Ditta?";

        public const string Ditta = "Ditta?";

        /// <summary>
        /// These folder constants end with a backslash, so plain concatenation with a file name
        /// needs no extra separator: App\Dati\ plus name.mdb gives App\Dati\name.mdb.
        /// </summary>
        public const string GbDatiFolderPath = @"App\Dati\";

        public const string GbDitteFolderPath = @"App\Ditte\";

        public const string GbFolderAppPath = @"App\";

        public const string GbFolderPath = @"Gb\";

        public const string GbLauncherTempPath = @"C:\GbLauncherTemp\";

        public const string IconsPathFolder = @"App\Ico\Net\Evo";

        public const string MsgOperazioneCompletata = "Operazione completata";

        public const string NomeFileServizio = "Nome file servizio";

        public const string Off = "Off";

        public const string Ricerca = @"Ricerca...";

        public const string SchedaDiReteLocale = "Ethernet";

        public const string Test = "Test";

        public const string UpdateSkipApps = @"Servizio\UpdateSkipApps.gb";

        public const string VisualizzatoreEventi = @"\WINDOWS\system32\eventvwr.msc";
    }
}
