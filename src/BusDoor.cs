using UnityEngine;

/// <summary>
/// One door leaf of the bus.
/// </summary>
public class BusDoor : MonoBehaviour {

    public bool isOpen;

    public void Open() { isOpen = true; }
    public void Close() { isOpen = false; }
}
