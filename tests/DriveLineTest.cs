/*
 * Drives one whole line end to end through a built scene. It chooses profile slot 1, picks the
 * only line card in the route menu, boards and pays three stops, and then enters the terminal
 * zone. It then checks that the game has stopped, the bus is back at the garage spawn point and
 * the menu shows its end buttons. Fares are summed through the static stop-done event, so the
 * handler is attached before the line starts and detached once the terminal is reached.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DriveLineTest : IDisposable
{
    readonly GameScene scene = GameScene.Build();

    public void Dispose()
    {
        scene.Unload();
    }

    [Fact]
    public void RidersBoardAndSitFaresArePaidAndTheTerminalClearsTheLine()
    {
        GameController game = scene.game;
        float paid = 0;
        GameEvents.BusStopAction onDone = (time, coins) => paid += coins;
        GameEvents.OnBusStopDone += onDone;
        // A first step lets the freshly built scene run its start-up before the slot is chosen.
        Time.Step(0.1f);
        game.SetSlot(game.gameProfiles.profiles[0]);
        scene.linesPanel.Show();
        GameScene.Frames(0.5f);
        scene.Tap(scene.linesPanel.levelsContent.GetComponentInChildren<UILine>());
        scene.linesPanel.SelectLine();
        GameScene.Frames(2);

        BusStop first = game.currentBusStop;
        Assert.Same(scene.stops[0], first);
        scene.DriveTo(first);
        scene.EnterZone(first);
        scene.Tap("DOOROPEN");
        GameScene.Frames(20);
        BusNPC[] riders = scene.bus.GetComponentsInChildren<BusNPC>();
        // Each stop draws five riders, and together they pay 100 when the door closes. The next
        // two stops raise the total to 300.
        Assert.Equal(5, riders.Length);
        Assert.All(riders, r => Assert.True(r.isSitting));
        scene.Tap("DOORCLOSE");
        Assert.Equal(100, paid);
        Assert.True(scene.bus.vehicleCtrl.enabled);
        // The current stop advances, and the old stop's collider switches off, when the bus leaves
        // the zone, not when the door closes.
        scene.ExitZone(first);
        Assert.Same(scene.stops[1], game.currentBusStop);
        Assert.False(first.collider.activeSelf);

        foreach (BusStop stop in scene.stops.Skip(1).Take(2))
        {
            GameScene.Frames(5);
            scene.DriveTo(stop);
            scene.EnterZone(stop);
            scene.Tap("DOOROPEN");
            GameScene.Frames(30);
            scene.Tap("DOORCLOSE");
            scene.ExitZone(stop);
        }
        Assert.Equal(300, paid);
        Assert.Empty(scene.bus.GetComponentsInChildren<BusNPC>());
        Assert.True(game.isReturningToTerminal);

        GameScene.Frames(5);
        // stops[3] is the terminal. Nobody boards there, and entering its zone alone ends the
        // line.
        scene.EnterZone(scene.stops[3]);
        GameEvents.OnBusStopDone -= onDone;
        Assert.False(game.gameStarted);
        Assert.False(scene.stops[3].collider.activeSelf);
        Assert.Equal(scene.garage.spawnPoint.position, scene.bus.transform.position);
        GameScene.Frames(0.5f);
        Assert.True(scene.linesPanel.endButtons.activeSelf && !scene.linesPanel.startButtons.activeSelf);
        Assert.Equal(300, scene.lines.coins);
    }
}
