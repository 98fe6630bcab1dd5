/*
 * Builds the four tasks of a bus line, one per TaskType, each of which remembers its completion
 * under a saved key tied to the profile. Init also loads the saved experience into currentExp.
 */
using UnityEngine;

public class LineTasks {

    public enum TaskType {
        TIME,
        CRASH,
        TICKET,
        PASSENGERS
    }

    public class Task {
        public string key = string.Empty;
        public TaskType taskType;
        
        public bool isDone;

        public Task(string name, TaskType type) {
            // Example: profile 2, line name A and type TIME give the key task_2_A_TIME. Only the
            // key's presence is checked, not its value.
            key = "task_" + GameController.GetInstance().currentProfile.profileNumber + "_" + name + "_" + type;
            taskType = type;

            if (MGPlayerPrefs.HasKey(key, true)) {
                isDone = true;
            }
            else {
                isDone = false;
            }
        }

        /// <summary>
        /// Saves the flag and raises TaskDone only on the first call; later calls do nothing.
        /// </summary>
        public void Done() {
            if (!isDone) {
                isDone = true;
                MGPlayerPrefs.SetInt(key, 1, true);

                GameEvents.GetInstance().TaskDone(this);
            }
        }
    }

    public int currentLevel = 1;
    public int currentExp = 0;

    public void Init() {
        if (MGPlayerPrefs.HasKey("exp", true)) {
            currentExp = MGPlayerPrefs.GetInt("exp", true);
        }
    }

    public Task[] GetTasks(BusLine busLine) {
        return new Task[] {
            new Task(busLine.busName, TaskType.TIME),
            new Task(busLine.busName, TaskType.CRASH),
            new Task(busLine.busName, TaskType.TICKET),
            new Task(busLine.busName, TaskType.PASSENGERS)
        };
    }
}
