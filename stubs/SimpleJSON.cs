// Stand-in for SimpleJSON: the members the scripts call, with the parsing handed on to
// System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		// A missing key or index gives a node with no element: it equals null, and reads as
		// false, an empty string and an empty array.
		protected JsonElement? element;

		protected JSONNode (JsonElement? element)
		{
			this.element = element;
		}

		public static JSONNode Parse (string aJSON)
		{
			return new JSONNode (JsonDocument.Parse (aJSON).RootElement);
		}

		public JSONNode this [string aKey] {
			get {
				JsonElement child = default;
				bool found = element != null && element.Value.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty (aKey, out child);
				return new JSONNode (found ? child : null);
			}
		}

		public JSONNode this [int aIndex] {
			get { return new JSONNode (aIndex >= 0 && aIndex < AsArray.Count ? element.Value [aIndex] : null); }
		}

		public string Value {
			get {
				if (element == null)
					return "";
				return element.Value.ValueKind == JsonValueKind.String ? element.Value.GetString () : element.Value.GetRawText ();
			}
		}

		public bool AsBool {
			get {
				bool value;
				return bool.TryParse (Value, out value) && value;
			}
		}

		public JSONArray AsArray {
			get { return new JSONArray (element != null && element.Value.ValueKind == JsonValueKind.Array ? element : null); }
		}

		public override string ToString ()
		{
			return element == null ? "" : element.Value.GetRawText ();
		}

		public static bool operator == (JSONNode a, object b)
		{
			if (b == null)
				return ReferenceEquals (a, null) || a.element == null;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return ReferenceEquals (this, other);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray (JsonElement? element) : base (element)
		{
		}

		public int Count { get { return element == null ? 0 : element.Value.GetArrayLength (); } }
	}
}
