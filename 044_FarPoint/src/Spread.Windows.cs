internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized, FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3, FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{
    /// <summary>
    /// Wraps an image in a DrawingML picture fill and links it to an entry in the shared blips
    /// list. Returns null when the image is null or cannot be saved, and in that case nothing is
    /// added to blips. A blip already in the list is reused instead of adding a duplicate;
    /// otherwise a new blip is appended, so later calls with the same image find it.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties CreateImageBlipFill(System.Drawing.Image image, System.Collections.Generic.List<FarPoint.Excel.Blip> blips)
    {
        if (image == null)
        {
            return null;
        }
        // GetImageFormat chooses the format, and the image is encoded once in that format. If Save
        // throws, the method returns null before any fill or blip is created.
        System.Drawing.Imaging.ImageFormat imageFormat = GetImageFormat(image);
        System.IO.MemoryStream memoryStream;
        try
        {
            memoryStream = new System.IO.MemoryStream();
            image.Save(memoryStream, imageFormat);
        }
        catch
        {
            return null;
        }
        // The fill starts as a stretch fill whose fillRect has no insets set.
        // CreatePictureBlipFill may later swap the stretch for a tile.
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties cT_BlipFillProperties = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties();
        cT_BlipFillProperties.blip = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Blip();
        cT_BlipFillProperties.stretch = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StretchInfoProperties();
        cT_BlipFillProperties.stretch.fillRect = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RelativeRect();
        FarPoint.Excel.Blip blip = null;
        // The search stops at the first match, because the loop condition checks blip == null.
        // Blips that hold an image object are matched with object.Equals. System.Drawing.Image
        // does not override Equals, so a match means the same Image instance.
        for (int i = 0; blip == null && i < blips.Count; i++)
        {
            if (blips[i].imageData != null)
            {
                if (object.Equals(blips[i].imageData, image))
                {
                    blip = blips[i];
                }
            }
            else if (blips[i].Stream is System.IO.MemoryStream)
            {
                // Blips that carry no image object but do carry a MemoryStream are matched by
                // passing the stream's GetBuffer array and the buffer just encoded to
                // object.Equals.
                System.IO.MemoryStream memoryStream2 = blips[i].Stream as System.IO.MemoryStream;
                byte[] buffer = memoryStream2.GetBuffer();
                byte[] buffer2 = memoryStream.GetBuffer();
                if (object.Equals(buffer, buffer2))
                {
                    blip = blips[i];
                }
            }
        }
        // No existing blip matched, so a new one is created. It keeps the Image object itself and
        // the chosen format, and it is appended so later fills for the same instance reuse it.
        if (blip == null)
        {
            blip = new FarPoint.Excel.Blip();
            blip.imageData = image;
            blip.Format = imageFormat;
            blips.Add(blip);
        }
        // Each call adds one entry here, even when the blip is reused. A blip shared by three
        // fills therefore ends up with three RefProperties entries.
        blip.RefProperties.Add(cT_BlipFillProperties);
        return cT_BlipFillProperties;
    }

    /// <summary>
    /// Builds the fill for a Picture. Non-tiled styles keep the stretch fill from
    /// CreateImageBlipFill. Tile style replaces it with a tile whose alignment comes from the
    /// picture's vertical and horizontal alignment. Returns null when the picture or its Image is
    /// null, or when the image could not be encoded.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties CreatePictureBlipFill(FarPoint.Win.Picture picture, System.Collections.Generic.List<FarPoint.Excel.Blip> blips)
    {
        if (picture == null || picture.Image == null)
        {
            return null;
        }
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties cT_BlipFillProperties = CreateImageBlipFill(picture.Image, blips);
        // The null check comes first because CreateImageBlipFill returns null when saving fails.
        // Without it, the tile branch would dereference null.
        if (cT_BlipFillProperties != null && picture.Style == FarPoint.Win.RenderStyle.Tile)
        {
            // The stretch is cleared so the fill carries only the tile description and not both
            // kinds of fill.
            cT_BlipFillProperties.stretch = null;
            cT_BlipFillProperties.tile = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TileInfoProperties();
            // Nine vertical/horizontal pairs map onto the nine ST_RectAlignment values, for
            // example Center with Center gives ctr and Bottom with Right gives br. Any other
            // pairing leaves algn and algnSpecified at their defaults on the new tile object.
            if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Top && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Left)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.tl;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Top && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Center)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.t;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Top && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Right)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.tr;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Center && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Left)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.l;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Center && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Center)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.ctr;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Center && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Right)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.r;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Bottom && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Left)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.bl;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Bottom && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Center)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.b;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
            else if (picture.AlignVert == FarPoint.Win.VerticalAlignment.Bottom && picture.AlignHorz == FarPoint.Win.HorizontalAlignment.Right)
            {
                cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.br;
                cT_BlipFillProperties.tile.algnSpecified = true;
            }
        }
        return cT_BlipFillProperties;
    }

    /// <summary>
    /// Builds the fill for an image cell from its value, which may be an Image, a byte array or a
    /// base64 string, as handled by ImageToPngStream. It uses the same blip reuse rules as
    /// CreateImageBlipFill. Returns null when the value cannot be turned into PNG data, and then
    /// leaves blips untouched.
    /// </summary>
    private FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties CreateImageCellBlipFill(FarPoint.Win.Spread.CellType.ImageCellType cellType, object value, System.Collections.Generic.List<FarPoint.Excel.Blip> blips)
    {
        System.IO.MemoryStream memoryStream = ImageToPngStream(value);
        if (memoryStream == null)
        {
            return null;
        }
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties cT_BlipFillProperties = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_BlipFillProperties();
        cT_BlipFillProperties.blip = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Blip();
        // Any style other than Tile falls into the default branch and gets a stretch fill with an
        // empty fillRect.
        switch (cellType.Style)
        {
        default:
            cT_BlipFillProperties.stretch = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StretchInfoProperties();
            cT_BlipFillProperties.stretch.fillRect = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RelativeRect();
            break;
        // Tiled cell images always anchor top-left with no flipping. Unlike CreatePictureBlipFill,
        // no cell alignment is consulted.
        case FarPoint.Win.RenderStyle.Tile:
            cT_BlipFillProperties.tile = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TileInfoProperties();
            cT_BlipFillProperties.tile.algn = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RectAlignment.tl;
            cT_BlipFillProperties.tile.algnSpecified = true;
            cT_BlipFillProperties.tile.flip = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TileFlipMode.none;
            cT_BlipFillProperties.tile.flipSpecified = true;
            break;
        }
        FarPoint.Excel.Blip blip = null;
        // The loop matches on the raw cell value with object.Equals. For string values this
        // compares the text, so two cells holding the same base64 string share one blip. A byte
        // array matches only the same array instance.
        for (int i = 0; blip == null && i < blips.Count; i++)
        {
            if (blips[i].imageData != null)
            {
                if (object.Equals(blips[i].imageData, value))
                {
                    blip = blips[i];
                }
            }
            else if (blips[i].Stream is System.IO.MemoryStream)
            {
                System.IO.MemoryStream memoryStream2 = blips[i].Stream as System.IO.MemoryStream;
                byte[] buffer = memoryStream2.GetBuffer();
                byte[] buffer2 = memoryStream.GetBuffer();
                if (object.Equals(buffer, buffer2))
                {
                    blip = blips[i];
                }
            }
        }
        // A new blip keeps the original cell value, not the converted stream. Its format is always
        // PNG, because ImageToPngStream always produces PNG data.
        if (blip == null)
        {
            blip = new FarPoint.Excel.Blip();
            blip.imageData = value;
            blip.Format = System.Drawing.Imaging.ImageFormat.Png;
            blips.Add(blip);
        }
        // The fill is registered on the blip, whether found or new, so the blip's RefProperties
        // list grows by one for every cell that uses it.
        blip.RefProperties.Add(cT_BlipFillProperties);
        return cT_BlipFillProperties;
    }

    /// <summary>
    /// Converts a cell value to PNG bytes in a new MemoryStream. An Image is re-encoded directly. A
    /// byte array is first decoded with Image.FromStream. A string is treated as base64, decoded,
    /// and then loaded the same way.
    /// </summary>
    private static System.IO.MemoryStream ImageToPngStream(object value)
    {
        System.IO.MemoryStream memoryStream = null;
        try
        {
            if (value is System.Drawing.Image)
            {
                memoryStream = new System.IO.MemoryStream();
                ((System.Drawing.Image)value).Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            }
            // This is a separate if and not an else-if, but a value cannot be both an Image and a
            // byte array or string, so at most one branch runs.
            if (value is byte[])
            {
                System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream((byte[])value));
                memoryStream = new System.IO.MemoryStream();
                image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            }
            else if (value is string)
            {
                byte[] array = null;
                // Convert.FromBase64String throws on text that is not valid base64. The catch
                // below absorbs that, and null is returned.
                array = System.Convert.FromBase64String((string)value);
                System.Drawing.Image image2 = System.Drawing.Image.FromStream(new System.IO.MemoryStream(array));
                memoryStream = new System.IO.MemoryStream();
                image2.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
        catch
        {
        }
        // Values of any other type, including null, return null. Exceptions thrown while decoding
        // are swallowed here rather than passed to the caller.
        return memoryStream;
    }

    /// <summary>
    /// Rewrites a horizontal/vertical alignment pair for rotated or vertical text, swapping which
    /// axis each setting applies to. Returns true for Downward, Upward and the two Mongolian
    /// orientations. Any other orientation returns false and leaves both ref values unchanged.
    /// MapAlignmentsForOrientation applies the reverse tables.
    /// </summary>
    private static bool TryMapAlignmentsForOrientation(FarPoint.Win.TextOrientation orientation, ref FarPoint.Win.HorizontalAlignment horizontal, ref FarPoint.Win.VerticalAlignment vertical)
    {
        // Both ref parameters are overwritten, so their original values are copied first. The
        // second switch must read the vertical value as it was passed in, not the one the first
        // switch just assigned.
        FarPoint.Win.HorizontalAlignment horizontalAlignment = horizontal;
        FarPoint.Win.VerticalAlignment verticalAlignment = vertical;
        switch (orientation)
        {
        case FarPoint.Win.TextOrientation.Downward:
            // For Downward, the old horizontal value drives the new vertical value and the old
            // vertical value drives the new horizontal value. Example: Left with Top becomes Right
            // with Top. A value outside Left/Center/Right or Top/Center/Bottom, such as Justified,
            // leaves the other axis unchanged.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            }
            break;
        case FarPoint.Win.TextOrientation.Upward:
            // For Upward, Left horizontal becomes Bottom vertical, and Top vertical becomes Left
            // horizontal. Example: Left with Top becomes Left with Bottom.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            }
            break;
        case FarPoint.Win.TextOrientation.MongolianLeftToRight:
            // MongolianLeftToRight swaps the axes without reversing either: Left pairs with Top
            // and Right pairs with Bottom. Example: Right with Top becomes Left with Bottom.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            }
            break;
        case FarPoint.Win.TextOrientation.MongolianRightToLeft:
            // For MongolianRightToLeft, horizontal maps straight across (Left to Top), while
            // vertical is reversed (Top to Right). Example: Left with Bottom becomes Left with
            // Top.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            }
            break;
        // Horizontal and any other orientation return false, so the caller can tell that no
        // remapping was applied.
        default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies the reverse of TryMapAlignmentsForOrientation's tables for the same four
    /// orientations. For values in Left/Center/Right and Top/Center/Bottom, running TryMap and then
    /// this method restores the original pair. Other orientations leave both values untouched, and
    /// no result is reported.
    /// </summary>
    private static void MapAlignmentsForOrientation(FarPoint.Win.TextOrientation orientation, ref FarPoint.Win.HorizontalAlignment horizontal, ref FarPoint.Win.VerticalAlignment vertical)
    {
        // Originals are copied for the same reason as in TryMapAlignmentsForOrientation: both
        // outputs are derived from the inputs, not from each other's new values.
        FarPoint.Win.HorizontalAlignment horizontalAlignment = horizontal;
        FarPoint.Win.VerticalAlignment verticalAlignment = vertical;
        switch (orientation)
        {
        case FarPoint.Win.TextOrientation.Downward:
            // Reverses TryMap's Downward table. Example: Right with Top, produced by TryMap from
            // Left with Top, comes back as Left with Top.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            }
            break;
        case FarPoint.Win.TextOrientation.Upward:
            // Reverses TryMap's Upward table. Example: Left with Bottom comes back as Left with
            // Top.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            }
            break;
        case FarPoint.Win.TextOrientation.MongolianLeftToRight:
            // This is the same table as TryMap's MongolianLeftToRight case, because a plain axis
            // swap undoes itself. Example: Left with Bottom returns to Right with Top.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            }
            break;
        case FarPoint.Win.TextOrientation.MongolianRightToLeft:
            // Reverses TryMap's MongolianRightToLeft table. Example: Left with Top comes back as
            // Left with Bottom.
            switch (horizontalAlignment)
            {
            case FarPoint.Win.HorizontalAlignment.Left:
                vertical = FarPoint.Win.VerticalAlignment.Bottom;
                break;
            case FarPoint.Win.HorizontalAlignment.Center:
                vertical = FarPoint.Win.VerticalAlignment.Center;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                vertical = FarPoint.Win.VerticalAlignment.Top;
                break;
            }
            switch (verticalAlignment)
            {
            case FarPoint.Win.VerticalAlignment.Top:
                horizontal = FarPoint.Win.HorizontalAlignment.Left;
                break;
            case FarPoint.Win.VerticalAlignment.Center:
                horizontal = FarPoint.Win.HorizontalAlignment.Center;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                horizontal = FarPoint.Win.HorizontalAlignment.Right;
                break;
            }
            break;
        }
    }

    /// <summary>
    /// Reading maps several DrawingML paragraph alignments onto one value: justLow joins just, and
    /// thaiDist joins dist. Any value not listed falls back to Center.
    /// </summary>
    private static FarPoint.Win.HorizontalAlignment ToHorizontalAlignment(FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType alignType)
    {
        switch (alignType)
        {
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.ctr:
            return FarPoint.Win.HorizontalAlignment.Center;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.just:
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.justLow:
            return FarPoint.Win.HorizontalAlignment.Justified;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.dist:
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.thaiDist:
            return FarPoint.Win.HorizontalAlignment.DistributedJustified;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.l:
            return FarPoint.Win.HorizontalAlignment.Left;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.r:
            return FarPoint.Win.HorizontalAlignment.Right;
        default:
            return FarPoint.Win.HorizontalAlignment.Center;
        }
    }

    /// <summary>
    /// Inverse of ToHorizontalAlignment for the five listed values. justLow and thaiDist therefore
    /// come back as just and dist. Any other alignment is written as ctr.
    /// </summary>
    private FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType ToTextAlignType(FarPoint.Win.HorizontalAlignment alignment)
    {
        switch (alignment)
        {
        case FarPoint.Win.HorizontalAlignment.Left:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.l;
        case FarPoint.Win.HorizontalAlignment.Center:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.ctr;
        case FarPoint.Win.HorizontalAlignment.Right:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.r;
        case FarPoint.Win.HorizontalAlignment.Justified:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.just;
        case FarPoint.Win.HorizontalAlignment.DistributedJustified:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.dist;
        default:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAlignType.ctr;
        }
    }

    /// <summary>
    /// This mapping is many-to-one. vert and mongolianVert both give Downward, and eaVert and
    /// wordArtVertRtl both give MongolianRightToLeft. Unknown values fall back to Horizontal.
    /// </summary>
    private static FarPoint.Win.TextOrientation ToTextOrientation(FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType verticalType)
    {
        switch (verticalType)
        {
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.horz:
            return FarPoint.Win.TextOrientation.Horizontal;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.vert:
            return FarPoint.Win.TextOrientation.Downward;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.vert270:
            return FarPoint.Win.TextOrientation.Upward;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.eaVert:
            return FarPoint.Win.TextOrientation.MongolianRightToLeft;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.mongolianVert:
            return FarPoint.Win.TextOrientation.Downward;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.wordArtVert:
            return FarPoint.Win.TextOrientation.MongolianLeftToRight;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.wordArtVertRtl:
            return FarPoint.Win.TextOrientation.MongolianRightToLeft;
        default:
            return FarPoint.Win.TextOrientation.Horizontal;
        }
    }

    /// <summary>
    /// Vertical and RotatedDownward have no counterpart here and are written as horz. Round trips
    /// can change the value: eaVert is read as MongolianRightToLeft and written back as
    /// wordArtVertRtl.
    /// </summary>
    private FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType ToTextVerticalType(FarPoint.Win.TextOrientation orientation)
    {
        switch (orientation)
        {
        case FarPoint.Win.TextOrientation.Horizontal:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.horz;
        case FarPoint.Win.TextOrientation.Vertical:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.horz;
        case FarPoint.Win.TextOrientation.Downward:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.vert;
        case FarPoint.Win.TextOrientation.Upward:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.vert270;
        case FarPoint.Win.TextOrientation.MongolianLeftToRight:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.wordArtVert;
        case FarPoint.Win.TextOrientation.MongolianRightToLeft:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.wordArtVertRtl;
        case FarPoint.Win.TextOrientation.RotatedDownward:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.horz;
        default:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextVerticalType.horz;
        }
    }

    /// <summary>
    /// Maps DrawingML text anchoring to a vertical alignment. It is the exact inverse of
    /// ToTextAnchoringType for t, ctr, b, just and dist. Any other anchoring falls back to Center.
    /// </summary>
    private static FarPoint.Win.VerticalAlignment ToVerticalAlignment(FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType anchoringType)
    {
        switch (anchoringType)
        {
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.t:
            return FarPoint.Win.VerticalAlignment.Top;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.ctr:
            return FarPoint.Win.VerticalAlignment.Center;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.b:
            return FarPoint.Win.VerticalAlignment.Bottom;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.just:
            return FarPoint.Win.VerticalAlignment.Justify;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.dist:
            return FarPoint.Win.VerticalAlignment.OpenDistribute;
        default:
            return FarPoint.Win.VerticalAlignment.Center;
        }
    }

    /// <summary>
    /// Any vertical alignment outside the five listed is written as ctr, so it reads back as
    /// Center.
    /// </summary>
    private FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType ToTextAnchoringType(FarPoint.Win.VerticalAlignment alignment)
    {
        switch (alignment)
        {
        case FarPoint.Win.VerticalAlignment.Top:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.t;
        case FarPoint.Win.VerticalAlignment.Center:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.ctr;
        case FarPoint.Win.VerticalAlignment.Bottom:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.b;
        case FarPoint.Win.VerticalAlignment.Justify:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.just;
        case FarPoint.Win.VerticalAlignment.OpenDistribute:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.dist;
        default:
            return FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextAnchoringType.ctr;
        }
    }

    /// <summary>
    /// Converts DrawingML custom-geometry paths into one GDI+ path. It walks each command in order
    /// and tracks the current pen position in the local variable empty, which every line, curve or
    /// arc starts from. Point conversion goes through ToPointF, using each path's own w and h
    /// together with the target left, top, width and height.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath CreateGraphicsPath(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2D[] paths, int left, int top, int width, int height)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Alternate is the even-odd fill rule, so where figures overlap an even number of times
        // the area is left unfilled.
        graphicsPath.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
        // A null paths array yields an empty GraphicsPath rather than an exception.
        for (int i = 0; paths != null && i < paths.Length; i++)
        {
            graphicsPath.StartFigure();
            // Each path starts a new figure, and the current point resets to (0,0) until a moveTo
            // sets it.
            System.Drawing.PointF empty = System.Drawing.PointF.Empty;
            for (int j = 0; paths[i].Items != null && j < paths[i].Items.Length; j++)
            {
                if (paths[i].Items[j] is FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DArcTo)
                {
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DArcTo cT_Path2DArcTo = (FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DArcTo)paths[i].Items[j];
                    // wR and hR are radii, so they are doubled to get the bounding-box size. They
                    // are then scaled by ColumnEmuFactor or RowEmuFactor over 914400, the number
                    // of EMUs per inch. With a factor F, a wR of 457200 gives an arc width of F.
                    float arcWidth = (float)((double)ParseDouble(cT_Path2DArcTo.wR) * 2.0 * ColumnEmuFactor / 914400.0);
                    float arcHeight = (float)((double)ParseDouble(cT_Path2DArcTo.hR) * 2.0 * RowEmuFactor / 914400.0);
                    // AddArc rejects a zero-sized box, so an arc with either radius at zero is not
                    // drawn and leaves the current point as it is.
                    if (arcWidth != 0f && arcHeight != 0f)
                    {
                        // DrawingML angles are in 60000ths of a degree. For example, stAng 5400000
                        // becomes 90 and swAng 10800000 becomes 180.
                        double startAngle = (double)ParseDouble(cT_Path2DArcTo.stAng) / 60000.0;
                        double sweepAngle = (double)ParseDouble(cT_Path2DArcTo.swAng) / 60000.0;
                        // The arc box is placed so that the arc starts at the current point.
                        double startRadians = startAngle * System.Math.PI / 180.0;
                        double radiusX = arcWidth / 2.0;
                        double radiusY = arcHeight / 2.0;
                        // This is the distance from the ellipse centre to its edge along the start
                        // angle, ab / sqrt((b·cosθ)² + (a·sinθ)²). For a circle this is just the
                        // radius: with a = b = 10 it gives 10 at any angle.
                        double radius = radiusX * radiusY / System.Math.Sqrt(System.Math.Pow(radiusY * System.Math.Cos(startRadians), 2.0) + System.Math.Pow(radiusX * System.Math.Sin(startRadians), 2.0));
                        // The box corner is found by stepping back from the current point to the
                        // centre and then by one radius more. Example: a circle of radius 10 at
                        // start angle 0 from point (50, 20) gives a centre of (40, 20) and a box
                        // at (30, 10).
                        float boxX = (float)(empty.X - radius * System.Math.Cos(startRadians) - radiusX);
                        float boxY = (float)(empty.Y - radius * System.Math.Sin(startRadians) - radiusY);
                        graphicsPath.AddArc(boxX, boxY, arcWidth, arcHeight, (float)startAngle, (float)sweepAngle);
                        // After an arc the current point moves to the arc's end point, so a
                        // following line or curve continues from there.
                        empty = graphicsPath.GetLastPoint();
                    }
                }
                else if (paths[i].Items[j] is FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DClose)
                {
                    // CloseFigure joins the figure back to its first point. The tracked current
                    // point is not updated here.
                    graphicsPath.CloseFigure();
                }
                else if (paths[i].Items[j] is FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DCubicBezierTo)
                {
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DCubicBezierTo cT_Path2DCubicBezierTo = (FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DCubicBezierTo)paths[i].Items[j];
                    // AddBeziers needs 1 + 3n points, so the current point is prepended as the
                    // curve start. A cubicBezTo carrying the usual three points gives four.
                    System.Collections.Generic.List<System.Drawing.PointF> list = new System.Collections.Generic.List<System.Drawing.PointF>();
                    list.Add(empty);
                    for (int k = 0; cT_Path2DCubicBezierTo.pt != null && k < cT_Path2DCubicBezierTo.pt.Length; k++)
                    {
                        list.Add(ToPointF(cT_Path2DCubicBezierTo.pt[k], paths[i].w, paths[i].h, left, top, width, height));
                    }
                    graphicsPath.AddBeziers(list.ToArray());
                    // The last control point is the curve's end, and it becomes the new current
                    // point.
                    empty = (list[list.Count - 1]);
                }
                else if (paths[i].Items[j] is FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DLineTo)
                {
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DLineTo cT_Path2DLineTo = (FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DLineTo)paths[i].Items[j];
                    System.Drawing.PointF pointF = ToPointF(cT_Path2DLineTo.pt, paths[i].w, paths[i].h, left, top, width, height);
                    // The line runs from the tracked current point, and its end becomes the next
                    // starting point.
                    graphicsPath.AddLine(empty, pointF);
                    empty = pointF;
                }
                else if (paths[i].Items[j] is FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DMoveTo)
                {
                    // moveTo opens a new figure so the next segment is not joined to the previous
                    // one. It adds no geometry itself.
                    graphicsPath.StartFigure();
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DMoveTo cT_Path2DMoveTo = (FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DMoveTo)paths[i].Items[j];
                    empty = ToPointF(cT_Path2DMoveTo.pt, paths[i].w, paths[i].h, left, top, width, height);
                }
                else if (paths[i].Items[j] is FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DQuadBezierTo)
                {
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DQuadBezierTo cT_Path2DQuadBezierTo = (FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DQuadBezierTo)paths[i].Items[j];
                    System.Collections.Generic.List<System.Drawing.PointF> list2 = new System.Collections.Generic.List<System.Drawing.PointF>();
                    list2.Add(empty);
                    for (int l = 0; cT_Path2DQuadBezierTo.pt != null && l < cT_Path2DQuadBezierTo.pt.Length; l++)
                    {
                        list2.Add(ToPointF(cT_Path2DQuadBezierTo.pt[l], paths[i].w, paths[i].h, left, top, width, height));
                    }
                    // A quadratic curve with start P0, control Q and end P2 is raised to a cubic
                    // with controls P0 + 2/3·(Q−P0) and P2 + 2/3·(Q−P2). Example: P0 = (0,0), Q =
                    // (3,3), P2 = (6,0) gives controls (2,2) and (4,2).
                    if (list2.Count == 3)
                    {
                        System.Drawing.PointF control = list2[1];
                        list2[1] = new System.Drawing.PointF(list2[0].X + 2f / 3f * (control.X - list2[0].X), list2[0].Y + 2f / 3f * (control.Y - list2[0].Y));
                        // list2[2] is still the end point when this line reads it. The Insert then
                        // shifts that point to index 3, giving the order start, control, control,
                        // end.
                        list2.Insert(2, new System.Drawing.PointF(list2[2].X + 2f / 3f * (control.X - list2[2].X), list2[2].Y + 2f / 3f * (control.Y - list2[2].Y)));
                    }
                    // When the point count is not three, the points are passed on unchanged, and
                    // AddBeziers receives whatever count was built.
                    graphicsPath.AddBeziers(list2.ToArray());
                    empty = list2[list2.Count - 1];
                }
            }
        }
        return graphicsPath;
    }
}
