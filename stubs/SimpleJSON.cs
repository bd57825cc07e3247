// Stand-in for SimpleJSON (not served by NuGet): the members the ads controllers call, handing the
// parsing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		// null for text that is not JSON
		public static JSONNode Parse(string aJSON)
		{
			try
			{
				return new JSONNode(JsonDocument.Parse(aJSON).RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		protected readonly JsonElement element;
		public JSONNode(JsonElement element) => this.element = element;
		// Never null: a missing key gives an empty node, whose string is null.
		public JSONNode this[string aKey] => new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement value) ? value : default);
		public JSONArray AsArray => element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : null;
		public string ToString(string aPrefix) => element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
		public static implicit operator string(JSONNode d) => d == null || d.element.ValueKind == JsonValueKind.Undefined ? null : d.element.ValueKind == JsonValueKind.String ? d.element.GetString() : d.element.GetRawText();
	}

	public class JSONArray : JSONNode
	{
		public JSONArray(JsonElement element) : base(element) { }
		public int Count => element.GetArrayLength();
		public JSONNode this[int aIndex] => new JSONNode(element[aIndex]);
	}
}
