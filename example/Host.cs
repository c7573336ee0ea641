// The host's part, done by this example in the engine's place: it loads the build order's scenes, plugs
// in pads, feeds the keys, sticks, buttons and clicks typed on standard input, one command a line, and
// steps frames of 0.02 s until Application.Quit or the end of the input. README.md lists the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Main subscribes to Application.quitting before the first load, so a Quit raised in any
    /// frame, even the first, stops the loop. The flag is checked before each read, so no line
    /// after the quitting command runs; the end of input, where ReadLine gives null, also ends the
    /// loop.
    /// </summary>
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Load(0);
        for (string line; !quit && (line = Console.ReadLine()) != null;)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Load hands the build order to the scene manager on each call, then steps one frame. In that
    /// frame the engine takes up the pending load, builds the scene's root objects and starts their
    /// scripts. Main calls it with 0, the intro.
    /// </summary>
    public static void Load(int buildIndex)
    {
        SceneManager.scenesInBuild = Scenes.BuildOrder;
        SceneManager.LoadScene(buildIndex);
        Engine.Step();
    }

    /// <summary>
    /// Runs one command, then steps a frame; a wrong command is reported and skipped.
    /// </summary>
    public static void Run(string line)
    {
        // Extra spaces give no empty words. A blank line, or one whose first word starts with #,
        // is a comment and steps no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        // Execute gives null on success or the reason it refused. A refused command steps no
        // frame, and wait has already stepped its own frames, so it gets no extra one.
        string error = Execute(words);
        if (error != null)
        {
            Console.WriteLine($"skipped '{line}': {error}");
        }
        else if (words[0] != "wait")
        {
            Engine.Step();
        }
    }

    private static string Execute(string[] words)
    {
        switch (words[0])
        {
            case "join":
                // A Unity object tests false when it is null or destroyed, so this also catches a
                // scene that lacks the manager.
                if (!PlayerInputManager.instance)
                {
                    return "no PlayerInputManager in this scene";
                }
                // Each join plugs in a new Gamepad, so every player gets a device of its own. A
                // false result from JoinPlayer is reported instead.
                return PlayerInputManager.instance.JoinPlayer(new Gamepad()) ? null : "joining is off";
            // When the guard fails, the case is passed over and the command ends at the
            // unknown-command return below. That happens with a missing key name, or one in the
            // wrong case, such as escape for Escape.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                // The key stays down only through the frame that Run steps next, since the engine
                // clears pressed keys at the end of each frame.
                Input.PressKey(key);
                return null;
            case "menu":
            case "exit":
                var intro = Object.FindObjectOfType<IntroControl>();
                if (!intro)
                {
                    return "no intro in this scene";
                }
                // The message goes by name to every script on the intro's object.
                intro.gameObject.SendMessage(words[0] == "menu" ? "OnMenu" : "OnExit");
                return null;
            case "click" when words.Length == 2:
                return Click(words[1]);
            // The number is read with the invariant culture, so 0.5 parses whatever the machine's
            // locale. Frames last fixedDeltaTime whatever timeScale is, so wait 1 steps 50 frames
            // even while paused. A time that rounds to less than one frame, or a negative one,
            // steps none.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++)
                {
                    Engine.Step();
                }
                return null;
            case "show":
                Show();
                return null;
        }
        // Any other first word must be a player number followed by a pad command, so 2 move 1 0
        // goes to Pad with 2.
        return int.TryParse(words[0], out int player) && words.Length > 1 ? Pad(player, words) : "unknown command";
    }

    private static string Pad(int number, string[] words)
    {
        // The player is found through its body's id; if no body matches, no input is sent.
        CharacterController body = Object.FindObjectsOfType<CharacterController>().FirstOrDefault(c => c.GetId() == number);
        if (!body)
        {
            return $"player {number} has not joined";
        }
        // The rig is the body's grandparent: Body sits under Player, which sits under PlayerRig,
        // as Scenes.Player builds it. Broadcasting from the rig therefore reaches every script of
        // that player.
        GameObject rig = body.transform.parent.parent.gameObject;
        switch (words[1])
        {
            case "move":
            case "light":
                // This needs exactly four words: the number, move or light, then X and Y, each
                // parsed with the invariant culture.
                if (words.Length != 4 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    || !float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                {
                    return "a stick needs X and Y";
                }
                // The stick value is wrapped in an InputValue, the argument the Input System
                // passes with stick messages.
                rig.BroadcastMessage(words[1] == "move" ? "OnMove" : "OnMoveLight", new InputValue(new Vector2(x, y)));
                return null;
            case "small":
                rig.BroadcastMessage("OnSmallerLight");
                return null;
            case "start":
                rig.BroadcastMessage("OnStartGame");
                return null;
        }
        return "unknown pad command";
    }

    private static string Click(string button)
    {
        switch (button)
        {
            case "resume":
                // Each button's handler is called directly, as a click on it would call it.
                return Click<ResumeOnClick>(b => b.ResumeScene());
            case "menu":
                return Click<MenuOnClick>(b => b.MenuScene());
            case "exit":
                return Click<Menu.ExitOnClick>(b => b.ExitGame());
            case "next":
                return Click<NextSceneOnClick>(b => b.NextScene());
        }
        return "unknown button";
    }

    private static string Click<T>(Action<T> onClick) where T : Object
    {
        // When no object of that type is found, the button counts as not on the screen and nothing
        // is called.
        T button = Object.FindObjectOfType<T>();
        if (!button)
        {
            return "that button is not on the screen";
        }
        onClick(button);
        return null;
    }

    /// <summary>
    /// Prints what the screen would show.
    /// </summary>
    private static void Show()
    {
        // The scene index prints even in the intro. Everything after it needs a GameManager, so
        // printing stops here when the scene has none.
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}");
        GameManager manager = GameManager.Instance;
        if (!manager)
        {
            return;
        }
        // These objects are found by the names Scenes.Arena gives them.
        AudioSource music = GameObject.Find("BackgroundMusicPlayer").GetComponent<AudioSource>();
        Console.WriteLine($"state {manager.GameState}, global light {GameObject.Find("GlobalLight").GetComponent<Light2D>().intensity:0.00}, "
            + $"background {GameObject.Find("Plane").GetComponent<MeshRenderer>().material.name}, music {music.clip.name}{(music.isPlaying ? "" : " (stopped)")}");
        foreach (CharacterController body in Object.FindObjectsOfType<CharacterController>().OrderBy(c => c.GetId()))
        {
            Transform rig = body.transform.parent.parent;
            // The light is the Player object's second child; Body is the first.
            Light2D light = body.transform.parent.GetChild(1).GetComponent<Light2D>();
            // Rumble is read from the pad that the rig's PlayerInput holds, low motor speed first,
            // then high.
            var rumble = rig.GetComponent<PlayerInput>().device.motorSpeeds;
            // Rig child 4 is LifeBar, after Player, Marker, MarkerBlur and HealthBar. The body's
            // child 0 is the Sprite that holds the Animator.
            Console.WriteLine($"player {body.GetId()}: body {body.transform.position}, light {light.transform.position}, "
                + $"life {rig.GetChild(4).GetComponent<Image>().fillAmount:0.00}, {body.transform.GetChild(0).GetComponent<Animator>().runtimeAnimatorController?.name} animator, "
                + $"light radius {light.pointLightInnerRadius:0.00}, rumble {rumble.low:0.00}/{rumble.high:0.00}");
        }
        // Each tag is paired with the word printed before the object's name. These are the tags
        // Scenes gives to NPCs, event roots and blackout items.
        foreach (var (tag, what) in new[] { ("NPC", "npc"), ("LightPause", "event"), ("BlackOutItem", "blackout item") })
        {
            foreach (GameObject found in GameObject.FindGameObjectsWithTag(tag))
            {
                Console.WriteLine($"{what} {found.name} at {found.transform.position}");
            }
        }
        foreach (string idle in new[] { "WinnerAnim", "RedEnd", "YellowEnd", "BlueEnd", "GreenEnd" })
        {
            // Copies of the podium objects handed to GameManager are looked up by Unity's (Clone)
            // suffix and are listed only once such copies exist.
            GameObject found = GameObject.Find(idle + "(Clone)");
            if (found)
            {
                Console.WriteLine($"podium {idle} at {found.transform.position}");
            }
        }
        // Only the first object tagged Marker is checked.
        GameObject marker = GameObject.FindWithTag("Marker");
        Console.WriteLine($"markers {(!marker ? "none" : marker.GetComponent<SpriteRenderer>().enabled ? "shown" : "hidden")}, "
            + $"pause menu {(GameObject.FindWithTag("PauseMenuButton") ? "shown" : "hidden")}");
    }
}
