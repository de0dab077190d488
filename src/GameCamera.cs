/*
 * Turns touch input into camera panning, map taps and unit selection on a tk2d camera, and stops
 * handling input while the store or options screens are open. Awake publishes the component
 * through the static instance. Start subscribes to Messenger events whose handlers set the two
 * pause flags and switch the zoom. Each frame, Update branches on the number of touches: one
 * finger pans the camera or, if the camera barely moved, broadcasts a rounded map click; two
 * fingers drive SelectionArea and hand up to five units to World; three deselect. A short
 * coroutine blocks map clicks briefly after a two-finger selection ends.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;

    public GameObject go_3TouchesHint;

    public Transform tr_trans;
    public tk2dCamera cam_camera;
    public float scrollSpeed = 20.0f;


    /// <summary>
    /// Camera position recorded when a single touch begins; it is compared with the current
    /// position to tell a tap from a pan.
    /// </summary>
    private Vector3 prevCameraPos;
    /// <summary>
    /// Cleared by WaitTimeEn for 0.05 s after a two-finger selection; while false, single-touch
    /// releases broadcast no map click.
    /// </summary>
    private bool isTimeWaited = true;

    private Vector3 startMousePos;
    private Vector3 endMousePos;
    private Vector3 startTouchPos;
    private Vector3 endTouchPos;


    private IActionObject[] selectedUnits;

    private bool isMouseDrag;
    private bool isStoreOpened;
    private bool isOptionsOpened;
    private bool isHintRequested;

    /// <summary>
    /// Keeps the last selection so onDrawGizmos can draw it.
    /// </summary>
    private IActionObject[] dbgUnits;

    #region initialization...
    void Awake()
    {
        // Assigned here rather than in Start so other components can reach the camera through the
        // static field from their own Start.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Messenger.AddListener("On Store Opened Void", OnStoreOpened);
        Messenger.AddListener("On Store Closed Void", OnStoreClosed);
        Messenger.AddListener("On Options Opened Void", OnOptionsOpened);
        Messenger.AddListener("On Options Closed Void", OnOptionsClosed);

        prevCameraPos = tr_trans.position;

        if (!tr_trans || !cam_camera)
        {
            Debug.LogError("Some objects has null pointer!");
        }
    }

    public bool IsHintAvailable()
    {
        string currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // True only until the hint has been requested once on this component, and only in scenes
        // whose name contains "Level 1" or "Level 2".
        return !isHintRequested && (currentScene.Contains("Level 1") || currentScene.Contains("Level 2"));
    }

    public void ShowAndHideHint()
    {
        isHintRequested = true;
        // Spawns the hint two units above the camera at z -15 and parents it to the camera
        // transform so it follows later panning.
        GameObject tmp_hint = Instantiate(go_3TouchesHint, new Vector3(tr_trans.position.x, tr_trans.position.y + 2, -15), Quaternion.identity);
        tmp_hint.transform.parent = tr_trans;
        tmp_hint.GetComponent<ThreeTouchesHint>().ShowAndHide();
    }
    #endregion

    #region event listeners...
    private void OnStoreOpened()
    {
        isStoreOpened = true;
        // The store zooms the camera to factor 3, and closing it restores factor 2; Update ignores
        // input while either flag is set.
        cam_camera.ZoomFactor = 3;

        PauseOwner.instance.HideButton();
    }

    private void OnStoreClosed()
    {
        isStoreOpened = false;
        cam_camera.ZoomFactor = 2;

        PauseOwner.instance.ShowButton();
    }

    private void OnOptionsOpened()
    {
        isOptionsOpened = true;
    }

    private void OnOptionsClosed()
    {
        isOptionsOpened = false;
    }
    #endregion

    #region help funcitons...
    /// <summary>
    /// Runs for 0.05 s, so a touch that ends soon after a two-finger selection is not also reported
    /// as a map click.
    /// </summary>
    IEnumerator WaitTimeEn()
    {
        isTimeWaited = false;

        yield return new WaitForSeconds(0.05f);

        isTimeWaited = true;
    }

    /// <summary>
    /// Returns true for an empty array as well as for one whose slots are all null.
    /// </summary>
    private bool IsOnlyNulls(IActionObject[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i] != null)  //unit != null
                return false;
        }
        return true;
    }
    #endregion

    #region general functions...
    // Update is called once per frame
    void Update()
    {
        if (isStoreOpened || isOptionsOpened)
            return;

        if (Input.touchCount > 0)
        {
            #region 1 touch...
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    prevCameraPos = tr_trans.position;
                }

                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    // Pans against the finger's direction, scaled by frame time and a factor of 4,
                    // so the map appears to follow the finger.
                    Vector3 camPos = tr_trans.position + new Vector3(-Input.touches[0].deltaPosition.x, -Input.touches[0].deltaPosition.y, 0) * Time.deltaTime * 4;

                    camPos.x = Mathf.Clamp(camPos.x, 3, World.world.Width - 4);
                    // y is negated before and after clamping, which keeps it between -(Height - 2)
                    // and -1; for example, y = 0 gives -y = 0, which is clamped to 1, so y becomes
                    // -1.
                    camPos.y = -Mathf.Clamp(-camPos.y, 1, World.world.Height - 2);
                    tr_trans.position = camPos;
                }

                else if (Vector3.Distance(prevCameraPos, tr_trans.position) <= .5f)
                {
                    // A map click is sent only when the touch did not move in its final frame and
                    // the camera moved at most 0.5 units since the touch began.
                    if (	Input.touches[0].phase == TouchPhase.Ended ||
                        	Input.touches[0].phase == TouchPhase.Canceled)
                    {
                        if (isTimeWaited == true)
                        {
                            Vector3 worldPoint = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[0].position);
                            // World coordinates are rounded to whole cells, so a touch at (3.6,
                            // -2.4) broadcasts (4, -2).
                            Vector2 castedWorldPoint = new Vector2(Mathf.Round(worldPoint.x), Mathf.Round(worldPoint.y));
                            Messenger.Broadcast("On Map Click At Vector2", castedWorldPoint);
                        }
                    }
                }
            }
            #endregion

            #region 2 touches...
            else
            if (Input.touchCount == 2)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    // The two touch points are converted to world space; the first acts as the
                    // rectangle's min corner and the second as its max.
                    startTouchPos = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[0].position);
                    endTouchPos = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[1].position);
                }

                if (Input.touches[0].phase == TouchPhase.Moved ||
                    Input.touches[1].phase == TouchPhase.Moved)
                {
                    startTouchPos = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[0].position);
                    endTouchPos = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[1].position);

                    Rect rect = new Rect();
                    rect.min = startTouchPos;
                    rect.max = endTouchPos;

                    // While either finger moves, the selection area is shown, centred between the
                    // touches and scaled to span them.
                    SelectionArea.instance.Show();
                    SelectionArea.instance.MoveTo(rect.center);
                    SelectionArea.instance.UpdateScale(startTouchPos, endTouchPos);
                }

                // The selection is finished as soon as either finger ends or is cancelled.
                if (Input.touches[0].phase == TouchPhase.Ended ||
                    Input.touches[0].phase == TouchPhase.Canceled ||
                    Input.touches[1].phase == TouchPhase.Ended ||
                    Input.touches[1].phase == TouchPhase.Canceled)
                {
                    Vector3 worldPoint = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[0].position);
                    Vector2 castedWorldPoint = new Vector2(Mathf.Round(worldPoint.x), Mathf.Round(worldPoint.y));

                    startTouchPos = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[0].position);
                    endTouchPos = cam_camera.ScreenCamera.ScreenToWorldPoint(Input.touches[1].position);

                    Rect rect = new Rect();
                    rect.min = startMousePos;
                    rect.max = endMousePos;

                    // Units are gathered from the final world positions of the two touches.
                    selectedUnits = SelectionArea.instance.GetSelectedUnits(startTouchPos, endTouchPos);

                    //limit the number of units...
                    IActionObject[] limitedSelectedUnits = new IActionObject[5];
                    // Copies at most five units into a fixed array of five; extra units are
                    // dropped and unused slots stay null.
                    for (int i = 0; i < selectedUnits.Length; i++)
                    {
                        if (i >= limitedSelectedUnits.Length)
                            break;

                        limitedSelectedUnits[i] = selectedUnits[i];
                    }
                    selectedUnits = limitedSelectedUnits;


                    dbgUnits = selectedUnits;

                    if (selectedUnits != null && selectedUnits.Length != 0)
                    {
                        //rare possibility...
                        if (selectedUnits.Length == 1)
                        {
                            World.world.SelectActionObject(selectedUnits[0]);
                        }
                        else if (!IsOnlyNulls(selectedUnits))
                        {
                            World.world.SetSelectedUnits(selectedUnits);
                        }
                    }

                    // The area is hidden and the click-blocking timer is restarted after every
                    // release, whether or not any unit was selected.
                    SelectionArea.instance.Hide();

                    StopCoroutine("WaitTimeEn");
                    StartCoroutine("WaitTimeEn");
                }
            }
            #endregion

            #region 3 touches...
            else
            if (Input.touchCount == 3)
            {
                // Deselection repeats on every frame in which exactly three touches are down.
                World.world.DeselectMapItems();
            }
            #endregion
        }
    }

    void onDrawGizmos()
    {
        // Draws a cube of size 0.8 at each non-null unit from the last two-finger selection.
        if (dbgUnits != null)
        {
            foreach (var u in dbgUnits)
            {
                if (u != null)
                {
                    Gizmos.DrawCube(u.GetPositionVector2(), Vector3.one * 0.8f);
                }
            }
        }
    }

    void onGUI()
    {
    }
    #endregion
}
