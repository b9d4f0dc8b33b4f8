/*
 * Drives the game through text commands sent to Host (load, click, tap, hit, wait, show, inspect,
 * drag, key, set) and checks the text those commands print: the scene tree from show and the
 * fields from inspect. The helpers turn that text into values: a line by its start, a bracketed
 * list, the first vector on a line, and the prefabs under Holder. The game state and PlayerPrefs
 * are shared, so tests are not run in parallel, and each test's constructor calls Host.Start
 * first. Many tests set PlayerPrefs before a load or click so the scene reads them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of the game, through the example host's commands.</summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so Host.Start runs once before each test.
    /// </summary>
    public JobTests() => Host.Start();

    /// <summary>
    /// Commands run in the given order and their outputs are joined with nothing between them, so
    /// one check can span several commands; string.Concat enumerates the Select once, so each
    /// command runs exactly once.
    /// </summary>
    internal static string Run(params string[] lines) => string.Concat(lines.Select(Host.Run));

    /// <summary>
    /// Leading spaces are trimmed, so a nested node or field matches by its name; First throws when
    /// no line matches, which fails the test.
    /// </summary>
    internal static string Line(string output, string start) => output.Split('\n').First(l => l.TrimStart().StartsWith(start));

    /// <summary>
    /// The " =" after the name keeps one field from matching another that starts with its name;
    /// "blocks = [Block 1, Block 2]" gives ["Block 1", "Block 2"], while "[]" gives one empty
    /// string, not an empty array.
    /// </summary>
    internal static string[] List(string output, string field) => Line(output, field + " =").Split('[')[1].TrimEnd(']').Split(", ");

    /// <summary>The numbers of the first "(x, y, z)" on that line.</summary>
    internal static float[] Vector(string output, string start)
    {
        var line = Line(output, start);
        // Only the first parentheses are read, and parsing uses the invariant culture so "29.5"
        // reads the same on any machine; "Ball (0, 29.5, 0)" gives [0, 29.5, 0].
        return line[(line.IndexOf('(') + 1)..line.IndexOf(')')].Split(", ").Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>Loads the level again until RandomPlacer has placed that prefab.</summary>
    internal static void LoadWith(string prefab)
    {
        // The loop body is empty: each pass reloads level 3 until show lists the prefab as a
        // direct child, and there is no limit on tries.
        while (!Run("load 3", "show").Contains("  " + prefab + " (")) { }
    }

    /// <summary>The prefabs under the Holder, in placing order.</summary>
    internal static string[] Placed(string show) => show.Split('\n').SkipWhile(l => !l.StartsWith("Holder")).Skip(1)
        .TakeWhile(l => l.StartsWith("  ")).Where(l => !l.StartsWith("   ") && !l.StartsWith("  B")).ToArray();

    /// <summary>
    /// A block takes four hits, Piece 1 to Piece 4, and the names repeat for each block; count 2
    /// gives eight hits followed by one second of waiting.
    /// </summary>
    internal static string BreakBlocks(int count) =>
        Run(Enumerable.Range(0, count * 4).Select(i => "hit Piece " + (i % 4 + 1)).Append("wait 1").ToArray());

    [Fact]
    public void MenuOpens()
    {
        PlayerPrefs.SetInt("DiamondScore", 7);
        PlayerPrefs.SetString("BallUnlock 2", "1");
        // Only button 2 has a Lock, although the key set was "BallUnlock 2": a key numbered n
        // unlocks button n + 1, and button 1 never shows a Lock.
        Assert.Contains("\"7\"\n    1 (0, 0, 0)\n    2 (0, 0, 0)\n      Lock (0, 0, 0)\n    3 (0, 0, 0)\n    Play", Run("load Menu", "show"));
    }

    [Fact]
    public void LevelSelectionOpensPassedLevelsOnly()
    {
        PlayerPrefs.SetString("1", "1");
        var show = Run("click Play", "show");
        Assert.DoesNotContain("Menu Panel", show);
        // With only level 1 marked passed, buttons 1 and 2 are open and button 3 is disabled and
        // keeps its Lock.
        Assert.Contains("    1 (0, 0, 0)\n      Label (0, 0, 0) \"1\"\n    2 (0, 0, 0)\n      Label (0, 0, 0) \"2\"\n    3 (0, 0, 0) [disabled]\n      Label (0, 0, 0) \"3\"\n      Lock", show);
        // A click on a disabled button loads no scene.
        Assert.DoesNotContain("Scene loaded", Run("click 3"));
    }

    [Fact]
    public void BackToMenuReadsDiamondsAndLocksAgain()
    {
        Run("click Play");
        // Changed while the level panel is up, so Back must read them again rather than keep what
        // the menu showed first.
        PlayerPrefs.SetInt("DiamondScore", 9);
        PlayerPrefs.SetString("BallUnlock 1", "1");
        var show = Run("click Back", "show");
        Assert.DoesNotContain("Level Panel", show);
        Assert.Contains("\"9\"\n    1 (0, 0, 0)\n    2 (0, 0, 0)\n    3 (0, 0, 0)\n      Lock", show);
    }

    [Fact]
    public void BallIsBoughtAndShownInTheLevel()
    {
        PlayerPrefs.SetInt("DiamondScore", 10);
        // Ten diamonds buy button 2: five are spent, the key for button 2 is saved as "BallUnlock
        // 1", and its Lock goes.
        Assert.Contains("\"5\"\n    1 (0, 0, 0)\n    2 (0, 0, 0)\n    3", Run("load Menu", "click 2", "show"));
        Assert.Equal((5, "1"), (PlayerPrefs.GetInt("DiamondScore"), PlayerPrefs.GetString("BallUnlock 1")));
        // The ball chosen in the menu gives its texture to both the Ball and its Ball Pieces in
        // the level.
        var ball = Run("click Play", "click 1", "inspect Ball");
        Assert.Contains("ball = Ball (texture Ball 2,", ball);
        Assert.Contains("ballpiecesTexture = Ball Pieces (texture Ball 2,", ball);
    }

    [Fact]
    public void LevelButtonLoadsItsScene() => Assert.Contains("Scene loaded: 1", Run("click Play", "click 1"));

    [Fact]
    public void LevelIsSetUp()
    {
        PlayerPrefs.SetInt("BestScore", 4);
        PlayerPrefs.SetInt("DiamondScore", 3);
        var show = Run("load 3", "show");
        var gm = Run("inspect Game Master");
        Assert.Contains("Score (0, 0, 0) \"0\"\n    Best (0, 0, 0) \"Best: 4\"\n    Diamonds (0, 0, 0) \"3\"", show);
        // The block material's colour must be one of the entries in AllColors.
        Assert.Contains(Line(gm, "blockMaterial").Split("color ")[1].TrimEnd(')'), Line(gm, "AllColors"));
        Assert.Contains("blocks = [Block 1, Block 2]", gm);
        var names = new[] { "Diamond", "ExtraPoint", "triangle", "Obstacle 1", "Obstacle 2", "Obstacle 3" };
        // Vertical offsets from the point for each kind, indexed like names: a Diamond sits 0.1
        // above its point, Obstacle 2 sits 0.06 below.
        var offsets = new[] { 0.1f, 0, 0, 0, -0.06f, -0.05f };
        // prefabsOccupied holds kind indices into names, locationOccupied holds zero-based point
        // indices, and Placed gives the Holder's prefab lines in the same order.
        var (kinds, points, placed) = (List(gm, "prefabsOccupied").Select(int.Parse).ToArray(), List(gm, "locationOccupied"), Placed(show));
        // Four prefabs take four different points, in any order.
        Assert.Equal(["0", "1", "2", "3"], points.Order());
        Assert.Equal(kinds.Select(k => names[k]), List(gm, "instantiatedPrefab"));
        for (var k = 0; k < 4; k++)
        {
            // Points are named from 1, hence the + 1; the trailing space stops "Point 1" from also
            // matching a longer name.
            var (point, prefab) = (Vector(show, $"Point {int.Parse(points[k]) + 1} "), Vector(placed[k], names[kinds[k]]));
            for (var i = 0; i < 3; i++) Assert.Equal(point[i] + (i == 1 ? offsets[kinds[k]] : 0), prefab[i], 0.02f);
        }
    }

    [Fact]
    public void TapStartsTheBallOnce()
    {
        var show = Run("load 1", "tap", "wait 0.5", "show");
        Assert.DoesNotContain("Start (", show);
        // "Ball (" with the bracket skips the Ball Pieces lines; after half a second the ball has
        // dropped below 30.
        Assert.True(Vector(show, "Ball (")[1] < 30);
        Assert.Contains("isKinematic = False", Run("inspect Ball"));
        // A second tap after the ball has died must print no error.
        Assert.DoesNotContain("error", Run("hit TopSpikes", "tap"));
    }

    [Fact]
    public void HitPieceScoresAndBreaksIt()
    {
        Assert.Contains("Sound: Step", Run("load 5", "tap", "hit Piece 1"));
        var show = Run("show");
        // The hit scores 1 and raises the best score to 1 as well.
        Assert.Contains("\"1\"\n    Best (0, 0, 0) \"Best : 1\"", show);
        Assert.Contains("Block Destroy(Clone)", show);
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        // Hitting Piece 1 lists the other three pieces of its block.
        Assert.Contains("destroyedBlocks = [Piece 2, Piece 3, Piece 4]", Run("inspect Block 1"));
        Assert.True(Vector(Run("inspect Ball"), "velocity")[1] > 0);
    }

    [Fact]
    public void OpeningBouncesAndIsPunched()
    {
        Assert.Contains("Sound: Step", Run("load 1", "tap", "hit Opening Object"));
        Assert.True(Vector(Run("inspect Ball"), "velocity")[1] > 0);
        // The punch pushes the piece below 30 at once, and after a second it has settled back at
        // 30.
        Assert.True(Vector(Run("show"), "Opening Object")[1] < 29.95f);
        Assert.Equal(30, Vector(Run("wait 1", "show"), "Opening Object")[1], 0.01f);
    }

    [Fact]
    public void ClearedBlockGivesWayToTheNext()
    {
        // The drag between hits turns the Holder, so that turn must be undone once the block is
        // cleared.
        Run("load 2", "tap", "hit Piece 1", "hit Piece 2", "hit Piece 3", "drag 3", "hit Piece 4");
        var show = Run("wait 0.3", "show");
        Assert.DoesNotContain("Block 1", show);
        Assert.DoesNotContain("TopSpikes", show);
        // After 0.3 s the Holder has risen to 33, and the spikes went with Block 1.
        Assert.Equal(33, Vector(show, "Holder")[1], 0.01f);
        Assert.Contains("localRotation = (0, 0, 0)", Run("inspect Holder"));
        var gm = Run("inspect Game Master");
        Assert.Contains("blocks = [Block 2]", gm);
        // New prefabs fill all four points again while the Holder shows eight prefab lines.
        Assert.Equal(["0", "1", "2", "3"], List(gm, "locationOccupied").Order());
        Assert.Equal((4, 8), (List(gm, "instantiatedPrefab").Length, Placed(show).Length));
    }

    [Fact]
    public void LastBlockPassesTheLevel()
    {
        var passed = Run("load 4", "tap") + BreakBlocks(2);
        Assert.Contains("Sound: Complete", passed);
        Assert.Contains("Ad requested", passed);
        Assert.Contains("\"Level 4 Passed\"", Run("show"));
        Assert.Equal("1", PlayerPrefs.GetString("4"));
        // After 0.3 s the Icon's scale has moved off 1.
        Assert.NotEqual(1, Vector(Run("wait 0.3", "inspect Icon"), "localScale")[0], 0.01f);
    }

    [Fact]
    public void MenuButtonReturnsWithTheNewProgress()
    {
        Run("load 1", "tap");
        BreakBlocks(2);
        Assert.Contains("Scene loaded: Menu", Run("click Menu"));
        // Level 2 now has no "[disabled]" after its coordinates, so passing level 1 opened it.
        Assert.Contains("    2 (0, 0, 0)\n      Label", Run("click Play", "show"));
    }

    [Fact]
    public void DeathRestartsTheLevel()
    {
        Assert.Contains("Sound: Brick Break", Run("load 6", "tap", "hit TopSpikes"));
        var show = Run("show");
        Assert.DoesNotContain("Ball (", show);
        // On death the ball is removed and its pieces are spawned in its place.
        Assert.Contains("Ball Pieces(Clone)", show);
        Assert.Contains("Scene loaded: 6", Run("wait 1"));
    }

    [Fact]
    public void PrefabsAreAnimated()
    {
        // Tweens start in the load's frame: 1.22 s of each when the wait ends.
        LoadWith("Diamond");
        var diamond = Run("wait 1.2", "inspect Diamond");
        // For a one-second ping-pong tween, iTween's progress at 1.22 s is 1 - |1.22 - 1| = 0.78,
        // so the Diamond stands 0.78 of its 0.5 rise above 0.6.
        Assert.Equal(0.6f + 0.5f * 0.78f, Vector(diamond, "localPosition")[1], 0.01f);
        Assert.Equal(292.8f, Vector(diamond, "localRotation")[1], 0.1f);
        LoadWith("triangle");
        // RotateBy takes whole turns, so 20 turns over 35 s are about 205.7° a second, or about
        // 251° after 1.22 s.
        Assert.Equal(20 * 360 / 35f * 1.22f, Vector(Run("wait 1.2", "inspect triangle"), "localRotation")[1], 0.1f);
        LoadWith("Obstacle 2");
        // A non-looping two-second tween is 1.22 / 2 = 0.61 of the way through, so the scale has
        // fallen by 0.61 of 0.9.
        Assert.Equal(1 - 0.9f * 0.61f, Vector(Run("wait 1.2", "inspect Obstacle 2"), "localScale")[1], 0.01f);
        LoadWith("Obstacle 3");
        Assert.Equal(65 * 0.61f, Vector(Run("wait 1.2", "inspect Obstacle 3"), "localRotation")[2], 0.1f);
    }

    [Fact]
    public void PrefabKnowsThePieceBelowIt()
    {
        var show = Run("load 3", "show");
        var first = List(Run("inspect Game Master"), "instantiatedPrefab")[0];
        // The field's value is the text after "= ".
        var below = Line(Run("inspect " + first), "belowGO").Split("= ")[1];
        Assert.StartsWith("Piece ", below);
        // The piece below matches the prefab's x and z within 0.05, while y is free.
        Assert.Equal(Vector(show, below + " ")[0], Vector(show, first + " ")[0], 0.05f);
        Assert.Equal(Vector(show, below + " ")[2], Vector(show, first + " ")[2], 0.05f);
    }

    [Fact]
    public void CameraFollowsTheBallDownOnly()
    {
        var show = Run("load 1", "tap", "wait 1", "show");
        var (camera, ball) = (Vector(show, "Main Camera"), Vector(show, "Ball ("));
        // The camera stays at x 0 and z -8, three units above the ball.
        Assert.Equal([0, ball[1] + 3, -8], camera, (a, b) => Math.Abs(a - b) < 0.02f);
        // The hit bounces the ball up, yet the camera's height doesn't change.
        Assert.Equal(camera[1], Vector(Run("hit Piece 1", "show"), "Main Camera")[1]);
    }

    [Fact]
    public void DragTurnsAboutWorldUp()
    {
        // 354 and 348 are -6° and -12° written as angles in 0..360.
        Assert.Equal(354, Vector(Run("drag 3", "inspect Ball Preview"), "localRotation")[1], 0.01f);
        Assert.Equal(348, Vector(Run("load 1", "drag 3 2", "inspect Holder"), "localRotation")[1], 0.01f);
    }

    [Fact]
    public void KeyGSavesNumberedScreenshots()
    {
        var saved = Run("load 1", "key G", "key G");
        foreach (var file in new[] { "Game_ScreenShot-1920X1080-0.png", "Game_ScreenShot-1920X1080-1.png" })
        {
            Assert.Contains("Screenshot saved: " + file, saved);
            // The files are deleted so a later run starts without them.
            File.Delete(file);
        }
        // The counter ends at 2 because each saved screenshot takes the next number.
        Assert.Equal(2, PlayerPrefs.GetInt("number"));
    }

    [Fact]
    public void EditorHelpersPlaceCirclesAndOrbit()
    {
        var show = Run("set Tower Cylinder distanceBtwCircles 2", "wait 1", "show");
        // Circle 0 stays at 0 and the rest start at 10, spaced 2 apart downwards.
        Assert.Equal([0f, 10, 8, 6], Enumerable.Range(0, 4).Select(i => Vector(show, "Circle " + i)[1]));
        var orbiter = Vector(show, "Orbiter");
        Assert.Equal(20.4, Math.Atan2(-orbiter[2], orbiter[0]) * 180 / Math.PI, 0.1);
    }

    [Fact]
    public void EffectsSpinScatterAndOrbit()
    {
        Assert.NotEqual(0, Vector(Run("load 1", "tap", "hit Piece 1", "inspect Block Destroy(Clone)"), "localRotation")[2]);
        var piece = Run("hit TopSpikes", "inspect Ball Piece 1");
        var start = Vector(piece, "localPosition");
        Assert.NotEqual(0, Vector(piece, "localRotation")[1]);
        // With gravity on, after 0.2 s the piece has moved further out in x and z and dropped
        // lower.
        var moved = Vector(Run("set Ball Piece 1 CFX_Demo_RandomDirectionTranslate gravity true", "wait 0.2", "inspect Ball Piece 1"), "localPosition");
        Assert.True(Math.Abs(moved[0]) + Math.Abs(moved[2]) > Math.Abs(start[0]) + Math.Abs(start[2]) && moved[1] < start[1]);
        var orbiting = Run("load Menu", "show");
        // In each run the show comes before the set, so stopped holds the position from just
        // before the rotation stops and later the one after a second with it off.
        var stopped = Run("wait 1", "show", "set Main Camera CFX_Demo_RotateCamera rotating false");
        var later = Run("wait 1", "show", "set Main Camera CFX_Demo_RotateCamera rotating true");
        Assert.NotEqual(Vector(orbiting, "Main Camera"), Vector(stopped, "Main Camera"));
        Assert.Equal(Vector(stopped, "Main Camera"), Vector(later, "Main Camera"));
    }
}
