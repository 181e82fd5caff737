using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the engine would load from each scene file: one builder a scene, making just the objects
/// and field values that the scripts look up.
/// </summary>
public static partial class Scenes {

    public static readonly Dictionary<string, Action> All = new Dictionary<string, Action> {
        { "Snake", SnakeScene },
    };

    public static void Register() {
        foreach (KeyValuePair<string, Action> scene in All) {
            EngineHost.RegisterScene(scene.Key, scene.Value);
        }
    }
}
