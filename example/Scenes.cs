// The start, the host's part: lays out the scenes "DRM" and "Interface" as Unity would load them,
// with only the objects, references and positions that the scripts look up or are handed.
using System.Reflection;
using SelbeRio.Interface;
using SelbeRio.Interface.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Counts every object that Make creates, across both scenes and never reset, so each object
    /// gets its own x position.
    /// </summary>
    private static int placed;

    public static void Register()
    {
        // Each scene is a builder keyed by the name the scripts load. DRM holds only a camera and
        // the DRM component.
        Host.Scenes["DRM"] = () =>
        {
            Make("Main Camera").AddComponent<Camera>();
            Make("DRM").AddComponent<SelbeRio.Interface.DRM.DRM>();
        };
        Host.Scenes["Interface"] = Interface;
    }

    private static void Interface()
    {
        Make("Main Camera").AddComponent<Camera>();
        // MainInterface gets its objects through its public fields. The three buttons it names
        // carry a BoxCollider2D from Collider, so Physics2D.OverlapPoint can return them.
        var menu = Make("MainInterface").AddComponent<MainInterface>();
        menu.cuprinsButton = Collider("cuprinsButton");
        menu.settingsButton = Collider("settingsButton");
        menu.buyButton = Collider("buyButton");
        Collider("closeButton").AddComponent<InterfaceCloseButton>();
        Collider("playStoreButton").AddComponent<PlayStoreButton>();

        // Voice-over: "joaca" through the mouse events, "despre" a Button with EventTrigger entries.
        menu.interfaceSounds = new[] { new AudioClip { name = "joaca" }, new AudioClip { name = "despre" }, new AudioClip { name = "iesire" } };
        Collider("joaca").AddComponent<NameSayer>();
        var despre = Make("despre");
        despre.AddComponent<Button>();
        despre.AddComponent<NameSayer>();

        var support = Make("supportText");
        support.AddComponent<TextMeshProUGUI>().text = "Pentru ajutor, <link=\"SUPPORT_LINK_ID\">contactați-ne</link>.";
        support.AddComponent<TMPLinkHandler>();
        // These settings replace the place Make gave. With pivot 0, the text spans x 0 to 29 at y
        // 5, so PointAt's x offset counts from x 0.
        var rect = (RectTransform)support.transform;
        rect.position = new Vector3(0, 5, 0);
        rect.sizeDelta = new Vector2(29, 1);
        rect.pivot = new Vector2(0, 0.5f);

        // Each panel builder ends with SetActive(false), so the panels start hidden and the show
        // command skips them and all their children.
        menu.settingsCanvas = Settings();
        menu.messageBox = MessageBox();
        menu.cuprinsCanvas = Contents();
        menu.buyBox = BuyBox();
    }

    private static SettingsCanvas Settings()
    {
        var root = Make("settingsCanvas");
        var settings = root.AddComponent<SettingsCanvas>();
        settings.QualityTextOption = Options("quality", root);
        var video = Make("videoOptions", root);
        // The cast assumes that Make's transform is a RectTransform, as PointAt's cast does.
        settings.VideoOptionsHolder = (RectTransform)video.transform;
        settings.WindowsVideoAPISelector = Options("windowsVideo", video);
        settings.AndroidVideoAPISelector = Options("androidVideo", video);
        settings.MobileVideoLoadModeSelector = Options("mobileVideoMode", video);
        // The music slider sits one level deeper, under musicRow, unlike the SFX and voice
        // sliders.
        settings.MusicVolumeSlider = Make("musicVolume", Make("musicRow", root)).AddComponent<Slider>();
        settings.SFXVolumeSlider = Make("sfxVolume", root).AddComponent<Slider>();
        settings.VoiceVolumeSlider = Make("voiceVolume", root).AddComponent<Slider>();
        settings.ApplyButton = Button("settingsApply", root);
        settings.ResetProgressButton = Button("resetProgress", root);
        settings.CloseButton = Button("settingsClose", root);
        root.SetActive(false);
        return settings;
    }

    private static TextOptionsUI Options(string name, GameObject parent)
    {
        var options = Make(name, parent).AddComponent<TextOptionsUI>();
        // The field names must match TextOptionsUI's private fields exactly. Options starts as an
        // empty array.
        Set(options, "LeftButton", Button(name + "Left", options.gameObject));
        Set(options, "RightButton", Button(name + "Right", options.gameObject));
        Set(options, "TextElement", Make(name + "Text", options.gameObject).AddComponent<Text>());
        Set(options, "Options", new string[0]);
        return options;
    }

    private static MessageBox MessageBox()
    {
        var root = Make("messageBox");
        var box = root.AddComponent<MessageBox>();
        box.textField = Make("messageText", root).AddComponent<Text>();
        box.yesButton = Button("messageYes", root);
        box.noButton = Button("messageNo", root);
        box.okButton = Button("messageOk", root);
        root.SetActive(false);
        return box;
    }

    private static CuprinsCanvas Contents()
    {
        var root = Make("cuprinsCanvas");
        var contents = root.AddComponent<CuprinsCanvas>();
        contents.closeButton = Button("cuprinsClose", root);
        root.SetActive(false);
        return contents;
    }

    private static BuyBox BuyBox()
    {
        var root = Make("buyBox");
        var box = root.AddComponent<BuyBox>();
        // Buttons are children of their panel, so a panel set inactive also hides its buttons from
        // show.
        box.questionPanel = Make("questionPanel", root);
        box.buyButton = Button("buyBoxBuy", box.questionPanel);
        box.showActivateButton = Button("showActivate", box.questionPanel);
        box.codePanel = Make("codePanel", root);
        box.codeInputField = Make("codeField", box.codePanel).AddComponent<TMP_InputField>();
        box.activateButton = Button("activate", box.codePanel);
        box.activateErrorText = Make("activateErrorText", box.codePanel).AddComponent<TextMeshProUGUI>();
        box.errorPanel = Make("errorPanel", root);
        box.errPanelOkButton = Button("errorOk", box.errorPanel);
        box.closeButton = Button("buyBoxClose", root);
        root.SetActive(false);
        return box;
    }

    /// <summary>An object at its own place, so that the pointer finds it alone.</summary>
    private static GameObject Make(string name, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        // x is 10 times the new count: the first object sits at (10, 0, 0) and the second at (20,
        // 0, 0). With 1 by 1 boxes ten units apart, no two colliders overlap.
        made.transform.position = new Vector3(10 * ++placed, 0, 0);
        return made;
    }

    private static GameObject Collider(string name)
    {
        var made = Make(name);
        made.AddComponent<BoxCollider2D>();
        return made;
    }

    private static Button Button(string name, GameObject parent) => Make(name, parent).AddComponent<Button>();

    // As Unity fills a script's serialized private fields from the scene.
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
