namespace SelbeRio.Interface.DRM.Code.V4
{
    /// <summary>
    /// Where CodeDRMBackendV4 finds the saved activation, and the package it is for.
    /// </summary>
    public class DRMV4Param
    {
        public readonly string saveFolder;
        public readonly string packageName;

        public DRMV4Param(string saveFolder, string packageName)
        {
            this.saveFolder = saveFolder;
            this.packageName = packageName;
        }
    }
}
