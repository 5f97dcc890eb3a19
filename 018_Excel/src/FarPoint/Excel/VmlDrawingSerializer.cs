/*
 * Converts worksheet comments and pictures to and from the VML drawing part of a spreadsheet
 * package. On reading, LoadNoteAndPictureShapes or ReadVmlObjectsWithCache walk each shape of a
 * deserialized CT_VMLDrawing and use its ClientData object type to pick ReadNoteShape or
 * ReadPictShape. Note visibility goes into the caller's shapeHash by cell address and visible note
 * shapes into noteHash, while pictures are handed to the workbook. On writing, CreateVmlDrawing
 * builds a shape layout and shape types and turns each ExcelNoteShape or ExcelPictShape into a
 * CT_Shape3 through CreateNoteShape or CreatePictShape, both ending with CreateClientData. Reader
 * and writer share one encoding for anchors, flips, rotation and move/size flags, so a change on
 * one side needs the matching change on the other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using FarPoint.Excel.EntityClassLibrary.DrawingVML;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary;
using GrapeCity.IO.Packaging;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// All members are static, so no state is kept between calls; the only shared state is the
    /// hashtables, deserializer and workbook objects the callers pass in.
    /// </summary>
    class VmlDrawingSerializer
    {
        #region Constants
        private const int SHAPE_TYPE_ID_LENGTH = 16384;
        private const int SHAPE_STYLE_LENGTH = 1048576;
        private const string SHAPE_TYPE_ID = "_x0000_t202";
        private const string SHAPE_TYPE_ID_COMMENT = "202";
        private const string COMMENT_SHAPE_TYPE_PATH = @"m,l,21600r21600,l21600,xe";
        private const string SHAPE_TYPE_COORDSIZE = "21600, 21600";
        private const string SHAPE_ID = "_x0000_s";
        /// <summary>
        /// Base of note shape ids: CreateNoteShape adds the shape's position in the array given to
        /// CreateVmlDrawing, so index 0 gives _x0000_s1025 and index 3 gives _x0000_s1028.
        /// </summary>
        private const int DEFAULT_SHAPE_ID = 1025;
        /// <summary>
        /// Each note shape's type attribute carries this value, which is SHAPE_TYPE_ID with a
        /// leading '#', so notes point at the shape type that CreateNoteShapeType builds.
        /// </summary>
        private const string COMMENT_SHAPE_TYPE_ID = "#" + SHAPE_TYPE_ID;
        /// <summary>
        /// The two note styles differ only in visibility. ReadNoteShape treats a style that holds
        /// both position:absolute and visibility:visible as a shown note, so NOTE_SHOW_STYLE reads
        /// back as visible and NOTE_HIDDEN_STYLE as hidden.
        /// </summary>
        private const string NOTE_HIDDEN_STYLE = @"position:absolute;visibility:hidden";
        private const string NOTE_SHOW_STYLE = @"position:absolute;visibility:visible";
        private const string pictStyle = @"position:absolute;";
        private const string NOTE_FILL_COLOR = "#ffffe1";
        private const string TEXTBOX_STYLE = @"mso-direction-alt:auto;text-align:left";
        /// <summary>
        /// Shadow offset in EMU that is left out when a picture shadow is written; at EMU_PER_POINT
        /// it equals 2pt (25400 / 12700). When reading, it fills in an offset component that is
        /// absent.
        /// </summary>
        private const int DEFAULT_SHADOW_OFFSET = 25400;
        private const float EMU_PER_POINT = 12700f;
        /// <summary>
        /// A picture shadow's opacity is written only when it differs from this value.
        /// </summary>
        private const int DEFAULT_SHADOW_OPACITY = 65535;
        #endregion Constants
        #region Methods
        /// <summary>
        /// Reads the VML part straight from the package part p, so p must be non-null;
        /// ReadPictShape also uses p to resolve image relationships. shapeHash is cleared first,
        /// but noteHash is not, so notes build up across calls that share one noteHash. A null
        /// drawing or a null shapeHash means nothing is read. Every path that does not throw
        /// returns true.
        /// </summary>
        public static bool LoadNoteAndPictureShapes(JalneFenRead wb, CT_OfficeStyleSheet sheet, short sheetIndex, Hashtable shapeHash, Hashtable noteHash, ExcelOpenFlags flags, PackagePart p = null)
        {
            // read in vml drawing
            CT_VMLDrawing vmlDraw = ExcelXMLHelpers.CreateObjectFromStream(p.GetStream(), typeof(CT_VMLDrawing)) as CT_VMLDrawing;
            // convert the CT_VMLDrawing into CT_Shape
            if (vmlDraw != null && shapeHash != null)
            {
                shapeHash.Clear();
                int length = 0;
                CT_ShapeWithTyle[] shapes = vmlDraw.shapeWithType;

                if (shapes != null)
                {
                    for (int i = 0; i < shapes.Length; i++)
                    {
                        CT_Shape3 shape = shapes[i].shape;
                        CT_ClientData cd = null;
                        // The last CT_ClientData among the shape's items wins, and its ObjectType
                        // picks the branch below. A shape without any ClientData item is skipped.
                        foreach (object v in shape.Items)
                        {
                            {
                                if (v is CT_ClientData)
                                    cd = (CT_ClientData)v;
                            }
                        }
                        if (cd != null)
                        {
                            switch (cd.ObjectType)
                            {
                                case ST_ObjectType.Note:
                                    ReadNoteShape(wb, sheetIndex, shape, shapeHash, noteHash); // note shape
                                    // Notes are read whatever the shape engine setting is; only
                                    // pictures depend on EnhancedShapeEngine below.
                                    continue;
                                case ST_ObjectType.Pict:
                                    break;
                                default:
                                    continue;
                            }
                            // Picture shapes are turned into ExcelPictShape objects here only
                            // while the workbook's EnhancedShapeEngine is off; otherwise Pict
                            // shapes are passed over.
                            if (!((IBackwardCompatibility)wb).EnhancedShapeEngine)
                            {
                                // pict object
                                ArrayList clientDataElementNames = new ArrayList(shape.ItemsElementName);
                                int indexCD = clientDataElementNames.IndexOf(ItemsChoiceType9.ClientData);
                                CT_ClientData aClientData = (CT_ClientData)shape.Items[indexCD];
                                ArrayList clientDataValues = new ArrayList(aClientData.ItemsElementName);

                                // A Pict shape qualifies only when its ClientData has a Camera or
                                // an FmlaPict element. CreateClientData writes both for every
                                // picture, so pictures written by this class qualify. length
                                // counts the qualifying pictures and is passed on as their index.
                                if (clientDataValues.Contains(ItemsChoiceType8.Camera) || clientDataValues.Contains(ItemsChoiceType8.FmlaPict))
                                {
                                    ReadPictShape(wb, sheetIndex, shape, shapeHash, noteHash, null, null, length, p); // shape
                                    length++;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Runs ReadVmlObjectsWithCache with a fresh notes table and no flags. Document caching is
        /// therefore off, and the visible notes gathered are dropped when the call returns, so only
        /// shapeHash reaches the caller.
        /// </summary>
        public static bool ReadVmlObjects(JalneFenRead wb, CT_OfficeStyleSheet sheet, short sheetIndex, XFile xRels, ObjectsDeserializer des, Hashtable shapeHash)
        {
            return ReadVmlObjectsWithCache(wb, sheet, sheetIndex, xRels, des, shapeHash, new Hashtable(), ExcelOpenFlags.NoFlagsSet);
        }
        /// <summary>
        /// Gets the drawing from des by the relationship file's name instead of reading a stream,
        /// then runs the same shape loop as LoadNoteAndPictureShapes. When caching is on, it also
        /// remembers whether any note or qualifying picture was read, so the part can be listed in
        /// the cache.
        /// </summary>
        public static bool ReadVmlObjectsWithCache(JalneFenRead wb, CT_OfficeStyleSheet sheet, short sheetIndex, XFile xRels, ObjectsDeserializer des, Hashtable shapeHash, Hashtable noteHash, ExcelOpenFlags flags)
        {
            // read in vml drawing
            CT_VMLDrawing vmlDraw = des.GetObject<CT_VMLDrawing>(xRels.FileName);

            bool hasElements = false;
            // Either DocumentCaching or DocumentCachingOnly turns caching on. With neither flag
            // set, hasElements never becomes true and the cache state is left untouched.
            bool DocCaching = ((flags & (ExcelOpenFlags.DocumentCaching | ExcelOpenFlags.DocumentCachingOnly)) != 0);

            // convert the CT_VMLDrawing into CT_Shape
            if (vmlDraw != null)
            {
                if (shapeHash != null)
                {
                    shapeHash.Clear();
                    int length = 0;

                    CT_ShapeWithTyle[] shapes = vmlDraw.shapeWithType;
                    if (shapes != null)
                    {

                        for (int i = 0; i < shapes.Length; i++)
                        {
                            CT_Shape3 shape = shapes[i].shape;
                            CT_ClientData cd = null;
                            foreach (object v in shape.Items)
                            {
                                {
                                    if (v is CT_ClientData)
                                        cd = (CT_ClientData)v;
                                }
                            }
                            if (cd != null)
                            {
                                switch (cd.ObjectType)
                                {
                                    case ST_ObjectType.Note:
                                        ReadNoteShape(wb, sheetIndex, shape, shapeHash, noteHash); // note shape
                                        // Under caching a note marks the drawing as having
                                        // content; without caching the loop simply moves on, and
                                        // the two continue statements differ only in that.
                                        if (!DocCaching)
                                            continue;
                                        hasElements = true;
                                        continue;
                                    case ST_ObjectType.Pict:
                                        break;
                                    default:
                                        continue;
                                }
                                if (!((IBackwardCompatibility)wb).EnhancedShapeEngine)
                                {
                                    // pict object
                                    ArrayList clientDataElementNames = new ArrayList(shape.ItemsElementName);
                                    int indexCD = clientDataElementNames.IndexOf(ItemsChoiceType9.ClientData);
                                    CT_ClientData aClientData = (CT_ClientData)shape.Items[indexCD];
                                    ArrayList clientDataValues = new ArrayList(aClientData.ItemsElementName);

                                    if (clientDataValues.Contains(ItemsChoiceType8.Camera) || clientDataValues.Contains(ItemsChoiceType8.FmlaPict))
                                    {
                                        ReadPictShape(wb, sheetIndex, shape, shapeHash, noteHash, des, xRels, length, null); // shape
                                        length++;
                                        if (DocCaching)
                                            hasElements = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // Example: with DocumentCaching set and a drawing holding one note, xRels.FileName
                // is added to VmlDrawingParts once. A drawing whose shapes are all of other object
                // types adds nothing.
                if (DocCaching && hasElements)
                {
                    CacheContext.CacheState cacheState = des.Cache;
                    cacheState.VmlDrawingParts.Add(xRels.FileName);
                }
            }
            return true;
        }
        /// <summary>
        /// Create the shape type which is used to create shapes for pictures.
        /// </summary>
        private static CT_Shapetype CreatePictureShapeType()
        {
            // Builds the shape type that picture shapes refer to as "#_x0000_t75" in
            // CreatePictShape. Unlike the note shape type, it adds a lock that keeps the aspect
            // ratio and a path with extrusion turned off. A new instance is built for the
            // drawing's own shapeType and another for each picture shape.
            CT_Shapetype shapeType = new CT_Shapetype();

            #region shape type attributes
            shapeType.id = "_x0000_t75";

            shapeType.spt = "75";

            //m@4@5l@4@11@9@11@9@5xe
            shapeType.path1 = "m@4@5l@4@11@9@11@9@5xe";

            // shape attributes

            shapeType.coordsize = SHAPE_TYPE_COORDSIZE;

            #endregion

            #region shape type structure
            // generate stroke element with default values for attributes

            List<CT_Stroke> CT_StrokeList = new List<CT_Stroke>();
            CT_Stroke aCT_Stroke = new CT_Stroke();
            aCT_Stroke.joinstyleSpecified = true;
            aCT_Stroke.joinstyle = ST_StrokeJoinStyle.miter;
            CT_StrokeList.Add(aCT_Stroke);

            shapeType.stroke = CT_StrokeList.ToArray(); ;

            // generate lock element with default values for attributes

            CT_Lock[] aCT_LockList = new CT_Lock[1];
            CT_Lock aCT_Lock = new CT_Lock();
            aCT_Lock.ext = ExtMode.edit;
            aCT_Lock.aspectratio = ST_TrueFalse.t;
            aCT_Lock.aspectratioSpecified = true;
            aCT_LockList[0] = aCT_Lock;

            shapeType.@lock = aCT_LockList;

            // generate path elements

            #region first path element
            List<CT_Path> CT_PathList = new List<CT_Path>();
            CT_Path aCT_Path = new CT_Path();
            aCT_Path.gradientshapeokSpecified = true;
            aCT_Path.gradientshapeok = ST_TrueFalse.t;
            aCT_Path.connecttypeSpecified = true;
            aCT_Path.connecttype = ST_ConnectType.rect;
            aCT_Path.extrusionokSpecified = true;
            aCT_Path.extrusionok = ST_TrueFalse.f;
            CT_PathList.Add(aCT_Path);

            shapeType.path = CT_PathList.ToArray();

            #endregion first path element
            #endregion shape type structure

            return shapeType;
        }
        /// <summary>
        /// Write out all comments and pictures in a worksheet in the form of a vml drawing CtVmlDrawing.
        /// </summary>
        public static CT_VMLDrawing CreateVmlDrawing(JalneFenWrite wb, short sheetIndex, int sheetId, ExcelShape[] shapes)
        {
            // Pairs each note or picture with a newly built shape type. Entries of any other
            // ExcelShape subtype are skipped but still advance i, so a note's id follows its
            // position in the whole array: for shapes {picture, note} the note gets _x0000_s1026.
            // Output order follows the input array. An empty array yields a drawing with a layout,
            // a shape type and no shapes; shapes itself must not be null.
            CT_VMLDrawing vmlDrawing = new CT_VMLDrawing();
            vmlDrawing.shapeLayout = CreateShapeLayout(sheetId);
            vmlDrawing.shapeType = CreatePictureShapeType();
            List<CT_ShapeWithTyle> ctShapes = new List<CT_ShapeWithTyle>();
            for (int i = 0; i < shapes.Length; i++)
            {
                if (shapes[i] is ExcelNoteShape)
                {
                    ExcelNoteShape noteShape = shapes[i] as ExcelNoteShape;
                    if (noteShape != null)
                    {
                        CT_ShapeWithTyle ctShape = new CT_ShapeWithTyle();
                        ctShape.shape = CreateNoteShape(wb, sheetIndex, i, noteShape);
                        ctShape.shapetype = CreateNoteShapeType();
                        ctShapes.Add(ctShape);
                    }
                }
                else if (shapes[i] is ExcelPictShape)
                {
                    ExcelPictShape pictShape = (ExcelPictShape)shapes[i];
                    if (pictShape != null)
                    {
                        CT_ShapeWithTyle ctShape = new CT_ShapeWithTyle();
                        ctShape.shape = CreatePictShape(wb, sheetIndex, i, pictShape);
                        ctShape.shapetype = CreatePictureShapeType();
                        ctShapes.Add(ctShape);
                    }
                }
            }
            vmlDrawing.shapeWithType = ctShapes.ToArray();
            return vmlDrawing;
        }
        /// <summary>
        /// The idmap data is the sheet id written with invariant number formatting, so sheet 3
        /// gives "3" and no locale-specific digits reach the part.
        /// </summary>
        private static CT_ShapeLayout CreateShapeLayout(int sheetId)
        {
            CT_ShapeLayout obj = new CT_ShapeLayout();
            obj.ext = ExtMode.edit;
            obj.extSpecified = true;

            obj.idmap = new CT_IdMap();
            obj.idmap.data = sheetId.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            // shapeID shouldn't be the same for every sheet
            obj.idmap.extSpecified = true;
            obj.idmap.ext = ExtMode.edit;
            
            return obj;
        }
        /// <summary>
        /// Create the shape type to be used to create shapes that contain comments.
        /// </summary>
        private static CT_Shapetype CreateNoteShapeType()
        {
            // Builds the shape type that note shapes point to through COMMENT_SHAPE_TYPE_ID. It
            // has a mitered stroke and a path that allows gradient shapes and rectangle
            // connections. It has no lock element, unlike the picture shape type.
            CT_Shapetype shapeType = new CT_Shapetype();

            #region shape type attributes
            shapeType.id = SHAPE_TYPE_ID;

            shapeType.spt = SHAPE_TYPE_ID_COMMENT;

            //m,l,21600r21600,l21600,xe
            shapeType.path1 = COMMENT_SHAPE_TYPE_PATH;

            // shape attributes

            shapeType.coordsize = SHAPE_TYPE_COORDSIZE;

            #endregion

            #region shape type structure
            // generate stroke element with default values for attributes

            List<CT_Stroke> CT_StrokeList = new List<CT_Stroke>();
            CT_Stroke aCT_Stroke = new CT_Stroke();
            aCT_Stroke.joinstyleSpecified = true;
            aCT_Stroke.joinstyle = ST_StrokeJoinStyle.miter;
            CT_StrokeList.Add(aCT_Stroke);

            shapeType.stroke = CT_StrokeList.ToArray(); ;

            // generate path elements

            #region first path element
            List<CT_Path> CT_PathList = new List<CT_Path>();
            CT_Path aCT_Path = new CT_Path();
            aCT_Path.gradientshapeokSpecified = true;
            aCT_Path.gradientshapeok = ST_TrueFalse.t;
            aCT_Path.connecttypeSpecified = true;
            aCT_Path.connecttype = ST_ConnectType.rect;
            CT_PathList.Add(aCT_Path);

            shapeType.path = CT_PathList.ToArray();

            #endregion first path element
            #endregion shape type structure

            return shapeType;
        }

        /// <summary>
        /// Deserialialize the CtShape and connect it with its corresponding cell. This method will only
        /// deserialize shapes that contain pictures.
        /// </summary>
        private static void ReadPictShape(JalneFenRead wb, short sheetIndex, CT_Shape3 shape, Hashtable shapeHash, Hashtable noteHash, ObjectsDeserializer des, XFile xRels, int index, PackagePart p)
        {
            // Turns one picture shape into an ExcelPictShape. Style, fill, stroke and image data
            // are read first. The shape object is built only when ClientData holds an Anchor, and
            // it is handed on only for a JalneFenXml3 workbook whose product is WorkbookXmlOnly. A
            // shape without a ClientData element is left alone.
            ArrayList elementNames = new ArrayList(shape.ItemsElementName);
            int indexCD = elementNames.IndexOf(ItemsChoiceType9.ClientData);
            if (indexCD != -1)
            {
                CT_ClientData cd = (CT_ClientData)shape.Items[indexCD];
                ArrayList elements = new ArrayList(cd.ItemsElementName);

                string style = shape.style;
                // shape.style must be non-null here. Removing spaces lets "rotation: 45" and
                // "rotation:45" parse alike, and the flip check below works the same way.
                style = style.Replace(" ", string.Empty);
                // set RotateAngle
                int rotateAngle = 0;

                // Example: "position:absolute;rotation:45;z-index:1" is cut from "rotation:" to
                // the next ';', giving "rotation:45"; dropping the nine-character prefix leaves
                // "45", and with no "fd" suffix the angle becomes 45 * 65596 = 2951820.
                // "rotation:2951820fd" gives 2951820 unchanged. Text that isn't a number makes
                // Convert.ToInt32 throw a FormatException.
                if (style.IndexOf("rotation:", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    int splitIndex = style.IndexOf("rotation:");
                    string splitStyleString = style.Substring(splitIndex);

                    int index2 = splitStyleString.IndexOf(';');
                    if (index2 != -1)
                        splitStyleString = splitStyleString.Substring(0, index2);
                    splitStyleString = splitStyleString.Substring(9);
                    if (splitStyleString.Contains("fd"))
                    {
                        splitIndex = splitStyleString.IndexOf("fd");
                        splitStyleString = splitStyleString.Substring(0, splitIndex);
                        rotateAngle = Convert.ToInt32(splitStyleString);
                    }
                    else
                    {
                        rotateAngle = Convert.ToInt32(splitStyleString) * 65596;
                    }
                }

                // set Flipped
                bool bFlippedH = false;
                bool bFlippedV = false;

                // The flip value up to the next ';' is searched for x and y in any case. "flip:x
                // y", as CreatePictShape writes it, sets both flags, and "flip:y" sets only the
                // vertical one.
                if (style.IndexOf("flip:", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    int splitIndex = style.IndexOf("flip:", StringComparison.OrdinalIgnoreCase);
                    string splitStyleString = style.Substring(splitIndex);

                    int index2 = splitStyleString.IndexOf(';');
                    if (index2 != -1)
                        splitStyleString = splitStyleString.Substring(0, index2);
                    if (splitStyleString.ToLower().Contains("x"))
                    {
                        bFlippedH = true;
                    }
                    if (splitStyleString.ToLower().Contains("y"))
                    {
                        bFlippedV = true;
                    }
                }

                Color fillColor = Color.White;
                string opacity = string.Empty;
                int indexFill = elementNames.IndexOf(ItemsChoiceType9.fill);
                if (indexFill != -1)
                {
                    CT_Fill aFill = (CT_Fill)shape.Items[indexFill];
                    opacity = aFill.opacity;
                }
                // VmlColor combines the color text with the fill element's opacity, if there is
                // one. When fillcolor is missing, the RGB is forced to white but the alpha that
                // VmlColor produced is kept, so a fill opacity still applies.
                fillColor = ExcelXMLHelpers.VmlColor(shape.fillcolor, opacity);
                if (string.IsNullOrEmpty(shape.fillcolor))
                    fillColor = Color.FromArgb(fillColor.A, Color.White.R, Color.White.G, Color.White.B);

                // set SpreadLineDashing, LineColor
                int indexStroke = elementNames.IndexOf(ItemsChoiceType9.stroke);
                // These defaults hold when there is no stroke element or no dashstyle: a solid
                // line. The line color still comes from strokecolor below, with its RGB forced to
                // black when strokecolor is empty.
                DashStyle spreadDashStyle = DashStyle.Solid;
                Color lineColor = Color.Black;
                opacity = string.Empty;
                if (indexStroke != -1)
                {
                    CT_Stroke strokeValue = (CT_Stroke)shape.Items[indexStroke];
                    string strstrokeStyle = strokeValue.dashstyle;
                    // From here on, opacity holds the stroke's opacity. Without a stroke element,
                    // it stays empty.
                    opacity = strokeValue.opacity;

                    if (!string.IsNullOrEmpty(strstrokeStyle))
                    {
                        spreadDashStyle = ExcelXMLHelpers.FromVmlDashStyle(strstrokeStyle);
                    }
                }
                lineColor = ExcelXMLHelpers.VmlColor(shape.strokecolor, opacity);
                if (string.IsNullOrEmpty(shape.strokecolor))
                    lineColor = Color.FromArgb(lineColor.A, Color.Black.R, Color.Black.G, Color.Black.B);
                
                // ImageData
                int indexImg = elementNames.IndexOf(ItemsChoiceType9.imagedata);
                System.IO.Stream image = null;
                if(indexImg != -1)
                {
                    // The image is found through relationship relid on part p, so p must be the
                    // drawing's package part. The relative target is made absolute by replacing
                    // "../" with "/xl/"; for example, "../media/image1.png" becomes
                    // "/xl/media/image1.png".
                    CT_ImageData imgData = (CT_ImageData)shape.Items[indexImg];
                    if(imgData != null && !string.IsNullOrEmpty(imgData.relid))
                    {
                        System.IO.Packaging.PackageRelationship rId = p.GetRelationship(imgData.relid);
                        string imgLocation = rId.TargetUri.OriginalString.Replace("../", "/xl/");
                        System.IO.Packaging.PackagePart origimgPart = p.Package.GetPart(
                            new Uri(imgLocation, UriKind.RelativeOrAbsolute));
                        System.IO.Stream origimgStream = origimgPart.GetStream();
                        MemoryStream imgStream = new MemoryStream();

                        // The source stream is copied whole into memory in 4096-byte chunks until
                        // Read returns 0. The copy is then rewound to position 0 so that whoever
                        // reads the Blip starts at the first byte.
                        int Length = 4096;
                        int bytesRead;
                        // Or any reasonable size, because we don't know the size of the stream.
                        Byte[] _read = new Byte[Length];

                        do
                        {
                            bytesRead = origimgStream.Read(_read, 0, Length);
                            if (bytesRead > 0)
                                imgStream.Write(_read, 0, bytesRead);
                        }
                        while (bytesRead != 0);

                        imgStream.Seek(0, SeekOrigin.Begin);
                        image = imgStream;
                    }
                }

                // PictInformation
                int indexF = elements.IndexOf(ItemsChoiceType8.FmlaPict);
                // An Anchor element is required before any shape is built. FmlaPict is optional,
                // and the formula stays null when it is absent.
                int indexA = elements.IndexOf(ItemsChoiceType8.Anchor);
                if (indexA != -1)
                {
                    string pictFormula = null;
                    if (indexF != -1)
                        pictFormula = cd.Items[indexF].ToString();
                    ExcelPictShape aShape = new ExcelPictShape(pictFormula, wb, sheetIndex, cd);

                    // Set up values from CtVmlShape
                    // set Shadow properties
                    int indexShadow = elementNames.IndexOf(ItemsChoiceType9.shadow);
                    // Shadow settings apply only when the shadow's on attribute is present and is
                    // "t" or "true". Otherwise ShadowOn and the other shadow properties keep the
                    // values ExcelPictShape starts with. Color, opacity and offset are each set
                    // only when their text is non-empty.
                    if(indexShadow != -1)
                    {
                        CT_Shadow aShadow = shape.Items[indexShadow] as CT_Shadow;
                        if(aShadow != null)
                        {
                            if(aShadow.onSpecified ) 
                            {
                                if(aShadow.Enabled == ST_TrueFalse.t || aShadow.Enabled == ST_TrueFalse.@true)
                                {
                                    aShape.ShadowOn = true;
                                    if(!string.IsNullOrEmpty(aShadow.color))
                                    {
                                        aShape.ShadowColor = ExcelXMLHelpers.VmlColor(aShadow.color, string.Empty);
                                    }
                                    if(!string.IsNullOrEmpty(aShadow.opacity))
                                    {
                                        aShape.ShadowOpacity = ExcelXMLHelpers.VmlOpacity(aShadow.opacity);
                                    }
                                    if(!string.IsNullOrEmpty(aShadow.offset))
                                    {
                                        // if no unit is specified, "the default unit is points (pt)"
                                        string[] offsetString = aShadow.offset.Trim().Split(',');
                                        // The offset is split at the comma into X and Y, and each
                                        // part is converted to EMU by VmlLengthInEmu. Example:
                                        // "3pt,1pt" sets both values, while "3pt" alone sets X and
                                        // gives Y DEFAULT_SHADOW_OFFSET.
                                        aShape.ShadowOffSetX = (offsetString.Length < 1) ? DEFAULT_SHADOW_OFFSET : ExcelXMLHelpers.VmlLengthInEmu(offsetString[0]);
                                        aShape.ShadowOffSetY = (offsetString.Length < 2) ? DEFAULT_SHADOW_OFFSET : ExcelXMLHelpers.VmlLengthInEmu(offsetString[1]);
                                    }
                                    
                                }
                            }
                        }
                    }
                
                    // set SpreadLineDashing, LineColor
                    aShape.SpreadLineDashing = spreadDashStyle;
                    aShape.LineColor = lineColor;

                    // set SpreadLineWeight
                    float weightDecimal = 0.0f;
                    // Example: strokeweight "1.5PT" is lowercased, "pt" is removed and "1.5"
                    // parses to 1.5. A missing weight or one that doesn't parse leaves
                    // SpreadLineWeight at its initial value.
                    if (shape.strokeweight != null && float.TryParse(shape.strokeweight.ToLower().Replace("pt", string.Empty).Trim(), out weightDecimal))
                    {
                        aShape.SpreadLineWeight = weightDecimal;
                    }

                    string anchor = cd.Items[indexA].ToString();

                    anchor = anchor.Trim();
                    
                    // Only an anchor with exactly eight values is applied, in this order: left
                    // column, left offset, top row, top offset, right column, right offset, bottom
                    // row, bottom offset, which is the order CreateClientData writes. Example: "1,
                    // 15, 2, 10, 4, 20, 6, 5" gives LeftColumn 1, LeftOffSet 15, TopRow 2 and so
                    // on; the space after each comma is accepted by Convert.ToInt32. Any other
                    // count leaves the bounds untouched.
                    string[] anchorArray = anchor.Split(',');
                    //ST_Anchor_MPN values
                    if (anchorArray.Length == 8)
                    {
                        aShape.LeftColumn = Convert.ToInt32(anchorArray[0]);
                        aShape.LeftOffSet = Convert.ToInt32(anchorArray[1]);
                        aShape.TopRow = Convert.ToInt32(anchorArray[2]);
                        aShape.TopOffSet = Convert.ToInt32(anchorArray[3]);

                        aShape.RightColumn = Convert.ToInt32(anchorArray[4]);
                        aShape.RightOffSet = Convert.ToInt32(anchorArray[5]);
                        aShape.BottomRow = Convert.ToInt32(anchorArray[6]);
                        aShape.BotomOffSet = Convert.ToInt32(anchorArray[7]);
                    }

                    // set size properties
                    int aFlag = elements.IndexOf(ItemsChoiceType8.SizeWithCells);
                    int mFlag = elements.IndexOf(ItemsChoiceType8.MoveWithCells);
                    if (aFlag != -1)
                    {
                        string aString = cd.Items[aFlag].ToString();
                        if (!string.IsNullOrEmpty(aString))
                        {
                            if (aString.ToLower() == "item" || aString.ToLower() == "true")
                            {
                                aShape.SizeWithCells = false;
                            }
                        }
                    }
                    if (mFlag != -1)
                    {
                        string mString = cd.Items[mFlag].ToString();
                        if (!string.IsNullOrEmpty(mString))
                        {
                            if (mString.ToLower() == "item" || mString.ToLower() == "true")
                            {
                                aShape.MoveWithCells = false;
                            }
                        }
                    }

                    // add PrintObject property
                    int printIndex = elements.IndexOf(ItemsChoiceType8.PrintObject);
                    // Only the text "false", in any case, clears PrintObject. This matches the
                    // writer, which emits False only when PrintObject is false.
                    if (printIndex != -1)
                    {
                        string printStr = cd.Items[printIndex].ToString();
                        if (!string.IsNullOrEmpty(printStr) && printStr.ToLower() == "false")
                        {
                            aShape.PrintObject = false;
                        }
                    }

                    // Add AutoPict property
                    int autoPictFlag = elements.IndexOf(ItemsChoiceType8.AutoPict);
                    // AutoPict becomes true for "true" or "item". The writer always emits
                    // AutoPict, as either true or false.
                    if (autoPictFlag != -1)
                    {
                        string autoPictString = cd.Items[autoPictFlag].ToString();
                        if (!string.IsNullOrEmpty(autoPictString))
                        {
                            if (autoPictString.ToLower() == "true" || autoPictString.ToLower() == "item")
                            {
                                aShape.AutoPict = true;
                            }
                        }
                    }

                    // flip
                    aShape.FlippedHorizontal = bFlippedH;
                    aShape.FlippedVertical = bFlippedV;

                    // Shape Id for Spread Desktop
                    if (!string.IsNullOrEmpty(shape.spid))
                    {
                        // spid takes priority. The id attribute becomes SpId only for the Desktop
                        // product, and only when spid is empty.
                        aShape.SpId = shape.spid;
                    }
                    // id is not valid for desktop as in example file. spid is valid one here for desktop
                    else if (wb is ISupportedProduct && ((ISupportedProduct)wb).Product == SupportedProduct.Desktop && !string.IsNullOrEmpty(shape.id))
                    {
                        aShape.SpId = shape.id;
                    }

                    // Add Blip instance
                    if (image != null)
                    {
                        // A Blip is attached only when image data was loaded, and it takes the
                        // in-memory copy made above.
                        aShape.Blip = new Blip();
                        aShape.Blip.Stream = image;
                       
                    }

                    // Add RotateAngle
                    aShape.RotateAngle = rotateAngle;

                    // Add FillBackColor
                    aShape.FillBackColor = fillColor;

                    // Set Name
                    aShape.Name = ExcelXMLHelpers.GetNameFromShapeID(shape.id);

                    // ExcelAddPictShape is the one hand-off of the shape in this method. It is
                    // taken only for a JalneFenXml3 workbook whose product is WorkbookXmlOnly.
                    if (wb is JalneFenXml3 && wb is ISupportedProduct && ((ISupportedProduct)wb).Product == SupportedProduct.WorkbookXmlOnly)
                    {
                        // To hold all shapes in its collection except comment
                        ((JalneFenXml3)wb).ExcelAddPictShape(sheetIndex, aShape);
                    }
                }
            }
        }
        /// <summary>
        /// Deserialialize the CtShape and connect it with its corresponding cell. This method will only
        /// deserialize shapes that contain notes.
        /// </summary>
        private static void ReadNoteShape(JalneFenRead wb, short sheetIndex, CT_Shape3 shape, Hashtable shapeHash, Hashtable noteHash)
        {
            // Records each note's initial visibility in shapeHash under its cell address, and
            // builds an ExcelNoteShape, placed by SetNoteBounds, only for visible notes.
            // Visibility comes from the style and, on SpreadWin, also from a true Visible element,
            // which can turn it on but never off. A note without ClientData, Row or Column is
            // ignored.
            bool isDesktop = false;
            if (wb is ISupportedProduct)
            {
                isDesktop = ((ISupportedProduct)wb).Product == SupportedProduct.SpreadWin;
            }

            // Get the style information from the shape, continuing if it is empty.
            bool bVisibility = false;
            string style = shape.style;
            // A null or empty style becomes an empty string, so the checks below find the note
            // hidden instead of throwing. Spaces are removed first, so "visibility: visible" still
            // matches.
            style = string.IsNullOrEmpty(style) ? string.Empty : style.Replace(" ", string.Empty);
            // if position abosulte and visibility visible, the note is initially displayed
            if (style.IndexOf("position:absolute", StringComparison.OrdinalIgnoreCase) != -1
                && style.IndexOf("visibility:visible", StringComparison.OrdinalIgnoreCase) != -1)
                bVisibility = true;

            // find ClientData element
            ArrayList elementNames = new ArrayList(shape.ItemsElementName);
            int index = elementNames.IndexOf(ItemsChoiceType9.ClientData);
            if (index != -1)
            {
                CT_ClientData cd = (CT_ClientData)shape.Items[index];
                ArrayList elements = new ArrayList(cd.ItemsElementName);

                int rowFlag = elements.IndexOf(ItemsChoiceType8.Row);
                int colFlag = elements.IndexOf(ItemsChoiceType8.Column);
                // add Visible
                if (isDesktop)
                {
                    int visibleFlag = elements.IndexOf(ItemsChoiceType8.Visible);
                    if (visibleFlag != -1)
                    {
                        // The item is cast to ST_TrueFalseBlank, so the deserializer must have
                        // produced that enum for Visible. The values true, t, True and Item count
                        // as shown.
                        ST_TrueFalseBlank aValue = (ST_TrueFalseBlank)cd.Items[visibleFlag];
                        if (aValue == ST_TrueFalseBlank.@true || aValue == ST_TrueFalseBlank.t || aValue == ST_TrueFalseBlank.Item || aValue == ST_TrueFalseBlank.True)
                        {
                            bVisibility = true;
                        }
                    }
                }

                if (rowFlag != -1 && colFlag != -1)
                {
                    // Row and Column are parsed with int.Parse, so text that isn't a number
                    // throws. Example: Row "4" and Column "2" give the address GetCellCoords(4, 2)
                    // that keys both tables.
                    int aRow = int.Parse((string)cd.Items[rowFlag]);
                    int aCol = int.Parse((string)cd.Items[colFlag]);

                    // Store the visibility for each cell in the shapeHash
                    string address = ExcelXMLHelpers.GetCellCoords(aRow, aCol);
                    // For a duplicate address, the first note's visibility stays in shapeHash and
                    // later ones are ignored.
                    if (!shapeHash.ContainsKey(address))
                    {
                        shapeHash.Add(address, bVisibility);
                    }

                    // apply the note to each cell that visible
                    if (bVisibility)
                    {

                        ExcelNoteShape aShape = new ExcelNoteShape();
                        SetNoteBounds(wb, sheetIndex, aShape, cd);

                        // add new properties for Spread Desktop
                        if (isDesktop)
                        {
                            int movewithcellFlag = elements.IndexOf(ItemsChoiceType8.MoveWithCells);
                            // Move but don't size.
                            //From ECMA: "[The move property] is implicitly false in the absence of this [Client Data] element."
                            bool SetMove = false;
                            bool SetSize = false;
                            // A missing MoveWithCells or SizeWithCells counts as False. False for
                            // MoveWithCells sets SetSize, and False for SizeWithCells sets
                            // SetMove, so False/False gives MOVE_AND_SIZE, False/True gives
                            // MOVE_BUT_NO_SIZE and True/True gives NO_MOVE_OR_SIZE. This anchor is
                            // set on SpreadWin only.
                            if (movewithcellFlag != -1)
                            {
                                ST_TrueFalseBlank move = (ST_TrueFalseBlank)cd.Items[movewithcellFlag];
                                if (move == ST_TrueFalseBlank.False || move == ST_TrueFalseBlank.@false || move == ST_TrueFalseBlank.f)
                                    SetSize = true;
                            }
                            else
                                SetSize = true;

                            int sizewithcellFlag = elements.IndexOf(ItemsChoiceType8.SizeWithCells);
                            if (sizewithcellFlag != -1)
                            {
                                ST_TrueFalseBlank size = (ST_TrueFalseBlank)cd.Items[sizewithcellFlag];
                                if (size == ST_TrueFalseBlank.False || size == ST_TrueFalseBlank.@false || size == ST_TrueFalseBlank.f)
                                    SetMove = true;
                            }
                            else
                                SetMove = true;

                            if (SetMove && SetSize)
                            {
                                aShape.Anchor = AnchorProperties.MOVE_AND_SIZE_WITH_CELLS;
                            }
                            else if (SetSize && !SetMove)
                            {
                                aShape.Anchor = AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS;
                            }
                            else
                            {
                                aShape.Anchor = AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS;
                            }
                        }

                        // Hashtable.Add throws ArgumentException when another visible note already
                        // has this address. Only visible notes reach this line.
                        noteHash.Add(address, aShape);
                    }
                }
            }
        }
        /// <summary>
        /// Alpha is dropped here; the writer carries it separately as an opacity. Example:
        /// Color.FromArgb(128, 255, 0, 0) gives "#FF0000", with R, G and B each written as two
        /// uppercase hex digits.
        /// </summary>
        private static string ColorToHex(Color colorToSerialize)
        {
            return "#" + colorToSerialize.R.ToString("X2") + colorToSerialize.G.ToString("X2") + colorToSerialize.B.ToString("X2");
        }
        /// <summary>
        /// Example: alpha 128 gives 100 * 128 / 255 = 50, so "50%"; alpha 0 gives "0%".
        /// </summary>
        private static string AlphaToPercent(int alpha)
        {
            return ((int)Math.Round((double)((100 * alpha) / 255))) + "%";
        }
        /// <summary>
        /// Set the properties in the shape that will be serialized with the picture's values.
        /// </summary>
        private static CT_Shape3 CreatePictShape(JalneFenWrite wb, short sheetIndex, int shapeIndex, ExcelPictShape shape)
        {
            // Builds the VML shape for a picture. It sets a style string with position, size, flip
            // and rotation, then the colors, then child elements in this order: optional fill,
            // optional stroke, image data, ClientData and optional shadow. ReadPictShape parses
            // the style, stroke weight and shadow encodings back.
            CT_Shape3 shape1 = new CT_Shape3();

            bool isDesktop = false;
            if (wb is ISupportedProduct)
            {
                isDesktop = ((ISupportedProduct)wb).Product == SupportedProduct.SpreadWin;
            }

            #region shape attributes
            shape1.id = ExcelXMLHelpers.GetShapeIDFromName(shape.Name);

            shape1.type = "#_x0000_t75";
            shape1.fillcolor = NOTE_FILL_COLOR;
            shape1.style = pictStyle;
            // On SpreadWin the *InPixel properties feed the margins and size; other products use
            // Left, Top, Width and Height. In both cases each value is followed by "pt".
            if (isDesktop)
            {
                shape1.style += "margin-left:" + shape.LeftInPixel.ToString() + "pt;";
                shape1.style += "margin-top:" + shape.TopInPixel.ToString() + "pt;";
                shape1.style += "width:" + shape.WidthInPixel.ToString() + "pt;";
                shape1.style += "height:" + shape.HeightInPixel.ToString() + "pt;";
            }
            else
            {
                shape1.style += "margin-left:" + shape.Left.ToString() + "pt;";
                shape1.style += "margin-top:" + shape.Top.ToString() + "pt;";
                shape1.style += "width:" + shape.Width.ToString() + "pt;";
                shape1.style += "height:" + shape.Height.ToString() + "pt;";
            }

            // Example: Id 3 gives spid "_x0000_s1033". ReadPictShape copies spid back into SpId.
            shape1.spid = SHAPE_ID + (1030 + shape.Id).ToString(); // must be unique within the document

            // flip
            if (shape.FlippedHorizontal || shape.FlippedVertical)
            {
                // Examples: horizontal only gives "flip:x ;", vertical only gives "flip:y;", and
                // both give "flip:x  y;". Reading removes the spaces and looks for x and y, so
                // each form restores the same flags.
                shape1.style += "flip:";
                shape1.style += shape.FlippedHorizontal == true ? "x " : string.Empty;
                shape1.style += shape.FlippedVertical == true && shape.FlippedHorizontal == true ? " " : string.Empty;
                shape1.style += shape.FlippedVertical == true ? "y" : string.Empty;
                shape1.style += ";";
            }

            if (shape.RotateAngle != 0)
            {
                // Example: RotateAngle 2951820 divides by 65596 to 45, and 45 % 90 is 45, so
                // "rotation:2951820fd;" is written, and ReadPictShape takes that back as 2951820.
                // Integer division truncates, so 2951821 also gives 45.
                if ((((shape.RotateAngle / 65596) % 90) != 0))
                {
                    shape1.style += "rotation:" + shape.RotateAngle.ToString() + "fd;";
                }
                else
                {
                    shape1.style += "rotation:" + shape.RotateAngle.ToString() + ";";
                }

                // A rotated shape gets only "z-index:1;". An unrotated shape also gets
                // visibility:visible and mso-wrap-style:square, with no trailing ';'.
                shape1.style += "z-index:1;";
            }
            else
            {
                shape1.style += "z-index:1;visibility:visible;mso-wrap-style:square";
            }
       
            // Fill Backround Color
            shape1.fillcolor = ColorToHex(shape.FillBackColor);
            shape1.insetmode = ST_InsetMode.auto;
            shape1.insetmodeSpecified = true;

            #endregion shape attributes

            #region shape structure
            // The two lists must grow in step. The element name at each position tells the
            // serializer how to write the item at the same position, and the readers find items by
            // that shared index.
            List<Object> CT_ShapeChoice3List = new List<object>();
            List<ItemsChoiceType9> ItemsChoiceType9List = new List<ItemsChoiceType9>();

            // 1st add fill
            if (shape.FillBackColor.A < 255)
            {
                // A fill element is added only for a translucent fill; for example, alpha 128
                // writes opacity "50%". An opaque fill is expressed by fillcolor alone.
                ItemsChoiceType9List.Add(ItemsChoiceType9.fill);
                CT_Fill fill = new CT_Fill();
                fill.opacity = AlphaToPercent(shape.FillBackColor.A);
                CT_ShapeChoice3List.Add(fill);
            }

            // 2nd add stroke
            shape1.strokecolor = ColorToHex(shape.LineColor);

            // A stroke element is written only when the line is translucent or not solid, and it
            // carries only the attribute that differs. strokeweight is always written; for
            // example, 1.5 becomes "1.5pt", which ReadPictShape parses back.
            bool bStrokeOpacity = shape.LineColor.A < 255;
            bool bStrokeStyle = shape.SpreadLineDashing != DashStyle.Solid;
            shape1.strokeweight = shape.SpreadLineWeight.ToString() + "pt";

            if (bStrokeOpacity || bStrokeStyle)
            {
                ItemsChoiceType9List.Add(ItemsChoiceType9.stroke);
                CT_Stroke l = new CT_Stroke();
                if (bStrokeOpacity)
                {
                    l.opacity = AlphaToPercent(shape.LineColor.A);
                }
                if (bStrokeStyle)
                {
                    l.dashstyle = ExcelXMLHelpers.ToVmlDashStyle(shape.SpreadLineDashing);
                }
                CT_ShapeChoice3List.Add(l);
            }

            // add ImageData
            CT_ShapeChoice3List.Add(shape.ImageData);
            ItemsChoiceType9List.Add(ItemsChoiceType9.imagedata);

            // add ClientData by itself, and add values into it
            CT_ClientData clientData = CreateClientData(wb, sheetIndex, shape);
            // CreateClientData gives the picture its anchor, the move, size and print flags, the
            // formula, and the Camera element that lets the readers recognize it.
            CT_ShapeChoice3List.Add(clientData);
            ItemsChoiceType9List.Add(ItemsChoiceType9.ClientData);
            
            if (shape.ShadowOn)
            {
                //<v:shadow on="t" color="black" obscured="t" />
                ItemsChoiceType9List.Add(ItemsChoiceType9.shadow);
                CT_Shadow aCT_Shadow = new CT_Shadow();
                CT_ShapeChoice3List.Add(aCT_Shadow);
                aCT_Shadow.onSpecified = true;
                aCT_Shadow.Enabled = ST_TrueFalse.t;
                if (shape.ShadowType != MsoShadowType.MSO_SHADOW_OFFSET)
                {
                    aCT_Shadow.typeSpecified = true;
                    aCT_Shadow.ShadowKind = ST_ShadowType.single;
                }

                // Example offsets: ShadowOffSetX 38100 and ShadowOffSetY 12700 both differ from
                // DEFAULT_SHADOW_OFFSET and become "3pt" and "1pt", giving "3pt,1pt". Color is
                // written only when its ARGB differs from ExcelShape.DEFAULT_SHADOW_COLOR, opacity
                // only when it isn't 65535 (with an "f" suffix), and type single only for shadow
                // kinds other than MSO_SHADOW_OFFSET.
                if (ColorDefaults.ArgbOf(ExcelShape.DEFAULT_SHADOW_COLOR) != ColorDefaults.ArgbOf(shape.ShadowColorSource.GetColor()))
                {
                    aCT_Shadow.color = ColorToHex(shape.ShadowColorSource.GetColor());
                }
              
                if (DEFAULT_SHADOW_OPACITY != shape.ShadowOpacity)
                {
                    aCT_Shadow.opacity = shape.ShadowOpacity + "f";
                }
                string offsetX = shape.ShadowOffSetX != DEFAULT_SHADOW_OFFSET ? (shape.ShadowOffSetX / EMU_PER_POINT).ToString() + "pt" : string.Empty;
                string offsetY = shape.ShadowOffSetY != DEFAULT_SHADOW_OFFSET ? (shape.ShadowOffSetY / EMU_PER_POINT).ToString() + "pt" : string.Empty;
                aCT_Shadow.offset = offsetX + (string.IsNullOrEmpty(offsetX) ? string.Empty : ",") +  offsetY;
            }

            shape1.Items = CT_ShapeChoice3List.ToArray();
            shape1.ItemsElementName = ItemsChoiceType9List.ToArray();

            #endregion shape structure

            return shape1;
        }

        /// <summary>
        /// Set the properties in the shape that will be serialized with the comment's values.
        /// </summary>
        private static CT_Shape3 CreateNoteShape(JalneFenWrite wb, short sheetIndex, int shapeIndex, ExcelNoteShape shape)
        {
            // Builds a comment shape with a fixed element order: fill, shadow, path, textbox,
            // ClientData. The id uses invariant digits; for example, index 2 gives "_x0000_s1027".
            // The note gets the visible style only when both Visibility and Show are true, and
            // otherwise the hidden style.
            CT_Shape3 shape1 = new CT_Shape3();

            // This ID to be unique within the worksheet, we use the same way with Excel2007. 
            int shapeID = DEFAULT_SHAPE_ID + shapeIndex;
            shape1.id = SHAPE_ID + shapeID.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            shape1.type = COMMENT_SHAPE_TYPE_ID;
            if (shape.Visibility && shape.Show)
            {
                shape1.style = NOTE_SHOW_STYLE;
            }
            else
            {
                shape1.style = NOTE_HIDDEN_STYLE;
            }
            shape1.fillcolor = NOTE_FILL_COLOR;
            shape1.insetmode = ST_InsetMode.auto;
            shape1.insetmodeSpecified = true;
            #region shape structure
            List<Object> CT_ShapeChoice3List = new List<object>();
            List<ItemsChoiceType9> ItemsChoiceType9List = new List<ItemsChoiceType9>();

            CT_Fill fill = CreateNoteFill();
            CT_ShapeChoice3List.Add(fill);
            ItemsChoiceType9List.Add(ItemsChoiceType9.fill);

            CT_Shadow shadow = CreateNoteShadow(shape);
            CT_ShapeChoice3List.Add(shadow);
            ItemsChoiceType9List.Add(ItemsChoiceType9.shadow);

            CT_Path path = CreateNotePath(shape);
            CT_ShapeChoice3List.Add(path);
            ItemsChoiceType9List.Add(ItemsChoiceType9.path);

            CT_Textbox textBox = CreateNoteTextbox();
            CT_ShapeChoice3List.Add(textBox);
            ItemsChoiceType9List.Add(ItemsChoiceType9.textbox);

            CT_ClientData clientData = CreateClientData(wb, sheetIndex, shape);
            CT_ShapeChoice3List.Add(clientData);
            ItemsChoiceType9List.Add(ItemsChoiceType9.ClientData);

            shape1.Items = CT_ShapeChoice3List.ToArray();
            shape1.ItemsElementName = ItemsChoiceType9List.ToArray();


            #endregion shape structure

            return shape1;
        }

        private static CT_Fill CreateNoteFill()
        {
            // Only color2 is set, to the same pale color used as the note shape's fillcolor.
            CT_Fill fill = new CT_Fill();
            fill.color2 = NOTE_FILL_COLOR;
            return fill;
        }

        private static CT_Shadow CreateNoteShadow(ExcelShape shape)
        {

            // Every note gets a shadow element, switched on or off by ShadowOn. Its color is
            // Color.Black.Name, which is "Black", and obscured is always set. Unlike pictures, no
            // offset, opacity or type is carried.
            CT_Shadow shadow = new CT_Shadow();
            shadow.onSpecified = true;
            shadow.Enabled = shape.ShadowOn ? ST_TrueFalse.t : ST_TrueFalse.f;
            shadow.color = Color.Black.Name;
            shadow.obscuredSpecified = true;
            shadow.obscured = ST_TrueFalse.t;
            return shadow;
        }

        private static CT_Path CreateNotePath(ExcelShape shape)
        {
            // Every note path gets the connection type none and no other attribute.
            CT_Path CT_Path = new CT_Path();
            CT_Path.connecttypeSpecified = true;
            CT_Path.connecttype = ST_ConnectType.none;
            return CT_Path;
        }

        private static CT_Textbox CreateNoteTextbox()
        {
            // Only the style is set on the textbox: automatic alternate direction and left-aligned
            // text.
            CT_Textbox CT_TextBox = new CT_Textbox();
            CT_TextBox.style = TEXTBOX_STYLE;
            return CT_TextBox;
        }

        private static void SetNoteBounds(JalneFenRead wb, short sheetIndex, ExcelNoteShape aShape, CT_ClientData cd)
        {

            // Turns the eight anchor values into the note's position. Each value is parsed with
            // int.TryParse, so a blank value or one that isn't a number becomes 0 instead of
            // throwing. Values after the eighth are ignored, and fewer than eight leave the bounds
            // untouched. A ClientData with no element names is skipped.
            bool isDesktop = false;
            if (wb is ISupportedProduct)
            {
                isDesktop = ((ISupportedProduct)wb).Product == SupportedProduct.SpreadWin;
            }


            if (cd.ItemsElementName != null)
            {
                ArrayList cdItemNames = new ArrayList(cd.ItemsElementName);
                int anchorIdx = cdItemNames.IndexOf(ItemsChoiceType8.Anchor);
                // Set up some stuff by the anchor for the cell
                if (anchorIdx != -1)
                {
                    string anchor = (string)cd.Items[anchorIdx];
                    string[] anchorValues = anchor.Split(',');
                    if (anchorValues != null && anchorValues.Length >= 8)
                    {
                        // Get around the fact that some import programs set the height oddly.
                        int lIdx;
                        int.TryParse(anchorValues[0], out lIdx);
                        int lOffset;
                        int.TryParse(anchorValues[1], out lOffset);
                        int tIdx;
                        int.TryParse(anchorValues[2], out tIdx);
                        int tOffset;
                        int.TryParse(anchorValues[3], out tOffset);

                        int rIdx;
                        int.TryParse(anchorValues[4], out rIdx);
                        int rOffset;
                        int.TryParse(anchorValues[5], out rOffset);
                        int bIdx;
                        int.TryParse(anchorValues[6], out bIdx);
                        int bOffset;
                        int.TryParse(anchorValues[7], out bOffset);

                        double left = 0;
                        double top = 0;
                        double right = 0;
                        double bottom = 0;

                        double left_new = 0;
                        double top_new = 0;
                        double right_new = 0;
                        double bottom_new = 0;

                        // When the workbook is not JalneFenXml2, all positions stay 0.
                        if (wb is JalneFenXml2)
                        {
                            // Desktop implementation: calculate the shape's location based on its location in terms of cell indexes.
                            if (isDesktop)
                            {
                                left_new = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, lIdx, lOffset, false);
                                top_new = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, tIdx, tOffset, true);
                                right_new = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, rIdx, rOffset, false);
                                bottom_new = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, bIdx, bOffset, true);
                            }
                            else
                            {
                                left = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, lIdx, lOffset, false);
                                top = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, tIdx, tOffset, true);
                                right = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, rIdx, rOffset, false);
                                bottom = ((JalneFenXml2)wb).ExcelGetBasedIndexPosition(sheetIndex, bIdx, bOffset, true);
                            }
                        }

                        // On SpreadWin the anchor's cell indexes are stored in Top_New and the
                        // other *_New properties, and each offset is the returned position minus
                        // that index. For example, if the position for left column 3 with its
                        // offset is 3.25, Left_New is 3 and LeftOffset is 0.25. Other products
                        // store the positions in Top, Left, Bottom and Right, which
                        // CreateClientData floors back into indexes.
                        if (isDesktop)
                        {
                            aShape.Top_New = tIdx;
                            aShape.TopOffset = top_new - tIdx;
                            aShape.Left_New = lIdx;
                            aShape.LeftOffset = left_new - lIdx;
                            aShape.Bottom_New = bIdx;
                            aShape.BottomOffset = bottom_new - bIdx;
                            aShape.Right_New = rIdx;
                            aShape.RightOffset = right_new - rIdx;

                        }
                        else
                        {
                            aShape.Top = top;
                            aShape.Left = left;
                            aShape.Bottom = bottom;
                            aShape.Right = right;
                        }


                    }
                }
            }
        }
        /// <summary>
        /// Creates and populates the ClientData element.
        /// </summary>
        private static CT_ClientData CreateClientData(JalneFenWrite wb, short sheetIndex, ExcelShape shape)
        {
            // Fills a ClientData element for either kind of shape, and the order in which values
            // are added is their element order in the output. ObjectType starts as Note and
            // switches to Pict only for pictures. Notes get MoveWithCells and SizeWithCells,
            // optional RowHidden, ColHidden and SpreadWin Visible, then Anchor, AutoFill, Row,
            // Column and non-SpreadWin Visible. Pictures get Anchor, the optional move, size and
            // print flags, then FmlaPict, CF, Camera and AutoPict.
            CT_ClientData cd = new CT_ClientData();
            cd.ObjectType = ST_ObjectType.Note;
            bool isDesktop = false;
            isDesktop = wb is ISupportedProduct && ((ISupportedProduct)wb).Product == SupportedProduct.SpreadWin;
            
            #region ClientDataValues in correct place
            List<Object> claintDataValues = new List<object>();
            List<ItemsChoiceType8> clentDataValueTyps = new List<ItemsChoiceType8>();

            // New Properties
            if (shape is ExcelNoteShape)
            {
                // Example: MOVE_BUT_NO_SIZE_WITH_CELLS writes MoveWithCells False and
                // SizeWithCells True, NO_MOVE_OR_SIZE writes True for both, and MOVE_AND_SIZE
                // writes False for both. ReadNoteShape maps these pairs back to the same three
                // anchors.
                ST_TrueFalseBlank moveWithCells = ST_TrueFalseBlank.False;
                if (shape.Anchor == AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS)
                    moveWithCells = ST_TrueFalseBlank.True;

                claintDataValues.Add(moveWithCells);
                clentDataValueTyps.Add(ItemsChoiceType8.MoveWithCells);

                ST_TrueFalseBlank sizeWithCells = ST_TrueFalseBlank.False;
                if (shape.Anchor == AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS || shape.Anchor == AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS)
                    sizeWithCells = ST_TrueFalseBlank.True;

                claintDataValues.Add(sizeWithCells);
                clentDataValueTyps.Add(ItemsChoiceType8.SizeWithCells);

                // The hidden-row, hidden-column and SpreadWin Visible flags are written with the
                // Item value. For other products, Visible is written later as true.
                if (((ExcelNoteShape)shape).RowHidden == true)
                {
                    claintDataValues.Add(ST_TrueFalseBlank.Item);
                    clentDataValueTyps.Add(ItemsChoiceType8.RowHidden);
                }
                if (((ExcelNoteShape)shape).ColumnHidden == true)
                {
                    claintDataValues.Add(ST_TrueFalseBlank.Item);
                    clentDataValueTyps.Add(ItemsChoiceType8.ColHidden);
                }
                if (((ExcelNoteShape)shape).Show == true && isDesktop)
                {
                    claintDataValues.Add(ST_TrueFalseBlank.Item);
                    clentDataValueTyps.Add(ItemsChoiceType8.Visible);
                }



            }
            #endregion

            // web6 is non-null only for a JalneFenXml6 workbook, and only the SpreadWin offset
            // path uses it. The other paths cast wb to JalneFenXml, so wb must be one.
            JalneFenXml6 web6 = wb as JalneFenXml6;

            #region Set Anchor
            string anchor = string.Empty;
            if (shape is ExcelNoteShape)
            {
                int left;
                // Example for products other than SpreadWin: Left 3.4 gives column index 3, and
                // the offset is computed from 3.4 itself. On SpreadWin the index is Left_New as
                // stored by SetNoteBounds.
                if (isDesktop)
                    left = shape.Left_New;
                else
                    left = (int)Math.Floor(shape.Left);
                // Desktop with JalneFenXml6 converts an index and an offset back to an anchor
                // offset. All other cases pass the fractional position, whose whole part was taken
                // as the index.
                int leftOffset = (isDesktop && web6 != null) ? web6.ExcelGetOffset(sheetIndex, left, shape.LeftOffset, false) : ((JalneFenXml)wb).ExcelGetOffset(sheetIndex, shape.Left, false);
                int top;
                if (isDesktop)
                    top = shape.Top_New;
                else
                    top = (int)Math.Floor(shape.Top);
                int topOffset = (isDesktop && web6 != null) ? web6.ExcelGetOffset(sheetIndex, top, shape.TopOffset, true) : ((JalneFenXml)wb).ExcelGetOffset(sheetIndex, shape.Top, true);
                int right;
                if (isDesktop)
                    right = shape.Right_New;
                else
                    right = (int)Math.Floor(shape.Right);
                int rightOffset = (isDesktop && web6 != null) ? web6.ExcelGetOffset(sheetIndex, right, shape.RightOffset, false) : ((JalneFenXml)wb).ExcelGetOffset(sheetIndex, shape.Right, false);
                int bottom;
                if (isDesktop)
                    bottom = shape.Bottom_New;
                else
                    bottom = (int)Math.Floor(shape.Bottom);
                int bottomOffset = (isDesktop && web6 != null) ? web6.ExcelGetOffset(sheetIndex, bottom, shape.BottomOffset, true) : ((JalneFenXml)wb).ExcelGetOffset(sheetIndex, shape.Bottom, true);
                // The values are joined with ", " in the order left, leftOffset, top, topOffset,
                // right, rightOffset, bottom, bottomOffset, for example "1, 15, 2, 10, 4, 20, 6,
                // 5". SetNoteBounds and ReadPictShape split on the commas in that same order.
                anchor = string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                    left,
                    leftOffset,
                    top,
                    topOffset,
                    right,
                    rightOffset,
                    bottom,
                    bottomOffset);
            }
            else if (shape is ExcelPictShape)
            {
                ExcelPictShape aShape = (ExcelPictShape)shape;
                // Offsets pass through Math.Round, which rounds midpoints to even, so an offset of
                // 2.5 becomes 2 and 3.5 becomes 4.
                anchor = string.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                aShape.LeftColumn,
                Math.Round(aShape.LeftOffSet),
                aShape.TopRow,
                Math.Round(aShape.TopOffSet),
                aShape.RightColumn,
                Math.Round(aShape.RightOffSet),
                aShape.BottomRow,
                Math.Round(aShape.BotomOffSet));
            }
            claintDataValues.Add(anchor);
            clentDataValueTyps.Add(ItemsChoiceType8.Anchor);
            #endregion

            #region Set other ClientData values
            if (shape is ExcelNoteShape)
            {
                // AutoFill is always false for notes. Row and Column are written with invariant
                // digits, and ReadNoteShape parses them back with int.Parse to rebuild the cell
                // address.
                ST_TrueFalseBlank autoFill = ST_TrueFalseBlank.@false;
                claintDataValues.Add(autoFill);
                clentDataValueTyps.Add(ItemsChoiceType8.AutoFill);

                ExcelNoteShape aShape = (ExcelNoteShape)shape;

                string row = aShape.Row.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                claintDataValues.Add(row);
                clentDataValueTyps.Add(ItemsChoiceType8.Row);
                cd.ObjectType = ST_ObjectType.Note;

                string col = aShape.Column.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                claintDataValues.Add(col);
                clentDataValueTyps.Add(ItemsChoiceType8.Column);

                if (aShape.Show && !isDesktop)
                {
                    ST_TrueFalseBlank visible = ST_TrueFalseBlank.@true;
                    claintDataValues.Add(visible);
                    clentDataValueTyps.Add(ItemsChoiceType8.Visible);
                }
            }
            else if (shape is ExcelPictShape)
            {
                ExcelPictShape aShape = (ExcelPictShape)shape;

                // The move and size flags are written only when the property is false, each with
                // the Item value, and PrintObject only when false, as False. ReadPictShape turns
                // "item" back into false for move and size and "false" into false for printing.
                if (!aShape.MoveWithCells)
                {
                    clentDataValueTyps.Add(ItemsChoiceType8.MoveWithCells);
                    claintDataValues.Add(ST_TrueFalseBlank.Item);
                }
                if (!aShape.SizeWithCells)
                {
                    clentDataValueTyps.Add(ItemsChoiceType8.SizeWithCells);
                    claintDataValues.Add(ST_TrueFalseBlank.Item);
                }
                if (!aShape.PrintObject)
                {
                    clentDataValueTyps.Add(ItemsChoiceType8.PrintObject);
                    claintDataValues.Add(ST_TrueFalseBlank.False);
                }

                #region Name
                claintDataValues.Add(aShape.Formula);
                clentDataValueTyps.Add(ItemsChoiceType8.FmlaPict);
                #endregion Name

                // CF "Pict" and Camera are written for every picture. Camera, or FmlaPict, is what
                // makes both readers treat a Pict shape as a picture.
                claintDataValues.Add("Pict"); // ST_Cf
                clentDataValueTyps.Add(ItemsChoiceType8.CF);

                #region Camera attribute
                claintDataValues.Add(ST_TrueFalseBlank.Item);
                clentDataValueTyps.Add(ItemsChoiceType8.Camera);
                #endregion Camera attribute

                #region AutoPict attribute
                // AutoPict is always written, as true when the shape's AutoPict is set and as
                // false otherwise.
                clentDataValueTyps.Add(ItemsChoiceType8.AutoPict);
                ST_TrueFalseBlank autoPict = ST_TrueFalseBlank.@false;
                if (shape.AutoPict)
                {
                    autoPict = ST_TrueFalseBlank.@true;
                }
                claintDataValues.Add(autoPict);
                #endregion
                cd.ObjectType = ST_ObjectType.Pict;
            }
            #endregion

            // Values and element names become parallel arrays, so the name at each index describes
            // the value at the same index, which is how the readers look them up.
            cd.Items = claintDataValues.ToArray();
            cd.ItemsElementName = clentDataValueTyps.ToArray();

            return cd;
        }
        #endregion Methods
    }
}
