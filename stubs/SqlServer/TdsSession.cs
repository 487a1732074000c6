// A stand-in for SQL Server for this project's tests (not a product).
// One client connection: TDS packets in and out, PRELOGIN, LOGIN7, RPC, SQL batch, transaction manager, attention.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace SqlServerStandIn
{
    internal sealed class TdsSession
    {
        private const byte SqlBatch = 0x01;
        private const byte Rpc = 0x03;
        private const byte Reply = 0x04;
        private const byte Attention = 0x06;
        private const byte TransactionManager = 0x0E;
        private const byte Login7 = 0x10;
        private const byte PreLogin = 0x12;
        private const byte StatusEndOfMessage = 0x01;
        private const byte StatusResetConnection = 0x08;

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly string _connectionString;
        private readonly int _spid;
        private int _packetSize = 4096;
        private int _requestedPacketSize = 4096;
        private MariaDb _db;

        public TdsSession(TcpClient client, string connectionString, int spid)
        {
            _client = client;
            _stream = client.GetStream();
            _connectionString = connectionString;
            _spid = spid;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte status;
                byte[] payload;
                while (ReadMessage(out type, out status, out payload))
                {
                    if ((status & StatusResetConnection) != 0 && _db != null)
                    {
                        _db.Reset();
                    }
                    var tokens = new TokenWriter();
                    switch (type)
                    {
                        case PreLogin:
                            Send(PreLoginReply());
                            continue;
                        case Login7:
                            if (!Login(payload, tokens))
                            {
                                Send(tokens.ToArray());
                                return;
                            }
                            Send(tokens.ToArray());
                            _packetSize = _requestedPacketSize;
                            continue;
                        case Rpc:
                            RunRpc(new PayloadReader(payload), tokens);
                            break;
                        case SqlBatch:
                            var batch = new PayloadReader(payload);
                            batch.SkipAllHeaders();
                            string text = batch.ReadUnicode((payload.Length - batch.Position) / 2);
                            _db.RunText(text, new List<RpcParameter>(), tokens, TokenWriter.Done);
                            break;
                        case TransactionManager:
                            _db.Transaction(new PayloadReader(payload), tokens);
                            break;
                        case Attention:
                            // An attention only gets a DONE with the attention bit. Nothing is
                            // cancelled, because each request on this thread has been answered
                            // before the next message is read. SQL Server, by contrast, stops the
                            // request that is running.
                            tokens.DoneToken(TokenWriter.Done, TokenWriter.DoneAttention, 0, 0);
                            break;
                        default:
                            Console.Error.WriteLine("spid {0}: unexpected TDS message type 0x{1:X2}, closing", _spid, type);
                            return;
                    }
                    Send(tokens.ToArray());
                }
            }
            catch (IOException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("spid {0}: {1}", _spid, e);
            }
            finally
            {
                if (_db != null)
                {
                    _db.Dispose();
                }
                _client.Close();
            }
        }

        private void RunRpc(PayloadReader r, TokenWriter tokens)
        {
            string name;
            var parameters = new List<RpcParameter>();
            try
            {
                r.SkipAllHeaders();
                ushort nameLength = r.ReadUInt16();
                if (nameLength == 0xFFFF)
                {
                    ushort procId = r.ReadUInt16();
                    // Only procedure id 10 is mapped, to sp_executesql. Other ids that SQL Server
                    // knows, such as those of sp_prepare or sp_execute, are passed on to MariaDB
                    // under a name made of "#" and the id.
                    name = procId == 10 ? "sp_executesql" : "#" + procId;
                }
                else
                {
                    name = r.ReadUnicode(nameLength);
                }
                r.ReadUInt16();
                while (!r.AtEnd && r.PeekByte() != 0xFF && r.PeekByte() != 0xFE && r.PeekByte() != 0x80)
                {
                    var p = new RpcParameter();
                    p.Name = r.ReadBVarChar();
                    p.Output = (r.ReadByte() & 0x01) != 0;
                    p.Type = TdsType.Read(r);
                    p.Value = p.Type.ReadValue(r);
                    p.Ordinal = (ushort)parameters.Count;
                    parameters.Add(p);
                }
            }
            catch (Exception e)
            {
                tokens.Error(50000, 1, "The SQL Server stand-in could not read the RPC request: " + e.Message, "");
                tokens.DoneToken(TokenWriter.DoneProc, TokenWriter.DoneError, 0, 0);
                return;
            }
            if (name == "sp_executesql")
            {
                if (parameters.Count == 0)
                {
                    tokens.Error(50000, 1, "sp_executesql needs a statement", name);
                    tokens.DoneToken(TokenWriter.DoneProc, TokenWriter.DoneError, 0, 0);
                    return;
                }
                string text = Convert.ToString(parameters[0].Value);
                // The second parameter, the declaration string, is skipped instead of being parsed
                // as SQL Server does. The parameters from the third on are handed over without
                // being checked against it.
                _db.RunText(text, parameters.GetRange(Math.Min(2, parameters.Count), parameters.Count - Math.Min(2, parameters.Count)), tokens, TokenWriter.DoneProc);
                return;
            }
            _db.RunProcedure(name, parameters, tokens);
        }

        private bool Login(byte[] payload, TokenWriter tokens)
        {
            // Only the packet size and the initial database are read from LOGIN7. The user name
            // and password are ignored, so any login whose database MariaDB can open succeeds,
            // unlike SQL Server, which authenticates the login.
            var r = new PayloadReader(payload);
            r.Position = 8;
            int packetSize = r.ReadInt32();
            _requestedPacketSize = packetSize >= 512 && packetSize <= 32767 ? packetSize : 4096;
            r.Position = 68;
            int databaseOffset = r.ReadUInt16();
            int databaseLength = r.ReadUInt16();
            r.Position = databaseOffset;
            string database = r.ReadUnicode(databaseLength);

            try
            {
                _db = new MariaDb(_connectionString);
            }
            catch (Exception e)
            {
                tokens.Error(18456, 1, "Login failed: the SQL Server stand-in cannot reach MariaDB: " + e.Message, "");
                tokens.DoneToken(TokenWriter.Done, TokenWriter.DoneError, 0, 0);
                return false;
            }
            try
            {
                _db.UseDatabase(database);
            }
            catch (Exception e)
            {
                tokens.Error(4060, 1, "Cannot open database \"" + database + "\" requested by the login. The login failed. " + e.Message, "");
                tokens.DoneToken(TokenWriter.Done, TokenWriter.DoneError, 0, 0);
                return false;
            }
            tokens.EnvChange(1, _db.Database, "master");
            tokens.EnvChange(7, TdsType.DefaultCollation, new byte[0]);
            tokens.LoginAck("Microsoft SQL Server");
            tokens.EnvChange(4, _requestedPacketSize.ToString(), "4096");
            tokens.DoneToken(TokenWriter.Done, 0, 0, 0);
            return true;
        }

        private static byte[] PreLoginReply()
        {
            // Options VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID (empty), MARS (off).
            byte[][] options =
            {
                new byte[] { 14, 0, 0x03, 0xE8, 0, 0 },
                new byte[] { 2 },
                new byte[] { 0 },
                new byte[0],
                new byte[] { 0 },
            };
            var header = new MemoryStream();
            var data = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                header.WriteByte((byte)i);
                header.WriteByte((byte)((offset + data.Length) >> 8));
                header.WriteByte((byte)(offset + data.Length));
                header.WriteByte((byte)(options[i].Length >> 8));
                header.WriteByte((byte)options[i].Length);
                data.Write(options[i], 0, options[i].Length);
            }
            header.WriteByte(0xFF);
            data.WriteTo(header);
            return header.ToArray();
        }

        private bool ReadMessage(out byte type, out byte status, out byte[] payload)
        {
            type = 0;
            status = 0;
            payload = null;
            var body = new MemoryStream();
            var header = new byte[8];
            bool first = true;
            while (true)
            {
                if (!ReadExactly(header, 8))
                {
                    return false;
                }
                if (first)
                {
                    type = header[0];
                    status = header[1];
                    first = false;
                }
                int length = (header[2] << 8) | header[3];
                var chunk = new byte[Math.Max(length - 8, 0)];
                if (!ReadExactly(chunk, chunk.Length))
                {
                    return false;
                }
                body.Write(chunk, 0, chunk.Length);
                if ((header[1] & StatusEndOfMessage) != 0)
                {
                    payload = body.ToArray();
                    return true;
                }
            }
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = _stream.Read(buffer, done, count - done);
                if (n == 0)
                {
                    return false;
                }
                done += n;
            }
            return true;
        }

        private void Send(byte[] payload)
        {
            int room = _packetSize - 8;
            int offset = 0;
            byte packetId = 1;
            var output = new MemoryStream();
            do
            {
                int size = Math.Min(room, payload.Length - offset);
                bool last = offset + size >= payload.Length;
                output.WriteByte(Reply);
                output.WriteByte(last ? StatusEndOfMessage : (byte)0);
                output.WriteByte((byte)((size + 8) >> 8));
                output.WriteByte((byte)(size + 8));
                output.WriteByte((byte)(_spid >> 8));
                output.WriteByte((byte)_spid);
                output.WriteByte(packetId++);
                output.WriteByte(0);
                output.Write(payload, offset, size);
                offset += size;
            }
            while (offset < payload.Length);
            output.WriteTo(_stream);
            _stream.Flush();
        }
    }

    internal sealed class RpcParameter
    {
        public string Name;
        public ushort Ordinal;
        public bool Output;
        public TdsType Type;
        public object Value;
    }
}
