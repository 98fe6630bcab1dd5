/*
 * Shows its Image only while the lights type equals iconType. Start applies the current vehicle's
 * state once, and the lights-changed event keeps it in step while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightsIcon : MonoBehaviour {

    public Vehicle.LightsTypes iconType;

    private void Start() {
        Vehicle v = GameController.GetInstance().currentVehicle;

        if (v != null) LightsChanged(v, v.lightsType);
    }

    void OnEnable() {
        TruckEvents.OnLightsChangedAction += LightsChanged;
    }

    void OnDisable() {
        TruckEvents.OnLightsChangedAction -= LightsChanged;
    }

    private void LightsChanged(Vehicle vehicle, Vehicle.LightsTypes type) {
        if (iconType == type) {
            gameObject.GetComponent<Image>().enabled = true;
        }
        else {
            gameObject.GetComponent<Image>().enabled = false;
        }
    }
}
