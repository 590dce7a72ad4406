/*
 * Plays the game through Example: Start loads a scene, and Run sends one command (wait seconds,
 * tap pixels, click a button, press a key, move a slider or axis, aim the camera) and returns the
 * screen as text. The facts then check that text and the fields of the static controllers. Every
 * fact starts with NewGame, directly or through a helper, so no saved progress carries over.
 * Several then pin the ball with PutBall before they spend energy on taps, because where pieces
 * may go depends on the ball.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The process id gives each test process its own prefs file, so runs in other processes never
    /// share saved rounds or scores.
    /// </summary>
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "football-prefs-" + Environment.ProcessId + ".txt");

    // A launch with nothing saved.
    static void NewGame(string scene = "Game")
    {
        // File.Delete does nothing when the file is missing, so the first launch works too.
        File.Delete(prefs);
        // The path is set before the scene starts.
        PlayerPrefs.path = prefs;
        Example.Start(scene);
    }

    // A tap on the pitch point x, z of the Game scene's camera, 10 pixels a unit.
    static string Tap(float x, float z) => $"tap {x * 10 + 50} {z * 10 + 100}";

    /// <summary>
    /// Moves the single Ball-tagged object through localPosition, half a unit up, and returns its
    /// transform so a fact can later read its parent. If no ball exists yet, the null from the
    /// lookup makes this throw.
    /// </summary>
    static Transform PutBall(float x, float z)
    {
        Transform ball = GameObject.FindGameObjectWithTag("Ball").transform;
        ball.localPosition = new Vector3(x, 0.5f, z);
        return ball;
    }

    /// <summary>
    /// With the Tap scale, Tap(0, -7) sends tap 50 30 and Tap(0, 3) sends tap 50 130. Five seconds
    /// of energy come first, so both pieces can be paid.
    /// </summary>
    static void AttackerBesideTheBallAndDefenderUpTheMiddle()
    {
        NewGame();
        PutBall(0, -5);
        Example.Run("wait 5");
        Example.Run(Tap(0, -7));
        Example.Run(Tap(0, 3));
    }

    [Fact]
    public void EnergyBarsFillFaintlyAndTwiceAsFastInRushTime()
    {
        NewGame();
        // One second at 0.5 a second gives 0.5. The first bar shows it as half its width, drawn at
        // alpha 100.
        Example.Run("wait 1");
        EnergyController.Energy energy = EnergyController.energyController.energy;
        Assert.Equal(0.5f, energy.attackerCurrentEnergy, 0.05f);
        Assert.Equal(0.5f, energy.attackerEnergy[0].transform.localScale.x, 0.05f);
        Assert.Equal(100, energy.attackerEnergy[0].color.a);
        // Ten seconds left puts the round in rush time, where the next second adds 1.0 instead of
        // 0.5: 0.5 + 1.0 = 1.5.
        TimerController.timerController.timer = 10;
        Example.Run("wait 1");
        Assert.Equal(1.5f, energy.defenderCurrentEnergy, 0.05f);
    }

    [Fact]
    public void TapsOnTheGroundsPlacePiecesPaidInEnergy()
    {
        NewGame();
        Vector3 ball = GameObject.FindGameObjectWithTag("Ball").transform.position;
        // The ball starts in the attacker half: x within 5 of the middle and z between -10 and 0.
        Assert.InRange(ball.x, -5, 5);
        Assert.InRange(ball.z, -10, 0);
        PutBall(3, -8);
        Example.Run("wait 5");
        // After five seconds each side holds 2.5. The expected 1.5 and 0.5 mean an attacker costs
        // 1 and a defender 2, and the half of the pitch tapped, z below or above 0, decides which
        // piece is placed.
        Example.Run(Tap(-3, -5));
        string screen = Example.Run(Tap(0, 5));
        Assert.Contains("Attacker 1 at (-3.00, -5.00)", screen);
        Assert.Contains("Defender 1 at (0.00, 5.00)", screen);
        Assert.Single(GameObject.FindGameObjectsWithTag("Ball"));
        Assert.Equal(1.5f, EnergyController.energyController.energy.attackerCurrentEnergy, 0.05f);
        Assert.Equal(0.5f, EnergyController.energyController.energy.defenderCurrentEnergy, 0.05f);
    }

    [Fact]
    public void TapsPlaceNothingWithoutEnergyNearTheBallOrPastEightAttackers()
    {
        NewGame();
        PutBall(0, -5);
        Example.Run(Tap(-3, -5));
        Example.Run("wait 5");
        // The point (0.9, -4.2) is about 1.2 from the ball at (0, -5), near enough to be refused
        // even with 2.5 energy.
        Example.Run(Tap(0.9f, -4.2f));
        // Eight counted attackers is the limit, so even a tap far from the ball places none.
        // Energy stays at 2.5 because no tap was paid.
        SpawnController.spawnController.currentAttacker = 8;
        Example.Run(Tap(-3, -5));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Attacker"));
        Assert.Equal(2.5f, EnergyController.energyController.energy.attackerCurrentEnergy, 0.05f);
    }

    [Fact]
    public void TheRoundTimerCountsDownWithRushTimeAndEndsInADraw()
    {
        NewGame();
        // At 44 seconds in, rush time has not begun. At 46 the timer reads 14, so the round lasts
        // 60 seconds and rush time starts in between.
        Example.Run("wait 44");
        Assert.False(GameController.gameController.isRushTime);
        Assert.Contains("Timer: 14s", Example.Run("wait 2"));
        Assert.True(GameController.gameController.isRushTime);
        // At 61 seconds the draw gives each side a point and sets timeScale to 0.
        Assert.Contains("Title: Draw", Example.Run("wait 15"));
        Assert.Equal(1, ScoreController.scoreController.playerScore);
        Assert.Equal(1, ScoreController.scoreController.enemyScore);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AnAttackerTakesTheFreeBallAndScoresInTheDefenderGate()
    {
        NewGame();
        Transform ball = PutBall(0, -5);
        // Three seconds give 1.5 energy, enough for one attacker at (0, -7), two units behind the
        // ball.
        Example.Run("wait 3");
        Example.Run(Tap(0, -7));
        Example.Run("wait 2");
        Assert.Equal("Attacker", ball.parent.tag);
        // The carrier holds the ball as its child, one unit ahead of it in z.
        Assert.Equal(1, ball.position.z - ball.parent.position.z, 0.01f);
        Assert.Contains("Title: Attacker Win", Example.Run("wait 20"));
        // The player attacks in round one, so this goal counts for playerScore.
        Assert.Equal(1, ScoreController.scoreController.playerScore);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ATackleGreysBothPiecesAndPassesToTheNearestFreeAttacker()
    {
        AttackerBesideTheBallAndDefenderUpTheMiddle();
        Example.Run("wait 2.5");
        // Tap(-4, -9) is tap 10 10. This second attacker is there to receive the pass.
        Example.Run(Tap(-4, -9));
        string screen = Example.Run("wait 6");
        Assert.Contains("held by Attacker 2", screen);
        // Six seconds on, the ball has been passed and the tackled attacker waits out a countdown.
        // Two seconds later the countdown and its grey are both gone.
        Assert.Contains("Attacker 1 Countdown: 1.8s", screen);
        Assert.Matches(@"Attacker 1 at \(.*\) grey", screen);
        Assert.Contains("Defender 1 at (0.00, 3.00) grey", screen);
        screen = Example.Run("wait 2");
        Assert.DoesNotContain("Countdown", screen);
        Assert.DoesNotMatch(@"Attacker 1 at \(.*\) grey", screen);
    }

    [Fact]
    public void ATackledCarrierWithNoOneToPassToLosesTheRound()
    {
        AttackerBesideTheBallAndDefenderUpTheMiddle();
        // A second attacker is still spawning, so not yet one to pass to, when the tackle comes.
        Example.Run("wait 7.4");
        Example.Run(Tap(-4, -9));
        Assert.Contains("Title: Defender Win", Example.Run("wait 2"));
        // The enemy defends in round one, so this win counts for enemyScore.
        Assert.Equal(1, ScoreController.scoreController.enemyScore);
    }

    [Fact]
    public void AnAttackerWithoutTheBallFallsAtTheFenceAndIsCountedOffOnce()
    {
        NewGame();
        PutBall(-4, -2);
        Example.Run("wait 5");
        // Attackers 1 and 2 are placed at (4, -8) and (2, -8), away from the ball at (-4, -2).
        Example.Run(Tap(4, -8));
        // This one meets the fence and the gate at once.
        Example.Run(Tap(2, -8));
        Assert.Equal(2, SpawnController.spawnController.currentAttacker);
        Assert.DoesNotContain("Attacker 1", Example.Run("wait 14"));
        // The count falls to 0 and not below, so the attacker that touched the fence and the gate
        // together was counted off once.
        Assert.Equal(0, SpawnController.spawnController.currentAttacker);
    }

    [Fact]
    public void NextRoundKeepsRoundAndScoresSwapsRolesAndIsSavedUntilEscape()
    {
        NewGame();
        // A tenth of a second left means the 0.2 second wait ends the round in a draw.
        TimerController.timerController.timer = 0.1f;
        Example.Run("wait 0.2");
        Assert.Contains("Title: Draw", Example.Run("click PlayAgain"));
        string screen = Example.Run("click NextRound");
        Assert.Contains("Round: 2", screen);
        Assert.Contains("Player Score: 1", screen);
        Assert.Contains("Enemy Score: 1", screen);
        Assert.Contains("Attacker: Enemy - AI (Attacker)", screen);
        Assert.Contains("Defender: Player (Defender)", screen);
        // The relaunch still shows round 2, which NextRound saved. Escape then wipes it, so the
        // next launch is round 1 at 0 points.
        Example.Start("Game");
        Assert.Contains("Round: 2", Example.Screen());
        Assert.Contains("the game has quit", Example.Run("key escape"));
        Example.Start("Game");
        Assert.Contains("Player Score: 0", Example.Screen());
        Assert.Contains("Round: 1", Example.Screen());
    }

    [Fact]
    public void TheEndOfRoundFiveOpensThePenaltyScene()
    {
        NewGame();
        // Four saved rounds make the launch show round 5, whose end opens the penalty scene.
        PlayerPrefs.SetInt("IsPlaying", 1);
        PlayerPrefs.SetInt("RoundGame", 4);
        Example.Start("Game");
        Assert.Contains("Round: 5", Example.Screen());
        TimerController.timerController.timer = 0.1f;
        Assert.Contains("Scene: Penalty", Example.Run("wait 0.2"));
    }

    [Fact]
    public void ThePenaltyPlayerCarriesTheBallIntoTheGate()
    {
        NewGame("Penalty");
        // With Vertical held at 1, the penalty player carries the ball into the gate within 16
        // seconds.
        Example.Run("axis Vertical 1");
        string screen = Example.Run("wait 16");
        Assert.Contains("Title: Player Win", screen);
        Assert.Contains("held by Player", screen);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ThePenaltyEndsInGameOverAndPlayAgainStartsTheGameOver()
    {
        NewGame("Penalty");
        PlayerPrefs.SetInt("IsPlaying", 1);
        PlayerPrefs.SetInt("RoundGame", 4);
        // With no input the penalty ends in game over by 31 seconds. PlayAgain then starts the
        // Game scene at round 1, even though round 4 was saved.
        Assert.Contains("Title: Game Over", Example.Run("wait 31"));
        string screen = Example.Run("click PlayAgain");
        Assert.Contains("Scene: Game", screen);
        Assert.Contains("Round: 1", screen);
    }

    [Fact]
    public void EscapeInTheMenuWipesSavedProgressAndQuits()
    {
        NewGame("Main Menu");
        PlayerPrefs.SetInt("RoundGame", 3);
        Assert.Contains("the game has quit", Example.Run("key escape"));
        Example.Start("Main Menu");
        Assert.Equal(0, PlayerPrefs.GetInt("RoundGame"));
    }

    [Fact]
    public void TheARSliderSwitchesScenesAndTheChoiceIsKept()
    {
        NewGame();
        // Slider 1 switches scenes at once and stays switched after a second. The choice is stored
        // as AR Value 1, and slider 0 leads back to Game within a second.
        Assert.Contains("Scene: AR Scene", Example.Run("slider 1"));
        Assert.Contains("Scene: AR Scene", Example.Run("wait 1"));
        Assert.Equal(1, PlayerPrefs.GetFloat("AR Value"));
        Example.Run("slider 0");
        Assert.Contains("Scene: Game", Example.Run("wait 1"));
    }

    [Fact]
    public void ATapPlacesThePitchOnceWhereTheIndicatorLiesOnThePlaneAndPiecesPlayOnIt()
    {
        NewGame("AR Scene");
        Example.Run("camera 5 5");
        Assert.DoesNotContain("Placement Indicator", Example.Run("wait 0.1"));
        Example.Run("camera 1 -1");
        Assert.Contains("Placement Indicator at (1.00, -1.00)", Example.Run("wait 0.1"));
        // The second tap at the same pixel places no second pitch, so there is one Defender Gate.
        Example.Run("tap 50 100");
        string screen = Example.Run("tap 50 100");
        Assert.Contains("Pitch(Clone) at (1.00, -1.00), scale 0.1", screen);
        Assert.Single(GameObject.FindGameObjectsWithTag("Defender Gate"));
        Assert.DoesNotContain("Placement Indicator", screen);
        PutBall(0, -5);
        Example.Run("wait 5");
        // Taps map as in Tap, then scale by 0.1 about the pitch at (1, -1). tap 55 55 is (0.5,
        // -4.5), too near the ball at (0, -5), so it places nothing.
        Assert.DoesNotContain("Attacker 1", Example.Run("tap 55 55"));
        Example.Run("tap 50 30");
        Example.Run("tap 50 130");
        screen = Example.Run("tap 10 10");
        // tap 50 30 is (0, -7) on the pitch, giving (1.00, -1.70). tap 10 10 is (-4, -9), giving
        // (0.60, -1.90).
        Assert.Contains("Attacker 1 at (1.00, -1.70)", screen);
        Assert.Contains("Defender 1 at (1.00, -0.70)", screen);
        Assert.Contains("Attacker 2 at (0.60, -1.90)", screen);
        screen = Example.Run("wait 1.5");
        Assert.Contains("held by Attacker 2", screen);
        Assert.Contains("Defender 1 at (1.00, -0.70) grey", screen);
        Assert.Contains("Title: Attacker Win", Example.Run("wait 1"));
    }
}
