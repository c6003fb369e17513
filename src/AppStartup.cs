/*
 * Fills in the AppStartupBase steps for this game. It installs the Userdata key providers and the
 * default OK text, keeps the last run's version as JSON in Internal/version, and picks the
 * language automatically. It then shows the unlock dialog and loads the opening-logos scene.
 * Several of the steps have empty bodies.
 */
using System;
using LegacyUserdataNamespace;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start-up: the first scene's object carries it.
/// </summary>
public class AppStartup : AppStartupBase
{
    private const string VersionPath = "Internal/version";

    private const string XorKey = "Program/userdata/xor";
    private const string CryptKey = "Program/userdata/crypt-key-00256";
    private const string AuthKey = "Program/userdata/auth-key-000256";

    protected override void InitializePrioritizedSystems()
    {
        // These are stored as delegates, so each read of a key calls the lambda and gets the
        // constant above.
        Userdata.GetXorKey = () => XorKey;
        AESThenHMACUserdataIO.GetCryptKey = () => CryptKey;
        AESThenHMACUserdataIO.GetAuthKey = () => AuthKey;
        InformationDialog.GetDefaultConfirmText = () => Language.Get("ok");
    }

    protected override int LoadLastRunAppVersion()
    {
        try
        {
            // Every failure falls into the catch and gives 0, such as a missing file or bad JSON.
            // Text of "null" also does: it deserializes to null, and reading .Value then throws.
            return JsonConvert.DeserializeObject<SerializableGameVersion>(UnifiedIO.File.ReadText(VersionPath)).Value;
        }
        catch (Exception)
        {
            // No version was recorded yet: older than every version.
            return 0;
        }
    }

    protected override void UpdateLastRunAppVersion()
    {
        // The folder is made first, since the version file lives under Internal.
        UnifiedIO.Directory.Create("Internal");
        UnifiedIO.File.WriteText(VersionPath, JsonConvert.SerializeObject(new SerializableGameVersion { Value = Version.AsInt }));
    }

    protected override void RunPrioritizedCompatibilityUpdates(int lastRunAppVersion)
    {
    }

    protected override void InitializeOtherSystems()
    {
    }

    protected override void SetupRuntimeSettings()
    {
    }

    protected override bool LoadLastUser()
    {
        // This code has no user profiles.
        return false;
    }

    protected override void CallLanguageChooser(Action onLanguageChosen)
    {
        // Falls back to en_gb when automatic choice gives null. The callback runs at once, so
        // startup goes on without waiting for the player.
        Language.Load(LanguageUtils.AutoChooseLanguage() ?? LanguageZone.en_gb);
        onLanguageChosen();
    }

    protected override void DisplayUnlockDialog(Action onContinue)
    {
        // onContinue is passed in both of the first two places, so both of those outcomes continue
        // the startup. Application.Quit is passed for the exit case.
        UnlockFullVersionDialogBase.Create(onContinue, onContinue, null, Application.Quit,
            allowTrial: true, allowBack: false, allowExit: true);
    }

    protected override void RunApp()
    {
        SceneManager.LoadScene(SceneId.OpeningLogos.ToSceneName());
    }
}
