/*
 * Reads the showads_endgame integer from Unity RemoteSettings, defaulting to 999, and re-reads it
 * whenever settings update.
 */
using UnityEngine;

public class TestRemoteConfig : MonoBehaviour
{

    public int playCount;
    // Start is called before the first frame update
    void Start()
    {
        playCount = RemoteSettings.GetInt("showads_endgame", 999);
        RemoteSettings.Updated += HandleUpdated;
            

    }

    void HandleUpdated()
    {
        playCount = RemoteSettings.GetInt("showads_endgame", 999);
    }

    void OnDestroy()
    {
        // Unsubscribing from the static Updated event stops it calling this destroyed object.
        RemoteSettings.Updated -= HandleUpdated;
    }
    
}
