/*
 * Loads scenes through an intermediate transition scene and finds the UI camera. Load plays a
 * sound and starts LoadAsyncScene, which sets isTransitioning so that further Load calls are
 * ignored. The coroutine waits half a second, loads TransitionScene, and picks a TransitionPanel
 * effect based on whether the move enters or leaves the world scenes. It then waits another half
 * second, loads the target scene and clears the flag. On Awake, the persistent instance adds
 * StartupScene additively if no StartupManager exists yet.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenManager : Singleton<ScreenManager>
{
    private string nextSceneName;
    [HideInInspector]
    public bool isTransitioning = false;

    private Camera rawUICamera;

    public Camera UICamera
    {
        get
        {
            if (rawUICamera == null)
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                // Bit mask of the UI layer; the first camera whose culling mask includes it is
                // cached, and if none matches, the field stays null and the search runs again on
                // the next access.
                int uiLayer = 1 << LayerMask.NameToLayer("UI");
                for (int i = 0, n = cameras.Length; i < n; ++i)
                {
                    if ((cameras[i].cullingMask & uiLayer) > 0)
                    {
                        rawUICamera = cameras[i];
                        break;
                    }
                }
            }
            return rawUICamera;
        }
    }
    private void Awake()
    {
        if (!Immortalize())
        {
            return;
        }

        StartupManager startupManager = FindObjectOfType<StartupManager>();
        if (startupManager == null)
        {
            // Additive loading keeps the current scene loaded beside StartupScene.
            SceneManager.LoadScene("StartupScene", LoadSceneMode.Additive);
        }
    }

    #region LOAD_SCENE

    public void Load(string sceneName)
    {
        if (isTransitioning)
        {
            return;
        }

        MasterAudio.PlaySoundAndForget("ui_screentransition");
        nextSceneName = sceneName;
        StartCoroutine(LoadAsyncScene());
    }

    IEnumerator LoadAsyncScene()
    {
        isTransitioning = true;
        // Realtime waits still finish when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5F);
        // Because In and Out should be 0.5s

        string previousSceneName = SceneManager.GetActiveScene().name;
        // A scene counts as world if it is MainScene or GameScene.
        bool isFromWorld = previousSceneName == "MainScene" || previousSceneName == "GameScene";
        bool isToWorld = nextSceneName == "MainScene" || nextSceneName == "GameScene";
        Handheld.StartActivityIndicator();

        AsyncOperation asyncLoading = SceneManager.LoadSceneAsync("TransitionScene", LoadSceneMode.Single);

        while (asyncLoading.isDone == false)
        {
            yield return null;
        }

        string transitionName = isToWorld ? "WorldIn" : "WorldOut";
        // Example: from PayoutScene to GameScene, isFromWorld is false and isToWorld is true, so
        // WorldIn fires. From GameScene to MainScene both are true, so the last branch fires
        // WorldOut and refreshes the world appearance and background.
        if (isFromWorld != isToWorld)
        {
            FindObjectOfType<TransitionPanel>().GetComponent<Animator>().SetTrigger(transitionName);
        }
        else if (previousSceneName == "PayoutScene" && nextSceneName == "TournamentScene")
        {
            if(FindObjectOfType<TransitionPanel>())
                FindObjectOfType<TransitionPanel>().ChangeMainBG2();
        }
        else
        {
            FindObjectOfType<TransitionPanel>().GetComponent<Animator>().SetTrigger("WorldOut");
            if (FindObjectOfType<TransitionPanel>())
            {
                // The world appearance is set from the current world ID before ChangeMainBG is
                // called.
                Manager<WorldAppearanceHandler>.Instance.SetWorldAppearance(WorldManager.Instance.CurrentWorldID);
                FindObjectOfType<TransitionPanel>().ChangeMainBG();
            }
        }
        
        yield return new WaitForSecondsRealtime(0.5F);
        // Because In and Out should be 0.5s

        AsyncOperation asyncNextScene = SceneManager.LoadSceneAsync(nextSceneName, LoadSceneMode.Single);

        while (asyncNextScene.isDone == false)
        {
            yield return null;
        }

        // isTransitioning is cleared only after the target scene has finished loading.
        Handheld.StopActivityIndicator();
        isTransitioning = false;
    }


    #endregion
}
