// Stand-in for the parts of the 2D Toolkit that src does not hold (not the real library): blank
// placeholder sprites whose collection knows every sprite name asked for, text meshes,
// animators with named clips, the camera and buttons.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData
{
    /// <summary>The one collection of placeholder sprites: a name asked for gets an id.</summary>
    public static readonly tk2dSpriteCollectionData Placeholders = new tk2dSpriteCollectionData();

    private readonly List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();
    private readonly Dictionary<string, int> ids = new Dictionary<string, int>();

    public int GetSpriteIdByName(string name)
    {
        if (name == null) return -1;
        // An unknown name is added on the spot with the next id, so every name resolves, unlike a
        // 2D Toolkit collection, which holds only the sprites built into it.
        if (!ids.TryGetValue(name, out int id))
        {
            id = definitions.Count;
            definitions.Add(new tk2dSpriteDefinition { name = name });
            ids[name] = id;
        }
        return id;
    }

    public tk2dSpriteDefinition Definition(int id)
    {
        return id >= 0 && id < definitions.Count ? definitions[id] : null;
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    private int _spriteId = -1;
    private Color _color = new Color(1, 1, 1, 1);
    private Vector3 _scale = Vector3.one;

    public tk2dSpriteCollectionData Collection { get { return tk2dSpriteCollectionData.Placeholders; } }
    public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public tk2dSpriteDefinition CurrentSprite { get { return Collection.Definition(_spriteId); } }

    public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }

    public bool SetSprite(string spriteName)
    {
        _spriteId = Collection.GetSpriteIdByName(spriteName);
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }
    public string name;
    public float fps = 10;
    /// <summary>Sprite names shown in turn; one blank frame when empty.</summary>
    public string[] frames = new string[0];
    public WrapMode wrapMode = WrapMode.Loop;

    public int FrameCount { get { return Math.Max(1, frames.Length); } }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public bool playAutomatically;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    private int defaultClipId;
    private tk2dSpriteAnimationClip current;
    private float clipTime;

    public int DefaultClipId { get { return defaultClipId; } set { defaultClipId = value; } }
    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

    void Start()
    {
        if (playAutomatically) Play();
    }

    public int GetClipIdByName(string name)
    {
        for (int i = 0; i < clips.Length; i++) if (clips[i].name == name) return i;
        return -1;
    }

    public void Play()
    {
        if (defaultClipId >= 0 && defaultClipId < clips.Length) Play(clips[defaultClipId]);
    }

    public void Play(string name)
    {
        int id = GetClipIdByName(name);
        if (id >= 0) Play(clips[id]);
    }

    private void Play(tk2dSpriteAnimationClip clip)
    {
        current = clip;
        clipTime = 0;
        ShowFrame(0);
    }

    public void Stop() { current = null; }

    public virtual void LateUpdate() { UpdateAnimation(Time.deltaTime); }

    public void UpdateAnimation(float deltaTime)
    {
        if (current == null) return;
        clipTime += deltaTime;
        int frame = (int)(clipTime * current.fps);
        if (current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && frame >= current.FrameCount)
        {
            tk2dSpriteAnimationClip done = current;
            current = null;
            if (AnimationCompleted != null) AnimationCompleted(this, done);
            return;
        }
        ShowFrame(frame % current.FrameCount);
    }

    private void ShowFrame(int frame)
    {
        if (current.frames.Length > 0 && Sprite != null) Sprite.SetSprite(current.frames[frame]);
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    /// <summary>World units one character takes.</summary>
    public const float CharWidth = 0.5f;
    private string _text = "";
    private Color _color = new Color(1, 1, 1, 1);

    public string text { get { return _text; } set { _text = value ?? ""; } }
    public Color color { get { return _color; } set { _color = value; } }

    /// <summary>
    /// Does nothing here, unlike 2D Toolkit, where Commit rebuilds the mesh so a changed text or
    /// color shows.
    /// </summary>
    public void Commit() { }

    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        // Width is a flat CharWidth per character and the bounds start at x 0, unlike 2D Toolkit,
        // which measures the string with its font.
        float width = (str ?? "").Length * CharWidth;
        return new Bounds(new Vector3(width / 2, 0, 0), new Vector3(width, 1, 0));
    }
}

public class tk2dCamera : MonoBehaviour
{
    public Camera ScreenCamera { get { return GetComponent<Camera>(); } }

    public float ZoomFactor
    {
        get { return ScreenCamera.zoom; }
        set { ScreenCamera.zoom = value; }
    }

    /// <summary>The visible area in world units.</summary>
    public Rect ScreenExtents { get { return ScreenCamera.WorldExtents; } }
}

/// <summary>A button: a press sends messageName to targetObject, and the sprite shows its state.</summary>
public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = "";
    public string buttonDownSprite = "button_down";
    public string buttonUpSprite = "button_up";
    public string buttonPressedSprite = "button_up";

    private bool pressed;

    /// <summary>What the player's finger does: the button takes it in its next Update (after the
    /// scene's Starts, as Unity's input), shows up and sends the message.</summary>
    public void Press()
    {
        if (gameObject.activeInHierarchy) pressed = true;
    }

    private void Update()
    {
        if (!pressed) return;
        pressed = false;
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null) sprite.SetSprite(buttonUpSprite);
        if (targetObject != null && messageName.Length > 0) targetObject.SendMessage(messageName);
    }
}
