/*
 * Runs a drivable bus or truck rig in Unity. It subscribes to game and HUD events in OnEnable and
 * drops them in OnDisable. Pedal, gear, steering, wiper and bus-button input reach the
 * MobileCarController only while this object is the controller's current vehicle. A stop works as
 * follows: entering two stop triggers sets _onBusStop, opening the first door hands control to the
 * external controller and starts boarding, and the passenger counters fire the exit-end and
 * enter-end events when they fall back to zero. Update applies the forced stop flag and moves the
 * suspension one step per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Vehicle : MonoBehaviour {

	public BusDoor[] newDoors;
	public bool isActive;
	public bool canBeLowered;
	public int passengersCount;
	/// <summary>
	/// Reset from truckObject.protectionLevel by Clear and by restart.
	/// </summary>
	public int collisionAllowed;
	/// <summary>
	/// Counts stop triggers entered, capped at 2, and reaching 2 means the bus has arrived at a
	/// stop. It is reset to 0 on selection and whenever any trigger is left.
	/// </summary>
	public int triggersActive;
	public Material[] mainMaterials;
	public GameObject mapIcon;
	public GameObject parentObj;
	public Canvas onboardMap;
	public BusDoorPoint[] doors;
	public GameObject[] exits;
	public GameObject engine;
	public GameObject mapMarker;
	public CameraConfiguration[] cameras;
	public CameraConfiguration garageCamera; 
	public CameraConfiguration busStopCamera;
	public GameObject arrow;
	public GameObject lookAt;
	public  GameObject cameraFrontPosition; 
	public GameObject[] leftTurnLights;
	public GameObject[] rightTurnLights; 
	public GameObject revLights;

	public SingleTruck truckObject;
	public Levels.TruckTypes  truckType; 
	public Trucks.TruckTypes newTruckType; 
	public  LightsTypes lightsType;
	
	public GameObject trailer;
	public CharacterJoint trailerJoint;
	private CharacterJoint characterJoint;

	public Material glassMaterial;
	public Material glassNoRainMaterial;
	public GameObject windshield;

	public Animator wipers;
	public Animator platform;
	public Animator animator;
	public Animator animator2; 

	public Wheel[] movableWheels;
	/// <summary>
	/// Front-axle travel read in Start, and the height that raising the suspension restores
	/// movableWheels to.
	/// </summary>
	private float origSuspensionTravel;

	public GameObject mirror;

	public enum LightsTypes{
		NONE, LOW_BEAM, HIGH_BEAM
	}

	public enum SuspensionDir{
		NONE, UP, DOWN
	}

	public bool isBreaking; 
	public int collisionCounter;

	private bool engineStarted = true;
	private bool crash_safe_mode; 
	public FuelTank tank;
	
	public float _currentFuel;
	
	public float hornRayLength = 50f;

	public GameObject shadowProjector;
	public MobileCarController vehicleCtrl;

	public GameObject driverArms;
	public GameObject driverModel; 
	public bool handsVisible;
	private CarDynamics carDynamics;
	public SteeringWheelKZ wheel;

	public int totalPassangers;
	/// <summary>
	/// Passengers currently boarding. PassangerEnterEnd fires PassengersEnterEnd when this falls to
	/// 0.
	/// </summary>
	public int _currentPassangersEntering = 0;
	/// <summary>
	/// Passengers currently leaving. PassangerExitEnd fires PassengersExitEnd when this falls to 0.
	/// </summary>
	int _currentPassangersExiting = 0;
	/// <summary>
	/// Riders on board, raised by AddPassanger and lowered by PassangerExitEnd. At 0, opening a
	/// door ends the exit phase at once.
	/// </summary>
	int _currentPassangers = 0;
	
	public int passangersReadyToEnter = 0;
	public bool _passangerEntering = false;
	public bool _onBusStop = false;
	[HideInInspector]
	public int _doorsOpen = 0;
	private SoundController mSoundController;
	
	public bool hasLineSelected = false; 

	/// <summary>
	/// Vector3.zero means checkDistance has no earlier sample, so its first pass adds no distance.
	/// </summary>
	private Vector3 lastPosition = Vector3.zero;
	/// <summary>
	/// Objects retagged "Obstacle_Done" on their first hit, so each one counts once. restart sets
	/// them back to "Untagged" and empties the list.
	/// </summary>
	public List<GameObject> obstacles = new List<GameObject>();

	protected Vector3 initTruckPosition = new Vector3(-71, 0, 19);
	protected Quaternion initTruckRotation = Quaternion.identity;
	protected Vector3 initTrailerPosition = new Vector3(-128.405f, 100.6f, 418.0192f);

	/// <summary>
	/// Local poses of engine and trailer, saved on selection and written back on game restart when
	/// engine is a separate object.
	/// </summary>
	private Vector3 currentLocPosFront;
	private Vector3 currentLocPosBack;
	private Quaternion currentLocRotFront;
	private Quaternion currentLocRotBack;

	/// <summary>
	/// While true, Update zeroes the engine's velocity every frame. Deactivate sets it and Activate
	/// clears it.
	/// </summary>
	private bool goBreak = false;

	private Material _tmpGlassMat; 

	/// <summary>
	/// Net count of pending bus actions: +1 for each door opened, each suspension lowering and the
	/// platform going out, -1 for each reverse. Passenger money is paid only when this is back at
	/// 0. For example, opening two doors and lowering gives 3, closing both doors gives 1, and
	/// raising gives 0, which pays.
	/// </summary>
	private int buttonPressed;
	private bool _platformOut;

	void Awake() {
		Physics.IgnoreLayerCollision (LayerMask.NameToLayer ("Player"), LayerMask.NameToLayer ("StreetCollider"));

		// Unlike the subscriptions in OnEnable, this one is made once in Awake.
		GameController.OnResetLevel += new GameController.ResetLevel(OnRestart);

		// engine defaults to this object. Comparing engine.transform with transform elsewhere
		// tells a single body from a separate engine and trailer.
		if(engine == null) {
			engine = gameObject;
		} 
	
		arrow.SetActive(false);
		setMirrorActive ();
		SetRainGlass (false);
	}

	public void Start () {
		if(vehicleCtrl == null) {
			vehicleCtrl = gameObject.GetComponentInChildren<MobileCarController>();
		}
		if(carDynamics == null) {
			carDynamics = gameObject.GetComponent<CarDynamics>();
		}
		 

		// Suspension travel is read only when there are movable wheels, because only they are
		// lowered and raised.
		if(movableWheels.Length > 0) {
			origSuspensionTravel = engine.GetComponent<Axles>().frontAxle.suspensionTravel;
		} 

		wheel = GetComponentInChildren<SteeringWheelKZ>();

		mSoundController = GetComponent<SoundController>();
		if (mSoundController == null) {
			mSoundController = GetComponentInChildren<SoundController>();
		}

		StartCoroutine(HideHands());

		for (int i = 0; i < doors.Length; i++) {
			doors[i].Close();
		}
	}

	/// <summary>
	/// Waits 0.5 seconds, then moves the arms and every skinned mesh under them to the "Invisible"
	/// layer, and the driver model and its skinned meshes to the "Player" layer.
	/// </summary>
	private IEnumerator HideHands() {

		yield return new WaitForSeconds(0.5f);

		driverArms.layer = LayerMask.NameToLayer("Invisible");
		for (int i = 0; i < driverArms.GetComponentsInChildren<SkinnedMeshRenderer>().Length; i++) {
			driverArms.GetComponentsInChildren<SkinnedMeshRenderer>()[i].gameObject.layer = 
				LayerMask.NameToLayer("Invisible");
		}  
		driverModel.layer = LayerMask.NameToLayer("Player");
		for (int i = 0; i < driverModel.GetComponentsInChildren<SkinnedMeshRenderer>().Length; i++) {
			driverModel.GetComponentsInChildren<SkinnedMeshRenderer>()[i].gameObject.layer = 
				LayerMask.NameToLayer("Player");
		}
	}

	/// <summary>
	/// Feeds the controller's steering value and the steering wheel angle to the arms animator when
	/// true, else to the driver model's animator. Update calls it each frame while this vehicle is
	/// active.
	/// </summary>
	public void HandsInVehicleController(bool handsInVehicle) {
		 
		if(vehicleCtrl != null)  {
			if(handsInVehicle) {
				driverArms.GetComponent<Animator>().SetFloat("Blend", vehicleCtrl.steering);
				driverArms.GetComponent<Animator>().SetFloat("SteerAngle", wheel.currentAngle);

			}else {
				driverModel.GetComponent<Animator>().SetFloat("Blend", vehicleCtrl.steering);
				driverModel.GetComponent<Animator>().SetFloat("SteerAngle", wheel.currentAngle); 

			}
		}
	}
	
	private void OnRestart() {
		Clear();
	}

	/// <summary>
	/// Empties the passenger totals and restores collision allowance from the truck's protection
	/// level.
	/// </summary>
	public void Clear() {
		totalPassangers = 0;
		passengersCount = 0;
		collisionAllowed = truckObject.protectionLevel;
	}

	private void OnEnable() {
		GameEvents.OnVehicleDoorOpen += GameEvents_OnVehicleDoorOpen; 
		GameEvents.OnVehicleSelected += HandleOnVehicleSelected;
		GameEvents.OnBusLineSelected += HandleOnBusLineSelected;
		GameEvents.OnPassengersEnterStart += HandleOnPassengersEnterStart;
		GameEvents.OnPassengersEnterEnd += HandleOnPassengersEnterEnd;
		GameEvents.OnPassengersExitEnd += GameEvents_OnPassengersExitEnd;
		GameSettings.OnGameSettingsChanged += GameSettingsChanged;
		GameEvents.OnBusLineFinish += HandleOnBusLineFinish;
		GameEvents.OnVehicleEnterBusStop += HandleOnVehicleEnterBusStop;
		GameEvents.OnBusStopDone += HandleOnBusStopDone;
		GameEvents.OnGameRestart += GameEvents_OnGameRestart;
		HudEvents.OnPedalPressAction += PedalPressed;
		HudEvents.OnPedalReleaseAction += PedalReleased;
		HudEvents.OnDirectionChangeAction += DirectionChanged;
		HudEvents.OnSteerChangeAction += SteerChanged;
		HudEvents.OnUIBusButtonAction += BusButtonAction;
		HudEvents.OnTurnOnWipersAction += TurnOnWipers;
		HudEvents.OnTurnOffWipersAction += TurnOffWipers;
		HudEvents.OnSellComplete += SellComplete;

		// The current pose is captured on every enable and overwrites the field defaults.
		initTruckPosition = transform.position;
		initTruckRotation = transform.rotation;
	}

	private void OnDisable() {
		GameEvents.OnVehicleDoorOpen -= GameEvents_OnVehicleDoorOpen; 
		GameEvents.OnVehicleSelected -= HandleOnVehicleSelected;
		GameEvents.OnBusLineSelected -= HandleOnBusLineSelected;
		GameEvents.OnPassengersEnterStart -= HandleOnPassengersEnterStart;
		GameEvents.OnPassengersEnterEnd -= HandleOnPassengersEnterEnd;
		GameEvents.OnPassengersExitEnd -= GameEvents_OnPassengersExitEnd;
		GameSettings.OnGameSettingsChanged -= GameSettingsChanged;
		GameEvents.OnBusLineFinish -= HandleOnBusLineFinish;
		GameEvents.OnVehicleEnterBusStop -= HandleOnVehicleEnterBusStop;
		GameEvents.OnBusStopDone -= HandleOnBusStopDone;
		GameEvents.OnGameRestart -= GameEvents_OnGameRestart;

		HudEvents.OnPedalPressAction -= PedalPressed;
		HudEvents.OnPedalReleaseAction -= PedalReleased;
		HudEvents.OnDirectionChangeAction -= DirectionChanged;
		HudEvents.OnSteerChangeAction -= SteerChanged;
		HudEvents.OnUIBusButtonAction -= BusButtonAction;
		HudEvents.OnTurnOnWipersAction -= TurnOnWipers;
		HudEvents.OnTurnOffWipersAction -= TurnOffWipers;
		HudEvents.OnSellComplete -= SellComplete;
	}

	private void GameEvents_OnPassengersExitEnd() {
		// When nobody is ready to board the driven bus, as at the last stop, finishing the exit also
		// ends the enter phase for the current line.
		if(GameController.GetInstance().currentBusStop.isLast || isActive && passangersReadyToEnter == 0) {
			GameEvents.GetInstance().PassengersEnterEnd(GameController.GetInstance().currentLine);
		}
	}

	void GameEvents_OnVehicleDoorOpen(BusDoorPoint door) {
		// If the driven bus is empty when a door opens, the exit phase ends at once, so boarding can
		// proceed without waiting for anyone to leave.
		if(isActive && _currentPassangers == 0) {
			GameEvents.GetInstance().PassengersExitEnd();
		}
	}

	private void SellComplete() {
		Activate();
	}

	/// <summary>
	/// Only the current vehicle moves, to the Garage's spawn point, which is found by searching the
	/// scene.
	/// </summary>
	private void GameEvents_OnGameRestart() {
		if(this != GameController.GetInstance().currentVehicle) return;
		
		Garage garage = GameObject.FindObjectOfType<Garage>();

		transform.position = garage.spawnPoint.position;
		transform.rotation = garage.spawnPoint.rotation;

		// Engine and trailer local poses are restored only for a split rig, from values saved when
		// this vehicle was selected.
		if(engine.transform != transform) {
			engine.transform.localPosition = currentLocPosFront;
			trailer.transform.localPosition = currentLocPosBack;

			engine.transform.localRotation = currentLocRotFront;
			trailer.transform.localRotation = currentLocRotBack;
		}

	}
	
	/// <summary>
	/// Clears the boarding counters, leaves the stop, and gives driving back to the mobile
	/// controller if this vehicle is active.
	/// </summary>
	private void HandleOnBusStopDone(float time, int coins) {
		PassangerEnterClear();
		_onBusStop = false;
		if(isActive) {
			Activate();
		}
	}
	
	private void HandleOnVehicleEnterBusStop(Vehicle vehicle) {
		if(vehicle == this) {
			_onBusStop = true;
		}
	}

	private void HandleOnBusLineFinish(BusLine busLine) {
		if(GameController.GetInstance().currentVehicle == this) {

			hasLineSelected = false; 
			Activate();
		}
	}

	/// <summary>
	/// There is no current-vehicle check, so every subscribed vehicle switches to the external
	/// controller here.
	/// </summary>
	void HandleOnPassengersEnterStart() {
		_passangerEntering = true;
		engine.GetComponent<CarDynamics>().controller = CarDynamics.Controller.external; 
		engine.GetComponent<MobileCarController>().enabled = false; 
	}

	void HandleOnPassengersEnterEnd(BusLine busLine) {
		if(GameController.GetInstance().currentVehicle == this) {
			_passangerEntering = false;
			// Riders are counted as BusNPC components under this object, so only NPCs parented to
			// the bus count.
			passengersCount  = GetComponentsInChildren<BusNPC>().Length;
		}
	}

	/// <summary>
	/// Only the selected vehicle becomes active and saves its rig pose. The map icon and shadow are
	/// hidden on every vehicle either way.
	/// </summary>
	private void HandleOnVehicleSelected(Vehicle vehicle) {
		if(vehicle == this) {
			isActive = true;
			triggersActive = 0;
			if(mapIcon != null)
				mapIcon.SetActive(false);
			shadowProjector.SetActive(false);


			if(engine.transform != transform) {
				currentLocPosFront = engine.transform.localPosition;
				currentLocPosBack = trailer.transform.localPosition;
				currentLocRotFront = engine.transform.localRotation;
				currentLocRotBack = trailer.transform.localRotation; 

			}

		}else {
			isActive = false;
			if(mapIcon != null)
				mapIcon.SetActive(false);
			shadowProjector.SetActive(false);
		}
	}

	/// <summary>
	/// The active vehicle restarts driving, zeroes all passenger counters and fills the tank to
	/// truckObject.fuelCapacity. Other vehicles stop any "CheckFuel" coroutine.
	/// </summary>
	private void HandleOnBusLineSelected(BusLine busLine) {
		if(isActive) {
			arrow.SetActive(false);
			Activate();
			totalPassangers = 0;
			_currentPassangers = 0;
			_currentPassangersEntering = 0;
			_currentPassangersExiting = 0;
			tank.tankCapacity = truckObject.fuelCapacity;
			tank.currentFuel = truckObject.fuelCapacity;
			_currentFuel = tank.currentFuel;

			hasLineSelected = true; 
		}else {
			arrow.SetActive(false);
			StopCoroutine("CheckFuel");
		}
	}

	public void PassangerEnterStart() {
		_currentPassangersEntering++;
	}

	public void PassangerEnterClear() {
		_currentPassangersEntering = 0;
		passangersReadyToEnter = 0;
	}

	/// <summary>
	/// Pairs with PassangerEnterStart. For example, two starts give 2, the first end leaves 1, and
	/// the second reaches 0 and fires the event once.
	/// </summary>
	public void PassangerEnterEnd() {
		_currentPassangersEntering--;
		totalPassangers++;
		if(_currentPassangersEntering == 0) {

			GameEvents.GetInstance().PassengersEnterEnd(GameController.GetInstance().currentLine);

		} 
	}

	public void PassangerExitCanceledClear() {
		StopCoroutine("CancelExit");
	}

	/// <summary>
	/// Restarts a 2-second timer, so repeated cancels within 2 seconds push the PassengersExitEnd
	/// event back. Stopping by string only works because the coroutine is also started by name.
	/// </summary>
	public void PassangerExitCanceled() {
		StopCoroutine("CancelExit");
		StartCoroutine("CancelExit");
	}

	private IEnumerator CancelExit() {
		yield return  new WaitForSeconds(2f);

		GameEvents.GetInstance().PassengersExitEnd();

	}

	public void AddPassanger() {
		_currentPassangers++;
	}

	public void PassangerExitStart() {
		_currentPassangersExiting++;
	}

	public void PassangerExitEnd() {
		_currentPassangers--;
		_currentPassangersExiting--;

		if(_currentPassangersExiting == 0) {
			GameEvents.GetInstance().PassengersExitEnd();
		}
	}

	/// <summary>
	/// BREAK sets isBreaking and the hand brake. LEFT and RIGHT steer -1 and 1, and PedalReleased
	/// puts both back to 0.
	/// </summary>
	private void PedalPressed(Pedal.PedalTypes type) {

		if(this != GameController.GetInstance().currentVehicle) return; 
	
		switch(type) {
			case Pedal.PedalTypes.THROTTLE: 
				vehicleCtrl.setThrottle();
			break; 
		case Pedal.PedalTypes.BREAK:
				
				isBreaking = true;
				vehicleCtrl.setHandBrake();
			break;

		case Pedal.PedalTypes.LEFT: 
			vehicleCtrl.setSteerValue(-1);
			break;
		case Pedal.PedalTypes.RIGHT: 
			vehicleCtrl.setSteerValue(1);
			break; 
		}
	}

	private void PedalReleased(Pedal.PedalTypes type) {

		if(this != GameController.GetInstance().currentVehicle) return; 

		switch (type) {
			
			case Pedal.PedalTypes.THROTTLE: 
				vehicleCtrl.unsetThrottle();
				break;
			case Pedal.PedalTypes.BREAK:
				 
				isBreaking = false;
				vehicleCtrl.unsetHandBrake();
				break; 
			case Pedal.PedalTypes.LEFT: 
				vehicleCtrl.setSteerValue(0);
				break;
			case Pedal.PedalTypes.RIGHT: 
				vehicleCtrl.setSteerValue(0);
				break; 
		}
	}

	/// <summary>
	/// Reverse lights are on only in REVERS. Any other gear state changes nothing.
	/// </summary>
	private void DirectionChanged(GearShift.GearStates state) {

		if(this != GameController.GetInstance().currentVehicle) return; 
		
		switch (state) {
			case GearShift.GearStates.DRIVE:
				vehicleCtrl.setDirection(true);
				revLights.SetActive(false);
				break;
			case GearShift.GearStates.REVERS:
				vehicleCtrl.setDirection(false);
				revLights.SetActive(true);
				break;
		}
	}

	private void SteerChanged(int value) {

		if(this != GameController.GetInstance().currentVehicle) return; 
		vehicleCtrl.setSteerValue(value);
	}

	void Update() {

		if(isActive) {
			HandsInVehicleController(handsVisible);
		}

		if(goBreak) {
			// A maximum length of 0 makes the clamped velocity zero.
			engine.GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(engine.GetComponent<Rigidbody>().velocity, 0f);
		} 

		// sDir stays NONE until a suspension button sets it, so this usually does nothing.
		MoveSuspensionUpdate(sDir); 


	}

	public bool IsEngineStarted() {
		return engineStarted;
	}

	/// <summary>
	/// For example, the first trigger gives 1 and the second gives 2 and acts, while later calls
	/// fail the &lt; 2 check. At a terminal the vehicle stops, the line is cleared and this vehicle
	/// is selected again, which sets triggersActive back to 0.
	/// </summary>
	public void ActivateTrigger() {
		if(triggersActive < 2) {
			triggersActive++;
			if(triggersActive == 2) {
				if(GameController.GetInstance().currentBusStop.isTerminal) {
					Deactivate();
					GameController.GetInstance().ClearLine();
					GameEvents.GetInstance().VehicleSelected(this);
				}else {
					GameEvents.GetInstance().VehicleEnterBusStop(this);
				}
			}
		}
	}

	/// <summary>
	/// Leaving even one trigger ends the stop at a non-terminal: the exit event fires, and a stop
	/// not paid yet gets BusStopDone with the line time still remaining and 0 coins.
	/// </summary>
	public void DeactivateTrigger() {
		if(triggersActive > 0) {
			triggersActive = 0;
			if(!GameController.GetInstance().currentBusStop.isTerminal) {
				GameEvents.GetInstance().VehicleExitBusStop(this);
				if(_onBusStop) {
					_currentPassangersEntering = 0;
					// Remaining line time is GetTime minus the controller's time; for example, 300
					// and 120 give 180.
					float t = GameController.GetInstance().currentLine.GetTime() - GameController.GetInstance().time;
					GameEvents.GetInstance().BusStopDone(t, 0);
				}
			}
		}
	}

	/// <summary>
	/// Returns the engine to physics and the mobile controller, ends the forced stop and releases
	/// the trailer body.
	/// </summary>
	public void Activate() {
		if(engine.GetComponent<Rigidbody> ().isKinematic) {
			engine.GetComponent<Rigidbody>().isKinematic = false;
		}

		engine.GetComponent<CarDynamics>().controller = CarDynamics.Controller.mobile; 
		engine.GetComponent<MobileCarController>().enabled = true;
		goBreak = false;
		
		if(trailer != null) {
			trailer.GetComponent<Rigidbody>().isKinematic = false;
		}
	}

	/// <summary>
	/// Hands the engine to the external controller, sets goBreak so Update holds it still, and
	/// freezes the trailer.
	/// </summary>
	public void Deactivate() {
		
		engine.GetComponent<CarDynamics>().controller = CarDynamics.Controller.external; 
		engine.GetComponent<MobileCarController>().enabled = false; 
		goBreak = true;

		if(trailer != null) {
			trailer.GetComponent<Rigidbody>().isKinematic = true;
		}
		
	}

	private IEnumerator CheckFuel() {
		while(true) {
			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Sends an event only when the tank value changed since the last call. The ratio is fuel over
	/// capacity, so 30 of 120 sends 0.25.
	/// </summary>
	public void UpdateFuel() {
		if(_currentFuel != tank.currentFuel) {
			_currentFuel = tank.currentFuel;
			float inPct = _currentFuel / tank.tankCapacity;
			if(inPct < 0.25f) {
			}
			TruckEvents.GetInstance().FuelChanged(inPct);
		}
	}

	public void SetFuel(float value) {
		tank.currentFuel = value;
	}

	public float GetFuel() {
		return tank.currentFuel;
	}

	public void FillUp() {
		tank.currentFuel = tank.tankCapacity;
	}

	/// <summary>
	/// Cycles NONE, LOW_BEAM, HIGH_BEAM and back to NONE, only for the current vehicle, and
	/// announces the new state.
	/// </summary>
	public void SwitchLights() {

		if(GameController.GetInstance().currentVehicle == this) {

        switch (lightsType) 
            {
                case LightsTypes.NONE:
				lightsType = LightsTypes.LOW_BEAM;
				break;

				case LightsTypes.LOW_BEAM:
				lightsType = LightsTypes.HIGH_BEAM;
				break;

				case LightsTypes.HIGH_BEAM:
				lightsType = LightsTypes.NONE;
				break; 

			}
			TruckEvents.GetInstance().LightsChanged(this, lightsType);
		}
	}

    public void Horn()
    {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("Horn");
    }


	/// <summary>
	/// The trailer joint is cleared first and reconnected, with anchor (0, 0, -0.5), only after
	/// both bodies are kinematic with identity rotation at the local origin. Only then is the root
	/// moved to pos.
	/// </summary>
	public void setPosition(Vector3 pos) {

		if(trailer != null) {
			trailerJoint.connectedBody = null;
		}

		engine.GetComponent<Rigidbody>().isKinematic = true;
		engine.transform.rotation = Quaternion.identity;
		
		if(trailer != null) {
			
			engine.transform.localPosition = Vector3.zero;
			
			trailer.GetComponent<Rigidbody>().isKinematic = true;
			trailerJoint.connectedBody = engine.GetComponent<Rigidbody>();
			
			trailerJoint.connectedAnchor = new Vector3(0, 0, -0.5f);
			
			trailer.transform.localPosition = Vector3.zero;
			trailer.transform.rotation = Quaternion.identity;
		}


		gameObject.transform.position = pos;
	}

	public void restart() {

		/* Engine */
		engine.GetComponent<Rigidbody>().isKinematic = false;
		engine.GetComponent<Rigidbody>().velocity = Vector3.zero;
		engine.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		engine.GetComponent<Rigidbody>().isKinematic = true;
		engine.transform.rotation = Quaternion.identity;

		/* Trailer */

		if(trailer != null) {
			trailer.GetComponent<Rigidbody>().isKinematic = true;
			trailer.transform.rotation = Quaternion.identity;
		}
		// Collision allowance, obstacle tags and the collision counter are reset so earlier hits
		// count again.
		collisionAllowed =  truckObject.protectionLevel;

		/* Obstacles */
		foreach(GameObject obstacle in obstacles) {
			obstacle.tag = "Untagged";
		}
		obstacles.Clear();

		collisionCounter = 0;
	}

	public void stopEngine() {
	}

	/// <summary>
	/// The parameter shadows the field isActive. True picks the rain glass and false the dry glass,
	/// and nothing happens without a windshield.
	/// </summary>
	public void SetRainGlass(bool isActive) {
		if(windshield) {
			if (isActive) {
				windshield.GetComponent<Renderer>().material = glassMaterial;
			} else {
				windshield.GetComponent<Renderer>().material = glassNoRainMaterial;
			}
		} 
	}

	public void ShowWindShield() {

		float celkovo = VehiclesManager.GetInstance ().GetTruckById (GameController.GetInstance ().currentProfile.currentTruck).collisions;

		// celkovo is a float, so the division is not truncated. 19 collisions give 0.95 and hide
		// the windshield in camera view 1, while 20 give 1 and show it.
		if(celkovo/20 < 1 && GameController.GetInstance ().currentProfile.cameraView == 1){
			windshield.SetActive(false);
		}else{
			windshield.SetActive (true);
		}
	}

	public void setMirrorActive() {

			if (mirror != null) {
				// Called from Awake too, when isActive still holds its serialized value. The
				// mirror shows only on the active vehicle in camera view 1, with a texture chosen
				// by graphics quality.
				if (isActive && GameController.GetInstance ().currentProfile.cameraView == 1) {
					mirror.SetActive (true);
					mirror.GetComponent<MirrorScript> ().ChangeTexture (GameSettings.GetInstance ().GetGraphicsQuality ());
				}else{
					mirror.SetActive(false);
				}
			}
	}

	private void GameSettingsChanged() {
		if(mirror != null) {
			setMirrorActive();
		}
	}

	public void StartWipers() {

	}

	public void StopWipers() {

	}

	void OnTriggerEnter(Collider col) {

		// The parent of the street collider must hold MGLights. A red light at entry issues a
		// light ticket.
		if(col.gameObject.layer == LayerMask.NameToLayer("StreetCollider")) {
			Transform light = col.gameObject.transform.parent;
			MGLights l = light.gameObject.GetComponent<MGLights>();
			if (l != null) {
				
				if(l.currentColor == TrafficLightColor.Red) {
					GameEvents.GetInstance().VehicleLightTicket(this);
				}
			}
		}
    }

	void OnCollisionEnter(Collision col) {
		CollisionEnterMethod(col); 
	}

	public void CollisionEnterMethod(Collision col) {

		// Ground contacts are skipped, and every other object counts once through the
		// "Obstacle_Done" tag until restart clears it.
		if(col.gameObject.tag != "Ground" ) {

			MGAIController enemy = col.gameObject.GetComponent<MGAIController>();
			if(enemy == null && col.gameObject.transform.parent != null) {
				enemy = col.gameObject.transform.parent.GetComponent<MGAIController>();
			}

			if(col.gameObject.tag != "Obstacle_Done") {

				col.gameObject.tag = "Obstacle_Done";
				obstacles.Add(col.gameObject);
				collisionCounter++;
				
				GameEvents.GetInstance().VehicleCollision(this);
				
				TruckEvents.GetInstance().Accident();
			}
		}
	}

	/// <summary>
	/// Every 5 seconds, adds the straight-line distance since the last sample to the
	/// "truck_distance" pref. For example, moving from the origin to (30, 0, 40) adds 50.
	/// </summary>
	private IEnumerator checkDistance() {

		while (true) {
			yield return new WaitForSeconds(5f);

			if(lastPosition != Vector3.zero) {
				float dist = Vector3.Distance(lastPosition, transform.position);
				if (PlayerPrefs.HasKey("truck_distance")) {
					PlayerPrefs.SetFloat("truck_distance", dist + PlayerPrefs.GetFloat("truck_distance"));
				} else {
					PlayerPrefs.SetFloat("truck_distance", dist);
				}
				TruckerAchievements.updateAchievements("distance");
			}

			lastPosition = transform.position; 

		}
	}

	public void BusButtonAction(UIButtonFunction.BusAction action, int doorIndex) {

		if(this != GameController.GetInstance().currentVehicle) return;
		
		float time = -1;
		if(GameController.GetInstance().currentLine != null) {
			time = GameController.GetInstance().currentLine.GetTime() - GameController.GetInstance().time;
		}
		switch(action) {
		case UIButtonFunction.BusAction.SUSPENSION:
			
				// _down is set by MoveSuspensionUpdate once lowering begins, so the button toggles
				// lower and raise.
				if(!_down) { 

					sDir = SuspensionDir.DOWN; 
					

					for(int i = 0; i < doors.Length; i++) {
							doors[i].Lower();
					}

					buttonPressed++;
				
				}else {
				
					sDir = SuspensionDir.UP;

					for(int i = 0; i < doors.Length; i++) {
							doors[i].Raise();
					}

					buttonPressed--;
					if(_onBusStop && _currentPassangersEntering == 0 && buttonPressed == 0) {
						GameController.GetInstance().AddPassangerMoney();
					}
				
				}

				if(mSoundController != null) {
					mSoundController.PlayHydraulicsSound();
				}

			break;
		case UIButtonFunction.BusAction.DOORCLOSE:

			// The index must lie inside doors and the door must be open, so a repeated close does
			// not push the counters below their matching opens.
			if(doorIndex > -1 && doors.Length > doorIndex) {
					if(doors[doorIndex].isOpen) {
						doors[doorIndex].Close();
						GameEvents.GetInstance().VehicleDoorClose(doors[doorIndex]);

						if(newDoors != null && newDoors.Length > 0) {
							// Door k drives the two newDoors entries 2k and 2k+1. For example,
							// door 1 drives entries 2 and 3.
							for(int i = doorIndex * 2; i <= (doorIndex * 2) + 1; i++) {
								if(newDoors[i] != null) {
									newDoors[i].Close();
								}
							}
						}
					
						
						_doorsOpen--;
						buttonPressed--;

						// Door closing pays only at a stop when all doors are shut, nobody is
						// mid-entry or mid-exit, and the bus is neither lowered nor has its platform out.
						if(_onBusStop && _doorsOpen == 0 && _currentPassangersExiting == 0 && _currentPassangersEntering == 0 && buttonPressed == 0) {
							GameController.GetInstance().AddPassangerMoney();
						}

						if(mSoundController != null) {
							mSoundController.PlayDoorSound();
						}
				}
			}

			break;

		case UIButtonFunction.BusAction.DOOROPEN:

			// Doors open only at a stop and only when closed.
			if(doorIndex > -1 && doors.Length > doorIndex && _onBusStop && !doors[doorIndex].isOpen) {
				doors[doorIndex].Open();
				
				if(newDoors != null && newDoors.Length > 0) {
					for(int i = doorIndex * 2; i <= (doorIndex * 2) + 1; i++) {
						if(newDoors[i] != null) {
							newDoors[i].Open();
						}
					}
				}

					
				// PassengersEnterStart fires before VehicleDoorOpen, whose handler may end the
				// exit phase at once when the bus is empty.
				if(_doorsOpen == 0) {
					Deactivate(); 
					GameEvents.GetInstance().PassengersEnterStart();
				}
				GameEvents.GetInstance().VehicleDoorOpen(doors[doorIndex]);

				buttonPressed++;
				_doorsOpen ++;

				if(mSoundController != null) {
					mSoundController.PlayDoorSound();
				}
			}
			break;

		case UIButtonFunction.BusAction.PLATFORMOUT:
			if(platform != null && !_platformOut) {
					_platformOut = true;
					platform.CrossFade("PlatformOpen",0.5f);
					// Platform out and in move buttonPressed by one only when the platform's state
					// changes.
					buttonPressed++;
					for(int i = 0; i < doors.Length; i++) {
						if(doors[i].isForWheel) {
							doors[i].OpenPlatform();
						}
					}
				}
			break;

		case UIButtonFunction.BusAction.PLATFORMIN:
			if(platform != null && _platformOut) {
					_platformOut = false;
					platform.CrossFade("PlatformClose", 0.5f);
					for(int i = 0; i < doors.Length; i++) {
						if(doors[i].isForWheel) {
							doors[i].ClosePlatform();
						}
					}
					buttonPressed--;
					if(_onBusStop && _currentPassangersEntering == 0 && buttonPressed == 0) {
						GameController.GetInstance().AddPassangerMoney();
					}
				}
			break;
		}


	}

	public void TurnOnWipers() {
		if (this != GameController.GetInstance ().currentVehicle)
			return;
		if(wipers != null) {
			wipers.ResetTrigger("StopWipers");
			wipers.SetTrigger("StartWipers");
		}
	}
	
	public void TurnOffWipers() {
		if (this != GameController.GetInstance ().currentVehicle)
			return;
		
		if(wipers != null) {
			wipers.ResetTrigger("StartWipers");
			wipers.SetTrigger("StopWipers");
		}
	}

	private bool _down;

	/// <summary>
	/// Moves every movable wheel's suspension travel by 0.01 per call. Lowering clamps a wheel
	/// under 0.02 to 0.02, and raising clamps one above origSuspensionTravel to that value. Either
	/// clamp sets sDir to NONE, which stops all wheels from the next frame. The engine becomes
	/// kinematic when lowered and non-kinematic when raised.
	/// </summary>
	public void MoveSuspensionUpdate(SuspensionDir direction) {


		if(direction == SuspensionDir.DOWN) {
			_down = true;
			for(int i = 0; i < movableWheels.Length; i++) {

				if(movableWheels[i].suspensionTravel < 0.02f) {

					movableWheels[i].suspensionTravel = 0.02f;
					sDir = SuspensionDir.NONE;
					engine.GetComponent<Rigidbody>().isKinematic = true;
				}else {
					movableWheels[i].suspensionTravel-= 0.01f;
				}
			}
			
		}else if(direction == SuspensionDir.UP) {
			_down = false;
			for(int i = 0; i < movableWheels.Length; i++) {
				
				if(movableWheels[i].suspensionTravel > origSuspensionTravel) {

					movableWheels[i].suspensionTravel = origSuspensionTravel;
					sDir = SuspensionDir.NONE;
					_down = false;
					engine.GetComponent<Rigidbody>().isKinematic = false;


				}else {
					movableWheels[i].suspensionTravel+= 0.01f;
				}
			}
			
		}
	}
	/// <summary>
	/// Direction read by Update each frame. The suspension button sets it and MoveSuspensionUpdate
	/// sets it back to NONE at a limit.
	/// </summary>
	private SuspensionDir sDir;
}
