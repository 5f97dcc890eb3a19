/// <summary>
/// The Windows version the control runs on, as WindowsVersionDetector tells it: Option17 for a
/// Windows 10 workstation, Option18 for Windows 11 (build 22000 on), Option19 for a server of build
/// 20348 on, Option0 for any other.
/// </summary>
internal enum ExtendedOption
{
    Option0 = 0,
    Option17 = 17,
    Option18 = 18,
    Option19 = 19,
}
