// Replacement of the JSONObject library used by the scripts, with only the members they call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// A JSON value. String values (and keys) hold the text exactly as written between the quotes,
/// escapes included, and print back unchanged; callers unescape them themselves. Objects keep
/// their fields in order in <see cref="keys"/> and <see cref="list"/>; a repeated key is kept as
/// another entry and the last one is the one read back.
/// </summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public float n;
    public string str;
    public bool b;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();

    public JSONObject() { }

    public JSONObject(Type t) { type = t; }

    public JSONObject(string json) : this(json, -2, false, false) { }

    /// <summary>
    /// The extra arguments are ignored. Text that is empty or not JSON gives a NULL object.
    /// A string value whose closing quote is not followed by what may come after a value (such as
    /// a nested JSON text stored unescaped by AddField) runs on to the next quote that is, so the
    /// scripts' own saved text reads back.
    /// </summary>
    public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        try {
            int i = 0;
            JSONObject o = Parse(json, ref i, 't');
            if (Skip(json, i) < json.Length) return;
            type = o.type; n = o.n; str = o.str; b = o.b; list = o.list; keys = o.keys;
        } catch (FormatException) { }
    }

    public int Count { get { return list.Count; } }

    public JSONObject this[int index] {
        get { return index >= 0 && index < list.Count ? list[index] : null; }
    }

    public JSONObject this[string key] {
        get {
            if (type != Type.OBJECT) return null;
            int k = keys.LastIndexOf(key);
            return k < 0 ? null : list[k];
        }
    }

    public bool HasField(string key) { return type == Type.OBJECT && keys.Contains(key); }

    public void AddField(string name, string val) { AddField(name, val == null ? new JSONObject() : new JSONObject(Type.STRING) { str = val }); }
    public void AddField(string name, int val) { AddField(name, new JSONObject(Type.NUMBER) { n = val }); }
    public void AddField(string name, float val) { AddField(name, new JSONObject(Type.NUMBER) { n = val }); }
    public void AddField(string name, bool val) { AddField(name, new JSONObject(Type.BOOL) { b = val }); }

    /// <summary>Appends a field; an object of any other type (ARRAY, NULL, ...) becomes an OBJECT first.</summary>
    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT) {
            keys.Clear();
            for (int k = 0; k < list.Count; k++) keys.Add(k.ToString(CultureInfo.InvariantCulture));
            type = Type.OBJECT; str = null; n = 0; b = false;
        }
        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    /// <summary>Appends an element; a NULL (or other non-container) object becomes an ARRAY first.</summary>
    public void Add(JSONObject obj)
    {
        if (type == Type.OBJECT) {
            keys.Add(list.Count.ToString(CultureInfo.InvariantCulture));
        } else if (type != Type.ARRAY) {
            type = Type.ARRAY; str = null; n = 0; b = false;
        }
        list.Add(obj ?? new JSONObject());
    }

    /// <summary>
    /// On an array (or NULL) appends a string element. On an object there is no place for an
    /// element without a key, so it adds an empty object field of that name, as
    /// FirebaseManager.SaveCarlendarInfo expects ("Create Month", then indexes it).
    /// </summary>
    public void Add(string val)
    {
        if (type == Type.OBJECT) AddField(val, new JSONObject(Type.OBJECT));
        else Add(new JSONObject(Type.STRING) { str = val });
    }

    /// <summary>Removes every field with this name.</summary>
    public void RemoveField(string name)
    {
        if (type != Type.OBJECT) return;
        for (int k = keys.Count - 1; k >= 0; k--) {
            if (keys[k] == name) { keys.RemoveAt(k); list.RemoveAt(k); }
        }
    }

    /// <summary>
    /// The string, number and bool fields of an object as text ("0", "1.5", "true", "false");
    /// other fields are left out.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
        var d = new Dictionary<string, string>();
        if (type != Type.OBJECT) return d;
        for (int k = 0; k < list.Count; k++) {
            JSONObject v = list[k];
            if (v.type == Type.STRING) d[keys[k]] = v.str;
            else if (v.type == Type.NUMBER) d[keys[k]] = Num(v.n);
            else if (v.type == Type.BOOL) d[keys[k]] = v.b ? "true" : "false";
        }
        return d;
    }

    public override string ToString() { return Print(false); }

    public string Print(bool pretty = false)
    {
        var sb = new StringBuilder();
        Write(sb, pretty, 0);
        return sb.ToString();
    }

    void Write(StringBuilder sb, bool pretty, int depth)
    {
        switch (type) {
            case Type.STRING: sb.Append('"').Append(str).Append('"'); return;
            case Type.NUMBER: sb.Append(Num(n)); return;
            case Type.BOOL: sb.Append(b ? "true" : "false"); return;
            case Type.NULL: sb.Append("null"); return;
        }
        bool obj = type == Type.OBJECT;
        sb.Append(obj ? '{' : '[');
        for (int k = 0; k < list.Count; k++) {
            if (k > 0) sb.Append(',');
            if (pretty) sb.Append('\n').Append('\t', depth + 1);
            if (obj) sb.Append('"').Append(keys[k]).Append(pretty ? "\": " : "\":");
            (list[k] ?? new JSONObject()).Write(sb, pretty, depth + 1);
        }
        if (pretty && list.Count > 0) sb.Append('\n').Append('\t', depth);
        sb.Append(obj ? '}' : ']');
    }

    static string Num(float v)
    {
        if (float.IsNaN(v) || float.IsInfinity(v)) return "null";
        if (v == Math.Truncate(v) && Math.Abs(v) < 1e15f) return ((long)v).ToString(CultureInfo.InvariantCulture);
        return v.ToString("R", CultureInfo.InvariantCulture);
    }

    // Parsing. ctx is where the value stands: 't' top level, 'o' object field, 'a' array element,
    // 'k' object key; it decides which characters may follow a closing quote.
    static int Skip(string s, int i)
    {
        while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == '\uFEFF')) i++;
        return i;
    }

    static char At(string s, int i) { return i < s.Length ? s[i] : '\0'; }

    static JSONObject Parse(string s, ref int i, char ctx)
    {
        i = Skip(s, i);
        char c = At(s, i);
        var o = new JSONObject();
        if (c == '{' || c == '[') {
            bool obj = c == '{';
            char close = obj ? '}' : ']';
            o.type = obj ? Type.OBJECT : Type.ARRAY;
            i++;
            while (true) {
                i = Skip(s, i);
                if (At(s, i) == close) { i++; return o; }
                if (obj) {
                    if (At(s, i) != '"') throw new FormatException();
                    i++;
                    o.keys.Add(ReadString(s, ref i, 'k'));
                    i = Skip(s, i);
                    if (At(s, i) != ':') throw new FormatException();
                    i++;
                }
                o.list.Add(Parse(s, ref i, obj ? 'o' : 'a'));
                i = Skip(s, i);
                if (At(s, i) == ',') i++;
                else if (At(s, i) != close) throw new FormatException();
            }
        }
        if (c == '"') {
            i++;
            o.type = Type.STRING;
            o.str = ReadString(s, ref i, ctx);
            return o;
        }
        if (Word(s, ref i, "true")) { o.type = Type.BOOL; o.b = true; return o; }
        if (Word(s, ref i, "false")) { o.type = Type.BOOL; return o; }
        if (Word(s, ref i, "null")) return o;
        int st = i;
        while (i < s.Length && "+-.0123456789eE".IndexOf(s[i]) >= 0) i++;
        if (!float.TryParse(s.Substring(st, i - st), NumberStyles.Float, CultureInfo.InvariantCulture, out o.n))
            throw new FormatException();
        o.type = Type.NUMBER;
        return o;
    }

    static bool Word(string s, ref int i, string w)
    {
        if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
        i += w.Length;
        return true;
    }

    // i is just past the opening quote; returns the raw text up to the closing quote.
    static string ReadString(string s, ref int i, char ctx)
    {
        for (int j = i; j < s.Length; j++) {
            if (s[j] == '\\') { j++; continue; }
            if (s[j] == '"' && Closes(s, j + 1, ctx)) {
                string r = s.Substring(i, j - i);
                i = j + 1;
                return r;
            }
        }
        throw new FormatException();
    }

    static bool Closes(string s, int j, char ctx)
    {
        j = Skip(s, j);
        char c = At(s, j);
        switch (ctx) {
            case 'k': return c == ':';
            case 't': return j >= s.Length;
            case 'a': return c == ',' || c == ']';
        }
        if (c == '}') return true;
        if (c != ',') return false;
        // A ',' ends the value only if a key and ':' (or the end of the object) come next.
        j = Skip(s, j + 1);
        if (At(s, j) == '}') return true;
        if (At(s, j) != '"') return false;
        for (j++; j < s.Length && s[j] != '"'; j++) if (s[j] == '\\') j++;
        return At(s, Skip(s, j + 1)) == ':';
    }
}
