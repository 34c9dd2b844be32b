// Stand-in for the Unity engine: values, physics, camera, screen, input and renderers.
using System;
using System.Linq;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 down => new Vector2(0, -1);
    public static Vector2 left => new Vector2(-1, 0);
    public static Vector2 right => new Vector2(1, 0);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
    /// <summary>
    /// Compares exactly, unlike Unity, whose Color == allows a tiny tolerance.
    /// </summary>
    public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
    public static bool operator !=(Color x, Color y) => !(x == y);
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
}

public class WaitForSeconds
{
    public WaitForSeconds(float seconds)
    {
    }
}

public class Collider2D : Component
{
}

// 1 by 1, centred on its transform
public class BoxCollider2D : Collider2D
{
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider;
}

public static class Physics2D
{
    // the nearest live collider along the ray, which the scripts cast along the axes
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
    {
        var hit = new RaycastHit2D();
        float nearest = float.MaxValue;
        foreach (var c in Object.FindObjectsOfType<Collider2D>())
        {
            float dx = c.transform.position.x - origin.x, dy = c.transform.position.y - origin.y;
            float along = dx * direction.x + dy * direction.y;
            if (along > -0.5f && Math.Abs(dx * direction.y - dy * direction.x) < 0.5f && along < nearest)
            {
                nearest = along;
                hit.collider = c;
            }
        }
        return hit;
    }

    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
        Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => (layerMask >> c.gameObject.layer & 1) == 1
            && Square(Math.Abs(c.transform.position.x - point.x) - 0.5f) + Square(Math.Abs(c.transform.position.y - point.y) - 0.5f) < radius * radius);

    static float Square(float d) => d > 0 ? d * d : 0;
}

public class SpriteRenderer : Component
{
    public Color color;
}

public class LineRenderer : Component
{
    public bool enabled = true;
    readonly Vector3[] positions = new Vector3[2];
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public class Camera : Component
{
    public float orthographicSize = 5;
    public static Camera main => FindObjectOfType<Camera>();

    // a pixel from the bottom-left through the orthographic view centred on the camera
    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
        Vector3 c = transform.position;
        return new Vector3(c.x + (position.x / Screen.width - 0.5f) * width, c.y + (position.y / Screen.height - 0.5f) * height, c.z + position.z);
    }
}

// set by the host
public static class Screen
{
    public static int width = 1080, height = 1920;
}

// set by the host each frame
public static class Input
{
    public static Touch[] touches = new Touch[0];
    public static int touchCount => touches.Length;
}

public struct Touch
{
    public TouchPhase phase;
    public Vector2 position;
}

public enum TouchPhase
{
    Began,
    Ended
}
