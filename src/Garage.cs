using UnityEngine;

/// <summary>
/// The buses the player can own and where a bus starts.
/// </summary>
public class Garage : MonoBehaviour {

    public Transform spawnPoint;
    public SingleTruck[] buses;
    public Inapp allVehicles;

    private static Garage _instance;

    public static Garage GetInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("Garage");
            if (obj != null) _instance = obj.GetComponent<Garage>();
        }
        return _instance;
    }
}
