// Stand-in for UnityEngine's AudioSource, AudioClip, AudioReverbFilter and AudioSettings: not Unity's code.
// No sound is made: sources only keep their clip, settings and what plays until when.
using System;

namespace UnityEngine
{
    // A sound asset with no sample data: only its length, as a sample count at a sample rate.
    public sealed class AudioClip : Object
    {
        public int samples { get; }
        public int frequency { get; }

        public AudioClip(string name, float seconds = 1f, int frequency = 44100)
        {
            this.name = name;
            this.frequency = frequency;
            samples = (int)(seconds * frequency);
        }

        internal double Seconds => (double)samples / frequency;
    }

    public sealed class AudioSource : Behaviour
    {
        // The clip started by Play/PlayScheduled and its start on the DSP clock; a copy made by
        // Instantiate is silent.
        [NonSerialized] private AudioClip playingClip;
        [NonSerialized] private double playStart;
        // When the last one-shot still sounding ends.
        [NonSerialized] private double oneShotEnd = double.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }

        // True from Play (or a scheduled start) until the clip ends, and while a one-shot sounds.
        public bool isPlaying
        {
            get
            {
                double now = AudioSettings.dspTime;
                bool clipPlaying = playingClip != null && now < playStart + playingClip.Seconds;
                return clipPlaying || now < oneShotEnd;
            }
        }

        public void Play()
        {
            PlayScheduled(AudioSettings.dspTime);
        }

        // Starts clip at the given time on the DSP clock.
        public void PlayScheduled(double time)
        {
            playingClip = clip;
            playStart = time;
        }

        // Stops the clip and any one-shots.
        public void Stop()
        {
            playingClip = null;
            oneShotEnd = double.NegativeInfinity;
        }

        // Plays a clip over whatever plays, leaving the clip property alone.
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            double end = AudioSettings.dspTime + clip.Seconds;
            if (end > oneShotEnd)
            {
                oneShotEnd = end;
            }
        }
    }

    public sealed class AudioReverbFilter : Behaviour
    {
    }

    public sealed class AudioSettings
    {
        // The audio clock in seconds: unscaled frame time, as no device runs.
        public static double dspTime => Time.unscaledTime;
    }
}
