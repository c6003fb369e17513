/*
 * Runs app startup as a Unity coroutine: subclasses supply each step and this base fixes their
 * order. Core systems start, prioritized updates run on a version change, user data loads or falls
 * back to defaults, then the other systems and settings start. After the splash screen, a missing
 * last user routes through the language chooser; both paths meet at the serialized updaters, which
 * hand off to the unlock flow or RunApp.
 */
using System.Collections;
using UnifiedIO;
using UnityEngine;
using UnityEngine.Rendering;

public abstract class AppStartupBase : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Inspector; run in array order, null slots skipped, each awaited before the
    /// next starts.
    /// </summary>
    [SerializeField]
    private CompatibilityUpdater[] updaters = default;

    protected abstract void InitializePrioritizedSystems();
    protected abstract int LoadLastRunAppVersion();
    protected abstract void UpdateLastRunAppVersion();
    protected abstract void RunPrioritizedCompatibilityUpdates(int lastRunAppVersion);
    protected abstract void InitializeOtherSystems();
    protected abstract void SetupRuntimeSettings();
    protected abstract bool LoadLastUser();
    protected abstract void CallLanguageChooser(System.Action onLanguageChosen);
    protected abstract void DisplayUnlockDialog(System.Action onContinue);
    protected abstract void RunApp();

    private IEnumerator Start()
    {
        InitializePrioritizedSystems();

        int lastRunVersion = LoadLastRunAppVersion();
        // The stored version is not recorded here; that happens only after the serialized updaters
        // finish.
        if (lastRunVersion != Version.AsInt)
            RunPrioritizedCompatibilityUpdates(lastRunVersion);

        if (!Userdata.Load())
            Userdata.LoadDefault();

        InitializeOtherSystems();
        SetupRuntimeSettings();

        float time = Time.realtimeSinceStartup;
        while (!SplashScreen.isFinished)
        {
            yield return null;
            // Realtime clock, so timeScale cannot stall it: starting at 3 s, the wait gives up on
            // the first frame after 13 s.
            if (Time.realtimeSinceStartup > time + 10.0f)
            {
                Debug.Log("Continuing because splash screen is reportedly still showing after 10s.");
                break;
            }
        }

        if (!LoadLastUser())
            RunLanguageChooser();
        else
            RunCompatibilityUpdates();
    }

    private void RunLanguageChooser()
    {
        LanguageZone? autoDetect = null;
        if (autoDetect != null)
        {
            Language.Load(autoDetect.Value, false);
            RunCompatibilityUpdates();
            return;
        }
        CallLanguageChooser(RunCompatibilityUpdates);
    }

    /// <summary>
    /// Dialog callbacks arrive outside the Start coroutine, so the updater sequence needs a
    /// coroutine of its own.
    /// </summary>
    private void RunCompatibilityUpdates() => StartCoroutine(RunCompatibilityUpdates_Internal());

    private IEnumerator RunCompatibilityUpdates_Internal()
    {
        int lastRunVersion = LoadLastRunAppVersion();
        if (lastRunVersion != Version.AsInt)
        {
            foreach (CompatibilityUpdater c in updaters)
            {
                if (c != null)
                    yield return c.ExecuteUpdate(lastRunVersion);
            }

            UpdateLastRunAppVersion();
        }

        if (!Userdata.HasFeature(AppFeatures.FullVersion))
            RunUnlockFullApp();
        else
            RunApp();
    }

    public void RunUnlockFullApp()
    {
        // Shows the expiry notice once: the flag is set and features recomputed, and closing the
        // notice opens the unlock dialog. HasLicenseExpired is true only when an expiration date
        // exists, so .Value has one.
        if (!Userdata.LicenseDynamicData.HasShownLicenseExpiredMessage && Userdata.HasLicenseExpired())
        {
            var informationDialog = InformationDialog.Create(
                string.Format(Language.Get("key-checker/expired-on-date"),
                    Userdata.License.ExpirationDate.Value.ToString("yyyy/MM/dd")),
                null, () =>
            {
                DisplayUnlockDialog(RunApp);
            }, false);
            Userdata.LicenseDynamicData.HasShownLicenseExpiredMessage = true;
            Userdata.UpdateAppFeatures();
        }
        else
        {
            DisplayUnlockDialog(RunApp);
        }
    }
}

public abstract class CompatibilityUpdater : ScriptableObject
{
    public abstract IEnumerator ExecuteUpdate(int lastRunVersion);
}
