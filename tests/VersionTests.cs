/*
 * Checks that each bundle version that starts is stored once in the installed list, with the
 * earlier one reported when a newer bundle starts.
 */
using UnityEngine;
using Xunit;

public class VersionTests : GameTest
{
    static string[] Installed() => ObscuredPlayerPrefs.GetStringList("BundleManager.InstalledVersions", "").ToArray();

    [Fact]
    public void EachInstalledVersionIsRecordedOnceAndTheEarlierOnesListed()
    {
        Restart();
        Assert.Equal(new[] { "1.2.0" }, Installed());
        var update = new GameObject("Update");
        // Kept inactive so the component wakes only after its version is set.
        update.SetActive(false);
        update.AddComponent<BundleManager>().bundleVersion = "1.3.0";
        Assert.Contains("Found previous installed version: 1.2.0", Output(() => update.SetActive(true)));
        Assert.Equal(new[] { "1.2.0", "1.3.0" }, Installed());
    }
}
