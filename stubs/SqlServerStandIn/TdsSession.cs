// Stand-in for SQL Server (TDS server over SQLite): one client connection. It answers the pre-login without
// encryption, takes any login, and runs SQL batches and RPC calls against the database the login named.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class TdsSession
    {
        private const byte PacketSqlBatch = 1;
        private const byte PacketRpc = 3;
        private const byte PacketReply = 4;
        private const byte PacketAttention = 6;
        private const byte PacketLogin7 = 16;
        private const byte PacketPrelogin = 18;
        private const int ReplyPacketSize = 4096;
        private const string ServerName = "SqlServerStandIn";

        private readonly TcpClient _client;
        private readonly Stream _stream;
        private readonly DatabaseCatalog _catalog;
        private readonly ushort _spid;
        private SqlDatabase _database;

        public TdsSession(TcpClient client, DatabaseCatalog catalog, ushort spid)
        {
            _client = client;
            _stream = client.GetStream();
            _catalog = catalog;
            _spid = spid;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte[] payload = ReadMessage(out byte type);
                    if (payload == null)
                    {
                        break;
                    }
                    switch (type)
                    {
                        case PacketPrelogin:
                            // The reply says encryption is not supported, so a client that
                            // requires encryption cannot connect, even though SQL Server could
                            // offer it.
                            SendMessage(PreloginReply());
                            break;
                        case PacketLogin7:
                            SendMessage(Login(payload));
                            break;
                        case PacketSqlBatch:
                            SendMessage(Batch(payload));
                            break;
                        case PacketRpc:
                            SendMessage(Rpc(payload));
                            break;
                        case PacketAttention:
                            var attention = new TdsTokenWriter();
                            // The attention is only acknowledged. Each request runs to completion
                            // before the next message is read, so nothing is cancelled the way SQL
                            // Server cancels a running batch.
                            attention.DoneToken(TdsTokenWriter.Done, TdsTokenWriter.DoneAttention, 0, 0);
                            SendMessage(attention.ToArray());
                            break;
                        default:
                            // Other request types get an error. One example is transaction manager
                            // requests, which SqlClient sends for BeginTransaction.
                            var refused = new TdsTokenWriter();
                            refused.Error(40000, 16, "Request type " + type + " is not taken by this server.", ServerName, "");
                            refused.DoneToken(TdsTokenWriter.Done, TdsTokenWriter.DoneError, 0, 0);
                            SendMessage(refused.ToArray());
                            break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                _client.Close();
            }
        }

        /// <summary>VERSION, ENCRYPTION = not supported, INSTOPT = the default instance, MARS off.</summary>
        private static byte[] PreloginReply()
        {
            byte[][] options =
            {
                new byte[] { 11, 0, 0x0B, 0xB8, 0, 0 },
                new byte[] { 2 },
                new byte[] { 0 },
                new byte[] { 0 },
            };
            byte[] tokens = { 0, 1, 2, 4 };
            var reply = new MemoryStream();
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                reply.WriteByte(tokens[i]);
                reply.WriteByte((byte)(offset >> 8));
                reply.WriteByte((byte)offset);
                reply.WriteByte((byte)(options[i].Length >> 8));
                reply.WriteByte((byte)options[i].Length);
                offset += options[i].Length;
            }
            reply.WriteByte(0xFF);
            foreach (byte[] option in options)
            {
                reply.Write(option, 0, option.Length);
            }
            return reply.ToArray();
        }

        /// <summary>LOGIN7: takes the database and packet size asked for; user and password are not checked.</summary>
        private byte[] Login(byte[] payload)
        {
            // User name and password are never checked and any login is accepted, whereas SQL
            // Server rejects wrong credentials.
            int packetSize = BitConverter.ToInt32(payload, 8);
            string database = Encoding.Unicode.GetString(payload, BitConverter.ToUInt16(payload, 68), BitConverter.ToUInt16(payload, 70) * 2);
            if (database.Length == 0)
            {
                database = "master";
            }
            var reply = new TdsTokenWriter();
            try
            {
                _database = _catalog.Get(database);
            }
            catch (Exception ex)
            {
                reply.Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. " + ex.Message, ServerName, "");
                reply.DoneToken(TdsTokenWriter.Done, TdsTokenWriter.DoneError, 0, 0);
                return reply.ToArray();
            }
            reply.EnvChange(1, database, "master");
            reply.EnvChangeCollation();
            reply.LoginAck(ServerName);
            reply.EnvChange(4, packetSize.ToString(), ReplyPacketSize.ToString());
            reply.DoneToken(TdsTokenWriter.Done, TdsTokenWriter.DoneFinal, 0, 0);
            return reply.ToArray();
        }

        private byte[] Batch(byte[] payload)
        {
            int headers = BitConverter.ToInt32(payload, 0);
            string sql = Encoding.Unicode.GetString(payload, headers, payload.Length - headers);
            var reply = new TdsTokenWriter();
            try
            {
                WriteResult(reply, _database.Execute(sql, null), false);
            }
            catch (Exception ex)
            {
                // Each failure is reported as error 50000 carrying SQLite's message, not the error
                // number SQL Server would give.
                reply.Error(50000, 16, ex.Message, ServerName, "");
                reply.DoneToken(TdsTokenWriter.Done, TdsTokenWriter.DoneError, 0, 0);
            }
            return reply.ToArray();
        }

        /// <summary>sp_executesql runs its first parameter with the named ones after the declaration list; any
        /// other call runs the stored procedure of that name.</summary>
        private byte[] Rpc(byte[] payload)
        {
            var reply = new TdsTokenWriter();
            string procedure = "";
            try
            {
                RpcRequest request = RpcRequest.Parse(payload);
                BatchResult result;
                if (request.ProcedureName == null && request.ProcedureId == RpcRequest.ExecuteSqlProcedureId
                    || string.Equals(request.ProcedureName, "sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    procedure = "sp_executesql";
                    // The declaration list in the second parameter is skipped, so the declared
                    // types are not checked or applied to the values.
                    var named = request.Parameters.GetRange(Math.Min(2, request.Parameters.Count), Math.Max(0, request.Parameters.Count - 2));
                    result = _database.Execute((string)request.Parameters[0].Value, named);
                }
                else if (request.ProcedureName != null && _database.HasProcedure(request.ProcedureName))
                {
                    procedure = request.ProcedureName;
                    result = _database.ExecuteProcedure(request.ProcedureName, request.Parameters);
                }
                else
                {
                    procedure = request.ProcedureName ?? ("#" + request.ProcedureId);
                    reply.Error(2812, 16, "Could not find stored procedure '" + procedure + "'.", ServerName, "");
                    reply.DoneToken(TdsTokenWriter.DoneProc, TdsTokenWriter.DoneError, 0, 0);
                    return reply.ToArray();
                }
                WriteResult(reply, result, true);
                // The return status is always 0 here, whereas SQL Server sends the value the
                // procedure returned.
                reply.ReturnStatus(0);
                reply.DoneToken(TdsTokenWriter.DoneProc, TdsTokenWriter.DoneFinal, 0, 0);
            }
            catch (Exception ex)
            {
                reply.Error(50000, 16, ex.Message, ServerName, procedure);
                reply.DoneToken(TdsTokenWriter.DoneProc, TdsTokenWriter.DoneError, 0, 0);
            }
            return reply.ToArray();
        }

        /// <summary>Each result set ends in a DONE carrying its row count; the rows changed follow in a DONE of
        /// their own. Inside a call every DONE is a DONEINPROC and more follows; a batch ends with a final DONE.</summary>
        private static void WriteResult(TdsTokenWriter reply, BatchResult result, bool inProcedure)
        {
            var dones = new List<KeyValuePair<ushort, long>>();
            foreach (ResultSet set in result.ResultSets)
            {
                reply.ColumnMetadata(set);
                foreach (object[] row in set.Rows)
                {
                    reply.Row(set, row);
                }
                bool last = !inProcedure && result.RecordsAffected < 0 && set == result.ResultSets[result.ResultSets.Count - 1];
                reply.DoneToken(inProcedure ? TdsTokenWriter.DoneInProc : TdsTokenWriter.Done,
                    (ushort)(TdsTokenWriter.DoneCount | (last ? 0 : TdsTokenWriter.DoneMore)), TdsTokenWriter.CommandSelect, set.Rows.Count);
            }
            if (result.RecordsAffected >= 0)
            {
                reply.DoneToken(inProcedure ? TdsTokenWriter.DoneInProc : TdsTokenWriter.Done,
                    (ushort)(TdsTokenWriter.DoneCount | (inProcedure ? TdsTokenWriter.DoneMore : 0)), 0, result.RecordsAffected);
            }
            else if (result.ResultSets.Count == 0 && !inProcedure)
            {
                reply.DoneToken(TdsTokenWriter.Done, TdsTokenWriter.DoneFinal, 0, 0);
            }
        }

        private byte[] ReadMessage(out byte type)
        {
            type = 0;
            var message = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (!ReadExactly(header, 8))
                {
                    return null;
                }
                type = header[0];
                int length = (header[2] << 8) | header[3];
                var body = new byte[length - 8];
                if (!ReadExactly(body, body.Length))
                {
                    return null;
                }
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int got = _stream.Read(buffer, read, count - read);
                if (got <= 0)
                {
                    return false;
                }
                read += got;
            }
            return true;
        }

        private void SendMessage(byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int chunk = Math.Min(ReplyPacketSize - 8, payload.Length - offset);
                bool last = offset + chunk >= payload.Length;
                int length = chunk + 8;
                byte[] header = { PacketReply, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, (byte)(_spid >> 8), (byte)_spid, packetId++, 0 };
                _stream.Write(header, 0, header.Length);
                _stream.Write(payload, offset, chunk);
                offset += chunk;
            }
            while (offset < payload.Length);
            _stream.Flush();
        }
    }
}
