// Stand-in for SQL Server (TDS server over SQLite): one remote procedure call as SqlClient sends it: a stored
// procedure by name, or sp_executesql (procedure id 10) for a command text with parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class RpcRequest
    {
        public const int ExecuteSqlProcedureId = 10;

        private static readonly DateTime DateTimeBase = new DateTime(1900, 1, 1);

        public string ProcedureName { get; private set; }

        public int ProcedureId { get; private set; }

        /// <summary>Name (with its @) and value of each parameter, in the order sent; unnamed ones have "".</summary>
        public List<KeyValuePair<string, object>> Parameters { get; } = new List<KeyValuePair<string, object>>();

        /// <summary>Reads an RPC message: ALL_HEADERS, the procedure, its option flags and the parameters.</summary>
        public static RpcRequest Parse(byte[] payload)
        {
            var request = new RpcRequest();
            var reader = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
            reader.BaseStream.Position = reader.ReadInt32();
            ushort nameLength = reader.ReadUInt16();
            if (nameLength == 0xFFFF)
            {
                request.ProcedureId = reader.ReadUInt16();
            }
            else
            {
                request.ProcedureName = Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
            }
            // Option flags such as WITH RECOMPILE are read and skipped, and they have no effect.
            reader.ReadUInt16();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                // The status byte is dropped, so a parameter marked for output is treated as input
                // and no value comes back for it, whereas SQL Server returns output values to the
                // caller.
                reader.ReadByte();
                request.Parameters.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
            }
            return request;
        }

        /// <summary>TYPE_INFO and value of one parameter, for the types SqlClient sends for string, int, long,
        /// decimal, double, bool and DateTime values.</summary>
        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                    {
                        ushort maxLength = reader.ReadUInt16();
                        reader.ReadBytes(5);
                        if (maxLength == 0xFFFF)
                        {
                            return ReadPlpText(reader);
                        }
                        ushort length = reader.ReadUInt16();
                        return length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
                    }
                case 0x63: // NTEXT
                    {
                        reader.ReadInt32();
                        reader.ReadBytes(5);
                        int length = reader.ReadInt32();
                        return length == -1 ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
                    }
                case 0x26: // INTN
                    {
                        reader.ReadByte();
                        byte length = reader.ReadByte();
                        switch (length)
                        {
                            case 0: return null;
                            case 1: return (long)reader.ReadByte();
                            case 2: return (long)reader.ReadInt16();
                            case 4: return (long)reader.ReadInt32();
                            default: return reader.ReadInt64();
                        }
                    }
                case 0x68: // BITN
                    {
                        reader.ReadByte();
                        return reader.ReadByte() == 0 ? null : (object)(reader.ReadByte() != 0);
                    }
                case 0x6D: // FLTN
                    {
                        reader.ReadByte();
                        byte length = reader.ReadByte();
                        return length == 0 ? null : length == 4 ? reader.ReadSingle() : (object)reader.ReadDouble();
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        reader.ReadByte();
                        reader.ReadByte();
                        byte scale = reader.ReadByte();
                        byte length = reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        bool positive = reader.ReadByte() == 1;
                        var magnitude = new byte[16];
                        reader.Read(magnitude, 0, length - 1);
                        return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, scale);
                    }
                case 0x6F: // DATETIMN
                    {
                        reader.ReadByte();
                        byte length = reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        if (length == 4)
                        {
                            return DateTimeBase.AddDays(reader.ReadUInt16()).AddMinutes(reader.ReadUInt16());
                        }
                        return DateTimeBase.AddDays(reader.ReadInt32()).AddMilliseconds(reader.ReadUInt32() / 0.3);
                    }
                default:
                    // Any other type code throws here, for example varbinary, uniqueidentifier or
                    // datetime2, although SQL Server takes all of these.
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not taken by this server.");
            }
        }

        private static string ReadPlpText(BinaryReader reader)
        {
            if (reader.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            var text = new MemoryStream();
            for (int chunk = reader.ReadInt32(); chunk != 0; chunk = reader.ReadInt32())
            {
                text.Write(reader.ReadBytes(chunk), 0, chunk);
            }
            return Encoding.Unicode.GetString(text.ToArray());
        }
    }
}
