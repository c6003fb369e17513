/*
 * Runs the whole application from AppStartup through the simulated Player and checks what a user
 * sees at start. It checks the language chosen from the culture, the version file, the unlock
 * dialog and its buttons, and trial, exit, purchase and licence flows. The licence test answers
 * requests from a local LicenseServerHost started from a settings file, and CheckerProbe calls
 * LicenseChecker's protected methods directly to map each refusal type to its text. Each test
 * opens a TestWorld, and tests that start twice in one world call Player.Reset between runs while
 * keeping the same data folder.
 */
using System;
using System.Globalization;
using System.IO;
using LicenseServer;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Forty frames give the startup time to load data and show its first dialog before a test
    /// clicks anything.
    /// </summary>
    internal static void Start()
    {
        new GameObject("App Startup").AddComponent<AppStartup>();
        TestWorld.Steps(40);
    }

    private static string Label(string button) =>
        TestWorld.Find("Unlock Full Version Dialog").transform.Find("Panel/" + button + "/Label").GetComponent<TMP_Text>().text;

    /// <summary>
    /// Server replies arrive in real time, so this keeps stepping frames with short sleeps until
    /// the condition holds or twenty seconds pass, then runs forty more frames to let the interface
    /// settle.
    /// </summary>
    private static void WaitFor(Func<bool> condition)
    {
        var until = DateTime.UtcNow.AddSeconds(20);
        while (!condition() && DateTime.UtcNow < until)
        {
            Player.Step();
            System.Threading.Thread.Sleep(5);
        }
        TestWorld.Steps(40);
    }

    [Fact]
    public void FreshStartChoosesTheLanguageShowsTheUnlockDialogAndTrialRunsTheApp()
    {
        using var world = new TestWorld();
        var culture = CultureInfo.CurrentUICulture;
        // The culture is set only for the startup, so the language is chosen by auto-detection
        // from de-DE.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try
        {
            Start();
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }

        Assert.Equal(LanguageZone.de_de, Language.CurrentZone);
        // A fresh start writes the current version number as JSON into Internal/version.
        Assert.Equal("{\"Value\":" + Version.AsInt + "}", File.ReadAllText(Path.Combine(world.DataPath, "Internal/version")));
        Assert.False(Userdata.HasLicenseData() || Userdata.HasFullVersionIAP());
        Assert.Equal(Language.Get("i-want-to-purchase-app"), Label("Purchase"));
        Assert.Equal(Language.Get("restore-purchases"), Label("Restore Purchases"));
        Assert.Equal(Language.Get("i-have-a-license"), Label("License"));
        Assert.Equal(Language.Get("trial-play"), Label("Trial"));
        // The unlock dialog shown at startup has no Back button.
        Assert.False(TestWorld.Find("Back") != null);

        TestWorld.Click("Trial");
        TestWorld.Steps(40);
        Assert.Equal("Opening Logos", SceneManager.GetActiveScene().name);
        Assert.True(TestWorld.Find("Unlock Full Version Dialog") == null);
    }

    [Fact]
    public void ExitQuitsAndAnOlderLastRunVersionIsBroughtUp()
    {
        using var world = new TestWorld();
        Directory.CreateDirectory(Path.Combine(world.DataPath, "Internal"));
        // A version file holding an older value is present before startup; after Exit the file
        // holds 35501 instead.
        File.WriteAllText(Path.Combine(world.DataPath, "Internal/version"), "{\"Value\":35000}");
        Start();

        TestWorld.Click("Exit");
        TestWorld.Steps(40);
        Assert.True(Player.HasQuit);
        Assert.Contains("35501", File.ReadAllText(Path.Combine(world.DataPath, "Internal/version")));
    }

    [Fact]
    public void AnExpiredLicenceIsToldBeforeTheUnlockDialog()
    {
        using var world = new TestWorld();
        // The first run creates the data and quits; Player.Reset then starts a second run in the
        // same data folder.
        Start();
        TestWorld.Click("Exit");
        TestWorld.Steps(40);
        Player.Reset();
        var expiry = DateTime.UtcNow.AddDays(-1);
        Userdata.License = new LicenseData("id", "key", LicenseFeatures.None, expiry, null);
        Userdata.Save();

        Start();
        Assert.True(TestWorld.Find("Unlock Full Version Dialog") == null);
        // The expiry message, with the date formatted yyyy/MM/dd, is shown instead of the unlock
        // dialog, which appears only after Confirm.
        Assert.Equal(string.Format(Language.Get("key-checker/expired-on-date"), expiry.ToString("yyyy/MM/dd")), TestWorld.TextOf("Text"));
        TestWorld.Click("Confirm");
        TestWorld.Steps(40);
        Assert.True(TestWorld.Find("Unlock Full Version Dialog") != null);
        TestWorld.Click("Exit");
        TestWorld.Steps(40);
    }

    [Fact]
    public void PurchaseIsUnavailableUntilTheModuleReportsItDoneAndThenUnlocks()
    {
        using var world = new TestWorld();
        Start();
        TestWorld.Click("Purchase");
        TestWorld.Steps(40);
        // With no billing available, Purchase reports billing-unavailable.
        Assert.Equal(Language.Get("billing-unavailable"), TestWorld.TextOf("Text"));
        TestWorld.Click("Confirm");
        TestWorld.Steps(40);

        // A success report for the full-version item from the dialog's purchasing module unlocks
        // the app: it moves to Opening Logos and saves the FullVersion feature.
        TestWorld.Find("Unlock Full Version Dialog").GetComponent<PurchasingModule>().OnPurchaseSuccess(IAPConfig_Static.FullVersionID);
        TestWorld.Steps(40);
        Assert.Equal("Opening Logos", SceneManager.GetActiveScene().name);
        Assert.True(Userdata.Load() && Userdata.HasFeature(AppFeatures.FullVersion));

        bool trialChosen = false;
        // A dialog created after unlocking disables Trial, so the callback never runs; this
        // dialog, unlike the startup one, has a Back button.
        UnlockFullVersionDialogBase.Create(onTrialChosen: () => trialChosen = true);
        TestWorld.Steps(40);
        TestWorld.Click("Trial");
        TestWorld.Steps(40);
        Assert.False(trialChosen);
        Assert.False(TestWorld.Find("Trial").GetComponent<UnityEngine.UI.Button>().IsInteractable());
        TestWorld.Click("Back");
        TestWorld.Steps(40);
    }

    [Fact]
    public void TheLicenceDialogChecksWithTheServerAndShowsItsRefusal()
    {
        using var world = new TestWorld();
        var log = new StringWriter();
        // Requests the host receives are written to log.
        using (LicenseServerHost.FromSetting(Path.Combine(AppContext.BaseDirectory, "Resources", "License Server.json"), log))
        {
            Start();
            TestWorld.Click("License");
            TestWorld.Steps(40);
            Assert.Equal(string.Format(Language.Get("key-checker/insert"), "Program"), TestWorld.TextOf("Description"));
            Assert.Contains("Program", TestWorld.TextOf("Description"));

            // Submitting with empty fields shows no status and focuses the ID field; Tab then
            // moves focus to Key.
            TestWorld.Click("Submit");
            Assert.Equal("", TestWorld.TextOf("Status"));

            var id = TestWorld.Find("ID").GetComponent<TMP_InputField>();
            var key = TestWorld.Find("Key").GetComponent<TMP_InputField>();
            Assert.True(id.isFocused);
            Player.PressKey(KeyCode.Tab);
            Player.Step();
            Player.ReleaseKey(KeyCode.Tab);
            Assert.True(key.isFocused);

            // The surrounding spaces are trimmed before sending, as the logged request shows.
            id.text = " someone@example.com ";
            key.text = "AAAA-BBBB";
            TestWorld.Click("Submit");
            Assert.Equal(Language.Get("key-checker/connecting"), TestWorld.TextOf("Status"));
            WaitFor(() => TestWorld.TextOf("Status") != Language.Get("key-checker/connecting"));
        }
        // The server's reply shows as key-checker/invalid in red.
        Assert.Equal(Language.Get("key-checker/invalid"), TestWorld.TextOf("Status"));
        Assert.Equal(Color.red, TestWorld.Find("Status").GetComponent<TMP_Text>().color);
        Assert.Contains("UserId=someone@example.com&UserKey=AAAA-BBBB", log.ToString());

        // This submit happens after the host is disposed, so the status becomes the error line
        // followed by the html-error-code text up to its placeholder, since the code itself
        // varies.
        TestWorld.Click("Submit");
        WaitFor(() => TestWorld.TextOf("Status") != Language.Get("key-checker/connecting"));
        var template = Language.Get("key-checker/html-error-code");
        Assert.StartsWith(Language.Get("key-checker/error") + "\n" + template.Substring(0, template.IndexOf("{0}")), TestWorld.TextOf("Status"));

        TestWorld.Click("Back");
        TestWorld.Steps(40);
        Assert.True(TestWorld.Find("Insert License Dialog") == null);
        Assert.True(TestWorld.Find("Unlock Full Version Dialog") != null);
        TestWorld.Click("Exit");
        TestWorld.Steps(40);
    }

    /// <summary>
    /// Opens LicenseChecker's protected response handling to direct calls: Refusal builds a
    /// response of the given type with fixed expiration, minimum version and server message, and
    /// returns the resulting text.
    /// </summary>
    private class CheckerProbe : LicenseChecker
    {
        public string Refusal(LicenseCheckResponseType type) => HandleErrorResponse(new LicenseCheckResponse
        {
            Result = type, ExpirationDate = new DateTime(2024, 5, 6), MinProductVersion = 36000, ServerMessage = "note"
        }).Message;

        public LicenseCheckMessage? Parse(string body)
        {
            DeserializeLicenseResponse(body, out var message);
            return message;
        }
    }

    [Fact]
    public void EachRefusalGetsItsText()
    {
        Language.Load(LanguageZone.en_gb);
        var checker = new CheckerProbe();
        Assert.Equal(Language.Get("key-checker/invalid"), checker.Refusal(LicenseCheckResponseType.DoesNotExist));
        Assert.Equal(Language.Get("key-checker/limit"), checker.Refusal(LicenseCheckResponseType.UsedTooMuchInPeriod));
        Assert.Equal(string.Format(Language.Get("key-checker/expired-on-date"), "2024/05/06"), checker.Refusal(LicenseCheckResponseType.Expired));
        // A minimum product version of 36000 is shown as "3.60.00", alongside the current version
        // "v3.55.01".
        Assert.Equal(string.Format(Language.Get("key-checker/needs-update"), Language.Get("app-name"), "3.60.00", "v3.55.01"),
            checker.Refusal(LicenseCheckResponseType.NeedsUpdatedProduct));
        // A server message is appended after a newline.
        Assert.EndsWith("\nnote", checker.Refusal(LicenseCheckResponseType.ServerMessage));
        Assert.Equal(string.Format(Language.Get("key-checker/incompatible-os"), "Windows"), checker.Refusal(LicenseCheckResponseType.IncompatibleOS));
        Assert.Equal(Language.Get("key-checker/error"), checker.Refusal(LicenseCheckResponseType.Error));

        // A body that is not JSON gives an error message; a body reporting Ok gives no message at
        // all.
        var notJson = checker.Parse("<html>busy</html>");
        Assert.True(notJson.Value.IsError);
        Assert.Equal(Language.Get("key-checker/wrong-format-from-server"), notJson.Value.Message);
        Assert.Null(checker.Parse("{\"Result\":\"Ok\"}"));
    }
}
