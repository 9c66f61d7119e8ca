/*
 * Drives the menu through an Example helper with commands such as click, type, slide, hover, hold
 * and wait, then checks the printed output and the files the runs leave behind. Example.Shows cuts
 * an output into the snapshots printed by its show commands, in order, so shows[n] is the n-th
 * show of that Run. xUnit makes a new MenuJobs, and so a new Example, for every test. The Run
 * calls within one test share that Example, so a later Run sees what an earlier one saved.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The menu's jobs, through the example as a user drives it.</summary>
public class MenuJobs
{
    private readonly Example example = new Example();

    [Fact]
    public void Start_checks_the_licence_then_shows_the_menu_unowned_and_the_intro_only_once()
    {
        var first = example.Run("show");
        Assert.Contains("Video: playing intro", first);
        var menu = Example.Shows(first).Single();
        Assert.StartsWith("Interface", menu);
        Assert.Contains("\nbuyButton\n", menu);
        Assert.Contains("VersionText: \"v1.0.0\"", menu);

        // The second start shares the saved state of the first: it prints no video line at all,
        // yet the unowned menu with its buy button still shows.
        var second = example.Run("show");
        Assert.DoesNotContain("Video", second);
        Assert.Contains("\nbuyButton\n", second);
    }

    [Fact]
    public void Buy_box_checks_the_key_and_shows_the_licence_server_refusal()
    {
        // The snapshots by index: 0 with the buy box open and the settings click ignored, 1 for an
        // empty key, 2 for ABCDE-1234, 3 for ABCDE_12345, 4 after the refused activation and 5
        // after closing.
        var output = example.Run("click buyButton", "click settingsButton", "show", "click buyBoxBuy", "click showActivate",
            "click activate", "show", "type codeField ABCDE-1234", "click activate", "show",
            "type codeField ABCDE_12345", "click activate", "show",
            "type codeField abcde-12345xyz", "click activate", "wait 1", "show", "click buyBoxClose", "show");
        var shows = Example.Shows(output);

        Assert.Contains("questionPanel", shows[0]);
        Assert.DoesNotContain("settingsCanvas", shows[0]);
        Assert.Contains("OpenURL: https://publisher.example/soft.php?id=101", output);
        Assert.Contains("activateErrorText: \"Introduceți cheia de licență.\"", shows[1]);
        Assert.Contains("(cod 0:", shows[2]);
        Assert.Contains("(cod 1:", shows[3]);
        Assert.Contains("Licence server stand-in: key ABCDE-12345 was not activated", output);
        Assert.Contains("A apărut o eroare la validarea cheii de licență. Verificați conexiunea la internet și încercați din nou.\\n( ACTIVATION_REFUSED )", shows[4]);
        // Typing the 14 characters leaves abcde-12345 in the field, in the case it was typed,
        // while the server line above shows ABCDE-12345.
        Assert.Contains("codeField [abcde-12345]\n", shows[4]);
        Assert.Contains("activate\n", shows[4]);
        Assert.DoesNotContain("buyBox", shows[5]);
    }

    [Fact]
    public void Settings_apply_saves_for_the_next_start_and_close_does_not()
    {
        var output = example.Run("click settingsButton", "click qualityRight", "click qualityRight", "show", "click windowsVideoLeft",
            "slide sfxVolume 0.3", "slide voiceVolume 0.4", "click settingsApply", "show", "hover joaca");
        var shows = Example.Shows(output);
        Assert.Contains("qualityText: \"Ultra\"", shows[0]);
        Assert.Contains("qualityRight (locked)", shows[0]);
        Assert.DoesNotContain("settingsCanvas", shows[1]);
        Assert.Contains("Audio: playing joaca at volume 0.4", output);

        // A new start shows the applied values again, and the 0.9 set before Close never reaches
        // settings.json, which still holds 0.3.
        var next = Example.Shows(example.Run("click settingsButton", "show", "slide sfxVolume 0.9", "click settingsClose", "show"));
        Assert.Contains("qualityText: \"Ultra\"", next[0]);
        Assert.Contains("windowsVideoText: \"DirectShow (fără accelerare)\"", next[0]);
        Assert.Contains("sfxVolume = 0.3", next[0]);
        Assert.Contains("voiceVolume = 0.4", next[0]);
        Assert.DoesNotContain("settingsCanvas", next[1]);
        var saved = File.ReadAllText(example.Path("Program/settings.json"));
        Assert.Contains("\"SFX_VOLUME\": \"0.3\"", saved);
        Assert.Contains("\"BACKGROUND_VOLUME\": \"0.126\"", saved);
    }

    [Fact]
    public void Holding_settings_five_seconds_clears_the_video_retry_keys()
    {
        Directory.CreateDirectory(example.Data);
        File.WriteAllText(example.Path("PlayerPrefs.json"), "{\"LOGO_RETRY_COUNT\":\"3\",\"BLOCK_ANDROID_VIDEO_ERROR\":\"1700000000\"}");
        // Holding for two seconds leaves the keys in place, while holding for six removes both of
        // them.
        example.Run("hold settingsButton 2");
        Assert.Contains("LOGO_RETRY_COUNT", File.ReadAllText(example.Path("PlayerPrefs.json")));

        example.Run("hold settingsButton 6");
        var prefs = File.ReadAllText(example.Path("PlayerPrefs.json"));
        Assert.DoesNotContain("LOGO_RETRY_COUNT", prefs);
        Assert.DoesNotContain("BLOCK_ANDROID_VIDEO_ERROR", prefs);
    }

    [Fact]
    public void Contents_opens_blocks_the_menu_and_closes()
    {
        // Settings opens only in the last snapshot, after the contents canvas has closed; while
        // that canvas was open, the same click did nothing.
        var shows = Example.Shows(example.Run("click cuprinsButton", "click settingsButton", "show", "click cuprinsClose", "wait 0.3", "show", "click settingsButton", "show"));
        Assert.Contains("cuprinsClose", shows[0]);
        Assert.DoesNotContain("settingsCanvas", shows[0]);
        Assert.DoesNotContain("cuprinsCanvas", shows[1]);
        Assert.Contains("settingsCanvas", shows[2]);
    }
}
