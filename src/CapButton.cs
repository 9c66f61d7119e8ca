namespace SelbeRio.Interface
{
    public static class CapButton
    {
        /// <summary>
        /// Whether the intro is read from StreamingAssets rather than built-in resources.
        /// </summary>
        public static bool isIntroOffline;
    }
}
