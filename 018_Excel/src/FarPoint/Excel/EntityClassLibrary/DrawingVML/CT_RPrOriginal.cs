using System.Xml.Serialization;

// 此源代码是由 xsd 2.0.50727.1432 版自动生成的。


namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main"), System.CLSCompliantAttribute(false), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CT_RPrOriginal
    {

        private CT_String[] rStyleField;

        private CT_Fonts[] rFontsField;

        private CT_OnOff[] bField;

        private CT_OnOff[] bCsField;

        private CT_OnOff[] iField;

        private CT_OnOff[] iCsField;

        private CT_OnOff[] capsField;

        private CT_OnOff[] smallCapsField;

        private CT_OnOff[] strikeField;

        private CT_OnOff[] dstrikeField;

        private CT_OnOff[] outlineField;

        private CT_OnOff[] shadowField;

        private CT_OnOff[] embossField;

        private CT_OnOff[] imprintField;

        private CT_OnOff[] noProofField;

        private CT_OnOff[] snapToGridField;

        private CT_OnOff[] vanishField;

        private CT_OnOff[] webHiddenField;

        private CT_Color1[] colorField;

        private CT_SignedTwipsMeasure[] spacingField;

        private CT_TextScale[] wField;

        private CT_HpsMeasure[] kernField;

        private CT_SignedHpsMeasure[] positionField;

        private CT_HpsMeasure[] szField;

        private CT_HpsMeasure[] szCsField;

        private CT_Highlight[] highlightField;

        private CT_Underline[] uField;

        private CT_TextEffect[] effectField;

        private CT_Border[] bdrField;

        private ShadingValue[] shdField;

        private CT_FitText[] fitTextField;

        private CT_VerticalAlignRun[] vertAlignField;

        private CT_OnOff[] rtlField;

        private CT_OnOff[] csField;

        private EmphasisValue[] emField;

        private CT_Language[] langField;

        private CT_EastAsianLayout[] eastAsianLayoutField;

        private CT_OnOff[] specVanishField;

        private CT_OnOff[] oMathField;

        [System.Xml.Serialization.XmlElementAttribute("rStyle")]
        public CT_String[] rStyle
        {
            get
            {
                return this.rStyleField;
            }
            set
            {
                this.rStyleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("rFonts")]
        public CT_Fonts[] rFonts
        {
            get
            {
                return this.rFontsField;
            }
            set
            {
                this.rFontsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("b")]
        public CT_OnOff[] b
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("bCs")]
        public CT_OnOff[] bCs
        {
            get
            {
                return this.bCsField;
            }
            set
            {
                this.bCsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("i")]
        public CT_OnOff[] i
        {
            get
            {
                return this.iField;
            }
            set
            {
                this.iField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("iCs")]
        public CT_OnOff[] iCs
        {
            get
            {
                return this.iCsField;
            }
            set
            {
                this.iCsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("caps")]
        public CT_OnOff[] caps
        {
            get
            {
                return this.capsField;
            }
            set
            {
                this.capsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("smallCaps")]
        public CT_OnOff[] smallCaps
        {
            get
            {
                return this.smallCapsField;
            }
            set
            {
                this.smallCapsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("strike")]
        public CT_OnOff[] strike
        {
            get
            {
                return this.strikeField;
            }
            set
            {
                this.strikeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dstrike")]
        public CT_OnOff[] dstrike
        {
            get
            {
                return this.dstrikeField;
            }
            set
            {
                this.dstrikeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("outline")]
        public CT_OnOff[] outline
        {
            get
            {
                return this.outlineField;
            }
            set
            {
                this.outlineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shadow")]
        public CT_OnOff[] shadow
        {
            get
            {
                return this.shadowField;
            }
            set
            {
                this.shadowField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("emboss")]
        public CT_OnOff[] emboss
        {
            get
            {
                return this.embossField;
            }
            set
            {
                this.embossField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("imprint")]
        public CT_OnOff[] imprint
        {
            get
            {
                return this.imprintField;
            }
            set
            {
                this.imprintField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("noProof")]
        public CT_OnOff[] noProof
        {
            get
            {
                return this.noProofField;
            }
            set
            {
                this.noProofField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("snapToGrid")]
        public CT_OnOff[] snapToGrid
        {
            get
            {
                return this.snapToGridField;
            }
            set
            {
                this.snapToGridField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("vanish")]
        public CT_OnOff[] vanish
        {
            get
            {
                return this.vanishField;
            }
            set
            {
                this.vanishField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("webHidden")]
        public CT_OnOff[] webHidden
        {
            get
            {
                return this.webHiddenField;
            }
            set
            {
                this.webHiddenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("color")]
        public CT_Color1[] color
        {
            get
            {
                return this.colorField;
            }
            set
            {
                this.colorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("spacing")]
        public CT_SignedTwipsMeasure[] spacing
        {
            get
            {
                return this.spacingField;
            }
            set
            {
                this.spacingField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("w")]
        public CT_TextScale[] w
        {
            get
            {
                return this.wField;
            }
            set
            {
                this.wField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("kern")]
        public CT_HpsMeasure[] kern
        {
            get
            {
                return this.kernField;
            }
            set
            {
                this.kernField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("position")]
        public CT_SignedHpsMeasure[] position
        {
            get
            {
                return this.positionField;
            }
            set
            {
                this.positionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("sz")]
        public CT_HpsMeasure[] sz
        {
            get
            {
                return this.szField;
            }
            set
            {
                this.szField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("szCs")]
        public CT_HpsMeasure[] szCs
        {
            get
            {
                return this.szCsField;
            }
            set
            {
                this.szCsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("highlight")]
        public CT_Highlight[] highlight
        {
            get
            {
                return this.highlightField;
            }
            set
            {
                this.highlightField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("u")]
        public CT_Underline[] u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("effect")]
        public CT_TextEffect[] effect
        {
            get
            {
                return this.effectField;
            }
            set
            {
                this.effectField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("bdr")]
        public CT_Border[] bdr
        {
            get
            {
                return this.bdrField;
            }
            set
            {
                this.bdrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shd")]
        public ShadingValue[] shd
        {
            get
            {
                return this.shdField;
            }
            set
            {
                this.shdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("fitText")]
        public CT_FitText[] fitText
        {
            get
            {
                return this.fitTextField;
            }
            set
            {
                this.fitTextField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("vertAlign")]
        public CT_VerticalAlignRun[] vertAlign
        {
            get
            {
                return this.vertAlignField;
            }
            set
            {
                this.vertAlignField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("rtl")]
        public CT_OnOff[] rtl
        {
            get
            {
                return this.rtlField;
            }
            set
            {
                this.rtlField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cs")]
        public CT_OnOff[] cs
        {
            get
            {
                return this.csField;
            }
            set
            {
                this.csField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("em")]
        public EmphasisValue[] em
        {
            get
            {
                return this.emField;
            }
            set
            {
                this.emField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("lang")]
        public CT_Language[] lang
        {
            get
            {
                return this.langField;
            }
            set
            {
                this.langField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("eastAsianLayout")]
        public CT_EastAsianLayout[] eastAsianLayout
        {
            get
            {
                return this.eastAsianLayoutField;
            }
            set
            {
                this.eastAsianLayoutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("specVanish")]
        public CT_OnOff[] specVanish
        {
            get
            {
                return this.specVanishField;
            }
            set
            {
                this.specVanishField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("oMath")]
        public CT_OnOff[] oMath
        {
            get
            {
                return this.oMathField;
            }
            set
            {
                this.oMathField = value;
            }
        }
    }
}
