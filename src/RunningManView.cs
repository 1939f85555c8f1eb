/*
 * Moves and animates the running character in response to GameControl events. Left and right run
 * actions follow a four-point LeanTween Bézier path and then set the local scale's Y to the given
 * direction. A low jump goes sideways by Jump_Height and comes back. A hazard hit blinks the
 * skinned mesh renderer, death cancels this object's tweens, and a restart puts it at
 * MapGenerate's left or right start point.
 */
using System.Collections;
using UnityEngine;

public class RunningManView : MonoSingleton<RunningManView>
{
    [SerializeField]
    public float Offset_Y;
    [SerializeField]
    public float Jump_Height;
    public float TimeJump;
    public float TimeSlider;
    public float TimeLowJump;
    public Sprite spriteRen;

    private Animation anim;
    public Transform Transform;
    
    public Transform mainChild;

    public SkinnedMeshRenderer meshRenderer;

    private void Awake() {
        initComponent();
        registerAction();
    }

    private void initComponent() {
        // anim starts as the first Animation among the children, and UpdateNewAnim later swaps in
        // the one on a newly loaded character.
        anim = GetComponentInChildren<Animation>();
        Transform = transform;
    }

    public void UpdateNewAnim(Transform obj) {
        anim = obj.GetComponent<Animation>();
    }
	
    private void registerAction() {
        ApiSingleton<GameControl>.Api.onPlayerAction += OnPlayerAction;
        ApiSingleton<GameControl>.Api.onPlayerDeath += onPlayerDeath;
        ApiSingleton<GameControl>.Api.OnRestartRunGame += OnRestartRunGame;
        ApiSingleton<GameControl>.Api.OnCollisionHazard += OnCollisionHazard;
        ApiSingleton<GameControl>.Api.onStartRunOnBuilding += onStartRunOnBuilding;
    }

    private void onStartRunOnBuilding()
    {
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
    }

    public void CreateView() {
    }
	
    private void OnCollisionHazard()
    {
        characterCollisionHazard();
    }

    private void OnRestartRunGame(STATE_ACTION_PLAYER action)
    {
        // Any action other than RUN_LEFT, including the default, starts at the right point.
        Transform.position = (action != STATE_ACTION_PLAYER.RUN_LEFT) ? MonoSingleton<MapGenerate>.Api.PointPlayerRight:  MonoSingleton<MapGenerate>.Api.PointPlayerLeft;
		mainChild.localPosition = Vector3.zero;


    }

    private void onPlayerDeath()
    {
        // Stops every LeanTween on this object, including a jump still in flight.
        LeanTween.cancel(this.gameObject);
    }

    void OnPlayerAction(Vector3 posEnd, float direction, STATE_ACTION_PLAYER state) {
        switch (state) {
            case STATE_ACTION_PLAYER.RUN_LEFT:				
                startJump(posEnd, direction, state);
                break;
            case STATE_ACTION_PLAYER.RUN_RIGHT:
                startJump(posEnd, direction, state);
                break;
            case STATE_ACTION_PLAYER.LOW_JUMP:
                startLowJump(posEnd, direction, state);
                break;
            // Other states cause no movement here.
            default:

                break;
        }
    }

    #region touch

    Coroutine m_playerStumble;
    void characterCollisionHazard() {
        // A new hit restarts the blink sequence instead of running two at once.
        if (m_playerStumble != null) { StopCoroutine(m_playerStumble);}

        Debug.Log("characterCollisionHazard");
        m_playerStumble = StartCoroutine(doStumble());
    }

    IEnumerator doStumble() {
        int count = 0;
        bool isEnable = false;
        // Makes ten toggles 0.1 s apart, starting hidden, so the mesh flickers for about a second
        // and is then forced visible.
        while (count < 10) {
            count ++;
            meshRenderer.enabled = isEnable;
            isEnable = !isEnable;
            yield return new WaitForSeconds(0.1f);
        }
        meshRenderer.enabled = true;
        m_playerStumble = null;
    }

    #endregion

    void completedJump(object  dir) {
        // The completion parameter arrives boxed and is unboxed to float. The Y scale becomes the
        // direction and Z is set to -1.
        float direction = (float)dir;
        transform.localScale = new Vector3(1, direction, -1);
    }
    void startJump(Vector3 posEnd, float direction, STATE_ACTION_PLAYER state) {
        // The control points are the start, the start raised by Offset_Y, the end raised by
        // Offset_Y, and the end. With Offset_Y 3, a move from (0,0,0) to (5,0,0) bends toward
        // (0,3,0) and (5,3,0).
        Vector3[] paths = new Vector3[4];
        paths[0] = transform.position;
        paths[1] = new Vector3(transform.position.x , transform.position.y + Offset_Y, transform.position.z );
        paths[2] = new Vector3(posEnd.x , posEnd.y + Offset_Y, posEnd.z );
        paths[3] = posEnd;
        LeanTween.move(this.gameObject, new LTBezierPath(paths), TimeJump)     
            .setOnComplete(completedJump)
            .setOnCompleteParam(direction);
    }


    void startLowJump(Vector3 posEnd, float direction, STATE_ACTION_PLAYER state) {
        int offset;
        Vector3 pos = transform.position;
        // Moves toward x = 0: positive x gives -Jump_Height, and zero or negative x gives
        // +Jump_Height. Both middle points are equal and the path ends where it began, over
        // TimeLowJump.
        offset = pos.x>0 ? -1: 1;
        float delta = offset * Jump_Height;
        Vector3[] paths = new Vector3[4];
        paths[0] = transform.position;
        paths[1] = new Vector3(transform.position.x + delta , transform.position.y , transform.position.z );
        paths[2] = new Vector3(transform.position.x + delta , transform.position.y , transform.position.z );
        paths[3] = transform.position;
        LeanTween.move(this.gameObject, new LTBezierPath(paths), TimeLowJump);
    }

    public void ResetRotationPlayer() {
        // Resets the current Animation object to 90 degrees about Y and to local position zero.
        anim.transform.localEulerAngles = new Vector3(0, 90, 0);
        anim.transform.localPosition = Vector3.zero;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == GAME_TAG_COLLIDER.COIN)
        {

            Destroy(collider.gameObject);
        }
        if (collider.tag == GAME_TAG_COLLIDER.ICEDRIFT)
        {
            Vector3 oldPos = transform.position;
            // An ice drift moves the character to (100, 100, 0), and createNewPlayer puts it back
            // at the old position after three seconds.
            transform.position = new Vector3(100f, 100f, 0f);
            StartCoroutine(createNewPlayer(oldPos));
        }
    }

    IEnumerator createNewPlayer(Vector3 oldPos) {
        yield return new WaitForSeconds(3f);

        transform.position = oldPos;
    }

    public void Double() {
        // Each call doubles the jump duration, so 0.4 s becomes 0.8 s.
        TimeJump = TimeJump * 2;
    }

    private void testView() {
    }

}
