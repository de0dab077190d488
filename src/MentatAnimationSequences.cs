/*
 * Builds and plays out a timed list of face frames for the talking advisor. Each FrameInfo names
 * an eye sprite and a mouth sprite, how many seconds to show them, and which text line to display,
 * where -1 means none. CreateAnimation starts with fixed opening frames, then adds one template
 * per phrase chosen by the phrase's length, copying the template so each copy can carry that
 * phrase's index, and finishes with a closing frame. All state is static: one frame list and one
 * cursor, shared by the playback loop (GetNextFrame) and skip input (GoToNextFrase), so building a
 * new animation resets playback for every caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FrameInfo
{
    public string eyes;
    public string mouth;
    public float duration;
    /// <summary>
    /// The initializer is always overwritten by the constructor, whose own default is also 0.
    /// </summary>
    public int textID = 0;

    public FrameInfo(string eyes, string mouth, float duration, int textID = 0)
    {
        this.eyes = eyes;
        this.mouth = mouth;
        this.duration = duration;
        this.textID = textID;
    }
}

public static class MentatAnimationSeqences
{
    /// <summary>
    /// Index of the next frame GetNextFrame will return, not of the one on screen.
    /// </summary>
    static Int32 frame;

    /// <summary>
    /// Opening frames, all textID -1, so they show no text; total 0.126 + 0.025 + 0.55 + 0.025 =
    /// 0.726 s.
    /// </summary>
    static List<FrameInfo> start = new List<FrameInfo>()
    {
        new FrameInfo("eyes 1", "rot 1", 0.6f - 0.474f, -1 ),
        new FrameInfo("eyes 4", "rot 1", 0.025f, -1 ),
        new FrameInfo("eyes 5", "rot 1", 0.25f + 0.3f, -1 ),
        new FrameInfo("eyes 4", "rot 1", 0.025f, -1 ),
    };

    /// <summary>
    /// Template used as longFrase; its default textID 0 is replaced on every copy by SetTextID.
    /// </summary>
    static List<FrameInfo> frase1 = new List<FrameInfo>()
    {
        new FrameInfo("eyes 3", "rot 1",    0.3f + 0.35f ),
        new FrameInfo("eyes 3", "rot 2",    0.025f ),
        new FrameInfo("eyes 3", "rot 5",    0.1f + 0.025f ),
        new FrameInfo("eyes 3", "rot 2",    0.15f ),

        new FrameInfo("eyes 1", "rot 2",    0.3f ),
        new FrameInfo("eyes 1", "rot 4",    0.1f + 0.325f ),
        new FrameInfo("eyes 1", "rot 1",    0.2f ),
        new FrameInfo("eyes 1", "rot 3",    0.1f + 0.075f ),
        new FrameInfo("eyes 1", "rot 1",    0.2f ),
        new FrameInfo("eyes 1", "rot 2",    0.2f ),
        new FrameInfo("eyes 1", "rot 4",    0.1f + 0.125f ),
        new FrameInfo("eyes 1", "rot 2",    0.1f + 0.075f ),
        new FrameInfo("eyes 1", "rot 5",    0.025f + 0.1f ),
        new FrameInfo("eyes 1", "rot 3",    0.1f + 0.075f ),
        new FrameInfo("eyes 1", "rot 1",    0.1f + 0.275f ),
        new FrameInfo("eyes 1", "rot 3",    0.025f + 0.1f ),
        new FrameInfo("eyes 4", "rot 3",    0.025f + 0.05f ),
        new FrameInfo("eyes 4", "rot 5",    0.25f ),
        new FrameInfo("eyes 4", "rot 4",    0.15f + 0.05f ),
        new FrameInfo("eyes 4", "rot 1",    0.025f + 0.475f ),
        new FrameInfo("eyes 4", "rot 3",    0.075f + 0.1f ),
        new FrameInfo("eyes 4", "rot 2",    0.1f + 0.075f ),
        new FrameInfo("eyes 4", "rot 1",    0.325f + 0.225f ),
        new FrameInfo("eyes 4", "rot 3",    0.125f + 0.025f ),
        new FrameInfo("eyes 4", "rot 2",    0.025f ),
        new FrameInfo("eyes 1", "rot 2",    0.2f ),
        new FrameInfo("eyes 1", "rot 1",    1.5f + 0.25f ),

        new FrameInfo("eyes 3", "rot 1",    0.5f + 3.3f ),

        new FrameInfo("eyes 4", "rot 1",    0.35f + 0.075f ),
        new FrameInfo("eyes 5", "rot 1",    0.15f + 0.275f ),
        new FrameInfo("eyes 4", "rot 1",    0.025f ),
        new FrameInfo("eyes 3", "rot 1",    0.25f + 1.45f ),
    };

    /// <summary>
    /// Template used as normalFrase; the literal 1s are replaced on copy as well. The entry 0.35 +
    /// -0.325 yields 0.025 s.
    /// </summary>
    static List<FrameInfo> frase2 = new List<FrameInfo>()
    {
        new FrameInfo("eyes 3", "rot 4",    0.1f + 0.05f, 1 ),
        new FrameInfo("eyes 3", "rot 3",    0.075f + 0.025f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.1f + 0.025f, 1 ),
        new FrameInfo("eyes 1", "rot 1",    0.3f + 0.05f, 1 ),
        new FrameInfo("eyes 4", "rot 1",    0.025f, 1 ),
        new FrameInfo("eyes 5", "rot 1",    0.05f + 0.05f, 1 ),
        new FrameInfo("eyes 5", "rot 2",    0.099f + 0.276f, 1 ),
        new FrameInfo("eyes 5", "rot 3",    0.075f, 1 ),
        new FrameInfo("eyes 4", "rot 3",    0.025f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.1f, 1 ),
        new FrameInfo("eyes 1", "rot 2",    0.125f + 0.225f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.05f + 0.075f, 1 ),
        new FrameInfo("eyes 1", "rot 4",    0.05f + 0.175f, 1 ),
        new FrameInfo("eyes 1", "rot 1",    0.125f + 0.05f, 1 ),
        new FrameInfo("eyes 1", "rot 4",    0.05f + 0.125f, 1 ),
        new FrameInfo("eyes 1", "rot 5",    0.125f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.1f + 0.075f, 1 ),
        new FrameInfo("eyes 1", "rot 4",    0.125f + 0.1f, 1 ),
        new FrameInfo("eyes 5", "rot 4",    0.05f + 0.075f, 1 ),
        new FrameInfo("eyes 5", "rot 5",    0.1f + 0.05f, 1 ),
        new FrameInfo("eyes 5", "rot 2",    0.075f + 0.05f, 1 ),
        new FrameInfo("eyes 4", "rot 2",    0.025f, 1 ),
        new FrameInfo("eyes 1", "rot 5",    0.05f + 0.075f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.075f, 1 ),
        new FrameInfo("eyes 1", "rot 1",    0.125f + 0.525f, 1 ),

        new FrameInfo("eyes 2", "rot 1",    0.5f + 1.62f, 1 ),

        new FrameInfo("eyes 4", "rot 1",    0.025f, 1 ),
        new FrameInfo("eyes 5", "rot 1",    0.325f + 0.025f, 1 ),
        new FrameInfo("eyes 4", "rot 1",    0.35f + -0.325f, 1 ),
        new FrameInfo("eyes 3", "rot 1",    0.775f + 1.45f, 1 ),
    };

    /// <summary>
    /// Template used as shortFrase. Its final 0 s frame makes Mentat's wait loop exit without
    /// yielding, so the next frame's sprites replace it within the same game frame.
    /// </summary>
    static List<FrameInfo> frase3 = new List<FrameInfo>()
    {
        new FrameInfo("eyes 3", "rot 4",    0.075f + 0.275f, 2 ),
        new FrameInfo("eyes 3", "rot 3",    0.1f + 0.125f, 2 ),
        new FrameInfo("eyes 3", "rot 5",    0.075f + 0.05f, 2 ),
        new FrameInfo("eyes 3", "rot 3",    0.1f + 0.075f, 2 ),
        new FrameInfo("eyes 3", "rot 4",    0.225f + 0.1f, 2 ),
        new FrameInfo("eyes 3", "rot 3",    0.025f + 0.075f, 2 ),

        new FrameInfo("eyes 1", "rot 3",    0.225f + 0.2f, 2 ),
        new FrameInfo("eyes 1", "rot 5",    0.275f, 2 ),
        new FrameInfo("eyes 1", "rot 2",    0.1f + 0.075f, 2 ),
        new FrameInfo("eyes 1", "rot 4",    0.05f + 0.125f, 2 ),
        new FrameInfo("eyes 1", "rot 5",    0.1f + 0.025f, 2 ),
        new FrameInfo("eyes 1", "rot 1",    0.2f + 0.25f, 2 ),
        new FrameInfo("eyes 1", "rot 2",    0.1f + 0.075f, 2 ),
        new FrameInfo("eyes 1", "rot 3",    0.125f + 0.175f, 2 ),
        new FrameInfo("eyes 1", "rot 4",    0.075f + 0.1f, 2 ),
        new FrameInfo("eyes 1", "rot 2",    0.025f + 0.1f, 2 ),
        new FrameInfo("eyes 1", "rot 1",    0f, 2 ),
    };

    /// <summary>
    /// Opening frames followed by three phrases with fixed text indices 0, 1 and 2 and durations
    /// already added up; CreateAnimation does not read this list.
    /// </summary>
    static List<FrameInfo> introduction = new List<FrameInfo>()
    {
        new FrameInfo("eyes 1", "rot 1",    0.126f, -1 ),
        new FrameInfo("eyes 4", "rot 1",    0.025f, -1 ),
        new FrameInfo("eyes 5", "rot 1",    0.55f, -1 ),
        new FrameInfo("eyes 4", "rot 1",    0.025f, -1 ),

        new FrameInfo("eyes 3", "rot 1",    0.65f, 0 ),
        new FrameInfo("eyes 3", "rot 2",    0.025f, 0 ),
        new FrameInfo("eyes 3", "rot 5",    0.125f, 0 ),
        new FrameInfo("eyes 3", "rot 2",    0.15f, 0 ),
        new FrameInfo("eyes 1", "rot 2",    0.3f, 0 ),
        new FrameInfo("eyes 1", "rot 4",    0.425f, 0 ),
        new FrameInfo("eyes 1", "rot 1",    0.2f, 0 ),
        new FrameInfo("eyes 1", "rot 3",    0.175f, 0 ),
        new FrameInfo("eyes 1", "rot 1",    0.2f, 0 ),
        new FrameInfo("eyes 1", "rot 2",    0.2f, 0 ),
        new FrameInfo("eyes 1", "rot 4",    0.225f, 0 ),
        new FrameInfo("eyes 1", "rot 2",    0.175f, 0 ),
        new FrameInfo("eyes 1", "rot 5",    0.125f, 0 ),
        new FrameInfo("eyes 1", "rot 3",    0.175f, 0 ),
        new FrameInfo("eyes 1", "rot 1",    0.375f, 0 ),
        new FrameInfo("eyes 1", "rot 3",    0.125f, 0 ),
        new FrameInfo("eyes 4", "rot 3",    0.075f, 0 ),
        new FrameInfo("eyes 4", "rot 5",    0.25f, 0 ),
        new FrameInfo("eyes 4", "rot 4",    0.2f, 0 ),
        new FrameInfo("eyes 4", "rot 1",    0.5f, 0 ),
        new FrameInfo("eyes 4", "rot 3",    0.175f, 0 ),
        new FrameInfo("eyes 4", "rot 2",    0.175f, 0 ),
        new FrameInfo("eyes 4", "rot 1",    0.55f, 0 ),
        new FrameInfo("eyes 4", "rot 3",    0.15f, 0 ),
        new FrameInfo("eyes 4", "rot 2",    0.025f, 0 ),
        new FrameInfo("eyes 1", "rot 2",    0.2f, 0 ),
        new FrameInfo("eyes 1", "rot 1",    1.75f, 0 ),
        new FrameInfo("eyes 3", "rot 1",    3.8f, 0 ),
        new FrameInfo("eyes 4", "rot 1",    0.425f, 0 ),
        new FrameInfo("eyes 5", "rot 1",    0.425f, 0 ),
        new FrameInfo("eyes 4", "rot 1",    0.025f, 0 ),
        new FrameInfo("eyes 3", "rot 1",    1.7f, 0 ),

        new FrameInfo("eyes 3", "rot 4",    0.15f, 1 ),
        new FrameInfo("eyes 3", "rot 3",    0.1f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.125f, 1 ),
        new FrameInfo("eyes 1", "rot 1",    0.35f, 1 ),
        new FrameInfo("eyes 4", "rot 1",    0.025f, 1 ),
        new FrameInfo("eyes 5", "rot 1",    0.1f, 1 ),
        new FrameInfo("eyes 5", "rot 2",    0.375f, 1 ),
        new FrameInfo("eyes 5", "rot 3",    0.075f, 1 ),
        new FrameInfo("eyes 4", "rot 3",    0.025f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.1f, 1 ),
        new FrameInfo("eyes 1", "rot 2",    0.35f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.125f, 1 ),
        new FrameInfo("eyes 1", "rot 4",    0.225f, 1 ),
        new FrameInfo("eyes 1", "rot 1",    0.175f, 1 ),
        new FrameInfo("eyes 1", "rot 4",    0.175f, 1 ),
        new FrameInfo("eyes 1", "rot 5",    0.125f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.175f, 1 ),
        new FrameInfo("eyes 1", "rot 4",    0.225f, 1 ),
        new FrameInfo("eyes 5", "rot 4",    0.125f, 1 ),
        new FrameInfo("eyes 5", "rot 5",    0.15f, 1 ),
        new FrameInfo("eyes 5", "rot 2",    0.125f, 1 ),
        new FrameInfo("eyes 4", "rot 2",    0.025f, 1 ),
        new FrameInfo("eyes 1", "rot 5",    0.125f, 1 ),
        new FrameInfo("eyes 1", "rot 3",    0.075f, 1 ),
        new FrameInfo("eyes 1", "rot 1",    0.65f, 1 ),
        new FrameInfo("eyes 2", "rot 1",    2.12f, 1 ),
        new FrameInfo("eyes 4", "rot 1",    0.025f, 1 ),
        new FrameInfo("eyes 5", "rot 1",    0.35f, 1 ),
        new FrameInfo("eyes 4", "rot 1",    0.025f, 1 ),
        new FrameInfo("eyes 3", "rot 1",    2.225f, 1 ),

        new FrameInfo("eyes 3", "rot 4",    0.35f, 2 ),
        new FrameInfo("eyes 3", "rot 3",    0.225f, 2 ),
        new FrameInfo("eyes 3", "rot 5",    0.125f, 2 ),
        new FrameInfo("eyes 3", "rot 3",    0.175f, 2 ),
        new FrameInfo("eyes 3", "rot 4",    0.325f, 2 ),
        new FrameInfo("eyes 3", "rot 3",    0.1f, 2 ),
        new FrameInfo("eyes 1", "rot 3",    0.425f, 2 ),
        new FrameInfo("eyes 1", "rot 5",    0.275f, 2 ),
        new FrameInfo("eyes 1", "rot 2",    0.175f, 2 ),
        new FrameInfo("eyes 1", "rot 4",    0.175f, 2 ),
        new FrameInfo("eyes 1", "rot 5",    0.125f, 2 ),
        new FrameInfo("eyes 1", "rot 1",    0.45f, 2 ),
        new FrameInfo("eyes 1", "rot 2",    0.175f, 2 ),
        new FrameInfo("eyes 1", "rot 3",    0.3f, 2 ),
        new FrameInfo("eyes 1", "rot 4",    0.175f, 2 ),
        new FrameInfo("eyes 1", "rot 2",    0.125f, 2 ),
        new FrameInfo("eyes 1", "rot 1",    0f, 2 ),
    };

    /// <summary>
    /// Used for phrases with no space; four frames lasting 0.225 + 0.125 + 0.175 + 0.325 = 0.85 s.
    /// </summary>
    static List<FrameInfo> oneWord = new List<FrameInfo>()
    {
        new FrameInfo("eyes 3", "rot 3",    0.1f + 0.125f, 2 ),
        new FrameInfo("eyes 3", "rot 5",    0.125f, 2 ),
        new FrameInfo("eyes 3", "rot 3",    0.1f + 0.075f, 2 ),
        new FrameInfo("eyes 3", "rot 4",    0.225f + 0.1f, 2 ),
    };

    /// <summary>
    /// These three are the same list instances as frase3, frase2 and frase1, so only copying keeps
    /// SetTextID from rewriting the templates.
    /// </summary>
    static List<FrameInfo> shortFrase = frase3;

    static List<FrameInfo> normalFrase = frase2;

    static List<FrameInfo> longFrase = frase1;

    /// <summary>
    /// Rebuilt in place by CreateAnimation; cleared, never replaced.
    /// </summary>
    static List<FrameInfo> mixedSpeach = new List<FrameInfo>();

    /// <summary>
    /// Creates a new FrameInfo for each entry so later textID changes touch only the copies.
    /// </summary>
    static FrameInfo[] MakeCopy(List<FrameInfo> speach)
    {
        FrameInfo[] newFrase = new FrameInfo[speach.Count];

        for (int i = 0; i < speach.Count; i++)
        {
            newFrase[i] = new FrameInfo(
                speach[i].eyes,
                speach[i].mouth,
                speach[i].duration,
                speach[i].textID);
        }

        return newFrase;
    }

    /// <summary>
    /// Overwrites every frame's textID, including any -1.
    /// </summary>
    static void SetTextID(FrameInfo[] speach, int ID)
    {
        for (int i = 0; i < speach.Length; i++)
        {
            speach[i].textID = ID;
        }
    }

    /// <summary>
    /// Phrases are matched in order: no space, then at least 74 characters, then at least 50, else
    /// short. For example "Yes" gets oneWord, an 80-character sentence frase1, a 60-character one
    /// frase2 and a 30-character one frase3. An empty string has no space and gets oneWord; a null
    /// entry throws. The opening frames are added by reference, and nothing in this class writes to
    /// them.
    /// </summary>
    public static void CreateAnimation(string[] frases)
    {
        mixedSpeach.Clear();

        mixedSpeach.AddRange(start);

        for (int i = 0; i < frases.Length; i++)
        {
            //short speak
            if (!frases[i].Contains(" "))
            {
                var short_frase = MakeCopy(oneWord);

                SetTextID(short_frase, i);

                mixedSpeach.AddRange(short_frase);
            }
            //very-very long speak
            else if (frases[i].Length >= 74)
            {
                var long_frase = MakeCopy(longFrase);

                SetTextID(long_frase, i);

                mixedSpeach.AddRange(long_frase);
            }
            //long speak
            else if (frases[i].Length >= 50)
            {
                var normal_frase = MakeCopy(normalFrase);

                SetTextID(normal_frase, i);

                mixedSpeach.AddRange(normal_frase);
            }
            //short speak
            else
            {
                var short_frase = MakeCopy(shortFrase);

                SetTextID(short_frase, i);

                mixedSpeach.AddRange(short_frase);
            }
        }

        // Closing frame with zero duration that keeps the last phrase's index; with an empty array
        // its textID is -1.
        mixedSpeach.Add(new FrameInfo("eyes 1", "rot 1", 0.0f, frases.Length-1));

        // Without this reset, playback would continue from the previous animation's cursor
        // position.
        ResetFrame();
    }

    public static void ResetFrame()
    {
        frame = 0;
    }

    /// <summary>
    /// Not range-checked: values at or past the count make GetNextFrame return null, and a negative
    /// value makes it throw.
    /// </summary>
    public static void SetFrame(int _frame)
    {
        frame = _frame;
    }

    public static int GetFrame()
    {
        return frame;
    }

    /// <summary>
    /// The List indexer throws when no animation has been built.
    /// </summary>
    public static FrameInfo GetFirstFrame()
    {
        return mixedSpeach[0];
    }

    public static FrameInfo GetLastFrame()
    {
        return mixedSpeach[mixedSpeach.Count - 1];
    }

    public static FrameInfo GetNextFrame()
    {
        // Only logs; with an empty list and the cursor at 0, the return below yields null.
        if (mixedSpeach.Count == 0)
        {
            Debug.LogError("[MentatAnimationSeqences] Animation not created");
        }

        // Post-increment leaves frame pointing at the frame after the one returned, so the frame
        // on screen is frame - 1. Returns null once every frame has been handed out, which ends
        // the playback loop in Mentat.
        return frame >= mixedSpeach.Count ? null : mixedSpeach[frame++];
    }

    /// <summary>
    /// Moves the cursor to the first frame whose textID differs from the displayed one. With the
    /// cursor at 3 (opening frame 2 on screen), the clamp gives 2 with textID -1; the scan stops at
    /// 4, the first frame of phrase 0, which plays next. In the last phrase, the closing frame
    /// shares its textID, so the scan runs to the end and the clamp lands on the closing frame.
    /// </summary>
    public static void GoToNextFrase()
    {
        if (mixedSpeach.Count == 0)
        {
            return;
        }

        // The frame on screen is frame - 1 (GetNextFrame has already advanced); the clamp keeps
        // the index in range before the first frame and after the last.
        frame = Mathf.Clamp(frame - 1, 0, mixedSpeach.Count - 1);

        Debug.Log("frame: " + frame + " mixedSpeach.count: " + mixedSpeach.Count);

        // Phrase index of the displayed frame; every frame of one phrase carries the same value.
        int curTextID = mixedSpeach[frame].textID;

        int i = 0;

        for (i = frame; i < mixedSpeach.Count; i++)
        {
            if (mixedSpeach[i].textID != curTextID)
                break;
        }

        // The clamp covers a scan that ran off the end, leaving the closing frame to be returned
        // next.
        frame = Mathf.Clamp(i, 0, mixedSpeach.Count-1);
    }
}
