// Stand-in for the I2 Localization asset: src only imports the namespace.
namespace I2.Loc { }
