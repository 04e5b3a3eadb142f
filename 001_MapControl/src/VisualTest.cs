using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug shapes (DebugDraw.cs) drawn as gizmos while InspectorField's IsShowVisualTest is on. A shape
/// stays for its live time and goes once it has been drawn; a negative live time keeps it for one
/// drawing.
/// </summary>
public static class VisualTest
{
    private const float POINT_RADIUS = 0.1f;

    private static readonly List<VisualObject> shapes = new List<VisualObject>();
    private static Drawer drawer;

    public static void AddWireSphere(Vector3 pos, float radius, float liveSeconds, Color c)
    {
        Add(new WireSphere(liveSeconds, pos, radius, c));
    }

    public static void AddPoint(float liveSeconds, Vector3 pos, Color c)
    {
        Add(new Point("Point", liveSeconds, pos, POINT_RADIUS, c));
    }

    public static void ClearAll()
    {
        shapes.Clear();
    }

    private static void Add(VisualObject shape)
    {
        if (drawer == null)
        {
            GameObject go = new GameObject("VisualTest");
            Object.DontDestroyOnLoad(go);
            drawer = go.AddComponent<Drawer>();
        }
        shapes.Add(shape);
    }

    private class WireSphere : VisualObject
    {
        public WireSphere(float liveTime, Vector3 center, float radius, Color color) : base("WireSphere", liveTime, color)
        {
            PointRadius = radius;
            points.Add(center);
        }

        public override void OnDraw()
        {
            Gizmos.color = Color;
            Gizmos.DrawWireSphere(points[0], PointRadius);
            base.OnDraw();
        }
    }

    private class Drawer : MonoBehaviour
    {
        void Update()
        {
            foreach (VisualObject shape in shapes)
            {
                shape.Update();
            }
            shapes.RemoveAll(shape => shape.LiveTime < 0 && shape.IsShowOnce);
        }

        void OnDrawGizmos()
        {
            if (InspectorField.Values == null || !InspectorField.Values.IsShowVisualTest) return;
            foreach (VisualObject shape in shapes)
            {
                shape.OnDraw();
            }
        }
    }
}
