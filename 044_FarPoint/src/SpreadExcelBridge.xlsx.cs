/*
 * Converts one DrawingML drawing object from an Excel sheet (a connector, picture, group, shape,
 * or an alternate-content wrapper around a graphic frame) into a Spread shape and places it on the
 * target sheet. BuildShape first picks the geometry, name and property blocks for each element
 * kind. It recurses through groups using a shared groupStack: each group is pushed before its
 * children and popped after them, so a nested shape can inherit its ancestors' fills, effects and
 * transforms. It then works out pixel bounds, either from two-cell markers or from the shape's own
 * transform scaled through every enclosing group, and applies rotation, flips, anchoring mode,
 * theme outline, fill and font, images, shadow and text. Finally it adds the shape to the sheet,
 * or to a per-sheet camera list, and updates the shared imageCache and CameraShapes tables.
 */
using System;
using System.Xml.Serialization;
using FarPoint.Excel;
using System.Xml;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using FarPoint.Win;
using System.Collections.Generic;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread.DrawingSpace;
using System.Text;

/// <summary>
/// Represents an Excel to Spread converter.
/// </summary>
/// <remarks>
/// <para>This is used for importing and optimized importing Excel files, and provides most of the
/// functionality for their optimizations.</para>
/// </remarks>
internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized,
			JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4,
			JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport,
			JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4

{
	/// <summary>
	/// Returns true when the object was added, and also for objects it deliberately skips (enhanced
	/// engine, charts, duplicate camera pictures, shapes with foreign extensions). Returns false
	/// when the geometry or anchor cannot be used. A shapeLeft or shapeTop of -1 means the shape's
	/// own transform offset is used. groupLeft and groupTop carry the enclosing group's anchor
	/// position into recursive calls.
	/// </summary>
	private bool BuildShape(short sheetIndex, CT_OfficeStyleSheet styleSheet, object shapeObject, ST_EditAs editAs, CT_AnchorClientData clientData, CT_Marker2 fromMarker, CT_Marker2 toMarker, List<CT_GroupShape1> groupStack, List<Blip> blips, Hashtable imageTable, int groupLeft = -1, int groupTop = -1, int shapeLeft = -1, int shapeTop = -1)
	{
		SheetView sheet = null;

		// With a control, the sheet is looked up by index. Without one, the single sheetView is
		// used whatever sheetIndex says.
		if (this.spreadControl != null)
		{
			// When the enhanced shape engine is on, nothing is built here; returning true lets the
			// caller count the object as handled.
			if (this.spreadControl.Features.EnhancedShapeEngine) // custom shape enabled
				return true;
			sheet = spreadControl.Sheets[sheetIndex];
		}
		else
			sheet = this.sheetView;


		// These locals are filled by whichever type branch matches and are read by the shared code
		// below; shape staying null means nothing is built and added (false) is returned.
		bool added = false; int left = 0; int top = 0; PSShape shape = null; string shapeName = null; ST_ShapeType? shapeType = null;
		CT_ShapeProperties shapeProperties = null; CT_ShapeStyle shapeStyle = null; CT_TextBody textBody = null; CT_BlipFillProperties blipFill = null; CT_Path2D[] paths = null;
		CT_GeomRect geometryRect = null; int presetRotation = 0; bool isPicture = false; System.Xml.XmlElement shapeExtension = null;

		this.EnsureSheetSize(sheet, toMarker);
		// Only the first Choice's first object is unwrapped, and only when it is a graphic frame;
		// any other wrapper matches no branch below, so shape stays null and false is returned.
		if (shapeObject is FarPoint.Excel.EntityClassLibrary.SpreadsheetML.AlternateContent)
		{
			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.AlternateContentChoice[] choices = (shapeObject as FarPoint.Excel.EntityClassLibrary.SpreadsheetML.AlternateContent).Choice;
			if (choices.Length != 0)
			{
				if (choices[0].AnyObjects.Length != 0)
				{
					if (choices[0].AnyObjects[0] is CT_GraphicalObjectFrame)
						shapeObject = (CT_GraphicalObjectFrame)(choices[0].AnyObjects[0]);
				}
			}
		}
		// A connector needs both spPr and xfrm. Preset geometry comes from CreatePresetShape,
		// which may also report a preset rotation. Custom geometry keeps the path list and rect so
		// CreateGraphicsPath can build the outline later. Having neither makes the method return
		// false.
		if (shapeObject is CT_Connector1)
		{
			CT_Connector1 connector = (CT_Connector1)shapeObject;
			if (connector.spPr != null)
			{
				if (connector.spPr.xfrm != null)
				{
					if (connector.spPr.prstGeom != null)
					{
						// presetRotation is passed by ref; a reported 90 or 270 later changes how
						// the bounding rect is prepared.
						shape = this.CreatePresetShape(connector.spPr.prstGeom.prst, ref presetRotation);
						shapeType = connector.spPr.prstGeom.prst;
					}
					else if (connector.spPr.custGeom != null)
					{
						shape = new CustomShape();
						paths = connector.spPr.custGeom.pathLst;
						geometryRect = connector.spPr.custGeom.rect;
					}
					else
						return false;
					if (connector.nvCxnSpPr != null)
					{
						if (connector.nvCxnSpPr.cNvPr != null)
						{
							shapeName = connector.nvCxnSpPr.cNvPr.name;
						}
					}
					shapeProperties = connector.spPr;
					shapeStyle = connector.style;
					if (shapeProperties.blipFill != null)
						blipFill = shapeProperties.blipFill;
				}
			}
		}
		else if (shapeObject is CT_GraphicalObjectFrame)
		{
			// Only when either of these open-flag bits is set is a frame holding a chart element
			// reported as handled (true). Otherwise the frame leaves shape null, and false is
			// returned.
			bool loadCharts = ((int)this.openFlags & 2048) == 2048 ||
				((int)this.openFlags & 512) == 512;
			if (loadCharts)
			{
				CT_GraphicalObjectFrame frame = (CT_GraphicalObjectFrame)shapeObject;
				if (frame.graphic != null)
				{
					if (frame.graphic.graphicData != null)
					{
						if (frame.graphic.graphicData.Any != null && frame.graphic.graphicData.Any.Length != 0)
						{
							System.Xml.XmlElement element = null;
							for (int elementIndex = 0; elementIndex < frame.graphic.graphicData.Any.Length; elementIndex++)
							{
								element = frame.graphic.graphicData.Any[elementIndex];
								// The local name is lower-cased first, so "Chart" and "chart" both
								// match.
								if (element.LocalName.ToLower() == "chart")
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
		else if (shapeObject is CT_GroupShape1)
		{
			// The group is pushed before its children are built, so every child sees the full
			// ancestor chain, outermost at index 0. Children get null markers, so they take the
			// transform path below, with this group's anchor position as groupLeft and groupTop.
			// Their results are ignored.
			CT_GroupShape1 group = (CT_GroupShape1)shapeObject;
			groupStack.Add(group);

			if (group.Items != null)
			{
				int anchorLeft, anchorTop;
				this.GetAnchorPosition(sheetIndex, fromMarker, toMarker, out anchorTop, out anchorLeft);
				for (int itemIndex = 0; itemIndex < group.Items.Length; ++itemIndex)
				{
					this.BuildShape(sheetIndex, styleSheet, group.Items[itemIndex], editAs, clientData, null, null, groupStack, blips, imageTable, anchorLeft, anchorTop);
				}
			}
			// Popping even when Items is null keeps the stack balanced for sibling objects that
			// share the same list.
			groupStack.RemoveAt(groupStack.Count - 1);
			// A group produces no shape of its own; added is set so the group is reported as
			// handled.
			added = true;
		}
		else if (shapeObject is CT_Picture1)
		{
			CT_Picture1 picture = (CT_Picture1)shapeObject;
			// For pictures with camera-tool extensions, the first such extension decides the
			// shape. A usable cell range gives a camera shape; a range containing "#REF!" or an
			// empty range gives a plain rectangle. Without extensions, a picture with a blip
			// becomes a rectangle and one without becomes false.
			if ((picture != null) && (picture.nvPicPr != null) && (picture.nvPicPr.cNvPicPr != null))
			{
				if ((picture.nvPicPr.cNvPicPr.extLst != null) && ((picture.nvPicPr.cNvPicPr.extLst.ext) != null) && ((picture.nvPicPr.cNvPicPr.extLst.ext.Length) != 0))
				{
					CT_OfficeArtExtension[] extensions = picture.nvPicPr.cNvPicPr.extLst.ext;
					for (int extensionIndex = 0; extensionIndex < extensions.Length; extensionIndex++)
					{
						if (extensions[extensionIndex].objData is CT_CameraTool)
						{
							CT_CameraTool cameraTool = ((CT_CameraTool)extensions[extensionIndex].objData);
							// imageCache holds, per sheet index, the spid values already built.
							// The list is created on first use for that sheet.
							List<String> shapeIds = this.imageCache[sheetIndex] as List<String>;
							if (shapeIds == null)
							{
								shapeIds = new List<String>();
								this.imageCache.Add(sheetIndex, shapeIds);
							}
							// A spid already seen on this sheet returns true, so the same camera
							// picture is not added twice.
							if (!string.IsNullOrEmpty(cameraTool.spid) && shapeIds.Contains(cameraTool.spid))
								return true;
							if (!string.IsNullOrEmpty(cameraTool.cellRange) && !cameraTool.cellRange.Contains("#REF!"))
								shape = new SpreadCameraShape(cameraTool.cellRange, true);
							else shape = new RectangleShape();
							// A camera picture with no spid is never recorded, so such pictures
							// are never treated as duplicates.
							if (String.IsNullOrEmpty(cameraTool.spid))
								break;
							shapeIds.Add(cameraTool.spid);

							break;
						}
					}
				}
				else if (picture.blipFill != null && picture.blipFill.blip != null)
					shape = new RectangleShape();
				else return false;
			}
			else if ((picture.spPr != null))
			{
				if (picture.spPr.xfrm != null)
				{
					if (picture.spPr.prstGeom != null)
					{
						shape = this.CreatePresetShape(picture.spPr.prstGeom.prst, ref presetRotation);
						shapeType = picture.spPr.prstGeom.prst;
					}
					else if (picture.spPr.custGeom != null)
					{
						shape = new CustomShape();
						paths = picture.spPr.custGeom.pathLst;
						geometryRect = picture.spPr.custGeom.rect;
					}
					else
						return false;
				}
			}
			if ((picture.nvPicPr != null) && (picture.nvPicPr.cNvPr != null))
			{
				shapeName = picture.nvPicPr.cNvPr.name;
			}
			shapeProperties = picture.spPr;
			shapeStyle = picture.style;
			blipFill = picture.blipFill;
			// isPicture sends the blip to the shape's Picture (or camera cache) rather than to
			// BackgroundImage.
			isPicture = true;
		}
		else if (shapeObject is CT_Shape2)
		{
			CT_Shape2 shapeElement = (CT_Shape2)shapeObject;
			if (shapeElement.nvSpPr != null)
			{
				if (shapeElement.nvSpPr.cNvPr != null)
				{
					if (shapeElement.nvSpPr.cNvPr.extLst != null)
					{
						if (shapeElement.nvSpPr.cNvPr.extLst.ext != null && shapeElement.nvSpPr.cNvPr.extLst.ext.Length != 0)
						{
							// Any cNvPr extension that carries raw XML other than creationId, and
							// no objData, stops the build: the shape is skipped but reported as
							// handled.
							for (int extensionIndex = 0; extensionIndex < shapeElement.nvSpPr.cNvPr.extLst.ext.Length; extensionIndex++)
							{
								CT_OfficeArtExtension extension = shapeElement.nvSpPr.cNvPr.extLst.ext[extensionIndex];
								if (extension.Any != null && extension.objData == null && !extension.Any.LocalName.Equals("creationId"))
								{
									return true;
								}
							}
						}
					}
				}
			}
			if (shapeElement.spPr != null)
			{
				if (shapeElement.spPr.xfrm != null)
				{
					if (shapeElement.spPr.prstGeom != null)
					{
						shape = this.CreatePresetShape(shapeElement.spPr.prstGeom.prst, ref presetRotation);
						shapeType = shapeElement.spPr.prstGeom.prst;
					}
					else if (shapeElement.spPr.custGeom != null)
					{
						shape = new CustomShape();
						paths = shapeElement.spPr.custGeom.pathLst;
						geometryRect = shapeElement.spPr.custGeom.rect;
					}
					else
						return false;
					if (shapeElement.nvSpPr != null)
					{
						if (shapeElement.nvSpPr.cNvPr != null)
						{
							shapeName = shapeElement.nvSpPr.cNvPr.name;
						}
					}
					shapeProperties = shapeElement.spPr;
					shapeStyle = shapeElement.style;
					textBody = shapeElement.txBody;
					if (shapeProperties.blipFill != null)
						blipFill = shapeProperties.blipFill;
					// Only with this open-flag bit does the code look for a PSShape extension
					// element in the given namespace. Its XML is deserialized onto the finished
					// shape at the end. The same bit also gates Locked and blocks CanRenderText.
					if (((int)this.openFlags & 1073741824) != 0)
					{
						if (shapeElement.spPr.extLst != null)
						{
							if (shapeElement.spPr.extLst.ext != null)
							{
								int extensionCount = shapeElement.spPr.extLst.ext.Length;
								CT_OfficeArtExtension[] shapeExtensions = shapeElement.spPr.extLst.ext;
								for (int extensionIndex = 0; extensionIndex < extensionCount; extensionIndex++)
								{
									System.Xml.XmlElement extensionElement = shapeExtensions[extensionIndex].Any;
									if (extensionElement != null && extensionElement.Name == "PSShape" && extensionElement.NamespaceURI == "http://schemas.grapecity.com/office/spreadsheet/2018/main")
									{
										shapeExtension = extensionElement;
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		if (shape != null)
		{
			if (groupStack != null)
			{
				// Groups are visited outermost first. Fill is copied only while the shape has no
				// fill of any kind, so the outermost group that has one supplies all five fill
				// fields together. Effects, scene, extensions and bwMode also come from the first
				// group that defines them. These copies change the parsed shapeProperties object
				// itself.
				for (int i = 0; groupStack != null && i < groupStack.Count; i++)
				{
					CT_GroupShape1 grpSp = groupStack[i];
					if (shapeProperties.noFill == null && shapeProperties.solidFill == null && shapeProperties.pattFill == null && shapeProperties.gradFill == null && shapeProperties.blipFill == null)
					{
						if (grpSp.grpSpPr.noFill != null || grpSp.grpSpPr.solidFill != null || grpSp.grpSpPr.pattFill != null || grpSp.grpSpPr.gradFill != null || grpSp.grpSpPr.blipFill != null)
						{
							shapeProperties.noFill = grpSp.grpSpPr.noFill;
							shapeProperties.solidFill = grpSp.grpSpPr.solidFill;
							shapeProperties.pattFill = grpSp.grpSpPr.pattFill;
							shapeProperties.gradFill = grpSp.grpSpPr.gradFill;
							shapeProperties.blipFill = grpSp.grpSpPr.blipFill;

							if (grpSp.grpSpPr.blipFill != null)
								blipFill = grpSp.grpSpPr.blipFill;

						}
					}
					if (shapeProperties.effectLst == null && grpSp.grpSpPr.effectLst != null)
						shapeProperties.effectLst = grpSp.grpSpPr.effectLst;
					if (shapeProperties.effectDag == null && grpSp.grpSpPr.effectDag != null)
						shapeProperties.effectDag = grpSp.grpSpPr.effectDag;
					if (shapeProperties.scene3d == null && grpSp.grpSpPr.scene3d != null)
						shapeProperties.scene3d = grpSp.grpSpPr.scene3d;
					if (shapeProperties.extLst == null && grpSp.grpSpPr.extLst != null)
						shapeProperties.extLst = grpSp.grpSpPr.extLst;
					if (!shapeProperties.bwModeSpecified && grpSp.grpSpPr.bwModeSpecified)
					{
						shapeProperties.bwModeSpecified = true;
						shapeProperties.bwMode = grpSp.grpSpPr.bwMode;
					}
				}
			}
			int width = 0,
				height = 0; ShapeAnchor anchor = null;

			bool useAnchor = true;
			// Two-cell anchors (top-level objects) are resolved through the sheet's drawing
			// container. Group children, which have null markers, use the transform path instead.
			if ((fromMarker != null) && (toMarker != null))
			{
				// When the flag and the per-sheet dictionary say headers are included, marker
				// indices are shifted past them. For example, a row header 1 column wide turns
				// marker column 3 into column 2.
				bool hasHeaderRows = this.HasOpenFlag8() && (SheetFlags.ContainsKey(sheet) && SheetFlags[sheet]);
				bool hasHeaderColumns = this.HasOpenFlag4() && (layoutSuspended.ContainsKey(sheet) && layoutSuspended[sheet]);
				int fromColumn = (hasHeaderColumns) ? (fromMarker.col - sheet.RowHeader.ColumnCount) : (fromMarker.col);
				int fromRow = (hasHeaderRows) ? (fromMarker.row - sheet.ColumnHeader.RowCount) : (fromMarker.row);

				int toColumn = (hasHeaderColumns) ? (toMarker.col - sheet.RowHeader.ColumnCount) : (toMarker.col);
				int toRow = (hasHeaderRows) ? (toMarker.row - sheet.ColumnHeader.RowCount) : (toMarker.row);

				// An end marker that falls inside the header area means the object lies outside
				// the data area, so it is dropped.
				if (toColumn < 0 || toRow < 0)//Out of floating object
					return false;

				int fromColumnOffset = 0;
				// A start marker inside the header area is clamped to the first cell with no
				// offset, while the end marker is kept.
				if (fromColumn < 0)
				{
					fromColumn = 0;
					fromColumnOffset = 0;
				}
				else
					fromColumnOffset = (int)Math.Round(fromMarker.colOff * ColumnEmuFactor / 914400.0, MidpointRounding.AwayFromZero);
				int fromRowOffset = 0;
				if (fromRow < 0)
				{
					fromRow = 0;
					fromRowOffset = 0;
				}
				else
					fromRowOffset = (int)Math.Round(fromMarker.rowOff * RowEmuFactor / 914400.0, MidpointRounding.AwayFromZero);

				int toColumnOffset = (int)Math.Round(toMarker.colOff * ColumnEmuFactor / 914400.0, MidpointRounding.AwayFromZero);
				int toRowOffset = (int)Math.Round(toMarker.rowOff * RowEmuFactor / 914400.0, MidpointRounding.AwayFromZero);

				// The anchor takes the clamped from/to rows and columns plus their pixel offsets.
				// The container then turns it into a rectangle, with line shapes flagged
				// separately.
				anchor = new ShapeAnchor();
				anchor.p_a = (int)(fromRow);
				anchor.p_b = (int)(fromColumn);
				anchor.p_e = (int)toRow;
				anchor.p_f = (int)toColumn;
				anchor.p_d = (int)fromColumnOffset;
				anchor.p_c = (int)fromRowOffset;
				anchor.p_h = (int)toColumnOffset;
				anchor.p_g = (int)toRowOffset;
				var isLine = shape is LineShape;
				Rectangle bounds = sheet.DrawingContainer.m_at(anchor, isLine);
				left = bounds.Left;
				top = bounds.Top;
				width = bounds.Width;
				height = bounds.Height;

			}
			else
			{
				// The start point is in EMUs, either the shape's own offset or a supplied pixel
				// position converted back to EMUs.
				long offsetX = (shapeLeft == -1) ? shapeProperties.xfrm.off.x : (long)(shapeLeft * EmuPerInch / ColumnEmuFactor);
				long offsetY = (shapeTop == -1) ? shapeProperties.xfrm.off.y : (long)(shapeTop * EmuPerInch / ColumnEmuFactor);

				double scaleX = 1.0; double scaleY = 1.0;
				// Walking from the innermost group outward, each level maps the point from child
				// space to parent space as (off - chOff) * ext/chExt + parent offset. For example,
				// off 300, chOff 0, ext 2000, chExt 1000 and parent offset 1000 give 1600. A
				// supplied groupLeft or groupTop replaces every level's offset.
				for (int groupIndex = groupStack.Count - 1; groupIndex >= 0; --groupIndex)
				{
					CT_GroupShape1 parent = groupStack[groupIndex];
					double parentX = (groupLeft == -1) ? parent.grpSpPr.xfrm.off.x : (groupLeft * EmuPerInch / ColumnEmuFactor);
					double parentY = (groupTop == -1) ? parent.grpSpPr.xfrm.off.y : (groupTop * EmuPerInch / ColumnEmuFactor);

					scaleX = parent.grpSpPr.xfrm.ext.cx / (double)parent.grpSpPr.xfrm.chExt.cx;
					scaleY = parent.grpSpPr.xfrm.ext.cy / (double)parent.grpSpPr.xfrm.chExt.cy;

					offsetX = (long)((offsetX - parent.grpSpPr.xfrm.chOff.x) * scaleX + parentX);
					offsetY = (long)((offsetY - parent.grpSpPr.xfrm.chOff.y) * scaleY + parentY);
				}

				left = (int)(offsetX * ColumnEmuFactor / 914400d);
				top = (int)(offsetY * RowEmuFactor / 914400d);

				// The size scale is the product of all levels' ext/chExt ratios. For example, two
				// nested 2x groups give 4x, so cx 914400 at a factor of 96 becomes 384 pixels
				// wide.
				scaleX = 1.0; scaleY = 1.0;
				for (int groupIndex = groupStack.Count - 1; groupIndex >= 0; --groupIndex)
				{
					CT_GroupShape1 parent = groupStack[groupIndex];
					scaleX *= parent.grpSpPr.xfrm.ext.cx / (double)parent.grpSpPr.xfrm.chExt.cx;
					scaleY *= parent.grpSpPr.xfrm.ext.cy / (double)parent.grpSpPr.xfrm.chExt.cy;
				}
				width = (int)(shapeProperties.xfrm.ext.cx * ColumnEmuFactor * scaleX / 914400d);
				height = (int)(shapeProperties.xfrm.ext.cy * RowEmuFactor * scaleY / 914400d);
			}

			RectangleF rect = new RectangleF(left, top, width, height);
			float rotation = 0;
			if (shapeProperties.xfrm != null)
			{
				// rot is in 60000ths of a degree, so 5400000 means 90. Each flip mirrors the angle
				// to 360 - r, so H then V cancel out. The loop brings the result into the range 0
				// to 360.
				rotation = shapeProperties.xfrm.rot / 60000f;
				if (shapeProperties.xfrm.flipH)
					rotation = 360 - rotation;
				if (shapeProperties.xfrm.flipV)
					rotation = 360 - rotation;

				while (rotation < 0 || rotation > 360f)
				{
					if (rotation < 0)
						rotation += 360;
					if (rotation > 360f)
						rotation -= 360;
				};
			}
			if (ExcelGeometryHelper.m_g(rotation))
				ExcelGeometryHelper.m_e(-90f, ref rect);
			// Presets that report 90 or 270 degrees have their rect passed to the helper with the
			// negated angle before sizing; Rotate(presetRotation) is applied after the size is
			// set.
			bool isQuarterTurn = (90 == presetRotation || 270 == presetRotation);
			if (isQuarterTurn)
			{
				ExcelGeometryHelper.m_e(-presetRotation, ref rect);
			}
			shape.Left = (int)(rect.Left);
			shape.Top = (int)(rect.Top);
			// Zero width or height is raised to 1, except for lines, which may legitimately be
			// flat in one direction.
			shape.Width = ((rect.Width == 0 && !(shape is LineShape)) ? 1 : (int)(rect.Width));
			shape.Height = ((rect.Height == 0 && !(shape is LineShape)) ? 1 : (int)(rect.Height));
			if (shape is ArcShape)
			{
				shape.Height = shape.Height / 2;
			}
			if (presetRotation != 0)
				shape.Rotate(presetRotation);

			//Fix shape orientation as it is flipped by default unlike MSExcel.
			if (shape is LightningBoltShape)
			{
				shape.FlipShapeHorizontal();
			}
			// Custom paths are laid out in the final rect, with the same minimum size of 1.
			if (shape is CustomShape)
			{
				((CustomShape)shape).Shape = this.CreateGraphicsPath(paths, (int)rect.Left, (int)rect.Top, (int)(rect.Width == 0 ? 1 : rect.Width),
					(int)(rect.Height == 0 ? 1 : rect.Height));
			}
			// Rotated ancestor groups are applied outermost first, each about its own centre in
			// pixels (offset plus half the extent). The shape's own rotation comes after them.
			for (int groupIndex = 0; groupIndex < groupStack.Count; ++groupIndex)
			{
				CT_GroupShape1 parentGroup = groupStack[groupIndex];

				if (parentGroup.grpSpPr.xfrm.rot != 0)
				{
					int centerX = (int)((parentGroup.grpSpPr.xfrm.off.x + parentGroup.grpSpPr.xfrm.ext.cx / 2) * ColumnEmuFactor / 914400d);
					int centerY = (int)((parentGroup.grpSpPr.xfrm.off.y + parentGroup.grpSpPr.xfrm.ext.cy / 2) * RowEmuFactor / 914400d);
					shape.Rotate(new Point(centerX, centerY), (float)(parentGroup.grpSpPr.xfrm.rot / 60000));
				}
			}
			shape.Rotate(rotation);

			// Flips run after all rotations have been applied.
			if (shapeProperties.xfrm != null)
			{
				if (shapeProperties.xfrm.flipH)
					shape.FlipShapeHorizontal();

				if (shapeProperties.xfrm.flipV)
					shape.FlipShapeVertical();
			}
			if (!(string.IsNullOrEmpty(shapeName)))
			{
				shape.Name = shapeName;
			}
			// twoCell moves and sizes with cells, oneCell only moves, absolute does neither. Any
			// other value leaves the shape's defaults in place.
			if (editAs == ST_EditAs.twoCell)
			{
				shape.DynamicMove = true;
				shape.DynamicSize = true;
			}
			else if (editAs == ST_EditAs.oneCell)
			{
				shape.DynamicMove = true;
				shape.DynamicSize = false;
			}
			else if (editAs == ST_EditAs.absolute)
			{
				shape.DynamicMove = false;
				shape.DynamicSize = false;
			}
			if (clientData != null)
			{
				shape.CanPrint = clientData.fPrintsWithSheet;
				// Print behaviour always follows clientData, but locking is copied only when the
				// open-flag bit is set.
				if (((int)this.openFlags & 1073741824) != 0)
				{
					shape.Locked = clientData.fLocksWithSheet;
				}
			}
			Color? themeLineColor = null;
			CT_LineProperties themeLine = null;
			Color? themeFillColor = null;
			string themeFontName = null;
			Color? themeFontColor = null;
			// Theme references supply fallbacks used below: a line colour and line style, a fill
			// colour, and a font name and colour.
			if (styleSheet != null && styleSheet.themeElements != null)
			{
				if (shapeStyle != null)
				{
					if (shapeStyle.lnRef != null)
					{
						if (styleSheet.themeElements.fmtScheme != null && styleSheet.themeElements.fmtScheme.lnStyleLst != null)
						{
							themeLineColor = this.GetColorFromDrawingColor(shapeStyle.lnRef.hslClr, shapeStyle.lnRef.prstClr, shapeStyle.lnRef.schemeClr, shapeStyle.lnRef.scrgbClr, shapeStyle.lnRef.srgbClr, shapeStyle.lnRef.sysClr, styleSheet);
							// lnRef idx is 1-based into the line style list, so idx 2 selects
							// entry 1. idx 0 is treated like 1.
							if (shapeStyle.lnRef.idx == 0)
							{
								themeLine = styleSheet.themeElements.fmtScheme.lnStyleLst[0];
							}
							else
							{
								themeLine = styleSheet.themeElements.fmtScheme.lnStyleLst[(int)shapeStyle.lnRef.idx - 1];
							}
						}
					}
					if (shapeStyle.fillRef != null && styleSheet.themeElements.fmtScheme != null && styleSheet.themeElements.fmtScheme.fillStyleLst != null)
					{
						// A fill reference contributes its colour only when idx is positive; idx 0
						// gives no theme fill.
						if (shapeStyle.fillRef.idx > 0)
						{
							themeFillColor = this.GetColorFromDrawingColor(shapeStyle.fillRef.hslClr, shapeStyle.fillRef.prstClr, shapeStyle.fillRef.schemeClr, shapeStyle.fillRef.scrgbClr,
								shapeStyle.fillRef.srgbClr, shapeStyle.fillRef.sysClr, styleSheet);
						}
					}
					if (shapeStyle.fontRef != null && styleSheet.themeElements.fontScheme != null)
					{
						// For major or minor fonts, the typeface is taken from latin, then ea,
						// then cs, whichever is present first.
						if (shapeStyle.fontRef.idx == ST_FontCollectionIndex.major)
						{
							if (styleSheet.themeElements.fontScheme.majorFont.latin != null)
								themeFontName = styleSheet.themeElements.fontScheme.majorFont.latin.typeface;
							else if (styleSheet.themeElements.fontScheme.majorFont.ea != null)
								themeFontName = styleSheet.themeElements.fontScheme.majorFont.ea.typeface;
							else if (styleSheet.themeElements.fontScheme.majorFont.cs != null)
								themeFontName = styleSheet.themeElements.fontScheme.majorFont.cs.typeface;
							themeFontColor = this.GetColorFromDrawingColor(shapeStyle.fontRef.hslClr, shapeStyle.fontRef.prstClr, shapeStyle.fontRef.schemeClr, shapeStyle.fontRef.scrgbClr,
								shapeStyle.fontRef.srgbClr, shapeStyle.fontRef.sysClr, styleSheet);
						}
						else if (shapeStyle.fontRef.idx == ST_FontCollectionIndex.minor)
						{
							if (styleSheet.themeElements.fontScheme.minorFont.latin != null)
								themeFontName = styleSheet.themeElements.fontScheme.minorFont.latin.typeface;
							else if (styleSheet.themeElements.fontScheme.minorFont.ea != null)
								themeFontName = styleSheet.themeElements.fontScheme.minorFont.ea.typeface;
							else if (styleSheet.themeElements.fontScheme.minorFont.cs != null)
								themeFontName = styleSheet.themeElements.fontScheme.minorFont.cs.typeface;
							themeFontColor = this.GetColorFromDrawingColor(shapeStyle.fontRef.hslClr, shapeStyle.fontRef.prstClr, shapeStyle.fontRef.schemeClr, shapeStyle.fontRef.scrgbClr,
								shapeStyle.fontRef.srgbClr, shapeStyle.fontRef.sysClr, styleSheet);
						}

					}
				}
			}
			// The outline colour comes from the explicit line first, then the lnRef colour, then
			// the theme line's own colour. The width comes from the explicit w, then the theme w,
			// then a fixed fallback. For example, w 12700 at a factor of 96 gives about 1.33
			// pixels.
			if (shapeProperties.ln != null)
			{
				Color? outlineColor = this.GetLineColor(shapeProperties.ln, styleSheet);
				if (outlineColor == null && themeLineColor != null)
					outlineColor = themeLineColor;
				else if (outlineColor == null && themeLine != null)
					outlineColor = this.GetLineColor(themeLine, styleSheet);
				shape.ShapeOutlineColor = outlineColor ?? Color.Empty;
				if (shapeProperties.ln.wSpecified)
				{
					shape.ShapeOutlineThickness = (float)((shapeProperties.ln.w / 914400.0) * ColumnEmuFactor);
				}
				else if ((themeLine != null) && (themeLine.wSpecified))
				{
					shape.ShapeOutlineThickness = (float)((themeLine.w / 914400.0) * ColumnEmuFactor);
				}
				else
				{
					shape.ShapeOutlineThickness = (float)(0.027777777777777776d * ColumnEmuFactor);
				}
				// Dash style and, for lines, end caps follow the same explicit-then-theme order.
				// Caps default to NoAnchor.
				DashStyle? dashStyle = this.ToDashStyle(shapeProperties.ln.prstDash);
				if (dashStyle == null && themeLine != null)
					dashStyle = this.ToDashStyle(themeLine.prstDash);
				shape.ShapeOutlineStyle = dashStyle ?? default(DashStyle);
				if (shape is LineShape)
				{
					LineCap? startCap = this.ToLineCap(shapeProperties.ln.headEnd);
					if ((startCap == null) && (themeLine != null))
					{
						startCap = this.ToLineCap(themeLine.headEnd);
					}
					((LineShape)shape).StartCap = startCap ?? LineCap.NoAnchor;
					LineCap? endCap = this.ToLineCap(shapeProperties.ln.tailEnd);
					if ((endCap == null) && (themeLine != null))
					{
						endCap = this.ToLineCap(themeLine.tailEnd);
					}
					((LineShape)shape).EndCap = endCap ?? LineCap.NoAnchor;
				}
			}
			else if (themeLine != null)
			{
				// With no explicit line, the lnRef colour is used only when the theme line is
				// filled with the placeholder scheme colour; otherwise the theme line's own colour
				// applies. An unspecified width here becomes 0, unlike the explicit-line branch.
				Color? outlineColor = (themeLineColor != null && themeLine.solidFill != null && themeLine.solidFill.schemeClr != null && themeLine.solidFill.schemeClr.val == ST_SchemeColorVal.phClr) ?
					themeLineColor : this.GetLineColor(themeLine, styleSheet);
				shape.ShapeOutlineColor = outlineColor ?? Color.Empty;
				if (themeLine.wSpecified)
				{
					shape.ShapeOutlineThickness = (float)((themeLine.w / 914400.0) * ColumnEmuFactor);
				}
				else
				{
					shape.ShapeOutlineThickness = 0;
				}
				DashStyle? dashStyle = this.ToDashStyle(themeLine.prstDash);
				shape.ShapeOutlineStyle = dashStyle ?? default(DashStyle);
				if (shape is LineShape)
				{
					LineCap? startCap = this.ToLineCap(themeLine.headEnd);
					LineCap? endCap = this.ToLineCap(themeLine.tailEnd);
					((LineShape)shape).StartCap = startCap ?? LineCap.NoAnchor;
					((LineShape)shape).EndCap = endCap ?? LineCap.NoAnchor;
				}
			}
			else
			{
				// A shape with neither an explicit nor a theme line gets no outline thickness.
				shape.ShapeOutlineThickness = 0;
			}
			if (blipFill != null)
			{
				if (isPicture)
				{
					int alpha = 255;
					Image image = LoadBlipImage(blipFill, styleSheet, blips, out alpha, imageTable);


					// Camera shapes only cache the image, and only when one loaded. Other pictures
					// take it as Picture, even when it is null.
					if (shape is SpreadCameraShape)
					{
						if (image != null)
							((SpreadCameraShape)shape).SetCachedImage(image);
					}
					else
						shape.Picture = image;
				}
				else
				{

					// Non-picture shapes with a blip fill show it as a background image.
					shape.BackgroundImage = this.CreatePicture(blipFill, styleSheet, blips, imageTable);
				}
			}


			// The fill colour uses the shape's own fills (possibly inherited from a group), then
			// the theme fill colour, then Color.Empty. A gradient is converted separately as well.
			Color? fillColor = this.GetFillColor(shapeProperties.noFill, shapeProperties.solidFill, shapeProperties.pattFill, shapeProperties.gradFill, shapeProperties.blipFill, styleSheet, blips, imageTable);
			if (fillColor == null && themeFillColor != null)
				fillColor = themeFillColor;
			shape.BackColor = fillColor ?? Color.Empty;
			if (shapeProperties.gradFill != null)
				shape.Gradient = this.ConvertToGradient(shapeProperties.gradFill, styleSheet);
			if ((shapeProperties.effectLst != null) && (shapeProperties.effectLst.outerShdw != null))
			{
				Color? shadowColor = this.GetColorFromDrawingColor(shapeProperties.effectLst.outerShdw.hslClr, shapeProperties.effectLst.outerShdw.prstClr, shapeProperties.effectLst.outerShdw.schemeClr,
					shapeProperties.effectLst.outerShdw.scrgbClr, shapeProperties.effectLst.outerShdw.srgbClr, shapeProperties.effectLst.outerShdw.sysClr, styleSheet);
				if (shadowColor != null)
				{
					// The shadow colour is split into an opaque RGB colour plus a separate alpha.
					// Direction, in 60000ths of a degree, and distance, converted from EMUs to
					// pixels, become x/y offsets.
					shape.ShadowColor = Color.FromArgb(shadowColor.Value.R, shadowColor.Value.G, shadowColor.Value.B);
					shape.AlphaBlendShadowColor = shadowColor.Value.A;
					float shadowOffsetX;
					float shadowOffsetY;
					this.GetRotatedExtents((shapeProperties.effectLst.outerShdw.dir / 60000), (float)(shapeProperties.effectLst.outerShdw.dist * ColumnEmuFactor / 914400d), out shadowOffsetX, out shadowOffsetY);
					shape.ShadowOffsetX = shadowOffsetX;
					shape.ShadowOffsetY = shadowOffsetY;
					shape.ShadowDirection = this.GetShadowDirection(shapeProperties.effectLst.outerShdw.dir / 60000);
				}
			}
			if (textBody != null)
			{
				if (textBody.bodyPr != null)
				{
					if (textBody.bodyPr.anchorSpecified)
					{
						shape.AlignVert = this.ToVerticalAlignment(textBody.bodyPr.anchor);
					}
					// Horizontal alignment starts Left, becomes Center with anchorCtr, and is then
					// overridden by the first paragraph's alignment.
					shape.AlignHorz = HorizontalAlignment.Left;
					if ((textBody.bodyPr.anchorCtrSpecified) && (textBody.bodyPr.anchorCtr))
					{
						shape.AlignHorz = HorizontalAlignment.Center;
					}
					if ((textBody.p != null) && (textBody.p.Length) != 0)
					{
						CT_TextParagraph[] paragraphs = textBody.p;
						if (paragraphs[0].pPr != null)
						{
							switch (paragraphs[0].pPr.algn)
							{
								case ST_TextAlignType.ctr:
									shape.AlignHorz = HorizontalAlignment.Center;
									break;
								case ST_TextAlignType.l:
									shape.AlignHorz = HorizontalAlignment.Left;
									break;
								case ST_TextAlignType.r:
									shape.AlignHorz = HorizontalAlignment.Right;
									break;
								default:
									shape.AlignHorz = HorizontalAlignment.Left;
									break;
							}
						}
					}

					if (textBody.bodyPr.vertSpecified)
					{
						shape.TextOrientation = this.ToTextOrientation(textBody.bodyPr.vert);
					}
					else
					{
						shape.TextOrientation = TextOrientation.TextHorizontal;
					}
					if (textBody.bodyPr.wrapSpecified)
					{
						// Only square wrapping counts as wrap; when wrap is unspecified, text
						// wraps.
						shape.TextWrap = textBody.bodyPr.wrap == ST_TextWrappingType.square;
					}
					else
					{
						shape.TextWrap = true;
					}

				}
				if (textBody.p != null && (textBody.p.Length) != 0)
				{
					if (textBody.p[0] != null)
					{
						if (textBody.p[0].pPr != null)
						{
							// Recomputed here so that anchorCtr wins over the paragraph's
							// alignment. When the first paragraph has no pPr, the value set above
							// is kept.
							shape.AlignHorz = (textBody.bodyPr.anchorCtrSpecified && textBody.bodyPr.anchorCtr) ? HorizontalAlignment.Center : this.ToHorizontalAlignment(textBody.p[0].pPr.algn);
						}

						if (textBody.p[0].r != null && (textBody.p[0].r.Length) != 0)
						{
							if (textBody.p[0].r[0] != null)
							{
								if (textBody.p[0].r[0].rPr != null)
								{
									// All font settings come from the first run of the first
									// paragraph only.
									FontStyle fontStyle = FontStyle.Regular;
									if (textBody.p[0].r[0].rPr.bSpecified && textBody.p[0].r[0].rPr.b)
									{
										fontStyle |= FontStyle.Bold;
									}
									if (textBody.p[0].r[0].rPr.iSpecified && textBody.p[0].r[0].rPr.i)
									{
										fontStyle |= FontStyle.Italic;
									}
									if ((textBody.p[0].r[0].rPr.uSpecified) && (textBody.p[0].r[0].rPr.u != ST_TextUnderlineType.none))
									{
										fontStyle |= FontStyle.Underline;
									}
									if ((textBody.p[0].r[0].rPr.strikeSpecified) && (textBody.p[0].r[0].rPr.strike != ST_TextStrikeType.noStrike))
									{
										fontStyle |= FontStyle.Strikeout;
									}

									string fontName;
									// The font name falls back through latin, ea, cs, sym, the
									// theme font, and finally "Calibri".
									if (textBody.p[0].r[0].rPr.latin != null)
										fontName = textBody.p[0].r[0].rPr.latin.typeface;
									else if (textBody.p[0].r[0].rPr.ea != null)
										fontName = textBody.p[0].r[0].rPr.ea.typeface;
									else if (textBody.p[0].r[0].rPr.cs != null)
										fontName = textBody.p[0].r[0].rPr.cs.typeface;
									else if (textBody.p[0].r[0].rPr.sym != null)
										fontName = textBody.p[0].r[0].rPr.sym.typeface;
									else
										fontName = themeFontName;
									if (string.IsNullOrEmpty(fontName))
										fontName = "Calibri";

									// A Font is created only when a size is given. sz is in
									// hundredths of a point, so 1100 means 11.
									if (textBody.p[0].r[0].rPr.szSpecified)
									{
										float fontSize = textBody.p[0].r[0].rPr.sz / 100f;

										// For these four script fonts, the style becomes Italic
										// alone, replacing any bold, underline or strikeout set
										// above.
										if (fontName.Equals("Monotype Corsiva") || fontName.Equals("Brush Script MT") || fontName.Equals("Vivaldi") || fontName.Equals("Palace Script MT"))
											fontStyle = FontStyle.Italic;

										shape.Font = new Font(fontName, fontSize, fontStyle);
									}
									Color? textColor = this.GetFillColor(textBody.p[0].r[0].rPr.noFill, textBody.p[0].r[0].rPr.solidFill, textBody.p[0].r[0].rPr.pattFill,
										textBody.p[0].r[0].rPr.gradFill, textBody.p[0].r[0].rPr.blipFill, styleSheet, blips, imageTable);
									// The text colour falls back from the run's fill to the theme
									// font colour, and then to White.
									if (textColor == null && themeFontColor != null)
										textColor = themeFontColor;
									shape.ForeColor = textColor ?? Color.White;
								}
							}
						}
					}
					// Paragraphs are joined with "\n" and their runs are concatenated. Empty runs
					// add nothing, so a paragraph without runs still adds a line break.
					StringBuilder text = new StringBuilder();
					for (int paragraphIndex = 0; paragraphIndex < textBody.p.Length; paragraphIndex++)
					{
						if (paragraphIndex != 0)
						{
							text.Append("\n");
						}
						for (int runIndex = 0; (textBody.p[paragraphIndex].r != null && runIndex < textBody.p[paragraphIndex].r.Length); runIndex++)
						{
							if (!string.IsNullOrEmpty(textBody.p[paragraphIndex].r[runIndex].t))
							{
								text.Append(textBody.p[paragraphIndex].r[runIndex].t);
							}
						}
					}
					shape.Text = text.ToString();
					// CanRenderText is switched on only when the open-flag bit is clear and the
					// text is non-empty.
					if (((int)this.openFlags & 1073741824) == 0 && !string.IsNullOrEmpty(shape.Text))
					{
						shape.CanRenderText = true;
					}
				}
				HorizontalAlignment horizontalAlignment = shape.AlignHorz;
				VerticalAlignment verticalAlignment = shape.AlignVert;
				// The orientation may remap both alignments; they are written back only when the
				// mapping succeeds.
				if (this.TryMapAlignmentsForOrientation(shape.TextOrientation, ref horizontalAlignment, ref verticalAlignment))
				{
					shape.AlignHorz = horizontalAlignment;
					shape.AlignVert = verticalAlignment;
				}
			}
			// Camera shapes are not added to the sheet here. They are gathered per sheet name in
			// CameraShapes, with the list created on first use.
			if (shape is SpreadCameraShape)
			{
				added = true;
				List<SpreadCameraShape> spreadCameraShapes = null;
				if (CameraShapes.ContainsKey(sheet.SheetName))
				{
					spreadCameraShapes = (List<SpreadCameraShape>)CameraShapes[sheet.SheetName];
				}
				else
				{
					spreadCameraShapes = new List<SpreadCameraShape>();
					CameraShapes.Add(sheet.SheetName, spreadCameraShapes);
				}
				spreadCameraShapes.Add((SpreadCameraShape)shape);
			}
			else
				added = ExcelSheetImporter.AddShapeUniquely(sheet, shape);
			if (added)
			{
				if (useAnchor)
				{
					// The anchor is stored only for unrotated shapes that move with cells. In the
					// transform path the anchor is null.
					if (shape.DynamicMove && shape.RotationAngle == 0)
						shape.bkd = anchor;
				}
				if (shape.Visible)
				{
					if (!sheet.DrawingContainer.m_bn(shape, anchor))
					{
						// When the container check fails, a rotated moving shape gets its bkd
						// value recomputed from the container before m_b(false) is called.
						if (shape.RotationAngle != 0 && shape.DynamicMove)
						{
							shape.bkd = sheet.DrawingContainer.m_ds(shape, anchor);
						}
						shape.m_b(false);
					}
				}
			}

			// This runs even when the shape was not added. Setting XmlResolver to null stops the
			// document from resolving external resources.
			if (shapeExtension != null)
			{
				System.Xml.XmlDocument document = new System.Xml.XmlDocument();
				document.XmlResolver = null;
				document.LoadXml(shapeExtension.OuterXml);
				// Each deserializer gets its own reader positioned at the root. Object properties
				// are applied first and shape properties last.
				using (System.Xml.XmlNodeReader objectReader = new System.Xml.XmlNodeReader(document.FirstChild))
				{
					shape.DeserializeObjectProps(objectReader);
				}
				using (System.Xml.XmlNodeReader shapeReader = new System.Xml.XmlNodeReader(document.FirstChild))
				{
					shape.DeserializeShapeProps(shapeReader);
				}
			}
		}
		// added is still false for a frame or wrapper that built nothing.
		return added;
	}
}
