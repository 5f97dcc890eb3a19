/*
 * Holds one named set of sheet appearance settings: colors, grid lines, cell spacing, header
 * flatness, boldness and visibility, alternating row colors, header and corner backgrounds, and
 * the header gray-area color. A skin is filled in one of five ways: copied from another skin (or
 * from DefaultSkins.Default when that is null), from explicit arguments, by reading back a
 * SheetView's current settings, by the binary deserialization constructor, or by the XML
 * Deserialize method. Apply writes the stored values onto a SheetView, makes the skin that sheet's
 * ActiveSkin, and then repeats on each child view. Save and Load pass the skin to Serializer under
 * the element name SheetSkin. GetObjectData and the protected constructor form a binary pair that
 * must keep the same keys in the same order.
 */
namespace FarPoint.Web.Spread
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Web.UI.WebControls;
    using System.Xml;
    using FarPoint.Web.Spread.Model;

    /// <summary>
    /// Every public property is get-only and every field except applying is private. After
    /// construction the settings therefore change only inside this class, through Deserialize.
    /// Apply always pushes the skin's current snapshot and never reads anything back from the
    /// sheet.
    /// </summary>
    [Serializable, FpDescription("SheetView.ActiveSkin")]
    public class SheetSkin : ISerializeSupport, ISerializable
    {
        /// <summary>
        /// Apply sets this to true just before assigning sheet.ActiveSkin and resets it right
        /// after. It is true only while that one assignment runs inside Apply, so internal code
        /// that reads it can tell such an assignment apart from others.
        /// </summary>
        internal bool applying;
        private string name;
        private Color backColor;
        private Color cellBackColor;
        private Color cellForeColor;
        private int cellSpacing;
        private GridLines gridLines;
        private Color gridLineColor;
        private Color headerBackColor;
        private Color headerForeColor;
        private bool flatColumnHeader;
        private bool flatRowHeader;
        private bool headerFontBold;
        private Color selectionBackColor;
        private Color selectionForeColor;
        private Color evenRowBackColor;
        private Color oddRowBackColor;
        private bool showColumnHeader;
        private bool showRowHeader;
        /// <summary>
        /// Each Background field starts as a fresh object. The internal and deserialization
        /// constructors therefore never leave a background null, and neither does the argument
        /// constructor for rowHeaderBackground. The copy and SheetView constructors replace these
        /// objects with whatever reference their source holds.
        /// </summary>
        private Background columnHeaderBackground = new Background();
        private Background rowHeaderBackground = new Background();
        private Background sheetCornerBackground = new Background();
        /// <summary>
        /// An empty value here is a signal, not a color: Apply then paints the header gray area
        /// with BackColor instead.
        /// </summary>
        private Color headerGrayAreaColor = Color.Empty;
        private const int saveVersion = 0;

        /// <summary>
        /// Leaves every field at its default: a null name, Color.Empty colors, zero spacing,
        /// GridLines value 0, false flags and the fresh Background objects above. Deserialize or a
        /// loader can then fill it in.
        /// </summary>
        internal SheetSkin()
        {
        }

        public SheetSkin(SheetSkin source)
        {
            // The copy is field by field. Colors, flags and the name are values or immutable
            // strings, but the three Background fields are reference assignments. The new skin
            // therefore shares those Background objects with source, and a change made through one
            // skin shows up in the other.
            if (source != null)
            {
                this.name = source.name;
                this.backColor = source.backColor;
                this.cellBackColor = source.cellBackColor;
                this.cellForeColor = source.cellForeColor;
                this.cellSpacing = source.cellSpacing;
                this.gridLines = source.gridLines;
                this.gridLineColor = source.gridLineColor;
                this.headerBackColor = source.headerBackColor;
                this.headerForeColor = source.headerForeColor;
                this.selectionBackColor = source.selectionBackColor;
                this.selectionForeColor = source.selectionForeColor;
                this.evenRowBackColor = source.evenRowBackColor;
                this.oddRowBackColor = source.oddRowBackColor;
                this.flatColumnHeader = source.flatColumnHeader;
                this.flatRowHeader = source.flatRowHeader;
                this.headerFontBold = source.headerFontBold;
                this.showColumnHeader = source.showColumnHeader;
                this.showRowHeader = source.showRowHeader;
                this.columnHeaderBackground = source.columnHeaderBackground;
                this.rowHeaderBackground = source.rowHeaderBackground;
                this.sheetCornerBackground = source.sheetCornerBackground;
                this.headerGrayAreaColor = source.headerGrayAreaColor;
            }
            else
            {
                // With no source, every value comes from DefaultSkins.Default, so a null source
                // gives the default skin rather than an empty one. Because a null literal matches
                // both this constructor and the SheetView one, a caller has to cast, for example
                // new SheetSkin((SheetSkin)null). The backgrounds are again shared references,
                // here with the default skin.
                this.name = DefaultSkins.Default.name;
                this.backColor = DefaultSkins.Default.backColor;
                this.cellBackColor = DefaultSkins.Default.cellBackColor;
                this.cellForeColor = DefaultSkins.Default.cellForeColor;
                this.cellSpacing = DefaultSkins.Default.cellSpacing;
                this.gridLines = DefaultSkins.Default.gridLines;
                this.gridLineColor = DefaultSkins.Default.gridLineColor;
                this.headerBackColor = DefaultSkins.Default.headerBackColor;
                this.headerForeColor = DefaultSkins.Default.headerForeColor;
                this.selectionBackColor = DefaultSkins.Default.selectionBackColor;
                this.selectionForeColor = DefaultSkins.Default.selectionForeColor;
                this.evenRowBackColor = DefaultSkins.Default.evenRowBackColor;
                this.oddRowBackColor = DefaultSkins.Default.oddRowBackColor;
                this.flatColumnHeader = DefaultSkins.Default.flatColumnHeader;
                this.flatRowHeader = DefaultSkins.Default.flatRowHeader;
                this.headerFontBold = DefaultSkins.Default.headerFontBold;
                this.showColumnHeader = DefaultSkins.Default.showColumnHeader;
                this.showRowHeader = DefaultSkins.Default.showRowHeader;
                this.columnHeaderBackground = DefaultSkins.Default.columnHeaderBackground;
                this.rowHeaderBackground = DefaultSkins.Default.rowHeaderBackground;
                this.sheetCornerBackground = DefaultSkins.Default.sheetCornerBackground;
                this.headerGrayAreaColor = DefaultSkins.Default.headerGrayAreaColor;
            }
        }

        /// <summary>
        /// Delegates to the SheetView constructor with the component's ActiveSheetView. spread is
        /// dereferenced before that constructor runs, so a null spread throws
        /// NullReferenceException instead of reaching the SheetView constructor's own null
        /// handling.
        /// </summary>
        public SheetSkin(RalraNo spread) : this(spread.ActiveSheetView)
        {
        }

        [Description("Creates a new skin with the specified properties.")]
        public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, int cellSpacing, Color gridLineColor, GridLines gridLines, Color headerBackColor, Color headerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, bool flatColumnHeader, bool flatRowHeader, bool headerFontBold, bool showColumnHeader, bool showRowHeader)
        {
            // Note that gridLineColor comes before gridLines in the parameter list, while the
            // field and copy order elsewhere puts gridLines first. Positional callers must follow
            // the signature. No argument is validated, and a null name is kept as is.
            this.name = name;
            this.cellBackColor = cellBackColor;
            this.cellForeColor = cellForeColor;
            this.backColor = backColor;
            this.cellSpacing = cellSpacing;
            this.gridLines = gridLines;
            this.gridLineColor = gridLineColor;
            this.headerBackColor = headerBackColor;
            this.headerForeColor = headerForeColor;
            this.selectionBackColor = selectionBackColor;
            this.selectionForeColor = selectionForeColor;
            this.evenRowBackColor = evenRowBackColor;
            this.oddRowBackColor = oddRowBackColor;
            this.flatColumnHeader = flatColumnHeader;
            this.flatRowHeader = flatRowHeader;
            this.headerFontBold = headerFontBold;
            this.showColumnHeader = showColumnHeader;
            this.showRowHeader = showRowHeader;
            // The column header and sheet corner get a new Background built from
            // DEFAULT_GRADIENT_MASK_IMAGE. The row header keeps the plain Background from its
            // field initializer. headerGrayAreaColor stays Color.Empty, so Apply will fall back to
            // backColor for the gray area.
            this.columnHeaderBackground = new Background(Background.DEFAULT_GRADIENT_MASK_IMAGE);
            this.sheetCornerBackground = new Background(Background.DEFAULT_GRADIENT_MASK_IMAGE);
        }

        [Description("Creates a new skin with the specified properties.")]
        public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, int cellSpacing, Color gridLineColor, GridLines gridLines, Color headerBackColor, Color headerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, bool flatColumnHeader, bool flatRowHeader, bool headerFontBold, bool showColumnHeader, bool showRowHeader, Background columnHeaderBackground, Background rowHeaderBackground, Background sheetCornerBackground, Color headerGrayAreaColor) : this(name, backColor, cellBackColor, cellForeColor, cellSpacing, gridLineColor, gridLines, headerBackColor, headerForeColor, selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, flatColumnHeader, flatRowHeader, headerFontBold, showColumnHeader, showRowHeader)
        {
            // First runs the shorter constructor, so each background that is passed as null keeps
            // the default set there. For example, passing null for columnHeaderBackground leaves
            // the gradient-mask background, while a non-null argument replaces it with the
            // caller's own object, which is stored by reference.
            if (columnHeaderBackground != null)
            {
                this.columnHeaderBackground = columnHeaderBackground;
            }
            if (rowHeaderBackground != null)
            {
                this.rowHeaderBackground = rowHeaderBackground;
            }
            if (sheetCornerBackground != null)
            {
                this.sheetCornerBackground = sheetCornerBackground;
            }
            // Assigned unconditionally. Passing Color.Empty keeps the Apply fallback to BackColor.
            this.headerGrayAreaColor = headerGrayAreaColor;
        }

        public SheetSkin(SheetView sheetView)
        {
            // With a null sheet, the skin reads a brand-new SheetView built on an empty
            // NamedStyleCollection, so the values are that fresh sheet's defaults. name is never
            // set on this path and stays null.
            if (sheetView == null)
            {
                sheetView = new SheetView(new NamedStyleCollection());
            }
            this.backColor = sheetView.BackColor;
            this.gridLines = sheetView.GridLines;
            this.gridLineColor = sheetView.GridLineColor;
            // Bold and the header colors are read from the column header's default style only. The
            // row header's own font and colors are ignored, and Apply later gives both headers
            // these same values.
            this.headerFontBold = sheetView.ColumnHeader.DefaultStyle.Font.Bold;
            // Both flat flags start false. An empty corner border keeps them false. Otherwise a
            // left size of 1 marks the column header flat and a bottom size of 1 marks the row
            // header flat. For example, left 1 and bottom 2 gives flatColumnHeader true and
            // flatRowHeader false, while left 2 and bottom 2 leaves both false.
            if (sheetView.SheetCornerStyle.Border.IsEmpty)
            {
                this.flatColumnHeader = this.flatRowHeader = false;
            }
            else
            {
                Border border = sheetView.SheetCornerStyle.Border;
                if ((border.BorderSizeLeft == 1) && (border.BorderSizeBottom == 1))
                {
                    this.flatColumnHeader = this.flatRowHeader = true;
                }
                else if (border.BorderSizeLeft == 1)
                {
                    this.flatColumnHeader = true;
                }
                else if (border.BorderSizeBottom == 1)
                {
                    this.flatRowHeader = true;
                }
            }
            this.headerBackColor = sheetView.ColumnHeader.DefaultStyle.BackColor;
            this.headerForeColor = sheetView.ColumnHeader.DefaultStyle.ForeColor;
            this.selectionBackColor = sheetView.SelectionBackColor;
            this.selectionForeColor = sheetView.SelectionForeColor;
            this.cellBackColor = sheetView.DefaultStyle.BackColor;
            this.cellForeColor = sheetView.DefaultStyle.ForeColor;
            this.cellSpacing = sheetView.CellSpacing;
            // Slot 0 of AlternatingRows becomes the even-row color and slot 1 the odd-row color.
            // Apply writes them back to the same two slots after fixing AltRowCount at 2.
            this.evenRowBackColor = sheetView.AlternatingRows[0].BackColor;
            this.oddRowBackColor = sheetView.AlternatingRows[1].BackColor;
            this.showColumnHeader = sheetView.ColumnHeaderVisible;
            this.showRowHeader = sheetView.RowHeaderVisible;
            // These are the style objects' own Background references, so the skin shares them with
            // the sheet rather than holding copies.
            this.columnHeaderBackground = sheetView.ColumnHeader.DefaultStyle.Background;
            this.rowHeaderBackground = sheetView.RowHeader.DefaultStyle.Background;
            this.sheetCornerBackground = sheetView.SheetCorner.DefaultStyle.Background;
            this.headerGrayAreaColor = sheetView.HeaderGrayAreaColor;
        }

        protected SheetSkin(SerializationInfo info, StreamingContext context)
        {
            // The version number is read and discarded. Every other key is read by the name
            // GetObjectData used. SerializationInfo throws SerializationException for a missing
            // key, so a stream lacking any of these keys fails.
            info.GetInt32("SheetSkin_saveVersion");
            this.name = info.GetString("name");
            this.backColor = (Color) info.GetValue("backColor", typeof(Color));
            this.cellBackColor = (Color) info.GetValue("cellBackColor", typeof(Color));
            this.cellForeColor = (Color) info.GetValue("cellForeColor", typeof(Color));
            this.cellSpacing = info.GetInt32("cellSpacing");
            this.gridLines = (GridLines) info.GetValue("gridLines", typeof(GridLines));
            this.gridLineColor = (Color) info.GetValue("gridLineColor", typeof(Color));
            this.headerBackColor = (Color) info.GetValue("headerBackColor", typeof(Color));
            this.headerForeColor = (Color) info.GetValue("headerForeColor", typeof(Color));
            this.flatColumnHeader = info.GetBoolean("flatColumnHeader");
            this.flatRowHeader = info.GetBoolean("flatRowHeader");
            this.headerFontBold = info.GetBoolean("headerFontBold");
            this.selectionBackColor = (Color) info.GetValue("selectionBackColor", typeof(Color));
            this.selectionForeColor = (Color) info.GetValue("selectionForeColor", typeof(Color));
            this.evenRowBackColor = (Color) info.GetValue("evenRowBackColor", typeof(Color));
            this.oddRowBackColor = (Color) info.GetValue("oddRowBackColor", typeof(Color));
            this.showColumnHeader = info.GetBoolean("showColumnHeader");
            this.showRowHeader = info.GetBoolean("showRowHeader");
            // A background key is read only when its has-flag is true. When the flag is false, the
            // field keeps the fresh Background from its initializer rather than becoming null.
            if (info.GetBoolean("hasColumnHeaderBackground"))
            {
                this.columnHeaderBackground = (Background) info.GetValue("columnHeaderBackground", typeof(Background));
            }
            if (info.GetBoolean("hasRowHeaderBackground"))
            {
                this.rowHeaderBackground = (Background) info.GetValue("rowHeaderBackground", typeof(Background));
            }
            if (info.GetBoolean("hasSheetCornerBackground"))
            {
                this.sheetCornerBackground = (Background) info.GetValue("sheetCornerBackground", typeof(Background));
            }
            // Read unconditionally, like the scalar settings, so this key must always be present
            // in the stream.
            this.headerGrayAreaColor = (Color) info.GetValue("headerGrayAreaColor", typeof(Color));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true), SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the literal 0 as the version and then every scalar under the key names the
            // deserialization constructor expects. Any rename here has to be made there too.
            info.AddValue("SheetSkin_saveVersion", 0);
            info.AddValue("name", this.name);
            info.AddValue("backColor", this.backColor);
            info.AddValue("cellBackColor", this.cellBackColor);
            info.AddValue("cellForeColor", this.cellForeColor);
            info.AddValue("cellSpacing", this.cellSpacing);
            info.AddValue("gridLines", this.gridLines);
            info.AddValue("gridLineColor", this.gridLineColor);
            info.AddValue("headerBackColor", this.headerBackColor);
            info.AddValue("headerForeColor", this.headerForeColor);
            info.AddValue("flatColumnHeader", this.flatColumnHeader);
            info.AddValue("flatRowHeader", this.flatRowHeader);
            info.AddValue("headerFontBold", this.headerFontBold);
            info.AddValue("selectionBackColor", this.selectionBackColor);
            info.AddValue("selectionForeColor", this.selectionForeColor);
            info.AddValue("evenRowBackColor", this.evenRowBackColor);
            info.AddValue("oddRowBackColor", this.oddRowBackColor);
            info.AddValue("showColumnHeader", this.showColumnHeader);
            info.AddValue("showRowHeader", this.showRowHeader);
            // A background is stored only when it is non-null and not IsEmpty, and a has-flag
            // tells the reader whether to look for it. For example, a null columnHeaderBackground
            // writes hasColumnHeaderBackground = false, and after a round trip the field holds a
            // fresh Background instead of null.
            if ((this.columnHeaderBackground != null) && !this.columnHeaderBackground.IsEmpty)
            {
                info.AddValue("hasColumnHeaderBackground", true);
                info.AddValue("columnHeaderBackground", this.columnHeaderBackground);
            }
            else
            {
                info.AddValue("hasColumnHeaderBackground", false);
            }
            if ((this.rowHeaderBackground != null) && !this.rowHeaderBackground.IsEmpty)
            {
                info.AddValue("hasRowHeaderBackground", true);
                info.AddValue("rowHeaderBackground", this.rowHeaderBackground);
            }
            else
            {
                info.AddValue("hasRowHeaderBackground", false);
            }
            if ((this.sheetCornerBackground != null) && !this.sheetCornerBackground.IsEmpty)
            {
                info.AddValue("hasSheetCornerBackground", true);
                info.AddValue("sheetCornerBackground", this.sheetCornerBackground);
            }
            else
            {
                info.AddValue("hasSheetCornerBackground", false);
            }
            info.AddValue("headerGrayAreaColor", this.headerGrayAreaColor);
        }

        [Description("Applies the skin to the active sheet in the specified FarPoint Spread component.")]
        public void Apply(RalraNo spread)
        {
            // Targets only the component's ActiveSheetView. A null spread throws
            // NullReferenceException here, before the SheetView overload's null check.
            this.Apply(spread.ActiveSheetView);
        }

        [Description("Applies the skin to the specified sheet.")]
        public void Apply(SheetView sheet)
        {
            // A null sheet is ignored silently and nothing is applied.
            if (sheet != null)
            {
                // The column header style is a new StyleInfo named ColumnHeaderDefault, not a
                // clone of the sheet's existing one. Whatever the old default style carried is
                // replaced, and only the background, bold, borders and colors set below are
                // present in the new one.
                StyleInfo info = new StyleInfo("ColumnHeaderDefault");
                info.Background = this.ColumnHeaderBackground;
                sheet.BackColor = this.BackColor;
                // Example: with HeaderGrayAreaColor empty and BackColor white, the gray area
                // becomes white. With HeaderGrayAreaColor gray, the gray area becomes gray
                // whatever BackColor is.
                if (this.HeaderGrayAreaColor.IsEmpty)
                {
                    sheet.HeaderGrayAreaColor = this.BackColor;
                }
                else
                {
                    sheet.HeaderGrayAreaColor = this.HeaderGrayAreaColor;
                }
                sheet.CellSpacing = this.CellSpacing;
                sheet.GridLines = this.GridLines;
                sheet.GridLineColor = this.GridLineColor;
                if (this.HeaderFontBold)
                {
                    info.Font.Bold = true;
                }
                // A flat column header draws 1-pixel solid lines in the grid line color, or
                // LightGray when GridLineColor is Color.Empty. The lines go on the right side of
                // the sheet corner and on the right and bottom sides of every column header cell
                // through its default style.
                if (this.FlatColumnHeader)
                {
                    if (this.GridLineColor == Color.Empty)
                    {
                        sheet.SheetCornerStyle.Border.BorderColorRight = Color.LightGray;
                        info.Border.BorderColorRight = Color.LightGray;
                        info.Border.BorderColorBottom = Color.LightGray;
                    }
                    else
                    {
                        sheet.SheetCornerStyle.Border.BorderColorRight = this.GridLineColor;
                        info.Border.BorderColorRight = this.GridLineColor;
                        info.Border.BorderColorBottom = this.GridLineColor;
                    }
                    sheet.SheetCornerStyle.Border.BorderStyleRight = BorderStyle.Solid;
                    sheet.SheetCornerStyle.Border.BorderSize = 1;
                    info.Border.BorderStyleRight = BorderStyle.Solid;
                    info.Border.BorderStyleBottom = BorderStyle.Solid;
                    info.Border.BorderSize = 1;
                }
                else
                {
                    // A non-flat column header resets the whole corner border to
                    // Border.HeaderDefault.
                    sheet.SheetCornerStyle.Border = Border.HeaderDefault;
                }
                info.BackColor = this.HeaderBackColor;
                info.ForeColor = this.HeaderForeColor;
                // Assigned only after the colors are set, so the sheet receives the finished style
                // object in one step.
                sheet.ColumnHeader.DefaultStyle = info;
                // The corner background is written both to SheetCornerStyle and to
                // SheetCorner.DefaultStyle, and both get the same Background reference.
                sheet.SheetCornerStyle.Background = this.SheetCornerBackground;
                sheet.SheetCorner.DefaultStyle.Background = this.SheetCornerBackground;
                // The row header gets its own fresh StyleInfo named RowHeaderDefault. It is built
                // the same way as the column header, and it uses the same header colors and the
                // same bold flag.
                info = new StyleInfo("RowHeaderDefault");
                info.Background = this.RowHeaderBackground;
                if (this.HeaderFontBold)
                {
                    info.Font.Bold = true;
                }
                // This step adds the bottom side of the corner border. With both flags true, the
                // corner ends up with solid right and bottom borders of size 1. When FlatRowHeader
                // is false, the else branch assigns Border.HeaderDefault to the corner, which
                // replaces any right border the column header step set. Swapping these two blocks
                // would change the resulting corner border.
                if (this.FlatRowHeader)
                {
                    if (this.GridLineColor == Color.Empty)
                    {
                        sheet.SheetCornerStyle.Border.BorderColorBottom = Color.LightGray;
                        info.Border.BorderColorRight = Color.LightGray;
                        info.Border.BorderColorBottom = Color.LightGray;
                    }
                    else
                    {
                        sheet.SheetCornerStyle.Border.BorderColorBottom = this.GridLineColor;
                        info.Border.BorderColorRight = this.GridLineColor;
                        info.Border.BorderColorBottom = this.GridLineColor;
                    }
                    sheet.SheetCornerStyle.Border.BorderStyleBottom = BorderStyle.Solid;
                    sheet.SheetCornerStyle.Border.BorderSize = 1;
                    info.Border.BorderStyleRight = BorderStyle.Solid;
                    info.Border.BorderStyleBottom = BorderStyle.Solid;
                    info.Border.BorderSize = 1;
                }
                else
                {
                    sheet.SheetCornerStyle.Border = Border.HeaderDefault;
                }
                info.BackColor = this.HeaderBackColor;
                info.ForeColor = this.HeaderForeColor;
                sheet.RowHeader.DefaultStyle = info;
                // The corner's back and fore colors follow the header colors, so the corner
                // matches both headers.
                sheet.SheetCornerStyle.BackColor = this.HeaderBackColor;
                sheet.SheetCornerStyle.ForeColor = this.HeaderForeColor;
                // Unlike the header styles, the cell style is a clone of the sheet's current
                // default style. Only the back and fore colors change, and every other setting it
                // carries is kept. Assigning the clone leaves the previous style object itself
                // unmodified.
                info = (StyleInfo) sheet.DefaultStyle.Clone();
                sheet.ColumnHeader.Visible = this.ShowColumnHeader;
                sheet.RowHeader.Visible = this.ShowRowHeader;
                sheet.SelectionBackColor = this.SelectionBackColor;
                sheet.SelectionForeColor = this.SelectionForeColor;
                info.BackColor = this.CellBackColor;
                info.ForeColor = this.CellForeColor;
                sheet.DefaultStyle = info;
                // The alternating cycle is fixed at two entries before the slots are written. Slot
                // 0 takes EvenRowBackColor and slot 1 takes OddRowBackColor, whatever count the
                // sheet had before.
                sheet.StyleModel.AltRowCount = 2;
                sheet.AlternatingRows[0].BackColor = this.EvenRowBackColor;
                sheet.AlternatingRows[1].BackColor = this.OddRowBackColor;
                // The column footer uses the header colors, not the cell colors.
                sheet.ColumnFooterDefault.BackColor = this.HeaderBackColor;
                sheet.ColumnFooterDefault.ForeColor = this.HeaderForeColor;
                // The flag is raised only around this assignment, so the ActiveSkin setter can see
                // that the skin is being set from within Apply.
                this.applying = true;
                sheet.ActiveSkin = this;
                this.applying = false;
                // Every child view gets the same skin through a recursive call, becomes that
                // child's ActiveSkin in turn, and passes the skin on to its own children. The
                // depth of recursion equals the depth of the view hierarchy.
                ArrayList childViews = sheet.GetChildViews();
                foreach (SheetView view in childViews)
                {
                    this.Apply(view);
                }
            }
        }

        [Description("Applies the skin to the specified collection of sheets.")]
        public void Apply(ICollection sheets)
        {
            if (sheets == null)
            {
                // A null collection is rejected. Null elements and elements that are not SheetView
                // fail the type test and are skipped without error.
                throw new ArgumentNullException("sheets");
            }
            foreach (object obj2 in sheets)
            {
                if (obj2 is SheetView)
                {
                    this.Apply((SheetView) obj2);
                }
            }
        }

        [Description("Saves a skin to a file.")]
        public static void Save(SheetSkin skin, string fileName)
        {
            if (skin == null)
            {
                // A null skin is rejected before any path work is done.
                throw new ArgumentNullException("skin");
            }
            try
            {
                if (fileName == null)
                {
                    // With no file name, the file goes into the current directory and is named
                    // after the skin. For example, Name "Ocean" gives Ocean.skn there. A null Name
                    // turns into an empty string in the concatenation, so the file is named just
                    // ".skn".
                    fileName = Path.Combine(Environment.CurrentDirectory, skin.Name + ".skn");
                }
                Serializer.SaveObject(skin, typeof(ISerializeSupport), fileName, "SheetSkin");
            }
            catch
            {
                // The bare throw rethrows the caught exception unchanged with its stack trace, so
                // callers see exactly what Serializer raised.
                throw;
            }
        }

        [Description("Saves a skin to a stream.")]
        public static void Save(SheetSkin skin, Stream stream)
        {
            // This overload does no null check on skin. It passes the stream to Serializer with
            // the same ISerializeSupport type and SheetSkin element name as the file overload.
            Serializer.SaveObject(skin, typeof(ISerializeSupport), stream, "SheetSkin");
        }

        [Description("Loads a skin from a file.")]
        public static SheetSkin Load(string fileName)
        {
            try
            {
                // The loaded object is cast to SheetSkin, so anything else coming back raises
                // InvalidCastException. Serializer's own exceptions are rethrown unchanged.
                return (SheetSkin) Serializer.LoadObject(typeof(SheetSkin), fileName, "SheetSkin");
            }
            catch
            {
                throw;
            }
        }

        [Description("Loads a skin from a stream.")]
        public static SheetSkin Load(Stream stream)
        {
            try
            {
                // Same as the file overload but reads from stream: the result is cast to SheetSkin
                // and exceptions are rethrown as they are.
                return (SheetSkin) Serializer.LoadObject(typeof(SheetSkin), stream, "SheetSkin");
            }
            catch
            {
                throw;
            }
        }

        public override bool Equals(object o)
        {
            // Anything that is not a SheetSkin, including null, is unequal.
            if (o is SheetSkin)
            {
                SheetSkin skin = (SheetSkin) o;
                // All eighteen scalar settings must match. Color's == operator compares the named
                // or known state as well as the ARGB value, so Color.Red and Color.FromArgb(255,
                // 0, 0) count as different here and two such skins are not equal.
                if ((this.name == skin.name) && (this.backColor == skin.backColor) && (this.cellBackColor == skin.cellBackColor) && (this.cellForeColor == skin.cellForeColor) && (this.cellSpacing == skin.CellSpacing) && (this.gridLines == skin.gridLines) && (this.gridLineColor == skin.gridLineColor) && (this.headerBackColor == skin.headerBackColor) && (this.headerForeColor == skin.headerForeColor) && (this.selectionBackColor == skin.selectionBackColor) && (this.selectionForeColor == skin.selectionForeColor) && (this.evenRowBackColor == skin.evenRowBackColor) && (this.oddRowBackColor == skin.oddRowBackColor) && (this.flatColumnHeader == skin.flatColumnHeader) && (this.flatRowHeader == skin.flatRowHeader) && (this.headerFontBold == skin.headerFontBold) && (this.showColumnHeader == skin.showColumnHeader) && (this.showRowHeader == skin.showRowHeader))
                {
                    // A background is compared through IsEquals only when this skin's own field is
                    // non-null. A null background on this side skips that comparison. The
                    // gray-area color is checked last, only if everything else matched.
                    bool flag = true;
                    if (flag && (this.columnHeaderBackground != null))
                    {
                        flag = this.columnHeaderBackground.IsEquals(skin.columnHeaderBackground);
                    }
                    if (flag && (this.rowHeaderBackground != null))
                    {
                        flag = this.rowHeaderBackground.IsEquals(skin.rowHeaderBackground);
                    }
                    if (flag && (this.sheetCornerBackground != null))
                    {
                        flag = this.sheetCornerBackground.IsEquals(skin.sheetCornerBackground);
                    }
                    if (flag)
                    {
                        flag = this.headerGrayAreaColor == skin.headerGrayAreaColor;
                    }
                    return flag;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Returns object's default hash, which depends on the instance and not on the fields
            // Equals compares.
            return base.GetHashCode();
        }

        [Description("Saves the skin to XML.")]
        public bool Serialize(XmlTextWriter w)
        {
            // Name is written only when non-empty, so null and "" both come back unchanged through
            // Deserialize, which leaves name untouched when there is no Name element.
            if ((this.name != null) && (this.name.Length > 0))
            {
                Serializer.SerializeString(this.name, "Name", w);
            }
            Serializer.SerializeColor(this.backColor, "BackColor", w);
            Serializer.SerializeColor(this.cellBackColor, "CellBackColor", w);
            Serializer.SerializeColor(this.cellForeColor, "CellForeColor", w);
            // CellSpacing is written as plain int text. Deserialize parses it with
            // XmlConvert.ToInt32.
            w.WriteElementString("CellSpacing", this.cellSpacing.ToString());
            Serializer.SerializeEnum(this.gridLines, "GridLines", w);
            Serializer.SerializeColor(this.gridLineColor, "GridLineColor", w);
            Serializer.SerializeColor(this.headerBackColor, "HeaderBackColor", w);
            Serializer.SerializeColor(this.headerForeColor, "HeaderForeColor", w);
            // bool.ToString yields "True" or "False" with a capital letter. Deserialize lowercases
            // the text before calling XmlConvert.ToBoolean, which accepts only lowercase
            // true/false or 1/0.
            w.WriteElementString("FlatColumnHeader", this.flatColumnHeader.ToString());
            w.WriteElementString("FlatRowHeader", this.flatRowHeader.ToString());
            w.WriteElementString("HeaderFontBold", this.headerFontBold.ToString());
            Serializer.SerializeColor(this.selectionBackColor, "SelectionBackColor", w);
            Serializer.SerializeColor(this.selectionForeColor, "SelectionForeColor", w);
            Serializer.SerializeColor(this.evenRowBackColor, "EvenRowBackColor", w);
            Serializer.SerializeColor(this.oddRowBackColor, "OddRowBackColor", w);
            w.WriteElementString("ShowColumnHeader", this.showColumnHeader.ToString());
            w.WriteElementString("ShowRowHeader", this.showRowHeader.ToString());
            // Backgrounds are written only when non-null and not IsEmpty, with no marker element.
            // On reading, a missing background element leaves the target skin's existing
            // Background in place.
            if ((this.columnHeaderBackground != null) && !this.columnHeaderBackground.IsEmpty)
            {
                Serializer.SerializeObject(this.columnHeaderBackground, "ColumnHeaderBackground", w);
            }
            if ((this.rowHeaderBackground != null) && !this.rowHeaderBackground.IsEmpty)
            {
                Serializer.SerializeObject(this.rowHeaderBackground, "RowHeaderBackground", w);
            }
            if ((this.sheetCornerBackground != null) && !this.sheetCornerBackground.IsEmpty)
            {
                Serializer.SerializeObject(this.sheetCornerBackground, "SheetCornerBackground", w);
            }
            Serializer.SerializeColor(this.headerGrayAreaColor, "HeaderGrayAreaColor", w);
            // Always reports success. Problems surface only as exceptions from the writer or from
            // Serializer.
            return true;
        }

        [Description("Loads the skin from XML.")]
        public bool Deserialize(XmlNodeReader r)
        {
            // Each flag marks that the reader is inside that setting's element. The Element case
            // raises the flag, the Text case stores the value for the first raised flag, and the
            // EndElement case lowers it. Settings missing from the XML keep their current values,
            // so reading into an existing skin merges rather than resets.
            bool inBackColor = false;
            bool inCellBackColor = false;
            bool inCellForeColor = false;
            bool inCellSpacing = false;
            bool inGridLines = false;
            bool inGridLineColor = false;
            bool inHeaderBackColor = false;
            bool inHeaderForeColor = false;
            bool inFlatColumnHeader = false;
            bool inFlatRowHeader = false;
            bool inHeaderFontBold = false;
            bool inSelectionBackColor = false;
            bool inSelectionForeColor = false;
            bool inEvenRowBackColor = false;
            bool inOddRowBackColor = false;
            bool inShowColumnHeader = false;
            bool inShowRowHeader = false;
            bool inHeaderGrayAreaColor = false;
            // When false, the next pass skips Read and looks at the node the reader already sits
            // on.
            bool readNext = true;
            // An empty element such as <SheetSkin/> has no children, so the method returns at once
            // and changes nothing.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // The loop keeps going until Read returns false. It does not stop at its own end tag,
            // so the reader passed in should cover only the skin's content.
            while (!readNext || r.Read())
            {
                readNext = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Name is read directly by Serializer.DeserializeString with no flag.
                        // Unrecognized element names fall through every branch and are ignored.
                        if (r.Name.Equals("Name"))
                        {
                            this.name = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("BackColor"))
                        {
                            inBackColor = true;
                        }
                        else if (r.Name.Equals("CellBackColor"))
                        {
                            inCellBackColor = true;
                        }
                        else if (r.Name.Equals("CellForeColor"))
                        {
                            inCellForeColor = true;
                        }
                        else if (r.Name.Equals("CellSpacing"))
                        {
                            inCellSpacing = true;
                        }
                        else if (r.Name.Equals("GridLines"))
                        {
                            inGridLines = true;
                        }
                        else if (r.Name.Equals("GridLineColor"))
                        {
                            inGridLineColor = true;
                        }
                        else if (r.Name.Equals("HeaderBackColor"))
                        {
                            inHeaderBackColor = true;
                        }
                        else if (r.Name.Equals("HeaderForeColor"))
                        {
                            inHeaderForeColor = true;
                        }
                        else if (r.Name.Equals("FlatColumnHeader"))
                        {
                            inFlatColumnHeader = true;
                        }
                        else if (r.Name.Equals("FlatRowHeader"))
                        {
                            inFlatRowHeader = true;
                        }
                        else if (r.Name.Equals("HeaderFontBold"))
                        {
                            inHeaderFontBold = true;
                        }
                        else if (r.Name.Equals("SelectionBackColor"))
                        {
                            inSelectionBackColor = true;
                        }
                        else if (r.Name.Equals("SelectionForeColor"))
                        {
                            inSelectionForeColor = true;
                        }
                        else if (r.Name.Equals("EvenRowBackColor"))
                        {
                            inEvenRowBackColor = true;
                        }
                        else if (r.Name.Equals("OddRowBackColor"))
                        {
                            inOddRowBackColor = true;
                        }
                        else if (r.Name.Equals("ShowColumnHeader"))
                        {
                            inShowColumnHeader = true;
                        }
                        else if (r.Name.Equals("ShowRowHeader"))
                        {
                            inShowRowHeader = true;
                        }
                        else if (r.Name.Equals("ColumnHeaderBackground"))
                        {
                            // Each background element replaces the existing object with a new
                            // Background that is filled from the extracted node. readNext is
                            // cleared so that whatever node the reader is left on after extraction
                            // is processed on the next pass instead of being skipped by another
                            // Read.
                            this.columnHeaderBackground = new Background();
                            this.columnHeaderBackground.Deserialize(Serializer.ExtractNode(r));
                            readNext = false;
                        }
                        else if (r.Name.Equals("RowHeaderBackground"))
                        {
                            this.rowHeaderBackground = new Background();
                            this.rowHeaderBackground.Deserialize(Serializer.ExtractNode(r));
                            readNext = false;
                        }
                        else if (r.Name.Equals("SheetCornerBackground"))
                        {
                            this.sheetCornerBackground = new Background();
                            this.sheetCornerBackground.Deserialize(Serializer.ExtractNode(r));
                            readNext = false;
                        }
                        else if (r.Name.Equals("HeaderGrayAreaColor"))
                        {
                            inHeaderGrayAreaColor = true;
                        }
                        break;

                    case XmlNodeType.Attribute:
                        break;

                    // Text is routed to the first raised flag in this chain. Flags are lowered on
                    // their own end tags, so normally only one is raised. Example:
                    // <CellSpacing>3</CellSpacing> raises inCellSpacing, the text "3" sets
                    // cellSpacing to 3, and the end tag lowers the flag.
                    case XmlNodeType.Text:
                        if (inBackColor)
                        {
                            this.backColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inCellBackColor)
                        {
                            this.cellBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inCellForeColor)
                        {
                            this.cellForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inCellSpacing)
                        {
                            // XmlConvert.ToInt32 throws FormatException for non-numeric text and
                            // OverflowException for values outside the int range. Either one ends
                            // the whole Deserialize call.
                            this.cellSpacing = XmlConvert.ToInt32(r.Value);
                        }
                        else if (inGridLines)
                        {
                            this.gridLines = (GridLines) Serializer.DeserializeEnumValue(r.Value, typeof(GridLines));
                        }
                        else if (inGridLineColor)
                        {
                            this.gridLineColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inHeaderBackColor)
                        {
                            this.headerBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inHeaderForeColor)
                        {
                            this.headerForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inFlatColumnHeader)
                        {
                            // The text is lowercased first, so "True" from Serialize becomes
                            // "true" and parses as true. Text such as "yes" makes
                            // XmlConvert.ToBoolean throw FormatException.
                            this.flatColumnHeader = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (inFlatRowHeader)
                        {
                            this.flatRowHeader = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (inHeaderFontBold)
                        {
                            this.headerFontBold = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (inSelectionBackColor)
                        {
                            this.selectionBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inSelectionForeColor)
                        {
                            this.selectionForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inEvenRowBackColor)
                        {
                            this.evenRowBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inOddRowBackColor)
                        {
                            this.oddRowBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (inShowColumnHeader)
                        {
                            this.showColumnHeader = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (inShowRowHeader)
                        {
                            this.showRowHeader = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (inHeaderGrayAreaColor)
                        {
                            // Empty or missing gray-area text leaves the field as it was, which
                            // for a new skin is Color.Empty and so gives the BackColor fallback in
                            // Apply.
                            this.headerGrayAreaColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // A flag is lowered only by the end tag with its own name. The end tag of
                        // some other element does not lower it, so text that follows would still
                        // go to this setting.
                        if (inBackColor && r.Name.Equals("BackColor"))
                        {
                            inBackColor = false;
                        }
                        else if (inCellBackColor && r.Name.Equals("CellBackColor"))
                        {
                            inCellBackColor = false;
                        }
                        else if (inCellForeColor && r.Name.Equals("CellForeColor"))
                        {
                            inCellForeColor = false;
                        }
                        else if (inCellSpacing && r.Name.Equals("CellSpacing"))
                        {
                            inCellSpacing = false;
                        }
                        else if (inGridLines && r.Name.Equals("GridLines"))
                        {
                            inGridLines = false;
                        }
                        else if (inGridLineColor && r.Name.Equals("GridLineColor"))
                        {
                            inGridLineColor = false;
                        }
                        else if (inHeaderBackColor && r.Name.Equals("HeaderBackColor"))
                        {
                            inHeaderBackColor = false;
                        }
                        else if (inHeaderForeColor && r.Name.Equals("HeaderForeColor"))
                        {
                            inHeaderForeColor = false;
                        }
                        else if (inFlatColumnHeader && r.Name.Equals("FlatColumnHeader"))
                        {
                            inFlatColumnHeader = false;
                        }
                        else if (inFlatRowHeader && r.Name.Equals("FlatRowHeader"))
                        {
                            inFlatRowHeader = false;
                        }
                        else if (inHeaderFontBold && r.Name.Equals("HeaderFontBold"))
                        {
                            inHeaderFontBold = false;
                        }
                        else if (inSelectionBackColor && r.Name.Equals("SelectionBackColor"))
                        {
                            inSelectionBackColor = false;
                        }
                        else if (inSelectionForeColor && r.Name.Equals("SelectionForeColor"))
                        {
                            inSelectionForeColor = false;
                        }
                        else if (inEvenRowBackColor && r.Name.Equals("EvenRowBackColor"))
                        {
                            inEvenRowBackColor = false;
                        }
                        else if (inOddRowBackColor && r.Name.Equals("OddRowBackColor"))
                        {
                            inOddRowBackColor = false;
                        }
                        else if (inShowColumnHeader && r.Name.Equals("ShowColumnHeader"))
                        {
                            inShowColumnHeader = false;
                        }
                        else if (inShowRowHeader && r.Name.Equals("ShowRowHeader"))
                        {
                            inShowRowHeader = false;
                        }
                        else if (inHeaderGrayAreaColor && r.Name.Equals("HeaderGrayAreaColor"))
                        {
                            inHeaderGrayAreaColor = false;
                        }
                        break;
                }
            }
            // Like Serialize, this always returns true. Malformed values end the call with an
            // exception instead.
            return true;
        }

        [FpDescription("SheetSkin.Name")]
        public string Name
        {
            get
            {
                // Null for skins built from a SheetView, from the internal constructor, or from
                // XML without a Name element.
                return this.name;
            }
        }

        [FpDescription("SheetSkin.BackColor")]
        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
        }

        [FpDescription("SheetSkin.CellBackColor")]
        public Color CellBackColor
        {
            get
            {
                return this.cellBackColor;
            }
        }

        [FpDescription("SheetSkin.CellForeColor")]
        public Color CellForeColor
        {
            get
            {
                return this.cellForeColor;
            }
        }

        [Description("Gets the cell spacing that defines the space between table cells in the displayed HTML page.")]
        public int CellSpacing
        {
            get
            {
                // Copied to SheetView.CellSpacing by Apply and read back from it by the SheetView
                // constructor.
                return this.cellSpacing;
            }
        }

        [FpDescription("SheetSkin.GridLines")]
        public GridLines GridLines
        {
            get
            {
                return this.gridLines;
            }
        }

        [FpDescription("SheetSkin.GridLineColor")]
        public Color GridLineColor
        {
            get
            {
                // When this is Color.Empty, Apply draws flat header borders in LightGray instead.
                return this.gridLineColor;
            }
        }

        [FpDescription("SheetSkin.HeaderBackColor")]
        public Color HeaderBackColor
        {
            get
            {
                // Used by Apply for the column header, the row header, the sheet corner and the
                // column footer alike.
                return this.headerBackColor;
            }
        }

        [FpDescription("SheetSkin.HeaderForeColor")]
        public Color HeaderForeColor
        {
            get
            {
                return this.headerForeColor;
            }
        }

        [FpDescription("SheetSkin.FlatColumnHeader")]
        public bool FlatColumnHeader
        {
            get
            {
                // Apply reads this to choose between 1-pixel solid borders and
                // Border.HeaderDefault for the column header side of the corner.
                return this.flatColumnHeader;
            }
        }

        [FpDescription("SheetSkin.FlatRowHeader")]
        public bool FlatRowHeader
        {
            get
            {
                return this.flatRowHeader;
            }
        }

        [FpDescription("SheetSkin.HeaderFontBold")]
        public bool HeaderFontBold
        {
            get
            {
                return this.headerFontBold;
            }
        }

        [FpDescription("SheetSkin.SelectionBackColor")]
        public Color SelectionBackColor
        {
            get
            {
                return this.selectionBackColor;
            }
        }

        [FpDescription("SheetSkin.SelectionForeColor")]
        public Color SelectionForeColor
        {
            get
            {
                return this.selectionForeColor;
            }
        }

        [FpDescription("SheetSkin.EvenRowBackColor")]
        public Color EvenRowBackColor
        {
            get
            {
                // Written to AlternatingRows slot 0 by Apply, and read from the same slot by the
                // SheetView constructor.
                return this.evenRowBackColor;
            }
        }

        [FpDescription("SheetSkin.OddRowBackColor")]
        public Color OddRowBackColor
        {
            get
            {
                return this.oddRowBackColor;
            }
        }

        [FpDescription("SheetSkin.ShowColumnHeader")]
        public bool ShowColumnHeader
        {
            get
            {
                return this.showColumnHeader;
            }
        }

        [FpDescription("SheetSkin.ShowRowHeader")]
        public bool ShowRowHeader
        {
            get
            {
                return this.showRowHeader;
            }
        }

        public Background ColumnHeaderBackground
        {
            get
            {
                // Returns the stored reference itself, so changing the returned Background changes
                // this skin and any skin or sheet style that shares the object.
                return this.columnHeaderBackground;
            }
        }

        public Background RowHeaderBackground
        {
            get
            {
                return this.rowHeaderBackground;
            }
        }

        public Background SheetCornerBackground
        {
            get
            {
                return this.sheetCornerBackground;
            }
        }

        public Color HeaderGrayAreaColor
        {
            get
            {
                // Color.Empty means the gray area is painted with BackColor when the skin is
                // applied.
                return this.headerGrayAreaColor;
            }
        }
    }
}
