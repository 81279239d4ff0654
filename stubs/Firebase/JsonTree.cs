// Stand-in replacement of the Firebase Realtime Database's data model: helpers for the in-memory JSON
// tree (nodes are Dictionary<string, object> with long/double/string/bool leaves; no empty objects),
// Firebase key and value ordering, conversion to the values Firebase hands out, and JSON text in/out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Firebase.Database
{
    internal static class JsonTree
    {
        public static string[] Split(string path) =>
            (path ?? throw new ArgumentNullException(nameof(path))).Split('/', StringSplitOptions.RemoveEmptyEntries);

        public static object Get(object node, IEnumerable<string> segs)
        {
            foreach (var s in segs) node = node is Dictionary<string, object> d && d.TryGetValue(s, out var c) ? c : null;
            return node;
        }

        /// Converts what a caller passes (ints, floats, IDictionary, IList, ...) to tree form; null for "no data".
        public static object Normalize(object v)
        {
            switch (v)
            {
                case null: return null;
                case string or bool: return v;
                case char c: return c.ToString();
                case float or double or decimal:
                    double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                    if (double.IsNaN(d) || double.IsInfinity(d)) throw new ArgumentException("Firebase cannot store " + d);
                    return d == Math.Floor(d) && Math.Abs(d) < 9e18 ? (object)(long)d : d;
                case ulong u when u > long.MaxValue: return (double)u;
                case sbyte or byte or short or ushort or int or uint or long or ulong or Enum:
                    return Convert.ToInt64(v, CultureInfo.InvariantCulture);
                case JsonElement e: return FromJson(e);
                case IDictionary map:
                    var r = new Dictionary<string, object>();
                    foreach (DictionaryEntry kv in map) { var n = Normalize(kv.Value); if (n != null) r[kv.Key.ToString()] = n; }
                    return r.Count > 0 ? r : null;
                case IList list:
                    var a = new Dictionary<string, object>();
                    for (int i = 0; i < list.Count; i++) { var n = Normalize(list[i]); if (n != null) a[i.ToString()] = n; }
                    return a.Count > 0 ? a : null;
                default: throw new ArgumentException("Firebase cannot store a value of type " + v.GetType());
            }
        }

        static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : Normalize(e.GetDouble());
                case JsonValueKind.Object:
                    var r = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) { var n = FromJson(p.Value); if (n != null) r[p.Name] = n; }
                    return r.Count > 0 ? r : null;
                case JsonValueKind.Array:
                    var a = new Dictionary<string, object>();
                    int i = 0;
                    foreach (var x in e.EnumerateArray()) { var n = FromJson(x); if (n != null) a[i.ToString()] = n; i++; }
                    return a.Count > 0 ? a : null;
                default: return null;
            }
        }

        public static object Parse(string json)
        {
            if (json == null) return null;
            using var doc = JsonDocument.Parse(json);
            return FromJson(doc.RootElement);
        }

        public static object Copy(object node) =>
            node is Dictionary<string, object> d ? d.ToDictionary(kv => kv.Key, kv => Copy(kv.Value)) : node;

        /// Firebase key order: keys that are 32-bit integers first (numerically), then the rest by string.
        public static int CompareKeys(string a, string b)
        {
            bool ia = IsIntKey(a, out int x), ib = IsIntKey(b, out int y);
            if (ia && ib) return x.CompareTo(y);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }

        static bool IsIntKey(string k, out int i) =>
            int.TryParse(k, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i) && i.ToString(CultureInfo.InvariantCulture) == k;

        /// Firebase value order: no data, false, true, numbers, strings, objects.
        public static int CompareValues(object a, object b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            if (a is long la && b is long lb) return la.CompareTo(lb);
            if (ra == 3) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            if (ra == 4) return string.CompareOrdinal((string)a, (string)b);
            return 0;
        }

        static int Rank(object v) => v switch
        {
            null => 0, false => 1, true => 2, long or double => 3, string => 4, _ => 5,
        };

        public static List<string> KeyOrder(Dictionary<string, object> d)
        {
            var keys = d.Keys.ToList();
            keys.Sort(CompareKeys);
            return keys;
        }

        static bool IsArray(Dictionary<string, object> d)
        {
            for (int i = 0; i < d.Count; i++) if (!d.ContainsKey(i.ToString())) return false;
            return d.Count > 0;
        }

        /// The value as Firebase gives it: List<object> for keys exactly 0..n-1, else Dictionary (in 'order').
        public static object Plain(object node, IList<string> order = null)
        {
            if (node is not Dictionary<string, object> d) return node;
            // Here only keys exactly 0 to n-1 give a list. Firebase also gives a list, with nulls
            // in the gaps, when more than half of the keys from 0 to the largest are present.
            if (order == null && IsArray(d)) return Enumerable.Range(0, d.Count).Select(i => Plain(d[i.ToString()])).ToList();
            var r = new Dictionary<string, object>();
            foreach (var k in order ?? KeyOrder(d)) r[k] = Plain(d[k]);
            return r;
        }

        /// JSON text of a node; children in 'order' (or Firebase key order); null for no data.
        public static string ToJson(object node, IList<string> order = null, bool indented = false)
        {
            if (node == null) return null;
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = indented, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, node, order);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Write(Utf8JsonWriter w, object node, IList<string> order)
        {
            switch (node)
            {
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case long l: w.WriteNumberValue(l); break;
                case double x: w.WriteNumberValue(x); break;
                case Dictionary<string, object> d when order == null && IsArray(d):
                    w.WriteStartArray();
                    for (int i = 0; i < d.Count; i++) Write(w, d[i.ToString()], null);
                    w.WriteEndArray();
                    break;
                case Dictionary<string, object> d:
                    w.WriteStartObject();
                    foreach (var k in order ?? KeyOrder(d)) { w.WritePropertyName(k); Write(w, d[k], null); }
                    w.WriteEndObject();
                    break;
            }
        }
    }
}
