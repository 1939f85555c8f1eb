/*
 * Builds the gameplay scene when GameControl signals a game start and hides it on return to the
 * lobby. The start runs as a coroutine. It turns on the black background and waits GameTime's
 * lobby-to-gameplay delay. It then replaces any earlier character named CopPrefab under the
 * character layer with one loaded for the chosen type, and hands that character to RunningManView
 * and AnimationManager. Finally it activates the scene, turns off the background, and starts the
 * gameplay music list and the scene animation.
 */
using System.Collections;
using UnityEngine;

public class StartGameManager : MonoSingleton<StartGameManager>
{
    [SerializeField]
    private GameObject m_gameScene;
    [SerializeField]
    private Transform m_characterLayer;
    [SerializeField]
    private PlayerHandleCollision playerHandleCollision;
    [SerializeField]
    private AnimationManager animationManager;
    [SerializeField]
    private RunningManView runningManView;
    void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {
    }

    private void registerAction()
    {
        ApiSingleton<GameControl>.Api.onStartGame += onStartGame;
        ApiSingleton<GameControl>.Api.onBackToLobby += onBackToLobby;
    }

    private void OnDestroy()
    {

    }


    public void CreateView()
    {
    }

    private void onBackToLobby()
    {
        m_gameScene.SetActive(false);
    }

    private void onStartGame(CHARACTER_TYPE typeHero)
    {
        StartCoroutine(doStartGame(typeHero));
    }

    private IEnumerator doStartGame(CHARACTER_TYPE typeHero)
    {
        ApiSingleton<GameControl>.Api.NoitfyOnEnableBlackBackground(true);
        yield return new WaitForSeconds(MonoSingleton<GameTime>.Api.TimeChangeSceneLoobyToGameplay);
        m_characterLayer.localScale = new Vector3(1, 1, -1);
        // The previous run's character is found by the name CopPrefab, and giving the new one that
        // name lets the next start replace it.
        var oldChraracter = m_characterLayer.Find("CopPrefab");
        if (oldChraracter != null) {
            Destroy(oldChraracter.gameObject);
        }
        var character = MonoSingleton<CharacterManager>.Api.LoadCharacterByType(typeHero);
        character.name = "CopPrefab";
        runningManView.mainChild = character;
        character.SetParent(m_characterLayer);
        character.localPosition = Vector3.zero;
        // The character sits at the layer's origin, scaled 40 times and turned 90 degrees about Y.
        character.localScale = Vector3.one * 40;
        character.localEulerAngles = Vector3.up * 90;

        character.GetComponent<Character>().IsUnLockCharacter = true;
        m_gameScene.SetActive(true);
        ApiSingleton<GameControl>.Api.NoitfyOnEnableBlackBackground(false);
        MonoSingleton<SoundManager>.Api.PlayListBg(new System.Collections.Generic.List<string> {
            SoundName.Gameplay1,
            SoundName.Gameplay2,
            SoundName.Gameplay4
        });
        MonoSingleton<SceneAnimationManager>.Api.PlayAnimation();
        animationManager.UpdateNewAnim(character);
        MonoSingleton<RunningManView>.Api.UpdateNewAnim(character);
    }

    private void testView()
    {
    }


}
