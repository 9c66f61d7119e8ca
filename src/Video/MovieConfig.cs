namespace SelbeRio.Interface.Video
{
    /// <summary>
    /// The movie to play next, where it is read from, and the scene to load after it.
    /// </summary>
    public class MovieConfig
    {
        public enum MovieType
        {
            BUILD_IN_RESOURCES, STREAMING_ASSETS
        }

        public static MovieConfig Current { get; private set; }

        public string movieName { get; private set; }
        public string sceneAfter { get; private set; }
        public MovieType movieType { get; private set; }

        public static MovieConfig Create(string movieName, string sceneAfter, string sceneOnSkip, bool skippable,
            bool stopsSounds, bool loop, bool endsGame, bool continuesPlaylist, MovieType movieType, bool subtitles)
        {
            Current = new MovieConfig { movieName = movieName, sceneAfter = sceneAfter, movieType = movieType };
            return Current;
        }
    }
}
