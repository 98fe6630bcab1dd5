using UnityEngine;

/// <summary>
/// A light that a vehicle reads when it passes the street collider below it.
/// </summary>
public class MGLights : MonoBehaviour {

    public TrafficLightColor currentColor;
}
