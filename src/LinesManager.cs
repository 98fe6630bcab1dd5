/*
 * Holds the scene's bus lines and the totals for a run. Light tickets, collisions, stop timing and
 * coins are added from game events, and every total returns to zero when a line is selected.
 */
using UnityEngine;

public class LinesManager : MonoBehaviour {

    public BusLine[] lines;

    public int collisions = 0;
    public int fares = 0;
    public float late = 0;
    public float early = 0;

    public int coins = 0;
    public int ticketErrors = 0;
    public int lights = 0;

    private static LinesManager _instance;

    /// <summary>
    /// Looks up the object named Lines on the first call and caches its component.
    /// </summary>
    public static LinesManager GetInstance() {
        if (_instance == null) {
            _instance = GameObject.Find("Lines").GetComponent<LinesManager>();
        }

        return _instance;
    }

    public BusLine[] GetLines() {
        return lines;
    }

    void OnEnable() {
        GameEvents.OnVehicleLightTicket += HandleOnVehicleLightTicket;
        GameEvents.OnVehicleCollision += HandleOnVehicleCollision;
        GameEvents.OnBusStopDone += HandleOnBusStopDone;
        GameEvents.OnBusLineSelected += HandleOnBusLineSelected;
    }

    void OnDisable() {
        GameEvents.OnVehicleLightTicket -= HandleOnVehicleLightTicket;
        GameEvents.OnVehicleCollision -= HandleOnVehicleCollision;
        GameEvents.OnBusStopDone -= HandleOnBusStopDone;
        GameEvents.OnBusLineSelected -= HandleOnBusLineSelected;
    }

    private void HandleOnVehicleLightTicket(Vehicle vehicle) {
        lights += 100;
    }

    private void HandleOnVehicleCollision(Vehicle vehicle) {
        // A collision adds 200 to fares; the collisions count is not changed here.
        fares += 200;
    }

    /// <summary>
    /// Positive times add to early, and zero or negative ones add to late, so late grows more
    /// negative: for example, -3 and then -2 give -5.
    /// </summary>
    private void HandleOnBusStopDone(float time, int coinsEarned) {
        if (time > 0) {
            early += time;
        }
        else {
            late += time;
        }

        coins += coinsEarned;
    }

    private void HandleOnBusLineSelected(BusLine busLine) {
        collisions = 0;
        lights = 0;
        fares = 0;
        late = 0;
        early = 0;

        coins = 0;
        ticketErrors = 0;
    }
}
