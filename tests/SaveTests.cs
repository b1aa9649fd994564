/*
 * Checks that int, float, bool and string arrays written through PlayerPrefsX survive a save and a
 * fresh reload, and that a missing key yields defaults; test classes run one at a time because
 * they share static engine and PlayerPrefs state.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void ArraysSurviveAFreshReadOfTheSaveFile()
    {
        Engine.Reset();
        // A random temp folder keeps any earlier save file from being read.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "save-" + Path.GetRandomFileName());
        PlayerPrefsX.SetIntArray("ints", 3, -1, 10);
        PlayerPrefsX.SetFloatArray("floats", 0.25f, 1f);
        PlayerPrefsX.SetBoolArray("bools", true, false);
        PlayerPrefsX.SetStringArray("strings", "a", "b c");
        PlayerPrefs.Save();
        // Reload makes the reads below come from the file that Save just wrote.
        PlayerPrefs.Reload();

        Assert.Equal(new[] { 3, -1, 10 }, PlayerPrefsX.GetIntArray("ints", 0, 5));
        Assert.Equal(new[] { 0.25f, 1f }, PlayerPrefsX.GetFloatArray("floats", 0.5f, 5));
        Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("bools", false, 5));
        Assert.Equal(new[] { "a", "b c" }, PlayerPrefsX.GetStringArray("strings", "", 5));
        // A missing key gives an array of the requested length 5, each element the default 1.
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, PlayerPrefsX.GetIntArray("missing", 1, 5));
    }
}
