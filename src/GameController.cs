/*
 * Central game-state controller that persists across scenes and reacts to GameEvents notifications
 * about vehicle and bus-line selection, passengers, collisions, light tickets and wipers. It keeps
 * the run's shared state: elapsed time, satisfaction, fail and good counters, and the current
 * vehicle and line. It moves through the status enum via changeStatus, which sets time scale, UI
 * panels and coroutines for each state. A typical run goes from vehicle selected (timer paused) to
 * line selected (timer on, RUNNING), through stops timed by OnPositionTimer and advanced by
 * NextObjective, and ends in WON or LOST, after which StopTime freezes the game. Other scripts
 * reach it through the name-based lazy lookup in getInstance or GetInstance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
	#region Members

    /// <summary>
    /// Cached result of the name lookup in getInstance and GetInstance; stays null until an object
    /// named GameController exists.
    /// </summary>
    private static GameController _instance = null;

	public Store store;
    public BusStop currentBusStop;
    public GameProfiles.GameProfile currentProfile;
 	public int currentProfileNumber;
	public GameProfiles gameProfiles;
	public Tutorial tutorial;
	public CameraFollow cameraFollow;
	public CameraFollow cameraFollowMap;

	/// <summary>
	/// Reset to zero on START, WON, LOST, restartGame and each NextObjective that continues the
	/// line.
	/// </summary>
	public int checkpointsActive;
    public bool isTruckIdle;
	/// <summary>
	/// Counts resumes after a collision; passed to the collision-lost panel and cleared by
	/// restartGame.
	/// </summary>
	private int collisionCounter;
	public GameCity currentCity;

    public GameObject level;
	public GameObject truck;
	public GameObject trailer;
	public int gameCheckpoints;

	private GameController.status _currentStatus;
	public bool gameStarted;
	public bool isTimeActive;

	/// <summary>
	/// Seconds elapsed on the current line. It grows only while isTimeActive is true and is
	/// compared against currentLine.GetTime() when stop money is paid. redLight adds 3 and
	/// resumeFromTime subtracts 10.
	/// </summary>
	public float time;
	public float timer;
	/// <summary>
	/// Kept between 0 and the vehicle's maxSatisfaction: penalties clamp at zero and Update
	/// regenerates toward the maximum.
	/// </summary>
	public float satisfaction = 100;
	/// <summary>
	/// True while stopped or in an end state; OnApplicationPause only shows the pause UI when this
	/// is false.
	/// </summary>
	public bool engineStopped = true;

	[HideInInspector] public int failPoints;
	[HideInInspector] public int failTime;
	[HideInInspector] public int goodPoints;
	[HideInInspector] public int goodTime;

	public bool won = false;
    private bool paused = false;

    private int initTruck;
	private int initLevel;

	public SingleLevel nextLevelObject;

    /// <summary>
    /// Set together with currentLine in HandleOnBusLineSelected, so both refer to the same line
    /// during a run.
    /// </summary>
    public BusLine currentLevel;

    public SingleTruck currentSO;

    public Vehicle currentVehicle;

	public static List<GameObject> inactiveGameCheckpoints = new List<GameObject>(); 

	public delegate void NextLevel();
	public static event NextLevel OnNextLevel;

	public delegate void ResetLevel();
	public static event ResetLevel OnResetLevel;

	public delegate void TruckSelection();
	public static event TruckSelection OnTruckSelection;

	/// <summary>
	/// Values drive changeStatus. LOST_TIME_ELAPSED and LOST_COLLISION show a recovery panel
	/// outside expert mode, while LOST goes straight to the end panel.
	/// </summary>
	public enum status
	{
		START = 0,
		RUNNING = 1,
		ONPOSITION = 2,
		WON = 3,
		LOST = 4,
		PAUSE = 5,
		LOST_TIME_ELAPSED = 6,
		LOST_COLLISION = 7,
	}


    public GameObject rain;


	public BusLine currentLine;
	public int lineMaxPassangers;
	public int ticketErrors;
	/// <summary>
	/// Set when the line finishes and cleared on line selection and on every scene load; while
	/// true, selecting a vehicle leaves its rigidbody's kinematic flag untouched.
	/// </summary>
	public bool isReturningToTerminal;
	int coinsEarned = 0;


    public bool showSelectMap;
    public bool isGUILoaded;
    public bool showAds;

    public GameObject moreGameBtn;

    #endregion
	#region Events Handling
	/// <summary>
	/// The events are static, so these subscriptions are not tied to any scene; OnDisable removes
	/// each one so a disabled controller stops receiving them.
	/// </summary>
	private void OnEnable() {
		MGPaymentSystem.OnCoinChange += CoinUpdate;
		GameEvents.OnVehicleSelected += HandleOnVehicleSelected;
		GameEvents.OnBusLineSelected += HandleOnBusLineSelected;
		GameEvents.OnBusLineFinish += HandleOnBusLineFinish;
		GameEvents.OnPassengersEnterStart += HandleOnPassengersEnterStart;
		GameEvents.OnPassengersEnterEnd += HandleOnPassengersEnterEnd;
		GameEvents.OnVehicleWipersTurnOn += VehicleWipersTurnOn;
		GameEvents.OnVehicleWipersTurnOff += VehicleWipersTurnOff;
		GameEvents.OnVehicleCollision += GameEvents_OnVehicleCollision;
		GameEvents.OnVehicleLightTicket += GameEvents_OnVehicleLightTicket;

    }
	private void OnDisable() {
		MGPaymentSystem.OnCoinChange -= CoinUpdate;
		GameEvents.OnVehicleSelected -= HandleOnVehicleSelected;
		GameEvents.OnBusLineSelected -= HandleOnBusLineSelected;
		GameEvents.OnBusLineFinish -= HandleOnBusLineFinish;
		GameEvents.OnPassengersEnterStart -= HandleOnPassengersEnterStart;
		GameEvents.OnPassengersEnterEnd -= HandleOnPassengersEnterEnd;
		GameEvents.OnVehicleWipersTurnOn -= VehicleWipersTurnOn;
		GameEvents.OnVehicleWipersTurnOff -= VehicleWipersTurnOff;
		GameEvents.OnVehicleCollision -= GameEvents_OnVehicleCollision;
		GameEvents.OnVehicleLightTicket -= GameEvents_OnVehicleLightTicket;
	}
	private void OnLevelWasLoaded(int level)
	{
		// Runs on every scene load, so a return-to-terminal state never carries into the next
		// scene.
		isReturningToTerminal = false;
	}

	/// <summary>
	/// Without a selected line the fine is 100 coins. With one, it costs 20 satisfaction only when
	/// passengers are aboard, clamped at zero: 15 becomes 0 and 50 becomes 30.
	/// </summary>
	private void GameEvents_OnVehicleLightTicket(Vehicle vehicle)
	{
		if (!vehicle.hasLineSelected)
		{
			MGPaymentSystem.getInstance().addCoins(-100);
		}
		else
		{
			if (vehicle.passengersCount > 0)
			{
				if (satisfaction - 20 <= 0)
				{
					satisfaction = 0;
				}
				else
				{
					satisfaction -= 20;
				}
			}
		}
	}

	/// <summary>
	/// Same pattern as the light ticket with a larger coin fine and a smaller satisfaction loss:
	/// 200 coins without a line, otherwise 10 satisfaction when passengers are aboard, so 25
	/// becomes 15 and 8 becomes 0.
	/// </summary>
	private void GameEvents_OnVehicleCollision(Vehicle vehicle)
	{
		if (!vehicle.hasLineSelected)
		{
			MGPaymentSystem.getInstance().addCoins(-200);
		}
		else
		{
			if (vehicle.passengersCount > 0)
			{
				if (satisfaction - 10 <= 0)
				{
					satisfaction = 0;
				}
				else
				{
					satisfaction -= 10;
				}
			}
		}
	}

	/// <summary>
	/// Acts on currentVehicle rather than the argument. Resetting the opposite trigger first keeps
	/// a queued stop from firing right after the start; TurnOff mirrors this.
	/// </summary>
	public void VehicleWipersTurnOn(Vehicle vehicle)
	{
		if (currentVehicle.wipers != null)
		{
			currentVehicle.wipers.ResetTrigger("StopWipers");
			currentVehicle.wipers.SetTrigger("StartWipers");
		}
	}
	public void VehicleWipersTurnOff(Vehicle vehicle)
	{
		if (currentVehicle.wipers != null)
		{
			currentVehicle.wipers.ResetTrigger("StartWipers");
			currentVehicle.wipers.SetTrigger("StopWipers");
		}
	}

	/// <summary>
	/// Boarding pauses the line timer and HandleOnPassengersEnterEnd resumes it, so boarding time
	/// is not counted against the line.
	/// </summary>
	private void HandleOnPassengersEnterStart()
	{
		isTimeActive = false;
	}

	private void HandleOnPassengersEnterEnd(BusLine busLine)
	{
		isTimeActive = true;
	}
	/// <summary>
	/// The timer stays off until a line is selected, and satisfaction restarts at the vehicle's
	/// maximum.
	/// </summary>
	private void HandleOnVehicleSelected(Vehicle vehicle) {
		currentVehicle = vehicle;
		isTimeActive = false;
		
		satisfaction = vehicle.truckObject.maxSatisfaction;
		if (!isReturningToTerminal)
		{
			// GetComponentInChildren also checks the vehicle object itself and returns the first
			// Rigidbody found; turning kinematic off hands that body to physics.
			currentVehicle.gameObject.GetComponentInChildren<Rigidbody>().isKinematic = false;
		}

	}
	private void HandleOnBusLineSelected(BusLine busLine)
	{
		// Per-line counters are reset before RUNNING, so timing and ticket errors start from zero;
		// the analytics event is logged once per selection.
		currentLevel = currentLine = busLine;
		isTimeActive = true;
		time = 0;
		lineMaxPassangers = 0;
		ticketErrors = 0;
		isReturningToTerminal = false;

		MGAnalytics.getInstance().LogEvent("Game", "Start", busLine.busName, 1L);
		changeStatus(status.RUNNING);

	}

	private void HandleOnBusLineFinish(BusLine busLine)
	{
		isReturningToTerminal = true;
	}

	/// <summary>
	/// Resets the line and the run's counters, then raises GameRestart so listeners reset too;
	/// currentVehicle and currentLine must already be set.
	/// </summary>
	public void ClearLine() {
		currentLine.Clear();
		gameStarted = false;
		isTimeActive = false;
		satisfaction = currentVehicle.truckObject.maxSatisfaction;
		time = 0;
		timer = 0;
		failPoints = 0;
		failTime = 0;
		goodPoints = 0;
		goodTime = 0;
		won = false;
		lineMaxPassangers = 0;
		ticketErrors = 0;
		GameEvents.GetInstance().GameRestart();
	}

	#endregion

	#region Controller Logic

	/// <summary>
	/// Mirrors the payment system's coin balance into the active profile; does nothing before
	/// SetSlot chooses a profile.
	/// </summary>
	private void CoinUpdate()
	{
		if (currentProfile != null)
		{
			currentProfile.coins = MGPaymentSystem.getInstance().getCoins();
		}
	}
    /// <summary>
    /// Keeps this object across scene loads and keeps the screen awake. It hands the store to the
    /// payment system and listener before the listener's Init, then creates the profile set.
    /// </summary>
    public void Awake()
	{
        if (moreGameBtn)
            moreGameBtn.SetActive(!SochoSdk.IsNoAds && (SochoSdk.Instance.CurrentSdkType == AdSdkType.OPPO));

        Prime31.P31Prefs.synchronize();

		DontDestroyOnLoad(gameObject);

        // Metal devices get quality 2; the low-memory check below runs afterwards and can still
        // lower it to 0.
        if (SystemInfo.graphicsDeviceType.ToString().StartsWith("Metal"))
        {
            GameSettings.GetInstance().SetGraphicsQuality(2);
        }

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		MGPaymentSystem.getInstance().store = store;
		MGPaymentListener.getInstance().store = store;
		MGPaymentListener.getInstance().Init();
		gameProfiles = new GameProfiles();
        // systemMemorySize is in megabytes, so devices reporting 550 MB or less drop to quality 0;
        // once the key is written, later launches skip this.
        if (!PlayerPrefs.HasKey("GraphicsQualityChanged") && SystemInfo.systemMemorySize <= 550)
        {
            GameSettings.GetInstance().SetGraphicsQuality(0);
            PlayerPrefs.SetInt("GraphicsQualityChanged", 1);
        }
    }

	/// <summary>
	/// The payment system's slot follows the profile number, tying coin operations to the chosen
	/// slot; with startGame the PreGame scene is loaded.
	/// </summary>
	public void SetSlot(GameProfiles.GameProfile profile, bool startGame = false) {
		currentProfile = profile;
		currentProfileNumber = profile.profileNumber;
		MGPaymentSystem.getInstance().slotNum = profile.profileNumber;

		if (startGame) {
			SceneManager.LoadScene("PreGame");
		}
	}

	private void Update()
	{
		// Satisfaction regenerates at 0.1 per second of scaled time while passengers are aboard,
		// so going from 80 to 90 takes 100 seconds. The last step can pass the maximum for one
		// frame before the else branch sets it back.
		if (isTimeActive)
		{
			time += Time.deltaTime;
			if (currentVehicle != null && currentVehicle.passengersCount > 0)
			{
				if (satisfaction < currentVehicle.truckObject.maxSatisfaction)
				{
					satisfaction += Time.deltaTime / 10;
				}
				else
				{
					satisfaction = currentVehicle.truckObject.maxSatisfaction;
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Space))
		{
		}
	}

    /// <summary>
    /// Shows the pause UI only while the engine runs, so losing focus on a stopped or end screen
    /// changes nothing.
    /// </summary>
    private void OnApplicationPause()
    {
        if (!engineStopped)
            GameUIController.getInstance().ShowPause();
    }

    /// <summary>
    /// Returns null when no object named GameController exists; the component is cached after the
    /// first successful lookup. GetInstance below does the same.
    /// </summary>
    public static GameController getInstance() {
		if (_instance == null)
		{
            if (GameObject.Find("GameController"))
            {
                _instance = GameObject.Find("GameController").GetComponent<GameController>();
            }
		}
		
		return _instance;
	}

	public static GameController GetInstance()
	{
		if (_instance == null)
		{
            if (GameObject.Find("GameController"))
            {
			    _instance = GameObject.Find ("GameController").GetComponent<GameController> ();
            }
		}
		
		return _instance;
	}

	/// <summary>
	/// Pays ticketPrice times the vehicle's passenger capacity, minus one ticket for each started
	/// 10 seconds over the line time, floored at zero. Example: price 5, capacity 20, line time 120
	/// and elapsed 135 give leftTime -15 and ceil(1.5) = 2, so the pay is 100 - 10 = 90. leftTime
	/// is passed on unchanged and is negative when late.
	/// </summary>
	public void AddPassangerMoney() {
		int coins = currentLine.ticketPrice * currentVehicle.truckObject.passengersNumber;
		float leftTime = GameController.GetInstance().currentLine.GetTime() - GameController.GetInstance().time;
		if (leftTime < 0)
		{
			coins -= (int)(Mathf.Ceil(-leftTime / 10) * currentLine.ticketPrice);
			coins = Mathf.Max(0, coins);
		}
		GameEvents.GetInstance().BusStopDone(leftTime, coins);
	}

	/// <summary>
	/// Adds count to the vehicle's passengers and pushes the new total to the UI.
	/// </summary>
	public void AddPassanger(int count) {
		currentVehicle.passengersCount += count;
		GameUIController.getInstance().UpdatePassangersCount(currentVehicle.passengersCount);
	}

	/// <summary>
	/// currentLine.Next() decides the outcome: while it reports another objective the run
	/// continues, otherwise the line is won.
	/// </summary>
	public void NextObjective() {
		if (currentLine.Next())
		{
			checkpointsActive = 0;
			changeStatus(status.RUNNING);
		}
		else
		{
	      changeStatus (status.WON);
		}
	}

	/// <summary>
	/// Wins only when the counted checkpoints equal the level's total; any other count loses.
	/// </summary>
	void uiStopEngine() {
		if (gameCheckpoints == Levels.getCheckpointsNumber()) {
			changeStatus(status.WON);
		} else {
			changeStatus(status.LOST);
		}
	}

	/// <summary>
	/// Each resume after a collision uses up one of the vehicle's allowed collisions.
	/// </summary>
	public void resumeFromCollision() {
		collisionCounter++;
		currentVehicle.collisionAllowed--;
		changeStatus(status.RUNNING);
	}

	/// <summary>
	/// Gives 10 seconds back by lowering elapsed time, then resumes.
	/// </summary>
	public void resumeFromTime() {
		time = time - 10;
		GameUIController.getInstance().RestartStars();
		changeStatus(status.RUNNING);
	}

	/// <summary>
	/// A pending OnPositionTimer is stopped so it cannot add passengers or advance objectives in
	/// the reset run. The method ends in START, which resets the time scale and counters.
	/// </summary>
	public void restartGame() {

		if(OnResetLevel != null){
			OnResetLevel();
		}
		StopCoroutine("OnPositionTimer");
		AIManager.getInstance ().Restart();
		LightsManager.getInstance().Restart();
		collisionCounter = 0;
		time = 0;
		checkpointsActive = 0;
		currentVehicle.restart();
		GameUIController.getInstance ().Init();
		changeStatus (status.START);
	}

	/// <summary>
	/// When getNextLevel returns null, only the event and the hiding of the on-position UI take
	/// place.
	/// </summary>
	public void nextLevel() {
		if(OnNextLevel != null){
			OnNextLevel();
		}
		GameUIController.getInstance().HideOnPosition();

		SingleLevel l = ScreenController.getInstance().currentMode.getNextLevel();
		
		if (l != null)
        {
            ScreenController.getInstance().currentLevel = l;
            if (currentLevel != null)
            {
                currentLevel.Init();
            }
            else
            {
                Debug.LogError("No GameLevel Found");
            }
			restartGame();
		}
	}

	/// <summary>
	/// Works like nextLevel, but unlocks the next level first and raises no OnNextLevel event.
	/// </summary>
	public void nextSkipedLevel() {
		SingleLevel l = ScreenController.getInstance().currentMode.getNextLevel();
		
		if (l != null) {
			l.unlocked = true;
			ScreenController.getInstance().currentLevel = l;
            if (currentLevel != null)
            {
                currentLevel.Init();
            }
            else
            {
                Debug.LogError("No GameLevel Found");
            }
			restartGame();
		}
	}

	public void shareScore() {
		SingleLevel l = ScreenController.getInstance().currentLevel;
		if (l != null) {
		}
	}

	/// <summary>
	/// A completed purchase skips ahead to the next level.
	/// </summary>
	public void purchaseSuccessful() {
		nextSkipedLevel();
	}

	public void pauseGame() {
		changeStatus (status.PAUSE);

	}

	/// <summary>
	/// Controllers are shown again before RUNNING restores time scale 0.9.
	/// </summary>
	public void unpauseGame() {
		resetControllers();
		changeStatus (status.RUNNING);
	}

	void resetControllers() {
        Controllers.getInstance().ShowActiveController();
        Controllers.getInstance().ShowGearShift();
	}

	public status getStatus() {
		return _currentStatus;
	}

	public void setFailTime(int t) {
		failPoints++;
		failTime += t;
	}

	public void setGoodTime(int t) {
		goodPoints++;
		goodTime += t;
	}

	/// <summary>
	/// Each red light adds a 3-second penalty to elapsed time.
	/// </summary>
	public void redLight() {
		time = time + 3;
		GameUIController.getInstance().ShowRedLight();
	}

	/// <summary>
	/// Each case sets the flags, UI and coroutines for its state; the state itself is recorded only
	/// after the switch.
	/// </summary>
	public void changeStatus(status st) {
		switch (st) {
			//Start or restarted mode
		case GameController.status.START:
			// Stops a pending StopTime so a restart is not frozen 0.1 seconds later.
			StopCoroutine("StopTime");
            Time.timeScale = 0.9f;
			time = 0;
			failPoints = 0;
			failTime = 0;
			goodPoints = 0;
			goodTime = 0;
			gameStarted = false;
			engineStopped = true;
			checkpointsActive = 0;
			won = false;
			resetControllers();
			GameUIController.getInstance().SetTimer(0);
			break;
			//Engine Running mode
		case GameController.status.RUNNING:
			gameStarted = true;
			engineStopped = false;
            Time.timeScale = 0.9f;
			break;
			//On Position Mode
		case GameController.status.ONPOSITION:
			GameUIController.getInstance().ShowOnPosition();
			if(currentBusStop != null) {
				currentBusStop.Spawn();
			}
			// Stopping before starting restarts the 3-second countdown instead of running two at
			// once; the string names must match the method names.
			StopCoroutine ("OnPositionTimer");
			StartCoroutine ("OnPositionTimer");
			break;
			//WON the Game
		case GameController.status.WON:
			won = true;
			Rate.getInstance().checkRate();
			currentLevel.StopSpawn();
			GameUIController.getInstance().HideOnPosition();
			GameUIController.getInstance().ShowEndPanel();
			checkpointsActive = 0;
			engineStopped = true;
			// Time scale drops to zero 0.1 scaled seconds later, through StopTime.
			StartCoroutine("StopTime");
			break;
			//LOST the game
		case GameController.status.LOST:
      currentLevel.StopSpawn();
			checkpointsActive = 0;
			engineStopped = true;
			GameUIController.getInstance().HideOnPosition();
			GameUIController.getInstance().ShowEndPanel();
			StartCoroutine("StopTime");
			break;
			//Game Paused mode
		case GameController.status.PAUSE:
            // At time scale 0, coroutines waiting on WaitForSeconds, such as OnPositionTimer,
            // stall until the game is unpaused.
            Time.timeScale = 0f;
			break;
		case GameController.status.LOST_TIME_ELAPSED:
			won = false;
			// In expert mode the recursive LOST call performs the ending. The assignment after the
			// switch then overwrites the status with st, so getStatus reports LOST_TIME_ELAPSED
			// rather than LOST; the collision case behaves the same way.
			if (ScreenController.getInstance().currentMode.difficulty == Modes.ModeTypes.EXPERT){
				changeStatus(status.LOST);
			}else{
				GameUIController.getInstance().ShowTimeLostPanel();
				engineStopped = true;
				StartCoroutine("StopTime");
			}
			break;
		case GameController.status.LOST_COLLISION:
			won = false;
			if (ScreenController.getInstance().currentMode.difficulty == Modes.ModeTypes.EXPERT){
				changeStatus(status.LOST);
			}else {
				GameUIController.getInstance().ShowCollisionLostPanel(collisionCounter);
				engineStopped = true;
				StartCoroutine("StopTime");
			}
			break;
		default:
			break;
		}
		_currentStatus = st;
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so at time scale 0.9 the delay is about 0.11 real
	/// seconds.
	/// </summary>
	private IEnumerator StopTime()
	{
        yield return new WaitForSeconds(0.1f);
        Time.timeScale = 0;
        yield break;
	}

	/// <summary>
	/// After 3 scaled seconds at a stop it hides the UI and stops spawning at the stop, or at the
	/// level when there is no stop. It then boards the truck's passengers per stop and advances the
	/// objective.
	/// </summary>
	private IEnumerator OnPositionTimer() {


		yield return new WaitForSeconds(3);
		GameUIController.getInstance().HideOnPosition();
		GameUIController.getInstance().HideProgressBar ();

		if(currentBusStop != null) {
            currentBusStop.StopSpawn();
            currentBusStop.Hide ();
		} else {
			currentLevel.StopSpawn();
		}

		AddPassanger(	ScreenController.getInstance().currentTruck.GetPassengersPerStop());
		NextObjective();
        yield break;
	}

	public void showScore() {
	}
    public void ShowPrivacy()
    {
        Debug.Log("<color=#00FFFFFF>ShowPrivacy</color>");
        SochoSdk.Instance.ShowYinSiContents();
    }

    public void QuitGame()
    {
        EscpaceQuit.Instance.Show();
    }
    public void MoreGame()
    {
        Debug.Log("<color=#00FFFFFF>MoreGame</color>");
        SochoSdk.JumpLeisureSubject();

    }
	#endregion
}
