/*
 * Tests AudioManager, SoundManager and PlayingList by driving them through GameTest's Do command
 * language. Every Debug log line is gathered into logs while the instance lives. The helpers build
 * mono 44100 Hz clips of a given length and register them under "clips/" in Resources, so commands
 * can name them by path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest, IDisposable
{
    /// <summary>
    /// Log entries are kept as plain text. Other types get a prefix, so a warning "x" is stored as
    /// "Warning: x", which the unknown-name test counts.
    /// </summary>
    readonly List<string> logs = new List<string>();

    public AudioTests() { Debug.Logged += OnLogged; }

    void OnLogged(LogType type, string text) { logs.Add(type == LogType.Log ? text : type + ": " + text); }

    /// <summary>
    /// The class names IDisposable again, so an interface call maps here and not to the base
    /// method. It unhooks the static Debug.Logged event first, so later tests' logs stop landing in
    /// this list.
    /// </summary>
    public new void Dispose()
    {
        Debug.Logged -= OnLogged;
        base.Dispose();
    }

    /// <summary>
    /// Sample count is seconds times 44100, so 5 s gives 220500 samples on one channel, not
    /// streamed.
    /// </summary>
    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioClip RegisterClip(string name, float seconds)
    {
        return Resources.Register("clips/" + name, Clip(name, seconds));
    }

    /// <summary>
    /// The sounds are assigned before the first run, so the manager's start sees both. The tests
    /// then expect one AudioSource per sound.
    /// </summary>
    AudioManager PlaceAudioManager()
    {
        Do("new Audio", "add Audio AudioManager");
        var manager = Obj("Audio").GetComponent<AudioManager>();
        manager.sounds = new[]
        {
            new Sound { Name = "Engine", Clip = Clip("engine", 5f), Volum = 0.4f, Pitch = 1.5f, Loop = true },
            new Sound { Name = "Horn", Clip = Clip("horn", 5f), Volum = 1f, Pitch = 1f },
        };
        Do("run 0.02");
        return manager;
    }

    /// <summary>
    /// PlayClip must copy Volum, Pitch and Loop onto Engine's own source and leave Horn's alone.
    /// StopClip must stop it.
    /// </summary>
    [Fact]
    public void AudioManager_plays_and_stops_a_sound_by_name_on_its_own_source()
    {
        var manager = PlaceAudioManager();
        AudioSource engine = manager.sounds[0].Source, horn = manager.sounds[1].Source;

        Do("call Audio AudioManager.PlayClip Engine", "run 0.1");

        Assert.Same(manager, AudioManager.InstanceAudio);
        Assert.Equal(2, Obj("Audio").GetComponents<AudioSource>().Length);
        Assert.True(engine.isPlaying);
        Assert.Same(manager.sounds[0].Clip, engine.clip);
        Assert.Equal(0.4f, engine.volume);
        Assert.Equal(1.5f, engine.pitch);
        Assert.True(engine.loop);
        Assert.False(horn.isPlaying);

        Do("call Audio AudioManager.StopClip Engine", "run 0.02");
        Assert.False(engine.isPlaying);
    }

    /// <summary>
    /// Names are matched case-sensitively: "engine" and the missing "Siren" each give one warning,
    /// two in all. Engine keeps playing and nothing is written as an error.
    /// </summary>
    [Fact]
    public void AudioManager_warns_on_an_unknown_name_and_leaves_the_sounds_alone()
    {
        var manager = PlaceAudioManager();
        AudioSource engine = manager.sounds[0].Source, horn = manager.sounds[1].Source;
        Do("call Audio AudioManager.PlayClip Engine");

        Do("call Audio AudioManager.PlayClip engine", "call Audio AudioManager.StopClip Siren", "run 0.02");

        Assert.Equal(2, logs.Count(l => l.StartsWith("Warning: Null Name Sound Clip or not Found!")));
        Assert.True(engine.isPlaying);
        Assert.False(horn.isPlaying);
        Assert.DoesNotContain("error:", Output.ToString());
    }

    /// <summary>
    /// Passing musicClip turns off playOnAwake and presets the clip, so any playback comes from
    /// SoundManager. clips is a comma-separated list of resource paths, and "\"\"" passes an empty
    /// string, meaning no tracks.
    /// </summary>
    void PlaceSoundManager(string clips, string musicClip = null)
    {
        Do("new Sound", "new Sound/Music", "add Sound/Music AudioSource");
        if (musicClip != null) Do("set Sound/Music AudioSource.playOnAwake false", "set Sound/Music AudioSource.clip " + musicClip);
        Do("new Sound/Sfx1", "add Sound/Sfx1 AudioSource",
           "new Sound/Sfx2", "add Sound/Sfx2 AudioSource",
           "add Sound SoundManager",
           "set Sound SoundManager.MusicSource Sound/Music",
           "set Sound SoundManager.SfxSources Sound/Sfx1,Sound/Sfx2",
           "set Sound SoundManager.audioClips " + clips,
           "run 0.02");
    }

    /// <summary>
    /// After the music is stopped by hand, one 0.02 s run must be enough for a registered track to
    /// be playing again.
    /// </summary>
    [Fact]
    public void SoundManager_plays_a_random_track_and_a_new_one_whenever_the_music_stops()
    {
        var tracks = new[] { RegisterClip("track1", 10f), RegisterClip("track2", 10f) };
        PlaceSoundManager("clips/track1,clips/track2");
        var music = Obj("Sound/Music").GetComponent<AudioSource>();

        Assert.Same(Obj("Sound").GetComponent<SoundManager>(), SoundManager.Instance);
        Assert.True(music.isPlaying);
        Assert.Contains(music.clip, tracks);

        Do("call Sound/Music AudioSource.Stop");
        Assert.False(music.isPlaying);
        Do("run 0.02");
        Assert.True(music.isPlaying);
        Assert.Contains(music.clip, tracks);
    }

    [Fact]
    public void SoundManager_without_tracks_replays_the_clip_already_set()
    {
        var theme = RegisterClip("theme", 10f);
        PlaceSoundManager("\"\"", "clips/theme");
        var music = Obj("Sound/Music").GetComponent<AudioSource>();

        Assert.True(music.isPlaying);
        Assert.Same(theme, music.clip);
    }

    /// <summary>
    /// Both sources are busy when "cancel" arrives, so it is dropped and neither clip changes.
    /// After 1 s the 1 s clips have ended, and "cancel" goes to Sfx1, the first idle source.
    /// </summary>
    [Fact]
    public void PlaySFX_takes_the_first_idle_source_and_drops_the_clip_when_all_are_busy()
    {
        RegisterClip("pop", 1f);
        RegisterClip("ok", 1f);
        RegisterClip("cancel", 1f);
        PlaceSoundManager("\"\"");
        AudioSource sfx1 = Obj("Sound/Sfx1").GetComponent<AudioSource>(), sfx2 = Obj("Sound/Sfx2").GetComponent<AudioSource>();

        Do("call Sound SoundManager.PlaySFX clips/pop", "call Sound SoundManager.PlaySFX clips/ok",
           "call Sound SoundManager.PlaySFX clips/cancel", "run 0.1");

        Assert.Equal("pop", sfx1.clip.name);
        Assert.Equal("ok", sfx2.clip.name);
        Assert.True(sfx1.isPlaying && sfx2.isPlaying);

        Do("run 1", "call Sound SoundManager.PlaySFX clips/cancel");
        Assert.Equal("cancel", sfx1.clip.name);
        Assert.True(sfx1.isPlaying);
    }

    /// <summary>
    /// Silent has no clip, so only Radio may be listed. The dump must print exactly one separator
    /// line and then call Debug.Break.
    /// </summary>
    [Fact]
    public void PlayingList_dumps_the_sources_playing_when_A_is_released()
    {
        RegisterClip("song", 10f);
        Do("new Radio", "add Radio AudioSource", "set Radio AudioSource.clip clips/song",
           "new Silent", "add Silent AudioSource",
           "new Dump", "add Dump PlayingList", "run 0.1");

        Do("key A", "run 0.1");

        Assert.Contains("Radio is playing song", logs);
        Assert.DoesNotContain(logs, l => l.StartsWith("Silent"));
        Assert.Equal(1, logs.Count(l => l == "---------------------------"));
        Assert.Contains("Debug.Break", logs);
    }
}
