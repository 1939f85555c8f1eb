/*
 * Builds the scrolling level for a runner: pooled buildings and walls on a left and a right
 * column, plus hazard and coin templates laid out from MapData grids. Awake subscribes to
 * GameControl events. Start runs Init, clears buildingLayer, waits for the hazard pool to preload
 * before spawning six opening buildings, and calls GameControl's Init one frame later. Templates
 * come either one tutorial map per OnNextTutorial, or from a timed coroutine that picks maps by
 * difficulty from CurrentDistanceMove. Each template object is tracked in listTemplate so restart
 * and lobby can despawn it, and SpeedCurrent exposes the tweened scroll speed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Random = System.Random;

public class MapGenerate : MonoSingleton<MapGenerate>
{
    public STATE_ACTION_PLAYER stateGameplay;

    /// <summary>
    /// Guards Init so its four setup steps run once; ResetEditor clears it to allow a rerun.
    /// </summary>
    private bool m_init = false;

    /// <summary>
    /// Every building, wall, hazard and coin is spawned from this pool by prefab name and despawned
    /// back into it.
    /// </summary>
    [SerializeField]
    private SpawnPool m_hazardPools;

    [SerializeField]
    private GameObject m_goldPrefabs;

    [SerializeField]
    private GameObject m_wallPrefabs;

    [SerializeField]
    private GameObject m_buildingPrefabs;

    [SerializeField]
    private GameObject m_mirrorPrefabs;

    [SerializeField]
    private GameObject m_gameTemplatePrefabs;

    [SerializeField]
    private GameObject m_smallGatePrefab;

    [SerializeField]
    private GameObject m_bigGatePrefab;

    [SerializeField]
    private GameObject m_specialPrefab;

    [SerializeField]
    private GameObject m_chopPrefab;

    [SerializeField]
    private GameObject m_cylinderPrefab;

    [SerializeField]
    private GameObject m_tunnelPrefab;

    [SerializeField]
    private GameObject m_stairsPrefab;

    [SerializeField]
    private GameObject m_torusPrefab;

    [SerializeField]
    private GameObject m_bandagePrefab;

    [SerializeField]
    private GameObject m_mysteryPrefab;


    /// <summary>
    /// Parent for spawned buildings; RemoveBuilding destroys whatever sits under it when Start
    /// runs.
    /// </summary>
    public Transform buildingLayer;
    /// <summary>
    /// Only read for its child MeshRenderer bounds, which set the building size and every spawn
    /// height.
    /// </summary>
    public GameObject buildingPrefab;
    public Transform wallLayer;
    public GameObject wallPrefab;

    /// <summary>
    /// Layer transforms that parent each hazard type; setParentPosition moves them all to the spawn
    /// height, so grid-local positions are measured from there.
    /// </summary>
    [SerializeField]
    private Transform Arch;
    [SerializeField]
    private Transform ArchFull;
    [SerializeField]
    private Transform Bandage;
    [SerializeField]
    private Transform Building;
    [SerializeField]
    private Transform Chop;
    [SerializeField]
    private Transform Cylinder;
    [SerializeField]
    private Transform Door;
    [SerializeField]
    private Transform Minnor;
    [SerializeField]
    private Transform NewPipe;
    [SerializeField]
    private Transform Stairs;
    [SerializeField]
    private Transform Torus;
    [SerializeField]
    private Transform parentMapGold;
    [SerializeField]
    private Transform parentMinner;
    [SerializeField]
    private Transform panelBandage;
    [SerializeField]
    private Transform panelMystery;

    /// <summary>
    /// Expected in ascending Difficult order, because findMapDifficult picks an entry by bracketing
    /// the current difficulty between neighbours.
    /// </summary>
    public List<ListMapDifficult> m_listMapDifficult;

    /// <summary>
    /// Indexed by ListMapDifficult.RandomMap(); while it is null, getRandomMap returns null and
    /// GenerateRandomMap spawns nothing.
    /// </summary>
    public List<MapData> MainMapDatas;
    public string[] m_arrayMapName;

    /// <summary>
    /// doCreateTutorialTemplate spawns these one map per tutorial step, in list order.
    /// </summary>
    public List<MapData> ListMapTutorial;

    public int m_indexOnlyTemplate = 0;

    /// <summary>
    /// Counts templates spawned by startRandomTemplate, one per tick, and feeds both the score and
    /// the difficulty lookup. Only resetRace zeroes it, and OnRestartRunGame does not call
    /// resetRace.
    /// </summary>
    public long CurrentDistanceMove;

    /// <summary>
    /// Enumerator stepped by hand with MoveNext rather than run by StartCoroutine, so each tutorial
    /// map appears only when OnNextTutorial fires.
    /// </summary>
    IEnumerator coroutineTutorial = null;
    #region Local var: Range create object and building
    private Vector2 m_sizeBuilding;

    /// <summary>
    /// Horizontal distance of each building column from x = 0; RIGHT uses the positive value and
    /// LEFT its negation.
    /// </summary>
    [SerializeField]
    private float m_axisXPointCreateBuilding = 0;

    /// <summary>
    /// m_beginSpeed and m_maxSpeed are the endpoints of the tween in doIncreaseSpeedRun,
    /// m_speedScroll holds the current tweened value, and m_accelerateSpeed is the extra growth
    /// SpeedCurrent adds from game time.
    /// </summary>
    public float m_beginSpeed;
    public float m_maxSpeed;
    public float m_speedScroll;
    public float m_accelerateSpeed;
    /// <summary>
    /// Spawn, middle and end heights derived in parseBeginData; all three stay zero if
    /// buildingPrefab is null.
    /// </summary>
    private Vector3 m_beginCreateBuilding;
    private Vector3 m_midCreateBuilding;
    private Vector3 m_endCreateBuilding;

    private Vector3 m_beginCreateHazard;
    private Vector3 m_endCreateHazard;


    #endregion Local var: Range create object and building
    public float delayTimeCreateWall;

    #region var Player
    /// <summary>
    /// Set by parseRunPosition and sent to GameControl as the target for RUN_RIGHT and RUN_LEFT.
    /// </summary>
    public Vector3 PointPlayerRight;
    public Vector3 PointPlayerLeft;
    public float m_heightPlayerOnBuilding;

    #endregion var Player

    int m_tutorialStep = 0;

    /// <summary>
    /// Handle for the running startRandomTemplate loop; onPlayerDeath stops it and clears it.
    /// </summary>
    Coroutine m_coroutineGenerateTemplate;
    /// <summary>
    /// Seconds to wait before the first random template and between each later one.
    /// </summary>
    public float m_delayCreateTemplateTime = 2;
    [SerializeField]
    private string m_poolName = "HazardPool";

    /// <summary>
    /// Width in local units of every template grid; the grid height scales from it through MapRow /
    /// MapCol.
    /// </summary>
    private float m_axisXPointTemplate = 64;
    private int maxLengthTemplate = 10;
    /// <summary>
    /// Every object spawned by GenerateRandomMap, kept so that despawnAllTemplate and
    /// DeSpawnPoolHazard can return them to the pool.
    /// </summary>
    private List<Transform> listTemplate = new List<Transform>();
    #region GenerateTemplate Step 2

    public GameObject m_coinPrefab;
    public GameObject m_pilePrefab;
    #endregion

    /// <summary>
    /// Rebuilt for each map by calculatorCoinCell and read while that same map's 'r' cells spawn.
    /// </summary>
    private List<CellFixed> CoinCellFixed;

    #region Monobehavi Event
    void Awake()
    {
        // Sets the instance and subscribes in Awake, which Unity runs before any Start, so events
        // raised during other components' Start already reach these handlers.
        _instance = this;
        initComponent();
        registerAction();
    }

    IEnumerator StartInit()
    {
        // Yields one frame, so GameControl's Init runs after this component's Init has set the
        // heights and player points.
        yield return null;
        ApiSingleton<GameControl>.Api.Init();
    }

    void Start()
    {
        // Init must come first: it resolves m_hazardPools, which waitLoadPrefabsCompleted checks,
        // and sets the heights that StartGenerateBeginMap uses.
        Init();
        // Runs before the preload coroutine spawns anything, so it removes only children already
        // under buildingLayer at this point.
        RemoveBuilding();
        StartCoroutine(waitLoadPrefabsCompleted());
        StartCoroutine(StartInit());
    }
    #endregion

    void initComponent()
    {
    }

    #region Event Action Callback
    void registerAction()
    {
        ApiSingleton<GameControl>.Api.onCreateNewBuilding += onCreateNewBuilding;
        ApiSingleton<GameControl>.Api.onCallPlayerAction += OnPlayerActionJump;
        ApiSingleton<GameControl>.Api.onPlayerDeath += onPlayerDeath;
        ApiSingleton<GameControl>.Api.onBackToLobby += onBackToLobby;
        ApiSingleton<GameControl>.Api.OnRestartRunGame += OnRestartRunGame;
        ApiSingleton<GameControl>.Api.OnStartCreateTemplate += OnStartCreateTemplate;
        ApiSingleton<GameControl>.Api.OnNextTutorial += OnNextTutorial;
    }



    public void CreateView()
    {
    }

    /// <summary>
    /// Only clears the flag; the next Init call resolves the pool again and recomputes the heights,
    /// parent positions and player points.
    /// </summary>
    public void ResetEditor()
    {
        m_init = false;
    }

    public void Init()
    {
        if (!m_init)
        {
            m_init = true;
            // Order matters: parseBeginData sets the heights and building size that
            // setParentPosition and parseRunPosition read.
            createAllPools();
            parseBeginData();
            setParentPosition();
            parseRunPosition();
        }
    }

    public void RemoveBuilding()
    {
        foreach (Transform child in buildingLayer)
        {

            if (child != null)
            {
                // Object.Destroy takes effect at the end of the frame, so removing children while
                // enumerating buildingLayer does not disturb the loop.
                Object.Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Places one wall on each side at the spawn height, with no vertical offset.
    /// </summary>
    public void GenerateEditorWall()
    {
        GenerateNewWall(m_beginCreateBuilding, 0, BUILDING_SIDE.LEFT);
        GenerateNewWall(m_beginCreateBuilding, 0, BUILDING_SIDE.RIGHT);
    }
    void OnNextTutorial(int obj)
    {
        // Needs createTutorial to have built the enumerator. Each call spawns the next tutorial
        // map, and once the list is exhausted MoveNext just returns false.
        Assert.True(coroutineTutorial != null, "Coroutine Is Null");
        coroutineTutorial.MoveNext();
    }
    /// <summary>
    /// Either way the speed ramp starts again. A false flag starts the tutorial sequence. A true
    /// flag resets the distance and starts the timed random templates.
    /// </summary>
    void OnStartCreateTemplate(bool isTutorial)
    {
        doIncreaseSpeedRun();
        if (!isTutorial)
        {
            createTutorial();
        }
        else
        {
            // Zeroes the distance before the loop starts, so the difficulty lookup begins again
            // from distance 0.
            resetRace();
            m_coroutineGenerateTemplate = StartCoroutine(startRandomTemplate());
        }
    }
    void resetRace()
    {
        CurrentDistanceMove = 0;
    }
    /// <summary>
    /// Clears the old templates, then relaunches the speed ramp and the template loop;
    /// CurrentDistanceMove keeps its value here.
    /// </summary>
    void OnRestartRunGame(STATE_ACTION_PLAYER action)
    {
        doIncreaseSpeedRun();
        despawnAllTemplate();
        m_coroutineGenerateTemplate = StartCoroutine(startRandomTemplate());
    }

    /// <summary>
    /// Restarts the speed ramp and clears the templates but does not restart the template loop.
    /// </summary>
    void onBackToLobby()
    {
        doIncreaseSpeedRun();
        despawnAllTemplate();
    }

    void OnPlayerActionJump(STATE_ACTION_PLAYER stateCurrent)
    {
        playerJump(stateCurrent);
    }

    /// <summary>
    /// Spawns the replacement building at the spawn height on the requested side, shifted
    /// vertically by disResidual.
    /// </summary>
    void onCreateNewBuilding(float disResidual, BUILDING_SIDE buildingSide)
    {
        GenerateNewBuilding(m_beginCreateBuilding, disResidual, buildingSide);
    }

    void onPlayerDeath()
    {
        // Only the random-template loop is stopped; the tutorial enumerator and the templates
        // already spawned remain.
        if (m_coroutineGenerateTemplate != null)
        {
            StopCoroutine(m_coroutineGenerateTemplate);
            m_coroutineGenerateTemplate = null;
        }
    }

    #endregion

    #region  RUN Generate Map
    void parseBeginData()
    {
        if (buildingPrefab != null)
        {
            // Takes the first MeshRenderer found in the prefab's children; its bounds size
            // supplies the building width (x) and height (y).
            m_sizeBuilding = buildingPrefab.GetComponentInChildren<MeshRenderer>().bounds.size;
            Debug.LogError("m_sizeBuilding " + m_sizeBuilding);
            m_midCreateBuilding = Vector3.zero;
            // Example: with a building height of 20, the middle is at y = 0, spawning starts at y
            // = 40 and buildings end at y = -20.
            m_beginCreateBuilding = m_midCreateBuilding + new Vector3(0, 2 * m_sizeBuilding.y, 0);
            m_endCreateBuilding = m_midCreateBuilding + new Vector3(0, -m_sizeBuilding.y, 0);
        }
    }

    void setParentPosition()
    {
        // x is forced to 0 so every template layer is centred between the two columns, while y and
        // z match the spawn point.
        Vector3 parentPosition = new Vector3(0, m_beginCreateBuilding.y, m_beginCreateBuilding.z);
        Arch.position = parentPosition;
        ArchFull.position = parentPosition;
        this.Bandage.position = parentPosition;
        this.Building.position = parentPosition;
        this.Chop.position = parentPosition;
        this.Cylinder.position = parentPosition;
        Door.position = parentPosition;
        Minnor.position = parentPosition;
        NewPipe.position = parentPosition;
        this.Stairs.position = parentPosition;
        this.Torus.position = parentPosition;
        parentMapGold.position = parentPosition;
        parentMinner.position = parentPosition;
        panelBandage.position = parentPosition;
        panelMystery.position = parentPosition;
        wallLayer.position = parentPosition;
    }

    public void DeSpawnPoolHazard(Transform hazard)
    {
        // Transforms the pool does not count as spawned are ignored, so a second call for the same
        // hazard does nothing. Removing the hazard from listTemplate keeps despawnAllTemplate from
        // touching it again.
        if (m_hazardPools.IsSpawned(hazard))
        {
            if (listTemplate.Contains(hazard))
            {
                listTemplate.Remove(hazard);
            }
            m_hazardPools.Despawn(hazard);
        }
    }

    private void createAllPools()
    {
        // Runs inside Init, so the pool is known before Start launches waitLoadPrefabsCompleted.
        m_hazardPools = PoolManager.Pools[m_poolName];
    }

    IEnumerator waitLoadPrefabsCompleted()
    {
        Debug.LogError("m_hazardPools " + m_hazardPools);
        if (m_hazardPools != null)
        {
            // Polls once per frame until the pool finishes preloading; if the pool is null, the
            // opening buildings are never spawned.
            while (!m_hazardPools.IsPreLoadCompleted)
            {
                yield return null;
            }
            StartGenerateBeginMap();
        }
    }

    public void StartGenerateBeginMap()
    {
        // Fills three rows per side, at the middle, one building height up, and the spawn height.
        // With a height of 20 that is y = 0, 20 and 40, so both columns are filled before
        // scrolling begins.
        GenerateNewBuilding(m_midCreateBuilding, 0, BUILDING_SIDE.LEFT);
        GenerateNewBuilding(m_midCreateBuilding, 0, BUILDING_SIDE.RIGHT);
        GenerateNewBuilding(m_midCreateBuilding + new Vector3(0, m_sizeBuilding.y, 0), 0, BUILDING_SIDE.LEFT);
        GenerateNewBuilding(m_midCreateBuilding + new Vector3(0, m_sizeBuilding.y, 0), 0, BUILDING_SIDE.RIGHT);
        GenerateNewBuilding(m_beginCreateBuilding, 0, BUILDING_SIDE.LEFT);
        GenerateNewBuilding(m_beginCreateBuilding, 0, BUILDING_SIDE.RIGHT);
    }

    public void GenerateNewBuilding(Vector3 pointCreate, float disResidual, BUILDING_SIDE buildingSide)
    {
        // Mirrors the column offset: RIGHT spawns at +m_axisXPointCreateBuilding and LEFT at its
        // negation, while disResidual shifts only y.
        float x = buildingSide == BUILDING_SIDE.RIGHT ? m_axisXPointCreateBuilding : -m_axisXPointCreateBuilding;
        Vector3 beginPointCreate = pointCreate + new Vector3(x, disResidual, 0);

        Building newBuilding = m_hazardPools.Spawn(m_buildingPrefabs.name, buildingLayer).GetComponent<Building>();
        Assert.True(newBuilding != null, "building is null");
        if (newBuilding != null)
        {
            newBuilding.Init(beginPointCreate, m_endCreateBuilding, buildingSide);
        }
    }

    public void GenerateNewWall(Vector3 pointCreate, float disResidual, BUILDING_SIDE buildingSide)
    {
        float x = buildingSide == BUILDING_SIDE.RIGHT ? m_axisXPointCreateBuilding : -m_axisXPointCreateBuilding;
        Vector3 beginPointCreate = pointCreate + new Vector3(x, disResidual, 0);

        // Same placement as GenerateNewBuilding, but with the wall prefab under wallLayer.
        Wall newBuilding = m_hazardPools.Spawn(m_wallPrefabs.name, wallLayer).GetComponent<Wall>();
        Assert.True(newBuilding != null, "building is null");
        if (newBuilding != null)
        {
            newBuilding.Init(beginPointCreate, m_endCreateBuilding, buildingSide);
        }
    }

    public float SpeedCurrent
    {
        get
        {
            // Example: with m_speedScroll 5, m_accelerateSpeed 6 and TimeCurrent 30, the result is
            // 5 + 30 * 6 / 60 = 8.
            var speedData = m_speedScroll + MonoSingleton<GameTime>.Api.TimeCurrent * m_accelerateSpeed / 60;
            // While the tutorial waits for an action, the same value is scaled by the tutorial's
            // DetalTimeCurrent; otherwise it is returned unscaled.
            if (MonoSingleton<TutorialManager>.Api.IsPlayingTutorial && MonoSingleton<TutorialManager>.Api.IsWaitingAction)
            {
                return speedData * MonoSingleton<TutorialManager>.Api.DetalTimeCurrent;

            }
            else
            {
                return m_speedScroll + MonoSingleton<GameTime>.Api.TimeCurrent * m_accelerateSpeed / 60;
            }
        }
    }

    /// <summary>
    /// Resets the base speed and then tweens it from m_beginSpeed to m_maxSpeed over the game's
    /// ramp time, cancelling a ramp still running. This runs when templates start, on restart and
    /// on returning to the lobby.
    /// </summary>
    void doIncreaseSpeedRun()
    {
        LeanTween.cancel(gameObject);
        m_speedScroll = m_beginSpeed;
        LeanTween.value(gameObject, UpdateSpeed, m_beginSpeed, m_maxSpeed, MonoSingleton<GameTime>.Api.TimeInscreaseSpeed);
    }

    /// <summary>
    /// Callback for the LeanTween value tween; SpeedCurrent reads the stored value each time it is
    /// queried.
    /// </summary>
    private void UpdateSpeed(float speed)
    {
        m_speedScroll = speed;
    }

    void parseRunPosition()
    {
        // Each point sits on the inner face of its building column at m_heightPlayerOnBuilding.
        // With an axis of 10 and a building width of 4, right is x = 8 and left is x = -8, and z
        // is 0.
        PointPlayerRight = m_midCreateBuilding + new Vector3(m_axisXPointCreateBuilding - m_sizeBuilding.x / 2, m_heightPlayerOnBuilding);
        PointPlayerLeft = m_midCreateBuilding + new Vector3(-m_axisXPointCreateBuilding + m_sizeBuilding.x / 2, m_heightPlayerOnBuilding);
    }

    void playerJump(STATE_ACTION_PLAYER stateCurrent)
    {
        // RUN_RIGHT and RUN_LEFT send their side point with direction 1 or -1, LOW_JUMP sends the
        // origin with direction 1, and every other state is ignored.
        switch (stateCurrent)
        {
            case STATE_ACTION_PLAYER.RUN_RIGHT:
                {
                    ApiSingleton<GameControl>.Api.NotifyOnPlayerAction(PointPlayerRight, 1, stateCurrent);
                    break;
                }
            case STATE_ACTION_PLAYER.RUN_LEFT:
                {
                    ApiSingleton<GameControl>.Api.NotifyOnPlayerAction(PointPlayerLeft, -1, stateCurrent);
                    break;
                }
            case STATE_ACTION_PLAYER.LOW_JUMP:
                {
                    ApiSingleton<GameControl>.Api.NotifyOnPlayerAction(Vector3.zero, 1, stateCurrent);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }



    void testView()
    {
    }

    #endregion



    #region Random Run
    void createTutorial()
    {
        Debug.LogError("Create createTutorial ");
        coroutineTutorial = doCreateTutorialTemplate();

        // The first MoveNext spawns tutorial map 0 at once and pauses at the yield; later maps
        // wait for OnNextTutorial.
        coroutineTutorial.MoveNext();
    }

    IEnumerator doCreateTutorialTemplate()
    {

        // This local counter restarts at 0 each time createTutorial builds a new enumerator.
        int m_tutorialStep = 0;
        while (m_tutorialStep < ListMapTutorial.Count)
        {
            Debug.LogError("Create ListMapTutorial " + m_tutorialStep);
            MapData mapCurrent = ListMapTutorial[m_tutorialStep];
            GenerateRandomMap(mapCurrent, m_beginCreateBuilding, 0);
            m_tutorialStep++;
            yield return null;
        }

    }

    IEnumerator startRandomTemplate()
    {
        Debug.LogError("Start Create template");
        // The first template appears only after one full delay. Each tick then raises the distance
        // by one before reporting it and spawning, so with a 2 second delay the distance reaches 5
        // after 10 seconds.
        yield return new WaitForSeconds(m_delayCreateTemplateTime);
        // Loops until onPlayerDeath stops the coroutine.
        while (true)
        {
            CurrentDistanceMove++;

            ApiSingleton<GameControl>.Api.UpdateScoreMet(CurrentDistanceMove);
            GenerateRandomMap(getRandomMap(), m_beginCreateBuilding, 0);
            yield return new WaitForSeconds(m_delayCreateTemplateTime);
        }
    }

    MapData getRandomMap()
    {
        if (MainMapDatas == null)
        {
            return null;
        }

        // Difficult maps the distance to a difficulty value, which selects a bucket whose
        // RandomMap returns an index into MainMapDatas.
        var distanceDifficult = MonoSingleton<Difficult>.Api.getDifficultFollowDistance(CurrentDistanceMove);
        var mapFillter = findMapDifficult(distanceDifficult);
        return MainMapDatas[mapFillter.RandomMap()];
    }

    ListMapDifficult findMapDifficult(float disfficult)
    {
        // Returns the entry whose Difficult is at or below the value while the next entry's is
        // above it. With Difficult values 0, 10 and 20, an input of 15 picks the second entry,
        // while 25 or any value below 0 falls through to the last. An empty list makes the final
        // index -1 and throws.
        for (int i = 0; i < m_listMapDifficult.Count - 1; i++)
        {
            if (m_listMapDifficult[i].Difficult <= disfficult && m_listMapDifficult[i + 1].Difficult > disfficult)
            {
                return m_listMapDifficult[i];
            }
        }
        return m_listMapDifficult[m_listMapDifficult.Count - 1];
    }

    public void GenerateRandomMap(MapData mapCurrent, Vector3 pointCreate, float disResidual)
    {
        // Returns before anything spawns while MainMapDatas is null, which also covers the case
        // where getRandomMap returned null.
        if (MainMapDatas == null)
        {
            return;
        }
        // Must run before the cell loop, because the 'r' case reads the coin groups it builds.
        calculatorCoinCell(mapCurrent);

        // x is dropped so the grid origin is centred, and disResidual adds to y.
        Vector3 beginPointCreate = new Vector3(0, pointCreate.y, pointCreate.z) + new Vector3(0, disResidual, 0);
        float widthMap = m_axisXPointTemplate;

        // Example with 8 columns and 4 rows: the height is 64 * 4 / 8 = 32, cells are 8 by 8, and
        // the top-left corner is (-32, 16). The centre of row 1, column 2 is then (-32 + 2.5 * 8,
        // 16 - 1.5 * 8) = (-12, 4).
        float heightMap = widthMap * mapCurrent.MapRow / mapCurrent.MapCol;
        float offsetX = widthMap / mapCurrent.MapCol;
        float offsetY = heightMap / mapCurrent.MapRow;
        Vector2 beginPosition = new Vector2(-widthMap / 2, heightMap / 2);

        foreach (Cell cell in mapCurrent.CellArray)
        {
            // The first character chooses the prefab and its parent layer. Characters not listed
            // spawn nothing, and an empty Value throws at index 0. Rows run downward because the y
            // offset is negated.
            switch (cell.Value[0])
            {
                case 'a':
                    {
                        Transform stairs = m_hazardPools.Spawn(m_stairsPrefab.name, Stairs);
                        stairs.name = "Stairs " + cell.Row + "," + cell.Col;

                        // Columns at or past MapCol / 2 count as RIGHT.
                        BUILDING_SIDE buildingSide = cell.Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;

                        float disXPointCreate = 0;
                        float side = 0;
                        if (buildingSide == BUILDING_SIDE.LEFT)
                        {
                            disXPointCreate = -0.5f;
                            side = 1;
                        }
                        else
                        {
                            disXPointCreate = 1.5f;
                            side = -1;
                        }

                        // LEFT shifts by -0.5 cells and RIGHT by 1.5 cells, on both axes. With 8
                        // columns of width 8, column 0 on the LEFT lands at x = -36 and column 7
                        // on the RIGHT at x = 36, each half a cell beyond the grid edge at ±32.
                        stairs.localPosition = beginPosition + new Vector2((cell.Col + disXPointCreate) * offsetX, -(cell.Row + disXPointCreate) * offsetY);
                        // The x scale becomes side (±1) while y and z stay 1, so RIGHT pieces are
                        // mirrored along x.
                        stairs.localScale = side * Vector3.right + new Vector3(0, 1, 1);

                        if (stairs != null)
                        {
                            stairs.GetComponent<Stairs>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(stairs);
                        break;
                    }
                case 'b':
                    {
                        // Spawns with the prefab's own rotation, centred in its cell under
                        // panelBandage.
                        Transform hazard = m_hazardPools.Spawn(m_bandagePrefab.name, Vector3.zero, m_bandagePrefab.transform.rotation, panelBandage);
                        hazard.name = "Bandage " + cell.Row + "," + cell.Col;

                        hazard.transform.localPosition = beginPosition + new Vector2((cell.Col + 0.5f) * offsetX, -(cell.Row + 0.5f) * offsetY);
                        if (hazard != null)
                        {
                            hazard.GetComponent<Bandage>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(hazard);
                        break;
                    }
                case 'c':
                    {
                        Transform chop = m_hazardPools.Spawn(m_chopPrefab.name, this.Chop);
                        chop.name = "Chop " + cell.Row + "," + cell.Col;

                        BUILDING_SIDE buildingSide = cell.Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;

                        float disXPointCreate = 0;
                        float side = 0;
                        if (buildingSide == BUILDING_SIDE.LEFT)
                        {
                            disXPointCreate = -0.5f;
                            side = 1;
                        }
                        else
                        {
                            disXPointCreate = 1.5f;
                            side = -1;
                        }

                        chop.localPosition = beginPosition + new Vector2((cell.Col + disXPointCreate) * offsetX, -(cell.Row + disXPointCreate) * offsetY);
                        chop.localScale = side * Vector3.right + new Vector3(0, 1, 1);

                        if (chop != null)
                        {
                            chop.GetComponent<Chop>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(chop);
                        break;
                    }
                case 'd':
                    {
                        // Cylinders are centred in their cell, with no side offset or mirroring.
                        Cylinder hazard = m_hazardPools.Spawn(m_cylinderPrefab.name, this.Cylinder).GetComponent<Cylinder>();
                        hazard.name = "Cylinder " + cell.Row + "," + cell.Col;

                        hazard.transform.localPosition = beginPosition + new Vector2((cell.Col + 0.5f) * offsetX, -(cell.Row + 0.5f) * offsetY);
                        if (hazard != null)
                        {
                            hazard.Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(hazard.transform);
                        break;
                    }
                case 'e':
                    {
                        // Big gates are centred in their cell under ArchFull.
                        Transform hazard = m_hazardPools.Spawn(m_bigGatePrefab.name, this.ArchFull);
                        hazard.name = "BigGate " + cell.Row + "," + cell.Col;


                        hazard.transform.localPosition = beginPosition + new Vector2((cell.Col + 0.5f) * offsetX, -(cell.Row + 0.5f) * offsetY);
                        if (hazard != null)
                        {
                            hazard.GetComponent<BigGate>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(hazard);
                        break;
                    }
                case 'p':
                    {
                        Transform mirror = m_hazardPools.Spawn(m_mirrorPrefabs.name, parentMinner);
                        mirror.name = "Pile " + cell.Row + "," + cell.Col;

                        BUILDING_SIDE buildingSide = cell.Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;

                        float disXPointCreate = 0;
                        float side = 0;
                        // Piles use offsets of -0.6 and 1.6 cells instead of -0.5 and 1.5, and the
                        // opposite sign, so here it is the LEFT piles that get side -1.
                        if (buildingSide == BUILDING_SIDE.LEFT)
                        {
                            disXPointCreate = -0.6f;
                            side = -1;
                        }
                        else
                        {
                            disXPointCreate = 1.6f;
                            side = 1;
                        }

                        mirror.transform.localPosition = beginPosition + new Vector2((cell.Col + disXPointCreate) * offsetX, -(cell.Row + disXPointCreate) * offsetY);
                        // The digits after 'p' become the y scale, so "p3" gives 3. Because the
                        // whole vector is multiplied by side, a LEFT pile gets (-1, -3, -1). A
                        // bare "p" leaves an empty string, and int.Parse throws.
                        int scale = int.Parse(cell.Value.Substring(1, cell.Value.Length - 1));
                        mirror.transform.localScale = side * new Vector3(1, scale, 1);

                        if (mirror != null)
                        {
                            mirror.GetComponent<Pile>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(mirror);
                        break;
                    }
                case 'm':
                    {
                        Transform hazard = m_hazardPools.Spawn(m_mysteryPrefab.name, Vector3.zero, m_bandagePrefab.transform.rotation, panelMystery);
                        hazard.name = "Mystery " + cell.Row + "," + cell.Col;

                        // Mystery pieces are centred in their cell under panelMystery.
                        hazard.transform.localPosition = beginPosition + new Vector2((cell.Col + 0.5f) * offsetX, -(cell.Row + 0.5f) * offsetY);
                        if (hazard != null)
                        {
                            hazard.GetComponent<Mystery>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(hazard);
                        break;
                    }
                // These markers occupy cells but spawn nothing.
                case 'n':
                case 'o':
                case 'v':
                    break;
                case 'q':
                    {
                        Transform hazard = m_hazardPools.Spawn(m_smallGatePrefab.name, Arch);
                        hazard.name = "SmallGate " + cell.Row + "," + cell.Col;

                        BUILDING_SIDE buildingSide = cell.Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;

                        float disPointCreate = 0;
                        float side = 0;
                        // Small gates use the same -0.6 and 1.6 offsets as piles, but with the
                        // stairs' mirror sign, so RIGHT gates are flipped.
                        if (buildingSide == BUILDING_SIDE.LEFT)
                        {
                            disPointCreate = -0.6f;
                            side = 1;
                        }
                        else
                        {
                            disPointCreate = 1.6f;
                            side = -1;
                        }

                        hazard.localPosition = beginPosition + new Vector2((cell.Col + disPointCreate) * offsetX, -(cell.Row + disPointCreate) * offsetY);
                        hazard.localScale = side * Vector3.right + new Vector3(0, 1, 1);
                        if (hazard != null)
                        {
                            hazard.GetComponent<SmallGate>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(hazard);
                        break;
                    }
                case 'r':
                    {
                        Transform hazard = m_hazardPools.Spawn(m_goldPrefabs.name, Vector3.zero, m_goldPrefabs.transform.rotation, parentMapGold);
                        hazard.name = "Coin " + cell.Row + "," + cell.Col;
                        Vector3 localCoin = GetLocalPositionCoin(cell);
                        // A zero result means the cell has no second character or no matching
                        // group, and the coin falls back to its cell centre. A curve point that
                        // lands exactly on the origin also takes this fallback.
                        if (localCoin != Vector3.zero)
                        {
                            hazard.transform.localPosition = localCoin;
                        }
                        else
                        {
                            hazard.transform.localPosition = beginPosition + new Vector2((cell.Col + 0.5f) * offsetX, -(cell.Row + 0.5f) * offsetY);
                        }

                        if (hazard != null)
                        {
                            hazard.GetComponent<Coin>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(hazard);
                        break;
                    }
                case 's':
                    {
                        Transform specialGate = m_hazardPools.Spawn(m_specialPrefab.name, Door);
                        specialGate.name = "SpecialGate " + cell.Row + "," + cell.Col;

                        // Special gates, tunnels and tori use the same half-cell-outside placement
                        // and mirroring as stairs, each under its own layer.
                        BUILDING_SIDE buildingSide = cell.Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;

                        float disPostionCreate = 0;
                        float side = 0;
                        if (buildingSide == BUILDING_SIDE.LEFT)
                        {
                            disPostionCreate = -0.5f;
                            side = 1;
                        }
                        else
                        {
                            disPostionCreate = 1.5f;
                            side = -1;
                        }

                        specialGate.localPosition = beginPosition + new Vector2((cell.Col + disPostionCreate) * offsetX, -(cell.Row + disPostionCreate) * offsetY);
                        specialGate.localScale = side * Vector3.right + new Vector3(0, 1, 1);
                        if (specialGate != null)
                        {
                            specialGate.GetComponent<SpecialGate>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(specialGate);
                        break;
                    }
                case 't':
                    {
                        Transform tunnel = m_hazardPools.Spawn(m_tunnelPrefab.name, NewPipe);
                        tunnel.name = "Tunnel " + cell.Row + "," + cell.Col;

                        BUILDING_SIDE buildingSide = cell.Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;

                        float disPostionCreate = 0;
                        float side = 0;
                        if (buildingSide == BUILDING_SIDE.LEFT)
                        {
                            disPostionCreate = -0.5f;
                            side = 1;
                        }
                        else
                        {
                            disPostionCreate = 1.5f;
                            side = -1;
                        }

                        tunnel.localPosition = beginPosition + new Vector2((cell.Col + disPostionCreate) * offsetX, -(cell.Row + disPostionCreate) * offsetY);
                        tunnel.localScale = side * Vector3.right + new Vector3(0, 1, 1);
                        if (tunnel != null)
                        {
                            tunnel.GetComponent<Tunnel>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(tunnel);
                        break;
                    }
                case 'u':
                    {
                        Transform torus = m_hazardPools.Spawn(m_torusPrefab.name, this.Torus);
                        torus.name = "Stairs " + cell.Row + "," + cell.Col;

                        BUILDING_SIDE buildingSide = cell.Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;

                        float disXPointCreate = 0;
                        float side = 0;
                        if (buildingSide == BUILDING_SIDE.LEFT)
                        {
                            disXPointCreate = -0.5f;
                            side = 1;
                        }
                        else
                        {
                            disXPointCreate = 1.5f;
                            side = -1;
                        }

                        torus.localPosition = beginPosition + new Vector2((cell.Col + disXPointCreate) * offsetX, -(cell.Row + disXPointCreate) * offsetY);
                        torus.localScale = side * Vector3.right + new Vector3(0, 1, 1);

                        if (torus != null)
                        {
                            torus.GetComponent<Torus>().Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(torus);
                        break;
                    }
                case 'w':
                    {
                        // Template walls go under wallLayer, centred in their cell, and unlike
                        // walls from GenerateNewWall they are tracked in listTemplate.
                        Wall wall = m_hazardPools.Spawn(m_wallPrefabs.name, wallLayer).GetComponent<Wall>();
                        wall.name = "Wall " + cell.Row + "," + cell.Col;

                        wall.transform.localPosition = beginPosition + new Vector2((cell.Col + 0.5f) * offsetX, -(cell.Row + 0.5f) * offsetY);

                        if (wall != null)
                        {
                            wall.Init(beginPointCreate, m_endCreateBuilding, BUILDING_SIDE.NONE);
                        }
                        listTemplate.Add(wall.transform);
                        break;
                    }
            }
        }

    }

    public void CreateRandomTemplateEditor()
    {
        // Spawns one template for the current distance, without the timer and without advancing
        // the distance.
        GenerateRandomMap(getRandomMap(), m_beginCreateBuilding, 0);
    }


    #region GenerateTemplate Step 2

    #region FillCoin
    /// <summary>
    /// <param name="cell->name.charAt[1]">
    /// </summary>
    /// 
    void calculatorCoinCell(MapData mapData)
    {
        // Rebuilt on every call, so coin curves never carry over from one map to the next.
        CoinCellFixed = new List<CellFixed>();
        List<char> m_charCell = new List<char>();
        foreach (Cell cell in mapData.CellArray)
        {
            string key = cell.Value;
            // Only coin cells that have a second character join a curve; plain "r" cells keep
            // their grid positions.
            if (key[0] == 'r' && key.Length > 1)
            {
                char charCell = key[1];
                if (!m_charCell.Contains(charCell))
                {
                    CellFixed m_cell = new CellFixed(charCell, mapData, m_axisXPointTemplate);
                    CoinCellFixed.Add(m_cell);
                }
                // Find returns the earliest group with this character, the same one
                // GetLocalPositionCoin will later match, so all cells that share a character add
                // to one curve.
                CellFixed n = CoinCellFixed.Find(x => x.charCell == charCell);
                if (n != null)
                {
                    n.AddCell(cell);
                }
            }
        }
        foreach (CellFixed m in CoinCellFixed)
        {
            // Groups with fewer than three cells skip the curve setup.
            m.executionCell();
        }
    }
    /// <summary>
    /// Places the coins of one group along a curve: executionCell derives four control points for
    /// Bezier.GetPoint from the group's cells, and each GetLocalPositionCurrent call then returns
    /// the next evenly spaced point.
    /// </summary>
    public class CellFixed
    {
        public char charCell;
        /// <summary>
        /// newCell keeps insertion order, while sortCell holds the same cells ordered by Row once
        /// executionCell has run.
        /// </summary>
        public List<Cell> newCell = new List<Cell>();
        public List<Cell> sortCell;
        /// <summary>
        /// countGetCell is the current curve parameter, advanced by offsetCell on every read after
        /// the first.
        /// </summary>
        public float countGetCell;
        public float offsetCell;

        MapData mapCurrent;
        float axisXPointTemplate;

        Vector3 beginPos;


        Vector3 mid1Pos;
        Vector3 mid2Pos;
        Vector3 endPos;
        public CellFixed(char m_char, MapData _mapCurrent, float m_axisXPointTemplate)
        {
            charCell = m_char;
            mapCurrent = _mapCurrent;
            axisXPointTemplate = m_axisXPointTemplate;

        }

        public void AddCell(Cell c)
        {
            newCell.Add(c);
        }

        public bool executionCell()
        {
            // Fewer than three cells leaves the control points at their zero defaults and
            // offsetCell at 0, so every read uses the same parameter.
            if (newCell.Count < 3)
            {
                return false;
            }
            float widthMap = axisXPointTemplate;

            float heightMap = widthMap * mapCurrent.MapRow / mapCurrent.MapCol;
            float offsetX = widthMap / mapCurrent.MapCol;
            float offsetY = heightMap / mapCurrent.MapRow;
            Vector2 beginPosition = new Vector2(-widthMap / 2, heightMap / 2);


            // Same cell-centre formula as GenerateRandomMap, since both use the
            // m_axisXPointTemplate width.
            System.Func<Cell, Vector3> convertLocalPosition = cell =>
            {
                return beginPosition + new Vector2((cell.Col + 0.5f) * offsetX, -(cell.Row + 0.5f) * offsetY);
            };
            // The side comes from the top-most cell, and the endpoints are the first and last
            // cells by row. OrderBy is stable, so cells in the same row keep their insertion
            // order.
            sortCell = newCell.OrderBy(c => c.Row).ToList();
            BUILDING_SIDE buildingSide = sortCell[0].Col >= mapCurrent.MapCol / 2 ? BUILDING_SIDE.RIGHT : BUILDING_SIDE.LEFT;
            beginPos = convertLocalPosition(sortCell[0]);

            // xMin and xMax are the centres of the first and last columns, and midX is the edge
            // column on the group's side.
            float xMin = convertLocalPosition(new Cell(0, 0, string.Empty)).x;
            float xMax = convertLocalPosition(new Cell(0, mapCurrent.MapCol - 1, string.Empty)).x;
            float midX = buildingSide == BUILDING_SIDE.LEFT ? xMin : xMax;

            // The middle control points come from indices (n - 1) / 4 and (n - 1) * 3 / 4; with 5
            // cells these are 1 and 3.
            Cell mid1 = sortCell[(sortCell.Count - 1) / 4];
            mid1Pos = convertLocalPosition(mid1);
            // Pushes the point away from the edge by its own distance to it, so x becomes 2x -
            // midX. With xMin = -28 and a centre at -12 on the LEFT, x becomes 4.
            mid1Pos += (Mathf.Abs(mid1Pos.x - midX) * Vector3.right) * (buildingSide == BUILDING_SIDE.LEFT ? 1 : -1);


            Cell mid2 = sortCell[(sortCell.Count - 1) * 3 / 4];
            mid2Pos = convertLocalPosition(sortCell[(sortCell.Count - 1) * 3 / 4]);
            mid2Pos += (Mathf.Abs(mid2Pos.x - midX) * Vector3.right) * (buildingSide == BUILDING_SIDE.LEFT ? 1 : -1);
            endPos = convertLocalPosition(sortCell[sortCell.Count - 1]);
            // The step lets n reads cover 0 to 1: with 5 cells it is 0.25, giving 0, 0.25, 0.5,
            // 0.75 and 1. There are at least three cells here, so the divisor is never zero.
            offsetCell = 1.0f / (sortCell.Count - 1);
            return true;
        }

        public Vector3 GetLocalPositionCurrent()
        {
            // The first call returns the curve start (t = 0) and later calls step before reading.
            // Coins take their parameters in the order their cells appear in CellArray.
            if (m_firstGet == false)
            {
                m_firstGet = true;
            }
            else
            {
                countGetCell += offsetCell;
            }
            return Bezier.GetPoint(beginPos, mid1Pos, mid2Pos, endPos, countGetCell);
        }
        bool m_firstGet;
    }

    /// <summary>
    /// <param name="cell->name.charAt[1]">
    /// </summary>
    public Vector3 GetLocalPositionCoin(Cell cell)
    {
        // A one-character Value, or a character with no group, returns Vector3.zero, which the
        // caller treats as "use the cell centre".
        if (cell.Value.Length > 1)
        {
            foreach (CellFixed cellFixed in CoinCellFixed)
            {
                if (cellFixed.charCell == cell.Value[1])
                {
                    return cellFixed.GetLocalPositionCurrent();
                }
            }
        }
        return Vector3.zero;
    }

    #endregion
    #endregion
    void despawnAllTemplate()
    {
        for (int i = 0; i < listTemplate.Count; i++)
        {
            // Skips entries already destroyed or despawned elsewhere, then clears the list so the
            // next templates start from empty.
            if (listTemplate[i] != null && m_hazardPools.IsSpawned(listTemplate[i]))
            {
                m_hazardPools.Despawn(listTemplate[i]);
            }
        }
        listTemplate.Clear();
    }
    #endregion
}
