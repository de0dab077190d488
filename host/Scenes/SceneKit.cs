// Helpers the scene builders use to lay out objects as the editor's scenes would hold them.
using System;
using System.Linq;
using UnityEngine;

public static class SceneKit
{
    /// <summary>
    /// The object is parented first, and then its world position is set to (x, y, 0), so x and y
    /// are scene coordinates, not offsets from the parent. An inactive object is switched off last.
    /// </summary>
    public static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, 0);
        if (!active) go.SetActive(false);
        return go;
    }

    public static tk2dSprite Sprite(GameObject go, string spriteName)
    {
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        sprite.SetSprite(spriteName);
        return sprite;
    }

    public static tk2dTextMesh Text(GameObject go, string text)
    {
        tk2dTextMesh mesh = go.AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    /// <summary>A labelled button whose press sends message to target.</summary>
    public static tk2dButton Button(string label, float x, float y, GameObject parent, GameObject target, string message, bool active = true)
    {
        // The label is used both as the object's name and as its text. A null target is allowed;
        // several callers then point the button at itself.
        GameObject go = Obj(label, x, y, parent, active);
        Text(go, label);
        tk2dButton button = go.AddComponent<tk2dButton>();
        button.targetObject = target;
        button.messageName = message;
        return button;
    }

    public static tk2dCamera Camera(float x, float y, float zoom)
    {
        GameObject go = Obj("Main Camera", x, y);
        // Obj placed it at z 0; moving it to z -10 puts the camera in front of everything built at
        // z 0.
        go.transform.position = new Vector3(x, y, -10);
        go.AddComponent<Camera>().zoom = zoom;
        return go.AddComponent<tk2dCamera>();
    }

    /// <summary>One silent placeholder clip per value of the enum, named after it, in enum order.</summary>
    public static AudioClip[] Clips<TEnum>(float length) where TEnum : struct, Enum
    {
        // Enum.GetNames lists names by their underlying values, so clip i matches value i when the
        // enum counts up from 0.
        return Enum.GetNames(typeof(TEnum)).Select(n => AudioClip.Placeholder(n, length)).ToArray();
    }

    public static SoundMainMenu SoundMainMenu()
    {
        // Each scene builds its own sound object: three 0.3-second select clips and a 1-second
        // scream.
        GameObject go = Obj("Sound Main Menu");
        SoundMainMenu sound = go.AddComponent<SoundMainMenu>();
        sound.audioSource = go.AddComponent<AudioSource>();
        sound.menuSelect = AudioClip.Placeholder("MenuSelect", 0.3f);
        sound.positiveSelect = AudioClip.Placeholder("PositiveSelect", 0.3f);
        sound.invalidSelect = AudioClip.Placeholder("InvalidSelect", 0.3f);
        sound.scream = AudioClip.Placeholder("Scream", 1f);
        return sound;
    }

    /// <summary>The mentat's face and text under go_mentat; the briefing's buttons are set by the caller.</summary>
    public static Mentat Mentat(GameObject holder, tk2dCamera cam, bool faceActive)
    {
        // The eyes and mouth start on the first Atreides frames. The text sits at (-15, -6), and
        // all three hang under go_mentat, so faceActive shows or hides them together.
        Mentat mentat = holder.AddComponent<Mentat>();
        mentat.cam_camera = cam;
        mentat.go_mentat = Obj("Mentat Face", 0, 2, holder, faceActive);
        mentat.sp_eyes = Sprite(Obj("Mentat Eyes", 0, 4, mentat.go_mentat), "Atreides eyes 1");
        mentat.sp_mouth = Sprite(Obj("Mentat Mouth", 0, 3, mentat.go_mentat), "Atreides rot 1");
        mentat.tm_text = Text(Obj("Mentat Text", -15, -6, mentat.go_mentat), "");
        return mentat;
    }
}
