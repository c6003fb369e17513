using System;
using System.Collections.Generic;
using Functional;
using Newtonsoft.Json;
using UnifiedIO;
using LegacyUserdataNamespace;

public class Userdata
{
    private static Userdata instance;

    [JsonProperty("AppVersion", Required = Required.Always)]
    private int appVersion;

    [JsonProperty("License")]
    private LicenseData license = new LicenseData();
    [JsonProperty("LicenseDynamicData")]
    private LicenseDynamicData licenseDynamicData = new LicenseDynamicData();

    [JsonProperty("Items")]
    private HashSet<string> items = new HashSet<string>();

    private readonly HashSet<string> tempChangesAdd = new HashSet<string>();
    private readonly HashSet<string> tempChangesRemove = new HashSet<string>();

    private static AppFeatures appFeatures;

    public static event Action OnUserdataLoaded;
    public static event Action OnUserdataSaved;

    public static Func<string> GetXorKey;

    public static bool HasSpecificDlc(string purchaseId) =>
        HasFeature(AppFeatures.AllDlc) ||
        HasItem(purchaseId) ||
        HasFeature(AppFeatures.DlcStarterPack) && IsIncludedInDlcStarterPack(purchaseId);

    private static bool IsIncludedInDlcStarterPack(string id) =>
        IAPConfig_Static.DLCStarterPackIDs.Any(pack => pack.EndsWith(id, StringComparison.Ordinal));

    private static void RunCompatibilityUpdates()
    {
    }

    private static Userdata ConvertLegacyUserdata()
    {
        if (LegacyUserdata.Load() == false)
            return null;
        File.Copy("Internal/userdata", "Internal/userdata.old");
        var converted = ConvertLegacyUserdataInternal(LegacyUserdata.Instance);
        LegacyUserdata.Instance = null;
        return converted;
    }

    private static Userdata ConvertLegacyUserdataInternal(LegacyUserdata legacyUserdata)
    {
        Userdata userdata = new Userdata
        {
            appVersion = legacyUserdata.Version,
            license = new LicenseData(
                legacyUserdata.Email,
                legacyUserdata.Key,
                legacyUserdata.LicenseFeatures,
                legacyUserdata.ExpirationDate,
                legacyUserdata.DlcExpirationDate),
            items = new HashSet<string>(legacyUserdata.Purchases)
        };
        if (legacyUserdata.BoughtFullGame)
            userdata.items.Add(IAPConfig_Static.FullVersionID);
        return userdata;
    }

    private static void CheckAppFeatures()
    {
        appFeatures = AppFeatures.None;
        CheckFullVersion();
        CheckAllDlc();
        CheckSheetMusic();
        CheckDlcStarterPack();
    }

    public static bool HasFullVersionIAP()
    {
        return (
            HasItem(IAPConfig_Static.BasicFullVersionID) ||
            HasItem(IAPConfig_Static.FullVersionID) ||
            HasItem(IAPConfig_Static.ExtraFullVersionID));
    }

    private static void CheckFullVersion()
    {
        if (IsFullVersion() || HasValidLicense() || HasFullVersionIAP())
            appFeatures |= AppFeatures.FullVersion;
    }

    private static void CheckAllDlc()
    {
        if (HasValidLicense() && HasLicenseFeature(LicenseFeatures.AllDlc) && !HasAllDlcAccessExpired())
            appFeatures |= AppFeatures.AllDlc;
    }

    private static void CheckSheetMusic()
    {
        if (
            IsFullVersion() ||
            (HasValidLicense() && HasLicenseFeature(LicenseFeatures.SheetMusic)) ||
            (
                HasItem(IAPConfig_Static.FullVersionID) ||
                HasItem(IAPConfig_Static.ExtraFullVersionID) ||
                HasItem(IAPConfig_Static.SheetMusicAccessID)
            )
        )
        {
            appFeatures |= AppFeatures.SheetMusic;
        }
    }

    private static void CheckDlcStarterPack()
    {
        if (IsSchoolVersion() || (HasValidLicense() && HasLicenseFeature(LicenseFeatures.DlcStarterPack)) || HasItem(IAPConfig_Static.ExtraFullVersionID))
            appFeatures |= AppFeatures.DlcStarterPack;
    }

    public static LicenseData License
    {
        get => instance.license;
        set
        {
            instance.license = value;
            instance.licenseDynamicData = new LicenseDynamicData();
        }
    }

    public static LicenseDynamicData LicenseDynamicData => instance.licenseDynamicData;

    public static bool HasFeature(AppFeatures appFeature) =>
        appFeatures.HasFlag(appFeature);

    public static bool AddItem(string id) => instance.items.Contains(id) == false && instance.tempChangesAdd.Add(id);
    public static bool RemoveItem(string id) => instance.items.Contains(id) && instance.tempChangesRemove.Add(id);
    public static bool HasItem(string id) => instance.items.Contains(id);

    public static bool HasLicenseData() =>
        instance.license.ID != null && instance.license.Key != null;

    public static bool HasValidLicense() => HasLicenseData() && HasLicenseExpired() == false;

    public static bool HasLicenseFeature(LicenseFeatures feature) =>
        instance.license.Features.HasFlag(feature);

    public static bool HasLicenseExpirationDate() =>
        instance.license.ExpirationDate.HasValue;

    public static bool HasLicenseDLCExpirationDate() =>
        instance.license.DlcExpirationDate.HasValue;

    public static bool HasLicenseExpired() =>
        DateTime.UtcNow >= instance.license.ExpirationDate;

    public static bool HasAllDlcAccessExpired() =>
        DateTime.UtcNow >= instance.license.DlcExpirationDate;

    private static void SetInstance(Userdata userdata)
    {
        instance = userdata;
    }

    public static void LoadDefault()
    {
        SetInstance(new Userdata());
        instance.appVersion = Version.AsInt;
        CheckAppFeatures();
    }

    public static bool Load()
    {
        string userdataText;
        try
        {
            ReadFromEncryptedFile("Internal/userdata", out userdataText);
        }
        catch
        {
            return false;
        }

        Userdata userdata = null;
        try
        {
            userdata = JsonConvert.DeserializeObject<Userdata>(userdataText);
            SetInstance(userdata);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            userdata = ConvertLegacyUserdata();
            SetInstance(userdata);
            if (userdata != null)
                Save();
        }

        if (userdata != null)
        {
            RunCompatibilityUpdates();
            instance.appVersion = Version.AsInt;
            CheckAppFeatures();
            OnUserdataLoaded?.Invoke();
        }

        return userdata != null;
    }

    public static bool Save()
    {
        if (instance.tempChangesAdd.Count > 0 || instance.tempChangesRemove.Count > 0)
        {
            instance.items.UnionWith(instance.tempChangesAdd);
            instance.items.ExceptWith(instance.tempChangesRemove);
            instance.tempChangesAdd.Clear();
            instance.tempChangesRemove.Clear();
        }

        CheckAppFeatures();

        try
        {
            var userdataText = JsonConvert.SerializeObject(instance, Formatting.Indented);
            WriteToEncryptedFile("Internal/userdata", userdataText);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }

        OnUserdataSaved?.Invoke();
        return true;
    }

    public static void UpdateAppFeatures()
    {
        CheckAppFeatures();
    }

    private static void ReadFromEncryptedFile(string relativePath, out string data)
    {
        data = UnifiedIO.File.ReadText(relativePath);
        data = Obfuscation.Xor(data, Obfuscation.ImproveString(GetXorKey(), ~0));
    }

    private static void WriteToEncryptedFile(string relativePath, string data)
    {
        UnifiedIO.Directory.Create(System.IO.Path.GetDirectoryName(relativePath));
        data = Obfuscation.Xor(data, Obfuscation.ImproveString(GetXorKey(), ~0));
        UnifiedIO.File.WriteText(relativePath, data);
    }

    private static bool IsFullVersion() =>
#if FULL_VERSION
        true;
#else
        false;
#endif

    private static bool IsSchoolVersion() =>
#if SCHOOL_VERSION
        true;
#else
        false;
#endif
}
