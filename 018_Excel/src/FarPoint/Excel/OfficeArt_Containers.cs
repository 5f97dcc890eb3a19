/*
 * Reads and writes three OfficeArt drawing records: a shape container that holds a fixed sequence
 * of optional child records, a solver container that holds a counted list of rule records, and the
 * group-shape rectangle record. Every record starts with an 8-byte OfficeArtRecordHeader, and a
 * container's Size is that header plus the Size of each child it holds. Reading can come from a
 * BinaryReader or from a byte array, where each step returns the offset just past what it
 * consumed. Writing goes only through BinaryWriter: each Write first sets its header's recType and
 * recLen from OfficeDrawingType and Size, then writes its children in the same order that Read
 * accepts them.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Shape container: one header followed by up to twelve optional child records in a fixed
    /// order. An unset child is null, and Write and Size skip it.
    /// </summary>
    [CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class OfficeArtSpContainer : IOfficeDrawingStructure, IBiff8Structure, ICloneable, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Set by Read. The constructors leave it null, so a container built in code needs a header
        /// assigned before Write, which changes its recType and recLen in place.
        /// </summary>
        private OfficeArtRecordHeader _recordHeader;

        private OfficeArtFSPGR _shapeGroup;

        private OfficeArtFSP _shapeProp;

        private OfficeArtFPSPL _deletedShape;

        private OfficeArtFOPT _shapePrimaryOptions;

        /// <summary>
        /// First copy of the secondary options, accepted only before the child anchor.
        /// _shapeSecondaryOptions2 holds a second copy found after the client textbox.
        /// </summary>
        private OfficeArtSecondaryFOPT _shapeSecondaryOptions1;

        /// <summary>
        /// First copy of the tertiary options, paired with _shapeTertiaryOptions2 in the same way
        /// as the secondary options.
        /// </summary>
        private OfficeArtTertiaryFOPT _shapeTertiaryOptions1;

        private OfficeArtChildAnchor _childAnchor;

        /// <summary>
        /// Typed as the interface because the concrete anchor class is chosen at read time from
        /// _clientAnchorType.
        /// </summary>
        private IOfficeDrawingStructure _clientAnchor;

        private OfficeArtClientData _clientData;

        private OfficeArtClientTextbox _clientTextbox;

        private OfficeArtSecondaryFOPT _shapeSecondaryOptions2;

        private OfficeArtTertiaryFOPT _shapeTertiaryOptions2;

        /// <summary>
        /// Decides which anchor class Read builds. It has to be set before Read, because Read never
        /// changes it.
        /// </summary>
        private ClientAnchorType _clientAnchorType;

        public OfficeArtRecordHeader RecordHeader
        {
            get
            {
                return this._recordHeader;
            }
            set
            {
                this._recordHeader = value;
            }
        }

        public OfficeArtFSPGR shapeGroup
        {
            get
            {
                return this._shapeGroup;
            }
            set
            {
                this._shapeGroup = value;
            }
        }

        public OfficeArtFSP shapeProp
        {
            get
            {
                return this._shapeProp;
            }
            set
            {
                this._shapeProp = value;
            }
        }

        public OfficeArtFPSPL deletedShape
        {
            get
            {
                return this._deletedShape;
            }
            set
            {
                this._deletedShape = value;
            }
        }

        public OfficeArtFOPT shapePrimaryOptions
        {
            get
            {
                return this._shapePrimaryOptions;
            }
            set
            {
                this._shapePrimaryOptions = value;
            }
        }

        public OfficeArtSecondaryFOPT shapeSecondaryOptions1
        {
            get
            {
                return this._shapeSecondaryOptions1;
            }
            set
            {
                this._shapeSecondaryOptions1 = value;
            }
        }

        public OfficeArtTertiaryFOPT shapeTertiaryOptions1
        {
            get
            {
                return this._shapeTertiaryOptions1;
            }
            set
            {
                this._shapeTertiaryOptions1 = value;
            }
        }

        public OfficeArtChildAnchor childAnchor
        {
            get
            {
                return this._childAnchor;
            }
            set
            {
                this._childAnchor = value;
            }
        }

        public IOfficeDrawingStructure clientAnchor
        {
            get
            {
                return this._clientAnchor;
            }
            set
            {
                this._clientAnchor = value;
            }
        }

        public OfficeArtClientData clientData
        {
            get
            {
                return this._clientData;
            }
            set
            {
                this._clientData = value;
            }
        }

        public OfficeArtClientTextbox clientTextbox
        {
            get
            {
                return this._clientTextbox;
            }
            set
            {
                this._clientTextbox = value;
            }
        }

        public OfficeArtSecondaryFOPT shapeSecondaryOptions2
        {
            get
            {
                return this._shapeSecondaryOptions2;
            }
            set
            {
                this._shapeSecondaryOptions2 = value;
            }
        }

        public OfficeArtTertiaryFOPT shapeTertiaryOptions2
        {
            get
            {
                return this._shapeTertiaryOptions2;
            }
            set
            {
                this._shapeTertiaryOptions2 = value;
            }
        }

        public ClientAnchorType ClientAnchorType
        {
            get
            {
                return this._clientAnchorType;
            }
            set
            {
                this._clientAnchorType = value;
            }
        }

        /// <summary>
        /// Write copies this value into the header's recType, so a header read with a different
        /// type is overwritten on save.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.ShapeContainer;
            }
        }

        /// <summary>
        /// Defaults to sheet anchors, so a ClientAnchor child read by this instance becomes an
        /// OfficeArtClientAnchorSheet.
        /// </summary>
        public OfficeArtSpContainer()
        {
            this.ClientAnchorType = ClientAnchorType.Sheet;
        }

        /// <summary>
        /// Lets the owner pick chart or header/footer anchors before reading. Any value other than
        /// the three handled in Read makes Read throw when a ClientAnchor record is found.
        /// </summary>
        public OfficeArtSpContainer(ClientAnchorType anchorType)
        {
            this.ClientAnchorType = anchorType;
        }

        /// <summary>
        /// Reads the header, then tries each child type in a fixed order. Each child is taken only
        /// if it is the next record and the header's length is not used up. Child types are never
        /// retried, so a record that turns up out of order is not read here. If a record matches
        /// none of the remaining types, every later check fails and the method returns.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            this.RecordHeader = new OfficeArtRecordHeader();
            this.RecordHeader.Read(reader);
            // Running total of child bytes read so far, measured against recLen; it does not
            // include the 8-byte header. Example: a container whose recLen is 24 and holds only an
            // FSPGR (Size 24) has num reach 24 after the first child, so 24 > 24 is false and
            // every later child is skipped.
            int num = 0;
            // The recLen check comes first, so an empty container (recLen 0) reads nothing after
            // its header and never probes past its end.
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeGroup, reader))
            {
                this.shapeGroup = new OfficeArtFSPGR();
                this.shapeGroup.Read(reader);
                num += this.shapeGroup.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.Shape, reader))
            {
                this.shapeProp = new OfficeArtFSP();
                this.shapeProp.Read(reader);
                num += this.shapeProp.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.DeletedShape, reader))
            {
                this.deletedShape = new OfficeArtFPSPL();
                this.deletedShape.Read(reader);
                num += this.deletedShape.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeProperties, reader))
            {
                this.shapePrimaryOptions = new OfficeArtFOPT();
                this.shapePrimaryOptions.Read(reader);
                num += this.shapePrimaryOptions.Size;
            }
            // Secondary options are probed twice, here and after the client textbox. A record in
            // either position fills the matching field, and Write puts each field back in the same
            // position.
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeSecondaryProperties, reader))
            {
                this.shapeSecondaryOptions1 = new OfficeArtSecondaryFOPT();
                this.shapeSecondaryOptions1.Read(reader);
                num += this.shapeSecondaryOptions1.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeTertiaryProperties, reader))
            {
                this.shapeTertiaryOptions1 = new OfficeArtTertiaryFOPT();
                this.shapeTertiaryOptions1.Read(reader);
                num += this.shapeTertiaryOptions1.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ChildAnchor, reader))
            {
                this.childAnchor = new OfficeArtChildAnchor();
                this.childAnchor.Read(reader);
                num += this.childAnchor.Size;
            }
            // The anchor record's layout depends on what the drawing belongs to, so the class
            // comes from ClientAnchorType and not from the stream.
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ClientAnchor, reader))
            {
                switch (this.ClientAnchorType)
                {
                    case ClientAnchorType.Sheet:
                        this.clientAnchor = new OfficeArtClientAnchorSheet();
                        break;
                    case ClientAnchorType.Chart:
                        this.clientAnchor = new OfficeArtClientAnchorChart();
                        break;
                    case ClientAnchorType.HFPicture:
                        this.clientAnchor = new OfficeArtClientAnchorHF();
                        break;
                    // Any ClientAnchorType value other than the three above ends the read with an
                    // exception. Children read before this point are already assigned.
                    default:
                        throw new Exception();
                }
                // The switch above always assigns clientAnchor or throws, so this call is never
                // made on null.
                this.clientAnchor.Read(reader);
                num += this.clientAnchor.Size;
            }
            // Client data and the client textbox come after the anchor. Write keeps that order, so
            // saving a read container keeps its child layout.
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ClientData, reader))
            {
                this.clientData = new OfficeArtClientData();
                this.clientData.Read(reader);
                num += this.clientData.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ClientTextbox, reader))
            {
                this.clientTextbox = new OfficeArtClientTextbox();
                this.clientTextbox.Read(reader);
                num += this.clientTextbox.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeSecondaryProperties, reader))
            {
                this.shapeSecondaryOptions2 = new OfficeArtSecondaryFOPT();
                this.shapeSecondaryOptions2.Read(reader);
                num += this.shapeSecondaryOptions2.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeTertiaryProperties, reader))
            {
                this.shapeTertiaryOptions2 = new OfficeArtTertiaryFOPT();
                this.shapeTertiaryOptions2.Read(reader);
                num += this.shapeTertiaryOptions2.Size;
            }
        }

        /// <summary>
        /// Same parse as the BinaryReader overload, but over a byte array. Each child reads from
        /// the current offset and returns the offset after itself, and the method returns the
        /// offset after the last child it accepted. Nothing is read past recLen as counted by the
        /// children's Size values.
        /// </summary>
        public int Read(byte[] buffer, int offset)
        {
            this.RecordHeader = new OfficeArtRecordHeader();
            // The header's Read returns the position after its 8 bytes, and the first child probe
            // starts there.
            offset = this.RecordHeader.Read(buffer, offset);
            int num = 0;
            // The first three children use ReadFromBuffer, while the later ones use a Read(byte[],
            // int) overload. Both return the advanced offset.
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeGroup, buffer, offset))
            {
                this.shapeGroup = new OfficeArtFSPGR();
                offset = this.shapeGroup.ReadFromBuffer(buffer, offset);
                num += this.shapeGroup.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.Shape, buffer, offset))
            {
                this.shapeProp = new OfficeArtFSP();
                offset = this.shapeProp.ReadFromBuffer(buffer, offset);
                num += this.shapeProp.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.DeletedShape, buffer, offset))
            {
                this.deletedShape = new OfficeArtFPSPL();
                offset = this.deletedShape.ReadFromBuffer(buffer, offset);
                num += this.deletedShape.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeProperties, buffer, offset))
            {
                this.shapePrimaryOptions = new OfficeArtFOPT();
                offset = this.shapePrimaryOptions.Read(buffer, offset);
                num += this.shapePrimaryOptions.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeSecondaryProperties, buffer, offset))
            {
                this.shapeSecondaryOptions1 = new OfficeArtSecondaryFOPT();
                offset = this.shapeSecondaryOptions1.Read(buffer, offset);
                num += this.shapeSecondaryOptions1.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeTertiaryProperties, buffer, offset))
            {
                this.shapeTertiaryOptions1 = new OfficeArtTertiaryFOPT();
                offset = this.shapeTertiaryOptions1.Read(buffer, offset);
                num += this.shapeTertiaryOptions1.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ChildAnchor, buffer, offset))
            {
                this.childAnchor = new OfficeArtChildAnchor();
                offset = this.childAnchor.Read(buffer, offset);
                num += this.childAnchor.Size;
            }
            // Chooses the anchor class from ClientAnchorType exactly as the BinaryReader path
            // does, so both paths build the same object for the same bytes.
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ClientAnchor, buffer, offset))
            {
                switch (this.ClientAnchorType)
                {
                    case ClientAnchorType.Sheet:
                        this.clientAnchor = new OfficeArtClientAnchorSheet();
                        break;
                    case ClientAnchorType.Chart:
                        this.clientAnchor = new OfficeArtClientAnchorChart();
                        break;
                    case ClientAnchorType.HFPicture:
                        this.clientAnchor = new OfficeArtClientAnchorHF();
                        break;
                    default:
                        throw new Exception();
                }
                // clientAnchor is declared as IOfficeDrawingStructure, so the buffer overload is
                // reached through a cast. An anchor class that does not implement
                // IBiff8StructureOptimizedSupport would throw InvalidCastException here.
                offset = ((IBiff8StructureOptimizedSupport)this.clientAnchor).Read(buffer, offset);
                num += this.clientAnchor.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ClientData, buffer, offset))
            {
                this.clientData = new OfficeArtClientData();
                offset = this.clientData.Read(buffer, offset);
                num += this.clientData.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ClientTextbox, buffer, offset))
            {
                this.clientTextbox = new OfficeArtClientTextbox();
                offset = this.clientTextbox.Read(buffer, offset);
                num += this.clientTextbox.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeSecondaryProperties, buffer, offset))
            {
                this.shapeSecondaryOptions2 = new OfficeArtSecondaryFOPT();
                offset = this.shapeSecondaryOptions2.Read(buffer, offset);
                num += this.shapeSecondaryOptions2.Size;
            }
            if (this.RecordHeader.recLen > (ulong)((long)num) && OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeTertiaryProperties, buffer, offset))
            {
                this.shapeTertiaryOptions2 = new OfficeArtTertiaryFOPT();
                offset = this.shapeTertiaryOptions2.Read(buffer, offset);
                num += this.shapeTertiaryOptions2.Size;
            }
            // When no child matches, this is the offset just past the header.
            return offset;
        }

        /// <summary>
        /// Writing into a byte array always throws. Only the BinaryWriter overload writes this
        /// container.
        /// </summary>
        public int Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes the header and then each non-null child in the order Read accepts them. recLen is
        /// worked out from the current children, so children added or removed after Read are
        /// counted correctly.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            // Overwrites whatever type the header had with ShapeContainer, so a saved container
            // always carries its own type.
            this.RecordHeader.recType = this.OfficeDrawingType;
            // recLen counts only the children, so the 8 header bytes are taken off. Example: a
            // shape record of Size 16 plus a sheet anchor of Size 26 gives Size 50 and recLen 42.
            this.RecordHeader.recLen = (uint)(this.Size - 8);
            this.RecordHeader.Write(writer);
            // A null child is skipped, just as in Size, so the written byte count matches recLen.
            if (this.shapeGroup != null)
            {
                this.shapeGroup.Write(writer);
            }
            if (this.shapeProp != null)
            {
                this.shapeProp.Write(writer);
            }
            if (this.deletedShape != null)
            {
                this.deletedShape.Write(writer);
            }
            if (this.shapePrimaryOptions != null)
            {
                this.shapePrimaryOptions.Write(writer);
            }
            if (this.shapeSecondaryOptions1 != null)
            {
                this.shapeSecondaryOptions1.Write(writer);
            }
            if (this.shapeTertiaryOptions1 != null)
            {
                this.shapeTertiaryOptions1.Write(writer);
            }
            if (this.childAnchor != null)
            {
                this.childAnchor.Write(writer);
            }
            if (this.clientAnchor != null)
            {
                this.clientAnchor.Write(writer);
            }
            if (this.clientData != null)
            {
                this.clientData.Write(writer);
            }
            if (this.clientTextbox != null)
            {
                this.clientTextbox.Write(writer);
            }
            if (this.shapeSecondaryOptions2 != null)
            {
                this.shapeSecondaryOptions2.Write(writer);
            }
            if (this.shapeTertiaryOptions2 != null)
            {
                this.shapeTertiaryOptions2.Write(writer);
            }
        }

        /// <summary>
        /// Returns NOTAVAILABLE instead of a BIFF record id. The container is handled as an
        /// OfficeArt record, not as a top-level BIFF record.
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.NOTAVAILABLE;
            }
        }

        /// <summary>
        /// Recomputed on every call from the children that are set at that moment. It is the total
        /// byte count Write produces, header included.
        /// </summary>
        public int Size
        {
            get
            {
                // Starts at 8 for the record header. With no children set, the size is 8 and Write
                // emits a header with recLen 0.
                int num = 8;
                if (this.shapeGroup != null)
                {
                    num += this.shapeGroup.Size;
                }
                if (this.shapeProp != null)
                {
                    num += this.shapeProp.Size;
                }
                if (this.deletedShape != null)
                {
                    num += this.deletedShape.Size;
                }
                if (this.shapePrimaryOptions != null)
                {
                    num += this.shapePrimaryOptions.Size;
                }
                if (this.shapeSecondaryOptions1 != null)
                {
                    num += this.shapeSecondaryOptions1.Size;
                }
                if (this.shapeTertiaryOptions1 != null)
                {
                    num += this.shapeTertiaryOptions1.Size;
                }
                if (this.childAnchor != null)
                {
                    num += this.childAnchor.Size;
                }
                if (this.clientAnchor != null)
                {
                    num += this.clientAnchor.Size;
                }
                if (this.clientData != null)
                {
                    num += this.clientData.Size;
                }
                if (this.clientTextbox != null)
                {
                    num += this.clientTextbox.Size;
                }
                if (this.shapeSecondaryOptions2 != null)
                {
                    num += this.shapeSecondaryOptions2.Size;
                }
                if (this.shapeTertiaryOptions2 != null)
                {
                    num += this.shapeTertiaryOptions2.Size;
                }
                return num;
            }
        }

        /// <summary>
        /// Copies the container field by field. Only the primary options are cloned as well; every
        /// other child, the anchor and the header stay shared with the original, so changing them
        /// through the copy changes the original too.
        /// </summary>
        public object Clone()
        {
            OfficeArtSpContainer officeArtSpContainer = (OfficeArtSpContainer)base.MemberwiseClone();
            if (this.shapePrimaryOptions != null)
            {
                // Gives the copy its own property table, so changes to the copy's primary options
                // do not reach the original.
                officeArtSpContainer.shapePrimaryOptions = (OfficeArtFOPT)this.shapePrimaryOptions.Clone();
            }
            return officeArtSpContainer;
        }
    }

    /// <summary>
    /// Solver container: a header whose recInstance holds the rule count, followed by that many
    /// connector, arc or callout rule records.
    /// </summary>
    [CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class OfficeArtSolverContainer : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        private OfficeArtRecordHeader _recordHeader;

        /// <summary>
        /// Each entry is one of OfficeArtFConnectorRule, OfficeArtFArcRule or
        /// OfficeArtFCalloutRule, depending on what Read found at that position.
        /// </summary>
        private IOfficeDrawingStructure[] _rules;

        public OfficeArtRecordHeader RecordHeader
        {
            get
            {
                return this._recordHeader;
            }
            set
            {
                this._recordHeader = value;
            }
        }

        /// <summary>
        /// Write and Size go through every element, so the array must be non-null and contain no
        /// null entries before either is called.
        /// </summary>
        public IOfficeDrawingStructure[] Rules
        {
            get
            {
                return this._rules;
            }
            set
            {
                this._rules = value;
            }
        }

        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.SolverContainer;
            }
        }

        /// <summary>
        /// The rule count comes from recInstance, not recLen, and recLen is not checked while
        /// reading. Each rule's type is found by probing for the three known rule types in turn.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            this.RecordHeader = new OfficeArtRecordHeader();
            this.RecordHeader.Read(reader);
            // A recInstance of 0 gives an empty array and the loop reads nothing.
            this.Rules = new IOfficeDrawingStructure[this.RecordHeader.recInstance];
            for (int i = 0; i < this.Rules.Length; i++)
            {
                // Connector, arc and callout rules are probed in that order. The first one that
                // matches picks the class.
                if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ConnectorRule, reader))
                {
                    this.Rules[i] = new OfficeArtFConnectorRule();
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ArcRule, reader))
                {
                    this.Rules[i] = new OfficeArtFArcRule();
                }
                else
                {
                    // A record that is none of the three rule types stops the read with an
                    // exception. Rules read before it stay in the array, and the later entries
                    // stay null.
                    if (!OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.CalloutRule, reader))
                    {
                        throw new Exception();
                    }
                    this.Rules[i] = new OfficeArtFCalloutRule();
                }
                // The rule reads its own header and body from the stream.
                this.Rules[i].Read(reader);
            }
        }

        /// <summary>
        /// Byte-array version of the read above: it picks each rule's class with the same probes
        /// and returns the offset after the last rule.
        /// </summary>
        public int Read(byte[] buffer, int offset)
        {
            this.RecordHeader = new OfficeArtRecordHeader();
            offset = this.RecordHeader.Read(buffer, offset);
            // The array length is recInstance, and the while loop runs once for each slot.
            this.Rules = new IOfficeDrawingStructure[this.RecordHeader.recInstance];
            int num = 0;
            int num2 = this.Rules.Length;
            while (num < num2)
            {
                if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ConnectorRule, buffer, offset))
                {
                    this.Rules[num] = new OfficeArtFConnectorRule();
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ArcRule, buffer, offset))
                {
                    this.Rules[num] = new OfficeArtFArcRule();
                }
                else
                {
                    if (!OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.CalloutRule, buffer, offset))
                    {
                        throw new Exception();
                    }
                    this.Rules[num] = new OfficeArtFCalloutRule();
                }
                // Rules are stored as IOfficeDrawingStructure, so the buffer overload is reached
                // by casting. The returned offset moves on to the next rule.
                offset = ((IBiff8StructureOptimizedSupport)this.Rules[num]).Read(buffer, offset);
                num++;
            }
            return offset;
        }

        /// <summary>
        /// Writing into a byte array always throws. The BinaryWriter overload is the only writer.
        /// </summary>
        public int Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Updates the header from the current array before writing, so rules added or removed
        /// after Read give a correct count and length.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            // The count is cast to ushort, which keeps only its low 16 bits.
            this.RecordHeader.recInstance = (ushort)this.Rules.Length;
            this.RecordHeader.recType = this.OfficeDrawingType;
            // recLen is the sum of the rule sizes. Example: two rules of 24 bytes each give Size
            // 56 and recLen 48.
            this.RecordHeader.recLen = (uint)(this.Size - 8);
            this.RecordHeader.Write(writer);
            for (int i = 0; i < this.Rules.Length; i++)
            {
                this.Rules[i].Write(writer);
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
        /// 8 header bytes plus each rule's own Size.
        /// </summary>
        public int Size
        {
            get
            {
                int num = 8;
                for (int i = 0; i < this.Rules.Length; i++)
                {
                    num += this.Rules[i].Size;
                }
                return num;
            }
        }
    }

    /// <summary>
    /// Group-shape rectangle: a header followed by four signed 32-bit coordinates in the order
    /// left, top, right, bottom. Its Size is always 24.
    /// </summary>
    [CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class OfficeArtFSPGR : IOfficeDrawingStructure, IBiff8Structure
    {
        private OfficeArtRecordHeader _recordHeader;

        private int _xLeft;

        private int _yTop;

        private int _xRight;

        private int _yBottom;

        public OfficeArtRecordHeader RecordHeader
        {
            get
            {
                return this._recordHeader;
            }
            set
            {
                this._recordHeader = value;
            }
        }

        public int xLeft
        {
            get
            {
                return this._xLeft;
            }
            set
            {
                this._xLeft = value;
            }
        }

        public int yTop
        {
            get
            {
                return this._yTop;
            }
            set
            {
                this._yTop = value;
            }
        }

        public int xRight
        {
            get
            {
                return this._xRight;
            }
            set
            {
                this._xRight = value;
            }
        }

        public int yBottom
        {
            get
            {
                return this._yBottom;
            }
            set
            {
                this._yBottom = value;
            }
        }

        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.ShapeGroup;
            }
        }

        /// <summary>
        /// Reads the header, then the four coordinates as little-endian Int32 values, in the same
        /// order Write uses.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            this.RecordHeader = new OfficeArtRecordHeader();
            this.RecordHeader.Read(reader);
            this.xLeft = reader.ReadInt32();
            this.yTop = reader.ReadInt32();
            this.xRight = reader.ReadInt32();
            this.yBottom = reader.ReadInt32();
        }

        /// <summary>
        /// Same layout as Read(BinaryReader), but decoded by hand from a byte array. It returns the
        /// offset after the 24 bytes. The shape container calls it by this name rather than through
        /// a Read(byte[], int) overload.
        /// </summary>
        internal int ReadFromBuffer(byte[] buffer, int offset)
        {
            this.RecordHeader = new OfficeArtRecordHeader();
            offset = this.RecordHeader.Read(buffer, offset);
            // C# evaluates the operands from left to right, so offset++ reads the four bytes in
            // order, lowest byte first, matching BinaryReader.ReadInt32. The top byte shifted by
            // 24 lands in the sign bit. Example: bytes FF FF FF FF give 255 + 65280 + 16711680 +
            // (-16777216) = -1.
            this.xLeft = buffer[offset++] + (buffer[offset++] << 8) + (buffer[offset++] << 16) + ((buffer[offset++]) << 24);
            this.yTop = buffer[offset++] + (buffer[offset++] << 8) + (buffer[offset++] << 16) + ((buffer[offset++]) << 24);
            this.xRight = buffer[offset++] + (buffer[offset++] << 8) + (buffer[offset++] << 16) + ((buffer[offset++]) << 24);
            this.yBottom = buffer[offset++] + (buffer[offset++] << 8) + (buffer[offset++] << 16) + ((buffer[offset++]) << 24);
            return offset;
        }

        /// <summary>
        /// Writes a fixed 24-byte record: the header with recLen 16, then the four coordinates as
        /// little-endian Int32 values in the order Read expects them.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            this.RecordHeader.recType = this.OfficeDrawingType;
            // Always 24 - 8 = 16, the four 4-byte coordinates.
            this.RecordHeader.recLen = (uint)(this.Size - 8);
            this.RecordHeader.Write(writer);
            writer.Write(this.xLeft);
            writer.Write(this.yTop);
            writer.Write(this.xRight);
            writer.Write(this.yBottom);
        }

        public BiffRec Type
        {
            get
            {
                return BiffRec.NOTAVAILABLE;
            }
        }

        /// <summary>
        /// Fixed size: the 8-byte header plus four 4-byte integers. The shape container adds this
        /// value to its running count when it reads or sizes a group record.
        /// </summary>
        public int Size
        {
            get
            {
                return 24;
            }
        }
    }
}
