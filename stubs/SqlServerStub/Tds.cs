// Stand-in for SQL Server, used because no SQL Server runs on these machines.
// TDS encoding helpers: a byte writer, a reader for RPC parameters (TYPE_INFO + values, TVPs)
// and Ctx, which writes result sets (COLMETADATA + ROW) from a column spec.
using System.Numerics;
using System.Text;

namespace SqlServerStub;

sealed class W
{
    readonly MemoryStream _m = new();
    public void U8(byte b) => _m.WriteByte(b);
    public void U16(ushort v) { U8((byte)v); U8((byte)(v >> 8)); }
    public void U32(uint v) => Bytes(BitConverter.GetBytes(v));
    public void I32(int v) => Bytes(BitConverter.GetBytes(v));
    public void I64(long v) => Bytes(BitConverter.GetBytes(v));
    public void Bytes(byte[] b) => _m.Write(b, 0, b.Length);
    public void BVarChar(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16((ushort)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public byte[] ToArray() => _m.ToArray();
}

sealed class TypeInfo
{
    public byte Type;
    public int MaxLen;
    public byte Prec, Scale;
    public bool Fixed, Plp;
    public string? TvpName;
}

sealed class R(byte[] d)
{
    public int Pos;
    public byte U8() => d[Pos++];
    public int U16() { int v = BitConverter.ToUInt16(d, Pos); Pos += 2; return v; }
    public uint U32() { uint v = BitConverter.ToUInt32(d, Pos); Pos += 4; return v; }
    public ulong U64() { ulong v = BitConverter.ToUInt64(d, Pos); Pos += 8; return v; }
    public byte[] Take(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Str(int chars) { var s = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Str(U8());
    public void SkipAllHeaders() { int start = Pos; Pos = start + (int)U32(); }

    public TypeInfo TypeInfo()
    {
        var t = new TypeInfo { Type = U8() };
        switch (t.Type)
        {
            case 0x1F: t.Fixed = true; break;
            case 0x30: case 0x32: t.Fixed = true; t.MaxLen = 1; break;
            case 0x34: t.Fixed = true; t.MaxLen = 2; break;
            case 0x38: case 0x3B: case 0x3A: case 0x7A: t.Fixed = true; t.MaxLen = 4; break;
            case 0x7F: case 0x3E: case 0x3D: case 0x3C: t.Fixed = true; t.MaxLen = 8; break;
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: t.MaxLen = U8(); break;
            case 0x6A: case 0x6C: t.MaxLen = U8(); t.Prec = U8(); t.Scale = U8(); break;
            case 0x28: break;
            case 0x29: case 0x2A: case 0x2B: t.Scale = U8(); break;
            case 0xA5: case 0xAD: t.MaxLen = U16(); t.Plp = t.MaxLen == 0xFFFF; break;
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: t.MaxLen = U16(); t.Plp = t.MaxLen == 0xFFFF; Pos += 5; break;
            case 0xF3: BVarChar(); BVarChar(); t.TvpName = BVarChar(); break;
            default: throw new NotSupportedException($"TDS type 0x{t.Type:X2} is not supported by the stand-in");
        }
        return t;
    }

    public object? Value(TypeInfo t)
    {
        if (t.Type == 0xF3) return ReadTvp(t);
        byte[]? b;
        if (t.Fixed) b = Take(t.MaxLen);
        else if (t.Type is 0xA5 or 0xAD or 0xA7 or 0xAF or 0xE7 or 0xEF)
        {
            if (t.Plp)
            {
                ulong total = U64();
                if (total == ulong.MaxValue) return null;
                var ms = new MemoryStream();
                for (uint n; (n = U32()) != 0;) ms.Write(Take((int)n));
                b = ms.ToArray();
            }
            else
            {
                int n = U16();
                if (n == 0xFFFF) return null;
                b = Take(n);
            }
        }
        else
        {
            int n = U8();
            if (n == 0) return null;
            b = Take(n);
        }
        return Decode(t, b);
    }

    static object? Decode(TypeInfo t, byte[] b)
    {
        switch (t.Type)
        {
            case 0x1F: return null;
            case 0xE7: case 0xEF: return Encoding.Unicode.GetString(b);
            case 0xA7: case 0xAF: return Encoding.Latin1.GetString(b);
            case 0xA5: case 0xAD: return b;
            case 0x32: case 0x68: return b[0] != 0;
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                return b.Length switch { 1 => (int)b[0], 2 => (int)BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            case 0x3B: case 0x3E: case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x3C: case 0x7A: case 0x6E:
                return b.Length == 4 ? BitConverter.ToInt32(b) / 10000m
                    : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
            case 0x6A: case 0x6C:
            {
                var mag = new BigInteger(b.AsSpan(1), isUnsigned: true);
                var v = (decimal)mag / Pow10(t.Scale);
                return b[0] == 0 ? -v : v;
            }
            case 0x3D: case 0x3A: case 0x6F:
                if (b.Length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
            case 0x28: return DateFrom(b, 0);
            case 0x29: case 0x2A: case 0x2B:
            {
                int tl = t.Scale <= 2 ? 3 : t.Scale <= 4 ? 4 : 5;
                long units = 0;
                for (int i = tl - 1; i >= 0; i--) units = (units << 8) | b[i];
                var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - t.Scale));
                if (t.Type == 0x29) return time;
                var dt = DateFrom(b, tl) + time;
                return t.Type == 0x2B ? dt.AddMinutes(BitConverter.ToInt16(b, tl + 3)) : dt;
            }
            case 0x24: return new Guid(b);
        }
        return null;
    }

    static DateTime DateFrom(byte[] b, int o) => new DateTime(1, 1, 1).AddDays(b[o] | (b[o + 1] << 8) | (b[o + 2] << 16));
    internal static decimal Pow10(int n) { decimal p = 1; for (int i = 0; i < n; i++) p *= 10; return p; }

    Tvp ReadTvp(TypeInfo t)
    {
        var tvp = new Tvp { TypeName = t.TvpName ?? "" };
        int count = U16();
        var cols = new List<(TypeInfo ti, bool dflt)>();
        if (count != 0xFFFF)
            for (int i = 0; i < count; i++)
            {
                U32(); int flags = U16();
                var ti = TypeInfo(); BVarChar();
                cols.Add((ti, (flags & 0x200) != 0));
            }
        for (byte tok; (tok = U8()) != 0;)
        {
            if (tok == 0x10) Pos += U16() * 3;
            else if (tok == 0x11) Pos += U16() * 2;
        }
        while (U8() == 1)
        {
            var row = new object?[cols.Count];
            for (int i = 0; i < cols.Count; i++) row[i] = cols[i].dflt ? null : Value(cols[i].ti);
            tvp.Rows.Add(row);
        }
        return tvp;
    }
}

/// <summary>Parameters of one RPC call, by name (case-insensitive, without '@').</summary>
sealed class P
{
    readonly Dictionary<string, object?> _d = new(StringComparer.OrdinalIgnoreCase);
    public P(List<Param> ps) { foreach (var p in ps) _d[p.Name.TrimStart('@')] = p.Value; }
    public object? this[string n] => _d.TryGetValue(n, out var v) ? v : null;
    public bool Has(string n) => _d.ContainsKey(n);
    public int? Int(string n) => this[n] is { } v ? Convert.ToInt32(v) : null;
    public string? Str(string n) => this[n]?.ToString();
    public Tvp? Tvp(string n) => this[n] as Tvp;
}

/// <summary>Collects the tokens of one procedure's answer.</summary>
sealed class Ctx(W w)
{
    public readonly Dictionary<string, object?> Out = new(StringComparer.OrdinalIgnoreCase);
    public bool Failed;

    public void Error(int number, string msg, string proc)
    {
        Failed = true;
        var e = new W();
        e.I32(number); e.U8(number == 2812 ? (byte)62 : (byte)1); e.U8(16);
        e.UsVarChar(msg); e.BVarChar("SqlServerStub"); e.BVarChar(proc); e.I32(1);
        var b = e.ToArray();
        w.U8(0xAA); w.U16((ushort)b.Length); w.Bytes(b);
    }

    /// <summary>
    /// Writes one result set. spec: "Name:t,..." with t one of i=int, l=bigint, b=bit,
    /// d=decimal(38, scale fitted to the values), f=float, s=nvarchar (4000, or max when a value is longer), x=varbinary(max), t=datetime.
    /// </summary>
    public void Rows(string spec, IEnumerable<Row> rows)
    {
        var cols = spec.Split(',').Select(c => c.Split(':')).Select(a => (name: a[0].Trim(), t: a[1][0])).ToArray();
        var list = rows.ToList();
        var types = cols.Select(c => c.t == 's' && list.Any(r => (r.Get(c.name)?.ToString()?.Length ?? 0) > 4000) ? 'm' : c.t).ToArray();
        // decimal columns get the smallest scale (0..10) that holds every value, so 1500000 stays 1500000
        var scales = cols.Select(c => c.t != 'd' ? 0 : list.Select(r => r.Get(c.name)).Where(v => v != null)
            .Select(v => Math.Min(10, (int)(Convert.ToDecimal(v) / 1.000000000000000000000000000000000m).Scale)).DefaultIfEmpty(0).Max()).ToArray();
        w.U8(0x81); w.U16((ushort)cols.Length);
        for (int i = 0; i < cols.Length; i++)
        {
            w.U32(0); w.U16(1);
            switch (types[i])
            {
                case 'i': w.U8(0x26); w.U8(4); break;
                case 'l': w.U8(0x26); w.U8(8); break;
                case 'b': w.U8(0x68); w.U8(1); break;
                case 'd': w.U8(0x6A); w.U8(17); w.U8(38); w.U8((byte)scales[i]); break;
                case 'f': w.U8(0x6D); w.U8(8); break;
                case 't': w.U8(0x6F); w.U8(8); break;
                case 's': w.U8(0xE7); w.U16(8000); w.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                case 'm': w.U8(0xE7); w.U16(0xFFFF); w.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                case 'x': w.U8(0xA5); w.U16(0xFFFF); break;
                default: throw new ArgumentException("bad column type " + types[i]);
            }
            w.BVarChar(cols[i].name);
        }
        foreach (var r in list)
        {
            w.U8(0xD1);
            for (int i = 0; i < cols.Length; i++) Value(types[i], r.Get(cols[i].name), scales[i]);
        }
        Conn.Done(w, 0xFF, 0x11, 0xC1, list.Count);
    }

    void Value(char t, object? v, int scale)
    {
        if (v == null)
        {
            if (t == 's') w.U16(0xFFFF);
            else if (t is 'm' or 'x') w.I64(-1);
            else w.U8(0);
            return;
        }
        switch (t)
        {
            case 'i': w.U8(4); w.I32(Convert.ToInt32(v)); break;
            case 'l': w.U8(8); w.I64(Convert.ToInt64(v)); break;
            case 'b': w.U8(1); w.U8(ToBool(v) ? (byte)1 : (byte)0); break;
            case 'f': w.U8(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); break;
            case 'd':
            {
                decimal d = Convert.ToDecimal(v);
                var mag = new BigInteger(Math.Round(Math.Abs(d) * R.Pow10(scale))).ToByteArray(isUnsigned: true);
                var buf = new byte[16]; mag.CopyTo(buf, 0);
                w.U8(17); w.U8(d < 0 ? (byte)0 : (byte)1); w.Bytes(buf);
                break;
            }
            case 't':
            {
                var dt = v is DateTime x ? x : DateTime.Parse(v.ToString()!);
                w.U8(8); w.I32((dt.Date - new DateTime(1900, 1, 1)).Days);
                w.U32((uint)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3));
                break;
            }
            case 's': { var b = Encoding.Unicode.GetBytes(v.ToString()!); w.U16((ushort)b.Length); w.Bytes(b); break; }
            case 'm': case 'x':
            {
                var b = v as byte[] ?? (t == 'x' ? Convert.FromBase64String(v.ToString()!) : Encoding.Unicode.GetBytes(v.ToString()!));
                w.I64(b.Length);
                if (b.Length > 0) { w.U32((uint)b.Length); w.Bytes(b); }
                w.U32(0);
                break;
            }
        }
    }

    static bool ToBool(object v) => v is bool b ? b : v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(v) != 0;
}
