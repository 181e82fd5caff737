/*
 * Checks save data against files on disk: progress indices, a JSON save file with optional
 * encryption and defaults, the retrying file writer, and user settings feeding sound layer
 * volumes. Tests change values, write them, then read the file text directly or call Restart and
 * read through fresh instances. saveFolder joins dataFolder with the product's save folder name,
 * so a test can write a broken progress file before the singleton first reads it.
 */
using System.IO;
using SelbeRio.Data;
using SelbeRio.Interface;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class DataTests : FreshWorld {

    private string saveFolder {
        get { return Path.Combine(dataFolder, ProductConfig.getInstance().SAVEFILE_FOLDER_NAME); }
    }

    /// <summary>
    /// applySettingsChange comes before Restart; the indices are then read back by a new instance.
    /// </summary>
    [Fact]
    public void ProgressIsSavedAndReadBackAfterARestart() {
        ActionListSave save = ActionListSave.getInstance();
        Assert.Equal(0, save.currentChapterIndex);
        Assert.Equal(0, save.currentActionIndex);

        save.currentChapterIndex = 1;
        save.currentActionIndex = 4;
        save.applySettingsChange();
        Restart();

        Assert.Equal(1, ActionListSave.getInstance().currentChapterIndex);
        Assert.Equal(4, ActionListSave.getInstance().currentActionIndex);
    }

    /// <summary>
    /// The truncated JSON is written before getInstance is first called. The instance starts at
    /// index 0, and the file on disk is then valid JSON holding 0.
    /// </summary>
    [Fact]
    public void CorruptProgressFileIsRecreatedWithProgressReset() {
        Directory.CreateDirectory(saveFolder);
        File.WriteAllText(Path.Combine(saveFolder, "progress.sav"), "{\"ACTION_INDEX\": 3,");

        Assert.Equal(0, ActionListSave.getInstance().currentActionIndex);
        Assert.Equal(0, JSON.Parse(File.ReadAllText(Path.Combine(saveFolder, "progress.sav")))["ACTION_INDEX"].AsInt);
    }

    /// <summary>
    /// With the third constructor argument true, the flushed file text no longer contains the key
    /// name, yet a second encrypted instance reads 7 back.
    /// </summary>
    [Fact]
    public void EncryptedSaveFileHidesItsValuesAndReadsBack() {
        JSONSaveFile file = new JSONSaveFile("crypt", "secret.sav", true);
        Assert.True(file.newSaveFile);
        file["LEVEL"].AsInt = 7;
        file.flush();

        string onDisk = File.ReadAllText(Path.Combine(dataFolder, "crypt", "secret.sav"));
        Assert.DoesNotContain("LEVEL", onDisk);
        Assert.Equal(7, new JSONSaveFile("crypt", "secret.sav", true)["LEVEL"].AsInt);
        // Read as plain text it is no JSON, so the file is made anew.
        Assert.True(new JSONSaveFile("crypt", "secret.sav").newSaveFile);
    }

    /// <summary>
    /// A key missing from the file takes its value from DEFAULT_VALUES if listed there and reads as
    /// 0 otherwise. Once isProtected is set, an unknown key throws instead.
    /// </summary>
    [Fact]
    public void MissingValueComesFromDefaultsOrFailsWhenProtected() {
        JSONSaveFile file = new JSONSaveFile("defaults", "d.sav");
        file.DEFAULT_VALUES = (JSONClass)JSON.Parse("{\"SPEED\": 2}");
        Assert.Equal(2, file["SPEED"].AsInt);
        Assert.Equal(0, file["OTHER"].AsInt);
        file.isProtected = true;
        Assert.ThrowsAny<System.Exception>(() => file["UNKNOWN"]);
    }

    /// <summary>
    /// Both writes fail at first because the folder is missing. Once it exists, a single frame lets
    /// the writer retry, producing the plain text and an encrypted file that an encrypted
    /// JSONSaveFile reads back.
    /// </summary>
    [Fact]
    public void FailedWriteIsRetriedAtTheEndOfTheFrame() {
        string folder = Path.Combine(dataFolder, "later");
        string plain = Path.Combine(folder, "plain.sav");
        string secret = Path.Combine(folder, "secret.sav");
        RedundantFileWriter.getInstance().WriteFile(plain, "{\"A\":1}", true);
        RedundantFileWriter.getInstance().WriteFile(secret, "{\"B\":2}", true, true);
        Assert.False(File.Exists(plain));

        Directory.CreateDirectory(folder);
        Frames(1);

        Assert.Equal("{\"A\":1}", File.ReadAllText(plain));
        Assert.Equal(2, new JSONSaveFile("later", "secret.sav", true)["B"].AsInt);
    }

    /// <summary>
    /// Ten frames without the folder use up the retries, so two more frames after the folder is
    /// created still leave no file.
    /// </summary>
    [Fact]
    public void WriteThatKeepsFailingGivesUpAfterItsRetries() {
        string path = Path.Combine(dataFolder, "never", "x.sav");
        RedundantFileWriter.getInstance().WriteFile(path, "{}", true);
        Frames(10);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        Frames(2);
        Assert.False(File.Exists(path));
    }

    /// <summary>
    /// Each volume setter reaches its sound layer at once. SettingsChanged is raised once per
    /// setter in the order called, which the list of types checks.
    /// </summary>
    [Fact]
    public void SettingsAreSavedAndTheSoundLayersFollowEachVolumeChange() {
        SaveDataManager settings = SaveDataManager.getInstance();
        SettingsFactory.setSettingsReference(settings);
        SelbeRio.Sound.SoundManager sounds = SelbeRio.Sound.SoundManager.getInstance();
        System.Collections.Generic.List<SettingsType> changes = new System.Collections.Generic.List<SettingsType>();
        settings.SettingsChanged += changes.Add;

        settings.voiceVolume = 0.3f;
        Assert.Equal(0.3f, sounds.getLayerByName("VOICE").Volume);
        // The background layer already reads 0.126 after the voice change, before its own setter
        // is called; it reads 0.5 afterwards.
        Assert.Equal(0.126f, sounds.getLayerByName("BACKGROUND").Volume);
        settings.backgroundVolume = 0.5f;
        Assert.Equal(0.5f, sounds.getLayerByName("BACKGROUND").Volume);
        Assert.Equal(0.3f, sounds.getLayerByName("VOICE").Volume);
        settings.sfxVolume = 0.2f;
        Assert.Equal(0.2f, sounds.getLayerByName("SFX").Volume);
        settings.MovieVolume = 0.4f;
        settings.QualityLevel = 2;
        settings.OwnsFullVersion = false;
        Assert.Equal(new[] { SettingsType.VOICE_VOLUME, SettingsType.BACKGROUND_VOLUME, SettingsType.SFX_VOLUME,
            SettingsType.MOVIE_VOLUME, SettingsType.QUALITY_LEVEL, SettingsType.OWNS_FULL_VERSION }, changes);

        // After Restart a fresh instance reads back each value checked here from disk.
        Restart();
        SaveDataManager again = SaveDataManager.getInstance();
        Assert.Equal(0.3f, again.voiceVolume);
        Assert.Equal(0.5f, again.backgroundVolume);
        Assert.Equal(0.4f, again.MovieVolume);
        Assert.Equal(2, again.QualityLevel);
        Assert.False(again.OwnsFullVersion);
    }
}
