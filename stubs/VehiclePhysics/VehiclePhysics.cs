// Stand-in for the vehicle physics asset (CarDynamics, axles, wheels, fuel tank, mobile car
// controller): there is no physics world, so these keep the settings and inputs they are given.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
    public enum Controller { axis, mouse, mobile, external }

    public Controller controller = Controller.axis;
}

public class Axle
{
    public float suspensionTravel = 0.2f;
}

public class Axles : MonoBehaviour
{
    public Axle frontAxle = new Axle();
}

public class Wheel : MonoBehaviour
{
    public float suspensionTravel = 0.2f;
}

public class FuelTank : MonoBehaviour
{
    public float tankCapacity = 50;
    public float currentFuel = 50;
}

public class MobileCarController : MonoBehaviour
{
    public float steering;
    public bool throttle;
    public bool handBrake;
    public bool forward = true;

    public void setThrottle() { throttle = true; }
    public void unsetThrottle() { throttle = false; }
    public void setHandBrake() { handBrake = true; }
    public void unsetHandBrake() { handBrake = false; }
    public void setSteerValue(float value) { steering = value; }
    public void setDirection(bool forward) { this.forward = forward; }
}
