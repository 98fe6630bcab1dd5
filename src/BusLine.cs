using UnityEngine;

/// <summary>
/// A route: its stops in order, the terminal last, and what a bus needs to drive it.
/// </summary>
public class BusLine : MonoBehaviour {

    public string busName;
    public int ticketPrice;
    public int passengersReq;
    public int LevelReq;
    public bool elderlyPassengers;
    public bool disabledPassengers;

    public BusStop[] busStops;

    private int currentStop = 0;

    void OnEnable() {
        GameEvents.OnBusLineSelected += HandleOnBusLineSelected;
        GameEvents.OnVehicleExitBusStop += HandleOnVehicleExitBusStop;
    }

    void OnDisable() {
        GameEvents.OnBusLineSelected -= HandleOnBusLineSelected;
        GameEvents.OnVehicleExitBusStop -= HandleOnVehicleExitBusStop;
    }

    private void HandleOnBusLineSelected(BusLine busLine) {
        if (busLine == this) Init();
    }

    /// <summary>
    /// Leaving a stop shows the next one; leaving the last stop before the terminal finishes the
    /// line, and the terminal is then the stop to reach.
    /// </summary>
    private void HandleOnVehicleExitBusStop(Vehicle vehicle) {
        if (GameController.GetInstance().currentLine != this) return;

        bool wasLast = busStops[currentStop].isLast;
        Next();
        if (wasLast) GameEvents.GetInstance().BusLineFinish(this);
    }

    public void InitLine() {
        for (int i = 0; i < busStops.Length; i++) {
            busStops[i].isFirst = i == 0;
            busStops[i].isLast = false;
        }
        for (int i = busStops.Length - 1; i >= 0; i--) {
            if (!busStops[i].isTerminal) {
                busStops[i].isLast = true;
                break;
            }
        }
    }

    public void Init() {
        Clear();
        busStops[0].Show();
        GameController.GetInstance().currentBusStop = busStops[0];
    }

    public bool Next() {
        busStops[currentStop].Hide();
        if (currentStop + 1 >= busStops.Length) return false;

        currentStop++;
        busStops[currentStop].Show();
        GameController.GetInstance().currentBusStop = busStops[currentStop];
        return true;
    }

    public void Clear() {
        foreach (BusStop busStop in busStops) {
            busStop.Hide();
        }
        currentStop = 0;
    }

    public void StopSpawn() {
        busStops[currentStop].StopSpawn();
    }

    /// <summary>
    /// The time the whole line allows, in seconds.
    /// </summary>
    public float GetTime() {
        float time = 0;
        foreach (BusStop busStop in busStops) {
            time += busStop.secondsTime;
        }
        return time;
    }

    public string GetLastBusStopName() {
        foreach (BusStop busStop in busStops) {
            if (busStop.isLast) return busStop.busStopName;
        }
        return string.Empty;
    }
}
