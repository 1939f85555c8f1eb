// Stand-in for outside namespaces that src names only in `using` lines and takes no type from
// (UniRx, I2 Localization, Dreamteck Splines, the Unity editor API): declared empty so those lines
// compile.
namespace UniRx
{
}

namespace I2.Loc
{
}

namespace Dreamteck.Splines
{
}

namespace UnityEditor
{
}
