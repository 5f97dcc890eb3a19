// Stand-in for SQL Server (TDS server over SQLite): writes the tokens of a server reply (TDS 7.4) that
// System.Data.SqlClient reads: ENVCHANGE, LOGINACK, ERROR, COLMETADATA, ROW, RETURNSTATUS and the DONE family.
using System;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class TdsTokenWriter
    {
        public const byte Done = 0xFD;
        public const byte DoneProc = 0xFE;
        public const byte DoneInProc = 0xFF;
        public const ushort DoneFinal = 0x00;
        public const ushort DoneMore = 0x01;
        public const ushort DoneError = 0x02;
        public const ushort DoneCount = 0x10;
        public const ushort DoneAttention = 0x20;
        public const ushort CommandSelect = 0xC1;

        /// <summary>Latin1_General_CI_AS; every text column goes out as nvarchar, so it names no code page in use.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private static readonly DateTime DateTimeBase = new DateTime(1900, 1, 1);

        private readonly MemoryStream _buffer = new MemoryStream();
        private readonly BinaryWriter _out;

        public TdsTokenWriter()
        {
            _out = new BinaryWriter(_buffer, Encoding.Unicode);
        }

        public byte[] ToArray()
        {
            _out.Flush();
            return _buffer.ToArray();
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            _out.Write((byte)0xE3);
            _out.Write((ushort)(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2));
            _out.Write(type);
            WriteBVarChar(newValue);
            WriteBVarChar(oldValue);
        }

        public void EnvChangeCollation()
        {
            _out.Write((byte)0xE3);
            _out.Write((ushort)(1 + 1 + Collation.Length + 1));
            _out.Write((byte)7);
            _out.Write((byte)Collation.Length);
            _out.Write(Collation);
            _out.Write((byte)0);
        }

        public void LoginAck(string programName)
        {
            _out.Write((byte)0xAD);
            _out.Write((ushort)(1 + 4 + 1 + programName.Length * 2 + 4));
            _out.Write((byte)1);
            _out.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(programName);
            // The server version sent in LOGINACK is a fixed byte run in this stub, whereas SQL
            // Server reports its own build.
            _out.Write(new byte[] { 11, 0, 0x0B, 0xB8 });
        }

        public void Error(int number, byte severity, string message, string serverName, string procedureName)
        {
            _out.Write((byte)0xAA);
            _out.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + serverName.Length * 2 + 1 + procedureName.Length * 2 + 4));
            _out.Write(number);
            _out.Write((byte)1);
            _out.Write(severity);
            _out.Write((ushort)message.Length);
            _out.Write(Encoding.Unicode.GetBytes(message));
            WriteBVarChar(serverName);
            WriteBVarChar(procedureName);
            // State and line number are always 1 in this stub, whereas SQL Server sends the
            // error's real state and the line of the batch where it arose.
            _out.Write(1);
        }

        public void ColumnMetadata(ResultSet set)
        {
            _out.Write((byte)0x81);
            _out.Write((ushort)set.Columns.Count);
            foreach (ResultColumn column in set.Columns)
            {
                _out.Write(0u);
                // Every column is sent with user type 0 and flagged nullable, whereas SQL Server
                // sets these from the column's definition.
                _out.Write((ushort)0x0001);
                Type type = column.DataType;
                if (type == typeof(int) || type == typeof(long))
                {
                    _out.Write((byte)0x26);
                    _out.Write((byte)(type == typeof(int) ? 4 : 8));
                }
                else if (type == typeof(double))
                {
                    _out.Write((byte)0x6D);
                    _out.Write((byte)8);
                }
                else if (type == typeof(decimal))
                {
                    _out.Write((byte)0x6A);
                    _out.Write((byte)17);
                    // Every decimal column is announced with precision 38 whatever the source
                    // holds, whereas SQL Server sends the column's declared precision.
                    _out.Write((byte)38);
                    _out.Write(column.Scale);
                }
                else if (type == typeof(bool))
                {
                    _out.Write((byte)0x68);
                    _out.Write((byte)1);
                }
                else if (type == typeof(DateTime))
                {
                    _out.Write((byte)0x6F);
                    _out.Write((byte)8);
                }
                else
                {
                    // Any type not matched above, strings included, goes out as nvarchar in this
                    // stub, whereas SQL Server describes each column by its own type.
                    _out.Write((byte)0xE7);
                    _out.Write((ushort)(column.IsLong ? 0xFFFF : 8000));
                    _out.Write(Collation);
                }
                WriteBVarChar(column.Name);
            }
        }

        public void Row(ResultSet set, object[] values)
        {
            _out.Write((byte)0xD1);
            for (int i = 0; i < values.Length; i++)
            {
                ResultColumn column = set.Columns[i];
                object value = values[i];
                Type type = column.DataType;
                if (type == typeof(int) || type == typeof(long) || type == typeof(double) || type == typeof(bool) || type == typeof(DateTime))
                {
                    if (value == null)
                    {
                        _out.Write((byte)0);
                    }
                    else if (type == typeof(int))
                    {
                        _out.Write((byte)4);
                        _out.Write((int)value);
                    }
                    else if (type == typeof(long))
                    {
                        _out.Write((byte)8);
                        _out.Write((long)value);
                    }
                    else if (type == typeof(double))
                    {
                        _out.Write((byte)8);
                        _out.Write((double)value);
                    }
                    else if (type == typeof(bool))
                    {
                        _out.Write((byte)1);
                        _out.Write((bool)value ? (byte)1 : (byte)0);
                    }
                    else
                    {
                        TimeSpan since = (DateTime)value - DateTimeBase;
                        _out.Write((byte)8);
                        _out.Write((int)Math.Floor(since.TotalDays));
                        _out.Write((uint)Math.Round((since - TimeSpan.FromDays(Math.Floor(since.TotalDays))).TotalMilliseconds * 0.3));
                    }
                }
                else if (type == typeof(decimal))
                {
                    WriteDecimal((decimal?)value, column.Scale);
                }
                else if (column.IsLong)
                {
                    WritePlpString((string)value);
                }
                else if (value == null)
                {
                    _out.Write((ushort)0xFFFF);
                }
                else
                {
                    byte[] text = Encoding.Unicode.GetBytes((string)value);
                    _out.Write((ushort)text.Length);
                    _out.Write(text);
                }
            }
        }

        public void ReturnStatus(int status)
        {
            _out.Write((byte)0x79);
            _out.Write(status);
        }

        public void DoneToken(byte token, ushort status, ushort command, long count)
        {
            _out.Write(token);
            _out.Write(status);
            _out.Write(command);
            _out.Write(count);
        }

        private void WriteDecimal(decimal? value, byte scale)
        {
            if (value == null)
            {
                _out.Write((byte)0);
                return;
            }
            decimal scaled = decimal.Truncate(Math.Abs(value.Value) * (decimal)Math.Pow(10, scale));
            int[] bits = decimal.GetBits(scaled);
            _out.Write((byte)17);
            _out.Write(value.Value < 0 ? (byte)0 : (byte)1);
            _out.Write(bits[0]);
            _out.Write(bits[1]);
            _out.Write(bits[2]);
            _out.Write(0);
        }

        private void WritePlpString(string value)
        {
            if (value == null)
            {
                _out.Write(ulong.MaxValue);
                return;
            }
            byte[] text = Encoding.Unicode.GetBytes(value);
            _out.Write((ulong)text.Length);
            if (text.Length > 0)
            {
                _out.Write(text.Length);
                _out.Write(text);
            }
            _out.Write(0);
        }

        private void WriteBVarChar(string value)
        {
            _out.Write((byte)value.Length);
            _out.Write(Encoding.Unicode.GetBytes(value));
        }
    }
}
