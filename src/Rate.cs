using UnityEngine;

/// <summary>
/// Asks the player to rate the game until they have.
/// </summary>
public class Rate : MonoBehaviour {

    public GameObject ratePanel;

    private static Rate _instance;

    public static Rate getInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("Rate");
            if (obj != null) _instance = obj.GetComponent<Rate>();
        }
        return _instance;
    }

    public void checkRate() {
        if (!PlayerPrefs.HasKey("rated")) {
            ratePanel.SetActive(true);
        }
    }
}
