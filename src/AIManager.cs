/*
 * Remembers where each traffic car under this object starts and puts it back on request. Awake
 * records the world position and rotation of every child MGAIController, inactive ones included,
 * in parallel arrays, and Restart writes them back by index.
 */
using UnityEngine;

/// <summary>
/// The traffic cars under this object, put back where they started on a restart.
/// </summary>
public class AIManager : MonoBehaviour {

    private static AIManager _instance;

    private MGAIController[] cars;
    private Vector3[] startPositions;
    private Quaternion[] startRotations;

    /// <summary>
    /// Finds the object named AIManager on first use and caches its component; returns null while
    /// none exists.
    /// </summary>
    public static AIManager getInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("AIManager");
            if (obj != null) _instance = obj.GetComponent<AIManager>();
        }
        return _instance;
    }

    void Awake() {
        cars = GetComponentsInChildren<MGAIController>(true);
        startPositions = new Vector3[cars.Length];
        startRotations = new Quaternion[cars.Length];
        for (int i = 0; i < cars.Length; i++) {
            startPositions[i] = cars[i].transform.position;
            startRotations[i] = cars[i].transform.rotation;
        }
    }

    public void Restart() {
        for (int i = 0; i < cars.Length; i++) {
            cars[i].transform.position = startPositions[i];
            cars[i].transform.rotation = startRotations[i];
        }
    }
}
