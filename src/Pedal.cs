using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A HUD pedal or steering arrow: held down while pressed.
/// </summary>
public class Pedal : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    public enum PedalTypes {
        THROTTLE,
        BREAK,
        LEFT,
        RIGHT
    }

    public PedalTypes pedalType;

    public void OnPointerDown(PointerEventData eventData) {
        HudEvents.PedalPress(pedalType);
    }

    public void OnPointerUp(PointerEventData eventData) {
        HudEvents.PedalRelease(pedalType);
    }
}
