/// <summary>
/// The game's Unlock Full Version dialog: the purchase goes through the PurchasingModule.
/// </summary>
public class UnlockFullVersionDialog : UnlockFullVersionDialogBase
{
    protected override bool HasFullVersion => Userdata.HasFeature(AppFeatures.FullVersion);

    protected override void Awake()
    {
        base.Awake();
        // Each dialog subscribes once, so a successful purchase runs OnPurchaseSuccess once per
        // dialog.
        purchasingModule.OnPurchaseSuccess += OnPurchaseSuccess;
    }

    protected override void OnPurchaseButtonClick()
    {
        // Clicks are ignored while the dialog is not interactive.
        if (!IsInteractive)
            return;

        if (purchasingModule.IsInitialized())
            purchasingModule.InitiatePurchase(IAPConfig_Static.FullVersionID);
        else
            purchasingModule.DisplayBillingUnavailableMessage();
    }

    private void OnPurchaseSuccess(string id)
    {
        Userdata.AddItem(id);
        // The result of Save is not checked, so OnAppUnlocked runs whether or not the save worked.
        Userdata.Save();
        OnAppUnlocked();
    }
}
