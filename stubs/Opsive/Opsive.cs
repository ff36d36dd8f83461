// Stand-in for the Opsive shared library: the game imports its namespace and calls none of its members.
namespace Opsive.Shared.Events
{
    internal static class OpsiveEventsNamespace
    {
    }
}
