/*
 * Checks the settings kept by SaveDataManager and the settings texts. It covers volume and quality
 * bounds, custom flags, upgrading an older settings file, video API choices, the option-text
 * mappings and the loading text resource. Tests write settings.json before the first getInstance,
 * so the manager reads that file. One test clears the private static instance by reflection to
 * force a fresh read from disk.
 */
using System;
using System.IO;
using SelbeRio.Data;
using SelbeRio.Interface;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.UI;
using SelbeRio.Interface.Video;
using TMPro;
using UnityEngine;
using Xunit;

public class SettingsRules : InProcess
{
    /// <summary>
    /// This is the file the manager reads and writes. WriteSettings creates its folder first so the
    /// write cannot fail on a missing directory.
    /// </summary>
    private string SettingsFile => Path.Combine(Data, "Program", "settings.json");

    private void WriteSettings(string json)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
        File.WriteAllText(SettingsFile, json);
    }

    [Fact]
    public void Volumes_and_quality_keep_to_their_bounds()
    {
        var settings = SaveDataManager.getInstance();
        // 0 and 1 are accepted as volume ends, and values just outside them throw and leave the
        // old value in place. Quality accepts 5 but throws on 6 and -1, and it is saved to the
        // file as a string.
        settings.sfxVolume = 0;
        settings.voiceVolume = 1;
        Assert.Throws<Exception>(() => settings.sfxVolume = -0.01f);
        Assert.Throws<Exception>(() => settings.backgroundVolume = 1.01f);
        Assert.Throws<Exception>(() => settings.MovieVolume = 2);
        Assert.Equal(0f, settings.sfxVolume);
        settings.QualityLevel = 5;
        Assert.Throws<Exception>(() => settings.QualityLevel = 6);
        Assert.Throws<Exception>(() => settings.QualityLevel = -1);
        Assert.Equal(5, settings.QualityLevel);
        Assert.Contains("\"QUALITY\": \"5\"", File.ReadAllText(SettingsFile));
    }

    [Fact]
    public void Custom_flags_keep_clear_of_setting_names_numbers_and_other_types()
    {
        var settings = SaveDataManager.getInstance();
        // A custom name may not match a setting name or be a number, and long values are refused.
        Assert.Throws<Exception>(() => settings.SetCustom("QUALITY", 1));
        Assert.Throws<Exception>(() => settings.SetCustom("5", 1));
        Assert.Throws<Exception>(() => settings.SetCustom("big", 5L));
        settings.SetCustom("chapter", 3);
        settings.SetCustom("name", "Ana");

        // Clearing the static instance makes the next getInstance read the file again. This proves
        // that the int and string values were saved.
        typeof(SaveDataManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        settings = SaveDataManager.getInstance();
        Assert.True(settings.GetCustom("chapter", out int chapter));
        Assert.Equal(3, chapter);
        Assert.True(settings.GetCustom("name", out string name));
        Assert.Equal("Ana", name);
        // A missing name returns false with the type's default value. Reading a stored name as the
        // wrong type throws.
        Assert.False(settings.GetCustom("missing", out bool missing));
        Assert.False(missing);
        Assert.Throws<Exception>(() => settings.GetCustom("chapter", out double _));
    }

    [Fact]
    public void An_older_settings_file_is_upgraded_and_keeps_its_values()
    {
        // The version 5 file gains the later fields with their defaults and keeps its own values,
        // such as volume 0.25 and width 800 from "800x600". It is rewritten at version 11, and the
        // upgrade is logged.
        WriteSettings("{\"VERSION\": 5, \"USED_KEY\": true, \"SFX_VOLUME\": 0.25, \"RESOLUTION\": \"800x600\", \"MOBILE_VIDEO_PLAYBACK_MODE\": 1}");
        var settings = SaveDataManager.getInstance();
        Assert.True(settings.UsedKeyToActivate);
        Assert.True(settings.promptForUpdate);
        Assert.Equal(1, settings.MobileVideoLoadMode);
        Assert.Equal(0.25f, settings.sfxVolume);
        Assert.Equal(800, settings.resolution.width);
        Assert.Equal(AndroidVideoAPI.EXO_PLAYER, settings.AndroidVideoAPI);
        Assert.Equal(WindowsVideoAPI.FORCE_MF_HW, settings.WindowsVideoAPI);
        Assert.Contains("\"VERSION\": \"11\"", File.ReadAllText(SettingsFile));
        Assert.Contains("Performed SaveFileUpdate", Output.ToString());
    }

    [Fact]
    public void An_unknown_Windows_video_name_fails_and_an_unchanged_Android_choice_is_not_written()
    {
        // An unknown Windows API name throws when it is read, not when the file loads. Setting
        // Android to the value already stored raises no SettingsChanged, and only a real change
        // counts.
        WriteSettings("{\"VERSION\": 11, \"WINDOWS_VIDEO_API\": \"OPENGL\", \"ANDROID_VIDEO_API\": 1}");
        var settings = SaveDataManager.getInstance();
        Assert.Throws<ArgumentException>(() => settings.WindowsVideoAPI);
        int changes = 0;
        settings.SettingsChanged += type => changes++;
        settings.AndroidVideoAPI = AndroidVideoAPI.MEDIA_PLAYER;
        Assert.Equal(0, changes);
        settings.AndroidVideoAPI = AndroidVideoAPI.EXO_PLAYER;
        Assert.Equal(1, changes);
    }

    [Fact]
    public void Settings_texts_map_both_ways_and_reject_what_they_do_not_know()
    {
        // Every Windows API value must round-trip through its option text. Unknown texts or values
        // throw ArgumentOutOfRangeException.
        foreach (WindowsVideoAPI api in Enum.GetValues(typeof(WindowsVideoAPI)))
            Assert.Equal(api, SettingsCanvas.MapWindowsVideoAPIOptionToEnum(SettingsCanvas.MapWindowsVideoAPIEnumToOption(api)));
        Assert.Throws<ArgumentOutOfRangeException>(() => SettingsCanvas.MapWindowsVideoAPIOptionToEnum("Vulkan"));
        Assert.Throws<ArgumentOutOfRangeException>(() => SettingsCanvas.MapWindowsVideoAPIEnumToOption((WindowsVideoAPI)7));
        Assert.Equal("Din fișierele dispozitivului", SettingsCanvas.MapPlayBackModeToString(MobileVideoPlaybackMode.FROM_FILE_SYSTEM));
        Assert.Throws<ArgumentOutOfRangeException>(() => SettingsCanvas.MapPlayBackModeToString((MobileVideoPlaybackMode)2));
        // A text key the language does not know is returned unchanged.
        Assert.Equal("UNKNOWN_TEXT", LanguageProvider.currentLanguage.getText("UNKNOWN_TEXT"));
    }

    [Fact]
    public void The_loading_text_comes_from_its_resource_and_an_unknown_alignment_falls_back_to_center()
    {
        // The resource is written into the test output folder and deleted in finally, so later
        // tests do not pick it up.
        var resource = Path.Combine(AppContext.BaseDirectory, "Resources", "loadingScreenTextConfig.json");
        try
        {
            File.WriteAllText(resource, "{\"Text\": \"Se încarcă\", \"FontSize\": 9, \"TextAlignment\": \"TopLeft\"}");
            var config = LoadingScreenTextConfig.GetConfig();
            Assert.Equal("Se încarcă", config.Text);
            Assert.Equal(9, config.FontSize);
            Assert.Equal(TextAlignmentOptions.TopLeft, config.GetAlignment());

            // An unknown alignment name falls back to Center, and the TextAlignment property
            // itself then reads back as "Center".
            File.WriteAllText(resource, "{\"Text\": \"Se încarcă\", \"TextAlignment\": \"Diagonal\"}");
            config = LoadingScreenTextConfig.GetConfig();
            Assert.Equal(TextAlignmentOptions.Center, config.GetAlignment());
            Assert.Equal("Center", config.TextAlignment);
        }
        finally
        {
            File.Delete(resource);
        }
    }
}
