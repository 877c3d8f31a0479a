// The studio's in-house namespaces that the game's scripts import but take no type from.
namespace TSUtils { }
namespace TSIAP { }
namespace TSSGUI { }
namespace TSGUI.Extensions { }
namespace Core { }
namespace End { }
namespace DataStructures { }
namespace Commons.Client.Data { }
namespace Commons.Client.Rewards { }
namespace CaptainPlanetUI { }
namespace Security { }
namespace SelraRo.Debugging { }
namespace SelraRo.DebugUtils { }
