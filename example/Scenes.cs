// The scenes and prefabs as the editor would have saved them, with plain numbers that make a round
// playable in a minute. The pitch lies on x from -5 to 5 and z from -10 (the attacker's end) to 10.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

public static class Scenes
{
    /// <summary>
    /// Each scene is a builder that Engine.Load calls after clearing the old scene; Game and AR
    /// Scene share one builder.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Game"] = () => Game(false);
        Engine.scenes["AR Scene"] = () => Game(true);
        Engine.scenes["Penalty"] = Penalty;
        // The menu scene holds a single object with its controller.
        Engine.scenes["Main Menu"] = () => Make("MainMenuController").AddComponent<MainMenuController>();
    }

    // In AR Scene the pitch is the prefab that a tap places on the device's floor plane, 4 x 4 units
    // about the origin, and the phone's view is 1 x 2 units: the size of the placed pitch.
    static void Game(bool ar)
    {
        var camera = Make("Main Camera").AddComponent<Camera>();
        // At height 20 with the camera's default size 10 and 200 pixel height, a pixel is 0.1
        // unit, so the 100 x 200 screen covers x -5..5 and z -10..10: tap 0 0 lands at (-5, -10),
        // tap 50 100 at the centre.
        camera.transform.localPosition = new Vector3(0, 20, 0);
        GameObject pitch = Pitch();
        if (ar)
        {
            // At size 1 a pixel is 0.01 unit, so tap 0 0 hits x -0.5, z -1, inside the 4 x 4
            // plane, and every screen point finds the plane.
            camera.orthographicSize = 1;
            // As a prefab the pitch leaves the scene and appears only once ARPlacement spawns a
            // copy; in Game it stays live at the origin.
            Engine.MakePrefab(pitch);
            Make("AR Session Origin").AddComponent<ARRaycastManager>().planes.Add((new Vector3(0, 0, 0), new Vector2(4, 4)));
            var placement = Make("ARPlacement").AddComponent<ARPlacement>();
            placement.arObjectToSpawn = pitch;
            placement.placementIndicator = Make("Placement Indicator");
        }
        Transform canvas = Make("Canvas").transform;
        Make("ScoreController").AddComponent<ScoreController>();

        var energy = Make("EnergyController").AddComponent<EnergyController>();
        energy.energy = new EnergyController.Energy
        {
            attackerEnergy = Bars("Attacker Energy", canvas),
            defenderEnergy = Bars("Defender Energy", canvas),
            attackerColor = new Color32(220, 40, 40, 255),
            defenderColor = new Color32(40, 80, 220, 255),
            attackerCost = 1,
            defenderCost = 2,
            energyRegenSpeed = 0.5f,
        };

        var timer = Make("TimerController").AddComponent<TimerController>();
        Text timerText = Label("Timer", canvas);
        // Serialize sets fields by name through reflection, private ones too, so each name must
        // match a field of the component or of a base class.
        Engine.Serialize(timer, "textTimer", timerText, "anim", timerText.gameObject.AddComponent<Animator>());
        timer.timer = 60;

        var game = Make("GameController").AddComponent<GameController>();
        game.roundGame = 1;
        game.textRound = Label("Round", canvas);
        game.textScorePlayer = Label("Player Score", canvas);
        game.textScoreEnemy = Label("Enemy Score", canvas);
        game.textAttacker = Label("Attacker", canvas);
        game.textDefender = Label("Defender", canvas);
        // The panel starts inactive, so its title and buttons are missing from the screen and from
        // click until it is shown.
        game.panelMenuWin = Make("Win Panel", canvas, active: false);
        game.textTitleMenuWin = Label("Title", game.panelMenuWin.transform);
        game.buttonNextRound = Button("NextRound", game.panelMenuWin, game.NextRound);
        game.buttonPlayAgain = Button("PlayAgain", game.panelMenuWin, game.PlayAgain);
        Button("ExitGame", game.panelMenuWin, game.ExitGame);
        Engine.Serialize(game, "sliderAR", Make("AR", canvas).AddComponent<Slider>(), "audio", game.gameObject.AddComponent<AudioSource>(),
            "audioStart", Clip("Start", 2), "audioEnd", Clip("End", 2));
    }

    static void Penalty()
    {
        Make("Main Camera").AddComponent<Camera>().transform.localPosition = new Vector3(0, 20, 0);
        Transform canvas = Make("Canvas").transform;
        var penalty = Make("PenaltyController").AddComponent<PenaltyController>();
        penalty.textTimer = Label("Timer", canvas);
        penalty.panelMenu = Make("Panel", canvas, active: false);
        penalty.textTitleMenu = Label("Title", penalty.panelMenu.transform);
        Button("PlayAgain", penalty.panelMenu, penalty.PlayAgain);
        Button("ExitGame", penalty.panelMenu, penalty.ExitGame);
        // The fences enclose the two 10 x 10 halves: side fences at x ±5.5 span z -11..11, the
        // bottom fence covers z -11..-10 and the top one 11..12, leaving z 10..11 for the Defender
        // Gate.
        Engine.Serialize(penalty, "prefabBall", Ball(), "timer", 30f,
            "groundAttacker", Box("Ground Attacker", null, 0, 0, -5, 10, 0, 10), "groundDefender", Box("Ground Defender", null, 0, 0, 5, 10, 0, 10),
            "leftFence", Box("Left Fence", null, -5.5f, 0.5f, 0, 1, 1, 22), "rightFence", Box("Right Fence", null, 5.5f, 0.5f, 0, 1, 1, 22),
            "topFence", Box("Top Fence", null, 0, 0.5f, 11.5f, 10, 1, 1), "bottomFence", Box("Bottom Fence", null, 0, 0.5f, -10.5f, 10, 1, 1));
        Box("Defender Gate", null, 0, 0.5f, 10.5f, 4, 1, 1);
        // Box tags the player with its name, Player, which Screen uses as its label.
        GameObject player = Box("Player", null, 0, 0.5f, -4, 1, 1, 1);
        player.AddComponent<Rigidbody>();
        player.AddComponent<MovementController>();
    }

    static GameObject Pitch()
    {
        Transform pitch = Make("Pitch").transform;
        Box("Ground Attacker", pitch, 0, 0, -5, 10, 0, 10);
        GameObject groundDefender = Box("Ground Defender", pitch, 0, 0, 5, 10, 0, 10);
        Box("Attacker Gate", pitch, 0, 0.5f, -10.5f, 4, 1, 1);
        Box("Defender Gate", pitch, 0, 0.5f, 10.5f, 4, 1, 1);
        // Each Defender Fence is 3 wide at x ±3.5, covering 2..5 on its side, so only the gate's x
        // -2..2 stays open at the defender's end.
        Box("Defender Fence", pitch, -3.5f, 0.5f, 10.5f, 3, 1, 1);
        Box("Defender Fence", pitch, 3.5f, 0.5f, 10.5f, 3, 1, 1);
        // groundDefender is a child of the pitch, so a copy of the pitch gets its own ground
        // through Engine.Copy's mapping; the player and ball prefabs stand outside the pitch and
        // stay shared.
        Engine.Serialize(Make("SpawnController", pitch).AddComponent<SpawnController>(), "prefabAttacker", Player("Attacker"),
            "prefabDefender", Player("Defender"), "prefabBall", Ball(), "groundDefender", groundDefender);
        return pitch.gameObject;
    }

    static GameObject Player(string role)
    {
        // The tag chooses both the Screen label and, through Serialize below, which of isAttacker
        // and isDefender is set.
        GameObject player = Make(role, tag: role);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<MeshRenderer>();
        // The Animator enters a state when its bool turns true and leaves when it turns false;
        // isDestroyed also ends after 0.5 s, about 25 frames at normal time scale.
        player.AddComponent<Animator>().states.AddRange(new[]
        {
            State("isSpawn", 0.5f, false, new SpawnState()),
            State("isCaught", 1, false, new CaughtState()),
            State("isDestroyed", 0.5f, true, new Destroy()),
        });
        GameObject indicator = Make("Indicator", player.transform);
        indicator.AddComponent<MeshRenderer>();
        // The countdown starts hidden; once shown, Screen prints its TextMesh under the player's
        // label.
        GameObject countdown = Make("Countdown", player.transform, active: false);
        // Materials carry names because Screen reports a player as grey by the name Grayscale.
        Engine.Serialize(player.AddComponent<PlayerController>(), "isAttacker", role == "Attacker", "isDefender", role == "Defender",
            "indicator", indicator, "backgroundCountdown", countdown, "textCountdown", countdown.AddComponent<TextMesh>(),
            "audio", player.AddComponent<AudioSource>(), "clipPass", Clip("Pass", 0.5f), "clipDribling", Clip("Dribbling", 1),
            "grayscale", new Material { name = "Grayscale" }, "rgb", new Material { name = "Colour" },
            "indicatorNormal", new Material { name = "Indicator" }, "indicatorHighlight", new Material { name = "Highlight" },
            "attackerNormalSpeed", 1.5f, "attackerCarryingSpeed", 1f, "defenderNormalSpeed", 2f, "defenderRepositionSpeed", 2f, "areaDetect", 3f);
        // The prefab is made only after all its children exist, since MakePrefab removes just the
        // children it finds then.
        Engine.MakePrefab(player);
        return player;
    }

    static GameObject Ball()
    {
        GameObject ball = Make("Ball", tag: "Ball");
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<BoxCollider>();
        Engine.Serialize(ball.AddComponent<BallController>(), "speedBall", 5f);
        Engine.MakePrefab(ball);
        return ball;
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.SetParent(parent);
        obj.SetActive(active);
        return obj;
    }

    // A box whose tag is its name.
    static GameObject Box(string name, Transform parent, float x, float y, float z, float width, float height, float length)
    {
        GameObject box = Make(name, parent, name);
        box.transform.localPosition = new Vector3(x, y, z);
        // Scale gives the size: width on x, height on y, length on z; the grounds have height 0
        // and lie flat.
        box.transform.localScale = new Vector3(width, height, length);
        box.AddComponent<BoxCollider>();
        return box;
    }

    static Text Label(string name, Transform parent) => Make(name, parent).AddComponent<Text>();

    static GameObject Button(string name, GameObject panel, Action click)
    {
        GameObject button = Make(name, panel.transform);
        // The Action replaces onClick outright, and Example's click command invokes it.
        button.AddComponent<Button>().onClick = click;
        return button;
    }

    static Image[] Bars(string name, Transform canvas)
    {
        var bars = new Image[5];
        for (int i = 0; i < bars.Length; i++)
        {
            bars[i] = Make(name + " " + (i + 1), canvas).AddComponent<Image>();
            // Each of the five bars starts at x scale 0, which Screen reads as empty.
            bars[i].transform.localScale = new Vector3(0, 1, 1);
        }
        return bars;
    }

    /// <summary>
    /// The length is how long AudioSource counts the clip as playing after Play.
    /// </summary>
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Each state holds one behaviour, updated on every animator step while the state is current
    /// and called once more when it exits.
    /// </summary>
    static AnimatorState State(string parameter, float length, bool exitAtEnd, StateMachineBehaviour behaviour) =>
        new AnimatorState { parameter = parameter, length = length, exitAtEnd = exitAtEnd, behaviours = new[] { behaviour } };
}
