/*
 * Converts between a Resolution and text of the form width, "x", height.
 */
using UnityEngine;

namespace SelbeRio.Common
{
    public static class StringUtils
    {
        /// <summary>
        /// "1280x720" for a 1280 by 720 resolution.
        /// </summary>
        public static string resolutionToString(Resolution resolution)
        {
            return resolution.width + "x" + resolution.height;
        }

        public static Resolution stringToResolution(string text)
        {
            // Text without an "x" gives a single part, so parts[1] throws
            // IndexOutOfRangeException. Parts that are not numbers throw FormatException.
            var parts = text.Split('x');
            return new Resolution { width = int.Parse(parts[0]), height = int.Parse(parts[1]) };
        }
    }
}
