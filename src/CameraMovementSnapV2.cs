/*
 * Drives a camera that the mouse drags sideways across a row of slide positions and that eases
 * onto one slide after release. Update reads the mouse: while the button is held it moves the
 * camera through DragKamera, and on release it picks activeSlide from the camera position, the
 * fling speed and the swipe length. FixedUpdate then moves the transform and derives progress. It
 * also saves the slide to PlayerPrefs, runs the idle timeout and switches the nearby Slides on or
 * off. CheckDeviceInch reruns every second and publishes screenInch, screenAspect and a size
 * class, which ResponsiveUI and ResponsiveCameraScaleUI read.
 */
using UnityEngine; 
using System.Collections;
using UnityEngine.SceneManagement;

public class CameraMovementSnapV2 : MonoBehaviour
{
    // set sliding speed
    public float slidespeed = 1f;
    /// <summary>
    /// A release whose per-frame drag speed, in dragspeedX units, exceeds this moves one slide on
    /// when the closest-slide search keeps the same slide.
    /// </summary>
    public float autosnaptolerance = 10f;
    /// <summary>
    /// Distance moved in the last fixed step, rounded to hundredths and only updated while not
    /// dragging. Below 1 it makes the release search penalise the current slide.
    /// </summary>
    public float cameraspeed = 0f;
    /// <summary>
    /// True from mouse-down to mouse-up outside navigation. It selects drag versus decay in Update,
    /// and free movement versus snapping in FixedUpdate.
    /// </summary>
    public bool touchdown = false;
    public bool invertX = false;
    public bool invertY = false;
    public bool mouseControl = true;
    private Vector3 previousposition = Vector3.zero;
    public bool snap_slides = true;
    public float smoothrelease = 100;
    private Vector3 hit_position = Vector3.zero;
    /// <summary>
    /// Camera and mouse positions are captured at mouse-down. While dragging, the camera sits at
    /// camera_position plus direction, which is the scaled mouse travel since then.
    /// </summary>
    private Vector3 current_position = Vector3.zero;
    private Vector3 camera_position = Vector3.zero;
    private Vector3 direction = Vector3.zero;
    int invertXValue = 1;
    int invertYValue = 1;
    private int timer_count = 0;
    /// <summary>
    /// While true, mouse input is ignored and FixedUpdate works from progress back to a position
    /// instead of the reverse.
    /// </summary>
    public bool navigating = false;
    /// <summary>
    /// Camera x as a fraction from the first to the last entry of SlidexValues.
    /// </summary>
    public float progress = 0;
    private float oldprogress;
    /// <summary>
    /// CamDrag sets this so the next mouse-up goes to the chosen activeSlide instead of searching;
    /// that mouse-up clears it.
    /// </summary>
    public bool buttonorder = false;
    /// <summary>
    /// Enables saving activeSlide under the activeMainSlide key and restoring it in Start.
    /// </summary>
    public bool playerPrefs = false;
    /// <summary>
    /// Mouse x at press and at release, as fractions of screen width. A difference of at least 0.1
    /// counts as a swipe.
    /// </summary>
    private float down_position;
    private float up_position;
    private float z;

    /// <summary>
    /// Multiplies the time since release to give the SmoothStep factor. With 2, the snap reaches
    /// the slide 0.5 s after release.
    /// </summary>
    public float snapspeed = 2f;
    /// <summary>
    /// Mouse motion per frame, positive when moving left, measured as percent of screen width times
    /// screen inches. After release it decays toward zero.
    /// </summary>
    private float dragspeedX;
    private float find_closest_slide_pos = 0;
    public int activeSlide = 0;
    public Vector3 activeSlidePosition;
    private float startTime;
    public Vector3 position;
    /// <summary>
    /// Starts at -1 so the first FixedUpdate always sets the active state of Slides.
    /// </summary>
    private int oldslide = -1;

    private float lastclicktime;
    /// <summary>
    /// Seconds of real time without a mouse press before the idle actions run.
    /// </summary>
    private float screensaver_delay;

    public bool screensaver_back_to_slide = false;
    public bool gobacktoparentscene = false;
    public Canvas Helper;
    public GameObject MenuSlider;

    public GameObject[] Slides = new GameObject[0];

    GameObject sceneMana;

    /// <summary>
    /// Camera x for each slide, ascending and 1366 apart. The first and last entries bound the
    /// release search, progress and every clamp of activeSlide.
    /// </summary>
    public float[] SlidexValues = {0f, 1366f, 2732f, 4098f, 5464f, 6830f, 8196f, 9562f, 10928f, 12294f, 13660f, 15026f, 16392f, 17758f, 19124f, 20490f, 21856f}; 

    public float screenInch;
    public float screenDPI;
    public float screenAspect;

    /// <summary>
    /// One of "xl", "l", "m" or "s", written by CheckDeviceInch.
    /// </summary>
    public string responsiveBreakPoint;
    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Each pass recomputes the screen fields and then starts a new run of itself after one second,
    /// so the values stay current for the component's life.
    /// </summary>
    IEnumerator CheckDeviceInch()
    {
        if (Screen.dpi > 0)
        {
            // Example: 1920x1080 at 160 dpi gives a diagonal of about 2203 pixels, which is 13.8
            // inches and falls in "xl".
            float diagResX = Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height));
            screenInch = diagResX / Screen.dpi;
            screenDPI = Screen.dpi;

            // Each class has a threshold for dense screens (over 140 dpi) and for sparse ones
            // (under 140). A dpi of exactly 140 meets none of the comparisons and ends in "s".
            if (screenInch >= 11 && screenDPI > 140 || screenInch >= 12 && screenDPI < 140)
            {
                responsiveBreakPoint = "xl";
            }
            else if (screenInch >= 7 && screenDPI > 140 || screenInch >= 9 && screenDPI < 140)
            {
                responsiveBreakPoint = "l";
            }
            else if (screenInch >= 4 && screenInch < 7 && screenDPI > 140 || screenInch >= 7 && screenDPI < 140)
            {
                responsiveBreakPoint = "m";
            }
            else
            {
                responsiveBreakPoint = "s";
            }
         }
        else
        {
            // When the platform reports no dpi, size is unknown and the smallest class is used.
            // screenInch of 0 also makes dragspeedX zero while dragging.
            screenInch = 0f;
            screenDPI = 0f;
            responsiveBreakPoint = "s";
        }

        // For example, 1920/1080 gives about 1.778, the value the responsive scripts compare
        // against.
        screenAspect = Mathf.Round(Screen.width) / Mathf.Round(Screen.height);

        yield return new WaitForSeconds(1f);
        StartCoroutine(CheckDeviceInch());
    }

    void Start()
    {
        sceneMana = GameObject.Find("SceneManager");
        StartCoroutine(CheckDeviceInch());
        lastclicktime = Time.realtimeSinceStartup;
        if (PlayerPrefs.HasKey("screensaverdelay"))
        {
            // The delay is stored as whole seconds; 60 is used when no key exists.
            screensaver_delay = PlayerPrefs.GetInt("screensaverdelay");
        }
        else
        {
            screensaver_delay = 60;
        }

        camera_position = transform.position;


        if (invertX)
        {
            invertXValue = -1;
        }

        if (invertY)
        {
            invertYValue = -1;
        }

        // The saved slide is only restored when the inspector left activeSlide at 0 and the stored
        // value is positive. It is then clamped into the range of SlidexValues.
        if (activeSlide == 0 && PlayerPrefs.GetInt("activeMainSlide") > 0 && playerPrefs)
        {
            activeSlide = PlayerPrefs.GetInt("activeMainSlide");

            if (activeSlide < 0)
            {
                activeSlide = 0;
            }
            else if (activeSlide > SlidexValues.Length - 1)
            {
                activeSlide = SlidexValues.Length - 1;
            }

            activeSlidePosition = new Vector3(SlidexValues[activeSlide], transform.position.y, transform.position.z);
        }
        else
        {
            activeSlidePosition = new Vector3(SlidexValues[activeSlide], transform.position.y, transform.position.z);
        }

        // Make sure we are at the right start position.
        transform.position = activeSlidePosition;
        position = activeSlidePosition;

    }

    /// <summary>
    /// Only records the target. The next mouse-up outside navigation moves to it through the
    /// buttonorder branch instead of the closest-slide search.
    /// </summary>
    public void CamDrag(int slideNumber)
    {
        buttonorder = true;
        activeSlide = slideNumber;

    }

    void Update()
    {
        if (touchdown == false)
        {
            // After release the speed decays by a factor of 1.2 per frame, rounded to thousandths:
            // 10 becomes 8.333, then 6.944, and so on until it drops below 1 and is zeroed.
            if (Mathf.Abs(dragspeedX) >= 1)
            {
                dragspeedX = Mathf.Round((dragspeedX / 1.2f) * 1000f) / 1000f;
            }
            else
            {
                dragspeedX = 0;
            }
        }

        else
        {
            // current_position still holds last frame's mouse, so this is one frame of motion.
            // Example: 13.66 px left on a 1366-wide, 10-inch screen gives 0.01 × 100 × 10 = 10.
            dragspeedX = ((current_position.x - Input.mousePosition.x) / Screen.width) * 100 * screenInch;
        }

        if (mouseControl)
        {
            if (Input.GetMouseButtonDown(0))
            {
                down_position = (Input.mousePosition.x) / Screen.width;
                // Any press resets the idle timer, even during navigation.
                lastclicktime = Time.realtimeSinceStartup;

                if (!navigating)
                {
                    hit_position = Input.mousePosition;
                    camera_position = transform.position;
                    touchdown = true;
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (!navigating)
                {
                    current_position = Input.mousePosition;
                    DragKamera();
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (!navigating)
                {
                    up_position = (Input.mousePosition.x) / Screen.width;
                    touchdown = false;
                    startTime = Time.time;
                    if (!buttonorder)
                    {
                        // Start value larger than any slide distance, so the first slide inside
                        // the range always wins the first comparison.
                        find_closest_slide_pos = 1e10f;


                        int oldactiveslide = activeSlide;

                        for (int i = 0; i < SlidexValues.Length; i++)
                        {
                            float distanceToSlide = Mathf.Abs(transform.position.x - SlidexValues[i]);
                            if (oldactiveslide == i && Mathf.Abs(cameraspeed) < 1)
                            {
                                // When the camera was nearly still, the current slide's distance
                                // is inflated sevenfold. Example: with slides at 0 and 1366 and
                                // the camera at 400 from slide 0, the distances are 2800 and 966,
                                // so slide 1 is chosen.
                                distanceToSlide = distanceToSlide * 7;
                            }

                            if (find_closest_slide_pos >= distanceToSlide)
                            {
                                // The search only changes the slide while the camera lies strictly
                                // between the first and last positions. Outside that range
                                // activeSlide stays as it was.
                                if (transform.position.x > SlidexValues[0])
                                {

                                    if (transform.position.x < SlidexValues[SlidexValues.Length - 1])
                                    {
                                        find_closest_slide_pos = distanceToSlide;
                                        activeSlide = i;
                                        Debug.Log("SET CLOSEST SLIDE POSITION");
                                        activeSlidePosition = new Vector3(SlidexValues[activeSlide], transform.position.y, transform.position.z);
                                    }
                                }
                            }

                        }

                        if (oldactiveslide == activeSlide)
                        {
                            // Only when the search kept the same slide does the fling or swipe
                            // step one slide forward. It needs speed above the tolerance, or a
                            // leftward swipe of 10% of the screen width while still moving left.
                            if ((dragspeedX > autosnaptolerance && dragspeedX > 0 && activeSlide < SlidexValues.Length-1) || (((up_position - down_position) <= -0.1f) && dragspeedX > 0))
                            {
                                activeSlide++;
                                if (activeSlide > SlidexValues.Length - 1)
                                {
                                    activeSlide = SlidexValues.Length - 1;
                                }
                                activeSlidePosition = new Vector3(SlidexValues[activeSlide], transform.position.y, transform.position.z);
                                Debug.Log("SET NEXT SLIDE POSITION");
                            }
                            else if ((dragspeedX < -autosnaptolerance && dragspeedX < 0 && activeSlide > 0) || (((up_position - down_position) >= 0.1f) && dragspeedX < 0))
                            {
                                activeSlide--;
                                if (activeSlide < 0)
                                {
                                    activeSlide = 0;
                                }
                                activeSlidePosition = new Vector3(SlidexValues[activeSlide], transform.position.y, transform.position.z);
                                Debug.Log("SET PREV SLIDE POSITION");
                            }
                        }
                    }
                    else
                    {
                        // A slide chosen by CamDrag is applied directly, with no search.
                        activeSlidePosition = new Vector3(SlidexValues[activeSlide], transform.position.y, transform.position.z);
                        buttonorder = false;
                    }

                    // Cleared so the next frame's dragspeedX is not computed against a stale mouse
                    // position.
                    hit_position = Vector3.zero;
                    current_position = Vector3.zero;

                }
            }
        }
    }

    void FixedUpdate()
    {
        if (!navigating)
        {
            // dragspeedX has the opposite sign of the mouse motion, so it is turned like the drag.
            Vector3 speed = new Vector3(-dragspeedX * invertXValue, 0f, 0f);
            // released and not snapping
            if (!touchdown && !snap_slides)
            {
                // add acceleration to the deceleration, which creates camera deceleration after the mouse-up.
                direction += speed;

                // set the finishing position
                position = camera_position + direction;

            }
            // dragging, or moving freely without snapping
            if (!snap_slides || touchdown)
            {
                // current camera position plus drag direction
                position = camera_position + direction;

                // position the camera object
                transform.position = position;

            }
            // released and snapping: ease to the active slide, from startTime on, at snapspeed
            if (!touchdown && snap_slides)
            {
                // The SmoothStep factor grows with the time since release and is clamped to 1.
                // Once it reaches 1 the camera sits exactly on the active slide, and each step
                // re-eases from its current x.
                position = new Vector3(Mathf.SmoothStep(transform.position.x, activeSlidePosition.x, (Time.time - startTime) * snapspeed), transform.position.y, transform.position.z);
                transform.position = position;
            }

            // Example with the default positions: x = 2732 gives 2732 / 21856 = 0.125.
            progress = (transform.position.x - SlidexValues[0]) / (SlidexValues[SlidexValues.Length - 1] - SlidexValues[0]);
        }
        else
        {
            position = new Vector3(SlidexValues[0] + ((SlidexValues[SlidexValues.Length - 1] - SlidexValues[0]) * progress), transform.position.y, transform.position.z);


            // Keeps the drag anchors on the camera, so a drag started after navigation begins from
            // where the camera is.
            hit_position = transform.position;
            camera_position = transform.position;

        }

        // The slide is only written when it differs from the stored one, so PlayerPrefs is not
        // rewritten on every step.
        if (playerPrefs && PlayerPrefs.GetInt("activeMainSlide") != activeSlide)
        {
            PlayerPrefs.SetInt("activeMainSlide", activeSlide);
        }

        // After screensaver_delay real seconds without a press, it either snaps to the stored
        // screensaver slide or, if that is off, loads the stored main scene. The timer is reset
        // each time, so the action repeats once per delay period.
        if (Time.realtimeSinceStartup - lastclicktime > screensaver_delay && screensaver_back_to_slide)
        {
            Debug.Log("SCREENSAVER");
            // Clamped as in Start, because the stored value may exceed the current array length.
            activeSlide = Mathf.Clamp(PlayerPrefs.GetInt("screenSaverSlide"), 0, SlidexValues.Length - 1);
            activeSlidePosition = new Vector3(SlidexValues[activeSlide], transform.position.y, transform.position.z);
            lastclicktime = Time.realtimeSinceStartup;

        }
        else if(Time.realtimeSinceStartup - lastclicktime > screensaver_delay && gobacktoparentscene)
        {
            if(PlayerPrefs.HasKey("MainScene"))
            {
                // A missing MainScene key only resets the timer.
                SceneManager.LoadScene(PlayerPrefs.GetString("MainScene"));
            }
            lastclicktime = Time.realtimeSinceStartup;
        }
        if (!touchdown)
        {
            // Skipped while dragging, so at mouse-up this still holds the speed from before the
            // press.
            cameraspeed = Mathf.Round(Vector3.Distance(transform.position, previousposition) * 100) / 100;
            previousposition = transform.position;
        }

        // Runs only when activeSlide changes.
        if (activeSlide != oldslide)
        {
            int unpairedPositions = SlidexValues.Length - Slides.Length;
            for (int i = 0; i < Slides.Length; i++)
            {
                // unpairedPositions / 2 is integer division. For example, 17 positions and 15
                // slides give an offset of 1, so Slides[0] pairs with slide 1.
                if (Mathf.Abs(activeSlide - (i + Mathf.RoundToInt(unpairedPositions / 2))) < 2)
                {
                    // With offset 1 and activeSlide 5, Slides 3, 4 and 5 are on and all the others
                    // are off.
                    Slides[i].SetActive(true);
                }
                else
                {
                    Slides[i].SetActive(false);
                }
            }
            oldslide = activeSlide;
        }
    }

    void DragKamera()
    {
        // set direction as current position minus hit position, its the distance we travelled with the mouse.
        if (!navigating)
        {
            // Both y values are pinned to the camera's y, so direction only carries horizontal
            // mouse travel.
            current_position.y = hit_position.y = camera_position.y;
            direction = current_position - hit_position;
            // Mouse pixels are scaled by slidespeed and by the X inversion before FixedUpdate adds
            // them to camera_position.
            direction = direction * slidespeed * invertXValue;
        }
    }

}
