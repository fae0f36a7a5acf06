// Stand-in for the namespace of Unity 4.6's UI system (UnityEngine.UI): one game file names it in a
// using directive (RaffleView.cs) but uses nothing from it, so the namespace only has to exist.
namespace UnityEngine.UI
{
    internal static class UnityUI
    {
    }
}
