/*
 * Checks the rules behind the game's jobs directly: the highscore merge, a window of recent
 * platforms shared by landing and the rocket boost, the video ad schedule, and the spawn pattern
 * of movers and pickups. Like the job tests, it plays command scripts through Play, seeds the
 * preferences file before Start, and reads back PlayerPrefs, the printed scores or live objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, where a job's own test would miss a fault.
public class RuleTests : Play
{
    [Fact]
    public void HighscoreMergePlacesATieAboveLeavesOutALowScoreAndKeepsTheTableSize()
    {
        // The table is seeded with ten entries scoring 10 down to 1. A run scoring 5, from
        // platforms 2 to 6, ties n5 and goes above it, pushing n9 off the end. A run scoring 0
        // ranks below every entry and is left out, so no eleventh name appears.
        File.WriteAllLines("PlayerPrefs.txt", Enumerable.Range(0, 10).SelectMany(i => new[] { "name" + i + "=n" + i, "score" + i + "=" + (10 - i) }));
        Start("wait 1\ntap btnStartgame\nland 2\nland 3\nland 4\nland 5\nland 6\nfall\ntype Tie\ntap btnMenu\ntap btnStartgame\nfall\ntype Low");
        string[] expected = { "n0 10", "n1 9", "n2 8", "n3 7", "n4 6", "Tie 5", "n5 5", "n6 4", "n7 3", "n8 2" };
        Assert.Equal(expected, Enumerable.Range(0, 10).Select(i => PlayerPrefs.GetString("name" + i) + " " + PlayerPrefs.GetInt("score" + i)));
        Assert.Equal("", PlayerPrefs.GetString("name10"));
    }

    [Fact]
    public void LandingAndTheBoostShareOneWindowOfRecentPlatforms()
    {
        IEnumerable<string> Commands()
        {
            foreach (string command in Enter(() => Listed("rocket").Count > 0))
            {
                yield return command;
            }

            // With platformCount at 1, a platform scores again once another has counted after it,
            // but not twice in a row. Passing first, second, first, first shows 700, then 800
            // twice, and the landings after the boost follow the same rule: 800, 900, 1000.
            Settings.platformCount = 1;
            GameObject first = Program.Listed(8)[1], second = Program.Listed(8)[2];
            yield return "grab " + Number(Listed("rocket")[0]);
            yield return "pass " + Number(first);
            yield return "pass " + Number(second);
            yield return "pass " + Number(first);
            yield return "pass " + Number(first);
            yield return "wait 2";
            yield return "land " + Number(first);
            yield return "land " + Number(second);
            yield return "land " + Number(first);
        }

        Start(Commands());
        string[] scores = { "500", "600", "700", "800", "800", "800", "800", "900", "1000" };
        Assert.Equal(scores, Scores().TakeLast(9));
    }

    [Fact]
    public void AVungleVideoPlaysOnlyOnAMultipleOfThree()
    {
        // The flag stays set through both launches. The saved count of 3 shows the video and skips
        // the PlayHaven request, while the next launch, at count 4, reports no video and makes
        // that request instead.
        Vungle.advertAvailable = true;
        File.WriteAllText("PlayerPrefs.txt", "totalMatches=3");
        Start("");
        Assert.Contains("Vungle: displayAdvert", output);
        Assert.DoesNotContain("PlayHaven", output);
        Start("");
        Assert.Contains("Vungle: no video available\nPlayHaven: Request main_menu", output);
    }

    [Fact]
    public void SpawnsKeepMoversAndPickupsApart()
    {
        // Keeps one letter per instance id over thirty rounds of climbing to the top platform, so
        // an object is recorded once however many rounds it stays listed.
        var seen = new SortedDictionary<int, string>();
        IEnumerable<string> Commands()
        {
            foreach (string command in Enter(() => true))
            {
                yield return command;
            }

            for (int n = 0; n < 30; n++)
            {
                foreach (GameObject g in Program.Listed(8).Concat(Program.Listed(10)).Where(g => g.name != "platform_start"))
                {
                    seen[g.GetInstanceID()] = g.layer == 10 ? "*" : g.name.Substring(0, 1);
                }

                yield return "land 9";
                yield return "wait 1";
            }
        }

        // In the order of spawning: p plain, h horizontal, v vertical, * a pickup beside the platform before it.
        Start(Commands());
        string spawned = string.Concat(seen.Values);
        // After removing pickups, no two movers may stand next to each other. No pickup may sit
        // beside a horizontal mover, and no two platforms in a row may both carry a pickup.
        Assert.Matches("^[phv]{2}", spawned);
        Assert.Contains("*", spawned);
        Assert.DoesNotMatch("[hv][hv]", spawned.Replace("*", ""));
        Assert.DoesNotMatch(@"h\*|\*[phv]\*", spawned);
    }
}
