/*
 * Triangulates a simple polygon by ear clipping and returns a flat array of index triples into the
 * input points. Triangulate orders the vertices counter-clockwise by signed area. It then
 * repeatedly cuts off a convex corner whose triangle contains no other remaining vertex, removing
 * the middle vertex each time until only two remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }

    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        int n = m_points.Count;
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive shoelace area means counter-clockwise order; otherwise V walks the points in
        // reverse so every ear test can assume that winding.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // count allows two full passes without an ear; if it runs out, as with self-intersecting
        // or degenerate input, the triangles found so far are returned.
        int count = 2 * nv;
        int v2 = nv - 1;
        while (nv > 2)
        {
            if ((count--) <= 0)
                return indices.ToArray();

            int u = v2;
            if (nv <= u)
                u = 0;
            v2 = u + 1;
            if (nv <= v2)
                v2 = 0;
            int w = v2 + 1;
            if (nv <= w)
                w = 0;
            if (Snip(u, v2, w, nv, V))
            {
                indices.Add(V[u]);
                indices.Add(V[v2]);
                indices.Add(V[w]);
                for (int s = v2, t = v2 + 1; t < nv; s++, t++)
                {
                    V[s] = V[t];
                }

                nv--;
                count = 2 * nv;
            }
        }

        // Reversing the whole list also flips each triangle's winding; a counter-clockwise unit
        // square 0..3 yields 3,2,1,1,0,3.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area()
    {

        int n = m_points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }


    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // A cross product at or below epsilon means a reflex or collinear corner, which cannot be
        // an ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;
        ax = C.x - B.x;
        ay = C.y - B.y;
        bx = A.x - C.x;
        by = A.y - C.y;
        cx = B.x - A.x;
        cy = B.y - A.y;
        apx = P.x - A.x;
        apy = P.y - A.y;
        bpx = P.x - B.x;
        bpy = P.y - B.y;
        cpx = P.x - C.x;
        cpy = P.y - C.y;
        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;
        // Using >= counts points on an edge as inside, so they also block the ear.
        return (aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f);
    }
}
