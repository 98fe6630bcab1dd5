/*
 * A seat that builds the walking route to itself from a door by searching the path-point graph. It
 * stores the points in the engine's local space, so they stay valid while the vehicle moves. It
 * also finds the vehicle body that carries seated passengers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BusSeatPoint : MonoBehaviour
{
    public bool forWheelChair = false;
    public bool isAvailable = true;

    private System.Collections.Generic.List<BusPathPoints> visitedPoints = new System.Collections.Generic.List<BusPathPoints>();

    private List<Vector3> path = new List<Vector3>();

    public void OnDrawGizmos()
    {
        if (isAvailable) Gizmos.color = Color.green; else Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position, Vector3.one / 2);

        Gizmos.color = Color.gray;
    }

    /// <summary>
    /// Returns [door's first path point, intermediate points, seat]. The points are appended from
    /// the seat outward while the search unwinds, then reversed. If no route matches, the list is
    /// empty.
    /// </summary>
    public System.Collections.Generic.List<Vector3> GetPath(BusDoorPoint door, bool searchWheel = false)
    {
        visitedPoints = new System.Collections.Generic.List<BusPathPoints>();
        path = new List<Vector3>();

        
        BusPathPoints firstPoint = door.pathPointData;

        // A seat listed directly on the first point needs no search, but only if its wheelchair
        // flag matches the request.
        bool isDone = Array.IndexOf(firstPoint.seatPointsData, this) > -1 && forWheelChair == searchWheel;
        if (isDone) path.Add(GameController.GetInstance().currentVehicle.engine.transform.InverseTransformPoint(transform.position));
        else isDone = GetNextPath(firstPoint, searchWheel);
        if (isDone) path.Add(GameController.GetInstance().currentVehicle.engine.transform.InverseTransformPoint(firstPoint.transform.position));

        path.Reverse();

        return path;
    }

    /// <summary>
    /// Depth-first search through linked path points that skips visited ones. A point is appended
    /// only after a deeper call found this seat, so the seat comes first and the points leading to
    /// it follow.
    /// </summary>
    public bool GetNextPath(BusPathPoints point, bool searchWheel = false)
    {
        bool isDone = false;
        for (int i = 0; i < point.pathPointsData.Length; i++)
        {
            if (!visitedPoints.Contains(point.pathPointsData[i]))
            {
                for (int j = 0; j < point.pathPointsData[i].seatPointsData.Length; j++)
                {
                    if (point.pathPointsData[i].seatPointsData[j] == this && forWheelChair == searchWheel)
                    {
                        path.Add(GameController.GetInstance().currentVehicle.engine.transform.InverseTransformPoint(point.pathPointsData[i].seatPointsData[j].transform.position));
                        isDone = true;
                    }
                }
                if (!isDone)
                {
                    visitedPoints.Add(point.pathPointsData[i]);
                    if (GetNextPath(point.pathPointsData[i], searchWheel))
                    {
                        path.Add(GameController.GetInstance().currentVehicle.engine.transform.InverseTransformPoint(point.pathPointsData[i].transform.position));
                        isDone = true;
                    }
                }
            }
        }

        return isDone;
    }

    /// <summary>
    /// Climbs from the given transform through its parents and returns the first one with a
    /// Rigidbody, which a boarding passenger is parented to. An ancestor with a Rigidbody must
    /// exist.
    /// </summary>
    public Transform GetVehicleParent(Transform child)
    {
        if(!child.gameObject.GetComponent<Rigidbody>())
        {
            return GetVehicleParent(child.parent);
        }
        else
        {
            return child;
        }
    }
}
