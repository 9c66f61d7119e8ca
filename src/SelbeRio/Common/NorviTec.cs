/*
 * Gives shared access to the first camera found in the scene and sets its aspect from a width and
 * height.
 */
using UnityEngine;

namespace SelbeRio.Common
{
    /// <summary>
    /// The scene's main camera, and its aspect.
    /// </summary>
    public class NorviTec
    {
        public static NorviTec Instance { get; } = new NorviTec();

        public Camera attachedCamera
        {
            get { return Object.FindFirstObjectByType<Camera>(); }
        }

        public void updateAspect(int width, int height)
        {
            // The cast to float makes 16 by 9 give about 1.78 rather than integer 1.
            attachedCamera.aspect = (float)width / height;
        }
    }
}
