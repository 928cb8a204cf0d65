/*
 * Builds one complete scene in code when constructed, wiring each script to its objects through
 * public fields, and its private serialized fields by reflection. It then turns typed commands
 * into simulated input and frames. The constructor first empties the static frame loop, so only
 * this host's objects exist afterwards. Scripts added here get OnEnable and Start only when the
 * first frame runs. Execute maps a click to the named object's position plus one frame, a key to
 * one held frame, and a wait to a count of frames; look prints the visible renderers as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does Unity's part for the scripts in src/: builds the scene's objects in code, sets the
/// scripts' fields as the inspector would, and runs typed commands against the frame loop.
/// Textures are blank placeholders that only carry a name.
/// </summary>
public class GameHost
{
    public readonly GameObject Camera, Light, Logo, Title, CardBackSelection, Rays, Board, EndScreen, AdScreenObject, VideoAd;
    public readonly GameScript Game;

    public GameHost(int screenWidth, int screenHeight)
    {
        // Must come before any Make: each GameObject adds itself to the static object list, which
        // Reset empties, so a Reset after this point would drop the scene from click, look and the
        // frame loop.
        FrameLoop.Reset();
        Screen.width = screenWidth;
        Screen.height = screenHeight;

        // The stub camera casts clicks from its own z along +z, and only boxes in front of that
        // origin count, so z -10 keeps every collider here (at z 0 or -1) reachable.
        Camera = Make("Main Camera", null, new Vector3(0, 0, -10), One);
        Camera.AddComponent<Camera>();
        Camera.AddComponent<ControllingCameraAspectScript>();
        Light = Make("Directional Light", null, Zero, One);

        Logo = Make("Logo", null, Zero, new Vector3(8, 4, 1), "logo", active: false);
        Title = Make("Title", null, Zero, new Vector3(8, 4, 1), "title", active: false);

        Rays = Make("Rays", null, new Vector3(0, 0, 6), new Vector3(12, 12, 1), "rays");
        // Rays has no collider, so clicks pass through it to whatever lies behind.
        Rays.AddComponent<global::Rays>().RotateSpeed = 20;

        CardBackSelection = Make("CardBackSelection", null, Zero, One, active: false);
        GameObject[] backs = new GameObject[3];
        string[] colours = { "red", "blue", "green" };
        for (int i = 0; i < 3; i++)
        {
            // x = 4*i - 4 gives -4, 0 and 4, and each box is 2 wide, so a click at one back's
            // centre lands only in that box.
            backs[i] = Make("CardBack" + (i + 1), CardBackSelection, new Vector3(4 * i - 4, 0, 0), new Vector3(2, 3, 0.1f), collider: true);
            // The textured child sits on its parent's position, so look prints it with the
            // parent's scale, (2, 3, 0.1); all three children share the name CardBack, so a click
            // by that name would take the first one.
            Make("CardBack", backs[i], backs[i].transform.position, One, "back_" + colours[i]);
        }
        CardSelect select = CardBackSelection.AddComponent<CardSelect>();
        select.CardBack1 = backs[0];
        select.CardBack2 = backs[1];
        select.CardBack3 = backs[2];
        select.PleaseSelect = Make("PleaseSelect", CardBackSelection, new Vector3(0, 3, 0), new Vector3(6, 1, 1), "please_select");
        select.BackDrop = Make("BackDrop", CardBackSelection, new Vector3(0, 0, 5), new Vector3(20, 12, 1), "backdrop");
        select.cameraTarget = CardBackSelection;
        select.scrollSpeed = 0.1f;
        select.raysObject = Rays;
        select.raysTexObjects = backs;
        // Built in the order of colours, as the backs are: index 0 is red in both arrays.
        select.raysTextures = colours.Select(c => Texture("rays_" + c)).ToArray();

        VideoAd = Make("UnityAds", null, Zero, One);
        UnityAds video = VideoAd.AddComponent<UnityAds>();
        // The names must match the script's private fields exactly, or GetField gives null and
        // SetValue throws, ending construction.
        SetPrivate(video, "androidGameId", "android-game-id");
        SetPrivate(video, "iosGameId", "ios-game-id");
        SetPrivate(video, "testMode", true);

        AdScreenObject = Make("AdScreen", null, Zero, One, active: false);
        AdScreen ads = AdScreenObject.AddComponent<AdScreen>();
        ads.adScreen = Make("Ads", AdScreenObject, new Vector3(0, 1, 1), new Vector3(10, 6, 1), "ad1");
        ads.marketButton = Make("MarketButton", ads.adScreen, new Vector3(0, -4, -1), new Vector3(3, 1, 0.1f), "button_off", collider: true);
        // Counter has no texture and so no renderer: look leaves it out but lists its five
        // children.
        ads.counter = Make("Counter", ads.adScreen, new Vector3(5, -4, -1), One);
        // For i from 1 to 5, x is 4.4, 4.8, 5.2, 5.6 and 6.0; look shows each at scale (10, 6, 1)
        // of Ads times (0.3, 0.3, 1), which is (3, 1.8, 1).
        GameObject[] counters = Enumerable.Range(1, 5)
            .Select(i => Make("Counter" + i, ads.counter, new Vector3(4 + 0.4f * i, -4, -1), new Vector3(0.3f, 0.3f, 1), "counter")).ToArray();
        (ads.counter1, ads.counter2, ads.counter3, ads.counter4, ads.counter5) = (counters[0], counters[1], counters[2], counters[3], counters[4]);
        (ads.ad1, ads.ad2, ads.ad3) = (Texture("ad1"), Texture("ad2"), Texture("ad3"));
        (ads.button_on, ads.button_off) = (Texture("button_on"), Texture("button_off"));
        (ads.Ad1Timer, ads.Ad2Timer, ads.Ad3Timer) = (2, 2, 6);
        ads.market = "Google";
        ads.CardBackSelection = CardBackSelection;
        ads.UnityAds = VideoAd;

        EndScreen = Make("YouDidIt", null, Zero, One, "you_did_it", active: false);
        YouDidIt end = EndScreen.AddComponent<YouDidIt>();
        end.pumpkinObject = Make("Pumpkin", EndScreen, new Vector3(0, -3, 0), new Vector3(2, 2, 2), "pumpkin");
        (end.PumpkinTimer, end.RotateSpeed) = (3, 90);
        end.AdScreen = AdScreenObject;
        end.directionalLight = Light;

        Board = Make("Board", null, Zero, One, active: false);
        Game = Board.AddComponent<GameScript>();
        (Game.gameType, Game.width, Game.height, Game.cardRotation) = ("Icon", 4, 3, 180);
        Vector3 cardScale = new Vector3(1.6f, 2.2f, 0.1f);
        Game.goCards = new GameObject[Game.width * Game.height];
        // Row-major, index row*width + col; x = 2*col - 3 gives -3, -1, 1, 3 and y = 2.5 - 2.5*row
        // gives 2.5, 0, -2.5. Names join the digits, so row 1, column 2 is Slot12. Slots get
        // neither a renderer nor a collider.
        for (int row = 0; row < Game.height; row++)
            for (int col = 0; col < Game.width; col++)
                Game.goCards[row * Game.width + col] = Make("Slot" + row + col, Board, new Vector3(2 * col - 3, 2.5f - 2.5f * row, 0), cardScale);
        // One top slot per column, on the same x values, at y 5.
        Game.goTopCards = Enumerable.Range(0, Game.width).Select(col => Make("Top" + col, Board, new Vector3(2 * col - 3, 5, 0), cardScale)).ToArray();
        // Prefabs stays inactive, so the template card under it is skipped by raycasts, look and
        // script calls. Instantiate copies the card's own active flag, which is true, and gives
        // the copy no parent, so copies are active.
        GameObject prefabs = Make("Prefabs", null, Zero, One, active: false);
        Game.cardPrefab = Make("Card", prefabs, Zero, cardScale, collider: true);
        // The empty texture names still add renderers, so every copy carries CardFace and CardBack
        // renderers that look shows as texture=none until a texture is set.
        Make("CardFace", Game.cardPrefab, Zero, One, "");
        Make("CardBack", Game.cardPrefab, Zero, One, "");
        Game.all_animals = new[] { "panda", "cow", "ice-cream", "fire", "owl", "frog" }.Select(Texture).ToList();
        Game.matchLimit = 7;
        (Game.time_to_flip, Game.time_to_fall) = (0.25f, 0.2f);
        Game.adScreen = AdScreenObject;
        Game.youdidit = EndScreen;
        Game.cameraTarget = Board;
        // Set here and not with the other selection fields because Board exists only from this
        // point.
        select.GameObj = Board;

        GameObject intro = Make("Intro", null, Zero, One);
        LogoTitleCardBack titles = intro.AddComponent<LogoTitleCardBack>();
        (titles.LogoTimer, titles.TitleTimer) = (2, 2);
        (titles.Logo, titles.Title, titles.CardBack) = (Logo, Title, CardBackSelection);
    }

    static Vector3 Zero => new Vector3(0, 0, 0);
    static Vector3 One => new Vector3(1, 1, 1);

    static Texture2D Texture(string name) => new Texture2D(1, 1) { name = name };

    /// <summary>A scene object; a texture name, even an empty one, gives it a renderer.</summary>
    static GameObject Make(string name, GameObject parent, Vector3 position, Vector3 scale, string texture = null, bool collider = false, bool active = true)
    {
        GameObject o = new GameObject(name);
        // Parent is set first, so the position set next is taken as a world position: the stub
        // stores it as an offset from the parent's.
        o.transform.parent = parent?.transform;
        o.transform.position = position;
        o.transform.localScale = scale;
        if (texture != null) o.AddComponent<MeshRenderer>().material.mainTexture = texture == "" ? null : Texture(texture);
        if (collider) o.AddComponent<BoxCollider>();
        // SetActive syncs the frame loop at once, but scripts are added only after Make returns,
        // so they are enabled by the first RunFrame.
        o.SetActive(active);
        return o;
    }

    /// <summary>A private [SerializeField] field, set by reflection as Unity's serializer does.</summary>
    static void SetPrivate(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>Runs one typed command; false once the program should end.</summary>
    public bool Execute(string line)
    {
        // Only the first space splits: "click CardBack1" gives click and CardBack1, and any later
        // spaces stay in the argument. Command words are matched case-sensitively.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click":
                GameObject target = Find(argument);
                if (target == null) Console.WriteLine("no active object named " + argument);
                else
                {
                    // The stub camera casts straight along +z from this x and y, so the nearest
                    // collider on that line is hit, which may be an object in front of the named
                    // one.
                    Input.mousePosition = target.transform.position;
                    // RunFrame clears the flag at its end, so one click lasts exactly one frame.
                    Input.mouseButtonDown = true;
                    FrameLoop.RunFrame();
                }
                break;
            case "key":
                // Parsing is case-sensitive and also accepts a number, such as 0 for Escape.
                if (!Enum.TryParse(argument, out KeyCode key)) Console.WriteLine("unknown key " + argument);
                else
                {
                    Input.keysHeld.Add(key);
                    FrameLoop.RunFrame();
                }
                break;
            case "wait":
                // Seconds become frames at 30 a second, rounded: wait 2 gives 60 frames, while
                // wait 0.01 gives 0.3 and so no frame. The invariant culture makes the decimal
                // mark a dot.
                int frames = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FrameLoop.Step);
                // Stops early once a script calls Application.Quit.
                for (int i = 0; i < frames && !Application.quitRequested; i++) FrameLoop.RunFrame();
                break;
            case "look":
                Look();
                break;
            case "quit":
                return false;
            case "":
                break;
            default:
                Console.WriteLine("commands: click NAME, key NAME, wait SECONDS, look, quit");
                break;
        }
        // False after any command during which a script asked to quit.
        return !Application.quitRequested;
    }

    /// <summary>
    /// Takes the first match in creation order among active objects; anything under an inactive
    /// root such as Board cannot be found while that root is inactive.
    /// </summary>
    public static GameObject Find(string name) => FrameLoop.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    /// <summary>The stand-in renderer, as text: the camera's rect, then each visible renderer.</summary>
    void Look()
    {
        Console.WriteLine("camera rect " + UnityEngine.Camera.main.rect);
        foreach (GameObject o in FrameLoop.Objects.Where(o => o.activeInHierarchy).ToList())
        {
            Renderer renderer = o.GetComponent<Renderer>();
            List<Transform> chain = new List<Transform>();
            // The chain runs from the root down to o, so the name prints as Root/Child/o.
            for (Transform t = o.transform; t != null; t = t.parent) chain.Insert(0, t);
            // The stub applies no parent scale, so the local scales are multiplied here:
            // CardBack1's child prints as (2, 3, 0.1).
            Vector3 scale = chain.Aggregate(One, (s, t) => new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z));
            // A zero on any axis, as from a scale tweened to 0, counts as not visible.
            if (renderer == null || scale.x * scale.y * scale.z == 0) continue;
            // Angles along the chain are summed per axis, matching the stub's additive rotation.
            Vector3 rotation = chain.Aggregate(Zero, (r, t) => r + t.eulerAngles);
            Console.WriteLine(string.Join("/", chain.Select(t => t.gameObject.name))
                + " texture=" + (renderer.material.mainTexture?.name ?? "none")
                + " offset=" + renderer.material.mainTextureOffset
                + " position=" + o.transform.position + " rotation=" + rotation + " scale=" + scale);
        }
    }
}
