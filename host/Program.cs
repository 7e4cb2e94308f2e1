// The host: does the part of the Unity engine that the game's scripts need. It builds the three scenes with the
// scripts on their objects and their fields set as the inspector would, runs the frames, and turns commands
// read from standard input into taps, key presses, button clicks and push messages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Set by Start and read when GameScene is built: when it holds a song name, BuildGameScene
    /// turns on the controller's test mode and adds that song to the scene.
    /// </summary>
    static string testSong;

    public static void Main(string[] args)
    {
        // Test mode needs both the word test and a song name, as in "test X", which calls
        // Start("X"); any other arguments start normally from the splash scene.
        Start(args.Length > 1 && args[0] == "test" ? args[1] : null);
        // Each line of standard input is one command; the loop ends at the end of input or once
        // Application.Quit has set Engine.quit.
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
    }

    // Loads the splash scene, or with a song GameScene at once in test mode.
    public static void Start(string song)
    {
        // testSong must be set before Engine.Load, because Load calls the scene builder at once
        // and BuildGameScene reads it.
        testSong = song;
        // Clearing quit lets Start be called again after the game has quit.
        Engine.quit = false;
        // Each scene name maps to its builder; a load of any other name throws
        // KeyNotFoundException in Engine.Load.
        Engine.scenes["Splash"] = BuildSplash;
        Engine.scenes["MainMenu"] = BuildMainMenu;
        Engine.scenes["GameScene"] = BuildGameScene;
        Engine.Load(song == null ? "Splash" : "GameScene");
    }

    public static void Run(string line)
    {
        // Empty words are dropped, so repeated spaces are harmless; a blank line leaves no first
        // word, so FirstOrDefault gives null and the help text is printed.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Seconds become frames at 60 per second, rounded: "wait 0.5" runs 30 steps of
                // 1/60 s and "wait 0.01" rounds up to 1. The loop stops early if the game quits,
                // and a malformed number throws FormatException.
                for (var frames = Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); frames > 0 && !Engine.quit; frames--) Engine.Step(1 / 60f);
                break;
            case "key":
                // The key lasts exactly one step, since Engine.Step clears the keys at its end, so
                // Input.GetKeyDown sees it only in that frame. A name that is not a KeyCode makes
                // Enum.Parse throw.
                Engine.keys.Add(Enum.Parse<KeyCode>(words[1]));
                Engine.Step(1 / 60f);
                break;
            case "down":
            case "up":
            case "tap":
                var target = Find(words[1]);
                // Pointer input only reaches an active target while an active root object named
                // EventSystem exists, which among these builders only GameScene makes; otherwise
                // nothing is sent.
                if (Find("EventSystem")?.activeInHierarchy != true || target?.activeInHierarchy != true)
                {
                    Console.WriteLine("no input to " + words[1]);
                    break;
                }
                // tap sends down and then up, down sends only the first and up only the second; no
                // frame is stepped in between, so no Update runs between the two.
                if (words[0] != "up") Send<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData()));
                if (words[0] != "down") Send<IPointerUpHandler>(target, h => h.OnPointerUp(new PointerEventData()));
                break;
            case "click":
                // Any words after the method name are passed to it as ints, as in "click
                // Menu/ModePanel/Arcade ModeButtonPressed 1"; a word that is not a number throws
                // FormatException.
                Click(words[1], words[2], words.Skip(3).Select(a => (object)int.Parse(a)).ToArray());
                break;
            case "message":
                // Raises MessageReceived with the given sender, as a push from the server would.
                FirebaseMessaging.Deliver(words[1]);
                break;
            case "show":
                // Starts from the scene roots with an empty path prefix.
                Show(null, "");
                break;
            default:
                Console.WriteLine("commands: wait S, down|up|tap PATH, click PATH METHOD [N], key KEY, message FROM, show");
                break;
        }
    }

    // A pointer event goes to the first object, from the target up, with a handler for it.
    static void Send<T>(GameObject target, Action<T> handle) where T : class
    {
        // The search bubbles up through the parents; if no object on the way has the handler, the
        // event is dropped without a message.
        for (var t = target.transform; t != null; t = t.parent)
            if (t.GetComponent<T>() is T handler)
            {
                handle(handler);
                return;
            }
    }

    // Does what a button's onClick does: calls the method on the button or on the first parent that has it.
    static void Click(string path, string method, object[] args)
    {
        var button = Find(path);
        // A missing or inactive button gives the loop nothing to walk, so it falls through to the
        // error line. On each object the components are tried in order, and the first with a
        // public method of that name wins, so a parent is reached only when the button's own
        // object has none.
        for (var t = button?.activeInHierarchy == true ? button.transform : null; t != null; t = t.parent)
            foreach (var b in t.gameObject.GetComponents<MonoBehaviour>())
                if (b.GetType().GetMethod(method) is { } m)
                {
                    m.Invoke(b, args);
                    return;
                }
        Console.WriteLine("no button " + path + " for " + method);
    }

    /// <summary>
    /// null stands for the scene roots, which include inactive objects; Run and Click check
    /// activeInHierarchy themselves.
    /// </summary>
    static IEnumerable<GameObject> Children(GameObject parent) =>
        parent == null ? Engine.roots.ToList() : Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject);

    // A path's part is the object's name, with [k] for the k-th later sibling of the same name.
    static string Part(GameObject parent, GameObject g)
    {
        // k counts the earlier siblings with the same name: with the children Score, Title, Score,
        // the first is Score and the second is Score[1].
        var k = Children(parent).TakeWhile(c => c != g).Count(c => c.name == g.name);
        return k > 0 ? g.name + "[" + k + "]" : g.name;
    }

    public static GameObject Find(string path)
    {
        // Walks the path one part per level from the roots, as in "Canvas/UI/GameOver/Score", and
        // returns null as soon as a part matches no child; each candidate's part is worked out
        // against its own parent, which is g, or null at the roots.
        GameObject g = null;
        foreach (var part in path.Split('/'))
            if ((g = Children(g).FirstOrDefault(c => Part(c.transform.parent?.gameObject, c) == part)) == null) return null;
        return g;
    }

    static void Show(GameObject parent, string prefix)
    {
        // Only objects active in themselves are listed, and an inactive one hides its whole
        // subtree, so the templates under the inactive Prefabs root are left out while it stays
        // inactive.
        foreach (var g in Children(parent).Where(c => c.activeSelf))
        {
            var path = prefix + Part(parent, g);
            // y is the local position with at most one decimal, so 12.34 prints as 12.3.
            var line = path + " y=" + g.transform.localPosition.y.ToString("0.#", CultureInfo.InvariantCulture);
            if (g.GetComponent<Text>() is { } text) line += " \"" + text.text + "\"";
            // Colour channels print as they are and alpha with two decimals; off marks a disabled
            // image, fill appears only below 1, and the sprite name only when one is set.
            if (g.GetComponent<Image>() is { } image)
                line += FormattableString.Invariant($" image={image.color.r},{image.color.g},{image.color.b},{image.color.a:0.##}{(image.enabled ? "" : " off")}{(image.fillAmount < 1 ? $" fill={image.fillAmount:0.##}" : "")}") + (image.sprite == null ? "" : " sprite=" + image.sprite.name);
            // Adds the name of the last animation played on the object, if any.
            if (g.GetComponent<Animation>()?.lastPlayed is { } clip) line += " played=" + clip;
            Console.WriteLine(line);
            Show(g, path + "/");
        }
    }

    /// <summary>
    /// The constructor puts the object among the roots; giving it a parent moves it from there into
    /// that parent's children. An inactive object works as a template, because Engine.Step runs
    /// only the behaviours that are active in the hierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Makes an active child and returns its new component, which the builders use to fill the
    /// scripts' fields.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static void BuildSplash()
    {
        var splash = Make("Splash", null);
        splash.AddComponent<SplashScreen>().logo = Add<Image>("Logo", splash);
    }

    static void BuildMainMenu()
    {
        // An inactive root: the song button under it is a template that gets no Awake, Start or
        // Update while it stays there.
        var prefabs = Make("Prefabs", null, false);
        var menu = Make("Menu", null);
        var controller = menu.AddComponent<MainMenuController>();
        menu.AddComponent<BannerAds>();
        controller.button = Make("SongButton", prefabs);
        controller.button.AddComponent<SongButton>().titleText = Label("Title", controller.button, "");
        controller.selectSong = Make("SongPanel", menu);
        controller.scrollView = Make("Songs", controller.selectSong);
        controller.totalScoreText = Label("TotalScore", controller.selectSong, "");
        // The mode panel starts hidden, so its buttons take no clicks until something activates
        // it.
        controller.selectMode = Make("ModePanel", menu, false);
        // Each calls ModeButtonPressed with its mode: 0, 1 and 2.
        foreach (var mode in new[] { "Classic", "Arcade", "Bombs" }) Make(mode, controller.selectMode);
        Add<InitializeAdmob>("Admob", null);
        Add<FirebaseNotifications>("Firebase", null);
        var popup = Make("GDPR", null);
        popup.AddComponent<GDPRPopUp>();
        Make("Agree", popup);
        var background = Make("Background", null);
        // Three shapes, Shape0 to Shape2, each with an Image, go to BackgroundAnimations as its
        // horizontal RectTransforms; the cast holds because every GameObject is given a
        // RectTransform.
        background.AddComponent<BackgroundAnimations>().horizontal = Enumerable.Range(0, 3).Select(i => (RectTransform)Add<Image>("Shape" + i, background).transform).ToArray();
        var random = Make("RandomImage", background);
        random.AddComponent<Image>();
        // The collection holds three sprites named Background0 to Background2, so show prints the
        // chosen one's name.
        random.AddComponent<ImgRandomChanger>().collection = Enumerable.Range(0, 3).Select(i => new Sprite { name = "Background" + i }).ToArray();
    }

    static void BuildGameScene()
    {
        var prefabs = Make("Prefabs", null, false);
        var input = Make("EventSystem", null);
        var canvas = Make("Canvas", null);
        // With the canvas at scale 0.01, Transform.Translate divides a step by that scale, so
        // moving an object under the canvas by 1 world unit changes its local position by 100.
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        var controller = Add<PianoTilesController>("Game", canvas);
        var ui = Make("UI", canvas);
        var uiController = controller.uiController = ui.AddComponent<UIController>();
        ui.AddComponent<BannerAds>();
        // Both controllers share the one EventSystem object.
        controller.input = uiController.input = input;
        controller.interAds = Add<InterstitialAds>("Ads", null);

        var sparkle = Make("Sparkle", prefabs);
        sparkle.AddComponent<Animation>();
        var tile = Make("Tile", prefabs);
        tile.AddComponent<Image>().color = new Color(0, 0, 0, 1);
        tile.AddComponent<Animation>();
        var pianoTile = tile.AddComponent<PianoTile>();
        pianoTile.imgInsideTile = Add<Image>("Inside", tile);
        pianoTile.bombImg = Add<Image>("Bomb", tile);
        pianoTile.bombImg.enabled = false;
        // One sparkle template is shared by the tile prefab and the multi tile prefab.
        pianoTile.sparkle = sparkle;
        controller.tile = tile;
        controller.row = Make("Row", prefabs);
        controller.row.AddComponent<TilesRow>();
        controller.row.AddComponent<HorizontalLayoutGroup>();
        ((RectTransform)controller.row.transform).sizeDelta = new Vector2(0, 150);
        // The Start label is kept under Prefabs as a template and passed as its GameObject.
        controller.startText = Label("StartText", prefabs, "Start").gameObject;
        var multiTile = controller.multiTile = Make("MultiTile", prefabs);
        multiTile.AddComponent<Image>().color = new Color(0, 0, 0, 1);
        multiTile.AddComponent<Animation>();
        var multi = multiTile.AddComponent<MultiPianoTile>();
        multi.effect = (RectTransform)Add<Animation>("Effect", multiTile).transform;
        multi.ring = Add<Image>("Ring", multiTile);
        multi.sparkle = sparkle;

        uiController.scoreText = Label("Score", ui, "0");
        uiController.scoreText.gameObject.AddComponent<Animation>();
        uiController.songTitle = Label("Title", ui, "");
        uiController.bestScore = Label("Best", ui, "Best: ");
        uiController.bottomPanel = (RectTransform)Make("BottomPanel", ui).transform;
        var gameOver = uiController.gameOverScreen = Make("GameOver", ui, false);
        uiController.gameOverScore = Label("Score", gameOver, "");
        uiController.gameOverBestScore = Label("Best", gameOver, "Best: ");
        // Each calls the UIController method of its name: OnReplayBtn, OnHomeBtn, OnShareBtn.
        foreach (var button in new[] { "Replay", "Home", "Share" }) Make(button, gameOver);
        // The time bar starts hidden, and the Bar image inside it goes to the UIController.
        uiController.timeBar = Make("TimeBar", ui, false);
        uiController.bar = Add<Image>("Bar", uiController.timeBar);

        // Without a test song the scene is complete at this point.
        if (testSong == null) return;
        controller.testMode = true;
        // Resources.Load reads Resources/Songs/<name>.json into a holder outside the scene; the
        // copy made by Instantiate is a scene root, and it is tagged Song so that
        // FindGameObjectWithTag("Song") finds it.
        UnityEngine.Object.Instantiate((Song)Resources.Load("Songs/" + testSong, typeof(Song))).gameObject.tag = "Song";
    }
}
