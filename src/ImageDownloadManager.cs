/*
 * Downloads images with WWW along two paths. GetImage returns a sprite from the in-memory
 * dictionary, keyed by URL or by a caller-given name. On a miss, LoadImage builds a sprite from
 * the download, caches it and calls back. DownloadImage and DownloadImageV2 instead store the
 * texture in PlayerPrefs through Utilities, and waitToDownloadCompleted runs those downloads one
 * at a time by polling _coroutineDownload.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
/// <summary>
/// Image download manager. 
/// 
/// - This class is used for image downloading
/// - Cache downloaded sprites in memory and downloaded textures in PlayerPrefs
/// - Download error: logs the error and does not call back
/// </summary>
public class ImageDownloadManager : MonoSingleton<ImageDownloadManager>
{

    /// <summary>
    /// Non-null while a PlayerPrefs download runs; startDownloadImage sets it back to null when it
    /// ends, after success or error.
    /// </summary>
    private Coroutine _coroutineDownload;
    /// <summary>
    /// All sprite img download
    /// </summary>
    public Dictionary<string, Sprite> imgAllDownLoads;


	void Awake(){
		// Created here, so lookups made before Awake would hit a null dictionary.
		imgAllDownLoads = new Dictionary<string,Sprite> ();
	}

    /// <summary>
    /// Argument nameImg = nameEventtable
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    Sprite checkExistSpriteByName(string name)
    {
        // Returns null for an absent key; a null key makes ContainsKey throw.
        if (imgAllDownLoads.ContainsKey(name))
        {
            return imgAllDownLoads[name];
        }

        return null;
    }
	
	public void DownloadImage(string url,string version, Action callback)
    {
        Debug.LogError("Dowload Img");
        StartCoroutine(waitToDownloadCompleted(url, version, callback));
    }
    public Coroutine DownloadImageV2(string url, string version, Action callback)
    {
        Debug.LogError("Dowload Img");
        return   StartCoroutine(waitToDownloadCompleted(url, version, callback));
    }

    /// <summary>
    /// Only reads the cache and never starts a download.
    /// </summary>
    public Sprite GetDownloadedImage(string url)
    {
        Sprite spr = checkExistSpriteByName(url);
        if (spr != null)
        {
          return spr;
        }
        return null;
    }

    /// <summary>
    /// On a miss, downloads with the URL as cache key and the given border, which defaults to zero.
    /// On a hit with no border, the cached sprite itself is returned. On a hit with a border, the
    /// pixels are copied into a new ARGB32 texture and a new sprite with that border is made; that
    /// sprite is not cached, so each such call builds another texture.
    /// </summary>
    public void GetImage(string url, Action<Sprite> callback = null, Vector4 border = new Vector4())
    {
        Sprite spr = checkExistSpriteByName(url);
        if (spr == null)
        {
            Debug.LogError(" 0 Change table room ");
            StartCoroutine(LoadImage(url, callback, url, border));
        }

        else
        {
            
            if (border == Vector4.zero)
            {

                Debug.LogError(" 1 Change table room ");
                if (callback != null)
                {
                    callback(spr);
                }
                

            }
            else
            {
                Texture2D current = spr.texture;

                Texture2D texture = new Texture2D(current.width, current.height, TextureFormat.ARGB32, false);
                texture.SetPixels(current.GetPixels());

                texture.Apply();
                // Pixels per unit is 1, so a 200 by 100 texture gives a sprite of 200 by 100
                // units, pivoted at its center.
                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1, 0, SpriteMeshType.FullRect, border);

                Debug.LogError(" 2 Change table room " + sprite);
                if (callback != null)
                {
                    callback(sprite);
                }
            }

        }
    }




    /// <summary>
    /// Caches under nameImg rather than url, so requests sharing a name share one sprite, and a hit
    /// ignores border. idEvent goes back to the callback unchanged so the caller can match the
    /// reply to its request.
    /// </summary>
    public void GetImage(string url, string nameImg, int idEvent, Action<Sprite, int> callback = null, Vector4 border = new Vector4())
    {
        Sprite spr = checkExistSpriteByName(nameImg);
        if (spr == null)
        {
            StartCoroutine(LoadImage(url, callback, nameImg, idEvent, border));
        }

        else if (callback != null)
        {
            callback(spr, idEvent);
        }
    }


    protected IEnumerator LoadImage(string url, Action<Sprite> callBack, string key, Vector4 border)
    {

		using (WWW www = new WWW(url))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D current = www.texture;
                Texture2D texture = new Texture2D(current.width, current.height, TextureFormat.ARGB32, false);

                // copy the pixels from WWW texture to our new texture
                www.LoadImageIntoTexture(texture);
                
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f),1,0,SpriteMeshType.FullRect, border);
                
                if (sprite != null)
                {
                    // Cached before the callback runs, so a callback that asks for the same key
                    // again gets a hit.
                    AddNewImage(key, sprite);
                    
                    if (callBack != null)
                    {
                        callBack(sprite);
                    }
                }
                
            }
            else
            {
                Debug.LogError("Download img error");
            }
               
        }
		
    }
    /// <summary>
    /// Replaces any sprite already under the key, so the latest download wins.
    /// </summary>
    public void AddNewImage (string urlKey,Sprite sprite)
	{
		if (imgAllDownLoads.ContainsKey (urlKey)) {
			imgAllDownLoads.Remove (urlKey);
			imgAllDownLoads.Add (urlKey, sprite);
		} else {
			imgAllDownLoads.Add (urlKey, sprite);
		}
	}
    /// <summary>
    /// Same steps as the overload above, with idEvent handed back to the callback.
    /// </summary>
    protected IEnumerator LoadImage(string url, Action<Sprite, int> callBack, string key, int idEvent, Vector4 border)
    {

        using (WWW www = new WWW(url))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D current = www.texture;
                Texture2D texture = new Texture2D(current.width, current.height, TextureFormat.ARGB32, false);

                // copy the pixels from WWW texture to our new texture
                www.LoadImageIntoTexture(texture);
                
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1, 0, SpriteMeshType.FullRect, border);
                
                if (sprite != null)
                {
                    AddNewImage(key, sprite);
                    
                    if (callBack != null)
                    {
                        callBack(sprite, idEvent);
                    }
                }
                
            }
            else
            {
                Debug.LogError("Download img error");
            }

        }

        yield return null;
    }
    /// <summary>
    /// When a download is running, polls once per frame until _coroutineDownload is null, then
    /// starts its own. Example: two calls in one frame start the first download at once, and the
    /// second starts after the first ends, whether it succeeded or failed.
    /// </summary>
    IEnumerator waitToDownloadCompleted(string url, string version, Action callback)
    {
        if (_coroutineDownload == null)
        {
            _coroutineDownload = StartCoroutine(startDownloadImage(url, version, callback));


        }
        else
        {

            while (_coroutineDownload != null)
            {
                yield return null;

            }
            _coroutineDownload = StartCoroutine(startDownloadImage(url, version, callback));


        }

    }

    /// <summary>
    /// Stores the texture through Utilities.WriteTextureToPlayerPrefs under url and version before
    /// calling back; the sprite dictionary is not touched.
    /// </summary>
    protected IEnumerator startDownloadImage(string url, string version, Action callBack)
    {

        using (WWW www = new WWW(url))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D current = www.texture;
                Texture2D texture = new Texture2D(current.width, current.height, TextureFormat.ARGB32, false);

                // copy the pixels from WWW texture to our new texture
                www.LoadImageIntoTexture(texture);
                
                if (texture != null)
                {
                    Utilities.WriteTextureToPlayerPrefs(url, version, texture);

                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                
            }
            else
            {
                Debug.LogError("Download img error");
            }

        }

        // Cleared after the using block on both success and error, so waiting downloads can go
        // ahead.
        _coroutineDownload = null;
        yield return null;
    }
}
