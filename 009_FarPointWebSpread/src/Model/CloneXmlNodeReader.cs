#region Using directives

using System.Security;
using System.Xml;

#endregion

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Holds an XmlNodeReader and hands it back from Clone.
	/// </summary>
	internal class CloneXmlNodeReader
	{	
		/// <summary>
		/// the clone of XmlNodeReader
		/// </summary>
		System.Xml.XmlNodeReader clone;

		/// <summary>
		/// Constructor of the CloneXmlNodeReader.
		/// </summary>
		/// <param name="toClone">The XmlNodeReader needs to be cloned.</param>
		public CloneXmlNodeReader(System.Xml.XmlNodeReader toClone)
		{
			clone = toClone;
		}	
		/// <summary>
		/// Clone method. Returns the held XmlNodeReader of a memberwise copy.
		/// </summary>
		/// <returns>the clone of the XmlNodeReader</returns>
		public object Clone()
		{
			// MemberwiseClone copies only the reference field, so the returned reader is the same
			// instance passed to the constructor, not a new reader.
			return ((CloneXmlNodeReader)MemberwiseClone()).clone;
		}
	}
}
