// The example host's scenes, built in code as plainly as the game's scripts need: "Menu", and a
// level for any numeric name. Art (textures, materials, sounds) is a blank placeholder with a name.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    internal static void Build(string name)
    {
        if (name == "Menu") Menu();
        else if (int.TryParse(name, out _)) Level();
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static Text MakeText(string name, GameObject parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, GameObject parent, Action click)
    {
        var b = Make(name, parent).AddComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }

    static T Prefab<T>(T component) where T : Component
    {
        Engine.Asset(component.gameObject);
        return component;
    }

    static void Menu()
    {
        var preview = Make("Ball Preview");
        Host.Set(preview.AddComponent<OnMouseRotater>(), "rotationSensitivity", 100f);
        Make("Main Camera", null, 0, 1, -10).AddComponent<CFX_Demo_RotateCamera>().rotationCenter = preview.transform;
        var tower = Make("Tower", null, 0, 0, 5);
        tower.AddComponent<Cylinder>().firstCirclePos = 10;
        for (var i = 0; i < 4; i++) Make("Circle " + i, tower, 0, -i);
        Make("Orbiter", null, 5).AddComponent<turnAroundPlacer>();

        var menu = Make("Canvas").AddComponent<Menu>();
        menu.menuPanel = Make("Menu Panel", menu.gameObject);
        menu.diamondScoreTxt = MakeText("Diamonds", menu.menuPanel);
        menu.balls = Enumerable.Range(1, 3).Select(i => MakeButton("" + i, menu.menuPanel, menu.BallSelection)).ToArray();
        foreach (var ball in menu.balls) Make("Lock", ball.gameObject);
        MakeButton("Play", menu.menuPanel, menu.ToLevelSelection);
        menu.levelSelectionPanel = Make("Level Panel", menu.gameObject);
        menu.lvls = Enumerable.Range(1, 40).Select(i => MakeButton("" + i, menu.levelSelectionPanel, menu.SelectedLevel)).ToArray();
        foreach (var level in menu.lvls)
        {
            MakeText("Label", level.gameObject, level.name);
            Make("Lock", level.gameObject);
        }
        MakeButton("Back", menu.levelSelectionPanel, menu.BackToMenu);
        menu.levelSelectionPanel.SetActive(false);
    }

    static void Level()
    {
        Make("Main Camera", null, 0, 34, -8).AddComponent<CameraController>();
        var gm = Make("Game Master").AddComponent<GameMaster>();
        var placer = gm.gameObject.AddComponent<RandomPlacer>();
        gm.gameObject.AddComponent<takeScreenShot>();
        gm.gameObject.AddComponent<AdManager>();
        gm.audioSource = gm.gameObject.AddComponent<AudioSource>();
        (gm.brickBreak, gm.complete, gm.step, gm.extraPoint) =
            (new AudioClip { name = "Brick Break" }, new AudioClip { name = "Complete" }, new AudioClip { name = "Step" }, new AudioClip { name = "Extra Point" });
        gm.blockMaterial = new Material { name = "Block" };
        gm.AllColors = [new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1)];
        placer.prefabs = new[] { ("Diamond", "Diamond"), ("ExtraPoint", "ExtraPoint"), ("triangle", "Untagged"), ("Obstacle 1", "Die"), ("Obstacle 2", "Die"), ("Obstacle 3", "Die") }
            .Select(p => Prefab(Make(p.Item1, tag: p.Item2).AddComponent<Collider>()).gameObject).ToArray();
        foreach (var prefab in placer.prefabs) prefab.AddComponent<getDownObject>();

        var canvas = Make("Canvas");
        gm.ingamePanel = Make("Ingame Panel", canvas);
        gm.startTxt = MakeText("Start", gm.ingamePanel, "Tap to start");
        gm.scoreTxt = MakeText("Score", gm.ingamePanel);
        gm.bestScoreTxt = MakeText("Best", gm.ingamePanel);
        gm.diamondScoreTxt = MakeText("Diamonds", gm.ingamePanel);
        gm.lvlCompletePanel = Make("Complete Panel", canvas);
        gm.lvlCompletedTxt = MakeText("Completed", gm.lvlCompletePanel);
        Make("Icon", gm.lvlCompletePanel);
        MakeButton("Menu", gm.lvlCompletePanel, gm.LevelSelection);
        gm.lvlCompletePanel.SetActive(false);

        // Blocks 3 apart down the Holder, each a ring of four pieces with a point above each one.
        var holder = Make("Holder", null, 0, 30);
        Host.Set(holder.AddComponent<Rotator>(), "rotationSensitivity", 100f);
        Make("BaseBlock", holder, 0, -6);
        for (var b = 0; b < 2; b++)
        {
            var block = Make("Block " + (b + 1), holder, 0, -3 * b).AddComponent<BlockScript>();
            block.prefabLocations = Make("Locations", block.gameObject);
            for (var i = 0; i < 4; i++)
            {
                float angle = 45 + 90 * i, x = 1.5f * MathF.Sin(angle * MathF.PI / 180), z = 1.5f * MathF.Cos(angle * MathF.PI / 180);
                Make("Piece " + (i + 1), block.gameObject, x, 0, z, "Destroy").AddComponent<Collider>().transform.localScale = new Vector3(1, 0.5f, 1);
                Make("Point " + (i + 1), block.prefabLocations, x, 0.5f, z).transform.localEulerAngles = new Vector3(0, angle, 0);
            }
            Make("TopSpikes", block.gameObject, 0, 0.5f, 0, "Die");
            Make("Opening Object", block.gameObject, 0, 0, -1.5f, "Opening");
        }

        var ball = Make("Ball", null, 0, 31, -1.5f, "Player").AddComponent<BallManager>();
        ball.GetComponent<Rigidbody>().isKinematic = true;
        ball.ballTextures = [new Texture { name = "Ball 1" }, new Texture { name = "Ball 2" }, new Texture { name = "Ball 3" }];
        (ball.ball, ball.ballpiecesTexture) = (new Material { name = "Ball" }, new Material { name = "Ball Pieces" });
        ball.blockDestroy = Prefab(Make("Block Destroy").AddComponent<ParticleSystem>());
        ball.extraPointDestroy = Prefab(Make("Extra Point Destroy").AddComponent<ParticleSystem>());
        foreach (var particle in new[] { ball.blockDestroy, ball.extraPointDestroy })
            particle.gameObject.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
        ball.ballPieces = Make("Ball Pieces");
        for (var i = 1; i <= 3; i++)
        {
            var piece = Make("Ball Piece " + i, ball.ballPieces);
            piece.AddComponent<CFX_Demo_RandomDir>();
            piece.AddComponent<CFX_Demo_RandomDirectionTranslate>();
        }
        Engine.Asset(ball.ballPieces);
    }
}
