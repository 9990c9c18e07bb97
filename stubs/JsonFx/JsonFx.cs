// Stand-in for JsonFx (namespace JsonFx.Json): src/HDSettingsView.cs only imports the namespace and
// calls nothing from it, so the namespace is all there is.
namespace JsonFx.Json { }
