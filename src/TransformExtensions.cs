/*
 * Extension methods that set one coordinate of a transform's world or local position and keep the
 * other two.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetPosZ(this Transform t, float z)
    {
        Vector3 p = t.position;
        p.z = z;
        t.position = p;
    }

    public static void SetLocalPosY(this Transform t, float y)
    {
        Vector3 p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }
}
