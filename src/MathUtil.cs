using System;
using UnityEngine;

/// <summary>
/// Angle and easing helpers. Angles are in degrees; a heading of 0 faces +z and 90 faces +x, as
/// Unity's yaw does.
/// </summary>
public static class MathUtil
{
    /// <summary>
    /// Wraps an angle into (-180, 180], e.g. 270 gives -90.
    /// </summary>
    public static float WrapDegrees(float angle)
    {
        angle %= 360f;
        if (angle <= -180f)
        {
            angle += 360f;
        }
        else if (angle > 180f)
        {
            angle -= 360f;
        }
        return angle;
    }

    /// <summary>
    /// Side of the shortest turn from one heading to another: 1, -1, or 0 when they are equal.
    /// </summary>
    public static float RotationDir(float from, float to)
    {
        float delta = WrapDegrees(to - from);
        if (delta > 0f)
        {
            return 1f;
        }
        if (delta < 0f)
        {
            return -1f;
        }
        return 0f;
    }

    public static float Heading(VectorXZ dir)
    {
        return MathF.Atan2(dir.x, dir.z) * (180f / MathF.PI);
    }

    public static Vector3 HeadingToVector3(float heading)
    {
        float rad = heading * (MathF.PI / 180f);
        return new Vector3(MathF.Sin(rad), 0f, MathF.Cos(rad));
    }

    /// <summary>
    /// Elevation above the horizontal plane: straight up gives 90.
    /// </summary>
    public static float Pitch(Vector3 dir)
    {
        return MathF.Atan2(dir.y, MathF.Sqrt(dir.x * dir.x + dir.z * dir.z)) * (180f / MathF.PI);
    }

    /// <summary>
    /// Maps value from [inMin, inMax] onto [outMin, outMax], clamped at both ends.
    /// </summary>
    public static float ClampScale(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return Mathf.Lerp(outMin, outMax, Mathf.Clamp01((value - inMin) / (inMax - inMin)));
    }

    /// <summary>
    /// Eases in and out: t in [0, 1] starts and ends slowly.
    /// </summary>
    public static float SmoothLerp(float from, float to, float t)
    {
        return Mathf.SmoothStep(from, to, t);
    }

    public static float SmoothLerpTo(float from, float to, float t)
    {
        return SmoothLerp(from, to, t);
    }

    /// <summary>
    /// One frame of exponential smoothing; k is the rate times the frame time.
    /// </summary>
    public static Vector3 SmoothStep(Vector3 from, Vector3 to, float k)
    {
        return Vector3.Lerp(from, to, k);
    }
}
