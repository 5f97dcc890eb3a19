using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the style information for a cell.
    /// </summary>
    [Serializable, TypeConverter(typeof(AppearanceStyleInfoConverter))]
    public class AppearanceStyleInfo : StyleInfo, ICloneable, ISerializable, ISerializeSupport, IActualStyleResolver
    {
        /// <summary>
        /// Shared default instance with no properties set. Callers that compare against it rely on
        /// it never being modified.
        /// </summary>
        internal static readonly AppearanceStyleInfo Empty = new AppearanceStyleInfo();

        /// <summary>
        /// Bit 1 of the set-property mask marks BackColor in HasSameSettings. The same value 1 is
        /// also written as the save version in GetObjectData.
        /// </summary>
        private const int CursorLevelBit = 1;
        /// <summary>
		/// Initializes a new instance of the <see cref="AppearanceStyleInfo"/> class using the default instance values.
		/// </summary>
        public AppearanceStyleInfo()
        {
        }

        /// <summary>
        /// Takes over only the properties that are marked as set on the source style. Used by
        /// Clone, so a clone carries the same set-property mask as the original.
        /// </summary>
        internal AppearanceStyleInfo(StyleInfo style)
        {
            CopySetProperties(style);
        }

        

        /// <summary>
        /// Initializes a new instance of the <see cref="AppearanceStyleInfo"/> class.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that contains the information required to serialize a <see cref="AppearanceStyleInfo"/> object.</param>
        /// <param name="context">A <see cref="StreamingContext "/> structure that contains the source and destination of the serialized stream associated with the <see cref="AppearanceStyleInfo"/> object.</param>
        public AppearanceStyleInfo(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The save version must be read here because GetObjectData always writes it. The value
            // does not change how the object is restored.
            int saveVersion = info.GetInt32("CellStyle_saveVersion");
        }

        /// <summary>
        /// Populates a SerializationInfo object with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Written before the base data, so this key is always present for the deserializing
            // constructor to read.
            info.AddValue("CellStyle_saveVersion", CursorLevelBit);
            base.GetObjectData(info, context);
        }


		/// <summary>
		/// Serializes the object to an XML stream. 
		/// </summary>
		/// <param name="w">The <see cref="T:System.Xml.XmlTextWriter"></see> stream to receive the serialization.</param>
		/// <returns>An indication of success.</returns>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Delegates entirely to the base. The hidden properties still report themselves as not
            // set, so the base should not emit them.
            return base.Serialize(w);
        }


		/// <summary>
		/// Deserializes the object from an XML stream.
		/// </summary>
		/// <param name="r">The <see cref="T:System.Xml.XmlNodeReader"></see> stream containing the XML used to deserialize the object.</param>
		/// <returns>An indication of success.</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Delegates entirely to the base; no appearance-specific XML is read here.
            return base.Deserialize(r);
        }

        /// <summary>
        /// Returns a new instance on every call. Callers may change the result without affecting
        /// other callers or Empty.
        /// </summary>
        internal static AppearanceStyleInfo DefaultStyle
        {
            get
            {
                return new AppearanceStyleInfo();
            }
        }


		/// <summary>
		/// Determines whether two specified <see cref="T:FarPoint.Win.Spread.AppearanceStyleInfo"></see> are identical.
		/// </summary>
		/// <param name="style1">The first <see cref="T:FarPoint.Win.Spread.AppearanceStyleInfo"></see> cell style.</param>
		/// <param name="style2">The second <see cref="T:FarPoint.Win.Spread.AppearanceStyleInfo"></see> cell style.</param>
		/// <returns>true if style1 is equal to style2; otherwise, false.</returns>
        internal static bool AreEquals(AppearanceStyleInfo style1, AppearanceStyleInfo style2)
        {
            // Two nulls count as equal; one null against a non-null style does not.
            if (style1 == null || style2 == null)
                return style1 == style2;
            // Compares by set properties and their values, not by reference.
            return style1.HasSameSettings(style2);
        }

        /// <summary>
        /// Compares element by element with object.Equals, so boxed value types compare by value.
        /// Returns true when both arrays are the same instance or both are null.
        /// </summary>
        private static bool ArraysEqual(Array first, Array second)
        {
            if (first == second) return true;
            if (first == null || second == null) return false;
            // Arrays of different length are never equal, whatever their contents.
            if (first.Length != second.Length) return false;
            for (int i = 0; i < first.Length; i++)
            {
                // Stops at the first element that differs.
                if (!object.Equals(first.GetValue(i), second.GetValue(i)))
                    return false;
            }

            // Reached only when the lengths match and every element is equal, including two empty
            // arrays.
            return true;
        }


		/// <summary>
		/// Gets the border display for the cell.
		/// </summary>
		/// <value>The border type.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override IBorder Border
        {
            // Read-only here: no setter is offered, and IsBorderSet always reports false.
            get { return base.Border; }
        }

        
		/// <summary>
		/// Gets or sets the font for the cell.
		/// </summary>
		/// <value>The font for the cell.</value>
        [DefaultValue(null), Description("StyleInfo.Font")]
        public override Font Font
        {
            // One of the visual settings this type exposes for both reading and writing.
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// Gets or sets the background color for the cell.
        /// </summary>
        /// <value>The background color.</value>
        [Description("StyleInfo.BackColor")]
        public override Color BackColor
        {
            // Set state for this property is tracked by bit 1 of the mask used in HasSameSettings.
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }
        /// <summary>
        /// Gets or sets the foreground color for the cell.
        /// </summary>
        /// <value>The foreground color.</value>        
        [Description("StyleInfo.ForeColor")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            // Set state for this property is tracked by bit 2 of the mask.
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the text indent for the cell.
        /// </summary>
        /// <value>The text indent.</value>
        [FpDescription("StyleInfo.TextIndent"), DefaultValue(0)]
        public override int TextIndent
        {           
            // Set state for this property is tracked by bit 65536 of the mask.
            get { return base.TextIndent; }
			set { base.TextIndent = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment for the cell.
        /// </summary>
        /// <value>The horizontal alignment.</value>
        [DefaultValue(CellHorizontalAlignment.General), FpDescription("StyleInfo.HorizontalAlignment")]
        public override CellHorizontalAlignment HorizontalAlignment
        {
            // Set state for this property is tracked by bit 4 of the mask.
            get { return base.HorizontalAlignment; }
            set
            {
                // Kept as a plain pass-through so the base class records the property as set.
                base.HorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment for the cell.
        /// </summary>
        /// <value>The vertical alignment.</value>
        [DefaultValue(CellVerticalAlignment.General), FpDescription("StyleInfo.VerticalAlignment")]
        public override CellVerticalAlignment VerticalAlignment
        {
            // Set state for this property is tracked by bit 8 of the mask.
            get { return base.VerticalAlignment; }
            set { base.VerticalAlignment = value; }
        }

        /// <summary>
        /// Indicates the font style for the object's font.
        /// </summary>
        /// <value>The font style.</value>        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override FontStyle FontStyle
        {
            // Read-only and hidden from designers and serialization. The look exposes only
            // colours, font, alignment, indent and border.
            get { return base.FontStyle; }
        }

        /// <summary>
        /// Indicates the Parent object of the cell.
        /// </summary>
        /// <value>The parent style.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override string Parent
        {
            // Hidden read-only pass-through. IsParentSet always reports false, so a parent name
            // never counts as a setting of this style.
            get { return base.Parent; }
        }

        /// <summary>
        /// Specifies the cell note style for displaying the cell note indicator and note.
        /// </summary>
        /// <value>The note style.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override NoteStyle NoteStyle
        {
            // The note settings below are read-only and hidden, and their Is...Set methods always
            // return false.
            get { return base.NoteStyle; }
        }

        /// <summary>
        /// Specifies the color of the cell note indicator.
        /// </summary>
        /// <value>The color of the note indicator.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override Color NoteIndicatorColor
        {
            get { return base.NoteIndicatorColor; }
        }

        /// <summary>
        /// Specifies the note indicator size.
        /// </summary>
        /// <value>The size of the note indicator.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override Size NoteIndicatorSize
        {
            get { return base.NoteIndicatorSize; }
        }


        /// <summary>
        /// Specifies the note indicator position.
        /// </summary>
        /// <value>The note indicator position.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override NoteIndicatorPosition NoteIndicatorPosition
        {
            get { return base.NoteIndicatorPosition; }
        }

        /// <summary>
        /// Specifies the visual styles for the cell.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override VisualStyles VisualStyles 
        {
            // Hidden read-only pass-through; IsVisualStyleSet always reports false.
            get { return base.VisualStyles; }
        }

        /// <summary>
        /// Specifies the IME editing mode.
        /// </summary>
        /// <value>
        /// <see cref="System.Windows.Forms.ImeMode"/> value.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override System.Windows.Forms.ImeMode ImeMode
        {
            // Input-related settings (IME mode, input scope, sentence mode) are read-only here and
            // reported as never set.
            get { return base.ImeMode; }
        }

        /// <summary>
        /// Specifies the entry input mode for data entered into the cell
        /// </summary>
        /// <value>The input mode value.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override InputScopeNameValue InputScope
        {
            get { return base.InputScope;}
        }

        /// <summary>
        /// Specifies the sentence mode setting for the Tablet PC ink option.
        /// </summary>
        /// <value>The Tablet PC Ink setting.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override ImeSentenceMode ImeSentenceMode
        {
            get { return base.ImeSentenceMode;}
        }

        
        /// <summary>
        /// Specifies the CellType object associated with the Cell.
        /// </summary>
        /// <value>The cell type defining the Cell.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override CellType.ICellType CellType 
        {
            // The cell-type objects (cell type, editor, renderer, formatter) are exposed read-only
            // and are never reported as set.
            get { return base.CellType; }
        }


        /// <summary>
        /// Specifies the Editor object associated with the Cell.
        /// </summary>
        /// <value>The cell type editor.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override CellType.IEditor  Editor
        {
            get { return base.Editor; }
        }

        /// <summary>
        /// Specifies the Renderer object associated with the Cell.
        /// </summary>
        /// <value>The cell type renderer.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override CellType.IRenderer Renderer
        {
            get { return base.Renderer; }
        }

        /// <summary>
        /// Specifies the Formatter object associated with the Cell.
        /// </summary>
        /// <value>The cell type formatter.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override CellType.IFormatter Formatter
        {
            get { return base.Formatter; }
        }


        /// <summary>
        /// Indicates whether the cell can receive focus.
        /// </summary>
        /// <value>canFocus</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool CanFocus
        {
            // Focus and tab behaviour are not part of the look, so there is no setter and
            // IsCanFocusSet reports false.
            get { return base.CanFocus; }
        }

        /// <summary>
        /// Indicates whether the user can tab to the cell.
        /// </summary>
        /// <value>tabStop</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool TabStop
        {
            get { return base.TabStop; }
        }

        /// <summary>
        /// Indicates the padding for the cell contents.
        /// </summary>
        /// <value>The cell padding.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override CellPadding CellPadding
        {
            // Read-only; IsCellPaddingSet always reports false.
            get { return base.CellPadding; }
        }

        /// <summary>
        /// Indicates whether the cell cannot be edited and is locked.
        /// </summary>
        /// <value>The cell lock status.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]        
        public override bool Locked { get { return base.Locked; } }
        
        /// <summary>
        /// Indicates the font style for the locked cell.
        /// </summary>
        /// <value>The locked cell font.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]        
        public override Font LockFont { get { return base.LockFont; } }

        /// <summary>
        /// Indicates the background color for the locked cell.
        /// </summary>
        /// <value>The locked cell background color.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]        
        public override Color LockBackColor { get { return base.LockBackColor; } }

        /// <summary>
        /// Indicates the foreground color for the locked cell.
        /// </summary>
        /// <value>The locked cell foreground color.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]        
        public override Color LockForeColor { get { return base.LockForeColor; } }

        /// <summary>
        /// Does nothing, so the base border is never cleared through this type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetBorder()
        {
        }
        /// <summary>
        /// Indicates whether the Border Property has been set. 
        /// </summary>
        /// <returns> true indicates that the Border Property has been set. false indicates that the Border Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsBorderSet()
        {
            // Always false, even if the border bit is set in the mask that HasSameSettings checks.
            return false;
        }

        /// <summary>
        /// The Reset... overrides below are all empty. Each pairs with an Is...Set override that
        /// always returns false, so nothing outside the visual settings is ever set or reset
        /// through this type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetCellType()
        {
        }
        /// <summary>
        /// Indicates whether the CellType Property has been set. 
        /// </summary>
		/// <returns> True indicates that the CellType Property has been set. False indicates that the CellType Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsCellTypeSet()
        {
            // Always false, so a cell type is never treated as set on this style.
            return false;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetEditor()
        {
        }
        /// <summary>
        /// Indicates whether the Editor Property has been set. 
        /// </summary>
		/// <returns>true indicates that the Editor Property has been set. false indicates that the Editor Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsEditorSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the Formatter to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetFormatter()
        {
        }
        /// <summary>
        /// Indicates whether the Formatter Property has been set. 
        /// </summary>
		/// <returns>true indicates that the Formatter Property has been set. false indicates that the Formatter Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsFormatterSet()
        {
            return false;
        }
        /// <summary>
        /// Indicates whether the CellPadding Property has been set. 
        /// </summary>
        /// <returns>True indicates that the CellPadding Property has been set. False indicates that the CellPadding Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsCellPaddingSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the CellPadding to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetCellPadding()
        {
        }
        /// <summary>
        /// Indicates whether the CanFocus Property has been set. 
        /// </summary>
        /// <returns>True indicates that the CanFocus Property has been set. False indicates that the CanFocus Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsCanFocusSet()
        {
            return false;
        }

        /// <summary>
        /// Indicates whether the LockBackColor Property has been set. 
        /// </summary>
        /// <returns>True indicates that the LockBackColor Property has been set. False indicates that the LockBackColor Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsLockBackColorSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the LockBackColor to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetLockBackColor()
        {
        }
        /// <summary>
        /// Indicates whether the Locked Property has been set. 
        /// </summary>
        /// <returns>True indicates that the Locked Property has been set. False indicates that the Locked Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsLockedSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the Locked to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetLocked()
        {
        }
        /// <summary>
        /// Indicates whether the LockFont Property has been set. 
        /// </summary>
        /// <returns>True indicates that the LockFont Property has been set. False indicates that the LockFont Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsLockFontSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the LockFont to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetLockFont()
        {
        }
        /// <summary>
        /// Indicates whether the LockForeColor Property has been set. 
        /// </summary>
        /// <returns>True indicates that the LockForeColor Property has been set. False indicates that the LockForeColor Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsLockForeColorSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the LockForeColor to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetLockForeColor()
        {
        }

        /// <summary>
        /// Indicates whether the ImeMode Property has been set. 
        /// </summary>
        /// <returns>True indicates that the ImeMode Property has been set. False indicates that the ImeMode Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsImeModeSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the ImeMode to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetImeMode()
        {
        }

        /// <summary>
        /// Indicates whether the ImeSentenceMode Property has been set. 
        /// </summary>
        /// <returns>True indicates that the ImeSentenceMode Property has been set. False indicates that the ImeSentenceMode Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsImeSentenceModeSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the ImeSentenceMode to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetImeSentenceMode()
        {
        }
        /// <summary>
        /// Indicates whether the InputScope Property has been set. 
        /// </summary>
        /// <returns>True indicates that the InputScope Property has been set. False indicates that the InputScope Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsInputScopeSet()
        {
            return false;
        }
        /// <summary>
        /// Resets the InputScope to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetInputScope()
        {
        }

        /// <summary>
        /// Indicates whether the NoteIndicatorColor Property has been set. 
        /// </summary>
        /// <returns>True indicates that the NoteIndicatorColor Property has been set. False indicates that the NoteIndicatorColor Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsNoteIndicatorColorSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the NoteIndicatorColor to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetNoteIndicatorColor()
        {
        }
        /// <summary>
        /// Indicates whether the NoteIndicatorPosition Property has been set. 
        /// </summary>
        /// <returns>True indicates that the NoteIndicatorPosition Property has been set. False indicates that the NoteIndicatorPosition Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsNoteIndicatorPositionSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the NoteIndicatorPosition to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetNoteIndicatorPosition()
        {
        }

        /// <summary>
        /// Indicates whether the NoteIndicatorSize Property has been set. 
        /// </summary>
        /// <returns>True indicates that the NoteIndicatorSize Property has been set. False indicates that the NoteIndicatorSize Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsNoteIndicatorSizeSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the NoteIndicatorSize to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetNoteIndicatorSize()
        {
        } 
        /// <summary>
        /// Indicates whether the NoteStyle Property has been set. 
        /// </summary>
        /// <returns>True indicates that the NoteStyle Property has been set. False indicates that the NoteStyle Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsNoteStyleSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the NoteStyle to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetNoteStyle()
        {
        }

        /// <summary>
        /// Indicates whether the Parent Property has been set. 
        /// </summary>
        /// <returns>True indicates that the Parent Property has been set. False indicates that the Parent Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsParentSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the Parent to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetParent()
        {
        }
        /// <summary>
        /// Indicates whether the Renderer Property has been set. 
        /// </summary>
        /// <returns>True indicates that the Renderer Property has been set. False indicates that the Renderer Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsRendererSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the Renderer to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetRenderer()
        {
        }
        /// <summary>
        /// Indicates whether the TabStop Property has been set. 
        /// </summary>
        /// <returns>True indicates that the TabStop Property has been set. False indicates that the TabStop Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsTabStopSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the TabStop to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetTabStop()
        {
        }
        
        /// <summary>
        /// Indicates whether the VisualStyle Property has been set. 
        /// </summary>
        /// <returns>True indicates that the VisualStyle Property has been set. False indicates that the VisualStyle Property has not been set.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsVisualStyleSet()
        {
            return false;
        }

        /// <summary>
        /// Resets the VisualStyle to its default value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ResetVisualStyles()
        {
        }

        /// <summary>
        /// The explicit interface implementation routes to the typed Clone, so both calls produce
        /// the same copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

		/// <summary>
		/// Copies this instance of <see cref="FarPoint.Win.Spread.AppearanceStyleInfo"></see> for a new one.
		/// </summary>
		/// <returns>An exact copy of this instance.</returns>
        public virtual AppearanceStyleInfo Clone()
        {
            // Builds the copy from the set properties only; unset properties stay unset in the
            // clone.
            return new AppearanceStyleInfo(this);
        }

        /// <summary>
        /// Indicates whether the specified object is a <see cref="AppearanceStyleInfo"/> object and is equivalent to this instance.
        /// </summary>
        /// <param name="o">The object being tested for equality.</param>
        /// <returns>True indicates that the specified object is a <see cref="AppearanceStyleInfo"/> object and is equivalent to this instance. False indicates that the specified object is not a <see cref="AppearanceStyleInfo"/> object and is equivalent to this instance.</returns>
        public override bool Equals(object o)
        {
            // Any object that is not an AppearanceStyleInfo becomes null and compares unequal.
            return HasSameSettings(o as AppearanceStyleInfo);
        }

        /// <summary>
        /// Returns a unique hash code for this instance type.
        /// </summary>
        /// <returns>An integer hash code for this instance.</returns>        
        public override int GetHashCode()
        {
            // Uses the base hash, not the settings that Equals compares.
            return base.GetHashCode();
        }

        /// <summary>
        /// Equal only when both objects have the same runtime type, the same set-property mask, and
        /// equal values for every set bit. Unset properties are ignored even if their values
        /// differ.
        /// </summary>
        internal virtual bool HasSameSettings(AppearanceStyleInfo style)
        {
            // The same instance is always equal to itself, with no per-field checks.
            if (this == style) return true;
            if (style == null) return false;
            // A derived type never equals the base type, even with identical settings.
            if (this.GetType() != style.GetType()) return false;

            // The mask must match first. For example, a style with BackColor set (mask 1) never
            // equals one with BackColor and Font set (mask 17), even if the colours match.
            if (_propSetInt != style._propSetInt ||
                ((_propSetInt & CursorLevelBit) != 0 && this.BackColor != style.BackColor) ||
                ((_propSetInt & 2) != 0 && this.ForeColor != style.ForeColor) ||
                ((_propSetInt & 4) != 0 && this.HorizontalAlignment != style.HorizontalAlignment) ||
                ((_propSetInt & 8) != 0 && this.VerticalAlignment != style.VerticalAlignment) ||
                ((_propSetInt & 32) != 0 && (this.Border != style.Border)) ||
                ((_propSetInt & 65536) != 0 && this.TextIndent != style.TextIndent) ||
                ((_propSetInt & 16) != 0 && this.Font != style.Font))
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Gets the actual style of the cell.
		/// </summary>
		/// <param name="context">The <see cref="FarPoint.Win.Spread.DynamicStyleInfoContext"></see> object.</param>
		/// <returns>The actual <see cref="FarPoint.Win.Spread.AppearanceStyleInfo"></see> object applying to the cell.</returns>
        public virtual AppearanceStyleInfo GetActualStyle(DynamicStyleInfoContext context)
        {
            // Returns the same instance for every context; nothing here varies by cell.
            return this;
        }

        /// <summary>
        /// This member overrides Object.ToString.
        /// </summary>
        public override string ToString()
        {
            // Fixed text that does not list any settings.
            return "AppearanceStyleInfo {}";
        }       
        
    }
}
