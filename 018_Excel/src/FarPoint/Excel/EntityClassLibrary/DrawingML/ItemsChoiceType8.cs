namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ItemsChoiceType8
    {
        private ItemsChoiceType8 AnchorField;
        private ItemsChoiceType8 AutoFillField;
        private ItemsChoiceType8 AutoPictField;
        private ItemsChoiceType8 CFField;
        private ItemsChoiceType8 CameraField;
        private ItemsChoiceType8 ColHiddenField;
        private ItemsChoiceType8 ColumnField;
        private ItemsChoiceType8 FmlaPictField;
        private ItemsChoiceType8 MoveWithCellsField;
        private ItemsChoiceType8 PrintObjectField;
        private ItemsChoiceType8 RowField;
        private ItemsChoiceType8 RowHiddenField;
        private ItemsChoiceType8 SizeWithCellsField;
        private ItemsChoiceType8 VisibleField;

        [System.Xml.Serialization.XmlElementAttribute("Anchor")]
        public ItemsChoiceType8 Anchor
        {
            get
            {
                return this.AnchorField;
            }
            set
            {
                this.AnchorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AutoFill")]
        public ItemsChoiceType8 AutoFill
        {
            get
            {
                return this.AutoFillField;
            }
            set
            {
                this.AutoFillField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AutoPict")]
        public ItemsChoiceType8 AutoPict
        {
            get
            {
                return this.AutoPictField;
            }
            set
            {
                this.AutoPictField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CF")]
        public ItemsChoiceType8 CF
        {
            get
            {
                return this.CFField;
            }
            set
            {
                this.CFField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Camera")]
        public ItemsChoiceType8 Camera
        {
            get
            {
                return this.CameraField;
            }
            set
            {
                this.CameraField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ColHidden")]
        public ItemsChoiceType8 ColHidden
        {
            get
            {
                return this.ColHiddenField;
            }
            set
            {
                this.ColHiddenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Column")]
        public ItemsChoiceType8 Column
        {
            get
            {
                return this.ColumnField;
            }
            set
            {
                this.ColumnField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("FmlaPict")]
        public ItemsChoiceType8 FmlaPict
        {
            get
            {
                return this.FmlaPictField;
            }
            set
            {
                this.FmlaPictField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("MoveWithCells")]
        public ItemsChoiceType8 MoveWithCells
        {
            get
            {
                return this.MoveWithCellsField;
            }
            set
            {
                this.MoveWithCellsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("PrintObject")]
        public ItemsChoiceType8 PrintObject
        {
            get
            {
                return this.PrintObjectField;
            }
            set
            {
                this.PrintObjectField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Row")]
        public ItemsChoiceType8 Row
        {
            get
            {
                return this.RowField;
            }
            set
            {
                this.RowField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("RowHidden")]
        public ItemsChoiceType8 RowHidden
        {
            get
            {
                return this.RowHiddenField;
            }
            set
            {
                this.RowHiddenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("SizeWithCells")]
        public ItemsChoiceType8 SizeWithCells
        {
            get
            {
                return this.SizeWithCellsField;
            }
            set
            {
                this.SizeWithCellsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Visible")]
        public ItemsChoiceType8 Visible
        {
            get
            {
                return this.VisibleField;
            }
            set
            {
                this.VisibleField = value;
            }
        }
    }
}
