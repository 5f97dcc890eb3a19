namespace TAX.HTKK.Utilities.Core
{
    public static partial class WinSettings
    {
        /// <summary>The open declaration window.</summary>
        public static global::HTKK.frmWinToKhai myWinToKhai;
    }
}
