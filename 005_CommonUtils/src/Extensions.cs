/*
 * Holds file extensions as constants, each lower case with a leading dot, ready to append to a
 * file name or to match against one.
 */
namespace CommonUtils {
    public class Extensions {
        public const string Copy = ".copy";

        public const string Exe = ".exe";

        public const string Gb = ".gb";

        public const string Mdb = ".mdb";

        public const string Mdf = ".mdf";

        public const string Old = ".old";

        public const string Rar = ".rar";

        public const string Txt = ".txt";

        public const string Xml = ".xml";

        public const string Zip = ".zip";
    }
}
