using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Data;
using SelbeRio.Events;
using SelbeRio.Interface.Video;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SelbeRio.Interface.UI
{
    public class SettingsCanvas : InterfaceCanvasElement
    {
        public TextOptionsUI QualityTextOption;
        public RectTransform VideoOptionsHolder;
        public TextOptionsUI MobileVideoLoadModeSelector;
        public TextOptionsUI AndroidVideoAPISelector;
        public TextOptionsUI WindowsVideoAPISelector;
        [FormerlySerializedAs("closeButton")] public Button CloseButton;
        [FormerlySerializedAs("musicVolumeSlider")] public Slider MusicVolumeSlider;
        [FormerlySerializedAs("sfxVolumeSlider")] public Slider SFXVolumeSlider;
        [FormerlySerializedAs("voiceVolumeSlider")] public Slider VoiceVolumeSlider;
        [FormerlySerializedAs("applyButton")] public Button ApplyButton;
        [FormerlySerializedAs("resetProgressButton")] public Button ResetProgressButton;
        public string Version = "0.0.0";
       
        
        #region Settings
        private ISettings Settings;
        #endregion

        #region Control variables

        private bool InitDone;

        #endregion

        #region Awake checker
        private bool AwakeRunGuard = false;
        #endregion

        protected override void Awake()
        {
            if (AwakeRunGuard)
            {
                return;
            }

            AwakeRunGuard = true;
            base.Awake();

            Debug.Log("Populating quality options");
            QualityTextOption.SetOptions(QualitySettings.names);
            ResetProgressButton.onClick.AddListener(DoResetProgress);
            
            MobileVideoLoadModeSelector.gameObject.SetActive(false);
            AndroidVideoAPISelector.gameObject.SetActive(false);
            WindowsVideoAPISelector.gameObject.SetActive(false);

#if UNITY_STANDALONE_WIN
            WindowsVideoAPISelector.gameObject.SetActive(true);
            PopulateWindowsVideoAPIOptions();
#endif

            ApplyButton.onClick.AddListener(ApplySettings);
            CloseButton.onClick.AddListener(closeMe);
            ResetProgressButton.gameObject.SetActive(false);
            MusicVolumeSlider.gameObject.transform.parent.gameObject.SetActive(false);
        }

        private void Init()
        {
            //Ensure awake is run first
            Awake();
            Settings = SettingsFactory.Settings;

            InitDone = true;
        }

        private void PopulateVideoLoadModeOptions()
        {
            var results = new List<string>();
            var enums = (MobileVideoPlaybackMode[]) Enum.GetValues(typeof(MobileVideoPlaybackMode));
            
            Debug.Log("Populating mobile video load mode options");

            for (var i = 0; i < enums.Length; i++)
            {
                results.Add(MapPlayBackModeToString(enums[i]));
            }

            MobileVideoLoadModeSelector.SetOptions(results.ToArray());
        }

        private void PopulateAndroidVideoAPIOptions()
        {
            Debug.Log("Populating Android video API options");
            AndroidVideoAPISelector.SetOptions(new[] {"ExoPlayer", "MediaPlayer"});
        }

        private void PopulateWindowsVideoAPIOptions()
        {
            Debug.Log("Populating Windows video API options");
            WindowsVideoAPISelector.SetOptions(new[]
            {
                "DirectShow (cu accelerare)", "DirectShow (fără accelerare)", "Media Foundation (cu accelerare)", "Media Foundation (fără accelerare)"
            });
        }

        public static WindowsVideoAPI MapWindowsVideoAPIOptionToEnum(string option)
        {
            switch (option)
            {
                case "DirectShow (cu accelerare)":
                    return WindowsVideoAPI.FORCE_DIRECTSHOW_HW;
                case "DirectShow (fără accelerare)":
                    return WindowsVideoAPI.FORCE_DIRECTSHOW_NO_HW;
                case "Media Foundation (cu accelerare)":
                    return WindowsVideoAPI.FORCE_MF_HW;
                case "Media Foundation (fără accelerare)":
                    return WindowsVideoAPI.FORCE_MF_NO_HW;
                default:
                    throw new ArgumentOutOfRangeException(nameof(option), option, "Unknown Windows video API option.");
            }
        }
        
        public static string MapWindowsVideoAPIEnumToOption(WindowsVideoAPI api)
        {
            switch (api)
            {
                case WindowsVideoAPI.FORCE_DIRECTSHOW_HW:
                    return "DirectShow (cu accelerare)";
                case WindowsVideoAPI.FORCE_DIRECTSHOW_NO_HW:
                    return "DirectShow (fără accelerare)";
                case WindowsVideoAPI.FORCE_MF_HW:
                    return "Media Foundation (cu accelerare)";
                case WindowsVideoAPI.FORCE_MF_NO_HW:
                    return "Media Foundation (fără accelerare)";
                default:
                    throw new ArgumentOutOfRangeException(nameof(api), api, "Unknown Windows video API.");
            }
        }
        
        public void DoResetProgress()
        {
           
        }


        public override void closeMe()
        {
            gameObject.SetActive(false);
            dispatchClosed();
        }

        void ApplySettings()
        {
            if (QualityTextOption.CurrentOptionIndex != Settings.QualityLevel)
            {
                Settings.QualityLevel = QualityTextOption.CurrentOptionIndex;
                QualitySettings.SetQualityLevel(Settings.QualityLevel);
            }

            if (MobileVideoLoadModeSelector.gameObject.activeSelf)
            {
                Settings.MobileVideoLoadMode = MobileVideoLoadModeSelector.CurrentOptionIndex;
            }

            Settings.sfxVolume = SFXVolumeSlider.value;
            Settings.backgroundVolume = MusicVolumeSlider.value;
            Settings.voiceVolume = VoiceVolumeSlider.value;
            
            AndroidVideoAPI api;
            try
            {
                api = AndroidVideoAPISelector.TextOption == "MediaPlayer" ? AndroidVideoAPI.MEDIA_PLAYER : AndroidVideoAPI.EXO_PLAYER;
            }
            catch (Exception)
            {
                api = AndroidVideoAPI.EXO_PLAYER;
            }
            
            if (AndroidVideoAPISelector.gameObject.activeSelf)
            {
                Settings.AndroidVideoAPI = api;
            }

            if (VideoOptionsHolder.gameObject.activeSelf)
            {
#if UNITY_STANDALONE_WIN
                if (WindowsVideoAPISelector.gameObject.activeSelf)
                {
                    Settings.WindowsVideoAPI = MapWindowsVideoAPIOptionToEnum(WindowsVideoAPISelector.TextOption);
                }
#endif
            }
            Invoke(nameof(closeMe), 0.1f);
        }

        public override void Activate()
        {
            if (!InitDone)
            {
                Init();
            }

            MouseEventProccessor.Instance.captureEvents = false;
            
            QualityTextOption.SetOptionWithoutEvent(QualitySettings.GetQualityLevel());
            
            if (MobileVideoLoadModeSelector.gameObject.activeSelf)
            {
                MobileVideoLoadModeSelector.CurrentOptionIndex = Settings.MobileVideoLoadMode;
            }

            if (AndroidVideoAPISelector.gameObject.activeSelf)
            {
                AndroidVideoAPISelector.CurrentOptionIndex = (int)Settings.AndroidVideoAPI;
            }

            if (VideoOptionsHolder.gameObject.activeSelf)
            {
#if UNITY_STANDALONE_WIN
                if (WindowsVideoAPISelector.gameObject.activeSelf)
                {
                    WindowsVideoAPISelector.SetOptionWithoutEvent(MapWindowsVideoAPIEnumToOption(Settings.WindowsVideoAPI));
                }
#endif
            }

            MusicVolumeSlider.onValueChanged.RemoveAllListeners();
            MusicVolumeSlider.value = Settings.backgroundVolume;
            SFXVolumeSlider.value = Settings.sfxVolume;
            VoiceVolumeSlider.value = Settings.voiceVolume;
            MouseEventProccessor.Instance.captureEvents = false;
            gameObject.SetActive(true);
        }

        public static string MapPlayBackModeToString(MobileVideoPlaybackMode mode)
        {
            switch (mode)
            {
                case MobileVideoPlaybackMode.FROM_STREAMING_ASSETS:
                    return LanguageProvider.currentLanguage.getText("MOBILE_VIDEO_PLAYBACK_MODE_STREAMING_ASSETS");
                case MobileVideoPlaybackMode.FROM_FILE_SYSTEM:
                    return LanguageProvider.currentLanguage.getText("MOBILE_VIDEO_PLAYBACK_MODE_FILE");
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }
    }
}
