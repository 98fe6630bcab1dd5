/*
 * Fires vehicle events through an object found by name: GetInstance looks up the scene object
 * "TruckEvents", caches its component once found and gives null while none exists, while the
 * events themselves are static and shared by every listener.
 */
using UnityEngine;

/// <summary>
/// Relay for the vehicle's own events: fuel, lights and accidents.
/// </summary>
public class TruckEvents : MonoBehaviour {

    private static TruckEvents _instance;

    public static TruckEvents GetInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("TruckEvents");
            if (obj != null) _instance = obj.GetComponent<TruckEvents>();
        }
        return _instance;
    }

    public delegate void FuelAction(float fuel);
    /// <summary>
    /// The vehicle travels with the lights type, so one handler can tell several vehicles apart.
    /// </summary>
    public delegate void LightsAction(Vehicle vehicle, Vehicle.LightsTypes type);
    public delegate void AccidentAction();

    public static event FuelAction OnFuelChangedAction;
    public static event LightsAction OnLightsChangedAction;
    public static event AccidentAction OnAccidentAction;

    /// <summary>
    /// With no handlers attached the event is null, so the check avoids a throw.
    /// </summary>
    public void FuelChanged(float fuel) {
        if (OnFuelChangedAction != null) {
            OnFuelChangedAction(fuel);
        }
    }

    public void LightsChanged(Vehicle vehicle, Vehicle.LightsTypes type) {
        if (OnLightsChangedAction != null) {
            OnLightsChangedAction(vehicle, type);
        }
    }

    public void Accident() {
        if (OnAccidentAction != null) {
            OnAccidentAction();
        }
    }
}
