/*
 * Answers lookups on two tables filled in the inspector: character prefabs by CHARACTER_TYPE, and
 * CharacterResourceInfo records searched by key or type. LoadCharacterByType finds a prefab entry,
 * asserts that it exists, and returns the transform of a fresh instance. The minimum and maximum
 * indexes come from the first and last prefab entries, so the array's order determines them.
 */
using System.Linq;
using UnityEngine;

public class CharacterManager : MonoSingleton<CharacterManager>
{

    [System.Serializable]
    public class CharacterResource
    {
        public CHARACTER_TYPE characterType;
        public GameObject prefab;
    }

    [SerializeField]
    CharacterResource[] characterPrefabs;
    [Space(10)]
    [SerializeField]
    CharacterResourceInfo[] characterInfos;

    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {

    }

    //========================

    private void registerAction()
    {

    }

    // unregister when Object destroy
    private void OnDestroy()
    {

    }

    public void CreateView()
    {

    }

    public CharacterResourceInfo GetCharacterInfo(string keyStore)
    {
        // Enumerable.First throws when no entry matches, so an unknown key fails on this line
        // before the Assert runs.
        var characterInfo = characterInfos.First((CharacterResourceInfo c) => { return c.keyStore == keyStore; });
        Assert.True(characterInfo != null, keyStore + " info character null");
        return characterInfo;
    }

    public CharacterResourceInfo GetCharacterInfo(CHARACTER_TYPE characterType)
    {
        var characterInfo = characterInfos.First((CharacterResourceInfo c) => { return c.characterType == characterType; });
        Assert.True(characterInfo != null, characterType + " info character null");
        return characterInfo;
    }

    public CharacterResource GetCharacterResource(CHARACTER_TYPE characterType)
    {
        // Returns the first entry with the requested type, or null when none matches; any later
        // duplicates are ignored.
        var data = characterPrefabs.Where((item) => { return item.characterType == characterType; });
        if (data.Count() > 0) {
            return data.ElementAt(0);
        }
        return null;
    }

    /// <summary>
    /// Passes c through only when its type equals the one asked for; c itself must not be null.
    /// </summary>
    public CharacterResource ProcessCharacter(CharacterResource c, CHARACTER_TYPE characterType)
    {
        if (c.characterType != characterType)
        {
            return null;
        }
        return c;
    }


    public int GetMinIndexCharacter()
    {
        // Expects a non-empty array ordered by type; with entries of types 0, 1 and 2 this returns
        // 0 and the max returns 2.
        return (int)characterPrefabs[0].characterType;
    }

    public int GetMaxIndexCharacter()
    {
        return (int)characterPrefabs[characterPrefabs.Length - 1].characterType;
    }

    public Transform LoadCharacterByType(CHARACTER_TYPE type)
    {
        var characterResource = GetCharacterResource(type);
        Assert.True(characterResource != null, "characterResource " + type + " is null");
        // The clone is created without a parent; the caller positions it.
        return Instantiate(characterResource.prefab).transform;
    }

    void testView()
    {

    }
}
