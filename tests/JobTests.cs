/*
 * Drives the game end to end through Play's Start, feeding each test a script of player commands
 * and then checking the printed log, the list of printed scenes, the saved preferences file and
 * live scene objects. A command string is split on newlines. Tests that must read state partway
 * through yield their commands from a local iterator, so the code between two yields runs only
 * after the earlier command is done. Each test starts in a fresh folder, so a preferences file
 * written before Start acts as earlier saved data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each job of the game, run from the start with a player's commands.
public class JobTests : Play
{
    [Fact]
    public void OpeningHoldsOneSecondThenTheMenuKeepsSettingsAndAds()
    {
        // The two waits add up to one second and the splash is printed twice, so the menu appears
        // only once a full second has passed; the settings and ads objects must survive the scene
        // changes.
        Start("wait 0.9\nwait 0.1\ntap btnStartgame");
        Assert.Equal(new[] { "Splash", "Splash", "Menu", "Game" }, Scenes());
        Assert.NotNull(GameObject.Find("GameSettings"));
        Assert.NotNull(GameObject.Find("AdsManager"));
    }

    [Fact]
    public void AdsAskPlayHavenFromTheFourthLaunch()
    {
        // With no saved data the launch count starts at zero, and the first three launches print
        // 0, 1 and 2 with no PlayHaven request.
        for (int launch = 0; launch < 3; launch++)
        {
            // Start returns the same log that output reads, and each Start replaces it, so both
            // checks see this launch alone.
            Assert.Contains("totalMatches: " + launch, Start(""));
            Assert.DoesNotContain("PlayHaven", output);
        }

        Start("");
        // The fourth launch prints a count of 3, then the failed video check, then the main_menu
        // request, in that order.
        Assert.Contains("totalMatches: 3\nVungle: no video available\nPlayHaven: Request main_menu", output);
    }

    [Fact]
    public void MenuOpensGameAndLeaderboardAndResetsTheLastScore()
    {
        // Each landing prints the game screen again, which is why Game appears twice; landing on
        // platform 2 scores one point, and that point is left in the menu's copy while the
        // settings score goes back to 0.
        Start("wait 1\ntap btnStartgame\nland 2\ntap btnMenu\ntap btnHighscore");
        Assert.Equal(new[] { "Splash", "Menu", "Game", "Game", "Menu", "Leaderboard" }, Scenes());
        Assert.Equal(1, MenuScript.playerScore);
        Assert.Equal(0, Settings.playerScore);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
    }

    [Fact]
    public void PlatformsRiseWithTheArrowAtTheBestScoreAndAreReplacedOnTop()
    {
        // A saved best score of 3 should put the score arrow level with platform index 3, the
        // fourth one.
        File.WriteAllText("PlayerPrefs.txt", "score0=3");
        List<GameObject> first = null;
        float[] heights = null;
        float arrowY = 0;
        IEnumerable<string> Commands()
        {
            yield return "wait 1";
            yield return "tap btnStartgame";
            first = Program.Listed(8);
            heights = first.Select(p => p.transform.position.y).ToArray();
            arrowY = GameObject.Find("scoreArrow").transform.position.y;
            yield return "land 9";
            yield return "wait 3";
        }

        Start(Commands());
        Assert.Equal(9, first.Count);
        // Platform index 1 stands at 1.9. Each later gap is 3.3 after a vertical mover and 1.8
        // otherwise, so a plain platform at 1.9 puts the next one at 3.7.
        Assert.Equal(1.9f, heights[1], 0.01f);
        for (int n = 2; n < 9; n++)
        {
            Assert.Equal(first[n - 1].name.StartsWith("vertical") ? 3.3f : 1.8f, heights[n] - heights[n - 1], 0.01f);
        }

        Assert.Equal(heights[3], arrowY, 0.01f);
        List<GameObject> now = Program.Listed(8);
        Assert.Equal(9, now.Count);
        // A destroyed Unity object converts to false, so the starting platform is gone after
        // climbing to the ninth; the list still holds nine because a new top platform replaced it.
        Assert.False(first[0]);
        Assert.True(now[8].transform.position.y > heights[8]);
        Assert.All(now, p => Assert.True(p.transform.position.y > CameraY - 5));
    }

    [Fact]
    public void LandingBouncesAndScoresANewPlatformOnce()
    {
        // Start screen 0, land on platform 1 for 0, first land on platform 2 for 100, a repeat
        // landing on it for no gain, passing platform 3 for no gain, then landing on it for 200.
        // The four landings give four jump sounds, and passing makes none.
        Start("wait 1\ntap btnStartgame\nland 1\nland 2\nland 2\npass 3\nland 3");
        Assert.Equal(new[] { "0", "0", "100", "100", "100", "200" }, Scores());
        Assert.Equal(4, Count("sound jump"));
        Assert.Contains("sound jump at " + Player + "\n", output);
        Assert.Equal(20, GameObject.Find("player_character").rigidbody.velocity.y, 0.01f);
    }

    [Fact]
    public void TiltSteersUpToTheLevelsEdges()
    {
        // A 0.8 tilt carries the player to the right edge near 3 within two seconds and a -0.8
        // tilt to the left edge near -3 within five. After re-entering with simulateAccelerometer
        // set, the player again ends at the left edge.
        float right = 0, left = 0;
        IEnumerable<string> Commands()
        {
            yield return "wait 1";
            yield return "tap btnStartgame";
            yield return "tilt 0.8";
            yield return "wait 2";
            right = Player.x;
            yield return "tilt -0.8";
            yield return "wait 5";
            left = Player.x;
            yield return "tap btnMenu";
            Settings.simulateAccelerometer = true;
            yield return "tap btnStartgame";
            yield return "wait 2";
        }

        Start(Commands());
        Assert.InRange(right, 3, 3.1f);
        Assert.InRange(left, -3.1f, -3);
        Assert.InRange(Player.x, -3.1f, -3);
    }

    [Fact]
    public void StarAddsFiveAndGoesHalfASecondLater()
    {
        GameObject star = null;
        bool kept = false;
        Vector3 at = Vector3.zero;
        IEnumerable<string> Commands()
        {
            // Enter goes back to the menu and re-enters until a star exists. kept is read right
            // after the grab, so the star is still there then and gone half a second later.
            foreach (string command in Enter(() => Listed("star").Count > 0))
            {
                yield return command;
            }

            star = Listed("star")[0];
            at = star.transform.position;
            yield return "grab " + Number(star);
            kept = star;
            yield return "wait 0.5";
        }

        Start(Commands());
        Assert.True(kept);
        Assert.False(star);
        // The screen shows ten times the points times ten, so the star's five points appear as
        // 500.
        Assert.Equal("500", Scores().Last());
        // The sound is logged at the star's position from before the pickup, then the pickup
        // animation plays.
        Assert.Contains("sound star at " + at + "\nanimation StarPickedUp on star_trigger", output);
    }

    [Fact]
    public void RocketBoostsOnceForItsLengthThenAllReturns()
    {
        bool snapped = false;
        Vector3 at = Vector3.zero;
        IEnumerable<string> Commands()
        {
            foreach (string command in Enter(() => Listed("rocket").Count > 1))
            {
                yield return command;
            }

            // at records the player's position before the first grab. The single rocket sound
            // counted below must be logged there, so the second grab, made a second later, starts
            // no boost of its own.
            GameObject second = Listed("rocket")[1];
            at = Player;
            yield return "grab " + Number(Listed("rocket")[0]);
            yield return "wait 1";
            yield return "grab " + Number(second);
            yield return "pass " + Above();
            yield return "land " + Above();
            // During the boost the camera sits at the player's height, within 0.01.
            snapped = Math.Abs(CameraY - Player.y) < 0.01f;
            // After 1.1 more seconds the boost is over. This landing makes the only jump sound
            // counted below, so the landing made during the boost made none.
            yield return "wait 1.1";
            yield return "land " + Above();
        }

        Start(Commands());
        Assert.True(snapped);
        Assert.Equal(5 + 5 + 1 + 1, Settings.playerScore);
        Assert.Equal(1, Count("sound rocket at " + at));
        Assert.Equal(2, Count("particles off"));
        Assert.Equal(1, Count("sound jump"));
        // Two particle shutoffs and a smoothTime back at 0.5 show that the boost's effects were
        // undone.
        Assert.Equal(0.5f, ((CameraScript) GameObject.Find("GameCam").GetComponent(typeof(CameraScript))).smoothTime);
    }

    [Fact]
    public void CameraFollowsUpOnlyAndTheScreenShowsScorePauseAndMenu()
    {
        float lagging = 0, caught = 0, stayed = 0;
        string frozen = null;
        // Joins the camera height with every platform's position, so one string comparison proves
        // that nothing moved during the pause.
        string Positions() => CameraY + string.Concat(Program.Listed(8).Select(p => p.transform.position));
        IEnumerable<string> Commands()
        {
            yield return "wait 1";
            yield return "tap btnStartgame";
            for (int n = 2; n <= 8; n++)
            {
                yield return "land " + n;
            }

            // Landing on platforms 2 to 8 at once leaves the camera more than 5 below the player.
            // Two seconds later the gap is under 0.1, and landing back on platform 1 must not
            // lower the camera at all.
            lagging = Player.y - CameraY;
            yield return "wait 2";
            caught = Player.y - CameraY;
            stayed = CameraY;
            yield return "land 1";
            yield return "wait 1";
            stayed -= CameraY;
            yield return "tap btnPause";
            frozen = Positions();
            yield return "wait 1";
            Assert.Equal(frozen, Positions());
            yield return "tap btnPause";
            yield return "tap btnMenu";
        }

        Start(Commands());
        Assert.Contains("700", Scores());
        Assert.True(lagging > 5);
        Assert.InRange(caught, 0, 0.1f);
        Assert.Equal(0, stayed);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Menu", Scenes().Last());
    }

    [Fact]
    public void MoversPatrolInsideTheLevelAndTheirRise()
    {
        var xs = new List<float>();
        var ys = new List<float>();
        float bottom = 0;
        IEnumerable<string> Commands()
        {
            foreach (string command in Enter(() => Listed("horizontal").Count > 0 && Listed("vertical").Count > 0))
            {
                yield return command;
            }

            Transform horizontal = Listed("horizontal")[0].transform, vertical = Listed("vertical")[0].transform;
            bottom = vertical.position.y;
            // Samples both movers every 0.1 s for four seconds. The horizontal one sweeps to
            // within 0.3 of both edges at ±3, and the vertical one rises 1.4 to 1.5 above where it
            // was first seen, then comes back down.
            for (int n = 0; n < 40; n++)
            {
                yield return "wait 0.1";
                xs.Add(horizontal.position.x);
                ys.Add(vertical.position.y);
            }
        }

        Start(Commands());
        Assert.InRange(xs.Min(), -3, -2.7f);
        Assert.InRange(xs.Max(), 2.7f, 3);
        Assert.InRange(ys.Min(), bottom, bottom + 0.1f);
        Assert.InRange(ys.Max(), bottom + 1.4f, bottom + 1.5f);
    }

    [Fact]
    public void SkyTurnsToNightOnceWhenTheScoreReachesTwenty()
    {
        // Each of the 22 rounds lands on the top platform and waits, for 100 on screen. The sky
        // blend must play once, and the game screen printed right after it must show 2000, twenty
        // points.
        Start(new[] { "wait 1", "tap btnStartgame" }.Concat(Enumerable.Repeat("land 9\nwait 2", 22)).SelectMany(c => c.Split('\n')));
        Assert.Equal(1, Count("animation BlendTexture on sky"));
        Assert.StartsWith("scene Game: 2000 ", output.Split("animation BlendTexture on sky\n")[1]);
        Assert.Equal("2200", Scores().Last());
    }

    [Fact]
    public void FallingIntoTheBinOpensTheHighscoreScreen()
    {
        Start("wait 1\ntap btnStartgame\nfall");
        Assert.Equal("Highscore", Scenes().Last());
    }

    [Fact]
    public void HighscoreEntryNamesAndSavesTheScore()
    {
        // The name keyboard opens empty the first time, then prefilled with the last name typed.
        // An empty entry is saved as Player, which is prefilled the next time.
        Start("wait 1\ntap btnStartgame\nland 2\nfall\ntype Alice\ntap btnMenu\ntap btnStartgame\nfall\ntype \n"
            + "tap btnMenu\ntap btnStartgame\nland 2\nland 3\nfall\ntype Bartholomew Smith");
        Assert.Equal(new[] { "", "Alice", "Player" }, output.Split('\n').Where(l => l.StartsWith("keyboard open: ")).Select(l => l.Substring(15)));
        Assert.Equal("Leaderboard", Scenes().Last());
        string[] table = File.ReadAllLines("PlayerPrefs.txt");
        // The table is ordered by score, 2, 1, 0, and the long name is cut to its first ten
        // characters.
        Assert.Equal(new[] { "name0=Bartholome", "score0=2", "name1=Alice", "score1=1", "name2=Player", "score2=0" }, table.Where(l => l.StartsWith("name") || l.StartsWith("score")).Take(6));
    }

    [Fact]
    public void LeaderboardListsTheTableOrNoHighscores()
    {
        // Before any score is saved the leaderboard shows No Highscores. After one saved round it
        // lists rank, name and displayed score, separated by tabs.
        Start("wait 1\ntap btnHighscore\ntap btnMenu\ntap btnStartgame\nland 2\nfall\ntype Alice\ntap btnMenu");
        Assert.Equal(new[] { "No Highscores | [btnMenu]", "1. \t\tAlice\t\t\t\t100" }, Shown("Leaderboard"));
        Assert.Equal("Menu", Scenes().Last());
    }
}
