/*
 * Reads and writes a formula token naming an external name: a token byte, a 16-bit ixti index and
 * a 32-bit name index, seven bytes matching Size. Read and Write use that same order. ixti_bak is
 * neither read nor written here, so it holds whatever a caller stores.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	[CLSCompliant(false)]
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class PtgNameX : IPtgStructure, IBiff8Structure
	{
		#region fields

		Ptg _Ptg;
		PtgDataType _dataType;
		ushort _ixti;
        private ushort? _ixti_bak; // original ixti
        uint _nameIndex;
		#endregion

		#region IPtgStructure members

		public Ptg Ptg
		{
			get { return _Ptg; }
			set { _Ptg = value; }
		}

		public PtgDataType DataType
		{
			get { return _dataType; }
			set { _dataType = value; }
		}


		public ushort ixti
		{
			get { return _ixti; }
			set { _ixti = value; }
		}


        /// <summary> 
        ///  Used to save original index (ixti) of ref in ExternSheet table.
        /// </summary>
        public ushort? ixti_bak
        {
            get { return _ixti_bak; }
            set { _ixti_bak = value; }
        }

 
        public uint nameIndex
        {
            get { return _nameIndex; }
            set { _nameIndex = value; }
        }
        #endregion

        #region IBiff8Structure Members

        public void Read(BinaryReader reader)
        {
            byte ptgVal = reader.ReadByte();
            this.Ptg = (Ptg)ptgVal;
            // Bits 5-6 of the token byte give the data type. They stay in Ptg, so Write carries
            // them back out.
            this.DataType = (PtgDataType)(byte)((ptgVal & 0x60) >> 5);
            // ixti comes before nameIndex in the stream, and Write keeps that order.
            ixti = reader.ReadUInt16();
            this.nameIndex = reader.ReadUInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)(ushort)Ptg);
            // Write emits Ptg's low byte, so a changed DataType reaches the output only if Ptg is
            // changed to match.
            writer.Write(ixti);
            writer.Write(nameIndex);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 7; }
        }

        #endregion
    }
}
