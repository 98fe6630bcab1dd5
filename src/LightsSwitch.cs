/*
 * Shows the lights switch for the current vehicle: one of three objects (off, low beam, high beam)
 * is active, and the handle is turned to match. Init reads the vehicle's state directly. After
 * that, the lights-changed event drives the same update, and a click only asks the vehicle to
 * switch its lights.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LightsSwitch : MonoBehaviour, IPointerClickHandler {

    public RectTransform handle;
    public GameObject lightsOff;
    public GameObject lowBeam;
    public GameObject highBeam;

    private void Awake() {
    }

    public void Init () {
        Vehicle.LightsTypes lightsType = GameController.GetInstance().currentVehicle.lightsType;
        // The 45 degrees stays only if the type matches none of the three cases; NONE turns the
        // handle to 75, LOW_BEAM to 0 and HIGH_BEAM to -75.
        float zRotation = 45;

        switch (lightsType) {
            case Vehicle.LightsTypes.NONE:
                zRotation = 75;
                lightsOff.SetActive(true);
                lowBeam.SetActive(false);
                highBeam.SetActive(false);
                break;
            case Vehicle.LightsTypes.LOW_BEAM:
                lightsOff.SetActive(false);
                lowBeam.SetActive(true);
                highBeam.SetActive(false);
                zRotation = 0;
                break;
            case Vehicle.LightsTypes.HIGH_BEAM:
                lightsOff.SetActive(false);
                lowBeam.SetActive(false);
                highBeam.SetActive(true);
                zRotation = -75;
                break;
        }

        // The handle may be left unassigned, but the three objects are used without a null check.
        if (handle != null) handle.localRotation = Quaternion.Euler(0, 0, zRotation);
    }

    public void OnPointerClick(PointerEventData eventData) {
        // The visuals are not changed here; they change when OnLightsChangedAction reaches
        // SwitchLights.
        GameController.GetInstance().currentVehicle.SwitchLights();
    }

    void OnEnable() {
        TruckEvents.OnLightsChangedAction += SwitchLights;
    }

    void OnDisable() {
        TruckEvents.OnLightsChangedAction -= SwitchLights;
    }

    /// <summary>
    /// Uses the same mapping as Init, but takes the type from the event rather than from the
    /// current vehicle.
    /// </summary>
    private void SwitchLights(Vehicle vehicle, Vehicle.LightsTypes type) {
        float zRotation = 45;

        switch (type) {
            case Vehicle.LightsTypes.NONE:
                zRotation = 75;
                lightsOff.SetActive(true);
                lowBeam.SetActive(false);
                highBeam.SetActive(false);
                break;
            case Vehicle.LightsTypes.LOW_BEAM:
                lightsOff.SetActive(false);
                lowBeam.SetActive(true);
                highBeam.SetActive(false);
                zRotation = 0;
                break;
            case Vehicle.LightsTypes.HIGH_BEAM:
                lightsOff.SetActive(false);
                lowBeam.SetActive(false);
                highBeam.SetActive(true);
                zRotation = -75;
                break;
        }

        if (handle != null) handle.localRotation = Quaternion.Euler(0, 0, zRotation);
    }

}
