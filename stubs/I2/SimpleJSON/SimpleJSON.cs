// Replacement for I2 Localization's SimpleJSON: JSON.Parse and its nodes, with the parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace I2.Loc.SimpleJSON
{
	public static class JSON
	{
		/// <summary>
		/// Returns null when the text is not valid JSON.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(aJSON))
				{
					return JSONNode.From(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// A value of a parsed document. A key or index the document lacks gives a JSONLazyCreator,
	/// which compares equal to null, so callers test "node != null" to see whether a value is there.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(); } }

		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } }

		/// <summary>
		/// The text of a string, number or bool ("true"/"false"); empty for other nodes.
		/// </summary>
		public virtual string Value { get { return string.Empty; } }

		public virtual int Count { get { return 0; } }

		public JSONArray AsArray { get { return this as JSONArray; } }

		internal static JSONNode From(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass node = new JSONClass();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						node.m_Dict[property.Name] = From(property.Value);
					}
					return node;
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach (JsonElement item in element.EnumerateArray())
					{
						array.m_List.Add(From(item));
					}
					return array;
				case JsonValueKind.String:
					return new JSONData(element.GetString());
				case JsonValueKind.Number:
				case JsonValueKind.True:
				case JsonValueKind.False:
					return new JSONData(element.GetRawText());
				default:
					// A JSON null reads as a missing value.
					return new JSONLazyCreator();
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null)
			{
				return (object)a == null || a is JSONLazyCreator;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class JSONData : JSONNode
	{
		string m_Data;

		public JSONData(string aData)
		{
			m_Data = aData;
		}

		public override string Value { get { return m_Data; } }
	}

	public class JSONArray : JSONNode
	{
		internal List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : new JSONLazyCreator(); }
		}

		public override int Count { get { return m_List.Count; } }
	}

	public class JSONClass : JSONNode
	{
		internal Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return m_Dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator();
			}
		}

		public override int Count { get { return m_Dict.Count; } }
	}

	/// <summary>
	/// Stands for a value that is not there; equal to null.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
	}
}
