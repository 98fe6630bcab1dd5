/*
 * Awake publishes the latest instance in Instance, and Show activates its quit dialog object.
 */
using UnityEngine;

/// <summary>
/// The quit dialog.
/// </summary>
public class EscpaceQuit : MonoBehaviour {

    public static EscpaceQuit Instance;

    public GameObject dialog;

    void Awake() {
        Instance = this;
    }

    public void Show() {
        dialog.SetActive(true);
    }
}
