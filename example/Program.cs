/*
 * Runs the game headless from typed commands: it reads standard input a line at a time, skips
 * blank lines and lines starting with '#', stops at "quit" or end of input, and hands every other
 * line to Run. Run turns each command into Input changes and Engine.RunFrame calls. After every
 * drawn frame, Snapshot refreshes two shared lists. Click looks up button positions in controls,
 * and "screen" prints drawn. Snapshot is hooked to FrameDrawn before the scenes are registered and
 * the first scene loads, so every frame drawn from then on is captured.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the host's part for the game's scripts. It builds the scenes, runs frames and
/// passes on typed input, one command a line (see README.md). The saved data is kept in the file
/// named by --prefs (playerprefs.txt in the working folder by default).
/// </summary>
static class Program
{
    /// <summary>
    /// Text lines from the latest frame, printed by the "screen" command; empty until a frame has
    /// been drawn.
    /// </summary>
    static List<string> drawn = new List<string>();
    /// <summary>
    /// GUI controls from the latest frame; GuiPoint searches them to find where a button sits.
    /// </summary>
    static List<GUIControl> controls = new List<GUIControl>();

    static void Main(string[] args)
    {
        // "--prefs a.txt" sets the path to a.txt; if "--prefs" is the last argument, the default
        // path stays.
        int prefs = Array.IndexOf(args, "--prefs");
        if (prefs >= 0 && prefs + 1 < args.Length) PlayerPrefs.path = args[prefs + 1];
        Engine.FrameDrawn += Snapshot;
        Scenes.Register();
        Engine.LoadScene("GarageSceneLoading");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // The line is trimmed first, so an indented "#" line is also a comment.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Run(line);
        }
    }

    static void Frames(int n)
    {
        // With n at zero or below, no frame runs.
        for (int i = 0; i < n; i++) Engine.RunFrame();
    }

    /// <summary>Keeps what a frame drew, before its destroys and scene loads.</summary>
    static void Snapshot()
    {
        // ToList makes a new list, so controls keeps this frame's entries whatever later happens
        // to GUI.drawn.
        controls = GUI.drawn.ToList();
        drawn = controls.Select(c => "gui " + c).ToList();
        // Text meshes with empty text are left out.
        foreach (EasyFontTextMesh t in Engine.Active<EasyFontTextMesh>())
            if (t.Text.Length > 0) drawn.Add("text " + t.name + " \"" + t.Text + "\"");
        foreach (GUIText t in Engine.Active<GUIText>()) drawn.Add("guitext " + t.name + " \"" + t.text + "\"");
        foreach (GUITexture t in Engine.Active<GUITexture>()) drawn.Add("guitexture " + t.name);
        // Only enabled renderers whose material has a main texture are listed, each with those of
        // the three texture slots that are set. With no parent, the null name joins as empty text,
        // giving "mesh /name".
        foreach (Renderer r in Engine.Active<Renderer>())
            if (r.enabled && r.sharedMaterial != null && r.sharedMaterial.mainTexture != null)
                drawn.Add("mesh " + r.transform.parent?.name + "/" + r.name + " " + string.Join(" ", new[] { "_MainTex", "_BumpMap", "_SpecMap" }
                    .Where(p => r.sharedMaterial.GetTexture(p) != null).Select(p => p + "=" + r.sharedMaterial.GetTexture(p).name)));
        // Only the particle system named "rain" is reported, and only while emission is on.
        foreach (ParticleSystem p in Engine.Active<ParticleSystem>())
            if (p.enableEmission && p.name == "rain") drawn.Add("particles " + p.name);
        if (RenderSettings.skybox != null) drawn.Add("skybox " + RenderSettings.skybox.name);
        GameObject stand = GameObject.FindGameObjectWithTag("carStand");
        Vector3? angles = stand?.transform.localEulerAngles;
        // One decimal in the invariant culture gives the same text on any locale; angles (0, 45,
        // 0) print as "stand 0.0 45.0 0.0".
        if (angles != null) drawn.Add(string.Format(CultureInfo.InvariantCulture, "stand {0:0.0} {1:0.0} {2:0.0}", angles.Value.x, angles.Value.y, angles.Value.z));
        foreach (AudioSource a in Engine.Active<AudioSource>())
            if (a.isPlaying) drawn.Add("audio " + a.name + " " + a.clip.name + " " + a.volume.ToString("0.00", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Presses at screen and runs a frame, then asks follow for the release point. Follow may run
    /// frames of its own. A null result releases at the press point, and one more frame then sees
    /// the release, so a press takes at least two frames.
    /// </summary>
    static void Press(Vector2 screen, Func<Vector2?> follow)
    {
        Input.SetMouse(true, screen);
        Engine.RunFrame();
        Vector2? moved = follow();
        Input.SetMouse(false, moved ?? screen);
        Engine.RunFrame();
    }

    static Vector2? GuiPoint(string text)
    {
        // Textures and labels are skipped when matching. The first search matches a control's
        // text. The fallback finds a control with no text whose style name equals the argument.
        // LastOrDefault picks the one drawn latest.
        GUIControl c = controls.LastOrDefault(x => x.kind != "DrawTexture" && x.kind != "Label" && x.text == text)
            ?? controls.LastOrDefault(x => x.kind != "DrawTexture" && x.kind != "Label" && x.text == "" && x.style == text);
        if (c == null) return null;
        // GUI rects count y from the top and the mouse counts from the bottom, so y is flipped:
        // with a screen height of 480 and a rect centre y of 100, the point is at y 380.
        return new Vector2(c.rect.center.x, Screen.height - c.rect.center.y);
    }

    static Vector2? ObjectPoint(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) return null;
        // A GUITexture object is tapped at the centre of its screen rect; other objects go through
        // the main camera.
        if (go.guiTexture != null) return go.guiTexture.screenRect.center;
        Camera cam = Camera.main;
        if (cam == null) return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        // The box collider's centre is used when there is one, so the point falls on the collider
        // and not just the object's origin.
        Vector3 p = cam.WorldToScreenPoint(box != null ? go.transform.TransformPoint(box.center) : go.transform.position);
        return new Vector2(p.x, p.y);
    }

    static void Run(string line)
    {
        // Splitting into at most two parts keeps everything after the first space as one argument,
        // such as a name that contains spaces.
        string[] parts = line.Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "frames":
                Frames(int.Parse(arg));
                break;
            case "click":
                {
                    Vector2? p = GuiPoint(arg);
                    if (p == null) { Console.WriteLine("no control \"" + arg + "\""); break; }
                    // The follow step looks the control up again after the press frame, so the
                    // release lands where the button is now. If the button has gone, it releases
                    // at the press point.
                    Press(p.Value, () => GuiPoint(arg));
                    break;
                }
            case "tap":
                {
                    Vector2? p = ObjectPoint(arg);
                    if (p == null) { Console.WriteLine("no object " + arg); break; }
                    Press(p.Value, () => null);
                    break;
                }
            case "drag":
                {
                    // The arguments are "x y dx steps". For "100 200 300 3", the mouse moves to x
                    // 200, 300 and 400 at y 200 over three frames, then releases at (400, 200).
                    int[] a = arg.Split(' ').Select(int.Parse).ToArray();
                    Vector2 from = new Vector2(a[0], a[1]);
                    Press(from, () =>
                    {
                        for (int i = 1; i <= a[3]; i++)
                        {
                            // a[2] * i is integer arithmetic before the float division: 300 * 1 /
                            // 3f gives 100.
                            Input.SetMouse(true, from + new Vector2(a[2] * i / (float)a[3], 0));
                            Engine.RunFrame();
                        }
                        return from + new Vector2(a[2], 0);
                    });
                    break;
                }
            case "key":
                {
                    // The key name is matched ignoring case. The key is down for one frame and
                    // released on the next.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                    Input.SetKey(key, true);
                    Engine.RunFrame();
                    Input.SetKey(key, false);
                    Engine.RunFrame();
                    break;
                }
            case "hold":
                {
                    string[] a = arg.Split(' ');
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[0], true);
                    // "hold Space 10" keeps the key down for 10 frames. No frame runs after the
                    // release, so the next command's first frame is the one that sees it.
                    Input.SetKey(key, true);
                    Frames(int.Parse(a[1]));
                    Input.SetKey(key, false);
                    break;
                }
            case "android":
                // Later frames read Application.platform as Android.
                Application.platform = RuntimePlatform.Android;
                break;
            case "google-login":
                // Calls the sign-in success handler directly, as if a sign-in had succeeded.
                GooglePlusHelper.onLoginSucceeded();
                break;
            case "screen":
                // Prints the state number, then the snapshot of the last frame drawn; that frame
                // may predate commands that ran no frame.
                Console.WriteLine("state " + GameStates.CURRENT_GAME_STATE);
                foreach (string d in drawn) Console.WriteLine(d);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }
}
