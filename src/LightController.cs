/*
 * Runs two groups of traffic lights in opposite phases: the first group starts on red and the
 * second on green, then a looping coroutine calls ChangeLight on every light in both groups every
 * lightTimer seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightController : MonoBehaviour {

    public enum LightColors {
        RED,
        GREEN,
        YELLOW
    }

    public TrafficLight[] lightSet1;
    public TrafficLight[] lightSet2;

    public float lightTimer = 5.0f;

    void Start() {
        Init();
    }

    void Update() {
    }

    /// <summary>
    /// Init can run again, for example from LightsManager.Restart. The coroutine is started and
    /// stopped by name, so the old timer stops before the new one starts, and the cycle restarts
    /// from zero.
    /// </summary>
    public void Init() {
        // Stop timer
        StopCoroutine("LightTimer");

        foreach (TrafficLight tlight in lightSet1) {
            tlight.Init(LightColors.RED);
        }

        foreach (TrafficLight tlight in lightSet2) {
            tlight.Init(LightColors.GREEN);
        }

        // Start timer
        StartCoroutine("LightTimer");
    }

    IEnumerator LightTimer() {
        while (true) {
            yield return new WaitForSeconds(lightTimer);

            foreach (TrafficLight tlight in lightSet1) {
                tlight.ChangeLight();
            }

            foreach (TrafficLight tlight in lightSet2) {
                tlight.ChangeLight();
            }
        }
    }
}
