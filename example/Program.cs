// The start: does the engine's part with the stand-in of stubs/UnityEngine. It builds the game's scenes from
// code, runs the frames, and hands the player's typed commands, one a line on standard input, to the
// scripts in place of the touch screen, the tilt sensor and the physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Prototypes handed to GameSettingsScript; they are never added to Engine.roots, so Listed,
    /// Find and FindObjectsOfType do not see them, and only the clones that Instantiate makes join
    /// the scene.
    /// </summary>
    static GameObject[] platforms;

    static GameObject[] powerups;

    // The bin below the game's view, and the colliders that it has reported.
    static Collider bin;

    /// <summary>
    /// Holds every collider that Bin has already reported, so that one falling object reaches
    /// OnTriggerEnter at most once; Add returning false is what skips a repeat.
    /// </summary>
    static readonly HashSet<Collider> binned = new HashSet<Collider>();

    public static void Main()
    {
        Run(Console.In);
    }

    public static void Run(TextReader input)
    {
        // Reset has to come first, since it clears the roots, coroutines, input and PlayerPrefs
        // cache left by an earlier run.
        Engine.Reset();
        // Names for the layer numbers that Solid and Pickup use below: 8 platforms, 9 the player,
        // 10 pickups; NameToLayer gives the index here, or -1 for a name not set.
        LayerMask.names[8] = "DestroyBin";
        LayerMask.names[9] = "Finish";
        LayerMask.names[10] = "DestroyBinPowerup";
        platforms = new[] { Solid("plain", 8), Solid("plain", 8), Solid("horizontal", 8), Solid("vertical", 8) };
        platforms[2].AddComponent<HorizontalPlatform>();
        platforms[3].AddComponent<VerticalPlatform>();
        powerups = new[] { Pickup<StarPowerupScript>("star"), Pickup<RocketPower>("rocket") };
        ((StarPowerupScript) powerups[0].GetComponentInChildren(typeof(StarPowerupScript))).soundStar = Asset<AudioClip>("star");
        Engine.scenes["Splash"] = Splash;
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Game"] = Game;
        Engine.scenes["Highscore"] = Highscore;
        Engine.scenes["Leaderboard"] = Leaderboard;
        // Engine calls this hook only while Time.timeScale is above zero, so a paused game bins
        // nothing.
        Engine.physics = Bin;
        Application.LoadLevel("Splash");
        // LoadLevel only queues Splash; this Step runs the frame that loads it and then a further
        // frame, so that Splash's scripts start and draw before the first Show.
        Step();
        Show();
        // The game runs until input ends; a refused line is reported and changes nothing, and Save
        // then writes the preferences to file.
        for (string line; (line = input.ReadLine()) != null;)
        {
            if (Command(line))
            {
                Show();
            }
            else
            {
                Console.WriteLine("cannot do: " + line);
            }
        }

        PlayerPrefs.Save();
    }

    static GameObject[] Splash()
    {
        var settings = new GameObject("GameSettings");
        GameSettingsScript script = settings.AddComponent<GameSettingsScript>();
        script.platforms = platforms;
        script.powerups = powerups;
        script.style = Asset<GUISkin>("style");
        var loader = new GameObject("Splash");
        loader.AddComponent<LoadNextScene>();
        var ads = new GameObject("AdsManager");
        ads.AddComponent<AdsManager>();
        ads.AddComponent<DontDestroy>();
        // These roots are what Load adds to Engine.roots and wakes.
        return new[] { settings, loader, ads };
    }

    static GameObject[] Menu()
    {
        var menu = new GameObject("Menu");
        MenuScript script = menu.AddComponent<MenuScript>();
        script.backgroundImage = Asset<Texture>("background");
        script.btnStartgame = Asset<Texture>("btnStartgame");
        script.btnHighscore = Asset<Texture>("btnHighscore");
        return new[] { menu };
    }

    static GameObject[] Game()
    {
        GameObject player = Solid("player_character", 9);
        // The start platform sits at y -2, so the player begins 0.5 above it, the same offset that
        // "land" uses.
        player.transform.position = new Vector3(0, -1.5f, 0);
        player.AddComponent<Rigidbody>();
        // Trigger colliders are passed over by Bin and Listed, so the player's check children are
        // never binned or numbered.
        Child(player, "jumper_check").AddComponent<Collider>().isTrigger = true;
        GameObject boostCheck = Child(player, "boost_check");
        boostCheck.AddComponent<Collider>().isTrigger = true;
        boostCheck.AddComponent<BoostPlatformCheck>();
        PlayerScript script = player.AddComponent<PlayerScript>();
        script.leftParticle = Child(player, "left_particle").AddComponent<ParticleSystem>();
        script.rightParticle = Child(player, "right_particle").AddComponent<ParticleSystem>();
        script.soundJump = Asset<AudioClip>("jump");
        script.soundRocket = Asset<AudioClip>("rocket");
        script.soundStar = Asset<AudioClip>("star");

        var cam = new GameObject("GameCam");
        CameraScript cameraScript = cam.AddComponent<CameraScript>();
        cameraScript.target = player.transform;
        cameraScript.backgroundImage = Asset<Texture>("background");
        cameraScript.btnMenu = Asset<Texture>("btnMenu");
        cameraScript.btnPause = Asset<Texture>("btnPause");
        var arrow = new GameObject("scoreArrow");
        // The view reaches 5 below the camera; the bin lies under that edge.
        GameObject destroyBin = Child(cam, "DestroyBin");
        // Set after parenting, so this is a fixed offset of -6 from the camera and the bin follows
        // the camera up; with a height of 2 its top lies at camera y - 5.
        destroyBin.transform.position = new Vector3(0, -6, 0);
        bin = destroyBin.AddComponent<Collider>();
        bin.isTrigger = true;
        bin.size = new Vector3(20, 2, 1);
        destroyBin.AddComponent<SpawnDestroyScript>().scoreArrow = arrow.transform;

        // Show prints this platform as "start" because of its name.
        GameObject start = Solid("platform_start", 8);
        start.transform.position = new Vector3(0, -2, 0);
        var sky = new GameObject("sky");
        sky.AddComponent<DayNightScript>();
        sky.AddComponent<Animation>();
        return new[] { player, cam, arrow, start, sky };
    }

    static GameObject[] Highscore()
    {
        var highscore = new GameObject("Highscore");
        highscore.AddComponent<HighscoreScript>().backgroundImage = Asset<Texture>("background");
        return new[] { highscore };
    }

    static GameObject[] Leaderboard()
    {
        var leaderboard = new GameObject("Leaderboard");
        LeaderboardScript script = leaderboard.AddComponent<LeaderboardScript>();
        script.backgroundImage = Asset<Texture>("background");
        script.btnMenu = Asset<Texture>("btnMenu");
        script.btnReset = Asset<Texture>("btnReset");
        return new[] { leaderboard };
    }

    static T Asset<T>(string name) where T : Object, new()
    {
        // A blank object that carries only its name; GUI.Button draws a texture as "[name]", so
        // these names are what "tap" takes.
        return new T { name = name };
    }

    static GameObject Solid(string name, int layer)
    {
        var solid = new GameObject(name) { layer = layer };
        // A non-trigger collider, which is what Bin and Listed count; its 0.3 height does not
        // enter any command's offsets.
        solid.AddComponent<Collider>().size = new Vector3(1.2f, 0.3f, 1);
        return solid;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // The new child has local position zero, so it sits at the parent's position and moves
        // with it.
        child.transform.parent = parent.transform;
        return child;
    }

    // A pickup: a root with a collider on layer 10, and a child with its script, a trigger and an animation.
    static GameObject Pickup<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject pickup = Solid(name, 10);
        GameObject child = Child(pickup, name + "_trigger");
        child.AddComponent<Collider>().isTrigger = true;
        child.AddComponent<Animation>();
        child.AddComponent<T>();
        return pickup;
    }

    static float BinTop()
    {
        // Centre plus half the height: with the camera at y 3, the bin's centre is -3 and its top
        // is -2.
        return bin.bounds.center.y + bin.bounds.extents.y;
    }

    // Reports once to the bin each collider whose object has come below its top edge.
    static void Bin()
    {
        // bin is false until Game first builds it, and again once leaving the Game scene destroys
        // it, so outside the game this does nothing.
        if (!bin)
        {
            return;
        }

        float top = BinTop();
        foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider)))
        {
            // binned.Add comes last so that only a collider that is solid and below the top is
            // recorded.
            if (!collider.isTrigger && collider.transform.position.y < top && binned.Add(collider))
            {
                bin.gameObject.SendMessage("OnTriggerEnter", collider);
            }
        }
    }

    // The platforms (layer 8) or pickups (layer 10) of the scene, from the lowest up.
    public static List<GameObject> Listed(int layer)
    {
        // Commands and Show both number through this, so their numbers agree; OrderBy is stable,
        // so objects at the same height keep their scene order.
        return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => !c.isTrigger && c.gameObject.layer == layer)
            .Select(c => c.gameObject).OrderBy(g => g.transform.position.y).ToList();
    }

    static GameObject Numbered(int layer, string number)
    {
        List<GameObject> listed = Listed(layer);
        // Numbers count from 1, so "2" gives the second lowest; a non-number, 0 or a number past
        // the end gives null, and the command is then refused.
        return int.TryParse(number, out int n) && n >= 1 && n <= listed.Count ? listed[n - 1] : null;
    }

    // Runs a frame, and one more after each that loaded a scene, so that the new scene has drawn.
    static void Step()
    {
        string scene;
        do
        {
            scene = Application.loadedLevelName;
            Engine.Frame();
        }
        while (scene != Application.loadedLevelName);
    }

    // Hands one command to the game; false when it cannot be done here, and then nothing changes.
    static bool Command(string line)
    {
        // Split at the first space only, so the argument of "type" may itself hold spaces.
        string[] words = line.Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        // The invariant culture makes "0.5" parse the same on every machine.
        bool isNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        GameObject player = GameObject.Find("player_character");
        // "grab" counts pickups (layer 10) and every other command counts platforms (layer 8);
        // this is computed for each command but used only by land, pass and grab.
        GameObject target = player == null ? null : Numbered(words[0] == "grab" ? 10 : 8, argument);
        iPhoneKeyboard keyboard = iPhoneKeyboard.current;
        switch (words[0])
        {
            case "wait" when isNumber:
                // Seconds become frames at 60 per second, rounded: "wait 1.5" runs 90 frames; zero
                // or negative runs none, though Step below still runs one.
                for (int frames = (int) Math.Round(number * 60); frames > 0; frames--)
                {
                    Engine.Frame();
                }

                break;
            // Only a button drawn in the last OnGUI pass is accepted, e.g. "tap btnStartgame"
            // matches "[btnStartgame]"; Button answers true for it in the frame that Step runs.
            case "tap" when GUI.drawn.Contains("[" + argument + "]"):
                GUI.tapped = argument;
                break;
            case "tilt" when isNumber:
                // Both the tilt sensor and the Horizontal axis are set; they keep this value until
                // the next "tilt".
                Input.acceleration = new Vector3(number, 0, 0);
                Input.axes["Horizontal"] = number;
                break;
            // Only an open keyboard that is not yet done takes the text; the whole rest of the
            // line becomes its text.
            case "type" when keyboard != null && !keyboard.done:
                keyboard.text = argument;
                keyboard.done = true;
                break;
            case "land" when target != null:
                player.transform.position = target.transform.position + new Vector3(0, 0.5f, 0);
                // The player is moved in any case, but the contact is reported only when the
                // player's and the platform's layers are not set to ignore each other.
                if (!Physics.GetIgnoreLayerCollision(player.layer, target.layer))
                {
                    player.SendMessage("OnCollisionEnter", new Collision { gameObject = target });
                }

                break;
            case "pass" when target != null:
                // The passage through a platform: entering the player's trigger and the boost
                // check, then leaving the player's trigger, all at 0.3 above the platform.
                player.transform.position = target.transform.position + new Vector3(0, 0.3f, 0);
                player.SendMessage("OnTriggerEnter", target.collider);
                player.GetComponentInChildren(typeof(BoostPlatformCheck)).gameObject.SendMessage("OnTriggerEnter", target.collider);
                player.SendMessage("OnTriggerExit", target.collider);
                break;
            case "grab" when target != null:
                // A pickup's root has no script, so the first MonoBehaviour found is the child's
                // pickup script; the player's collider is its root, non-trigger one.
                target.GetComponentInChildren(typeof(MonoBehaviour)).gameObject.SendMessage("OnTriggerEnter", player.collider);
                break;
            case "fall" when player != null:
                // One unit under the bin's top, keeping x and setting z to 0; Bin then reports the
                // player in the FixedUpdate of the frame that Step runs.
                player.transform.position = new Vector3(player.transform.position.x, BinTop() - 1, 0);
                break;
            default:
                return false;
        }

        // Every accepted command ends with a frame, so Show prints what that frame produced.
        Step();
        return true;
    }

    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName + ": " + string.Join(" | ", GUI.drawn));
        if (iPhoneKeyboard.current != null && !iPhoneKeyboard.current.done)
        {
            Console.WriteLine("keyboard open: " + iPhoneKeyboard.current.text);
        }

        GameObject player = GameObject.Find("player_character");
        if (player == null)
        {
            return;
        }

        // Once the player exists, the Game scene also holds GameCam.
        Console.WriteLine("player " + player.transform.position + ", camera at " + GameObject.Find("GameCam").transform.position.y.ToString("F2", CultureInfo.InvariantCulture));
        foreach (int layer in new[] { 8, 10 })
        {
            List<GameObject> listed = Listed(layer);
            for (int n = 0; n < listed.Count; n++)
            {
                // "(Clone)" is dropped, so a platform made by Instantiate prints under its
                // prototype's name.
                string kind = listed[n].name == "platform_start" ? "start" : listed[n].name.Replace("(Clone)", "");
                Console.WriteLine((layer == 8 ? "platform " : "pickup ") + (n + 1) + " " + kind + " " + listed[n].transform.position);
            }
        }
    }
}
