namespace SelbeRio.Interface.DRM.Common
{
    public static class DRMErrors
    {
        /// <summary>
        /// The ID a provider reports when the device has none.
        /// </summary>
        public const string InvalidID = "INVALID_ID";
    }
}
