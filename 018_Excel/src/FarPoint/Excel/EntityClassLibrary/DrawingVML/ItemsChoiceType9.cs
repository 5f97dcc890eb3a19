namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class ItemsChoiceType9
    {
        private ItemsChoiceType9 ClientDataField;
        private ItemsChoiceType9 fillField;
        private ItemsChoiceType9 imagedataField;
        private ItemsChoiceType9 pathField;
        private ItemsChoiceType9 shadowField;
        private ItemsChoiceType9 strokeField;
        private ItemsChoiceType9 textboxField;

        [System.Xml.Serialization.XmlElementAttribute("ClientData")]
        public ItemsChoiceType9 ClientData
        {
            get
            {
                return this.ClientDataField;
            }
            set
            {
                this.ClientDataField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("fill")]
        public ItemsChoiceType9 fill
        {
            get
            {
                return this.fillField;
            }
            set
            {
                this.fillField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("imagedata")]
        public ItemsChoiceType9 imagedata
        {
            get
            {
                return this.imagedataField;
            }
            set
            {
                this.imagedataField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("path")]
        public ItemsChoiceType9 path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shadow")]
        public ItemsChoiceType9 shadow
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

        [System.Xml.Serialization.XmlElementAttribute("stroke")]
        public ItemsChoiceType9 stroke
        {
            get
            {
                return this.strokeField;
            }
            set
            {
                this.strokeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("textbox")]
        public ItemsChoiceType9 textbox
        {
            get
            {
                return this.textboxField;
            }
            set
            {
                this.textboxField = value;
            }
        }
    }
}
