using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A line card of the route menu; a click focuses its line.
/// </summary>
public class UILine : MonoBehaviour, IPointerClickHandler {

    public BusLine busLine;
    public Text lineName;

    public void Refresh() {
        lineName.text = busLine.busName;
    }

    public void OnPointerClick(PointerEventData eventData) {
        GameEvents.GetInstance().BusLineFocus(busLine);
    }
}
