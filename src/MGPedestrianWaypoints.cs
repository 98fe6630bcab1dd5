/*
 * Keeps an ordered loop of waypoints and passes itself to the pedestrians among its children when
 * enabled. Each pedestrian starts at the waypoint nearest to it, then follows the array in order,
 * wrapping from the last entry back to the first. The editor draws the same loop as closed lines.
 */
using UnityEngine;

public class MGPedestrianWaypoints : MonoBehaviour {

    public MGPedestrianWaypoint[] waypoints;

    MGPedestrian[] pedestrians;

    void OnEnable()
    {
        // Only active child pedestrians present at enable time get Init.
        pedestrians = GetComponentsInChildren<MGPedestrian>();
        for (int i = 0; i < pedestrians.Length; i++)
        {
            pedestrians[i].Init(this);
        }
    }

    public MGPedestrianWaypoint GetFirstPoint(MGPedestrian pedestrian)
    {
        float closest = float.PositiveInfinity;
        // Needs at least one waypoint. Because the comparison is strict, a tie keeps the earlier
        // entry.
        MGPedestrianWaypoint firstPoint = waypoints[0];
        for (int i = 0; i < waypoints.Length; i++ )
        {
            float dist = Vector3.Distance(pedestrian.transform.position, waypoints[i].transform.position);
            if (dist < closest)
            {
                closest = dist;
                firstPoint = waypoints[i];
            }
        }

        return firstPoint;
    }

    public MGPedestrianWaypoint GetNextPoint(MGPedestrianWaypoint lastPoint)
    {
        // If lastPoint is not found, index stays 0, so the result is waypoints[1]. With three
        // points, index 2 wraps to 0.
        int index = 0;
        for (int i = 0; i < waypoints.Length; i++)
        {
            if (waypoints[i] == lastPoint)
            {
                index = i;
                break;
            }
        }
        if (index == (waypoints.Length - 1))
            index = 0;
        else
            index++;

        return waypoints[index];
    }

    void OnDrawGizmos()
    {
        MGPedestrianWaypoint first = null;
        MGPedestrianWaypoint last = null;
        if (waypoints != null)
        {
            for (int i = 0; i < waypoints.Length; i++)
            {
                // A null entry sets last to null, so the next entry restarts the chain and becomes
                // the point that closes the loop.
                if (last == null)
                {
                    first = waypoints[i];
                    last = first;
                }
                else
                {
                    if (waypoints[i] != null) Gizmos.DrawLine(last.transform.position, waypoints[i].transform.position);
                    last = waypoints[i];
                }
            }
        }
        if (last != null && first != null)
            Gizmos.DrawLine(last.transform.position, first.transform.position);
    }
}
