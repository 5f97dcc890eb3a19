/*
 * Turns formula token bytes into IPtgStructure objects and back. ReadPtgArray calls ReadPtg
 * repeatedly until the summed sizes of the parsed tokens reach the byte count. ReadPtg peeks the
 * identifier byte, picks a class for it, and rewinds so that class's Read consumes the identifier
 * itself; an unrecognized identifier yields null, which ends the array read. Writing hands each
 * token to its own Write in array order.
 */
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;

internal static class PtgSerializer
{
    /// <summary>
    /// cce is a byte count, compared against summed Size values, not a token count; with cce 8 and
    /// tokens of 3 and 5 bytes, the loop stops after two. readArrayData only reaches the PtgRef3d
    /// constructors.
    /// </summary>
    public static IPtgStructure[] ReadPtgArray(BinaryReader reader, bool readArrayData, int cce)
    {
        List<IPtgStructure> list = new List<IPtgStructure>();

        int len = 0;

        while (len < cce)
        {
            IPtgStructure structure = PtgSerializer.ReadPtg(reader, readArrayData);
            // An unknown token ends the read early; the tokens parsed so far are returned, and the
            // reader stays positioned at the unknown identifier byte.
            if (structure == null)
            {
                break;
            }
            list.Add(structure);
            len += structure.Size;
        }

        return list.ToArray();
    }

    public static IPtgStructure ReadPtg(BinaryReader reader, bool readArrayData)
    {

        Ptg ptg = (Ptg)reader.ReadByte();

        // The stream must support seeking; after the rewind the chosen class reads the identifier
        // again, and PtgMemFunc, for example, decodes DataType from its bits 5 and 6.
        reader.BaseStream.Seek(-1, SeekOrigin.Current);

        IPtgStructure obj = null;

        // The plain, V and A forms of each token map to the same class, which gets the identifier
        // byte in its own Read.
        switch (ptg)
        {
            case Ptg.Tbl:
                obj = new PtgTbl();
                break;
            case Ptg.Union:
                obj = new PtgUnion();
                break;
            case Ptg.Paren:
                obj = new PtgParen();
                break;
            case Ptg.Err:
                obj = new PtgErr();
                break;

            case Ptg.Name:
                obj = new PtgName();
                break;
            case Ptg.Ref:
                obj = new PtgRef();
                break;
            case Ptg.Area:
                obj = new PtgArea();
                break;
            case Ptg.MemFunc:
                obj = new PtgMemFunc();
                break;
            case Ptg.RefErr:
                obj = new PtgRefErr();
                break;
            case Ptg.AreaErr:
                obj = new PtgAreaErr();
                break;
            case Ptg.NameX:
                obj = new PtgNameX();
                break;
            case Ptg.Ref3d:
                obj = new PtgRef3d(readArrayData);
                break;
            case Ptg.Area3d:
                obj = new PtgArea3d();
                break;
            case Ptg.RefErr3d:
                obj = new PtgRefErr3d();
                break;
            case Ptg.AreaErr3d:
                obj = new PtgAreaErr3d();
                break;

            case Ptg.NameV:
                obj = new PtgName();
                break;
            case Ptg.RefV:
                obj = new PtgRef();
                break;
            case Ptg.AreaV:
                obj = new PtgArea();
                break;
            case Ptg.MemFuncV:
                obj = new PtgMemFunc();
                break;
            case Ptg.RefErrV:
                obj = new PtgRefErr();
                break;
            case Ptg.AreaErrV:
                obj = new PtgAreaErr();
                break;
            case Ptg.NameXV:
                obj = new PtgNameX();
                break;
            case Ptg.Ref3dV:
                obj = new PtgRef3d(readArrayData);
                break;
            case Ptg.Area3dV:
                obj = new PtgArea3d();
                break;
            case Ptg.RefErr3dV:
                obj = new PtgRefErr3d();
                break;
            case Ptg.AreaErr3dV:
                obj = new PtgAreaErr3d();
                break;

            case Ptg.NameA:
                obj = new PtgName();
                break;
            case Ptg.RefA:
                obj = new PtgRef();
                break;
            case Ptg.AreaA:
                obj = new PtgArea();
                break;
            case Ptg.MemFuncA:
                obj = new PtgMemFunc();
                break;
            case Ptg.RefErrA:
                obj = new PtgRefErr();
                break;
            case Ptg.AreaErrA:
                obj = new PtgAreaErr();
                break;
            case Ptg.NameXA:
                obj = new PtgNameX();
                break;
            case Ptg.Ref3dA:
                obj = new PtgRef3d(readArrayData);
                break;
            case Ptg.Area3dA:
                obj = new PtgArea3d();
                break;
            case Ptg.RefErr3dA:
                obj = new PtgRefErr3d();
                break;
            case Ptg.AreaErr3dA:
                obj = new PtgAreaErr3d();
                break;
        }
        // When no case matches, nothing past the peeked byte has been consumed and null is
        // returned.
        if (obj != null)
        {
            obj.Read(reader);
        }
        return obj;
    }

    /// <summary>
    /// Tokens are written back to back with no count or length prefix, so any byte count has to be
    /// written separately.
    /// </summary>
    public static void WritePtgArray(BinaryWriter writer, IPtgStructure[] ptgs)
    {
        foreach (IPtgStructure ptg in ptgs)
        {
            PtgSerializer.WritePtg(writer, ptg);
        }
    }

    /// <summary>
    /// Writing is left entirely to the token's own Write, which includes its identifier byte.
    /// </summary>
    public static void WritePtg(BinaryWriter writer, IPtgStructure ptg)
    {
        ptg.Write(writer);
    }
}
