using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image download.
/// </summary>
public abstract class ImageDownload : MonoSingleton<ImageDownload>
{

    /// <summary>
    /// Gets the image.
    /// </summary>
    /// <returns>The image.</returns>
    /// <param name="url">URL.</param>
    /// <param name="nameImg">Name image.</param>
    /// <param name="callback">Callback a object.</param>
    public abstract void GetImage(string url, string nameImg, Action<Sprite> callback);

    /// <summary>
    /// Load the image.
    /// </summary>
    /// <returns>The image.</returns>
    /// <param name="url">URL.</param>
    /// <param name="callBack">Call back.</param>
    /// <param name="key">Key.</param>
    /// <param name="dicImage">Dic image.</param>
    protected IEnumerator LoadImage(string url, Action<Sprite> callBack, string key, Dictionary<string, Sprite> dicImage)
    {
        // The coroutine waits for the request to finish. On error nothing is added and the
        // callback is never called.
        WWW www = new WWW(url);
        yield return www;
        Texture2D tempTexture = www.texture;
        if (string.IsNullOrEmpty(www.error))
        {
            // The rect covers the whole texture and the pivot sits at the centre.
            Sprite temp = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
            if (temp != null && callBack != null)
            {
                callBack(temp);
                // The key is stored only after the callback has run. Dictionary.Add throws if the
                // key is already present.
                dicImage.Add(key, temp);
            }
        }
        www.Dispose();
    }
}
