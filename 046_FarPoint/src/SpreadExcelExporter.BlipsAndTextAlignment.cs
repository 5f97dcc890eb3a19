/*
 * Turns images into DrawingML blip fill properties, converts text alignment and orientation
 * between Spread's enums and DrawingML's, and builds a GDI+ path from DrawingML path commands. The
 * three blip methods share a list of Blip entries that the caller owns. Each one finds or appends
 * an entry for its image and adds the new fill to that entry's RefProperties, so the list holds
 * every image the fills refer to. TryRotateAlignment and NormalizeRotatedAlignment swap horizontal
 * and vertical alignment for vertical text orientations, and for left/center/right with
 * top/center/bottom each undoes the other. BuildGraphicsPath walks each path's commands in order
 * and keeps a current point that every drawing command starts from.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win;
using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
using VerticalAlignment = FarPoint.Win.VerticalAlignment;

internal partial class SpreadExcelExporter
{
    // Methods
    private static CT_BlipFillProperties CreateBlipFillFromImage(Image image, List<Blip> blips)
    {
        // Builds a stretched blip fill for an image, or returns null when the image is null or
        // cannot be saved in the format GetBlipImageFormat picks. An existing entry is reused when
        // its imageData equals the image; otherwise a new entry holding the image and that format
        // is appended to blips.
        if (image == null)
        {
            return null;
        }
        MemoryStream stream;
        ImageFormat format = GetBlipImageFormat(image);
        try
        {
            // Saving into a scratch stream checks that the image can be encoded; the stream is
            // only used for comparison below and is never stored on the blip.
            stream = new MemoryStream();
            image.Save(stream, format);
        }
        catch
        {
            // Any exception from saving returns null, so no blip entry is added for an image that
            // cannot be encoded.
            return null;
        }
        CT_BlipFillProperties item = new CT_BlipFillProperties();
        item.blip = new CT_Blip();
        // Stretch with an empty fillRect is the default here; CreatePictureBlipFill replaces it
        // with tile when the picture is tiled.
        item.stretch = new CT_StretchInfoProperties();
        item.stretch.fillRect = new CT_RelativeRect();
        Blip blip = null;
        int index = 0;
        // The scan stops at the first matching entry, so when several entries match, the earliest
        // one wins.
        while ((blip == null) && (index < blips.Count))
        {
            if (blips[index].imageData != null)
            {
                if (blips[index].imageData.Equals(image))
                {
                    blip = blips[index];
                }
            }
            else if (blips[index].Stream is MemoryStream)
            {
                MemoryStream existingStream = blips[index].Stream as MemoryStream;
                byte[] existingBuffer = existingStream.GetBuffer();
                byte[] newBuffer = stream.GetBuffer();
                if (existingBuffer.Equals(newBuffer))
                {
                    blip = blips[index];
                }
            }
            index++;
        }
        // With no match a new entry is appended, so a later call whose image equals this one finds
        // it.
        if (blip == null)
        {
            blip = new Blip();
            blip.imageData = image;
            blip.Format = format;
            blips.Add(blip);
        }
        // The fill is attached to the chosen entry whether it was found or created, so the entry's
        // RefProperties collects every fill that shares that image.
        blip.RefProperties.Add(item);
        return item;
    }

    /// <summary>
    /// Builds a blip fill for a Picture's image. A tiled picture gets tile settings in place of
    /// stretch, aligned by the picture's vertical and horizontal alignment. Returns null for a null
    /// picture, a null image, or an image that CreateBlipFillFromImage rejects.
    /// </summary>
    private static CT_BlipFillProperties CreatePictureBlipFill(Picture picture, List<Blip> blips)
    {
        if ((picture == null) || (picture.Image == null))
        {
            return null;
        }
        CT_BlipFillProperties item = CreateBlipFillFromImage(picture.Image, blips);
        // Non-tiled pictures keep the stretch that CreateBlipFillFromImage set.
        if ((item != null) && (picture.Style == RenderStyle.Tile))
        {
            // Stretch and tile are alternatives, so stretch is cleared before tile is set.
            item.stretch = null;
            item.tile = new CT_TileInfoProperties();
            // Each of the nine top/center/bottom and left/center/right pairs maps to one rectangle
            // alignment; for example, Bottom with Right gives br. Any other pair, such as one
            // using Justify, leaves algn unspecified.
            if ((picture.AlignVert == VerticalAlignment.Top) && (picture.AlignHorz == HorizontalAlignment.Left))
            {
                item.tile.algn = ST_RectAlignment.tl;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Top) && (picture.AlignHorz == HorizontalAlignment.Center))
            {
                item.tile.algn = ST_RectAlignment.t;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Top) && (picture.AlignHorz == HorizontalAlignment.Right))
            {
                item.tile.algn = ST_RectAlignment.tr;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Center) && (picture.AlignHorz == HorizontalAlignment.Left))
            {
                item.tile.algn = ST_RectAlignment.l;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Center) && (picture.AlignHorz == HorizontalAlignment.Center))
            {
                item.tile.algn = ST_RectAlignment.ctr;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Center) && (picture.AlignHorz == HorizontalAlignment.Right))
            {
                item.tile.algn = ST_RectAlignment.r;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Bottom) && (picture.AlignHorz == HorizontalAlignment.Left))
            {
                item.tile.algn = ST_RectAlignment.bl;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Bottom) && (picture.AlignHorz == HorizontalAlignment.Center))
            {
                item.tile.algn = ST_RectAlignment.b;
                item.tile.algnSpecified = true;
            }
            else if ((picture.AlignVert == VerticalAlignment.Bottom) && (picture.AlignHorz == HorizontalAlignment.Right))
            {
                item.tile.algn = ST_RectAlignment.br;
                item.tile.algnSpecified = true;
            }
        }
        return item;
    }

    /// <summary>
    /// Builds a blip fill for an image cell's value, which may be an Image, a byte array of image
    /// data, or a base64 string. Returns null when ToPngStream cannot produce PNG data. A new entry
    /// stores the raw value with PNG as its format.
    /// </summary>
    private CT_BlipFillProperties CreateImageCellBlipFill(ImageCellType cellType, object value, List<Blip> blips)
    {
        MemoryStream stream = ToPngStream(value);
        if (stream == null)
        {
            return null;
        }
        CT_BlipFillProperties item = new CT_BlipFillProperties();
        item.blip = new CT_Blip();
        // Tiled cells always tile from the top-left with no flip, unlike pictures, which take
        // their own alignment.
        if (cellType.Style == RenderStyle.Tile)
        {
            item.tile = new CT_TileInfoProperties();
            item.tile.algn = ST_RectAlignment.tl;
            item.tile.algnSpecified = true;
            item.tile.flip = ST_TileFlipMode.none;
            item.tile.flipSpecified = true;
        }
        else
        {
            item.stretch = new CT_StretchInfoProperties();
            item.stretch.fillRect = new CT_RelativeRect();
        }
        Blip blip = null;
        int index = 0;
        // Runs the same first-match search as CreateBlipFillFromImage, but against the cell value;
        // a string value matches an entry holding an equal string because string.Equals compares
        // contents.
        while ((blip == null) && (index < blips.Count))
        {
            if (blips[index].imageData != null)
            {
                if (blips[index].imageData.Equals(value))
                {
                    blip = blips[index];
                }
            }
            else if (blips[index].Stream is MemoryStream)
            {
                MemoryStream existingStream = blips[index].Stream as MemoryStream;
                byte[] existingBuffer = existingStream.GetBuffer();
                byte[] newBuffer = stream.GetBuffer();
                if (existingBuffer.Equals(newBuffer))
                {
                    blip = blips[index];
                }
            }
            index++;
        }
        if (blip == null)
        {
            blip = new Blip();
            // The entry keeps the original value rather than the PNG stream, so a later cell with
            // an equal value reuses it.
            blip.imageData = value;
            blip.Format = ImageFormat.Png;
            blips.Add(blip);
        }
        blip.RefProperties.Add(item);
        return item;
    }

    /// <summary>
    /// Converts an Image, a byte array of image data, or a base64 string into a PNG stream; any
    /// other value, including null, yields null. Exceptions from decoding or saving are swallowed.
    /// </summary>
    private static MemoryStream ToPngStream(object value)
    {
        MemoryStream stream = null;
        try
        {
            if (value is Image)
            {
                stream = new MemoryStream();
                (value as Image).Save(stream, ImageFormat.Png);
            }
            // Byte arrays are decoded through Image.FromStream and re-encoded, so any format GDI+
            // can read comes out as PNG.
            if (value is byte[])
            {
                Image image = Image.FromStream(new MemoryStream(value as byte[]));
                stream = new MemoryStream();
                image.Save(stream, ImageFormat.Png);
            }
            else if (value is string)
            {
                byte[] buffer = null;
                // Invalid base64 throws FormatException here, which the empty catch absorbs, so
                // the method returns null.
                buffer = Convert.FromBase64String(value as string);
                Image decodedImage = Image.FromStream(new MemoryStream(buffer));
                stream = new MemoryStream();
                decodedImage.Save(stream, ImageFormat.Png);
            }
        }
        catch
        {
        }
        return stream;
    }

    /// <summary>
    /// Maps alignments for four vertical text orientations by swapping axes: the new vertical comes
    /// from the old horizontal, and the new horizontal from the old vertical. Other orientations
    /// return false and leave both values untouched. For TextVertical, Left with Top becomes Right
    /// with Top.
    /// </summary>
    private static bool TryRotateAlignment(TextOrientation orientation, ref HorizontalAlignment horizontal, ref VerticalAlignment vertical)
    {
        // Both inputs are copied first because each ref parameter is overwritten before the second
        // switch reads the other axis.
        HorizontalAlignment horiz = horizontal;
        VerticalAlignment vert = vertical;
        switch (orientation)
        {
            case TextOrientation.TextVertical:
                // Justify and Distributed match no case, so the axis that would take its value
                // keeps its old value.
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Top;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Bottom;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Right;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Left;
                        break;
                }
                break;

            // TextVerticalFlipped mirrors TextVertical: Left goes to Bottom, and Top goes to Left.
            case TextOrientation.TextVerticalFlipped:
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Bottom;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Top;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Left;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Right;
                        break;
                }
                break;

            // TextTopDown is a plain transpose: Left and Top swap, as do Right and Bottom.
            case TextOrientation.TextTopDown:
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Top;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Bottom;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Left;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Right;
                        break;
                }
                break;

            // TextTopDownRTL maps horizontal as TextTopDown does but reverses vertical, so Top
            // becomes Right.
            case TextOrientation.TextTopDownRTL:
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Top;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Bottom;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Right;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Left;
                        break;
                }
                break;

            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Reverses TryRotateAlignment for the same four orientations. For any of the nine
    /// left/center/right and top/center/bottom pairs, calling this after TryRotateAlignment
    /// restores the input; for TextVertical, Right with Top becomes Left with Top. Other
    /// orientations leave both values as they are.
    /// </summary>
    private static void NormalizeRotatedAlignment(TextOrientation orientation, ref HorizontalAlignment horizontal, ref VerticalAlignment vertical)
    {
        // The copies serve the same purpose as in TryRotateAlignment: each switch reads the
        // unmodified other axis.
        HorizontalAlignment horiz = horizontal;
        VerticalAlignment vert = vertical;
        switch (orientation)
        {
            case TextOrientation.TextVertical:
                // Here Left maps to Bottom and Top maps to Left, the inverse of
                // TryRotateAlignment's Left to Top and Bottom to Left.
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Bottom;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Top;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Left;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Right;
                        break;
                }
                break;

            case TextOrientation.TextVerticalFlipped:
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Top;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Bottom;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Right;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Left;
                        break;
                }
                break;

            // TextTopDown's transpose is its own inverse, so this case matches TryRotateAlignment
            // exactly.
            case TextOrientation.TextTopDown:
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Top;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Bottom;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Left;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Right;
                        break;
                }
                break;

            case TextOrientation.TextTopDownRTL:
                switch (horiz)
                {
                    case HorizontalAlignment.Center:
                        vertical = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        vertical = VerticalAlignment.Bottom;
                        break;

                    case HorizontalAlignment.Right:
                        vertical = VerticalAlignment.Top;
                        break;
                }
                switch (vert)
                {
                    case VerticalAlignment.Center:
                        horizontal = HorizontalAlignment.Center;
                        break;

                    case VerticalAlignment.Top:
                        horizontal = HorizontalAlignment.Left;
                        break;

                    case VerticalAlignment.Bottom:
                        horizontal = HorizontalAlignment.Right;
                        break;
                }
                break;

            default:
                return;
        }
    }

    /// <summary>
    /// Reads a DrawingML paragraph alignment. justLow folds into Justify and thaiDist into
    /// Distributed, so converting back with ToTextAlignType gives just and dist; any other value
    /// falls back to Center.
    /// </summary>
    private static HorizontalAlignment ToHorizontalAlignment(ST_TextAlignType alignType)
    {
        switch (alignType)
        {
            case ST_TextAlignType.l:
                return HorizontalAlignment.Left;

            case ST_TextAlignType.ctr:
                return HorizontalAlignment.Center;

            case ST_TextAlignType.r:
                return HorizontalAlignment.Right;

            case ST_TextAlignType.just:
                return HorizontalAlignment.Justify;

            case ST_TextAlignType.justLow:
                return HorizontalAlignment.Justify;

            case ST_TextAlignType.dist:
                return HorizontalAlignment.Distributed;

            case ST_TextAlignType.thaiDist:
                return HorizontalAlignment.Distributed;
        }
        return HorizontalAlignment.Center;
    }

    /// <summary>
    /// Inverse of ToHorizontalAlignment for the five alignments it produces; any other alignment
    /// falls back to ctr.
    /// </summary>
    private ST_TextAlignType ToTextAlignType(HorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case HorizontalAlignment.Left:
                return ST_TextAlignType.l;

            case HorizontalAlignment.Center:
                return ST_TextAlignType.ctr;

            case HorizontalAlignment.Right:
                return ST_TextAlignType.r;

            case HorizontalAlignment.Justify:
                return ST_TextAlignType.just;

            case HorizontalAlignment.Distributed:
                return ST_TextAlignType.dist;
        }
        return ST_TextAlignType.ctr;
    }

    /// <summary>
    /// Reads a DrawingML text vertical type. Several values collapse: mongolianVert reads as
    /// TextVertical, and both eaVert and wordArtVertRtl read as TextTopDownRTL. Unknown values
    /// become TextHorizontal.
    /// </summary>
    private static TextOrientation ToTextOrientation(ST_TextVerticalType verticalType)
    {
        switch (verticalType)
        {
            case ST_TextVerticalType.horz:
                return TextOrientation.TextHorizontal;

            case ST_TextVerticalType.vert:
                return TextOrientation.TextVertical;

            case ST_TextVerticalType.vert270:
                return TextOrientation.TextVerticalFlipped;

            case ST_TextVerticalType.wordArtVert:
                return TextOrientation.TextTopDown;

            case ST_TextVerticalType.eaVert:
                return TextOrientation.TextTopDownRTL;

            case ST_TextVerticalType.mongolianVert:
                return TextOrientation.TextVertical;

            case ST_TextVerticalType.wordArtVertRtl:
                return TextOrientation.TextTopDownRTL;
        }
        return TextOrientation.TextHorizontal;
    }

    /// <summary>
    /// Writing back loses some orientations. TextHorizontalFlipped and TextRotateCustom both become
    /// horz, and TextTopDownRTL always becomes wordArtVertRtl, so an eaVert read in comes out as
    /// wordArtVertRtl.
    /// </summary>
    private ST_TextVerticalType ToTextVerticalType(TextOrientation orientation)
    {
        switch (orientation)
        {
            case TextOrientation.TextHorizontal:
                return ST_TextVerticalType.horz;

            case TextOrientation.TextHorizontalFlipped:
                return ST_TextVerticalType.horz;

            case TextOrientation.TextVertical:
                return ST_TextVerticalType.vert;

            case TextOrientation.TextVerticalFlipped:
                return ST_TextVerticalType.vert270;

            case TextOrientation.TextTopDown:
                return ST_TextVerticalType.wordArtVert;

            case TextOrientation.TextTopDownRTL:
                return ST_TextVerticalType.wordArtVertRtl;

            case TextOrientation.TextRotateCustom:
                return ST_TextVerticalType.horz;
        }
        return ST_TextVerticalType.horz;
    }

    /// <summary>
    /// Reads a DrawingML text anchor, with unknown values becoming Center; ToTextAnchoringType maps
    /// the five results back to the same anchors.
    /// </summary>
    private static VerticalAlignment ToVerticalAlignment(ST_TextAnchoringType anchoringType)
    {
        switch (anchoringType)
        {
            case ST_TextAnchoringType.t:
                return VerticalAlignment.Top;

            case ST_TextAnchoringType.ctr:
                return VerticalAlignment.Center;

            case ST_TextAnchoringType.b:
                return VerticalAlignment.Bottom;

            case ST_TextAnchoringType.just:
                return VerticalAlignment.Justify;

            case ST_TextAnchoringType.dist:
                return VerticalAlignment.Distributed;
        }
        return VerticalAlignment.Center;
    }

    /// <summary>
    /// Unlisted alignments default to ctr, matching the fallback of ToVerticalAlignment.
    /// </summary>
    private ST_TextAnchoringType ToTextAnchoringType(VerticalAlignment alignment)
    {
        switch (alignment)
        {
            case VerticalAlignment.Top:
                return ST_TextAnchoringType.t;

            case VerticalAlignment.Center:
                return ST_TextAnchoringType.ctr;

            case VerticalAlignment.Bottom:
                return ST_TextAnchoringType.b;

            case VerticalAlignment.Justify:
                return ST_TextAnchoringType.just;

            case VerticalAlignment.Distributed:
                return ST_TextAnchoringType.dist;
        }
        return ST_TextAnchoringType.ctr;
    }

    /// <summary>
    /// Converts DrawingML path commands into a GDI+ path with Alternate (even-odd) filling. Each
    /// CT_Path2D starts a new figure. Move, line and Bezier points go through ToPointF with that
    /// path's w and h and the x, y, width and height target. A null paths array yields an empty
    /// path, and null Items yields an empty figure.
    /// </summary>
    private GraphicsPath BuildGraphicsPath(CT_Path2D[] paths, int x, int y, int width, int height)
    {
        GraphicsPath path = new GraphicsPath();
        path.FillMode = FillMode.Alternate;
        if (paths != null)
        {
            for (int pathIndex = 0; pathIndex < paths.Length; pathIndex++)
            {
                path.StartFigure();
                // The current point restarts at (0, 0) for each path, so a path that does not
                // begin with a moveTo draws from the origin.
                PointF current = PointF.Empty;
                if (paths[pathIndex].Items != null)
                {
                    for (int itemIndex = 0; itemIndex < paths[pathIndex].Items.Length; itemIndex++)
                    {
                        if (paths[pathIndex].Items[itemIndex] is CT_Path2DArcTo)
                        {
                            CT_Path2DArcTo arcTo = (CT_Path2DArcTo) paths[pathIndex].Items[itemIndex];
                            // Each radius is doubled to a diameter, scaled by ColumnWidthScale
                            // horizontally and PixelsPerInch vertically, then divided by 914400,
                            // the EMUs per inch. Arcs are not passed through ToPointF.
                            float arcWidth = (float) (((ParseCoordinate(arcTo.wR) * 2.0) * ColumnWidthScale) / 914400.0);
                            float arcHeight = (float) (((ParseCoordinate(arcTo.hR) * 2.0) * PixelsPerInch) / 914400.0);
                            // A zero radius on either axis adds no arc and leaves the current point.
                            if ((arcWidth != 0f) && (arcHeight != 0f))
                            {
                                // Angles are stored in 60000ths of a degree, so 5400000 becomes
                                // 90.
                                double startAngle = ((double) ParseCoordinate(arcTo.stAng)) / 60000.0;
                                double sweepAngle = ((double) ParseCoordinate(arcTo.swAng)) / 60000.0;
                                // The bounding box is placed so that the arc starts at the current
                                // point, and the arc's end point becomes the current point.
                                double startRadians = startAngle * Math.PI / 180.0;
                                double radiusX = arcWidth / 2.0, radiusY = arcHeight / 2.0;
                                // radius is the distance from the ellipse's center to its edge at
                                // startAngle, r = ab / sqrt((b cos θ)² + (a sin θ)²); subtracting
                                // its components and the half-axes gives the box's top-left
                                // corner. For startAngle 0 and radiusX 10, the box starts 20 units
                                // left of the current point, so the center sits 10 units left and
                                // the arc starts on the current point.
                                double radius = radiusX * radiusY / Math.Sqrt(Math.Pow(radiusY * Math.Cos(startRadians), 2.0) + Math.Pow(radiusX * Math.Sin(startRadians), 2.0));
                                path.AddArc((float) (current.X - radius * Math.Cos(startRadians) - radiusX), (float) (current.Y - radius * Math.Sin(startRadians) - radiusY), arcWidth, arcHeight, (float) startAngle, (float) sweepAngle);
                                // GetLastPoint returns the arc's end, so the next command
                                // continues from there.
                                current = path.GetLastPoint();
                            }
                        }
                        else if (paths[pathIndex].Items[itemIndex] is CT_Path2DClose)
                        {
                            // Closing draws back to the figure's start but leaves current
                            // unchanged, so a following line or curve starts from the last
                            // explicit point.
                            path.CloseFigure();
                        }
                        else if (paths[pathIndex].Items[itemIndex] is CT_Path2DCubicBezierTo)
                        {
                            CT_Path2DCubicBezierTo cubicTo = (CT_Path2DCubicBezierTo) paths[pathIndex].Items[itemIndex];
                            List<PointF> points = new List<PointF>();
                            // AddBeziers takes the start point followed by three points per
                            // segment; the current point supplies the start, so a cubicTo with
                            // three points yields four.
                            points.Add(current);
                            if (cubicTo.pt != null)
                            {
                                for (int pointIndex = 0; pointIndex < cubicTo.pt.Length; pointIndex++)
                                {
                                    points.Add(ToPointF(cubicTo.pt[pointIndex], paths[pathIndex].w, paths[pathIndex].h, x, y, width, height));
                                }
                            }
                            path.AddBeziers(points.ToArray());
                            // The last point added, normally the segment's end, becomes the new
                            // current point.
                            current = points[points.Count - 1];
                        }
                        else if (paths[pathIndex].Items[itemIndex] is CT_Path2DLineTo)
                        {
                            CT_Path2DLineTo lineTo = (CT_Path2DLineTo) paths[pathIndex].Items[itemIndex];
                            PointF point = ToPointF(lineTo.pt, paths[pathIndex].w, paths[pathIndex].h, x, y, width, height);
                            // The line runs from the current point, which right after a moveTo is
                            // that moveTo's point.
                            path.AddLine(current, point);
                            current = point;
                        }
                        else if (paths[pathIndex].Items[itemIndex] is CT_Path2DMoveTo)
                        {
                            // Starting a new figure keeps the next segment from being joined to
                            // the previous one.
                            path.StartFigure();
                            CT_Path2DMoveTo moveTo = (CT_Path2DMoveTo) paths[pathIndex].Items[itemIndex];
                            current = ToPointF(moveTo.pt, paths[pathIndex].w, paths[pathIndex].h, x, y, width, height);
                        }
                        else if (paths[pathIndex].Items[itemIndex] is CT_Path2DQuadBezierTo)
                        {
                            CT_Path2DQuadBezierTo quadTo = (CT_Path2DQuadBezierTo) paths[pathIndex].Items[itemIndex];
                            List<PointF> quadPoints = new List<PointF>();
                            quadPoints.Add(current);
                            if (quadTo.pt != null)
                            {
                                for (int pointIndex = 0; pointIndex < quadTo.pt.Length; pointIndex++)
                                {
                                    quadPoints.Add(ToPointF(quadTo.pt[pointIndex], paths[pathIndex].w, paths[pathIndex].h, x, y, width, height));
                                }
                            }
                            // Only the usual form of one control point plus an end point (three
                            // points counting the start) is converted; other counts go to
                            // AddBeziers unchanged.
                            if (quadPoints.Count == 3)
                            {
                                // A quadratic segment is raised to the equivalent cubic one, whose
                                // two control points lie two thirds of the way to the quadratic
                                // control point from each end.
                                PointF control = quadPoints[1];
                                PointF end = quadPoints[2];
                                // Example: start (0, 0), control (3, 3) and end (6, 0) give cubic
                                // controls (2, 2) and (4, 2).
                                quadPoints[1] = new PointF(current.X + ((2f / 3f) * (control.X - current.X)), current.Y + ((2f / 3f) * (control.Y - current.Y)));
                                quadPoints.Insert(2, new PointF(end.X + ((2f / 3f) * (control.X - end.X)), end.Y + ((2f / 3f) * (control.Y - end.Y))));
                            }
                            path.AddBeziers(quadPoints.ToArray());
                            current = quadPoints[quadPoints.Count - 1];
                        }
                    }
                }
            }
        }
        return path;
    }
}
