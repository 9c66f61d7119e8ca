/*
 * Adds bracketed tags to a message and passes it to Unity's Debug at the matching level.
 * Exceptions are logged as errors with only their type name and message.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SelbeRio.Common.Logging
{
    /// <summary>
    /// Prints through Debug with the tags in brackets before the message, e.g. "[DRM][CRITICAL] ...".
    /// </summary>
    public static class EDULogger
    {
        private static string Tagged(string message, string[] tags)
        {
            // With no tags, the result starts with a space: Log("ready") prints " ready". The tags
            // "A" and "B" give "[A][B] ready".
            return string.Concat(tags.Select(tag => "[" + tag + "]")) + " " + message;
        }

        public static void Log(string message, params string[] tags)
        {
            Debug.Log(Tagged(message, tags));
        }

        public static void LogWarning(string message, params string[] tags)
        {
            Debug.LogWarning(Tagged(message, tags));
        }

        public static void LogError(string message, params string[] tags)
        {
            Debug.LogError(Tagged(message, tags));
        }

        public static void LogException(Exception exception, params string[] tags)
        {
            Debug.LogError(Tagged(exception.GetType().Name + ": " + exception.Message, tags));
        }
    }
}
