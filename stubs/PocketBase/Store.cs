// The stand-in's collections and records: the schema from backend/collections.json, one JSON file per
// collection in the data folder, uploaded files under storage/{collection id}/{record id}/.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PocketBaseStub;

/// <summary>One field of the schema: type number, bool, text, file or relation (with target and cascade delete), single or multiple.</summary>
public sealed record Field(string Name, string Type, bool Multiple, string? Target, bool Cascade = false);

public sealed class Collection
{
    public string Name { get; init; } = "";
    public string Id { get; init; } = "";
    public bool Auth { get; init; }
    public Dictionary<string, Field> Fields { get; } = new();
}

public sealed class Schema
{
    public List<Collection> Collections { get; } = new();

    public Collection? Find(string nameOrId) =>
        Collections.FirstOrDefault(c => c.Name == nameOrId || c.Id == nameOrId);

    /// <summary>
    /// collections.json: { "name": { "id"?: "...", "auth"?: true, "fields": { "field": "number" | "bool" |
    /// "text" | "file" | "file[]" | "relation target" | "relation[] target" } } }; a relation followed by
    /// "cascade" deletes its records when the target record is deleted.
    /// </summary>
    public static Schema Load(string? path)
    {
        path ??= new[] { Path.Combine(AppContext.BaseDirectory, "collections.json") }
            .Concat(Up(Directory.GetCurrentDirectory()).Select(d => Path.Combine(d, "backend", "collections.json")))
            .FirstOrDefault(File.Exists) ?? throw new FileNotFoundException("backend/collections.json not found");
        var schema = new Schema();
        var root = JsonNode.Parse(File.ReadAllText(path), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })!.AsObject();
        foreach (var (name, node) in root)
        {
            var col = new Collection { Name = name, Id = node?["id"]?.ToString() ?? name, Auth = node?["auth"]?.GetValue<bool>() ?? false };
            foreach (var (field, spec) in node?["fields"]?.AsObject() ?? new JsonObject())
            {
                var parts = spec!.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var type = parts[0].TrimEnd('[', ']');
                col.Fields[field] = new Field(field, type, parts[0].EndsWith("[]"), parts.Length > 1 ? parts[1] : null, parts.Length > 2 && parts[2] == "cascade");
            }
            schema.Collections.Add(col);
        }
        return schema;
    }

    static IEnumerable<string> Up(string dir)
    {
        for (var d = new DirectoryInfo(dir); d != null; d = d.Parent) yield return d.FullName;
    }
}

public sealed class Store
{
    public static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] System = ["id", "collectionId", "collectionName", "created", "updated", "expand"];
    const string Hash = "passwordHash";

    public Schema Schema { get; }
    public string Dir { get; }
    readonly object _gate = new();
    readonly Dictionary<string, List<JsonObject>> _data = new();
    readonly byte[] _secret;
    DateTime _lastStamp;

    public Store(Schema schema, string dir)
    {
        Schema = schema;
        Dir = dir;
        Directory.CreateDirectory(dir);
        var secretFile = Path.Combine(dir, "secret.key");
        if (!File.Exists(secretFile)) File.WriteAllBytes(secretFile, RandomNumberGenerator.GetBytes(32));
        _secret = File.ReadAllBytes(secretFile);
        foreach (var col in schema.Collections)
        {
            var file = Path.Combine(dir, col.Name + ".json");
            _data[col.Name] = File.Exists(file)
                ? JsonNode.Parse(File.ReadAllText(file))!.AsArray().Select(n => n!.AsObject()).ToList()
                : new List<JsonObject>();
        }
    }

    List<JsonObject> Records(Collection col) => _data[col.Name];

    void Save(Collection col) =>
        File.WriteAllText(Path.Combine(Dir, col.Name + ".json"),
            new JsonArray(Records(col).Select(r => (JsonNode)r.DeepClone()).ToArray()).ToJsonString(new JsonSerializerOptions(JsonOut) { WriteIndented = true }));

    public JsonObject? Get(Collection col, string id)
    {
        lock (_gate) return Records(col).FirstOrDefault(r => r["id"]?.ToString() == id);
    }

    // ---------- auth ----------

    public JsonObject? CheckPassword(Collection col, string identity, string password)
    {
        lock (_gate)
        {
            var user = Records(col).FirstOrDefault(r => string.Equals(r["email"]?.ToString(), identity, StringComparison.OrdinalIgnoreCase));
            return user != null && Verify(user[Hash]?.ToString(), password) ? user : null;
        }
    }

    public string TokenFor(JsonObject user)
    {
        var id = user["id"]!.ToString();
        // The token is the base64 id and an HMAC over the id with one store-wide secret, so it
        // never expires and stays valid after a password change. PocketBase instead issues JWTs
        // that carry an expiry and are signed with a per-record key that changes when the password
        // does.
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(id)) + "." + Convert.ToHexString(HMACSHA256.HashData(_secret, Encoding.UTF8.GetBytes(id)));
    }

    public JsonObject? UserFromToken(string token)
    {
        try
        {
            var id = Encoding.UTF8.GetString(Convert.FromBase64String(token.Split('.')[0]));
            if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(TokenFor(new JsonObject { ["id"] = id })), Encoding.UTF8.GetBytes(token)))
                return null;
            // A token is only resolved against the first auth collection in the schema. PocketBase
            // tokens name their own collection, so every auth collection works there.
            var users = Schema.Collections.First(c => c.Auth);
            return Get(users, id);
        }
        catch (FormatException) { return null; }
    }

    static string HashPassword(string password)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        // Passwords are stored as hex salt, a colon and a PBKDF2-SHA256 hash. PocketBase uses
        // bcrypt, so stored hashes cannot be moved between the two.
        return Convert.ToHexString(salt) + ":" + Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password, salt, 10_000, HashAlgorithmName.SHA256, 32));
    }

    static bool Verify(string? stored, string password)
    {
        if (stored == null || stored.Split(':') is not [var salt, var hash]) return false;
        var got = Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromHexString(salt), 10_000, HashAlgorithmName.SHA256, 32);
        return CryptographicOperations.FixedTimeEquals(got, Convert.FromHexString(hash));
    }

    // ---------- list ----------

    public List<JsonObject> Query(Collection col, string filter, string sort)
    {
        lock (_gate)
        {
            var expr = string.IsNullOrWhiteSpace(filter) ? null : Filter.Parse(filter);
            IEnumerable<JsonObject> items = Records(col).Where(r => expr == null || expr.Eval(this, col, r));
            IOrderedEnumerable<JsonObject>? ordered = null;
            foreach (var part in sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var desc = part.StartsWith('-');
                var field = part.TrimStart('-', '+');
                Func<JsonObject, JsonNode?> key = r => Resolve(col, r, field).FirstOrDefault();
                ordered = ordered == null
                    ? (desc ? items.OrderByDescending(key, NodeComparer.Instance) : items.OrderBy(key, NodeComparer.Instance))
                    : (desc ? ordered.ThenByDescending(key, NodeComparer.Instance) : ordered.ThenBy(key, NodeComparer.Instance));
            }
            return (ordered ?? items).ToList();
        }
    }

    /// <summary>The values a field path names on a record, following relations ("a.b.c").</summary>
    public List<JsonNode?> Resolve(Collection col, JsonObject rec, string path)
    {
        var dot = path.IndexOf('.');
        var name = dot < 0 ? path : path[..dot];
        var value = Value(col, rec, name);
        if (dot < 0)
            return value is JsonArray arr ? (arr.Count == 0 ? [null] : arr.ToList()) : [value];
        if (!col.Fields.TryGetValue(name, out var f) || f.Type != "relation" || Schema.Find(f.Target!) is not { } target)
            throw new FilterException($"invalid field path \"{path}\"");
        var result = new List<JsonNode?>();
        foreach (var id in Ids(value))
            if (Get(target, id) is { } next) result.AddRange(Resolve(target, next, path[(dot + 1)..]));
        return result.Count == 0 ? [null] : result;
    }

    /// <summary>A field's value with the schema's default when missing.</summary>
    JsonNode? Value(Collection col, JsonObject rec, string name)
    {
        if (rec.TryGetPropertyValue(name, out var v) && v != null) return v;
        return col.Fields.TryGetValue(name, out var f) ? Default(f) : null;
    }

    static JsonNode Default(Field f) => f.Type switch
    {
        "number" => JsonValue.Create(0),
        "bool" => JsonValue.Create(false),
        _ when f.Multiple => new JsonArray(),
        _ => JsonValue.Create(""),
    };

    static IEnumerable<string> Ids(JsonNode? v) => v switch
    {
        JsonArray a => a.Select(x => x?.ToString() ?? "").Where(x => x != ""),
        null => [],
        _ => v.ToString() is { Length: > 0 } s ? [s] : [],
    };

    // ---------- output ----------

    /// <summary>The record as the API returns it: system fields, every schema field, no password hash.</summary>
    public JsonObject Output(Collection col, JsonObject rec)
    {
        var o = new JsonObject { ["collectionId"] = col.Id, ["collectionName"] = col.Name };
        // Every key except the password hash is copied, so an auth record's email is always
        // returned. PocketBase hides the email from other users unless the record's
        // emailVisibility is true.
        foreach (var (k, v) in rec) if (k != Hash) o[k] = v?.DeepClone();
        foreach (var f in col.Fields.Values) if (!o.ContainsKey(f.Name) || o[f.Name] == null) o[f.Name] = Default(f);
        return o;
    }

    /// <summary>Output plus expand (comma list of dotted relation paths) and fields (comma list of kept keys).</summary>
    public JsonObject Present(Collection col, JsonObject rec, string expand, string fields)
    {
        lock (_gate)
        {
            var o = Output(col, rec);
            foreach (var path in expand.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                Expand(col, o, path.Split('.'), 0);
            if (string.IsNullOrWhiteSpace(fields)) return o;
            return Pick(o, fields.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(f => f.Split('.')).ToList());
        }
    }

    void Expand(Collection col, JsonObject o, string[] path, int depth)
    {
        if (depth >= 6 || !col.Fields.TryGetValue(path[0], out var f) || f.Type != "relation" || Schema.Find(f.Target!) is not { } target) return;
        var exp = o["expand"] as JsonObject;
        var nodes = new List<JsonObject>();
        if (exp?[path[0]] is { } existing)
            nodes.AddRange(existing is JsonArray a ? a.Select(x => x!.AsObject()) : [existing.AsObject()]);
        else
        {
            nodes.AddRange(Ids(o[path[0]]).Select(id => Get(target, id)).Where(r => r != null).Select(r => Output(target, r!)));
            if (nodes.Count == 0) return;
            if (exp == null) o["expand"] = exp = new JsonObject();
            exp[path[0]] = f.Multiple ? new JsonArray(nodes.Select(n => (JsonNode)n).ToArray()) : nodes[0];
        }
        if (path.Length > 1)
            foreach (var n in nodes) Expand(target, n, path[1..], depth + 1);
    }

    static JsonObject Pick(JsonObject o, List<string[]> paths)
    {
        var result = new JsonObject();
        foreach (var group in paths.GroupBy(p => p[0]))
        {
            if (group.Key == "*")
            {
                foreach (var (k, v) in o) if (k != "expand" && !result.ContainsKey(k)) result[k] = v?.DeepClone();
                continue;
            }
            if (!o.TryGetPropertyValue(group.Key, out var value)) continue;
            var rest = group.Where(p => p.Length > 1).Select(p => p[1..]).ToList();
            result[group.Key] = rest.Count == 0 || group.Any(p => p.Length == 1) ? value?.DeepClone() : value switch
            {
                JsonObject obj => Pick(obj, rest),
                JsonArray arr => new JsonArray(arr.Select(x => x is JsonObject xo ? (JsonNode)Pick(xo, rest) : x?.DeepClone()).ToArray()),
                _ => value?.DeepClone(),
            };
        }
        return result;
    }

    // ---------- create / update / delete ----------

    public JsonObject Create(Collection col, List<KeyValuePair<string, JsonNode?>> values, List<Upload> files)
    {
        lock (_gate)
        {
            var given = values.FirstOrDefault(kv => kv.Key == "id").Value?.ToString();
            var id = string.IsNullOrEmpty(given) ? NewId() : given;
            var errors = new JsonObject();
            if (!string.IsNullOrEmpty(given) && (given.Length != 15 || !given.All(ch => ch is >= 'a' and <= 'z' or >= '0' and <= '9')))
                errors["id"] = Err("validation_invalid_format", "Must be in a valid format.");
            else if (Get(col, id) != null)
                errors["id"] = Err("validation_pk_invalid", "The record primary key is invalid or already exists.");
            var now = Stamp();
            var rec = new JsonObject { ["id"] = id, ["created"] = now, ["updated"] = now };
            var named = Apply(col, rec, values, files, errors, isNew: true);
            if (errors.Count > 0) throw new ApiException(Api.Error(400, "Failed to create record.", errors));
            Records(col).Add(rec);
            StoreFiles(col, rec, named);
            Save(col);
            return rec;
        }
    }

    public JsonObject Update(Collection col, string id, List<KeyValuePair<string, JsonNode?>> values, List<Upload> files)
    {
        lock (_gate)
        {
            var current = Get(col, id) ?? throw Api.NotFound();
            var rec = current.DeepClone().AsObject();
            var errors = new JsonObject();
            var named = Apply(col, rec, values, files, errors, isNew: false);
            if (errors.Count > 0) throw new ApiException(Api.Error(400, "Failed to update record.", errors));
            rec["updated"] = Stamp();
            var list = Records(col);
            list[list.IndexOf(current)] = rec;
            StoreFiles(col, rec, named);
            // Files no longer named on the record are removed from disk.
            foreach (var f in col.Fields.Values.Where(f => f.Type == "file"))
                foreach (var old in Ids(current[f.Name]).Except(Ids(rec[f.Name])))
                    File.Delete(Path.Combine(RecordDir(col, id), old));
            Save(col);
            return rec;
        }
    }

    public void Delete(Collection col, string id)
    {
        lock (_gate)
        {
            var rec = Get(col, id) ?? throw Api.NotFound();
            Records(col).Remove(rec);
            if (Directory.Exists(RecordDir(col, id))) Directory.Delete(RecordDir(col, id), true);
            Save(col);
            // As PocketBase does: records of a cascade relation are deleted with it (and so on down); for
            // other relations the id is removed where it is referenced.
            foreach (var other in Schema.Collections)
                foreach (var f in other.Fields.Values.Where(f => f.Type == "relation" && Schema.Find(f.Target!) == col))
                {
                    var list = Records(other);
                    var hits = list.Where(r => Ids(r[f.Name]).Contains(id)).ToList();
                    if (f.Cascade)
                    {
                        foreach (var r in hits) if (list.Contains(r)) Delete(other, r["id"]!.ToString());
                        continue;
                    }
                    foreach (var r in hits)
                    {
                        var copy = r.DeepClone().AsObject();
                        copy[f.Name] = Coerce(f, new JsonArray(Ids(r[f.Name]).Where(x => x != id).Select(x => (JsonNode)JsonValue.Create(x)).ToArray()));
                        copy["updated"] = Stamp();
                        list[list.IndexOf(r)] = copy;
                    }
                    if (hits.Count > 0) Save(other);
                }
        }
    }

    public string? FilePath(Collection col, string id, string name)
    {
        lock (_gate)
        {
            var rec = Get(col, id);
            if (rec == null || !col.Fields.Values.Any(f => f.Type == "file" && Ids(rec[f.Name]).Contains(name))) return null;
            var path = Path.Combine(RecordDir(col, id), name);
            return File.Exists(path) ? path : null;
        }
    }

    string RecordDir(Collection col, string id) => Path.Combine(Dir, "storage", col.Id, id);

    static JsonObject Err(string code, string message) => new() { ["code"] = code, ["message"] = message };

    static string NewId() => RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz0123456789", 15);

    /// <summary>PocketBase's "yyyy-MM-dd HH:mm:ss.fffZ", strictly increasing so sort by created keeps creation order.</summary>
    string Stamp()
    {
        var now = DateTime.UtcNow;
        now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
        if (now <= _lastStamp) now = _lastStamp.AddMilliseconds(1);
        _lastStamp = now;
        return now.ToString("yyyy-MM-dd HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
    }

    /// <summary>Sets the sent values on rec; returns each upload with the name it is stored under.</summary>
    List<(Upload, string)> Apply(Collection col, JsonObject rec, List<KeyValuePair<string, JsonNode?>> values, List<Upload> files, JsonObject errors, bool isNew)
    {
        var named = new List<(Upload, string)>();
        foreach (var (key, raw) in values)
        {
            if (System.Contains(key) || key is "password" or "passwordConfirm" or "oldPassword" or Hash) continue;
            // Keys outside the schema are kept on the record here. PocketBase drops them on create
            // and update.
            if (!col.Fields.TryGetValue(key, out var f))
            {
                // Not in the schema: kept as text; arrays and objects kept as JSON.
                rec[key] = raw is JsonArray or JsonObject ? raw.DeepClone() : JsonValue.Create(Text(raw));
                continue;
            }
            rec[key] = Coerce(f, raw);
            if (f.Type == "number" && rec[key] is JsonValue num && num.TryGetValue<double>(out var x) && !double.IsFinite(x))
                errors[key] = Err("validation_not_a_number", "The submitted number is not properly formatted.");
            if (f.Type == "relation" && Schema.Find(f.Target!) is { } target && Ids(rec[key]).Any(id => Get(target, id) == null))
                errors[key] = Err("validation_missing_rel_records", "Failed to find all relation records with the provided ids.");
        }
        foreach (var up in files)
        {
            if (!col.Fields.TryGetValue(up.Field, out var f) || f.Type != "file") continue;
            var name = UniqueName(col, rec, up.FileName);
            named.Add((up, name));
            rec[f.Name] = f.Multiple ? new JsonArray(Ids(rec[f.Name]).Append(name).Select(n => (JsonNode)JsonValue.Create(n)).ToArray()) : JsonValue.Create(name);
        }
        if (col.Auth) ApplyAuth(col, rec, values, errors, isNew);
        return named;
    }

    void ApplyAuth(Collection col, JsonObject rec, List<KeyValuePair<string, JsonNode?>> values, JsonObject errors, bool isNew)
    {
        string? V(string k) => values.FirstOrDefault(kv => kv.Key == k).Value?.ToString();
        var email = rec["email"]?.ToString() ?? "";
        if (email.Length == 0) errors["email"] = Err("validation_required", "Cannot be blank.");
        else if (!email.Contains('@')) errors["email"] = Err("validation_is_email", "Must be a valid email address.");
        else if (Records(col).Any(r => r["id"]?.ToString() != rec["id"]?.ToString() && string.Equals(r["email"]?.ToString(), email, StringComparison.OrdinalIgnoreCase)))
            errors["email"] = Err("validation_not_unique", "Value must be unique.");
        var password = V("password");
        if (password == null && !isNew) return;
        if (string.IsNullOrEmpty(password)) errors["password"] = Err("validation_required", "Cannot be blank.");
        else if (password.Length < 8) errors["password"] = Err("validation_length_out_of_range", "The length must be between 8 and 71.");
        if (V("passwordConfirm") != password) errors["passwordConfirm"] = Err("validation_values_mismatch", "Values don't match.");
        if (!errors.ContainsKey("password")) rec[Hash] = HashPassword(password!);
    }

    string UniqueName(Collection col, JsonObject rec, string fileName)
    {
        var clean = new string(Path.GetFileName(fileName).Select(ch => char.IsAsciiLetterOrDigit(ch) || ch is '.' or '-' or '_' ? ch : '_').ToArray());
        if (clean.Trim('.').Length == 0) clean = "file";
        var dir = RecordDir(col, rec["id"]!.ToString());
        var name = clean;
        // A random 10-character suffix is added only when the cleaned name is already on disk or
        // on the record. For example, a.png stays a.png the first time. PocketBase appends a
        // random suffix to every uploaded file name.
        while (File.Exists(Path.Combine(dir, name)) || col.Fields.Values.Any(f => f.Type == "file" && Ids(rec[f.Name]).Contains(name)))
            name = Path.GetFileNameWithoutExtension(clean) + "_" + NewId()[..10] + Path.GetExtension(clean);
        return name;
    }

    void StoreFiles(Collection col, JsonObject rec, List<(Upload Up, string Name)> named)
    {
        if (named.Count == 0) return;
        var dir = RecordDir(col, rec["id"]!.ToString());
        Directory.CreateDirectory(dir);
        foreach (var (up, name) in named) File.WriteAllBytes(Path.Combine(dir, name), up.Bytes);
    }

    static string Text(JsonNode? v) => v switch
    {
        null => "",
        JsonValue jv when jv.TryGetValue<string>(out var s) => s,
        JsonValue jv when jv.TryGetValue<bool>(out var b) => b ? "true" : "false",
        _ => v.ToJsonString(),
    };

    /// <summary>PocketBase's loose casting of a sent value to the field's type.</summary>
    static JsonNode Coerce(Field f, JsonNode? raw)
    {
        switch (f.Type)
        {
            case "number":
                if (raw is JsonValue n && n.TryGetValue<double>(out var d)) return JsonValue.Create(d);
                if (raw is JsonValue b0 && b0.TryGetValue<bool>(out var bb)) return JsonValue.Create(bb ? 1 : 0);
                return JsonValue.Create(double.TryParse(Text(raw), NumberStyles.Float, CultureInfo.InvariantCulture, out var p) ? p : 0);
            case "bool":
                if (raw is JsonValue b && b.TryGetValue<bool>(out var bv)) return JsonValue.Create(bv);
                if (raw is JsonValue n2 && n2.TryGetValue<double>(out var dv)) return JsonValue.Create(dv != 0);
                return JsonValue.Create(Text(raw).Trim().ToLowerInvariant() is "true" or "1" or "on" or "yes");
            case "relation":
            case "file":
                if (raw is JsonValue s && s.TryGetValue<string>(out var str) && str.TrimStart().StartsWith('['))
                {
                    try { raw = JsonNode.Parse(str); } catch (JsonException) { }
                }
                var ids = Ids(raw).Distinct().ToList();
                return f.Multiple ? new JsonArray(ids.Select(i => (JsonNode)JsonValue.Create(i)).ToArray()) : JsonValue.Create(ids.LastOrDefault() ?? "");
            default:
                return raw is JsonArray or JsonObject ? raw.DeepClone() : JsonValue.Create(Text(raw));
        }
    }
}
