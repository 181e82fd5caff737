/*
 * Checks the utility classes: the version check run through a coroutine, the three-part unique id,
 * the English and current language tables, and ArrayUtils shuffling, comparison and printing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelbeRio.GameUtil;
using SelbeRio.Interface;
using SelbeRio.Standalone;
using UnityEngine;
using Xunit;

public class UtilTests : FreshWorld {

    private class Host : MonoBehaviour { }

    [Fact]
    public void VersionCheckCompletesOkThroughItsCoroutine() {
        // VersionCheck starts its work on the host itself. Frames run until a result arrives, up
        // to 600, and three more frames must not report it a second time.
        Host host = new GameObject("host").AddComponent<Host>();
        List<VersionCheckState> results = new List<VersionCheckState>();
        VersionCheck check = new VersionCheck(new Version("1.0.0"), "game", host);
        check.VersionCheckComplete += results.Add;

        for (int i = 0; i < 600 && results.Count == 0; i++) {
            EngineHost.Frame();
        }

        Assert.Equal(new[] { VersionCheckState.OK }, results);
        Assert.Equal(VersionCheckState.OK, VersionCheck.State);
        Frames(3);
        Assert.Single(results);
    }

    [Fact]
    public void UniqueIdAsksWmicForDiskCpuAndProduct() {
        // The id is three parts joined by ';'. The second decodes from Base64 as UTF-8 to
        // non-blank text that lacks the word "Name".
        string[] parts = UniqueID.getID().Split(';');

        Assert.Equal(3, parts.Length);
        string cpu = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
        Assert.False(string.IsNullOrWhiteSpace(cpu));
        Assert.DoesNotContain("Name", cpu);
    }

    [Fact]
    public void LanguageTablesGiveTheTextOfAKnownLabelAndEmptyForAnUnknownOne() {
        // An unknown label gives an empty string, not null. The current table is Romanian, and
        // each listed label differs from the English text and is not empty.
        ILanguageTable english = new EnglishLanguageProvider();
        Assert.Equal("Invalid license key.", english.getText("INVALID_KEY"));
        Assert.Equal(string.Empty, english.getText("NO_SUCH_LABEL"));

        Assert.IsType<RomanianLanguageProvider>(LanguageProvider.currentLanguage);
        Assert.Equal("Cheie de licență invalidă.", LanguageProvider.currentLanguage.getText("INVALID_KEY"));
        Assert.Equal(string.Empty, LanguageProvider.currentLanguage.getText("NO_SUCH_LABEL"));
        foreach (string label in new[] { "NO_SPACE", "VIDEO_ERROR", "KEY_ERROR_CODE_3", "VIDEO_DOWNLOADING" }) {
            Assert.NotEqual(english.getText(label), LanguageProvider.currentLanguage.getText(label));
            Assert.NotEqual(string.Empty, LanguageProvider.currentLanguage.getText(label));
        }
    }

    [Fact]
    public void ShuffleCanBeRepeatedOnAParallelArray() {
        // Seed 7 makes the shuffle repeatable. randomizeSameOrder applies the last order to names,
        // so both arrays line up element by element. Since compareArrays ignores order, the second
        // assert only checks the same six values are present. A two-element array does not match
        // the six-element order and throws.
        UnityEngine.Random.InitState(7);
        int[] numbers = { 1, 2, 3, 4, 5, 6 };
        string[] names = { "1", "2", "3", "4", "5", "6" };
        ArrayUtils.randomize(ref numbers);
        ArrayUtils.randomizeSameOrder(ref names);

        Assert.Equal(Array.ConvertAll(numbers, n => n.ToString()), names);
        Assert.True(ArrayUtils.compareArrays(numbers, new[] { 6, 5, 4, 3, 2, 1 }));
        string[] other = new string[2];
        Assert.Throws<Exception>(() => ArrayUtils.randomizeSameOrder(ref other));
    }

    [Fact]
    public void ArraysCompareWithOrAgainstOrderAndShareCommonElements() {
        // compareArrays treats {1,1,2} and {1,2,2} as equal but fails on different lengths.
        // compareOrderedArrays needs the same order and accepts null elements. getCommonElements
        // keeps each matching element of the first array, duplicates included. An empty array
        // prints as an empty string.
        Assert.True(ArrayUtils.compareArrays(new[] { 1, 1, 2 }, new[] { 1, 2, 2 }));
        Assert.False(ArrayUtils.compareArrays(new[] { 1, 2 }, new[] { 1, 2, 3 }));
        Assert.False(ArrayUtils.compareOrderedArrays(new[] { 1, 2 }, new[] { 2, 1 }));
        Assert.True(ArrayUtils.compareOrderedArrays(new[] { "a", null }, new[] { "a", null }));
        Assert.Equal(new List<int> { 1, 1 }, ArrayUtils.getCommonElements(new[] { 1, 1, 2 }, new[] { 1 }));
        Assert.Equal("1|2", ArrayUtils.ArrayToString(new[] { 1, 2 }, "|"));
        Assert.Equal(string.Empty, ArrayUtils.printArray(new int[0]));
    }
}
