/*
 * Defines a masked-text cell type whose editor checks each typed character against a mask string
 * and a placeholder character. Every constructor, and Clone, builds a fresh MaskFormatter from the
 * mask string and mask char and hooks OnCustomMaskCharacter to its CustomMask event. That handler
 * checks input against ten custom character slots. Mask, mask char and those slots are saved
 * through binary serialization (versioned) and through XML. The XML reader only stores the custom
 * slots once the MaskChar element closes, so the writer must emit MaskChar last.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.SuperEdit;

namespace FarPoint.Win.Spread.CellType;

[Serializable]
[FpDescriptionAttribute("MaskCellType")]
public class MaskCellType : EditBaseCellType, ISerializable, IReuseEditorControl2, IReuseEditorControl
{
	/// <summary>
	/// Mask string given to the formatter; null by default, so a new cell type starts with no mask.
	/// </summary>
	private string maskFormatString;

	/// <summary>
	/// Ten slots, one for each custom mask position, read by OnCustomMaskCharacter using the index
	/// the formatter reports.
	/// </summary>
	private string[] customMaskCharacters;

	/// <summary>
	/// Placeholder shown for unfilled mask positions; GetEditorValue and IsValid treat text made
	/// only of this char as empty.
	/// </summary>
	private char maskCharacter = '_';

	private const int CURRENT_SERIALIZATION_VERSION = 2;

	public override object Clone()
	{
		// If the base returns this same instance, there is no separate copy to give its own
		// formatter, so it is returned as is.
		MaskCellType maskCellType = (MaskCellType)base.Clone();
		if (maskCellType == this)
		{
			return this;
		}
		if (BackgroundImage != null)
		{
			maskCellType.BackgroundImage = (Picture)BackgroundImage.Clone();
		}
		// Gives the copy a new formatter built from the mask string and mask char, so the copy
		// does not keep the formatter that base.Clone carried over.
		maskCellType.formatter = new MaskFormatter(MaskType.Mask, maskFormatString);
		((MaskFormatter)maskCellType.formatter).MaskChar = maskCellType.MaskChar;
		((MaskFormatter)maskCellType.formatter).CustomMask += OnCustomMaskCharacter;
		return maskCellType;
	}

	public MaskCellType()
	{
		formatter = new MaskFormatter(MaskType.Mask, maskFormatString);
		((MaskFormatter)formatter).MaskChar = maskCharacter;
		// All ten slots start as empty strings, which OnCustomMaskCharacter treats as accepting
		// any character.
		customMaskCharacters = new string[10];
		for (int i = 0; i < 10; i++)
		{
			customMaskCharacters[i] = string.Empty;
		}
		((MaskFormatter)formatter).CustomMask += OnCustomMaskCharacter;
		alignment = EnumeratedType.VAlignTopRightJustify;
	}

	public MaskCellType(MaskCellType T)
	{
		StringTrim = T.StringTrim;
		maximumEditorHeight = T.maximumEditorHeight;
		maximumEditorWidth = T.maximumEditorWidth;
		TextOrientation = T.TextOrientation;
		TextRotationAngle = T.TextRotationAngle;
		spinIcon = T.spinIcon;
		showCap = T.showCap;
		n = T.n;
		BackgroundImage = T.BackgroundImage;
		AcceptsArrowKeys = T.AcceptsArrowKeys;
		alignment = T.alignment;
		if (T.subEditor is ICloneable)
		{
			subEditor = (ISubEditor)((ICloneable)T.subEditor).Clone();
			subEditorAttached = false;
		}
		spinWrap = T.spinWrap;
		val = T.val;
		ReadOnly = T.ReadOnly;
		Static = T.Static;
		NullDisplay = T.NullDisplay;
		imeMode = T.imeMode;
		AutoCompleteMode = T.AutoCompleteMode;
		AutoCompleteSource = T.AutoCompleteSource;
		AutoCompleteCustomSource = T.AutoCompleteCustomSource;
		EnableSubEditor = T.EnableSubEditor;
		FocusPosition = T.FocusPosition;
		maskFormatString = T.maskFormatString;
		maskFormatString = T.maskFormatString;
		maskCharacter = T.maskCharacter;
		formatter = new MaskFormatter(MaskType.Mask, maskFormatString);
		((MaskFormatter)formatter).MaskChar = maskCharacter;
		alignment = EnumeratedType.VAlignTopRightJustify;
		// The copy shares T's slot array rather than copying it. The CustomMaskCharacters setter
		// writes into this array in place, so later assignments on either instance change the
		// slots of both.
		customMaskCharacters = T.customMaskCharacters;
		((MaskFormatter)formatter).CustomMask += OnCustomMaskCharacter;
	}

	protected MaskCellType(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
		int @int = info.GetInt32("MaskCellType_saveVersion");
		maskFormatString = info.GetString("maskFmtString");
		// Streams saved with version 0 pass the mask through ConvertMaskFmtChars; versions 1 and
		// up are used as stored.
		if (@int < 1)
		{
			maskFormatString = ConvertMaskFmtChars(maskFormatString);
		}
		maskCharacter = info.GetChar("mmaskChar");
		formatter = new MaskFormatter(MaskType.Mask, maskFormatString);
		((MaskFormatter)formatter).MaskChar = maskCharacter;
		alignment = EnumeratedType.VAlignTopRightJustify;
		// Only version 2 and later carry customMask; older streams start with ten empty slots.
		if (@int > 1)
		{
			customMaskCharacters = (string[])info.GetValue("customMask", typeof(string[]));
		}
		else
		{
			customMaskCharacters = new string[10];
			for (int i = 0; i < 10; i++)
			{
				customMaskCharacters[i] = string.Empty;
			}
		}
		((MaskFormatter)formatter).CustomMask += OnCustomMaskCharacter;
	}

	[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
	[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		// Writes version 2, which tells the reading constructor that the "customMask" entry is
		// present.
		info.AddValue("MaskCellType_saveVersion", 2);
		info.AddValue("maskFmtString", maskFormatString);
		info.AddValue("mmaskChar", maskCharacter);
		info.AddValue("customMask", customMaskCharacters);
	}

	public override object GetEditorValue()
	{
		object editorValue = base.GetEditorValue();
		if (editorValue != null)
		{
			// The trimmed text is only used to test for emptiness; any other value is returned
			// untrimmed. With mask char '_', "___" gives null, but "12_" is returned as "12_".
			string text = editorValue.ToString().Trim(maskCharacter.ToString().ToCharArray());
			if (text.Length == 0)
			{
				return null;
			}
		}
		return editorValue;
	}

	[DefaultValue(null)]
	[FpDescriptionAttribute("MaskCellType.Mask")]
	public string Mask
	{
		get
		{
			return maskFormatString;
		}
		set
		{
			maskFormatString = value;
			if (formatter == null)
			{
				formatter = new MaskFormatter(MaskType.Mask, maskFormatString);
			}
			else
			{
				((MaskFormatter)formatter).FormatString = ConvertMaskFmtChars(value);
			}
			if (editor != null)
			{
				editor.Formatter = formatter;
				// Re-applies the current value only when the editor is visible and holds a
				// non-null value that is not an empty string, so the shown text picks up the new
				// mask.
				if (editor.Value != null && editor.Visible && (!(editor.Value is string) || ((string)editor.Value).ToString().Length != 0))
				{
					editor.ApplyMaskValue(editor.Value);
				}
			}
		}
	}

	[DefaultValue('_')]
	[FpDescriptionAttribute("MaskCellType.MaskChar")]
	public char MaskChar
	{
		get
		{
			return maskCharacter;
		}
		set
		{
			// A '\0' mask char is ignored, and the previous placeholder stays in effect.
			if (value == '\0')
			{
				return;
			}
			maskCharacter = value;
			if (formatter == null)
			{
				formatter = new MaskFormatter(MaskType.Mask, maskFormatString);
			}
			((MaskFormatter)formatter).MaskChar = value;
			if (editor != null)
			{
				editor.Formatter = formatter;
				if (editor.Value != null && editor.Visible && (!(editor.Value is string) || ((string)editor.Value).ToString().Length != 0))
				{
					editor.ApplyMaskValue(editor.Value);
				}
			}
		}
	}

	public override bool IsValid(object value)
	{
		if (value == null || value == DBNull.Value)
		{
			return true;
		}
		// Format never returns null, so the null checks below never reject a value.
		string text = Format(value);
		string text2 = value.ToString();
		if (text != null && text.Length > 0)
		{
			return true;
		}
		// An empty formatted result still counts as valid when the raw text is empty or is all
		// mask chars. With '_', "___" equals new string('_', 3) and passes, while "abc" fails.
		if (text != null && text.Length == 0 && (text2.Length == 0 || string.Compare(text2, new string(maskCharacter, text2.Length)) == 0))
		{
			return true;
		}
		return false;
	}

	public override string Format(object obj)
	{
		string text = base.Format(obj);
		if (text == null)
		{
			return string.Empty;
		}
		return text;
	}

	public override bool Serialize(XmlTextWriter w)
	{
		base.Serialize(w);
		if (maskFormatString != null && maskFormatString.Length > 0)
		{
			Serializer.SerializeString(maskFormatString, "Mask", w);
		}
		// All ten slots are written when the array is non-empty, even if every slot is blank, so
		// Deserialize gets a full list.
		if (customMaskCharacters != null && customMaskCharacters.Length > 0)
		{
			w.WriteStartElement("CustomMaskCharacters");
			for (int i = 0; i < 10; i++)
			{
				Serializer.SerializeString(customMaskCharacters[i], "CustomMaskCharacter", w);
			}
			w.WriteEndElement();
		}
		// MaskChar is written last because Deserialize copies the collected custom slots when the
		// MaskChar element ends.
		Serializer.SerializeString(maskCharacter.ToString(), "MaskChar", w);
		return true;
	}

	[FpDescriptionAttribute("MaskCellType.CustomMaskCharacters")]
	public virtual string[] CustomMaskCharacters
	{
		get
		{
			return customMaskCharacters;
		}
		set
		{
			// Copies at most ten entries into the existing array; slots beyond value.Length keep
			// their old strings.
			Array.Copy(value, customMaskCharacters, Math.Min(value.Length, 10));
		}
	}

	/// <summary>
	/// Follows the ShouldSerialize&lt;Property&gt; convention that designers use: the property is
	/// persisted only if some slot is non-empty.
	/// </summary>
	private bool ShouldSerializeCustomMaskCharacters()
	{
		for (int i = 0; i < 10; i++)
		{
			if (customMaskCharacters[i] != null && customMaskCharacters[i] != string.Empty)
			{
				return true;
			}
		}
		return false;
	}

	protected virtual void OnCustomMaskCharacter(object sender, CustomMaskEventArgs e)
	{
		string text = customMaskCharacters[e.CustomMaskIndex];
		bool flag = false;
		if (text == null || text == "")
		{
			e.Valid = true;
			return;
		}
		// A leading '~' makes the slot an exclusion list: the rest of the string names rejected
		// characters. With "~xyz", 'a' is accepted and 'x' is rejected. With "abc", 'b' is
		// accepted and 'd' is rejected.
		if (text[0] == '~')
		{
			flag = true;
		}
		// The search starts at index 1 so the '~' itself is never taken as an excluded character.
		if (flag && text.IndexOf(e.InputCharacter, 1) == -1)
		{
			e.Valid = true;
			return;
		}
		if (!flag && text.IndexOf(e.InputCharacter) != -1)
		{
			e.Valid = true;
			return;
		}
		e.Valid = false;
	}

	private string ConvertMaskFmtChars(string formatString)
	{
		return formatString;
	}

	public override bool Deserialize(XmlNodeReader r)
	{
		bool flag = false;
		bool flag2 = false;
		StringCollection specialChars = new StringCollection();
		XmlDocument xmlDocument = new XmlDocument();
		r.MoveToElement();
		// Reads the whole element into a node so the base class and this method can each walk it
		// with their own reader.
		XmlNode node = xmlDocument.ReadNode(r);
		base.Deserialize(new XmlNodeReader(node));
		r = new XmlNodeReader(node);
		if (r.IsEmptyElement)
		{
			return true;
		}
		while (r.Read())
		{
			switch (r.NodeType)
			{
			case XmlNodeType.Element:
				if (r.Name.Equals("Mask"))
				{
					// Goes through the Mask setter, so the formatter and any open editor are
					// updated at once.
					Mask = Serializer.DeserializeString(r);
				}
				else if (r.Name.Equals("MaskChar"))
				{
					flag = true;
					string text = Serializer.DeserializeString(r);
					if (text != null && text.Length > 0)
					{
						MaskChar = text[0];
					}
				}
				else if (r.Name.Equals("CustomMaskCharacters"))
				{
					flag2 = true;
					// Custom characters are only collected while inside a CustomMaskCharacters
					// element; other CustomMaskCharacter elements are ignored.
					specialChars.Clear();
				}
				else if (flag2 && r.Name.Equals("CustomMaskCharacter"))
				{
					string text2 = Serializer.DeserializeString(r);
					if (text2 == null)
					{
						text2 = string.Empty;
					}
					specialChars.Add(text2);
				}
				break;
			case XmlNodeType.EndElement:
				if (flag2 && r.Name.Equals("CustomMaskCharacters"))
				{
					flag2 = false;
				}
				else if (flag && r.Name.Equals("MaskChar"))
				{
					// Commits the collected slots and stops reading. If no MaskChar element is
					// found, the collected slots are never stored.
					specialChars.CopyTo(customMaskCharacters, 0);
					return true;
				}
				break;
			}
		}
		return true;
	}

	public bool IsReusable(Control control)
	{
		return control is GeneralEditor;
	}

	public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
	{
		return GetReusableEditorControl(this, parent, appearance, zoomFactor);
	}

	public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
	{
		base.InitializeEditorControl(control, appearance, zoomFactor);
	}
}
