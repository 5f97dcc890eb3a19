using System.Collections.Generic;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The reader the grid loads its XML through: an XmlNodeReader that also carries named context
    /// data from the objects read first to the objects nested under them. A sheet puts its worksheet
    /// under "worksheet" when it starts reading, so the models, group footers and injectors read
    /// further down can attach to that worksheet instead of making their own.
    /// </summary>
    internal sealed class RalraNoXmlNodeReader : XmlNodeReader
    {
        private Dictionary<string, object> contextData;

        /// <summary>
        /// Creates a reader over the specified node and its children.
        /// </summary>
        public RalraNoXmlNodeReader(XmlNode node)
            : base(node)
        {
        }

        /// <summary>
        /// Gets the context data stored under the key, or null when there is none.
        /// </summary>
        public object GetContextData(string key)
        {
            object value;
            if (contextData != null && key != null && contextData.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Stores context data under the key for the objects read after this call; a null value
        /// removes the key.
        /// </summary>
        public void SetContextData(string key, object value)
        {
            if (key == null)
            {
                return;
            }
            if (value == null)
            {
                if (contextData != null)
                {
                    contextData.Remove(key);
                }
                return;
            }
            if (contextData == null)
            {
                contextData = new Dictionary<string, object>();
            }
            contextData[key] = value;
        }
    }
}
