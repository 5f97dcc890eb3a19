/*
 * Moves DrawingML drawing data between a worksheet's drawing part and the spread objects: the two
 * ToSpread overloads read a parsed drawing, hand its images and shapes to the spread, and match
 * each chart relationship to the graphic frame that references it, while ToObject gathers shapes
 * and charts back into a drawing for saving. On load, images are wrapped as Blip objects keyed by
 * relationship id, and the matching of charts to anchors goes through FindChartName,
 * FindChartAnchor and IsChartFrame. With document caching on, anchors already taken over by the
 * spread are removed from the drawing's anchor arrays before the drawing is stored or handed back.
 * ToObject and RemoveOutOfRangeAnchors share the row and column limits, and anchors beyond them
 * are dropped before a drawing is built.
 */
namespace FarPoint.Excel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using GrapeCity.IO.Packaging;
	using GrapeCity.Spreadsheet.IO.OpenXml;
	using FarPoint.Excel.EntityClassLibrary;
	using FarPoint.Excel.EntityClassLibrary.DrawingML;
	using FarPoint.Excel.EntityClassLibrary.DrawingEx;
	using PackageRelationship = System.IO.Packaging.PackageRelationship;
	using PackageRelationshipCollection = System.IO.Packaging.PackageRelationshipCollection;
	using PackUriHelper = System.IO.Packaging.PackUriHelper;
	using TargetMode = System.IO.Packaging.TargetMode;

	/// <summary>
	/// Used to map drawing data objects from the file to Spread.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]

	public class DrawingSynchronizer
	{
		/// <summary>
		/// Column and row counts of an Excel worksheet grid; RemoveOutOfRangeAnchors compares an
		/// anchor's starting cell against them.
		/// </summary>
		const int MAXCOLUMN = 16384;
		const int MAXROW = 1048576;
		/// <summary>
		/// Loads one sheet's drawing part found through the cache: it builds blips from the image
		/// relationships and passes the whole drawing to the spread, or, for JalneFenXml7, one
		/// anchor at a time. It then imports the charts and, when caching, stores what is left of
		/// the drawing under sheetIndex in the cache. The only return statement returns true.
		/// </summary>
		public static bool ToSpread(
            JalneFenRead spread, 
            CT_OfficeStyleSheet themes, 
            short sheetIndex, 
            XFile drawingFile, 
            ObjectsDeserializer objectMapper,
            ExcelOpenFlags openflags)
		{
            // Either caching flag is enough, because the mask test is nonzero when at least one of
            // the two bits is set.
            bool isDocumentCaching = ((openflags & (ExcelOpenFlags.DocumentCaching | ExcelOpenFlags.DocumentCachingOnly)) != 0);
            bool isSpreadWin = (spread is ISupportedProduct) && ((ISupportedProduct)spread).Product == SupportedProduct.SpreadWin ;
			// The drawing is fetched from the deserializer by file name and is dereferenced below
			// without a null check.
			CT_Drawing1 drawing = objectMapper.GetObject<CT_Drawing1>(drawingFile.FileName);
			// The image lookup can return null, so both loops below test imageFiles before reading
			// its length.
			XFile[] imageFiles = drawingFile.GetFileListByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
			

			// The same cache state supplies the image streams here and receives the finished
			// drawing at the end.
			CacheContext.CacheState drawingPackagePart = objectMapper.Cache;

			List<Blip> blips = null;
			Hashtable imgHashTable = null;
			// IOptimizedExcel2 readers get a Hashtable keyed by relationship id, while the other
			// readers get a List; the collection that is not built stays null and is passed as
			// null to ExcelSetShape below.
			if (spread is IOptimizedExcel2)
			{
				imgHashTable = new Hashtable();
				for (int i = 0; imageFiles != null && i < imageFiles.Length; i++)
				{
					Blip blip = new Blip();
					blip.Id = drawingFile.GetIDByName(imageFiles[i].FileName);
					blip.Name = Path.GetFileName(imageFiles[i].FileName);

					Stream stream = drawingPackagePart.GetPart(imageFiles[i].FileName);
					blip.Stream = stream;

					// Hashtable.Add throws if two image files resolve to the same relationship id.
					imgHashTable.Add(blip.Id, blip);
				}
				// JalneFenXml7 readers take shapes one anchor at a time further down, so the
				// whole-drawing call is skipped for them.
				if( !(spread is JalneFenXml7))
					((IOptimizedExcel2)spread).ExcelSetShapeBlips(sheetIndex, themes, drawing, imgHashTable);
			}
			else
			{
				// The list keeps the order of the image files, and ExcelSetShapes receives it
				// whole.
				blips = new List<Blip>();
				for (int i = 0; imageFiles != null && i < imageFiles.Length; i++)
				{
					Blip blip = new Blip();
					blip.Id = drawingFile.GetIDByName(imageFiles[i].FileName);
					blip.Name = Path.GetFileName(imageFiles[i].FileName);
					blip.Stream =  drawingPackagePart.GetPart(imageFiles[i].FileName);

					blips.Add(blip);
				}
				if (!(spread is JalneFenXml7))
					((JalneFenXml)spread).ExcelSetShapes(sheetIndex, themes, drawing, blips);
			}

			// In the JalneFenXml7 path every anchor is pushed to the spread separately, and charts
			// are matched per anchor, not per chart file.
			if (spread is JalneFenXml7)
			{
				JalneFenXml7 excelx = (JalneFenXml7)spread;
				// Anchors are flattened in a fixed order (absolute, then one-cell, then two-cell),
				// and the index i of this list is what chart warnings report.
				ArrayList list = new ArrayList();
				List<CT_AbsoluteAnchor> absList = new List<CT_AbsoluteAnchor>();
				List<CT_OneCellAnchor> oneCellList = new List<CT_OneCellAnchor>();
				List<CT_TwoCellAnchor> twoCellList = new List<CT_TwoCellAnchor>();
				//Include for optimized loading
				List<object> delList = new List<object>();
				if (drawing.absoluteAnchor != null)
				{
					list.AddRange(drawing.absoluteAnchor);
					// The non-short-circuit & gives the same result as && on these two bools. The
					// typed copies are kept only for SpreadWin caching, where they are pruned
					// below.
					if (isSpreadWin & isDocumentCaching)
					{
						absList.AddRange(drawing.absoluteAnchor);
					}
				}
				if (drawing.oneCellAnchor != null)
				{
					list.AddRange(drawing.oneCellAnchor);
					if (isSpreadWin & isDocumentCaching)
					{
						oneCellList.AddRange(drawing.oneCellAnchor);
					}
				}
				if (drawing.twoCellAnchor != null)
				{
					list.AddRange(drawing.twoCellAnchor);
					if (isSpreadWin & isDocumentCaching )
					{
						twoCellList.AddRange(drawing.twoCellAnchor);
					}
				}
				// Both classic chart and chartEx relationships are collected, so either kind can
				// match a graphic frame.
				XFile[] chartFiles = drawingFile.GetFileListByType(new string[]{"http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart","http://schemas.microsoft.com/office/2014/relationships/chartEx"});
				int chartCount = 0;
				int j = 0;
			    int chartFilesCount = chartFiles != null ? chartFiles.Length : 0;
				// Every anchor is compared against every chart file, so the work grows as anchors
				// times chart files; one-cell anchors are never tested for charts because only
				// absolute and two-cell anchors are checked.
				for (int i = 0; i < list.Count; i++)
				{
					// ExcelSetShape reports whether the anchor held a graphical object frame; for
					// SpreadWin such anchors are queued for removal from the cached drawing.
					bool isGraphicalObjectFrame = excelx.ExcelSetShape(sheetIndex, themes, list[i], blips, imgHashTable);
                    if (isSpreadWin & isGraphicalObjectFrame)
                    {
                        delList.Add(list[i]);
                    }
				    // j is reset for each anchor so the full chart list is scanned again.
				    j = 0;
					while (j < chartFilesCount)
					{
						XFile item = chartFiles[j];
						string chartRelId = drawingFile.GetIDByName(chartFiles[j].FileName);
						string graphicalObjectName = string.Empty;
						bool isChartEx = false;
						object obj = list[i];
						if ((obj is CT_AbsoluteAnchor && FindChartName(((CT_AbsoluteAnchor)obj).Item, chartRelId, ref graphicalObjectName))
							|| (obj is CT_TwoCellAnchor && FindChartName(((CT_TwoCellAnchor)obj).Item, chartRelId, ref graphicalObjectName)))
						{
						    // chartCount rises only on success, so loaded charts get dense
						    // indices; if the first matching chart fails and the second loads, the
						    // second gets index 0.
						    bool flag2 = ChartAxisBuilder.ReadObjectsFromFile(spread, item, sheetIndex, chartCount, graphicalObjectName, isChartEx, chartRelId, obj, themes, objectMapper, default(System.Drawing.Rectangle));
							if (flag2)
							{
								chartCount++;
							}
							else
							{
								// The failed chart is reported with its anchor's position in the
								// flattened list.
								spread.ExcelChartReader.AddImportChartWaring(false, graphicalObjectName, sheetIndex, i);
							}
						}
						j++;
					}
				}
				// For SpreadWin caching, anchors already turned into graphic frames are taken out
				// so the cached drawing keeps only the rest.
				if (isSpreadWin & isDocumentCaching)
				{
					if (delList.Count > 0)
					{
						for (int i = 0; i < delList.Count; i++)
						{
							object obj = delList[i];
							if (obj is CT_AbsoluteAnchor)
							{
								absList.Remove((CT_AbsoluteAnchor)obj);
							}
							else if (obj is CT_OneCellAnchor)
							{
								oneCellList.Remove((CT_OneCellAnchor)obj);
							}
							else if (obj is CT_TwoCellAnchor)
							{
								twoCellList.Remove((CT_TwoCellAnchor)obj);
							}
						}
						// An empty list becomes null, not an empty array, which is what the null
						// checks before caching rely on.
						drawing.absoluteAnchor = absList.Count > 0 ? absList.ToArray() : null;
						drawing.oneCellAnchor = oneCellList.Count > 0 ? oneCellList.ToArray() : null;
						drawing.twoCellAnchor = twoCellList.Count > 0 ? twoCellList.ToArray() : null;
						absList.Clear();
						oneCellList.Clear();
						twoCellList.Clear();
						delList.Clear();
					}
				}

            }
			else
			{
				//Get the chart related to activesheet
				XFile[] charts = drawingFile.GetFileListByType(new string[] { "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart", "http://schemas.microsoft.com/office/2014/relationships/chartEx" });

				// In this path each chart file is first located in the drawing through
				// FindChartAnchor and is then imported once.
				if (charts != null && charts.Length > 0)
				{
					List<CT_AbsoluteAnchor> absList = new List<CT_AbsoluteAnchor>();
					List<CT_TwoCellAnchor> twoCellList = new List<CT_TwoCellAnchor>();
					//Include for optimized loading
					List<object> delList = new List<object>();
					// Add all the anchor into separate list(s) in case of optimized loading.
					if (!isSpreadWin && isDocumentCaching)
					{
						if (drawing.absoluteAnchor != null)
						{
							absList.AddRange(drawing.absoluteAnchor);
						}
						if (drawing.twoCellAnchor != null)
						{
							twoCellList.AddRange(drawing.twoCellAnchor);
						}
					}
					int chartCount = 0;
					for (int i = 0; i < charts.Length; i++)
					{
						XFile chartxfile = charts[i];
						string chartRelId = drawingFile.GetIDByName(charts[i].FileName);
						string graphicalObjectName = string.Empty;
						bool isChartEx;
						object anchor;
						// FindChartAnchor leaves anchor null when no frame references the
						// relationship id; a null anchor fails both type tests on the next line,
						// so that chart is skipped.
						FindChartAnchor(drawing, chartRelId, ref graphicalObjectName, out isChartEx, out anchor);
						// FindChartName runs again on the found anchor, confirming the match and
						// setting graphicalObjectName a second time.
						if ((anchor is CT_AbsoluteAnchor && FindChartName(((CT_AbsoluteAnchor)anchor).Item, chartRelId, ref graphicalObjectName))
							|| (anchor is CT_TwoCellAnchor && FindChartName(((CT_TwoCellAnchor)anchor).Item, chartRelId, ref graphicalObjectName)))
						{
						    bool flag2 = ChartAxisBuilder.ReadObjectsFromFile(spread, chartxfile, sheetIndex, chartCount, graphicalObjectName, isChartEx, chartRelId, anchor, themes, objectMapper, default(System.Drawing.Rectangle));
							if (flag2)
							{
								// If the document not cached add to list.
								if (!isSpreadWin && isDocumentCaching)
								{
									// Only successfully read charts are removed from the cached
									// drawing, so a chart that failed to load stays among its
									// anchors.
									delList.Add(anchor);
								}
								chartCount++;
							}
							else
							{
								// Here i is the chart file's index, not an anchor position as in
								// the JalneFenXml7 path.
								spread.ExcelChartReader.AddImportChartWaring(false, graphicalObjectName, sheetIndex, i);
							}
						}
					}
					// Do the filtering of the anchor list after adding all chart anchor.
					if (!isSpreadWin && isDocumentCaching)
					{
						if (delList.Count > 0)
						{
							for (int i = 0; i < delList.Count; i++)
							{
								object obj = delList[i];
								if (obj is CT_AbsoluteAnchor)
								{
									absList.Remove((CT_AbsoluteAnchor)obj);
								}
								else if (obj is CT_TwoCellAnchor)
								{
									twoCellList.Remove((CT_TwoCellAnchor)obj);
								}
							}
							drawing.absoluteAnchor = absList.Count > 0 ? absList.ToArray() : null;
							drawing.twoCellAnchor = twoCellList.Count > 0 ? twoCellList.ToArray() : null;
							absList.Clear();
							twoCellList.Clear();
							delList.Clear();
						}
					}
				}
			}
			// For SpreadWin any parsed drawing is cached; otherwise it is cached only while at
			// least one anchor array is still non-null after pruning.
			if(isDocumentCaching && drawingFile!= null)
			{
				if ((isSpreadWin && drawing != null) || (drawing != null && (drawing.absoluteAnchor != null || drawing.oneCellAnchor != null || drawing.twoCellAnchor != null)))
				{
					drawingPackagePart.Drawings.Add(sheetIndex, drawing);
				}
			}
			return true;
		}

        /// <summary>
        /// Reads a drawing straight from its package part: images and chart parts come from the
        /// part's own relationships, not from the cache. Only JalneFenXml7 readers do anything
        /// here, and the result is the outcome of the last chart import tried, which is false when
        /// no chart matched.
        /// </summary>
        public static bool ToSpread(
            JalneFenRead spread, 
            CT_OfficeStyleSheet themes, 
            short sheetIndex, 
            ref CT_Drawing1 drawing, 
            PackagePart packagePart, 
            bool isDocumentCaching, 
            ImportContext importContext = null)
        {
            // This stays false for readers other than JalneFenXml7 and for drawings in which no
            // anchor matched a chart relationship.
            bool isValidChart = false; ;
            if (spread is JalneFenXml7)
            {
                JalneFenXml7 excelx = (JalneFenXml7)spread;
                ArrayList list = new ArrayList();
                List<CT_AbsoluteAnchor> absList = new List<CT_AbsoluteAnchor>();
                List<CT_OneCellAnchor> oneCellList = new List<CT_OneCellAnchor>();
                List<CT_TwoCellAnchor> twoCellList = new List<CT_TwoCellAnchor>();
                //Include for optimized loading
                List<object> delList = new List<object>();
                // The same flattening as in the first overload; here the typed copies depend only
                // on isDocumentCaching, with no product check.
                if (drawing.absoluteAnchor != null)
                {
                    list.AddRange(drawing.absoluteAnchor);
                    if (isDocumentCaching)
                    {
                        absList.AddRange(drawing.absoluteAnchor);
                    }
                }
                if (drawing.oneCellAnchor != null)
                {
                    list.AddRange(drawing.oneCellAnchor);
                    if (isDocumentCaching)
                    {
                        oneCellList.AddRange(drawing.oneCellAnchor);
                    }
                }
                if (drawing.twoCellAnchor != null)
                {
                    list.AddRange(drawing.twoCellAnchor);
                    if (isDocumentCaching)
                    {
                        twoCellList.AddRange(drawing.twoCellAnchor);
                    }
                }

                List<Blip> blips = new List<Blip>();
                List<string> chartRelIdCollection = new List<string>();
                List<PackagePart> chartPackagePartCollection = new List<PackagePart>();
                // Relationships with an External target are skipped, so only parts inside the
                // package are opened.
                PackageRelationshipCollection xPackageRelationships = packagePart.GetRelationships();
                foreach (PackageRelationship rel in xPackageRelationships)
                {
                    if (rel.TargetMode != TargetMode.External)
                    {
                        if (rel.RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image" ||
                            rel.RelationshipType == "http://schemas.microsoft.com/office/2014/relationships/chartEx" ||
                            rel.RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart")
                        {
                            // A relative target such as "../media/image1.png" becomes
                            // "/xl/media/image1.png", which works when the target sits one folder
                            // below /xl.
                            string targetUrl = rel.TargetUri.OriginalString.Replace("../", "/xl/");
                            PackagePart targetPart = new PackagePart(packagePart.Package.GetPart(PackUriHelper.CreatePartUri(new Uri(targetUrl, UriKind.RelativeOrAbsolute))));
                            if (rel.RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image")
                            {
                                Blip blip = new Blip();
                                blip.Id = rel.Id;
                                blip.Name = Path.GetFileName(targetPart.Uri.OriginalString);

                                // The image bytes are copied into a MemoryStream that the blip
                                // holds; the package part stream itself is not kept.
                                Stream stream = targetPart.GetStream();
                                Stream astream = new MemoryStream();
                                stream.CopyTo(astream);

                                blip.Stream = astream;

                                blips.Add(blip);
                            }
                            else
                            {
                                // The chart parts and their relationship ids are stored in
                                // parallel lists, so index j pairs a chart part with its id.
                                chartPackagePartCollection.Add(targetPart);
                                chartRelIdCollection.Add(rel.Id);
                            }
                        } 
                    }                 
                }

                var index = 0;
                var chartPartCount = chartRelIdCollection.Count;

                for (int i = 0; i < list.Count; i++)
                {
                    // No image hashtable exists in this path, so null is passed and ExcelSetShape
                    // works from the blip list.
                    bool isGraphicalObjectFrame = excelx.ExcelSetShape(sheetIndex, themes, list[i], blips, null);
                    if (isGraphicalObjectFrame)
                    {
                        // Unlike the first overload, graphic frame anchors are queued for removal
                        // here whatever the product.
                        delList.Add(list[i]);
                    }

                    for (var j = 0; j < chartPartCount; j++)
                    {
                        string chartRelId = chartRelIdCollection[j];
                        string graphicalObjectName = string.Empty;
                        bool isChartEx = false;
                        object obj = list[i];
                        if ((obj is CT_AbsoluteAnchor && FindChartName(((CT_AbsoluteAnchor)obj).Item, chartRelId, ref graphicalObjectName))
                            || (obj is CT_TwoCellAnchor && FindChartName(((CT_TwoCellAnchor)obj).Item, chartRelId, ref graphicalObjectName)))
                        {
                            // index counts only charts that loaded, giving each new chart the next
                            // free slot; the chart part is passed directly from the parallel list.
                            isValidChart = ChartAxisBuilder.ImportChart(spread, null, sheetIndex, index, graphicalObjectName, isChartEx, chartRelId, obj, themes, null, default(System.Drawing.Rectangle), true, chartPackagePartCollection[j], importContext);
                            if (isValidChart)
                            {
                                index++;
                            }
                            else
                            {
                                spread.ExcelChartReader.AddImportChartWaring(false, graphicalObjectName, sheetIndex, i);
                            }
                        }
                    }
                }

                // Pruning rewrites the caller's drawing through the ref parameter, with emptied
                // arrays set to null.
                if (isDocumentCaching && delList.Count > 0)
                {
                    for (int i = 0; i < delList.Count; i++)
                    {
                        object obj = delList[i];
                        if (obj is CT_AbsoluteAnchor)
                        {
                            absList.Remove((CT_AbsoluteAnchor)obj);
                        }
                        else if (obj is CT_OneCellAnchor)
                        {
                            oneCellList.Remove((CT_OneCellAnchor)obj);
                        }
                        else if (obj is CT_TwoCellAnchor)
                        {
                            twoCellList.Remove((CT_TwoCellAnchor)obj);
                        }
                    }
                    drawing.absoluteAnchor = absList.Count > 0 ? absList.ToArray() : null;
                    drawing.oneCellAnchor = oneCellList.Count > 0 ? oneCellList.ToArray() : null;
                    drawing.twoCellAnchor = twoCellList.Count > 0 ? twoCellList.ToArray() : null;
                    absList.Clear();
                    oneCellList.Clear();
                    twoCellList.Clear();
                    delList.Clear();
                }
            }
            return isValidChart;
        }

        /// <summary>
        /// Searches an anchor item for a graphic frame that references chartRelId, and descends
        /// into both group shape types item by item until one matches. It returns true and sets
        /// graphicalObjectName only when the matching frame has non-visual properties; otherwise it
        /// returns false and leaves the name unchanged.
        /// </summary>
        static bool FindChartName(object anchorItem, string chartRelId, ref string graphicalObjectName)
		{
			bool flag;

			if (anchorItem is CT_GraphicalObjectFrame)
			{
				CT_GraphicalObjectFrame item = anchorItem as CT_GraphicalObjectFrame;
				// A frame that matches but lacks nvGraphicFramePr or cNvPr falls through to the
				// final false, as if it did not match.
				flag = IsChartFrame(item, chartRelId);
				if (flag)
				{
					if (item.nvGraphicFramePr != null && item.nvGraphicFramePr.cNvPr != null)
					{
						graphicalObjectName = item.nvGraphicFramePr.cNvPr.name;
						return true;
					}
				}
			}
			else if (anchorItem is CT_GroupShape)
			{
				CT_GroupShape group = anchorItem as CT_GroupShape;
				if (group.Items != null)
				{
					for (int j = 0; j < group.Items.Length; j++)
					{
						object anchor1 = group.Items[j];
						// Group items are searched depth-first, and the first nested match ends
						// the search.
						flag = FindChartName(anchor1, chartRelId, ref graphicalObjectName);
						if (flag)
						{
							return true;
						}
					}
				}
			}
			else if (anchorItem is CT_GroupShape1)
			{
				CT_GroupShape1 group = anchorItem as CT_GroupShape1;
				if (group.Items != null )
				{
					for (int j = 0; j < group.Items.Length; j++)
					{
						object anchor1 = group.Items[j];
						flag = FindChartName(anchor1, chartRelId, ref graphicalObjectName);
						if (flag)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Finds the first anchor whose item references chartRelId. Absolute anchors are searched
		/// only when the drawing has no two-cell array at all; on no match anchor stays null, and
		/// isChartEx is always left false.
		/// </summary>
		static void FindChartAnchor(CT_Drawing1 drawing, string chartRelId, ref string graphicalObjectName, out bool isChartEx, out object anchor)
		{
			bool flag = false;
			isChartEx = false;
			anchor = null;
			if (drawing.twoCellAnchor != null)
			{
				foreach (CT_TwoCellAnchor item in drawing.twoCellAnchor)
				{
					if (item.Item!=null)
					{
						flag = FindChartName(item.Item, chartRelId, ref graphicalObjectName);
						if (flag)
						{
							anchor = item;
							return;
						}
					}
				}
			}
			else if (drawing.absoluteAnchor != null)
			{
				foreach (CT_AbsoluteAnchor item in drawing.absoluteAnchor)
				{
					if (item.Item != null)
					{
						flag = FindChartName(item.Item, chartRelId, ref graphicalObjectName);
						if (flag)
						{
							anchor = item;
							return;
						}
					}
				}
			}
			return;
		}

		/// <summary>
		/// A frame counts as a chart frame when its graphicData uri is the DrawingML chart or
		/// chartex namespace and any attribute on any child element equals the relationship id.
		/// Only attribute values are compared, not attribute names, so an element such as one with
		/// r:id="rId3" matches "rId3".
		/// </summary>
		static bool IsChartFrame(CT_GraphicalObjectFrame graphicFrame, string chartRelID)
		{
			if (graphicFrame != null &&
				graphicFrame.graphic != null && graphicFrame.graphic.graphicData != null)
			{
				if (graphicFrame.graphic.graphicData.uri == "http://schemas.openxmlformats.org/drawingml/2006/chart" || graphicFrame.graphic.graphicData.uri == "http://schemas.microsoft.com/office/drawing/2014/chartex")
				{
					foreach (XmlElement xmlElement in graphicFrame.graphic.graphicData.Any)
					{
						if (xmlElement.HasAttributes)
						{
							for (int i = 0; i < xmlElement.Attributes.Count; i++)
							{
								if (xmlElement.Attributes[i].Value.Equals(chartRelID))
								{
									return true;
								}
							}

						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the drawing to save for one sheet, filling blips and chartList along the way.
		/// SpreadWin writers that implement JalneFenWrite2 return shapes and charts together and
		/// get chart spaces built here; other writers return shapes, and their charts come from
		/// ExcelChartWriter. It returns null when no anchor and no chart remain.
		/// </summary>
		public static CT_Drawing1 ToObject(JalneFenWrite spread, short sheetIndex, List<Blip> blips, List<BlipChart> chartList, ExcelSaveFlags saveFlags)
		{
			bool isSpreadWin = (spread is ISupportedProduct) && ((ISupportedProduct)spread).Product == SupportedProduct.SpreadWin ;
			List<CT_AbsoluteAnchor> absList = new List<CT_AbsoluteAnchor>();
			List<CT_OneCellAnchor> oneCellList = new List<CT_OneCellAnchor>();
			List<CT_TwoCellAnchor> twoCellList = new List<CT_TwoCellAnchor>();

			if (isSpreadWin && (spread is JalneFenWrite2))
			{
				((JalneFenWrite2)spread).ExcelGetShapesAndCharts(sheetIndex, absList, oneCellList, twoCellList, blips, chartList);
				// The list is walked from the end, and each entry's position i is the chart index
				// passed to the chart space builders.
				for (int i = chartList.Count - 1; i >= 0; i--)
				{
					if (chartList[i] != null)
					{
						// The entry's IsChartEx flag chooses between the chartEx builder, which
						// also yields style and color objects, and the classic chart space; the
						// graphic data uri is set to match.
						if (chartList[i].IsChartEx)
						{
							var chartSpaceEx = new EntityClassLibrary.DrawingEx.CT_ChartSpace();
							var chartStyle = new EntityClassLibrary.DrawingEx.CT_ChartStyle();
							var colorMap = new EntityClassLibrary.DrawingEx.CT_ColorStyle();
							ChartAxisBuilder.BuildExChartSpace(spread, sheetIndex, i, ref chartSpaceEx, ref chartStyle, ref colorMap, saveFlags);
							chartList[i].ChartSpaceEx = chartSpaceEx;
							chartList[i].ChartStyle = chartStyle;
							if (chartList[i].GraphicalObject != null)
							{
								chartList[i].GraphicalObject.graphicData.uri = "http://schemas.microsoft.com/office/drawing/2014/chartex";
							}
						}
						else
						{
							chartList[i].ChartSpace = ChartAxisBuilder.BuildChartSpace(spread, sheetIndex, i, saveFlags);
							if (chartList[i].GraphicalObject != null)
							{
								chartList[i].GraphicalObject.graphicData.uri = "http://schemas.openxmlformats.org/drawingml/2006/chart";
							}
						}						
					}
				}
			}
			else
			{
				((JalneFenXml)spread).ExcelGetShapes(sheetIndex, absList, oneCellList, twoCellList, blips);
				//Get the chart related to activesheet
				if (spread.ExcelChartWriter != null)
				{
					// Each chart index up to this count is asked for its anchor; a chart with no
					// anchor is skipped and never added to chartList.
					int chatCount = spread.ExcelChartWriter.ExcelGetChartCount(sheetIndex);
					for (int i = 0; i < chatCount; i++)
					{
						string chartName;
						CT_TwoCellAnchor anchor;
						spread.ExcelChartWriter.ExcelGetChartAnchor(sheetIndex, i, out chartName, out anchor);
						if (anchor != null)
						{
							BlipChart chart = new BlipChart();
							chart.Name = chartName;
							EntityClassLibrary.DrawingML.CT_ChartSpace chartSpace = ChartAxisBuilder.BuildChartSpace(spread, sheetIndex, i, saveFlags);
							chart.ChartSpace = chartSpace;
							// When the anchor holds a graphic frame, its graphic is replaced by a
							// fresh object carrying only the chart uri, and that object is shared
							// with the BlipChart.
							CT_GraphicalObjectFrame graphicFrame = anchor.Item as CT_GraphicalObjectFrame;// graphicalObjectFrame element
							if (graphicFrame != null)
							{
								graphicFrame.graphic = new CT_GraphicalObject();
								graphicFrame.graphic.graphicData = new CT_GraphicalObjectData();
								graphicFrame.graphic.graphicData.uri = "http://schemas.openxmlformats.org/drawingml/2006/chart";
								chart.GraphicalObject = graphicFrame.graphic;
							}

							chartList.Add(chart);
							// The chart anchor is added to the two-cell list only when the
							// enhanced shape engine is off.
							if (!((IBackwardCompatibility)spread).EnhancedShapeEngine)
							{
								twoCellList.Add(anchor);
							}
						}
					}
				}
			}

			// Out-of-range anchors are dropped before the emptiness check, so a sheet whose only
			// anchors were out of range and that has no charts yields null.
			RemoveOutOfRangeAnchors(absList, oneCellList, twoCellList);

			// chartList is counted too, so a drawing with no anchor arrays is still returned while
			// charts exist.
			if (absList.Count == 0 && oneCellList.Count == 0 && twoCellList.Count == 0 && chartList.Count ==0 )
				return null;
			var drawing = new CT_Drawing1(spread as IUnsupportedData, sheetIndex);
			if (absList.Count > 0)
				drawing.absoluteAnchor = absList.ToArray();
			if (oneCellList.Count > 0)
				drawing.oneCellAnchor = oneCellList.ToArray();
			if (twoCellList.Count > 0)
				drawing.twoCellAnchor = twoCellList.ToArray();
			return drawing;
		}


        /// <summary>
        /// Drops one-cell and two-cell anchors whose starting row or column is greater than MAXROW
        /// or MAXCOLUMN; a value equal to the limit is kept. Absolute anchors have no cell position
        /// and are left unchecked, and either list may be null.
        /// </summary>
        private static void RemoveOutOfRangeAnchors(
            List<CT_AbsoluteAnchor> absList, 
            List<CT_OneCellAnchor> oneCellList, 
            List<CT_TwoCellAnchor> twoCellList)
        {
            //checking column and row index for one cell anchors.
            for (int i = 0; oneCellList != null && i < oneCellList.Count; )
            {
                if (oneCellList[i].from.row > MAXROW || oneCellList[i].from.col > MAXCOLUMN)
                {
                    // The index is not advanced after a removal, because RemoveAt shifts the next
                    // anchor into slot i and that anchor must still be checked.
                    oneCellList.RemoveAt(i);
                }
                else
                    i = i + 1;
            }
            for (int i = 0; twoCellList != null && i < twoCellList.Count; )
            {
                if (twoCellList[i].from.row > MAXROW || twoCellList[i].from.col > MAXCOLUMN)
                {
                    twoCellList.RemoveAt(i);
                }
                else
                    i = i + 1;
            }
        }
    }
}
