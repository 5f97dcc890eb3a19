using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using FarPoint.PDF.Objects;

namespace FarPoint.PDF
{
	/// <summary>
	/// Prints to PDF as PrintDocument prints to a printer: BeginPrint, then PrintPage for each page
	/// until a handler stops asking for more, then EndPrint. Print writes one document; the
	/// AllInOne calls gather the pages of several runs into one document that FinishPrintAllInOne
	/// writes.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class PdfPrintDocument
	{
		private PdfPageSettings m_DefaultPageSettings;
		// AllInOne で複数回の印刷を受けるドキュメント
		private Document m_AllInOne;

		public event PrintEventHandler BeginPrint;
		public event PdfPrintPageEventHandler PrintPage;
		public event PrintEventHandler EndPrint;

		/// <summary>
		/// Gets or sets the settings every page starts from; Letter with default margins unless set.
		/// </summary>
		public PdfPageSettings DefaultPageSettings
		{
			get
			{
				if (m_DefaultPageSettings == null)
				{
					m_DefaultPageSettings = new PdfPageSettings();
				}
				return m_DefaultPageSettings;
			}
			set { m_DefaultPageSettings = value; }
		}

		/// <summary>
		/// Prints the pages into a new document and writes it to the stream, which stays open. A
		/// BeginPrint handler that cancels stops it before anything is written.
		/// </summary>
		public void Print(Stream stream)
		{
			PrintEventArgs begin = new PrintEventArgs();
			OnBeginPrint(begin);
			if (begin.Cancel)
			{
				return;
			}
			Document document = new Document();
			try
			{
				PrintPages(document);
				OnEndPrint(new PrintEventArgs());
				Writer writer = new Writer(document, stream, null);
				writer.Close(false);
			}
			finally
			{
				document.Dispose();
			}
		}

		/// <summary>
		/// Starts a run whose pages join the gathered document, made at the first run.
		/// </summary>
		public void BeforePrintAllInOne()
		{
			if (m_AllInOne == null)
			{
				m_AllInOne = new Document();
			}
			OnBeginPrint(new PrintEventArgs());
		}

		public void PrintAllInOne()
		{
			PrintPages(m_AllInOne);
		}

		public void AfterPrintAllInOne()
		{
			OnEndPrint(new PrintEventArgs());
		}

		/// <summary>
		/// Writes the gathered document to the stream, which stays open, and drops it.
		/// </summary>
		public void FinishPrintAllInOne(Stream stream)
		{
			if (m_AllInOne == null)
			{
				return;
			}
			try
			{
				Writer writer = new Writer(m_AllInOne, stream, null);
				writer.Close(false);
			}
			finally
			{
				m_AllInOne.Dispose();
				m_AllInOne = null;
			}
		}

		/// <summary>
		/// Adds pages while the PrintPage handler asks for more. Each page takes the size of the
		/// page settings (hundredths of an inch, turned for landscape) and is drawn in that unit.
		/// </summary>
		private void PrintPages(Document document)
		{
			PdfPrintPageEventArgs e;
			do
			{
				PdfPageSettings settings = (PdfPageSettings)DefaultPageSettings.Clone();
				Rectangle bounds = settings.Bounds;
				PageObject page = document.Pages.CreatePage();
				page.PaperSize = new SizeF(
					PaintHelper.Convert(bounds.Width, GraphicsUnit.Display, GraphicsUnit.Point),
					PaintHelper.Convert(bounds.Height, GraphicsUnit.Display, GraphicsUnit.Point));
				PdfGraphics graphics = new PdfGraphics(page.GetGraphics());
				graphics.PageUnit = GraphicsUnit.Display;
				e = new PdfPrintPageEventArgs(graphics);
				try
				{
					OnPrintPage(e);
				}
				finally
				{
					// The page is ended; its content is kept for the writer.
					graphics.PageContent.Dispose();
				}
			}
			while (e.HasMorePages);
		}

		private void OnBeginPrint(PrintEventArgs e)
		{
			if (BeginPrint != null)
			{
				BeginPrint(this, e);
			}
		}

		private void OnPrintPage(PdfPrintPageEventArgs e)
		{
			if (PrintPage != null)
			{
				PrintPage(this, e);
			}
		}

		private void OnEndPrint(PrintEventArgs e)
		{
			if (EndPrint != null)
			{
				EndPrint(this, e);
			}
		}
	}
}
