// Stand-in for QuickEye Utility: the game imports its namespace and calls none of its members.
namespace QuickEye.Utility
{
    internal static class QuickEyeUtility
    {
    }
}
