/*
 * Controls the camera with touch. One moving finger pans it at a fixed height, and two fingers
 * pinch to change the field of view within a band around the starting value. Panning is kept
 * inside a box around the starting position. The box scales with the screen size and the current
 * zoom. With no input for idleTime seconds, it cancels mutation and closes the action panel,
 * unless the build shop is open.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private MutateManager mutateManager;
    private ActionManager actionManager;

    private SoundManager soundManager;
    private AudioSource audioSource;

    public float moveSpeed = 70;

    public float maxMoveXDistance = 10;
    public float maxMoveZDistance = 10;

    private Vector3 defaultPosition;

    private float maxMoveX;
    private float maxMoveZ;

    private float timer;
    /// <summary>
    /// Static, so other code can read it without a reference. It becomes true when the idle timeout
    /// closes the UI and false on any input. Start clears it for each new scene.
    /// </summary>
    public static bool screenIdle = false;
    public float idleTime = 5;

    private Vector3 prevPosition;

    public float scaleSpeed = 0.1f;

    public float maxScaleDistance = 20f;

    private float defaultFOV;

    // Start is called before the first frame update
    void Start()
    {
        screenIdle = false;

        mutateManager = MutateManager.instance;
        actionManager = ActionManager.instance;

        soundManager = SoundManager.instance;
        audioSource = GetComponent<AudioSource>();

        defaultPosition = transform.position;
        defaultFOV = GetComponent<Camera>().fieldOfView;

        // Sets the pan bounds for the default zoom.
        CameraMoveDistance(1);
    }

    // Update is called once per frame
    void Update()
    {
        // A mouse click resets the idle timer too, even though only touches move the camera.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {

            if (!PlayerStatue.isPausing) {
                // Move a touch on the screen
                if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Moved)
                {
                    // Negated so the view moves opposite to the finger, which keeps the content
                    // under it.
                    Vector3 direction = -Input.touches[0].deltaPosition.normalized;

                    // Pixels per second divided by moveSpeed. A 20-pixel drag in 0.02 s is 1000
                    // px/s, which gives about 14.3 when moveSpeed is 70.
                    float speed = Input.touches[0].deltaPosition.magnitude / Input.touches[0].deltaTime / moveSpeed;

                    transform.Translate(direction * speed * Time.deltaTime);

                    transform.position = new Vector3(transform.position.x, defaultPosition.y, transform.position.z);
                }

                // Zooming by using the whole screen area
                if (Input.touchCount == 2)
                {
                    // Store both touches.
                    Touch touchZero = Input.GetTouch(0);
                    Touch touchOne = Input.GetTouch(1);

                    // Find the position in the previous frame of each touch.
                    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    // Find the magnitude of the vector (the distance) between the touches in each frame.
                    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                    // Find the difference in the distances between each frame.
                    float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                    
                    // Fingers moving apart give a negative difference, which narrows the field of
                    // view and zooms in. If the new value leaves defaultFOV ± maxScaleDistance (40
                    // to 80 for 60 and 20), this frame's change is undone.
                    GetComponent<Camera>().fieldOfView += deltaMagnitudeDiff * scaleSpeed;
                    if (GetComponent<Camera>().fieldOfView > defaultFOV + maxScaleDistance || GetComponent<Camera>().fieldOfView < defaultFOV - maxScaleDistance)
                    {
                        GetComponent<Camera>().fieldOfView -= deltaMagnitudeDiff * scaleSpeed;
                    }

                    GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 0.1f, 179.9f);

                    // The pan bounds follow the zoom.
                    DetermineCameraScale();
                }

                timer = 0;
                screenIdle = false;
            }
        }
        else
        {
            if (!PlayerStatue.isPausing) {
                timer += Time.deltaTime;
                if (timer > idleTime)
                {
                    // While the build shop is open the idle close is skipped. The timer is not
                    // reset, so this check repeats every frame.
                    if (actionManager.GetTowerBuildStatue())
                    {
                        return;
                    }
                    mutateManager.MutateCancel();
                    actionManager.PromptOutUI(false);

                    timer = 0;
                    screenIdle = true;
                }
            }
        }

        // Each axis that leaves the bounds is put back to its value from the last frame, so the
        // camera can still slide along the other axis.
        if (transform.position.x < defaultPosition.x - maxMoveX || transform.position.x > defaultPosition.x + maxMoveX)
        {
            transform.position = new Vector3(prevPosition.x, transform.position.y, transform.position.z);
        }

        if (transform.position.z < defaultPosition.z - maxMoveZ || transform.position.z > defaultPosition.z + maxMoveZ)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, prevPosition.z);
        }

        prevPosition = transform.position;

        audioSource.volume = soundManager.GetMusicVolume();
    }

    void CameraMoveDistance(float scale)
    {
        // Bounds are tied to reference sizes of 1600 × 1000. A maxMoveXDistance of 10 gives 10 on
        // a 1600-pixel-wide screen and 20 on a 3200-pixel one, before the zoom scale is applied.
        maxMoveX = maxMoveXDistance / 1600 * Screen.width * scale;
        maxMoveZ = maxMoveZDistance / 1000 * Screen.height * scale;
    }

    void DetermineCameraScale()
    {
        float currentFOV = GetComponent<Camera>().fieldOfView;
        // A field of view of 80 against a default of 60 gives 1.33, so a wider view allows more
        // panning.
        float scale = currentFOV / defaultFOV;

        CameraMoveDistance(scale);
    }
}
