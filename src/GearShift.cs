using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The HUD gear lever: each click switches between drive and reverse.
/// </summary>
public class GearShift : MonoBehaviour, IPointerClickHandler {

    public enum GearStates {
        DRIVE,
        REVERS
    }

    public GearStates gearState = GearStates.DRIVE;

    public void OnPointerClick(PointerEventData eventData) {
        gearState = gearState == GearStates.DRIVE ? GearStates.REVERS : GearStates.DRIVE;
        HudEvents.DirectionChange(gearState);
    }
}
