using System;

namespace FarPoint.Localization
{
    /// <summary>
    /// Default language assembly NameSpace Attribute
    /// </summary>
    public class DefaultLanguageResourcesNameSpaceAttribute : Attribute
    {
        /// <summary>
        /// Read back by LocalizationResourceManager in place of the assembly-name fallback.
        /// </summary>
        private string _defaultNameSpace;

        /// <summary>
        /// Construct a DefaultLanguageResourcesNameSpaceAttribute
        /// </summary>
        /// <param name="defaultNameSpace">Default language resource NameSpace.</param>
        public DefaultLanguageResourcesNameSpaceAttribute(string defaultNameSpace)
        {
            // Stored unchecked; null or empty makes resource names resolve without a namespace
            // prefix.
            _defaultNameSpace = defaultNameSpace;
        }

        /// <summary> 
        /// Specifies the DefaultNameSpace in the assembly metadata.
        /// </summary>
        public string DefaultNameSpace { get { return _defaultNameSpace; } }
    }
}
