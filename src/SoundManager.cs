/*
 * Central audio player reached through Instance, which the latest Awake sets. Sound effects share
 * a small pool of sources, and a separate source plays live reports. Music keeps going: OnEnable
 * starts a random clip and Update picks another whenever the music source stops.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    private static SoundManager m_instance;
    public AudioSource[] SfxSources;
    public AudioSource MusicSource;
    public AudioSource LiveReportSource;
    public AudioClip[] audioClips;
    public AudioClip popupSFX;
    public AudioClip DragPlayerStart;
    public AudioClip DragPlayerRelease;
    public AudioClip RowClick;
    public AudioClip cancelSFX;
    public AudioClip okSFX;
    public AudioClip popUpSFX;
    public AudioClip specialPopupSFX;
    public AudioClip MatchPopup;

    public static SoundManager Instance {
        get {
            return m_instance;
        }
    }

    private void Awake() {
        m_instance = this;
    }

    public void PlaySFX(AudioClip clip) {
        // Takes the first idle source; if every source is busy, the clip is dropped without a
        // sound.
        for (int i = 0; i < SfxSources.Length; i++) {
            if (!SfxSources[i].isPlaying) {
                SfxSources[i].clip = clip;
                SfxSources[i].Play();
                return;
            }
        }
    }

    public void PlayLiveReport(AudioClip clip) {
        LiveReportSource.clip = clip;
        LiveReportSource.Play();
    }

    public void MuteLiveReport(bool mute) {
        LiveReportSource.mute = mute;
    }

    public void ChangeMusic() {
    }

    public void OnEnable() {
        RandomPlay();
    }

    public void RandomPlay() {
        // With no clips listed, the current clip is replayed instead of a random one.
        if (audioClips.Length > 0) {
            MusicSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
        }
        MusicSource.Play();
    }

    public void Update() {
        if (!MusicSource.isPlaying) {
            RandomPlay();
        }
    }
}
