/*
 * Holds one level of style settings and records which of them are set, so that levels can be
 * layered: Merge fills only the gaps of this style, Compose overrides them, and CopyFrom is Reset
 * followed by Compose. The flagged settings record their state in propSet through their property
 * setters. The object-valued settings count as set when they are non-null and non-empty.
 * IsPropertySet answers for both kinds, and Merge, GetAppearance and the persistence methods all
 * ask it. The settings persist in two ways: binary serialization through a name/value Hashtable,
 * and XML through Serialize and Deserialize. Both write only the settings that are set, and both
 * read them back through the setters, so the flags come back set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;
using IFormatter = FarPoint.Web.Spread.Renderer.IFormatter;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The style settings of a sheet, row, column or cell. Each setting is either set or not;
	/// an unset setting takes its value from the parent named style (Parent) or from the level
	/// below when styles are composed. Colors, alignment, locked and tab stop keep a flag; the
	/// font, border, margin and background count as set as soon as they hold anything, so they
	/// can be changed in place (style.Font.Bold = true, style.Border.BorderSize = 1).
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class StyleInfo : ICloneable, ISerializable, ISerializeSupport
	{
		private string parent;
		private Color backColor = Color.Empty;
		private Color foreColor = Color.Empty;
		private HorizontalAlign horizontalAlign = HorizontalAlign.NotSet;
		private VerticalAlign verticalAlign = VerticalAlign.NotSet;
		private bool locked;
		/// <summary>
		/// Defaults to true, and Reset restores true, so an unset style behaves as a tab stop.
		/// </summary>
		private bool tabStop = true;
		private Border border;
		private Inset margin;
		private Background background;
		private IEditor editor;
		private IRenderer renderer;
		private IFormatter formatter;
		/// <summary>
		/// The font lives inside a Style object, which is not binary-serialized. The binary path
		/// therefore carries the font as XML (FontXml) and rebuilds it through ReadFontXml.
		/// </summary>
		[NonSerialized]
		private Style fontOwner;
		/// <summary>
		/// Flags of the settings that have no "empty" value of their own, indexed as
		/// SheetStyleProperty converts to int.
		/// </summary>
		private BitArray propSet = new BitArray(16);

		public StyleInfo()
		{
		}

		public StyleInfo(string parentName) : this()
		{
			this.Parent = parentName;
		}

		public StyleInfo(StyleInfo info) : this()
		{
			CopyFrom(info);
		}

		/// <summary>
		/// The settings come as parallel arrays of names and values: a Hashtable is filled only after
		/// the constructors of a deserialized graph have run.
		/// </summary>
		protected StyleInfo(SerializationInfo info, StreamingContext context) : this()
		{
			// names[i] and values[i] belong together. GetObjectData writes both arrays from the
			// same enumeration, so their lengths match.
			string[] names = (string[])info.GetValue("k", typeof(string[]));
			object[] values = (object[])info.GetValue("v", typeof(object[]));
			Hashtable state = new Hashtable();
			for (int i = 0; i < names.Length; i++)
				state[names[i]] = values[i];
			SetObjectData(state);
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Flattens the Hashtable into two arrays under the keys "k" and "v", in the
			// Hashtable's own enumeration order. The constructor above rebuilds it from those
			// arrays.
			Hashtable state = GetObjectData();
			string[] names = new string[state.Count];
			object[] values = new object[state.Count];
			int i = 0;
			foreach (DictionaryEntry entry in state)
			{
				names[i] = (string)entry.Key;
				values[i++] = entry.Value;
			}
			info.AddValue("k", names);
			info.AddValue("v", values);
		}

		/// <summary>
		/// The settings that are set, by name; the font is kept as its XML form.
		/// </summary>
		internal Hashtable GetObjectData()
		{
			// Only set settings get an entry, so a missing key on reading means "not set" rather
			// than a default value.
			Hashtable state = new Hashtable();
			if (IsPropertySet(SheetStyleProperty.Parent)) state["Parent"] = parent;
			if (IsPropertySet(SheetStyleProperty.BackColor)) state["BackColor"] = backColor;
			if (IsPropertySet(SheetStyleProperty.ForeColor)) state["ForeColor"] = foreColor;
			if (IsPropertySet(SheetStyleProperty.HorizontalAlign)) state["HorizontalAlign"] = horizontalAlign;
			if (IsPropertySet(SheetStyleProperty.VerticalAlign)) state["VerticalAlign"] = verticalAlign;
			if (IsPropertySet(SheetStyleProperty.Locked)) state["Locked"] = locked;
			if (IsPropertySet(SheetStyleProperty.TabStop)) state["TabStop"] = tabStop;
			if (IsPropertySet(SheetStyleProperty.Border)) state["Border"] = border;
			// The margin goes as four ints in the order Left, Top, Right, Bottom. SetObjectData
			// passes them to the Inset constructor in that same order.
			if (IsPropertySet(SheetStyleProperty.Margin)) state["Margin"] = new int[] { margin.Left, margin.Top, margin.Right, margin.Bottom };
			if (IsPropertySet(SheetStyleProperty.Background)) state["Background"] = background;
			if (IsPropertySet(SheetStyleProperty.Font)) state["Font"] = FontXml();
			// Editor, renderer and formatter have no flag; they count as set whenever they are
			// non-null. The objects are stored as they are, so they must be serializable
			// themselves.
			if (editor != null) state["Editor"] = editor;
			if (renderer != null) state["Renderer"] = renderer;
			if (formatter != null) state["Formatter"] = formatter;
			return state;
		}

		internal void SetObjectData(Hashtable state)
		{
			if (state == null)
				return;
			// Every key is applied through its property setter, so the matching flag is set and
			// OnChanged runs once per entry. A null Hashtable leaves the style untouched.
			if (state.ContainsKey("Parent")) Parent = (string)state["Parent"];
			if (state.ContainsKey("BackColor")) BackColor = (Color)state["BackColor"];
			if (state.ContainsKey("ForeColor")) ForeColor = (Color)state["ForeColor"];
			if (state.ContainsKey("HorizontalAlign")) HorizontalAlign = (HorizontalAlign)state["HorizontalAlign"];
			if (state.ContainsKey("VerticalAlign")) VerticalAlign = (VerticalAlign)state["VerticalAlign"];
			if (state.ContainsKey("Locked")) Locked = (bool)state["Locked"];
			if (state.ContainsKey("TabStop")) TabStop = (bool)state["TabStop"];
			if (state.ContainsKey("Border")) Border = (Border)state["Border"];
			if (state.ContainsKey("Margin"))
			{
				int[] m = (int[])state["Margin"];
				Margin = new Inset(m[0], m[1], m[2], m[3]);
			}
			if (state.ContainsKey("Background")) Background = (Background)state["Background"];
			if (state.ContainsKey("Font")) ReadFontXml((string)state["Font"]);
			if (state.ContainsKey("Editor")) Editor = (IEditor)state["Editor"];
			if (state.ContainsKey("Renderer")) Renderer = (IRenderer)state["Renderer"];
			if (state.ContainsKey("Formatter")) Formatter = (IFormatter)state["Formatter"];
		}

		private string FontXml()
		{
			System.IO.StringWriter sw = new System.IO.StringWriter(CultureInfo.InvariantCulture);
			// The XmlTextWriter buffers its output, so Flush must come before the StringWriter
			// text is taken.
			XmlTextWriter w = new XmlTextWriter(sw);
			Serializer.SerializeFont(Font, "Font", w);
			w.Flush();
			return sw.ToString();
		}

		private void ReadFontXml(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlNodeReader r = new XmlNodeReader(doc.DocumentElement);
			// A fresh XmlNodeReader sits before its first node. This Read moves it onto the root
			// "Font" element that DeserializeFont expects.
			r.Read();
			Serializer.DeserializeFont(Font, r);
		}

		/// <summary>
		/// Called after every change of a setting; a named style raises its Changed event.
		/// </summary>
		protected virtual void OnChanged()
		{
			// The call is static, so a change to any StyleInfo reaches the same
			// NamedStyleCollection member. Overrides that add their own handling should still call
			// this base method.
			NamedStyleCollection.IncreaseStyleInfoVersion();
		}

		private void SetFlag(SheetStyleProperty prop, bool value)
		{
			propSet[(int)prop] = value;
		}

		#region Properties

		[DefaultValue(null), TypeConverter(typeof(ParentStyleNameConverter))]
		public virtual string Parent
		{
			get { return parent; }
			set
			{
				parent = value;
				// Assigning null clears the Parent flag instead of setting it, so Parent = null
				// counts as unset.
				SetFlag(SheetStyleProperty.Parent, value != null);
				OnChanged();
			}
		}

		public virtual Color BackColor
		{
			get { return backColor; }
			set
			{
				backColor = value;
				// The flag is set whatever the value is. BackColor = Color.Empty still counts as
				// set, and it overrides a parent's color when composed.
				SetFlag(SheetStyleProperty.BackColor, true);
				OnChanged();
			}
		}

		public virtual Color ForeColor
		{
			get { return foreColor; }
			set
			{
				foreColor = value;
				SetFlag(SheetStyleProperty.ForeColor, true);
				OnChanged();
			}
		}

		public virtual HorizontalAlign HorizontalAlign
		{
			get { return horizontalAlign; }
			set
			{
				horizontalAlign = value;
				SetFlag(SheetStyleProperty.HorizontalAlign, true);
				OnChanged();
			}
		}

		public virtual VerticalAlign VerticalAlign
		{
			get { return verticalAlign; }
			set
			{
				verticalAlign = value;
				SetFlag(SheetStyleProperty.VerticalAlign, true);
				OnChanged();
			}
		}

		public virtual bool Locked
		{
			get { return locked; }
			set
			{
				locked = value;
				SetFlag(SheetStyleProperty.Locked, true);
				OnChanged();
			}
		}

		public virtual bool TabStop
		{
			get { return tabStop; }
			set
			{
				tabStop = value;
				SetFlag(SheetStyleProperty.TabStop, true);
				OnChanged();
			}
		}

		/// <summary>
		/// The font; made on first use, and set as soon as any part of it is. Assigning a font
		/// copies its settings.
		/// </summary>
		public virtual FontInfo Font
		{
			get
			{
				// Reading Font creates the font holder, but an untouched font still counts as
				// unset, because IsFontSet looks at its contents.
				if (fontOwner == null)
					fontOwner = new Style();
				return fontOwner.Font;
			}
			set
			{
				// The old font is dropped first. Assigning null therefore leaves a new, empty
				// font; assigning a font copies its values into a new holder rather than keeping
				// the given object.
				fontOwner = null;
				if (value != null)
				{
					Font.CopyFrom(value);
					Font.Size = value.Size;
				}
				OnChanged();
			}
		}

		public virtual Border Border
		{
			get
			{
				// The getter creates an empty Border so callers can change it in place. The border
				// only counts as set once it is not IsEmpty. Margin and Background below follow
				// the same pattern.
				if (border == null)
					border = new Border();
				return border;
			}
			set
			{
				border = value;
				OnChanged();
			}
		}

		public virtual Inset Margin
		{
			get
			{
				if (margin == null)
					margin = new Inset();
				return margin;
			}
			set
			{
				margin = value;
				OnChanged();
			}
		}

		public virtual Background Background
		{
			get
			{
				if (background == null)
					background = new Background();
				return background;
			}
			set
			{
				background = value;
				OnChanged();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IEditor Editor
		{
			get { return editor; }
			set
			{
				editor = value;
				OnChanged();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IRenderer Renderer
		{
			get { return renderer; }
			set
			{
				renderer = value;
				OnChanged();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IFormatter Formatter
		{
			get { return formatter; }
			set
			{
				formatter = value;
				OnChanged();
			}
		}

		/// <summary>
		/// A cell type fills the editor, renderer and formatter roles at once; it is reported
		/// only while one object fills all three.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ICellType CellType
		{
			get
			{
				// The three roles are compared by reference. For example, after CellType = x, the
				// getter returns x; after a later Editor = y, it returns null, and Serialize then
				// writes the roles one by one.
				if (editor is ICellType && (object)editor == (object)renderer && (object)renderer == (object)formatter)
					return (ICellType)editor;
				return null;
			}
			set
			{
				// An object that lacks one of the interfaces leaves that role null, and CellType
				// will then read back as null.
				editor = value as IEditor;
				renderer = value as IRenderer;
				formatter = value as IFormatter;
				OnChanged();
			}
		}

		/// <summary>
		/// True when no setting is set.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsEmpty
		{
			get
			{
				// Checks the flagged settings first, then the font and the object-valued settings,
				// which have no flag.
				for (int i = 0; i < propSet.Length; i++)
					if (propSet[i])
						return false;
				return !IsFontSet() && (border == null || border.IsEmpty) && (margin == null || margin.IsEmpty)
					&& (background == null || background.IsEmpty) && editor == null && renderer == null && formatter == null;
			}
		}

		#endregion

		#region Set, reset

		private bool IsFontSet()
		{
			if (fontOwner == null)
				return false;
			FontInfo f = fontOwner.Font;
			// A font counts as set when it has any names, a non-empty size, or any of the five
			// style switches on. Names alone, or Bold alone, is enough.
			return (f.Names != null && f.Names.Length > 0) || !f.Size.IsEmpty || f.Bold || f.Italic || f.Overline || f.Strikeout || f.Underline;
		}

		public virtual bool IsPropertySet(SheetStyleProperty prop)
		{
			// These settings are judged by their contents. Only the remaining ones use their
			// propSet bit.
			if (prop == SheetStyleProperty.Font)
				return IsFontSet();
			if (prop == SheetStyleProperty.Border)
				return border != null && !border.IsEmpty;
			if (prop == SheetStyleProperty.Margin)
				return margin != null && !margin.IsEmpty;
			if (prop == SheetStyleProperty.Background)
				return background != null && !background.IsEmpty;
			if (prop == SheetStyleProperty.Editor)
				return editor != null;
			if (prop == SheetStyleProperty.Renderer)
				return renderer != null;
			if (prop == SheetStyleProperty.Formatter)
				return formatter != null;
			int index = prop;
			return index >= 0 && propSet[index];
		}

		/// <summary>
		/// Clears every setting.
		/// </summary>
		public virtual void Reset()
		{
			parent = null;
			backColor = Color.Empty;
			foreColor = Color.Empty;
			horizontalAlign = HorizontalAlign.NotSet;
			verticalAlign = VerticalAlign.NotSet;
			locked = false;
			// Reset puts each field back to the same default as its initializer, including tabStop
			// = true.
			tabStop = true;
			border = null;
			margin = null;
			background = null;
			editor = null;
			renderer = null;
			formatter = null;
			fontOwner = null;
			propSet.SetAll(false);
			OnChanged();
		}

		/// <summary>
		/// Clears one setting.
		/// </summary>
		public virtual void Reset(SheetStyleProperty prop)
		{
			// Reset(prop) nulls the field for the object-valued settings and restores the default
			// value for the flagged ones.
			if (prop == SheetStyleProperty.Parent) parent = null;
			else if (prop == SheetStyleProperty.BackColor) backColor = Color.Empty;
			else if (prop == SheetStyleProperty.ForeColor) foreColor = Color.Empty;
			else if (prop == SheetStyleProperty.HorizontalAlign) horizontalAlign = HorizontalAlign.NotSet;
			else if (prop == SheetStyleProperty.VerticalAlign) verticalAlign = VerticalAlign.NotSet;
			else if (prop == SheetStyleProperty.Locked) locked = false;
			else if (prop == SheetStyleProperty.TabStop) tabStop = true;
			else if (prop == SheetStyleProperty.Border) border = null;
			else if (prop == SheetStyleProperty.Margin) margin = null;
			else if (prop == SheetStyleProperty.Background) background = null;
			else if (prop == SheetStyleProperty.Editor) editor = null;
			else if (prop == SheetStyleProperty.Renderer) renderer = null;
			else if (prop == SheetStyleProperty.Formatter) formatter = null;
			else if (prop == SheetStyleProperty.Font) fontOwner = null;
			// The bit is cleared for every prop. For the content-judged settings, nulling the
			// field above is what actually makes them unset.
			int index = prop;
			if (index >= 0)
				propSet[index] = false;
			OnChanged();
		}

		public void ResetBackColor() { Reset(SheetStyleProperty.BackColor); }
		public void ResetForeColor() { Reset(SheetStyleProperty.ForeColor); }
		public void ResetFont() { Reset(SheetStyleProperty.Font); }
		public void ResetBorder() { Reset(SheetStyleProperty.Border); }
		public void ResetBackground() { Reset(SheetStyleProperty.Background); }
		public void ResetHorizontalAlignment() { Reset(SheetStyleProperty.HorizontalAlign); }
		public void ResetVerticalAlignment() { Reset(SheetStyleProperty.VerticalAlign); }
		public void ResetLocked() { Reset(SheetStyleProperty.Locked); }
		public void ResetTabStop() { Reset(SheetStyleProperty.TabStop); }

		/// <summary>
		/// Clears the three roles at once, which covers a cell type stored in all of them.
		/// </summary>
		public void ResetCellType()
		{
			editor = null;
			renderer = null;
			formatter = null;
			OnChanged();
		}

		#endregion

		#region Copy, compose, merge

		/// <summary>
		/// Makes this style an exact copy of o (a StyleInfo); anything else leaves it as it is.
		/// </summary>
		public virtual void CopyFrom(object o)
		{
			StyleInfo s = o as StyleInfo;
			// The s == this check matters: without it, Reset would clear the source before Compose
			// reads from it, and the style would end up empty.
			if (s == null || s == this)
				return;
			Reset();
			Compose(s);
		}

		/// <summary>
		/// Every setting that is set in source replaces this style's value.
		/// </summary>
		public virtual void Compose(StyleInfo source)
		{
			Merge(source, true);
		}

		/// <summary>
		/// Takes from source only the settings this style does not have.
		/// </summary>
		public virtual void Merge(StyleInfo source)
		{
			Merge(source, false);
		}

		/// <summary>
		/// Takes the settings that are set in source: all of them when force is true, otherwise
		/// only those this style does not have yet.
		/// </summary>
		public virtual void Merge(StyleInfo source, bool force)
		{
			if (source == null)
				return;
			// Each setting is taken only if it is set in source, and, unless force is true, only
			// if this style does not have it yet. For example, with force false, a source
			// BackColor of Red does not replace this style's Blue.
			if (source.IsPropertySet(SheetStyleProperty.Parent) && (force || !IsPropertySet(SheetStyleProperty.Parent)))
				Parent = source.Parent;
			if (source.IsPropertySet(SheetStyleProperty.BackColor) && (force || !IsPropertySet(SheetStyleProperty.BackColor)))
				BackColor = source.BackColor;
			if (source.IsPropertySet(SheetStyleProperty.ForeColor) && (force || !IsPropertySet(SheetStyleProperty.ForeColor)))
				ForeColor = source.ForeColor;
			if (source.IsPropertySet(SheetStyleProperty.HorizontalAlign) && (force || !IsPropertySet(SheetStyleProperty.HorizontalAlign)))
				HorizontalAlign = source.HorizontalAlign;
			if (source.IsPropertySet(SheetStyleProperty.VerticalAlign) && (force || !IsPropertySet(SheetStyleProperty.VerticalAlign)))
				VerticalAlign = source.VerticalAlign;
			if (source.IsPropertySet(SheetStyleProperty.Locked) && (force || !IsPropertySet(SheetStyleProperty.Locked)))
				Locked = source.Locked;
			if (source.IsPropertySet(SheetStyleProperty.TabStop) && (force || !IsPropertySet(SheetStyleProperty.TabStop)))
				TabStop = source.TabStop;
			// The font values are copied into this style's own font object, so the two styles
			// never share one font.
			if (source.IsPropertySet(SheetStyleProperty.Font) && (force || !IsPropertySet(SheetStyleProperty.Font)))
			{
				Font.CopyFrom(source.Font);
				Font.Size = source.Font.Size;
			}
			// Unlike the other settings, a border that both styles have is combined with
			// Border.Merge rather than skipped. A forced or missing border is replaced by a clone.
			if (source.IsPropertySet(SheetStyleProperty.Border))
			{
				if (force || !IsPropertySet(SheetStyleProperty.Border))
					Border = (Border)source.Border.Clone();
				else
					Border.Merge(source.Border);
			}
			if (source.IsPropertySet(SheetStyleProperty.Margin) && (force || !IsPropertySet(SheetStyleProperty.Margin)))
				Margin = new Inset(source.Margin.Left, source.Margin.Top, source.Margin.Right, source.Margin.Bottom);
			if (source.IsPropertySet(SheetStyleProperty.Background) && (force || !IsPropertySet(SheetStyleProperty.Background)))
				Background = new Background(source.Background);
			// The three roles are assigned by reference, so both styles then share the same
			// editor, renderer and formatter objects.
			if (source.editor != null && (force || editor == null))
				editor = source.editor;
			if (source.renderer != null && (force || renderer == null))
				renderer = source.renderer;
			if (source.formatter != null && (force || formatter == null))
				formatter = source.formatter;
			// OnChanged runs here even when nothing was taken. Each property setter above has
			// already raised it for its own setting.
			OnChanged();
		}

		/// <summary>
		/// Copies the appearance settings (colors, alignment, font) that are set into an
		/// Appearance used to render a cell; the margin and background go with it.
		/// </summary>
		public virtual void GetAppearance(Appearance appearance)
		{
			if (appearance == null)
				return;
			if (IsPropertySet(SheetStyleProperty.BackColor))
				appearance.BackColor = backColor;
			if (IsPropertySet(SheetStyleProperty.ForeColor))
				appearance.ForeColor = foreColor;
			if (IsPropertySet(SheetStyleProperty.HorizontalAlign))
				appearance.HorizontalAlign = horizontalAlign;
			if (IsPropertySet(SheetStyleProperty.VerticalAlign))
				appearance.VerticalAlign = verticalAlign;
			if (IsPropertySet(SheetStyleProperty.Font))
				appearance.Font.CopyFrom(Font);
			// Margin and background are handed over as references, not copies, so changes made
			// through the Appearance reach this style's objects.
			if (IsPropertySet(SheetStyleProperty.Margin))
				appearance.Margin = margin;
			if (IsPropertySet(SheetStyleProperty.Background))
				appearance.Background = background;
		}

		public virtual object Clone()
		{
			// MemberwiseClone would share propSet, fontOwner and the object-valued settings. The
			// lines that follow give the clone its own copies of each, except the three roles,
			// which stay shared.
			StyleInfo s = (StyleInfo)MemberwiseClone();
			s.propSet = new BitArray(propSet);
			// The font holder is dropped so the clone builds its own on first access. Font values
			// are copied only when they are set, keeping an unset font unset.
			s.fontOwner = null;
			if (IsFontSet())
			{
				s.Font.CopyFrom(Font);
				s.Font.Size = Font.Size;
			}
			if (border != null)
				s.border = (Border)border.Clone();
			if (margin != null)
				s.margin = new Inset(margin.Left, margin.Top, margin.Right, margin.Bottom);
			if (background != null)
				s.background = new Background(background);
			return s;
		}

		#endregion

		#region XML

		/// <summary>
		/// Writes one element for each setting that is set.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			if (IsPropertySet(SheetStyleProperty.Parent)) Serializer.SerializeString(parent, "Parent", w);
			if (IsPropertySet(SheetStyleProperty.BackColor)) Serializer.SerializeColor(backColor, "BackColor", w);
			if (IsPropertySet(SheetStyleProperty.ForeColor)) Serializer.SerializeColor(foreColor, "ForeColor", w);
			if (IsPropertySet(SheetStyleProperty.HorizontalAlign)) Serializer.SerializeEnum(horizontalAlign, "HorizontalAlign", w);
			if (IsPropertySet(SheetStyleProperty.VerticalAlign)) Serializer.SerializeEnum(verticalAlign, "VerticalAlign", w);
			if (IsPropertySet(SheetStyleProperty.Locked)) w.WriteElementString("Locked", locked.ToString());
			if (IsPropertySet(SheetStyleProperty.TabStop)) w.WriteElementString("TabStop", tabStop.ToString());
			if (IsPropertySet(SheetStyleProperty.Font)) Serializer.SerializeFont(Font, "Font", w);
			if (IsPropertySet(SheetStyleProperty.Border)) Serializer.SerializeObject(border, "Border", w);
			if (IsPropertySet(SheetStyleProperty.Margin)) Serializer.SerializeObject(margin, "Margin", w);
			if (IsPropertySet(SheetStyleProperty.Background)) Serializer.SerializeObject(background, "Background", w);
			// When one object fills all three roles, it is written once as "CellType". Otherwise
			// each role is written on its own. Objects that CanSerializeObject rejects are skipped
			// without an error.
			ICellType cellType = CellType;
			if (cellType != null)
			{
				if (Serializer.CanSerializeObject(cellType))
					Serializer.SerializeObject(cellType, "CellType", w);
			}
			else
			{
				if (editor != null && Serializer.CanSerializeObject(editor)) Serializer.SerializeObject(editor, "Editor", w);
				if (renderer != null && Serializer.CanSerializeObject(renderer)) Serializer.SerializeObject(renderer, "Renderer", w);
				if (formatter != null && Serializer.CanSerializeObject(formatter)) Serializer.SerializeObject(formatter, "Formatter", w);
			}
			return true;
		}

		/// <summary>
		/// Reads the elements Serialize writes; the reader is on the style's own element.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			if (r.IsEmptyElement)
				return true;
			// An empty element has no end tag, so the early return above is needed. Otherwise the
			// loop stops at the end tag of the style's own element, found by matching its depth.
			int depth = r.Depth;
			bool read = true;
			// The Font, Border, Margin, Background and cell-type readers move the reader forward
			// themselves. read = false makes the loop examine the node they leave it on before
			// reading again, so the next sibling element is not skipped.
			while (!read || r.Read())
			{
				read = true;
				if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
					break;
				if (r.NodeType != XmlNodeType.Element)
					continue;
				switch (r.Name)
				{
					case "Parent": Parent = Serializer.DeserializeString(r); break;
					case "BackColor": BackColor = Serializer.DeserializeColorValue(Serializer.DeserializeString(r)); break;
					case "ForeColor": ForeColor = Serializer.DeserializeColorValue(Serializer.DeserializeString(r)); break;
					case "HorizontalAlign": HorizontalAlign = (HorizontalAlign)Serializer.DeserializeEnumValue(Serializer.DeserializeString(r), typeof(HorizontalAlign)); break;
					case "VerticalAlign": VerticalAlign = (VerticalAlign)Serializer.DeserializeEnumValue(Serializer.DeserializeString(r), typeof(VerticalAlign)); break;
					// Serialize writes bool.ToString(), which gives "True" or "False".
					// XmlConvert.ToBoolean accepts only lowercase forms, so the text is trimmed
					// and lowered first: "True" becomes "true".
					case "Locked": Locked = XmlConvert.ToBoolean(Serializer.DeserializeString(r).Trim().ToLowerInvariant()); break;
					case "TabStop": TabStop = XmlConvert.ToBoolean(Serializer.DeserializeString(r).Trim().ToLowerInvariant()); break;
					case "Font":
						Serializer.DeserializeFont(Font, r);
						read = false;
						break;
					case "Border":
						Border = (Border)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Border));
						read = false;
						break;
					case "Margin":
						Margin = (Inset)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Inset));
						read = false;
						break;
					case "Background":
						Background = (Background)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Background));
						read = false;
						break;
					case "CellType":
						CellType = (ICellType)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ICellType));
						read = false;
						break;
					case "Editor":
						Editor = (IEditor)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IEditor));
						read = false;
						break;
					case "Renderer":
						Renderer = (IRenderer)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IRenderer));
						read = false;
						break;
					case "Formatter":
						Formatter = (IFormatter)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IFormatter));
						read = false;
						break;
				}
			}
			return true;
		}

		#endregion
	}
}
