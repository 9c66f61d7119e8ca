namespace SelbeRio.Interface
{
    public interface ILoadingScreen
    {
        /// <summary>
        /// Stops the screen's running fades.
        /// </summary>
        void CleanupTweens();
    }
}
