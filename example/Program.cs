/*
 * Runs one line from start to finish against the built scene and prints its state. Main builds the
 * scene, hooks printers to two GameEvents, takes profile slot 1, opens the route menu, clicks the
 * line card and starts the line. Then, for each stop before the terminal, it waits 10 seconds,
 * puts the bus in the zone, opens the doors, steps until passengers settle, closes the doors and
 * leaves. Finally it drives into the terminal and prints whether the game has reset.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for one bus line, from the route menu to the terminal, and
/// prints what the game shows at each step.
/// </summary>
public static class Program
{
    /// <summary>
    /// Static so that Settled and Report can reach the scene.
    /// </summary>
    static GameScene scene;

    public static void Main()
    {
        scene = GameScene.Build();
        GameController game = scene.game;
        Time.Step(0.1f);

        GameEvents.OnBusStopDone += (time, coins) => Console.WriteLine("  stop done: {0:F1} s left, {1} coins", time, coins);
        GameEvents.OnBusLineFinish += line => Console.WriteLine("  {0} finished: back to the terminal", line.busName);

        game.SetSlot(game.gameProfiles.profiles[0]);
        Console.WriteLine("Profile slot {0}, {1} coins", game.currentProfileNumber, game.currentProfile.coins);

        scene.linesPanel.Show();
        GameScene.Frames(0.5f);
        UILine card = scene.linesPanel.levelsContent.GetComponentInChildren<UILine>();
        Console.WriteLine("Route menu: {0} line card(s), bus {1}", scene.linesPanel.levelsContent.childCount, scene.linesPanel.busName.text);
        scene.Tap(card);
        Console.WriteLine("Focused {0}: stops {1}, last stop {2}", card.lineName.text,
            string.Join(", ", scene.linesPanel.busStopcontent.GetComponentsInChildren<UIBusStop>().Select(r => r.stopName.text)),
            scene.linesPanel.lastStopName.text);
        scene.linesPanel.SelectLine();
        Console.WriteLine("Started {0}: {1:F0} s on the clock, fuel {2}", game.currentLine.busName, game.currentLine.GetTime(), scene.bus.GetFuel());
        GameScene.Frames(2);

        // The loop ends only once leaving a zone has moved game.currentBusStop on to the terminal.
        while (!game.currentBusStop.isTerminal)
        {
            BusStop stop = game.currentBusStop;
            GameScene.Frames(10);
            scene.DriveTo(stop);
            scene.EnterZone(stop);
            Report("Arrived at " + stop.busStopName);
            scene.Tap("DOOROPEN");
            // At most 600 steps of 0.1 s, which is 60 seconds of game time, in case passengers
            // never settle.
            for (int i = 0; i < 600 && !Settled(); i++) Time.Step(0.1f);
            Report("Doors open, boarding done");
            scene.Tap("DOORCLOSE");
            scene.ExitZone(stop);
            LinesManager tally = scene.lines;
            Console.WriteLine("  tallies: early {0:F1}, late {1:F1}, coins {2}, fares {3}, lights {4}", tally.early, tally.late, tally.coins, tally.fares, tally.lights);
        }

        BusStop terminal = game.currentBusStop;
        GameScene.Frames(10);
        scene.DriveTo(terminal);
        scene.EnterZone(terminal);
        GameScene.Frames(0.5f);
        Console.WriteLine("At {0}: line cleared {1}, bus at garage {2}, route menu shown {3}, end buttons {4}",
            terminal.busStopName, !game.gameStarted && game.time == 0, scene.bus.transform.position == scene.garage.spawnPoint.position,
            scene.linesPanel.content.gameObject.activeSelf, scene.linesPanel.endButtons.activeSelf);
    }

    /// <summary>
    /// True when every passenger under the manager or the bus is either unused or seated; with no
    /// passengers it is true at once.
    /// </summary>
    static bool Settled()
    {
        return scene.npcs.GetComponentsInChildren<BusNPC>().Concat(scene.bus.GetComponentsInChildren<BusNPC>()).All(n => !n.isInUse || n.isSitting);
    }

    static void Report(string what)
    {
        GameController game = scene.game;
        // Counts in-use passengers of the current stop that are not yet in the bus.
        int waiting = game.currentBusStop.npcs.Count(n => n.isInUse && !n.isInBus);
        Console.WriteLine("{0}: {1} waiting, {2} aboard, clock {3:F1} s, satisfaction {4:F1}",
            what, waiting, scene.bus.GetComponentsInChildren<BusNPC>().Length, game.time, game.satisfaction);
    }
}
