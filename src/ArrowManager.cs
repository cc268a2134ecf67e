/*
 * Flies the arrow after a shot. OnArrowFired starts two coroutines: Move, which advances the arrow
 * each frame from a forward speed and an upward speed that gravity drains, and Rotate, which
 * pitches the arrow down late in a flight time computed from projectile formulas. The camera
 * follows at the offset captured in Start. OnArrowHit stores the hit bonus and clears isMoving,
 * which ends both coroutines, and Move then raises SessionFinishEvent with the scaled distance
 * times that bonus. OnRestartGame puts the arrow and camera back at their start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowManager : MonoBehaviour
{
    private int hitBonus;
    public static System.Action<int, int> SessionFinishEvent;
    public static System.Action<int> MoveDistanceChangedEvent;
    /// <summary>
    /// Shares the "Force" PlayerPrefs key that UpgradeManager writes on each force upgrade, so a
    /// purchase changes the upward launch speed.
    /// </summary>
    float ySpeed
    {
        get
        {
            return PlayerPrefs.GetFloat("Force");
        }
        set
        {
            PlayerPrefs.SetFloat("Force", value);
        }
    }

    private float xSpeed = 175;
    private float maxXAngle = 4;
    private float g = 4;
    private bool isMoving = false;

    public GameObject currentArrow;
    Vector3 arrowStartPosition;
    Vector3 cameraOffset;
    Vector3 cameraStartPos;

    // Use this for initialization
    void Start()
    {
        arrowStartPosition = currentArrow.transform.position;

        cameraStartPos = Camera.main.transform.position;

        cameraOffset = Camera.main.transform.position - currentArrow.transform.position;

        ArrowCollision.ArrowHitEvent += OnArrowHit;
        ArrowController.ArrowFiredEvent += OnArrowFired;
        UIManager.RestartGameEvent += OnRestartGame;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(Move(1));
        }
    }

    IEnumerator Move(float hitPower)
    {
        float moveDistance = 0;

        Vector3 upVector = currentArrow.transform.up;
        Vector3 yVector = ySpeed * upVector;

        float moveSpeed;
        // Above force level 22, each extra level adds 7 to the forward speed: level 25 with
        // hitPower 1 gives 175 + 3 * 7 = 196.
        if (UpgradeManager.instance.CurrentForceLevel > 22)
            moveSpeed = hitPower * (xSpeed + (UpgradeManager.instance.CurrentForceLevel - 22) * 7);
        else
            moveSpeed = xSpeed * hitPower;

        Vector3 forward = currentArrow.transform.forward;
        while (isMoving)
        {
            Vector3 xDirection = Vector3.Normalize(Quaternion.Euler(0, currentArrow.transform.eulerAngles.y, 0) * forward) * moveSpeed;

            // Gravity drains the upward component each frame until it turns negative and the arrow
            // descends.
            yVector -= upVector * g * Time.deltaTime;

            Vector3 moveDirection = xDirection + yVector;
            currentArrow.transform.position += moveDirection * Time.deltaTime;
            currentArrow.transform.eulerAngles += new Vector3(0, 0, 250) * Time.deltaTime;

            Camera.main.transform.position = currentArrow.transform.position + cameraOffset;

            // Only the world z component of the motion counts as distance, and it is reported
            // divided by ten and truncated.
            moveDistance += xDirection.z * Time.deltaTime;

            MoveDistanceChangedEvent((int)(moveDistance * 0.1f));

            yield return new WaitForEndOfFrame();
        }

        // OnArrowHit sets hitBonus before it clears isMoving, so this final score includes the
        // bonus of that hit.
        SessionFinishEvent((int)(moveDistance * 0.1f) * hitBonus, hitBonus);
    }

    IEnumerator Rotate()
    {
        // The time to rise and come back to launch height is 2 * ySpeed / g, and GetDownTime adds
        // the fall below that height.
        float moveTime = (ySpeed / g) * 2 + GetDownTime();

        currentArrow.transform.eulerAngles = new Vector3(maxXAngle, currentArrow.transform.eulerAngles.y, currentArrow.transform.eulerAngles.z);

        // The arrow holds maxXAngle pitch for 53% of the flight, then tips over the next 40%.
        // Because of the 0.5 factor, the added pitch totals maxXAngle / 2; with moveTime 1 this is
        // 0.4 s at 5 degrees per second, or 2 degrees.
        yield return new WaitForSeconds(moveTime * 0.53f);

        float downTime = moveTime * 0.4f;
        float downAngle = (1 / downTime) * maxXAngle;

        while (isMoving && downTime > 0)
        {
            float angle = downAngle * Time.deltaTime * 0.5f;
            currentArrow.transform.eulerAngles += new Vector3(angle, 0, 0);
            downTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    private float GetDownTime()
    {
        // Gives the time to fall from the current height when starting downward at ySpeed: with
        // ySpeed 0.5, g 4 and y 1.5, sqrt(0.25 + 12) = 3.5, and (3.5 - 0.5) / 4 = 0.75 s.
        float discriminant = ySpeed * ySpeed + 2 * g * currentArrow.transform.position.y;
        float root = (float)Math.Sqrt(discriminant);
        return (root - ySpeed) / g;
    }

    void OnArrowFired(float hitPower)
    {
        isMoving = true;
        StartCoroutine(Move(hitPower));
        StartCoroutine(Rotate());
    }

    void OnArrowHit(int hitBonus)
    {
        this.hitBonus = hitBonus;
        isMoving = false;
        // Zeroes the spin and snaps the camera once more, because Move no longer runs its
        // per-frame follow after isMoving is cleared.
        currentArrow.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        Camera.main.transform.position = currentArrow.transform.position + cameraOffset;
    }

    void OnRestartGame()
    {
        currentArrow.transform.position = arrowStartPosition;
        currentArrow.transform.eulerAngles = Vector3.zero;
        Camera.main.transform.position = currentArrow.transform.position + cameraOffset;
    }
}
