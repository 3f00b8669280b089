// Stand-in for SQL Server, used because no SQL Server runs on these machines.
// The in-memory store of one database: named tables of rows (case-insensitive column names).
using System.Text.Json;

namespace SqlServerStub;

public sealed class Row : Dictionary<string, object?>
{
    public Row() : base(StringComparer.OrdinalIgnoreCase) { }
    public object? Get(string k) => TryGetValue(k, out var v) ? v : null;
    public int? Int(string k) => Get(k) is { } v ? Convert.ToInt32(v) : null;
    public decimal Dec(string k) => Get(k) is { } v ? Convert.ToDecimal(v) : 0m;
    public string? Str(string k) => Get(k)?.ToString();
    public Row With(params (string k, object? v)[] kv) { var r = new Row(); foreach (var p in this) r[p.Key] = p.Value; foreach (var (k, v) in kv) r[k] = v; return r; }
}

public sealed class Db
{
    public readonly Dictionary<string, List<Row>> Tables = new(StringComparer.OrdinalIgnoreCase);

    public List<Row> T(string name)
    {
        if (!Tables.TryGetValue(name, out var t)) Tables[name] = t = new List<Row>();
        return t;
    }

    /// <summary>Adds a row with Id = max(Id)+1 and returns that id.</summary>
    public int Insert(string table, Row row)
    {
        var t = T(table);
        int id = t.Count == 0 ? 1 : t.Max(r => r.Int("Id") ?? 0) + 1;
        row["Id"] = id;
        t.Add(row);
        return id;
    }

    /// <summary>Loads tables from a seed object: { "Table": [ { "Col": value, ... } ] }.
    /// Strings starting with "base64:" become byte arrays.</summary>
    public void Load(JsonElement db)
    {
        foreach (var table in db.EnumerateObject())
        {
            var t = T(table.Name);
            foreach (var obj in table.Value.EnumerateArray())
            {
                var r = new Row();
                foreach (var c in obj.EnumerateObject()) r[c.Name] = Convert(c.Value);
                t.Add(r);
            }
        }
    }

    static object? Convert(JsonElement e) => e.ValueKind switch
    {
        JsonValueKind.Number => e.TryGetInt32(out var i) ? i : e.TryGetInt64(out var l) ? l : e.GetDecimal(),
        JsonValueKind.String => e.GetString() is { } s && s.StartsWith("base64:") ? System.Convert.FromBase64String(s[7..]) : e.GetString(),
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        _ => null,
    };
}
