using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Player settings and the texts of the game: GetString returns the text held for a key, or the key itself.
/// </summary>
public class GameSettingManager
{
    private static Dictionary<string, string> _texts;

    /// <summary>
    /// The sound of a button.
    /// </summary>
    public static void ButtonClicked()
    {
        SoundManager.PlaySound(Resources.Load<AudioClip>("Sounds/ButtonClick"));
    }

    public static string GetString(string key)
    {
        if (_texts == null)
        {
            var asset = Resources.Load<TextAsset>("Localization/English");
            _texts = asset != null ? JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) : new Dictionary<string, string>();
        }
        if (key != null && _texts.TryGetValue(key, out var text))
        {
            return text;
        }
        return key;
    }
}
