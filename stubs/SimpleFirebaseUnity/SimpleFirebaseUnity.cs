// Stand-in for SimpleFirebaseUnity: the game imports its namespace and calls none of its members.
namespace SimpleFirebaseUnity
{
    internal static class SimpleFirebase
    {
    }
}
