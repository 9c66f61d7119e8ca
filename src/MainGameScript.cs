/*
 * Ends a mini-game exactly once. The first die call stops all sound, reports a gameOver analytics
 * event, queues an outcome video named from the chapter and scene numbers, and hands control back
 * to the current chapter's action list.
 */
namespace SelbeRio.Interface
{
	using Navigation;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Analytics;
	using UnityEngine.SceneManagement;
	using SelbeRio.Interface.Video;
	using SelbeRio.Sound;
	using System;
	public class MainGameScript : MonoBehaviour
	{
		protected bool gameIsDead;

		public virtual void die(int state)
		{
			if (gameIsDead)
			{
				Debug.LogWarning("Cannot call die more than 1 time!!!");
				return;
			}

			// Set before the scene name is parsed, so a second call is rejected even if something
			// below throws.
			gameIsDead = true;

			string sceneNumbString = SceneManager.GetActiveScene().name;
			// The scene number is the text after "game" once "cap" is removed. For example,
			// "cap2game3" becomes "2game3", which splits into "2" and "3" and yields 3.
			sceneNumbString = sceneNumbString.Replace("cap", "").Split(new string[] { "game" }, StringSplitOptions.None)[1];
			var sceneNumb = int.Parse(sceneNumbString);

			SoundManager.getInstance().StopAll();
			string key = "gameOver";
			Dictionary<string, object> list = new Dictionary<string, object>
			{
				{ "game", SceneManager.GetActiveScene().name },
				{ "state", state }
			};
			Analytics.CustomEvent(key, list);


			var chapterno = InterfacePlayList.ActionList.currentChapterIndex + 1;

			// currentChapterIndex is zero-based, so index 0 with scene 3 and state 1 gives
			// "c1o3g". Any state other than 1 ends in "b" instead.
			var vidName = "c" + chapterno + "o" + sceneNumb;
			if (state == 1)
			{
				vidName += "g";
			}
			else
			{
				vidName += "b";
			}

			MovieConfig.Create($"{vidName}.mp4", "Interface_Capitol", "", true, true, false, true, true, MovieConfig.MovieType.BUILD_IN_RESOURCES, false);
			var ev = new Events.NavigationEventParams(Events.NavigationEventParams.EventType.START, Events.NavigationEventParams.NavigationTargetType.MOVIE, "");
			Events.NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(ev);
			InterfacePlayList.ActionList.currentChapter.ProccessAction(true);
		}
	}
}
