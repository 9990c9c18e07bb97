/*
 * Drifts the object along local x at speed units per second and wraps it to the opposite edge once
 * it passes plus or minus endDistance, keeping its starting y.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
	public float speed = 10f;
    public float endDistance = 10f;
    public float extraSpeed = 0f;

    Vector3 originalLocalPos;

    void Start()
    {
        originalLocalPos = transform.localPosition;
    }

    public void SetToOriginalPosition()
    {
        transform.localPosition = originalLocalPos;
    }

	void Update()
    {
        transform.localPosition += new Vector3(speed * Time.deltaTime, 0);
        if (transform.localPosition.x > endDistance)
        {
            // For example, with endDistance 10, passing x 10.1 jumps to -10; a negative speed
            // wraps the other way. The two-value Vector3 also resets local z to 0.
            transform.localPosition = new Vector3(-endDistance, originalLocalPos.y);
        } 
        else if (transform.localPosition.x < -endDistance)
        {
            transform.localPosition = new Vector3(endDistance, originalLocalPos.y);
        }
	}
}
