// A stand-in for SQL Server for this project's tests (not a product).
// Little-endian reading of a TDS message payload and writing of the token stream sent back.

using System;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class PayloadReader
    {
        private readonly byte[] _data;

        public PayloadReader(byte[] data)
        {
            _data = data;
        }

        public int Position { get; set; }

        public bool AtEnd
        {
            get { return Position >= _data.Length; }
        }

        public byte PeekByte()
        {
            return _data[Position];
        }

        public byte ReadByte()
        {
            return _data[Position++];
        }

        public byte[] ReadBytes(int count)
        {
            if (count < 0 || Position + count > _data.Length)
            {
                throw new InvalidDataException("TDS message is shorter than its contents say");
            }
            var result = new byte[count];
            Buffer.BlockCopy(_data, Position, result, 0, count);
            Position += count;
            return result;
        }

        public ushort ReadUInt16()
        {
            ushort value = BitConverter.ToUInt16(_data, Position);
            Position += 2;
            return value;
        }

        public int ReadInt32()
        {
            int value = BitConverter.ToInt32(_data, Position);
            Position += 4;
            return value;
        }

        public ulong ReadUInt64()
        {
            ulong value = BitConverter.ToUInt64(_data, Position);
            Position += 8;
            return value;
        }

        public string ReadUnicode(int chars)
        {
            return Encoding.Unicode.GetString(ReadBytes(chars * 2));
        }

        public string ReadBVarChar()
        {
            return ReadUnicode(ReadByte());
        }

        // ALL_HEADERS (transaction descriptor, outstanding requests): read past, not used.
        public void SkipAllHeaders()
        {
            int total = BitConverter.ToInt32(_data, Position);
            Position += total;
        }
    }

    internal sealed class TokenWriter
    {
        public const byte Done = 0xFD;
        public const byte DoneProc = 0xFE;
        public const byte DoneInProc = 0xFF;
        public const ushort DoneMore = 0x01;
        public const ushort DoneError = 0x02;
        public const ushort DoneCount = 0x10;
        public const ushort DoneAttention = 0x20;
        public const ushort CmdSelect = 0xC1;
        public const ushort CmdExecute = 0xE0;

        private readonly MemoryStream _stream = new MemoryStream();

        public TokenWriter()
        {
            Out = new BinaryWriter(_stream, Encoding.Unicode);
        }

        public BinaryWriter Out { get; private set; }

        public long Mark()
        {
            Out.Flush();
            return _stream.Length;
        }

        public void TruncateTo(long mark)
        {
            Out.Flush();
            _stream.SetLength(mark);
            _stream.Position = mark;
        }

        public byte[] ToArray()
        {
            Out.Flush();
            return _stream.ToArray();
        }

        public void BVarChar(string s)
        {
            Out.Write((byte)s.Length);
            Out.Write(Encoding.Unicode.GetBytes(s));
        }

        public void UsVarChar(string s)
        {
            Out.Write((ushort)s.Length);
            Out.Write(Encoding.Unicode.GetBytes(s));
        }

        public void DoneToken(byte token, ushort status, ushort command, long count)
        {
            Out.Write(token);
            Out.Write(status);
            Out.Write(command);
            Out.Write(count);
        }

        public void Error(int number, byte state, string message, string procedure)
        {
            Out.Write((byte)0xAA);
            Out.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + 1 + procedure.Length * 2 + 4));
            Out.Write(number);
            Out.Write(state);
            // Severity is always 16, the server name empty and the line number 1 in this stub,
            // unlike SQL Server, which reports each error's own severity, its server name and the
            // line of the batch that failed.
            Out.Write((byte)16);
            UsVarChar(message);
            BVarChar("");
            BVarChar(procedure);
            Out.Write(1);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            Out.Write((byte)0xE3);
            Out.Write((ushort)(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2));
            Out.Write(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Out.Write((byte)0xE3);
            Out.Write((ushort)(1 + 1 + newValue.Length + 1 + oldValue.Length));
            Out.Write(type);
            Out.Write((byte)newValue.Length);
            Out.Write(newValue);
            Out.Write((byte)oldValue.Length);
            Out.Write(oldValue);
        }

        public void LoginAck(string programName)
        {
            Out.Write((byte)0xAD);
            Out.Write((ushort)(1 + 4 + 1 + programName.Length * 2 + 4));
            Out.Write((byte)1);
            Out.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(programName);
            Out.Write(new byte[] { 14, 0, 0x03, 0xE8 });
        }

        public void ReturnStatus(int value)
        {
            Out.Write((byte)0x79);
            Out.Write(value);
        }

        public void ColMetadata(string[] names, TdsType[] types)
        {
            Out.Write((byte)0x81);
            Out.Write((ushort)names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                Out.Write(0);
                Out.Write((ushort)0x0009);
                types[i].WriteTypeInfo(Out);
                BVarChar(names[i]);
            }
        }

        public void Row(TdsType[] types, object[] values)
        {
            Out.Write((byte)0xD1);
            for (int i = 0; i < types.Length; i++)
            {
                types[i].WriteValue(Out, values[i]);
            }
        }

        public void ReturnValue(ushort ordinal, string name, TdsType type, object value)
        {
            Out.Write((byte)0xAC);
            Out.Write(ordinal);
            BVarChar(name);
            Out.Write((byte)0x01);
            Out.Write(0);
            Out.Write((ushort)0x0009);
            type.WriteTypeInfo(Out);
            type.WriteValue(Out, value);
        }
    }
}
