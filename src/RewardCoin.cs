/*
 * Flies a coin along a quadratic Bézier curve from a start point, bent by a control point, to an
 * end point in 0.4 seconds, turning the sprite each frame to face its direction of travel. Init
 * must be called before each flight; it places the coin and resets the timer. When the timer
 * reaches the full duration, the callback runs once and the object deactivates, so a pool handing
 * out inactive objects can reuse it.
 */
using UnityEngine;
using DG.Tweening;

public sealed class RewardCoin : MonoBehaviour {

    private Vector3 startPosition = new Vector3(0, 0, 0) ;
    private Vector3 controlPoint = new Vector3(0, 0, 0);
    private Vector3 endPosition = new Vector3(0, 0, 0);
    private Vector3 prevPosition = new Vector3(0, 0, 0);
    private float currentDuration;
    private TweenCallback onComplete;

    private static float DURATION = 0.4f;

    public void Init(Vector3 origin, Vector3 c, Vector3 endPosition, TweenCallback onComplete) {
        startPosition = transform.position = origin;
        controlPoint = c;
        this.endPosition = endPosition;
        this.onComplete = onComplete;
        currentDuration = 0;
    }

    /// <summary>
    /// Takes the angle of travel from last frame's position to this one in the x–z plane. The
    /// near-zero x test avoids dividing by zero and picks ±90. Atan only covers −90 to 90, so 180
    /// is added for leftward motion. For example, subX=−1 and subZ=0 gives 0+180=180, and the z
    /// rotation becomes 90−180=−90.
    /// </summary>
    void SetSpriteRotation() {
        //calculate Z angle 
        float f = 0;
        //avoid try to division bz 0
        float subX = transform.position.x - prevPosition.x;
        float subZ = transform.position.z - prevPosition.z;
        if (Mathf.Abs(subX) < 0.0001f) {
            //our angle is 90 degree
            if (subZ > 0f)
                f = 90f;
            else
                f = -90f;
        } else {
            f = Mathf.Rad2Deg * Mathf.Atan(subZ / subX);
            if (subX < 0f)
                f += 180f;
        }
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, (90 - f));
    }

    void Update() {
        currentDuration += Time.deltaTime;
        // Clamping makes the last frame land exactly on the end point (t=1) and keeps the equality
        // test below reliable.
        if (currentDuration > DURATION) {
            currentDuration = DURATION;
        }
        // The previous position must be saved before moving so SetSpriteRotation can compare the
        // two.
        prevPosition = transform.position;
        transform.position = Utils.CalculateQuadraticBezierPoint(startPosition, controlPoint, endPosition, currentDuration / DURATION);
        SetSpriteRotation();

        if (currentDuration == DURATION) {
            if (onComplete != null) {
                onComplete();
            }

            gameObject.SetActive(false);
        }
    }
}
