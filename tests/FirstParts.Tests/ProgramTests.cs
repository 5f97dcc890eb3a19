/*
 * Starts the built console programs under mono and checks their standard output, their exit codes
 * and the files they leave in a scratch folder. Bin finds a sibling project's build output next to
 * this test output. Run starts an executable with its output redirected, waits for it to end and
 * returns the exit code together with everything it printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>Runs the console programs from their start, as README's commands do.</summary>
public class ProgramTests
{
    /// <summary>
    /// Goes one directory up from the test binaries, so each project's build output must sit beside
    /// this test project's output folder.
    /// </summary>
    private static string Bin(string project) =>
        Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", project));

    private static (int code, string output) Run(string exe, string args, string workDir)
    {
        // The exe path is quoted so that a folder with spaces stays one argument; args are
        // appended exactly as given.
        var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            WorkingDirectory = workDir
        };
        // MONO_IOMAP set to all makes mono match file names without regard to case and translate
        // path separators.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var process = Process.Start(info))
        {
            // All output is read before WaitForExit, so the child cannot block on a full pipe
            // while the wait never returns.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output);
        }
    }

    [Fact]
    public void MovingIniFilesCopiesTheTemplatesAndOverwritesTheDatabase()
    {
        string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string app = Path.Combine(root, "app");
        Directory.CreateDirectory(app);
        // Copies the whole build output so the program runs from a folder of its own, with its
        // template files beside it.
        foreach (string file in Directory.GetFiles(Bin("MovingINIFiles")))
            File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
        string common = Path.Combine(root, "CommonFolder");
        Directory.CreateDirectory(common);
        // The database file gets non-empty content so the check below can see that the run
        // replaced it with an empty file.
        File.WriteAllText(Path.Combine(common, "ProtocolDB.mdb"), "old");

        // The working directory is root, not app, so SettingPath.ini is expected in the folder the
        // program is started from.
        Run(Path.Combine(app, "MovingINIFiles.exe"), "", root);

        Assert.True(File.Exists(Path.Combine(root, "SettingPath.ini")));
        Assert.True(File.Exists(Path.Combine(common, "TejCommonSetting", "CustomerSetting.ini")));
        Assert.True(File.Exists(Path.Combine(common, "TejCommonSetting", "TEJSetting.ini")));
        Assert.Equal("", File.ReadAllText(Path.Combine(common, "ProtocolDB.mdb")));

        // A Setting_Path in SettingPath.ini moves the target; an edited settings file is kept.
        string other = Path.Combine(root, "other");
        // Setting_Path under [System] names a folder that does not exist yet; the second run is
        // expected to put ProtocolDB.mdb there and to keep this edited file.
        File.WriteAllText(Path.Combine(root, "SettingPath.ini"), "[System]\r\nSetting_Path=" + other + "\r\n");
        Run(Path.Combine(app, "MovingINIFiles.exe"), "", root);
        Assert.True(File.Exists(Path.Combine(other, "ProtocolDB.mdb")));
        Assert.Contains(other, File.ReadAllText(Path.Combine(root, "SettingPath.ini")));
    }

    [Fact]
    public void V2CInstallerFindsNoKeyAndExitsWithThatStatus()
    {
        // With /v the program prints one status line; without it, the same exit code is expected
        // and nothing is printed.
        var (code, output) = Run(Path.Combine(Bin("V2CInstaller"), "V2CInstaller.exe"), "/v", Path.GetTempPath());
        Assert.Equal("Status: Container not found. (Result: 7)", output.Trim());
        Assert.Equal(7, code);

        Assert.Equal((7, ""), Run(Path.Combine(Bin("V2CInstaller"), "V2CInstaller.exe"), "", Path.GetTempPath()));
    }
}
