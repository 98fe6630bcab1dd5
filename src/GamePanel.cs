/*
 * Hides the gui object while a vehicle is being chosen and shows it again once a bus line is
 * selected; on enable it also marks the controller's GUI as loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : MonoBehaviour {

	public GameObject gui;
	void OnEnable () {
		GameEvents.OnVehicleSelectStart += HandleOnVehicleSelectStart;
		GameEvents.OnVehicleSelected += HandleOnVehicleSelected;
		GameEvents.OnBusLineSelected += HandleOnBusLineSelected;

        // Requires an object named GameController; otherwise getInstance returns null and this
        // line throws.
        GameController.getInstance().isGUILoaded = true;
	}

	void OnDisable() {
		GameEvents.OnVehicleSelectStart -= HandleOnVehicleSelectStart;
		GameEvents.OnVehicleSelected -= HandleOnVehicleSelected;
		GameEvents.OnBusLineSelected -= HandleOnBusLineSelected;
	}
	
	private void HandleOnVehicleSelectStart(Vehicle vehicle) {
		gui.SetActive(false);
	}
	private void HandleOnVehicleSelected(Vehicle vehicle) {
	}
	private void HandleOnBusLineSelected(BusLine busLine) {
		gui.SetActive(true);
	}
}
