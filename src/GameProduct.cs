/*
 * Extends Inapp with one public string field, unit, settable from the Unity inspector.
 */
using UnityEngine;

public class GameProduct : Inapp {
    public string unit;
}
