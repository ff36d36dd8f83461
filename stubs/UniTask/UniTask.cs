// Stand-in for UniTask: the game imports its namespace and calls none of its members.
namespace Cysharp.Threading.Tasks
{
    internal static class UniTaskNamespace
    {
    }
}
