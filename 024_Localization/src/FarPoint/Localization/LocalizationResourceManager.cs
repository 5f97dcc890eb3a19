using System;
using System.Resources;
using System.Reflection;

namespace FarPoint.Localization
{
    /// <summary>
	/// This is a class that derives from ResourceManager and is the class that handles localized strings for 
	/// FarPoint Technologies components. Please see .NET documentation for details on ResourceManagers.
	/// </summary>
	public class LocalizationResourceManager : ResourceManager
    {
        /// <summary>
        /// Construct a LocalizationResourceManager
        /// </summary>
        /// <param name="resourceSource">The System.Type to load resources from.</param>
        public LocalizationResourceManager(Type resourceSource): base(resourceSource)
        {
        }


        /// <summary>
        /// Construct a LocalizationResourceManager
        /// </summary>
        /// <param name="resourceName">The physical name of the RESX file.</param>
        /// <param name="assembly">The System.Reflection.Assembly file.</param>
        public LocalizationResourceManager(string resourceName, Assembly assembly)
            : this(GetDefaultLanguageResourcesNameSpace(assembly), resourceName, assembly)
        {
        }
        /// <summary>
        /// Resolves the namespace that prefixes the resource name when the caller gives none; an
        /// attribute on the assembly wins over the fallback.
        /// </summary>
        private static string GetDefaultLanguageResourcesNameSpace(Assembly assembly)
        {
            // Inherited attributes are not searched, so only an attribute declared on this
            // assembly counts; if several were present, the first returned is used.
            object[] cAttr = assembly.GetCustomAttributes(typeof(DefaultLanguageResourcesNameSpaceAttribute), false);
            //namespace不正な場合を対応
            if (cAttr == null || cAttr.Length == 0)
            {
                // Takes the simple assembly name before the first comma of the full name, e.g.
                // "Foo.Bar, Version=..." gives "Foo.Bar.LanguageResources".
                return assembly.FullName.Substring(0, assembly.FullName.IndexOf(",")) + ".LanguageResources";
            } else 
            {
                // The attribute's value is returned as given, so a null or empty namespace leaves
                // the resource name unprefixed.
                DefaultLanguageResourcesNameSpaceAttribute attr = (DefaultLanguageResourcesNameSpaceAttribute)cAttr[0];
                return attr.DefaultNameSpace;
            }

        }

        /// <summary>
        /// Construct a LocalizationResourceManager
        /// </summary>
        /// <param name="nameSpace">The namespace resources are located under.</param>
        /// <param name="resourceName">The physical name of the RESX file (minus extension).</param>
        /// <param name="assembly">The System.Reflection.Assembly file.</param>
        public LocalizationResourceManager(string nameSpace, string resourceName, Assembly assembly)
            : base(CombineRootName(nameSpace, resourceName), assembly)
        {
        }

        /// <summary>
        /// Builds the manifest root name the base ResourceManager looks up, e.g. "Ns" and "Strings"
        /// give "Ns.Strings".
        /// </summary>
        private static string CombineRootName(string nameSpace, string resourceName)
        {
            // A null or empty namespace adds no leading dot, so the resource name is used on its
            // own.
            string resource = string.IsNullOrEmpty(nameSpace) ? string.Empty : nameSpace + ".";
            resource += resourceName;
            return resource;
        }

    }
}
