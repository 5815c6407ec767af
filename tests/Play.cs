using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as a player does: a fresh start in a folder of its own, fed typed commands. The commands
// are read one at a time, so a test's own lines between them run after the previous command is done.
public abstract class Play : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    StringWriter printed = new StringWriter();

    protected Play()
    {
        Directory.SetCurrentDirectory(folder);
    }

    public void Dispose()
    {
        Vungle.advertAvailable = false;
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(folder, true);
    }

    protected string output
    {
        get { return printed.ToString(); }
    }

    protected string Start(IEnumerable<string> commands)
    {
        TextWriter console = Console.Out;
        printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Program.Run(new Typist(commands.GetEnumerator()));
        }
        finally
        {
            Console.SetOut(console);
        }

        return output;
    }

    protected string Start(string commands)
    {
        return Start(commands.Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    // Enters the game with every platform offering a pickup, again until the spawn is ready.
    protected static IEnumerable<string> Enter(Func<bool> ready)
    {
        yield return "wait 1";
        Settings.powerupSpawnPercentage = 100;
        yield return "tap btnStartgame";
        while (!ready())
        {
            yield return "tap btnMenu";
            yield return "tap btnStartgame";
        }
    }

    protected static GameSettingsScript Settings
    {
        get { return (GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)); }
    }

    protected static Vector3 Player
    {
        get { return GameObject.Find("player_character").transform.position; }
    }

    protected static float CameraY
    {
        get { return GameObject.Find("GameCam").transform.position.y; }
    }

    protected static List<GameObject> Listed(string kind)
    {
        return Program.Listed(8).Concat(Program.Listed(10)).Where(g => g.name.StartsWith(kind)).ToList();
    }

    protected static int Number(GameObject g)
    {
        return Program.Listed(g.layer).IndexOf(g) + 1;
    }

    // The number of the lowest platform above the player.
    protected static int Above()
    {
        return Program.Listed(8).FindIndex(p => p.transform.position.y > Player.y) + 1;
    }

    protected int Count(string text)
    {
        return output.Split(text).Length - 1;
    }

    // What each printed screen showed after the scene's name; Scenes gives the names.
    protected List<string> Shown(string scene)
    {
        return output.Split('\n').Where(l => l.StartsWith("scene " + scene + ": ")).Select(l => l.Substring(scene.Length + 8)).ToList();
    }

    // The score that each printed game screen showed.
    protected List<string> Scores()
    {
        return Shown("Game").Select(s => s.Split(" | ")[0]).ToList();
    }

    protected List<string> Scenes()
    {
        return output.Split('\n').Where(l => l.StartsWith("scene ")).Select(l => l.Substring(6, l.IndexOf(':') - 6)).ToList();
    }

    class Typist : TextReader
    {
        readonly IEnumerator<string> lines;

        public Typist(IEnumerator<string> lines)
        {
            this.lines = lines;
        }

        public override string ReadLine()
        {
            return lines.MoveNext() ? lines.Current : null;
        }
    }
}
