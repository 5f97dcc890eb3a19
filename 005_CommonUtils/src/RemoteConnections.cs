namespace CommonUtils {
    public class RemoteConnections {
        /// <summary>
        /// Declared in string order (1, 10, 11 … 2, 3); nothing here depends on that order.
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

        public const string Host1 = "G:    192.168.2.4";

        public const string Host2 = "M:    192.168.2.5";

        public const string Host3 = "Exe:  192.168.2.148";

        public const string Host4 = "Dev7: 192.168.2.150";

        public const string Host5 = "Node: 203.0.113.44";
    }
}
