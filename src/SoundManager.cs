using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays the game's voices, horn, cassette and music, each kind on its own AudioSource. Clips are
/// found by name in the arrays: driver lines "<StoreDriverTypes>_<DriverSoundTypes>" (for example
/// "Default_Accident"), passenger lines "<ViatorNames>_<ViatorSoundTypes>" ("Man_TaxiNeed"), horns
/// "<StoreHornTypes>" ("Horn1") and cassettes "<StoreCassetteTypes>" ("Cassette1"). A line with no
/// clip is not played. Fare and police sounds share EffectSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum DriverSoundTypes
    {
        ViatorGetOn, ViatorGetOff, ViatorGetOffRed, ViatorGetOffOut, ViatorJumpOut, ViatorReviledAnswer,
        PoliceSeen, PoliceOrderNotStop, Penalty, Begged, Accident, DriveUnsafe,
        Bumpiness, Puddle, RedLightBehind, RedLightCross, StartSingleOn, StartLongNotOn
    }

    public enum ViatorSoundTypes { TaxiNeed, TaxiArrived, TaxiGetOff, TaxiGetOffRedOrOut, TaxiReviled, DriveUnsafeOrBump }

    private const float Menu_Fade_Time = 1f;

    private static SoundManager s_instance;

    public AudioSource DriverSource, ViatorSource, HornSource, CassetteSource, MusicSource, EffectSource;
    public AudioClip[] DriverClips = new AudioClip[0];
    public AudioClip[] ViatorClips = new AudioClip[0];
    public AudioClip[] HornClips = new AudioClip[0];
    public AudioClip[] CassetteClips = new AudioClip[0];
    public AudioClip MenuClip, FareClip, PoliceClip;

    public static SoundManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    /// <summary>
    /// The current driver's line, or with useGivenDriver the line of driverType.
    /// </summary>
    public void PlaySound_Driver(DriverSoundTypes soundType, float delay = 0f,
        StoreDriverTypes driverType = default(StoreDriverTypes), bool useGivenDriver = false)
    {
        if (!useGivenDriver)
        {
            driverType = Chauffeur.Instance.CurrentDriver.DriverType;
        }
        Play(DriverSource, FindClip(DriverClips, driverType + "_" + soundType), delay);
    }

    public void StopSound_Driver()
    {
        DriverSource.Stop();
    }

    public void PlaySound_Viator(ViatorNames viatorName, ViatorSoundTypes soundType, float delay = 0f)
    {
        Play(ViatorSource, FindClip(ViatorClips, viatorName + "_" + soundType), delay);
    }

    public void StopSound_Viator()
    {
        ViatorSource.Stop();
    }

    public void PlaySound_Horn(float delay = 0f)
    {
        Play(HornSource, FindClip(HornClips, Chauffeur.Instance.CurrentHorn.HornType.ToString()), delay);
    }

    public void StopSound_Horn()
    {
        HornSource.Stop();
    }

    public void PlaySound_Cassette()
    {
        CassetteSource.volume = 1f;
        Play(CassetteSource, FindClip(CassetteClips, Chauffeur.Instance.CurrentCassette.CassetteType.ToString()), 0f);
    }

    public void StopSound_Cassette()
    {
        CassetteSource.Stop();
    }

    // The fades run on unscaled time: the failed panel stops the game's time while they play.
    public void FadeInSound_Cassette(float duration)
    {
        CassetteSource.volume = 0f;
        CassetteSource.DOFade(1f, duration).SetUpdate(true);
    }

    public void FadeOutSound_Cassette(float duration)
    {
        CassetteSource.DOFade(0f, duration).SetUpdate(true).OnComplete(StopSound_Cassette);
    }

    /// <summary>
    /// Menu music already playing goes on, as between the menu and the store.
    /// </summary>
    public void PlayMenuMusic()
    {
        if (MusicSource.isPlaying && MusicSource.clip == MenuClip)
        {
            return;
        }
        MusicSource.volume = 1f;
        Play(MusicSource, MenuClip, 0f);
    }

    public void StopMenuMusic()
    {
        MusicSource.Stop();
    }

    public void FadeOutMenuMusic()
    {
        MusicSource.DOFade(0f, Menu_Fade_Time).SetUpdate(true).OnComplete(StopMenuMusic);
    }

    public void PlayFareAudio()
    {
        Play(EffectSource, FareClip, 0f);
    }

    public void PlaySound_Police()
    {
        Play(EffectSource, PoliceClip, 0f);
    }

    AudioClip FindClip(AudioClip[] clips, string clipName)
    {
        foreach (AudioClip clip in clips)
        {
            if (clip != null && clip.name == clipName)
            {
                return clip;
            }
        }
        return null;
    }

    void Play(AudioSource source, AudioClip clip, float delay)
    {
        if (clip == null)
        {
            return;
        }
        source.clip = clip;
        if (delay > 0f)
        {
            source.PlayDelayed(delay);
        }
        else
        {
            source.Play();
        }
    }
}
