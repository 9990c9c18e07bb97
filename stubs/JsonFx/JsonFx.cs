// Stand-in for JsonFx (namespace JsonFx.Json): its reader and writer hand on to System.Text.Json. src/HDSettingsView.cs only imports the namespace.
using System.Text.Json;

namespace JsonFx.Json {
	public static class JsonReader {
		public static T Deserialize<T>(string value) => JsonSerializer.Deserialize<T>(value);
	}

	public static class JsonWriter {
		public static string Serialize(object value) => JsonSerializer.Serialize(value);
	}
}
