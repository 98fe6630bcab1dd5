/*
 * Shows and hides the in-game panels and sets the HUD texts. Init hides all seven panels, the Show
 * and Hide methods toggle single ones, and ShowPause also pauses the game through GameController.
 * getInstance finds the GameUIController object by name once and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game panels and read-outs.
/// </summary>
public class GameUIController : MonoBehaviour {

    public GameObject pausePanel;
    public GameObject onPositionPanel;
    public GameObject progressBar;
    public GameObject endPanel;
    public GameObject timeLostPanel;
    public GameObject collisionLostPanel;
    public GameObject redLightPanel;
    public GameObject[] stars;

    public Text passangersText;
    public Text timerText;
    public Text collisionsText;

    private static GameUIController _instance;

    public static GameUIController getInstance() {
        if (_instance == null) {
            GameObject obj = GameObject.Find("GameUIController");
            if (obj != null) _instance = obj.GetComponent<GameUIController>();
        }
        return _instance;
    }

    /// <summary>
    /// Init leaves the stars alone; RestartStars turns all of them back on.
    /// </summary>
    public void Init() {
        pausePanel.SetActive(false);
        onPositionPanel.SetActive(false);
        progressBar.SetActive(false);
        endPanel.SetActive(false);
        timeLostPanel.SetActive(false);
        collisionLostPanel.SetActive(false);
        redLightPanel.SetActive(false);
    }

    public void ShowPause() {
        pausePanel.SetActive(true);
        // The pause panel is shown before the game is paused.
        GameController.GetInstance().pauseGame();
    }

    public void UpdatePassangersCount(int count) {
        passangersText.text = count.ToString();
    }

    public void RestartStars() {
        foreach (GameObject star in stars) {
            star.SetActive(true);
        }
    }

    /// <summary>
    /// The progress bar comes on with the panel, but HideOnPosition leaves it on; only
    /// HideProgressBar hides it.
    /// </summary>
    public void ShowOnPosition() {
        onPositionPanel.SetActive(true);
        progressBar.SetActive(true);
    }

    public void HideOnPosition() {
        onPositionPanel.SetActive(false);
    }

    public void HideProgressBar() {
        progressBar.SetActive(false);
    }

    public void ShowEndPanel() {
        endPanel.SetActive(true);
    }

    public void ShowTimeLostPanel() {
        timeLostPanel.SetActive(true);
    }

    public void ShowCollisionLostPanel(int collisions) {
        // The count is written before the panel shows.
        collisionsText.text = collisions.ToString();
        collisionLostPanel.SetActive(true);
    }

    /// <summary>
    /// Shows the time as minutes and seconds, 75 as "1:15".
    /// </summary>
    public void SetTimer(float time) {
        // Truncates toward zero, so 75.9 shows as 1:15 and 5 as 0:05.
        int seconds = (int)time;
        timerText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
    }

    public void ShowRedLight() {
        redLightPanel.SetActive(true);
    }
}
