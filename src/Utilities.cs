using System;
using UnityEngine;
using UnityEngine.UI;

public static class Utilities
{
    /// <summary>
    /// Sets the alpha of the graphic's colour, keeping its red, green and blue.
    /// </summary>
    public static void ChangeAlphaColor(Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>
    /// Keeps the texture in PlayerPrefs as its PNG bytes in base64 under the key, and the version
    /// it was downloaded for under key + "_version".
    /// </summary>
    public static void WriteTextureToPlayerPrefs(string key, string version, Texture2D texture)
    {
        PlayerPrefs.SetString(key, Convert.ToBase64String(texture.EncodeToPNG()));
        PlayerPrefs.SetString(key + "_version", version);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Size of the game's screen in pixels.
    /// </summary>
    public static Vector2 GetMainGameViewSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}
