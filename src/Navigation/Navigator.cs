/*
 * Keeps one Navigator on an object that survives scene loads, tracks whether a scene load it
 * started is still pending, and answers movie navigation requests by creating a FullscreenPlayer.
 * getInstance creates the holder on the first call. Awake subscribes to NavigationEventSystem and
 * SceneManager.sceneLoaded, and OnDestroy removes both handlers so a destroyed instance gets no
 * more events.
 */
namespace SelbeRio.Interface.Navigation
{
    using SelbeRio.Events;
    using SelbeRio.Interface.Video;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// Loads scenes by name and plays the movies that navigation events ask for. One instance,
    /// kept across scenes.
    /// </summary>
    public class Navigator : MonoBehaviour
    {
        private static Navigator instance;

        public bool isLoading { get; private set; }
        public string sceneToLoad { get; private set; } = "";

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                var holder = new GameObject("Navigator");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<Navigator>();
            }

            return instance;
        }

        private void Awake()
        {
            NavigationEventSystem.getInstance().NavigationStarted += navigationStarted;
            SceneManager.sceneLoaded += sceneLoaded;
        }

        private void OnDestroy()
        {
            NavigationEventSystem.getInstance().NavigationStarted -= navigationStarted;
            SceneManager.sceneLoaded -= sceneLoaded;
        }

        public void LoadLevel(string sceneName)
        {
            // Both values are set before LoadScene. sceneLoaded resets them for any scene that
            // finishes loading, not only this one.
            sceneToLoad = sceneName;
            isLoading = true;
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// The loading screen belongs to the current scene, so the next scene's load removes it.
        /// </summary>
        public ILoadingScreen ShowLoadingScreenTillNextScene()
        {
            return new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
        }

        private void sceneLoaded(Scene scene, LoadSceneMode mode)
        {
            isLoading = false;
            sceneToLoad = "";
        }

        private void navigationStarted(NavigationEventParams ev)
        {
            // Every event with a MOVIE target creates a new FullscreenPlayer object.
            if (ev.targetType == NavigationEventParams.NavigationTargetType.MOVIE)
                new GameObject("FullscreenPlayer").AddComponent<FullscreenPlayer>();
        }
    }
}
