// A stand-in for the game's UnityEngine assembly, not Unity: the one type that the mod uses.
namespace UnityEngine
{
    public struct Rect
    {
    }
}
