using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stop row of the route menu.
/// </summary>
public class UIBusStop : MonoBehaviour {

    public BusStop busStop;
    public BusLine busLine;
    public Text stopName;

    public void Refresh() {
        stopName.text = busStop.busStopName;
    }
}
