/*
 * Holds the result of a license check as read-only values, apart from IsPRO, whose setter is
 * internal. CompareTo ranks licenses in this order: existing above missing, valid above invalid,
 * full function above limited, and for limited licenses more days left above fewer. IsEmpty
 * reports whether every check field is still at its default. Dispose releases nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace GrapeCity.Licenses
{
    [Serializable]
    public sealed class PowerToolsLicense : License, IComparable<PowerToolsLicense>
    {
        /// <summary>
        /// DebuggerBrowsable set to Never hides these fields, and the matching properties, from
        /// debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LicenseUsageMode usage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string licenseKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool exist;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool valid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool fullFunction;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool expired;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int daysLeft;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime compiledDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string computerName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isPRO;

        /// <summary>
        /// Only the usage mode is set, so every other field keeps its default: null key, false
        /// flags, zero days and DateTime.MinValue. IsEmpty is therefore true for an instance made
        /// this way.
        /// </summary>
        internal PowerToolsLicense(LicenseUsageMode usage)
        {
            this.usage = usage;
        }

        internal PowerToolsLicense(LicenseUsageMode usage, string key, bool exist, bool valid,
            bool fullFunction, bool expired, int daysLeft, DateTime compiledDate, string computerName, bool isPRO)
        {
            this.usage = usage;
            this.licenseKey = key;
            this.exist = exist;
            this.valid = valid;
            this.fullFunction = fullFunction;
            this.expired = expired;
            this.daysLeft = daysLeft;
            this.compiledDate = compiledDate;
            this.computerName = computerName;
            this.isPRO = isPRO;
        }

        #region IDispose

        public override void Dispose() { }

        #endregion

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public LicenseUsageMode UsageMode => usage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override string LicenseKey => licenseKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool Exist => exist;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool Valid => valid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool FullFunction => fullFunction;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool Expired => expired;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int DaysLeft => daysLeft;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DateTime CompiledDate => compiledDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string ComputerName => computerName;

        /// <summary>
        /// The check ignores usage and isPRO, so two licenses that differ only in those two fields
        /// are both empty.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsEmpty => string.IsNullOrEmpty(licenseKey) &&
            !exist && !valid && !fullFunction && !expired && daysLeft == 0
            && compiledDate == DateTime.MinValue && string.IsNullOrEmpty(computerName);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPRO
        {
            get => this.isPRO;
            internal set => this.isPRO = value;
        }

        /// <summary>
        /// A null other counts as smaller. Two licenses that are both missing compare equal
        /// whatever their other fields hold. The same is true for two that are both invalid, and
        /// for two that are both full function. For example, two valid, existing, limited licenses
        /// with daysLeft 10 and 3 reach the last step, and the first returns 1.
        /// </summary>
        public int CompareTo(PowerToolsLicense other)
        {
            if (other is null)
                return 1;

            if (exist != other.exist)
            {
                return exist ? 1 : -1;
            }

            if (!exist)
            {
                return 0;
            }

            if (valid != other.valid)
            {
                return valid ? 1 : -1;
            }

            if (!valid)
            {
                return 0;
            }

            if (fullFunction != other.fullFunction)
            {
                return fullFunction ? 1 : -1;
            }

            // At this point both licenses have the same fullFunction value, so when it is true
            // their days left are not compared.
            if (fullFunction)
            {
                return 0;
            }

            if (daysLeft != other.daysLeft)
            {
                return (daysLeft > other.daysLeft) ? 1 : -1;
            }

            return 0;
        }
    }
}
