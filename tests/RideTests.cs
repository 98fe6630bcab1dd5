/*
 * Groups LineScene tests by area: fares by lateness, red-light and collision penalties, the clock
 * during boarding, kneeling and platform controls, and stop zone triggers. Each test drives the
 * bus through the same helper steps and taps. Payments are read from the paid list, which the
 * stop-done event fills, and from the line's totals.
 */
using UnityEngine;
using Xunit;

public class FareTests : LineScene
{
    [Theory]
    [InlineData(100, 100, 80, 0)]
    [InlineData(205, 85, 0, -25)]
    [InlineData(700, 0, 0, -520)]
    public void AStopPaysEveryTicketLessOnePerStartedTenSecondsLate(float clock, int coins, float early, float late)
    {
        StartLine();
        // Steps half a second at a time until the clock reaches the row's time, at most 2000
        // steps.
        for (int i = 0; i < 2000 && game.time < clock; i++) Time.Step(0.5f);
        Arrive(scene.stops[0]);
        Board();
        scene.Tap("DOORCLOSE");
        // Five riders pay 100 on time. In the 205 row the bus is 25 s late: three started
        // ten-second spans take 3 off each of five tickets, leaving 85. In the 700 row, 520 s late
        // takes 52 off each ticket, more than the fare, so the stop pays 0.
        Assert.Equal(new[] { coins }, paid);
        Assert.Equal(coins, scene.lines.coins);
        Assert.Equal(early, scene.lines.early, 1.0);
        Assert.Equal(late, scene.lines.late, 1.0);
        // Selecting the line again clears its coins, early and late totals.
        panel.SelectLine();
        Assert.Equal(0, scene.lines.coins + scene.lines.early + scene.lines.late);
    }
}

public class PenaltyTests : LineScene
{
    TrafficLight north { get { return scene.lightController.lightSet1[0]; } }
    TrafficLight east { get { return scene.lightController.lightSet2[0]; } }

    void Pass(TrafficLight light)
    {
        scene.bus.gameObject.SendMessage("OnTriggerEnter", light.GetComponentInChildren<BoxCollider>());
    }

    void WaitFor(TrafficLight light, TrafficLightColor color)
    {
        for (int i = 0; i < 40 && light.currentColor != color; i++) Time.Step(0.5f);
    }

    [Fact]
    public void RedLightsAndEachObstacleOnceCostSatisfactionWithRidersAboard()
    {
        StartLine();
        Arrive(scene.stops[0]);
        Board();
        // Only north is red, so passing east costs nothing. The same car hit twice counts once,
        // and an object tagged Ground counts nothing, so satisfaction falls to 70. Four more red
        // passes bring it to 0. The lights total gains 100 per red pass: five passes give 500, and
        // east turning red makes 600.
        WaitFor(north, TrafficLightColor.Red);
        Pass(north);
        Pass(east);
        GameObject car = scene.ai.GetComponentInChildren<MGAIController>().gameObject;
        Hit(car);
        Hit(car);
        GameObject road = GameScene.Make("Road", scene.lights.transform);
        road.tag = "Ground";
        Hit(road);
        Assert.Equal(70, game.satisfaction);
        for (int i = 0; i < 4; i++) Pass(north);
        Assert.Equal(0, game.satisfaction);
        Assert.Equal(500, scene.lines.lights);
        Assert.Equal(200, scene.lines.fares);
        WaitFor(east, TrafficLightColor.Red);
        Pass(east);
        Assert.Equal(600, scene.lines.lights);
    }

    [Fact]
    public void WithoutALineTheWalletPaysAndWithoutRidersNothingIsLost()
    {
        // With no line running, the red light and the AI collision are taken from slot 1's 1000
        // coins, leaving 700. Once a line runs with nobody aboard, a red light and a garage hit
        // leave satisfaction and wallet unchanged, and only the lights total gains 100.
        PlayerPrefs.SetInt("coins_1", 1000);
        WaitFor(north, TrafficLightColor.Red);
        Pass(north);
        Hit(scene.ai.gameObject);
        Assert.Equal(700, MGPaymentSystem.getInstance().getCoins());
        StartLine();
        WaitFor(north, TrafficLightColor.Red);
        Pass(north);
        Hit(scene.garage.gameObject);
        Assert.Equal(100, game.satisfaction);
        Assert.Equal(700, MGPaymentSystem.getInstance().getCoins());
        Assert.Equal(100, scene.lines.lights);
        Assert.Equal(200, scene.lines.fares);
    }
}

public class ClockTests : LineScene
{
    [Fact]
    public void ClockRunsDuringALineStopsWhileBoardingAndSatisfactionRecoversToTheMaximum()
    {
        GameScene.Frames(5);
        // The clock stays at 0 until a line starts. It reaches about 1.8 by the time the door
        // opens and is held while riders walk in. Once they are boarded it runs again, about 9
        // over 10 frames.
        Assert.Equal(0, game.time);
        StartLine();
        Arrive(scene.stops[0]);
        scene.Tap("DOOROPEN");
        float atDoor = game.time;
        Assert.Equal(1.8, atDoor, 0.1);
        GameScene.Frames(2);
        Assert.Equal(atDoor, game.time);
        WaitBoarded();
        GameScene.Frames(10);
        Assert.Equal(atDoor + 9, game.time, 0.2);
        // After a collision, satisfaction climbs back over time, to 94.5 after 50 frames, and
        // stops at 100.
        Hit(scene.ai.gameObject);
        GameScene.Frames(50);
        Assert.Equal(94.5, game.satisfaction, 0.2);
        GameScene.Frames(100, 1);
        Assert.Equal(100, game.satisfaction);
    }

    [Fact]
    public void AStopWithNobodyToBoardEndsBoardingWhenTheExitsEndAndTheClockRunsOn()
    {
        // An empty normal pool leaves nobody to board. Each stop still pays 100 when its door
        // closes, and the clock runs 4.5 over the next 5 frames.
        scene.npcs.normalPool = new BusNPC[0];
        StartLine();
        for (int stop = 0; stop < 2; stop++)
        {
            Arrive(scene.stops[stop]);
            scene.Tap("DOOROPEN");
            GameScene.Frames(3);
            scene.Tap("DOORCLOSE");
            float closed = game.time;
            GameScene.Frames(5);
            Assert.Equal(closed + 4.5, game.time, 0.2);
            scene.ExitZone(scene.stops[stop]);
        }
        Assert.Equal(new[] { 100, 100 }, paid);
    }

    [Fact]
    public void AParkedBusLeavesTheClockHeldWhileTheDrivenBusBoards()
    {
        // Adds a second bus that isn't driven. The clock stays held while the driven bus boards,
        // and the stop pays 100. Right after the door opens at the next stop, none of its riders
        // is entering yet.
        VehicleTests.Bus(scene, built, "Parked", false);
        StartLine();
        Arrive(scene.stops[0]);
        scene.Tap("DOOROPEN");
        GameScene.Frames(2);
        Assert.False(game.isTimeActive);
        WaitBoarded();
        scene.Tap("DOORCLOSE");
        Assert.Equal(new[] { 100 }, paid);
        scene.ExitZone(scene.stops[0]);
        GameScene.Frames(2);
        Arrive(scene.stops[1]);
        scene.Tap("DOOROPEN");
        Assert.DoesNotContain(scene.stops[1].npcs, n => n.isEntering);
    }
}

public class KneelingTests : LineScene
{
    [Theory]
    [InlineData("DOORCLOSE", "PLATFORMIN", "SUSPENSION")]
    [InlineData("SUSPENSION", "DOORCLOSE", "PLATFORMIN")]
    [InlineData("PLATFORMIN", "SUSPENSION", "DOORCLOSE")]
    public void KneelAndPlatformPayOnlyOnceEverythingIsClosed(string first, string second, string last)
    {
        Vehicle bus = scene.bus;
        StartLine();
        Arrive(scene.stops[0]);
        // At the stop, PLATFORMIN and SUSPENSION lower every door, set suspension travel to 0.02
        // and make the rigidbody kinematic. Two PLATFORMOUT taps leave only the back door's
        // platform open.
        scene.Tap("PLATFORMIN");
        scene.Tap("SUSPENSION");
        GameScene.Frames(2);
        Assert.All(bus.doors, d => Assert.True(d.isLowered));
        Assert.All(bus.movableWheels, w => Assert.Equal(0.02f, w.suspensionTravel, 3));
        Assert.True(bus.GetComponent<Rigidbody>().isKinematic);
        scene.Tap("PLATFORMOUT");
        scene.Tap("PLATFORMOUT");
        Assert.Equal("PlatformOpen", bus.platform.currentState);
        Assert.True(bus.doors[1].isPlatformOpen && !bus.doors[0].isPlatformOpen);
        Board();
        // Each row changes the order of the three closing taps. Nothing is paid until the last
        // one, and then the bus goes back to 0.12 travel, a dynamic rigidbody, and closed doors
        // and platform.
        scene.Tap(first);
        scene.Tap(second);
        Assert.Empty(paid);
        scene.Tap(last);
        Assert.Equal(new[] { 100 }, paid);
        GameScene.Frames(2);
        Assert.All(bus.movableWheels, w => Assert.Equal(0.12f, w.suspensionTravel, 3));
        Assert.False(bus.GetComponent<Rigidbody>().isKinematic);
        Assert.All(bus.doors, d => Assert.False(d.isLowered || d.isPlatformOpen || d.isOpen));
        Assert.Equal("PlatformClose", bus.platform.currentState);
    }

    [Theory]
    [InlineData("DOOROPEN", "DOORCLOSE")]
    [InlineData("SUSPENSION", "SUSPENSION")]
    [InlineData("PLATFORMOUT", "PLATFORMIN")]
    public void OnTheRoadButtonsPayNothingAndASecondOpenTapAtAStopChangesNothing(string open, string close)
    {
        StartLine();
        for (int stop = 0; stop < 2; stop++)
        {
            // An open and close pair tapped on the road leaves the clock running and pays nothing.
            // At the stop, a second DOOROPEN and DOORCLOSE after paying does not pay again, so two
            // stops pay 100 each.
            scene.Tap(open);
            GameScene.Frames(2);
            scene.Tap(close);
            GameScene.Frames(2);
            Assert.True(game.isTimeActive);
            Arrive(scene.stops[stop]);
            Board();
            GameScene.Frames(10);
            scene.Tap("DOOROPEN");
            scene.Tap("DOORCLOSE");
            scene.ExitZone(scene.stops[stop]);
        }
        Assert.Equal(new[] { 100, 100 }, paid);
    }
}

public class StopZoneTests : LineScene
{
    [Theory]
    [InlineData(true, 100)]
    [InlineData(false, 0)]
    public void LeavingAStopEndsItOnceAndTheNextStopNeedsBothTriggers(bool board, int fare)
    {
        StartLine();
        Arrive(scene.stops[0]);
        if (board)
        {
            Board();
            scene.Tap("DOORCLOSE");
        }
        // Leaving the zone pays the stop once, 0 if nobody boarded, and makes the next stop
        // current.
        scene.ExitZone(scene.stops[0]);
        Assert.Equal(new[] { fare }, paid);
        Assert.Same(scene.stops[1], game.currentBusStop);
        GameScene.Frames(2);
        Collider[] triggers = { scene.busTriggers[0].GetComponent<Collider>(), scene.busTriggers[1].GetComponent<Collider>() };
        // The bus counts as on the next stop only after both of its triggers have entered that
        // stop's collider.
        scene.stops[1].collider.SendMessage("OnTriggerEnter", triggers[0]);
        Assert.False(scene.bus._onBusStop);
        scene.stops[1].collider.SendMessage("OnTriggerEnter", triggers[1]);
        Assert.True(scene.bus._onBusStop);
    }
}
