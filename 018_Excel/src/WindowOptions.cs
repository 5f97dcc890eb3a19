/*
 * Holds sheet-window display settings: twelve on/off flags packed into one 16-bit word, the top
 * row, the left column, a grid color index, and two zoom values. The byte length passed to the
 * constructor is reported as Size and decides whether Read takes the zoom pair. Write emits the
 * full layout whatever that length is.
 */
using System;
using System.IO;
using FarPoint.Excel;

internal class WindowOptions : IBiff8Structure
{
	private bool _displayFormulas;

	private bool _displayGridlines;

	private bool _displayHeadings;

	private bool _freezePanes;

	private bool _displayZeros;

	private bool _defaultGridColor;

	private bool _arabicMode;

	private bool _mirrored;

	private bool _selected;

	private bool _active;

	private bool _pageBreakPreview;

	private bool _normalView;

	private short _topRow;

	private short _leftColumn;

	private short _gridColorIndex;

	private short _pageBreakZoom;

	private short _normalZoom;

	/// <summary>
	/// Set only by the constructor. Read compares it with 10, the byte count that comes before the
	/// zoom fields.
	/// </summary>
	private int _size;

	public bool DisplayFormulas
	{
		get
		{
			return this._displayFormulas;
		}
		set
		{
			this._displayFormulas = value;
		}
	}

	public bool DisplayGridlines
	{
		get
		{
			return this._displayGridlines;
		}
		set
		{
			this._displayGridlines = value;
		}
	}

	public bool DisplayHeadings
	{
		get
		{
			return this._displayHeadings;
		}
		set
		{
			this._displayHeadings = value;
		}
	}

	public bool FreezePanes
	{
		get
		{
			return this._freezePanes;
		}
		set
		{
			this._freezePanes = value;
		}
	}

	public bool DisplayZeros
	{
		get
		{
			return this._displayZeros;
		}
		set
		{
			this._displayZeros = value;
		}
	}

	public bool DefaultGridColor
	{
		get
		{
			return this._defaultGridColor;
		}
		set
		{
			this._defaultGridColor = value;
		}
	}

	public bool ArabicMode
	{
		get
		{
			return this._arabicMode;
		}
		set
		{
			this._arabicMode = value;
		}
	}

	public bool Mirrored
	{
		get
		{
			return this._mirrored;
		}
		set
		{
			this._mirrored = value;
		}
	}

	public bool Selected
	{
		get
		{
			return this._selected;
		}
		set
		{
			this._selected = value;
		}
	}

	public bool Active
	{
		get
		{
			return this._active;
		}
		set
		{
			this._active = value;
		}
	}

	public bool PageBreakPreview
	{
		get
		{
			return this._pageBreakPreview;
		}
		set
		{
			this._pageBreakPreview = value;
		}
	}

	public bool NormalView
	{
		get
		{
			return this._normalView;
		}
		set
		{
			this._normalView = value;
		}
	}

	public short TopRow
	{
		get
		{
			return this._topRow;
		}
		set
		{
			this._topRow = value;
		}
	}

	public short LeftColumn
	{
		get
		{
			return this._leftColumn;
		}
		set
		{
			this._leftColumn = value;
		}
	}

	public short GridColorIndex
	{
		get
		{
			return this._gridColorIndex;
		}
		set
		{
			this._gridColorIndex = value;
		}
	}

	public short PageBreakZoom
	{
		get
		{
			return this._pageBreakZoom;
		}
		set
		{
			this._pageBreakZoom = value;
		}
	}

	public short NormalZoom
	{
		get
		{
			return this._normalZoom;
		}
		set
		{
			this._normalZoom = value;
		}
	}

	public WindowOptions(int size)
	{
		this._size = size;
	}

	public BiffRec Type
	{
		get
		{
			return BiffRec.WINDOW2;
		}
	}

	public int Size
	{
		get
		{
			return this._size;
		}
	}

	public void Read(BinaryReader reader)
	{
		// Bits 0 to 11 map in order to the twelve flags, so 0x0016 (2 + 4 + 16) sets gridlines,
		// headings and zeros. Higher bits are ignored and are not kept through a Write.
		short state1 = reader.ReadInt16();
		this._displayFormulas = ((state1 & 1) == 1);
		this._displayGridlines = ((state1 & 2) == 2);
		this._displayHeadings = ((state1 & 4) == 4);
		this._freezePanes = ((state1 & 8) == 8);
		this._displayZeros = ((state1 & 16) == 16);
		this._defaultGridColor = ((state1 & 32) == 32);
		this._arabicMode = ((state1 & 64) == 64);
		this._mirrored = ((state1 & 128) == 128);
		this._selected = ((state1 & 256) == 256);
		this._active = ((state1 & 512) == 512);
		this._pageBreakPreview = ((state1 & 1024) == 1024);
		this._normalView = ((state1 & 2048) == 2048);
		this._topRow = reader.ReadInt16();
		this._leftColumn = reader.ReadInt16();
		this._gridColorIndex = reader.ReadInt16();
		// Skips the two reserved bytes that follow the grid color index.
		reader.ReadInt16();
		// The flags, three shorts and the reserved short make 10 bytes. Only a longer record
		// carries the two zoom shorts; otherwise both zooms stay at 0 or at their previous values.
		if (this._size > 10)
		{
			this._pageBreakZoom = reader.ReadInt16();
			this._normalZoom = reader.ReadInt16();
		}
	}

	public void Write(BinaryWriter writer)
	{
		// Rebuilds the flag word in the same bit order that Read uses, so flags that were read in
		// are written back at the same positions.
		int state1 = 0;
		if (this._displayFormulas)
		{
			state1 |= 1;
		}
		if (this._displayGridlines)
		{
			state1 |= 2;
		}
		if (this._displayHeadings)
		{
			state1 |= 4;
		}
		if (this._freezePanes)
		{
			state1 |= 8;
		}
		if (this._displayZeros)
		{
			state1 |= 16;
		}
		if (this._defaultGridColor)
		{
			state1 |= 32;
		}
		if (this._arabicMode)
		{
			state1 |= 64;
		}
		if (this._mirrored)
		{
			state1 |= 128;
		}
		if (this._selected)
		{
			state1 |= 256;
		}
		if (this._active)
		{
			state1 |= 512;
		}
		if (this._pageBreakPreview)
		{
			state1 |= 1024;
		}
		if (this._normalView)
		{
			state1 |= 2048;
		}
		writer.Write((short)state1);
		writer.Write(this._topRow);
		writer.Write(this._leftColumn);
		writer.Write(this._gridColorIndex);
		// Zero fills the reserved slot that Read skips.
		writer.Write((short)0);
		// The zoom pair is always written, even when Size was 10 and Read never set them.
		writer.Write(this._pageBreakZoom);
		writer.Write(this._normalZoom);
		// An int zero adds 4 more bytes, for 18 in all: 2 for flags, 6 for row, column and grid
		// color, 2 reserved, 4 for zoom and 4 trailing.
		writer.Write(0);
	}
}
