/*
 * A persistent singleton that switches scenes behind a loading overlay. LoadLevel forwards to the
 * instance, whose coroutine first waits for any earlier load. It then spawns either the normal or
 * the versus overlay prefab, plays its entry, and loads the scene asynchronously. Finally it plays
 * the exit, raises onSceneLoadComplete and destroys the overlay. The isLoading flag makes
 * overlapping requests run one after another.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneManager : MonoBehaviour 
{
    public GameObject loadingSceneEffectorPrefab;
    public GameObject vsLoadingSceneEffectorPrefab;

    public static LoadSceneManager instance;
    bool isLoading;
    public static event System.Action onSceneLoadComplete;

    void Awake()
    {
        // The last instance to awake wins; LoadLevel uses it, so one must exist before any call.
        instance = this;
        DontDestroyOnLoad(this);
        isLoading = false;
    }
	void Update()	
    { 

    }
    public void beginLoadLevel(string levelName, bool isVsLoading)
    {
        StartCoroutine( coLoadLevel(levelName, isVsLoading));
    }

    IEnumerator coLoadLevel(string levelName, bool isVsLoading)
    {
        // Polls every 2 seconds, so a queued load may start up to 2 seconds after the previous one
        // ends.
        while (isLoading)
        {
            Debug.LogError("isLoading: waiting");
            yield return new WaitForSeconds(2);
        }
        BRANELORSysUtil.playSafe("sfx_ui_loading_panel_moving");
        isLoading = true;
        SceneLoadingEffector loadingSceneEffector;
        if (isVsLoading == false)
        {
            GameObject obj = (GameObject)Instantiate(loadingSceneEffectorPrefab);
            loadingSceneEffector = obj.GetComponent<SceneLoadingEffector>();

            // Normal overlay timing: wait 0.1s, cut in, wait 0.4s, play the impact sound and
            // shake, then wait 0.6s before loading.
            yield return new WaitForSeconds(0.1f);
            loadingSceneEffector.cutin();
            yield return new WaitForSeconds(0.4f);
            BRANELORSysUtil.playSafe("sfx_ui_impact");
            loadingSceneEffector.shakeCamera();
            yield return new WaitForSeconds(0.6f);
        }
        else
        {
            GameObject obj = (GameObject)Instantiate(vsLoadingSceneEffectorPrefab);
            loadingSceneEffector = obj.GetComponent<SceneLoadingEffector>();
            yield return new WaitForSeconds(0.1f);
            // The versus overlay waits for its own loading coroutine instead of fixed delays.
            yield return StartCoroutine(loadingSceneEffector.GetComponentInChildren<OS_VSLoadingScene>().coLoad());
        }
       
        AsyncOperation async = Application.LoadLevelAsync(levelName);
        yield return async;

        if (levelName.Equals("level_game"))
        {
           // level_game gets an extra 0.8s before the overlay leaves.
           yield return new WaitForSeconds(0.8f);
        }
        loadingSceneEffector.cutout();
        BRANELORSysUtil.playSafe("sfx_ui_loading_panel_moving");

        yield return new WaitForSeconds(0.25f);

        if (onSceneLoadComplete != null)
        {
            onSceneLoadComplete();
        }

        yield return null;
        // The overlay survives the scene switch because SceneLoadingEffector calls
        // DontDestroyOnLoad in Awake, so it has to be destroyed here.
        Destroy(loadingSceneEffector.gameObject);
        // The flag is cleared only after cleanup, so a waiting load never overlaps this overlay.
        isLoading = false;

    }

    public static void LoadLevel(string levelName, bool vsLoading )
    {
        print("Load Scene:" + levelName);
        instance.beginLoadLevel(levelName, vsLoading);
    }
    public static void LoadLevel(string levelName)
    {
        print("Load Scene:" + levelName);
        instance.beginLoadLevel(levelName, false);
    }
}
