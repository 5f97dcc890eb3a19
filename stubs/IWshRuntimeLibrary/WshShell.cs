// Stand-in for the Windows Script Host COM interface IWshRuntimeLibrary.WshShell.
namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        /// <summary>A shortcut object (IWshShortcut) for the .lnk path given; nothing is written before Save.</summary>
        object CreateShortcut(string PathLink);
    }
}
