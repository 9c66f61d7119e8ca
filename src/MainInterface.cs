/*
 * Drives the main menu. Awake reads settings, resets the chapter index, shows the buy button only
 * to non-owners and listens for settings changes. Start either launches the intro movie and
 * returns without wiring anything else, or registers interface sounds, checks for updates and
 * hooks up the settings, contents and buy canvases. Only one canvas is tracked in activeCanvas:
 * opening another hides the previous one, and closing any of them clears it two frames later while
 * re-enabling mouse capture. Holding the settings button for five seconds deletes two PlayerPrefs
 * keys.
 */
namespace SelbeRio.Interface
{
	using Common;
	using SelbeRio.Data;
	using SelbeRio.Events;
	using UI;
	using Events;
	using Video;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.Events;
	using SelbeRio.Sound;
	using SelbeRio.Interface.DRM;

	public class MainInterface : MonoBehaviour
	{
		public GameObject cuprinsButton;
		public GameObject settingsButton;
		public SettingsCanvas settingsCanvas;
		public MessageBox messageBox;
		public CuprinsCanvas cuprinsCanvas;
		public GameObject versionIndicator; // Deprecated, need to remove from scene
		/// <summary>
		/// Static, so settingsChange reacts only to the first switch from not owning to owning.
		/// </summary>
		public static bool ownsGame = false;
		public ISettings settings;
		public bool introIsOffline;
		[HideInInspector]
		public InterfaceCanvasElement activeCanvas;
		/// <summary>
		/// The resolution in effect before the last change request, restored if the change is not
		/// confirmed.
		/// </summary>
		private Resolution oldResolution;
		public BuyBox buyBox;
		public GameObject buyButton;

		private static bool ShowedVideoError = false;
		private const int VIDEO_ERROR_TIMEOUT = 259200; // Three days in seconds
		private const float RESETTING_TIMEOUT = 5.0f;
		/// <summary>
		/// Seconds the settings button has been held, compared against RESETTING_TIMEOUT in Update.
		/// </summary>
		private float pressingTime = 0;
		[SerializeField, ReadOnly]
		private bool resetting = false;
		public bool hasIntro = true;

		public AudioClip[] interfaceSounds;


		void Awake()
		{
			CapButton.isIntroOffline = introIsOffline;
			settings = SettingsFactory.Settings;
			InterfacePlayList.ActionList.currentChapterIndex = -1;

			if (ProductConfig.getInstance().showVersionText)
            {
				VersionDisplayUtility.ShowAppVersion();
            }

			ownsGame = settings.OwnsFullVersion;
			buyButton.SetActive(!ownsGame);
			buyButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += showBuyBox;
			settings.SettingsChanged += settingsChange;
		}

		public void Start()
		{
			Navigation.Navigator.getInstance();
			if(versionIndicator != null)
            {
				Debug.LogWarning("Version indicator is deprecated, please remove it from the scene.");
				versionIndicator.SetActive(false); // Should be removed
			}

			// The intro plays only while settings.playedIntro is false, hasIntro is set and the
			// player has not hit repeated failures. Returning here leaves all buttons
			// unsubscribed.
			if (!settings.playedIntro
				&& hasIntro && !FullscreenPlayer.VideoPlayerRepeatedFail)
			{
				openIntro();
				return;
			}

			SoundManager.getInstance().addSounds(interfaceSounds, SoundManager.getInstance().getLayerByName("VOICE"));

			var checker = gameObject.AddComponent<StandaloneUpdater>();
			// Passes the close button's GameObject, or null when the scene has none.
			checker.CheckForUpdates(FindFirstObjectByType<InterfaceCloseButton>()?.gameObject);

			if (settingsButton != null && settingsCanvas != null)
			{
				settingsButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += settingsButtonClick;
				settingsCanvas.ElementClosed += uiElementClosed;
			}

			if (cuprinsCanvas != null)
			{
				cuprinsCanvas.ElementClosed += uiElementClosed;
			}
			// Unlike the other canvases, buyBox is used without a null check, so it must be
			// assigned in the scene.
			buyBox.ElementClosed += uiElementClosed;

			if (cuprinsButton != null)
			{
				cuprinsButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += cuprinsClicked;
			}

			// The trialEnd flag opens the buy box once and is cleared, so it does not open again
			// on the next Start.
			if (InterfacePlayList.ActionList.trialEnd)
			{
				InterfacePlayList.ActionList.trialEnd = false;
				showBuyBox(null, MouseEventType.CLICK);
			}
		}

		private void OnDestroy()
		{
			if (settings != null)
			{
				try
				{
					// Removes the subscription made in Awake. Any exception during removal is
					// ignored.
					settings.SettingsChanged -= settingsChange;
				}
				catch (Exception) { }
			}
		}

		private void noSecurityMessageBoxAnswer(MessageBox.MessageBoxButton pressed)
		{
			Application.Quit();
		}

		private void VideoErrorMessageResponseReceived(string button, bool toggle)
        {
            if (toggle)
            {
                // Stores the current UTC time as Unix seconds in a string, and only when the
                // toggle was ticked.
                long unixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				PlayerPrefs.SetString("BLOCK_ANDROID_VIDEO_ERROR", unixTime.ToString());
				PlayerPrefs.Save();
            }

			StartCoroutine(RestoreMouseEventsAfterVideoErrorMessage());
        }

		/// <summary>
		/// Waits two frames, then re-enables mouse capture only if no canvas has been opened in the
		/// meantime.
		/// </summary>
		private IEnumerator RestoreMouseEventsAfterVideoErrorMessage()
        {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			if(activeCanvas == null)
            {
				MouseEventProccessor.Instance.captureEvents = true;
            }
        }

		private void openIntro()
		{
			// An empty sceneToLoad means no scene load is pending. Otherwise the intro waits until
			// the load finishes.
			if (Navigation.Navigator.getInstance().sceneToLoad == "")
			{
				MovieConfig.MovieType movieType = Video.MovieConfig.MovieType.BUILD_IN_RESOURCES;
				if(Application.isMobilePlatform && introIsOffline)
                {
					movieType = Video.MovieConfig.MovieType.STREAMING_ASSETS;
                }

				MovieConfig.Create("intro.mp4", "Interface", "Interface", true, true, false, false, false, movieType, false);
				// Marked as played before the movie starts, so a later Start skips the intro.
				settings.playedIntro = true;
				var ev = new Events.NavigationEventParams(Events.NavigationEventParams.EventType.START, Events.NavigationEventParams.NavigationTargetType.MOVIE, "intro");
				Events.NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(ev);
			}
			else
			{
				StartCoroutine(checkLoadedForIntro());
			}
		}

		private IEnumerator checkLoadedForIntro()
		{
			// Polls once per frame until the pending load clears, then calls openIntro again,
			// which now takes the first branch.
			while (Navigation.Navigator.getInstance().sceneToLoad != "")
			{
				yield return new WaitForEndOfFrame();
			}

			openIntro();
		}

		private void doAutoPlay(GameObject target, MouseEventType type)
		{
			if (type == SelbeRio.Events.MouseEventType.CLICK && Navigation.Navigator.getInstance().sceneToLoad == "")
			{
				// Without the full version, playback is forced back to chapter 0 at action 0
				// before processing.
				if(!Data.SaveDataManager.getInstance().OwnsFullVersion && SelbeRio.Interface.InterfacePlayList.ActionList.currentChapterIndex != 0)
                {
					SelbeRio.Interface.InterfacePlayList.ActionList.currentChapterIndex = 0;
					SelbeRio.Interface.InterfacePlayList.ActionList.currentChapter.currentIndex = 0;
				}
				InterfacePlayList.ActionList.currentChapter.ProccessAction(false);
			}
		}

		public void showBuyBox(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK)
			{
				if (activeCanvas != null)
				{
					activeCanvas.gameObject.SetActive(false);
				}
				// Unlike the contents canvas, the buy box also turns off mouse capture.
				// doUIElementClosed turns it back on.
				MouseEventProccessor.Instance.captureEvents = false;
				activeCanvas = buyBox;
				buyBox.Activate();
			}
		}

		private void cuprinsClicked(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK)
			{
				if (activeCanvas != null)
				{
					activeCanvas.gameObject.SetActive(false);
				}
				activeCanvas = cuprinsCanvas;
				cuprinsCanvas.Activate();
			}
		}

		public void showDemoBox()
		{
			showBuyBox(null, MouseEventType.CLICK);
		}

		private void settingsChange(SettingsType type)
		{

			if (type == SettingsType.OWNS_FULL_VERSION)
			{
				if (settings.OwnsFullVersion)
				{
					// ownsGame makes the DRM scene load only on the first switch to ownership.
					// Losing ownership does nothing here.
					if (ownsGame == false)
					{
						ownsGame = true;
						Debug.Log("Loading: DRM");
						DRMLoadHelper.LoadDRMScene(false);
					}
				}
			}

			// Each volume type copies one settings value onto the SoundManager layer of the same
			// name.
			if (type == SettingsType.BACKGROUND_VOLUME)
			{
				SoundManager.getInstance().getLayerByName("BACKGROUND").Volume = settings.backgroundVolume;
			}
			if (type == SettingsType.SFX_VOLUME)
			{
				SoundManager.getInstance().getLayerByName("SFX").Volume = settings.sfxVolume;
			}
			if (type == SettingsType.VOICE_VOLUME)
			{
				SoundManager.getInstance().getLayerByName("VOICE").Volume = settings.voiceVolume;
			}
		}

		private void resolutionChangeRequested(string newRes)
		{
			settingsCanvas.closeMe();
			Resolution res = StringUtils.stringToResolution(newRes);
			// Saves the size actually in effect, not the stored setting, before the new size is
			// applied.
			oldResolution = settings.getActualCurrentResolution();
			Screen.SetResolution(res.width, res.height, settings.isFullScreen);
			NorviTec.Instance.updateAspect(res.width, res.height);
			activeCanvas = messageBox;
			messageBox.Activate(MessageBox.MessageBoxType.YES_NO_TIMEOUT, "Dorești să păstrezi această rezoluție?\r\n" +
				"În %T% secunde vei reveni la rezoluția anterioară.", 15);
			messageBox.MessageBoxButtonPressed += resolutionAnswer;
		}

		private void resolutionAnswer(MessageBox.MessageBoxButton pressed)
		{
			activeCanvas = null;
			// Only YES keeps the new size and stores it. Any other button restores oldResolution
			// and its aspect.
			if (pressed == MessageBox.MessageBoxButton.YES)
			{
				settings.resolution = settings.getActualCurrentResolution();
			}
			else
			{

				Screen.SetResolution(oldResolution.width, oldResolution.height, settings.isFullScreen);
				NorviTec.Instance.updateAspect(oldResolution.width, oldResolution.height);
			}
		}

		private void uiElementClosed(InterfaceCanvasElement element)
		{
			StartCoroutine(doUIElementClosed());
		}

		private IEnumerator doUIElementClosed()
		{
			// Two end-of-frame waits pass before capture is restored, and activeCanvas stays set
			// during those frames.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			MouseEventProccessor.Instance.captureEvents = true;
			activeCanvas = null;
		}

		private void settingsButtonClick(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK)
			{
				if (activeCanvas != null)
				{
					activeCanvas.gameObject.SetActive(false);
				}

				activeCanvas = settingsCanvas;
				settingsCanvas.Activate();
			}else if(MouseEventType.PRESSED == type)
            {
				resetting = true;
            }else if(MouseEventType.UP == type || MouseEventType.EXIT == type)
            {
				pressingTime = 0;
				resetting = false;
            }
		}

        private void Update()
        {
            if (resetting)
            {
                // Releasing the left mouse button anywhere also cancels the hold.
                if (Input.GetMouseButtonUp(0))
                {
                    pressingTime = 0;
					resetting = false;
                    return;
                }
                pressingTime += Time.deltaTime;

                // RESETTING_TIMEOUT is 5 s, so at 60 fps about 300 frames of unbroken holding
                // delete both keys and disarm the reset.
                if (pressingTime >= RESETTING_TIMEOUT)
                {
					if (PlayerPrefs.HasKey("LOGO_RETRY_COUNT"))
					{
						PlayerPrefs.DeleteKey("LOGO_RETRY_COUNT");
					}
					if (PlayerPrefs.HasKey("BLOCK_ANDROID_VIDEO_ERROR"))
					{
						PlayerPrefs.DeleteKey("BLOCK_ANDROID_VIDEO_ERROR");
					}
					pressingTime = 0;
					resetting = false;
				}
            }
        }
    }
}
