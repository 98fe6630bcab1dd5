/*
 * Holds the wheel's current angle; this component has no behaviour of its own.
 */
using UnityEngine;

public class SteeringWheelKZ : MonoBehaviour {

    public float currentAngle;
}
