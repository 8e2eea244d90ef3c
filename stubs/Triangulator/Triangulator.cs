// Stand-in for Triangulator (the Unity wiki helper): triangulates a simple 2D polygon by ear clipping.
// new Triangulator(Vector2[] points).Triangulate() gives the triangle indices into points (three per
// triangle, clockwise as Unity's front faces want them, whichever way the polygon winds); fewer than three
// points give no triangles.
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private readonly List<Vector2> _points;

    public Triangulator(Vector2[] points)
    {
        _points = new List<Vector2>(points ?? new Vector2[0]);
    }

    public int[] Triangulate()
    {
        var indices = new List<int>();
        int n = _points.Count;
        if (n < 3)
            return indices.ToArray();

        // Work on the polygon counter-clockwise.
        int[] polygon = new int[n];
        bool counterClockwise = Area() > 0f;
        for (int k = 0; k < n; k++)
            polygon[k] = counterClockwise ? k : (n - 1) - k;

        int remaining = n;
        int guard = 2 * remaining;
        int v = remaining - 1;
        while (remaining > 2)
        {
            // A polygon that is not simple has no ear left: stop with what was found.
            if (guard-- <= 0)
                break;

            int u = v;
            if (u >= remaining)
                u = 0;
            v = u + 1;
            if (v >= remaining)
                v = 0;
            int w = v + 1;
            if (w >= remaining)
                w = 0;

            if (IsEar(u, v, w, remaining, polygon))
            {
                indices.Add(polygon[u]);
                indices.Add(polygon[v]);
                indices.Add(polygon[w]);

                for (int s = v, t = v + 1; t < remaining; s++, t++)
                    polygon[s] = polygon[t];
                remaining--;
                guard = 2 * remaining;
            }
        }

        // Counter-clockwise triangles reversed: clockwise, facing the camera that looks down +z.
        indices.Reverse();
        return indices.ToArray();
    }

    // Twice the signed area is the sum of the cross products of consecutive points; positive = counter-clockwise.
    private float Area()
    {
        int n = _points.Count;
        float a = 0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pv = _points[p];
            Vector2 qv = _points[q];
            a += pv.x * qv.y - qv.x * pv.y;
        }
        return a * 0.5f;
    }

    // The corner u-v-w is an ear when it turns left and no other point of the polygon lies inside it.
    private bool IsEar(int u, int v, int w, int remaining, int[] polygon)
    {
        Vector2 a = _points[polygon[u]];
        Vector2 b = _points[polygon[v]];
        Vector2 c = _points[polygon[w]];
        float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        if (cross <= float.Epsilon)
            return false;
        for (int k = 0; k < remaining; k++)
        {
            if (k == u || k == v || k == w)
                continue;
            if (InsideTriangle(a, b, c, _points[polygon[k]]))
                return false;
        }
        return true;
    }

    private static bool InsideTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
    {
        float abp = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
        float bcp = (c.x - b.x) * (p.y - b.y) - (c.y - b.y) * (p.x - b.x);
        float cap = (a.x - c.x) * (p.y - c.y) - (a.y - c.y) * (p.x - c.x);
        return abp >= 0f && bcp >= 0f && cap >= 0f;
    }
}
