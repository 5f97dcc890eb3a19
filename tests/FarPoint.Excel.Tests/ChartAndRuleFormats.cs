using System.Collections;
using System.Drawing;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>Rules of the formats a file carries besides cell formats: chart colour styles and conditional rule formats.</summary>
    public class ChartAndRuleFormats
    {
        private static CT_SchemeColor Scheme(EntityClassLibrary.DrawingEx.ST_SchemeColorVal val)
        {
            return new CT_SchemeColor { val = val };
        }

        [Fact]
        public void ACyclingColourStyleTakesTheThemeAccentsInTurnThenTheirVariations()
        {
            Pattern pattern = new Pattern();
            pattern.colorStyle = new CT_ColorStyle
            {
                meth = "cycle",
                schemeClr = new[] { Scheme(EntityClassLibrary.DrawingEx.ST_SchemeColorVal.accent1), Scheme(EntityClassLibrary.DrawingEx.ST_SchemeColorVal.accent2) },
                variation = new[] { new CT_ColorStyleVariation(), new CT_ColorStyleVariation { lumMod = new[] { new CT_Percentage { val = "60000" } } } },
            };
            pattern.styleEntry = new CT_StyleEntry { spPr = new EntityClassLibrary.DrawingEx.CT_ShapeProperties { solidFill = new EntityClassLibrary.DrawingEx.CT_SolidColorFillProperties { schemeClr = Scheme(EntityClassLibrary.DrawingEx.ST_SchemeColorVal.phClr) } } };
            // With no theme the default colour list is used. Entries 4 and 5 are compared as
            // accent1 and accent2.
            ArrayList theme = ExcelXMLHelpers.GetColorListFromTheme(null);
            Color accent1 = (Color)theme[4], accent2 = (Color)theme[5];

            Assert.Equal(accent1.ToArgb(), pattern.GetColor(4, 0).ToArgb());
            Assert.Equal(accent2.ToArgb(), pattern.GetColor(4, 1).ToArgb());
            // Index 2 is past the two scheme colours, so it wraps to accent1 with the second
            // variation. That variation's lumMod of 60000 (60%) darkens it.
            Color darker = pattern.GetColor(4, 2);
            Assert.True(darker.GetBrightness() < accent1.GetBrightness());
            // Resolving colours must not overwrite the phClr placeholder in the style entry.
            Assert.Equal(EntityClassLibrary.DrawingEx.ST_SchemeColorVal.phClr, pattern.styleEntry.spPr.solidFill.schemeClr.val);
        }

        [Fact]
        public void AConditionalRuleFormatKeepsOnlyWhatItChanges()
        {
            Dxf dxf = new Dxf
            {
                font = new CT_Font { Items = new object[] { new CT_BooleanProperty { val = true } }, ItemsElementName = new[] { ItemsChoiceType.b } },
                fill = new CT_Fill { Item = new CT_PatternFill { bgColor = new EntityClassLibrary.SpreadsheetML.CT_Color { rgb = new byte[] { 255, 255, 255, 0 } } } },
            };

            // Only bold and a back fill are set, so border and number format must stay unset.
            ExcelXFormat format = ExcelXMLHelpers.GetExcelXFByCT_Dxf(dxf, null, null, null);

            Assert.True(format.UseFontStyle);
            Assert.True(format.IsBoldFontStyleSet);
            Assert.False(format.IsItalicFontStyleSet || format.IsRegularFontStyleSet);
            Assert.True(format.IsBackSet);
            Assert.Equal(Color.Yellow.ToArgb(), format.BackForeColor.ToArgb());
            Assert.False(format.BorderSet);
            Assert.Null(format.Format);
        }
    }
}
