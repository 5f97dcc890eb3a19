/*
 * Holds remote host names: eighteen fixed Cloud constants and five labelled Host entries built
 * from the ServerAddress setting.
 */
namespace CommonUtils {
    public class RemoteConnections {
        /// <summary>
        /// Members are listed in text order, so Cloud10 to Cloud18 come between Cloud1 and Cloud2;
        /// each value begins with its own number.
        /// </summary>
        public const string Cloud1 = "1.cloud.example";

        public const string Cloud10 = "10.cloud.example";

        public const string Cloud11 = "11.cloud.example";

        public const string Cloud12 = "12.cloud.example";

        public const string Cloud13 = "13.cloud.example";

        public const string Cloud14 = "14.cloud.example";

        public const string Cloud15 = "15.cloud.example";

        public const string Cloud16 = "16.cloud.example";

        public const string Cloud17 = "17.cloud.example";

        public const string Cloud18 = "18.cloud.example";

        public const string Cloud2 = "2.cloud.example";

        public const string Cloud3 = "3.cloud.example";

        public const string Cloud4 = "4.cloud.example";

        public const string Cloud5 = "5.cloud.example";

        public const string Cloud6 = "6.cloud.example";

        public const string Cloud7 = "7.cloud.example";

        public const string Cloud8 = "8.cloud.example";

        public const string Cloud9 = "9.cloud.example";

        /// <summary>
        /// Computed once, when the class is first used. Each label, colon included, is padded with
        /// spaces to six characters, so G: gets four spaces and Exe: gets two, and the address
        /// starts at the same column in every entry.
        /// </summary>
        public static readonly string Host1 = "G:    " + Properties.Settings.Default.ServerAddress;

        public static readonly string Host2 = "M:    " + Properties.Settings.Default.ServerAddress;

        public static readonly string Host3 = "Exe:  " + Properties.Settings.Default.ServerAddress;

        public static readonly string Host4 = "Dev7: " + Properties.Settings.Default.ServerAddress;

        public static readonly string Host5 = "Node: " + Properties.Settings.Default.ServerAddress;
    }
}
