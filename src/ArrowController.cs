/*
 * Drives a pull-back-and-release arrow shot from mouse or touch input, moving through three
 * states: idle, aiming and flying. While the static isGamePlaying flag is set, Update polls input
 * each frame. A press in the upper 70% of the screen starts aiming, and dragging down pulls the
 * arrow back, turns it and fills the power slider. Release raises ArrowFiredEvent with a 0 to 1
 * power, and while flying, horizontal drags steer the arrow's yaw. The UIManager restart event
 * returns the controller to idle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ArrowController : MonoBehaviour
{
    [SerializeField] private LineRenderer ropeLine;
    [SerializeField] private GameObject arrowLinePosition;

    [SerializeField] private Slider powerSlider;
    public Animation fxImage;

    /// <summary>
    /// Pixels of downward drag that count as full power; longer drags are clamped to this.
    /// </summary>
    private float touchDistanceLimit = 200;
    /// <summary>
    /// Distance the arrow slides back along z at full draw.
    /// </summary>
    private float arrowBackLimit = 0.75f;
    private float rotationSensitivity = 30;
    private float rotationLimit = 6;
    private float flyRotateSensitivity = 100;

    public ControlEnum controlType;
    private Vector3 touchStartPosition;
    public GameObject currentArrow;
    private Vector3 arrowStartPosition;
    private Vector3 flyRotatePosition;
    public static bool isGamePlaying;

    public enum ControlEnum
    {
        none,
        aiming,
        flying
    }

    public static Action<float> ArrowFiredEvent;



    private void Start()
    {
        controlType = ControlEnum.none;

        arrowStartPosition = currentArrow.transform.position;
        UIManager.RestartGameEvent += OnRestartGame;

        fxImage.Play();
    }

    private void Update()
    {
        if(!isGamePlaying) return;

        if (Input.GetMouseButtonDown(0)) OnClickDown();

        if (Input.GetMouseButtonUp(0)) OnClickUp();

        if (controlType == ControlEnum.aiming) Aim();

        if (controlType == ControlEnum.flying) Rotate();
    }

    private void OnClickDown()
    {
        if (controlType == ControlEnum.none)
        {
            if (Input.mousePosition.y > Screen.height * 0.3f)
            {
                controlType = ControlEnum.aiming;

                fxImage.gameObject.SetActive(false);

                touchStartPosition = Input.mousePosition;
                // Every shot starts from the same pose, with the arrow at its start position and
                // zero rotation.
                currentArrow.transform.position = arrowStartPosition;
                currentArrow.transform.eulerAngles = Vector3.zero;
            }
        }

        if (controlType == ControlEnum.flying)
        {
            // Rotate measures the steering drag from this press point.
            flyRotatePosition = Input.mousePosition;
        }
    }

    private void OnClickUp()
    {
        if (controlType != ControlEnum.aiming) return;

        Vector3 mouseCurrentPosition = Input.mousePosition - touchStartPosition; //find pull out distance

        // An upward or zero drag does not fire, so the state stays aiming and Aim keeps following
        // the pointer.
        if (mouseCurrentPosition.y >= 0) return; //stop no pull out

        float clampedDirectionY = Mathf.Clamp(mouseCurrentPosition.y, touchDistanceLimit * -1, 0); //clamp the pull out distance
        // A drag of -150 px gives -150/200 = -0.75, or 0.75 after Abs; a -300 px drag clamps to
        // -200 and gives 1.
        float distance = clampedDirectionY / touchDistanceLimit; //calculate range 0 to 1
        distance = Mathf.Abs(distance);

        ArrowFiredEvent(distance);

        controlType = ControlEnum.flying;
    }

    private void Aim()
    {
        Vector3 mouseCurrentPosition = Input.mousePosition - touchStartPosition; //find pull out distance

        if (mouseCurrentPosition.y >= 0) return; //stop no pull out

        float clampedDirectionY = Mathf.Clamp(mouseCurrentPosition.y, touchDistanceLimit * -1, 0); //clamp the pull out distance
        // A -100 px drag gives -100/200*0.75 = -0.375, so the arrow moves 0.375 units back along
        // z.
        float distance = clampedDirectionY / touchDistanceLimit * arrowBackLimit;

        currentArrow.transform.position = arrowStartPosition + new Vector3(0, 0, distance); //move back the arrow for pulling back feature

        // y is never zero here because of the check above. With x=50 and y=-100, atan(-0.5) is
        // about -0.46 rad, times 30 is about -13.9, which the next line clamps to -6.
        float rotationY = Mathf.Atan(mouseCurrentPosition.x / mouseCurrentPosition.y) * rotationSensitivity; //calculate rotation angle
        rotationY = Mathf.Clamp(rotationY, rotationLimit * -1, rotationLimit); //clamp angle for limit rotation
        currentArrow.transform.eulerAngles = new Vector3(0, rotationY, 0);

        float powerDistance = clampedDirectionY / touchDistanceLimit;
        powerDistance = Mathf.Abs(powerDistance);
        powerSlider.value = powerDistance; //set by draw back distance


        // Keeps the rope's end attached to the arrow's nock point as it moves.
        ropeLine.SetPosition(1, arrowLinePosition.transform.position);
    }

    private void Rotate()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 inputPosition = Input.mousePosition - flyRotatePosition;
            // The turn rate depends on how far the pointer sits from the press point, so holding
            // an offset keeps turning. A tenth of the screen width gives 0.1*100 = 10 degrees per
            // second.
            float rotationAmount = inputPosition.x / Screen.width * flyRotateSensitivity * Time.deltaTime;

            float finalAngle = currentArrow.transform.eulerAngles.y;
            finalAngle += rotationAmount;
            currentArrow.transform.eulerAngles = new Vector3(currentArrow.transform.eulerAngles.x, 
                ClampAngle(finalAngle, -10, 10), 
                currentArrow.transform.eulerAngles.z); //rotation
        }
    }

    /// <summary>
    /// eulerAngles come back in 0..360, so angles near zero are shifted to negative values before
    /// clamping and shifted back afterwards. 340 becomes -20, clamps to -10 and returns as 350,
    /// while 355 becomes -5 and stays 355. Angles from 90 to 270 are not shifted, so 200 clamps
    /// straight to 10.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < 90 || angle > 270)
        {     
            if (angle > 180) angle -= 360; 
            if (max > 180) max -= 360;  
            if (min > 180) min -= 360;  
        }
        angle = Mathf.Clamp(angle, min, max);
        if (angle < 0) angle += 360;
        return angle;
    }

    private void OnRestartGame()
    {
        fxImage.gameObject.SetActive(true);

        fxImage.Play();

        ropeLine.SetPosition(1, arrowLinePosition.transform.position);

        // Back at none, the next press in the upper screen area can start aiming again.
        controlType = ControlEnum.none;

        powerSlider.value = 0;
    }
}
