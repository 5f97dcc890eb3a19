using System.Reflection;
using System.Runtime.InteropServices;
using GrapeCity;

[assembly: AssemblyVersion(Copyright.Version)]
[assembly: AssemblyTitle("FarPoint.Win.Ink")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany(Copyright.CompanyName)]
[assembly: AssemblyProduct(GCVersionUtil.AssemblyProduct_Name)]
[assembly: AssemblyCopyright(GCVersionUtil.FarPoint_Win_Ink_AssemblyCopyright)]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyFileVersion(Copyright.FileVersion)]
[assembly: AssemblyInformationalVersion("19.1.20264.0")]
