using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shared helpers: the MD5 key the servers use, Bezier points for flights, pointer checks and
/// element colours.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 text; "hello" gives "5d41402abc4b2a76b9719d911017c592".
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt ?? string.Empty));
        var sb = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }

    public static Vector3 CalculateQuadraticBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        float u = 1 - t;
        return p0 * (u * u) + p1 * (2 * u * t) + p2 * (t * t);
    }

    public static Vector3 CalculateCubicBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float u = 1 - t;
        return p0 * (u * u * u) + p1 * (3 * u * u * t) + p2 * (3 * u * t * t) + p3 * (t * t * t);
    }

    /// <summary>
    /// A Bezier curve of any order through de Casteljau's steps: t 0 gives the first point, t 1
    /// the last.
    /// </summary>
    public static Vector3 CalculateHigherOrderBezierPoint(Vector3[] points, float t)
    {
        var work = (Vector3[])points.Clone();
        for (int n = work.Length - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                work[i] = work[i] + (work[i + 1] - work[i]) * t;
            }
        }
        return work[0];
    }

    public static bool IsPointerOverUI()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// True when a UI object under the pointer is, or sits inside, a shroud (an object whose name
    /// holds "shroud", as the tutorial-shroud prefabs do), so the board below gets no touch.
    /// </summary>
    public static bool IsPointerOverShroud()
    {
        if (EventSystem.current == null)
        {
            return false;
        }

        var pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;
        var hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, hits);

        foreach (var hit in hits)
        {
            for (var t = hit.gameObject != null ? hit.gameObject.transform : null; t != null; t = t.parent)
            {
                if (t.name.IndexOf("shroud", System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static bool IsLandscape()
    {
        return Screen.width > Screen.height;
    }

    public static Color GetElementColor(ElementColor elementColor)
    {
        switch (elementColor)
        {
            case ElementColor.RED:    return new Color(1f, 0.15f, 0.15f, 1f);
            case ElementColor.YELLOW: return new Color(1f, 0.9f, 0.1f, 1f);
            case ElementColor.ORANGE: return new Color(1f, 0.55f, 0.1f, 1f);
            case ElementColor.PURPLE: return new Color(0.6f, 0.25f, 0.85f, 1f);
            case ElementColor.GREEN:  return new Color(0.25f, 0.8f, 0.2f, 1f);
            case ElementColor.BLUE:   return new Color(0.15f, 0.45f, 1f, 1f);
            default:                  return new Color(1f, 1f, 1f, 1f);
        }
    }
}
