/*
 * Trigger zone at a stop that resizes itself for the current vehicle and tells that vehicle when
 * it drives in or out, but only while a stop is bound through busStop.
 */
using UnityEngine;

public class BusStopMark : MonoBehaviour
{
    public GameObject top;
    public GameObject bottom;
    public GameObject middle;
    public BoxCollider collider;

    public BusStop busStop = null;

    /// <summary>
    /// Lays out the end pieces, the middle scale and the collider size from the vehicle's
    /// truckObject.num. Values 3 to 5 share one layout, and any other value keeps the current one.
    /// </summary>
    void OnEnable()
    {
        if (GameController.GetInstance().currentVehicle != null)
        {
            switch (GameController.GetInstance().currentVehicle.truckObject.num)
            {
                case 1:
                    top.transform.localPosition = new Vector3(1.923695f, 0, 0);
                    bottom.transform.localPosition = new Vector3(-12.77873f, 0, 0);
                    middle.transform.localScale = new Vector3(1.5f, 1, 1);
                    collider.size = new Vector3(1.7f, 5.5f, 4);
                    break;
                case 2:
                    top.transform.localPosition = Vector3.zero;
                    bottom.transform.localPosition = new Vector3(-11.91414f, 0, 0);
                    middle.transform.localScale = Vector3.one;
                    collider.size = new Vector3(1.7f, 4.5f, 4);
                    break;
                case 3:
                case 4:
                case 5:
                    top.transform.localPosition = new Vector3(2.93994f, 0, 0);
                    bottom.transform.localPosition = new Vector3(-14.91193f, 0, 0);
                    middle.transform.localScale = new Vector3(2, 1, 1);
                    collider.size = new Vector3(1.7f, 6.5f, 4);
                    break;
            }
        }
    }

    void OnDisable()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // GetComponentInParent lets any collider under the current vehicle count; other vehicles
        // are ignored.
        if (busStop != null && other.GetComponentInParent<Vehicle>() == GameController.GetInstance().currentVehicle)
        {
            GameController.GetInstance().currentVehicle.ActivateTrigger();
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Mirrors OnTriggerEnter, deactivating the vehicle's trigger when it leaves the zone.
        if (busStop != null && other.GetComponentInParent<Vehicle>() == GameController.GetInstance().currentVehicle)
        {
            GameController.GetInstance().currentVehicle.DeactivateTrigger();
        }
    }
}
