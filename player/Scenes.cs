using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the engine would load from each scene file: one builder a scene, making just the objects
/// and field values that the scripts look up. Each scene's file adds its builder with
/// `private static readonly bool registered... = Add("name", Builder);`.
/// </summary>
public static partial class Scenes {

    private static Dictionary<string, Action> all;

    public static Dictionary<string, Action> All {
        get { return all ?? (all = new Dictionary<string, Action>()); }
    }

    private static bool Add(string name, Action build) {
        All[name] = build;
        return true;
    }

    public static void Register() {
        foreach (KeyValuePair<string, Action> scene in All) {
            EngineHost.RegisterScene(scene.Key, scene.Value);
        }
    }
}
