namespace GrapeCity
{
    using System.ComponentModel;

    /// <summary>
    /// Defines a Copyright class.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
	internal static class Copyright
	{
		//Copyright information.
		//used for assemblies, about dialog box, and splash screen display.
        public const string			CompanyName = "SOLDENIX";
        /// <summary>
        /// These are const, so their values are compiled into every assembly that reads them, and
        /// such assemblies must be rebuilt after any change.
        /// </summary>
        public const string         AssemblyCompanyName = "SOLDENIX inc.";
        public const string         ReleaseYear = "2026";
		const string				Appendix = "4";
        public const string         MajorVersion = "19"; //Major Version
		public const string			MinorVersion = "1";//Minor Version
        public const string         Build = "20264"; //Build Release
		public const string			Revision = "0"; //Revision
        public const string         MajorVersionText = MajorVersion + "." + MinorVersion;
        /// <summary>
        /// Joins the four parts with dots, for example "19.1.20264.0". FileVersion is built the
        /// same way.
        /// </summary>
        public const string         Version = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;
        public const string         FileVersion = MajorVersion + "." + MinorVersion + "." + Build + "." + Revision;

		/// <summary>
		/// Starts with a hyphen because it is appended straight after the starting year in
		/// AssemblyCopyright.
		/// </summary>
		public const string			AssemblySuffixCopyright = "-" + ReleaseYear + " " + AssemblyCompanyName;
		public const string			AssemblyCopyright = "Copyright © 2004" + AssemblySuffixCopyright;
        public const string         AssemblyProductName = "Spread for .NET";
	}
}
