/*
 * Style settings for a sticky note shape: horizontal and vertical alignment and four margins, on
 * top of the base shape style. Each setter also raises a flag, so the Is...Set methods can tell an
 * explicitly assigned value from the zero default; Reset clears both values and flags. Text
 * wrapping is fixed on: TextWrap always reads true and is hidden from the property grid and
 * editor.
 */
using System;
using System.ComponentModel;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;

using Fp = FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.DrawingSpace
{
	[Serializable]
	public class StickyNoteStyleInfo : PSShapeStyleInfo
	{
		/// <summary>
		/// Set by the matching property setter, even when the assigned value equals the current
		/// one, and cleared only by Reset.
		/// </summary>
		private bool _bSharedHorzAlign = false;
		private bool _bSharedVertAlign = false;
		private bool _bSharedMBot = false;
		private bool _bSharedMTop = false;
		private bool _bSharedMRight = false;
		private bool _bSharedMLeft = false;

		// internals
		private HorizontalAlignment _eHAlign;
		private VerticalAlignment _eVAlign;

		private int _nMarginBottom, _nMarginTop, _nMarginRight, _nMarginLeft;

		public StickyNoteStyleInfo()
		{
		}

		public bool IsAlignHorzSet() { return _bSharedHorzAlign; }
		public bool IsAlignVertSet() { return _bSharedVertAlign; }

		public bool IsMarginBottomSet() { return _bSharedMBot; }
		public bool IsMarginTopSet() { return _bSharedMTop; }
		public bool IsMarginRightSet() { return _bSharedMRight; }
		public bool IsMarginLeftSet() { return _bSharedMLeft; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IsTextWrapSet()
        {
            return base.IsTextWrapSet();
        }

		public override void Reset()
		{
			this._bSharedHorzAlign = false;
			this._bSharedVertAlign = false;
			this._bSharedMBot = false;
			this._bSharedMTop = false;
			this._bSharedMRight = false;
			this._bSharedMLeft = false;

			// internals
			this._eHAlign = 0;
			this._eVAlign = 0;
			this._nMarginBottom = 0;
			this._nMarginTop = 0;
			this._nMarginRight = 0;
			this._nMarginLeft = 0;

			// The base reset runs after the local fields. base.TextWrap is then written to true
			// directly, because this class's own TextWrap setter discards values.
			base.Reset();
			base.TextWrap = true;
		}

		[Category("Appearance")]
		[FpDescription("StickyNoteStyleInfo.AlignHorz")]
		public virtual HorizontalAlignment AlignHorz
		{
			get { return _eHAlign; }
			set { _eHAlign = value; _bSharedHorzAlign = true; }
		}

		[Category("Appearance")]
		[FpDescription("StickyNoteStyleInfo.AlignVert")]
		public virtual VerticalAlignment AlignVert
		{
			get { return _eVAlign; }
			set { _eVAlign = value; _bSharedVertAlign = true; }
		}

		[Category("Appearance")]
		[FpDescription("StickyNoteStyleInfo.MarginBottom")]
		public virtual int MarginBottom
		{
			get { return _nMarginBottom; }
			set { _nMarginBottom = value; _bSharedMBot = true; }
		}

		[Category("Appearance")]
		[FpDescription("StickyNoteStyleInfo.MarginTop")]
		public virtual int MarginTop
		{
			get { return _nMarginTop; }
			set { _nMarginTop = value; _bSharedMTop = true; }
		}

		[Category("Appearance")]
		[FpDescription("StickyNoteStyleInfo.MarginRight")]
		public virtual int MarginRight
		{
			get { return _nMarginRight; }
			set { _nMarginRight = value; _bSharedMRight = true; }
		}

		[Category("Appearance")]
		[FpDescription("StickyNoteStyleInfo.MarginLeft")]
		public virtual int MarginLeft
		{
			get { return _nMarginLeft; }
			set { _nMarginLeft = value; _bSharedMLeft = true; }
		}

		[Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool TextWrap
        {
            get { return true; }
            set
            {
                // ignored: text in a sticky note always wraps
            }
        }
	}
}
