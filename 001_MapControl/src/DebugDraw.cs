/*
 * Debug shapes that are each drawn with Unity Gizmos or iTween.DrawPath, and each carries a name,
 * a color, a countdown lifetime and a list of points. Each subclass fills the points list in its
 * constructor, except Circle, which rebuilds it on every draw. OnDraw then renders them and calls
 * the base OnDraw, which sets IsShowOnce. Gizmos calls only take effect inside Unity's gizmo
 * drawing callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

class VisualObject
{
    public string Name { get; private set; }
    public float LiveTime { get; private set; }
    public Color Color { get; private set; }
    public List<Vector3> points = new List<Vector3>();
    public float PointRadius { get; protected set; }

    public bool IsShowOnce { get; private set; }

    public VisualObject(string name, float liveTime, Color color)
    {
        this.Color = color;
        this.Name = name;
        this.LiveTime = liveTime;
        this.IsShowOnce = false; 
    }

    public void Update()
    {
        // The countdown runs only while LiveTime is non-negative. A value of 0.01 with a frame
        // delta of 0.016 ends at -0.006 and then stays there, and a negative starting lifetime
        // never changes.
        if (LiveTime >= 0)
        {
            LiveTime -= Time.deltaTime;
        }
    }

    public virtual void OnDraw()
    {
        IsShowOnce = true;
    }
}

class Line : VisualObject
{
    public Line(string name, float liveTime, Vector3 startPoint, Vector3 endPoint, Color color) : base(name, liveTime, color)
    {
        points.Add(startPoint);
        points.Add(endPoint);
    }

    public override void OnDraw()
    {
        Gizmos.color = Color;
        Gizmos.DrawLine(points[0], points[1]);
        base.OnDraw();
    }
}

class Point : VisualObject
{
    public Point(string name, float liveTime, Vector3 point, float pointRadius, Color color) : base(name, liveTime, color)
    {
        PointRadius = pointRadius;
        points.Add(point);
    }

    public override void OnDraw()
    {
        Gizmos.color = Color;
        Gizmos.DrawSphere(points[0], PointRadius);
        base.OnDraw();
    }
}

class Curve : VisualObject
{
    public Curve(string name, float liveTime, Color color, params Vector3[] points) : base(name, liveTime, color)
    {
        for (int i = 0; i < points.Length; i++)
        {
            this.points.Add(points[i]);
        }
    }

    public override void OnDraw()
    {
        iTween.DrawPath(points.ToArray());
        base.OnDraw();
    }
}


class Arrow : VisualObject
{
    public Arrow(string name, float liveTime, Vector3 from, Vector3 to, Color color) : base(name, liveTime, color)
    {
        points.Add(from);
        points.Add(to);
    }

    public override void OnDraw()
    {
        Gizmos.color = Color;
        Vector3 direction = points[0];
        Vector3 target = points[1];
        // The wire sphere marks the target end at 5% of the segment's length, so points 10 units
        // apart get a radius of 0.5.
        float radius = Vector3.Distance(direction, target) * 0.05f;

        Gizmos.DrawWireSphere(target, radius);
        Gizmos.DrawLine(direction, target);
        base.OnDraw();
    }
}

class Circle : VisualObject
{
    public Vector3 Center;
    public float Radius;
    private bool isXZ;

    public Circle(string name, float liveTime, Vector3 center, float radius, Color color, bool isXZ = true) : base(name, liveTime, color)
    {
        this.isXZ = isXZ;
        Center = center;
        Radius = radius;
    }

    public override void OnDraw()
    {
        // Points are rebuilt on each draw from the public Center and Radius, so changes to those
        // fields show up on the next draw.
        points.Clear();
        Vector3 vec0 = new Vector3(0, 1, 0);
        if (!isXZ)
        {
            vec0 = new Vector3(0, 0, 1);
        }
        // i runs from 1 to 8, giving eight points at 45-degree steps from 45 to 360 degrees. With
        // isXZ true, the up vector is rotated about Z. Otherwise, the forward vector is rotated
        // about Y.
        for (int i = 1; i < 9; i++)
        {
            if (!isXZ)
            {
                points.Add(Center + (Quaternion.Euler(0, i * 45, 0) * vec0).normalized * Radius);
            }
            else
            {
                points.Add(Center + (Quaternion.Euler(0, 0, i * 45) * vec0).normalized * Radius);
            }


        }
        // Repeating the first point closes the loop, so the path has nine points.
        points.Add(points[0]);
        iTween.DrawPath(points.ToArray(), new Color(Color.r, Color.g, Color.b, 0.5f));
        base.OnDraw();
    }
}
