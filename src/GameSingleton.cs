using Common.Utilities;
using UnityEngine;

/// <summary>
/// The scene object that holds the game-wide settings and the managers that other scripts reach through it.
/// </summary>
public class GameSingleton : Singleton<GameSingleton>
{
    [SerializeField] private bool enableTestTools;

    public bool EnableTestTools => enableTestTools;
}
