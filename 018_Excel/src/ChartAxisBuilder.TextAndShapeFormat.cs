using System;
using System.Collections.Generic;
using System.Text;

internal partial class ChartAxisBuilder {
    // default font name for charts
    public static string DefaultFontName;
    // default font
    public static System.Drawing.Font DefaultFont;
    // Title, legend and label text may contain a "StrRef" element which
    // refers to a formula.
    private static void ApplyStringReference(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrRef stringReferenceRef, CellTextFormat textFormat) {
        // A null reference leaves both Tag and FormulaText untouched. Otherwise Tag always gets
        // the formula, even when no cached text exists.
        if (stringReferenceRef != null) {
            // formula
            textFormat.Tag = stringReferenceRef.f;

            // cache
            int num;

            // ReadStringCache returns the cached strings and reports their count through num. Only
            // the first cached string is used, so a cache holding several strings contributes just
            // its first one.
            System.Collections.Generic.List<string> list = ReadStringCache(stringReferenceRef.strCache, out num);
            // With a count of 0 (empty or missing cache) FormulaText keeps whatever value it had
            // before this call, while Tag has already been set to the formula.
            if (num > 0) {
                textFormat.FormulaText = list[0];
            }
        }
    }

    // This function splits the text of the chart element into the specified object properties.  The text value of
    // a chart element is represented as an array of paragraphs, each of which has an array of runs.  Since we
    // lack support for multiple values to this control, we'll concatenate the paragraphs and runs into a single
    // string.
    private static void ApplyTextBodyStyle(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBody pTextBody,
        CellTextFormat pThis,
        float fontSizeDefault,
        out System.Drawing.FontStyle pFontStyle) {
        // Reset first so that a body without paragraphs yields no style flags; after this it holds
        // the flags from whichever font lookup below ran last.
        pFontStyle = 0;

        if (pTextBody != null && pTextBody.p != null && pTextBody.p.Length > 0) {
            // Currently, we don't support font sizes that change within a string, so we'll just
            // use the first run of a paragraph.
            if (pTextBody.p[0] != null) {
                // Paragraph-level default run properties (defRPr) are tried first. Their solid
                // fill, if present, sets ForeColor whether or not a font could be built from them.
                if (pTextBody.p[0].pPr != null && pTextBody.p[0].pPr.defRPr != null) {
                    pThis.Font = GetCharacterFont(pTextBody.p[0].pPr.defRPr, pStyleSheet, fontSizeDefault, out pFontStyle);

                    if (pTextBody.p[0].pPr.defRPr.solidFill != null) {
                        pThis.ForeColor = GetSolidFillColor(pTextBody.p[0].pPr.defRPr.solidFill, pStyleSheet);
                    }
                }

                // This tests pThis.Font itself, so a font already present on the target before the
                // call also suppresses the first-run fallback, not only a failed lookup above.
                // When the fallback runs it overwrites pFontStyle, and a run fill replaces any
                // ForeColor set from defRPr.
                if (pThis.Font == null && pTextBody.p[0].r != null && pTextBody.p[0].r.Length > 0) {
                    // try to grab style from pTextBody[0].r[0] instead
                    if (pTextBody.p[0].r[0] != null && pTextBody.p[0].r[0].rPr != null) {
                        pThis.Font = GetRunFont(
                            pTextBody.p[0].r[0].rPr, pStyleSheet, fontSizeDefault, out pFontStyle);
                        if (pTextBody.p[0].r[0].rPr.solidFill != null) {
                            pThis.ForeColor = GetSolidFillColor(pTextBody.p[0].r[0].rPr.solidFill, pStyleSheet);
                        }
                    }
                }
            }

            if (pTextBody.p.Length > 0) {
                // Paragraphs are joined with "\n" and runs are appended back to back. For example,
                // paragraph one with runs "Total" and "" plus paragraph two with run "Q1" gives
                // "Total \nQ1".
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int i = 0; i < pTextBody.p.Length; i++) {
                    if (i != 0) {
                        builder.Append("\n");
                    }
                    // A paragraph whose run array is null adds only its separator; a body of two
                    // such paragraphs still produces "\n".
                    for (int j = 0; (pTextBody.p[i].r != null) && (j < pTextBody.p[i].r.Length); j++) {
                        // A null or empty run text is replaced by a single space, so runs "Net",
                        // null, "Sales" become "Net Sales".
                        if (!string.IsNullOrEmpty(pTextBody.p[i].r[j].t)) {
                            builder.Append(pTextBody.p[i].r[j].t);
                        } else {
                            builder.Append(" ");
                        }
                    }
                }
                // The builder can only be empty when the body has a single paragraph that adds no
                // run text, because a second paragraph always contributes "\n".
                if (builder.Length > 0) {
                    pThis.FormulaText = builder.ToString();
                } else if (pTextBody.p.Length == 1 && pTextBody.p[0].r == null) {
                    // check whether the entire group is empty
                    if (pTextBody.p[0].pPr == null || pTextBody.p[0].pPr.defRPr == null) {
                        // Only a lone paragraph with a null run array and no default run
                        // properties clears the text; every other empty case leaves FormulaText as
                        // it was.
                        pThis.FormulaText = string.Empty;
                    }
                }
            }

            // Body properties are applied whenever the body has at least one paragraph, whether or
            // not any font or text was found.
            ApplyBodyProperties(pThis, pTextBody.bodyPr);
        }
    }

    /// <summary>
    /// Copies the vertical-text setting and a normalized rotation onto any TextFormatBase; a null
    /// body-properties object leaves both untouched.
    /// </summary>
    private static void ApplyBodyProperties(TextFormatBase pThis, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBodyProperties pTextBodyProperties) {
        // Set the vertical text direction and rotation angles
        if (pTextBodyProperties != null) {
            // The raw rot value is divided by ExcelXMLHelpers.RotationUnit below to get whole
            // degrees before normalizing.
            int nDrawingRotationAngle = pTextBodyProperties.rot;
            // vert (Vertical Writing)
            // This attribute specifies whether the text is displayed horizontally or vertically on the
            // slide. If vert is specified, then the text will be displayed vertically. The attribute
            // value for this field must come from the ST_TextVerticalType simple type.

            pThis.VerticalText = FarPoint.Excel.ExcelXMLHelpers.IsVerticalText(pTextBodyProperties.vert);

            // The angle returned from the file is in units per degree.  The file also returns angles between
            // 0 and 360.  We don't actually support that much detail, and so will "canonicalize" the angle
            // between -90 and 90.
            pThis.TextRotation = nDrawingRotationAngle / FarPoint.Excel.ExcelXMLHelpers.RotationUnit;
            // Must run after VerticalText is assigned, because NormalizeRotation returns 0 for
            // every direction other than horz, so vertical text never keeps a rotation.
            pThis.TextRotation = NormalizeRotation(pThis.TextRotation, pThis.VerticalText);
        }
    }

    // Canonicalize a given angle into an angle between -90 and 90.
    private static int NormalizeRotation(int nAngle, FarPoint.Excel.TextVerticalType vertDirection) {
        // Only horizontal text keeps an angle; all other vertical types fall through to the final
        // return of 0.
        if (vertDirection == FarPoint.Excel.TextVerticalType.horz) {
            // A drawing coordinate of -1000 is 0 degrees
            if (nAngle == -1000) {
                // The -1000 value is treated as no rotation and reaches the final return 0 after
                // this branch.
                nAngle = 0;
            } else {
                // Represent the angle with -360 <= angle <= 360. 
                int newAngle = nAngle % 360;
                // If angle is between -270 and -360, add 360 to make it positive 
                if ((newAngle <= -270) && (newAngle >= -360)) {
                    // Brings angles from -360 up to -270 into the positive range, for example -300
                    // becomes 60 and -360 becomes 0.
                    newAngle += 360;
                }

                // if angle is between 90 and 360, subtract 360 to make it negative.
                if ((newAngle > 90) && (newAngle < 360)) {
                    // Folds large positive angles down, for example 300 becomes -60 and 150
                    // becomes -210, which the clamps below then handle.
                    newAngle -= 360;
                }

                // at this point, angle is between -90 and 90, return as is.
                if ((newAngle <= 90) && (newAngle >= -90)) {
                    // Angles already within -90..90 are returned unchanged, such as 45 or the -60
                    // from 300.
                    return newAngle;
                } else if ((newAngle < -90) && (newAngle >= -180)) {
                    // Angles between -180 and just below -90 clamp to -90, for example -120
                    // returns -90.
                    return -90;
                } else if ((newAngle < -180) && (newAngle > -270)) {
                    // Angles between -270 and -180 clamp to +90, so 150 (folded to -210) returns
                    // 90, and an input of 90 or -270 also ends at 90.
                    return 90;
                }
            }
        }
        // Reached for non-horizontal text and for the -1000 case above.
        return 0;
    }

    /// <summary>
    /// Look in the theme for default text properties
    /// </summary>
    /// <param name="pStyleSheet"></param>
    private static void ResolveDefaultFontName(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet) {
        // The first script entry present wins, in the order minor latin, ea, cs, then major latin,
        // ea, cs, even if its typeface string is empty; the emptiness checks below cover that
        // case. When the theme or its font scheme is missing, DefaultFontName keeps any value it
        // already held from an earlier call.
        if (pStyleSheet != null && pStyleSheet.themeElements != null && pStyleSheet.themeElements.fontScheme != null) {
            if (pStyleSheet.themeElements.fontScheme.minorFont.latin != null) {
                DefaultFontName = pStyleSheet.themeElements.fontScheme.minorFont.latin.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.minorFont.ea != null) {
                DefaultFontName = pStyleSheet.themeElements.fontScheme.minorFont.ea.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.minorFont.cs != null) {
                DefaultFontName = pStyleSheet.themeElements.fontScheme.minorFont.cs.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.majorFont.latin != null) {
                DefaultFontName = pStyleSheet.themeElements.fontScheme.majorFont.latin.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.majorFont.ea != null) {
                DefaultFontName = pStyleSheet.themeElements.fontScheme.majorFont.ea.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.majorFont.cs != null) {
                DefaultFontName = pStyleSheet.themeElements.fontScheme.majorFont.cs.typeface;
            }
        }

        // An empty result from the theme, or a never-set field, falls back first to
        // StyleSynchronizer.DefaultChartFontName.
        if (string.IsNullOrEmpty(DefaultFontName)) {
            DefaultFontName = FarPoint.Excel.StyleSynchronizer.DefaultChartFontName;
        }

        if (string.IsNullOrEmpty(DefaultFontName)) {
            // Final hardcoded family name, so after this method DefaultFontName is never null or
            // empty.
            DefaultFontName = "Calibri";
        }
    }

    private static System.Drawing.Font GetTextBodyFont(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBody pTextBody,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        float fontSizeDefault, out System.Drawing.FontStyle pFontStyle) {
        // Passes a null reader, so the product-specific placeholder handling in
        // ResolveCharacterFont never runs on this path.
        return ResolveTextBodyFont(null, pTextBody, pStyleSheet, fontSizeDefault, out pFontStyle);
    }

    /// <summary>
    /// Unlike ApplyTextBodyStyle, the first-run fallback here is an else branch: it is only tried
    /// when the first paragraph lacks default run properties, not when those properties exist but
    /// yield no font. Returns null when the body or its paragraphs are missing.
    /// </summary>
    private static System.Drawing.Font ResolveTextBodyFont(
        FarPoint.Excel.JalneFenRead excelRead,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBody pTextBody,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        float fontSizeDefault,
        out System.Drawing.FontStyle pFontStyle) {
        System.Drawing.Font pFont = null;
        pFontStyle = 0;
        if (pTextBody != null && pTextBody.p != null && pTextBody.p.Length > 0) {
            if (pTextBody.p[0].pPr != null && pTextBody.p[0].pPr.defRPr != null) {
                pFont = ResolveCharacterFont(excelRead, pTextBody.p[0].pPr.defRPr, pStyleSheet, fontSizeDefault, out pFontStyle);
            } else if (pFont == null && pTextBody.p[0].r != null && pTextBody.p[0].r.Length > 0 && pTextBody.p[0].r[0] != null && pTextBody.p[0].r[0].rPr != null) {
                pFont = GetRunFont(pTextBody.p[0].r[0].rPr, pStyleSheet, fontSizeDefault, out pFontStyle);
            }
        }
        return pFont;
    }

    /// <summary>
    /// Builds a font from the DrawingEx character-property type. Size defaults to 9 points and the
    /// typeface defaults to DefaultFontName, so ResolveDefaultFontName should have run first.
    /// Returns null when the properties are null or no typeface remains.
    /// </summary>
    private static System.Drawing.Font CreateDrawingFont(
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TextCharacterProperties textCharacterProperties,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet) {
        System.Drawing.Font pFont = null;
        System.Drawing.FontStyle pFontStyle = 0;
        float fSize = 9F; // the minimum size supported by Excel.
        if (textCharacterProperties != null) {
            // Because the typeface starts as DefaultFontName, the ea, sym and cs entries are only
            // consulted when latin supplies an empty or placeholder name, or when DefaultFontName
            // itself is empty.
            string typeface = DefaultFontName; //default
            // Style flags are read directly from i, b, strike and u, with no check of whether the
            // attributes were specified.
            if (textCharacterProperties.i) {
                pFontStyle |= System.Drawing.FontStyle.Italic;
            }
            if (textCharacterProperties.b) {
                pFontStyle |= System.Drawing.FontStyle.Bold;
            }
            if (textCharacterProperties.strike != FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_TextStrikeType.noStrike) {
                pFontStyle |= System.Drawing.FontStyle.Strikeout;
            }
            if (textCharacterProperties.u != FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_TextUnderlineType.none) {
                pFontStyle |= System.Drawing.FontStyle.Underline;
            }
            // Charset stays 0 unless a script entry supplies one; it always follows the entry
            // whose typeface was taken.
            byte charset = 0;
            if (textCharacterProperties.latin != null) {
                typeface = textCharacterProperties.latin.typeface;
                charset = (byte)textCharacterProperties.latin.charset;
            }
            // "+mj-lt" and "+mn-lt" are theme placeholders, so a placeholder counts as unresolved
            // and the next script entry gets a chance to supply a concrete name.
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (textCharacterProperties.ea != null) {
                    typeface = textCharacterProperties.ea.typeface;
                    charset = (byte)textCharacterProperties.ea.charset;
                }
            }
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (textCharacterProperties.sym != null) {
                    typeface = textCharacterProperties.sym.typeface;
                    charset = (byte)textCharacterProperties.sym.charset;
                }
            }
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (textCharacterProperties.cs != null) {
                    typeface = textCharacterProperties.cs.typeface;
                    charset = (byte)textCharacterProperties.cs.charset;
                }
            }
            // A placeholder that survives every script entry is resolved through the theme's major
            // or minor font; if the theme lacks it the result can be empty, and then no font is
            // built.
            if (!string.IsNullOrEmpty(typeface) && typeface.Equals("+mj-lt")) {
                typeface = GetMajorFontName(pStyleSheet);
            } else if (!string.IsNullOrEmpty(typeface) && typeface.Equals("+mn-lt")) {
                typeface = GetMinorFontName(pStyleSheet);
            }
            if (textCharacterProperties.szSpecified) {
                // sz is in hundredths of a point, so 1050 gives 10.5 points.
                fSize = (textCharacterProperties.sz) / 100.0F;
            }

            if (!string.IsNullOrEmpty(typeface)) {
                System.Drawing.FontFamily pFF;
                // The FontFamily constructor throws when the family is not installed, so a
                // hardcoded family is used instead, but only to test which styles exist.
                try {
                    pFF = new System.Drawing.FontFamily(typeface);
                } catch {
                    pFF = new System.Drawing.FontFamily("Microsoft Sans Serif");
                }
                // Adjusts the requested style to the family. For a family with only italic:
                // Regular is missing, so Bold is added; Bold is also missing, so Bold is removed
                // and Italic added, giving Italic.
                bool bUseRegularStyle = pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular);
                if (!bUseRegularStyle) {
                    // Set the Bold style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false
                    pFontStyle |= System.Drawing.FontStyle.Bold;
                }
                if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Bold) == false) {
                    // Reset the FontStyle.Bold
                    pFontStyle &= ~System.Drawing.FontStyle.Bold;
                    if (!bUseRegularStyle) {
                        // Set the Italics style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false and FontStyle.Bold==false
                        pFontStyle |= System.Drawing.FontStyle.Italic;
                    }
                }

                // The font is requested by typeface, not by the fallback family tested above, and
                // carries the charset from the chosen script entry.
                pFont = new System.Drawing.Font(typeface, fSize, pFontStyle, System.Drawing.GraphicsUnit.Point, charset);
            }
        }

        return pFont;
    }

    private static System.Drawing.Font GetCharacterFont(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextCharacterProperties pTextCharacterProperties,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        float fontSizeDefault, 
        out System.Drawing.FontStyle pFontStyle) {
        // Same as ResolveCharacterFont with a null reader, so the product-specific placeholder
        // step is skipped.
        return ResolveCharacterFont(null, pTextCharacterProperties, pStyleSheet, fontSizeDefault, out pFontStyle);
    }
    /// <summary>
    /// Builds a font from DrawingML character properties. The size comes from fontSizeDefault
    /// unless sz overrides it. Returns null when the properties are null or the typeface ends up
    /// empty.
    /// </summary>
    private static System.Drawing.Font ResolveCharacterFont(
        FarPoint.Excel.JalneFenRead excelRead,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextCharacterProperties pTextCharacterProperties,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        float fontSizeDefault, out System.Drawing.FontStyle pFontStyle) {
        System.Drawing.Font pFont = null;
        pFontStyle = 0;

        if (pTextCharacterProperties != null) {
            // Starts empty, unlike CreateDrawingFont, so a missing latin entry lets ea, sym and cs
            // supply the name.
            string typeface = string.Empty;
            if (pTextCharacterProperties.i) {
                pFontStyle |= System.Drawing.FontStyle.Italic;
            }
            if (pTextCharacterProperties.b) {
                pFontStyle |= System.Drawing.FontStyle.Bold;
            }
            if (pTextCharacterProperties.strike != FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextStrikeType.noStrike) {
                pFontStyle |= System.Drawing.FontStyle.Strikeout;
            }
            if (pTextCharacterProperties.u != FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextUnderlineType.none) {
                pFontStyle |= System.Drawing.FontStyle.Underline;
            }
            byte charset = 0;
            if (pTextCharacterProperties.latin != null) {
                typeface = pTextCharacterProperties.latin.typeface;
                charset = (byte)pTextCharacterProperties.latin.charset;
            }
            // The fallback order here is latin, ea, sym, cs; GetRunFont tries cs before sym.
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (pTextCharacterProperties.ea != null) {
                    typeface = pTextCharacterProperties.ea.typeface;
                    charset = (byte)pTextCharacterProperties.ea.charset;
                }
            }
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (pTextCharacterProperties.sym != null) {
                    typeface = pTextCharacterProperties.sym.typeface;
                    charset = (byte)pTextCharacterProperties.sym.charset;
                }
            }
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (pTextCharacterProperties.cs != null) {
                    typeface = pTextCharacterProperties.cs.typeface;
                    charset = (byte)pTextCharacterProperties.cs.charset;
                }
            }
            if (!string.IsNullOrEmpty(typeface) && typeface.Equals("+mj-lt")) {
                typeface = GetMajorFontName(pStyleSheet);
            } else if (!string.IsNullOrEmpty(typeface) && typeface.Equals("+mn-lt")) {
                typeface = GetMinorFontName(pStyleSheet);
            }

            // Only when the reader reports the specific product checked here and a placeholder
            // other than "+mj-lt"/"+mn-lt" is left, the latin entry is re-read. For example latin
            // "+mn-lt" with ea "+mn-ea": the ea step picks "+mn-ea", which the earlier checks
            // ignore, and this step replaces it with the theme's minor font name.
            if ((excelRead is FarPoint.Excel.ISupportedProduct p) && p.Product == FarPoint.Excel.SupportedProduct.SpreadWeb) {
                if ((pTextCharacterProperties.latin != null) && typeface.StartsWith("+", StringComparison.Ordinal)) {
                    string tempTypeface = pTextCharacterProperties.latin.typeface;
                    if (!string.IsNullOrEmpty(tempTypeface)) {
                        if (tempTypeface.Equals("+mn-lt", StringComparison.Ordinal)) {
                            typeface = GetMinorFontName(pStyleSheet);
                        } else if (tempTypeface.Equals("+mj-lt", StringComparison.Ordinal)) {
                            typeface = GetMajorFontName(pStyleSheet);
                        }
                    }
                }
            }

            if (pTextCharacterProperties.szSpecified) {
                // A specified sz overrides the caller's default size, in hundredths of a point:
                // 1800 becomes 18.
                fontSizeDefault = ((pTextCharacterProperties.sz) / 100.0F);
            }

            if (!string.IsNullOrEmpty(typeface)) {
                System.Drawing.FontFamily pFF;
                // A remaining "+m" placeholder is not tried as a family name; the hardcoded family
                // is used directly for the style test, while the Font below is still requested by
                // typeface.
                if (typeface.StartsWith("+m")) {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                    pFF = new System.Drawing.FontFamily("Microsoft Sans Serif");
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                } else {
                    try {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                        pFF = new System.Drawing.FontFamily(typeface);
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                    } catch {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                        pFF = new System.Drawing.FontFamily("Microsoft Sans Serif");
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                    }
                }
                // Same style adjustment as in CreateDrawingFont: a missing Regular adds Bold, and
                // a missing Bold removes it, adding Italic when Regular is also missing.
                bool bUseRegularStyle = pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular);
                if (!bUseRegularStyle) {
                    // Set the Bold style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false
                    pFontStyle |= System.Drawing.FontStyle.Bold;
                }
                if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Bold) == false) {
                    // Reset the FontStyle.Bold
                    pFontStyle &= ~System.Drawing.FontStyle.Bold;
                    if (!bUseRegularStyle) {
                        // Set the Italics style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false and FontStyle.Bold==false
                        pFontStyle |= System.Drawing.FontStyle.Italic;
                    }
                }

                // Font size is in points and the charset is the one taken from the chosen script
                // entry.
                pFont = new System.Drawing.Font(typeface, fontSizeDefault, pFontStyle, System.Drawing.GraphicsUnit.Point, charset);
            }
        }
        return pFont;
    }

    /// <summary>
    /// Takes the text colour from the first paragraph's default run properties, then from its first
    /// run, else Black.
    /// </summary>
    private static System.Drawing.Color GetTextColor(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBody pTextBody,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet) {
        // Font Color  
        // The way to find out what color font the given chart element has is
        // to find the first character, and that's the color we'll will use.  
        System.Drawing.Color fontColor = System.Drawing.Color.Empty;
        // Returns Color.Empty when there are no paragraphs but Black when paragraphs exist without
        // any fill, so callers can tell "no text body" from "no colour given".
        if (pTextBody != null && pTextBody.p != null && pTextBody.p.Length > 0) {
            if (pTextBody.p[0].pPr != null && pTextBody.p[0].pPr.defRPr != null && pTextBody.p[0].pPr.defRPr.solidFill != null) {
                fontColor = GetSolidFillColor(pTextBody.p[0].pPr.defRPr.solidFill, pStyleSheet);
            } else if (pTextBody.p[0].r != null && pTextBody.p[0].r.Length > 0
                && pTextBody.p[0].r[0] != null && pTextBody.p[0].r[0].rPr != null
                && pTextBody.p[0].r[0].rPr.solidFill != null) {
                fontColor = GetSolidFillColor(pTextBody.p[0].r[0].rPr.solidFill, pStyleSheet);
            } else {
                fontColor = System.Drawing.Color.Black;
            }
        }
        return fontColor;
    }

    /// <summary>
    /// Builds a font from a run's own properties. Unlike the other builders, each style flag counts
    /// only when its Specified flag is set, so an unspecified bold stays off.
    /// </summary>
    private static System.Drawing.Font GetRunFont(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextCharacterProperties pTextCharacterProperties,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        float fontSizeDefault, out System.Drawing.FontStyle pFontStyle) {
        // default
        pFontStyle = 0;
        System.Drawing.Font pFont = null;
        if (pTextCharacterProperties != null) {
            if (pTextCharacterProperties.bSpecified && pTextCharacterProperties.b) {
                pFontStyle |= System.Drawing.FontStyle.Bold;
            }
            if (pTextCharacterProperties.iSpecified && pTextCharacterProperties.i) {
                pFontStyle |= System.Drawing.FontStyle.Italic;
            }
            if (pTextCharacterProperties.uSpecified && pTextCharacterProperties.u != FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextUnderlineType.none) {
                pFontStyle |= System.Drawing.FontStyle.Underline;
            }
            if (pTextCharacterProperties.strikeSpecified && pTextCharacterProperties.strike != FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TextStrikeType.noStrike) {
                pFontStyle |= System.Drawing.FontStyle.Strikeout;
            }
            string typeface = string.Empty;
            byte charset = 0;
            // Typeface starts empty and is filled from latin first; charset follows whichever
            // entry supplies the name.
            if (pTextCharacterProperties.latin != null) {
                typeface = pTextCharacterProperties.latin.typeface;
                charset = (byte)pTextCharacterProperties.latin.charset;
            }
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (pTextCharacterProperties.ea != null) {
                    typeface = pTextCharacterProperties.ea.typeface;
                    charset = (byte)pTextCharacterProperties.ea.charset;
                }
            }

            // This builder tries cs before sym, while ResolveCharacterFont and CreateDrawingFont
            // try sym before cs, so a run with both entries can resolve differently here.
            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (pTextCharacterProperties.cs != null) {
                    typeface = pTextCharacterProperties.cs.typeface;
                    charset = (byte)pTextCharacterProperties.cs.charset;
                }
            }

            if (string.IsNullOrEmpty(typeface) || typeface.Equals("+mj-lt") || typeface.Equals("+mn-lt")) {
                if (pTextCharacterProperties.sym != null) {
                    typeface = pTextCharacterProperties.sym.typeface;
                    charset = (byte)pTextCharacterProperties.sym.charset;
                }
            }

            // Placeholders left after all script entries are resolved through the theme; an empty
            // theme result means no font is returned.
            if (!string.IsNullOrEmpty(typeface) && typeface.Equals("+mj-lt")) {
                typeface = GetMajorFontName(pStyleSheet);
            } else if (!string.IsNullOrEmpty(typeface) && typeface.Equals("+mn-lt")) {
                typeface = GetMinorFontName(pStyleSheet);
            }

            // sz in hundredths of a point replaces the caller's default, for example 1200 gives
            // 12.
            if (pTextCharacterProperties.szSpecified) {
                fontSizeDefault = ((pTextCharacterProperties.sz) / 100.0F);
            }

            // Family test and style adjustment match the other builders; the font itself is
            // requested by typeface.
            if (!string.IsNullOrEmpty(typeface)) {
                System.Drawing.FontFamily pFF;
                try {
                    pFF = new System.Drawing.FontFamily(typeface);
                } catch {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                    pFF = new System.Drawing.FontFamily("Microsoft Sans Serif");
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Drawing.FontFamily.FontFamily(string)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
                }
                bool bUseRegularStyle = pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular);
                if (!bUseRegularStyle) {
                    // Set the Bold style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false
                    pFontStyle |= System.Drawing.FontStyle.Bold;
                }
                if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Bold) == false) {
                    // Reset the FontStyle.Bold
                    pFontStyle &= ~System.Drawing.FontStyle.Bold;
                    if (!bUseRegularStyle) {
                        // Set the Italics style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false and FontStyle.Bold==false
                        pFontStyle |= System.Drawing.FontStyle.Italic;
                    }
                }
                pFont = new System.Drawing.Font(typeface, fontSizeDefault, pFontStyle, System.Drawing.GraphicsUnit.Point, charset);
            }
        }

        return pFont;
    }

    /// <summary>
    /// Returns the theme's major font, trying latin, ea, then cs; the first present entry wins even
    /// if its typeface is empty. Returns an empty string when the theme has no font scheme.
    /// </summary>
    private static string GetMajorFontName(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet) {
        string sFont = string.Empty;
        if (pStyleSheet != null && pStyleSheet.themeElements != null && pStyleSheet.themeElements.fontScheme != null) {
            if (pStyleSheet.themeElements.fontScheme.majorFont.latin != null) {
                sFont = pStyleSheet.themeElements.fontScheme.majorFont.latin.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.majorFont.ea != null) {
                sFont = pStyleSheet.themeElements.fontScheme.majorFont.ea.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.majorFont.cs != null) {
                sFont = pStyleSheet.themeElements.fontScheme.majorFont.cs.typeface;
            }
        }
        return sFont;
    }

    /// <summary>
    /// Same lookup as GetMajorFontName but on the minor font; used to resolve "+mn-lt"
    /// placeholders.
    /// </summary>
    private static string GetMinorFontName(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet) {
        string sFont = string.Empty;
        if (pStyleSheet != null && pStyleSheet.themeElements != null && pStyleSheet.themeElements.fontScheme != null) {
            if (pStyleSheet.themeElements.fontScheme.minorFont.latin != null) {
                sFont = pStyleSheet.themeElements.fontScheme.minorFont.latin.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.minorFont.ea != null) {
                sFont = pStyleSheet.themeElements.fontScheme.minorFont.ea.typeface;
            } else if (pStyleSheet.themeElements.fontScheme.minorFont.cs != null) {
                sFont = pStyleSheet.themeElements.fontScheme.minorFont.cs.typeface;
            }
        }
        return sFont;
    }

    /// <summary>
    /// Builds a font from a plain name, size and style with the same family test and style
    /// adjustment as the other builders; returns null for a null or empty name.
    /// </summary>
    private static System.Drawing.Font CreateFont(string fontName, float fontSizeDefault, System.Drawing.FontStyle fontStyle) {
        if (!string.IsNullOrEmpty(fontName)) {
            System.Drawing.FontFamily pFF;
            try {
                pFF = new System.Drawing.FontFamily(fontName);
            } catch {
                pFF = new System.Drawing.FontFamily("Microsoft Sans Serif");
            }

            bool bUseRegularStyle = pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular);
            if (!bUseRegularStyle) {
                // Set the Bold style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false
                fontStyle |= System.Drawing.FontStyle.Bold;
            }
            if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Bold) == false) {
                // Reset the FontStyle.Bold
                fontStyle &= ~System.Drawing.FontStyle.Bold;
                if (!bUseRegularStyle) {
                    // Set the Italics style, if (pFF.IsStyleAvailable(System.Drawing.FontStyle.Regular) == false and FontStyle.Bold==false
                    fontStyle |= System.Drawing.FontStyle.Italic;
                }
            }
            // No charset is passed here, so the Font constructor's default applies.
            return new System.Drawing.Font(fontName, fontSizeDefault, fontStyle, System.Drawing.GraphicsUnit.Point);
        }
        return null;
    }

    private static System.Drawing.Font GetDefaultFont() {
        // A cached DefaultFont is returned as is; otherwise a new 10-point regular font from
        // DefaultFontName is built on each call and not stored back.
        return DefaultFont ?? new System.Drawing.Font(DefaultFontName, 10f, System.Drawing.FontStyle.Regular);
    }

    // This function reads in the value of a manaul layout or create a default layout.  Right-click on a chart
    // and select format legend.  You'll see an option to "delete" a given legend.  If you already have a
    // legend, you won't have that option; instead it shows you the X, Y, W, H values for the
    // manual layout.
    private static void GetManualLayout(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Layout pLayout,
        out System.Drawing.PointF point, out System.Drawing.SizeF size) {
        // First set the point and size to defaults:
        point = new System.Drawing.PointF();
        // Both outputs start at zero, so any of x, y, w and h missing from the manual layout stays
        // 0.
        size = new System.Drawing.SizeF();

        // Now, if a manual layout is given, read them into pPoint and size; leave undefined values at
        // their defaults.
        if (pLayout != null && pLayout.manualLayout != null) {
            // Values are copied as given, only narrowed from double to float, with no unit
            // conversion or range check.
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ManualLayout manualLayout = pLayout.manualLayout;
            if (manualLayout.x != null) {
                point.X = (float)manualLayout.x.val;
            }

            if (manualLayout.y != null) {
                point.Y = (float)manualLayout.y.val;
            }

            if (manualLayout.w != null) {
                size.Width = (float)manualLayout.w.val;
            }

            if (manualLayout.h != null) {
                size.Height = (float)manualLayout.h.val;
            }
        }
    }

    private static void GetShapePattern(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties pShapeProperties,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        out FarPoint.Excel.Pattern pPattern) {
        // Wrapper that builds a Pattern without applying all colours, with no owning series and
        // not as a data label.
        BuildShapePattern(pShapeProperties, pStyleSheet, out pPattern, false, null, false);
    }

    // Reaches into the shape properties, and grabs the border, shadow and fill properties.  This function
    // assumes that the calling object is a chart object, and not actually a shape.  It doesn't set rounded
    // corner either.
    private static void BuildShapePattern(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties pShapeProperties,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        out FarPoint.Excel.Pattern pPattern, bool bApplyAllColors,
        FarPoint.Excel.SeriesCache pOwningSeries, bool isDataLabel) {
        // The product test reads the class-level supportedProduct; a null value counts as not
        // matching.
        bool isWpf = supportedProduct != null && supportedProduct.Product == FarPoint.Excel.SupportedProduct.SpreadWin;
        pPattern = null;

        // Under SpreadWin a Pattern is always built, even for null shape properties, which ReadShapeBorderAndFill
        // then receives as null. Elsewhere, null properties leave pPattern null.
        if (pShapeProperties != null | isWpf) {
            // ReadShapeBorderAndFill supplies border, shadow and fill, which are copied onto the
            // new Pattern.
            pPattern = new FarPoint.Excel.Pattern();
            ReadShapeBorderAndFill(pShapeProperties, pStyleSheet, out FarPoint.Excel.BorderLine lineStyle, out bool shadow, out FarPoint.Excel.FillInfo fillStyle, bApplyAllColors, pOwningSeries, isDataLabel);
            pPattern.Border = lineStyle;
            pPattern.ShowShadow = shadow;
            pPattern.Fill = fillStyle;
        }
    }

    private static void ApplyLineProperties(FarPoint.Excel.BorderLine pLine, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_LineProperties pLineProp) {
        // Null line properties or a null target line leave the line untouched.
        if (pLineProp == null || pLine == null) {
            return;
        }

        // All line styling below is skipped unless supportedProduct matches the one product value
        // tested here.
        bool bIsWpf = supportedProduct != null && supportedProduct.Product == FarPoint.Excel.SupportedProduct.SpreadWin;
        if (bIsWpf == false) {
            return;
        }

        // Preset dash values map one to one; a value not listed leaves DashType unchanged.
        if (pLineProp.prstDash != null) {
            switch (pLineProp.prstDash.val) {
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.dash:
                pLine.DashType = FarPoint.Excel.LineDashType.dash;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.dashDot:
                pLine.DashType = FarPoint.Excel.LineDashType.dashDot;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.dot:
                pLine.DashType = FarPoint.Excel.LineDashType.dot;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.lgDash:
                pLine.DashType = FarPoint.Excel.LineDashType.lgDash;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.lgDashDot:
                pLine.DashType = FarPoint.Excel.LineDashType.lgDashDot;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.lgDashDotDot:
                pLine.DashType = FarPoint.Excel.LineDashType.lgDashDotDot;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.solid:
                pLine.DashType = FarPoint.Excel.LineDashType.solid;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.sysDash:
                pLine.DashType = FarPoint.Excel.LineDashType.sysDash;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.sysDashDot:
                pLine.DashType = FarPoint.Excel.LineDashType.sysDashDot;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.sysDashDotDot:
                pLine.DashType = FarPoint.Excel.LineDashType.sysDashDotDot;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_PresetLineDashVal.sysDot:
                pLine.DashType = FarPoint.Excel.LineDashType.sysDot;
                break;
            }
        }

        // An unspecified cap resets CapType to flat rather than keeping the previous value.
        if (pLineProp.capSpecified == false) {
            pLine.CapType = FarPoint.Excel.LineCapType.flat;
        } else {
            switch (pLineProp.cap) {
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineCap.flat:
                pLine.CapType = FarPoint.Excel.LineCapType.flat;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineCap.rnd:
                pLine.CapType = FarPoint.Excel.LineCapType.rnd;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineCap.sq:
                pLine.CapType = FarPoint.Excel.LineCapType.sq;
                break;
            }
        }

        // The compound type is switched on without a Specified check, so the parsed default is
        // mapped whenever it matches a listed case.
        switch (pLineProp.cmpd) {
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_CompoundLine.dbl:
            pLine.CompoundType = FarPoint.Excel.LineCompoundType.dbl;
            break;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_CompoundLine.sng:
            pLine.CompoundType = FarPoint.Excel.LineCompoundType.sng;
            break;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_CompoundLine.thickThin:
            pLine.CompoundType = FarPoint.Excel.LineCompoundType.thickThin;
            break;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_CompoundLine.thinThick:
            pLine.CompoundType = FarPoint.Excel.LineCompoundType.thinThick;
            break;
        case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_CompoundLine.tri:
            pLine.CompoundType = FarPoint.Excel.LineCompoundType.tri;
            break;
        }

        // A missing head end leaves StartArrowType and StartArrowSize unchanged.
        if (pLineProp.headEnd != null) {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType lineType = pLineProp.headEnd.type;
            switch (lineType) {
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.arrow:
                pLine.StartArrowType = FarPoint.Excel.LineStartEndType.arrow;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.diamond:
                pLine.StartArrowType = FarPoint.Excel.LineStartEndType.diamond;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.none:
                pLine.StartArrowType = FarPoint.Excel.LineStartEndType.none;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.oval:
                pLine.StartArrowType = FarPoint.Excel.LineStartEndType.oval;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.stealth:
                pLine.StartArrowType = FarPoint.Excel.LineStartEndType.stealth;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.triangle:
                pLine.StartArrowType = FarPoint.Excel.LineStartEndType.triangle;
                break;
            }

            // Size is 3 times the width rank plus the length rank, with sm=0, med=1, lg=2; for
            // example width med and length lg gives 3*1+2 = 5, and lg/lg gives 8.
            if (pLineProp.headEnd.wSpecified == true) {
                if (pLineProp.headEnd.w == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndWidth.lg) {
                    if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.lg) {
                        pLine.StartArrowSize = 8;
                    } else if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.med) {
                        pLine.StartArrowSize = 7;
                    } else if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.sm) {
                        pLine.StartArrowSize = 6;
                    }
                } else if (pLineProp.headEnd.w == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndWidth.med) {
                    if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.lg) {
                        pLine.StartArrowSize = 5;
                    } else if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.med) {
                        pLine.StartArrowSize = 4;
                    } else if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.sm) {
                        pLine.StartArrowSize = 3;
                    }
                } else if (pLineProp.headEnd.w == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndWidth.sm) {
                    if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.lg) {
                        pLine.StartArrowSize = 2;
                    } else if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.med) {
                        pLine.StartArrowSize = 1;
                    } else if (pLineProp.headEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.sm) {
                        pLine.StartArrowSize = 0;
                    }
                }
            } else {
                // no width info, set default to 4
                pLine.StartArrowSize = 4;
            }
        }

        // The tail end uses the same type mapping and size table as the head end, writing
        // EndArrowType and EndArrowSize.
        if (pLineProp.tailEnd != null) {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType lineType = pLineProp.tailEnd.type;
            switch (lineType) {
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.arrow:
                pLine.EndArrowType = FarPoint.Excel.LineStartEndType.arrow;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.diamond:
                pLine.EndArrowType = FarPoint.Excel.LineStartEndType.diamond;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.none:
                pLine.EndArrowType = FarPoint.Excel.LineStartEndType.none;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.oval:
                pLine.EndArrowType = FarPoint.Excel.LineStartEndType.oval;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.stealth:
                pLine.EndArrowType = FarPoint.Excel.LineStartEndType.stealth;
                break;
            case FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndType.triangle:
                pLine.EndArrowType = FarPoint.Excel.LineStartEndType.triangle;
                break;
            }

            // Same 3*width+length table as the head end: width sm with length med gives 1.
            if (pLineProp.tailEnd.wSpecified == true) {
                if (pLineProp.tailEnd.w == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndWidth.lg) {
                    if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.lg) {
                        pLine.EndArrowSize = 8;
                    } else if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.med) {
                        pLine.EndArrowSize = 7;
                    } else if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.sm) {
                        pLine.EndArrowSize = 6;
                    }
                } else if (pLineProp.tailEnd.w == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndWidth.med) {
                    if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.lg) {
                        pLine.EndArrowSize = 5;
                    } else if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.med) {
                        pLine.EndArrowSize = 4;
                    } else if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.sm) {
                        pLine.EndArrowSize = 3;
                    }
                } else if (pLineProp.tailEnd.w == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndWidth.sm) {
                    if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.lg) {
                        pLine.EndArrowSize = 2;
                    } else if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.med) {
                        pLine.EndArrowSize = 1;
                    } else if (pLineProp.tailEnd.len == FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LineEndLength.sm) {
                        pLine.EndArrowSize = 0;
                    }
                }
            } else {
                // Without width info the tail end also defaults to 4, the med/med entry of the
                // table.
                pLine.EndArrowSize = 4;
            }
        }

        // Join types are checked in the order bevel, round, miter, so the first one present wins;
        // none present leaves JoinType unchanged.
        if (pLineProp.bevel != null) {
            pLine.JoinType = FarPoint.Excel.LineJoinType.Bevel;
        } else if (pLineProp.round != null) {
            pLine.JoinType = FarPoint.Excel.LineJoinType.rnd;
        } else if (pLineProp.miter != null) {
            pLine.JoinType = FarPoint.Excel.LineJoinType.Miter;
        }
    }

    private static void GetShapeBorderAndFill(
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties pShapeProperties,
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet pStyleSheet,
        out FarPoint.Excel.BorderLine lineStyle, out bool shadow, out FarPoint.Excel.FillInfo fillStyle) {
        // Returns the border, shadow and fill directly rather than in a Pattern, with the same
        // defaults as GetShapePattern: no colour override, no series, not a data label.
        ReadShapeBorderAndFill(pShapeProperties, pStyleSheet, out lineStyle, out shadow, out fillStyle, false, null, false);
    }
}
