using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies properties for a cell, column, row, header, or corner.
    /// </summary>
    public class SheetStyleProperty
    {
        private string name;
        /// <summary>
        /// -1 marks a property with no numeric code; only CellType is built that way here.
        /// </summary>
        internal int Code = -1;

        /// <summary>
        /// Derived types get only the name constructor, so their Code stays -1.
        /// </summary>
        protected SheetStyleProperty(string text)
        {
            this.name = text;
        }

        /// <summary>
        /// Codes run 0 to 25 with no repeats, but are not in declaration order. A new property
        /// needs an unused code.
        /// </summary>
        private SheetStyleProperty(string name, int index)
        {
            this.name = name;
            this.Code = index;
        }

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns>a System.String that represents the current System.Object.</returns>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Specifies the background color of the cell, column, or corner.
        /// </summary>
        public static readonly SheetStyleProperty BackColor = new SheetStyleProperty("BackColor", 0);
        /// <summary>
        /// Specifies the text color of the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty ForeColor = new SheetStyleProperty("ForeColor", 1);
        /// <summary>
        /// Specifies the alignment of the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty HorizontalAlignment = new SheetStyleProperty("HorizontalAlignment", 2);
        /// <summary>
        /// Specifies the vertical alginment of the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty VerticalAlignment = new SheetStyleProperty("VerticalAlignment", 3);
        /// <summary>
        /// Specifies the font of the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty Font = new SheetStyleProperty("Font", 4);
        /// <summary>
        /// Specifies borders drawing on the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty Border = new SheetStyleProperty("Border", 5);
        /// <summary>
        /// Specifies a class that provides cell display and interaction when the cell is not being edited. 
        /// </summary>
        public static readonly SheetStyleProperty CellType = new SheetStyleProperty("CellType");
        /// <summary>
        /// Specifies a class that provides cell interaction while the cell is being edited.
        /// </summary>
        public static readonly SheetStyleProperty Editor = new SheetStyleProperty("Editor", 6);
        /// <summary>
        /// Specifies a class that provides cell display when the cell is not being edited.
        /// </summary>
        public static readonly SheetStyleProperty Renderer = new SheetStyleProperty("Renderer", 7);
        /// <summary>
        /// Specifies a class that simply provides cell text and its format.
        /// </summary>
        public static readonly SheetStyleProperty Formatter = new SheetStyleProperty("Formatter", 8);
        /// <summary>
        /// Specifies whether the cell, column, row, header, or corner is locked. 
        /// </summary>
        public static readonly SheetStyleProperty Locked = new SheetStyleProperty("Locked", 9);
        /// <summary>
        /// Specifies whether a note indicator is shown and displays a tooltip for the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty NoteStyle = new SheetStyleProperty("NoteStyle", 11);
        /// <summary>
        /// Specifies whether the cell has keyboard focus.
        /// </summary>
        public static readonly SheetStyleProperty CanFocus = new SheetStyleProperty("CanFocus", 14);
        /// <summary>
        /// Specifies whether the column can receive focus when tabbing. 
        /// </summary>
        public static readonly SheetStyleProperty TabStop = new SheetStyleProperty("TabStop", 12);
        /// <summary>
        /// Specifies the color of the note indicator that appears on the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty NoteIndicatorColor = new SheetStyleProperty("NoteIndicatorColor", 13);
        /// <summary>
        /// Specifies the size of the note indicator.
        /// </summary>
        public static readonly SheetStyleProperty NoteIndicatorSize = new SheetStyleProperty("NoteIndicatorSize", 17);
        /// <summary>
        /// Specifies the position of the note indicator. 
        /// </summary>
        public static readonly SheetStyleProperty NoteIndicatorPosition = new SheetStyleProperty("NoteIndicatorPosition", 19);
        /// <summary>
        /// Specifies whether visual styles from the custom theme in use or current operation system are drawn on the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty VisualStyles = new SheetStyleProperty("VisualStyles", 15);
        /// <summary>
        /// Specifies the number of spaces to indent text in a cell.
        /// </summary>
        public static readonly SheetStyleProperty TextIndent = new SheetStyleProperty("TextIndent", 16);
        /// <summary>
        /// Specifies the padding values for the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty CellPadding = new SheetStyleProperty("CellPadding", 18);
        /// <summary>
        /// Specifies a default style for the cell, column, row, or corner.
        /// </summary>
        public static readonly SheetStyleProperty Parent = new SheetStyleProperty("Parent", 10);

        /// <summary>
        /// Specifies the <see cref="System.Windows.Forms.ImeMode"/> to set on the child edit control during edit mode. 
        /// </summary>
        public static readonly SheetStyleProperty ImeMode = new SheetStyleProperty("ImeMode", 20);

        /// <summary>
        /// Specifies the <see cref="System.Windows.Input.ImeSentenceModeValues"/> to set on the child edit control during edit mode. 
        /// </summary>
        public static readonly SheetStyleProperty ImeSentenceMode = new SheetStyleProperty("ImeSentenceMode", 21);

        /// <summary>
        /// Specifies the <see cref="System.Windows.Input.InputScope"/> to set on the child edit control during edit mode. 
        /// </summary>
        public static readonly SheetStyleProperty InputScope = new SheetStyleProperty("InputScope", 22);

        /// <summary>
        /// Specifies the back color when the cell is locked.
        /// </summary>
        public static readonly SheetStyleProperty LockBackColor = new SheetStyleProperty("LockBackColor", 23);
        /// <summary>
        /// Specifies the fore color when the cell is locked.
        /// </summary>
        public static readonly SheetStyleProperty LockForeColor = new SheetStyleProperty("LockForeColor", 24);
        /// <summary>
        /// Specifies the font when the cell is locked.
        /// </summary>
        public static readonly SheetStyleProperty LockFont = new SheetStyleProperty("LockFont", 25);
    }
}
