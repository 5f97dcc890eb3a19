using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using FarPoint.Excel;

/// <summary>
/// Builds the drawing group record and the blip store for the images of a workbook
/// </summary>
class DrawingGroupBuilder
{
	/// <summary>
	/// Constructor
	/// </summary>
	public DrawingGroupBuilder()
	{
		drawingGroup = new FarPoint.Excel.OfficeArtFDGGBlock();
		blipStore = new OfficeArtBStoreContainer();
		images = new System.Collections.ArrayList();
		linkToImageIndex = new System.Collections.Generic.Dictionary<string, int>();
	}

	#region FIELDS
	private int usedShapeNumbers;
	private int usedDrawingGroupNumbers;
	private ArrayList groups;
	private ArrayList links;

	/// <summary>
	/// OfficeArtFDGGBlock patriarch
	/// </summary>
	private OfficeArtFDGGBlock drawingGroup;

	/// <summary>
	/// OfficeArtBStoreContainer info for images
	/// </summary>
	private OfficeArtBStoreContainer blipStore;

	/// <summary>
	/// Store the images
	/// </summary>
	private System.Collections.ArrayList images;

	private System.Collections.Generic.Dictionary<string, int> linkToImageIndex;

	/// <summary>
	/// Groups
	/// </summary>
	public ArrayList Groups 
	{
		get 
		{
			return groups;
		}
		set 
		{
			groups = value;
		}
	}

	/// <summary>
	/// Links
	/// </summary>
	public ArrayList Links 
	{
		get 
		{
			return links;
		}
		set 
		{
			links = value;
		}
	}
	#endregion

	/// <summary>
	/// Number of shapes used
	/// </summary>
	public int ShapeCount
	{
		get 
		{
			return usedShapeNumbers;
		}
		set 
		{
			usedShapeNumbers = value;
		}
	}

	/// <summary>
	/// Number of drawings used
	/// </summary>
	public int DrawingCount
	{
		get 
		{
			return usedDrawingGroupNumbers;
		}
		set 
		{
			usedDrawingGroupNumbers = value;
		}
	}

	#region OfficeArtDggContainerInfo
	/// <summary>
	/// Find an image if it already exists
	/// </summary>
	/// <returns>Index to the image, -1 if image not found</returns>
	public int FindImage(Image image)
	{
		// Passing false for isLink makes the row, sheet and column arguments unused, so zeros are
		// placeholders here.
		return FindImageIndex(image, false, 0, 0, 0);
	}	
	
	/// <summary>
	/// Find an image if it already exists
	/// </summary>
	/// <returns>Index to the image, -1 if image not found</returns>
	internal int FindImageIndex(Image image, bool isLink, int row, int sheet, int column)
	{
		// match previously stored images
		int i = -1;
		if (isLink)
		{
			int index;
			// Link lookups key on row, column and sheet joined with "|", the same order StoreImage
			// uses when it registers a link, so both places must build the key identically or a
			// stored link is never found again.
			string s = row.ToString() + "|" + column.ToString() + "|" + sheet.ToString();
			if (linkToImageIndex.TryGetValue(s, out index))
			{
				i = index;
			}
		}
		else
		{
			// Non-link images are matched by GetHashCode, not by pixel content, so two distinct
			// Image objects with equal pixels are stored twice; the loop stops at the first match,
			// returning the lowest index.
			for (int j = 0; j < images.Count && i == -1; j++)
			{
				if (((Image)(images[j])).GetHashCode() == image.GetHashCode())
					i = j;
			}
		}
		return i;
	}
	#endregion

	#region OfficeArtDggContainerMethod
	/// <summary>
	/// Writes Escher and file blocks containing DrawingGroup data
	/// </summary>
	/// <returns>The drawing group data.</returns>
	public OfficeArtDggContainer BuildDrawingContainer()
	{
		// With no drawings counted, no drawing group record is produced at all, and callers must
		// handle the null result.
		if (DrawingCount == 0) return null;
		OfficeArtDggContainer result = new OfficeArtDggContainer();

		// Escher DrawingGroup
		drawingGroup.Header = new OfficeArtRecordHeader();
		drawingGroup.Header.recInstance    = 0x0000;
		// recLen counts the record body only, so the 8-byte record header is subtracted from Size;
		// the same rule applies to every Size-8 below.
		drawingGroup.Header.recLen         = (uint)(drawingGroup.Size-8);
		drawingGroup.Header.recType        = drawingGroup.OfficeDrawingType;
		drawingGroup.Header.recVer         = 0x0;
		drawingGroup.GroupHeader = new OfficeArtFDGG();
		drawingGroup.GroupHeader.cdgSaved     = (uint)usedDrawingGroupNumbers;
		drawingGroup.GroupHeader.cspSaved     = (uint)usedShapeNumbers;
		// cidcl is one more than the number of stored cluster entries, so an empty or null list
		// still yields 1.
		drawingGroup.GroupHeader.cidcl        = (uint)( (drawingGroup.Rgidcl == null) ? 1 : drawingGroup.Rgidcl.Length + 1 );
		// spidmax starts from 1024, so with 5 shapes used it is 1029; ShapeCount must be set
		// before this method runs.
		drawingGroup.GroupHeader.spidmax      = (uint)(1024 + usedShapeNumbers);
		result.drawingGroup = drawingGroup;

		// Escher BlipStoreContainer
		if (blipStore.BlipCount != 0)
		{
			blipStore.rh                   = new OfficeArtRecordHeader();
			blipStore.rh.recInstance       = (ushort)blipStore.BlipCount;
			blipStore.rh.recLen            = (uint)(blipStore.Size-8);
			blipStore.rh.recType           = blipStore.OfficeDrawingType;
			blipStore.rh.recVer            = 0x0F;
			result.blipStore = blipStore;
		}

		// Escher DrawingPrimaryOptions
		result.drawingPrimaryOptions                 = new OfficeArtFOPT();
		result.drawingPrimaryOptions.PropertyTable   = new OfficeArtRGFOPTE();
		// These three default properties fill the table before its Size is read for recLen below,
		// so adding a property here must stay ahead of that line.
		result.drawingPrimaryOptions.PropertyTable.SetProperty(OfficeArtFOPTEOPID.F_FIT_TEXT_TO_SHAPE, 0x00080008, false);
		result.drawingPrimaryOptions.PropertyTable.SetProperty(OfficeArtFOPTEOPID.FILL_COLOR, 0x08000041, false);
		result.drawingPrimaryOptions.PropertyTable.SetProperty(OfficeArtFOPTEOPID.LINE_COLOR, 0x08000040, false);
		result.drawingPrimaryOptions.Header              = new OfficeArtRecordHeader();
		result.drawingPrimaryOptions.Header.recInstance  = 0x0003;
		result.drawingPrimaryOptions.Header.recLen       = (uint)(result.drawingPrimaryOptions.Size-8);
		result.drawingPrimaryOptions.Header.recType      = result.drawingPrimaryOptions.OfficeDrawingType;
		result.drawingPrimaryOptions.Header.recVer       = 0x3;

		// Escher split menu colors
		result.splitColors                       = new OfficeArtSplitMenuColorContainer();
		result.splitColors.rh                    = new OfficeArtRecordHeader();
		result.splitColors.rh.recInstance        = 0x0004;
		// Four colour entries of 4 bytes each make the fixed body length of 16.
		result.splitColors.rh.recLen             = 16;
		result.splitColors.rh.recType            = OfficeArtRecordType.SplitMenuColor;
		result.splitColors.rh.recVer             = 0x0;
		result.splitColors.smca                  = new MSOCR[4];
		result.splitColors.smca[0]               = new MSOCR();
		result.splitColors.smca[0].blue          = 0;
		result.splitColors.smca[0].fSchemeIndex  = true;
		result.splitColors.smca[0].green         = 0;
		result.splitColors.smca[0].red           = 0x0D;
		result.splitColors.smca[0].unused2       = 0;
		result.splitColors.smca[1]               = new MSOCR();
		result.splitColors.smca[1].blue          = 0;
		result.splitColors.smca[1].fSchemeIndex  = true;
		result.splitColors.smca[1].green         = 0;
		result.splitColors.smca[1].red           = 0x0C;
		result.splitColors.smca[1].unused2       = 0;
		result.splitColors.smca[2]               = new MSOCR();
		result.splitColors.smca[2].blue          = 0;
		result.splitColors.smca[2].fSchemeIndex  = true;
		result.splitColors.smca[2].green         = 0;
		result.splitColors.smca[2].red           = 0x17;
		result.splitColors.smca[2].unused2       = 0;
		result.splitColors.smca[3]               = new MSOCR();
		result.splitColors.smca[3].blue          = 0;
		result.splitColors.smca[3].fSchemeIndex  = false;
		result.splitColors.smca[3].green         = 0;
		result.splitColors.smca[3].red           = 0xF7;
		result.splitColors.smca[3].unused2       = 1;
		
		// common header (fshape bit 0 value is 1)
		result.Header = new OfficeArtRecordHeader();
		result.Header.recInstance          = 0x0000;
		result.Header.recType              = result.OfficeDrawingType;
		result.Header.recVer               = 0x0F;
		result.Header.recLen               = (uint)(result.Size-8);

		return result;
	}
	#endregion		

	#region OfficeArtIDCL_Method
	/// <summary>
	/// Adds mapping for spids and shapes
	/// </summary>
	public void AddIdclEntry(int dgid, int cspidCur)
	{
		// Each entry pairs a drawing id with its current shape id count; entries change
		// drawingGroup.Rgidcl, which feeds cidcl when the container is built.
		OfficeArtIDCL idcl = new OfficeArtIDCL();
		idcl.dgid = (uint)dgid;
		idcl.cspidCur = (uint)cspidCur;
		drawingGroup.AddIdcl(idcl);
	}
	#endregion

	#region OfficeArtBStoreContainerMethods
	/// <summary>
	/// Adds Escher and file blocks containing blip info.
	/// </summary>
	/// <param name="data">The image.</param>
	public void AddImage(Image data, int imageWriterIndex, System.Collections.Generic.Dictionary<Image, ExcelShape> shapeMap)
	{
		// The image's shape in the map, when it is an image cell's, links the picture to its cell.
		ExcelShape shape;
		List<RenderedChartImage> links = new List<RenderedChartImage>();
		if (shapeMap != null && shapeMap.TryGetValue(data, out shape))
			links.Add(new RenderedChartImage { IsLink = shape.ConvertedFromImageCellType, Row = shape.ImageCellTypeRow, Column = shape.ImageCellTypeColumn, Sheet = shape.ImageCellTypeSheetIndex });
		StoreImage(data, imageWriterIndex, links);
	}


	internal void StoreImage(Image data, int imageWriterIndex, System.Collections.Generic.List<RenderedChartImage> renderedChartObjects)
	{
		using (MemoryStream ms = new MemoryStream())
		{

			try
			{
				// Only JPEG and TIFF keep their own encoding; every other format, including BMP
				// and GIF, is re-encoded as PNG, which must match the branch choice in
				// getBstoreContainer.
				if (data.RawFormat.Equals(ImageFormat.Jpeg) || data.RawFormat.Equals(ImageFormat.Tiff))
				{
					data.Save(ms, data.RawFormat);
				}
				else
				{
					data.Save(ms, ImageFormat.Png);
				}
			}
			catch
			{
				// If the image cannot be encoded it is skipped silently: nothing is added to
				// images or the blip store, so indexes of later images shift down by one.
				return;
			}
			images.Add(data);

			for (int i = 0; i < renderedChartObjects.Count; i++)
			{

				RenderedChartImage chart = renderedChartObjects[i];
				// The index is that of the image just added, so every link in the list points at
				// this one picture.
				int index = images.Count - 1;
				if (chart.IsLink)
				{

					string s = chart.Row.ToString() + "|" + chart.Column.ToString() + "|" + chart.Sheet.ToString();
					// The first image registered for a cell position wins; later images for the
					// same key are stored but not linked.
					if (!linkToImageIndex.ContainsKey(s)) linkToImageIndex.Add(s, index);
				}
			}

			byte[] img = ms.ToArray();

			OfficeArtFBSE entry = new OfficeArtFBSE();
			// The blip store entry is added before its blip data, and both are appended as a pair
			// per picture, so the store stays in entry/data order.
			IOfficeDrawingStructure content = getBstoreContainer(data, img, entry, imageWriterIndex);
			this.blipStore.AddFileBlock(entry);
			this.blipStore.AddFileBlock(content);
		}
	}

	/// <summary>
	/// Creates a blip out of the image data and fills the blip store entry.
	/// </summary>
	/// <param name="data">The image.</param>
	/// <param name="img">The image data.</param>
	/// <param name="content">The blip store entry describing the image.</param>
	/// <param name="cRef">The reference count.</param>
	/// <returns>The image data in a blip record</returns>
	IOfficeDrawingStructure getBstoreContainer(Image data, byte[] img, OfficeArtFBSE content, int cRef)
	{
		IOfficeDrawingStructure result = null;

		if (data.RawFormat.Equals(ImageFormat.Jpeg))
		{
			result = new FarPoint.Excel.OfficeArtBlipJPEG();
			jpeg(img, content, (OfficeArtBlipJPEG)result, cRef);
		}
		else if (data.RawFormat.Equals(ImageFormat.Tiff))
		{
			result = new FarPoint.Excel.OfficeArtBlipTIFF();
			tiff(img, content, (OfficeArtBlipTIFF)result, cRef);
		}
		else 
		{
			result = new FarPoint.Excel.OfficeArtBlipPNG();
			png(img, content, (OfficeArtBlipPNG)result, cRef);
		}
	
		return result;
	}


	/// <summary>
	/// OfficeArtBlipFormat has a JPEG, inline image as associated drawing data
	/// </summary>
	private void jpeg(byte[] img, OfficeArtFBSE content, OfficeArtBlipJPEG blip, int cRef)
	{
		content.rh = new OfficeArtRecordHeader();
		content.rh.recInstance    = 0x0005;
		// The entry body is 36 bytes of fixed fields plus the blip record: its 8-byte header, 17
		// bytes of id and tag, and the picture bytes; a 1000-byte JPEG gives 36 + 1000 + 17 + 8 =
		// 1061.
		content.rh.recLen         = (uint)(36 + img.Length + 17 + 8); // 8 = length of escher header
		content.rh.recType        = OfficeArtRecordType.BlipStoreEntry;
		content.rh.recVer         = 0x2;
		content.btWin32           = MSOBLIPTYPE.msoblipJPEG;
		content.btMacOS           = MSOBLIPTYPE.msoblipJPEG;
		// The id is left as sixteen zero bytes for every picture, so the id does not tell pictures
		// apart.
		content.rgbUid            = new byte [16];
		content.tag               = 0xFF;
		// size is the whole blip record including its header, for the same 1000-byte JPEG 1000 +
		// 17 + 8 = 1025.
		content.size              = (uint)(img.Length + 17 + 8);
		content.cRef              = (uint)cRef;
		content.foDelay           = 0;
		content.nameData          = new byte[0];

		blip.RecordHeader              = new OfficeArtRecordHeader();
		blip.RecordHeader.recInstance  = 0x46A;
		// The blip body is a 16-byte id, a 1-byte tag and the picture bytes, so it is 8 bytes
		// shorter than the size in the entry above.
		blip.RecordHeader.recLen       = (uint)(16 + 1 + img.Length);
		blip.RecordHeader.recType      = OfficeArtRecordType.BlipJPEG;
		blip.RecordHeader.recVer       = 0x0;
		blip.rgbUid1         = new byte[16];
		blip.tag             = 0xFF;
		blip.BLIPFileData    = img; //Will be the actual data

	}

	/// <summary>
	/// OfficeArtBlipFormat has a PNG, inline image as associated drawing data
	/// </summary>
	void png(byte[] img, OfficeArtFBSE content, OfficeArtBlipPNG blip, int cRef)
	{
		content.rh = new OfficeArtRecordHeader();
		content.rh.recInstance    = 0x0006;
		// Same length arithmetic as the JPEG entry; only the instance and blip type differ.
		content.rh.recLen         = (uint)(36 + img.Length + 17 + 8); // 8 = length of escher header
		content.rh.recType        = OfficeArtRecordType.BlipStoreEntry;
		content.rh.recVer         = 0x2;
		content.btWin32           = MSOBLIPTYPE.msoblipPNG;
		content.btMacOS           = MSOBLIPTYPE.msoblipPNG;
		content.rgbUid            = new byte [16];
		content.tag               = 0xFF;
		content.size              = (uint)(img.Length + 17 + 8);
		content.cRef              = (uint)cRef;
		content.foDelay           = 0;
		content.nameData          = new byte[0];

		blip.RecordHeader              = new OfficeArtRecordHeader();
		blip.RecordHeader.recInstance  = 0x6E0;
		// Same 16-byte id plus 1-byte tag layout as the JPEG blip.
		blip.RecordHeader.recLen       = (uint)(16 + 1 + img.Length);
		blip.RecordHeader.recType      = OfficeArtRecordType.BlipPNG;
		blip.RecordHeader.recVer       = 0x0;
		blip.rgbUid1         = new byte[16];
		blip.tag             = 0xFF;
		blip.BLIPFileData    = img; //Will be the actual data

	}
	/// <summary>
	///  Info about a CMYK JPEG image.
	/// </summary>
	private void cmyk(byte[] img, OfficeArtFBSE content, OfficeArtBlipCMYKJPEG blip, int cRef)
	{
		content.rh = new OfficeArtRecordHeader();
		content.rh.recInstance    = 2;
		// Lengths follow the JPEG layout, though this blip record sets no tag.
		content.rh.recLen         = (uint)(36 + img.Length + 17 + 8); // 8 = length of escher header
		content.rh.recType        = OfficeArtRecordType.BlipStoreEntry;
		content.rh.recVer         = 0x2;
		content.btWin32           = MSOBLIPTYPE.msoblipCMYKJPEG;
		content.btMacOS           = MSOBLIPTYPE.msoblipCMYKJPEG;
		content.rgbUid            = new byte [16];
		content.tag               = 0xFF;
		content.size              = (uint)(img.Length + 17 + 8);
		content.cRef              = (uint)cRef;
		content.foDelay           = 0;
		content.nameData          = new byte[0];

		blip.RecordHeader              = new OfficeArtRecordHeader();
		blip.RecordHeader.recInstance  = 0x6E2;
		blip.RecordHeader.recLen       = (uint)(16 + 1 + img.Length);
		blip.RecordHeader.recType      = OfficeArtRecordType.BlipCMYKJPEG;
		blip.RecordHeader.recVer       = 0x0;
		blip.rgbUid1         = new byte[16];
		blip.BLIPFileData    = img; //Will be the actual data
	}

	/// <summary>
	/// OfficeArtBlipFormat has an embedded EMF image as associated drawing data
	/// </summary>
	private void emf(byte[] img, OfficeArtFBSE content, OfficeArtBlipEMF blip, int cRef)
	{
		content.rh = new OfficeArtRecordHeader();
		content.rh.recInstance    = 0x0002;
		content.rh.recLen         = (uint)(36 + img.Length + 17 + 8); // 8 = length of escher header
		content.rh.recType        = OfficeArtRecordType.BlipStoreEntry;
		content.rh.recVer         = 0x2;
		content.btWin32           = MSOBLIPTYPE.msoblipEMF;
		content.btMacOS           = MSOBLIPTYPE.msoblipEMF;
		content.rgbUid            = new byte [16];
		content.tag               = 0xFF;
		content.size              = (uint)(img.Length + 17 + 8);
		content.cRef              = (uint)cRef;
		content.foDelay           = 0;
		content.nameData          = new byte[0];

		blip.RecordHeader              = new OfficeArtRecordHeader();
		blip.RecordHeader.recInstance  = 0x03D4;
		// Metafile blips carry a 34-byte metafile header after the 16-byte id instead of a 1-byte
		// tag, so their length differs from the bitmap formats while the entry above keeps the
		// bitmap arithmetic.
		blip.RecordHeader.recLen       = (uint)(img.Length + 34 + 16); //+metafileheader
		blip.RecordHeader.recType      = OfficeArtRecordType.BlipEMF;
		blip.RecordHeader.recVer       = 0x0;
		blip.rgbUid1         = new byte[16];
		blip.BLIPFileData    = img; //Will be the actual data
	}

	/// <summary>
	/// OfficeArtBlipFormat has an inline TIFF image as associated drawing data
	/// </summary>
	private void tiff(byte[] img, OfficeArtFBSE content, OfficeArtBlipTIFF blip, int cRef)
	{
		content.rh = new OfficeArtRecordHeader();
		content.rh.recInstance    = 0x0011;
		content.rh.recLen         = (uint)(36 + img.Length + 17 + 8); // 8 = length of escher header
		content.rh.recType        = OfficeArtRecordType.BlipStoreEntry;
		content.rh.recVer         = 0x2;
		content.btWin32           = MSOBLIPTYPE.msoblipTIFF;
		content.btMacOS           = MSOBLIPTYPE.msoblipTIFF;
		content.rgbUid            = new byte [16];
		content.tag               = 0xFF;
		content.size              = (uint)(img.Length + 17 + 8);
		content.cRef              = (uint)cRef;
		content.foDelay           = 0;
		content.nameData          = new byte[0];

		blip.Header              = new OfficeArtRecordHeader();
		blip.Header.recInstance  = 0x6E4;
		// Same 16-byte id plus 1-byte tag layout as the other bitmap blips.
		blip.Header.recLen       = (uint)(16 + 1 + img.Length);
		blip.Header.recType      = OfficeArtRecordType.BlipTIFF;
		blip.Header.recVer       = 0x0;
		blip.Tag             = 0xFF;
		blip.rgbUid1         = new byte[16];
		blip.BLIPFileData    = img; //Will be the actual data
	}


	/// <summary>
	/// OfficeArtBlipFormat has a WMF as associated drawing data
	/// </summary>
	private void wmf(byte[] img, OfficeArtFBSE content, OfficeArtBlipWMF blip, int cRef)
	{
		content.rh = new OfficeArtRecordHeader();
		content.rh.recInstance    = 0x0003;
		content.rh.recLen         = (uint)(36 + img.Length + 17 + 8); // 8 = length of escher header
		content.rh.recType        = OfficeArtRecordType.BlipStoreEntry;
		content.rh.recVer         = 0x2;
		content.btWin32           = MSOBLIPTYPE.msoblipWMF;
		content.btMacOS           = MSOBLIPTYPE.msoblipWMF;
		content.rgbUid            = new byte [16];
		content.tag               = 0xFF;
		content.size              = (uint)(img.Length + 17 + 8);
		content.cRef              = (uint)cRef;
		content.foDelay           = 0;
		content.nameData          = new byte[0];

		blip.RecordHeader              = new OfficeArtRecordHeader();
		blip.RecordHeader.recInstance  = 0x216;
		// Same 16-byte id plus 34-byte metafile header layout as the EMF blip.
		blip.RecordHeader.recLen       = (uint)(img.Length + 34 + 16); //+metafileheader
		blip.RecordHeader.recType      = OfficeArtRecordType.BlipWMF;
		blip.RecordHeader.recVer       = 0x0;
		blip.rgbUid1         = new byte[16];
		blip.BLIPFileData    = img; //Will be the actual data

	}
	#endregion
}
