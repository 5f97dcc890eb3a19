/*
 * Reads and writes several OfficeArt drawing records: a four-entry colour table, the drawing
 * container, its drawing-data record, regroup tables and shape-group containers. Each structure
 * reads its record header first and then its fields or children, either from a BinaryReader or
 * from a byte array at an offset. The buffer readers return the offset just past what they
 * consumed. The drawing and group containers ask OfficeArtRecordProbe what record comes next to
 * decide which child type to build. On write, each container recomputes its header type and length
 * from its current children before writing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Holds one colour entry packed into exactly four bytes: three colour bytes followed by a flag
	/// byte.
	/// </summary>
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MSOCR : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		/// <summary>
		/// Reads the three colour bytes in order, then splits the fourth byte into the scheme flag
		/// (bit 3) and the upper nibble (bits 4 to 7).
		/// </summary>
		public void Read(BinaryReader reader)
		{
			this.red = reader.ReadByte();
			this.green = reader.ReadByte();
			this.blue = reader.ReadByte();
			// For example, 0x58 gives fSchemeIndex true and unused2 5, while 0x5F gives the same
			// values because bits 0 to 2 are not kept.
			byte num = reader.ReadByte();
			this.fSchemeIndex = ((num & 8) == 8);
			this.unused2 = (byte)(num >> 4);
		}

		/// <summary>
		/// Same layout as the stream reader; returns offset + 4 so the caller can continue with the
		/// next structure in the buffer.
		/// </summary>
		public int Read(byte[] buffer, int offset)
		{
			this.red = buffer[offset++];
			this.green = buffer[offset++];
			this.blue = buffer[offset++];
			byte b = buffer[offset++];
			this.fSchemeIndex = ((b & 8) == 8);
			this.unused2 = (byte)(b >> 4);
			return offset;
		}

		/// <summary>
		/// Writing into a buffer is not supported here; only the BinaryWriter overload writes this
		/// structure.
		/// </summary>
		public int Write(byte[] buffer, int offset)
		{
			throw new NotSupportedException();
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(this.red);
			writer.Write(this.green);
			writer.Write(this.blue);
			// Rebuilds the flag byte from the two properties, so bits 0 to 2 are always written as
			// zero; with fSchemeIndex true and unused2 5 this writes 8 | 0x50 = 0x58.
			writer.Write((byte)((this.fSchemeIndex ? 8 : 0) | this.unused2 << 4));
		}

		public BiffRec Type
		{
			get
			{
				return BiffRec.NOTAVAILABLE;
			}
		}

		/// <summary>
		/// Fixed at four bytes, matching both Read overloads and Write.
		/// </summary>
		public int Size
		{
			get
			{
				return 4;
			}
		}

		public byte red
		{
			get
			{
				return this._red;
			}
			set
			{
				this._red = value;
			}
		}

		public byte green
		{
			get
			{
				return this._green;
			}
			set
			{
				this._green = value;
			}
		}

		public byte blue
		{
			get
			{
				return this._blue;
			}
			set
			{
				this._blue = value;
			}
		}

		public bool fSchemeIndex
		{
			get
			{
				return this._schemeIndex;
			}
			set
			{
				this._schemeIndex = value;
			}
		}

		public byte unused2
		{
			get
			{
				return this._unused2;
			}
			set
			{
				this._unused2 = value;
			}
		}

		public OfficeArtRecordType OfficeDrawingType
		{
			get
			{
				return OfficeArtRecordType.Unknown;
			}
		}

		private byte _red;

		private byte _green;

		private byte _blue;

		private bool _schemeIndex;

		private byte _unused2;
	}

	/// <summary>
	/// Holds a record header followed by exactly four MSOCR colour entries.
	/// </summary>
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtSplitMenuColorContainer : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			// The entry count is fixed at four rather than taken from the header, so a record with
			// another length is read as four entries regardless.
			this.smca = new MSOCR[4];
			for (int i = 0; i < this.smca.Length; i++)
			{
				this.smca[i] = new MSOCR();
				this.smca[i].Read(reader);
			}
		}

		public int Read(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			this.smca = new MSOCR[4];
			// Each entry advances the offset by four, so the returned offset is the header end
			// plus 16.
			for (int i = 0; i < 4; i++)
			{
				MSOCR msocr = new MSOCR();
				offset = msocr.Read(buffer, offset);
				this.smca[i] = msocr;
			}
			return offset;
		}

		public int Write(byte[] buffer, int offset)
		{
			throw new NotSupportedException();
		}

		public void Write(BinaryWriter writer)
		{
			// The header type and length are always overwritten before writing: four entries of
			// four bytes give recLen 16, and Size 24 adds the 8-byte header.
			this.rh.recType = this.OfficeDrawingType;
			this.rh.recLen = 16U;
			this.rh.Write(writer);
			for (int i = 0; i < this.smca.Length; i++)
			{
				this.smca[i].Write(writer);
			}
		}

		public BiffRec Type
		{
			get
			{
				return BiffRec.NOTAVAILABLE;
			}
		}

		public int Size
		{
			get
			{
				return 24;
			}
		}

		public OfficeArtRecordHeader rh
		{
			get
			{
				return this._header;
			}
			set
			{
				this._header = value;
			}
		}

		public MSOCR[] smca
		{
			get
			{
				return this._colors;
			}
			set
			{
				this._colors = value;
			}
		}

		public OfficeArtRecordType OfficeDrawingType
		{
			get
			{
				return OfficeArtRecordType.SplitMenuColor;
			}
		}

		private OfficeArtRecordHeader _header;

		private MSOCR[] _colors;
	}

	/// <summary>
	/// Top-level drawing container; it is the only structure here whose BIFF Type is MSODRAWING,
	/// and its anchor type is handed to every shape and group container it creates.
	/// </summary>
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtDgContainer : IOfficeDrawingStructure, IBiff8Structure
	{
		/// <summary>
		/// Without an argument, the anchor type defaults to Sheet.
		/// </summary>
		public OfficeArtDgContainer()
		{
			this.AnChorType = ClientAnchorType.Sheet;
		}

		public OfficeArtDgContainer(ClientAnchorType anchorType)
		{
			this.AnChorType = anchorType;
		}

		public ClientAnchorType AnChorType
		{
			get
			{
				return this._anchorType;
			}
			set
			{
				this._anchorType = value;
			}
		}

		public OfficeArtRecordHeader rh
		{
			get
			{
				return this._header;
			}
			set
			{
				this._header = value;
			}
		}

		public OfficeArtFDG drawingData
		{
			get
			{
				return this._drawingData;
			}
			set
			{
				this._drawingData = value;
			}
		}

		public OfficeArtFRITContainer regroupItems
		{
			get
			{
				return this._regroupItems;
			}
			set
			{
				this._regroupItems = value;
			}
		}

		public OfficeArtSpgrContainer groupShape
		{
			get
			{
				return this._groupShape;
			}
			set
			{
				this._groupShape = value;
			}
		}

		public OfficeArtSpContainer shape
		{
			get
			{
				return this._shape;
			}
			set
			{
				this._shape = value;
			}
		}

		public IOfficeDrawingStructure[] deletedShapes
		{
			get
			{
				return this._deletedShapes;
			}
			set
			{
				this._deletedShapes = value;
			}
		}

		public OfficeArtSolverContainer solvers
		{
			get
			{
				return this._solvers;
			}
			set
			{
				this._solvers = value;
			}
		}

		public OfficeArtRecordType OfficeDrawingType
		{
			get
			{
				return OfficeArtRecordType.DrawingContainer;
			}
		}

		/// <summary>
		/// Optional children are checked in a fixed order: drawing data, regroup items, group
		/// shape, shape, further shapes, then solvers. A child that appears out of this order is
		/// not picked up by its own check.
		/// </summary>
		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			if (global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.Drawing, reader))
			{
				this.drawingData = new OfficeArtFDG();
				this.drawingData.Read(reader);
			}
			if (global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.RegroupItem, reader))
			{
				this.regroupItems = new OfficeArtFRITContainer();
				this.regroupItems.Read(reader);
			}
			if (global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeGroupContainer, reader))
			{
				// The container's anchor type is passed to the group so nested shapes are built
				// with the same anchor type.
				this.groupShape = new OfficeArtSpgrContainer(this.AnChorType);
				this.groupShape.Read(reader);
			}
			if (global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeContainer, reader))
			{
				this.shape = new OfficeArtSpContainer(this.AnChorType);
				this.shape.Read(reader);
			}
			// After the first shape, any run of shape or group containers is gathered here in
			// stream order until a record of neither type appears.
			List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
			for (;;)
			{
				if (global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeContainer, reader))
				{
					OfficeArtSpContainer officeArtSpContainer = new OfficeArtSpContainer(this.AnChorType);
					officeArtSpContainer.Read(reader);
					list.Add(officeArtSpContainer);
				}
				else
				{
					if (!global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeGroupContainer, reader))
					{
						break;
					}
					OfficeArtSpgrContainer officeArtSpgrContainer = new OfficeArtSpgrContainer(this.AnChorType);
					officeArtSpgrContainer.Read(reader);
					list.Add(officeArtSpgrContainer);
				}
			}
			// deletedShapes stays null when the run is empty, and Write and Size then skip it.
			if (list.Count > 0)
			{
				this.deletedShapes = list.ToArray();
			}
			if (global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.SolverContainer, reader))
			{
				this.solvers = new OfficeArtSolverContainer();
				this.solvers.Read(reader);
			}
		}

		/// <summary>
		/// Buffer counterpart of Read, with the same child order. Every child read moves offset
		/// forward, and the final offset is returned so the caller can resume after this container.
		/// </summary>
		internal int ReadFromBuffer(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			if (global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.Drawing, buffer, offset))
			{
				this.drawingData = new OfficeArtFDG();
				offset = this.drawingData.ReadFromBuffer(buffer, offset);
			}
			if (global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.RegroupItem, buffer, offset))
			{
				this.regroupItems = new OfficeArtFRITContainer();
				offset = this.regroupItems.ReadFromBuffer(buffer, offset);
			}
			if (global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeGroupContainer, buffer, offset))
			{
				this.groupShape = new OfficeArtSpgrContainer(this.AnChorType);
				offset = this.groupShape.Read(buffer, offset);
			}
			if (global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeContainer, buffer, offset))
			{
				this.shape = new OfficeArtSpContainer(this.AnChorType);
				offset = this.shape.Read(buffer, offset);
			}
			List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
			for (;;)
			{
				if (global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeContainer, buffer, offset))
				{
					OfficeArtSpContainer officeArtSpContainer = new OfficeArtSpContainer(this.AnChorType);
					offset = officeArtSpContainer.Read(buffer, offset);
					list.Add(officeArtSpContainer);
				}
				else
				{
					if (!global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeGroupContainer, buffer, offset))
					{
						break;
					}
					OfficeArtSpgrContainer officeArtSpgrContainer = new OfficeArtSpgrContainer(this.AnChorType);
					offset = officeArtSpgrContainer.Read(buffer, offset);
					list.Add(officeArtSpgrContainer);
				}
			}
			if (list.Count > 0)
			{
				this.deletedShapes = list.ToArray();
			}
			// Solvers are only looked for after the shape run has ended, so they must be the last
			// child.
			if (global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.SolverContainer, buffer, offset))
			{
				this.solvers = new OfficeArtSolverContainer();
				offset = this.solvers.Read(buffer, offset);
			}
			return offset;
		}

		/// <summary>
		/// Children are written in the same order Read expects them, so a written container reads
		/// back with each child in the same slot.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			this.rh.recType = this.OfficeDrawingType;
			// recLen excludes the 8-byte header, which Size counts.
			this.rh.recLen = (uint)(this.Size - 8);
			this.rh.Write(writer);
			if (this.drawingData != null)
			{
				this.drawingData.Write(writer);
			}
			if (this.regroupItems != null)
			{
				this.regroupItems.Write(writer);
			}
			if (this.groupShape != null)
			{
				this.groupShape.Write(writer);
			}
			if (this.shape != null)
			{
				this.shape.Write(writer);
			}
			if (this.deletedShapes != null)
			{
				for (int i = 0; i < this.deletedShapes.Length; i++)
				{
					this.deletedShapes[i].Write(writer);
				}
			}
			if (this.solvers != null)
			{
				this.solvers.Write(writer);
			}
		}

		public BiffRec Type
		{
			get
			{
				return BiffRec.MSODRAWING;
			}
		}

		/// <summary>
		/// Adds 8 for the header plus the size of every child present; for example, drawing data
		/// (16) and a group with no children (8) give 32, and Write then stores recLen 24.
		/// </summary>
		public int Size
		{
			get
			{
				int num = 8;
				if (this.drawingData != null)
				{
					num += this.drawingData.Size;
				}
				if (this.regroupItems != null)
				{
					num += this.regroupItems.Size;
				}
				if (this.groupShape != null)
				{
					num += this.groupShape.Size;
				}
				if (this.shape != null)
				{
					num += this.shape.Size;
				}
				if (this.deletedShapes != null)
				{
					for (int i = 0; i < this.deletedShapes.Length; i++)
					{
						num += this.deletedShapes[i].Size;
					}
				}
				if (this.solvers != null)
				{
					num += this.solvers.Size;
				}
				return num;
			}
		}

		private ClientAnchorType _anchorType;

		private OfficeArtRecordHeader _header;

		private OfficeArtFDG _drawingData;

		private OfficeArtFRITContainer _regroupItems;

		private OfficeArtSpgrContainer _groupShape;

		private OfficeArtSpContainer _shape;

		private IOfficeDrawingStructure[] _deletedShapes;

		private OfficeArtSolverContainer _solvers;
	}

	/// <summary>
	/// Drawing data record: a header followed by two unsigned 32-bit values, csp and spidCur.
	/// </summary>
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtFDG : IOfficeDrawingStructure, IBiff8Structure
	{
		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			this.csp = reader.ReadUInt32();
			this.spidCur = reader.ReadUInt32();
		}

		internal int ReadFromBuffer(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			// Values are assembled little-endian; for example, the bytes 03 00 00 00 give csp = 3.
			// Each line consumes four bytes, so the offset returned is the header end plus 8.
			this.csp = (buffer[offset++] | (uint)buffer[offset++] << 8 | (uint)buffer[offset++] << 16 | (uint)buffer[offset++] << 24);
			this.spidCur = (buffer[offset++] | (uint)buffer[offset++] << 8 | (uint)buffer[offset++] << 16 | (uint)buffer[offset++] << 24);
			return offset;
		}

		public void Write(BinaryWriter writer)
		{
			this.rh.recType = this.OfficeDrawingType;
			// Body length is fixed at 8, and Size 16 adds the header.
			this.rh.recLen = 8U;
			this.rh.Write(writer);
			writer.Write(this.csp);
			writer.Write(this.spidCur);
		}

		public BiffRec Type
		{
			get
			{
				return BiffRec.NOTAVAILABLE;
			}
		}

		public int Size
		{
			get
			{
				return 16;
			}
		}

		public OfficeArtRecordHeader rh
		{
			get
			{
				return this._header;
			}
			set
			{
				this._header = value;
			}
		}

		public uint csp
		{
			get
			{
				return this._shapeCount;
			}
			set
			{
				this._shapeCount = value;
			}
		}

		public uint spidCur
		{
			get
			{
				return this._currentShapeId;
			}
			set
			{
				this._currentShapeId = value;
			}
		}

		public OfficeArtRecordType OfficeDrawingType
		{
			get
			{
				return OfficeArtRecordType.Drawing;
			}
		}

		private OfficeArtRecordHeader _header;

		private uint _shapeCount;

		private uint _currentShapeId;
	}

	/// <summary>
	/// Regroup table: the header's recInstance holds the entry count, and the body is that many
	/// 4-byte OfficeArtFRIT entries.
	/// </summary>
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtFRITContainer : IOfficeDrawingStructure, IBiff8Structure
	{
		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			// The array length comes straight from recInstance, so an instance of 0 yields an
			// empty array and no entries are read.
			this.rgfrit = new OfficeArtFRIT[this.rh.recInstance];
			for (int i = 0; i < this.rgfrit.Length; i++)
			{
				this.rgfrit[i] = new OfficeArtFRIT();
				this.rgfrit[i].Read(reader);
			}
		}

		internal int ReadFromBuffer(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			this.rgfrit = new OfficeArtFRIT[this.rh.recInstance];
			for (int i = 0; i < this.rgfrit.Length; i++)
			{
				this.rgfrit[i] = new OfficeArtFRIT();
				offset = this.rgfrit[i].Read(buffer, offset);
			}
			return offset;
		}

		public void Write(BinaryWriter writer)
		{
			// recInstance is recomputed from the array length before writing, so adding or
			// removing entries keeps the count in step; two entries give recInstance 2 and recLen
			// 8.
			this.rh.recInstance = (ushort)this.rgfrit.Length;
			this.rh.recType = this.OfficeDrawingType;
			this.rh.recLen = (uint)(this.Size - 8);
			this.rh.Write(writer);
			for (int i = 0; i < this.rgfrit.Length; i++)
			{
				this.rgfrit[i].Write(writer);
			}
		}

		public BiffRec Type
		{
			get
			{
				return BiffRec.NOTAVAILABLE;
			}
		}

		/// <summary>
		/// Header size plus 4 bytes per entry; rgfrit must be set before Size or Write is used.
		/// </summary>
		public int Size
		{
			get
			{
				int num = this.rh.Size;
				for (int i = 0; i < this.rgfrit.Length; i++)
				{
					num += this.rgfrit[i].Size;
				}
				return num;
			}
		}

		public OfficeArtRecordHeader rh
		{
			get
			{
				return this._header;
			}
			set
			{
				this._header = value;
			}
		}

		public OfficeArtFRIT[] rgfrit
		{
			get
			{
				return this._items;
			}
			set
			{
				this._items = value;
			}
		}

		public OfficeArtRecordType OfficeDrawingType
		{
			get
			{
				return OfficeArtRecordType.RegroupItem;
			}
		}

		private OfficeArtRecordHeader _header;

		private OfficeArtFRIT[] _items;
	}

	/// <summary>
	/// A single regroup pair of two 16-bit ids, always four bytes: the new id first, then the old
	/// id.
	/// </summary>
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtFRIT : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		public void Read(BinaryReader reader)
		{
			this.fridNew = reader.ReadUInt16();
			this.fridOld = reader.ReadUInt16();
		}

		public int Read(byte[] buffer, int offset)
		{
			// Each id is read little-endian from two bytes; for example, 0A 00 gives 10. The
			// returned offset is offset + 4.
			this.fridNew = (ushort)(buffer[offset++] | buffer[offset++] << 8);
			this.fridOld = (ushort)(buffer[offset++] | buffer[offset++] << 8);
			return offset;
		}

		public int Write(byte[] buffer, int offset)
		{
			throw new NotSupportedException();
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(this.fridNew);
			writer.Write(this.fridOld);
		}

		public BiffRec Type
		{
			get
			{
				return BiffRec.NOTAVAILABLE;
			}
		}

		public int Size
		{
			get
			{
				return 4;
			}
		}

		public ushort fridNew
		{
			get
			{
				return this._newId;
			}
			set
			{
				this._newId = value;
			}
		}

		public ushort fridOld
		{
			get
			{
				return this._oldId;
			}
			set
			{
				this._oldId = value;
			}
		}

		public OfficeArtRecordType OfficeDrawingType
		{
			get
			{
				return OfficeArtRecordType.Unknown;
			}
		}

		private ushort _newId;

		private ushort _oldId;
	}

	/// <summary>
	/// Shape-group container whose children, kept in rgfb, are shape containers or nested group
	/// containers, with the anchor type passed down to each.
	/// </summary>
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class OfficeArtSpgrContainer : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		public OfficeArtSpgrContainer()
		{
			this.AnchorType = ClientAnchorType.Sheet;
		}

		public OfficeArtSpgrContainer(ClientAnchorType anchorType)
		{
			this.AnchorType = anchorType;
		}

		public ClientAnchorType AnchorType
		{
			get
			{
				return this._anchorType;
			}
			set
			{
				this._anchorType = value;
			}
		}

		public OfficeArtRecordHeader rh
		{
			get
			{
				return this._header;
			}
			set
			{
				this._header = value;
			}
		}

		public IOfficeDrawingStructure[] rgfb
		{
			get
			{
				return this._fileBlocks;
			}
			set
			{
				this._fileBlocks = value;
			}
		}

		/// <summary>
		/// Builds a new array with the existing children plus fileBlock at the end, treating a null
		/// rgfb as empty; each call reallocates the array.
		/// </summary>
		public void AddFileBlock(IOfficeDrawingStructure fileBlock)
		{
			List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
			if (this.rgfb != null)
			{
				list.AddRange(this.rgfb);
			}
			list.Add(fileBlock);
			this.rgfb = list.ToArray();
		}

		public OfficeArtRecordType OfficeDrawingType
		{
			get
			{
				return OfficeArtRecordType.ShapeGroupContainer;
			}
		}

		/// <summary>
		/// Looks only at direct children in rgfb order and skips nested groups. It returns null
		/// when rgfb is null or holds no shape container.
		/// </summary>
		public OfficeArtSpContainer GetFirstSpContainer()
		{
			if (this.rgfb == null)
			{
				return null;
			}
			for (int i = 0; i < this.rgfb.Length; i++)
			{
				if (this.rgfb[i] is OfficeArtSpContainer)
				{
					return this.rgfb[i] as OfficeArtSpContainer;
				}
			}
			return null;
		}

		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
			// i starts at the header size and grows by each child's Size. The loop ends once i
			// reaches recLen or the next record is neither a shape nor a group container. For
			// example, with recLen 40 and children of 16 and 24 bytes, i goes 8, 24, 48 and the
			// loop stops.
			int i = 8;
			while (i < (long)((ulong)this.rh.recLen))
			{
				if (global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeContainer, reader))
				{
					OfficeArtSpContainer officeArtSpContainer = new OfficeArtSpContainer(this.AnchorType);
					officeArtSpContainer.Read(reader);
					list.Add(officeArtSpContainer);
					i += officeArtSpContainer.Size;
				}
				else
				{
					// An unrecognised record ends the child list early and is left unread for the
					// caller.
					if (!global::OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeGroupContainer, reader))
					{
						break;
					}
					OfficeArtSpgrContainer officeArtSpgrContainer = new OfficeArtSpgrContainer(this.AnchorType);
					officeArtSpgrContainer.Read(reader);
					list.Add(officeArtSpgrContainer);
					i += officeArtSpgrContainer.Size;
				}
			}
			// rgfb is always set after Read, possibly to an empty array, so Size and Write can use
			// it straight away.
			this.rgfb = list.ToArray();
		}

		public int Read(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
			int i = 8;
			while (i < (long)((ulong)this.rh.recLen))
			{
				if (global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeContainer, buffer, offset))
				{
					OfficeArtSpContainer officeArtSpContainer = new OfficeArtSpContainer(this.AnchorType);
					offset = officeArtSpContainer.Read(buffer, offset);
					list.Add(officeArtSpContainer);
					i += officeArtSpContainer.Size;
				}
				else
				{
					if (!global::OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeGroupContainer, buffer, offset))
					{
						break;
					}
					OfficeArtSpgrContainer officeArtSpgrContainer = new OfficeArtSpgrContainer(this.AnchorType);
					offset = officeArtSpgrContainer.Read(buffer, offset);
					list.Add(officeArtSpgrContainer);
					i += officeArtSpgrContainer.Size;
				}
			}
			this.rgfb = list.ToArray();
			return offset;
		}

		public int Write(byte[] buffer, int offset)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The header length is taken from the current children through Size, and each child writes
		/// its own header and body in array order.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			this.rh.recType = this.OfficeDrawingType;
			this.rh.recLen = (uint)(this.Size - 8);
			this.rh.Write(writer);
			for (int i = 0; i < this.rgfb.Length; i++)
			{
				this.rgfb[i].Write(writer);
			}
		}

		public BiffRec Type
		{
			get
			{
				return BiffRec.NOTAVAILABLE;
			}
		}

		/// <summary>
		/// 8 for the header plus every child's Size; a group with no children is 8 bytes and is
		/// written with recLen 0.
		/// </summary>
		public int Size
		{
			get
			{
				int num = 8;
				for (int i = 0; i < this.rgfb.Length; i++)
				{
					num += this.rgfb[i].Size;
				}
				return num;
			}
		}

		private ClientAnchorType _anchorType;

		private OfficeArtRecordHeader _header;

		private IOfficeDrawingStructure[] _fileBlocks;
	}
}
