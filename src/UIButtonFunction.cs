using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A HUD bus button: doors, kneeling and the wheelchair platform.
/// </summary>
public class UIButtonFunction : MonoBehaviour, IPointerClickHandler {

    public enum BusAction {
        SUSPENSION,
        DOORCLOSE,
        DOOROPEN,
        PLATFORMOUT,
        PLATFORMIN
    }

    public BusAction busAction;
    public int doorIndex;

    public void OnPointerClick(PointerEventData eventData) {
        HudEvents.UIBusButton(busAction, doorIndex);
    }
}
