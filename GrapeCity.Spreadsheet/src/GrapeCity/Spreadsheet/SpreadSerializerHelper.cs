using System;
using System.Runtime.Serialization;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Settings shared by the data contract serializers that copy grid and chart objects (to the
    /// clipboard, between editors): objects are written under their full type and assembly names,
    /// so any serializable type reads back without a known-types list.
    /// </summary>
    public static class SpreadSerializerHelper
    {
        private static readonly DataContractResolver resolver = new TypeNameResolver();

        /// <summary>
        /// The resolver that names each type by its full name and assembly.
        /// </summary>
        public static DataContractResolver DataContractResolver
        {
            get { return resolver; }
        }

        private sealed class TypeNameResolver : DataContractResolver
        {
            public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
            {
                if (knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace))
                {
                    return true;
                }
                XmlDictionary dictionary = new XmlDictionary();
                typeName = dictionary.Add(type.FullName);
                typeNamespace = dictionary.Add(type.Assembly.FullName);
                return true;
            }

            public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
            {
                Type type = knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
                if (type == null)
                {
                    type = Type.GetType(typeName + ", " + typeNamespace, false);
                }
                return type;
            }
        }
    }
}
