using UnityEngine;

/// <summary>
/// A camera rail through the child transforms, in child order. Evaluate gives position and
/// rotation at a fraction of the path length, with the look limits of the nearest points blended
/// in between.
/// </summary>
public class CameraPath : MonoBehaviour
{
    /// <summary>
    /// Look limits in degrees, four per point in child order: how far the view may turn from the
    /// path's rotation, yaw within [-[0], [1]] and pitch within [-[2], [3]]. A point without
    /// entries uses defaultLimit.
    /// </summary>
    public float[] lookLimits = new float[0];
    public float defaultLimit = 30f;
    private Transform[] points;
    private float[] distances;
    private float length;

    public float Length { get { return length; } }

    /// <summary>
    /// Reads the points; with force false a path already read is kept.
    /// </summary>
    public void InitCurve(bool force = false)
    {
        if (points != null && !force)
        {
            return;
        }
        points = new Transform[transform.childCount];
        distances = new float[points.Length];
        length = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = transform.GetChild(i);
            if (i > 0)
            {
                length += Vector3.Distance(points[i - 1].position, points[i].position);
            }
            distances[i] = length;
        }
    }

    public void Evaluate(float t, ref Vector3 pos, ref Quaternion rot)
    {
        float[] constraints = null;
        Evaluate(t, ref pos, ref rot, ref constraints);
    }

    /// <summary>
    /// t runs 0..1 over the length. Position follows a Catmull-Rom curve through the points.
    /// </summary>
    public void Evaluate(float t, ref Vector3 pos, ref Quaternion rot, ref float[] constraints)
    {
        InitCurve();
        if (points.Length == 0)
        {
            return;
        }
        float d = Mathf.Clamp01(t) * length;
        int i = 0;
        while (i < points.Length - 2 && distances[i + 1] < d)
        {
            i++;
        }
        int j = Mathf.Min(i + 1, points.Length - 1);
        float segment = distances[j] - distances[i];
        float k = segment > 0f ? Mathf.Clamp01((d - distances[i]) / segment) : 0f;
        Vector3 p0 = points[Mathf.Max(i - 1, 0)].position;
        Vector3 p1 = points[i].position;
        Vector3 p2 = points[j].position;
        Vector3 p3 = points[Mathf.Min(j + 1, points.Length - 1)].position;
        float k2 = k * k;
        float k3 = k2 * k;
        pos = 0.5f * (2f * p1 + (p2 - p0) * k + (2f * p0 - 5f * p1 + 4f * p2 - p3) * k2 + (3f * p1 - p0 - 3f * p2 + p3) * k3);
        rot = Quaternion.Slerp(points[i].rotation, points[j].rotation, k);
        if (constraints != null)
        {
            for (int c = 0; c < constraints.Length && c < 4; c++)
            {
                constraints[c] = Mathf.Lerp(GetLimit(i, c), GetLimit(j, c), k);
            }
        }
    }

    private float GetLimit(int point, int index)
    {
        int n = point * 4 + index;
        return n < lookLimits.Length ? lookLimits[n] : defaultLimit;
    }
}
