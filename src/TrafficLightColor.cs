/// <summary>
/// Declared in the same order that TrafficLight.ChangeLight cycles through them.
/// </summary>
public enum TrafficLightColor {
    Red,
    Green,
    Yellow
}
