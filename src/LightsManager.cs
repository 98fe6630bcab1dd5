/*
 * Finds the scene object named LightsManager on first request, returning null if there is none. At
 * Start it gathers the LightController components under it, and Restart reinitialises them all
 * together.
 */
using UnityEngine;

public class LightsManager : MonoBehaviour {

    public LightController[] lights;

    private static LightsManager _instance;

    public static LightsManager getInstance() {
        if (_instance == null) {
            if (GameObject.Find("LightsManager") != null) {
                _instance = GameObject.Find("LightsManager").GetComponent<LightsManager>();
            }
        }
        return _instance;
    }

    void Start () {
        lights = GetComponentsInChildren<LightController>();
    }
	
    public void Restart() {
        foreach (LightController light in lights) {
            light.Init();
        }
    }

}
