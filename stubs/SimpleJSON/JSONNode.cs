// Stand-in for the SimpleJSON library (JSONNode, JSON.Parse): parsing is done by System.Text.Json; values are kept as strings.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

/// <summary>
/// Parsing goes through System.Text.Json, so text it rejects throws its JsonException. The result
/// becomes a tree of JSONClass, JSONArray and JSONData nodes, all holding strings. Numbers and true
/// or false keep their raw JSON text. A JSON null becomes a JSONData with no value that compares
/// equal to null. AsInt parses the text as a double and truncates it, so 2.7 gives 2.
/// </summary>
public class JSONNode {
	internal virtual bool Missing => false;
	// A missing key or index gives a node that equals null; assigning into it creates it in its parent.
	public virtual JSONNode this[string key] { get => new JSONLazy(n => this[key] = n); set {} }
	public virtual JSONNode this[int i] { get => new JSONLazy(n => this[i] = n); set {} }
	public virtual IEnumerable<JSONNode> Childs => new JSONNode[0];
	public virtual int Count => 0;
	public virtual string Value => "";
	public JSONArray AsArray => this as JSONArray;
	double Num => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
	public int AsInt => (int)Num;
	public float AsFloat => (float)Num;
	public bool AsBool => bool.TryParse(Value, out var b) ? b : Num != 0;

	public static JSONNode Parse(string s) {
		using (var d = JsonDocument.Parse(s)) return From(d.RootElement);
	}
	static JSONNode From(JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			var o = new JSONClass();
			foreach (var p in e.EnumerateObject()) o[p.Name] = From(p.Value);
			return o;
		case JsonValueKind.Array:
			var a = new JSONArray();
			foreach (var x in e.EnumerateArray()) a[a.Count] = From(x);
			return a;
		case JsonValueKind.String: return new JSONData(e.GetString());
		case JsonValueKind.Null: return new JSONData(null);
		default: return new JSONData(e.GetRawText());
		}
	}
	internal static string Quote(string s) => JsonSerializer.Serialize(s);

	static bool IsNull(object o) => o is null || o is JSONNode n && n.Missing;
	public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
	public static bool operator !=(JSONNode a, object b) => !(a == b);
	public override bool Equals(object o) => this == o;
	public override int GetHashCode() => Missing ? 0 : base.GetHashCode();
	public static implicit operator JSONNode(string s) => new JSONData(s);
	public static implicit operator string(JSONNode n) => n == null ? null : n.Value;
}

public static class JSON {
	public static JSONNode Parse(string s) => JSONNode.Parse(s);
}

public class JSONData : JSONNode {
	string v;
	public JSONData(string v) { this.v = v; }
	internal override bool Missing => v == null;
	public override string Value => v;
	public override string ToString() => v == null ? "null" : Quote(v);
}

public class JSONArray : JSONNode {
	List<JSONNode> l = new List<JSONNode>();
	public override JSONNode this[int i] {
		get => i >= 0 && i < l.Count ? l[i] : base[i];
		set { if (i >= 0 && i < l.Count) l[i] = value; else l.Add(value); }
	}
	public override JSONNode this[string key] { get => base[key]; set => l.Add(value); }
	public override IEnumerable<JSONNode> Childs => l;
	public override int Count => l.Count;
	public override string ToString() => "[" + string.Join(",", l) + "]";
}

public class JSONClass : JSONNode {
	OrderedDictionary<string, JSONNode> d = new OrderedDictionary<string, JSONNode>();
	public override JSONNode this[string key] {
		get => d.TryGetValue(key, out var v) ? v : base[key];
		set => d[key] = value;
	}
	public override IEnumerable<JSONNode> Childs => d.Values;
	public override int Count => d.Count;
	public override string ToString() {
		var s = new List<string>();
		foreach (var p in d) s.Add(Quote(p.Key) + ":" + p.Value.ToString());
		return "{" + string.Join(",", s) + "}";
	}
}

// The node a missing key or index gives: equals null, reads as empty, and creates itself in its parent when written.
class JSONLazy : JSONNode {
	System.Action<JSONNode> put;
	JSONNode made;
	public JSONLazy(System.Action<JSONNode> put) { this.put = put; }
	internal override bool Missing => true;
	JSONNode Make(JSONNode n) {
		if (made is null) put(made = n);
		return made;
	}
	public override JSONNode this[string key] { get => base[key]; set => Make(new JSONClass())[key] = value; }
	public override JSONNode this[int i] { get => base[i]; set => Make(new JSONArray())[i] = value; }
	public override string Value => null;
	public override string ToString() => "null";
}
