/*
 * Hands out SaveDataManager's shared instance, typed as ISettings.
 */
using SelbeRio.Interface.Data;

namespace SelbeRio.Data
{
    public static class SettingsFactory
    {
        public static ISettings Settings
        {
            get { return SaveDataManager.getInstance(); }
        }
    }
}
