/*
 * Provides static access to three scene audio sources (background loop, background intro and sound
 * effects), looked up by GameObject name on first use and cached in static fields, plus a reverb
 * filter on the effects object. Background music plays an optional intro, then a loop scheduled on
 * the DSP clock to start exactly when the intro ends. One-off jingles reuse the intro source.
 * Effects go through PlaySE or the throttled PlayOneSE, which reads a timer that Update advances
 * and that every effect play resets. Awake copies inspector clips into static fields, so an
 * instance must have woken before the shortcut methods are called.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static bool IsEnablePlaySE = true;

    static AudioSource audioSourceLoop;
    static AudioSource audioSourceIntro;
    static AudioSource audioSourceSE;

    /// <summary>
    /// GameObject.Find runs whenever the cache compares equal to null, which in Unity includes a
    /// destroyed source, so a reloaded scene's object is found again.
    /// </summary>
    static AudioSource AudioSourceLoop
    {
        get
        {
            if (audioSourceLoop == null)
            {
                audioSourceLoop = GameObject.Find("AudioBGM").GetComponent<AudioSource>();
            }
            return audioSourceLoop;
        }
    }

    static AudioSource AudioSourceIntro
    {
        get
        {
            if (audioSourceIntro == null)
            {
                audioSourceIntro = GameObject.Find("AudioBGMIntro").GetComponent<AudioSource>();
            }
            return audioSourceIntro;
        }
    }

    static AudioSource AudioSourceSE
    {
        get
        {
            if (audioSourceSE == null)
            {
                audioSourceSE = GameObject.Find("AudioSE").GetComponent<AudioSource>();
            }
            return audioSourceSE;
        }
    }

    static AudioReverbFilter audioReverbFilter;

    /// <summary>
    /// The filter is taken from the effects source's GameObject, so toggling reverb affects
    /// effects, not background music.
    /// </summary>
    static AudioReverbFilter AudioReverbFilter
    {
        get
        {
            if (audioReverbFilter == null)
            {
                audioReverbFilter = AudioSourceSE.gameObject.GetComponent<AudioReverbFilter>();
            }
            return audioReverbFilter;
        }
    }

    public static bool EnableReverb
    {
        get
        {
            return AudioReverbFilter.enabled;
        }
        set
        {
            AudioReverbFilter.enabled = value;
        }
    }

    [SerializeField]
    AudioClip decideSE;

    [SerializeField]
    AudioClip decideSELarge;

    [SerializeField]
    AudioClip cancelSE;

    static AudioClip DecideSE;

    static AudioClip DecideSELarge;

    static AudioClip CancelSE;

    /// <summary>
    /// Static copies let the static play methods reach clips that can only be assigned per instance
    /// in the inspector.
    /// </summary>
    void Awake()
    {
        DecideSE = decideSE;
        DecideSELarge = decideSELarge;
        CancelSE = cancelSE;
    }

    /// <summary>
    /// Both sources are stopped and reassigned first so a previous track never overlaps the new
    /// one; a null intro plays the loop immediately.
    /// </summary>
    public static void PlayBgm(AudioClip loop, AudioClip intro = null)
    {
        AudioSourceIntro.Stop();
        AudioSourceLoop.Stop();
        AudioSourceIntro.clip = intro;
        AudioSourceLoop.clip = loop;

        if (intro == null)
        {
            AudioSourceLoop.Play();
        }
        else
        {
            AudioSourceIntro.PlayScheduled(AudioSettings.dspTime);

            // The loop's start is offset by the intro length in seconds, samples divided by
            // frequency; for example 88200 samples at 44100 Hz starts the loop 2.0 s later. The
            // float cast keeps the fraction that integer division would drop.
            AudioSourceLoop.PlayScheduled(AudioSettings.dspTime + ((float)AudioSourceIntro.clip.samples / AudioSourceIntro.clip.frequency));
        }
    }

    /// <summary>
    /// Stops background music and plays the clip once on the intro source; the previous music does
    /// not resume by itself.
    /// </summary>
    public static void PlayME(AudioClip me)
    {
        AudioSourceIntro.Stop();
        AudioSourceLoop.Stop();
        AudioSourceIntro.clip = me;
        AudioSourceIntro.Play();
    }

    /// <summary>
    /// Muting leaves both sources playing silently, so a scheduled intro-to-loop handoff still
    /// happens on time while paused.
    /// </summary>
    public static void PauseBgm()
    {
        AudioSourceIntro.mute = true;
        AudioSourceLoop.mute = true;
    }

    public static void ResumeBgm()
    {
        AudioSourceIntro.mute = false;
        AudioSourceLoop.mute = false;
    }

    public static void DestroyBgm()
    {
        AudioSourceIntro.Stop();
        AudioSourceLoop.Stop();
        AudioSourceIntro.clip = null;
        AudioSourceLoop.clip = null;
    }

    public static void DestroySE()
    {
        AudioSourceSE.Stop();
        AudioSourceSE.clip = null;
    }

    /// <summary>
    /// The clip is stored on the source even though PlayOneShot is used, so PlayOneSE can tell
    /// which effect was started last.
    /// </summary>
    public static void PlaySE(AudioClip se)
    {
        if (IsEnablePlaySE)
        {
            time = 0;
            AudioSourceSE.clip = se;
            AudioSourceSE.PlayOneShot(se);
        }
    }

    /// <summary>
    /// Seconds since the last effect was started; reset by each effect play and increased each
    /// frame in Update.
    /// </summary>
    static float time;
    static bool isPauseIntro;
    /// <summary>
    /// Drops the request while the effects source is playing something other than the decide sound,
    /// or when less than 0.05 s has passed since the last effect; otherwise replaces whatever is
    /// playing.
    /// </summary>
    public static void PlayOneSE(AudioClip se)
    {
        if (AudioSourceSE.isPlaying)
        {
            if (AudioSourceSE.clip != DecideSE)
            {
                Debug.Log("PlayOther");
                return;
            }
        }

        if (time < 0.05f)
        {
            return;
        }

        if (IsEnablePlaySE)
        {
            // Stopping first cuts the previous one-shot so rapid decide presses do not stack on
            // top of each other.
            AudioSourceSE.Stop();
            time = 0;
            AudioSourceSE.clip = se;
            AudioSourceSE.PlayOneShot(se);
        }
    }

    /// <summary>
    /// Throttled through PlayOneSE, whereas PlayDecideSEForce below skips the throttle and overlaps
    /// freely.
    /// </summary>
    public static void PlayDecideSE()
    {
        PlayOneSE(DecideSE);
    }

    public static void PlayDecideSEForce()
    {
        PlaySE(DecideSE);
    }

    public static void PlayDecideLargeSE()
    {
        PlaySE(DecideSELarge);
    }

    public static void PlayCancelSE()
    {
        PlaySE(CancelSE);
    }

    // Start is called before the first frame update
    void Start()
    {
        time = 0;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
    }


}
