/*
 * Looks up garage buses by their num field through a singleton found by the scene object name
 * "VehiclesManager".
 */
using UnityEngine;

public class VehiclesManager : MonoBehaviour {

    private static VehiclesManager _instance;

    public static VehiclesManager GetInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("VehiclesManager");
            if (obj != null) _instance = obj.GetComponent<VehiclesManager>();
        }
        return _instance;
    }

    /// <summary>
    /// The garage bus with that number, or null.
    /// </summary>
    public SingleTruck GetTruckById(int id) {
        // The search runs in array order, so with duplicate num values the first bus wins.
        foreach (SingleTruck bus in Garage.GetInstance().buses) {
            if (bus.num == id) return bus;
        }
        return null;
    }
}
