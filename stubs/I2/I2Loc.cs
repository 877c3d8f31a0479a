// Stand-in for the I2 Localization asset: src only imports the namespace. A namespace exists in a
// referenced assembly only when it holds a type, so it holds one empty marker.
namespace I2.Loc { public static class NamespaceMarker { } }
