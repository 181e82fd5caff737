/*
 * Turns each typed line into simulated pointer or key input, or into a printout of the scene tree.
 * Run splits the line on whitespace and dispatches on the first word; arguments come from the
 * following words, and object paths are resolved through Find. Input commands set state on Input
 * and then advance frames with EngineHost.Frame, so the game's scripts see the change; `move` and
 * `seed` advance no frame. A missing word, bad number, unknown key or unknown object becomes one
 * "bad command" line, and reading continues. The seed field lives across loads, so every `load`
 * restarts Random from the same state.
 */
using System;
using System.Globalization;
using System.IO;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's typed commands: each turns into input for some frames, or looks at the scene.
/// PATH is an object's name path from a root ("Crush/grid/row2/cell3").
/// </summary>
public class Commands {

    private readonly TextWriter output;

    /// <summary>
    /// Zero until a `seed` command runs; each later `load` re-seeds Random with it.
    /// </summary>
    private int seed;

    public Commands(TextWriter output) {
        this.output = output;
    }

    /// <summary>Runs one command line; false when it asks to quit.</summary>
    public bool Run(string line) {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
        // so "  click   Crush/grid/row0/cell1 " gives exactly two words.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped; returning true keeps the input loop
        // reading.
        if (words.Length == 0 || words[0].StartsWith("#")) {
            return true;
        }
        // A missing argument fails as IndexOutOfRangeException on words[n], an unparsable number
        // as FormatException, and an unknown object or key name as ArgumentException. All three
        // are caught below.
        try {
            switch (words[0]) {
                case "quit":
                    return false;
                case "load":
                    // as the editor's Play on that scene: a fresh world holding just that scene
                    EngineHost.Reset();
                    // Random is re-seeded before the scene is built, so each load of the same
                    // scene starts from the same random state.
                    UnityEngine.Random.InitState(seed);
                    // Every builder in Scenes.All is handed to the host again before the scene is
                    // loaded by name.
                    Scenes.Register();
                    SceneManager.LoadScene(words[1]);
                    EngineHost.Frame();
                    EngineHost.Frame();
                    break;
                case "click":
                    // A click is a press and a release, one frame each, on the same spot.
                    Press(Find(words[1]));
                    Release();
                    break;
                case "down":
                    // Leaves button 0 held, so that later hover and up commands can finish a drag
                    // by hand.
                    Press(Find(words[1]));
                    break;
                case "up":
                    Release();
                    break;
                case "hover":
                    Input.SetMousePosition(ScreenPoint(Find(words[1])));
                    EngineHost.Frame();
                    break;
                case "drag":
                    // The drag's end is the world point given by the next two words, at z 0.
                    Drag(Find(words[1]), new Vector3(Number(words[2]), Number(words[3])));
                    break;
                case "key":
                    // The key is down for exactly one frame and up on the next.
                    Input.SetKey(Key(words[1]), true);
                    EngineHost.Frame();
                    Input.SetKey(Key(words[1]), false);
                    EngineHost.Frame();
                    break;
                case "hold":
                case "release":
                    Input.SetKey(Key(words[1]), words[0] == "hold");
                    EngineHost.Frame();
                    break;
                case "move":
                    GameObject moved = Find(words[1]);
                    // Only x and y change; z is kept. No frame passes, so scripts see the new
                    // place on the next frame-advancing command.
                    moved.transform.position = new Vector3(Number(words[2]), Number(words[3]), moved.transform.position.z);
                    break;
                case "set":
                    // The value is everything after the path, spaces included. "set Form/name Ana
                    // Maria" gives "Ana Maria".
                    Set(Find(words[1]), line.Trim().Substring(line.Trim().IndexOf(words[1]) + words[1].Length).Trim());
                    EngineHost.Frame();
                    break;
                case "wait":
                    // The number is parsed as a float and passed straight to EngineHost.Run.
                    EngineHost.Run(Number(words[1]));
                    break;
                case "show":
                    Show(words.Length > 1 ? words[1] : null);
                    break;
                case "seed":
                    seed = int.Parse(words[1], CultureInfo.InvariantCulture);
                    UnityEngine.Random.InitState(seed);
                    break;
                default:
                    // An unknown command is reported, but true is still returned, so the session
                    // goes on.
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        } catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
            output.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
        return true;
    }

    /// <summary>
    /// Turns a missing object into an ArgumentException, so Run reports it as "bad command ... (no
    /// object PATH)".
    /// </summary>
    private GameObject Find(string path) {
        GameObject found = EngineHost.FindPath(path);
        if (found == null) {
            throw new ArgumentException("no object " + path);
        }
        return found;
    }

    private static float Number(string word) {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static KeyCode Key(string word) {
        // The last argument makes the match case-insensitive, so "space" and "Space" both give
        // KeyCode.Space.
        return (KeyCode)Enum.Parse(typeof(KeyCode), word, true);
    }

    /// <summary>Where a world point shows on the screen, through the main camera.</summary>
    private static Vector3 ScreenPoint(Vector3 world) {
        // Without a main camera, the world point is used unchanged as the screen point.
        return Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world;
    }

    /// <summary>Where an object shows on the screen; UI objects stand in screen space already.</summary>
    private static Vector3 ScreenPoint(GameObject target) {
        // For an object with a Selectable, its transform position is taken as already being a
        // screen point.
        if (target.GetComponent<Selectable>() != null) {
            return target.transform.position;
        }
        return ScreenPoint(target.transform.position);
    }

    /// <summary>A slider's value or an input field's text.</summary>
    private static void Set(GameObject target, string value) {
        // Slider values go through Number; any other target is written as an InputField's text.
        if (target.GetComponent<Slider>() != null) {
            target.GetComponent<Slider>().value = Number(value);
        } else {
            target.GetComponent<InputField>().text = value;
        }
    }

    private static void Press(GameObject target) {
        // The pointer is moved before the button goes down, so the press lands on the target
        // within the same frame.
        Input.SetMousePosition(ScreenPoint(target));
        Input.SetMouseButton(0, true);
        EngineHost.Frame();
    }

    private static void Release() {
        Input.SetMouseButton(0, false);
        EngineHost.Frame();
    }

    /// <summary>Presses on the object, moves the pointer to the world point in steps, lets go.</summary>
    private static void Drag(GameObject target, Vector3 to) {
        // The start point is taken before pressing. Steps i = 1..10 give t = 0.1 up to 1.0, so the
        // last step lands exactly on `to`. With the press and the release, that makes 12 frames.
        Vector3 from = ScreenPoint(target);
        Press(target);
        const int steps = 10;
        for (int i = 1; i <= steps; i++) {
            Input.SetMousePosition(Vector3.Lerp(from, ScreenPoint(to), i / (float)steps));
            EngineHost.Frame();
        }
        Release();
    }

    private void Show(string path) {
        if (path != null) {
            ShowTree(Find(path).transform, path);
            return;
        }
        // A header line with the active scene's name, plus the cursor texture's name when one is
        // set.
        output.WriteLine("scene " + SceneManager.GetActiveScene().name + (Cursor.currentTexture != null ? " cursor=" + Cursor.currentTexture.name : ""));
        foreach (GameObject root in EngineHost.RootObjects()) {
            ShowTree(root.transform, root.name);
        }
    }

    private void ShowTree(Transform t, string path) {
        // activeSelf is the object's own flag, so a child can print as active while one of its
        // parents is inactive. The position is in world space.
        string line = path + " " + (t.gameObject.activeSelf ? "active" : "inactive") + " " + t.position;
        SimpleSpriteSequence sequence = t.GetComponent<SimpleSpriteSequence>();
        if (sequence != null) {
            line += " index=" + sequence.CurrentSpriteIndex;
        }
        SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
        if (renderer != null && renderer.sprite != null) {
            line += " sprite=" + renderer.sprite.name + (renderer.enabled ? "" : " hidden");
            // Colour is printed only when it differs from white.
            if (renderer.color != Color.white) {
                line += " colour=" + renderer.color;
            }
        }
        InputField field = t.GetComponent<InputField>();
        if (field != null) {
            line += " text=" + field.text;
        }
        Slider slider = t.GetComponent<Slider>();
        if (slider != null) {
            line += " value=" + slider.value.ToString(CultureInfo.InvariantCulture);
        }
        output.WriteLine(line);
        foreach (Transform child in t) {
            // Depth first, with child paths joined by "/", the same root-based name path that
            // commands accept.
            ShowTree(child, path + "/" + child.name);
        }
    }
}
