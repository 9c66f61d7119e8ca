/*
 * Declares the keys of the settings and the interface through which the program reads and writes
 * them. SettingsChanged hands each handler the SettingsType of the setting concerned.
 */
using SelbeRio.Interface.Video;
using UnityEngine;

namespace SelbeRio.Data
{
    /// <summary>
    /// The keys of the settings file.
    /// </summary>
    public enum SettingsType
    {
        /// <summary>
        /// The numeric value of each key follows its place in the list, so inserting a key in the
        /// middle renumbers every key after it.
        /// </summary>
        VERSION, RESOLUTION, QUALITY, BACKGROUND_VOLUME, SFX_VOLUME, VOICE_VOLUME, MOVIE_VOLUME,
        PLAYED_INTRO, OWNS_FULL_VERSION, USED_KEY, PROMPT_FOR_UPDATE, OFFLINE_VIDEO,
        PELSALIA_ASK_STATE, PELSALIA_AUTO_LOGIN, ACCEPTED_PRIVACY_POLICY, MOBILE_VIDEO_LOAD_MODE,
        HAD_CONFIRMED_MOBILE_IAP, ANDROID_VIDEO_API, WINDOWS_VIDEO_API
    }

    public delegate void SettingsTypeDelegate(SettingsType type);

    /// <summary>
    /// The player's settings as the menu, its settings panel and the buy box use them.
    /// </summary>
    public interface ISettings
    {
        event SettingsTypeDelegate SettingsChanged;
        bool OwnsFullVersion { get; set; }
        bool UsedKeyToActivate { get; set; }
        bool playedIntro { get; set; }
        bool isFullScreen { get; }
        Resolution resolution { get; set; }
        float backgroundVolume { get; set; }
        float sfxVolume { get; set; }
        float voiceVolume { get; set; }
        int QualityLevel { get; set; }
        int MobileVideoLoadMode { get; set; }
        AndroidVideoAPI AndroidVideoAPI { get; set; }
        WindowsVideoAPI WindowsVideoAPI { get; set; }
        Resolution getActualCurrentResolution();
        void SetOwnershipNotify(bool ownsGame);
    }
}
