// Stand-in for MasterAudio: the game imports its namespace and calls none of its members.
namespace DarkTonic.MasterAudio
{
    internal static class MasterAudioNamespace
    {
    }
}
