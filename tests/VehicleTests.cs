/*
 * Tests a bus's driving controls, lights, wipers, fuel, windshield, mirror, restart handling and
 * trailer rig. The scene's own bus is the current one, selected through profile 0 in the
 * constructor. A static builder makes extra buses so tests can check that HUD input and events
 * touch only the current bus. Every built object is recorded in a list so Dispose can destroy it,
 * and Dispose also clears the recorded audio plays.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Light = TrafficLightColor;

public class VehicleTests : IDisposable
{
    readonly GameScene scene = GameScene.Build();
    /// <summary>
    /// Buses made by the Bus helper, destroyed in Dispose.
    /// </summary>
    readonly List<GameObject> built = new List<GameObject>();
    readonly PointerEventData tap = new PointerEventData();

    public VehicleTests()
    {
        Time.Step(0.1f);
        scene.game.SetSlot(scene.game.gameProfiles.profiles[0]);
    }

    public void Dispose()
    {
        foreach (GameObject go in built) UnityEngine.Object.Destroy(go);
        scene.Unload();
        // Empties the list of played sound names that the horn test checks.
        MasterAudio.played.Clear();
    }

    /// <summary>
    /// Another bus as a scene holds it; with a trailer, the body is an engine child joined to it.
    /// </summary>
    Vehicle Bus(string name, bool trailer)
    {
        return Bus(scene, built, name, trailer);
    }

    /// <summary>
    /// The caller's list takes each new root so the caller can destroy it. The object stays
    /// inactive until all parts are attached, and a trailer rig puts the engine 2 units forward and
    /// the trailer 8 units back; the trailer test expects a game restart to return the parts to
    /// these offsets.
    /// </summary>
    internal static Vehicle Bus(GameScene scene, List<GameObject> built, string name, bool trailer)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        built.Add(go);
        Transform t = go.transform;
        Vehicle v = go.AddComponent<Vehicle>();
        // Without a trailer, the root object itself is the engine.
        v.engine = trailer ? GameScene.Make("Engine", t, new Vector3(0, 0, 2)) : go;
        v.engine.AddComponent<Rigidbody>();
        v.engine.AddComponent<CarDynamics>();
        v.vehicleCtrl = v.engine.AddComponent<MobileCarController>();
        v.tank = go.AddComponent<FuelTank>();
        // Takes its data from the garage's second bus entry.
        v.truckObject = scene.garage.buses[1];
        v.arrow = GameScene.Make("Arrow", t);
        v.shadowProjector = GameScene.Make("Shadow", t);
        v.revLights = GameScene.Make("RevLights", t);
        v.revLights.SetActive(false);
        v.wipers = GameScene.Add<Animator>("Wipers", t);
        v.driverArms = GameScene.Add<Animator>("DriverArms", t).gameObject;
        v.driverModel = GameScene.Add<Animator>("DriverModel", t).gameObject;
        GameScene.Add<SteeringWheelKZ>("SteeringWheel", t);
        // Empty wheel and door arrays, so code that walks them has nothing to process.
        v.movableWheels = new Wheel[0];
        v.doors = new BusDoorPoint[0];
        if (trailer)
        {
            v.trailer = GameScene.Make("Trailer", t, new Vector3(0, 0, -8));
            v.trailer.AddComponent<Rigidbody>();
            v.trailerJoint = v.trailer.AddComponent<CharacterJoint>();
        }
        go.SetActive(true);
        return v;
    }

    [Fact]
    public void LightSetsStartOppositeAdvanceEveryTimerAndRestartWithTheGame()
    {
        TrafficLight north = scene.lightController.lightSet1[0], east = scene.lightController.lightSet2[0];
        Func<(Light, Light)> colours = () => (north.currentColor, east.currentColor);
        Assert.Equal((Light.Red, Light.Green), colours());
        // North starts red and east green. Every 5 seconds both advance one colour, so the pair
        // goes to green/yellow and then yellow/red.
        GameScene.Frames(5);
        Assert.Equal((Light.Green, Light.Yellow), colours());
        GameScene.Frames(5);
        Assert.Equal((Light.Yellow, Light.Red), colours());
        GameScene.Frames(2);
        // Restart is called 2 seconds into a cycle and puts both sets back to their starting
        // colours.
        scene.game.restartGame();
        Assert.Equal((Light.Red, Light.Green), colours());
        GameScene.Frames(5);
        // After the restart, 5 seconds are not yet enough for a change but 6 are.
        Assert.Equal((Light.Red, Light.Green), colours());
        GameScene.Frames(1);
        Assert.Equal((Light.Green, Light.Yellow), colours());
    }

    /// <summary>
    /// The HUD's lights switch with its handle and marks, and an icon for each mode, as the scene holds them.
    /// </summary>
    LightsSwitch Switch(out GameObject[] marks, out Image[] icons)
    {
        GameObject hud = new GameObject("LightsSwitch");
        hud.SetActive(false);
        hud.transform.SetParent(scene.controllers.transform, false);
        LightsSwitch sw = hud.AddComponent<LightsSwitch>();
        // The handle needs a RectTransform because its rotation is checked.
        sw.handle = (RectTransform)GameScene.Make("Handle", hud.transform, default(Vector3), typeof(RectTransform)).transform;
        // Mark order is off, low, high, matching light modes 0, 1 and 2.
        marks = new[] { sw.lightsOff = GameScene.Make("Off", hud.transform), sw.lowBeam = GameScene.Make("Low", hud.transform), sw.highBeam = GameScene.Make("High", hud.transform) };
        icons = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            icons[i] = GameScene.Add<Image>("Icon" + i, hud.transform);
            icons[i].gameObject.AddComponent<LightsIcon>().iconType = (Vehicle.LightsTypes)i;
        }
        return sw;
    }

    [Fact]
    public void LightsSwitchClicksCycleTheBeamsAndTheIconsFollow()
    {
        LightsSwitch sw = Switch(out GameObject[] marks, out Image[] icons);
        sw.gameObject.SetActive(true);
        Time.Step(0.1f);
        // Before any tap only the icon for mode 0 is shown.
        Assert.Equal(new[] { true, false, false }, Array.ConvertAll(icons, i => i.enabled));

        float[] angles = { 0, -75, 75 };
        for (int n = 0; n < 3; n++)
        {
            scene.Tap(sw);
            // Three taps go through modes 1, 2 and back to 0, with handle angles 0, -75 and 75
            // degrees.
            int mode = (n + 1) % 3;
            Assert.Equal((Vehicle.LightsTypes)mode, scene.bus.lightsType);
            Assert.Equal(Quaternion.Euler(0, 0, angles[n]), sw.handle.localRotation);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i == mode, marks[i].activeSelf);
                Assert.Equal(i == mode, icons[i].enabled);
            }
        }
    }

    [Theory]
    [InlineData(0, 75)]
    [InlineData(1, 0)]
    [InlineData(2, -75)]
    public void LightsSwitchInitShowsTheCurrentBusMode(int mode, float angle)
    {
        // Switching the bus's lights mode times before the switch is built checks that Init reads
        // the mode from the bus rather than starting at 0.
        for (int n = 0; n < mode; n++) scene.bus.SwitchLights();
        LightsSwitch sw = Switch(out GameObject[] marks, out _);
        sw.Init();
        Assert.Equal(Quaternion.Euler(0, 0, angle), sw.handle.localRotation);
        for (int i = 0; i < 3; i++) Assert.Equal(i == mode, marks[i].activeSelf);
    }

    [Fact]
    public void WiperEventsAndHudWipersWorkOnePairOfTriggersOnTheCurrentBus()
    {
        Animator wipers = scene.bus.wipers;
        // The two animator flags are expected to be opposite after every call, whether it comes
        // from game events or from HUD events.
        Func<(bool, bool)> state = () => (wipers.GetBool("StartWipers"), wipers.GetBool("StopWipers"));
        GameEvents.GetInstance().VehicleWipersTurnOn(scene.bus);
        Assert.Equal((true, false), state());
        HudEvents.TurnOffWipers();
        Assert.Equal((false, true), state());
        HudEvents.TurnOnWipers();
        Assert.Equal((true, false), state());
        GameEvents.GetInstance().VehicleWipersTurnOff(scene.bus);
        Assert.Equal((false, true), state());
    }

    [Fact]
    public void HudPedalsGearAndSteerDriveTheCurrentBusOnly()
    {
        // A second bus that no input here should reach.
        Vehicle other = Bus("Bus2", false);
        MobileCarController ctrl = scene.bus.vehicleCtrl;
        // Pedals are indexed as throttle, brake, left, right.
        Pedal throttle = scene.pedals[0], brake = scene.pedals[1], left = scene.pedals[2], right = scene.pedals[3];
        throttle.OnPointerDown(tap);
        brake.OnPointerDown(tap);
        left.OnPointerDown(tap);
        Assert.True(ctrl.throttle && ctrl.handBrake && scene.bus.isBreaking);
        Assert.False(other.vehicleCtrl.throttle || other.vehicleCtrl.handBrake || other.isBreaking);
        // Left gives -1 and right gives 1, and releasing either returns steering to 0.
        Assert.Equal(-1, ctrl.steering);
        left.OnPointerUp(tap);
        Assert.Equal(0, ctrl.steering);
        right.OnPointerDown(tap);
        Assert.Equal(1, ctrl.steering);
        right.OnPointerUp(tap);
        throttle.OnPointerUp(tap);
        brake.OnPointerUp(tap);
        Assert.False(ctrl.throttle || ctrl.handBrake || scene.bus.isBreaking);
        Assert.Equal(0, ctrl.steering);
        HudEvents.SteerChange(-1);
        Assert.Equal(-1, ctrl.steering);

        // A tap puts the current bus in reverse and turns on its reverse lights. A second tap
        // undoes both, and the other bus keeps forward gear.
        scene.Tap(scene.gearShift);
        Assert.False(ctrl.forward);
        Assert.True(scene.bus.revLights.activeSelf);
        Assert.Equal((true, 0f, false), (other.vehicleCtrl.forward, other.vehicleCtrl.steering, other.revLights.activeSelf));
        scene.Tap(scene.gearShift);
        Assert.True(ctrl.forward);
        Assert.False(scene.bus.revLights.activeSelf);
    }

    [Fact]
    public void AnotherBusKeepsItsWipersAndLights()
    {
        Vehicle other = Bus("Bus2", false);
        int changes = 0;
        TruckEvents.LightsAction onLights = (v, type) => changes++;
        TruckEvents.OnLightsChangedAction += onLights;
        // Switching lights on a bus that is not current neither changes its mode nor raises the
        // lights event.
        other.SwitchLights();
        TruckEvents.OnLightsChangedAction -= onLights;
        HudEvents.TurnOnWipers();
        Assert.Equal((Vehicle.LightsTypes.NONE, 0, false), (other.lightsType, changes, other.wipers.GetBool("StartWipers")));
    }

    [Fact]
    public void SelectingALineFillsTheTankAndFuelChangesAreReportedAsAFraction()
    {
        Vehicle bus = scene.bus, other = Bus("Bus2", false);
        other.SetFuel(10);
        List<float> reported = new List<float>();
        TruckEvents.FuelAction onFuel = reported.Add;
        TruckEvents.OnFuelChangedAction += onFuel;
        // Selecting the line fills the current bus to its 120 capacity and leaves the other bus at
        // 10.
        LineScene.SelectLine(scene);
        Assert.Equal((120f, 120f, 10f), (bus.tank.tankCapacity, bus.GetFuel(), other.GetFuel()));
        // The first update at full tank and the repeated update after 30 report nothing. Only the
        // change to 30 is reported, as 30 / 120 = 0.25.
        bus.UpdateFuel();
        bus.SetFuel(30);
        bus.UpdateFuel();
        bus.UpdateFuel();
        TruckEvents.OnFuelChangedAction -= onFuel;
        Assert.Equal(new[] { 0.25f }, reported);
        bus.FillUp();
        Assert.Equal(120, bus.GetFuel());
    }

    [Fact]
    public void HornWindshieldMirrorAndRainGlassFollowTheProfileAndSettings()
    {
        Vehicle bus = scene.bus;
        GameProfiles.GameProfile profile = scene.game.currentProfile;
        // Makes the profile's current truck this bus, with camera view 1.
        profile.currentTruck = bus.truckObject.num;
        profile.cameraView = 1;
        bus.Horn();
        Assert.Equal(new[] { "Horn" }, MasterAudio.played);
        bus.ShowWindShield();
        // The windshield hides in view 1 for this fresh profile.
        Assert.False(bus.windshield.activeSelf);
        scene.linesPanel.Show();
        // After the bus is selected, quality 2 turns the mirror on with a 512 texture.
        GameSettings.GetInstance().SetGraphicsQuality(2);
        Assert.True(bus.mirror.activeSelf);
        Assert.Equal(512, bus.mirror.GetComponent<MirrorScript>().textureSize);
        bus.SetRainGlass(true);
        Assert.Equal("RainGlass", bus.windshield.GetComponent<Renderer>().material.name);
        bus.SetRainGlass(false);
        Assert.Equal("Glass", bus.windshield.GetComponent<Renderer>().material.name);
    }

    [Theory]
    [InlineData(1, 19, false)]
    [InlineData(1, 20, true)]
    [InlineData(0, 0, true)]
    public void WindshieldOfAFreshProfileHidesOnlyInCameraViewOneUnderTwentyCollisions(int view, int collisions, bool shown)
    {
        scene.game.currentProfile.cameraView = view;
        // The count on the garage's first bus decides the case: in view 1, 19 collisions hide the
        // windshield and 20 show it, and view 0 shows it either way.
        scene.garage.buses[0].collisions = collisions;
        scene.bus.ShowWindShield();
        Assert.Equal(shown, scene.bus.windshield.activeSelf);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 0)]
    public void MirrorStaysOffUnlessTheSelectedBusIsInCameraViewOne(bool selected, int view)
    {
        scene.game.currentProfile.cameraView = view;
        if (selected) scene.linesPanel.Show();
        // Quality 0 is applied, and the mirror must stay off in both cases, where the bus is
        // either not selected or not in view 1.
        GameSettings.GetInstance().SetGraphicsQuality(0);
        Assert.False(scene.bus.mirror.activeSelf);
    }

    [Fact]
    public void RestartResetsTheBusAndAGameRestartReturnsItToTheGarageSpawn()
    {
        Vehicle bus = scene.bus;
        Rigidbody body = bus.GetComponent<Rigidbody>();
        GameObject car = scene.ai.GetComponentInChildren<MGAIController>().gameObject;
        // A hit from an AI car counts once and retags that car as done.
        bus.SendMessage("OnCollisionEnter", new Collision(car));
        Assert.Equal((1, "Obstacle_Done"), (bus.collisionCounter, car.tag));
        body.isKinematic = false;
        body.velocity = body.angularVelocity = Vector3.one;
        bus.transform.position = new Vector3(30, 0, 90);
        bus.transform.rotation = Quaternion.Euler(0, 90, 0);
        // restartGame clears the count, the car's tag and the obstacle list, and stops the body:
        // kinematic, with no velocity and no rotation.
        scene.game.restartGame();
        Assert.Equal((0, "Untagged", 0, true), (bus.collisionCounter, car.tag, bus.obstacles.Count, body.isKinematic));
        Assert.Equal((Vector3.zero, Vector3.zero, Quaternion.identity), (body.velocity, body.angularVelocity, bus.transform.rotation));

        Transform spawn = scene.garage.spawnPoint, parked = Bus("Parked", false).transform;
        spawn.position = new Vector3(-20, 0, 5);
        spawn.rotation = Quaternion.Euler(0, 180, 0);
        // The game restart event moves the current bus to the garage spawn, while the parked extra
        // bus stays at the origin.
        GameEvents.GetInstance().GameRestart();
        Assert.Equal((spawn.position, spawn.rotation), (bus.transform.position, bus.transform.rotation));
        Assert.Equal(Vector3.zero, parked.position);
    }

    [Fact]
    public void ATrailerRigIsRejoinedPlacedStartedStoppedAndRestoredOnGameRestart()
    {
        Vehicle rig = Bus("Rig", true);
        Transform engine = rig.engine.transform, trailer = rig.trailer.transform;
        Rigidbody engineBody = rig.engine.GetComponent<Rigidbody>(), trailerBody = rig.trailer.GetComponent<Rigidbody>();
        // Makes the rig the current vehicle, then displaces its engine and turns its trailer so
        // setPosition has something to undo.
        GameEvents.GetInstance().VehicleSelected(rig);
        engine.localPosition = new Vector3(1, 0, 3);
        trailer.localRotation = Quaternion.Euler(0, 30, 0);

        rig.setPosition(new Vector3(50, 0, 50));
        // setPosition rejoins the trailer to the engine body with a fixed anchor, makes both
        // bodies kinematic, zeroes both local offsets and straightens the trailer.
        Assert.Same(engineBody, rig.trailerJoint.connectedBody);
        Assert.Equal(new Vector3(0, 0, -0.5f), rig.trailerJoint.connectedAnchor);
        Assert.Equal((true, true), (engineBody.isKinematic, trailerBody.isKinematic));
        Assert.Equal((Vector3.zero, Vector3.zero, new Vector3(50, 0, 50)), (engine.localPosition, trailer.localPosition, rig.transform.position));
        Assert.Equal(Quaternion.identity, trailer.rotation);

        rig.Activate();
        // Activation lets both bodies move and gives control to the mobile controller.
        Assert.Equal((false, false, CarDynamics.Controller.mobile, true), (engineBody.isKinematic, trailerBody.isKinematic, rig.engine.GetComponent<CarDynamics>().controller, rig.vehicleCtrl.enabled));
        rig.Deactivate();
        engineBody.velocity = Vector3.one;
        // Deactivation stops the rig after one step even though the engine was given velocity, and
        // hands control back to the external controller.
        Time.Step(0.1f);
        Assert.Equal((true, CarDynamics.Controller.external, false, Vector3.zero), (trailerBody.isKinematic, rig.engine.GetComponent<CarDynamics>().controller, rig.vehicleCtrl.enabled, engineBody.velocity));

        GameEvents.GetInstance().GameRestart();
        // The game restart places the rig at the garage spawn and puts the engine and trailer back
        // at their built offsets.
        Assert.Equal((scene.garage.spawnPoint.position, new Vector3(0, 0, 2), new Vector3(0, 0, -8)), (rig.transform.position, engine.localPosition, trailer.localPosition));
    }
}
