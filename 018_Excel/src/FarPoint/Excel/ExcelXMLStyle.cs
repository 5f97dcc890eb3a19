/*
 * Holds the formatting and protection attributes of one cell style as mutable state, with a
 * sentinel per attribute for "unset": -1 for the number format id, Color.Empty for colors, null
 * for strings, Font and Border, false for flags and 0 for indent. Protection is the exception and
 * defaults to true. Clone makes a copy whose Border and Font are separate objects, and the
 * internal Clear and Reset methods return single attributes to their sentinels.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Security.Permissions;
using GrapeCity.Spreadsheet.Data;
namespace FarPoint.Excel
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ExcelXMLStyle : System.ICloneable
	{
		bool _shrinkToFit;
		/// <summary>
		/// -1 means no number format id has been assigned; ResetNumFormatId restores it.
		/// </summary>
		short _numFormatId = -1;
		Color _backColor = Color.Empty;
		Color _foreColor = Color.Empty;
		Font _font;
		Border _border;
		string _hAlign;
		string _vAlign;
		string _rotation;
		bool _wrap;
		/// <summary>
		/// Cells count as protected unless told otherwise; _protectAttributeSpecified records
		/// whether a caller set this explicitly, so a default true can be told apart from an
		/// assigned true.
		/// </summary>
		bool _protect =true;
		bool _protectAttributeSpecified;
		string _formatCode;
		int _indent =0;
		public ExcelXMLStyle()
		{
			_protectAttributeSpecified=false;
		}

		public bool ShrinkToFit {get{return _shrinkToFit;} set{_shrinkToFit=value;}}
		public System.Drawing.Font Font{get{return _font;} set{_font=value;}}
		public short NumFormatId{get{return _numFormatId;} set{_numFormatId=value;}}
		public System.Drawing.Color BackColor{get{return _backColor;} set{_backColor=value;}}
		public System.Drawing.Color ForeColor{get{return _foreColor;} set{_foreColor=value;}}
		public Border Border{get{return _border;} set{_border=value;}}
		public System.String HorizontalAlignment{get{return _hAlign;} set{_hAlign=value;}}
		public System.String VerticalAlignment{get{return _vAlign;} set{_vAlign=value;}}
		public System.String Rotation{get{return _rotation;} set{_rotation=value;}}
		public System.Boolean Wrap{get{return _wrap;} set{_wrap=value;}}
		/// <summary>
		/// Any assignment, even of true, marks protection as explicitly specified.
		/// </summary>
		public System.Boolean Protect{get{return _protect;} set{_protect=value; _protectAttributeSpecified=true;}}
		[Browsable(false),EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public System.Boolean IsProtectSpecified {get{return _protectAttributeSpecified;}}
		public string FormatCode{get{return _formatCode;} set{_formatCode=value;}}
		public int Indent{get{return _indent;} set{_indent=value;}}

		/// <summary>
		/// Border and Font are cloned so the copy can be changed without touching this style;
		/// colors, strings and value fields are assigned directly.
		/// </summary>
		public object Clone()
		{
			ExcelXMLStyle t= new ExcelXMLStyle();
			t.BackColor=this.BackColor;
			if (this.Border!=null)
				t.Border=this.Border.Clone() as Border;
			if (this.Font!=null)
				t.Font=this.Font.Clone() as Font;
			t.ForeColor=this.ForeColor;
			t.HorizontalAlignment=this.HorizontalAlignment;
			t.NumFormatId=this.NumFormatId;
			t.Protect=this.Protect;
			t.Rotation=this.Rotation;
			t.VerticalAlignment=this.VerticalAlignment;
			t.Wrap=this.Wrap;
			t.FormatCode=this.FormatCode;
			t.Indent=this.Indent;
			t.ShrinkToFit=this.ShrinkToFit;
			return t;
		}
		/// <summary>
		/// Puts the value back to its default of true by writing the field, not through the Protect
		/// setter.
		/// </summary>
		public void ResetProtect()
		{
			_protect =true;
		}

		internal void ClearHorizontalAlignment()
		{
			_hAlign=null;
		}
		internal void ClearVerticalAlignment()
		{
			_vAlign=null;
		}
		internal void ClearRotation()
		{
			_rotation=null;
		}
		internal void ClearWrap()
		{
			_wrap=false;
		}
		internal void ClearIndent()
		{
			this.Indent=0;
		}
		internal void ClearShrinkToFit()
		{
			_shrinkToFit=false;
		}

		internal void ClearBorder()
		{
			this._border=null;
		}

		internal void ResetBackColor()
		{
			_backColor=Color.Empty;
		}

		internal void ClearFormatCode()
		{
			_formatCode=null;
		}
		internal void ResetForeColor()
		{
			_foreColor=Color.Empty;
		}
		internal void ResetNumFormatId()
		{
			this._numFormatId=-1;
		}
	}
}
