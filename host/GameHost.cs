// The host's command loop: each typed command becomes frames of touches, keys, clicks or
// button presses, or a print of what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameHost
{
    private readonly TextWriter output;

    public GameHost(TextWriter output)
    {
        this.output = output;
        Scenes.RegisterAll();
    }

    /// <summary>True once the game quit or the player typed quit.</summary>
    public bool Ended { get; private set; }

    public void Start(string scene)
    {
        Engine.Reset();
        Engine.LoadNow(scene);
        Frames(1);
    }

    /// <summary>
    /// Trims the line and splits it on spaces, dropping empty pieces, so a blank line or one
    /// starting with "#" does nothing. `rest` is everything after the command word with its inner
    /// spaces kept; key, type, press and show read it. For example, "key LeftControl + S" gives
    /// rest "LeftControl + S".
    /// </summary>
    public void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                // The argument is in seconds and is turned into whole frames by dividing by
                // Engine.FrameStep and rounding. If FrameStep were 0.02, "wait 0.5" would run 25
                // frames. A value that rounds to zero or below runs no frames.
                case "wait": Frames((int)Math.Round(Number(words[1]) / Engine.FrameStep)); break;
                // Every point is two numbers in world coordinates; Screen converts them later. For
                // example "tap 4.5 -4.5", or for drag and box "drag 2 -8 10 -12".
                case "tap": Tap(Point(words, 1)); break;
                case "drag": Drag(Point(words, 1), Point(words, 3)); break;
                case "box": Box(Point(words, 1), Point(words, 3)); break;
                case "fingers": Fingers(int.Parse(words[1])); break;
                case "click": Click(Point(words, 1)); break;
                // A double click is two single clicks with three empty frames between them, so it
                // spans five frames in all.
                case "dclick": Click(Point(words, 1)); Frames(3); Click(Point(words, 1)); break;
                // Key names are split on "+", trimmed and parsed as KeyCode without regard to
                // case. All of them are held together for one frame. An unknown name throws
                // ArgumentException, which the catch below reports.
                case "key": Input.SetKeys(rest.Split('+').Select(k => Enum.Parse<KeyCode>(k.Trim(), true)).ToArray()); Frames(1); break;
                // The whole rest of the line, spaces included, becomes the typed text for exactly
                // one frame.
                case "type": GUI.TypedText = rest; Frames(1); break;
                case "press": Press(rest); break;
                case "show": Show(rest); break;
                // Only marks the host as ended; any later Frames call then runs nothing.
                case "quit": Ended = true; break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Only parse errors and missing-argument errors are turned into a message here. A
            // missing word shows up as IndexOutOfRangeException and an unknown key name as
            // ArgumentException. Any other exception thrown inside a frame passes on to the
            // caller.
            output.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
    }

    /// <summary>
    /// Numbers use the invariant culture, so "1.5" reads with a dot whatever the machine's locale
    /// is.
    /// </summary>
    private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Reads words i and i+1. For "drag a b c d" the two points start at 1 and 3.
    /// </summary>
    private static Vector2 Point(string[] w, int i) { return new Vector2(Number(w[i]), Number(w[i + 1])); }

    /// <summary>Runs frames until done, or until the game quits.</summary>
    public void Frames(int count)
    {
        // The loop also checks Ended before every frame, so a quit part way through a multi-frame
        // gesture stops the rest of its frames.
        for (int i = 0; i < count && !Ended; i++)
        {
            Engine.Frame();
            // QuitRequested is checked after each frame. Once Ended is set, this loop and every
            // later one stop, so the notice prints only once.
            if (Engine.QuitRequested) { Ended = true; output.WriteLine("(the game quit)"); }
        }
    }

    private Camera ScreenCamera()
    {
        // Takes the first active object with a tk2dCamera, in Engine.Objects order, and returns
        // null when there is none.
        tk2dCamera cam = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<tk2dCamera>()).FirstOrDefault(c => c != null);
        return cam == null ? null : cam.ScreenCamera;
    }

    private Vector2 Screen(Vector2 world)
    {
        Camera cam = ScreenCamera();
        // With no active camera, world coordinates pass through unchanged as screen coordinates.
        return cam == null ? world : (Vector2)cam.WorldToScreenPoint(world);
    }

    private static Touch Finger(int id, Vector2 position, TouchPhase phase, Vector2 delta)
    {
        // Every synthetic touch claims one engine frame step as its deltaTime, matching the single
        // frame each touch state is held for.
        return new Touch { fingerId = id, position = position, phase = phase, deltaPosition = delta, deltaTime = Engine.FrameStep };
    }

    private void Tap(Vector2 world)
    {
        Vector2 p = Screen(world);
        // A tap is Began then Ended at the same screen point, one frame each.
        Input.SetTouches(Finger(0, p, TouchPhase.Began, Vector2.zero)); Frames(1);
        Input.SetTouches(Finger(0, p, TouchPhase.Ended, Vector2.zero)); Frames(1);
    }

    /// <summary>
    /// The number of Moved frames in a drag or box, so each of those gestures spans MoveFrames + 2
    /// frames.
    /// </summary>
    private const int MoveFrames = 10;

    private void Drag(Vector2 from, Vector2 to)
    {
        // The path is cut into equal screen-space steps. From screen (0,0) to (100,50) the step is
        // (10,5), and the Moved frames go (10,5), (20,10) … (100,50), so the last Moved position
        // already equals the end point.
        Vector2 a = Screen(from), b = Screen(to), step = (b - a) / MoveFrames;
        Input.SetTouches(Finger(0, a, TouchPhase.Began, Vector2.zero)); Frames(1);
        for (int i = 1; i <= MoveFrames; i++) { Input.SetTouches(Finger(0, a + step * i, TouchPhase.Moved, step)); Frames(1); }
        Input.SetTouches(Finger(0, b, TouchPhase.Ended, Vector2.zero)); Frames(1);
    }

    private void Box(Vector2 from, Vector2 to)
    {
        Vector2 a = Screen(from), b = Screen(to), step = (b - a) / MoveFrames;
        // Box is a two-finger gesture. Finger 0 holds still at the start point while finger 1
        // travels to the end point, and both begin and end together.
        Input.SetTouches(Finger(0, a, TouchPhase.Began, Vector2.zero), Finger(1, a, TouchPhase.Began, Vector2.zero)); Frames(1);
        for (int i = 1; i <= MoveFrames; i++)
        {
            Input.SetTouches(Finger(0, a, TouchPhase.Stationary, Vector2.zero), Finger(1, a + step * i, TouchPhase.Moved, step)); Frames(1);
        }
        Input.SetTouches(Finger(0, a, TouchPhase.Ended, Vector2.zero), Finger(1, b, TouchPhase.Ended, Vector2.zero)); Frames(1);
    }

    private void Fingers(int count)
    {
        // Fingers are placed in screen coordinates, not world ones, starting at the screen centre
        // and spaced 40 pixels to the right. "fingers 3" touches at +0, +40 and +80, holds one
        // frame, then lifts all of them.
        Vector2 middle = new Vector2(Camera.ScreenWidth / 2, Camera.ScreenHeight / 2);
        Input.SetTouches(Enumerable.Range(0, count).Select(i => Finger(i, middle + new Vector2(40 * i, 0), TouchPhase.Began, Vector2.zero)).ToArray()); Frames(1);
        Input.SetTouches(Enumerable.Range(0, count).Select(i => Finger(i, middle + new Vector2(40 * i, 0), TouchPhase.Ended, Vector2.zero)).ToArray()); Frames(1);
    }

    private void Click(Vector2 world)
    {
        // Mouse button 0 is clicked at the converted point and consumed by the single frame that
        // follows.
        Input.SetMouseClick(Screen(world), 0);
        Frames(1);
    }

    private void Press(string name)
    {
        // Finds the first active object with this exact name that carries a tk2dButton. Inactive
        // objects with the same name are ignored.
        tk2dButton button = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy)
            .Select(o => o.GetComponent<tk2dButton>()).FirstOrDefault(b => b != null);
        if (button == null) { output.WriteLine("no active button named " + name); return; }
        // Triggers the button directly, with no touch or click position involved, then lets one
        // frame run.
        button.Press();
        Frames(1);
    }

    /// <summary>The scene, then each active object with a text or a sprite; ground and fog only when named.</summary>
    public void Show(string filter)
    {
        // The scene is marked "(paused)" whenever Time.timeScale is exactly 0.
        output.WriteLine("scene: " + Engine.ActiveScene + (Time.timeScale == 0 ? " (paused)" : ""));
        // Iterates a snapshot of the object list.
        foreach (GameObject o in Engine.Objects.ToList())
        {
            if (!o.activeInHierarchy) continue;
            string line = Describe(o);
            if (line == null) continue;
            bool hidden = o.GetComponent<GroundItem>() != null || o.GetComponent<WarFogSprite>() != null;
            // With no filter, ground tiles and fog sprites are skipped. With a filter, only lines
            // containing it (ignoring case) are printed, and ground and fog then count too; "show
            // fog" is an example.
            if (filter.Length == 0 ? hidden : !line.Contains(filter, StringComparison.OrdinalIgnoreCase)) continue;
            output.WriteLine(line);
            AudioSource audio = o.GetComponent<AudioSource>();
            // A printed object's one-shot sound list is emptied. Each printed audio line therefore
            // lists only the sounds played since that object was last printed; objects filtered
            // out keep their list.
            if (audio != null) audio.oneShots.Clear();
        }
    }

    /// <summary>
    /// Text takes precedence over a sprite, and a sprite over audio. Returning null means the
    /// object is not listed at all.
    /// </summary>
    private static string Describe(GameObject o)
    {
        Vector3 p = o.transform.position;
        // Positions are shown with at most two decimals: 4.5 prints as "4.5" and 3.14159 as
        // "3.14".
        string where = o.name + " (" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.##", CultureInfo.InvariantCulture) + ")";
        tk2dTextMesh text = o.GetComponent<tk2dTextMesh>();
        // Newlines are escaped so every object stays on one output line.
        if (text != null) return where + " text \"" + text.text.Replace("\n", "\\n") + "\"" + Alpha(text.color);
        tk2dBaseSprite sprite = o.GetComponent<tk2dBaseSprite>();
        if (sprite != null && sprite.CurrentSprite != null) return where + " sprite \"" + sprite.CurrentSprite.name + "\"" + Alpha(sprite.color) + Scale(sprite.scale);
        AudioSource audio = o.GetComponent<AudioSource>();
        if (audio != null)
        {
            string played = audio.oneShots.Count > 0 ? " sounds " + string.Join(", ", audio.oneShots) : "";
            string playing = audio.isPlaying && audio.clip != null ? " plays \"" + audio.clip.name + "\"" : "";
            // An audio-only object is listed only while it plays a clip or has one-shots recorded.
            return playing.Length + played.Length == 0 ? null : where + " audio" + playing + played;
        }
        return null;
    }

    /// <summary>A sprite's width when drawn shorter or longer (a health or progress bar).</summary>
    private static string Scale(Vector3 s) { return s.x != 1 ? " scale " + s.x.ToString("0.##", CultureInfo.InvariantCulture) : ""; }

    /// <summary>
    /// Alpha is printed only when below 1, so fully opaque items show no alpha.
    /// </summary>
    private static string Alpha(Color c) { return c.a < 1 ? " alpha " + c.a.ToString("0.##", CultureInfo.InvariantCulture) : ""; }
}
