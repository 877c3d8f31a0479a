// Stand-in for the I2 Localization asset: src only imports the namespace. A namespace exists in a
// referenced assembly only when it holds a type, so it holds one internal marker.
namespace I2.Loc { internal static class NamespaceMarker { } }
