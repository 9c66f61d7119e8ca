namespace SelbeRio.Interface.InterfacePlayList
{
    using System;
    using SelbeRio.Data;
    using SelbeRio.Interface.Navigation;
    using UnityEngine;

    /// <summary>
    /// The chapters, each a list of its games' scene names, from the resource "playlist", and the
    /// chapter being played. The trial is chapter 0.
    /// </summary>
    public static class ActionList
    {
        [Serializable]
        private class Playlist
        {
            public Chapter[] chapters;
        }

        private static Chapter[] chapters;

        public static int currentChapterIndex = -1;

        /// <summary>
        /// Set when the trial's last game has ended without the full version.
        /// </summary>
        public static bool trialEnd;

        public static Chapter currentChapter
        {
            get
            {
                if (chapters == null)
                    chapters = JsonUtility.FromJson<Playlist>(Resources.Load<TextAsset>("playlist").text).chapters;

                return chapters[currentChapterIndex];
            }
        }
    }

    [Serializable]
    public class Chapter
    {
        public string[] games;
        public int currentIndex;

        /// <summary>
        /// false starts the game at currentIndex. true marks it finished (its ending movie already
        /// plays) and moves to the next; past the last one the chapter starts over, and without
        /// the full version the end of chapter 0 ends the trial.
        /// </summary>
        public void ProccessAction(bool finished)
        {
            if (!finished)
            {
                Navigator.getInstance().LoadLevel(games[currentIndex]);
                return;
            }

            currentIndex++;
            if (currentIndex >= games.Length)
            {
                currentIndex = 0;
                if (ActionList.currentChapterIndex == 0 && !SettingsFactory.Settings.OwnsFullVersion)
                    ActionList.trialEnd = true;
            }
        }
    }
}
