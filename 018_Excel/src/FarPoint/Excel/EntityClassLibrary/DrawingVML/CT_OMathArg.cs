using System.Xml.Serialization;

// 此源代码是由 xsd 2.0.50727.1432 版自动生成的。


namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math"), System.CLSCompliantAttribute(false), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CT_OMathArg
    {

        private CT_OMathArgPr argPrField;

        private CT_ProofErr[] proofErrField;

        private CT_PermStart[] permStartField;

        private CT_Perm[] permEndField;

        private CT_Bookmark[] bookmarkStartField;

        private CT_MarkupRange[] bookmarkEndField;

        private CT_MoveBookmark[] moveFromRangeStartField;

        private CT_MarkupRange[] moveFromRangeEndField;

        private CT_MoveBookmark[] moveToRangeStartField;

        private CT_MarkupRange[] moveToRangeEndField;

        private CT_MarkupRange[] commentRangeStartField;

        private CT_MarkupRange[] commentRangeEndField;

        private CT_TrackChange[] customXmlInsRangeStartField;

        private CT_Markup[] customXmlInsRangeEndField;

        private CT_TrackChange[] customXmlDelRangeStartField;

        private CT_Markup[] customXmlDelRangeEndField;

        private CT_TrackChange[] customXmlMoveFromRangeStartField;

        private CT_Markup[] customXmlMoveFromRangeEndField;

        private CT_TrackChange[] customXmlMoveToRangeStartField;

        private CT_Markup[] customXmlMoveToRangeEndField;

        private CT_RunTrackChange[] insField;

        private CT_RunTrackChange[] delField;

        private CT_RunTrackChange[] moveFromField;

        private CT_RunTrackChange[] moveToField;

        private ControlProperties ctrlPrField;

        public CT_OMathArgPr argPr
        {
            get
            {
                return this.argPrField;
            }
            set
            {
                this.argPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("proofErr", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_ProofErr[] proofErr
        {
            get
            {
                return this.proofErrField;
            }
            set
            {
                this.proofErrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("permStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_PermStart[] permStart
        {
            get
            {
                return this.permStartField;
            }
            set
            {
                this.permStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("permEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_Perm[] permEnd
        {
            get
            {
                return this.permEndField;
            }
            set
            {
                this.permEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("bookmarkStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_Bookmark[] bookmarkStart
        {
            get
            {
                return this.bookmarkStartField;
            }
            set
            {
                this.bookmarkStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("bookmarkEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_MarkupRange[] bookmarkEnd
        {
            get
            {
                return this.bookmarkEndField;
            }
            set
            {
                this.bookmarkEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("moveFromRangeStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_MoveBookmark[] moveFromRangeStart
        {
            get
            {
                return this.moveFromRangeStartField;
            }
            set
            {
                this.moveFromRangeStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("moveFromRangeEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_MarkupRange[] moveFromRangeEnd
        {
            get
            {
                return this.moveFromRangeEndField;
            }
            set
            {
                this.moveFromRangeEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("moveToRangeStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_MoveBookmark[] moveToRangeStart
        {
            get
            {
                return this.moveToRangeStartField;
            }
            set
            {
                this.moveToRangeStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("moveToRangeEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_MarkupRange[] moveToRangeEnd
        {
            get
            {
                return this.moveToRangeEndField;
            }
            set
            {
                this.moveToRangeEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("commentRangeStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_MarkupRange[] commentRangeStart
        {
            get
            {
                return this.commentRangeStartField;
            }
            set
            {
                this.commentRangeStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("commentRangeEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_MarkupRange[] commentRangeEnd
        {
            get
            {
                return this.commentRangeEndField;
            }
            set
            {
                this.commentRangeEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlInsRangeStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_TrackChange[] customXmlInsRangeStart
        {
            get
            {
                return this.customXmlInsRangeStartField;
            }
            set
            {
                this.customXmlInsRangeStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlInsRangeEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_Markup[] customXmlInsRangeEnd
        {
            get
            {
                return this.customXmlInsRangeEndField;
            }
            set
            {
                this.customXmlInsRangeEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlDelRangeStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_TrackChange[] customXmlDelRangeStart
        {
            get
            {
                return this.customXmlDelRangeStartField;
            }
            set
            {
                this.customXmlDelRangeStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlDelRangeEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_Markup[] customXmlDelRangeEnd
        {
            get
            {
                return this.customXmlDelRangeEndField;
            }
            set
            {
                this.customXmlDelRangeEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlMoveFromRangeStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_TrackChange[] customXmlMoveFromRangeStart
        {
            get
            {
                return this.customXmlMoveFromRangeStartField;
            }
            set
            {
                this.customXmlMoveFromRangeStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlMoveFromRangeEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_Markup[] customXmlMoveFromRangeEnd
        {
            get
            {
                return this.customXmlMoveFromRangeEndField;
            }
            set
            {
                this.customXmlMoveFromRangeEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlMoveToRangeStart", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_TrackChange[] customXmlMoveToRangeStart
        {
            get
            {
                return this.customXmlMoveToRangeStartField;
            }
            set
            {
                this.customXmlMoveToRangeStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customXmlMoveToRangeEnd", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_Markup[] customXmlMoveToRangeEnd
        {
            get
            {
                return this.customXmlMoveToRangeEndField;
            }
            set
            {
                this.customXmlMoveToRangeEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ins", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_RunTrackChange[] ins
        {
            get
            {
                return this.insField;
            }
            set
            {
                this.insField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("del", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_RunTrackChange[] del
        {
            get
            {
                return this.delField;
            }
            set
            {
                this.delField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("moveFrom", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_RunTrackChange[] moveFrom
        {
            get
            {
                return this.moveFromField;
            }
            set
            {
                this.moveFromField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("moveTo", Namespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main")]
        public CT_RunTrackChange[] moveTo
        {
            get
            {
                return this.moveToField;
            }
            set
            {
                this.moveToField = value;
            }
        }

        public ControlProperties ctrlPr
        {
            get
            {
                return this.ctrlPrField;
            }
            set
            {
                this.ctrlPrField = value;
            }
        }
    }
}
