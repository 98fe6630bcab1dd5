/*
 * One stop on a bus line. When shown, it enables its trigger and map mark. Unless it is the last
 * stop, it also takes passengers from BusNPCManager, places them at its spawn points and activates
 * them one by one. Hiding releases those not on board. The stop stores route data to following
 * stops, looked up by stop, and shrinks its map mark while a line is being chosen.
 */
using UnityEngine;
using System.Collections;

public class BusStop : MonoBehaviour
{
    public GameObject collider;
    public GameObject[] spawnPoints;
    public Transform[] leavePoints;
    
    private GameObject character;
    public GameObject mapMark;
    /// <summary>
    /// Passengers drawn for the current visit; the array starts empty, so the Hide and Spawn loops
    /// do nothing before Show.
    /// </summary>
    public BusNPC[] npcs = new BusNPC[0];
    public bool isBusStop = true;
    public int secondsAdd;
    public int secondsTime;
    public bool isFirst;
    public bool isLast;
    public bool isTerminal;

    [System.Serializable]
    public class BusRoute
    {
        public BusStop busStop;
        public float distance;
        public Vector3[] points;
        public MGBezier[] beziers;
    }

    [SerializeField]
    private BusRoute[] _busStops;
    [SerializeField]
    public BusRoute[] busStops
    {
        get { return _busStops; }
        set { _busStops = value; }
    }

    public string busStopName = string.Empty;

    /// <summary>
    /// Unscaled map-mark size, captured on first use; zero means it has not been captured yet.
    /// </summary>
    Vector3 initScale = Vector3.zero;

    /// <summary>
    /// Terminals pass themselves to the TerminalStopMark on their trigger object.
    /// </summary>
    void Awake ()
    {
        if(isTerminal)
        {
            collider.GetComponent<TerminalStopMark>().busStop = this;
        }
    }

	/// <summary>
	/// Only regular stops listen for line and vehicle selection; the map mark starts hidden until
	/// Show.
	/// </summary>
	void OnEnable ()
    {
        if(isBusStop)
        {
            mapMark.gameObject.SetActive(false);
            GameEvents.OnPassengersEnterStart += HandleOnPassengersEnterStart;
            GameEvents.OnPassengersEnterEnd += HandleOnPassengersEnterEnd;

            GameEvents.OnBusLineSelected += HandleOnBusLineSelected;
            GameEvents.OnVehicleSelected += HandleOnVehicleSelected;
        }
	}

    void OnDisable ()
    {
        if(isBusStop)
        {
            GameEvents.OnPassengersEnterStart -= HandleOnPassengersEnterStart;
            GameEvents.OnPassengersEnterEnd -= HandleOnPassengersEnterEnd;

            GameEvents.OnBusLineSelected -= HandleOnBusLineSelected;
            GameEvents.OnVehicleSelected -= HandleOnVehicleSelected;
        }
    }

    void HandleOnBusLineSelected (BusLine busLine)
    {
        // Before any vehicle is chosen the real size is recorded here, for a selection to restore.
        if(initScale == Vector3.zero)
        {
            initScale = mapMark.transform.localScale;
        }

        // Example: a captured scale of (3, 3, 3) becomes (1, 1, 1) while a line is being chosen.
        mapMark.transform.localScale = initScale / 3;
    }

    void HandleOnVehicleSelected (Vehicle vehicle)
    {
        if(initScale == Vector3.zero)
        {
            initScale = mapMark.transform.localScale;
        }

        // Once a vehicle is selected, the mark returns to its captured size.
        mapMark.transform.localScale = initScale;
    }

    void HandleOnPassengersEnterStart ()
    {
        if(GameController.GetInstance().currentBusStop == this)
        {
        }
    }

    void HandleOnPassengersEnterEnd (BusLine busLine)
    {

    }

    /// <summary>
    /// Returns the route points to the given stop, or an empty array when that stop is not linked
    /// from this one.
    /// </summary>
    public Vector3[] GetPoints (BusStop busStop)
    {
        for (int i = 0; i < busStops.Length; i++)
        {
            if (busStops[i].busStop == busStop)
            {
                return busStops[i].points;
            }
        }

        return new Vector3[0];
    }

    /// <summary>
    /// Distance to the given stop, or 0 when it is not linked.
    /// </summary>
    public float GetDistance (BusStop busStop)
    {
        for (int i = 0; i < busStops.Length; i++)
        {
            if (busStops[i].busStop == busStop)
            {
                return busStops[i].distance;
            }
        }

        return 0;
    }

    public void ShowTerminal()
    {
         collider.SetActive(true);
    }

    public void Show()
    {
        if(isBusStop)
        {
            if (this != null)
            {
                collider.SetActive(true);
                mapMark.SetActive(true);
                collider.GetComponent<BusStopMark>().busStop = this;

                if(!isLast)
                {
                    // GetNPCs returns at most five passengers, and the i-th one goes to
                    // spawnPoints[i], so the stop needs that many spawn points.
                    npcs = BusNPCManager.getInstance().GetNPCs();

                    if (npcs != null)
                    {
                         
                        
                        for (int i = 0; i < npcs.Length; i++)
                        {
                            if (npcs[i] != null)
                            {
                                // Each placed passenger raises the line's passenger total.
                                GameController.GetInstance().lineMaxPassangers++;
                                // Marked active, but with its target cleared by Clear it stays put
                                // until a door is chosen.
                                npcs[i].isActive = true;
                                npcs[i].isInUse = true;
                                npcs[i].isInBus = false;
                                npcs[i].isEntering = false;
                                npcs[i].transform.position = spawnPoints[i].transform.position;
                                npcs[i].transform.rotation = transform.rotation;
                            }
                        }
                    }
                    // Activation is staggered by RandomAnim.
                    StartCoroutine("RandomAnim");
                    
                }
            }
        }
        else if(isTerminal)
        {
            collider.GetComponent<BusStopMark>().busStop = this;
            collider.SetActive(true);
        }
    }

    void OnDestroy()
    {
       
        StopCoroutine("RandomAnim");
    }

    public void Hide()
    {
        if (isBusStop)
        {
            collider.GetComponent<BusStopMark>().busStop = null;
            collider.SetActive(false);
            mapMark.SetActive(false);
            // Passengers already on board keep riding; the rest return to the origin and are
            // released as not in use.
            if(npcs.Length > 0)
            {
                for (int i = 0; i < npcs.Length; i++)
                {
                    if (npcs[i] != null && !npcs[i].isInBus)
                    {
                        npcs[i].transform.position = Vector3.zero;
                        npcs[i].isInUse = false;
                        npcs[i].isActive = false;
                    }
                }
            }
        }
        else if (collider != null)
        {
            collider.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the waiting flags of every drawn passenger without moving or activating them.
    /// </summary>
    public void Spawn()
    {
        for (int i = 0; i < npcs.Length; i++)
        {
            npcs[i].isActive = true;
            npcs[i].isInUse = true;
            npcs[i].isInBus = false;
            npcs[i].isEntering = false;
        }
    }

    /// <summary>
    /// Marks every drawn passenger as unused and inactive without deactivating the objects.
    /// </summary>
    public void StopSpawn()
    {
        for (int i = 0; i < npcs.Length; i++)
        {
            npcs[i].isActive = false;
            npcs[i].isInUse = false;
        }
    }

    /// <summary>
    /// Activates the drawn passengers 0.2 seconds apart; each activation runs BusNPC.OnEnable,
    /// which subscribes the passenger to events and sets its idle pose.
    /// </summary>
    private IEnumerator RandomAnim()
    {
        foreach (BusNPC npc in npcs)
        {
            yield return new WaitForSeconds(0.2f);
            if(npc!= null) npc.gameObject.SetActive(true);
        }
    }
}
