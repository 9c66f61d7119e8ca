/*
 * Drives the program in process through the InProcess host and checks what it does. Each test
 * starts a scene and moves it along with frames, the pointer or typed commands. It then checks the
 * active scene, which objects exist, and the logged output. The tests cover the licence check and
 * its loading screen, key entry, trial and minigame endings, failing movies, the message box,
 * mouse event capture, the V3 code backend and the version label. Static values such as
 * ActionList.trialEnd and the chapter indices are set before Start, so the first scene already
 * sees them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelbeRio.Common;
using SelbeRio.Data;
using SelbeRio.Events;
using SelbeRio.Interface;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.DRM.Code;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.UI;
using SelbeRio.Interface.Video;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgramRules : InProcess
{
    [Fact]
    public void A_saved_activation_is_refused_from_a_background_thread_and_the_loading_text_stays_until_the_menu()
    {
        // A stored activation file in the data folder gives the DRM scene a saved key to check.
        // The assertions below expect that check to end unconfirmed and the menu to open without
        // ownership.
        Directory.CreateDirectory(Path.Combine(Data, "Program"));
        File.WriteAllText(Path.Combine(Data, "Program", "activation.json"), "{\"key\":\"ABCDE-12345\",\"packageName\":\"ro.example.program\",\"fingerprint\":\"f\"}");
        Start("DRM");
        // The loading text is already in the output right after Start, before any frame has run.
        Assert.Contains("\"Text\":\"Vă rugăm să așteptați!\\nSe verifică fișierele...\"", Output.ToString());

        // RunUntil keeps running frames until the Interface scene is active. By then the loading
        // screen must be gone.
        RunUntil(() => SceneManager.GetActiveScene().name == "Interface");
        Assert.Equal("Interface", SceneManager.GetActiveScene().name);
        Assert.Null(Host.Find("LoadingScreen"));
        Assert.Contains("[DRM] Activation not confirmed: Licence server stand-in", Output.ToString());
        // CodeDRMBackendV4 must be the backend that was used. Because activation was not
        // confirmed, ownsGame stays false and the buy button is shown.
        Assert.True(DRM.UsedBackend("CodeDRMBackendV4"));
        Assert.False(MainInterface.ownsGame);
        Assert.NotNull(Host.Find("buyButton"));
    }

    [Fact]
    public void The_loading_screen_fades_its_text_in_until_cleaned_up_and_goes_with_the_next_scene()
    {
        Start("Interface");
        // ShowLoadingScreenTillNextScene returns the screen, so the test can stop its tweens
        // later.
        var screen = SelbeRio.Interface.Navigation.Navigator.getInstance().ShowLoadingScreenTillNextScene();
        var text = Host.Find("LoadingScreen").GetComponent<TextMeshPro>();
        Assert.Equal("Vă rugăm să așteptați!\nSe verifică fișierele...", text.text);
        Host.Frame();
        Host.Frame();
        // After two frames the fade is part way, so alpha lies strictly inside 0.01 to 0.99. After
        // CleanupTweens, one more frame must leave alpha unchanged, which shows the tween has
        // stopped.
        float alpha = text.color.a;
        Assert.InRange(alpha, 0.01f, 0.99f);
        screen.CleanupTweens();
        Host.Frame();
        Assert.Equal(alpha, text.color.a);

        // Loading a scene removes the screen, even when it is the same scene again.
        SceneManager.LoadScene("Interface");
        Host.Frame();
        Assert.Null(Host.Find("LoadingScreen"));
    }

    [Fact]
    public void A_key_being_checked_locks_the_field_and_the_button_until_the_answer()
    {
        Start("Interface");
        Commands.Run("click buyButton");
        Commands.Run("click showActivate");
        Commands.Run("type codeField ABCDE-12345");
        // The pointer is pressed over the activate button and released one frame later, which
        // submits the typed key.
        Host.Pointer = Host.Find("activate").transform.position;
        Host.PointerHeld = true;
        Host.Frame();
        Host.PointerHeld = false;
        Host.Frame();
        // While the answer is pending, both the field and the button are locked and the error text
        // shows the checking message.
        var field = Host.Find("codeField").GetComponent<TMP_InputField>();
        Assert.False(field.interactable);
        Assert.False(Host.Find("activate").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.StartsWith("Se verifică cheia de licență.", Host.Find("activateErrorText").GetComponent<TMP_Text>().text);

        // Once an answer arrives, the field is interactable again.
        RunUntil(() => field.interactable);
        Assert.True(field.interactable);
    }

    [Fact]
    public void An_ownership_change_reloads_the_licence_check_once()
    {
        Start("Interface");
        // Setting ownership to true hides the buy button within half a second, and the Interface
        // scene stays active.
        SaveDataManager.getInstance().OwnsFullVersion = true;
        Host.Run(0.5f);
        Assert.Equal("Interface", SceneManager.GetActiveScene().name);
        Assert.Null(Host.Find("buyButton"));

        // Over the whole test the output must hold exactly one "Loading: DRM" line. The two
        // back-to-back changes therefore cause at most one reload between them.
        SaveDataManager.getInstance().OwnsFullVersion = false;
        SaveDataManager.getInstance().OwnsFullVersion = true;
        Host.Run(0.5f);
        Assert.Single(Output.ToString().Split('\n'), line => line == "Loading: DRM");
    }

    [Fact]
    public void A_trial_end_shows_the_buy_box_once()
    {
        // trialEnd is set before Start, so the first Interface load opens the question panel.
        // Reloading the scene must not show the buy box again.
        ActionList.trialEnd = true;
        Start("Interface");
        Assert.NotNull(Host.Find("questionPanel"));

        SceneManager.LoadScene("Interface");
        Host.Run(0.3f);
        Assert.Null(Host.Find("buyBox"));
    }

    [Fact]
    public void A_minigame_ends_once_plays_its_ending_and_the_trial_ends_after_chapter_0()
    {
        // Both minigame scenes are replaced by a bare object that carries MainGameScript, so
        // loading either one yields just the component under test.
        Host.Scenes["cap1game1"] = Host.Scenes["cap1game2"] = () => new GameObject("game").AddComponent<MainGameScript>();
        // The test starts from chapter 0 at index 0 with the trial still running.
        ActionList.currentChapterIndex = 0;
        ActionList.currentChapter.currentIndex = 0;
        ActionList.trialEnd = false;
        Start("cap1game1");
        SelbeRio.Interface.Navigation.Navigator.getInstance();

        var game = UnityEngine.Object.FindFirstObjectByType<MainGameScript>();
        // Only the first die call counts. The second one logs a warning, and the state=1 ending
        // plays c1o1g and moves the chapter index to 1.
        game.die(1);
        game.die(0);
        Host.Frame();
        Assert.Contains("Analytics: gameOver game=cap1game1, state=1", Output.ToString());
        Assert.Contains("Warning: Cannot call die more than 1 time!!!", Output.ToString());
        Assert.Contains("Video: playing c1o1g", Output.ToString());
        Assert.Equal(1, ActionList.currentChapter.currentIndex);
        Assert.False(ActionList.trialEnd);

        SceneManager.LoadScene("cap1game2");
        Host.Frame();
        // die(0) in the second game plays c1o2b, moves the index back to 0 and ends the trial.
        UnityEngine.Object.FindFirstObjectByType<MainGameScript>().die(0);
        Host.Frame();
        Assert.Contains("Video: playing c1o2b", Output.ToString());
        Assert.Equal(0, ActionList.currentChapter.currentIndex);
        Assert.True(ActionList.trialEnd);
        // trialEnd is static, so it is cleared here for the tests that follow.
        ActionList.trialEnd = false;
    }

    [Fact]
    public void Movies_that_fail_twice_in_a_row_move_on_and_skip_the_intro_until_one_plays()
    {
        // cap1game1 loads as an empty scene, which gives the movies a target to move on to.
        Host.Scenes["cap1game1"] = () => { };
        Start("Interface");
        void Play(string movie)
        {
            // Each Play registers a movie config that points at cap1game1 and dispatches a movie
            // navigation start. It then runs 0.2 seconds so the player can react.
            MovieConfig.Create(movie, "cap1game1", "", true, true, false, false, false, MovieConfig.MovieType.BUILD_IN_RESOURCES, false);
            NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(
                NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, ""));
            Host.Run(0.2f);
        }

        // A missing file still moves on to cap1game1. One failure leaves VideoPlayerRepeatedFail
        // false, and the second failure in a row sets it.
        Play("lipsa.mp4");
        Assert.Equal("cap1game1", SceneManager.GetActiveScene().name);
        Assert.False(FullscreenPlayer.VideoPlayerRepeatedFail);
        Play("lipsa.mp4");
        Assert.True(FullscreenPlayer.VideoPlayerRepeatedFail);
        // With repeated failures flagged, the intro is skipped even though playedIntro is false.
        SaveDataManager.getInstance().playedIntro = false;
        SceneManager.LoadScene("Interface");
        Host.Run(0.2f);
        Assert.DoesNotContain("Video: playing intro", Output.ToString());

        // A movie that plays clears the flag again.
        Play("c1o1g.mp4");
        Assert.False(FullscreenPlayer.VideoPlayerRepeatedFail);
    }

    [Fact]
    public void The_message_box_answers_once_each_way_and_its_countdown_answers_no_at_0()
    {
        Start("Interface");
        var box = UnityEngine.Object.FindFirstObjectByType<MainInterface>().messageBox;
        var answers = new List<MessageBox.MessageBoxButton>();

        // Each handler is added after Activate, and every box must answer once. answers therefore
        // collects YES, OK and NO in that order.
        box.Activate(MessageBox.MessageBoxType.YES_NO, "Da sau nu?");
        box.MessageBoxButtonPressed += answers.Add;
        // While the box is open, mouse capture is off and only the buttons of its type exist.
        // Answering removes the box and turns capture back on.
        Assert.False(MouseEventProccessor.Instance.captureEvents);
        Assert.Null(Host.Find("messageOk"));
        Commands.Run("click messageYes");
        Assert.Null(Host.Find("messageBox"));
        Assert.True(MouseEventProccessor.Instance.captureEvents);

        box.Activate(MessageBox.MessageBoxType.OK, "Bine");
        box.MessageBoxButtonPressed += answers.Add;
        Assert.Null(Host.Find("messageYes"));
        Commands.Run("click messageOk");

        // %T% is replaced by the seconds left: 2 at the start and 1 after 1.1 seconds. After 2.3
        // seconds in total the countdown has reached 0, so the box answers NO and closes.
        box.Activate(MessageBox.MessageBoxType.YES_NO_TIMEOUT, "Încă %T% secunde", 2);
        box.MessageBoxButtonPressed += answers.Add;
        Assert.Equal("Încă 2 secunde", box.textField.text);
        Host.Run(1.1f);
        Assert.Equal("Încă 1 secunde", box.textField.text);
        Host.Run(1.2f);
        Assert.Equal(new[] { MessageBox.MessageBoxButton.YES, MessageBox.MessageBoxButton.OK, MessageBox.MessageBoxButton.NO }, answers);
        Assert.Null(Host.Find("messageBox"));

        // This handler opens a new OK box while answering. Closing the first box must not hide the
        // new one or turn capture back on.
        box.Activate(MessageBox.MessageBoxType.YES_NO, "Da sau nu?");
        box.MessageBoxButtonPressed += pressed => box.Activate(MessageBox.MessageBoxType.OK, "Sigur?");
        Commands.Run("click messageYes");
        Assert.NotNull(Host.Find("messageOk"));
        Assert.Equal("Sigur?", box.textField.text);
        Assert.False(MouseEventProccessor.Instance.captureEvents);
    }

    [Fact]
    public void Mouse_events_follow_the_pointer_only_while_captured()
    {
        Start("Interface");
        var events = new List<string>();
        foreach (var name in new[] { "cuprinsButton", "settingsButton" })
            Host.Find(name).GetComponent<MouseEventSystem>().MouseEvent += (target, type) => events.Add(target.name + " " + type);
        var processor = MouseEventProccessor.Instance;
        Vector2 cuprins = Host.Find("cuprinsButton").transform.position, settings = Host.Find("settingsButton").transform.position;

        // With move capture off, moving the pointer onto cuprinsButton raises nothing at that
        // point.
        processor.captureMouseMouveEvents = false;
        Host.Pointer = cuprins;
        Host.Frame();
        processor.captureMouseMouveEvents = true;
        Host.Pointer = settings;
        Host.PointerHeld = true;
        Host.Frame();
        Host.Pointer = cuprins;
        Host.PointerHeld = false;
        Host.Frame();
        // The first event is cuprinsButton EXIT, raised once capture is back on and the pointer
        // moves off it. The UP goes to settingsButton, where the press began, even though the
        // pointer was released over cuprinsButton.
        Assert.Equal(new[] { "cuprinsButton EXIT", "settingsButton ENTER", "settingsButton PRESSED", "settingsButton EXIT", "cuprinsButton ENTER", "settingsButton UP" }, events);

        // With captureEvents off, a full press and release adds no events and opens no cuprins
        // canvas.
        processor.captureEvents = false;
        Host.PointerHeld = true;
        Host.Frame();
        Host.PointerHeld = false;
        Host.Frame();
        Assert.Equal(6, events.Count);
        Assert.Null(Host.Find("cuprinsCanvas"));
    }

    [Fact]
    public void The_outdated_V3_backend_reports_support_only_after_the_ID_and_the_query_and_is_not_purchased()
    {
        // The V3 backend raises nothing for QuerySupport before Initialize. After Initialize, it
        // reports support and then reports the purchase as false.
        var backend = new CodeDRMBackend();
        var answers = new List<string>();
        backend.SuportStatusUpdated += (response, target) => answers.Add("support " + response);
        backend.PurchaseStatusUpdated += (response, target) => answers.Add("purchased " + response);

        backend.QuerySupport();
        Assert.Empty(answers);
        backend.Initialize();
        backend.QueryPurchaseStatus();
        Assert.Equal(new[] { "support True", "purchased False" }, answers);
    }

    [Fact]
    public void The_version_label_sits_in_the_configured_corner_and_an_unknown_one_falls_back_to_top_right()
    {
        var config = ProductConfig.getInstance();
        Start("Interface");
        var label = Host.Find("VersionText").GetComponent<TextMeshProUGUI>();
        Assert.Equal(TextAlignmentOptions.BottomRight, label.alignment);

        // Casting 9 to the enum gives an alignment the code does not know. ShowAppVersion then
        // builds a new root whose single label falls back to TopRight, anchored at the right edge
        // with its pivot at the top.
        config.versionDisplayAlignment = (VersionDisplayAlignment)9;
        VersionDisplayUtility.ShowAppVersion();
        // The setting is put back right away, so later tests see BottomRight again.
        config.versionDisplayAlignment = VersionDisplayAlignment.BottomRight;
        label = Host.Children(Host.Roots.Last()).Single().GetComponent<TextMeshProUGUI>();
        Assert.Equal(TextAlignmentOptions.TopRight, label.alignment);
        Assert.Equal(1f, ((RectTransform)label.transform).anchorMin.x);
        Assert.Equal(1f, ((RectTransform)label.transform).pivot.y);
    }
}
