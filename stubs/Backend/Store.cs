// Stands in for the app's backend server: the in-memory state (users, tokens, sync tables, competitions,
// entries, push registrations) loaded from the data file, and the rules that read it.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace Backend;

/// <summary>Who sent a request: the user behind the X-ZUMO-AUTH token and that user's Student row.</summary>
sealed record Caller(string UserId, JsonObject User, JsonObject? Student);

sealed class Store
{
    public static readonly JsonNodeOptions Opt = new() { PropertyNameCaseInsensitive = true };
    static readonly JsonSerializerOptions Out = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] SystemColumns = { "id", "version", "updatedAt", "deleted" };

    public JsonObject AppSettings = new(Opt);
    public List<JsonObject> Users = new(), Competitions = new(), Entries = new(), Registrations = new();
    public Dictionary<string, List<JsonObject>> Tables = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Student"] = new(), ["Result"] = new(), ["ModuleContact"] = new()
    };
    public Dictionary<string, string> Tokens = new(); // token -> UserId
    long versionCounter;
    DateTime lastStamp = DateTime.MinValue;

    public static Store Load(string file)
    {
        var root = JsonNode.Parse(File.ReadAllText(file), Opt)?.AsObject() ?? throw new InvalidDataException(file);
        var s = new Store();
        if (root["appSettings"] is JsonObject a) s.AppSettings = (JsonObject)a.DeepClone();
        s.Users = Objects(root["users"]);
        s.Competitions = Objects(root["competitions"]);
        s.Entries = Objects(root["entries"]);
        s.Registrations = Objects(root["registrations"]);
        if (root["tables"] is JsonObject tables)
            foreach (var (name, rows) in tables)
                s.Tables[name] = Objects(rows).Select(r => Row(r, Str(r["id"]) ?? NewId())).ToList();
        // New stamps must come after every loaded one, so incremental pulls see later changes.
        var loaded = s.Tables.Values.SelectMany(t => t).Select(r => Time(r["updatedAt"])).Where(t => t != null);
        if (loaded.Any()) s.lastStamp = loaded.Max()!.Value.UtcDateTime;
        foreach (var row in s.Tables.Values.SelectMany(t => t))
        {
            row["version"] = Str(row["version"]) ?? s.NextVersion();
            row["updatedAt"] = Time(row["updatedAt"]) is { } t ? Iso(t.UtcDateTime) : s.NextTime();
        }
        return s;
    }

    static List<JsonObject> Objects(JsonNode? n) =>
        (n as JsonArray)?.OfType<JsonObject>().Select(o => (JsonObject)o.DeepClone()).ToList() ?? new();

    /// <summary>A table row built from a client or file row: system columns in lower camel case first.</summary>
    public static JsonObject Row(JsonObject src, string id)
    {
        var row = new JsonObject(Opt) { ["id"] = id, ["deleted"] = Bool(src["deleted"]) };
        if (Str(src["version"]) is { } v) row["version"] = v;
        if (src["updatedAt"] != null) row["updatedAt"] = src["updatedAt"]!.DeepClone();
        Merge(row, src);
        return row;
    }

    /// <summary>Copies the data columns of src into row (system columns stay the server's).</summary>
    public static void Merge(JsonObject row, JsonObject src)
    {
        foreach (var (k, v) in src)
            if (!SystemColumns.Contains(k, StringComparer.OrdinalIgnoreCase)) row[k] = v?.DeepClone();
    }

    /// <summary>Gives the row a new version and a later updatedAt.</summary>
    public void Stamp(JsonObject row)
    {
        row["version"] = NextVersion();
        row["updatedAt"] = NextTime();
    }

    string NextVersion() => Convert.ToBase64String(BitConverter.GetBytes(++versionCounter).Reverse().ToArray());

    public string NextTime()
    {
        var now = DateTime.UtcNow;
        var t = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        lastStamp = t > lastStamp ? t : lastStamp.AddMilliseconds(1);
        return Iso(lastStamp);
    }

    public string NewToken(string userId)
    {
        var token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        Tokens[token] = userId;
        return token;
    }

    public JsonObject? User(string? userId) => Users.FirstOrDefault(u => userId != null && Str(u["UserId"]) == userId);

    public JsonObject? UserByName(string? name) =>
        Users.FirstOrDefault(u => name != null && string.Equals(Str(u["Username"]), name, StringComparison.OrdinalIgnoreCase));

    public JsonObject? StudentOf(string userId) =>
        Tables["Student"].FirstOrDefault(r => !Bool(r["deleted"]) && Str(r["AuthenticationId"]) == userId);

    public static JsonObject? Find(List<JsonObject> rows, string? id) => rows.FirstOrDefault(r => id != null && Str(r["id"]) == id);

    public Caller? CallerOf(HttpContext ctx)
    {
        var token = ctx.Request.Headers["X-ZUMO-AUTH"].ToString();
        if (token == "" || !Tokens.TryGetValue(token, out var userId) || User(userId) is not { } user) return null;
        return new Caller(userId, user, StudentOf(userId));
    }

    public static bool Private(string table) => table.Equals("Result", StringComparison.OrdinalIgnoreCase)
        || table.Equals("Student", StringComparison.OrdinalIgnoreCase);

    /// <summary>Results are only the caller's student's, Student rows only the caller's own; module contacts anyone's.</summary>
    public static bool Visible(string table, JsonObject row, Caller? c)
    {
        if (table.Equals("Result", StringComparison.OrdinalIgnoreCase))
            return c?.Student != null && Str(row["StudentId"]) == Str(c.Student["id"]);
        if (table.Equals("Student", StringComparison.OrdinalIgnoreCase))
            return c != null && Str(row["AuthenticationId"]) == c.UserId;
        return true;
    }

    /// <summary>Whether the caller meets the competition's EntryCriteria (anonymous meets only Anyone).</summary>
    public static bool Eligible(JsonObject comp, Caller? c)
    {
        var criteria = Int(comp["EntryCriteria"]) ?? 1;
        if (criteria == 1) return true;
        if (c == null) return false;
        var studentNo = Str(c.Student?["StudentNo"]);
        var branch = Str(c.Student?["Branch"]);
        return criteria switch
        {
            2 => !string.IsNullOrEmpty(studentNo),
            3 => branch != null && comp["Branches"] is JsonArray b && b.Any(x => Str(x) == branch),
            4 => string.IsNullOrEmpty(studentNo),
            5 => Bool(c.User["Staff"]),
            _ => false,
        };
    }

    /// <summary>Open while now is strictly between StartDate and EndDate (a missing date leaves that side open).</summary>
    public static bool Open(JsonObject comp)
    {
        var now = DateTimeOffset.UtcNow;
        return !(Time(comp["StartDate"]) is { } start && now <= start) && !(Time(comp["EndDate"]) is { } end && now >= end);
    }

    // ---- $filter: terms in parentheses joined by " and ":
    //      (Col eq 'text') | (Col eq 123) | (Col eq null) | (updatedAt ge datetimeoffset'...')
    static readonly Regex Term = new(
        @"\G\s*(?:and\s+)?\((\w+) (eq|ge) (?:datetimeoffset'([^']*)'|'((?:[^']|'')*)'|(null)|(-?\d+(?:\.\d+)?))\)\s*");

    /// <summary>Turns a $filter into a row test; throws FormatException for anything outside the grammar.</summary>
    public static Func<JsonObject, bool> Filter(string? filter)
    {
        var tests = new List<Func<JsonObject, bool>>();
        if (string.IsNullOrWhiteSpace(filter)) return _ => true;
        int pos = 0;
        for (var m = Term.Match(filter); m.Success && pos < filter.Length; m = Term.Match(filter, pos))
        {
            string col = m.Groups[1].Value, op = m.Groups[2].Value;
            if (m.Groups[3].Success && op == "ge")
            {
                // An unescaped '+' in the offset arrives as a space.
                var at = DateTimeOffset.Parse(m.Groups[3].Value.Replace(' ', '+'), CultureInfo.InvariantCulture);
                tests.Add(r => Time(r[col]) >= at);
            }
            else if (op != "eq") throw new FormatException("only eq, or ge with a datetimeoffset, is supported");
            else if (m.Groups[4].Success)
            {
                var text = m.Groups[4].Value.Replace("''", "'");
                tests.Add(r => r[col] is JsonValue v && v.TryGetValue<string>(out var x) && x == text);
            }
            else if (m.Groups[5].Success) tests.Add(r => r[col] == null);
            else if (m.Groups[6].Success)
            {
                var number = decimal.Parse(m.Groups[6].Value, CultureInfo.InvariantCulture);
                tests.Add(r => r[col] is JsonValue v && v.TryGetValue<decimal>(out var x) && x == number);
            }
            else throw new FormatException("unsupported value in $filter");
            pos = m.Index + m.Length;
        }
        if (pos != filter.Length) throw new FormatException("unsupported $filter: " + filter);
        return r => tests.All(t => t(r));
    }

    // ---- JSON helpers
    public static string? Str(JsonNode? n) =>
        n is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;

    public static bool Bool(JsonNode? n) => n is JsonValue v && v.TryGetValue<bool>(out var b) && b;

    public static int? Int(JsonNode? n) => n is JsonValue v && v.TryGetValue<int>(out var i) ? i : null;

    public static DateTimeOffset? Time(JsonNode? n) =>
        DateTimeOffset.TryParse(Str(n), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var t) ? t : null;

    public static string Iso(DateTime utc) => utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);

    public static string NewId() => Guid.NewGuid().ToString();

    public static string Json(JsonNode? n) => n?.ToJsonString(Out) ?? "null";
}
