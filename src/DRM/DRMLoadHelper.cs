/*
 * Keeps the DRM scene from being requested twice. The first LoadDRMScene clears CanLoad and loads
 * the scene either through the navigator or directly, and later calls only log a warning until
 * DRM's start calls ResetLoadFlag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelbeRio.Interface.DRM
{
    public static class DRMLoadHelper
    {
        public static bool CanLoad { get; private set; } = true;

        public static void LoadDRMScene(bool useNavigator = false)
        {
            if (!CanLoad)
            {
                Debug.LogWarning("Cannot load DRM scene, its already loading, flag will clear on SelbeRio.Interface.DRM.DRM.SafeStart");
                return;
            }
            CanLoad = false;
            if (useNavigator)
                SelbeRio.Interface.Navigation.Navigator.getInstance().LoadLevel("DRM");
            else
                SceneManager.LoadScene("DRM");
        }

        public static void ResetLoadFlag(DRM drm)
        {
            CanLoad = true;
        }
    }
}
