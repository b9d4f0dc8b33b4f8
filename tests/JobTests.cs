using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of the game (../shared/JOBS.md), through the example host's commands.</summary>
public class JobTests
{
    public JobTests() => Host.Start();

    internal static string Run(params string[] lines) => string.Concat(lines.Select(Host.Run));

    /// <summary>The first line of a show or inspect output that starts with this text.</summary>
    internal static string Line(string output, string start) => output.Split('\n').First(l => l.TrimStart().StartsWith(start));

    /// <summary>The numbers in the first "(x, y, z)" of that line.</summary>
    internal static float[] Vector(string output, string start)
    {
        var line = Line(output, start);
        line = line[(line.IndexOf('(') + 1)..line.IndexOf(')')];
        return line.Split(", ").Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>Loads the level again until RandomPlacer has placed that prefab.</summary>
    internal static void LoadWith(string prefab, string level = "3")
    {
        while (!Run("load " + level, "show").Contains("  " + prefab + " (")) { }
    }

    /// <summary>The show lines of the prefabs that RandomPlacer put under the Holder, in placing order.</summary>
    internal static string[] Placed(string show) => show.Split('\n').SkipWhile(l => !l.StartsWith("Holder")).Skip(1)
        .TakeWhile(l => l.StartsWith("  ")).Where(l => !l.StartsWith("   ") && !l.StartsWith("  B")).ToArray();

    internal static void BreakBlock() => Run("hit Piece 1", "hit Piece 2", "hit Piece 3", "hit Piece 4");

    [Fact]
    public void MenuOpens()
    {
        PlayerPrefs.SetInt("DiamondScore", 7);
        PlayerPrefs.SetString("BallUnlock 2", "1");
        var show = Run("load Menu", "show");
        Assert.Contains("Diamonds (0, 0, 0) \"7\"", show);
        Assert.Contains("    1 (0, 0, 0)\n    2 (0, 0, 0)\n      Lock (0, 0, 0)\n    3 (0, 0, 0)\n    Play", show);
    }

    [Fact]
    public void LevelSelectionOpensPassedLevelsOnly()
    {
        PlayerPrefs.SetString("1", "1");
        var show = Run("click Play", "show");
        Assert.DoesNotContain("Menu Panel", show);
        Assert.Contains("    1 (0, 0, 0)\n      Label (0, 0, 0) \"1\"\n    2 (0, 0, 0)\n      Label (0, 0, 0) \"2\"\n    3 (0, 0, 0) [disabled]\n      Label (0, 0, 0) \"3\"\n      Lock", show);
        Assert.DoesNotContain("Scene loaded", Run("click 3"));
    }

    [Fact]
    public void BackToMenuReadsDiamondsAndLocksAgain()
    {
        Run("click Play");
        PlayerPrefs.SetInt("DiamondScore", 9);
        PlayerPrefs.SetString("BallUnlock 1", "1");
        var show = Run("click Back", "show");
        Assert.DoesNotContain("Level Panel", show);
        Assert.Contains("Diamonds (0, 0, 0) \"9\"\n    1 (0, 0, 0)\n    2 (0, 0, 0)\n    3 (0, 0, 0)\n      Lock", show);
    }

    [Fact]
    public void BallIsBoughtAndShownInTheLevel()
    {
        PlayerPrefs.SetInt("DiamondScore", 10);
        var show = Run("load Menu", "click 2", "show");
        Assert.Contains("Diamonds (0, 0, 0) \"5\"\n    1 (0, 0, 0)\n    2 (0, 0, 0)\n    3", show);
        Assert.Equal((5, "1"), (PlayerPrefs.GetInt("DiamondScore"), PlayerPrefs.GetString("BallUnlock 1")));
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
        Assert.Contains("Score (0, 0, 0) \"0\"", show);
        Assert.Contains("Best (0, 0, 0) \"Best: 4\"", show);
        Assert.Contains("Diamonds (0, 0, 0) \"3\"", show);
        var color = Line(gm, "blockMaterial").Split("color ")[1].TrimEnd(')');
        Assert.Contains(color, Line(gm, "AllColors"));
        Assert.Contains("blocks = [Block 1, Block 2]", gm);
        Assert.Contains("baseBlock = BaseBlock", gm);
        var placed = Line(gm, "instantiatedPrefab").Split('[')[1].TrimEnd(']').Split(", ");
        Assert.Equal(4, placed.Length);
        var offsets = new[] { 0.1f, 0, 0, 0, -0.06f, -0.05f };
        var names = new[] { "Diamond", "ExtraPoint", "triangle", "Obstacle 1", "Obstacle 2", "Obstacle 3" };
        var kinds = Line(gm, "prefabsOccupied").Split('[')[1].TrimEnd(']').Split(", ").Select(int.Parse).ToArray();
        var points = Line(gm, "locationOccupied").Split('[')[1].TrimEnd(']').Split(", ").Select(int.Parse).ToArray();
        Assert.Equal(new[] { 0, 1, 2, 3 }, points.Order());
        var prefabs = Placed(show);
        for (var k = 0; k < 4; k++)
        {
            Assert.Equal(names[kinds[k]], placed[k]);
            var (point, prefab) = (Vector(show, $"Point {points[k] + 1} "), Vector(prefabs[k], placed[k]));
            for (var i = 0; i < 3; i++) Assert.Equal(point[i] + (i == 1 ? offsets[kinds[k]] : 0), prefab[i], 0.02f);
        }
    }

    [Fact]
    public void TapStartsTheBallOnce()
    {
        var show = Run("load 1", "tap", "wait 0.5", "show");
        Assert.DoesNotContain("Start (", show);
        Assert.True(Vector(show, "Ball (")[1] < 30);
        Assert.Contains("isKinematic = False", Run("inspect Ball"));
        Assert.DoesNotContain("error", Run("hit TopSpikes", "tap"));
    }

    [Fact]
    public void HitPieceScoresAndBreaksIt()
    {
        var hit = Run("load 5", "tap", "hit Piece 1");
        Assert.Contains("Sound: Step", hit);
        var show = Run("show");
        Assert.Contains("Score (0, 0, 0) \"1\"", show);
        Assert.Contains("Best (0, 0, 0) \"Best : 1\"", show);
        Assert.Contains("Block Destroy(Clone)", show);
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        Assert.Contains("destroyedBlocks = [Piece 2, Piece 3, Piece 4]", Run("inspect Block 1"));
        Assert.True(Vector(Run("inspect Ball"), "velocity")[1] > 0);
    }

    [Fact]
    public void OpeningBouncesAndIsPunched()
    {
        Assert.Contains("Sound: Step", Run("load 1", "tap", "hit Opening Object"));
        Assert.True(Vector(Run("inspect Ball"), "velocity")[1] > 0);
        Assert.True(Vector(Run("show"), "Opening Object")[1] < 29.95f);
        Assert.Equal(30, Vector(Run("wait 1", "show"), "Opening Object")[1], 0.01f);
    }

    [Fact]
    public void ClearedBlockGivesWayToTheNext()
    {
        Run("load 2", "tap", "hit Piece 1", "hit Piece 2", "hit Piece 3", "drag 3", "hit Piece 4");
        var show = Run("wait 0.3", "show");
        Assert.DoesNotContain("Block 1", show);
        Assert.DoesNotContain("TopSpikes", show);
        Assert.Equal(33, Vector(show, "Holder")[1], 0.01f);
        Assert.Contains("localRotation = (0, 0, 0)", Run("inspect Holder"));
        var gm = Run("inspect Game Master");
        Assert.Contains("blocks = [Block 2]", gm);
        var points = Line(gm, "locationOccupied").Split('[')[1].TrimEnd(']').Split(", ").Select(int.Parse);
        Assert.Equal(new[] { 0, 1, 2, 3 }, points.Order());
        Assert.Equal(4, Line(gm, "instantiatedPrefab").Split(", ").Length);
        Assert.Equal(8, Placed(show).Length);
    }

    internal static string PassLevel(string level)
    {
        Run("load " + level, "tap");
        BreakBlock();
        BreakBlock();
        return Run("wait 1");
    }

    [Fact]
    public void LastBlockPassesTheLevel()
    {
        var passed = PassLevel("4");
        Assert.Contains("Sound: Complete", passed);
        Assert.Contains("Ad requested", passed);
        Assert.Contains("Completed (0, 0, 0) \"Level 4 Passed\"", Run("show"));
        Assert.Equal("1", PlayerPrefs.GetString("4"));
        Assert.NotEqual(1, Vector(Run("wait 0.3", "inspect Icon"), "localScale")[0], 0.01f);
    }

    [Fact]
    public void MenuButtonReturnsWithTheNewProgress()
    {
        PassLevel("1");
        Assert.Contains("Scene loaded: Menu", Run("click Menu"));
        Assert.Contains("    2 (0, 0, 0)\n      Label", Run("click Play", "show"));
    }

    [Fact]
    public void DeathRestartsTheLevel()
    {
        Assert.Contains("Sound: Brick Break", Run("load 6", "tap", "hit TopSpikes"));
        var show = Run("show");
        Assert.DoesNotContain("Ball (", show);
        Assert.Contains("Ball Pieces(Clone)", show);
        Assert.Contains("Scene loaded: 6", Run("wait 1"));
    }

    [Fact]
    public void PrefabsAreAnimated()
    {
        LoadWith("Diamond");
        // Tweens start in the load's frame: 1.22 s of each when the wait ends.
        var diamond = Run("wait 1.2", "inspect Diamond");
        Assert.Equal(0.6f + 0.5f * 0.78f, Vector(diamond, "localPosition")[1], 0.01f);
        Assert.Equal(292.8f, Vector(diamond, "localRotation")[1], 0.1f);
        LoadWith("triangle");
        Assert.NotEqual(0, Vector(Run("wait 1.2", "inspect triangle"), "localRotation")[1], 1f);
        LoadWith("Obstacle 2");
        Assert.Equal(1 - 0.9f * 0.61f, Vector(Run("wait 1.2", "inspect Obstacle 2"), "localScale")[1], 0.01f);
        LoadWith("Obstacle 3");
        Assert.Equal(65 * 0.61f, Vector(Run("wait 1.2", "inspect Obstacle 3"), "localRotation")[2], 0.1f);
    }

    [Fact]
    public void PrefabKnowsThePieceBelowIt()
    {
        Run("load 3");
        var first = Line(Run("inspect Game Master"), "instantiatedPrefab").Split('[')[1].Split(',')[0].TrimEnd(']');
        var below = Line(Run("inspect " + first), "belowGO").Split("= ")[1];
        Assert.StartsWith("Piece ", below);
        var show = Run("show");
        Assert.Equal(Vector(show, below + " ")[0], Vector(show, first + " ")[0], 0.05f);
        Assert.Equal(Vector(show, below + " ")[2], Vector(show, first + " ")[2], 0.05f);
    }

    [Fact]
    public void CameraFollowsTheBallDownOnly()
    {
        var show = Run("load 1", "tap", "wait 1", "show");
        var (camera, ball) = (Vector(show, "Main Camera"), Vector(show, "Ball ("));
        Assert.Equal(new[] { 0, ball[1] + 3, -8 }, camera, (a, b) => Math.Abs(a - b) < 0.02f);
        Assert.Equal(camera[1], Vector(Run("hit Piece 1", "show"), "Main Camera")[1]);
    }

    [Fact]
    public void DragTurnsAboutWorldUp()
    {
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
            Assert.True(File.Exists(file));
            File.Delete(file);
        }
        Assert.Equal(2, PlayerPrefs.GetInt("number"));
    }

    [Fact]
    public void EditorHelpersPlaceCirclesAndOrbit()
    {
        var show = Run("set Tower Cylinder distanceBtwCircles 2", "wait 1", "show");
        Assert.Equal(new[] { 0f, 10, 8, 6 }, Enumerable.Range(0, 4).Select(i => Vector(show, "Circle " + i)[1]));
        var orbiter = Vector(show, "Orbiter");
        Assert.Equal(20.4, Math.Atan2(-orbiter[2], orbiter[0]) * 180 / Math.PI, 0.1);
    }

    [Fact]
    public void EffectsSpinScatterAndOrbit()
    {
        Assert.NotEqual(0, Vector(Run("load 1", "tap", "hit Piece 1", "inspect Block Destroy(Clone)"), "localRotation")[2]);
        Run("hit TopSpikes");
        var start = Vector(Run("inspect Ball Piece 1"), "localPosition");
        Run("set Ball Piece 1 CFX_Demo_RandomDirectionTranslate gravity true");
        var moved = Vector(Run("wait 0.2", "inspect Ball Piece 1"), "localPosition");
        Assert.True(Math.Abs(moved[0]) + Math.Abs(moved[2]) > Math.Abs(start[0]) + Math.Abs(start[2]));
        Assert.True(moved[1] < start[1]);
        var camera = Run("load Menu", "wait 1", "show");
        Assert.NotEqual(Vector(camera, "Main Camera")[0], Vector(Run("wait 1", "show"), "Main Camera")[0]);
        var stopped = Run("set Main Camera CFX_Demo_RotateCamera rotating false", "show");
        var later = Run("wait 1", "show", "set Main Camera CFX_Demo_RotateCamera rotating true");
        Assert.Equal(Vector(stopped, "Main Camera"), Vector(later, "Main Camera"));
    }
}
