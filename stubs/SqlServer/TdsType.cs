// A stand-in for SQL Server for this project's tests (not a product).
// TDS TYPE_INFO and values: read from RPC parameters, written for columns and output parameters.

using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn
{
    internal sealed class TdsType
    {
        public const byte Null = 0x1F;
        public const byte Guid = 0x24;
        public const byte IntN = 0x26;
        public const byte DateN = 0x28;
        public const byte TimeN = 0x29;
        public const byte DateTime2N = 0x2A;
        public const byte DateTimeOffsetN = 0x2B;
        public const byte BitN = 0x68;
        public const byte DecimalN = 0x6A;
        public const byte NumericN = 0x6C;
        public const byte FltN = 0x6D;
        public const byte MoneyN = 0x6E;
        public const byte DateTimeN = 0x6F;
        public const byte Image = 0x22;
        public const byte Text = 0x23;
        public const byte NText = 0x63;
        public const byte BigVarBinary = 0xA5;
        public const byte BigVarChar = 0xA7;
        public const byte BigBinary = 0xAD;
        public const byte BigChar = 0xAF;
        public const byte NVarChar = 0xE7;
        public const byte NChar = 0xEF;
        public const byte Xml = 0xF1;

        // SQL_Latin1_General_CP1_CI_AS, the collation announced at login and used for every string column.
        public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private const ushort MaxLength = 0xFFFF;
        private static readonly DateTime DateTimeEpoch = new DateTime(1900, 1, 1);
        /// <summary>
        /// Varchar, char and text values are read and written in code page 1252 whatever collation
        /// the client sends, whereas SQL Server takes the code page from the collation.
        /// </summary>
        private static readonly Encoding Ansi = Encoding.GetEncoding(1252);

        public byte Type;
        public int Length;
        public byte Precision;
        public byte Scale;
        public byte[] Collation;

        // A fixed-length type sent by the client: its value has no length prefix.
        private bool _fixed;

        private TdsType(byte type, int length)
        {
            Type = type;
            Length = length;
        }

        public static TdsType NVarCharOf(int chars)
        {
            return new TdsType(NVarChar, chars > 0 && chars <= 4000 ? chars * 2 : MaxLength) { Collation = DefaultCollation };
        }

        private bool IsUShortLength
        {
            get
            {
                return Type == BigVarBinary || Type == BigVarChar || Type == BigBinary || Type == BigChar || Type == NVarChar || Type == NChar;
            }
        }

        private bool IsLongLength
        {
            get { return Type == Image || Type == Text || Type == NText; }
        }

        private bool IsPlp
        {
            get { return Type == Xml || (IsUShortLength && Length == MaxLength); }
        }

        public static TdsType Read(PayloadReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case Null:
                    return new TdsType(Null, 0) { _fixed = true };
                case 0x30:
                    return new TdsType(IntN, 1) { _fixed = true };
                case 0x34:
                    return new TdsType(IntN, 2) { _fixed = true };
                case 0x38:
                    return new TdsType(IntN, 4) { _fixed = true };
                case 0x7F:
                    return new TdsType(IntN, 8) { _fixed = true };
                case 0x32:
                    return new TdsType(BitN, 1) { _fixed = true };
                case 0x3B:
                    return new TdsType(FltN, 4) { _fixed = true };
                case 0x3E:
                    return new TdsType(FltN, 8) { _fixed = true };
                case 0x7A:
                    return new TdsType(MoneyN, 4) { _fixed = true };
                case 0x3C:
                    return new TdsType(MoneyN, 8) { _fixed = true };
                case 0x3A:
                    return new TdsType(DateTimeN, 4) { _fixed = true };
                case 0x3D:
                    return new TdsType(DateTimeN, 8) { _fixed = true };
                case Guid:
                case IntN:
                case BitN:
                case FltN:
                case MoneyN:
                case DateTimeN:
                    return new TdsType(type, r.ReadByte());
                case DecimalN:
                case NumericN:
                    return new TdsType(DecimalN, r.ReadByte()) { Precision = r.ReadByte(), Scale = r.ReadByte() };
                case DateN:
                    return new TdsType(DateN, 3);
                case TimeN:
                case DateTime2N:
                case DateTimeOffsetN:
                    return new TdsType(type, 0) { Scale = r.ReadByte() };
                case BigVarBinary:
                case BigBinary:
                    return new TdsType(type, r.ReadUInt16());
                case BigVarChar:
                case BigChar:
                case NVarChar:
                case NChar:
                    return new TdsType(type, r.ReadUInt16()) { Collation = r.ReadBytes(5) };
                case Text:
                case NText:
                    return new TdsType(type, r.ReadInt32()) { Collation = r.ReadBytes(5) };
                case Image:
                    return new TdsType(type, r.ReadInt32());
                case Xml:
                    // Schema information for typed XML is read and discarded, so values are not
                    // validated against an XML schema collection as they are in SQL Server.
                    if (r.ReadByte() != 0)
                    {
                        r.ReadBVarChar();
                        r.ReadBVarChar();
                        r.ReadUnicode(r.ReadUInt16());
                    }
                    return new TdsType(Xml, 0);
                default:
                    // Types outside this list are refused with NotSupportedException, where SQL
                    // Server accepts them. These include sql_variant, CLR user-defined types and
                    // table-valued parameters.
                    throw new NotSupportedException(string.Format("TDS type 0x{0:X2} is not supported by the SQL Server stand-in", type));
            }
        }

        // The TDS type a MariaDB result column is sent as.
        public static TdsType ForColumn(MySqlDbColumn column)
        {
            int size = column.ColumnSize ?? 0;
            switch (column.ProviderType)
            {
                case MySqlDbType.Bool:
                    return new TdsType(BitN, 1);
                case MySqlDbType.Bit:
                    return size == 1 ? new TdsType(BitN, 1) : new TdsType(IntN, 8);
                case MySqlDbType.Byte:
                case MySqlDbType.UByte:
                    return new TdsType(IntN, 1);
                case MySqlDbType.Int16:
                    return new TdsType(IntN, 2);
                case MySqlDbType.UInt16:
                case MySqlDbType.Int24:
                case MySqlDbType.UInt24:
                case MySqlDbType.Int32:
                case MySqlDbType.Year:
                    return new TdsType(IntN, 4);
                case MySqlDbType.UInt32:
                case MySqlDbType.Int64:
                    return new TdsType(IntN, 8);
                case MySqlDbType.UInt64:
                    return Decimal(20, 0);
                case MySqlDbType.Decimal:
                case MySqlDbType.NewDecimal:
                    int precision = Math.Min(Math.Max(column.NumericPrecision ?? 38, 1), 38);
                    return Decimal((byte)precision, (byte)Math.Min(column.NumericScale ?? 0, precision));
                case MySqlDbType.Float:
                    return new TdsType(FltN, 4);
                case MySqlDbType.Double:
                    return new TdsType(FltN, 8);
                case MySqlDbType.Date:
                case MySqlDbType.Newdate:
                case MySqlDbType.DateTime:
                case MySqlDbType.Timestamp:
                    return new TdsType(DateTimeN, 8);
                case MySqlDbType.Time:
                    return new TdsType(TimeN, 0) { Scale = 7 };
                case MySqlDbType.Guid:
                    return new TdsType(Guid, 16);
                case MySqlDbType.Binary:
                case MySqlDbType.VarBinary:
                case MySqlDbType.TinyBlob:
                case MySqlDbType.Blob:
                case MySqlDbType.MediumBlob:
                case MySqlDbType.LongBlob:
                    return new TdsType(BigVarBinary, size > 0 && size <= 8000 ? size : MaxLength);
                default:
                    return NVarCharOf(size);
            }
        }

        // The type an output parameter goes back as: the client's own, widened where the value needs it.
        public TdsType ForReturnValue(object value)
        {
            if (Type == Null)
            {
                return NVarCharOf(0);
            }
            if (Type == DecimalN && value is decimal)
            {
                int scale = (decimal.GetBits((decimal)value)[3] >> 16) & 0xFF;
                return Decimal(38, (byte)Math.Max(scale, Scale));
            }
            if ((Type == NVarChar || Type == NChar) && !IsPlp && value != null && value != DBNull.Value)
            {
                int chars = Convert.ToString(value, CultureInfo.InvariantCulture).Length;
                return chars * 2 > Length ? NVarCharOf(chars) : this;
            }
            if (Type == Text || Type == NText || Type == Image)
            {
                return Type == Image ? new TdsType(BigVarBinary, MaxLength) : NVarCharOf(0);
            }
            return this;
        }

        private static TdsType Decimal(byte precision, byte scale)
        {
            int length = precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;
            return new TdsType(DecimalN, length) { Precision = precision, Scale = scale };
        }

        public void WriteTypeInfo(BinaryWriter w)
        {
            w.Write(Type);
            switch (Type)
            {
                case Guid:
                case IntN:
                case BitN:
                case FltN:
                case MoneyN:
                case DateTimeN:
                    w.Write((byte)Length);
                    break;
                case DecimalN:
                    w.Write((byte)Length);
                    w.Write(Precision);
                    w.Write(Scale);
                    break;
                case TimeN:
                case DateTime2N:
                case DateTimeOffsetN:
                    w.Write(Scale);
                    break;
                case BigVarBinary:
                case BigBinary:
                    w.Write((ushort)Length);
                    break;
                case BigVarChar:
                case BigChar:
                case NVarChar:
                case NChar:
                    w.Write((ushort)Length);
                    w.Write(Collation ?? DefaultCollation);
                    break;
                case Xml:
                    w.Write((byte)0);
                    break;
            }
        }

        public object ReadValue(PayloadReader r)
        {
            byte[] data;
            if (Type == Null)
            {
                return DBNull.Value;
            }
            if (_fixed)
            {
                data = r.ReadBytes(Length);
            }
            else if (IsPlp)
            {
                data = ReadPlp(r);
            }
            else if (IsUShortLength)
            {
                ushort length = r.ReadUInt16();
                data = length == 0xFFFF ? null : r.ReadBytes(length);
            }
            else if (IsLongLength)
            {
                int length = r.ReadInt32();
                data = length == -1 ? null : r.ReadBytes(length);
            }
            else
            {
                byte length = r.ReadByte();
                data = length == 0 ? null : r.ReadBytes(length);
            }
            return data == null ? DBNull.Value : Decode(data);
        }

        private static byte[] ReadPlp(PayloadReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            var buffer = new MemoryStream();
            int chunk;
            while ((chunk = r.ReadInt32()) != 0)
            {
                buffer.Write(r.ReadBytes(chunk), 0, chunk);
            }
            return buffer.ToArray();
        }

        // A client value as the .NET value handed to MySqlConnector.
        private object Decode(byte[] d)
        {
            switch (Type)
            {
                case IntN:
                    switch (d.Length)
                    {
                        case 1:
                            return d[0];
                        case 2:
                            return BitConverter.ToInt16(d, 0);
                        case 4:
                            return BitConverter.ToInt32(d, 0);
                        default:
                            return BitConverter.ToInt64(d, 0);
                    }
                case BitN:
                    return d[0] != 0;
                case FltN:
                    return d.Length == 4 ? (object)BitConverter.ToSingle(d, 0) : BitConverter.ToDouble(d, 0);
                case MoneyN:
                    long money = d.Length == 4 ? BitConverter.ToInt32(d, 0) : ((long)BitConverter.ToInt32(d, 0) << 32) | BitConverter.ToUInt32(d, 4);
                    return money / 10000m;
                case DecimalN:
                    var magnitude = new int[4];
                    Buffer.BlockCopy(d, 1, magnitude, 0, d.Length - 1);
                    // Only values of 29 digits or more use the fourth 32-bit word. They are
                    // rejected here because a .NET decimal holds 96 bits, while SQL Server takes
                    // decimals of up to 38 digits. A scale above 28 also fails, in the decimal
                    // constructor.
                    if (magnitude[3] != 0)
                    {
                        throw new OverflowException("decimal parameter is too large for MariaDB's client");
                    }
                    return new decimal(magnitude[0], magnitude[1], magnitude[2], d[0] == 0, Scale);
                case DateTimeN:
                    if (d.Length == 4)
                    {
                        return DateTimeEpoch.AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2));
                    }
                    long milliseconds = (BitConverter.ToUInt32(d, 4) * 10L + 1) / 3;
                    return DateTimeEpoch.AddDays(BitConverter.ToInt32(d, 0)).AddMilliseconds(milliseconds);
                case DateN:
                    return ReadDate(d, 0);
                case TimeN:
                    return new TimeSpan(ReadTime(d, 0, d.Length));
                case DateTime2N:
                    return ReadDate(d, d.Length - 3).AddTicks(ReadTime(d, 0, d.Length - 3));
                case DateTimeOffsetN:
                    // The offset is added to the UTC clock time and then dropped, so the value
                    // reaches MariaDB as a plain DateTime. SQL Server keeps the offset with the
                    // value.
                    DateTime utc = ReadDate(d, d.Length - 5).AddTicks(ReadTime(d, 0, d.Length - 5));
                    return utc.AddMinutes(BitConverter.ToInt16(d, d.Length - 2));
                case Guid:
                    return new System.Guid(d).ToString();
                case NVarChar:
                case NChar:
                case NText:
                case Xml:
                    return Encoding.Unicode.GetString(d);
                case BigVarChar:
                case BigChar:
                case Text:
                    return Ansi.GetString(d);
                default:
                    return d;
            }
        }

        private static DateTime ReadDate(byte[] d, int offset)
        {
            int days = d[offset] | (d[offset + 1] << 8) | (d[offset + 2] << 16);
            return DateTime.MinValue.AddDays(days);
        }

        private long ReadTime(byte[] d, int offset, int count)
        {
            long units = 0;
            for (int i = count - 1; i >= 0; i--)
            {
                units = (units << 8) | d[offset + i];
            }
            for (int s = Scale; s < 7; s++)
            {
                units *= 10;
            }
            return units;
        }

        public void WriteValue(BinaryWriter w, object value)
        {
            if (value == null || value == DBNull.Value)
            {
                if (IsPlp)
                {
                    w.Write(ulong.MaxValue);
                }
                else if (IsUShortLength)
                {
                    w.Write((ushort)0xFFFF);
                }
                else
                {
                    w.Write((byte)0);
                }
                return;
            }
            byte[] d = Encode(value);
            if (IsPlp)
            {
                w.Write((ulong)d.Length);
                if (d.Length > 0)
                {
                    w.Write(d.Length);
                    w.Write(d);
                }
                w.Write(0);
            }
            else if (IsUShortLength)
            {
                w.Write((ushort)d.Length);
                w.Write(d);
            }
            else
            {
                w.Write((byte)d.Length);
                w.Write(d);
            }
        }

        private byte[] Encode(object v)
        {
            IFormatProvider inv = CultureInfo.InvariantCulture;
            switch (Type)
            {
                case IntN:
                    long n = Convert.ToInt64(v, inv);
                    switch (Length)
                    {
                        case 1:
                            return new[] { checked((byte)n) };
                        case 2:
                            return BitConverter.GetBytes(checked((short)n));
                        case 4:
                            return BitConverter.GetBytes(checked((int)n));
                        default:
                            return BitConverter.GetBytes(n);
                    }
                case BitN:
                    return new[] { Convert.ToBoolean(v, inv) ? (byte)1 : (byte)0 };
                case FltN:
                    return Length == 4 ? BitConverter.GetBytes(Convert.ToSingle(v, inv)) : BitConverter.GetBytes(Convert.ToDouble(v, inv));
                case MoneyN:
                    long money = (long)decimal.Round(Convert.ToDecimal(v, inv) * 10000m);
                    if (Length == 4)
                    {
                        return BitConverter.GetBytes(checked((int)money));
                    }
                    var m = new byte[8];
                    Buffer.BlockCopy(BitConverter.GetBytes((int)(money >> 32)), 0, m, 0, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes((uint)money), 0, m, 4, 4);
                    return m;
                case DecimalN:
                    return EncodeDecimal(Convert.ToDecimal(v, inv));
                case DateTimeN:
                    DateTime t = ToDateTime(v);
                    if (Length == 4)
                    {
                        var small = new byte[4];
                        Buffer.BlockCopy(BitConverter.GetBytes(checked((ushort)(t.Date - DateTimeEpoch).Days)), 0, small, 0, 2);
                        Buffer.BlockCopy(BitConverter.GetBytes((ushort)Math.Round(t.TimeOfDay.TotalMinutes)), 0, small, 2, 2);
                        return small;
                    }
                    int days = (t.Date - DateTimeEpoch).Days;
                    long ticks = (long)Math.Round(t.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    if (ticks >= 300L * 86400)
                    {
                        days++;
                        ticks = 0;
                    }
                    var dt = new byte[8];
                    Buffer.BlockCopy(BitConverter.GetBytes(days), 0, dt, 0, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes((uint)ticks), 0, dt, 4, 4);
                    return dt;
                case DateN:
                    return DateBytes(ToDateTime(v));
                case TimeN:
                    TimeSpan span = v is TimeSpan ? (TimeSpan)v : ToDateTime(v).TimeOfDay;
                    if (span < TimeSpan.Zero || span.Days > 0)
                    {
                        throw new OverflowException("TIME value " + span + " is outside SQL Server's time range");
                    }
                    return TimeBytes(span.Ticks);
                case DateTime2N:
                    DateTime dt2 = ToDateTime(v);
                    return Concat(TimeBytes(dt2.TimeOfDay.Ticks), DateBytes(dt2));
                case DateTimeOffsetN:
                    DateTime dto = ToDateTime(v);
                    // The clock time is written as if it were UTC, with an offset of zero, so the
                    // offset of a DateTimeOffset value is lost. SQL Server sends the UTC time
                    // together with the stored offset.
                    return Concat(Concat(TimeBytes(dto.TimeOfDay.Ticks), DateBytes(dto)), new byte[2]);
                case Guid:
                    return (v is System.Guid ? (System.Guid)v : System.Guid.Parse(Convert.ToString(v, inv))).ToByteArray();
                case BigVarChar:
                case BigChar:
                    return Ansi.GetBytes(Convert.ToString(v, inv));
                case BigVarBinary:
                case BigBinary:
                    return v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
                default:
                    return Encoding.Unicode.GetBytes(v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", inv) : Convert.ToString(v, inv));
            }
        }

        private static DateTime ToDateTime(object v)
        {
            return v is DateTimeOffset ? ((DateTimeOffset)v).DateTime : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
        }

        private byte[] EncodeDecimal(decimal value)
        {
            value = decimal.Round(value, Math.Min((int)Scale, 28), MidpointRounding.AwayFromZero);
            int[] bits = decimal.GetBits(value);
            int valueScale = (bits[3] >> 16) & 0xFF;
            var mantissa = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            mantissa *= BigInteger.Pow(10, Scale - valueScale);
            byte[] magnitude = mantissa.ToByteArray();
            int size = Length - 1;
            int used = magnitude.Length;
            while (used > 0 && magnitude[used - 1] == 0)
            {
                used--;
            }
            if (used > size)
            {
                throw new OverflowException("decimal value " + value + " does not fit DECIMAL(" + Precision + "," + Scale + ")");
            }
            var d = new byte[Length];
            d[0] = value < 0 ? (byte)0 : (byte)1;
            Buffer.BlockCopy(magnitude, 0, d, 1, used);
            return d;
        }

        private static byte[] DateBytes(DateTime t)
        {
            int days = (t.Date - DateTime.MinValue).Days;
            return new[] { (byte)days, (byte)(days >> 8), (byte)(days >> 16) };
        }

        private byte[] TimeBytes(long ticks)
        {
            for (int s = Scale; s < 7; s++)
            {
                ticks /= 10;
            }
            int size = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
            var d = new byte[size];
            for (int i = 0; i < size; i++)
            {
                d[i] = (byte)(ticks >> (8 * i));
            }
            return d;
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            var result = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, result, 0, a.Length);
            Buffer.BlockCopy(b, 0, result, a.Length, b.Length);
            return result;
        }
    }
}
