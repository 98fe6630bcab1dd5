/*
 * Creates the game's objects in code, links their fields to one another, and gives a driver the
 * handles and helpers to play a run: moving the bus, sending a stop zone its trigger messages,
 * tapping buttons and stepping time. Build calls the Build steps in a fixed order because later
 * steps read what earlier ones made: BuildGarage writes into screen from BuildInterface, and
 * BuildBus reads garage.buses, busButtons and game. Every root goes through Root, so roots is the
 * one list that Build activates and Unload destroys. Objects made with Make hang below a root and
 * go with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: builds in code what the game scene holds, as a scene load would. Each root
/// object is made inactive, its inspector fields are set, and then the roots are activated in
/// scene order.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Handles to the built components and objects, filled in by the Build steps so that the driver
    /// can read and steer them after Build returns.
    /// </summary>
    public GameController game;
    public GameEvents events;
    public GameUIController ui;
    public ScreenController screen;
    public Garage garage;
    public LinesManager lines;
    public BusLine line;
    public BusStop[] stops;
    public BusNPCManager npcs;
    public LightsManager lights;
    public LightController lightController;
    public LinesPanel linesPanel;
    public GamePanel gamePanel;
    public Vehicle bus;
    public GameObject[] busTriggers;
    /// <summary>
    /// Keyed by each BusAction name as ToString gives it, such as DOOROPEN. BuildInterface fills
    /// it, BuildBus sets door indices through it, and Tap looks buttons up in it.
    /// </summary>
    public Dictionary<string, UIButtonFunction> busButtons = new Dictionary<string, UIButtonFunction>();
    public Pedal[] pedals;
    public GearShift gearShift;
    public GameObject moreGameButton;
    public GameObject quitDialog;
    public Rate rate;
    public Controllers controllers;
    public AIManager ai;

    /// <summary>
    /// Each object created through Root, in creation order; only these are activated by Build and
    /// destroyed by Unload.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// Passes the component types to the GameObject constructor, parents with worldPositionStays
    /// false and then sets localPosition. The position is therefore relative to the parent, or
    /// world space when there is none, and defaults to the origin.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3), params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Same as Make with one component added, but returns that component rather than its object, so
    /// callers reach the object through gameObject or transform.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
    {
        return Make(name, parent, position).AddComponent<T>();
    }

    /// <summary>
    /// The object is made inactive before any component is added to it and is recorded in roots,
    /// which is what lets Build activate it later.
    /// </summary>
    GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// A Text on its own child object named as given, with no text set.
    /// </summary>
    static Text Label(string name, Transform parent)
    {
        return Add<Text>(name, parent);
    }

    public static GameScene Build()
    {
        GameScene s = new GameScene();

        // The more-game button is a child of GameController and is stored both here and in its
        // moreGameBtn field.
        s.game = s.Root("GameController").AddComponent<GameController>();
        s.moreGameButton = Make("MoreGameButton", s.game.transform);
        s.game.moreGameBtn = s.moreGameButton;
        s.events = s.Root("GameEvents").AddComponent<GameEvents>();
        // TruckEvents is created but kept in no field; it is reached only through its root.
        s.Root("TruckEvents").AddComponent<TruckEvents>();

        // BuildInterface comes first because it creates screen, busButtons and the HUD parts that
        // the later steps use.
        s.BuildInterface();
        s.BuildGarage();
        s.BuildLine();
        s.BuildPassengers();
        s.BuildLights();
        s.BuildRouteMenu();
        // BuildBus runs last: it takes the first garage bus, sets door indices on the door buttons
        // and hands the bus to game.
        s.BuildBus();

        // Activation follows creation order, so GameController is activated first and Bus last.
        foreach (GameObject root in s.roots) root.SetActive(true);
        return s;
    }

    void BuildInterface()
    {
        ui = Root("GameUIController").AddComponent<GameUIController>();
        Transform t = ui.transform;
        ui.pausePanel = Make("PausePanel", t);
        ui.onPositionPanel = Make("OnPositionPanel", t);
        ui.progressBar = Make("ProgressBar", t);
        ui.endPanel = Make("EndPanel", t);
        ui.timeLostPanel = Make("TimeLostPanel", t);
        ui.collisionLostPanel = Make("CollisionLostPanel", t);
        ui.redLightPanel = Make("RedLightPanel", t);
        // All seven panels start hidden; the stars made next stay active.
        foreach (GameObject panel in new[] { ui.pausePanel, ui.onPositionPanel, ui.progressBar, ui.endPanel, ui.timeLostPanel, ui.collisionLostPanel, ui.redLightPanel }) panel.SetActive(false);
        ui.stars = new[] { Make("Star1", t), Make("Star2", t), Make("Star3", t) };
        ui.passangersText = Label("Passengers", t);
        ui.timerText = Label("Timer", t);
        ui.collisionsText = Label("Collisions", t);

        rate = Root("Rate").AddComponent<Rate>();
        rate.ratePanel = Make("RatePanel", rate.transform);
        // The rate panel starts hidden.
        rate.ratePanel.SetActive(false);

        EscpaceQuit quit = Root("EscpaceQuit").AddComponent<EscpaceQuit>();
        quitDialog = quit.dialog = Make("QuitDialog", quit.transform);
        // The dialog is stored both on EscpaceQuit and here, and starts hidden until
        // EscpaceQuit.Show activates it.
        quitDialog.SetActive(false);

        controllers = Root("Controllers").AddComponent<Controllers>();
        // This order is the index Controllers.ShowActiveController compares with the steering
        // setting: 0 shows Arrows, 1 Wheel, 2 Tilt. The default setting 0 shows Arrows.
        controllers.steeringControls = new[] { Make("Arrows", controllers.transform), Make("Wheel", controllers.transform), Make("Tilt", controllers.transform) };
        controllers.gearShift = Make("GearShiftHolder", controllers.transform);
        // GearShift sits under the holder, so Controllers.ShowGearShift activating the holder also
        // shows it.
        gearShift = Add<GearShift>("GearShift", controllers.gearShift.transform);
        // Each pedal goes in the slot of its PedalTypes value cast to int, so the enum's values
        // must fall in 0 to 3 to fit the four slots.
        pedals = new Pedal[4];
        foreach (Pedal.PedalTypes type in Enum.GetValues(typeof(Pedal.PedalTypes)))
        {
            pedals[(int)type] = Add<Pedal>("Pedal" + type, controllers.transform);
            pedals[(int)type].pedalType = type;
        }
        foreach (UIButtonFunction.BusAction action in Enum.GetValues(typeof(UIButtonFunction.BusAction)))
        {
            // Each button's object is named after its action, and the same name is its key in
            // busButtons.
            UIButtonFunction button = Add<UIButtonFunction>(action.ToString(), controllers.transform);
            button.busAction = action;
            busButtons[action.ToString()] = button;
        }

        gamePanel = Root("GamePanel").AddComponent<GamePanel>();
        gamePanel.gui = Make("GUI", gamePanel.transform);

        screen = Root("ScreenController").AddComponent<ScreenController>();
        // Two levels: the first is unlocked with 3 checkpoints, the second has 4 and is not marked
        // unlocked. The first level is made current.
        screen.currentMode = new Modes { difficulty = Modes.ModeTypes.NORMAL, levels = new[] { new SingleLevel { unlocked = true, checkpointsNumber = 3 }, new SingleLevel { checkpointsNumber = 4 } } };
        screen.currentLevel = screen.currentMode.levels[0];

        Root("SpritesAtlas").AddComponent<SpritesAtlas>();
        Root("VehiclesManager").AddComponent<VehiclesManager>();
        ai = Root("AIManager").AddComponent<AIManager>();
        // One traffic car at (10, 0, 20) under AIManager. Since AIManager sits at the origin, that
        // is also its world position, which AIManager.Awake records for Restart.
        Add<MGAIController>("TrafficCar", ai.transform, new Vector3(10, 0, 20));
    }

    void BuildGarage()
    {
        garage = Root("Garage").AddComponent<Garage>();
        // The spawn point sits at the garage origin; the driver compares the bus position with it
        // at the end of a run.
        garage.spawnPoint = Make("SpawnPoint", garage.transform).transform;
        garage.allVehicles = new Inapp { coinPrice = 50000 };
        garage.buses = new[]
        {
            new SingleTruck { num = 1, vehicletName = "City Bus", imageAtlasName = "Buses", imageName = "city", passengersNumber = 20, protectionLevel = 3, fuelCapacity = 120, maxSatisfaction = 100 },
            new SingleTruck { num = 2, vehicletName = "Coach", imageAtlasName = "Buses", imageName = "coach", passengersNumber = 50, protectionLevel = 3, fuelCapacity = 200, maxSatisfaction = 100, inapp = new Inapp { coinPrice = 8000 } },
            new SingleTruck { num = 3, vehicletName = "Articulated Bus", imageAtlasName = "Buses", imageName = "long", passengersNumber = 45, protectionLevel = 4, fuelCapacity = 250, maxSatisfaction = 120, inapp = new Inapp { coinPrice = 6000 } },
        };
        // screen comes from BuildInterface; the first bus, City Bus, becomes the current truck.
        screen.currentTruck = garage.buses[0];
    }

    /// <summary>
    /// One line along the z axis: three stops 60 units apart, then the terminal.
    /// </summary>
    void BuildLine()
    {
        lines = Root("Lines").AddComponent<LinesManager>();
        line = Add<BusLine>("Line 1", lines.transform);
        line.busName = "Line 1";
        line.ticketPrice = 5;
        line.passengersReq = 20;
        line.LevelReq = 1;
        // The line is the only entry in lines.lines.
        lines.lines = new[] { line };

        string[] names = { "Market Square", "Old Bridge", "Hospital", "Terminal" };
        stops = new BusStop[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Only the last name, Terminal, is the terminal.
            bool terminal = i == names.Length - 1;
            // Stop i sits at z = 60 * (i + 1) with x = 4: Market Square at 60, Old Bridge at 120,
            // Hospital at 180 and Terminal at 240.
            GameObject go = Make(names[i], line.transform, new Vector3(4, 0, 60 * (i + 1)));
            // Each stop stays inactive while its fields and children are set.
            go.SetActive(false);
            BusStop stop = stops[i] = go.AddComponent<BusStop>();
            stop.busStopName = names[i];
            // The terminal adds 0 to BusLine.GetTime, so the line allows 3 × 60 = 180 seconds.
            stop.secondsTime = terminal ? 0 : 60;
            // isBusStop and isTerminal are opposites, so the terminal is not a boarding stop.
            stop.isBusStop = !terminal;
            stop.isTerminal = terminal;
            stop.busStops = new BusStop.BusRoute[0];

            GameObject zone = Make("Zone", go.transform);
            BusStopMark mark = zone.AddComponent<BusStopMark>();
            mark.top = Make("Top", zone.transform);
            mark.bottom = Make("Bottom", zone.transform);
            mark.middle = Make("Middle", zone.transform);
            // This trigger box is what EnterZone and ExitZone message, because stop.collider is
            // set to this zone object.
            mark.collider = zone.AddComponent<BoxCollider>();
            mark.collider.isTrigger = true;
            // Only the terminal zone gets a TerminalStopMark.
            if (terminal) zone.AddComponent<TerminalStopMark>();
            stop.collider = zone;

            stop.mapMark = Make("MapMark", go.transform);
            stop.mapMark.transform.localScale = new Vector3(3, 3, 3);
            stop.spawnPoints = new GameObject[5];
            // Five spawn points in a column: z runs from 2 to 6 and x alternates between 0 and
            // 0.5, so Spawn1 is at (0.5, 0, 3).
            for (int p = 0; p < 5; p++) stop.spawnPoints[p] = Make("Spawn" + p, go.transform, new Vector3(0.5f * (p % 2), 0, 2 + p));
            // Two leave points 6 units to the side, one 8 ahead of the stop and one 8 behind it.
            stop.leavePoints = new[] { Make("Leave0", go.transform, new Vector3(6, 0, 8)).transform, Make("Leave1", go.transform, new Vector3(6, 0, -8)).transform };
        }
        line.busStops = stops;
        // The stops are activated only now, after every stop is made and line.busStops is set.
        foreach (BusStop stop in stops) stop.gameObject.SetActive(true);
    }

    void BuildPassengers()
    {
        npcs = Root("BusNPCManager").AddComponent<BusNPCManager>();
        // Pool sizes: 12 ordinary passengers, 2 elderly and 2 in wheelchairs, all under the
        // manager.
        npcs.normalPool = Pool("Passenger", 12, 1);
        npcs.oldPool = Pool("Elderly", 2, 2);
        npcs.wheelPool = Pool("Wheelchair", 2, 3);
    }

    /// <summary>
    /// Builds count inactive passengers named name plus index, such as Passenger0 to Passenger11.
    /// Each is on layer 22 with an Animator added before its BusNPC. npcs must already exist, since
    /// it is their parent.
    /// </summary>
    BusNPC[] Pool(string name, int count, int layer)
    {
        BusNPC[] pool = new BusNPC[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Make(name + i, npcs.transform);
            go.SetActive(false);
            go.layer = 22;
            go.AddComponent<Animator>();
            pool[i] = go.AddComponent<BusNPC>();
        }
        return pool;
    }

    void BuildLights()
    {
        lights = Root("LightsManager").AddComponent<LightsManager>();
        // One crossing at z = 30 with one light in each set. Light positions are local to the
        // crossing, so North ends up at world z = 55 and East at z = 65.
        lightController = Add<LightController>("Crossing", lights.transform, new Vector3(0, 0, 30));
        lightController.lightSet1 = new[] { TrafficLight("North", new Vector3(2, 0, 25)) };
        lightController.lightSet2 = new[] { TrafficLight("East", new Vector3(-2, 0, 35)) };
    }

    /// <summary>
    /// Must be called after lightController is set, since the light is made as its child. Each
    /// light gets a child trigger box on the layer named StreetCollider.
    /// </summary>
    TrafficLight TrafficLight(string name, Vector3 position)
    {
        TrafficLight light = Add<TrafficLight>(name, lightController.transform, position);
        GameObject street = Make("StreetCollider", light.transform);
        street.layer = LayerMask.NameToLayer("StreetCollider");
        street.AddComponent<BoxCollider>().isTrigger = true;
        return light;
    }

    void BuildRouteMenu()
    {
        linesPanel = Root("LinesPanel").AddComponent<LinesPanel>();
        Transform t = linesPanel.transform;
        // Content and the containers under it have RectTransform in the constructor's type list,
        // so the cast to RectTransform yields it.
        RectTransform content = Make("Content", t, default(Vector3), typeof(RectTransform)).transform as RectTransform;
        linesPanel.content = content;
        linesPanel.levelsContent = Make("LevelsContent", content, default(Vector3), typeof(RectTransform)).transform as RectTransform;
        linesPanel.busStopcontent = Make("BusStopContent", content, default(Vector3), typeof(RectTransform)).transform as RectTransform;

        GameObject prefabs = Make("Prefabs", t);
        // The card and row templates sit under an inactive holder so that they never show
        // themselves. LinesPanel gets them as linePrefab and busStopPrefab.
        prefabs.SetActive(false);
        linesPanel.linePrefab = Make("LineCard", prefabs.transform, default(Vector3), typeof(RectTransform)).transform as RectTransform;
        UILine card = linesPanel.linePrefab.gameObject.AddComponent<UILine>();
        card.lineName = Label("Name", linesPanel.linePrefab);
        linesPanel.busStopPrefab = Make("StopRow", prefabs.transform, default(Vector3), typeof(RectTransform)).transform as RectTransform;
        UIBusStop row = linesPanel.busStopPrefab.gameObject.AddComponent<UIBusStop>();
        row.stopName = Label("Name", linesPanel.busStopPrefab);

        linesPanel.lineSalary = Label("Salary", content);
        linesPanel.lastStopName = Label("LastStop", content);
        linesPanel.busName = Label("BusName", content);
        linesPanel.levelLocked = Make("LevelLocked", content);
        linesPanel.busLocked = Make("BusLocked", content);
        linesPanel.vehicleImage = Add<Image>("VehicleImage", content);
        linesPanel.vehicleName = Label("VehicleName", content);
        linesPanel.levelName = Label("LevelName", content);
        linesPanel.buyButton = Make("Buy", content);
        linesPanel.changeVehicleButton = Make("ChangeVehicle", content);
        linesPanel.buyVehicleName = Label("BuyName", content);
        linesPanel.buyVehiclePrice = Label("BuyPrice", content);
        linesPanel.startButtons = Make("StartButtons", content);
        linesPanel.endButtons = Make("EndButtons", content);
        // linePanel and content are the same object.
        linesPanel.linePanel = content;

        // One UITask per TaskType in enum order, each with a Done mark as its child.
        LineTasks.TaskType[] types = (LineTasks.TaskType[])Enum.GetValues(typeof(LineTasks.TaskType));
        linesPanel.uiTasks = new UITask[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            UITask task = linesPanel.uiTasks[i] = Add<UITask>("Task" + types[i], content);
            task.taskType = types[i];
            task.doneMark = Make("Done", task.transform);
        }
        // Content starts hidden; the driver later checks whether it has become active again.
        content.gameObject.SetActive(false);
    }

    /// <summary>
    /// The bus: body with its Rigidbody and drive parts, two trigger colliders, a front and a
    /// back door, and an aisle of path nodes leading to its seats.
    /// </summary>
    void BuildBus()
    {
        GameObject go = Root("Bus");
        Transform t = go.transform;
        bus = go.AddComponent<Vehicle>();
        // Kinematic body; the driver moves the bus by setting its position in DriveTo.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<CarDynamics>();
        bus.vehicleCtrl = go.AddComponent<MobileCarController>();
        // The front axle and the two front wheels share a suspension travel of 0.12.
        go.AddComponent<Axles>().frontAxle.suspensionTravel = 0.12f;
        bus.tank = go.AddComponent<FuelTank>();
        go.AddComponent<SoundController>();

        bus.truckObject = garage.buses[0];
        // The number of collisions allowed equals the first bus's protection level, 3.
        bus.collisionAllowed = bus.truckObject.protectionLevel;
        bus.canBeLowered = true;
        bus.arrow = Make("Arrow", t);
        bus.shadowProjector = Make("Shadow", t);
        bus.revLights = Make("RevLights", t);
        // Reversing lights start off.
        bus.revLights.SetActive(false);
        bus.windshield = Make("Windshield", t);
        bus.windshield.AddComponent<Renderer>();
        // Two glass materials, one for rain and one without.
        bus.glassMaterial = new Material("RainGlass");
        bus.glassNoRainMaterial = new Material("Glass");
        bus.mirror = Make("Mirror", t);
        bus.mirror.AddComponent<MirrorScript>();
        bus.wipers = Add<Animator>("Wipers", t);
        bus.platform = Add<Animator>("Platform", t);
        bus.movableWheels = new[] { Add<Wheel>("WheelFL", t), Add<Wheel>("WheelFR", t) };
        foreach (Wheel wheel in bus.movableWheels) wheel.suspensionTravel = 0.12f;
        Add<SteeringWheelKZ>("SteeringWheel", t);
        bus.driverArms = Make("DriverArms", t);
        bus.driverArms.AddComponent<Animator>();
        Add<SkinnedMeshRenderer>("Arms", bus.driverArms.transform);
        bus.driverModel = Make("DriverModel", t);
        bus.driverModel.AddComponent<Animator>();
        Add<SkinnedMeshRenderer>("Body", bus.driverModel.transform);

        // Two trigger boxes at height 1, one 5 units ahead and one 5 behind. EnterZone and
        // ExitZone pass each of their colliders to the stop zone.
        busTriggers = new[] { Make("TriggerFront", t, new Vector3(0, 1, 5)), Make("TriggerBack", t, new Vector3(0, 1, -5)) };
        foreach (GameObject trigger in busTriggers) trigger.AddComponent<BoxCollider>().isTrigger = true;

        BusPathPoints[] aisle = new BusPathPoints[5];
        // Nodes 0 and 4 are the door ends at x = 1, z = 3 and -3. Nodes 1 to 3 run down the middle
        // at z = 3, 0 and -3.
        float[] aisleZ = { 3, 3, 0, -3, -3 };
        for (int i = 0; i < aisle.Length; i++)
        {
            float x = i == 0 || i == 4 ? 1 : 0;
            aisle[i] = Add<BusPathPoints>("Path" + i, t, new Vector3(x, 0.5f, aisleZ[i]));
            // Each node starts with an empty seat list, so the door-end nodes 0 and 4 keep none.
            aisle[i].seatPointsData = new BusSeatPoint[0];
        }
        // Links each node to its neighbours, making a chain: node 0 links only to 1, node 2 to 1
        // and 3, and node 4 only to 3.
        for (int i = 0; i < aisle.Length; i++)
        {
            List<BusPathPoints> links = new List<BusPathPoints>();
            if (i > 0) links.Add(aisle[i - 1]);
            if (i < aisle.Length - 1) links.Add(aisle[i + 1]);
            aisle[i].pathPointsData = links.ToArray();
        }
        // The index is the aisle node. Slot 0 is unused, so only nodes 1 to 3 collect seats.
        List<BusSeatPoint>[] seats = { null, new List<BusSeatPoint>(), new List<BusSeatPoint>(), new List<BusSeatPoint>() };
        for (int row = 0; row < 5; row++)
        {
            float z = 3 - 1.5f * row;
            // Rows sit at z = 3, 1.5, 0, -1.5 and -3. z > 1 picks node 1 (rows 0 and 1), z > -1
            // picks node 2 (row 2), and the rest go to node 3 (rows 3 and 4).
            int node = z > 1 ? 1 : z > -1 ? 2 : 3;
            for (int side = -1; side <= 1; side += 2)
            {
                // One seat on each side, L at x = -0.8 and R at 0.8, so nodes 1 and 3 get four
                // seats and node 2 gets two.
                seats[node].Add(Add<BusSeatPoint>("Seat" + row + (side < 0 ? "L" : "R"), t, new Vector3(0.8f * side, 0.5f, z)));
            }
        }
        // The wheelchair place is a fifth seat on node 3 at z = -4, near the back door. It is the
        // only seat with forWheelChair set.
        BusSeatPoint wheelSeat = Add<BusSeatPoint>("WheelchairPlace", t, new Vector3(-0.8f, 0.5f, -4));
        wheelSeat.forWheelChair = true;
        seats[3].Add(wheelSeat);
        // Nodes 1 to 3 take their collected seats in place of the empty arrays set above.
        for (int i = 1; i <= 3; i++) aisle[i].seatPointsData = seats[i].ToArray();

        // The front door leads into aisle node 0 and the back door into node 4; only the back door
        // is marked for wheelchairs.
        bus.doors = new[] { Door("FrontDoor", new Vector3(1.5f, 0, 3), aisle[0], false), Door("BackDoor", new Vector3(1.5f, 0, -3), aisle[4], true) };
        // Both door buttons act on doors[0], the front door.
        busButtons["DOOROPEN"].doorIndex = 0;
        busButtons["DOORCLOSE"].doorIndex = 0;

        // game learns of the bus only here, after all its parts exist.
        game.currentVehicle = bus;
    }

    /// <summary>
    /// bus must be set already, since the door is made as its child.
    /// </summary>
    BusDoorPoint Door(string name, Vector3 position, BusPathPoints firstNode, bool forWheel)
    {
        BusDoorPoint door = Add<BusDoorPoint>(name, bus.transform, position);
        door.pathPointData = firstNode;
        door.isForWheel = forWheel;
        return door;
    }

    /// <summary>
    /// The bus pulls up beside a stop, its doors facing the kerb.
    /// </summary>
    public void DriveTo(BusStop stop)
    {
        // Sets position only, 5 units to the -x side of the stop, and leaves rotation as it is.
        // Market Square at (4, 0, 60) puts the bus at (-1, 0, 60).
        bus.transform.position = stop.transform.position + new Vector3(-5, 0, 0);
    }

    /// <summary>
    /// Imitates the bus entering the zone: the zone object gets OnTriggerEnter once per bus
    /// trigger, front then back, each time with that trigger's collider.
    /// </summary>
    public void EnterZone(BusStop stop)
    {
        foreach (GameObject trigger in busTriggers) stop.collider.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>());
    }

    /// <summary>
    /// The counterpart of EnterZone, sending OnTriggerExit in the same order.
    /// </summary>
    public void ExitZone(BusStop stop)
    {
        foreach (GameObject trigger in busTriggers) stop.collider.SendMessage("OnTriggerExit", trigger.GetComponent<Collider>());
    }

    /// <summary>
    /// Looks the button up by action name; an unknown name throws KeyNotFoundException from the
    /// dictionary.
    /// </summary>
    public void Tap(string busAction)
    {
        busButtons[busAction].OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
    }

    /// <summary>
    /// Clicks any handler directly, such as a line card, with a fresh PointerEventData.
    /// </summary>
    public void Tap(UnityEngine.EventSystems.IPointerClickHandler target)
    {
        target.OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
    }

    /// <summary>
    /// Calls Time.Step once per frame until seconds is covered. The 1e-4 slack keeps float drift
    /// from adding a step, so Frames(0.5) gives 5 steps of 0.1 and Frames(10) gives 100.
    /// </summary>
    public static void Frames(float seconds, float frame = 0.1f)
    {
        for (float t = 0; t < seconds - 1e-4f; t += frame) Time.Step(frame);
    }

    /// <summary>
    /// Unloads everything, kept objects too, and clears what the device stores.
    /// </summary>
    public void Unload()
    {
        // Only roots are destroyed; their children go with them.
        foreach (GameObject root in roots) UnityEngine.Object.Destroy(root);
        // Deletes every PlayerPrefs key, settings and stored coins alike.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
    }
}
