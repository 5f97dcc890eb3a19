/*
 * Holds a cell appearance style. Back and fore colors, font, text indent and both alignments stay
 * editable, while most other inherited StyleInfo members are hidden from designers and report
 * themselves as unset. Binary serialization writes a version stamp next to the base data, and the
 * deserializing constructor reads it back; XML serialization passes straight through to the base.
 * Equality first requires the exact runtime type and an identical base property-set mask, then
 * compares only the properties whose mask bits are set, and AreEquals adds null handling on top.
 * Clone copies through the StyleInfo copy constructor, and GetActualStyle returns the instance
 * itself whatever context it is given.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Security.Permissions;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Serializable together with ISerializable means binary formatters call GetObjectData to save
    /// and the (SerializationInfo, StreamingContext) constructor to restore, so both must use the
    /// same key names.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(AppearanceStyleInfoConverter))]
    public class AppearanceStyleInfo : StyleInfo, ICloneable, ISerializable, ISerializeSupport, IStyleResolver
    {
        /// <summary>
        /// Shared default instance created once per type load; every caller gets the same object,
        /// so changing it through its setters would change it for all of them.
        /// </summary>
        internal static readonly AppearanceStyleInfo Empty = new AppearanceStyleInfo();
        /// <summary>
        /// Version stamp that GetObjectData stores under the CellStyle_saveVersion key and the
        /// deserializing constructor reads back.
        /// </summary>
        const int m_saveVersion = 1;

        public AppearanceStyleInfo() { }

        /// <summary>
        /// Copy constructor used by Clone; the copying itself is done by the StyleInfo base
        /// constructor, so that constructor decides what gets duplicated and how deeply.
        /// </summary>
        internal AppearanceStyleInfo(StyleInfo styleInfo) : base(styleInfo) { }

        /// <summary>
        /// The base restores its own fields first, then the version stamp is read; GetInt32 throws
        /// a SerializationException if the key is absent, so only data carrying the stamp written
        /// by GetObjectData loads through this path.
        /// </summary>
        public AppearanceStyleInfo(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int saveVersion = info.GetInt32("CellStyle_saveVersion");
        }
        /// <summary>
        /// Writes the version key before handing the same SerializationInfo to the base, so one
        /// info object carries both this type's stamp and the base's fields.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CellStyle_saveVersion", m_saveVersion);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// XML output comes entirely from the base; this override adds no elements of its own and
        /// returns the base's success flag unchanged.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            return base.Serialize(w);
        }

        /// <summary>
        /// Read-side counterpart of Serialize: it delegates to the base and returns its result, so
        /// any XML the base accepts is accepted here.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            return base.Deserialize(r);
        }


        /// <summary>
        /// Unlike Empty, each access builds a new default instance, so callers may modify the
        /// result without affecting anyone else.
        /// </summary>
        internal static AppearanceStyleInfo NewInstance
        {
            get
            {
                AppearanceStyleInfo appearanceStyleInfo = new AppearanceStyleInfo();
                return appearanceStyleInfo;
            }
        }

        /// <summary>
        /// Null-aware equality: if either argument is null, the result is true only when both are
        /// null. Otherwise the comparison goes to IsEqualTo on the first argument, so its
        /// exact-type and mask rules apply.
        /// </summary>
        internal static bool AreEquals(AppearanceStyleInfo style1, AppearanceStyleInfo style2)
        {
            if (style1 == null || style2 == null)
            {
                return style1 == style2;
            }
            return style1.IsEqualTo(style2);
        }

        /// <summary>
        /// Element-by-element comparison. The same reference, including two nulls, counts as equal,
        /// and exactly one null does not. Arrays of different length fail before any element is
        /// read, so {1, 2} against {1, 2, 3} returns false at once.
        /// </summary>
        private static bool ArrayEquals(Array arr1, Array arr2)
        {
            if (arr1 == arr2)
                return true;
            if (arr1 == null || arr2 == null)
                return false;
            if (arr1.Length != arr2.Length)
                return false;
            for (int i = 0; i < arr1.Length; i++)
            {
                // GetValue boxes each element, so object.Equals is what makes equal numbers match;
                // two boxed 2s are different objects but compare equal here.
                if (!object.Equals(arr1.GetValue(i), arr2.GetValue(i)))
                    return false;
            }
            return true;
        }

        #region Overrides

        /// <summary>
        /// Overridden only to attach designer metadata. Reads and writes go straight to StyleInfo,
        /// so storage and any set-tracking stay in the base.
        /// </summary>
        [Description("StyleInfo.BackColor")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Same pass-through as BackColor; the override only carries the description attribute.
        /// </summary>
        [Description("StyleInfo.ForeColor")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// DefaultValue(null) tells designers that a null font is the default, so a property grid
        /// shows a null font as unchanged and designer code does not write it out.
        /// </summary>
        [DefaultValue(null)]
        [Description("StyleInfo.Font")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// DefaultValue(0) marks an indent of zero as the designer default; the value itself is
        /// kept by the base.
        /// </summary>
        [FpDescription("StyleInfo.TextIndent")]
        [DefaultValue(0)]
        public override int TextIndent
        {
            get
            {
                return base.TextIndent;
            }
            set
            {
                base.TextIndent = value;
            }
        }

        /// <summary>
        /// The trio of Hidden, Browsable(false) and EditorBrowsable(Never) keeps a member out of
        /// the property grid, out of designer-generated code and out of IntelliSense. Only the
        /// getter is overridden, and it returns the base value; the same pattern repeats for each
        /// hidden member below.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override IBorder Border
        {
            get { return base.Border; }
        }

        /// <summary>
        /// General is the designer default, so any other horizontal alignment shows as changed in
        /// the property grid and gets written to designer code.
        /// </summary>
        [DefaultValue(CellHorizontalAlignment.General)]
        [FpDescription("StyleInfo.HorizontalAlignment")]
        public override CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                return base.HorizontalAlignment;
            }
            set
            {
                base.HorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Same default rule as HorizontalAlignment: only a value other than General counts as
        /// changed for designers.
        /// </summary>
        [DefaultValue(CellVerticalAlignment.General)]
        [FpDescription("StyleInfo.VerticalAlignment")]
        public override CellVerticalAlignment VerticalAlignment
        {
            get
            {
                return base.VerticalAlignment;
            }
            set
            {
                base.VerticalAlignment = value;
            }
        }

        /// <summary>
        /// Hidden even though Font above stays browsable, so a property grid shows the font but not
        /// this separate style value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override FontStyle FontStyle
        {
            get { return base.FontStyle; }
        }

        /// <summary>
        /// Hidden from designers, but its value still comes from the base getter, so code can read
        /// it even though the property grid never shows it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override string Parent
        {
            get { return base.Parent; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override NoteStyle NoteStyle
        {
            get { return base.NoteStyle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Color NoteIndicatorColor
        {
            get { return base.NoteIndicatorColor; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Size NoteIndicatorSize
        {
            get { return base.NoteIndicatorSize; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override NoteIndicatorPosition NoteIndicatorPosition
        {
            get { return base.NoteIndicatorPosition; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override VisualStyles VisualStyles
        {
            get { return base.VisualStyles; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override ImeMode ImeMode
        {
            get { return base.ImeMode; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override InputScopeNameValue InputScope
        {
            get { return base.InputScope; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override ImeSentenceMode ImeSentenceMode
        {
            get { return base.ImeSentenceMode; }
        }

        /// <summary>
        /// Cell type, editor, renderer and formatter are all hidden from designers, and their
        /// IsXSet overrides further down report none of them as set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override ICellType CellType
        {
            get { return base.CellType; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override IEditor Editor
        {
            get { return base.Editor; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override IRenderer Renderer
        {
            get { return base.Renderer; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override IFormatter Formatter
        {
            get { return base.Formatter; }
        }

        /// <summary>
        /// Focus and tab-stop behavior are hidden alongside the editing members; only the inherited
        /// values are returned.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool CanFocus
        {
            get { return base.CanFocus; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool TabStop
        {
            get { return base.TabStop; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override CellPadding CellPadding
        {
            get { return base.CellPadding; }
        }
        #region Locked
        /// <summary>
        /// Every member of the Locked region is hidden, and each IsLock*Set check below answers
        /// false while each reset does nothing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Locked
        {
            get { return base.Locked; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Font LockFont
        {
            get { return base.LockFont; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Color LockBackColor
        {
            get { return base.LockBackColor; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Color LockForeColor
        {
            get { return base.LockForeColor; }
        }
        /// <summary>
        /// Empty override: the reset changes nothing, whatever border the base may hold.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetBorder()
        {
        }
        /// <summary>
        /// Answers false without consulting the base, so any caller relying on this query sees the
        /// border as unset even if the base stored one.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsBorderSet()
        {
            return false;
        }

        /// <summary>
        /// Cell-type reset does nothing, and IsCellTypeSet below always answers false, so the pair
        /// is consistent whatever the base holds.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetCellType()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsCellTypeSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetEditor()
        {
        }
        /// <summary>
        /// Same rule as the cell type: the editor is reported unset regardless of base state.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsEditorSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetFormatter()
        {
        }
        /// <summary>
        /// Formatter query answers false, and the reset above has no effect.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsFormatterSet()
        {
            return false;
        }
        /// <summary>
        /// Cell padding is reported unset, matching the hidden CellPadding getter above.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsCellPaddingSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetCellPadding()
        {
        }
        /// <summary>
        /// CanFocus is reported unset; there is no matching reset override in this region.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsCanFocusSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsLockBackColorSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetLockBackColor()
        {
        }
        /// <summary>
        /// Locked is reported unset, and ResetLocked below does nothing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsLockedSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetLocked()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsLockFontSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetLockFont()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsLockForeColorSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetLockForeColor()
        {
        }
        #endregion Locked
        /// <summary>
        /// The IME-mode, IME-sentence-mode and input-scope pairs follow the same rule: the query
        /// answers false and the reset does nothing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsImeModeSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetImeMode()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsImeSentenceModeSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetImeSentenceMode()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsInputScopeSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetInputScope()
        {
        }
        /// <summary>
        /// Note indicator color, position and size, note style and parent all report unset here and
        /// ignore resets.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsNoteIndicatorColorSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetNoteIndicatorColor()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsNoteIndicatorPositionSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetNoteIndicatorPosition()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsNoteIndicatorSizeSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetNoteIndicatorSize()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsNoteStyleSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetNoteStyle()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsParentSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetParent()
        {
        }
        /// <summary>
        /// Renderer is reported unset, and ResetRenderer has no effect.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsRendererSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetRenderer()
        {
        }
        /// <summary>
        /// Tab stop follows the same unset/no-op pattern as CanFocus.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsTabStopSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetTabStop()
        {
        }
        /// <summary>
        /// Last pair of the pattern: visual styles are reported unset, and the reset below is
        /// empty.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsVisualStyleSet()
        {
            return false;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ResetVisualStyles()
        {
        }
        #endregion

        /// <summary>
        /// Explicit ICloneable implementation that forwards to the virtual typed Clone, so a
        /// subclass that overrides Clone is also what callers get through the interface.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Always constructs a plain AppearanceStyleInfo. Called on a subclass that does not
        /// override it, the copy has a different runtime type from its source, so IsEqualTo's type
        /// check makes the two unequal.
        /// </summary>
        public virtual AppearanceStyleInfo Clone()
        {
            AppearanceStyleInfo appearanceStyleInfo = new AppearanceStyleInfo(this);
            return appearanceStyleInfo;
        }

        /// <summary>
        /// The as-cast turns null, and any object that is not an AppearanceStyleInfo, into null,
        /// which IsEqualTo rejects with false.
        /// </summary>
        public override bool Equals(object o)
        {
            return this.IsEqualTo(o as AppearanceStyleInfo);
        }

        /// <summary>
        /// The hash is taken from the base alone; none of the properties compared in IsEqualTo are
        /// mixed in here.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks run in a fixed order: a match under == returns true at once, a null argument
        /// returns false, and then the exact runtime types must match, so a subclass instance never
        /// equals a plain instance even with identical settings.
        /// </summary>
        internal virtual bool IsEqualTo(AppearanceStyleInfo styleInfo)
        {
            if (this == styleInfo)
            {
                return true;
            }
            if (styleInfo == null)
            {
                return false;
            }
            if (base.GetType() != styleInfo.GetType())
            {
                return false;
            }

            // _propSetInt must match exactly, and then each set bit guards one property
            // comparison, so unset properties are never compared. With both masks equal to 3, only
            // BackColor and ForeColor are compared, and differing fonts still give true. With
            // masks 3 and 1, the result is false before any property is read. Border is an
            // interface type, so the != there compares references, not border contents.
            if (_propSetInt != styleInfo._propSetInt ||
                (((_propSetInt & 1) != 0) && BackColor != styleInfo.BackColor) ||
                (((_propSetInt & 2) != 0) && ForeColor != styleInfo.ForeColor) ||
                (((_propSetInt & 4) != 0) && HorizontalAlignment != styleInfo.HorizontalAlignment) ||
                (((_propSetInt & 8) != 0) && VerticalAlignment != styleInfo.VerticalAlignment) ||
                (((_propSetInt & 32) != 0) && Border != styleInfo.Border) ||
                (((_propSetInt & 65536) != 0) && TextIndent != styleInfo.TextIndent) ||
                (((_propSetInt & 16) != 0) && Font != styleInfo.Font))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ignores the context and returns this same instance, so the result is never a resolved
        /// copy, and changing it changes this style.
        /// </summary>
        public virtual AppearanceStyleInfo GetActualStyle(DynamicStyleInfoContext context)
        {
            return this;
        }
        /// <summary>
        /// Fixed text that lists no property values, so two differently styled instances print the
        /// same.
        /// </summary>
        public override string ToString()
        {
            return "AppearanceStyleInfo {}";
        }
    }
}
