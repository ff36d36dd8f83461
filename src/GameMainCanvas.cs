using UnityEngine;

/// <summary>
/// The main canvas of the scene, that panels made at run time are put under.
/// </summary>
public class GameMainCanvas : MonoBehaviour
{
    private static RectTransform _instance;

    public static RectTransform Instance
    {
        get
        {
            if (_instance == null)
            {
                var canvas = FindObjectOfType<GameMainCanvas>() ?? new GameObject("GameMainCanvas").AddComponent<GameMainCanvas>();
                _instance = canvas.transform.rectTransform();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = transform.rectTransform();
    }
}
