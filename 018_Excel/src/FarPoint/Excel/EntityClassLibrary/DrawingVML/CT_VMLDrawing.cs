namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// A VML drawing part (the notes and pictures of a sheet): its shape layout, the shape type of
    /// pictures, then each shape with the shape type written before it. In the part the shape types
    /// and shapes stand side by side under the root; Items lays them out and gathers them back.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    [System.Xml.Serialization.XmlRootAttribute("xml", Namespace="")]
    public class CT_VMLDrawing
    {
        private CT_ShapeLayout shapeLayoutField;
        private CT_Shapetype shapeTypeField;
        private CT_ShapeWithTyle[] shapeWithTypeField;

        [System.Xml.Serialization.XmlElementAttribute("shapelayout", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_ShapeLayout shapeLayout
        {
            get { return this.shapeLayoutField; }
            set { this.shapeLayoutField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public CT_Shapetype shapeType
        {
            get { return this.shapeTypeField; }
            set { this.shapeTypeField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public CT_ShapeWithTyle[] shapeWithType
        {
            get { return this.shapeWithTypeField; }
            set { this.shapeWithTypeField = value; }
        }

        /// <summary>
        /// The shape types and shapes in part order. Read back, a shape type directly before a
        /// shape goes with it, and the first shape type that has no shape of its own is shapeType.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("shapetype", typeof(CT_Shapetype))]
        [System.Xml.Serialization.XmlElementAttribute("shape", typeof(CT_Shape3))]
        public object[] Items
        {
            get
            {
                List<object> items = new List<object>();
                if (this.shapeTypeField != null)
                    items.Add(this.shapeTypeField);
                if (this.shapeWithTypeField != null)
                {
                    foreach (CT_ShapeWithTyle s in this.shapeWithTypeField)
                    {
                        if (s.shapetype != null)
                            items.Add(s.shapetype);
                        if (s.shape != null)
                            items.Add(s.shape);
                    }
                }
                return items.ToArray();
            }
            set
            {
                List<CT_ShapeWithTyle> shapes = new List<CT_ShapeWithTyle>();
                CT_Shapetype pending = null;
                this.shapeTypeField = null;
                if (value != null)
                {
                    foreach (object item in value)
                    {
                        if (item is CT_Shapetype)
                        {
                            if (pending != null && this.shapeTypeField == null)
                                this.shapeTypeField = pending;
                            pending = (CT_Shapetype)item;
                        }
                        else if (item is CT_Shape3)
                        {
                            CT_ShapeWithTyle s = new CT_ShapeWithTyle();
                            s.shapetype = pending;
                            s.shape = (CT_Shape3)item;
                            shapes.Add(s);
                            pending = null;
                        }
                    }
                }
                if (pending != null && this.shapeTypeField == null)
                    this.shapeTypeField = pending;
                this.shapeWithTypeField = shapes.ToArray();
            }
        }
    }
}
