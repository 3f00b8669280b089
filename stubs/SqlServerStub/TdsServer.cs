// Stand-in for SQL Server, used because no SQL Server runs on these machines.
// A minimal TDS 7.4 server (no TLS) on 127.0.0.1: PRELOGIN, LOGIN7, RPC, SQL batch,
// transaction-manager requests and ATTENTION. Stored procedures are served from Procedures.cs.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace SqlServerStub;

public class TdsServer : IDisposable
{
    readonly int _port;
    readonly string _seedPath;
    TcpListener? _listener;
    JsonDocument? _seed;
    readonly Dictionary<string, Db> _dbs = new(StringComparer.OrdinalIgnoreCase);
    readonly List<TcpClient> _clients = new();
    volatile bool _stopped;

    public TdsServer(int port = 0, string? seedPath = null)
    {
        _port = port;
        _seedPath = seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
    }

    /// <summary>The port actually listened on (valid after Start).</summary>
    public int Port { get; private set; }

    public void Start()
    {
        var opts = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        if (File.Exists(_seedPath)) _seed = JsonDocument.Parse(File.ReadAllText(_seedPath), opts);
        else if (typeof(TdsServer).Assembly.GetManifestResourceStream("SqlServerStub.seed.json") is { } res)
            using (res) _seed = JsonDocument.Parse(res, opts);
        _listener = new TcpListener(IPAddress.Loopback, _port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        var t = new Thread(AcceptLoop) { IsBackground = true, Name = "tds-accept" };
        t.Start();
    }

    void AcceptLoop()
    {
        while (!_stopped)
        {
            TcpClient c;
            try { c = _listener!.AcceptTcpClient(); } catch { return; }
            c.NoDelay = true;
            lock (_clients) _clients.Add(c);
            var t = new Thread(() =>
            {
                try { new Conn(this, c.GetStream()).Run(); } catch { }
                finally { lock (_clients) _clients.Remove(c); c.Dispose(); }
            }) { IsBackground = true };
            t.Start();
        }
    }

    internal Db GetDb(string name)
    {
        lock (_dbs)
        {
            if (!_dbs.TryGetValue(name, out var db))
            {
                db = new Db();
                if (_seed != null && _seed.RootElement.TryGetProperty(name, out var el)) db.Load(el);
                _dbs[name] = db;
            }
            return db;
        }
    }

    public void Dispose()
    {
        _stopped = true;
        try { _listener?.Stop(); } catch { }
        lock (_clients) { foreach (var c in _clients) try { c.Dispose(); } catch { } _clients.Clear(); }
    }
}

/// <summary>One client connection.</summary>
sealed class Conn(TdsServer server, Stream s)
{
    int _packetSize = 4096;
    byte _packetId;
    Db? _db;
    long _tran;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    public void Run()
    {
        while (true)
        {
            var (type, reset, data) = ReadMessage();
            if (data == null) return;
            var w = new W();
            if (reset && type != 6) Env(w, 18, new byte[] { 0 }, new byte[] { 0 });
            switch (type)
            {
                case 18: PreLogin(w); break;
                case 16: Login(data, w); break;
                case 1: Done(w, 0xFD, 0, 0, 0); break;            // SQL batch: just DONE
                case 3: Rpc(data, w); break;
                case 14: Tran(data, w); break;
                case 6: Done(w, 0xFD, 0x20, 0, 0); break;          // attention acknowledged
                default: Done(w, 0xFD, 0, 0, 0); break;
            }
            Send(w.ToArray());
        }
    }

    (byte type, bool reset, byte[]? data) ReadMessage()
    {
        var ms = new MemoryStream();
        byte type = 0; bool reset = false, first = true;
        var hdr = new byte[8];
        while (true)
        {
            if (!ReadFull(hdr, 8)) return (0, false, null);
            int len = (hdr[2] << 8) | hdr[3];
            if (first) { type = hdr[0]; reset = (hdr[1] & 0x18) != 0; first = false; }
            var body = new byte[len - 8];
            if (!ReadFull(body, body.Length)) return (0, false, null);
            ms.Write(body);
            if ((hdr[1] & 1) != 0) return (type, reset, ms.ToArray());
        }
    }

    bool ReadFull(byte[] buf, int n)
    {
        int off = 0;
        while (off < n)
        {
            int r = s.Read(buf, off, n - off);
            if (r <= 0) return false;
            off += r;
        }
        return true;
    }

    void Send(byte[] data)
    {
        int max = _packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            var p = new byte[n + 8];
            p[0] = 4; p[1] = (byte)(last ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            p[4] = 0; p[5] = 0x33; p[6] = ++_packetId; p[7] = 0;
            Buffer.BlockCopy(data, off, p, 8, n);
            s.Write(p);
            off += n;
        } while (off < data.Length);
        s.Flush();
    }

    static void PreLogin(W w)
    {
        // options: VERSION, ENCRYPTION, INSTOPT, THREADID, MARS; 5*5+1 = 26 header bytes
        (byte tok, byte[] val)[] opts =
        {
            (0, new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }) /* ENCRYPT_NOT_SUP */,
            (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }),
        };
        int off = opts.Length * 5 + 1;
        foreach (var (tok, val) in opts)
        {
            w.U8(tok); w.U8((byte)(off >> 8)); w.U8((byte)off); w.U8(0); w.U8((byte)val.Length);
            off += val.Length;
        }
        w.U8(0xFF);
        foreach (var (_, val) in opts) w.Bytes(val);
    }

    void Login(byte[] d, W w)
    {
        int ps = BitConverter.ToInt32(d, 8);
        int dbOff = BitConverter.ToUInt16(d, 68), dbLen = BitConverter.ToUInt16(d, 70);
        string db = Encoding.Unicode.GetString(d, dbOff, dbLen * 2);
        if (db == "") db = "master";
        _db = server.GetDb(db);
        Env(w, 1, BVar(db), BVar("master"));
        var coll = new byte[6]; coll[0] = 5; Collation.CopyTo(coll, 1);
        Env(w, 7, coll, new byte[] { 0 });
        var ack = new W();
        ack.U8(1); ack.Bytes(new byte[] { 0x74, 0, 0, 4 }); ack.BVarChar("Microsoft SQL Server"); ack.Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
        var a = ack.ToArray();
        w.U8(0xAD); w.U16((ushort)a.Length); w.Bytes(a);
        if (ps >= 512 && ps <= 32767) _packetSize = ps;
        Env(w, 4, BVar(_packetSize.ToString()), BVar("4096"));
        Done(w, 0xFD, 0, 0, 0);
    }

    void Tran(byte[] d, W w)
    {
        var r = new R(d);
        r.SkipAllHeaders();
        int req = r.U16();
        var desc = new byte[9]; desc[0] = 8;
        if (req == 5) // begin
        {
            _tran++;
            BitConverter.GetBytes(_tran).CopyTo(desc, 1);
            Env(w, 8, desc, new byte[] { 0 });
        }
        else if (req == 7 || req == 8) // commit / rollback (changes are not undone by this stand-in)
        {
            BitConverter.GetBytes(_tran).CopyTo(desc, 1);
            Env(w, (byte)(req == 7 ? 9 : 10), new byte[] { 0 }, desc);
        }
        Done(w, 0xFD, 0, 0, 0);
    }

    void Rpc(byte[] d, W w)
    {
        var r = new R(d);
        r.SkipAllHeaders();
        while (r.Pos < d.Length)
        {
            int nameLen = r.U16();
            string name = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "sp_unknown") : r.Str(nameLen);
            r.U16(); // option flags
            var ps = new List<Param>();
            while (r.Pos < d.Length)
            {
                byte b = d[r.Pos];
                if (b == 0x80 || b == 0xFF) { r.Pos++; break; }
                var p = new Param { Name = r.BVarChar(), Status = r.U8() };
                p.Type = r.TypeInfo();
                p.Value = r.Value(p.Type);
                ps.Add(p);
            }
            bool last = r.Pos >= d.Length;
            var ctx = new Ctx(w);
            string? error = null;
            var db = _db ?? server.GetDb("master");
            string key = name.ToLowerInvariant();
            if (key.StartsWith("dbo.")) key = key[4..];
            if (key.StartsWith("[dbo].")) key = key[6..];
            key = key.Trim('[', ']');
            if (name == "sp_executesql") { }
            else if (Procedures.All.TryGetValue(key, out var proc))
            {
                try { lock (db) proc(db, new P(ps), ctx); }
                catch (Exception e) { error = e.Message; ctx.Error(50000, "Stand-in procedure failed: " + e.Message, name); }
            }
            else ctx.Error(2812, $"Could not find stored procedure '{name}'.", "");
            // RETURNSTATUS, RETURNVALUEs, DONEPROC
            w.U8(0x79); w.I32(error == null && !ctx.Failed ? 0 : -6);
            for (int i = 0; i < ps.Count; i++)
            {
                var p = ps[i];
                if ((p.Status & 1) == 0) continue;
                ctx.Out.TryGetValue(p.Name.TrimStart('@'), out var v);
                w.U8(0xAC); w.U16((ushort)i); w.BVarChar(p.Name); w.U8(1); w.U32(0); w.U16(1);
                w.U8(0x26); w.U8(4);
                if (v == null) w.U8(0); else { w.U8(4); w.I32(Convert.ToInt32(v)); }
            }
            Done(w, 0xFE, (ushort)((last ? 0 : 1) | (ctx.Failed ? 2 : 0)), 0xE0, 0);
        }
    }

    static byte[] BVar(string s) { var w = new W(); w.BVarChar(s); return w.ToArray(); }

    static void Env(W w, byte type, byte[] nv, byte[] ov)
    {
        w.U8(0xE3); w.U16((ushort)(1 + nv.Length + ov.Length)); w.U8(type); w.Bytes(nv); w.Bytes(ov);
    }

    internal static void Done(W w, byte token, ushort status, ushort cmd, long count)
    {
        w.U8(token); w.U16(status); w.U16(cmd); w.I64(count);
    }
}

sealed class Param
{
    public string Name = "";
    public byte Status;
    public TypeInfo Type = null!;
    public object? Value;
}

/// <summary>A table-valued parameter: rows of column values, by position.</summary>
public sealed class Tvp
{
    public string TypeName = "";
    public List<object?[]> Rows = new();
}
