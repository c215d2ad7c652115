// Stand-in for SimpleJSON (namespace SimpleJSON): a JSON tree of objects, arrays and values. Our own small stand-in
// written from how the game calls it, not the vendor's code; parsing and writing are done by System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>A node of the tree: an object (JSONClass), an array (JSONArray) or a value (JSONData).</summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] { get { return null; } set { } }
		public virtual JSONNode this[int index] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } set { } }
		public virtual void Add(string key, JSONNode item) { }
		public void Add(JSONNode item) { Add(null, item); }

		public int AsInt { get { int.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int v); return v; } }
		public float AsFloat { get { float.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out float v); return v; } }
		public bool AsBool { get { return Value == "true"; } }
		public JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator JSONNode(string s) { return new JSONData(s, true); }
		public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }

		internal abstract void Write(Utf8JsonWriter w);

		/// <summary>The node as compact JSON text.</summary>
		public override string ToString()
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w);
			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	/// <summary>A JSON object: keys in insertion order.</summary>
	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> _items = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get { int i = _items.FindIndex(p => p.Key == key); return i < 0 ? null : _items[i].Value; }
			set { int i = _items.FindIndex(p => p.Key == key); if (i < 0) Add(key, value); else _items[i] = new KeyValuePair<string, JSONNode>(key, value); }
		}
		public override JSONNode this[int index] { get { return _items[index].Value; } }
		public override int Count { get { return _items.Count; } }
		public override void Add(string key, JSONNode item) { _items.Add(new KeyValuePair<string, JSONNode>(key ?? "", item)); }

		internal override void Write(Utf8JsonWriter w)
		{
			w.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> p in _items) { w.WritePropertyName(p.Key); JSON.WriteNode(w, p.Value); }
			w.WriteEndObject();
		}
	}

	/// <summary>A JSON array.</summary>
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> _items = new List<JSONNode>();

		public override JSONNode this[int index] { get { return _items[index]; } set { _items[index] = value; } }
		public override int Count { get { return _items.Count; } }
		public override void Add(string key, JSONNode item) { _items.Add(item); }

		internal override void Write(Utf8JsonWriter w)
		{
			w.WriteStartArray();
			foreach (JSONNode n in _items) JSON.WriteNode(w, n);
			w.WriteEndArray();
		}
	}

	/// <summary>A string (quoted) or a number, true or false (written as is).</summary>
	public class JSONData : JSONNode
	{
		string _sValue;
		readonly bool _bString;

		public JSONData(string value, bool isString) { _sValue = value; _bString = isString; }

		public override string Value { get { return _sValue; } set { _sValue = value; } }

		internal override void Write(Utf8JsonWriter w)
		{
			if (_bString) w.WriteStringValue(_sValue);
			else w.WriteRawValue(_sValue);
		}
	}

	public static class JSON
	{
		/// <summary>Reads JSON text into a tree (null becomes a null node).</summary>
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
				return Read(doc.RootElement);
		}

		static JSONNode Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass c = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) c.Add(p.Name, Read(p.Value));
					return c;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement x in e.EnumerateArray()) a.Add(Read(x));
					return a;
				case JsonValueKind.String: return new JSONData(e.GetString(), true);
				case JsonValueKind.Null: return null;
				default: return new JSONData(e.GetRawText(), false);
			}
		}

		internal static void WriteNode(Utf8JsonWriter w, JSONNode n)
		{
			if (n == null) w.WriteNullValue();
			else n.Write(w);
		}
	}
}
