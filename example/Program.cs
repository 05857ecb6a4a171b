/*
 * Runs the game's scripts without the engine: a Host builds one scene from code, advances it frame
 * by frame from parsed input lines, and returns a one-line text summary of what is visible. Step
 * parses a line into held inputs for both pads, sets them in XInput, then runs whole frames. Each
 * frame advances Time.time, sends Update to every script, ends the XInput frame, and loads any
 * scene the scripts asked for. After a load exactly one of menu, timer and controller2 is
 * non-null, and screen picks its format from that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds each scene's objects and wires the scripts' fields, calls Start
/// once and Update every frame at 60 frames a second, feeds the pads and prints what the screen
/// shows. Reads "SECONDS PAD1 PAD2" lines from standard input, each pad "-" or inputs joined by "+".
/// </summary>
public class Host
{
    /// <summary>
    /// Fixed step: frame n sets Time.time to n / 60, so a line of 0.5 seconds runs 30 frames.
    /// </summary>
    private const float framesPerSecond = 60f;

    /// <summary>
    /// The pad inputs by name, in the order of the scripts' xinput enums.
    /// </summary>
    public static readonly (string name, object input)[] inputs =
    {
        ("a", XInput.Button.a), ("b", XInput.Button.b), ("x", XInput.Button.x), ("y", XInput.Button.y),
        ("lb", XInput.Button.lb), ("rb", XInput.Button.rb), ("lt", XInput.Trigger.LT), ("rt", XInput.Trigger.RT),
        ("up", XInput.Direction.dUp), ("down", XInput.Direction.dDown), ("left", XInput.Direction.dLeft),
        ("right", XInput.Direction.dRight), ("start", XInput.Button.start)
    };

    /// <summary>
    /// Public so tests can reach the live scripts; each load replaces them, so a reference taken
    /// before a scene change still points at the old scene's objects.
    /// </summary>
    public MenuHandler menu;
    public Timer timer;
    public Controller2 controller2;
    /// <summary>
    /// The GameObjects holding scripts, in creation order; Start and Update reach them in this
    /// order, so in Main the Timer runs before both players each frame.
    /// </summary>
    private readonly List<GameObject> scripts = new List<GameObject>();
    /// <summary>
    /// Counts frames since the host was made and is not reset by a scene load, so Time.time keeps
    /// rising across scene changes.
    /// </summary>
    private int frame;

    public static void Main(string[] args)
    {
        // With no argument the game starts at the menu; an unknown scene name throws from load.
        Host host = new Host(args.Length > 0 ? args[0] : "Menu");
        string line;
        // One output line per input line until end of input; a bad line gets an error text and
        // advances no time.
        while((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(host.Step(line));
        }
    }

    public Host(string sceneName)
    {
        Time.time = 0;
        XInput.Reset();
        load(sceneName);
    }

    /// <summary>
    /// Holds the line's inputs for its seconds (at least one frame), then tells what shows.
    /// </summary>
    public string Step(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Bad lines are rejected before any pad changes or any frame runs, so the game state stays
        // as it was.
        if(words.Length != 3 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            return "expected: SECONDS PAD1 PAD2";
        }
        List<object>[] held = { new List<object>(), new List<object>() };
        for(int pad = 0; pad < 2; pad++)
        {
            // A pad word of "-" means nothing held; the word is split on '+' and each "-" part is
            // dropped, so "a+lt" holds A and the left trigger.
            foreach(string name in words[pad + 1].Split('+').Where(name => name != "-"))
            {
                int index = Array.FindIndex(inputs, input => input.name == name);
                if(index < 0)
                {
                    return "unknown input: " + name;
                }
                held[pad].Add(inputs[index].input);
            }
        }
        for(int pad = 0; pad < 2; pad++)
        {
            // Inputs are sorted by enum type. Buttons and triggers go in as sets, so a repeat
            // counts once. Only the last D-pad word counts, so "up+left" holds left, and with no
            // D-pad word LastOrDefault gives none.
            XInput.SetPad(pad, held[pad].OfType<XInput.Button>(), held[pad].OfType<XInput.Trigger>(),
                held[pad].OfType<XInput.Direction>().LastOrDefault());
        }
        // Frames are the seconds times 60, rounded, with a minimum of one: 0.1 gives 6 frames,
        // while 0 or 0.005 still give 1, so every valid line runs a frame.
        int frames = Math.Max(1, (int)Math.Round(seconds * framesPerSecond));
        for(int i = 0; i < frames; i++)
        {
            nextFrame();
        }
        return screen();
    }

    private void nextFrame()
    {
        frame++;
        // Time is set before Update so scripts see this frame's time; frame 240 reads 4.0.
        Time.time = frame / framesPerSecond;
        foreach(GameObject script in scripts)
        {
            script.SendMessage("Update");
        }
        // Called after every Update, so ButtonPressed is true only during the first frame a button
        // is held; later frames and later Steps that keep it held see it as held, not pressed.
        XInput.NextFrame();
        // A scene requested with LoadScene during this frame is built only after all scripts have
        // updated; its scripts get Start now and their first Update on the next frame.
        if(SceneManager.sceneToLoad != null)
        {
            load(SceneManager.sceneToLoad);
        }
    }

    private void load(string sceneName)
    {
        // Cleared first so the same request is not loaded again next frame.
        SceneManager.sceneToLoad = null;
        // Dropping the old scripts and references means the old scene's objects get no more calls
        // and screen reports only the new scene.
        scripts.Clear();
        menu = null;
        timer = null;
        controller2 = null;
        switch(sceneName)
        {
            case "Menu":
                menu = add<MenuHandler>();
                break;
            case "Main":
                buildMain();
                break;
            case "Controller2":
                controller2 = add<Controller2>();
                controller2.text = add<TextMesh>();
                // Thirteen indicator objects, one per entry of inputs, so screen can name the
                // active ones with Names.
                controller2.fromach = new Transform[13];
                for(int i = 0; i < controller2.fromach.Length; i++)
                {
                    controller2.fromach[i] = new GameObject().transform;
                }
                break;
            default:
                throw new ArgumentException("unknown scene: " + sceneName);
        }
        // Start is sent only after every field is wired, so a script's Start can use any of them.
        foreach(GameObject script in scripts)
        {
            script.SendMessage("Start");
        }
    }

    private void buildMain()
    {
        timer = add<Timer>();
        timer.timeText = add<TextMesh>();
        // These plain GameObjects are only shown or hidden; screen reports their active state.
        timer.hansWins = new GameObject();
        timer.augustusWins = new GameObject();
        timer.scheisse1 = new GameObject();
        timer.scheisse2 = new GameObject();
        timer.restartPanel = new GameObject();
        timer.controller1 = buildPlayer(1);
        timer.controller2 = buildPlayer(2);
        // The timer gets the very objects each player holds, so whatever it shows, hides or
        // enables is what that player's script sees.
        timer.qtePanelJ1 = timer.controller1.uiQTEPanel;
        timer.qtePanelJ2 = timer.controller2.uiQTEPanel;
        timer.headAnimator1 = timer.controller1.animatorHead;
        timer.bodyAnimator1 = timer.controller1.animatorBody;
        timer.headAnimator2 = timer.controller2.animatorHead;
        timer.bodyAnimator2 = timer.controller2.animatorBody;
    }

    private Controller buildPlayer(int player)
    {
        Controller controller = add<Controller>();
        controller.player = player;
        controller.qteText = add<TextMesh>();
        controller.subScoreText = add<TextMesh>();
        controller.scoreText = add<TextMesh>();
        controller.scoreTexte = add<Text>();
        controller.animatorHead = add<Animator>();
        controller.animatorBody = add<Animator>();
        controller.scheisse = new GameObject();
        controller.gut = new GameObject();
        controller.uiQTEPanel = new GameObject();
        controller.uiSubScoreCheese1 = add<Image>();
        controller.uiSubScoreCheese2 = add<Image>();
        controller.uiSubScoreCheese3 = add<Image>();
        // Nine buttons, indexed like the first nine entries of inputs.
        controller.button = new Button[9];
        for(int i = 0; i < controller.button.Length; i++)
        {
            controller.button[i] = add<Button>();
        }
        return controller;
    }

    /// <summary>
    /// A new object holding one T; a script is also started and updated.
    /// </summary>
    private T add<T>() where T : Component, new()
    {
        T component = new GameObject().AddComponent<T>();
        // Only scripts are kept for Start and Update; TextMesh, Animator and the other components
        // are just built.
        if(component is MonoBehaviour)
        {
            scripts.Add(component.gameObject);
        }
        return component;
    }

    private string screen()
    {
        if(menu != null)
        {
            return "Menu | waiting for a press of A, B, X, Y or Start";
        }
        if(controller2 != null)
        {
            // Names the active indicators by input word, such as "a+lt+down+start" when those four
            // are shown.
            IEnumerable<int> shown = Enumerable.Range(0, 13).Where(i => controller2.fromach[i].gameObject.activeSelf);
            return "Controller2 | \"" + controller2.text.text + "\" | shown " + Names(shown)
                + " | score " + controller2.score + " sub " + controller2.localScore;
        }
        // Main is the remaining case, so this relies on timer having been built.
        string text = "Main | time " + timer.timeText.text + player(timer.controller1) + player(timer.controller2);
        text += shown("hansWins", timer.hansWins) + shown("augustusWins", timer.augustusWins);
        text += shown("scheisse1", timer.scheisse1) + shown("scheisse2", timer.scheisse2);
        return text + shown("restartPanel", timer.restartPanel);
    }

    private static string player(Controller controller)
    {
        string text = " | P" + controller.player;
        // The QTE text appears only while that player's QTE panel is active.
        text += shown("\"" + controller.qteText.text + "\"", controller.uiQTEPanel);
        text += " score " + controller.scoreText.text + " sub " + controller.subScoreText.text;
        text += shown("gut", controller.gut) + shown("scheisse", controller.scheisse);
        IEnumerable<int> pressed = Enumerable.Range(0, 9).Where(i => controller.button[i].pressed);
        text += " pressed " + Names(pressed);
        // Player 1 reads pad 0 and player 2 reads pad 1, so rumble is checked at player - 1.
        return text + (XInput.Rumbling(controller.player - 1) ? " rumble" : "");
    }

    private static string shown(string name, GameObject gameObject)
    {
        return gameObject.activeSelf ? " " + name : "";
    }

    /// <summary>
    /// Input names joined by "+", in the order of the scripts' xinput enums; "-" for none.
    /// </summary>
    public static string Names(IEnumerable<int> indices)
    {
        // Indices must be 0 to 12; the result is a valid pad word for Step, which is how tests
        // turn objectives into input lines.
        string joined = string.Join("+", indices.Select(i => inputs[i].name));
        return joined == "" ? "-" : joined;
    }
}
