// Stand-in for Cinemachine: the game imports its namespace and calls none of its members.
namespace Cinemachine
{
    internal static class CinemachineNamespace
    {
    }
}
