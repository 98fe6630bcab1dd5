/// <summary>
/// A traffic light cycled by its LightController: red, green, yellow, then red again.
/// </summary>
public class TrafficLight : MGLights {

    /// <summary>
    /// Only the three listed colours are mapped; any other value leaves currentColor as it was.
    /// </summary>
    public void Init(LightController.LightColors color) {
        switch (color) {
            case LightController.LightColors.RED:
                currentColor = TrafficLightColor.Red;
                break;
            case LightController.LightColors.GREEN:
                currentColor = TrafficLightColor.Green;
                break;
            case LightController.LightColors.YELLOW:
                currentColor = TrafficLightColor.Yellow;
                break;
        }
    }

    /// <summary>
    /// Nothing here times the change: each call moves one step, so three calls return to the start,
    /// e.g. Yellow, Red, Green, Yellow.
    /// </summary>
    public void ChangeLight() {
        switch (currentColor) {
            case TrafficLightColor.Red:
                currentColor = TrafficLightColor.Green;
                break;
            case TrafficLightColor.Green:
                currentColor = TrafficLightColor.Yellow;
                break;
            case TrafficLightColor.Yellow:
                currentColor = TrafficLightColor.Red;
                break;
        }
    }
}
