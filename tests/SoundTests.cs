/*
 * Checks SoundManager against the engine host's clock: putting clips on layers, playing them as
 * AudibleSound objects, pausing, stopping, completion events, inactive layers and playlists. Clip
 * builds silent clips of an exact length. FindSource finds the AudioSource that holds a sound's
 * clip so its volume can be read. Each test takes the manager from getInstance after the base
 * class has reset it.
 */
using System.Collections.Generic;
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

public class SoundTests : FreshWorld {

    /// <summary>
    /// At 1000 samples per second one sample is one millisecond, so 0.5 s gives 500 samples; the
    /// cast drops any fraction.
    /// </summary>
    private static AudioClip Clip(string name, float seconds) {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    [Fact]
    public void SoundPlaysOnItsLayerUntilTheClipEnds() {
        SoundManager manager = SoundManager.getInstance();
        // With no layer given, addSound puts the clip on defaultLayer, named "SFX".
        SoundClip clip = manager.addSound(Clip("ding", 0.5f));
        Assert.Same(manager.defaultLayer, clip.ParentLayer);
        Assert.Equal("SFX", clip.ParentLayer.Name);

        AudibleSound sound = manager.Play(clip);
        int completions = 0;
        sound.SoundComplete += s => completions++;
        Assert.True(manager.IsPlaying(clip));
        // Sounds on the default layer are expected to play at volume 0.7, compared to three
        // decimals.
        Assert.Equal(0.7f, FindSource(sound).volume, 3);
        Assert.Single(manager.getAudibleSoundByName("ding"));

        // At 0.3 s into the 0.5 s clip it is still playing. At 0.6 s it has ended, fired
        // SoundComplete exactly once and left the audible list.
        EngineHost.Run(0.3f);
        Assert.True(sound.isPlaying);
        EngineHost.Run(0.3f);
        Assert.False(sound.isPlaying);
        Assert.False(manager.IsPlaying(clip));
        Assert.Equal(1, completions);
        Assert.Empty(manager.getAudibleSounds());
    }

    [Fact]
    public void PausedSoundWaitsAndAStoppedOnePlaysAgainFromTheStart() {
        SoundManager manager = SoundManager.getInstance();
        // A one-second clip on VOICE is paused at 0.25 s. Two more seconds neither end it nor drop
        // it from the layer's list, and Play resumes it near 0.25 s.
        AudibleSound sound = manager.Play(manager.addSound(Clip("song", 1f), SoundManager.VOICE));
        EngineHost.Run(0.25f);
        sound.Pause();
        EngineHost.Run(2f);
        Assert.False(sound.isPlaying);
        Assert.Single(manager.getAudibleSoundsByLayer(SoundManager.VOICE));
        sound.Play();
        Assert.True(sound.isPlaying);
        Assert.InRange(sound.Position, 0.2f, 0.3f);

        // Stop removes the sound from the audible list. Playing it again re-adds it and starts
        // near zero instead of at the paused position.
        sound.Stop();
        Assert.Empty(manager.getAudibleSounds());
        sound.Play();
        Assert.True(sound.Position < 0.05f);
        Assert.Single(manager.getAudibleSounds());
    }

    [Fact]
    public void SoundOffALayerOrOnAnInactiveOneIsNotPlayed() {
        SoundManager manager = SoundManager.getInstance();
        // A SoundClip built directly, not through addSound, has no layer, and Play returns null
        // for it.
        Assert.Null(manager.Play(new SoundClip(Clip("loose", 1f))));

        SoundLayer muted = manager.addLayer("MUTED");
        SoundClip clip = manager.addSound(Clip("quiet", 1f), muted);
        // The clip was added while the layer was active, yet Play returns null once the layer is
        // off. Adding a layer under an existing name such as VOICE throws.
        muted.isActive = false;
        Assert.Null(manager.Play(clip));
        Assert.Null(manager.getLayerByName("NONE"));
        Assert.Throws<System.Exception>(() => manager.addLayer(SoundManager.VOICE));
    }

    [Fact]
    public void StopAllEndsEveryPlayingSound() {
        SoundManager manager = SoundManager.getInstance();
        List<SoundClip> clips = manager.addSounds(new[] { Clip("a", 1f), Clip("b", 1f) });
        AudibleSound first = manager.Play(clips[0]);
        // The second sound plays on its own GameObject, and StopAll still reaches it.
        AudibleSound second = manager.Play(clips[1], new GameObject("speaker"));
        List<AudibleSound> completed = new List<AudibleSound>();
        first.SoundComplete += completed.Add;
        second.SoundComplete += completed.Add;

        manager.StopAll();

        // StopAll fires SoundComplete for each sound, checked in the order the sounds were
        // started.
        Assert.Equal(new[] { first, second }, completed);
        Assert.False(manager.IsPlaying(clips[0]) || manager.IsPlaying(clips[1]));
    }

    [Fact]
    public void PlaylistRunsToItsEndJumpsAndStops() {
        SoundManager manager = SoundManager.getInstance();
        // Three 0.2 s clips give totalLength 0.6. Running 1 s plays them all: PlaylistJump reports
        // indexes 1 and 2, PlaylistComplete fires once, and isPlaying ends false.
        List<SoundClip> clips = manager.addSounds(new[] { Clip("one", 0.2f), Clip("two", 0.2f), Clip("three", 0.2f) });
        SoundPlaylist playlist = manager.createPlaylist(clips);
        Assert.Equal(0.6f, playlist.totalLength, 3);
        List<int> jumps = new List<int>();
        int completions = 0;
        playlist.PlaylistJump += p => jumps.Add(p.currentSoundIndex);
        playlist.PlaylistComplete += p => completions++;

        playlist.Play();
        EngineHost.Run(1f);
        Assert.Equal(new[] { 1, 2 }, jumps);
        Assert.Equal(1, completions);
        Assert.False(playlist.isPlaying);

        playlist.Play();
        // Index 2 is the last of three clips, so 3 throws. After Stop, another second raises no
        // further completion and leaves no audible sound.
        playlist.stopAndGoto(2);
        Assert.Equal(2, playlist.currentSoundIndex);
        Assert.Throws<System.Exception>(() => playlist.stopAndGoto(3));
        playlist.Stop();
        EngineHost.Run(1f);
        Assert.Equal(1, completions);
        Assert.Empty(manager.getAudibleSounds());

        // a clip on an inactive layer is passed over
        SoundLayer muted = manager.addLayer("MUTED");
        muted.isActive = false;
        // The first entry's layer is inactive, so Play starts straight on clips[0], and the
        // playlist still ends within 1 s.
        SoundPlaylist skipping = manager.createPlaylist(new[] { manager.addSound(Clip("quiet", 0.2f), muted), clips[0] });
        skipping.Play();
        Assert.True(manager.IsPlaying(clips[0]));
        EngineHost.Run(1f);
        Assert.False(skipping.isPlaying);
    }

    /// <summary>
    /// Matches on the clip object, not the name, and returns null when no source holds it.
    /// </summary>
    private static AudioSource FindSource(AudibleSound sound) {
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) {
            if (source.clip == sound.Sound.Clip) {
                return source;
            }
        }
        return null;
    }
}
