// Stand-in for LeanTween and LTDescr: moveSpline carries an object along a Catmull-Rom spline, then calls its completion action.
using System;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private LTDescr descr;
    private float elapsed;

    // The spline passes through to[1] .. to[n-2]; the first and last points only shape its ends,
    // so at least four points are needed.
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
    {
        LeanTween tween = gameObject.AddComponent<LeanTween>();
        tween.descr = new LTDescr(to, time);
        return tween.descr;
    }

    private void Update()
    {
        float duration = descr.speed > 0f ? descr.Length() / descr.speed : descr.time;
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
        transform.position = descr.PointAt(t);
        if (t >= 1f)
        {
            Destroy(this);
            if (descr.onComplete != null)
            {
                descr.onComplete();
            }
        }
    }
}

public class LTDescr
{
    // Units per second along the spline; when set it decides the time instead of the time given.
    public float speed;

    internal readonly Vector3[] points;
    internal readonly float time;
    internal Action onComplete;

    internal LTDescr(Vector3[] points, float time)
    {
        this.points = points;
        this.time = time;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // The length of the path through the inner points, measured along their straight segments.
    internal float Length()
    {
        float length = 0f;
        for (int i = 1; i < points.Length - 2; i++)
        {
            length += Vector3.Distance(points[i], points[i + 1]);
        }
        return length;
    }

    // The point at a share t of the way, each segment taking its share of the length.
    internal Vector3 PointAt(float t)
    {
        float along = t * Length();
        int i = 1;
        while (i < points.Length - 3 && along > Vector3.Distance(points[i], points[i + 1]))
        {
            along -= Vector3.Distance(points[i], points[i + 1]);
            i++;
        }
        float segment = Vector3.Distance(points[i], points[i + 1]);
        float u = segment > 0f ? Mathf.Clamp(along / segment, 0f, 1f) : 1f;
        Vector3 p0 = points[i - 1];
        Vector3 p1 = points[i];
        Vector3 p2 = points[i + 1];
        Vector3 p3 = points[i + 2];
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }
}
