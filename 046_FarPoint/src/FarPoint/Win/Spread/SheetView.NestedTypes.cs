/*
 * Defines the fallback style and axis models a sheet uses, plus the event argument types the sheet
 * raises. Every style model fills a StyleInfo the same way in GetCompositeInfo: it resets and
 * reuses the caller's object, or creates one when none is passed, then fills it. ParentStyleModel
 * hands the call to its Parent when one is set. The corner, column header, column footer and row
 * header variants set that parent to a DefaultParent, which gives an unlocked empty style, and
 * then compose a built-in default over it. The axis models report int.MaxValue entries of one
 * fixed size, say they are empty, and write and read nothing in XML.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;

using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the spreadsheet.
    /// </summary>
    public partial class SheetView : System.ComponentModel.Component,
        ISerializeSupport,
        ISerializeSettings,
        ISerializeStyles,
        ISerializeData,
        ISerializePresentation2,
        System.Runtime.Serialization.ISerializable,
        System.Runtime.Serialization.IDeserializationCallback,
        System.ComponentModel.ISupportInitialize,
        IFilterSupport,
        ISerializeDrawing,
        ICloneable,
        IRangeGroupSupport,
        ISerializePresentation,
        System.IDisposable,
        ISerializeSupport3,
        ISerializeStyles2,
        IImportState,
        System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        ///  Specifies how a background image is drawn.
        /// </summary>
        public enum ImageLayout
        {
            /// <summary>
            /// The image is displayed at its actual size with no scaling or tiling.
            /// Any part of the image that does not fit is clipped to the edges of the background.
            /// The image is displayed in the upper-left corner of the background.
            /// </summary>
            None,
            /// <summary>
            /// The image is displayed at its actual size with no scaling, as is ImageLayout.None layout.
            /// However, if the image is too small to cover the viewing area, it is tiled.
            /// The image is tiled from left to right and top to bottom.
            /// </summary>
            Tile
        }

        /// <summary>
        /// Style model that supplies the built-in data area default style.
        /// </summary>
        [Serializable]
        private class BuiltInStyleModel : BaseSheetStyleModel, ISerializeSupport, IStyleIdHolder
        {
            /// <summary>
            /// int.MinValue means no id has been looked up. UpdateStyleId replaces it with whatever
            /// the worksheet's book returns for SheetView.DataAreaDefaultName, and ClearStyleId
            /// puts it back.
            /// </summary>
            private int styleId = int.MinValue;

            /// <summary>
            /// Until this runs against a worksheet, StyleId reports int.MinValue.
            /// </summary>
            void IStyleIdHolder.UpdateStyleId(GrapeCity.Spreadsheet.Win.SpreadWorksheet worksheet)
            {
                this.styleId = worksheet.SpreadBook.FindStyleId(SheetView.DataAreaDefaultName);
            }

            int IStyleIdHolder.StyleId
            {
                get { return this.styleId; }
            }

            void IStyleIdHolder.ClearStyleId()
            {
                this.styleId = int.MinValue;
            }

            /// <summary>
            /// The row, column and count are ignored, so every cell gets a copy of DataAreaDefault.
            /// A passed-in StyleInfo is reset, filled in place and returned; a new object is made
            /// only when userStyle is null.
            /// </summary>
            public override StyleInfo GetCompositeInfo(int rowIndex, int columnIndex, int rowCount, StyleInfo userStyle)
            {
                if (userStyle is null)
                {
                    userStyle = new StyleInfo();
                }
                else
                {
                    userStyle.Reset();
                }

                userStyle.CopyFrom(DefaultStyleCollection.DataAreaDefault);
                return userStyle;
            }

            /// <summary>
            /// Returns true without writing anything; the only state, styleId, is refilled through
            /// UpdateStyleId rather than stored.
            /// </summary>
            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }
        }

        /// <summary>
        /// Style model that defers to its parent style model when one is set.
        /// </summary>
        [Serializable]
        private class ParentStyleModel : BaseSheetStyleModel, ISerializeSupport, Model.IParentStyleModelSupport
        {
            /// <summary>
            /// Null by default here. The four subclasses below set it to a DefaultParent in their
            /// constructors, and the Parent setter can replace it.
            /// </summary>
            protected Model.ISheetStyleModel parentModel;

            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }

            public Model.ISheetStyleModel Parent
            {
                get { return this.parentModel; }
                set { this.parentModel = value; }
            }

            /// <summary>
            /// A parent that is set gets the whole call, userStyle included, and its result is
            /// returned untouched. Only without a parent is userStyle reset or created here, which
            /// gives an empty style.
            /// </summary>
            public override StyleInfo GetCompositeInfo(int rowIndex, int columnIndex, int rowCount, StyleInfo userStyle)
            {
                if (!(this.parentModel is null))
                {
                    return this.parentModel.GetCompositeInfo(rowIndex, columnIndex, rowCount, userStyle);
                }

                if (userStyle is null)
                {
                    userStyle = new StyleInfo();
                }
                else
                {
                    userStyle.Reset();
                }

                return userStyle;
            }
        }

        /// <summary>
        /// Corner cell style: DefaultParent's unlocked empty style with DataAreaDefault composed
        /// over it.
        /// </summary>
        [Serializable]
        private class DefaultCornerStyleModel : ParentStyleModel
        {
            public DefaultCornerStyleModel()
            {
                parentModel = new SheetView.DefaultParent();
            }

            /// <summary>
            /// If Parent is set to null, the base call still returns a reset or new StyleInfo, so
            /// Compose has an object to work on.
            /// </summary>
            public override StyleInfo GetCompositeInfo(int rowIndex, int columnIndex, int rowCount, StyleInfo userStyle)
            {
                userStyle = base.GetCompositeInfo(rowIndex, columnIndex, rowCount, userStyle);
                userStyle.Compose(DefaultStyleCollection.DataAreaDefault);
                return userStyle;
            }
        }

        /// <summary>
        /// Column header style: an unlocked empty base with the skin column header style composed
        /// over it. Its constructor is internal, unlike those of its siblings.
        /// </summary>
        [Serializable]
        private class ColumnHeaderStyleParent : ParentStyleModel
        {
            internal ColumnHeaderStyleParent()
            {
                parentModel = new SheetView.DefaultParent();
            }

            public override StyleInfo GetCompositeInfo(int rowIndex, int columnIndex, int rowCount, StyleInfo userStyle)
            {
                userStyle = base.GetCompositeInfo(rowIndex, columnIndex, rowCount, userStyle);
                userStyle.Compose(DefaultStyleCollection.SkinColumnHeaderStyle);
                return userStyle;
            }
        }

        /// <summary>
        /// Column footer style: an unlocked empty base with DefaultStyleCollection.RowHeaderDefault
        /// composed over it.
        /// </summary>
        [Serializable]
        private class ColumnFooterStyleParent : ParentStyleModel
        {
            public ColumnFooterStyleParent()
            {
                parentModel = new SheetView.DefaultParent();
            }

            public override StyleInfo GetCompositeInfo(int rowIndex, int columnIndex, int rowCount, StyleInfo userStyle)
            {
                userStyle = base.GetCompositeInfo(rowIndex, columnIndex, rowCount, userStyle);
                userStyle.Compose(DefaultStyleCollection.RowHeaderDefault);
                return userStyle;
            }
        }

        /// <summary>
        /// Row header style: an unlocked empty base with the skin row header style composed over
        /// it.
        /// </summary>
        [Serializable]
        private class RowHeaderStyleParent : ParentStyleModel
        {
            public RowHeaderStyleParent()
            {
                parentModel = new SheetView.DefaultParent();
            }

            public override StyleInfo GetCompositeInfo(int rowIndex, int columnIndex, int rowCount, StyleInfo userStyle)
            {
                userStyle = base.GetCompositeInfo(rowIndex, columnIndex, rowCount, userStyle);
                userStyle.Compose(DefaultStyleCollection.SkinRowHeaderStyle);
                return userStyle;
            }
        }

        /// <summary>
        /// Axis model that gives every index the same default size.
        /// </summary>
        [Serializable]
        internal class RowAxisModel2 : BaseSheetAxisModel, ISerializeSupport
        {
            /// <summary>
            /// Every row has this size. The model stores no per-row sizes, so GetSize returns it
            /// for any index, even a negative one or one past Count.
            /// </summary>
            internal const int DefaultSize = 20;

            /// <summary>
            /// With int.MaxValue rows the axis never runs out, while IsEmpty still reports true
            /// because nothing is stored.
            /// </summary>
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                return DefaultSize;
            }

            public override bool IsEmpty()
            {
                return true;
            }

            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }
        }

        /// <summary>
        /// Column counterpart of RowAxisModel2: int.MaxValue columns, each 60 wide whatever the
        /// index, with nothing stored and nothing serialized.
        /// </summary>
        [Serializable]
        internal class ColumnAxisModel2 : BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            /// <summary>
            /// Returns 60 for every index, with no bounds check.
            /// </summary>
            public override int GetSize(int index)
            {
                return 60;
            }

            public override bool IsEmpty()
            {
                return true;
            }

            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }
        }

        /// <summary>
        /// Axis for header rows: every index reports a size of -1 and cannot be resized. Like the
        /// other axis models, it is empty and serializes nothing.
        /// </summary>
        [Serializable]
        internal class ColumnHeaderRowAxisParent : BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                return -1;
            }

            /// <summary>
            /// Resizing is refused for every index.
            /// </summary>
            public override bool GetResizable(int index)
            {
                return false;
            }

            public override bool IsEmpty()
            {
                return true;
            }

            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }
        }

        /// <summary>
        /// Same fixed -1 size and no resizing as ColumnHeaderRowAxisParent, applied to the column
        /// footer rows.
        /// </summary>
        [Serializable]
        internal class ColumnFooterRowAxisParent : BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                return -1;
            }

            public override bool GetResizable(int index)
            {
                return false;
            }

            public override bool IsEmpty()
            {
                return true;
            }

            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }
        }

        /// <summary>
        /// Same fixed -1 size and no resizing, applied to the row header columns.
        /// </summary>
        [Serializable]
        internal class RowHeaderColumnAxisParent : BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                return -1;
            }

            public override bool GetResizable(int index)
            {
                return false;
            }

            public override bool IsEmpty()
            {
                return true;
            }

            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }
        }

        /// <summary>
        /// Style model that returns an empty, unlocked style.
        /// </summary>
        [Serializable]
        private class DefaultParent : BaseSheetStyleModel, ISerializeSupport
        {
            /// <summary>
            /// Reuses or creates the StyleInfo, then clears locked on the field directly. The
            /// header, footer and corner parents above therefore compose their defaults over an
            /// unlocked base.
            /// </summary>
            public override StyleInfo GetCompositeInfo(int rowIndex, int columnIndex, int rowCount, StyleInfo userStyle)
            {
                if (userStyle is null)
                {
                    userStyle = new StyleInfo();
                }
                else
                {
                    userStyle.Reset();
                }

                userStyle.locked = false;
                return userStyle;
            }

            /// <summary>
            /// Nothing to write or read, because the output depends on no stored state.
            /// </summary>
            public bool Serialize(XmlTextWriter writer)
            {
                return true;
            }

            public bool Deserialize(XmlNodeReader reader)
            {
                return true;
            }
        }
    }

}

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Describes a block of cells by its top-left row and column and its row and column counts. All
    /// four values are read-only after construction.
    /// </summary>
    public class SheetViewEventArgs : EventArgs
    {
        private int row;
        private int column;
        private int rowCount;
        private int columnCount;

        /// <summary>
        /// Defaults to the single cell at row 0, column 0, a 1-by-1 block.
        /// </summary>
        public SheetViewEventArgs()
        {
            this.row = 0;
            this.column = 0;
            this.rowCount = 1;
            this.columnCount = 1;
        }

        /// <summary>
        /// One cell at the given position, with both counts fixed at 1.
        /// </summary>
        public SheetViewEventArgs(int row, int column)
        {
            this.row = row;
            this.column = column;
            this.rowCount = 1;
            this.columnCount = 1;
        }

        /// <summary>
        /// Values are stored unchecked, so negative or zero counts pass through.
        /// </summary>
        public SheetViewEventArgs(int row, int column, int rowCount, int columnCount)
        {
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        public int Row
        {
            get { return this.row; }
        }

        public int Column
        {
            get { return this.column; }
        }

        public int RowCount
        {
            get { return this.rowCount; }
        }
        public int ColumnCount
        {
            get { return this.columnCount; }
        }
    }

    /// <summary>
    /// Records which kind of custom name change happened; the value cannot change after
    /// construction.
    /// </summary>
    public class CustomNameChangedEventArgs : EventArgs
    {
        CustomNameChangeAction actionType;

        public CustomNameChangedEventArgs(CustomNameChangeAction actionType)
        {
            this.actionType = actionType;
        }

        public CustomNameChangeAction ActionType
        {
            get { return this.actionType; }
        }
    }

    /// <summary>
    /// Names the sheet property that changed; the string is stored as given, null included.
    /// </summary>
    public class SheetViewPropertyChangeEventArgs : EventArgs
    {
        private string propertyName;

        public SheetViewPropertyChangeEventArgs(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return this.propertyName; }
        }
    }
}
