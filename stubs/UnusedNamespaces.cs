// Stand-in: namespaces that the game's files name in a `using` but take nothing from
// (DOTween, I2 Localization, LitJson, A* Pathfinding, PoolManager and others). Compiled into the
// game project itself, since an empty namespace satisfies a `using` only within one compilation.
namespace DG.Tweening { }
namespace I2.Loc { }
namespace IL.TarodevController { }
namespace LitJson { }
namespace Ltp.Protobuf { }
namespace Pathfinding { }
namespace PathologicalGames { }
namespace RL2012 { }
namespace UI.Screen.Concrete { }
namespace UnityEngine.Rendering { }
namespace Utility { }
