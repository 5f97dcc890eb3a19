// Stand-in for the Windows Script Host COM class IWshRuntimeLibrary.WshShellClass.
namespace IWshRuntimeLibrary
{
    public class WshShellClass : WshShell
    {
        public virtual object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }
}
