/*
 * Pairs a short description with a database name; ToString returns DescBreve, which a list control
 * shows for each item.
 */
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.IO.Compression;

namespace CommonUtils {
    public class TabellaApplicazioni {
        public string DescBreve {
            get; set;
        }

        public string NomeDb {
            get; set;
        }

        public override string ToString() {
            return DescBreve;
        }
    }
}
