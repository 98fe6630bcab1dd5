/*
 * Runs the bus-line selection screen: a horizontally paged strip of line cards and, for the
 * focused line, its stop rows, task markers, lock messages and start or end buttons. Selecting a
 * vehicle rebuilds the cards through Refresh, which after a short delay raises BusLineFocus for
 * the current line. Between drags, Update snaps the strip to whole pages, using
 * cachedContentPosition as the resting point and Move to animate toward the target, while
 * scrollPages tracks the page shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System;

public class LinesPanel : MonoBehaviour {

    /// <summary>
    /// The resting local position of levelsContent for the page shown. Drag distance is measured
    /// from it, and it is updated whenever a page change or a move completes.
    /// </summary>
    Vector3 cachedContentPosition;
    /// <summary>
    /// The width of one page in local units. Half of it, about 269, is the drag distance at which a
    /// release becomes a page change.
    /// </summary>
    float scrollPageOffset = 538.0457f;

    /// <summary>
    /// While this is true, Update calls Move each frame to step toward point.
    /// </summary>
    bool isScrollMoving = false;
    Vector3 point;

    /// <summary>
    /// Decides whether paging is possible: the strip moves a page only when hasNextPage or
    /// hasPrevPage allows it.
    /// </summary>
    ScrollPages<RectTransform> scrollPages;

    public RectTransform content;

    public RectTransform levelsContent;
    public RectTransform linePrefab;

    public RectTransform busStopcontent;
    public RectTransform busStopPrefab;

    public Text lineSalary;
    public Text lastStopName;
    public Text busName;

    public GameObject levelLocked;
    public GameObject busLocked;

    public Image vehicleImage;
    public Text vehicleName;
    public Text levelName;

    public GameObject buyButton;
    public GameObject changeVehicleButton;

    public Text buyVehicleName;
    public Text buyVehiclePrice;

    public BusLine currentBusLine;

    public GameObject startButtons;
    public GameObject endButtons;

    public UITask[] uiTasks;

    public RectTransform linePanel;

    /// <summary>
    /// lineUIList holds the line cards and busStopUIList the stop rows. Both are destroyed before
    /// they are rebuilt.
    /// </summary>
    private List<RectTransform> linePanelList = new List<RectTransform>();
    private List<RectTransform> lineUIList = new List<RectTransform>();
    private List<RectTransform> busStopUIList = new List<RectTransform>();

    /// <summary>
    /// Removes cards left from an earlier activation and starts a fresh page tracker, so paging
    /// begins at the first page. It then takes the strip's current position as its rest point.
    /// </summary>
    void OnEnable() {
        GameEvents.OnVehicleSelectStart += HandleOnVehicleSelectStart;
        GameEvents.OnVehicleSelected += HandleOnVehicleSelected;
        GameEvents.OnBusLineSelected += HandleOnBusLineSelected;
        GameEvents.OnBusLineFocus += HandleOnBusLineFocus;

        foreach (var item in lineUIList) {
            if (item != null) Destroy(item.gameObject);
        }
        lineUIList = new List<RectTransform>();
        scrollPages = new ScrollPages<RectTransform>();

        cachedContentPosition = levelsContent.localPosition;
    }

    void OnDisable() {
        GameEvents.OnVehicleSelectStart -= HandleOnVehicleSelectStart;
        GameEvents.OnVehicleSelected -= HandleOnVehicleSelected;
        GameEvents.OnBusLineSelected -= HandleOnBusLineSelected;
        GameEvents.OnBusLineFocus -= HandleOnBusLineFocus;
    }

    private void HandleOnBusLineFocus(BusLine busLine) {

        // A null line leaves the panel unchanged.
        if (busLine != null) {
            currentBusLine = busLine;

            // Destroyed rows stay in busStopUIList. Unity's null check skips them on later passes.
            foreach (var item in busStopUIList) {
                if (item != null) Destroy(item.gameObject);
            }

            // InitLine runs before the last stop name and the stops are read.
            busLine.InitLine();

            lastStopName.text = busLine.GetLastBusStopName();

            // The seat requirement is checked first, so a line that needs both a bigger bus and a
            // higher level shows only the bus lock.
            if (busLine.passengersReq > GameController.GetInstance().currentVehicle.truckObject.passengersNumber) {
                busLocked.SetActive(true);
                levelLocked.SetActive(false);

                // Finds the smallest bus with enough seats, starting from a bound of 10000.
                // Example: a requirement of 40 with buses of 30, 45 and 60 seats picks the 45-seat
                // bus.
                int count = 10000;
                SingleTruck bus = null;

                for (int i = 0; i < Garage.GetInstance().buses.Length; i++) {
                    if (Garage.GetInstance().buses[i].passengersNumber >= busLine.passengersReq) {
                        if (count > Garage.GetInstance().buses[i].passengersNumber) {
                            count = Garage.GetInstance().buses[i].passengersNumber;
                            bus = Garage.GetInstance().buses[i];
                        }
                    }
                }

                // When no bus qualifies, the vehicle name, image and buttons keep what they showed
                // before.
                if (bus != null) {
                    // Uses a Chinese text when the current language is Chinese; otherwise it uses
                    // the English text with the bus name in bold.
                    vehicleName.text = I2.Loc.LocalizationManager.CurrentLanguage == "Chinese" ? "你需要去解锁关卡 <b>" + I2.Loc.LocalizationManager.GetTermTranslation(bus.vehicletName) + "</b>" : "you need to own <b>" + bus.vehicletName + "</b>";
                    vehicleImage.sprite = SpritesAtlas.GetInstance().GetSprite(bus.imageAtlasName, bus.imageName);
                    // An owned bus, or all vehicles unlocked, offers a change of vehicle;
                    // otherwise the buy button shows the bus name and its coin price.
                    if (bus.IsUnlocked() || Garage.GetInstance().allVehicles.unlocked) {
                        buyButton.SetActive(false);
                        changeVehicleButton.SetActive(true);
                    }
                    else {
                        buyButton.SetActive(true);
                        changeVehicleButton.SetActive(false);
                        buyVehicleName.text = "Buy " + bus.vehicletName;
                        buyVehiclePrice.text = bus.inapp.coinPrice.ToString();
                    }
                }
            }
            else if (busLine.LevelReq > GameController.GetInstance().currentProfile.GetLevel()) {
                busLocked.SetActive(false);
                levelLocked.SetActive(true);

                levelName.text = (I2.Loc.LocalizationManager.CurrentLanguage == "Chinese" ? "你需要去解锁 " : "you need to be on level ") + busLine.LevelReq;
            }
            else {
                busLocked.SetActive(false);
                levelLocked.SetActive(false);
            }

            foreach (BusStop busStop in busLine.busStops) {
                // Terminal stops get no row.
                if (!busStop.isTerminal) {
                    RectTransform ui = Instantiate(busStopPrefab);
                    ui.SetParent(busStopcontent);
                    // SetParent keeps the world transform by default, so the scale is set back to
                    // one.
                    ui.GetComponent<RectTransform>().localScale = Vector3.one;
                    busStopUIList.Add(ui);

                    UIBusStop uiBusStop = ui.GetComponent<UIBusStop>();
                    uiBusStop.busStop = busStop;
                    uiBusStop.busLine = busLine;
                    uiBusStop.Refresh();
                }
            }

            // Each Task reads its saved done state when it is built, so the markers reflect the
            // latest saves. A UI task whose type matches no task is left as it was.
            LineTasks lineTasks = new LineTasks();
            var tasks = lineTasks.GetTasks(busLine);

            for (int i = 0; i < tasks.Length; i++) {
                for (int j = 0; j < uiTasks.Length; j++) {
                    if (tasks[i].taskType == uiTasks[j].taskType) {
                        if (tasks[i].isDone) uiTasks[j].SetDone();
                        else uiTasks[j].SetNotDone();
                    }
                }
            }

            // The end buttons show only when the player is returning to the terminal and the
            // focused line is the current line.
            if (GameController.GetInstance().isReturningToTerminal && currentBusLine == GameController.getInstance().currentLine) {
                startButtons.SetActive(false);
                endButtons.SetActive(true);
            }
            else {
                startButtons.SetActive(true);
                endButtons.SetActive(false);
            }

            // This runs last: a level lock hides the start buttons, and they show again only when
            // the end buttons are hidden.
            if (busLine.LevelReq > GameController.GetInstance().currentProfile.GetLevel()) {
                startButtons.SetActive(false);
            }
            else if (!endButtons.activeSelf) {
                startButtons.SetActive(true);
            }
        }
    }

    private void HandleOnVehicleSelectStart(Vehicle vehicle) {
        content.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the content, sets the start or end buttons by the same rule as on focus, and rebuilds
    /// the cards.
    /// </summary>
    private void HandleOnVehicleSelected(Vehicle vehicle) {
        content.gameObject.SetActive(true);
        busName.text = I2.Loc.LocalizationManager.GetTermTranslation(vehicle.truckObject.vehicletName);

        if (GameController.GetInstance().isReturningToTerminal && currentBusLine == GameController.getInstance().currentLine) {
            startButtons.SetActive(false);
            endButtons.SetActive(true);
        }
        else {
            startButtons.SetActive(true);
            endButtons.SetActive(false);
        }

        Refresh();
    }

    /// <summary>
    /// Hides the content when a line is chosen; the buttons follow the same terminal and level
    /// rules as on focus.
    /// </summary>
    private void HandleOnBusLineSelected(BusLine busLine) {
        content.gameObject.SetActive(false);

        print("HandleOnBusLineSelected");

        if (GameController.GetInstance().isReturningToTerminal && currentBusLine == GameController.getInstance().currentLine) {
            startButtons.SetActive(false);
            endButtons.SetActive(true);
        }
        else {
            startButtons.SetActive(true);
            endButtons.SetActive(false);
        }

        // As on focus, a level lock hides the start buttons, and the end buttons keep them hidden.
        if (busLine.LevelReq > GameController.GetInstance().currentProfile.GetLevel()) {
            startButtons.SetActive(false);
        }
        else if (!endButtons.activeSelf) {
            startButtons.SetActive(true);
        }
    }

    /// <summary>
    /// Sets showSelectMap before LoadScene, so the flag is already set when the NewMenu scene
    /// starts loading.
    /// </summary>
    public void SelectMap() {
        GameController.getInstance().showSelectMap = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("NewMenu");
    }

    /// <summary>
    /// Raises VehicleSelectStart, whose handler here hides the content.
    /// </summary>
    public void Back() {
        GameEvents.GetInstance().VehicleSelectStart(GameController.GetInstance().currentVehicle);
    }

    /// <summary>
    /// Raises VehicleSelected, whose handler here shows the content and calls Refresh.
    /// </summary>
    public void Show() {
        GameEvents.GetInstance().VehicleSelected(GameController.GetInstance().currentVehicle);
    }

    /// <summary>
    /// The line event is raised inside the overlay's callback, and only if a line has been focused.
    /// </summary>
    public void SelectLine() {
        LoadingForAd.instant.Show(true, () => {
            if (currentBusLine != null) {
                GameEvents.GetInstance().BusLineSelected(currentBusLine);
                CytarenSdk.Instance.ShowBannerTop();
            }
        });
    }

    /// <summary>
    /// Rebuilds one card per line, in LinesManager order. scrollPages receives the new list only
    /// when needUpdateData returns true for its count.
    /// </summary>
    public void Refresh() {
        foreach (var item in lineUIList) {
            if (item != null) Destroy(item.gameObject);
        }
        lineUIList.Clear();

        List<BusLine> lines = LinesManager.GetInstance().GetLines().ToList<BusLine>();

        foreach (BusLine line in lines) {
            RectTransform ui = Instantiate(linePrefab);
            ui.SetParent(levelsContent);
            ui.GetComponent<RectTransform>().localScale = Vector3.one;
            lineUIList.Add(ui);

            UILine uiLine = ui.GetComponent<UILine>();
            uiLine.busLine = line;
            uiLine.Refresh();
        }

        if (scrollPages.needUpdateData(lineUIList.Count)) scrollPages.Data = lineUIList;

        //SNAP TO CURRENT SELECTED LINE
        if (lines.Count > 0) StartCoroutine("SelectBusLine");
    }
    
    /// <summary>
    /// Waits 0.1 seconds before raising the focus event. The loop has no break, so the last line
    /// equal to currentLine wins; if none matches, the first line is focused.
    /// </summary>
    IEnumerator SelectBusLine() {
        yield return new WaitForSeconds(0.1f);

        List<BusLine> lines = LinesManager.GetInstance().GetLines().ToList<BusLine>();

        int line = 0;
        for (int i = 0; i < lines.Count; i++) {
            if (lines[i] == GameController.getInstance().currentLine) {
                line = i;
            }
        }

        GameEvents.GetInstance().BusLineFocus(lines[line]);
    }

    public void Update() {
        // Snapping runs only while mouse button 0 is up.
        if (!Input.GetMouseButton(0)) {
            
            // Example: with the rest at x 0 and a release at -300, 300 is at least 269.02, so if
            // there is a next page, the target and the rest point both become -538.0457. A release
            // at -200 returns the strip to 0.
            if (levelsContent.localPosition.x < cachedContentPosition.x) {
                //scroll to left
                if ((cachedContentPosition.x - levelsContent.localPosition.x) >= scrollPageOffset / 2f) {
                    if (scrollPages.hasNextPage) {
                        scrollPages.gotoNextPage();
                        Vector3 vector = cachedContentPosition - new Vector3(scrollPageOffset, 0, 0);
                        MoveToPoint(vector);
                        // The rest point moves at once. On the following frames the strip is right
                        // of it by less than half a page, so it keeps being sent to the same
                        // target.
                        cachedContentPosition = vector;
                    }
                    else {
                        //back to current position
                        MoveToPoint(cachedContentPosition);
                    }
                }
                else {
                    //back to current position
                    MoveToPoint(cachedContentPosition);
                }
            }
            else if (levelsContent.localPosition.x > cachedContentPosition.x) {
                //scroll to right
                if ((levelsContent.localPosition.x - cachedContentPosition.x) >= scrollPageOffset / 2f) {
                    // Mirrors the left case: a drag of half a page or more to the right goes back
                    // one page, if there is one.
                    if (scrollPages.hasPrevPage) {
                        scrollPages.gotoPrevPage();
                        Vector3 vector = cachedContentPosition + new Vector3(scrollPageOffset, 0, 0);
                        MoveToPoint(vector);
                        cachedContentPosition = vector;
                    }
                    else {
                        //back to current position
                        MoveToPoint(cachedContentPosition);
                    }
                }
                else {
                    //back to current position
                    MoveToPoint(cachedContentPosition);
                }
            }

            if (isScrollMoving) Move();
        }
        else {
            if (Math.Abs(cachedContentPosition.x - levelsContent.localPosition.x) >= scrollPageOffset * 0.8) {
            }
        }
    }

    public void MoveToPoint(Vector3 v) {
        isScrollMoving = true;
        point = v;
    }

    /// <summary>
    /// Steps 15 units per frame along x toward point. When the next step would pass the target, the
    /// strip lands on point, stops and makes it the rest point. Example: moving from -300 toward
    /// -538.0457, fifteen steps reach -525 and the next one lands on the target.
    /// </summary>
    public void Move() {
        float speedX = 15f;

        float distance = Math.Abs(levelsContent.localPosition.x - point.x);

        print("---------------- IS MOVING this.levelsContent.localPosition.x=" + levelsContent.localPosition.x);

        // An equal x takes the else branch and lands on point at once.
        if (levelsContent.localPosition.x - point.x > 0) {
            if (levelsContent.localPosition.x - speedX >= point.x) {
                this.levelsContent.localPosition = this.levelsContent.localPosition - new Vector3(speedX, 0, 0);
            }
            else {
                //返回
                this.levelsContent.localPosition = point;
                isScrollMoving = false;
                cachedContentPosition = this.levelsContent.localPosition;
            }
        }
        else {
            if (levelsContent.localPosition.x + speedX <= point.x) {
                this.levelsContent.localPosition = this.levelsContent.localPosition + new Vector3(speedX, 0, 0);
            }
            else {
                //返回
                this.levelsContent.localPosition = point;
                isScrollMoving = false;
                cachedContentPosition = this.levelsContent.localPosition;
            }
        }
    }

    /// <summary>
    /// Jumps a page without animation: the previous page lies a full page to the right, and the
    /// rest point follows the new position.
    /// </summary>
    public void OnClickedLeft() {
        if (scrollPages.hasPrevPage) {
            scrollPages.gotoPrevPage();

            print("!!!!!!!!!!!!!   " + (this.levelsContent.localPosition + new Vector3(scrollPageOffset, 0, 0)) + " -------- " + (this.levelsContent.localPosition.x + scrollPageOffset));

            this.levelsContent.localPosition = this.levelsContent.localPosition + new Vector3(scrollPageOffset, 0, 0);
            cachedContentPosition = this.levelsContent.localPosition;
        }
    }

    /// <summary>
    /// Mirrors OnClickedLeft: the next page lies a full page to the left.
    /// </summary>
    public void OnClickedRight() {
        if (scrollPages.hasNextPage) {
            scrollPages.gotoNextPage();

            print("!!!!!!!!!!!!!   " + (this.levelsContent.localPosition - new Vector3(scrollPageOffset, 0, 0)) + " -------- " + (this.levelsContent.localPosition.x - scrollPageOffset));

            this.levelsContent.localPosition = this.levelsContent.localPosition - new Vector3(scrollPageOffset, 0, 0);
            cachedContentPosition = this.levelsContent.transform.localPosition;
        }
    }
}
