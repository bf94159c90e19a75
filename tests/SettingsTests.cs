/*
 * Points persistentDataPath at a fresh temporary folder, checks the defaults of new settings,
 * saves changed values, drops the cached singleton by reflection and checks that a new instance
 * reads them back. The finally block drops the cache again and restores the path, so later tests
 * do not see this folder's settings.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// What SaveToDefaultPath writes is what the next start reads.
public class SettingsTests
{
    // The next start: the cached settings are gone and Instance reads the file again.
    static void DropCache()
    {
        // The name must match the private static field; if it is renamed, GetField returns null
        // and SetValue throws.
        typeof(PlayerGameSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void SavedSettingsAreReadByTheNextStart()
    {
        string oldPath = Application.persistentDataPath;
        string dir = Path.Combine(Path.GetTempPath(), "settings-test-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Directory.CreateDirectory(dir).FullName;
        try
        {
            DropCache();
            var s = PlayerGameSettings.Instance;
            // An empty folder gives level 1 and zero counts.
            Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, new[] { s.PlayerLevel, s.Feathers, s.TotalBerries, s.NestAmount, s.ShieldAmount, s.MagnetAmount });
            s.PlayerLevel = 3; s.Feathers = 12; s.TotalBerries = 250; s.NestAmount = 2; s.ShieldAmount = 1; s.MagnetAmount = 4;
            s.SaveToDefaultPath();
            DropCache();
            var loaded = PlayerGameSettings.Instance;
            // A different object proves the values came from the file, not from the cache.
            Assert.NotSame(s, loaded);
            Assert.Equal(new[] { 3, 12, 250, 2, 1, 4 }, new[] { loaded.PlayerLevel, loaded.Feathers, loaded.TotalBerries, loaded.NestAmount, loaded.ShieldAmount, loaded.MagnetAmount });
        }
        finally
        {
            DropCache();
            Application.persistentDataPath = oldPath;
            Directory.Delete(dir, true);
        }
    }
}
