using UnityEngine;

/// <summary>
/// A walker that starts at the nearest waypoint of its loop and walks from point to point.
/// </summary>
public class MGPedestrian : MonoBehaviour {

    public float speed = 1.5f;

    private MGPedestrianWaypoints waypoints;
    private MGPedestrianWaypoint target;

    public void Init(MGPedestrianWaypoints waypoints) {
        this.waypoints = waypoints;
        MGPedestrianWaypoint first = waypoints.GetFirstPoint(this);
        transform.position = first.transform.position;
        target = waypoints.GetNextPoint(first);
    }

    void Update() {
        if (target == null) return;

        Vector3 to = target.transform.position - transform.position;
        float step = speed * Time.deltaTime;
        if (to.magnitude <= step) {
            transform.position = target.transform.position;
            target = waypoints.GetNextPoint(target);
        }
        else {
            transform.LookAt(target.transform.position);
            transform.position += to.normalized * step;
        }
    }
}
