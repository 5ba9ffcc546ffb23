/*
 * Builds scene objects in code. Obj and Ui create a named object under an optional parent at a
 * local x, y with z set to 0. The extension methods add or set up components and return a result,
 * so calls chain; MainCamera chains them into a tagged orthographic camera.
 */
using System;
using UnityEngine;

/// <summary>
/// Short ways for the scene builders to create objects as a scene file would.
/// </summary>
public static class Make
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, params Type[] types)
    {
        var go = new GameObject(name, types);
        // Parenting comes before the position, so x and y count from the parent; with no parent
        // they are world coordinates.
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A UI object, whose transform is a RectTransform.
    /// </summary>
    public static GameObject Ui(string name, Transform parent = null, float x = 0, float y = 0)
    {
        // Naming RectTransform among the types makes it the object's transform, which lets callers
        // cast it.
        return Obj(name, parent, x, y, typeof(RectTransform));
    }

    public static T Add<T>(this GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static GameObject Tagged(this GameObject go, string tag, int layer = 0)
    {
        go.tag = tag;
        go.layer = layer;
        return go;
    }

    public static BoxCollider2D Box(this GameObject go, float width, float height, bool trigger = true)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        // The default is true, so the collider reports overlaps rather than blocking.
        box.isTrigger = trigger;
        return box;
    }

    public static CircleCollider2D Circle(this GameObject go, float radius, bool trigger = true)
    {
        var circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    public static SpriteRenderer Sprite(this GameObject go, float width = 1, float height = 1)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(go.name, new Vector2(width, height));
        return renderer;
    }

    public static Camera MainCamera(float z = -20, float size = 5)
    {
        var cam = Obj("MainCamera").Tagged("MainCamera").Add<Camera>();
        // With the defaults the camera stands at (0, 0, -20), behind objects made at z 0.
        cam.transform.position = new Vector3(0, 0, z);
        cam.orthographicSize = size;
        return cam;
    }
}
