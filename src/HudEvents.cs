/// <summary>
/// Relay from the HUD controls to the vehicle.
/// </summary>
public static class HudEvents {

    /// <summary>
    /// Each delegate fixes the argument list its event's handlers must accept; HudAction carries
    /// none.
    /// </summary>
    public delegate void PedalAction(Pedal.PedalTypes type);
    public delegate void DirectionAction(GearShift.GearStates state);
    public delegate void SteerAction(int value);
    public delegate void BusButtonAction(UIButtonFunction.BusAction action, int doorIndex);
    public delegate void HudAction();

    /// <summary>
    /// Being static, these events keep their handlers across scenes until each is removed with -=,
    /// and each handler holds a reference to its target.
    /// </summary>
    public static event PedalAction OnPedalPressAction;
    public static event PedalAction OnPedalReleaseAction;
    public static event DirectionAction OnDirectionChangeAction;
    public static event SteerAction OnSteerChangeAction;
    public static event BusButtonAction OnUIBusButtonAction;
    public static event HudAction OnTurnOnWipersAction;
    public static event HudAction OnTurnOffWipersAction;
    public static event HudAction OnSellComplete;

    /// <summary>
    /// Each raise method checks for null because an event with no handlers is null and invoking it
    /// would throw; handlers then run at once, in the order they were added, and one that throws
    /// stops the rest.
    /// </summary>
    public static void PedalPress(Pedal.PedalTypes type) {
        if (OnPedalPressAction != null) OnPedalPressAction(type);
    }

    public static void PedalRelease(Pedal.PedalTypes type) {
        if (OnPedalReleaseAction != null) OnPedalReleaseAction(type);
    }

    public static void DirectionChange(GearShift.GearStates state) {
        if (OnDirectionChangeAction != null) OnDirectionChangeAction(state);
    }

    public static void SteerChange(int value) {
        if (OnSteerChangeAction != null) OnSteerChangeAction(value);
    }

    /// <summary>
    /// doorIndex is passed on unchanged for every action.
    /// </summary>
    public static void UIBusButton(UIButtonFunction.BusAction action, int doorIndex) {
        if (OnUIBusButtonAction != null) OnUIBusButtonAction(action, doorIndex);
    }

    public static void TurnOnWipers() {
        if (OnTurnOnWipersAction != null) OnTurnOnWipersAction();
    }

    public static void TurnOffWipers() {
        if (OnTurnOffWipersAction != null) OnTurnOffWipersAction();
    }

    public static void SellComplete() {
        if (OnSellComplete != null) OnSellComplete();
    }
}
