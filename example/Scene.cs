/*
 * Builds a whole game scene in code and then drives it one typed command at a time. Build creates
 * the objects, the score zones, the panels and the texts. It then adds the manager scripts, wires
 * them to those objects, and registers each button with its panel and handler in buttons. Do turns
 * a command into Input state, frames run by Engine, button handlers or broadcast messages.
 * Clickable and Show both read buttons and the panels' active flags, so a click is refused, and a
 * button left out of the printout, whenever its panel is closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: builds the game's scene in code, turns typed commands into input,
/// frames, clicks and messages, and prints what the screen shows.
/// </summary>
public class Scene
{
    public GameObject arrow;
    public GameObject ropeEnd;
    public LineRenderer ropeLine;
    public Slider powerSlider;
    public Animation fx;
    public GameObject startPanel;
    public GameObject finishPanel;
    public GameObject offlinePanel;
    public Text distanceText;
    public Text goldText;
    public Text hitBonusText;
    public Text cashText;
    public Text offlineGiftText;
    public Text forceLevelText;
    public Text forceCashText;
    public Text offlineLevelText;
    public Text offlineCashText;
    public MyAdManager adManager;

    // Each button with the panel it sits on (none: always on screen) and the handler it calls.
    public readonly Dictionary<string, (Button button, GameObject panel, Action handler)> buttons = new Dictionary<string, (Button, GameObject, Action)>();

    /// <summary>
    /// Builds the scene and runs its first frame, in which the scripts start.
    /// </summary>
    public static Scene Build()
    {
        Scene scene = new Scene();
        // Added first, so AddComponent makes it Camera.main.
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 3, -6);

        scene.arrow = new GameObject("Arrow");
        scene.arrow.AddComponent<Rigidbody>();
        scene.arrow.transform.position = new Vector3(0, 1, 0);
        scene.ropeEnd = new GameObject("Rope End");
        scene.ropeEnd.transform.position = new Vector3(0, 1, -0.5f);
        // The parent setter keeps the world position, so the rope end stays at (0, 1, -0.5) and
        // from now on follows the arrow at a local offset of (0, 0, -0.5).
        scene.ropeEnd.transform.parent = scene.arrow.transform;
        scene.ropeLine = new GameObject("Rope").AddComponent<LineRenderer>();
        scene.powerSlider = new GameObject("Power").AddComponent<Slider>();
        scene.fx = new GameObject("Fx").AddComponent<Animation>();

        // Ground up to z 100, then zones that pay more; each reaches far to the sides and below.
        Zone("Ground", 1, -1000, 100);
        // Zones meet edge to edge: Ground spans z -1000..100 (centre -450, depth 1100), and Zone
        // x2 spans 100..200. Because Contains uses <=, a point at exactly z 100 lies in both.
        Zone("Zone x2", 2, 100, 200);
        Zone("Zone x3", 3, 200, 400);
        Zone("Zone x5", 5, 400, 100000);

        scene.startPanel = new GameObject("Start Panel");
        scene.finishPanel = new GameObject("Finish Panel");
        // Only the start panel begins open; Show lists only active panels.
        scene.finishPanel.SetActive(false);
        scene.offlinePanel = new GameObject("Offline Panel");
        scene.offlinePanel.SetActive(false);
        scene.distanceText = Text("0");
        scene.goldText = Text("0");
        scene.hitBonusText = Text("");
        // Starts hidden, and Show prints it only once enabled.
        scene.hitBonusText.enabled = false;
        scene.cashText = Text("0");
        scene.offlineGiftText = Text("0");
        scene.forceLevelText = Text("1");
        scene.forceCashText = Text("0");
        scene.offlineLevelText = Text("1");
        scene.offlineCashText = Text("0");

        GameObject managers = new GameObject("Managers");
        // AddComponent calls Awake and OnApplicationPause(false) at once, before the fields below
        // are assigned; Start waits for the Engine.Frame at the end of Build, after all wiring.
        ArrowController arrowController = managers.AddComponent<ArrowController>();
        arrowController.currentArrow = scene.arrow;
        arrowController.fxImage = scene.fx;
        // The names must match the script's private fields exactly, or GetField returns null and
        // SetValue throws NullReferenceException.
        SetField(arrowController, "ropeLine", scene.ropeLine);
        SetField(arrowController, "arrowLinePosition", scene.ropeEnd);
        SetField(arrowController, "powerSlider", scene.powerSlider);

        managers.AddComponent<ArrowManager>().currentArrow = scene.arrow;

        UIManager ui = managers.AddComponent<UIManager>();
        ui.startPanel = scene.startPanel;
        ui.finishPanel = scene.finishPanel;
        ui.distanceText = scene.distanceText;
        ui.goldText = scene.goldText;
        ui.cashText = scene.cashText;
        ui.hitBonusText = scene.hitBonusText;
        // Tied to the finish panel, so a click has effect only while that panel is open.
        scene.AddButton("restart", scene.finishPanel, ui.ReStart);

        UpgradeManager upgrades = managers.AddComponent<UpgradeManager>();
        upgrades.offlinePanel = scene.offlinePanel;
        upgrades.offlineGiftText = scene.offlineGiftText;
        upgrades.forceLevelText = scene.forceLevelText;
        upgrades.forceCashText = scene.forceCashText;
        upgrades.offlineLevelText = scene.offlineLevelText;
        upgrades.offlineCashText = scene.offlineCashText;
        upgrades.cashText = scene.cashText;
        upgrades.forceUpgradeButton = scene.AddButton("force", scene.startPanel, upgrades.OnUpgradeForce);
        upgrades.offlineUpgradeButton = scene.AddButton("offline", scene.startPanel, upgrades.OnUpgradeOffline);
        scene.AddButton("collect", scene.offlinePanel, upgrades.OfflineButton);

        scene.adManager = managers.AddComponent<MyAdManager>();
        ui.videoButton = scene.AddButton("video", scene.finishPanel, scene.adManager.ShowIncentivizedAdForDoubleCollectOfrize);
        // No panel, so only the button's interactable flag decides whether it can be clicked.
        scene.AddButton("adtest", null, scene.adManager.TestHeyzap);

        // The first frame calls Start on each enabled script, then Update, and advances the clock
        // by 1/32 second.
        Engine.Frame();
        return scene;
    }

    static void Zone(string name, int bonus, float fromZ, float toZ)
    {
        GameObject zone = new GameObject(name);
        // The box is centred at y -500 and is 1000 tall, so its top face is y 0 and the arrow
        // touches it on reaching y 0 or below. For example, Zone x3 is centred at z 300 and is 200
        // deep.
        zone.transform.position = new Vector3(0, -500, (fromZ + toZ) / 2);
        zone.AddComponent<BoxCollider>().size = new Vector3(100000, 1000, toZ - fromZ);
        zone.AddComponent<ArrowCollision>().hitBonus = bonus;
    }

    static Text Text(string text)
    {
        Text label = new GameObject("Text").AddComponent<Text>();
        label.text = text;
        return label;
    }

    Button AddButton(string name, GameObject panel, Action handler)
    {
        Button button = new GameObject(name).AddComponent<Button>();
        // A repeated name replaces the earlier entry.
        buttons[name] = (button, panel, handler);
        return button;
    }

    // Unity's serializer sets private [SerializeField] fields the same way.
    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Runs one command; false after quit.
    /// </summary>
    public bool Do(string command)
    {
        // A blank line splits to no words, so FirstOrDefault gives null and the case returns
        // without running a frame.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return true;
            case "press":
                // Falls through to drag, so the same frame sees the new position with
                // GetMouseButtonDown true, because the previous frame had the button up.
                Input.mouseHeld = true;
                goto case "drag";
            case "drag":
                // A missing word throws IndexOutOfRangeException and a non-number throws
                // FormatException; Program catches both and prints the usage.
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                Engine.Frame();
                return true;
            case "release":
                Input.mouseHeld = false;
                Engine.Frame();
                return true;
            case "wait":
                // Frames run until the clock passes the end, so wait 1 runs 32 frames of 1/32
                // second, and wait 0 runs none.
                Engine.Run(Number(words[1]));
                return true;
            case "key":
                // Parsing is case-sensitive and knows only T and Space; any other name throws
                // ArgumentException.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                Engine.Frame();
                return true;
            case "click":
                // An unknown name throws KeyNotFoundException in Clickable. A refused click still
                // runs the frame.
                if (Clickable(words[1])) buttons[words[1]].handler();
                Engine.Frame();
                return true;
            case "pause":
                // Pause and resume call every script directly and run no frame.
                Engine.Send("OnApplicationPause", true);
                return true;
            case "resume":
                Engine.Send("OnApplicationPause", false);
                return true;
            case "quit":
                Engine.Send("OnApplicationQuit");
                // Returning false ends Program's read loop.
                return false;
        }
        // Program catches this and prints the usage.
        throw new FormatException("unknown command");
    }

    // A click reaches the handler only on an open panel and an interactable button.
    bool Clickable(string name)
    {
        var (button, panel, _) = buttons[name];
        return button.interactable && (panel == null || panel.activeSelf);
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// The panels that are open, the texts, the buttons on screen that are interactable, the power
    /// and the arrow.
    /// </summary>
    public string Show()
    {
        string panels = string.Join(" ", new[] { startPanel, finishPanel, offlinePanel }.Where(p => p.activeSelf).Select(p => p.name));
        string gold = finishPanel.activeSelf ? $"  gold {goldText.text}" + (hitBonusText.enabled ? " " + hitBonusText.text : "") : "";
        string gift = offlinePanel.activeSelf ? "  gift " + offlineGiftText.text : "";
        string interactable = string.Join(" ", buttons.Keys.Where(Clickable));
        return $"[{panels}]  distance {distanceText.text}{gold}  cash {cashText.text}{gift}"
            + $"  force level {forceLevelText.text} price {forceCashText.text}  offline level {offlineLevelText.text} price {offlineCashText.text}\n"
            + $"  interactable: {interactable}  power {powerSlider.value:F2}  arrow {arrow.transform.position} yaw {arrow.transform.eulerAngles.y:F1}";
    }
}
