/*
 * Checks more of the menu the same way: commands go to an Example, and the tests assert on the
 * printed lines and the show snapshots. Each test gets a fresh Example, and the Runs within one
 * test share its state.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The menu's other jobs, through the example as a user drives it.</summary>
public class MoreMenuJobs
{
    private readonly Example example = new Example();

    [Fact]
    public void A_newer_version_asks_yes_opens_the_download_page_and_no_stops_the_question()
    {
        // updates.json lists 1.2.0 for id 101, and the question is checked on the run after a
        // plain first start, following a one-second wait.
        example.Updates = example.Path("updates.json");
        Directory.CreateDirectory(example.Data);
        File.WriteAllText(example.Updates, "{\"101\": \"1.2.0\"}");
        example.Run();

        var yes = example.Run("wait 1", "show", "click messageYes", "show");
        var shows = Example.Shows(yes);
        Assert.Contains("messageText: \"Este disponibilă o versiune nouă (1.2.0).", shows[0]);
        Assert.DoesNotContain("closeButton", shows[0]);
        Assert.Contains("OpenURL: https://publisher.example/soft.php?id=101", yes);
        Assert.Contains("closeButton", shows[1]);
        Assert.DoesNotContain("messageBox", shows[1]);

        // Answering No on a third start means a fourth start shows no message box.
        example.Run("click messageNo");
        Assert.DoesNotContain("messageBox", example.Run("show"));
    }

    [Fact]
    public void Voice_over_plays_the_name_on_hover_and_stops_on_exit()
    {
        var output = example.Run("hover joaca", "hover", "hover despre", "hover");
        var audio = output.Split('\n').Where(line => line.StartsWith("Audio")).ToArray();
        Assert.Equal(new[] { "Audio: playing joaca at volume 1", "Audio: stopped joaca", "Audio: playing despre at volume 1", "Audio: stopped despre" }, audio);
    }

    [Fact]
    public void Play_Store_and_the_support_link_open_their_pages_and_a_click_beside_the_link_does_not()
    {
        // Only the click given 18 lands on the support link; the click given 3 adds no URL, so the
        // list holds just two entries.
        var output = example.Run("click playStoreButton", "click supportText 18", "click supportText 3");
        var urls = output.Split('\n').Where(line => line.StartsWith("OpenURL")).ToArray();
        Assert.Equal(new[] { "OpenURL: https://play.google.com/store/apps/developer?id=Example+Publisher", "OpenURL: https://publisher.example/index.php?page=support#1" }, urls);
    }

    [Fact]
    public void The_close_button_quits()
    {
        Assert.DoesNotContain("Scene:", example.Run("click closeButton", "show"));
    }
}
