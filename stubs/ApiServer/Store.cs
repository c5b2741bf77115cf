using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>Identity fields, company field, server-only fields and the numbered field (new rows get max+1).</summary>
public sealed record CollectionInfo(string[] Keys, string? Tenant, string[] Hide, string? Counter);

/// <summary>
/// The in-memory collections (name → rows), loaded from seed.json. Rows are plain JSON objects; field names are
/// matched case-insensitively, as the clients deserialise case-insensitively. Every access takes the store's lock.
/// </summary>
public sealed class Store
{
    readonly Dictionary<string, List<JsonObject>> _rows = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, CollectionInfo> _info = new(StringComparer.OrdinalIgnoreCase);
    public object Sync { get; } = new();

    public static Store Load(string seedFile)
    {
        var s = new Store();
        var root = JsonNode.Parse(File.ReadAllText(seedFile))!.AsObject();
        foreach (var (name, value) in root)
            if (value is JsonArray a)
                s._rows[name] = a.OfType<JsonObject>().Select(o => (JsonObject)o.DeepClone()).ToList();
        return s;
    }

    public void SetInfo(string name, CollectionInfo info) => _info[name] = info;
    public CollectionInfo Info(string name) =>
        _info.TryGetValue(name, out var i) ? i : new CollectionInfo(["id"], "empresaId", [], "id");

    public List<JsonObject> Rows(string name)
    {
        if (!_rows.TryGetValue(name, out var list)) _rows[name] = list = [];
        return list;
    }

    /// <summary>
    /// Adds the item, or replaces the row with the same identity (keeping its server-only fields). A missing or
    /// zero counter field (Id, Item) makes a new row numbered max+1 among the rows with the same other keys.
    /// </summary>
    public JsonObject Upsert(string name, JsonObject item)
    {
        var info = Info(name);
        var rows = Rows(name);
        var counter = info.Counter;
        bool isNew = counter != null && Num(Get(item, counter)) == 0;
        var others = info.Keys.Where(k => !string.Equals(k, counter, StringComparison.OrdinalIgnoreCase)).ToArray();
        var old = isNew && others.Length < info.Keys.Length ? null
            : rows.FirstOrDefault(r => info.Keys.All(k => Has(item, k) && Str(Get(r, k)) == Str(Get(item, k))));
        if (old != null)
        {
            foreach (var h in info.Hide)
                if (!Has(item, h) && Get(old, h) is { } keep) Set(item, h, keep.DeepClone());
            if (counter != null && isNew && Get(old, counter) is { } oldId) Set(item, counter, oldId.DeepClone());
            rows[rows.IndexOf(old)] = item;
            return item;
        }
        if (isNew)
            Set(item, counter!, rows.Where(r => others.Length == info.Keys.Length || others.All(k => Str(Get(r, k)) == Str(Get(item, k))))
                .Select(r => Num(Get(r, counter!))).DefaultIfEmpty(0).Max() + 1);
        rows.Add(item);
        return item;
    }

    // ---- JSON helpers (case-insensitive field access, values compared as text) ----

    public static string? Field(JsonObject o, string name) =>
        o.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));

    public static JsonNode? Get(JsonObject o, string name) => Field(o, name) is { } k ? o[k] : null;

    public static bool Has(JsonObject o, string name) => Get(o, name) != null;

    public static void Set(JsonObject o, string name, JsonNode? value)
    {
        var k = Field(o, name);
        if (k != null) o[k] = value;
        else o[char.ToLowerInvariant(name[0]) + name[1..]] = value;
    }

    public static string Str(JsonNode? n) => n switch
    {
        null => "",
        JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
        JsonValue v when v.GetValueKind() is JsonValueKind.True or JsonValueKind.False => v.GetValue<bool>() ? "True" : "False",
        _ => n.ToJsonString(),
    };

    public static long Num(JsonNode? n) =>
        long.TryParse(Str(n), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;

    /// <summary>Route/query value against a row value: either of "A,I"; a date "2024-05-01" matches a day.</summary>
    public static bool Matches(JsonNode? field, IEnumerable<string> wanted)
    {
        var s = Str(field);
        return wanted.Any(w => string.Equals(s, w, StringComparison.OrdinalIgnoreCase)
                               || (w.Length == 10 && DateOnly.TryParseExact(w, "yyyy-MM-dd", out _) && s.StartsWith(w)));
    }

    /// <summary>Turns a hub (MessagePack) argument into JSON, as the REST clients will read it back.</summary>
    public static JsonObject ToJson(object value) =>
        JsonSerializer.SerializeToNode(value, JsonSerializerOptions.Web)!.AsObject();
}
