/*
 * Holds the file-dialog filters and extensions for part-worth (.hbu) and draw (.dra) files.
 */
namespace BRASATEC.Data.Legacy
{
    public class LegacyUtilityFile
    {
        public static readonly string FileFilter = "Part Worths File (*.hbu)|*.hbu";
        public static readonly string FileExtension = ".hbu";

        public static readonly string DrawFileFilter = "Draw File (*.dra)|*.dra";
        public static readonly string DrawFileExtension = ".dra";
    }
}
