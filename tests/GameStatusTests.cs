/*
 * Drives GameController's status machine directly through changeStatus and its resume, restart and
 * level calls. Each test checks the panels, clock, time scale, bus state and current stop that
 * follow. A panel counts as shown only when GameObject.Find finds it by name. StartLine is public
 * and static so other test classes can reuse the same slot-then-menu sequence.
 */
using System;
using UnityEngine;
using Xunit;
using Status = GameController.status;

public class GameStatusTests : IDisposable
{
    readonly GameScene scene = GameScene.Build();
    readonly GameController game;

    public GameStatusTests()
    {
        game = scene.game;
        // One step before any call lets the built scene finish its start-up.
        Time.Step(0.1f);
    }

    public void Dispose()
    {
        scene.Unload();
    }

    public static void StartLine(GameScene scene)
    {
        scene.game.SetSlot(scene.game.gameProfiles.profiles[0]);
        LineScene.SelectLine(scene);
    }

    static bool Shown(string panel)
    {
        // GameObject.Find returns only active objects, so false means the panel is hidden or
        // absent.
        return GameObject.Find(panel) != null;
    }

    [Fact]
    public void EachStopBoardsRidersAfterThreeSecondsAndTheLastOneWins()
    {
        StartLine(scene);
        game.changeStatus(Status.ONPOSITION);
        Assert.True(Shown("OnPositionPanel"));
        // At 2.9 into ONPOSITION the stop has not yet been handled. By 3.5 it has: the current
        // stop has moved on, six riders are counted, and the status is back to RUNNING.
        GameScene.Frames(2.9f);
        Assert.Same(scene.stops[0], game.currentBusStop);
        GameScene.Frames(0.6f);
        Assert.Same(scene.stops[1], game.currentBusStop);
        Assert.Equal(6, scene.bus.passengersCount);
        Assert.Equal(Status.RUNNING, game.getStatus());
        Assert.False(Shown("OnPositionPanel"));

        // Three more stops of 3.7 each. Four stops at six riders give 24, and the last one ends in
        // WON, which shows the end and rate panels and freezes the time scale.
        for (int i = 0; i < 3; i++)
        {
            game.changeStatus(Status.ONPOSITION);
            GameScene.Frames(3.7f);
        }
        Assert.Equal(Status.WON, game.getStatus());
        Assert.Equal(24, scene.bus.passengersCount);
        Assert.True(Shown("EndPanel"));
        Assert.True(Shown("RatePanel"));
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData(Status.LOST_TIME_ELAPSED, Modes.ModeTypes.NORMAL, "TimeLostPanel")]
    [InlineData(Status.LOST_COLLISION, Modes.ModeTypes.NORMAL, "CollisionLostPanel")]
    [InlineData(Status.LOST_TIME_ELAPSED, Modes.ModeTypes.EXPERT, "EndPanel")]
    [InlineData(Status.LOST_COLLISION, Modes.ModeTypes.EXPERT, "EndPanel")]
    public void ALossOnTheDrivenLineOffersASecondChanceOutsideExpertMode(Status loss, Modes.ModeTypes mode, string panel)
    {
        // In NORMAL mode a loss shows its own panel offering a second chance, and the first stop's
        // waiting riders stay in use. In EXPERT mode the end panel appears directly and those
        // riders are released.
        scene.screen.currentMode.difficulty = mode;
        StartLine(scene);
        game.changeStatus(loss);
        GameScene.Frames(0.2f);
        Assert.True(Shown(panel));
        Assert.Equal(mode == Modes.ModeTypes.EXPERT, Shown("EndPanel"));
        Assert.All(scene.stops[0].npcs, n => Assert.Equal(mode != Modes.ModeTypes.EXPERT, n.isInUse));
        Assert.True(game.engineStopped);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AppPauseShowsThePausePanelOnlyWhileALineRuns()
    {
        // A steering value of 1 selects the wheel over the arrows; this is checked once the game
        // is unpaused.
        PlayerPrefs.SetInt("steering", 1);
        // Before a line runs, the pause message changes nothing. Only during a running line does
        // it switch to PAUSE.
        game.SendMessage("OnApplicationPause", true);
        Assert.False(Shown("PausePanel"));
        StartLine(scene);
        game.SendMessage("OnApplicationPause", true);
        Assert.True(Shown("PausePanel"));
        Assert.Equal(Status.PAUSE, game.getStatus());
        Assert.Equal(0, Time.timeScale);

        game.unpauseGame();
        Assert.Equal(Status.RUNNING, game.getStatus());
        // Unpausing restores a time scale of 0.9, not 1.
        Assert.Equal(0.9f, Time.timeScale);
        Assert.True(Shown("Wheel"));
        Assert.False(Shown("Arrows"));
        Assert.True(Shown("GearShiftHolder"));
    }

    [Fact]
    public void SecondChancesAndRedLightsMoveTheClockAndSpendCollisions()
    {
        // With no line running, a red light sets the clock to 3, and resumeFromTime then takes 10
        // off, giving -7.
        game.redLight();
        Assert.Equal(3, game.time);
        Assert.True(Shown("RedLightPanel"));
        game.resumeFromTime();
        Assert.Equal(-7, game.time);
        // Each resumeFromCollision spends one allowed collision, so two calls leave 1.
        game.resumeFromCollision();
        game.resumeFromCollision();
        Assert.Equal(Status.RUNNING, game.getStatus());
        Assert.Equal(1, scene.bus.collisionAllowed);
        game.changeStatus(Status.LOST_COLLISION);
        Assert.Equal("2", scene.ui.collisionsText.text);
    }

    [Fact]
    public void RestartResetsTrafficLightsAndBusAndCancelsThePendingStop()
    {
        StartLine(scene);
        game.changeStatus(Status.ONPOSITION);
        GameScene.Frames(3.1f);
        // A spent collision, a moved AI car and a turned bus give the restart something to undo.
        // The 5.6 wait lets the first light reach green.
        game.resumeFromCollision();
        Transform car = scene.ai.GetComponentInChildren<MGAIController>().transform;
        car.position = Vector3.zero;
        scene.bus.transform.rotation = Quaternion.Euler(0, 90, 0);
        GameScene.Frames(5.6f);
        Assert.Equal(TrafficLightColor.Green, scene.lightController.lightSet1[0].currentColor);
        game.changeStatus(Status.ONPOSITION);

        // After restart, the clock runs 4, past the three seconds that ONPOSITION needed. The
        // earlier ONPOSITION must still not fire: there is no panel and the status stays START.
        // The stop, passengers, collisions, rotation, car position and light are all back to their
        // starting values.
        game.restartGame();
        GameScene.Frames(4);
        Assert.Same(scene.stops[1], game.currentBusStop);
        Assert.Equal(0, scene.bus.passengersCount);
        Assert.Equal(3, scene.bus.collisionAllowed);
        Assert.Equal(Quaternion.identity, scene.bus.transform.rotation);
        Assert.Equal(new Vector3(10, 0, 20), car.position);
        Assert.Equal(TrafficLightColor.Red, scene.lightController.lightSet1[0].currentColor);
        Assert.Equal(Status.START, game.getStatus());
        Assert.False(Shown("OnPositionPanel"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NextLevelMovesToTheFollowingLevelAndRestartsTheLine(bool skipped)
    {
        StartLine(scene);
        game.changeStatus(Status.ONPOSITION);
        GameScene.Frames(3.1f);
        SingleLevel next = scene.screen.currentMode.levels[1];
        // A skipped level ends up unlocked and a normal next level does not. Both paths return to
        // the first stop with its collider on.
        if (skipped) game.nextSkipedLevel(); else game.nextLevel();
        Assert.Same(next, scene.screen.currentLevel);
        Assert.Equal(skipped, next.unlocked);
        Assert.Same(scene.stops[0], game.currentBusStop);
        Assert.True(scene.stops[0].collider.activeSelf);
        Assert.Equal(Status.START, game.getStatus());

        // A further nextLevel leaves levels[1] current.
        game.nextLevel();
        Assert.Same(next, scene.screen.currentLevel);
    }
}
