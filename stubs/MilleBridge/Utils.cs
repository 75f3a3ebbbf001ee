// Stand-in for MilleBridge.dll: namespace MilleBridge.Utils (imported by DAO's Sylenor.cs; none of its members is used).
namespace MilleBridge.Utils
{
    internal static class Vuoto
    {
    }
}
