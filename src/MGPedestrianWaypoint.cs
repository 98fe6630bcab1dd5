/*
 * Empty component; MGPedestrian only reads the position of the object carrying it.
 */
using UnityEngine;

public class MGPedestrianWaypoint : MonoBehaviour {
}
