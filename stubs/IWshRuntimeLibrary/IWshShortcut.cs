// Stand-in for the Windows Script Host COM interface IWshRuntimeLibrary.IWshShortcut.
namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }

        int WindowStyle { get; set; }

        string Description { get; set; }

        string WorkingDirectory { get; set; }

        /// <summary>"file, index", e.g. "app.exe, 0".</summary>
        string IconLocation { get; set; }

        void Save();
    }
}
