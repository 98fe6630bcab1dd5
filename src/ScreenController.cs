/*
 * Holds the current mode, level and bus; getInstance finds the object named "ScreenController",
 * caches its component once found, and gives null while none exists.
 */
using UnityEngine;

public class ScreenController : MonoBehaviour {

    public Modes currentMode;
    public SingleLevel currentLevel;
    public SingleTruck currentTruck;

    private static ScreenController _instance;

    public static ScreenController getInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("ScreenController");
            if (obj != null) _instance = obj.GetComponent<ScreenController>();
        }
        return _instance;
    }
}
