/*
 * Collects the door, seat and path-point components under the vehicle and keeps seat counts, with
 * nearest-door and nearest-free-seat lookups by straight-line distance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BusPassangersManager : MonoBehaviour
{
    public int seatsNumber;
    public int seatsAvaiable;
    public BusSeatPoint[] seatPoints;
    public BusDoorPoint[] doorPoints;
    public BusPathPoints[] pathPoints;

    public List<BusPathPoints> finishedPoints = new List<BusPathPoints>();

    void Start()
    {
    }

    /// <summary>
    /// Must run before the lookups, since they read the arrays filled here. Indexing the first door
    /// requires at least one BusDoorPoint child.
    /// </summary>
    public void Init()
    {
        doorPoints = GetComponentsInChildren<BusDoorPoint>();
        seatPoints = GetComponentsInChildren<BusSeatPoint>();
        pathPoints = GetComponentsInChildren<BusPathPoints>();

        seatsNumber = seatPoints.Length;
        seatsAvaiable = seatsNumber;

        GetPath(doorPoints[0]);
    }

    

    /// <summary>
    /// Re-scans seats and recounts those still available, for example after passengers claimed or
    /// freed seats through isAvailable.
    /// </summary>
    public void Refresh()
    {
        seatPoints = GetComponentsInChildren<BusSeatPoint>();

        int seats = 0;
        foreach (BusSeatPoint seat in seatPoints)
        {
            if (seat.isAvailable) seats++;
        }        

        seatsAvaiable = seats;
    }

    /// <summary>
    /// Returns the door closest to the position, or null when there are no doors.
    /// </summary>
    public BusDoorPoint GetNearestDoor(Vector3 position)
    {
        float dist = float.PositiveInfinity;
        BusDoorPoint result = null;

        foreach (BusDoorPoint doorPoint in doorPoints)
        {
            float tDist = Vector3.Distance(position, doorPoint.transform.position);
            // The strict comparison keeps the earlier door when two are equally close.
            if (tDist < dist)
            {
                dist = tDist;
                result = doorPoint;
            }
        }

        return result;
    }    

    public void GetPath(BusDoorPoint doorPoint)
    {
        finishedPoints = new List<BusPathPoints>();

        BusSeatPoint nearestSeatPoint = GetNearestSeat(doorPoint.transform.position);

        if(nearestSeatPoint != null)
        {
            BusPathPoints firstPoint = GetFirstPoint(doorPoint);

            if (firstPoint != null)
            {
            }
        }
    }

    private bool FindSeat(BusSeatPoint seat, BusPathPoints checkPoint, BusPathPoints lastPoint)
    {      

        if (!finishedPoints.Contains(checkPoint))
        {
            finishedPoints.Add(checkPoint);
        }

        return false;
    }

    private BusPathPoints GetFirstPoint(BusDoorPoint doorPoint)
    {
        foreach (BusPathPoints pp in pathPoints)
        {
            
        }

        return null;
    }

    /// <summary>
    /// Occupied seats are skipped, so this returns null when every seat is taken or none exist.
    /// </summary>
    public BusSeatPoint GetNearestSeat(Vector3 position)
    {
        float dist = float.PositiveInfinity;
        BusSeatPoint result = null;

        foreach (BusSeatPoint seatPoint in seatPoints)
        {
            if (seatPoint.isAvailable)
            {
                float tDist = Vector3.Distance(position, seatPoint.transform.position);
                if (tDist < dist)
                {
                    dist = tDist;
                    result = seatPoint;
                }
            }
        }      

        return result;
    }
}
