using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One run of the game: starts at the opening scene and plays typed commands, stepping the frames
/// after each until the game waits for the player again (or a bounded time at most).
/// </summary>
public class Session
{
    /// <summary>
    /// The most frames one command runs on: 20 s at 30 frames a second.
    /// </summary>
    const int MaxFrames = 600;
    /// <summary>
    /// Frames the game must keep waiting before the command counts as done.
    /// </summary>
    const int SteadyFrames = 12;
    /// <summary>
    /// Game seconds a newly loaded scene runs before it can count as waiting, so that its opening
    /// (and a start-up dialog) has shown.
    /// </summary>
    const float SceneSettleSeconds = 2.5f;
    /// <summary>
    /// How far a swipe moves the pointer, in pixels.
    /// </summary>
    const float SwipeLength = 300;

    public bool Quit { get; private set; }

    public Session(string prefsPath)
    {
        Engine.Reset();
        PlayerPrefs.Load(prefsPath);
        Scenes.Register();
        Engine.LoadScene("Opening");
        Settle();
    }

    public string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public string View()
    {
        return global::View.Print();
    }

    /// <summary>
    /// Runs one command and returns what it printed: the view, or a line saying why nothing was
    /// done.
    /// </summary>
    public string Run(string command)
    {
        string[] words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return View();
        }
        string verb = words[0].ToLowerInvariant();
        string rest = command.Trim().Substring(words[0].Length).Trim();
        string error;
        try
        {
            switch (verb)
            {
                case "up":
                case "down":
                case "left":
                case "right":
                    error = Press(verb, 0);
                    break;
                case "hold":
                    float holdSeconds;
                    if (words.Length != 3 || !Seconds(words[2], out holdSeconds))
                    {
                        return "usage: hold <up|down|left|right> <seconds>\n";
                    }
                    error = Press(words[1].ToLowerInvariant(), holdSeconds);
                    break;
                case "swipe":
                    Vector3 delta;
                    if (words.Length != 2 || !Direction(words[1], out delta))
                    {
                        return "usage: swipe <up|down|left|right>\n";
                    }
                    error = Swipe(delta * SwipeLength);
                    break;
                case "touch":
                    error = Swipe(Vector3.zero);
                    break;
                case "attack":
                    error = Click("attack");
                    break;
                case "click":
                    error = rest.Length == 0 ? "usage: click <label or name>" : Click(rest);
                    break;
                case "key":
                    KeyCode key;
                    if (words.Length != 2 || !Enum.TryParse(words[1], true, out key))
                    {
                        return "no such key: " + rest + "\n";
                    }
                    Input.SetKeyDown(key);
                    Step();
                    Settle();
                    error = null;
                    break;
                case "wait":
                    float waitSeconds;
                    if (words.Length != 2 || !Seconds(words[1], out waitSeconds))
                    {
                        return "usage: wait <seconds>\n";
                    }
                    Frames(waitSeconds);
                    error = null;
                    break;
                case "pause":
                    Broadcast("OnApplicationPause", true);
                    error = null;
                    break;
                case "resume":
                    Broadcast("OnApplicationPause", false);
                    Settle();
                    error = null;
                    break;
                case "quit":
                    Broadcast("OnApplicationQuit", null);
                    // Unity writes the prefs to disk as the application quits.
                    PlayerPrefs.Save();
                    Quit = true;
                    error = null;
                    break;
                case "show":
                    error = null;
                    break;
                default:
                    return "unknown command: " + command.Trim() + "\n";
            }
        }
        catch (Exception e)
        {
            Engine.Record("log", "exception " + e);
            error = null;
        }
        return error != null ? error + "\n" : View();
    }

    // ---------------------------------------------------------------- input

    /// <summary>
    /// Presses an arrow button, holds it the given seconds (none for a tap: it is let go the next
    /// frame) and lets go.
    /// </summary>
    string Press(string name, float seconds)
    {
        Vector3 unused;
        if (!Direction(name, out unused))
        {
            return "no such arrow: " + name;
        }
        Button button = FindButton(name);
        ArrowButton arrow = button != null ? button.GetComponent<ArrowButton>() : null;
        if (arrow == null)
        {
            return "no such button: " + name;
        }
        if (!button.interactable)
        {
            return "button is off: " + name;
        }
        arrow.press();
        Watch();
        Step();
        if (seconds > 0)
        {
            Frames(seconds);
        }
        arrow.release();
        Settle();
        return null;
    }

    /// <summary>
    /// A finger goes down mid-screen, moves by delta and comes up the next frame.
    /// </summary>
    public string Swipe(Vector3 delta)
    {
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.touchCount = 1;
        Input.mousePosition = start;
        Input.SetKeyDown(KeyCode.Mouse0);
        Step();
        Input.mousePosition = start + delta;
        Input.SetKeyUp(KeyCode.Mouse0);
        Step();
        Input.touchCount = 0;
        Settle();
        return null;
    }

    string Click(string label)
    {
        Button button = FindButton(label);
        if (button == null)
        {
            return "no such button: " + label;
        }
        if (!button.interactable)
        {
            return "button is off: " + label;
        }
        ArrowButton arrow = button.GetComponent<ArrowButton>();
        if (arrow != null)
        {
            return Press(button.gameObject.name, 0);
        }
        button.onClick.Invoke();
        Watch();
        Settle();
        return null;
    }

    /// <summary>
    /// A visible button by its label or its object's name. While a dialog is up it covers the
    /// screen, so only dialog buttons can be hit.
    /// </summary>
    Button FindButton(string label)
    {
        bool dialogUp = UnityEngine.Object.FindObjectsOfType<Dialog>().Length > 0;
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (dialogUp && b.GetComponentInParent<Dialog>() == null) continue;
            if (string.Equals(b.gameObject.name, label, StringComparison.OrdinalIgnoreCase)) return b;
            foreach (Text t in b.gameObject.GetComponentsInChildren<Text>())
            {
                if (t.text != null && string.Equals(t.text.Trim(), label, StringComparison.OrdinalIgnoreCase)) return b;
            }
        }
        return null;
    }

    static bool Direction(string name, out Vector3 delta)
    {
        switch (name.ToLowerInvariant())
        {
            case "up": delta = new Vector3(0, 1, 0); return true;
            case "down": delta = new Vector3(0, -1, 0); return true;
            case "left": delta = new Vector3(-1, 0, 0); return true;
            case "right": delta = new Vector3(1, 0, 0); return true;
        }
        delta = Vector3.zero;
        return false;
    }

    static bool Seconds(string s, out float seconds)
    {
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
    }

    /// <summary>
    /// Sends a message to every active behaviour, as Unity does on pause, resume and quit.
    /// </summary>
    static void Broadcast(string message, object arg)
    {
        foreach (GameObject go in Engine.SceneObjects)
        {
            go.SendMessage(message, arg);
        }
    }

    // ---------------------------------------------------------------- frames

    /// <summary>
    /// One frame; notes when a new scene has come.
    /// </summary>
    void Step()
    {
        Engine.Step();
        if (Scene != lastScene)
        {
            lastScene = Scene;
            sceneLoadedAt = Time.fixedTime;
        }
        Watch();
    }

    string lastScene;
    float sceneLoadedAt;
    string lastToast;
    string lastBar;
    bool indicatorShown;

    /// <summary>
    /// Toasts, damage bars and the indicator come and go within a command; each one shown is noted among the
    /// events, so that the view tells of it.
    /// </summary>
    void Watch()
    {
        UIToast toast = Find<UIToast>();
        string text = toast != null && toast.bg.color.a > 0 ? toast.message.text : null;
        if (text != null && text != lastToast)
        {
            Engine.Record("toast", text);
        }
        lastToast = text;
        DamageBar bar = Find<DamageBar>();
        string hp = bar != null ? bar.hp_text.text : null;
        if (hp != null && hp != lastBar)
        {
            Engine.Record("damage bar", "HP " + hp);
        }
        lastBar = hp;
        bool indicator = Find<Indicator>() != null;
        if (indicator && !indicatorShown)
        {
            Engine.Record("indicator", "shown");
        }
        indicatorShown = indicator;
    }

    /// <summary>
    /// Runs the frames of the given seconds (30 a second).
    /// </summary>
    void Frames(float seconds)
    {
        int frames = (int)Math.Round(seconds * 30);
        for (int i = 0; i < frames; i++)
        {
            Step();
        }
    }

    /// <summary>
    /// Steps until the game has waited for the player for a few frames in a row, or MaxFrames.
    /// </summary>
    void Settle()
    {
        int steady = 0;
        for (int i = 0; i < MaxFrames; i++)
        {
            Step();
            bool young = Time.fixedTime - sceneLoadedAt < SceneSettleSeconds && Time.timeScale > 0;
            if (Waiting() && !young)
            {
                if (++steady >= SteadyFrames) return;
            }
            else
            {
                steady = 0;
            }
        }
    }

    /// <summary>
    /// True when the game waits for the player: no scene change is under way, and a dialog is up
    /// or it is the hero's turn with no move or animation pending.
    /// </summary>
    bool Waiting()
    {
        FloorZeroManager town = Find<FloorZeroManager>();
        GameManager gm = Find<GameManager>();
        if (town != null && (bool)global::View.Field(town, "toDungeon")) return false;
        if (gm != null && ((bool)global::View.Field(gm, "toNext") || (bool)global::View.Field(gm, "isEnd"))) return false;
        if (UnityEngine.Object.FindObjectsOfType<Dialog>().Length > 0)
        {
            return true;
        }
        switch (Scene)
        {
            case "Floor0":
                return town != null && town.hero != null && !(bool)global::View.Field(town, "opening") && !town.hero.isMove;
            case "Game":
                if (gm == null || gm.hero == null || gm.hero.IsDie()) return false;
                return gm.IsHeroTurn() && !gm.waitForHeroAnimation && !gm.hero.isMove;
            case "Ending":
                Ending ending = Find<Ending>();
                return ending != null && (float)global::View.Field(ending, "t") > 3;
        }
        return false;
    }
}
