/*
 * A node in the vehicle's interior walking graph, linking to neighbouring path points and to the
 * seats reachable from it.
 */
using UnityEngine;

public class BusPathPoints : MonoBehaviour
{
    public BusSeatPoint[] seatPointsData;
    public BusDoorPoint[] doorPointsData;
    public BusPathPoints[] pathPointsData;

    public float seatRangeDistance = 1.5f;
    public float doorRangeDistance = 1f;
    public float pathRangeDistance = 3f;   

    /// <summary>
    /// In the editor, draws the node as a small cube with red lines to linked path points and green
    /// lines to linked seats.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.DrawCube(transform.position, Vector3.one / 4);

        for(int i = 0; i < pathPointsData.Length; i++)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, pathPointsData[i].transform.position);
        }
        for (int i = 0; i < seatPointsData.Length; i++)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, seatPointsData[i].transform.position);
        }
    }
}
