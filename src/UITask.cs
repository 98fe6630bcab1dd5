using UnityEngine;

/// <summary>
/// A task row of the route menu, with its done mark.
/// </summary>
public class UITask : MonoBehaviour {

    public LineTasks.TaskType taskType;
    public GameObject doneMark;

    public void SetDone() {
        doneMark.SetActive(true);
    }

    public void SetNotDone() {
        doneMark.SetActive(false);
    }
}
