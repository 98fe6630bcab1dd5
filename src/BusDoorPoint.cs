using UnityEngine;

/// <summary>
/// A door of the bus: its open, lowered and platform state, and the first path node inside it.
/// </summary>
public class BusDoorPoint : MonoBehaviour {

    public bool isOpen;
    public bool isLowered;
    public bool isPlatformOpen;
    public bool isForWheel;

    public BusPathPoints pathPointData;

    public void Open() { isOpen = true; }
    public void Close() { isOpen = false; }
    public void Lower() { isLowered = true; }
    public void Raise() { isLowered = false; }
    public void OpenPlatform() { isPlatformOpen = true; }
    public void ClosePlatform() { isPlatformOpen = false; }

    /// <summary>
    /// The nearest free seat of this bus made for a wheelchair or not, as asked; null when none.
    /// </summary>
    public BusSeatPoint GetSeat(bool onWheel) {
        float dist = float.PositiveInfinity;
        BusSeatPoint result = null;

        foreach (BusSeatPoint seat in GetComponentInParent<Vehicle>().GetComponentsInChildren<BusSeatPoint>()) {
            if (seat.isAvailable && seat.forWheelChair == onWheel) {
                float tDist = Vector3.Distance(transform.position, seat.transform.position);
                if (tDist < dist) {
                    dist = tDist;
                    result = seat;
                }
            }
        }

        return result;
    }

    public BusPathPoints GetPath(BusSeatPoint seat) {
        return pathPointData;
    }
}
