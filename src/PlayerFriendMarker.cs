/*
 * Marker showing a friend's profile picture above a level icon, bobbing up and down around a base
 * position. SetOriginalPosition sets that base, moves the marker there and restarts the bob;
 * Layout places it over an icon, and hiding parks it far above. The Facebook ID is only stored and
 * returned.
 */
using UnityEngine;

public class PlayerFriendMarker : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 2, 0);
    public SpriteRenderer srProfilePicture;
    private string fbid_md5 = "";
    private Vector3 originPos;

    private float startedTime;
    private void Start()
    {
        SetOriginalPosition(transform.position);
    }

    private void SetOriginalPosition(Vector3 endPosition)
    {
        originPos = endPosition;
        if (transform != null)
        {
            transform.position = endPosition;
        }
        startedTime = Time.time;
    }

    private void Update()
    {
        // Bob is 0.04 units times the sine of seconds since the last reset, e.g. about 1.57 s
        // after gives +0.04, and a full cycle takes about 6.28 s.
        transform.position = originPos + new Vector3(0, .04f * Mathf.Sin(Time.time - startedTime));
    }

    public void SetActive(bool value, Transform parent)
    {
        if (gameObject != null && transform != null)
        {
            if (value)
            {
                gameObject.SetActive(value);
                transform.SetParent(parent);
            }
            else
            {
                transform.SetParent(parent);
                // Parked at y 1000 before deactivating, so a later show starts there until Layout
                // places it.
                SetOriginalPosition(new Vector3(0, 1000, 0));
                gameObject.SetActive(value);
            }
        }
    }

    public void Layout(Transform levelIcon)
    {
        if (levelIcon != null && gameObject != null && transform != null)
        {
            transform.localScale = levelIcon.localScale * .5f;
            SetOriginalPosition(levelIcon.position + offset);
        }
    }

    public string GetFacebookID()
    {
        return fbid_md5;
    }

    public void SetFacebookID(string fbid_md5)
    {
        this.fbid_md5 = fbid_md5;
    }

    public void SetProfilePicture(Sprite sprite)
    {
        if (sprite != null)
        {
            srProfilePicture.sprite = sprite;
        }
    }
}
