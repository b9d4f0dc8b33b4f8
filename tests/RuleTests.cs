/*
 * Checks the rules behind the flows in JobTests, reusing its helpers through using static: when a
 * ball can be bought or chosen, what pickups score and take, the hit branch that starts at level
 * 33, that a passed level doesn't kill the ball, and where swinging obstacles turn back.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
    public RuleTests() => Host.Start();

    [Fact]
    public void BallIsBoughtOnlyWithAPositiveMultipleOfFiveAndChosenFreeOnceUnlocked()
    {
        static string Texture() => Line(Run("click Play", "click 1", "inspect Ball"), "ball =");
        // With no diamonds, a click on locked button 2 spends nothing and leaves its Lock.
        Assert.Contains("    2 (0, 0, 0)\n      Lock", Run("click 2", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("DiamondScore"));
        PlayerPrefs.SetInt("DiamondScore", 7);
        // Seven diamonds don't buy button 3, while button 1 is chosen for free.
        var show = Run("load Menu", "click 1", "click 3", "show");
        Assert.Contains("\"7\"", show);
        Assert.Contains("    3 (0, 0, 0)\n      Lock", show);
        Assert.Contains("texture Ball 1,", Texture());
        PlayerPrefs.SetString("BallUnlock 2", "1");
        PlayerPrefs.SetInt("DiamondScore", 10);
        // Button 3, unlocked by "BallUnlock 2", is chosen without spending any of the ten
        // diamonds.
        Assert.Contains("\"10\"", Run("load Menu", "click 3", "show"));
        Assert.Contains("texture Ball 3,", Texture());
    }

    [Fact]
    public void PickupsScoreAndTakeThePieceBelow()
    {
        LoadWith("ExtraPoint");
        Assert.Contains("Sound: Extra Point", Run("tap", "hit ExtraPoint"));
        // An ExtraPoint scores 2 and takes the piece below it, leaving three pieces in the list.
        Assert.Contains("Score (0, 0, 0) \"2\"", Run("show"));
        Assert.Equal(3, List(Run("inspect Block 1"), "destroyedBlocks").Length);
        LoadWith("Diamond");
        Assert.DoesNotContain("Sound", Run("tap", "hit Diamond"));
        // A Diamond plays no sound and scores 1; Best still shows the 2 from the ExtraPoint.
        Assert.Contains("Score (0, 0, 0) \"1\"\n    Best (0, 0, 0) \"Best: 2\"\n    Diamonds (0, 0, 0) \"1\"", Run("show"));
        Assert.Equal(1, PlayerPrefs.GetInt("DiamondScore"));
        Assert.Equal(3, List(Run("inspect Block 1"), "destroyedBlocks").Length);
    }

    [Fact]
    public void AboveLevel32AHitPieceTakesItsPrefabAlong()
    {
        foreach (var (level, left) in new[] { ("32", 4), ("33", 3) })
        {
            Run("load " + level, "tap", "hit Piece 1");
            // A hit on Piece 1 leaves all four prefabs at level 32 but only three at 33.
            Assert.Equal(left, List(Run("inspect Game Master"), "instantiatedPrefab").Length);
            Assert.Equal(left, Placed(Run("show")).Length);
            Assert.Contains("destroyedBlocks = [Piece 2, Piece 3, Piece 4]", Run("inspect Block 1"));
        }
    }

    [Fact]
    public void NoDeathOnceTheLevelIsPassed()
    {
        LoadWith("Obstacle 1");
        Run("tap");
        BreakBlocks(2);
        // Once both blocks are broken, hitting an obstacle plays no break sound and the ball
        // stays.
        Assert.DoesNotContain("Brick Break", Run("hit Obstacle 1", "wait 1"));
        Assert.Contains("Ball (", Run("show"));
    }

    [Fact]
    public void SwingingObstacleTurnsBackAtItsBounds()
    {
        LoadWith("Obstacle 3");
        var start = Vector(Run("inspect Obstacle 3"), "localRotation")[1] - 0.4f;
        var samples = Enumerable.Range(0, 60).Select(_ => Run("wait 0.1", "inspect Obstacle 3")).ToList();
        var turned = samples.Select(s => Vector(s, "localRotation")[1] - start).ToList();
        Assert.InRange(turned.Max(), 15, 21);
        Assert.InRange(turned.Min(), -16, -14);
        // The obstacle stays 1.5 from the axis while it swings.
        Assert.All(samples.Select(s => Vector(s, "localPosition")), p => Assert.Equal(1.5, Math.Sqrt(p[0] * p[0] + p[2] * p[2]), 0.01));
        new GameObject("Wall").AddComponent<wallAnimator>().endingAngle = 15;
        var yaws = Enumerable.Range(0, 60).Select(_ => Vector(Run("wait 0.1", "inspect Wall"), "localRotation")[1]);
        // DeltaAngle turns a yaw such as 345 into -15 so the minimum can be checked.
        Assert.InRange(yaws.Min(y => Mathf.DeltaAngle(0, y)), -16, -14);
    }
}
