/*
 * Wraps Resources loading and keeps sprite lookup tables. Each Load method loads its sheet only on
 * the first call, guarded by its flag. Its parse method then fills a dictionary and sets the array
 * to null, and the getters index those dictionaries. A second Load call finds the flag set and the
 * array gone, so the existing dictionary stays as it is.
 */
using System.Collections.Generic;
using UnityEngine;

public class  LoadResources: MonoSingleton<LoadResources>
{
    #region Common Class
    /// <summary>
    /// Returns null when nothing is at path or the asset is not a GameObject.
    /// </summary>
    public static GameObject Load<GameObjectT>(string path)
    {
        return Resources.Load(path) as GameObject;
    }

    /// <summary>
    /// Unloads the game object.
    /// </summary>
    public static void UnLoad()
    {
        // Both overloads only run System.GC.Collect.
        System.GC.Collect();

    }

    /// <summary>
    /// Unloads the object.
    /// </summary>
    /// <param name="obj">Object.</param>
    public static void UnLoad(Object obj)
    {
        System.GC.Collect();
    }
	#endregion
	/// <summary>
	/// Returns null when nothing of type T is found at path.
	/// </summary>
	public static T LoadResource<T> (string path)
		where T : UnityEngine.Object
	{
		return Resources.Load<T> (path);
	}

    #region Load Pokers
    public bool isLoadPokerGeneral = false;
    public bool isLoadPokerCard = false;
    public bool isLoadAvatar = false;
    public bool isLoadSpritePopup = false;
    public bool isLoadEmoChat = false;
    public Sprite[] pokerCardPacker;
    public Dictionary<string, Sprite> listCardPoker;
    public Sprite[] avatarPacker;
    public Dictionary<int, Sprite> listAvatar;
    public Sprite[] spritesEmoChat;
    public Dictionary<int, Sprite> listSpritesEmoChat;
    public void LoadPokerCardPacker()
    {
        if (!isLoadPokerCard)
        {
            isLoadPokerCard = true;
            pokerCardPacker = Resources.LoadAll<Sprite>("Arts/Card/PlayingPack");
        }
        parseListCardPoker();
    }

    public void parseListCardPoker()
    {
        if (pokerCardPacker != null)
        {
            listCardPoker = new Dictionary<string, Sprite>();
            for (int i = 0; i < pokerCardPacker.Length; i++)
            {
                // Keys are sprite names, so two sprites with the same name in the sheet make Add
                // throw.
                listCardPoker.Add(pokerCardPacker[i].name, pokerCardPacker[i]);
            }
        }

        pokerCardPacker = null;

    }

    public void LoadPokerAvatarPacker()
    {
        if (!isLoadAvatar)
        {
            isLoadAvatar = true;
            avatarPacker = Resources.LoadAll<Sprite>("Arts/Proflie/AvatarIcon");

        }
        parseListAvatarPoker();

    }

    public void parseListAvatarPoker()
    {
        if (avatarPacker != null)
        {
            listAvatar = new Dictionary<int, Sprite>();
            for (int i = 0; i < avatarPacker.Length; i++)
            {
                // Keys are positions in the loaded array, 0 to Length - 1, so callers' indices
                // depend on the order in which LoadAll returns the sprites.
                listAvatar.Add(i, avatarPacker[i]);
            }
        }

        avatarPacker = null;

    }

    public void LoadPokerEmoChat()
    {
        if (!isLoadEmoChat)
        {
            isLoadEmoChat = true;
            spritesEmoChat = Resources.LoadAll<Sprite>("Arts/Table/EmoIcon");

        }
        parseListEmoChat();

    }


    public void parseListEmoChat()
    {
        if (spritesEmoChat != null)
        {
            listSpritesEmoChat = new Dictionary<int, Sprite>();
            for (int i = 0; i < spritesEmoChat.Length; i++)
            {
                listSpritesEmoChat.Add(i, spritesEmoChat[i]);
            }
        }

        spritesEmoChat = null;

    }


    /// <summary>
    /// Throws KeyNotFoundException for an index outside the loaded range, and
    /// NullReferenceException if the list was never loaded.
    /// </summary>
    public Sprite getEmoChatByIndex(int index)
    {

        return listSpritesEmoChat[index];
    }



    public Sprite getSpriteCardPoker(string nameCard)
    {
        return listCardPoker[nameCard];
    }

    public Sprite getSpriteAvatar(int index)
    {
        return listAvatar[index];
    }

    public Dictionary<int, Sprite> getListAvatar()
    {
        return listAvatar;
    }


    #endregion
}
