/*
 * Turns an array of shapes into one sheet's drawing records: a drawing container with a patriarch
 * group and one shape container per shape, plus per-shape object and text-object records.
 * SetShapes must run before BuildDrawingContainer. BuildDrawingContainer first looks up each
 * image's picture index through the shared DrawingGroupBuilder, then builds the shape containers
 * and wraps them, then appends OBJ records to one caller list and TXO, text and run records to the
 * other. A product check switches the anchor fields and adds some fill and line properties. Text
 * runs pick a font index by matching against the drawing group's font and color lists.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using FarPoint.Excel;

internal class ShapeDrawingBuilder
{
	/// <summary>
	/// Set by SetShapes and read by BuildDrawingContainer, HasTextbox-driven loops and, in places,
	/// directly by CreateShapeContainers, so it must be the same array that is passed there.
	/// </summary>
	private ExcelShape[] _shapes;
	/// <summary>
	/// Shared builder that supplies picture indexes for images and the parallel font and color
	/// lists used by CreateTxoRuns.
	/// </summary>
	private DrawingGroupBuilder _drawingGroup;

	public ShapeDrawingBuilder(DrawingGroupBuilder asheet)
	{
		_drawingGroup = asheet;
	}

	public void SetShapes(ExcelShape[] shapes)
	{
		_shapes = shapes;
	}

	/// <summary>
	/// num is passed on as the drawing id. Records are appended in shape order: one OBJ per shape,
	/// and for each shape with a text box a TXO, then, when its text is non-empty, a text record
	/// and a runs record. For example, a text box "Hi" adds three records to txoRecordList, while
	/// an empty text box adds only the TXO.
	/// </summary>
	public OfficeArtDgContainer BuildDrawingContainer(int num, List<IBiff8Structure> recordList, List<IBiff8Structure> txoRecordList, ISupportedProduct product)
	{
		if (null == recordList || null == txoRecordList)
		{
			throw new ArgumentNullException(PriraLioResource.resourceManager.GetString("PriraLio.NullObjRecordListOrTxoRecordList"));
		}
		// With no shapes, null is returned after the argument check, and neither list is changed.
		if (_shapes == null || _shapes.Length == 0)
		{
			return null;
		}
		for (int i = 0; i < _shapes.Length; i++)
		{
			ExcelShape shape = _shapes[i];
			if (shape.Image != null)
			{
				// Adding one turns a found index of 0 into 1. Shapes without an image keep their
				// existing BlipId, and CreateShapeContainers reads -1 there as "no picture".
				shape.BlipId = _drawingGroup.FindImageIndex(shape.Image, shape.ConvertedFromImageCellType, shape.ImageCellTypeRow, shape.ImageCellTypeSheetIndex, shape.ImageCellTypeColumn) + 1;
			}
		}
		List<OfficeArtSpContainer> list = CreateShapeContainers(_shapes, product);
		// CreateShapeContainers returns null only for a null array, which the check above has
		// already ruled out.
		if (null == list)
		{
			return null;
		}
		// The container is finished before any OBJ or TXO record is made; those records do not
		// feed back into it.
		OfficeArtDgContainer result = CreateDrawingContainer(num, list);
		for (int j = 0; j < _shapes.Length; j++)
		{
			recordList.Add(CreateObjRecord(_shapes[j]));
			if (HasTextbox(_shapes[j]))
			{
				txoRecordList.Add(CreateTxoRecord(_shapes[j]));
				if (!string.IsNullOrEmpty(_shapes[j].Text))
				{
					txoRecordList.Add(CreateTxoText(_shapes[j]));
					txoRecordList.Add(CreateTxoRuns(_shapes[j]));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// uheDgId 0 gives recInstance 1. csp counts the shapes plus the patriarch, and spidCur is 1024
	/// plus the shape count. For example, 3 shapes give csp 4 and spidCur 1027, with the patriarch
	/// using 1024 from CreateGroupShapeContainer.
	/// </summary>
	public static OfficeArtDgContainer CreateDrawingContainer(int uheDgId, List<OfficeArtSpContainer> shapeContainerList)
	{
		if (null == shapeContainerList)
		{
			throw new ArgumentNullException(PriraLioResource.resourceManager.GetString("PriraLio.NullShapeContainerRecord"));
		}
		OfficeArtDgContainer officeArtDgContainer = new OfficeArtDgContainer();
		OfficeArtFDG officeArtFDG = new OfficeArtFDG();
		officeArtFDG.rh = new OfficeArtRecordHeader();
		officeArtFDG.rh.recInstance = (ushort)(uheDgId + 1);
		officeArtFDG.rh.recLen = 8u;
		officeArtFDG.rh.recType = officeArtFDG.OfficeDrawingType;
		officeArtFDG.rh.recVer = 0;
		officeArtFDG.csp = (uint)(shapeContainerList.Count + 1);
		officeArtFDG.spidCur = (uint)(1024 + shapeContainerList.Count);
		officeArtDgContainer.drawingData = officeArtFDG;
		OfficeArtSpgrContainer officeArtSpgrContainer = new OfficeArtSpgrContainer();
		// The patriarch group shape is added first, and the shape containers follow in list order.
		officeArtSpgrContainer.AddFileBlock(CreateGroupShapeContainer());
		officeArtDgContainer.groupShape = officeArtSpgrContainer;
		for (int i = 0; i < shapeContainerList.Count; i++)
		{
			officeArtSpgrContainer.AddFileBlock(shapeContainerList[i]);
		}
		// Headers are filled only after every block is added, because recLen is the finished Size
		// minus the 8-byte header. The outer container comes last, since its size includes the
		// completed group container.
		officeArtSpgrContainer.rh = new OfficeArtRecordHeader();
		officeArtSpgrContainer.rh.recInstance = 0;
		officeArtSpgrContainer.rh.recLen = (uint)(officeArtSpgrContainer.Size - 8);
		officeArtSpgrContainer.rh.recType = officeArtSpgrContainer.OfficeDrawingType;
		officeArtSpgrContainer.rh.recVer = 15;
		officeArtDgContainer.rh = new OfficeArtRecordHeader();
		officeArtDgContainer.rh.recInstance = 0;
		officeArtDgContainer.rh.recLen = (uint)(officeArtDgContainer.Size - 8);
		officeArtDgContainer.rh.recType = officeArtDgContainer.OfficeDrawingType;
		officeArtDgContainer.rh.recVer = 15;
		return officeArtDgContainer;
	}

	/// <summary>
	/// Each shape becomes an FSP (type, id, flips, anchor flag), a property table, a sheet anchor,
	/// empty client data and, when HasTextbox holds, a client text box. Headers are set after their
	/// contents so sizes are final.
	/// </summary>
	private List<OfficeArtSpContainer> CreateShapeContainers(ExcelShape[] shapes, ISupportedProduct product)
	{
		if (shapes == null)
		{
			return null;
		}
		// True only for a non-null product that is SpreadWin. It enables the extra transparency
		// and no-fill or no-line handling below.
		bool flag = null != product && SupportedProduct.SpreadWin == product.Product;
		List<OfficeArtSpContainer> list = new List<OfficeArtSpContainer>();
		for (int i = 0; i < shapes.Length; i++)
		{
			OfficeArtSpContainer officeArtSpContainer = new OfficeArtSpContainer();
			OfficeArtFSP officeArtFSP = new OfficeArtFSP();
			officeArtFSP.rh = new OfficeArtRecordHeader();
			// The header's instance field carries the shape type, which is also stored in
			// ShapeType.
			officeArtFSP.rh.recInstance = (ushort)shapes[i].Type;
			officeArtFSP.rh.recLen = 8u;
			officeArtFSP.rh.recType = officeArtFSP.OfficeDrawingType;
			officeArtFSP.rh.recVer = 2;
			officeArtFSP.ShapeType = shapes[i].Type;
			officeArtFSP.spid = (uint)shapes[i].Id;
			officeArtFSP.fBackground = false;
			officeArtFSP.fChild = false;
			officeArtFSP.fConnector = false;
			officeArtFSP.fDeleted = false;
			officeArtFSP.fFlipH = shapes[i].FlippedHorizontal;
			officeArtFSP.fFlipV = shapes[i].FlippedVertical;
			officeArtFSP.fGroup = false;
			officeArtFSP.fHaveAnchor = true;
			officeArtFSP.fHaveMaster = false;
			officeArtFSP.fHaveSpt = true;
			officeArtFSP.fOleShape = false;
			officeArtFSP.fPatriarch = false;
			officeArtSpContainer.shapeProp = officeArtFSP;
			// Most properties below are written only when the shape's value differs from a fixed
			// default that is checked inline. For example, a LineWidthEMU of 9525 or a shadow
			// offset of 25400 is left out.
			OfficeArtRGFOPTE officeArtRGFOPTE = new OfficeArtRGFOPTE();
			if (shapes[i].RotateAngle != 0)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.ROTATE_ANGLE, shapes[i].RotateAngle);
			}
			// This property is written for every shape, with a fixed value.
			officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.F_FIT_TEXT_TO_SHAPE, 524296);
			if (ShapeType.TEXT_PLAIN_TEXT == shapes[i].Type && string.Empty != shapes[i].GeoText)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.G_TEXT_UNICODE, shapes[i].GeoText);
			}
			// For plain-text shapes, the size is written only when it differs from 2359296.
			if (ShapeType.TEXT_PLAIN_TEXT == shapes[i].Type && 2359296 != shapes[i].GeoTextSize)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.G_TEXT_SIZE, shapes[i].GeoTextSize);
			}
			if (ShapeType.TEXT_PLAIN_TEXT == shapes[i].Type && string.Empty != shapes[i].GeoTextFont)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.G_TEXT_FONT, shapes[i].GeoTextFont);
			}
			if (ShapeType.TEXT_PLAIN_TEXT == shapes[i].Type && string.Empty != shapes[i].GeoTextFont)
			{
				// Bold and italic together choose the bold-italic value; otherwise bold or italic
				// alone; otherwise regular. It is written under the same condition as the font
				// name.
				int num = ExcelShape.G_FONT_REGULAR;
				if (shapes[i].GeoTextFBold && shapes[i].GeoTextFItalic)
				{
					num = ExcelShape.G_FONT_BOLD_ITALIC;
				}
				else if (shapes[i].GeoTextFBold)
				{
					num = ExcelShape.G_FONT_BOLD;
				}
				else if (shapes[i].GeoTextFItalic)
				{
					num = ExcelShape.G_FONT_ITALIC;
				}
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.G_TEXT_F_STRIKE_THROUGH, num);
			}
			// The path, vertices and segment info are each written only when both GPoints and
			// GraphicsSegmentInfo are non-null, so all three appear together or not at all.
			if (_shapes[i].GPoints != null && _shapes[i].GraphicsSegmentInfo != null)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.SHAPE_PATH, (int)_shapes[i].Path);
			}
			if (_shapes[i].GPoints != null && _shapes[i].GraphicsSegmentInfo != null)
			{
				MemoryStream memoryStream = new MemoryStream();
				BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
				// Array layout is the element count written twice, then the element size 8, then
				// each point's X followed by Y. Counts are cast to ushort, so more than 65535
				// entries would wrap.
				binaryWriter.Write((ushort)_shapes[i].GPoints.Length);
				binaryWriter.Write((ushort)_shapes[i].GPoints.Length);
				binaryWriter.Write((ushort)8);
				for (int j = 0; j < _shapes[i].GPoints.Length; j++)
				{
					binaryWriter.Write(_shapes[i].GPoints[j].X);
					binaryWriter.Write(_shapes[i].GPoints[j].Y);
				}
				// The bytes are copied out before the writer and stream are closed.
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.P_VERTICES, memoryStream.ToArray());
				binaryWriter.Close();
				memoryStream.Close();
			}
			if (_shapes[i].GPoints != null && _shapes[i].GraphicsSegmentInfo != null)
			{
				MemoryStream memoryStream2 = new MemoryStream();
				BinaryWriter binaryWriter2 = new BinaryWriter(memoryStream2);
				// Same array layout as the vertices, with element size 2; each segment entry
				// writes its own bytes.
				binaryWriter2.Write((ushort)_shapes[i].GraphicsSegmentInfo.Length);
				binaryWriter2.Write((ushort)_shapes[i].GraphicsSegmentInfo.Length);
				binaryWriter2.Write((ushort)2);
				for (int k = 0; k < _shapes[i].GraphicsSegmentInfo.Length; k++)
				{
					_shapes[i].GraphicsSegmentInfo[k].Write(binaryWriter2);
				}
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.P_SEGMENT_INFO, memoryStream2.ToArray());
				binaryWriter2.Close();
				memoryStream2.Close();
			}
			if (ShapeType.NOTCHED_CIRCULAR_ARROW == shapes[i].Type)
			{
				List<byte> list2 = new List<byte>();
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.P_ADJUSTHANDLES, list2.ToArray());
			}
			// The fill type is written for every shape.
			officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TYPE, (int)shapes[i].FillType);
			// Fill color applies only to shapes without a picture (BlipId -1) or to picture
			// shapes. On the flagged product an empty color writes the no-fill value instead;
			// otherwise the color is written only when its ARGB differs from DEFAULT_FILL_COLOR.
			if (-1 == shapes[i].BlipId || shapes[i] is ExcelPictShape)
			{
				Color color = shapes[i].FillColorSource.GetColor();
				if (flag && color.IsEmpty)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.F_NO_FILL_HIT_TEST, 1048576);
				}
				else if (ColorDefaults.ArgbOf(ExcelShape.DEFAULT_FILL_COLOR) != ColorDefaults.ArgbOf(color))
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_COLOR, shapes[i].FillColorSource.ToRgb());
				}
			}
			// The first matching case wins. A flagged transparent fill with no image gives opacity
			// 0. Otherwise, a flagged shape whose FillBackOpacity is 0 gives 1. Otherwise,
			// FillOpacity is written when it is not 65535.
			if (flag && shapes[i].FillColorSource.GetColor() == Color.Transparent && null == shapes[i].Image)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_OPACITY, 0);
			}
			else if (flag && 0 == _shapes[i].FillBackOpacity)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_OPACITY, 1);
			}
			else if (65535 != shapes[i].FillOpacity)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_OPACITY, shapes[i].FillOpacity);
			}
			if (-1 == shapes[i].BlipId || shapes[i] is ExcelPictShape)
			{
				if (ColorDefaults.ArgbOf(ExcelShape.DEFAULT_FILL_BACK_COLOR) != ColorDefaults.ArgbOf(shapes[i].FillBackColorSource.GetColor()))
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_BACK_COLOR, shapes[i].FillBackColorSource.ToRgb());
				}
			}
			if (65535 != shapes[i].FillBackOpacity)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_BACK_OPACITY, shapes[i].FillBackOpacity);
			}
			// Any shape with a picture gets a blip reference: picture shapes use PIC_BLIP_ID,
			// others BLIP_ID.
			if (-1 != shapes[i].BlipId)
			{
				if (shapes[i] is ExcelPictShape)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.PIC_BLIP_ID, shapes[i].BlipId, true);
				}
				else
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.BLIP_ID, shapes[i].BlipId, true);
				}
			}
			if (-1 == shapes[i].BlipId || shapes[i] is ExcelPictShape)
			{
				if (shapes[i].FillAngle != 0)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_ANGLE, shapes[i].FillAngle);
				}
			}
			if (-1 == shapes[i].BlipId || shapes[i] is ExcelPictShape)
			{
				if (shapes[i].FillFocus != 0)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_FOCUS, shapes[i].FillFocus);
				}
				// A shade-shape fill first sets all four FILL_TO values to 32768. The checks that
				// follow set any non-zero FillTo values from the shape after these.
				if (MsoFillType.MSO_FILL_SHADE_SHAPE == shapes[i].FillType)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_LEFT, 32768);
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_TOP, 32768);
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_RIGHT, 32768);
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_BOTTOM, 32768);
				}
			}
			if (shapes[i].FillToLeft != 0)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_LEFT, shapes[i].FillToLeft);
			}
			if (shapes[i].FillToTop != 0)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_TOP, shapes[i].FillToTop);
			}
			if (shapes[i].FillToRight != 0)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_RIGHT, shapes[i].FillToRight);
			}
			if (shapes[i].FillToBottom != 0)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FILL_TO_BOTTOM, shapes[i].FillToBottom);
			}
			// The fill is marked as not filled when the flagged product has an empty or
			// transparent fill and no image, or when the fill equals ColorDefaults.NoColor. Pictures
			// that do not meet this get the other flag value.
			if ((flag && ((null == _shapes[i].Image || shapes[i] is ExcelPictShape) && (_shapes[i].FillColorSource.GetColor().IsEmpty || _shapes[i].FillColorSource.GetColor() == Color.Transparent))) || ((null == _shapes[i].Image || shapes[i] is ExcelPictShape) && ColorDefaults.ArgbOf(_shapes[i].FillColorSource.GetColor()) == ColorDefaults.ArgbOf(ColorDefaults.NoColor)))
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.F_NO_FILL_HIT_TEST, 1048576);
			}
			else if (shapes[i] is ExcelPictShape)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.F_NO_FILL_HIT_TEST, 1048592);
			}
			if (ColorDefaults.ArgbOf(ExcelShape.DEFAULT_LINE_COLOR) != ColorDefaults.ArgbOf(shapes[i].LineColorSource.GetColor()))
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.LINE_COLOR, shapes[i].LineColorSource.ToRgb());
			}
			// The line color is read once and reused for the opacity test and the no-line test
			// below.
			Color color2 = shapes[i].LineColorSource.GetColor();
			if (flag && Color.Transparent == color2)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.LINEOPACITY, 0);
			}
			if (9525 != shapes[i].LineWidthEMU)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.LINE_WIDTH, shapes[i].LineWidthEMU);
			}
			if (0 != shapes[i].LineDashValue)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.LINE_DASHING, (int)shapes[i].LineDashValue);
			}
			if (0 != shapes[i].StartCapValue)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.LINE_START_ARROW_HEAD, (int)shapes[i].StartCapValue);
			}
			if (0 != shapes[i].EndCapValue)
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.LINE_END_ARROW_HEAD, (int)shapes[i].EndCapValue);
			}
			// The line is suppressed when the width is 0, when the color matches ColorDefaults.NoColor,
			// or, for the flagged product, when the color is empty or fully transparent.
			if ((flag && (_shapes[i].LineColorSource.GetColor().IsEmpty || Color.Transparent == color2 || 0 == color2.A)) || 0 == shapes[i].LineWidthEMU || ColorDefaults.ArgbOf(_shapes[i].LineColorSource.GetColor()) == ColorDefaults.ArgbOf(ColorDefaults.NoColor) || 0 == shapes[i].LineWidthEMU)
			{
				// One of the two values is always written, so every shape carries this line
				// property.
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.F_NO_LINE_DRAW_DASH, 524288);
			}
			else
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.F_NO_LINE_DRAW_DASH, 524296);
			}
			if (!string.IsNullOrEmpty(_shapes[i].Name))
			{
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.NAME, _shapes[i].Name);
			}
			// A note is hidden when either Visibility or Show is false.
			if (_shapes[i] is ExcelNoteShape)
			{
				if (!((ExcelNoteShape)(object)_shapes[i]).Visibility || !((ExcelNoteShape)(object)_shapes[i]).Show)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.FHIDDEN, 131074);
				}
			}
			// Shadow properties are written only when ShadowOn is set. In that case
			// F_SHADOW_OBSCURED is always written, while the type, color, opacity and offsets are
			// written only when they are not at their defaults.
			if (shapes[i].ShadowOn)
			{
				if (0 != shapes[i].ShadowType)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.SHADOW_TYPE, (int)shapes[i].ShadowType);
				}
				if (ColorDefaults.ArgbOf(ExcelShape.DEFAULT_SHADOW_COLOR) != ColorDefaults.ArgbOf(shapes[i].ShadowColorSource.GetColor()))
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.SHADOW_COLOR, shapes[i].ShadowColorSource.ToRgb());
				}
				if (65535 != shapes[i].ShadowOpacity)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.SHADOW_OPACITY, shapes[i].ShadowOpacity);
				}
				if (25400 != shapes[i].ShadowOffSetX)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.SHADOW_OFFSET_X, shapes[i].ShadowOffSetX);
				}
				if (25400 != shapes[i].ShadowOffSetY)
				{
					officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.SHADOW_OFFSET_Y, shapes[i].ShadowOffSetY);
				}
				officeArtRGFOPTE.SetProperty(OfficeArtFOPTEOPID.F_SHADOW_OBSCURED, ExcelShape.SHADOW_ON);
			}
			officeArtSpContainer.shapePrimaryOptions = new OfficeArtFOPT();
			officeArtSpContainer.shapePrimaryOptions.PropertyTable = officeArtRGFOPTE;
			officeArtSpContainer.shapePrimaryOptions.Header = new OfficeArtRecordHeader();
			// The instance holds the number of property entries, or 0 when the table has none.
			// recLen is taken after the table is attached because Size includes it.
			officeArtSpContainer.shapePrimaryOptions.Header.recInstance = (ushort)((officeArtRGFOPTE.rgfopte == null) ? 0 : officeArtRGFOPTE.rgfopte.Length);
			officeArtSpContainer.shapePrimaryOptions.Header.recLen = (uint)(officeArtSpContainer.shapePrimaryOptions.Size - 8);
			officeArtSpContainer.shapePrimaryOptions.Header.recType = officeArtSpContainer.shapePrimaryOptions.OfficeDrawingType;
			officeArtSpContainer.shapePrimaryOptions.Header.recVer = 3;
			OfficeArtClientAnchorSheet officeArtClientAnchorSheet = new OfficeArtClientAnchorSheet();
			officeArtClientAnchorSheet.rh = new OfficeArtRecordHeader();
			officeArtClientAnchorSheet.rh.recInstance = 0;
			officeArtClientAnchorSheet.rh.recLen = (uint)(officeArtClientAnchorSheet.Size - 8);
			officeArtClientAnchorSheet.rh.recType = officeArtClientAnchorSheet.OfficeDrawingType;
			officeArtClientAnchorSheet.rh.recVer = 0;
			bool flag2 = null != product && SupportedProduct.SpreadWin == product.Product;
			// The flagged product fills the _New position fields and their offsets. Other products
			// fill only the plain Left, Right, Top and Bottom fields.
			if (flag2)
			{
				officeArtClientAnchorSheet.Left_New = shapes[i].Left_New;
				officeArtClientAnchorSheet.LeftOffset = shapes[i].LeftOffset;
			}
			else
			{
				officeArtClientAnchorSheet.Left = shapes[i].Left;
			}
			if (flag2)
			{
				officeArtClientAnchorSheet.RightOffSet = shapes[i].RightOffset;
				officeArtClientAnchorSheet.Right_New = shapes[i].Right_New;
			}
			else
			{
				officeArtClientAnchorSheet.Right = shapes[i].Right;
			}
			if (flag2)
			{
				officeArtClientAnchorSheet.TopOffset = shapes[i].TopOffset;
				officeArtClientAnchorSheet.Top_New = shapes[i].Top_New;
			}
			else
			{
				officeArtClientAnchorSheet.Top = shapes[i].Top;
			}
			if (flag2)
			{
				officeArtClientAnchorSheet.BottomOffset = shapes[i].BottomOffset;
				officeArtClientAnchorSheet.Bottom_New = shapes[i].Bottom_New;
			}
			else
			{
				officeArtClientAnchorSheet.Bottom = shapes[i].Bottom;
			}
			officeArtClientAnchorSheet.Anchor = shapes[i].Anchor;
			officeArtSpContainer.ClientAnchorType = ClientAnchorType.Sheet;
			officeArtSpContainer.clientAnchor = officeArtClientAnchorSheet;
			// Client data is an empty record with recLen 0.
			OfficeArtClientData officeArtClientData = new OfficeArtClientData();
			officeArtClientData.rh = new OfficeArtRecordHeader();
			officeArtClientData.rh.recInstance = 0;
			officeArtClientData.rh.recLen = 0u;
			officeArtClientData.rh.recType = officeArtClientData.OfficeDrawingType;
			officeArtClientData.rh.recVer = 0;
			officeArtSpContainer.clientData = officeArtClientData;
			// This uses the same HasTextbox test that BuildDrawingContainer uses to emit TXO
			// records, so text box records and TXO records stay paired per shape.
			if (HasTextbox(shapes[i]))
			{
				OfficeArtClientTextbox officeArtClientTextbox = new OfficeArtClientTextbox();
				officeArtClientTextbox.rh = new OfficeArtRecordHeader();
				officeArtClientTextbox.rh.recInstance = 0;
				officeArtClientTextbox.rh.recLen = 0u;
				officeArtClientTextbox.rh.recType = officeArtClientTextbox.OfficeDrawingType;
				officeArtClientTextbox.rh.recVer = 0;
				officeArtSpContainer.clientTextbox = officeArtClientTextbox;
			}
			// Set last because the container size includes every sub-record added above.
			officeArtSpContainer.RecordHeader = new OfficeArtRecordHeader();
			officeArtSpContainer.RecordHeader.recInstance = 0;
			officeArtSpContainer.RecordHeader.recLen = (uint)(officeArtSpContainer.Size - 8);
			officeArtSpContainer.RecordHeader.recType = officeArtSpContainer.OfficeDrawingType;
			officeArtSpContainer.RecordHeader.recVer = 15;
			list.Add(officeArtSpContainer);
		}
		return list;
	}

	/// <summary>
	/// A text box always has one. Otherwise, shapes with FormulaData, plain-text shapes and lines
	/// have none, and chart shapes need non-null, non-empty text. For example, a chart with empty
	/// text gives false, and a rectangle without formula data gives true.
	/// </summary>
	private bool HasTextbox(ExcelShape shape)
	{
		bool flag = shape is ExcelChartShape;
		bool flag2 = ShapeType.TEXT_PLAIN_TEXT == shape.Type;
		bool flag3 = ShapeType.LINE == shape.Type;
		bool flag4 = ShapeType.TEXT_BOX == shape.Type;
		bool flag5 = shape.FormulaData != null;
		bool flag6 = !flag || (shape.Text != null && string.Empty != shape.Text);
		if (!flag4)
		{
			return !flag5 && !flag2 && !flag3 && flag6;
		}
		return true;
	}

	/// <summary>
	/// The object id from GetObjectId is truncated to ushort, and the type comes from
	/// GetObjectType. Picture objects (8) get clipboard format 65535 and the auto-pict flag, plus a
	/// picture formula only when FormulaData has at least one byte.
	/// </summary>
	private OBJ CreateObjRecord(ExcelShape shape)
	{
		ushort num = (ushort)shape.GetObjectId();
		ushort num2 = GetObjectType(shape);
		OBJ oBJ = new OBJ(26);
		oBJ.CommonObject = new CommonObjectData();
		oBJ.CommonObject.DataSize = 18;
		oBJ.CommonObject.fDefaultSize = false;
		oBJ.CommonObject.fDisabled = false;
		oBJ.CommonObject.fLocked = shape.Locked;
		oBJ.CommonObject.fPrint = shape.PrintObject;
		oBJ.CommonObject.fPublished = false;
		oBJ.CommonObject.fRecalcObj = false;
		oBJ.CommonObject.fRecalcObjAlways = false;
		oBJ.CommonObject.RecordType = 21;
		oBJ.CommonObject.fUIObj = false;
		oBJ.CommonObject.ObjectId = num;
		oBJ.CommonObject.ObjectType = num2;
		if (num2 == 8)
		{
			oBJ.pictFormat = new ClipboardFormatData();
			oBJ.pictFormat.ClipboardFormat = 65535;
			oBJ.pictFlags = new FtPioGrbit();
			oBJ.pictFlags.fAutoPict = shape.AutoPict;
			byte[] formulaData = shape.FormulaData;
			if (formulaData != null && formulaData.Length >= 1)
			{
				oBJ.pictFmla = new FtPictFmla(false, false);
				oBJ.pictFmla.fmla = new ObjFmla(true);
				oBJ.pictFmla.fmla.fmla = new ObjectParsedFormula
				{
					RgceVar = formulaData
				};
			}
		}
		if (num2 == 25)
		{
			oBJ.Note = new NoteData();
			// The 16-byte note guid is the id's two bytes in BitConverter order followed by zero
			// padding. On a little-endian machine, id 5 gives 05 00 and then 14 zero bytes.
			byte[] bytes = BitConverter.GetBytes(num);
			List<byte> list = new List<byte>();
			list.AddRange(bytes);
			for (int i = bytes.Length; i < 16; i++)
			{
				list.Add(0);
			}
			oBJ.Note.guid = list.ToArray();
		}
		return oBJ;
	}

	/// <summary>
	/// Empty or null text gives zero runs and zero characters. Otherwise cbRuns is 16, matching the
	/// TxORuns size built in CreateTxoRuns, and cchText is the text length cast to ushort.
	/// </summary>
	private TXO CreateTxoRecord(ExcelShape shape)
	{
		TXO tXO = new TXO(GetObjectType(shape));
		if (string.IsNullOrEmpty(shape.Text))
		{
			tXO.cbRuns = 0;
			tXO.cchText = 0;
		}
		else
		{
			tXO.cbRuns = 16;
			tXO.cchText = (ushort)shape.Text.Length;
		}
		tXO.controlInfo = null;
		tXO.fJustLast = false;
		tXO.fLockText = true;
		tXO.fmla = new ObjFmla(false);
		tXO.fmla.cbFmla = 0;
		tXO.fSecretEdit = false;
		tXO.hAlignment = (byte)shape.TextHorizontalAlignment;
		tXO.ifntEmpty = 0;
		tXO.rot = (byte)shape.TextRotation;
		tXO.vAlignment = (byte)shape.TextVerticalAlignment;
		return tXO;
	}

	/// <summary>
	/// Called only for non-empty text. Encoding.Unicode writes two bytes per char, so "Hi" gives 4
	/// bytes and fHighByte 1.
	/// </summary>
	private TXO_Continue1 CreateTxoText(ExcelShape shape)
	{
		TXO_Continue1 tXO_Continue = new TXO_Continue1(shape.Text.Length);
		tXO_Continue.text = new XLUnicodeStringNoCch();
		byte[] bytes = Encoding.Unicode.GetBytes(shape.Text);
		if (bytes.Length == 2 * shape.Text.Length)
		{
			tXO_Continue.text.fHighByte = 1;
		}
		else if (bytes.Length == shape.Text.Length)
		{
			tXO_Continue.text.fHighByte = 0;
		}
		tXO_Continue.text.rgb = bytes;
		return tXO_Continue;
	}

	/// <summary>
	/// Picks the first index whose font matches the shape's font (both null, or Equals) and whose
	/// color matches the shape's fore color by ARGB; the index stays 0 when nothing matches. The
	/// color list must have at least as many entries as the font list.
	/// </summary>
	private TxORuns CreateTxoRuns(ExcelShape shape)
	{
		TxORuns txORuns = new TxORuns(16);
		short num = 0;
		bool flag = false;
		Font[] array = (Font[])  _drawingGroup.Groups.ToArray(typeof(Font));
		Color[] array2 = (Color[])  _drawingGroup.Links.ToArray(typeof(Color));
		for (int i = 0; i < array.Length && !flag; i++)
		{
			bool num2 = (null == shape.Font && null == array[i]) || (null != shape.Font && shape.Font.Equals(array[i]));
			bool flag2 = ColorDefaults.ArgbOf(shape.ForeColorSource.GetColor()) == ColorDefaults.ArgbOf(array2[i]);
			if (num2 && flag2)
			{
				num = (short)i;
				flag = true;
			}
		}
		txORuns.rgTxoRuns = new Run[1];
		txORuns.rgTxoRuns[0] = new Run();
		txORuns.rgTxoRuns[0].ich = 0;
		// Indexes of 4 or more are shifted up by one: 3 stays 3, while 4 becomes 5.
		txORuns.rgTxoRuns[0].ifnt = ((4 <= num) ? ((ushort)(num + 1)) : ((ushort)num));
		txORuns.lastRun = new TxOLastRun();
		// A single run starts at character 0, and the last run holds the full text length.
		txORuns.lastRun.cchText = (ushort)shape.Text.Length;
		return txORuns;
	}

	/// <summary>
	/// Note shapes map to 25, charts to 5, pictures to 8, and any other shape to 30.
	/// CreateObjRecord and CreateTxoRecord both use this mapping.
	/// </summary>
	private ushort GetObjectType(ExcelShape shape)
	{
		if (shape is ExcelNoteShape)
		{
			return 25;
		}
		if (shape is ExcelChartShape)
		{
			return 5;
		}
		if (shape is ExcelPictShape)
		{
			return 8;
		}
		return 30;
	}

	/// <summary>
	/// Builds the patriarch: a group record with recLen 16 and an FSP with spid 1024, fGroup and
	/// fPatriarch set, and no anchor or shape type flag. The outer header is set last so its length
	/// covers both records.
	/// </summary>
	private static OfficeArtSpContainer CreateGroupShapeContainer()
	{
		OfficeArtSpContainer officeArtSpContainer = new OfficeArtSpContainer();
		OfficeArtFSPGR officeArtFSPGR = new OfficeArtFSPGR();
		officeArtFSPGR.RecordHeader = new OfficeArtRecordHeader();
		officeArtFSPGR.RecordHeader.recInstance = 0;
		officeArtFSPGR.RecordHeader.recLen = 16u;
		officeArtFSPGR.RecordHeader.recType = officeArtFSPGR.OfficeDrawingType;
		officeArtFSPGR.RecordHeader.recVer = 1;
		officeArtSpContainer.shapeGroup = officeArtFSPGR;
		OfficeArtFSP officeArtFSP = new OfficeArtFSP();
		officeArtFSP.rh = new OfficeArtRecordHeader();
		officeArtFSP.rh.recInstance = 0;
		officeArtFSP.rh.recLen = 8u;
		officeArtFSP.rh.recType = officeArtFSP.OfficeDrawingType;
		officeArtFSP.rh.recVer = 2;
		officeArtFSP.ShapeType = ShapeType.MIN;
		officeArtFSP.spid = 1024u;
		officeArtFSP.fBackground = false;
		officeArtFSP.fChild = false;
		officeArtFSP.fConnector = false;
		officeArtFSP.fDeleted = false;
		officeArtFSP.fFlipH = false;
		officeArtFSP.fFlipV = false;
		officeArtFSP.fGroup = true;
		officeArtFSP.fHaveAnchor = false;
		officeArtFSP.fHaveMaster = false;
		officeArtFSP.fHaveSpt = false;
		officeArtFSP.fOleShape = false;
		officeArtFSP.fPatriarch = true;
		officeArtSpContainer.shapeProp = officeArtFSP;
		officeArtSpContainer.RecordHeader = new OfficeArtRecordHeader();
		officeArtSpContainer.RecordHeader.recInstance = 0;
		officeArtSpContainer.RecordHeader.recLen = (uint)(officeArtSpContainer.Size - 8);
		officeArtSpContainer.RecordHeader.recType = officeArtSpContainer.OfficeDrawingType;
		officeArtSpContainer.RecordHeader.recVer = 15;
		return officeArtSpContainer;
	}
}
