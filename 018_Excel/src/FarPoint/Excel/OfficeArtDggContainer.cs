/*
 * Holds the drawing-group container: one record header followed by up to six optional child
 * records in a fixed order. Read and ReadFromBuffer both peek at the next child header through
 * OfficeArtRecordProbe, and parse a child only when its type matches the next expected slot. So a
 * child that appears out of this order is not picked up, and reading stops after the last match.
 * Write recomputes the header's type and length from Size before writing the children that are
 * present, in the same order. Size is the 8-byte header plus each non-null child's Size.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OfficeArtDggContainer : IOfficeDrawingStructure, IBiff8Structure
    {
        /// <summary>
        /// Rebuilt by Read. Write overwrites its recType and recLen, so it must be non-null before
        /// Write is called.
        /// </summary>
        private OfficeArtRecordHeader header;
        private OfficeArtFDGGBlock groupBlock;
        private OfficeArtBStoreContainer blipStoreContainer;
        private OfficeArtFOPT primaryOptions;
        private OfficeArtTertiaryFOPT tertiaryOptions;
        private OfficeArtColorMRUContainer colorMruContainer;
        private OfficeArtSplitMenuColorContainer splitMenuColors;

        public OfficeArtRecordHeader Header
        {
            get => this.header;
            set => this.header = value;
        }

        public OfficeArtFDGGBlock drawingGroup
        {
            get => this.groupBlock;
            set => this.groupBlock = value;
        }

        public OfficeArtBStoreContainer blipStore
        {
            get => this.blipStoreContainer;
            set => this.blipStoreContainer = value;
        }

        public OfficeArtFOPT drawingPrimaryOptions
        {
            get => this.primaryOptions;
            set => this.primaryOptions = value;
        }

        public OfficeArtTertiaryFOPT drawingTertiaryOptions
        {
            get => this.tertiaryOptions;
            set => this.tertiaryOptions = value;
        }

        public OfficeArtColorMRUContainer colorMRU
        {
            get => this.colorMruContainer;
            set => this.colorMruContainer = value;
        }

        public OfficeArtSplitMenuColorContainer splitColors
        {
            get => this.splitMenuColors;
            set => this.splitMenuColors = value;
        }

        public OfficeArtRecordType OfficeDrawingType => OfficeArtRecordType.DrawingGroupContainer;

        /// <summary>
        /// Needs a seekable stream, because each probe reads ahead and seeks back. The outer
        /// header's recLen is not used to bound the children.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            this.Header = new OfficeArtRecordHeader();
            this.Header.Read(reader);
            // Each probe leaves the stream position unchanged, and a child's own Read then
            // consumes its bytes, so the next probe looks at what follows it. When fewer than 8
            // bytes remain, probes return false and the remaining slots stay null.
            if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.DrawingGroup, reader))
            {
                this.drawingGroup = new OfficeArtFDGGBlock();
                this.drawingGroup.Read(reader);
            }
            if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipStoreEntryContainer, reader))
            {
                this.blipStore = new OfficeArtBStoreContainer();
                this.blipStore.Read(reader);
            }
            if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeProperties, reader))
            {
                this.drawingPrimaryOptions = new OfficeArtFOPT();
                this.drawingPrimaryOptions.Read(reader);
            }
            if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ShapeTertiaryProperties, reader))
            {
                this.drawingTertiaryOptions = new OfficeArtTertiaryFOPT();
                this.drawingTertiaryOptions.Read(reader);
            }
            if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.ColorMru, reader))
            {
                this.colorMRU = new OfficeArtColorMRUContainer();
                this.colorMRU.Read(reader);
            }
            if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.SplitMenuColor, reader))
            {
                this.splitColors = new OfficeArtSplitMenuColorContainer();
                this.splitColors.Read(reader);
            }
        }

        /// <summary>
        /// Byte-array form of Read. It parses from offset and returns the offset just past the last
        /// child parsed, or just past the header if no child matched.
        /// </summary>
        internal int ReadFromBuffer(byte[] buffer, int offset)
        {
            this.Header = new OfficeArtRecordHeader();
            offset = this.Header.Read(buffer, offset);
            // IsRecordOfTypeAt does not move offset, so only the child Read calls advance it.
            if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.DrawingGroup, buffer, offset))
            {
                this.drawingGroup = new OfficeArtFDGGBlock();
                offset = this.drawingGroup.Read(buffer, offset);
            }
            if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipStoreEntryContainer, buffer, offset))
            {
                this.blipStore = new OfficeArtBStoreContainer();
                offset = this.blipStore.Read(buffer, offset);
            }
            if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeProperties, buffer, offset))
            {
                this.drawingPrimaryOptions = new OfficeArtFOPT();
                offset = this.drawingPrimaryOptions.Read(buffer, offset);
            }
            if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ShapeTertiaryProperties, buffer, offset))
            {
                this.drawingTertiaryOptions = new OfficeArtTertiaryFOPT();
                offset = this.drawingTertiaryOptions.Read(buffer, offset);
            }
            if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.ColorMru, buffer, offset))
            {
                this.colorMRU = new OfficeArtColorMRUContainer();
                offset = this.colorMRU.Read(buffer, offset);
            }
            if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.SplitMenuColor, buffer, offset))
            {
                this.splitColors = new OfficeArtSplitMenuColorContainer();
                offset = this.splitColors.Read(buffer, offset);
            }
            return offset;
        }

        public void Write(BinaryWriter writer)
        {
            // The header fields are refreshed here so they match the children actually present;
            // recLen excludes the header's own 8 bytes. Example: with only a drawing group holding
            // two clusters (Size 40), Size is 48 and recLen is 40.
            this.Header.recType = this.OfficeDrawingType;
            this.Header.recLen = (uint)(this.Size - 8);
            this.Header.Write(writer);
            if (this.drawingGroup != null)
            {
                this.drawingGroup.Write(writer);
            }
            if (this.blipStore != null)
            {
                this.blipStore.Write(writer);
            }
            if (this.drawingPrimaryOptions != null)
            {
                this.drawingPrimaryOptions.Write(writer);
            }
            if (this.drawingTertiaryOptions != null)
            {
                this.drawingTertiaryOptions.Write(writer);
            }
            if (this.colorMRU != null)
            {
                this.colorMRU.Write(writer);
            }
            if (this.splitColors != null)
            {
                this.splitColors.Write(writer);
            }
        }

        /// <summary>
        /// Reports MSODRAWINGGROUP, while the child structures in these files report NOTAVAILABLE.
        /// </summary>
        public BiffRec Type => BiffRec.MSODRAWINGGROUP;

        public int Size
        {
            get
            {
                // Starts with 8 bytes for the container's own header.
                int size = 8;
                if (this.drawingGroup != null)
                {
                    size += this.drawingGroup.Size;
                }
                if (this.blipStore != null)
                {
                    size += this.blipStore.Size;
                }
                if (this.drawingPrimaryOptions != null)
                {
                    size += this.drawingPrimaryOptions.Size;
                }
                if (this.drawingTertiaryOptions != null)
                {
                    size += this.drawingTertiaryOptions.Size;
                }
                if (this.colorMRU != null)
                {
                    size += this.colorMRU.Size;
                }
                if (this.splitColors != null)
                {
                    size += this.splitColors.Size;
                }
                return size;
            }
        }
    }
}
