using System.Threading;
using UnityEngine;

namespace SelbeRio.Common.ThreadTracker
{
    /// <summary>
    /// Tells whether code runs on Unity's main thread, recorded before the first scene loads.
    /// </summary>
    public static class UnityThreadTracker
    {
        private static int mainThreadId;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void RecordMainThread()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static bool IsMainThread()
        {
            return Thread.CurrentThread.ManagedThreadId == mainThreadId;
        }
    }
}
