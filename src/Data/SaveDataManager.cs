/*
 * Holds the app's persisted settings as a lazily created singleton backed by a SaveFile keyed by
 * SettingsType names. Most properties read a typed value, and their setters write it, flush the
 * file and raise SettingsChanged with the setting's type. The volume setters also push the value
 * to a sound layer. Full-version ownership lives only in memory. The constructor writes defaults
 * for a new file and upgrades older files step by step to SETTINGS_FILE_VERSION, and typed custom
 * flags can be stored under names that don't clash with SettingsType.
 */
using System;
using System.Collections.Generic;
using SelbeRio.Data;
using SelbeRio.Interface.Video;
using SelbeRio.SimpleJSON;
using SelbeRio.Sound;
using UnityEngine;
using SelbeRio.Common;

namespace SelbeRio.Interface.Data
{
	public class SaveDataManager : ISettings
	{
		private static SaveDataManager instance;
		public event SettingsTypeDelegate SettingsChanged;
		/// <summary>
		/// Files whose stored VERSION is lower than this are upgraded by updateSaveFile when
		/// loaded.
		/// </summary>
		private const int SETTINGS_FILE_VERSION = 11;
		
		private SaveFile saveFile;

        public bool promptForUpdate
        {
            get { return saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = value;
                applySettingsChange(SettingsType.PROMPT_FOR_UPDATE);
            }
        }
        
        /// <summary>
        /// Stored as the enum's int value, and a missing key reads as EXO_PLAYER. Setting the value
        /// it already has writes nothing and raises no event.
        /// </summary>
        public AndroidVideoAPI AndroidVideoAPI
        {
            get
            {
                if(!saveFile.HasFlag(SettingsType.ANDROID_VIDEO_API.ToString()))
                    return AndroidVideoAPI.EXO_PLAYER;
                
                return (AndroidVideoAPI) saveFile[SettingsType.ANDROID_VIDEO_API.ToString()].AsInt;
            }
            set
            {
                if(AndroidVideoAPI == value)
                    return;

                saveFile[SettingsType.ANDROID_VIDEO_API.ToString()].AsInt = (int) value;
                applySettingsChange(SettingsType.ANDROID_VIDEO_API);
            }
        }
        
        /// <summary>
        /// Stored as the enum member's name, and Enum.Parse throws if a stored name no longer
        /// matches a member. The setter has no equality check, so it always flushes and notifies.
        /// </summary>
        public WindowsVideoAPI WindowsVideoAPI
        {
            get
            {
                if(!saveFile.HasFlag(SettingsType.WINDOWS_VIDEO_API.ToString()))
                    return WindowsVideoAPI.FORCE_MF_HW;
                
                return (WindowsVideoAPI)Enum.Parse(typeof (WindowsVideoAPI), saveFile[SettingsType.WINDOWS_VIDEO_API.ToString()].Value);
            }
            set
            {
                saveFile[SettingsType.WINDOWS_VIDEO_API.ToString()] = value.ToString();
                applySettingsChange(SettingsType.WINDOWS_VIDEO_API);
            }
        }

        public bool UsedKeyToActivate
        {
            get { return saveFile[SettingsType.USED_KEY.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.USED_KEY.ToString()].AsBool = value;
                applySettingsChange(SettingsType.USED_KEY);
            }
        }
        
        public bool PELSALIAAutoLogin
        {
            get { return saveFile[SettingsType.PELSALIA_AUTO_LOGIN.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.PELSALIA_AUTO_LOGIN.ToString()].AsBool = value;
                applySettingsChange(SettingsType.PELSALIA_AUTO_LOGIN);
            }
        }

		/// <summary>
		/// The range is checked before anything is written, so an out-of-range value throws and
		/// leaves the file, listeners and sound layer untouched. On success the BACKGROUND layer is
		/// updated after listeners have run.
		/// </summary>
		public float backgroundVolume
		{
			get {return saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat;}
			set 
			{
				if(value < 0 || value > 1)
					throw new Exception("Invalid value, must be between 0f and 1f!");
				
				saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat = value;
				applySettingsChange(SettingsType.BACKGROUND_VOLUME);
				
				SoundManager.getInstance().getLayerByName("BACKGROUND").Volume = value;
			}
		}

		public float sfxVolume
		{
			get {return saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat;}
			set 
			{
				if(value < 0 || value > 1)
					throw new Exception("Invalid value, must be between 0f and 1f!");

				saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat = value;
				applySettingsChange(SettingsType.SFX_VOLUME);
				
				SoundManager.getInstance().getLayerByName("SFX").Volume = value;
			}
		}

		public float voiceVolume
		{
			get {return saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat;}
			set 
			{
                if (value < 0 || value > 1)
                    throw new Exception("Invalid value, must be between 0f and 1f!");

                saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat = value;
				applySettingsChange(SettingsType.VOICE_VOLUME);
				
				SoundManager.getInstance().getLayerByName("VOICE").Volume = value;
			}
		}

		/// <summary>
		/// Uses the same 0 to 1 check as the other volumes, but no sound layer is changed here.
		/// </summary>
		public float MovieVolume
		{
			get { return saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat; }
			set
			{
				if (value < 0 || value > 1)
					throw new Exception("Invalid value, must be between 0f and 1f!");
				
				saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat = value;
				applySettingsChange(SettingsType.MOVIE_VOLUME);
			}
		}

		/// <summary>
		/// Valid values are indices into QualitySettings.names, so with 6 levels 0 to 5 are
		/// accepted and 6 throws. The value is only stored here, not applied to QualitySettings.
		/// </summary>
		public int QualityLevel
		{
			get { return saveFile[SettingsType.QUALITY.ToString()].AsInt; }
			set 
			{ 
				if(value < 0 || value >= QualitySettings.names.Length)
					throw new Exception("Invalid value, must be between 0 and "+QualitySettings.names.Length.ToString()+"!");

                saveFile[SettingsType.QUALITY.ToString()].AsInt = value;
				applySettingsChange(SettingsType.QUALITY);
			}
		}

		// not in SaveFile (makes little sense to save it)
		public string QualityLevelName { get { return QualitySettings.names[QualityLevel]; } }

		public bool playedIntro
		{
			get { return saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool; }
			set 
			{ 
				saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool = value;
				applySettingsChange(SettingsType.PLAYED_INTRO);
			}
		}
		
		/// <summary>
		/// Stored as a string through StringUtils and converted back on every read.
		/// </summary>
		public Resolution resolution
		{
			get { return StringUtils.stringToResolution(saveFile[SettingsType.RESOLUTION.ToString()]); }
			set {
				saveFile[SettingsType.RESOLUTION.ToString()] = StringUtils.resolutionToString(value);
				applySettingsChange(SettingsType.RESOLUTION);
			}
		}
		
		public bool OfflineVideoStorage
		{
			get { return saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool; }
			set
			{
				saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = value;
				applySettingsChange(SettingsType.OFFLINE_VIDEO);
			}
		}
		
		public bool PELSALIAAskState
		{
			get { return saveFile[SettingsType.PELSALIA_ASK_STATE.ToString()].AsBool; }
			set
			{
				saveFile[SettingsType.PELSALIA_ASK_STATE.ToString()].AsBool = value;
				applySettingsChange(SettingsType.PELSALIA_ASK_STATE);
			}
		}

		public bool AcceptedPrivacyPolicy
		{
			get { return saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool; }
			set
			{
				saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = value;
				applySettingsChange(SettingsType.ACCEPTED_PRIVACY_POLICY);
			}
		}

		public int MobileVideoLoadMode
		{
			get { return saveFile[SettingsType.MOBILE_VIDEO_LOAD_MODE.ToString()].AsInt; }
			set
			{
				saveFile[SettingsType.MOBILE_VIDEO_LOAD_MODE.ToString()].AsInt = value;
				applySettingsChange(SettingsType.MOBILE_VIDEO_LOAD_MODE);
			}
		}

		public bool HadConfirmedMobileIAP
		{
			get { return saveFile[SettingsType.HAD_CONFIRMED_MOBILE_IAP.ToString()].AsBool; }
			set
			{
				saveFile[SettingsType.HAD_CONFIRMED_MOBILE_IAP.ToString()].AsBool = value;
				applySettingsChange(SettingsType.HAD_CONFIRMED_MOBILE_IAP);
			}
		}
		
		private bool ownsGames;

		/// <summary>
		/// Kept only in the field and never read from the save file, so it starts false each run.
		/// The setter raises SettingsChanged only on an actual change and does not flush.
		/// </summary>
		public bool OwnsFullVersion
		{
			get { return ownsGames; }
			set
			{
				if(value != ownsGames)
				{
					ownsGames = value;
					SettingsChanged?.Invoke(SettingsType.OWNS_FULL_VERSION);
				}
			}
		}

		/// <summary>
		/// Held in memory only and defaults to true. Setting it raises no event.
		/// </summary>
		private bool _isFullScreen = true;

		public bool isFullScreen
		{
			get { return _isFullScreen; }
			set { _isFullScreen = value; }
		}
		
        /// <summary>
        /// Instance is assigned first, so any getInstance reached during construction returns this
        /// object instead of building another.
        /// </summary>
        private SaveDataManager()
        {
			bool new_save = true;
			instance = this;

            var config = ProductConfig.getInstance();
			saveFile = new SaveFile(config.SAVEFILE_FOLDER_NAME, config.SETTINGS_FILE_NAME,
                Application.isMobilePlatform
                | new_save , false);

			// default config for new save (does not require all settings to be present in save!)
			if(saveFile.IsNewSaveFile)
			{
                saveFile[SettingsType.RESOLUTION.ToString()] = StringUtils.resolutionToString(getActualCurrentResolution());
                // The default volumes are products of mix factors: background 0.50 × 0.40 × 0.63 =
                // 0.126 and SFX 1.00 × 0.40 × 1.75 = 0.70. Both lie inside the 0 to 1 range the
                // setters enforce.
                saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat = 0.50f * 0.40f * 0.63f; // Mix * BGMixMax * BGMixMin
                saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat = 1.00f * 0.40f * 1.75f; // Mix * SFXMixMax * SFXMixMin
                saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat = 1f;
                saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat = 1f;
                saveFile[SettingsType.QUALITY.ToString()].AsInt = QualitySettings.GetQualityLevel();
                saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool = false;
                saveFile[SettingsType.PELSALIA_ASK_STATE.ToString()].AsBool = true; 
                saveFile[SettingsType.PELSALIA_AUTO_LOGIN.ToString()].AsBool = true;
                saveFile[SettingsType.OWNS_FULL_VERSION.ToString()].AsBool = false;
                saveFile[SettingsType.USED_KEY.ToString()].AsBool = false;
                // A new file is stamped with the current version, so the upgrade check below does
                // nothing for it.
                saveFile[SettingsType.VERSION.ToString()].AsInt = SETTINGS_FILE_VERSION;
                saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = true;
                saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = false;
                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = false;
                saveFile[SettingsType.MOBILE_VIDEO_LOAD_MODE.ToString()].AsInt = 0;
                saveFile[SettingsType.HAD_CONFIRMED_MOBILE_IAP.ToString()].AsBool = false;
                saveFile[SettingsType.ANDROID_VIDEO_API.ToString()].AsInt = (int)AndroidVideoAPI.EXO_PLAYER;
				saveFile[SettingsType.WINDOWS_VIDEO_API.ToString()] = WindowsVideoAPI.FORCE_MF_HW.ToString();
				saveFile.Flush();
			}

			// Example: a file at version 7 gets the steps for below 8, 9, 10 and 11 and is then
			// stamped 11.
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < SETTINGS_FILE_VERSION)
				updateSaveFile();
        }
		
	    public Resolution getActualCurrentResolution()
	    {
		    return new Resolution
		    {
			    width = Screen.width,
			    height = Screen.height
			};
	    }

		/// <summary>
		/// Every setting setter goes through here, so each change is on disk before listeners run.
		/// </summary>
		private void applySettingsChange(SettingsType type)
		{
			saveFile.Flush(); // save to file after each change of the save!
			SettingsChanged?.Invoke(type);
		}
		
		/// <summary>
		/// Removes every subscriber at once, including those added by other objects.
		/// </summary>
		public void resetSettingsChangedEvent()
		{
			SettingsChanged = null;
		}
		
		/// <summary>
		/// Each step fills in settings added after the file's version. Files below 4 are marked as
		/// owning the full version. The version is read again for each check but only rewritten at
		/// the end, so one old file passes through every later step in order.
		/// </summary>
		private void updateSaveFile()
		{
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 2)
            {
                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = false;
            }
			
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 3)
			{
				saveFile[SettingsType.PELSALIA_ASK_STATE.ToString()].AsBool = true; 
			}
			
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 4)
			{
				saveFile[SettingsType.PELSALIA_AUTO_LOGIN.ToString()].AsBool = true;
			}
			
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 4)
			{
				saveFile[SettingsType.OWNS_FULL_VERSION.ToString()].AsBool = true;
			}
			
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 5)
			{
				saveFile[SettingsType.USED_KEY.ToString()].AsBool = false;
			}
			
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 6)
			{
				saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = true;
			}

			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 8)
			{
				saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = false;
			}

			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 9)
			{
				saveFile[SettingsType.MOBILE_VIDEO_LOAD_MODE.ToString()].AsInt = 0;
			}

			if(saveFile[SettingsType.VERSION.ToString()].AsInt < 10)
			{
				saveFile[SettingsType.HAD_CONFIRMED_MOBILE_IAP.ToString()].AsBool = false;
			}

			// Runs after the below-9 step has set the load mode to 0, so an existing old
			// MOBILE_VIDEO_PLAYBACK_MODE value replaces that default. The old key is left in
			// place.
			if(saveFile[SettingsType.VERSION.ToString()].AsInt < SETTINGS_FILE_VERSION && saveFile.HasFlag("MOBILE_VIDEO_PLAYBACK_MODE"))
			{
				saveFile[SettingsType.MOBILE_VIDEO_LOAD_MODE.ToString()].AsInt = saveFile["MOBILE_VIDEO_PLAYBACK_MODE"].AsInt;
			}

			saveFile[SettingsType.VERSION.ToString()].AsInt = SETTINGS_FILE_VERSION;
			saveFile.Flush();
			
			Debug.Log("Performed SaveFileUpdate");
		}

        // Get instance of SaveDataManager
        public static SaveDataManager getInstance()
        {
            // The constructor stores itself in instance, so the new object does not need to be
            // kept here.
            if (instance == null)
                new SaveDataManager();
            
            return instance;
        }

		// ----- CUSTOM FLAGS ------
		public void SetCustom<T>(string name, T value)
		{
			// check if settings names do not shadow custom flag names
			foreach (SettingsType type in Enum.GetValues(typeof(SettingsType)))
				if(name == type.ToString())
					throw new Exception("Invalid custom flag name, cannot be the same as a flag name defined in SettingsType!");

			// Together with the SettingsType check above, this limits custom names to non-numeric
			// strings that cannot overwrite a built-in setting. For example, "42" or "-7" throws.
			int number;
			if (Int32.TryParse(name, out number))
				throw new Exception("Custom flag name cannot be number.");
			
			// The name checks run first, so a bad name throws even when T is also unsupported.
			if(!CheckType<T>())
				throw new Exception("Invalid type for custom flag, it can be string, int, bool or float!");
			
			// divide custom flags by type
			if(typeof(T) == typeof(string))
			{
				// Exactly one branch matches because CheckType allows only four types. The Convert
				// calls turn the generic value into the concrete type each SaveFile accessor
				// needs.
				saveFile[name] = (value as string);
			}
						
			if(typeof(T) == typeof(int))
			{
				saveFile[name].AsInt = Convert.ToInt32(value);
			}
			
			if(typeof(T) == typeof(bool))
			{
				saveFile[name].AsBool = Convert.ToBoolean(value);
			}
			
			if(typeof(T) == typeof(float))
			{
				saveFile[name].AsFloat = (float) Convert.ToDouble(value);
			}
			
			// Unlike the setting properties, custom flags raise no SettingsChanged event.
			saveFile.Flush(); // save to file after each change of the save!
		}
		
		/// <summary>
		/// Returns whether the flag exists. A missing flag still sets result to "", 0, false or 0f
		/// and logs a warning, so only the return value tells a missing flag from a stored default.
		/// </summary>
		public bool GetCustom<T>(string name, out T result)
		{
			if(!CheckType<T>())
				throw new Exception("Invalid type for custom flag, it can be string, int, bool or float!");
				
			
			if(!saveFile.HasFlag(name))
			{
				if(typeof(T) == typeof(string))
					result = (T) Convert.ChangeType("", typeof(T));
				
				else if(typeof(T) == typeof(int))
					result = (T) Convert.ChangeType(0, typeof(T));
				
				else if(typeof(T) == typeof(bool))
					result = (T) Convert.ChangeType(false, typeof(T));
				
				else
					result = (T) Convert.ChangeType(0f, typeof(T));
				
				Debug.LogWarning("Custom flag was not defined, returning null/0/false");
				return false;
			}
			// divide custom flags by type
			if(typeof(T) == typeof(string))
				result = (T) Convert.ChangeType(saveFile[name].Value.ToString(), typeof(T));	
			else if(typeof(T) == typeof(int))
				result = (T) Convert.ChangeType(saveFile[name].AsInt, typeof(T));
			else if(typeof(T) == typeof(bool))
				result = (T) Convert.ChangeType(saveFile[name].AsBool, typeof(T));
			else
				result = (T) Convert.ChangeType(saveFile[name].AsFloat, typeof(T));
			
			return true;
		}
		
		/// <summary>
		/// Requires an exact type match, so double, long or nullable types are rejected.
		/// </summary>
		private bool CheckType<T>()
		{
			List<Type> allowedTypes = new List<Type>{typeof(string), typeof(int), typeof(bool), typeof(float)};
			
			foreach(Type t in allowedTypes)
			{
				if(typeof(T) == t)
					return true;
			}
			
			return false;
		}

        /// <summary>
        /// Sets ownership without the change event that OwnsFullVersion raises. Like that property,
        /// it writes nothing to the save file.
        /// </summary>
        public void SetOwnershipNotify(bool ownsGame)
        {
            ownsGames = ownsGame;
        }
    }
}
