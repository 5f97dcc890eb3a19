/*
 * Resolves .NET component licenses through the LicenseManager provider model. GetLicense takes one
 * of two paths: the design-time path decodes an encrypted install record, a registry license
 * record and a per-user trial record, and the runtime path looks up a saved key string in the app
 * domain's license file or in an assembly's ".licenses" resource. Both paths yield a
 * PowerToolsLicense. At design time the license is also written back through the context in the
 * prefixed key format that the runtime path parses. Static tables cache lookups, misses included,
 * and a lazily loaded native library does the decryption and key checks.
 */
namespace GrapeCity.Licenses
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Microsoft.Win32;

    /// <summary>
    /// Derived providers supply Product and the two Set...License callbacks, and may override the
    /// virtual hooks to change edition, fallback and binding rules. GetLicense is sealed, so the
    /// order of its steps is the same for every subclass.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class PowerToolsLicenseProvider : LicenseProvider
    {
        #region constant

        /// <summary>
        /// Width of the hex product key that GetProductKey writes ("{0:X4}" gives four hex digits).
        /// GetKeyPrefix relies on this width to cut the product key back out of a saved key string.
        /// </summary>
        private const int ProductKeyLength = 4;
        /// <summary>
        /// The suffix closes a saved key string, which reads LicensePrefix, four-digit product key,
        /// encoded type name, encoded license, LicenseSuffix. SaveLicenseKey builds this layout and
        /// ExtractLicenseString cuts it apart.
        /// </summary>
        private const string LicenseSuffix = "GCLP]}";
        private const string LicensePrefix = "{[GCLP";
        private static Regex _typeNamePattern = new Regex(@"(\.v\d*)?\,Version=\d*(\.\d*){1,3}", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Maps raw assembly-qualified names to their base64 encoded form. GetEncodedTypeName fills
        /// it lazily so each name goes through the regex only once.
        /// </summary>
        private static Hashtable _typeNameCache = new Hashtable();

        #endregion constant

        #region field 

        /// <summary>
        /// Holds the binder from the latest CreateBinding call. Each binding replaces the previous
        /// one.
        /// </summary>
        private static LicenseBinder _binder;
        /// <summary>
        /// Caches entries read from the app domain license file, keyed by product key plus encoded
        /// type name. A null value records a miss, so the file is not fetched again for that key.
        /// The table is created on first use with Interlocked.CompareExchange, so racing threads
        /// end up sharing one instance.
        /// </summary>
        private static Hashtable _fileLicenses;
        /// <summary>
        /// Two-level cache: each assembly maps to its own Hashtable of key to LicenseEntry, where
        /// null marks a key already looked for and not found.
        /// </summary>
        private static Hashtable _assemblyLicenses;
        /// <summary>
        /// Shared context for CreateInstanceWithDesigntime, created on first call and reused
        /// afterwards.
        /// </summary>
        private static DesigntimeLicenseContext _designtimeContext;

        #endregion field

        #region abstract

        /// <summary>
        /// Called from the LicenseBinder constructor when a design-time license needs binding.
        /// product is the one GetDesigntimeLicense resolved, or null when the license came from
        /// another path.
        /// </summary>
        internal abstract void SetDesigntimeLicense(Type type, ProductInfo product, PowerToolsLicense license_, object instance);

        /// <summary>
        /// Called for runtime bindings. assembly is whatever FindRuntimeLicense settled on: the
        /// assembly that supplied the license, the entry assembly after a miss, or null.
        /// </summary>
        internal abstract void SetRuntimeLicense(Type type, PowerToolsLicense license_, Assembly assembly, object instance);

        /// <summary>
        /// Supplies the name and version numbers used for registry paths, decryption keys and the
        /// four-digit product key. It is read once per lookup.
        /// </summary>
        internal abstract ProductInfo Product
        {
            get;
        }

        #endregion abstract

        #region virtual

        #region property

        /// <summary>
        /// When true, CanBind judges a license by IsPRO rather than by FullFunction and Expired.
        /// </summary>
        internal virtual bool IsProEdition => false;

        /// <summary>
        /// When true, GetLicense tries GetSharedVendorLicense first and returns any license it
        /// builds without further checks, caching or binding.
        /// </summary>
        internal virtual bool ShareVendorLicense => false;

        #endregion property

        /// <summary>
        /// A runtime license that is unlicensed always needs binding. Any other license needs
        /// binding only until CreateBinding has set the app-domain flag for its usage mode, so
        /// normally one binding happens per domain and mode.
        /// </summary>
        internal virtual bool NeedsBinding(PowerToolsLicense license_)
        {
            if (license_.UsageMode == LicenseUsageMode.Runtime && IsUnlicensed(license_) == true)
            {
                return true;
            }

            return !HasRuntimeFlag(license_);
        }

        /// <summary>
        /// Returns false when the license already meets the edition (PRO for a pro provider, full
        /// function otherwise). It also returns false for a runtime license compiled today on
        /// another machine. Everything else can be bound. Example: non-pro provider, runtime,
        /// valid, not full, not expired, compiled today, local name "BUILD1" and stored name "DEV2"
        /// gives false.
        /// </summary>
        internal virtual bool CanBind(PowerToolsLicense license_)
        {
            if (license_.Exist && license_.Valid)
            {
                if (this.IsProEdition ? license_.IsPRO : license_.FullFunction)
                {
                    return false;
                }
            }

            if (license_.UsageMode == LicenseUsageMode.Runtime
                && license_.Exist 
                && license_.Valid)
            {
                // For a pro provider this inner check applies to licenses that are not PRO; for
                // other providers it applies to licenses that are not expired.
                if (this.IsProEdition ? !license_.IsPRO : !license_.Expired)
                {                   
                    if (license_.CompiledDate == DateTime.Today)
                    {
                        // An empty or missing local machine name skips the comparison, and the
                        // method falls through to true.
                        string cname = LicenseResource.GetMachineName();
                        if (!string.IsNullOrEmpty(cname)
                            && (StringComparer.OrdinalIgnoreCase.Compare(cname, license_.ComputerName) != 0))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs its steps in a fixed order: shared-vendor shortcut, lookup by usage mode, error
        /// report, default license, design-time key save, binding, and the runtime unlicensed
        /// check. With allowExceptions false, errors, saving, binding and the final throw are all
        /// skipped, and a non-zero lookup code returns null.
        /// </summary>
        [DebuggerNonUserCodeAttribute()]
        public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            int retval = 0;
            ProductInfo product = null;
            PowerToolsLicense license = null;
            Assembly assembly = null;

            if (this.ShareVendorLicense)
            {
                GetSharedVendorLicense(context, type, instance, ref license);
                
                if (license != null)
                {
                    return license;
                }
            }

            try
            {             
                // Design time reads registry and trial records directly, while runtime reads saved
                // keys from the license file or from assembly resources.
                if (context.UsageMode == LicenseUsageMode.Designtime)
                {
                    retval = this.GetDesigntimeLicense(context, type, out product, out license);
                }
                else
                {
                    retval = this.GetRuntimeLicense(context, type, out license, out assembly);
                    // The design-time fallback runs only when runtime found no license or a
                    // non-full one, and only if CanFallbackCheck allows it. Under partial trust
                    // the unrestricted demand throws, the empty catch swallows it, and the runtime
                    // result is kept.
                    if (retval == 0 && (license == null || license.FullFunction == false))
                    {
                        try
                        {
                            (new PermissionSet(PermissionState.Unrestricted)).Demand();
                            if (this.CanFallbackCheck())
                            {
                                retval = this.GetDesigntimeLicense(context, type, out product, out license);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // With allowExceptions false the exception is dropped, and retval and license keep
                // whatever they held when it occurred. IOException and UnauthorizedAccessException
                // are thrown again as new instances of the same type.
                if (allowExceptions)
                {
                    if (e is IOException)
                    {
                        throw new IOException();
                    }
                    else if (e is UnauthorizedAccessException)
                    {
                        throw new UnauthorizedAccessException();
                    }
                    else
                    {
                        throw e;
                    }
                }
            }

            // Codes 1 to 5 come from ResolveDesigntimeLicense, and LicenseResource turns the code
            // into the exception message.
            if (retval != 0)
            {
                this.ReportError(retval, type, allowExceptions);
                return null;
            }

            // With no error and no license found, a bare license for the usage mode stands in. The
            // final IsUnlicensed check judges it by its own Exist, Valid and Expired values.
            if (license == null)
            {
                license = new PowerToolsLicense(context.UsageMode);
            }

            // SetSavedLicenseKey stores the license in the same prefixed key format that
            // FindRuntimeLicense later searches for in license files and .licenses resources.
            if (context.UsageMode == LicenseUsageMode.Designtime
                && allowExceptions)
            {
                this.SaveLicenseKey(context, product, type, new LicenseEntry(license));

            }

            // Binding needs both hooks to agree. NeedsBinding checks the app-domain flags and
            // CanBind checks the edition and the machine.
            if (allowExceptions && this.NeedsBinding(license) && this.CanBind(license))
            {
                this.CreateBinding(type, product, license, assembly, instance);
            }

            // Binding has already run by this point, so the subclass callback sees an unlicensed
            // runtime license before LicenseException is thrown.
            if (context.UsageMode == LicenseUsageMode.Runtime
               && allowExceptions)
            {
                if (this.IsUnlicensed(license))
                {
                    this.ThrowLicenseException(type, license);
                }
            }

            return license;
        }

        /// <summary>
        /// Builds a full PRO license only when instance comes from a different assembly than type,
        /// both assemblies have public keys of equal length and identical bytes, and type's simple
        /// name equals a fixed name. A null instance, the same assembly or a missing key leaves
        /// license null for the caller.
        /// </summary>
        private static void GetSharedVendorLicense(LicenseContext context, Type type, object instance, ref PowerToolsLicense license)
        {
            if (instance == null)
            {
                return;
            }

            Assembly tAssembly = type.Assembly;
            Assembly iAssembly = instance.GetType().Assembly;

            if (tAssembly.Equals(iAssembly))
            {
                return;
            }

            byte[] tKey = tAssembly.GetName().GetPublicKey();
            byte[] iKey = iAssembly.GetName().GetPublicKey();

            if (tKey == null || iKey == null || tKey.Length !=  iKey.Length || type.Name != "RallaTec")
            {
                return;
            }

            bool equals = true;
            // Compares the public keys byte by byte; the first mismatch stops the loop and leaves
            // license null.
            for (int i =0; i < tKey.Length; i++)
            {
                if (tKey[i] != iKey[i])
                {
                    equals = false;
                    break;
                }
            }

            if (equals == true)
            {
                // The license takes the caller's usage mode, an empty key, 30 in the valid-days
                // slot, today as compiled date and a fixed machine-name text.
                license = new PowerToolsLicense(context.UsageMode, 
                    "", //licenseKey
                    true, //exist 
                    true, //valid
                    true, //full
                    false, //expired
                    30, // validdays
                     DateTime.Today, //compiledDate
                     "none",
                     true //isPRO
                     );
            }

        }

        /// <summary>
        /// The LicenseBinder constructor runs the subclass callback at once. Afterwards the
        /// app-domain data slot for the usage mode is set, which makes HasRuntimeFlag true, so
        /// later licenses in this domain and mode skip binding unless they are unlicensed runtime
        /// ones.
        /// </summary>
        internal virtual object CreateBinding(Type type, ProductInfo product, PowerToolsLicense license,Assembly assembly, object instance)
        {
            _binder = new LicenseBinder(this, type, product, ref license, assembly, instance);

            if (license.UsageMode == LicenseUsageMode.Designtime)
            {
                // Design-time and runtime use separate slots, so a design-time binding does not
                // stop a runtime binding in the same domain.
                AppDomain.CurrentDomain.SetData("SP7DT", "SP7DTFLAG");
            }

            if (license.UsageMode == LicenseUsageMode.Runtime)
            {
                AppDomain.CurrentDomain.SetData("SP7RT", "SP7RTFLAG");
            }
            
            return _binder;
        }

        /// <summary>
        /// Any non-null value in the slot for the license's mode counts as set. Modes other than
        /// Runtime and Designtime return false.
        /// </summary>
        internal virtual bool HasRuntimeFlag(PowerToolsLicense license)
        {
            switch (license.UsageMode)
            {
                case LicenseUsageMode.Runtime:
                    object data = AppDomain.CurrentDomain.GetData("SP7RT");
                    return data != null;
                case LicenseUsageMode.Designtime:
                    object dataobj = AppDomain.CurrentDomain.GetData("SP7DT");
                    return dataobj != null;
            }

            return false;
        }

        /// <summary>
        /// Only Exist, Valid and Expired count here, so a license that is valid but not full
        /// function or not PRO still passes.
        /// </summary>
        internal virtual bool IsUnlicensed(PowerToolsLicense license)
        {
            if (license.Exist == false || license.Valid == false || license.Expired == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the LicenseResource message when it yields text; otherwise LicenseException builds
        /// its default message for type.
        /// </summary>
        internal virtual void ThrowLicenseException(Type type, PowerToolsLicense license)
        {
            string message = this.GetLicenseMessage(license, type);
            if (string.IsNullOrEmpty(message))
            {
                throw new LicenseException(type);
            }
            else
            {
                throw new LicenseException(type, null, message);
            }
        }

        internal virtual string GetLicenseMessage(PowerToolsLicense license, Type type)
        {
            return LicenseResource.GetLicenseErrorMessage(license, type);
        }

        /// <summary>
        /// With allowExceptions false nothing is thrown, and GetLicense returns null after this
        /// call.
        /// </summary>
        internal virtual void ReportError(int err, Type type, bool allowExceptions)
        {
            if (allowExceptions)
            {
                string message = LicenseResource.GetErrorCode(err);
                throw new LicenseException(type, null, message);
            }
        }

        internal virtual void OnBeforeLicenseCheck(Type type)
        {
        }

        #endregion virtual

        #region 2nd stage license logic
        /// <summary>
        /// Defaults to false, which keeps GetLicense from retrying at runtime with the design-time
        /// registry lookup. Override it to enable that fallback.
        /// </summary>
        internal virtual bool CanFallbackCheck()
        {
            return false;
        }


        /// <summary>
        /// Stores this.Product in the out parameter so GetLicense can later pass it to
        /// SaveLicenseKey and CreateBinding.
        /// </summary>
        internal virtual int GetDesigntimeLicense(LicenseContext context, Type type, out ProductInfo product, out PowerToolsLicense license)
        {
            product = this.Product;
            return this.ResolveDesigntimeLicense(context, product, out license);
        }

        /// <summary>
        /// Returns 0 with license set on success. Otherwise it returns 1 (install record not
        /// registered), 2 (install record unreadable or corrupted), 3 (license record corrupted), 4
        /// (install date later than the record's expiry) or 5 (trial validation failed). The
        /// unrestricted permission demand throws SecurityException under partial trust.
        /// </summary>
        internal int ResolveDesigntimeLicense(LicenseContext context, ProductInfo product, out PowerToolsLicense license)
        {
            (new PermissionSet(PermissionState.Unrestricted)).Demand();

            license = null;
            DateTime compiledDate;

            LicenseStore.LookupResult status = LicenseStore.ReadInstallRecord(product.Name, out compiledDate);
            if (status == LicenseStore.LookupResult.NotRegistered)
            {
                return 1;
            }
            else
            if (status != LicenseStore.LookupResult.Success)
            {
                return 2;
            }

            // A license record that is NotRegistered is not an error. exist becomes false, the
            // other flags keep their defaults, and the key is empty.
            LicenseStore.LicenseRecord updateData;
            status = LicenseStore.ReadLicenseRecord(product, out updateData);
            if (status == LicenseStore.LookupResult.Corrupted)
            {
                return 3;
            }

            int validDays = 0;
            bool hasDeadline = false;
            bool perpetual = false;
            bool exist = status != LicenseStore.LookupResult.NotRegistered;
            LicenseEdition edition = LicenseEdition._b;
            if (status == LicenseStore.LookupResult.Success)
            {
                if (compiledDate > updateData.ExpiryDate) return 4;
                
                // The native license check sets IsValid, which becomes the license's Valid flag.
                // Edition decides FullFunction (any edition but _b) and IsPRO (edition _c).
                LicenseStore.ILicenseStatus subStatus = LicenseStore.BuildLicenseStatus(product, updateData);
                perpetual = subStatus.IsValid;
                edition = subStatus.Edition;

                // Only a valid _b edition goes through the per-user trial check. A result of 0 or
                // -1 days marks the license expired, and a result such as 12 leaves it unexpired
                // with 12 days.
                if (subStatus.IsValid
                    && (subStatus.Edition == LicenseEdition._b))
                {
                    bool bRet = LicenseStore.ValidateTrialPeriod(product.Name, updateData.SerialNumber, updateData.ExpiryDate, out validDays);
                    if (!bRet)
                    {
                        return 5;
                    }

                    hasDeadline = validDays <= 0;
                }
            }

            // Arguments follow the order that Encode and Decode store: key, exist, valid, full,
            // expired, days, compiled date, machine name, PRO. The compiled date is today, which
            // CanBind and Decode later rely on.
            license = new PowerToolsLicense(LicenseUsageMode.Designtime,
                updateData == null ? string.Empty : updateData.SerialNumber,
                exist, 
                perpetual, 
                !(edition == LicenseEdition._b),
                hasDeadline,
                validDays,
                DateTime.Today,
                LicenseResource.GetMachineName(),
                edition == LicenseEdition._c);

            return 0;
        }


        /// <summary>
        /// Uses this.Product, so a subclass that overrides Product changes the key that
        /// FindRuntimeLicense searches for.
        /// </summary>
        internal virtual int GetRuntimeLicense(LicenseContext context, Type type, out PowerToolsLicense license, out Assembly assembly)
        {
            ProductInfo product = this.Product;
            return this.FindRuntimeLicense(type, product, out license, out assembly);
        }

        /// <summary>
        /// Searches in order the file cache and license file, the entry assembly, then every loaded
        /// assembly, and the first hit wins. The key is the four-digit product key plus the encoded
        /// type name, the same text SaveLicenseKey puts after LicensePrefix. The method returns 0
        /// on every path, so a miss shows up as a null license rather than an error code.
        /// </summary>
        internal int FindRuntimeLicense(Type type, ProductInfo product, out PowerToolsLicense license, out Assembly assembly)
        {
            license = null;
            assembly = null;
            string licenseKey = GetProductKey(product) + this.GetEncodedTypeName(type.AssemblyQualifiedName);

            license = this.LoadLicense(product, licenseKey);

            if (license != null)
            {
                return 0;
            }

            // The entry assembly is skipped when there is none, when it is dynamic, or when its
            // name starts with the given test-container prefix. On a miss, assembly still points
            // to it unless the domain scan finds a match.
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null
                && !(entryAssembly is AssemblyBuilder)
                && !entryAssembly.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
            {
                license = this.FindAssemblyLicense(entryAssembly, product, licenseKey);
                assembly = entryAssembly;
                if (license != null)
                {
                    return 0;
                }
            }

            // The scan visits the entry assembly again, but its cached miss answers that lookup
            // without another resource read.
            Assembly[] list = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] is AssemblyBuilder)
                {
                    continue;
                }

                PowerToolsLicense _license = this.FindAssemblyLicense(list[i], product, licenseKey);
                if (_license != null)
                {
                    license = _license;
                    assembly = list[i];
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// A cached null also counts as a hit, so a key that missed once is never fetched from the
        /// file again. DecodeLicense returns null for empty or undecodable strings.
        /// </summary>
        internal PowerToolsLicense LoadLicense(ProductInfo product, string key)
        {
            LicenseEntry extLicense = null;
            bool result = this.TryGetCachedLicense(key, out extLicense);
            if (!result)
            {
                extLicense = this.LoadLicenseFromFile(product, key);
            }

            return extLicense?.DecodeLicense();
        }

        /// <summary>
        /// Returns true for a present key even when its value is null, which tells LoadLicense not
        /// to retry.
        /// </summary>
        private bool TryGetCachedLicense(string key, out LicenseEntry extLicense)
        {
            extLicense = null;
            if (_fileLicenses == null)
            {
                return false;
            }

            if (_fileLicenses.ContainsKey(key))
            {
                extLicense = _fileLicenses[key] as LicenseEntry;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads AppDomainSetup.LicenseFile through reflection. A runtime whose setup type lacks
        /// that property yields null, and the file lookup is then skipped.
        /// </summary>
        private string GetLicenseFilePath()
        {
            PropertyInfo pLicenseFile = AppDomain.CurrentDomain.SetupInformation.GetType().GetProperty("LicenseFile");
            if (pLicenseFile == null)
            {
                return null;
            }
            else
            {
                return pLicenseFile.GetValue(AppDomain.CurrentDomain.SetupInformation, null) as string;
            }
        }

        /// <summary>
        /// Resolves the license file against ApplicationBase and opens it with WebClient, which
        /// handles file paths and web URLs alike. With no path, the key is cached as a miss. A
        /// SecurityException from the permission demands returns null without caching, so a later
        /// call tries again.
        /// </summary>
        private LicenseEntry LoadLicenseFromFile(ProductInfo product, string key)
        {
            LicenseEntry extLicense = null;

            try
            {
                (new FileIOPermission(PermissionState.Unrestricted)).Demand();
                (new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME")).Demand();
                Uri uri = null;
                string licenseFile = this.GetLicenseFilePath();
                string applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                if (licenseFile != null && applicationBase != null)
                {
                    uri = new Uri(new Uri(applicationBase), licenseFile);
                }

                Stream stream = null;
                if (uri != null)
                {
                    using (var client = new WebClient())
                    {
                        client.Credentials = CredentialCache.DefaultCredentials;
                        stream = client.OpenRead(uri.ToString());
                    }
                }

                if (_fileLicenses == null)
                {
                    Interlocked.CompareExchange(ref _fileLicenses, new Hashtable(), null);
                }

                if (stream != null)
                {
                    // The expected table name is the file name without its last extension. For
                    // example, "App.exe.licenses" gives "App.exe", which must match the first
                    // element of the serialized table.
                    string[] segments = uri.Segments;
                    string fileName = segments[segments.Length - 1];
                    string name = fileName.Substring(0, fileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase));
                    extLicense = this.LoadLicenseFromStream(stream, name, product, key, _fileLicenses);
                    stream.Close();
                }
                else
                {
                    // Records the miss under the table's lock so later calls return from
                    // TryGetCachedLicense.
                    lock (_fileLicenses.SyncRoot)
                    {
                        _fileLicenses[key] = null;
                    }
                }
            }
            catch (SecurityException)
            {
            }

            return extLicense;
        }

        /// <summary>
        /// Same shape as LoadLicense but with the per-assembly cache, so misses are remembered
        /// separately for each assembly.
        /// </summary>
        internal PowerToolsLicense FindAssemblyLicense(Assembly assembly, ProductInfo product, string key)
        {
            LicenseEntry extLicense = null;
            bool result = this.TryGetAssemblyCachedLicense(assembly, key, out extLicense);
            if (!result)
            {
                extLicense = this.LoadAssemblyLicense(assembly, product, key);
            }

            return extLicense?.DecodeLicense();
        }

        private bool TryGetAssemblyCachedLicense(Assembly assembly, string key, out LicenseEntry extLicense)
        {
            extLicense = null;

            if (_assemblyLicenses == null)
            {
                return false;
            }

            // An assembly with no inner table yet has never been searched, so LoadAssemblyLicense
            // must read its resources.
            Hashtable licenseByAssembly = _assemblyLicenses[assembly] as Hashtable;
            if (licenseByAssembly == null)
            {
                return false;
            }

            if (licenseByAssembly.ContainsKey(key))
            {
                extLicense = licenseByAssembly[key] as LicenseEntry;
                return true;
            }

            return false;
        }

        private LicenseEntry LoadAssemblyLicense(Assembly assembly, ProductInfo product, string key)
        {
            LicenseEntry extLicense = null;

            string fileName = null;
            Stream stream = null;
            bool useDefault = false;
            try
            {
                (new FileIOPermission(PermissionState.Unrestricted)).Demand();
                string assemblyPath = assembly.EscapedCodeBase;
                fileName = new Uri(assemblyPath).LocalPath;

                // Keeps only the file name with its extension, for example "Demo.exe" from the
                // local path.
                fileName = new FileInfo(fileName).Name;
            }
            catch (SecurityException)
            {
            }
            catch
            {
                useDefault = true;
            }

            if (false == useDefault)
            {
                if (fileName != null)
                {
                    stream = GetResourceStream(assembly, fileName + ".licenses");
                }

                string licenseOwner = LicenseResource.GetAssemblyShortName(assembly);
                if (stream == null)
                {
                    // fileName is reassigned here because LoadLicenseFromStream uses it as the
                    // expected table name.
                    fileName = licenseOwner + ".exe";
                    stream = GetResourceStream(assembly, fileName + ".licenses");
                }

                if (stream == null)
                {
                    fileName = licenseOwner + ".dll";
                    stream = GetResourceStream(assembly, fileName + ".licenses");
                }
            }

            if (_assemblyLicenses == null)
            {
                Interlocked.CompareExchange(ref _assemblyLicenses, new Hashtable(), null);
            }

            // Double-checked creation: an unlocked read first, then a second read under SyncRoot,
            // so two threads cannot install different inner tables for one assembly.
            Hashtable licenseByAssembly = _assemblyLicenses[assembly] as Hashtable;
            if (licenseByAssembly == null)
            {
                lock (_assemblyLicenses.SyncRoot)
                {
                    licenseByAssembly = _assemblyLicenses[assembly] as Hashtable;
                    if (licenseByAssembly == null)
                    {
                        licenseByAssembly = new Hashtable();
                        _assemblyLicenses[assembly] = licenseByAssembly;
                    }
                }
            }

            if (stream != null)
            {
                // Every entry in the resource goes into this assembly's table, not only key.
                extLicense = this.LoadLicenseFromStream(stream, fileName, product, key, licenseByAssembly);
            }
            else
            {
                lock (licenseByAssembly.SyncRoot)
                {
                    licenseByAssembly[key] = null;
                }
            }

            return extLicense;
        }

        /// <summary>
        /// Tries an exact manifest lookup first, then the first resource name that matches ignoring
        /// case under the invariant culture. When neither matches it returns null.
        /// </summary>
        private static Stream GetResourceStream(Assembly assembly, string name)
        {
            Stream stream = assembly.GetManifestResourceStream(name);

            if (stream != null)
            {
                return stream;
            }

            CompareInfo compare = CultureInfo.InvariantCulture.CompareInfo;
            string[] newList = assembly.GetManifestResourceNames();
            foreach (string ri in newList)
            {
                if (compare.Compare(ri, name, CompareOptions.IgnoreCase) == 0)
                {
                    name = ri;
                    break;
                }
            }

            return assembly.GetManifestResourceStream(name);
        }

        /// <summary>
        /// Formats MinorVersion as four upper-case hex digits, or "0000" when product is null. For
        /// example, 10 gives "000A".
        /// </summary>
        private static string GetProductKey(ProductInfo product)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X4}", product == null ? 0 : product.MinorVersion);
        }

        /// <summary>
        /// Returns the four characters right after LicensePrefix in a full saved string. A string
        /// no longer than prefix plus four characters gives an empty string, and the resulting key
        /// then lacks its product part.
        /// </summary>
        private static string GetKeyPrefix(string key)
        {
            if (key.Length > LicensePrefix.Length + ProductKeyLength)
            {
                return key.Substring(LicensePrefix.Length, ProductKeyLength);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Produces LicensePrefix + product key + encoded type name + base64 license +
        /// LicenseSuffix. The license must come from LicenseEntry's license constructor, since
        /// ToEncodedString encodes that object.
        /// </summary>
        internal virtual void SaveLicenseKey(LicenseContext context, ProductInfo product, Type type, LicenseEntry extLicense)
        {
            context.SetSavedLicenseKey(type, $"{LicensePrefix}{GetProductKey(product)}{this.GetEncodedTypeName(type.AssemblyQualifiedName)}{extLicense.ToEncodedString()}{LicenseSuffix}");
        }

        /// <summary>
        /// Removes spaces, strips version parts with _typeNamePattern, then base64-encodes the
        /// ASCII bytes. A null or empty cached value makes the method compute the code again.
        /// </summary>
        internal virtual string GetEncodedTypeName(string iCode)
        {
            string code = _typeNameCache[iCode] as string;
            if (string.IsNullOrEmpty(code))
            {
                code = _typeNamePattern.Replace(iCode.Replace(" ", string.Empty), string.Empty);
                code = Convert.ToBase64String(Encoding.ASCII.GetBytes(code));

                _typeNameCache[iCode] = code;
            }

            return code;
        }

        /// <summary>
        /// Accepts only an object[] whose first element is a string equal to name (ignoring case)
        /// and whose second element is a Hashtable of type name to key string; anything else yields
        /// null. DataContractSerializer is tried first, and BinaryFormatter with LicenseTableBinder
        /// second. PermitOnly limits permissions to the serialization formatter until the finally
        /// block reverts it.
        /// </summary>
        internal virtual Hashtable ReadLicenseTable(Stream stream, string name, string key)
        {
            (new SecurityPermission(SecurityPermissionFlag.SerializationFormatter)).PermitOnly();

            try
            {
                object obj = null;
                bool readResult = false;

                DataContractSerializer dcSerializer = new DataContractSerializer(typeof(object));
                try
                {
                    obj = dcSerializer.ReadObject(stream);
                    readResult = true;
                }
                catch (Exception)
                {
                    stream.SetLength(0);
                }

                if (!readResult)
                {
                    // The binder limits the types BinaryFormatter may create to Hashtable,
                    // object[] and string.
                    IFormatter fromatter = new BinaryFormatter();
                    fromatter.Binder = new LicenseTableBinder();
                    obj = fromatter.Deserialize(stream);
                }
                
                Hashtable retObject = null;

                if (obj is object[])
                {
                    object[] objArr = (object[])obj;
                    if (objArr[0] is string && StringComparer.InvariantCultureIgnoreCase.Compare((string)objArr[0], name) == 0)
                    {
                        retObject = objArr[1] as Hashtable;
                    }
                }

                return retObject;
            }
            finally
            {
                CodeAccessPermission.RevertPermitOnly();
            }
        }

        /// <summary>
        /// Replaces str with the text between LicensePrefix + productKey and the next
        /// LicenseSuffix. When the marker or the suffix is missing, str is left as it was. Example:
        /// with productKey K, the string LicensePrefix + K + E + LicenseSuffix becomes E.
        /// </summary>
        private static void ExtractLicenseString(string productKey, ref string str)
        {
            string fKey = LicensePrefix + productKey;
            int index = str.IndexOf(fKey, StringComparison.Ordinal);
            if (index >= 0)
            {
                int eIndex = str.IndexOf(LicenseSuffix, index, StringComparison.Ordinal);
                if (eIndex >= index)
                {
                    index += fKey.Length;
                    str = str.Substring(index, eIndex - index);
                }
            }
        }

        /// <summary>
        /// Returns a table of key to encoded license. Values that start with LicensePrefix are
        /// re-keyed as their own product key plus the encoded type name and trimmed to the license
        /// part, and empty values are dropped. If reading throws, the whole stream is rewound and
        /// scanned as ASCII text for the upper-case name.
        /// </summary>
        private Hashtable ReadLicenseEntries(Stream stream, string name, ProductInfo product, string key)
        {
            long position = stream.Position;
            
            try
            {
                Hashtable hashTable = this.ReadLicenseTable(stream, name, key);
                
                if (hashTable != null && hashTable.Count > 0)
                {
                    Hashtable retObject = new Hashtable();
                    foreach (string i in hashTable.Keys)
                    {
                        string tempKey = i;
                        string str = (string)hashTable[i];
                        if (str != null && str.StartsWith(LicensePrefix, StringComparison.Ordinal))
                        {
                            // Takes the product key from the value itself, not from the caller, so
                            // entries saved for other product versions keep their own keys.
                            tempKey = GetKeyPrefix(str) + this.GetEncodedTypeName(i);
                            ExtractLicenseString(tempKey, ref str);
                        }


                        if (!string.IsNullOrEmpty(str))
                        {
                            retObject[tempKey] = str;
                        }
                    }

                    return retObject;
                }
                else
                {
                    return hashTable;
                }
            }

            catch
            {
                stream.Seek(position, SeekOrigin.Begin);
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);
                string str = Encoding.ASCII.GetString(buffer);
                // The text scan goes on only when the upper-case table name appears in the raw
                // bytes.
                if (str.IndexOf(name.ToUpperInvariant(), StringComparison.Ordinal) >= 0)
                {
                    Hashtable retObject = new Hashtable();

                    ExtractLicenseString(key, ref str);
                    if (!string.IsNullOrEmpty(str))
                    {
                        retObject[key] = str;
                    }
                    return retObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Caches every entry the stream holds, so later lookups for other types from the same file
        /// or assembly are served from memory. When key itself is absent it is cached as null.
        /// </summary>
        internal virtual LicenseEntry LoadLicenseFromStream(Stream stream, string name, ProductInfo product, string key, IDictionary licenseByAssembly)
        {
            Hashtable hashTable = this.ReadLicenseEntries(stream, name, product, key);
            LicenseEntry retLicense = null;
            if (hashTable != null)
            {
                foreach (DictionaryEntry rsKey in hashTable)
                {
                    string fKey = (string)rsKey.Key;
                    if (fKey == null)
                    {
                        continue;
                    }
                    LicenseEntry extLicense = new LicenseEntry((string)rsKey.Value);
                    lock (licenseByAssembly.SyncRoot)
                    {
                        licenseByAssembly[fKey] = extLicense;
                    }
                    if (fKey == key)
                    {
                        retLicense = extLicense;
                    }
                }
            }

            if (retLicense == null)
            {
                lock (licenseByAssembly.SyncRoot)
                {
                    licenseByAssembly[key] = null;
                }
            }

            return retLicense;
        }

        internal static void OpenLicenseManager(ProductInfo product)
        {
            string key = string.Empty;
            // A 4-byte IntPtr means a 32-bit process. A 64-bit process reads the Wow6432Node view
            // instead.
            if (IntPtr.Size == 4)
            {
                key = @"Software\GrapeCity\PowerTools";
            }
            else
            {
                key = @"Software\Wow6432Node\GrapeCity\PowerTools";
            }

            try
            {
                // Starts the program named by the "LicenseManager" value only if that file exists.
                // A missing key or value, or any failure, returns silently.
                using (var rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
                {
                    if (rk == null)
                    {
                        return;
                    }

                    string licenseManager = rk.GetValue("LicenseManager") as string;
                    if (string.IsNullOrEmpty(licenseManager))
                    {
                        return;
                    }
                    if (File.Exists(licenseManager))
                    {
                        System.Diagnostics.Process.Start(licenseManager);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creating through LicenseManager with a design-time context makes GetLicense take its
        /// design-time path even in a running application.
        /// </summary>
        public static object CreateInstanceWithDesigntime(Type type)
        {
            if (_designtimeContext == null)
            {
                _designtimeContext = new DesigntimeLicenseContext();
            }

            return LicenseManager.CreateWithContext(type, _designtimeContext);
        }

        /// <summary>
        /// Same as the overload above, with args passed on to the constructor that LicenseManager
        /// picks.
        /// </summary>
        public static object CreateInstanceWithDesigntime(Type type, params object[] args)
        {
            if (_designtimeContext == null)
            {
                _designtimeContext = new DesigntimeLicenseContext();
            }

            return LicenseManager.CreateWithContext(type, _designtimeContext, args);
        }
        #endregion 2nd stage license logic

        /// <summary>
        /// Matches on the full type name alone and ignores the assembly name. Any other type throws
        /// SerializationException, which ends deserialization, and ReadLicenseEntries then falls
        /// back to its text scan.
        /// </summary>
        private sealed class LicenseTableBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Hashtable).FullName)
                {
                    return typeof(Hashtable);
                }

                if (typeName == typeof(object[]).FullName)
                {
                    return typeof(object[]);
                }

                if (typeName == typeof(string).FullName)
                {
                    return typeof(string);
                }

                throw new SerializationException("Unexpected type in license data: " + typeName);
            }
        }

        #region internal type NativeLicenseLoader

        /// <summary>
        /// Wraps exports of a native library that the static constructor writes to disk, loads and
        /// binds once, on first use of the class. An export that GetProcAddress cannot find leaves
        /// its delegate null. Exceptions during binding are ignored.
        /// </summary>
        internal class NativeLicenseLoader
        {
            static IntPtr s_hLib;

            [DllImport("Kernel32.dll")]
            private static extern IntPtr LoadLibrary(string libPath);

            [DllImport("kernel32.dll", SetLastError = true)]
            private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

            [DllImport("kernel32.dll", SetLastError = true)]
            private static extern bool FreeLibrary(IntPtr hModule);

            /// <summary>
            /// These signatures must match the native exports exactly, since
            /// Marshal.GetDelegateForFunctionPointer trusts them. Strings and arrays use default
            /// marshaling.
            /// </summary>
            private delegate uint CheckLicenseFunction(short productCode, short productType, string productSN, string compileDate, string customer, ushort[] checkCodes);
            private delegate bool Md5HashFunction(byte[] key, uint length, byte[] digest);
            private delegate uint EncryptFunction(byte[] input, string key, ref uint length, uint nMaxLength);
            private delegate uint DecryptFunction(byte[] key, string key2, ref uint nMaxLength);
            private delegate int CheckProductKeyFunction(string key, int skd1, int skd2);
            private static CheckLicenseFunction s_CheckLicense;
            private static Md5HashFunction s_MD5Hash;
            private static EncryptFunction s_Encrypt;
            private static DecryptFunction s_Decrypt;
            private static CheckProductKeyFunction s_CheckProductKeyType;

            static NativeLicenseLoader()
            {
                s_hLib = LoadGcacLib();
                try
                {
                    s_CheckLicense = (CheckLicenseFunction)GetFunction<CheckLicenseFunction>("CheckLicense");
                    s_MD5Hash = (Md5HashFunction)GetFunction<Md5HashFunction>("MD5Hash");
                    s_Encrypt = (EncryptFunction)GetFunction<EncryptFunction>("Encrypt");
                    s_Decrypt = (DecryptFunction)GetFunction<DecryptFunction>("Decrypt");
                    s_CheckProductKeyType = (CheckProductKeyFunction)GetFunction<CheckProductKeyFunction>("CheckProductKeyType");
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Bits of CheckLicense's result. BuildLicenseStatus reads Expired as failure and
            /// FullFunction as an update license.
            /// </summary>
            internal enum ValidationFlags : uint
            {
                Expired = 0x80000000,
                FullFunction = 0x00008000,
                Pro = 0x00004000
            }

            /// <summary>
            /// The ushort codes are cast to short for the native signature. Values above 32767 keep
            /// their bits but become negative.
            /// </summary>
            internal static ValidationFlags CheckLicense(ushort productCode, ushort productType, string productSN, string compileDate, string customer, ushort[] checkCodes)
            {
               return (ValidationFlags)s_CheckLicense(
                    (short)productCode,
                    (short)productType,
                    productSN,
                    compileDate,
                    customer,
                    checkCodes);
            }

            internal static bool ComputeMd5Hash(byte[] key, uint length, byte[] digest)
            {
                return s_MD5Hash(key, length, digest);
            }

            /// <summary>
            /// length goes in as the plain size and comes back as the encrypted size. nMaxLength is
            /// the buffer size the native code may fill.
            /// </summary>
            internal static uint EncryptData(byte[] input, string key, ref uint length, uint nMaxLength)
            {
                return s_Encrypt(input, key, ref length, nMaxLength);
            }

            /// <summary>
            /// Decrypts the array in place and updates nMaxLength to the plain size.
            /// DecodeLicenseRecord and DecodeInstallRecord treat a return of 0 as success.
            /// </summary>
            internal static uint DecryptData(byte[] key, string key2, ref uint nMaxLength)
            {
                return s_Decrypt(key, key2, ref nMaxLength);
            }

            internal static LicenseEdition CheckProductKeyType(string productSN, int skd1, int skd2)
            {
                return (LicenseEdition)s_CheckProductKeyType(productSN, skd1, skd2);
            }

            private static IntPtr LoadGcacLib()
            {
                string arch = IntPtr.Size == 4 ? "gsac" : "gsac64";

                AssemblyName an = typeof(NativeLicenseLoader).Assembly.GetName();
                string temp = "gsac." + an.Name + "_" + an.Version?.ToString();

                string libDir = Path.Combine(Path.GetTempPath(), temp);
                if (!Directory.Exists(libDir))
                {
                    Directory.CreateDirectory(libDir);
                }

                string libFile = Path.Combine(libDir, arch + ".dll");

                byte[] fileBytes = IntPtr.Size == 4 ? LicenseResource.Gsac : LicenseResource.Gsac64;

                using (Stream ms = new MemoryStream(fileBytes))
                using (var hMutex = new Mutex(false, temp))
                {
                    try
                    {
                        // Held from before the file is created until the copy finishes, so no
                        // other process sees a half-written file.
                        hMutex.WaitOne();

                        using (Stream fsWriter = File.Create(libFile))
                        {
                            byte[] buffer = new byte[4096];
                            while (true)
                            {
                                int nRead = ms.Read(buffer, 0, 4096);
                                if (nRead < 1)
                                {
                                    break;
                                }

                                fsWriter.Write(buffer, 0, nRead);
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        hMutex.ReleaseMutex();
                    }
                }

                IntPtr hLib = LoadLibrary(libFile);

                return hLib;
            }

            /// <summary>
            /// Returns null for a missing export, and the cast in the static constructor keeps that
            /// null.
            /// </summary>
            private static Delegate GetFunction<T>(string name)
            {
                IntPtr fnptr = GetProcAddress(s_hLib, name);
                if (fnptr == IntPtr.Zero)
                {
                    return null;
                }

                return Marshal.GetDelegateForFunctionPointer(fnptr, typeof(T));
            }
        }
        #endregion

        /// <summary>
        /// Exists only for its constructor, which passes the license to the subclass callback that
        /// matches its usage mode.
        /// </summary>
        private class LicenseBinder
        {
            public LicenseBinder(PowerToolsLicenseProvider provider, Type type,
                ProductInfo product, ref PowerToolsLicense license, Assembly assembly, object instance)
            {
                if (license.UsageMode == LicenseUsageMode.Designtime)
                {
                    provider.SetDesigntimeLicense(type, product, license, instance);
                }
                else
                {
                    provider.SetRuntimeLicense(type, license, assembly, instance);
                }                
            }
        }

        /// <summary>
        /// Holds either a license to encode, for the design-time save, or an encoded string to
        /// decode, for the caches. Each instance supports only the direction its constructor set
        /// up.
        /// </summary>
        internal class LicenseEntry
        {
            private PowerToolsLicense _license;
            private string _licenseString;

            public LicenseEntry(PowerToolsLicense license)
            {
                this._license = license;
            }

            public LicenseEntry(string licenseString)
            {
                this._licenseString = licenseString;
            }

            /// <summary>
            /// Encode reads _license, which only the license constructor sets.
            /// </summary>
            public string ToEncodedString()
            {
                byte[] rsKey = Encode(this._license);
                return Convert.ToBase64String(rsKey);
            }

            [DebuggerNonUserCodeAttribute()]
            public PowerToolsLicense DecodeLicense()
            {
                if (string.IsNullOrEmpty(this._licenseString))
                {
                    return null;
                }

                try
                {
                    byte[] bytes = Convert.FromBase64String(this._licenseString);
                    PowerToolsLicense license = Decode(bytes);
                    return license;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// The field order must match Decode exactly: key, exist, valid, full, expired,
            /// compiled ticks, machine name, PRO. BinaryWriter length-prefixes strings as UTF-8.
            /// ValidDays is not stored; Decode computes it again.
            /// </summary>
            private static byte[] Encode(PowerToolsLicense license)
            {
                MemoryStream writeStream = new MemoryStream();
                var bw = new BinaryWriter(writeStream, Encoding.UTF8);

                bw.Write(license.LicenseKey);
                bw.Write(license.Exist);
                bw.Write(license.Valid);
                bw.Write(license.FullFunction);
                bw.Write(license.Expired);
                bw.Write(license.CompiledDate.Ticks);
                bw.Write(license.ComputerName);

                bw.Write(license.IsPRO);
                bw.Flush();
                bw.Close();

                byte[] objBuffer = writeStream.ToArray();

                for (int i = 0; i < objBuffer.Length; i++)
                {
                    // XORs each byte with the low byte of its index. For example, 0x41 at index 3
                    // becomes 0x42, and index 256 uses 0 again, so the same loop undoes itself.
                    objBuffer[i] = (byte)(objBuffer[i] ^ (byte)i);
                }

                return objBuffer;
            }

            /// <summary>
            /// Reverses the XOR in the caller's array, reads the fields back, and always builds a
            /// Runtime license whatever mode it was saved in.
            /// </summary>
            private static PowerToolsLicense Decode(byte[] buffer)
            {
                for (int i = 0; i < buffer.Length; i++)
                {
                    buffer[i] = (byte)(buffer[i] ^ (byte)i);
                }

                var ms = new MemoryStream(buffer);
                var br = new BinaryReader(ms, Encoding.UTF8);

                string licenseKey = br.ReadString();
                bool exist = br.ReadBoolean();
                bool valid = br.ReadBoolean();
                bool full = br.ReadBoolean();
                bool expired = br.ReadBoolean();
                long compiledDateTick = br.ReadInt64();
                string cName = br.ReadString();

                bool isPRO = br.ReadBoolean();
                br.Close();

                DateTime compiledDate = new DateTime(compiledDateTick).Date;
                int remainingDays = 0;
                // Only a license that exists and is valid, not full and not expired gets a day
                // count. It gets 20 minus the days since its compiled date, and reaching 0 marks
                // it expired. Example: compiled 5 days ago gives 15, and 20 or more days gives 0
                // and expired. A compiled date in the future is expired at once.
                if (exist && valid && !full && !expired)
                {
                    DateTime today = DateTime.Today;
                    if (today >= compiledDate)
                    {
                        remainingDays = 20 - (today - compiledDate).Days;
                        if (remainingDays <= 0)
                        {
                            remainingDays = 0;
                            expired = true;
                        }
                    }
                    else
                    {
                        remainingDays = 0;
                        expired = true;
                    }
                }

                return new PowerToolsLicense(LicenseUsageMode.Runtime, licenseKey, exist, valid, full, expired, remainingDays,
                    new DateTime(compiledDateTick).Date, cName, isPRO);
            }
        }

        /// <summary>
        /// Reads and writes the registry and file records behind the design-time path. It uses
        /// NativeLicenseLoader for decryption and key checks and HMAC-SHA1 keyed by the product
        /// name for integrity checks.
        /// </summary>
        private static class LicenseStore
        {
            /// <summary>
            /// Appended to the product name to form the decryption key for both the license record
            /// and the install record.
            /// </summary>
            private const string DecryptionKeySuffix = "-DECRYPTION-KEY-PLACEHOLDER";

            /// <summary>
            /// The license is valid when CheckLicense leaves the Expired bit clear. The edition is
            /// kept only when the FullFunction bit is set and the key type is not _b; otherwise it
            /// is _b. Examples: flags 0x00008000 with edition _c give (true, _c), 0x80008000 gives
            /// (false, _c), and 0 gives (true, _b).
            /// </summary>
            internal static ILicenseStatus BuildLicenseStatus(ProductInfo product, LicenseRecord updateData)
            {
                LicenseEdition result = LicenseEdition._b;
            
                result = GetLicenseEdition(product.MajorVersion, product.MinorVersion, updateData.SerialNumber);
                

                // The record's ActivationCode fills the compile-date slot and its Signature fills
                // the customer slot. No check codes are passed.
                NativeLicenseLoader.ValidationFlags result0 = NativeLicenseLoader.CheckLicense(product.MajorVersion, product.MinorVersion, updateData.SerialNumber, updateData.ActivationCode, updateData.Signature, null);
                
                bool success = (result0 & NativeLicenseLoader.ValidationFlags.Expired) == 0;
                
                bool isUpdateLicense = (result0 & NativeLicenseLoader.ValidationFlags.FullFunction) != 0;

                if (isUpdateLicense && result != LicenseEdition._b)
                {
                    return new LicenseStatus(success, result);
                }
                else
                {
                    return new LicenseStatus(success, LicenseEdition._b);
                }
            }

            internal static LicenseEdition GetLicenseEdition(ushort productCode, ushort productType, string productSN)
            {
                LicenseEdition result = LicenseEdition._b;
                // The serial number comes first, then major and minor version, an order that
                // differs from CheckLicense.
                result = NativeLicenseLoader.CheckProductKeyType(productSN, productCode, productType);
                return result;
            }

            /// <summary>
            /// Reads the default value under HKCR "Licenses\&lt;product name&gt;" as bytes. A
            /// missing key or value, or any exception, gives NotRegistered with null updateData. A
            /// record that decodes successfully must also pass VerifyIdentity, or it counts as
            /// Corrupted.
            /// </summary>
            internal static LookupResult ReadLicenseRecord(ProductInfo product, out LicenseRecord updateData)
            {
                string keyName = @"Licenses\" + product.Name;

                try
                {
                    using (var rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName))
                    {
                        byte[] digest = null;
                        if (rk != null)
                        {
                            digest = rk.GetValue(string.Empty) as byte[];
                        }

                        if (digest != null)
                        {
                            LookupResult status = DecodeLicenseRecord(product, digest, out updateData);
                            
                            if (status == LookupResult.Success)
                            {
                                if (!VerifyIdentity(product.Name, digest))
                                {
                                    return LookupResult.Corrupted;
                                }
                            }

                            return status;
                        }
                    }
                }
                catch
                {
                }
                updateData = null;

                return LookupResult.NotRegistered;
            }

            /// <summary>
            /// The folder is CommonApplicationData\IsolatedIdentities\&lt;hex HMAC of the name with
            /// itself as key&gt;, and identity.dat inside it must start with the HMAC of the whole
            /// registry blob. A missing or empty file, a mismatch, or any exception (such as a file
            /// under 20 bytes) gives false.
            /// </summary>
            private static bool VerifyIdentity(string productGUID, byte[] checkCode)
            {
                try
                {
                    var suid = Encoding.ASCII.GetBytes(productGUID);

                    var hmac = new HMACSHA1(suid);
                    var hmacCode = hmac.ComputeHash(suid);

                    string idPath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IsolatedIdentities");

                    idPath = Path.Combine(idPath, ToHexString(hmacCode));
                    idPath = Path.Combine(idPath, "identity.dat");
                    if (File.Exists(idPath))
                    {
                        using (var fs = File.OpenRead(idPath))
                        {
                            if (fs.Length > 0)
                            {
                                byte[] cDigest = new byte[fs.Length];
                                fs.Read(cDigest, 0, cDigest.Length);

                                byte[] checkHash = hmac.ComputeHash(checkCode);

                                for (int i = 0; i < checkHash.Length; i++)
                                {
                                    if (checkHash[i] != cDigest[i])
                                    {
                                        return false;
                                    }
                                }

                                return true;
                            }
                        }
                    }
                }
                catch
                {
                }

                return false;
            }

            /// <summary>
            /// Two lower-case hex digits per byte, for example {0x0A, 0xFF} gives "0aff".
            /// </summary>
            private static string ToHexString(byte[] bytes)
            {
                StringBuilder builder = new StringBuilder();
                foreach (byte b in bytes)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }

            /// <summary>
            /// Blobs of 20 bytes or fewer are Corrupted. Decryption starts after the first 20
            /// bytes. The plain data holds a 4-byte XOR key, the payload, and a last byte equal to
            /// the XOR of all payload bytes after the first unmasking. A failed decrypt or a wrong
            /// length is Corrupted; only a null buffer gives NotRegistered.
            /// </summary>
            private static LookupResult DecodeLicenseRecord(ProductInfo product, byte[] codingBuffer, out LicenseRecord updateData)
            {
                updateData = null;

                if (codingBuffer != null)
                {
                    if (codingBuffer.Length <= 20)
                    {
                        return LookupResult.Corrupted;
                    }

                    byte[] cDigest = new byte[20];
                    Array.Copy(codingBuffer, 0, cDigest, 0, 20);

                    uint cBufferSize = (uint)(codingBuffer.Length - 20);
                    byte[] cBuffer = new byte[1024];
                    Array.Copy(codingBuffer, 20, cBuffer, 0, (int)cBufferSize);
                    
                    if (NativeLicenseLoader.DecryptData(cBuffer, product.Name + DecryptionKeySuffix, ref cBufferSize) == 0)
                    {
                        byte[] xor = new byte[4];
                        Array.Copy(cBuffer, 0, xor, 0, 4);

                        var stringBytes = new System.Collections.Generic.List<byte>();

                        byte checkXor = 0;
                        // Each payload byte is XORed with xor[i % 4], so i=4 uses xor[0] and i=5
                        // uses xor[1]. The checksum runs at that stage, before the second XOR with
                        // the low byte of MinorVersion.
                        for (int i = 4; i < cBufferSize - 1; i++)
                        {
                            byte temp = xor[i % xor.Length];

                            byte cipher = cBuffer[i];
                            cipher ^= temp;

                            checkXor ^= cipher;

                            cipher ^= (byte)product.MinorVersion;
                            stringBytes.Add(cipher);
                        }

                        byte decodedCheckCoding = (byte)cBuffer[cBufferSize - 1];
                        if (checkXor != decodedCheckCoding)
                        {
                            return LookupResult.Corrupted;
                        }

                        string input = Encoding.ASCII.GetString(stringBytes.ToArray());
                        // 84 = 24 (serial) + 24 (activation) + 28 (signature) + 8 (expiry as
                        // yyyyMMdd). Any other length is Corrupted.
                        if (input.Length == 84)
                        {
                            updateData = new LicenseRecord(
                                input.Substring(0, 24),
                                input.Substring(24, 24),
                                input.Substring(48, 28),
                                ParseDate(input.Substring(76, 8)));

                            return LookupResult.Success;
                        }
                    }

                    return LookupResult.Corrupted;
                }

                return LookupResult.NotRegistered;
            }

            /// <summary>
            /// Reads the default value of the HKLM uninstall key named "{productGUID}". A missing
            /// key is NotRegistered. Any exception, including the null buffer that a missing value
            /// passes to Array.Copy, is Corrupted.
            /// </summary>
            internal static LookupResult ReadInstallRecord(string productGUID, out System.DateTime compiledDate)
            {
                string keyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{" + productGUID + "}";
                compiledDate = default(DateTime);

                try
                {
                    using (var rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName))
                    {
                        if (rk == null)
                        {
                            return LookupResult.NotRegistered;
                        }

                        byte[] digest = rk.GetValue(string.Empty) as byte[];
                        return DecodeInstallRecord(productGUID, digest, out compiledDate);
                    }
                }
                catch
                {
                    return LookupResult.Corrupted;
                }
            }

            /// <summary>
            /// Decrypted layout: byte 0 is the XOR check, bytes 1 to 20 are the HMAC-SHA1 (keyed by
            /// the product name) of bytes 21 to 28, and bytes 21 to 28 are the date as yyyyMMdd
            /// with every bit inverted. Plain data shorter than 29 bytes throws, and
            /// ReadInstallRecord turns that into Corrupted.
            /// </summary>
            internal static LookupResult DecodeInstallRecord(string productGUID, byte[] codingBuffer, out System.DateTime compiledDate)
            {
                compiledDate = default(DateTime);

                byte[] cBuffer = new byte[1024];
                Array.Copy(codingBuffer, 0, cBuffer, 0, codingBuffer.Length);

                uint cBufferSize = (uint)codingBuffer.Length;

                if (NativeLicenseLoader.DecryptData(cBuffer, productGUID + DecryptionKeySuffix, ref cBufferSize) == 0)
                {
                    byte[] sBuffer = new byte[cBufferSize];
                    Array.Copy(cBuffer, 0, sBuffer, 0, sBuffer.Length);

                    byte xor = sBuffer[0];

                    byte[] checkCode = new byte[20];
                    Array.Copy(sBuffer, 1, checkCode, 0, 20);

                    byte[] subBuffer = new byte[8];
                    Array.Copy(sBuffer, 21, subBuffer, 0, 8);

                    var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(productGUID));
                    var hmacCode = hmac.ComputeHash(subBuffer);

                    for (int i = 0; i < hmacCode.Length; i++)
                    {
                        if (hmacCode[i] != checkCode[i])
                        {
                            return LookupResult.Corrupted;
                        }
                    }

                    byte checkxor = 0;
                    for (int i = 0; i < subBuffer.Length; i++)
                    {
                        // Inverts back to ASCII digits, for example 0xCD becomes 0x32 ('2'). The
                        // XOR check runs on the inverted bytes, after the HMAC check on the stored
                        // ones.
                        subBuffer[i] = (byte)(~subBuffer[i]);
                        checkxor ^= subBuffer[i];
                    }

                    if (xor != checkxor)
                    {
                        return LookupResult.Corrupted;
                    }

                    string utcString = Encoding.ASCII.GetString(subBuffer);

                    if (utcString.Length == 8)
                    {
                        compiledDate = ParseDate(utcString);
                        return LookupResult.Success;
                    }
                }

                return LookupResult.Corrupted;
            }

            /// <summary>
            /// Expects four year digits, two month digits and two day digits. Non-digits throw
            /// FormatException and out-of-range parts throw ArgumentOutOfRangeException.
            /// </summary>
            private static System.DateTime ParseDate(string utcString)
            {
                int year = Convert.ToInt32(utcString.Substring(0, 4));
                int month = Convert.ToInt32(utcString.Substring(4, 2));
                int day = Convert.ToInt32(utcString.Substring(6, 2));

                return new DateTime(year, month, day);
            }

            /// <summary>
            /// Uses the same two stores as ValidateTrialPeriod, but counts days against a fixed
            /// start date rather than a deadline. On first run, if today is before deadline or on
            /// or after that fixed date, validDays becomes -1 and the method returns true without
            /// saving.
            /// </summary>
            internal static bool ValidateLegacyTrial(string productGUID, string verString, DateTime deadline, out int validDays)
            {
                DateTime initedDate = new DateTime(2017, 12, 1);
                string containerPath = string.Join(@"\", new string[] { "SAIdentities", productGUID, verString });
                string savePath = string.Join(@"\", new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), containerPath });
                string filePath = string.Join(@"\", new string[] { savePath, "Data.dat" });
                RegistryKey containerHK = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(containerPath, true);
                bool fileExists = File.Exists(filePath);

                bool isFirstTime = containerHK == null && !fileExists;
                DateTime today = DateTime.Today;

                validDays = (int)(initedDate - today).TotalDays;

                if (isFirstTime)
                {
                    if (IsOutsidePeriod(deadline, initedDate, ref validDays))
                    {
                        return true;
                    }
                }
                else
                {
                    DateTime defaultRegDateTime = DateTime.Today.AddYears(20);
                    DateTime defaultFileDateTime = DateTime.Today.AddYears(21);
                    int chafByRegistry = -1, chafByFile = -1;

                    if (containerHK == null || !File.Exists(filePath))
                    {
                        validDays = -1;
                        return false;
                    }

                    if (!ReadRegistryData(containerHK, productGUID, out chafByRegistry, out defaultRegDateTime))
                    {
                        return false;
                    }

                    if (!ReadFileData(filePath, productGUID, out chafByFile, out defaultFileDateTime))
                    {
                        return false;
                    }

                    bool needSave = true;
                    needSave = ComputeValidDays(ref validDays, deadline, (int)(initedDate - today).TotalDays, chafByFile, defaultFileDateTime, chafByRegistry, defaultRegDateTime);
                    if (!needSave || validDays == -1)
                    {
                        return needSave;
                    }
                }

                SaveTrialData(productGUID, ref validDays, containerPath, savePath, filePath);

                return true;
            }

            /// <summary>
            /// Per-user trial state lives twice with identical encrypted bytes: HKCU
            /// "SAIdentities\&lt;guid&gt;\&lt;ver&gt;" value "Data" and Data.dat under the same
            /// path in LocalApplicationData. ResolveDesigntimeLicense passes the product name and
            /// serial number. A false return becomes code 5, and validDays of 0 or less marks the
            /// license expired.
            /// </summary>
            internal static bool ValidateTrialPeriod(string productGUID, string verString, DateTime deadline, out int validDays)
            {
                string containerPath = string.Join(@"\", new string[] { "SAIdentities", productGUID, verString });
                string savePath = string.Join(@"\", new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), containerPath });
                string filePath = string.Join(@"\", new string[] { savePath, "Data.dat" });
                RegistryKey containerHK = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(containerPath, true);
                bool fileExists = File.Exists(filePath);

                bool isFirstTime = containerHK == null && !fileExists;
                validDays = 30;

                if (isFirstTime)
                {
                    // First run (neither store present): outside [deadline, deadline + 30 days)
                    // gives validDays -1 and true with nothing saved. Inside that window, 30 days
                    // are saved with today's date.
                    if (IsOutsidePeriod(deadline, deadline + new TimeSpan(30, 0, 0, 0), ref validDays))
                    {
                        return true;
                    }
                }
                else
                {
                    DateTime defaultRegDateTime = DateTime.Today.AddYears(20);
                    DateTime defaultFileDateTime = DateTime.Today.AddYears(21);
                    int remainingDayByRegistry = -1, remainingDayByFile = -1;

                    // Only one store present gives validDays -1 and false.
                    if (containerHK == null || !File.Exists(filePath))
                    {
                        validDays = -1;
                        return false;
                    }

                    if (!ReadRegistryData(containerHK, productGUID, out remainingDayByRegistry, out defaultRegDateTime))
                    {
                        return false;
                    }

                    if (!ReadFileData(filePath, productGUID, out remainingDayByFile, out defaultFileDateTime))
                    {
                        return false;
                    }

                    // Example: deadline 12 days ago gives 30 - 12 = 18 as the candidate count. A
                    // result of -1 returns true without saving, and ResolveDesigntimeLicense then
                    // marks the license expired.
                    bool needSave = ComputeValidDays(ref validDays, deadline, 30 - (int)(DateTime.Today - deadline).TotalDays, remainingDayByFile, defaultFileDateTime, remainingDayByRegistry, defaultRegDateTime);
                    if (!needSave || validDays == -1)
                    {
                        return needSave;
                    }
                }

                SaveTrialData(productGUID, ref validDays, containerPath, savePath, filePath);

                return true;
            }

            /// <summary>
            /// Sets validDays to -1 and returns true when today is before the first date or on or
            /// after the second.
            /// </summary>
            private static bool IsOutsidePeriod(DateTime initedDate, DateTime defaultRegDateTime, ref int validDays)
            {
                if (DateTime.Today < initedDate || DateTime.Today >= defaultRegDateTime)
                {
                    validDays = -1;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns false when the stored dates from the two stores differ. If today is before
            /// the stored date, or if the candidate count exceeds the registry's stored count,
            /// validDays becomes -1. Example: stored 18, candidate 17 gives 17, which the caller
            /// saves, while candidate 19 gives -1. A missing registry value keeps its default date,
            /// which cannot equal the file's date.
            /// </summary>
            private static bool ComputeValidDays(ref int validDays, DateTime initedDate, int calDefaultDays, int remainingDayByFile, DateTime defaultFileDateTime, int remainingDayByRegistry, DateTime defaultRegDateTime)
            {
                if (defaultRegDateTime != defaultFileDateTime)
                {
                    return false;
                }

                if (DateTime.Today < defaultRegDateTime)
                {
                    validDays = -1;
                    return true;
                }

                validDays = calDefaultDays;

                if (validDays > remainingDayByRegistry)
                {
                    validDays = -1;
                    return true;
                }
 
                return true;
            }

            /// <summary>
            /// Open and read exceptions go up to the caller. A decode failure returns false.
            /// </summary>
            private static bool ReadFileData(string filePath, string productGUID, out int remainingDayByFile, out System.DateTime defaultFileDateTime)
            {
                remainingDayByFile = -1;
                defaultFileDateTime = DateTime.Today.AddYears(20);

                var fs = File.OpenRead(filePath);
                try
                {
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);

                    if (!DecodeTrialData(buffer, productGUID, out remainingDayByFile, out defaultFileDateTime))
                    {
                        return false;
                    }
                }
                finally
                {
                    fs.Flush();
                    fs.Close();
                }

                return true;
            }

            /// <summary>
            /// A missing "Data" value keeps the defaults (-1, today + 20 years) and still returns
            /// true. The key is closed here in every case, so callers must not use containerHK
            /// afterwards.
            /// </summary>
            private static bool ReadRegistryData(RegistryKey containerHK, string productGUID, out int remainingDayByRegistry, out System.DateTime defaultRegDateTime)
            {
                remainingDayByRegistry = -1;
                defaultRegDateTime = DateTime.Today.AddYears(20);

                byte[] buffer = containerHK.GetValue("Data") as byte[];
                try
                {
                    if (buffer != null)
                    {
                        if (!DecodeTrialData(buffer, productGUID, out remainingDayByRegistry, out defaultRegDateTime))
                        {
                            return false;
                        }
                    }
                }
                finally
                {
                    containerHK.Flush();
                    containerHK.Close();
                }

                return true;
            }

            /// <summary>
            /// Clamps counts below -1 to -1, then writes the same bytes, stamped with today's date,
            /// to the registry value and the file. The key and folder are created if missing.
            /// </summary>
            private static void SaveTrialData(string productGUID, ref int validDays, string containerPath, string savePath, string filePath)
            {
                if (validDays < -1)
                {
                    validDays = -1;
                }

                byte[] dataBuffer = EncodeTrialData(validDays, DateTime.Today, productGUID);

                using (RegistryKey containerHK = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(containerPath))
                {
                    containerHK.SetValue("Data", dataBuffer, Microsoft.Win32.RegistryValueKind.Binary);
                }

                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                using (FileStream fs = File.Create(filePath))
                {
                    fs.Write(dataBuffer, 0, dataBuffer.Length);
                    fs.Flush();
                }
            }

            /// <summary>
            /// The plain data is 12 bytes: an Int32 count and an Int64 of the date's ticks. It is
            /// encrypted into a buffer twice that size, and nLen comes back as the encrypted
            /// length, which is what the result keeps.
            /// </summary>
            private static byte[] EncodeTrialData(int remainingDays, DateTime intallDateTime, string productGUID)
            {
                MemoryStream writeStream = new MemoryStream();
                var bw = new BinaryWriter(writeStream);

                bw.Write(remainingDays);
                bw.Write(intallDateTime.Date.Ticks);

                bw.Flush();
                bw.Close();

                byte[] objBuffer = writeStream.ToArray();

                uint nLen = (uint)(objBuffer.Length);
                byte[] encobj = new byte[objBuffer.Length * 2];

                Array.Copy(objBuffer, encobj, objBuffer.Length);

                NativeLicenseLoader.EncryptData(encobj, productGUID, ref nLen, nLen * 2);

                byte[] encobjnew = new byte[nLen];
                Array.Copy(encobj, encobjnew, nLen);

                return encobjnew;
            }

            /// <summary>
            /// Decrypts in the caller's array, then accepts only a count of -1 or more and
            /// non-negative ticks. Short data or any exception gives false, leaving -1 and the
            /// default date.
            /// </summary>
            private static bool DecodeTrialData(byte[] encobjnew, string productGUID, out int remainingDays, out System.DateTime intallDateTime)
            {
                remainingDays = -1;
                intallDateTime = default(DateTime);

                try
                {
                    uint length = (uint)encobjnew.Length;
                    NativeLicenseLoader.DecryptData(encobjnew, productGUID, ref length);

                    byte[] objArr = new byte[length];
                    Array.Copy(encobjnew, objArr, length);

                    int remainingDaysOut = -1;
                    long intallDateTimeTick = 0;

                    var ms = new MemoryStream(objArr);
                    using (var bReader = new BinaryReader(ms))
                    {
                        remainingDaysOut = bReader.ReadInt32();
                        intallDateTimeTick = bReader.ReadInt64();
                    }

                    if (remainingDaysOut >= -1 && intallDateTimeTick >= 0)
                    {
                        remainingDays = remainingDaysOut;
                        intallDateTime = new DateTime(intallDateTimeTick).Date;

                        return true;
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// The setters are private and the constructor never sets IsLocked, so it stays false.
            /// </summary>
            internal class LicenseStatus : ILicenseStatus
            {
                private bool _isValid;
                private LicenseEdition _edition;
                private bool _isLocked;

                public LicenseStatus(bool inited, LicenseEdition state)
                {
                    this.IsValid = inited;
                    this.Edition = state;
                }

                public bool IsValid
                {
                    get { return _isValid; }
                    private set { _isValid = value; }
                }

                public LicenseEdition Edition
                {
                    get { return _edition; }
                    private set { _edition = value; }
                }

                public bool IsLocked
                {
                    get { return _isLocked; }
                    private set { _isLocked = value; }
                }
            }

            /// <summary>
            /// Constructor order: a is the serial number, b the activation code, c the signature
            /// and d the expiry date, matching the substrings taken in DecodeLicenseRecord.
            /// </summary>
            internal class LicenseRecord
            {
                private string _serialNumber;
                private string _activationCode;
                private string _signature;
                private DateTime _expiryDate;

                public LicenseRecord(string a, string b, string c, System.DateTime d)
                {
                    this.SerialNumber = a;
                    this.ExpiryDate = d;
                    this.Signature = c;
                    this.ActivationCode = b;
                }
                public System.String SerialNumber
                {
                    get
                    {
                        return this._serialNumber;
                    }

                    set
                    {
                        this._serialNumber = value;
                    }
                }
                public System.String ActivationCode
                {
                    get
                    {
                        return this._activationCode;
                    }

                    set
                    {
                        this._activationCode = value;
                    }
                }
                public System.String Signature
                {
                    get
                    {
                        return this._signature;
                    }

                    set
                    {
                        this._signature = value;
                    }
                }
                public System.DateTime ExpiryDate
                {
                    get
                    {
                        return this._expiryDate;
                    }

                    set
                    {
                        this._expiryDate = value;
                    }
                }
            }

            /// <summary>
            /// ResolveDesigntimeLicense maps NotRegistered and Corrupted to its codes 1, 2 or 3
            /// depending on which record they came from.
            /// </summary>
            internal enum LookupResult
            {
                Success = 0,
                NotRegistered,
                Corrupted
            }

            internal interface ILicenseStatus
            {
                bool IsValid { get; }

                LicenseEdition Edition { get; }

                bool IsLocked { get; }
            }
        }
    }
}
