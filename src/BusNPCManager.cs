/*
 * Hands out pooled passengers for a bus stop, found through a cached lookup of the scene object
 * named BusNPCManager. Each call may add one elderly and one wheelchair passenger, then fills with
 * regular ones up to five in total.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BusNPCManager : MonoBehaviour
{
    private static BusNPCManager _instance;

    public BusNPC[] pool;
    public BusNPC[] normalPool;
    public BusNPC[] oldPool;
    public BusNPC[] wheelPool;

    /// <summary>
    /// The first call finds the object by name; later calls reuse the cached component.
    /// </summary>
    public static BusNPCManager getInstance()
    {
        if (_instance == null)
        {
            _instance = GameObject.Find("BusNPCManager").GetComponent<BusNPCManager>();
        }

        return _instance;
    }

    public BusNPC[] GetNPCs()
    {
        List<BusNPC> result = new List<BusNPC>();
        // Total cap across all three pools. Example: with one elderly and one wheelchair passenger
        // chosen, at most three regular ones follow.
        int maxPassangers = 5;
        // Range with int bounds excludes the upper bound, so each value is 0 or 1.
        int hasOld = UnityEngine.Random.Range(0, 2);
        int hasWheel = UnityEngine.Random.Range(0, 2);

        // Both the line setting and the coin toss must allow it, and only the first unused entry
        // of the pool is taken.
        if (GameController.GetInstance().currentLine.elderlyPassengers && hasOld > 0)
        {
            foreach (BusNPC npc in oldPool)
            {
                if (!npc.isInUse)
                {
                    // Clear deactivates the passenger; BusStop.Show places it and its RandomAnim
                    // coroutine activates it later.
                    npc.Clear();
                    npc.isOld = true;
                    npc.isOnWheel = false;
                    npc.isInUse = true;
                    result.Add(npc);
                    break;
                }
            }
        }
        if (GameController.GetInstance().currentLine.disabledPassengers && hasWheel > 0)
        {
            foreach (BusNPC npc in wheelPool)
            {
                if (!npc.isInUse)
                {
                    npc.Clear();
                    npc.isOld = false;
                    npc.isOnWheel = true;
                    npc.isInUse = true;
                    result.Add(npc);
                    break;
                }
            }
        }        
                
        foreach (BusNPC npc in normalPool)
        {
            if (!npc.isInUse && result.Count < maxPassangers)
            {
                npc.Clear();
                npc.isOld = false;
                npc.isOnWheel = false;
                npc.isInUse = true;
                result.Add(npc);
            }
        }

        return result.ToArray();
    }

}
