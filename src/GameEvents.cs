/*
 * Notification hub: static events grouped by delegate type, each raised by a matching public
 * method on a persistent instance. Every raiser checks for subscribers first, so raising an event
 * nobody listens to does nothing instead of throwing. Subscribers attach to the static events
 * directly; the ones shown do so in OnEnable and detach in OnDisable. Senders reach the instance
 * through GetInstance, which finds an object named GameEvents and caches its component.
 * GameController listens to several of these events and itself raises GameRestart and BusStopDone.
 */
using UnityEngine;
using static LineTasks;

public class GameEvents : MonoBehaviour
{
	private static GameEvents _instance;

	/// <summary>
	/// Returns null until an object named GameEvents exists; a caller that invokes a method on the
	/// result would then throw.
	/// </summary>
	public static GameEvents GetInstance()
	{
		if (_instance == null)
		{
			GameObject obj = GameObject.Find("GameEvents");
			if (obj != null)
			{
				_instance = obj.GetComponent<GameEvents>();
			}
		}

		return _instance;
	}

	/// <summary>
	/// Keeps the hub across scene loads, so the cached instance remains usable after a scene
	/// change.
	/// </summary>
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

    #region Events

    #region Delegates

    /// <summary>
    /// Task resolves through the using static LineTasks directive.
    /// </summary>
    public delegate void TaskAction(Task task);
    public delegate void LineAction(BusLine busLine);
    public delegate void VehicleAction(Vehicle vehicle);
	public delegate void VehicleCameraAction(bool isInside);
	public delegate void VehicleDoorAction(BusDoorPoint door);
	/// <summary>
	/// time is the remaining line time in seconds, negative when late, and coins is the pay after
	/// lateness deductions, as sent by AddPassangerMoney.
	/// </summary>
	public delegate void BusStopAction(float time, int coins);
	public delegate void BusStopCamChange();
	public delegate void ActivateCityAction(GameCity city);
	public delegate void ActivateAvatarAction(string avatar);
	public delegate void ExpAction(int exp);
	public delegate void GameAction();
	public delegate void PassengersAction();
	public delegate void PassengersLineAction(BusLine busLine);

    #endregion

    /// <summary>
    /// Static events keep references to their handlers until those handlers are removed, regardless
    /// of scene loads.
    /// </summary>
    public static event TaskAction OnTaskDone;
	public static event ActivateCityAction OnActivateCityAction;
	public static event ActivateAvatarAction OnActivateAvatarAction;
	public static event VehicleAction OnVehicleSelectStart;
    public static event VehicleAction OnVehicleSelected;
	public static event VehicleAction OnVehicleEnterBusStop;
	public static event VehicleAction OnVehicleExitBusStop;
	public static event VehicleAction OnVehicleCollision;
	public static event VehicleAction OnVehicleLightTicket;
    public static event VehicleAction OnVehicleWipersTurnOn;
    public static event VehicleAction OnVehicleWipersTurnOff;
	public static event VehicleCameraAction OnVehicleCameraChange;
	public static event VehicleDoorAction OnVehicleDoorOpen;
	public static event VehicleDoorAction OnVehicleDoorClose;
	public static event BusStopAction OnBusStopDone;
	public static event BusStopCamChange OnBusStopCamChange;
	public static event LineAction OnBusLineSelected;
	public static event LineAction OnBusLineFocus;
	public static event LineAction OnBusLineFinish;
	public static event GameAction OnGamePause;
	public static event GameAction OnGameResume;
	public static event GameAction OnGameRestart;
	public static event GameAction OnGameLoaded;
	public static event ExpAction OnExpChange;
	public static event PassengersAction OnPassengersEnterStart;
	/// <summary>
	/// The end event carries the line while the start event carries nothing; GameController pauses
	/// its timer between the two.
	/// </summary>
	public static event PassengersLineAction OnPassengersEnterEnd;
	public static event PassengersAction OnPassengersExitEnd;
	public static event PassengersAction OnAllPassengersDone;

	/// <summary>
	/// Handlers run synchronously in subscription order, and an exception in one skips the rest.
	/// </summary>
	public void TaskDone(Task task)
	{
		if (OnTaskDone != null)
		{
			OnTaskDone(task);
		}
	}
    #endregion

	public void ActivateCity(GameCity city)
	{
		if (OnActivateCityAction != null)
		{
			OnActivateCityAction(city);
		}
	}
	public void ActivateAvatar(string avatar)
	{
		if (OnActivateAvatarAction != null)
		{
			OnActivateAvatarAction(avatar);
		}
	}
	public void VehicleSelectStart(Vehicle vehicle)
	{
		if (OnVehicleSelectStart != null)
		{
			OnVehicleSelectStart(vehicle);
		}
	}
    public void VehicleSelected(Vehicle vehicle)
    {
        if (OnVehicleSelected != null)
        {
            OnVehicleSelected(vehicle);
        }
    }
	public void VehicleEnterBusStop(Vehicle vehicle)
	{
		if (OnVehicleEnterBusStop != null)
		{
			OnVehicleEnterBusStop(vehicle);
		}
	}
	public void VehicleExitBusStop(Vehicle vehicle)
	{
		if (OnVehicleExitBusStop != null)
		{
			OnVehicleExitBusStop(vehicle);
		}
	}
	/// <summary>
	/// GameController answers with a coin fine or a satisfaction loss, depending on whether a line
	/// is selected.
	/// </summary>
	public void VehicleCollision(Vehicle vehicle)
	{
		if (OnVehicleCollision != null)
		{
			OnVehicleCollision(vehicle);
		}
	}
	public void VehicleLightTicket(Vehicle vehicle)
	{
		if (OnVehicleLightTicket != null)
		{
			OnVehicleLightTicket(vehicle);
		}
	}
	public void VehicleDoorOpen(BusDoorPoint door)
	{
		if (OnVehicleDoorOpen != null)
		{
			OnVehicleDoorOpen(door);
		}
	}
	public void VehicleDoorClose(BusDoorPoint door)
	{
		if (OnVehicleDoorClose != null)
		{
			OnVehicleDoorClose(door);
		}
	}
    public void VehicleWipersTurnOn(Vehicle vehicle)
    {
        if (OnVehicleWipersTurnOn != null)
        {
            OnVehicleWipersTurnOn(vehicle);
        }
    }
    public void VehicleWipersTurnOff(Vehicle vehicle)
    {
        if (OnVehicleWipersTurnOff != null)
        {
            OnVehicleWipersTurnOff(vehicle);
        }
    }
	public void VehicleCameraChange(bool isInside)
	{
		if (OnVehicleCameraChange != null)
		{
			OnVehicleCameraChange(isInside);
		}
	}
	public void PassengersEnterStart()
	{
		if (OnPassengersEnterStart != null)
		{
			OnPassengersEnterStart();
		}
	}
	public void PassengersEnterEnd(BusLine busLine)
	{
		if (OnPassengersEnterEnd != null)
		{
			OnPassengersEnterEnd(busLine);
		}
	}
	public void PassengersExitEnd()
	{
		if (OnPassengersExitEnd != null)
		{
			OnPassengersExitEnd();
		}
	}
	public void BusLineSelected(BusLine busLine)
	{
		if (OnBusLineSelected != null)
		{
			OnBusLineSelected(busLine);
		}
	}
	/// <summary>
	/// GameController sets its returning-to-terminal flag when this fires.
	/// </summary>
	public void BusLineFinish(BusLine busLine)
	{
		if (OnBusLineFinish != null)
		{
			OnBusLineFinish(busLine);
		}
	}
	public void BusLineFocus(BusLine busLine)
	{
		if (OnBusLineFocus != null)
		{
			OnBusLineFocus(busLine);
		}
	}
	public void BusStopDone(float time, int coins)
	{
		if (OnBusStopDone != null)
		{
			OnBusStopDone(time, coins);
		}
	}
	public void BusStopCameraChange()
	{
		if (OnBusStopCamChange != null)
		{
			OnBusStopCamChange();
		}
	}
	public void GamePause()
	{
		if (OnGamePause != null)
		{
			OnGamePause();
		}
	}
	public void GameResume()
	{
		if (OnGameResume != null)
		{
			OnGameResume();
		}
	}
	/// <summary>
	/// Raised by GameController.ClearLine after it resets its own run state.
	/// </summary>
	public void GameRestart()
	{
		if (OnGameRestart != null)
		{
			OnGameRestart();
		}
	}
	public void ExpChange(int exp)
	{
		if (OnExpChange != null)
		{
			OnExpChange(exp);
		}
	}
	public void GameLoaded()
	{
		if (OnGameLoaded != null)
		{
			OnGameLoaded();
		}
	}
}
