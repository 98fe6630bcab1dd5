/*
 * Switches the HUD to the steering control chosen in the settings and shows the gear lever.
 * ShowActiveController activates only the control whose index equals the GameSettings steering
 * value. getInstance finds the Controllers object by name once and caches it.
 */
using UnityEngine;

/// <summary>
/// The HUD's steering controls, one per steering setting, and the gear lever.
/// </summary>
public class Controllers : MonoBehaviour {

    public GameObject[] steeringControls;
    public GameObject gearShift;

    private static Controllers _instance;

    public static Controllers getInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("Controllers");
            if (obj != null) _instance = obj.GetComponent<Controllers>();
        }
        return _instance;
    }

    public void ShowActiveController() {
        int active = GameSettings.GetInstance().GetSteeringValue();
        for (int i = 0; i < steeringControls.Length; i++) {
            // A steering value outside the array, such as 5 with three controls, leaves all of
            // them hidden.
            steeringControls[i].SetActive(i == active);
        }
    }

    public void ShowGearShift() {
        gearShift.SetActive(true);
    }
}
