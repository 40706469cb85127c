/*
 * Places this object's children along a cubic Bezier curve every frame, in edit mode as well as
 * play mode. The control points p0 to p3 are offsets from the object's position, and only their x
 * and y are used. Child i sits at the curve point for t = i / childCount and is pushed a distance
 * away on alternating sides of the curve. Each child is also turned so its up axis follows the
 * tangent. Gizmos draw the curve with 100 segments.
 */
using Dreamteck.Splines;
using UnityEngine;
using Deform;

[ExecuteInEditMode]
public class ObjectsAlongCurve : MonoBehaviour
{
    public Vector3 p0;
    public Vector3 p1;
    public Vector3 p2;
    public Vector3 p3;
    public float distance = 200;

    /// <summary>
    /// Bernstein form: t = 0 gives p0 and t = 1 gives p3; the Vector2 parameters drop z.
    /// </summary>
    Vector3 BezierCubic(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
    {
        float u = 1 - t;
        float uu = u * u;
        float uuu = uu * u;

        float tt = t * t;
        float ttt = tt * t;

        return uuu * p0 + 3 * uu * t * p1 + 3 * u * tt * p2 + ttt * p3;
    }

    /// <summary>
    /// Derivative of the same curve, normalized; where the derivative is zero, such as with all
    /// points equal, the result is a zero vector.
    /// </summary>
    Vector3 BezierCurveTangent(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
    {
        float u = 1 - t;
        float uu = u * u;

        return (-3 * uu * p0 + (3 * uu - 6 * u * t) * p1 + (6 * u * t - 3 * t * t) * p2 + (3 * t * t) * p3).normalized;
    }

    /// <summary>
    /// Returns interpolation + 1 points with exact endpoints; with 4 the samples are at t = 0,
    /// 0.25, 0.5, 0.75 and 1.
    /// </summary>
    Vector3[] BezierCurve(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, int interpolation)
    {
        var curve = new Vector3[interpolation + 1];

        curve[0] = p0;
        curve[interpolation] = p3;

        for (int i = 1; i < interpolation; i++)
        {
            curve[i] = BezierCubic(p0, p1, p2, p3, (float)i / (float)interpolation);
        }

        return curve;
    }

    public void AlingChildrenWithCurve()
    {
        // With n children the curve has n + 1 points, and the children use the first n, so the p3
        // end point gets no child.
        int resolution = transform.childCount;

        var curve = BezierCurve(p0, p1, p2, p3, resolution);

        for (int i = 0; i < resolution; i++)
        {
            var child = transform.GetChild(i);

            var tangent = BezierCurveTangent(p0, p1, p2, p3, (float)i / (float)resolution);

            // Even children rotate the tangent by -90 degrees and odd ones by +90: a tangent of
            // (1, 0) sends child 0 toward (0, -1) and child 1 toward (0, 1).
            float direction = (i % 2 == 0) ? -1 : 1;

            var outDirection = Quaternion.AngleAxis(90 * direction, Vector3.forward) * tangent;

            child.transform.position = transform.position + curve[i] + outDirection * distance;
            // Keeps forward on world Z and turns the up axis to the tangent.
            child.transform.rotation = Quaternion.LookRotation(Vector3.forward, tangent);
        }
    }

    private void Update()
    {
        AlingChildrenWithCurve();
    }

    private void OnDrawGizmos()
    {
        var curve = BezierCurve(p0, p1, p2, p3, 100);

        var pos = transform.position;
        for(int i = 1; i < curve.Length; i++)
        {
            Gizmos.DrawLine(curve[i - 1] + pos, curve[i] + pos);
        }
    }
}
