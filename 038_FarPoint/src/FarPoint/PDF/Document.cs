using System;
using System.ComponentModel;
using FarPoint.PDF.Objects;

namespace FarPoint.PDF
{
	/// <summary>
	/// A PDF document being built: its catalog, page tree, information dictionary and the shared
	/// fonts and images of its pages. The Writer turns it into a file.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Document : IDisposable
	{
		private PDFObjectCollection m_Objects;
		private ResourceManager m_Resources;
		private RootObject m_Root;
		private PagesObject m_Pages;
		private InfoObject m_Info;

		public Document()
		{
			m_Objects = new PDFObjectCollection(new ObjectNumberSource());
			m_Resources = new ResourceManager(m_Objects);
			m_Pages = new PagesObject(m_Objects, m_Resources);
			m_Root = new RootObject(m_Pages);
			m_Info = new InfoObject();
			m_Objects.Add(m_Root);
			m_Objects.Add(m_Pages);
			m_Objects.Add(m_Info);
		}

		/// <summary>
		/// Gets the document information (title, author, dates...).
		/// </summary>
		public InfoObject Info
		{
			get { return m_Info; }
		}

		/// <summary>
		/// Gets the page tree; new pages are made by its CreatePage.
		/// </summary>
		public PagesObject Pages
		{
			get { return m_Pages; }
		}

		internal RootObject Root
		{
			get { return m_Root; }
		}

		internal PDFObjectCollection Objects
		{
			get { return m_Objects; }
		}

		/// <summary>
		/// Releases the font files and the streams the objects hold.
		/// </summary>
		public void Dispose()
		{
			m_Resources.Dispose();
			foreach (PDFObject obj in m_Objects)
			{
				obj.Dispose();
			}
		}
	}
}
