using System.ComponentModel;

namespace FarPoint.PDF.Objects
{
	/// <summary>
	/// The page tree root: holds the pages of the document in order and the default page size
	/// (Letter, 612 x 792 points) that pages without their own MediaBox use.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PagesObject : PDFObject
	{
		private PDFObjectCollection m_Objects;
		private ResourceManager m_Resources;
		private ArrayObject m_Kids;

		internal PagesObject(PDFObjectCollection objs, ResourceManager resources)
		{
			m_Objects = objs;
			m_Resources = resources;
			m_Kids = new ArrayObject();
			Dictionary = new DictionaryObject();
			Dictionary["Type"] = "/Pages";
			Dictionary["Kids"] = m_Kids;
			Dictionary["Count"] = 0;
			Dictionary["MediaBox"] = new ArrayObject(new object[] { 0f, 0f, 612f, 792f });
		}

		/// <summary>
		/// Adds a new page at the end of the document and returns it.
		/// </summary>
		public PageObject CreatePage()
		{
			PageObject page = new PageObject(m_Objects);
			page.Parent = this;
			page.Resource = m_Resources.CreateResources();
			m_Objects.Add(page);
			m_Kids.Values.Add(new ReferenceObject(page));
			Dictionary["Count"] = m_Kids.Values.Count;
			return page;
		}

		public override string ToString()
		{
			return base.ToString() + "(Pages)";
		}
	}
}
