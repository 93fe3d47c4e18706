// Stand-in for MiniJSON (MiniJSON.Json.Deserialize), parsing with System.Text.Json: objects become
// Dictionary<string, object>, arrays List<object>, integers long, other numbers double, then
// strings, bools and null; text that is not JSON gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) {
				return null;
			}
			try {
				using (JsonDocument document = JsonDocument.Parse(json)) {
					return convert(document.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object convert(JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> obj = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject()) {
					obj[property.Name] = convert(property.Value);
				}
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) {
					list.Add(convert(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer)) {
					return integer;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
