namespace SelbeRio.Interface.Video
{
    using System.IO;
    using SelbeRio.Interface.Navigation;
    using UnityEngine;
    using UnityEngine.Video;

    /// <summary>
    /// Plays MovieConfig's current movie, then loads the scene it names for afterwards. A failed
    /// playback moves on too.
    /// </summary>
    public class FullscreenPlayer : MonoBehaviour
    {
        private static int failuresInARow;

        /// <summary>
        /// True once playback has failed twice in a row.
        /// </summary>
        public static bool VideoPlayerRepeatedFail
        {
            get { return failuresInARow >= 2; }
        }

        private void Start()
        {
            var config = MovieConfig.Current;
            var player = gameObject.AddComponent<VideoPlayer>();
            player.loopPointReached += source => finished(true);
            player.errorReceived += (source, message) =>
            {
                Debug.LogError("Movie " + config.movieName + " failed: " + message);
                finished(false);
            };

            if (config.movieType == MovieConfig.MovieType.BUILD_IN_RESOURCES)
                player.clip = Resources.Load<VideoClip>(Path.GetFileNameWithoutExtension(config.movieName));
            else
                player.url = Path.Combine(Application.streamingAssetsPath, config.movieName);
            player.Play();
        }

        private void finished(bool played)
        {
            failuresInARow = played ? 0 : failuresInARow + 1;
            Navigator.getInstance().LoadLevel(MovieConfig.Current.sceneAfter);
        }
    }
}
