using UnityEngine;

public static class Util {
    // The part of v that lies in the plane through the origin with this unit normal.
    public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal) {
        return v - normal * Vector3.Dot(v, normal);
    }

    // Turns from toward to by at most angle degrees.
    public static Vector3 ConstantSlerp(Vector3 from, Vector3 to, float angle) {
        float between = Vector3.Angle(from, to);
        if (between <= angle) {
            return to;
        }

        return Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(from, to), angle / between) * from;
    }
}
