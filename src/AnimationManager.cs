/*
 * Drives the legacy Animation component of the running character from game events. When
 * IsMyAnimation is set, Awake subscribes to GameControl events and moves the jump, slider, roll
 * and death clips to layer 2 so they sit above the run clip. Run clips go through
 * PlayAnimationName, and Update also plays whatever clip is assigned to playAnimation once its
 * name changes. Each player action starts a timed coroutine that cross-fades a clip and then
 * reports completion to GameControl. Death stops those coroutines and moves the character frame by
 * frame toward m_pointDie.
 */
using System.Collections;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public bool IsMyAnimation;
    public Animation anim;
    public AnimationClip playAnimation;
    public string oldAnimation;
    public float speedScale;
    public string[] clipLoop;

    [SerializeField]
    private float timeInscreaseSpeed;
    [SerializeField]
    private string m_JumpAnimationName;
    [SerializeField]
    private string m_SliderAnimationName;
    [SerializeField]
    private string m_RunAnimationName;
    [SerializeField]
    private string m_RollAnimationName;
    private string m_speedNameCurrent;

    [Header("DEATH")]
    [SerializeField]
    private float m_timeFallDeath;
    [SerializeField]
    private string m_animDeathName;
    [SerializeField]
    private Transform m_pointDie;
    [SerializeField]
    private float m_offsetX;
    private bool m_isActionAnim = true;
    private void Awake()
    {
        // Takes the first Animation on this object or its children; UpdateNewAnim can replace it
        // later.
        anim = GetComponentInChildren<Animation>();
        if (IsMyAnimation)
        {
            registerAction();
            setNewLayer();
        }
    }

    /// <summary>
    /// Looks for the Animation on obj itself, not its children, and re-applies layer 2, because
    /// layers belong to the new component's states.
    /// </summary>
    public void UpdateNewAnim(Transform obj)
    {
        anim = obj.GetComponent<Animation>();
        setNewLayer();
    }

    private void Update()
    {
        // While m_isActionAnim is false, the playAnimation watcher is paused.
        if (!m_isActionAnim)
        {
            return;
        }

        // The check is by name, so assigning a clip with the same name again plays nothing; only a
        // new name triggers a play and updates oldAnimation.
        if (playAnimation != null && playAnimation.name != oldAnimation)
        {
            PlayAnimationName(playAnimation.name, speedScale);
            oldAnimation = playAnimation.name;
        }
    }

    private void PlayAnimationName(string animationName, float speed)
    {
        // An empty oldAnimation means nothing has been played yet, so nothing is stopped.
        if (oldAnimation.Length > 0)
        {
            anim.Stop(oldAnimation);
        }
        // Wrap mode and speed are set on the state before Play, so the clip starts with them.
        AnimationState animCurrent = anim[animationName];
        settingClipLoop(animCurrent);
        animCurrent.speed = speed;
        anim.Play(animationName);
    }

    private void doIncreaseSpeedRunAnim(float start, float end)
    {
        // Tweens the run speed from start to end over GameTime's TimeInscreaseSpeed and calls
        // UpdateSpeed on each step.
        LeanTween.value(gameObject, UpdateSpeed, start, end, GameTime.Api.TimeInscreaseSpeed);
    }

    private void UpdateSpeed(float speed)
    {
        // m_speedNameCurrent must already name the run clip, as onStartRunOnBuilding and
        // OnRestartRunGame set it before playing.
        anim[m_speedNameCurrent].speed = speed;
    }

    private void registerAction()
    {
        Debug.LogError("Start Register");
        GameControl.Api.onCallPlayerAction += OnCallPlayerAction;
        GameControl.Api.onStartRunOnBuilding += onStartRunOnBuilding;
        GameControl.Api.onPlayerDeath += onPlayerDeath;
        GameControl.Api.OnRestartRunGame += OnRestartRunGame;
    }

    private void OnRestartRunGame(STATE_ACTION_PLAYER action)
    {
        // Cancels pending action or death coroutines, so they can neither report completion nor
        // keep moving the character after the restart.
        StopAllCoroutines();

        // RUN_LEFT flips the Y scale and every other state keeps it positive; Z is -1 in both
        // cases.
        if (action == STATE_ACTION_PLAYER.RUN_LEFT)
        {
            transform.localScale = new Vector3(1, -1, -1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, -1);
        }
        anim.Stop();

        AnimationConfig configAnim = CharacterAnimationConfig.Api.GetAnimationConfigCharacterCurrent();
        m_speedNameCurrent = configAnim.RunAnimName;
        // A restart plays the run clip at its full configured speed, with no ramp up.
        PlayAnimationName(m_speedNameCurrent, configAnim.RunSpeedAnim);
    }

    private void onStartRunOnBuilding()
    {
        AnimationConfig configAnim = CharacterAnimationConfig.Api.GetAnimationConfigCharacterCurrent();
        m_speedNameCurrent = configAnim.RunAnimName;
        // The run clip starts at two thirds of the configured speed, so 1.5 gives 1.0, and is then
        // tweened up from there.
        PlayAnimationName(m_speedNameCurrent, configAnim.RunSpeedAnim * 2f / 3f);
        doIncreaseSpeedRunAnim(configAnim.RunSpeedAnim * 2f / 3f, configAnim.RunSpeedAnim);
    }

    private void OnCallPlayerAction(STATE_ACTION_PLAYER state)
    {
        switch (state)
        {
            // The side runs and the low jump all loop the roll clip and differ only in duration:
            // TimeJump for the side runs, TimeLowJump for the low jump. States not listed start
            // nothing.
            case STATE_ACTION_PLAYER.RUN_LEFT:

                StartCoroutine(PlayAnimation(state, m_RollAnimationName, UnityEngine.WrapMode.Loop, RunningManView.Api.TimeJump));
                break;
            case STATE_ACTION_PLAYER.RUN_RIGHT:
                StartCoroutine(PlayAnimation(state, m_RollAnimationName, UnityEngine.WrapMode.Loop, RunningManView.Api.TimeJump));
                break;
            case STATE_ACTION_PLAYER.LOW_JUMP:
                StartCoroutine(PlayAnimation(state, m_RollAnimationName, UnityEngine.WrapMode.Loop, RunningManView.Api.TimeLowJump));
                break;
            case STATE_ACTION_PLAYER.SLIDER:
                // The slider holds its last frame (ClampForever) and plays at 1.5 speed until
                // TimeSlider ends.
                StartCoroutine(PlayAnimation(state, m_SliderAnimationName, UnityEngine.WrapMode.ClampForever, RunningManView.Api.TimeSlider, 1.5f));
                break;
        }
    }

    private void onPlayerDeath()
    {
        characterDie();
    }

    /// <summary>
    /// Rewinds the state, enables it and cross-fades in over 0.2 s. After timePlay seconds it
    /// disables the state, reports the action as done and resets the player's rotation. If
    /// StopAllCoroutines runs first, that report never happens.
    /// </summary>
    IEnumerator PlayAnimation(STATE_ACTION_PLAYER state, string clipName, WrapMode mode, float timePlay, float speed = 1)
    {
        AnimationState animCurrent = anim[clipName];
        animCurrent.wrapMode = mode;
        animCurrent.normalizedTime = 0;
        animCurrent.speed = speed;
        animCurrent.enabled = true;
        anim.CrossFade(clipName, 0.2f);
        yield return new WaitForSeconds(timePlay);
        animCurrent.enabled = false;
        GameControl.Api.CompletedActionState(state);
        RunningManView.Api.ResetRotationPlayer();
    }

    private void StopAnimation(string clipName)
    {
        anim.Stop(clipName);
    }

    private void setNewLayer()
    {
        // Layer 2 lets these clips take priority over the lower-layer run clip while they play.
        // The assertion catches any clip name that the Animation does not contain.
        string[] listAnim = { m_JumpAnimationName, m_SliderAnimationName, m_RollAnimationName, m_animDeathName };
        foreach (var item in listAnim)
        {
            AnimationState animState = anim[item];
            Assert.True(animState != null, animState+" animation null");
            animState.layer = 2;
        }
    }

    private void settingClipLoop(AnimationState animState)
    {
        // Clips listed in clipLoop loop; any other clip stays on its last frame.
        if (System.Array.IndexOf(clipLoop, animState.name) >= 0)
        {
            animState.wrapMode = WrapMode.Loop;
        }
        else
        {
            animState.wrapMode = WrapMode.ClampForever;
        }
    }

    private void characterDie()
    {
        // Stopping coroutines first keeps a running action from calling CompletedActionState
        // during the death fall.
        StopAllCoroutines();
        StartCoroutine(doPlayerDeath());
    }

    IEnumerator doPlayerDeath()
    {
        AnimationState animCurrent = anim[m_animDeathName];
        animCurrent.wrapMode = UnityEngine.WrapMode.Loop;
        animCurrent.weight = 1;
        animCurrent.normalizedTime = 0;
        animCurrent.speed = 1;
        anim.Play(m_animDeathName);

        Transform character = RunningManView.Api.Transform;

        changeScaleCharacter(GameControl.Api.GetStateTempCurrent());

        bool isLeft = false;
        // The side of the world decides the drift: with m_offsetX positive, a character at x < 0
        // drifts toward +x and one at x >= 0 drifts toward -x.
        if (character.position.x < 0)
        {
            isLeft = true;
        }

        // The frame count comes from the current frame time. For example, m_timeFallDeath 1 with
        // deltaTime 0.02 gives 50 frames, each covering 1/50 of the height gap to m_pointDie and
        // 1/50 of m_offsetX. The real duration then follows the later frame times.
        int count = (int)(m_timeFallDeath / Time.deltaTime);
        float offsetHeight = (m_pointDie.localPosition.y - character.localPosition.y) / count;
        float offsetX =m_offsetX/ count;
        offsetX = isLeft ? offsetX : -offsetX;
        float countFrame = 0;
        while (countFrame < count)
        {
            countFrame++;
            character.localPosition += offsetHeight * Vector3.up + offsetX * Vector3.right;
            yield return null;
        }

        // ShowKeepRunnging is called only after the whole fall has played.
        GameControl.Api.ShowKeepRunnging() ;
    }

    private void changeScaleCharacter(STATE_ACTION_PLAYER action)
    {
        Transform playerMain = RunningManView.Api.Transform;
        Transform mainChild = RunningManView.Api.mainChild;
        // The child model is turned to face 90 degrees about Y for every state.
        mainChild.localEulerAngles = new Vector3(0, 90, 0);

        Vector3 scaleMain = playerMain.localScale;

        if (action == STATE_ACTION_PLAYER.RUN_LEFT || action == STATE_ACTION_PLAYER.RUN_RIGHT)
        {
            // For a side run, Y changes sign and Z is forced negative; for example (1, -1, -1)
            // becomes (1, 1, -1). Other states keep their scale.
            playerMain.localScale = new Vector3(scaleMain.x, -scaleMain.y, -Mathf.Abs(scaleMain.z));
        }
    }
}
