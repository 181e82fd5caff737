using System.Collections.Generic;
using SelbeRio.Visual;
using UnityEngine;

/// <summary>
/// Helpers that make a scene's objects as the engine would load them: every root is made
/// inactive, filled in, and activated at the end, so that Awake sees the fields set.
/// </summary>
public static partial class Build {

    private static readonly List<GameObject> roots = new List<GameObject>();

    public static GameObject Root(string name, float x = 0, float y = 0) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0);
        roots.Add(go);
        return go;
    }

    /// <summary>A root that stays inactive: it holds the scene's prefabs.</summary>
    public static GameObject Prefabs() {
        GameObject go = new GameObject("prefabs");
        go.SetActive(false);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Activates the roots made since the last call, in order.</summary>
    public static void Done() {
        foreach (GameObject root in roots) {
            root.SetActive(true);
        }
        roots.Clear();
    }

    public static Sprite Blank(string name) {
        Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f);
        sprite.name = name;
        return sprite;
    }

    /// <summary>A child showing a blank sprite of that name, clickable when box is set.</summary>
    public static GameObject Picture(GameObject parent, string name, float x = 0, float y = 0, bool box = false) {
        GameObject go = Child(parent, name, x, y);
        go.AddComponent<SpriteRenderer>().sprite = Blank(name);
        if (box) {
            go.AddComponent<BoxCollider2D>();
        }
        return go;
    }

    /// <summary>A SimpleSpriteSequence with one sprite object a name, the first one shown.</summary>
    public static SimpleSpriteSequence Sequence(GameObject parent, string name, float x, float y, params string[] sprites) {
        GameObject go = Child(parent, name, x, y);
        SimpleSpriteSequence sequence = go.AddComponent<SimpleSpriteSequence>();
        sequence.sprites = new GameObject[sprites.Length];
        for (int i = 0; i < sprites.Length; i++) {
            sequence.sprites[i] = Picture(go, sprites[i]);
            sequence.sprites[i].SetActive(i == 0);
        }
        go.AddComponent<BoxCollider2D>();
        return sequence;
    }

    public static Camera Camera() {
        GameObject go = Root("Main Camera", 0, 0);
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5;
        return camera;
    }
}
