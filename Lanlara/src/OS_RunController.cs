/*
 * Runs an endless upward run. Update converts the commander's y position into a chunk index,
 * builds a new chunk each time that index passes the end of the chunk list, switches theme every
 * changeThemeEvery chunks, and destroys the chunk two places behind. It also records the highest y
 * reached, with a smoothed copy for display. Force events from OS_ForcesController count enemy
 * kills and raise OnRunGameOver when the commander is gone. spawn picks random squads for the
 * current wave and places their members into a group one per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class OS_RunController : MonoBehaviour
{
    public static OS_RunController instance;

    /// <summary>
    /// Raised after every enemy-side kill, with the new total.
    /// </summary>
    public static event System.Action<int> OnKillCntUpdated;
    public static event System.Action OnRunGameOver;

    public float chunkLength;
    public GameObject[] edgesBetweenTheme;

    public List<OS_Run_Chunk> chunks;

    /// <summary>
    /// Derived each frame from the commander's height; because chunks are never removed from the
    /// list, it doubles as an index into chunks.
    /// </summary>
    public int currentChunkIndex;

    public int currentThemeIndex;
    public int changeThemeEvery;
    public ChunkThemeInfo[] chunkThemeInfo;

    public ObscuredInt killCnt = 0;

    private void OnEnable()
    {
        OS_ForcesController.OnForceDestroyed += onForceDestroyed;
        OS_ForcesController.OnForceRemoved += onForceRemoved;

        OS_GameController.OnLoadLevelFinished += HandleOnLoadLevelFinished;

    }
    private void OnDisable()
    {
        OS_ForcesController.OnForceDestroyed -= onForceDestroyed;
        OS_ForcesController.OnForceRemoved -= onForceRemoved;

        OS_GameController.OnLoadLevelFinished -= HandleOnLoadLevelFinished;
    }

    private void onForceRemoved(OS_LifeMover f)
    {
        checkRunGameOver(f);
    }
    private void onForceDestroyed(OS_LifeMover f)
    {
        if (f.forceSide == OS_LifeMover.FORCE_SIDE.enemy)
        {
            // Only enemy-side losses count; allied losses still reach the game-over check below.
            killCnt++;
            if (OnKillCntUpdated != null) OnKillCntUpdated(killCnt);
        }

        checkRunGameOver(f);
    }
    void checkRunGameOver(OS_LifeMover f)
    {
        // Game over fires when there is no commander at all, or when the mover just lost is the
        // commander's own OS_LifeMover.
        if(OS_ForcesController.instance.commander == null || OS_ForcesController.instance.commander.GetComponent<OS_LifeMover>() == f)
        {
            if (OnRunGameOver != null) OnRunGameOver();
        }
    }

    void HandleOnLoadLevelFinished()
    {
        
    }

    public List<OS_SurvivalEnemySquad> squads;
    public List<OS_SurvivalWaveInfo> wavesInfo;
    public List<OS_SurvivalEnemySquad> squadToGen;
    OS_SurvivalWaveInfo currentWave;
    public int waveIndex;
    int squadGenCnt;
    /// <summary>
    /// Keeps drawing random eligible squads until their total members reach the wave's genCnt, so
    /// the total can overshoot: genCnt 5 with two 3-member squads gives 6 units. A genCnt of zero
    /// or less leaves the list empty.
    /// </summary>
    void pickSquads()
    {
        squadToGen = new List<OS_SurvivalEnemySquad>();

        int cnt = currentWave.genCnt;

        while (cnt > 0)
        {
            int i = getSquadIndex();
            OS_SurvivalEnemySquad _squad = squads[i];
            squadToGen.Add(_squad);
            cnt -= _squad.members.Count;
        }
    }

    /// <summary>
    /// Redraws at random until the squad's minWaveIndex is not above the current waveIndex, so
    /// squads meant for later waves are never picked early.
    /// </summary>
    int getSquadIndex()
    {
        int i = UnityEngine.Random.Range(0, squads.Count);

        while (squads[i].minWaveIndex > waveIndex)
        {
            i = UnityEngine.Random.Range(0, squads.Count);
        }

        return i;
    }

    /// <summary>
    /// Uses the wave at waveIndex before advancing it. Since waveIndex is squadGenCnt / 4, calls 1
    /// to 4 use wave 0 and calls 5 to 8 use wave 1. Once past the last wave, squadGenCnt / 4 stays
    /// above the count, so every later call lands on the same fallback index.
    /// </summary>
    public void spawn(OS_DummyEnemyGroupRun group)
    {
        currentWave = wavesInfo[waveIndex];

        pickSquads();

        squadGenCnt++;

        waveIndex = squadGenCnt / 4;

        if (waveIndex >= wavesInfo.Count)
        {
            // Past the last wave the index falls back ten places, e.g. 25 waves gives index 15;
            // fewer than ten waves go back to the first.
            waveIndex = Mathf.Max(0, wavesInfo.Count - 10);
        }

        StartCoroutine(coSpawn(group));
    }

    /// <summary>
    /// Yields after each unit, so one enemy appears per frame, offset from the group by up to 2
    /// units in x and 1 in y.
    /// </summary>
    IEnumerator coSpawn(OS_DummyEnemyGroupRun group)
    {
        foreach (OS_SurvivalEnemySquad squad in squadToGen)
        {
            for (int i = 0; i < squad.members.Count; i++)
            {
                OS_LifeMover.ENEMY_UNIT_TYPE unitType = squad.members[i];
                GameObject _go = OS_StageModeController.instance.spawnEnemy(unitType.ToString(), group.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f) * 2f, UnityEngine.Random.Range(-1f, 1f), 0));
                group.addEnemy(_go.GetComponent<OS_Follower>());
                yield return null;
            }
        }
    }

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        waveIndex = 0;

        setupStart();
    }

    /// <summary>
    /// Highest commander y reached; it never decreases.
    /// </summary>
    ObscuredFloat distance;
    /// <summary>
    /// Returns the smoothed distance, which eases toward the recorded maximum at a rate of twice
    /// the frame time.
    /// </summary>
    public float getRunDistanceDisplay()
    {
        return _distance;
    }
    float _distance;
    public float getDistance()
    {
        return distance;
    }

    void Update()
    {
        if (OS_ForcesController.instance.commander != null)
        {
            // The quarter-chunk offset starts the next chunk early: with chunkLength 60, a
            // commander at y 45 gives (45 + 15) / 60 = 1, so chunk 1 is built three quarters of
            // the way through chunk 0.
            currentChunkIndex = (int)((OS_ForcesController.instance.commander.transform.position.y + chunkLength * 0.25f) / chunkLength);

            // True only when the list has no entry for this index yet, so each index is built
            // once.
            if (chunks.Count < currentChunkIndex + 1)
            {
                bool themeChanged = false;
                if(currentChunkIndex > 0)
                {
                    // A theme change happens only on positive multiples of changeThemeEvery, and
                    // the new theme is redrawn until it differs from the current one.
                    if(currentChunkIndex % changeThemeEvery == 0)
                    {
                        themeChanged = true;
                        int newIndex = UnityEngine.Random.Range(0, chunkThemeInfo.Length);

                        while(newIndex == currentThemeIndex)
                        {
                            newIndex = UnityEngine.Random.Range(0, chunkThemeInfo.Length);
                        }
                        currentThemeIndex = newIndex;
                    }
                }
                print("genChunk update");
                genChunk(themeChanged);
                print("clear old update");
                clearOldChunks();
            }
            if (OS_ForcesController.instance.commander.transform.position.y > distance)
            {
                distance = OS_ForcesController.instance.commander.transform.position.y;
            }
            _distance = Mathf.Lerp(_distance, distance, Time.deltaTime * 2f);
        }
    }

    /// <summary>
    /// Destroys the chunk two indices behind: at index 3, chunks[1] is destroyed. Its list slot
    /// stays, so later indices still line up, and the null check passes over slots whose objects
    /// are already gone.
    /// </summary>
    void clearOldChunks()
    {
        int i = currentChunkIndex - 2;

        if (i >= 0)
        {
            OS_Run_Chunk c =  chunks[i];
            BRANELORSysUtil.p("clear old chunk: " + c);
            if (c != null)
            {
                Destroy(c.gameObject);
            }
        }
    }

    /// <summary>
    /// Builds chunk 0 with the first theme and no edge piece.
    /// </summary>
    void setupStart()
    {
        currentThemeIndex = 0;
        currentChunkIndex = 0;

        genChunk(false);
    }

    /// <summary>
    /// Lifts the commander's movement restriction and destroys the current PolyNav2D before the new
    /// chunk is built. The new chunk's Update later calls GenerateMap on PolyNav2D.current.
    /// </summary>
    void genChunk(bool themeChanged)
    {
        print("genChunk1");
        if (OS_ForcesController.instance.commander != null && OS_ForcesController.instance.commander.navAgent != null)
            OS_ForcesController.instance.commander.navAgent.shouldRestrict = false;

        print("genChunk2");
        if (PolyNav2D.current != null)
        {
            Destroy(PolyNav2D.current.gameObject);
        }
        print("genChunk3");
        PolyNav2D.current = null;

        print("genChunk4");
        int random = UnityEngine.Random.Range(0, chunkThemeInfo[currentThemeIndex].chunkPrefab.Length);
        GameObject o = Instantiate(chunkThemeInfo[currentThemeIndex].chunkPrefab[random]) as GameObject;
        print("chunkPrefab:" + o);
        OS_Run_Chunk c = o.GetComponent<OS_Run_Chunk>();
        print("chunk name:" + c.gameObject.name);
        // Places the chunk at its index times chunkLength on the y axis, so chunks stack upward
        // with no gaps.
        c.transform.position = new Vector3(0f, currentChunkIndex * chunkLength, 0f);

        chunks.Add(c);

        // The edge piece sits at the new chunk's origin as its child, so it is destroyed together
        // with that chunk.
        if (themeChanged)
        {
            GameObject nO = Instantiate(edgesBetweenTheme[UnityEngine.Random.Range(0, edgesBetweenTheme.Length)]) as GameObject;
            nO.transform.parent = c.gameObject.transform;
            nO.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The newest chunk is always the last one added.
    /// </summary>
    public OS_Run_Chunk current()
    {
        return chunks[chunks.Count - 1];
    }
}

/// <summary>
/// Prefab pool for one theme; genChunk picks one prefab at random from it.
/// </summary>
[System.Serializable]
public class ChunkThemeInfo
{
    public GameObject[] chunkPrefab;
}
