/*
 * Shows the currently selected character as the only child of this object. It records the selected
 * type as well. When GameControl raises its select-change event, ChangeCharacter stores the type
 * and clears the old children. It then loads the prefab through CharacterManager, parents the new
 * model here with its local position and scale reset, and sets its type, its unlock state and its
 * animation.
 */
using UnityEngine;

public class CharacterSelected : MonoSingleton<CharacterSelected> {
    [SerializeField]
    CHARACTER_TYPE m_characterSeletedCurrent;
    public CHARACTER_TYPE CharacterSeletedCurrent
    {
        get
        {
            return m_characterSeletedCurrent;
        }
        set
        {
            m_characterSeletedCurrent = value;
        }
    }

    private void Awake()
    {
        // _instance is assigned before anything else in Awake, so other code reaching the
        // singleton sees this object.
        _instance = this;
        initComponent();
        registerAction();
    }

    private void initComponent()
    {

    }

    //========================

    private void registerAction()
    {
        ApiSingleton<GameControl>.Api.onSelectChangeCharater += onSelectChangeCharater;
    }

    // unregister when Object destroy
    private void OnDestroy()
    {
        ApiSingleton<GameControl>.Api.onSelectChangeCharater -= onSelectChangeCharater;
    }

    public void CreateView()
    {

    }

    private void onSelectChangeCharater(CHARACTER_TYPE characterType, bool isUnlock, CharacterResourceInfo characterInfo, StoreContent storeContent)
    {
        Debug.Log("Select Character");
        ChangeCharacter(characterType, isUnlock);
    }

    public void ChangeCharacter(CHARACTER_TYPE characterType,bool isUnlock)
    {
        CharacterSeletedCurrent = characterType;
        // Clearing the old children comes before loading, otherwise the loop would also destroy
        // the new model.
        ResetSelect();
        Transform character = CharacterManager.Api.LoadCharacterByType(characterType);
        character.SetParent(this.transform);
        character.name = "Character";
        character.localPosition = Vector3.zero;
        character.localScale = Vector3.one;
        var characterScript = character.GetComponent<Character>();
        characterScript.CharacterType = characterType;
        // The setter applies the shader immediately, which relies on the Character's Awake having
        // already found its mesh renderer during Instantiate.
        characterScript.IsUnLockCharacter = isUnlock;
        characterScript.EnableAnimation();
    }

    void ResetSelect()
    {
        foreach (Transform o in transform)
        {
            // Destroy is deferred to the end of the frame in play mode, while DestroyImmediate is
            // used outside play mode, where deferred destruction is not allowed.
            if (Application.isPlaying)
            {
                Destroy(o.gameObject);
            }
            else
            {

                DestroyImmediate(o.gameObject);
            }
        }
    }

    void testView()
    {

    }
}
