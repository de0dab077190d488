// Stand-in for Unity's audio (not the real library): silent placeholder clips with a name and a
// length, and sources that know what they play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Placeholder(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        private float endsAt;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        /// <summary>The last 20 clips started with PlayOneShot, newest last; the host reads and clears it.</summary>
        public readonly List<string> oneShots = new List<string>();

        public bool isPlaying
        {
            get { return endsAt > 0 && (loop || Time.realtimeSinceStartup < endsAt); }
        }

        public void Play()
        {
            endsAt = clip == null ? 0 : Time.realtimeSinceStartup + clip.length;
        }

        public void Stop() { endsAt = 0; }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            oneShots.Add(oneShot.name);
            if (oneShots.Count > 20) oneShots.RemoveAt(0);
        }
    }
}
