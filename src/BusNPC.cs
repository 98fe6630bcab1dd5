/*
 * Drives one pooled passenger through waiting at a stop, boarding, riding and leaving. GameEvents
 * handlers, subscribed while the object is enabled, react to the vehicle arriving, to stop phases
 * and to doors opening or closing. They respond by choosing a door, claiming or freeing a seat and
 * setting a target. Update moves the passenger one segment at a time toward that target and picks
 * the next step on each arrival. Inside the vehicle, targets are kept in the engine's local space
 * and converted each frame, so the route follows the moving bus. Leaving ends with a walk to a
 * leave point and Clear, which deactivates the object for reuse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BusNPC : MonoBehaviour
{
    private static float _delay = 0;
    private float _currentDelay = 0;

    public float timer = 3;
    private float currentTimer = 0;

    public bool IsInUse = false;
    public bool isInUse
    {
        get { return IsInUse; }
        set { IsInUse = value; }
    }

    private bool _isActive = false;

    public bool IsEntering = false;
    public bool isEntering
    {
        get { return IsEntering; }
        set { IsEntering = value; }
    }

    public bool isInBus = false; // is in Buss
    public bool isSitting = false;
    public bool isOnWheel = false;
    public bool isOld = false;

    public bool isReadyToExit;

    private Animator animator;
    /// <summary>
    /// Movement target: a world position, or a point in the vehicle engine's local space while
    /// _isTargetLocal is set. Vector3.zero means no target, and Update then does nothing.
    /// </summary>
    private Vector3 _target = Vector3.zero;
    private Vector3 _fromPosition = Vector3.zero;

    private int currentPoint = 0;

    private float distance = 0;
    private BusDoorPoint _door = null;
    private BusSeatPoint _seat = null;

    private Vehicle _currentVehicle = null;

    private bool _isRotating = true;
    /// <summary>
    /// Cleared when an elderly passenger's door is not lowered yet or a wheelchair passenger's
    /// platform is not open. Speed then stays 0, so no walk starts in the door-choice handler, and
    /// Update starts it once the door allows.
    /// </summary>
    private bool readyToEnter = true;

    /// <summary>
    /// Progress through the current segment, advanced by deltaTime divided by the segment length,
    /// so movement runs at one unit per second when speed is 1.
    /// </summary>
    private float _animationTimer = 0;
    private float speed = 0;
    private bool _isTargetLocal = false;

    /// <summary>
    /// Seat route from BusSeatPoint.GetPath, as engine-local points ordered from the door's first
    /// path point to the seat; pathCounter indexes the next point to walk to.
    /// </summary>
    private List<Vector3> path = new List<Vector3>();
    private int pathCounter = 0;

    /// <summary>
    /// Raycasts in Update only hit colliders on layer 22.
    /// </summary>
    private int layerMask = 1 << 22;

    /// <summary>
    /// While set, Update checks for another passenger one unit ahead; CheckFaces clears it and
    /// OnEnable restores it.
    /// </summary>
    private bool isCasting = true;

    void Start()
    {
    }

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a pooled passenger deactivated by Clear stops
    /// reacting to vehicle events. The starting pose matches whether the passenger uses a
    /// wheelchair.
    /// </summary>
    void OnEnable()
    {
        animator = GetComponent<Animator>();
        isCasting = true;
        GameEvents.OnVehicleEnterBusStop += HandleOnVehicleEnterBusStop;
        GameEvents.OnBusStopDone += GameEvents_OnBusStopDone;
        GameEvents.OnVehicleDoorOpen += GameEvents_OnVehicleDoorOpen;
        GameEvents.OnVehicleDoorClose += GameEvents_OnVehicleDoorClose;

        GameEvents.OnPassengersExitEnd += GameEvents_OnPassengersExitEnd;

        if (isOnWheel) animator.Play("SittingIdle");
        else animator.Play("Idle");
    }

    void OnDisable()
    {
        GameEvents.OnVehicleEnterBusStop -= HandleOnVehicleEnterBusStop;
        GameEvents.OnBusStopDone -= GameEvents_OnBusStopDone;
        GameEvents.OnVehicleDoorOpen -= GameEvents_OnVehicleDoorOpen;
        GameEvents.OnVehicleDoorClose -= GameEvents_OnVehicleDoorClose;

        GameEvents.OnPassengersExitEnd -= GameEvents_OnPassengersExitEnd;
    }

    /// <summary>
    /// Once passengers have finished getting off, each active waiting passenger outside picks a
    /// door to board through. Entry only starts here if that door is already open; otherwise
    /// GameEvents_OnVehicleDoorOpen resumes it later.
    /// </summary>
    void GameEvents_OnPassengersExitEnd ()
    {
        

        if (!isInBus && !isEntering && isActive)
        {
            _delay++;
            _currentDelay = _delay;

            float dist = float.PositiveInfinity;
            BusDoorPoint currentDoor = null;
            // Walking passengers take the nearest door. For wheelchair users every door flagged
            // isForWheel overwrites the choice, so the last such door in the array wins regardless
            // of distance.
            for (int i = 0; i < _currentVehicle.doors.Length; i++)
            {
                if (isOnWheel)
                {
                    if (_currentVehicle.doors[i].isForWheel)
                    {
                        distance = Vector3.Distance(transform.position, _currentVehicle.doors[i].transform.position);
                        currentDoor = _currentVehicle.doors[i];
                    }
                }
                else
                {
                    float tDist = Vector3.Distance(transform.position, _currentVehicle.doors[i].transform.position);
                    if (tDist < dist)
                    {
                        dist = tDist;
                        distance = tDist;
                        currentDoor = _currentVehicle.doors[i];
                    }
                }
            }

            // Elderly passengers need a vehicle that can be lowered. With one, an unlowered door
            // only delays the walk; without one, they get no door and stay idle.
            if(isOld)
            {
                if(_currentVehicle.canBeLowered)
                {
                    if(currentDoor != null && !currentDoor.isLowered)
                    {
                        readyToEnter = false;
                    }
                }
                else
                {
                    currentDoor = null;
                }
            }

            // Wheelchair users likewise need a platform on the vehicle, and they wait while the
            // door's platform is closed.
            if(isOnWheel)
            {
                if(_currentVehicle.platform != null)
                {
                    
                    if(currentDoor != null && ! currentDoor.isPlatformOpen)
                    {
                        readyToEnter = false;
                    }
                }
                else
                {
                    currentDoor = null;
                }
            }

            _door = currentDoor;

            if (_door != null)
            {
                if (_door.isOpen)
                {
                    _fromPosition = transform.position;
                    _target = _door.transform.position;
                    _isActive = true;

                    isEntering = true;

                    // isEntering is set even when the passenger is not ready, so the door-close
                    // handler and Update treat it as boarding while it waits.
                    if (readyToEnter)
                    {
                        speed = 1;

                        if (isOnWheel) animator.Play("Wheelchair");
                        else animator.Play("Walk");
                    }
                }
            }
            else
            {
                // With no usable door, the passenger stays at the stop in its idle pose with no
                // target.
                _target = Vector3.zero;
                _isActive = false;

                if (isOnWheel) animator.Play("SittingIdle");
                else animator.Play("Idle");
            }
        }
    }

    /// <summary>
    /// Handles a door opening while the vehicle is at a stop. Passengers inside who belong to that
    /// door may leave. Passengers outside either choose a door again or resume an entry that a door
    /// close paused.
    /// </summary>
    void GameEvents_OnVehicleDoorOpen(BusDoorPoint door)
    {
        if (_currentVehicle != null)
        {
            if (!GameController.GetInstance().currentVehicle._onBusStop) return;

            
            if(isInBus)
            {
                if(_door == door)
                {
                    // The last stop always lets the passenger off; elsewhere Range(0, 2) yields 0
                    // or 1, so it is a coin toss.
                    bool stop = GameController.GetInstance().currentBusStop.isLast || UnityEngine.Random.Range(0, 2) == 0;
                    if(stop)
                    {
                        _currentVehicle.PassangerExitCanceledClear();
                        if (isSitting && isReadyToExit)
                        {
                            

                            _currentVehicle.PassangerExitStart(); 
                            // Moving the passenger out from under the vehicle body lets Update
                            // place it by world positions computed from the engine-local targets.
                            transform.parent = BusNPCManager.getInstance().transform;
                            path = _seat.GetPath(_door, isOnWheel);

                            int spawnPoint = UnityEngine.Random.Range(0, GameController.getInstance().currentBusStop.spawnPoints.Length - 1);

                            _fromPosition = transform.position;

                            // After this second reverse the path runs from the seat to the door
                            // point, and pathCounter starts at 1 to skip the seat itself. Example:
                            // [door point, p1, seat] becomes [seat, p1, door point], so the first
                            // target is p1.
                            path.Reverse();
                            pathCounter = 1;

                            _isRotating = true;

                            _target = path[pathCounter];
                            pathCounter++;

                            speed = 1;
                            _animationTimer = 0;

                            isSitting = false;
                            _isActive = true;

                            if (isOnWheel) animator.Play("Wheelchair");
                            else animator.Play("Walk");
                        }
                    }
                    else
                    {
                        _currentVehicle.PassangerExitCanceled();
                    }
                }
            }
            else
            {
                // An outside passenger whose door opens before it started boarding reruns the door
                // choice, which now sees the door open.
                if(!isEntering && _door == door) GameEvents_OnPassengersExitEnd();
                // A passenger that was boarding when the door closed resumes; the walk animation
                // restarts only if the door was ready.
                if(isEntering && _door == door)
                { 
                    _isActive = true;

                    if (readyToEnter)
                    {
                        if (isOnWheel) animator.Play("Wheelchair");
                        else animator.Play("Walk");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passengers still outside on their way to this door freeze in place until it opens again.
    /// isEntering stays set so GameEvents_OnVehicleDoorOpen can resume them. Others that are not
    /// seated switch to the idle pose.
    /// </summary>
    void GameEvents_OnVehicleDoorClose(BusDoorPoint door)
    {
        if (door == _door)
        {
            if (!isInBus && isEntering)
            {
                _isActive = false;

                if (isOnWheel) animator.Play("SittingIdle");
                else animator.Play("Idle");
            }
            else if (!isSitting)
            {
                if (isOnWheel) animator.Play("SittingIdle");
                else animator.Play("Idle");
            }
        }
    }

    /// <summary>
    /// Passengers inside the bus with a seat at the end of a stop, seated or still walking to it,
    /// are counted and marked ready to leave, so nobody gets off at the stop where they boarded.
    /// </summary>
    void GameEvents_OnBusStopDone(float time, int coins)
    {
        if (isInUse)
        {
            if (isInBus && _seat != null)
            {
                if (_currentVehicle != null)
                {
                    _currentVehicle.AddPassanger();

                    isReadyToExit = true;
                }
            }
        }
    }

    /// <summary>
    /// Every passenger records the arriving vehicle. Waiting passengers outside that the vehicle
    /// can carry are counted into passangersReadyToEnter and announced with PassangerEnterStart:
    /// wheelchair users need a platform, elderly passengers need a vehicle that can be lowered, and
    /// others always qualify.
    /// </summary>
    void HandleOnVehicleEnterBusStop (Vehicle vehicle)
    {
        _currentVehicle = vehicle;

        if (isInUse && !isInBus)
        {
            if (isOnWheel)
            {
                if (_currentVehicle.platform != null)
                {
                    vehicle.passangersReadyToEnter++;
                    _currentVehicle.PassangerEnterStart();
                }
            }
            else if (isOld)
            {
                if (_currentVehicle.canBeLowered)
                {
                    vehicle.passangersReadyToEnter++;
                    _currentVehicle.PassangerEnterStart();
                }
            }
            else
            {
                vehicle.passangersReadyToEnter++;
                _currentVehicle.PassangerEnterStart();
            }
        }
    }

    public bool isActive
    {
        get { return _isActive; }
        set 
        {
            _isActive = value;
            if (_isActive && _currentVehicle != null && isInBus && _door != null)
            {
            }
        }
    }

	/// <summary>
	/// Idle waiting passengers that leave every camera's view are recycled through Clear.
	/// </summary>
	void OnBecameInvisible() {
        if (!isInBus && isInUse && !isEntering && !isActive)
        {
            Clear();
        }
	}

    /// <summary>
    /// Only active passengers with a target move. Each frame checks the way ahead and decides
    /// whether the door lets this passenger through. It then steps along the current segment and,
    /// at the segment's end, chooses the next target by phase: boarding at the door, walking to the
    /// seat, or leaving.
    /// </summary>
    void Update()
    {
        if (isActive)
        {
            if (_target != Vector3.zero)
            {
                RaycastHit hit;
                
                // Casts one unit straight ahead. If the ray hits a passenger in the same phase
                // that is not seated, this one skips movement for the frame, and CheckFaces turns
                // casting off a second later so it then carries on.
                if (isCasting && Physics.Raycast(transform.position, transform.forward, out hit, 1, layerMask))
                {
                    BusNPC npc = hit.collider.gameObject.GetComponent<BusNPC>();       

                    if (npc != null)
                    {
                        if(npc.isInBus == isInBus && npc._isActive == _isActive && npc.isEntering == isEntering && npc.isInUse == isInUse && !npc.isSitting)
                        {
                            StartCoroutine( "CheckFaces");
                            return;
                        }
                    }
                }

                // Outside, an open door is required, and elderly or wheelchair passengers also
                // need it lowered or its platform open; inside the vehicle movement is always
                // allowed.
                bool allowed = false;                              

                if(_door.isOpen)
                {
                    if(isOld)
                    {
                        if(_door.isLowered)
                        {
                            allowed = true;
                        }
                    }
                    else if(isOnWheel)
                    {
                        if(_door.isPlatformOpen)
                        {
                            allowed = true;
                        }
                    }
                    else
                    {
                        allowed = true;
                    }
                }

                if (isInBus) allowed = true;

                if (allowed)
                {
                    // Speed 0 means the walk has not started, as for a passenger that waited for a
                    // lowered door or an open platform.
                    if (speed == 0)
                    {

                        if (isOnWheel) animator.Play("Wheelchair");
                        else animator.Play("Walk");

                        speed = 1;
                    }

                    if (_isRotating)
                    {
                        // Local targets are converted through the engine transform every frame, so
                        // the point moves with the vehicle.
                        if (_isTargetLocal) transform.LookAt(GameController.GetInstance().currentVehicle.engine.transform.TransformPoint(_target));
                        else transform.LookAt(_target);
                    }

                    // Only the yaw is kept, so looking at a higher or lower point does not tilt
                    // the body.
                    transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));

                    if (_fromPosition != Vector3.zero)
                    {
                        float distance;
                        if (_isTargetLocal) distance = Vector3.Distance(_fromPosition, GameController.GetInstance().currentVehicle.engine.transform.TransformPoint(_target));
                        else distance = Vector3.Distance(_fromPosition, _target);

                        // Example: a 4-unit segment at 60 frames per second gains 1/240 per frame
                        // and reaches 1 after about 4 seconds.
                        _animationTimer += Time.deltaTime / distance;

                        if (_isTargetLocal) transform.position = Vector3.Lerp(_fromPosition, GameController.GetInstance().currentVehicle.engine.transform.TransformPoint(_target), _animationTimer * speed);
                        else transform.position = Vector3.Lerp(_fromPosition, _target, _animationTimer * speed);
                    }
                    // The segment is finished; the next branch depends on whether the passenger is
                    // outside boarding, inside walking to its seat, or leaving.
                    if (_animationTimer * speed >= 1)
                    {

                        // Reaching the door from outside: claims a seat, parents the passenger to
                        // the vehicle body and switches to local-space targets along the seat
                        // path. With no free seat of its kind it stays at the stop instead.
                        if (!isInBus && isEntering)
                        {
                            _seat = _door.GetSeat(isOnWheel);
                            if (_seat == null)
                            {
                                _door = null;
                                _target = Vector3.zero;
                                _isActive = false;
                                isEntering = false;

                                if (isOnWheel) animator.Play("SittingIdle");
                                else animator.Play("Idle");

                                _currentVehicle.PassangerEnterEnd();
                                return;
                            }
                            _seat.isAvailable = false;
                            pathCounter = 0;

                            BusPathPoints doorPath = _door.GetPath(_seat);
                            path = _seat.GetPath(_door, isOnWheel);

                            transform.parent = _seat.GetVehicleParent(_seat.gameObject.transform.parent);
                            _isTargetLocal = true;
                            _target = path[pathCounter];
                            _fromPosition = transform.position;
                            _animationTimer = 0;

                            _isRotating = false;
                            speed = 1;
                            pathCounter++;

                            if (!isOnWheel) animator.Play("Stairs");

                            isInBus = true;

                            _currentVehicle.PassangerEnterEnd();

                        }
                        else if (isEntering)
                        {
                            // While walking inside toward the seat, each arrival takes the next
                            // path point.
                            _isRotating = true;
                            speed = 1;
                            _animationTimer = 0;
                            _fromPosition = transform.position;

                            if (pathCounter < path.Count)
                            {
                                _target = path[pathCounter];
                                pathCounter++;
                            }
                            else
                            {
                                // When the path is exhausted, the passenger takes the seat's
                                // rotation and sits; with _target at zero, Update stops moving it.
                                _target = Vector3.zero;
                                _animationTimer = 0;

                                transform.rotation = _seat.transform.rotation;
                              
                                isEntering = false;
                                isSitting = true;

                                if (!isOnWheel) animator.Play("StandToSit");
                                else animator.Play("SittingIdle");
                            }
                        }
                        else
                        {
                            // Leaving walks the reversed path back toward the door's first path
                            // point.
                            _isTargetLocal = true;
                            _animationTimer = 0;
                            _isRotating = true;
                            _fromPosition = transform.position;
                            if (pathCounter < path.Count)
                            {
                                _target = path[pathCounter];
                                pathCounter++;
                            }
                            else if (_seat != null)
                            {
                                // At the end of the seat path the passenger steps to the door in
                                // world space and frees the seat, so the next arrival takes the
                                // final branch.
                                _isTargetLocal = false;
                                _target = _door.transform.position;
                                _fromPosition = transform.position;
                                speed = 1;
                                _isRotating = false;
                                _animationTimer = 0;

                                if (!isOnWheel) animator.Play("Stairs");

                                _seat.isAvailable = true;
                                _seat = null;
                            }
                            else
                            {
                                // Once outside again, the passenger is released from the vehicle,
                                // walks off through MoveAway, and PassangerExitEnd is reported.
                                speed = 1;

                                _isActive = false;
                                isInBus = false;
                                isEntering = false;
                                _door = null;

                                StartCoroutine("MoveAway");

                                _target = Vector3.zero;
                                _currentVehicle.PassangerExitEnd();
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Stops further raycasts one second after a blocked step, so a passenger held up by another
    /// one resumes moving.
    /// </summary>
    private IEnumerator CheckFaces()
    {
        yield return new WaitForSeconds(1);
        isCasting = false;
        yield break;
    }

    /// <summary>
    /// Walks to a random leave point of the current stop at one unit per second, then recycles
    /// through Clear. Example: a leave point 5 units away takes about 5 seconds.
    /// </summary>
    private IEnumerator MoveAway()
    {
        BusStop busStop = GameController.GetInstance().currentBusStop;
        int rand = UnityEngine.Random.Range(0, busStop.leavePoints.Length);
        Vector3 target = busStop.leavePoints[rand].position;
        Vector3 position = transform.position;
        float moveTimer = 0;
        float distance = Vector3.Distance(target, position);
        while (moveTimer <= 1)
        {
            moveTimer += Time.deltaTime / distance;
            transform.position = Vector3.Lerp(position, target, moveTimer);
            transform.LookAt(target);
            yield return new WaitForEndOfFrame();
        }

        Clear();

        yield return null;
        yield break;
    }

    /// <summary>
    /// Resets the per-trip state and deactivates the object, which also unsubscribes it through
    /// OnDisable. isOld and isOnWheel are kept; GetNPCs sets them right after calling this.
    /// </summary>
    public void Clear()
    {
        transform.localPosition = Vector3.zero;


        _seat = null;
        _door = null;
        _currentVehicle = null;

        _target = Vector3.zero;

        _animationTimer = 0;

        isReadyToExit = false;
        isInUse = false;
        isInBus = false;
        isEntering = false;
        _isRotating = true;
        _isTargetLocal = false;
        pathCounter = 0;

        speed = 0;


        gameObject.SetActive(false);
    }
}
