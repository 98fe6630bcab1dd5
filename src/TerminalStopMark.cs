/*
 * Links an object to one BusStop; the component has no behaviour.
 */
using UnityEngine;

public class TerminalStopMark : MonoBehaviour {

    public BusStop busStop;
}
