/*
 * Tests the encrypted user data store: saving and loading the licence and bought items, deriving
 * app features from items and licence, and converting legacy XML saves. SetKeys installs the key
 * providers every test needs and returns the data file path; WriteLegacy writes XML with the
 * legacy reader's encryption to that same path. Changes to items take effect for queries only
 * after Save, and LoadDefault clears what is in memory before a Load.
 */
using System;
using System.IO;
using LegacyUserdataNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class UserdataTests
{
    /// <summary>
    /// Serves as the encryption key and, in the legacy test, as an authentication key that does not
    /// match.
    /// </summary>
    private const string Key32 = "0123456789abcdef0123456789abcdef";
    private static readonly DateTime Past = DateTime.UtcNow.AddDays(-1);
    private static readonly DateTime Future = DateTime.UtcNow.AddDays(1);

    private static string SetKeys()
    {
        Userdata.GetXorKey = () => "xor-key";
        AESThenHMACUserdataIO.GetCryptKey = () => Key32;
        AESThenHMACUserdataIO.GetAuthKey = () => "ÄUTH-KEY-0123456789abcdef012345";
        // The data file lives at Internal/userdata inside the current persistent data folder.
        return Path.Combine(UnityEngine.Application.persistentDataPath, "Internal", "userdata");
    }

    private static void WriteLegacy(string xml) =>
        Assert.True(new AESThenHMACUserdataIO().WriteToFile("Internal/userdata", xml));

    private static void SetLicense(LicenseFeatures features, DateTime? expiration, DateTime? dlcExpiration)
    {
        Userdata.License = new LicenseData("id", "key", features, expiration, dlcExpiration);
        // Features are recomputed here because no Save follows.
        Userdata.UpdateAppFeatures();
    }

    [Fact]
    public void SaveThenLoadKeepsLicenceAndSavedItemsAndMissingOrDamagedFilesFail()
    {
        using var world = new TestWorld();
        var path = SetKeys();
        // The id mixes a byte-order mark, accented letters, a character outside the basic plane
        // and CJK text, to check the text survives a round trip.
        const string id = "\uFEFFjoão 😀 € 日本";
        Assert.False(Userdata.Load());

        Userdata.LoadDefault();
        Userdata.License = new LicenseData(id, "KEY-1", LicenseFeatures.SheetMusic, null, null);
        // Added and removed items are pending: HasItem reflects them only after Save, and "c",
        // added after the last Save, is lost on reload.
        Assert.True(Userdata.AddItem("a"));
        Assert.True(Userdata.AddItem("b"));
        Assert.False(Userdata.HasItem("a"));
        Assert.True(Userdata.Save());
        Assert.True(Userdata.HasItem("a"));
        Assert.True(Userdata.RemoveItem("b"));
        Assert.True(Userdata.HasItem("b"));
        Assert.True(Userdata.Save());
        Assert.True(Userdata.AddItem("c"));

        Userdata.LoadDefault();
        Assert.True(Userdata.Load());
        Assert.Equal(id, Userdata.License.ID);
        Assert.Equal("KEY-1", Userdata.License.Key);
        Assert.True(Userdata.HasItem("a"));
        Assert.False(Userdata.HasItem("b"));
        Assert.False(Userdata.HasItem("c"));
        Assert.True(Userdata.HasFeature(AppFeatures.SheetMusic));
        // The key is not readable in the saved file.
        Assert.DoesNotContain("KEY-1", File.ReadAllText(path));

        var bytes = File.ReadAllBytes(path);
        // A file cut to half its length fails to load.
        File.WriteAllBytes(path, bytes[..(bytes.Length / 2)]);
        Assert.False(Userdata.Load());
    }

    [Fact]
    public void FeaturesFollowItemsAndLicence()
    {
        using var world = new TestWorld();
        SetKeys();
        // Each full-version item alone grants FullVersion, and every one but the basic item also
        // grants SheetMusic. The loop ends with the extra item, which is the one granting the
        // starter pack and its DLC.
        foreach (var item in new[] { IAPConfig_Static.BasicFullVersionID, IAPConfig_Static.FullVersionID, IAPConfig_Static.ExtraFullVersionID })
        {
            Userdata.LoadDefault();
            Assert.False(Userdata.HasFeature(AppFeatures.FullVersion));
            Userdata.AddItem(item);
            Userdata.Save();
            Assert.True(Userdata.HasFeature(AppFeatures.FullVersion));
            Assert.Equal(item != IAPConfig_Static.BasicFullVersionID, Userdata.HasFeature(AppFeatures.SheetMusic));
        }
        Assert.True(Userdata.HasFeature(AppFeatures.DlcStarterPack));
        Assert.True(Userdata.HasSpecificDlc("dlc.pack.play6"));
        Assert.False(Userdata.HasSpecificDlc("dlc.other"));
        Assert.False(Userdata.HasFeature(AppFeatures.AllDlc));

        Userdata.LoadDefault();
        // The sheet music item and an individual DLC item grant their own features without
        // FullVersion.
        Userdata.AddItem(IAPConfig_Static.SheetMusicAccessID);
        Userdata.AddItem("dlc.other");
        Userdata.Save();
        Assert.True(Userdata.HasFeature(AppFeatures.SheetMusic));
        Assert.False(Userdata.HasFeature(AppFeatures.FullVersion));
        Assert.True(Userdata.HasSpecificDlc("dlc.other"));
        Assert.False(Userdata.HasSpecificDlc("dlc.pack.play6"));

        Userdata.LoadDefault();
        var all = LicenseFeatures.AllDlc | LicenseFeatures.SheetMusic | LicenseFeatures.DlcStarterPack;
        SetLicense(all, Past, null);
        // An expired licence grants nothing, whatever features it lists.
        Assert.Equal(AppFeatures.None, GetFeatures());

        // With the licence valid but its DLC expired, AllDlc is dropped while the starter pack and
        // its DLC stay.
        SetLicense(all, Future, Past);
        Assert.Equal(AppFeatures.FullVersion | AppFeatures.SheetMusic | AppFeatures.DlcStarterPack, GetFeatures());
        Assert.True(Userdata.HasSpecificDlc("dlc.pack.trickortreat"));

        // A licence with no expiration date and DLC valid grants FullVersion and every DLC id.
        SetLicense(LicenseFeatures.AllDlc, null, Future);
        Assert.Equal(AppFeatures.FullVersion | AppFeatures.AllDlc, GetFeatures());
        Assert.True(Userdata.HasSpecificDlc("dlc.other"));

        SetLicense(LicenseFeatures.DlcStarterPack, null, null);
        Assert.False(Userdata.HasFeature(AppFeatures.AllDlc));
    }

    private static AppFeatures GetFeatures()
    {
        // Combines every flag other than None that HasFeature reports.
        var features = AppFeatures.None;
        foreach (AppFeatures feature in Enum.GetValues(typeof(AppFeatures)))
            if (feature != AppFeatures.None && Userdata.HasFeature(feature))
                features |= feature;
        return features;
    }

    [Fact]
    public void LegacySaveIsConvertedByTheStartAndKeptAsOldAndBadOnesLoadNothing()
    {
        using var world = new TestWorld();
        var path = Path.Combine(world.DataPath, "Internal", "userdata");
        var old = path + ".old";
        // The first run creates the data folder and quits; the legacy file is written afterwards.
        StartTests.Start();
        TestWorld.Click("Exit");
        TestWorld.Steps(40);
        Player.Reset();
        // The purchases list holds "dlc.x" twice.
        var xml = "<U><Version>300</Version><Email>a@b.c</Email><Key>K-1</Key><BoughtFullGame>true</BoughtFullGame>"
            + "<LicenseExpirationDate>2999-01-01</LicenseExpirationDate><Purchases>[\"dlc.x\",\"dlc.x\"]</Purchases></U>";
        WriteLegacy(xml);
        var legacyBytes = File.ReadAllBytes(path);

        // Startup converts the legacy file: Email and Key become the licence, BoughtFullGame
        // becomes the full-version item, LicenseExpirationDate becomes the DLC expiration date
        // with AllDlc, and the original bytes are copied to the .old file.
        StartTests.Start();
        Assert.Equal("Opening Logos", SceneManager.GetActiveScene().name);
        Assert.True(TestWorld.Find("Unlock Full Version Dialog") == null);
        Assert.Equal("a@b.c", Userdata.License.ID);
        Assert.Equal("K-1", Userdata.License.Key);
        Assert.Equal(LicenseFeatures.AllDlc, Userdata.License.Features);
        Assert.Equal(new DateTime(2999, 1, 1), Userdata.License.DlcExpirationDate);
        Assert.True(Userdata.HasItem(IAPConfig_Static.FullVersionID));
        Assert.True(Userdata.HasItem("dlc.x"));
        Assert.True(Userdata.HasFeature(AppFeatures.AllDlc));
        Assert.Equal(legacyBytes, File.ReadAllBytes(old));

        // Loading the converted file leaves an existing .old untouched.
        File.WriteAllText(old, "kept");
        Userdata.LoadDefault();
        Assert.True(Userdata.Load());
        Assert.Equal("kept", File.ReadAllText(old));
        Assert.True(Userdata.HasItem("dlc.x"));

        // A newer legacy file with its own DlcExpirationDate uses that instead and replaces .old
        // with its bytes.
        WriteLegacy("<U><Version>1</Version><Purchases></Purchases><DlcExpirationDate>2000-01-01</DlcExpirationDate>"
            + "<LicenseExpirationDate>2999-01-01</LicenseExpirationDate></U>");
        legacyBytes = File.ReadAllBytes(path);
        Assert.True(Userdata.Load());
        Assert.Equal(legacyBytes, File.ReadAllBytes(old));
        Assert.Equal(LicenseFeatures.AllDlc, Userdata.License.Features);
        Assert.Equal(new DateTime(2000, 1, 1), Userdata.License.DlcExpirationDate);

        File.Delete(old);
        // The authentication provider is swapped only for writing and then restored, so the load
        // checks with the test's own key and fails; a legacy file without a version also fails and
        // creates no .old.
        var gameAuthKey = AESThenHMACUserdataIO.GetAuthKey;
        AESThenHMACUserdataIO.GetAuthKey = () => Key32;
        WriteLegacy(xml);
        AESThenHMACUserdataIO.GetAuthKey = gameAuthKey;
        Assert.False(Userdata.Load());
        WriteLegacy("<U><Email>a@b.c</Email></U>");
        Assert.False(Userdata.Load());
        Assert.False(File.Exists(old));
    }
}
