// PocketBase's filter language as the services write it: = != > >= < <= ~ !~ (and the ?-prefixed
// "any" forms), && ||, parentheses, quoted strings, numbers, true/false/null, dotted relation paths.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PocketBaseStub;

public sealed class FilterException(string message) : Exception(message);

public abstract class Filter
{
    public abstract bool Eval(Store store, Collection col, JsonObject rec);

    public static Filter Parse(string text)
    {
        var p = new Parser(Tokenize(text));
        var f = p.Or();
        if (p.Pos < p.Tokens.Count) throw new FilterException($"unexpected \"{p.Tokens[p.Pos].Text}\"");
        return f;
    }

    sealed record Token(string Kind, string Text); // kind: op, str, num, id, ( )

    static readonly string[] Ops = ["&&", "||", "?!=", "?>=", "?<=", "?!~", "!=", ">=", "<=", "!~", "?=", "?>", "?<", "?~", "=", ">", "<", "~", "(", ")"];

    static List<Token> Tokenize(string s)
    {
        var tokens = new List<Token>();
        for (int i = 0; i < s.Length;)
        {
            var c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c is '\'' or '"')
            {
                var sb = new System.Text.StringBuilder();
                int j = i + 1;
                for (; j < s.Length && s[j] != c; j++)
                {
                    if (s[j] == '\\' && j + 1 < s.Length && s[j + 1] == c) j++;
                    sb.Append(s[j]);
                }
                if (j >= s.Length) throw new FilterException("unterminated string");
                tokens.Add(new("str", sb.ToString()));
                i = j + 1;
                continue;
            }
            var op = Ops.FirstOrDefault(o => string.CompareOrdinal(s, i, o, 0, o.Length) == 0);
            if (op != null) { tokens.Add(new(op is "(" or ")" ? op : "op", op)); i += op.Length; continue; }
            if (char.IsDigit(c) || (c == '-' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
            {
                int j = i + 1;
                while (j < s.Length && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                tokens.Add(new("num", s[i..j])); i = j; continue;
            }
            if (char.IsLetter(c) || c is '_' or '@')
            {
                int j = i + 1;
                while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] is '_' or '.' or '@' or ':')) j++;
                tokens.Add(new("id", s[i..j])); i = j; continue;
            }
            throw new FilterException($"unexpected character '{c}'");
        }
        return tokens;
    }

    sealed class Parser(List<Token> tokens)
    {
        public List<Token> Tokens { get; } = tokens;
        public int Pos;

        Token? Peek => Pos < Tokens.Count ? Tokens[Pos] : null;
        Token Next() => Pos < Tokens.Count ? Tokens[Pos++] : throw new FilterException("unexpected end of filter");

        public Filter Or()
        {
            var left = And();
            while (Peek?.Text == "||") { Pos++; left = new Logic(left, And(), or: true); }
            return left;
        }

        Filter And()
        {
            var left = Unary();
            while (Peek?.Text == "&&") { Pos++; left = new Logic(left, Unary(), or: false); }
            return left;
        }

        Filter Unary()
        {
            if (Peek?.Kind == "(")
            {
                Pos++;
                var inner = Or();
                if (Next().Kind != ")") throw new FilterException("missing )");
                return inner;
            }
            var left = Operand();
            var op = Next();
            if (op.Kind != "op" || op.Text is "&&" or "||") throw new FilterException($"expected an operator, got \"{op.Text}\"");
            return new Compare(left, op.Text, Operand());
        }

        Token Operand()
        {
            var t = Next();
            if (t.Kind is "str" or "num" or "id") return t;
            throw new FilterException($"unexpected \"{t.Text}\"");
        }
    }

    sealed class Logic(Filter a, Filter b, bool or) : Filter
    {
        public override bool Eval(Store store, Collection col, JsonObject rec) =>
            or ? a.Eval(store, col, rec) || b.Eval(store, col, rec) : a.Eval(store, col, rec) && b.Eval(store, col, rec);
    }

    sealed class Compare(Token left, string op, Token right) : Filter
    {
        public override bool Eval(Store store, Collection col, JsonObject rec)
        {
            var any = op.StartsWith('?');
            var o = op.TrimStart('?');
            var ls = Values(store, col, rec, left);
            var rs = Values(store, col, rec, right);
            // PocketBase: without "?" every value of a multiple field must match; with "?" at least one.
            bool One(JsonNode? l) => any ? rs.Any(r => Test(l, o, r)) : rs.All(r => Test(l, o, r));
            return any ? ls.Any(One) : ls.All(One);
        }

        static List<JsonNode?> Values(Store store, Collection col, JsonObject rec, Token t) => t.Kind switch
        {
            "str" => [JsonValue.Create(t.Text)],
            "num" => [JsonValue.Create(double.Parse(t.Text, CultureInfo.InvariantCulture))],
            _ => t.Text switch
            {
                "true" => [JsonValue.Create(true)],
                "false" => [JsonValue.Create(false)],
                "null" => [null],
                _ when t.Text.StartsWith('@') => throw new FilterException($"unsupported \"{t.Text}\""),
                _ => store.Resolve(col, rec, t.Text),
            },
        };

        /// <summary>
        /// For ~ and !~, this stub trims % from both ends and tests plain containment. So "abc%",
        /// which in PocketBase means "starts with abc", matches any text that contains abc, and a %
        /// inside the text is matched as a literal character instead of as a LIKE wildcard.
        /// </summary>
        static bool Test(JsonNode? l, string o, JsonNode? r)
        {
            var c = NodeComparer.Instance.Compare(l, r);
            return o switch
            {
                "=" => c == 0,
                "!=" => c != 0,
                ">" => c > 0,
                ">=" => c >= 0,
                "<" => c < 0,
                "<=" => c <= 0,
                "~" => NodeComparer.Text(l).Contains(NodeComparer.Text(r).Trim('%'), StringComparison.OrdinalIgnoreCase),
                "!~" => !NodeComparer.Text(l).Contains(NodeComparer.Text(r).Trim('%'), StringComparison.OrdinalIgnoreCase),
                _ => throw new FilterException($"unknown operator {o}"),
            };
        }
    }
}

/// <summary>
/// PocketBase's loose comparison: null counts as "", booleans as 1/0, numbers compare as numbers when
/// the other side reads as one, anything else as text (ordinal, so date texts compare by date).
/// </summary>
public sealed class NodeComparer : IComparer<JsonNode?>
{
    public static readonly NodeComparer Instance = new();

    public static string Text(JsonNode? v) => v switch
    {
        null => "",
        JsonValue jv when jv.TryGetValue<string>(out var s) => s,
        JsonValue jv when jv.TryGetValue<bool>(out var b) => b ? "1" : "0",
        _ => v.ToJsonString(),
    };

    static double? Number(JsonNode? v) => v switch
    {
        JsonValue jv when jv.TryGetValue<double>(out var d) => d,
        JsonValue jv when jv.TryGetValue<bool>(out var b) => b ? 1 : 0,
        _ => null,
    };

    public int Compare(JsonNode? x, JsonNode? y)
    {
        var nx = Number(x);
        var ny = Number(y);
        if (nx != null || ny != null)
        {
            var a = nx ?? (double.TryParse(Text(x), NumberStyles.Float, CultureInfo.InvariantCulture, out var px) ? px : (double?)null);
            var b = ny ?? (double.TryParse(Text(y), NumberStyles.Float, CultureInfo.InvariantCulture, out var py) ? py : (double?)null);
            if (a != null && b != null) return a.Value.CompareTo(b.Value);
        }
        return string.CompareOrdinal(Text(x), Text(y));
    }
}
