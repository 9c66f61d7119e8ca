/*
 * Enums naming video playback choices: where mobile movies are read from, and which player API
 * Android and Windows use.
 */
namespace SelbeRio.Interface.Video
{
    public enum MobileVideoPlaybackMode
    {
        FROM_STREAMING_ASSETS, FROM_FILE_SYSTEM
    }

    public enum AndroidVideoAPI
    {
        EXO_PLAYER, MEDIA_PLAYER
    }

    public enum WindowsVideoAPI
    {
        FORCE_DIRECTSHOW_HW, FORCE_DIRECTSHOW_NO_HW, FORCE_MF_HW, FORCE_MF_NO_HW
    }
}
