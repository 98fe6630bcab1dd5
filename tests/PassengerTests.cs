/*
 * Checks how riders are drawn at a stop, which door or bus state each kind needs to board, and how
 * seat paths and seat counts are worked out. Random.InitState fixes the draw, and the line's
 * elderly and disabled flags decide whether old or wheelchair riders can appear. Aboard counts
 * only riders already seated inside the bus, so riders still walking in are left out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PassengerTests : LineScene
{
    BusNPC[] Aboard()
    {
        return scene.bus.GetComponentsInChildren<BusNPC>().Where(n => n.isSitting).ToArray();
    }

    void OpenBackDoor()
    {
        // Builds a back-door button at runtime: DOOROPEN on door index 1, tapped the same way as
        // the front-door button.
        UIButtonFunction backDoor = GameScene.Add<UIButtonFunction>("BackDoorOpen", scene.controllers.transform);
        backDoor.busAction = UIButtonFunction.BusAction.DOOROPEN;
        backDoor.doorIndex = 1;
        scene.Tap(backDoor);
    }

    [Fact]
    public void ElderlyWaitForTheKneelAndWheelchairForThePlatformDoor()
    {
        scene.line.elderlyPassengers = scene.line.disabledPassengers = true;
        // With seed 0 and both flags set, the first rider is old and the second uses a wheelchair,
        // as asserted below.
        Random.InitState(0);
        StartLine();
        BusNPC[] waiting = scene.stops[0].npcs;
        Assert.True(waiting[0].isOld && waiting[1].isOnWheel);
        Arrive(scene.stops[0]);
        // With only the front door open, the three ordinary riders sit while the two special ones
        // wait outside.
        scene.Tap("DOOROPEN");
        GameScene.Frames(20);
        Assert.Equal(waiting.Skip(2), Aboard());
        // Kneeling lets the old rider board. Opening the back door alone still leaves the
        // wheelchair rider out until the platform is out. That rider then stands on the wheelchair
        // seat, which is no longer available.
        scene.Tap("SUSPENSION");
        GameScene.Frames(20);
        Assert.Contains(waiting[0], Aboard());
        OpenBackDoor();
        GameScene.Frames(20);
        Assert.DoesNotContain(waiting[1], Aboard());
        scene.Tap("PLATFORMOUT");
        GameScene.Frames(20);
        BusSeatPoint place = scene.bus.GetComponentsInChildren<BusSeatPoint>().Single(s => s.forWheelChair);
        Assert.Equal(place.transform.position, waiting[1].transform.position);
        Assert.False(place.isAvailable);
    }

    [Theory]
    [InlineData(false, false, 0, 0, 0)]
    [InlineData(true, false, 0, 1, 0)]
    [InlineData(true, true, 0, 1, 1)]
    [InlineData(true, true, 3, 0, 1)]
    public void AStopGetsFiveRidersDrawnElderlyAndWheelchairFirstWhenTheLineAllows(bool elderly, bool wheel, int seed, int old, int onWheel)
    {
        scene.line.elderlyPassengers = elderly;
        scene.line.disabledPassengers = wheel;
        Random.InitState(seed);
        StartLine();
        BusNPC[] waiting = scene.stops[0].npcs;
        Assert.Equal(5, waiting.Length);
        // TakeWhile proves that old and wheelchair riders head the stop's list. For example, seed
        // 3 with both flags draws one wheelchair rider and no old one.
        Assert.Equal(old + onWheel, waiting.TakeWhile(n => n.isOld || n.isOnWheel).Count());
        Assert.Equal(old, waiting.Count(n => n.isOld));
        Assert.Equal(onWheel, waiting.Count(n => n.isOnWheel));
    }

    [Theory]
    [InlineData(true, 11, 4)]
    [InlineData(false, 11, 4)]
    [InlineData(false, 3, 3)]
    public void RidersTheBusCannotTakeOrSeatStayAndTheStopIsPaidWithoutThem(bool elderly, int freeSeats, int aboard)
    {
        // Each row leaves one special rider unable to board. Elderly lines get a bus that cannot
        // be lowered, and disabled lines get a bus with no platform.
        scene.line.elderlyPassengers = elderly;
        scene.line.disabledPassengers = !elderly;
        scene.bus.canBeLowered = !elderly;
        if (!elderly) scene.bus.platform = null;
        // Every seat after the first freeSeats is marked taken, so with 3 free seats only three of
        // the five riders can sit.
        foreach (BusSeatPoint seat in scene.bus.GetComponentsInChildren<BusSeatPoint>().Skip(freeSeats)) seat.isAvailable = false;
        Random.InitState(0);
        StartLine();
        Arrive(scene.stops[0]);
        Board();
        GameScene.Frames(10);
        scene.Tap("DOORCLOSE");
        // The stop still pays the full 100 though riders stay behind, and the first drawn rider
        // never gets into the bus.
        Assert.Equal(new[] { 100 }, paid);
        Assert.Equal(aboard, Aboard().Length);
        Assert.Equal(5 - aboard, scene.stops[0].npcs.Count(n => n.isInUse && !n.isInBus));
        Assert.False(scene.stops[0].npcs[0].isInBus);
    }

    [Fact]
    public void RidersWaitingAtTheShutBackDoorBoardWhenItOpens()
    {
        StartLine();
        Arrive(scene.stops[0]);
        Board();
        GameScene.Frames(10);
        scene.Tap("DOORCLOSE");
        scene.ExitZone(scene.stops[0]);
        GameScene.Frames(2);
        scene.bus.transform.position = scene.stops[1].transform.position + new Vector3(-5, 0, 8);
        scene.EnterZone(scene.stops[1]);
        // With seed 6 set after entering the zone, opening only the front door seats none of this
        // stop's riders. The five new riders board once the back door opens, giving 10.
        Random.InitState(6);
        scene.Tap("DOOROPEN");
        GameScene.Frames(5);
        Assert.Equal(5, Aboard().Length);
        OpenBackDoor();
        WaitBoarded();
        GameScene.Frames(10);
        Assert.Equal(10, Aboard().Length);
    }

    [Fact]
    public void RidersStillWalkingToTheirSeatWhenTheStopIsPaidGetOffAtTheLastStop()
    {
        StartLine();
        for (int stop = 0; stop < 2; stop++)
        {
            Arrive(scene.stops[stop]);
            Board();
            // Riders get time to sit only at the first stop. At the second stop the door closes
            // while some are still walking in, and they must still leave the bus at the third
            // stop.
            if (stop == 0) GameScene.Frames(10);
            scene.Tap("DOORCLOSE");
            if (stop == 1) Assert.Contains(scene.bus.GetComponentsInChildren<BusNPC>(), n => n.isEntering);
            scene.ExitZone(scene.stops[stop]);
            GameScene.Frames(20);
        }
        Arrive(scene.stops[2]);
        scene.Tap("DOOROPEN");
        GameScene.Frames(30);
        Assert.Empty(scene.bus.GetComponentsInChildren<BusNPC>());
    }

    [Fact]
    public void SeatPathRunsFromTheDoorNodeToTheSeatInBusPoints()
    {
        Transform bus = scene.bus.transform;
        // The bus is moved and turned so that world and local positions differ. The expected path
        // is in local positions: the three aisle nodes, then the seat.
        bus.position = new Vector3(10, 0, 5);
        bus.rotation = Quaternion.Euler(0, 90, 0);
        BusPathPoints[] aisle = scene.bus.GetComponentsInChildren<BusPathPoints>();
        BusSeatPoint[] seats = scene.bus.GetComponentsInChildren<BusSeatPoint>();
        BusSeatPoint back = seats[8], wheel = seats[10];
        Vector3[] expected = { aisle[0].transform.localPosition, aisle[1].transform.localPosition, aisle[2].transform.localPosition, back.transform.localPosition };
        List<Vector3> path = back.GetPath(scene.bus.doors[0]);
        Assert.Equal(expected.Length, path.Count);
        Assert.All(expected.Zip(path), p => Assert.True(Vector3.Distance(p.First, p.Second) < 1e-4f));
        // The wheelchair seat has a two-point path from the back door only with the wheelchair
        // flag set, and the back seat has none with the flag set. Once aisle[0] lists the
        // wheelchair seat, the front door reaches it in two points too.
        Assert.Equal(2, wheel.GetPath(scene.bus.doors[1], true).Count);
        Assert.Empty(wheel.GetPath(scene.bus.doors[1]));
        Assert.Empty(back.GetPath(scene.bus.doors[0], true));
        aisle[0].seatPointsData = new[] { wheel };
        Assert.Equal(2, wheel.GetPath(scene.bus.doors[0], true).Count);
    }

    [Fact]
    public void SeatCountsFollowBoardingAndNearestSkipsTakenSeats()
    {
        // A manager added at runtime counts 11 free seats. After five riders board, Refresh
        // reports 11 seats with 6 free.
        BusPassangersManager seats = scene.bus.gameObject.AddComponent<BusPassangersManager>();
        seats.Init();
        Assert.Equal(11, seats.seatsAvaiable);
        StartLine();
        Arrive(scene.stops[0]);
        Board();
        GameScene.Frames(10);
        seats.Refresh();
        Assert.Equal(11, seats.seatsNumber);
        Assert.Equal(6, seats.seatsAvaiable);
        Vector3 front = scene.bus.doors[0].transform.position;
        // GetNearestSeat must equal the closest available seat by straight distance, so taken
        // seats are passed over. A point at local (2,0,-4) maps to the back door.
        Assert.Same(seats.seatPoints.Where(s => s.isAvailable).OrderBy(s => Vector3.Distance(front, s.transform.position)).First(), seats.GetNearestSeat(front));
        Assert.Same(scene.bus.doors[1], seats.GetNearestDoor(scene.bus.transform.TransformPoint(new Vector3(2, 0, -4))));
    }
}
