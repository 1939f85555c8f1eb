using UnityEngine;

/// <summary>
/// Image helper.
/// </summary>
public static class ImageHelper
{
    /// <summary>
    /// Creates the sprite.
    /// </summary>
    /// <returns>The sprite.</returns>
    /// <param name="tex">Tex.</param>
    public static Sprite CreateSprite(Texture2D tex)
    {
        if (tex == null)
        {
            // A null texture falls back to a new 1x1 texture so that a sprite is still returned.
            tex = new Texture2D(1, 1);
        }
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }
}
