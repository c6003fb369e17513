/*
 * Shows the unlock-full-version dialog, offering purchase, purchase restore, license entry, trial
 * play, Back and Exit. Create loads the dialog prefab. Setup stores the callbacks, hides or greys
 * out buttons according to the allow flags and HasFullVersion, and sets the localized button
 * texts. Each button handler first checks IsInteractive, then acts and usually raises its event
 * and closes. A license accepted in the license dialog comes back through OnAppUnlocked. Purchase
 * handling is left to the subclass through OnPurchaseButtonClick.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is an abstract class.<br></br>
/// It should be inherited by the game's UnlockFullVersionDialog.<br></br>
/// This class is responsible for the UI of the Unlock Full Version Dialog.<br></br>
/// </summary>
public abstract class UnlockFullVersionDialogBase : Dialog
{
    [Header("Unlock Full Version Dialog Base")]
    
    [SerializeField] protected PurchasingModule purchasingModule;

    [SerializeField] protected Button purchaseButton;
    [SerializeField] protected TextMeshProUGUI purchasePriceText;
    [SerializeField] protected TextMeshProUGUI purchaseButtonText;

    [SerializeField] protected Button restorePurchasesButton;
    [SerializeField] protected TextMeshProUGUI restorePurchasesButtonText;
    
    [SerializeField] protected Button licenseButton;
    [SerializeField] protected TextMeshProUGUI licenseButtonText;
    
    [SerializeField] protected Button trialButton;
    [SerializeField] protected TextMeshProUGUI trialButtonText;
    
    [SerializeField] protected Button backButton;
    [SerializeField] protected Button exitButton;

    /// <summary>
    /// When true, Cancel is passed on to the base Dialog; otherwise it is ignored.
    /// </summary>
    protected bool AllowBlockerInteract = false;
    protected abstract bool HasFullVersion { get; }

    public event Action OnAppUnlock;
    public event Action OnTrialChosen;
    public event Action OnBack;
    public event Action OnExit;

    public static UnlockFullVersionDialogBase Create(Action onAppUnlock = null, Action onTrialChosen = null, Action onBack = null, Action onExit = null,
        bool allowTrial = true, bool allowBack = true, bool allowExit = false, bool allowBlockerInteract = false)
    {
        var dialog = (UnlockFullVersionDialogBase)Create("Dialogs/Unlock Full Version Dialog");
        dialog.Setup(onAppUnlock, onTrialChosen, onBack, onExit, allowTrial, allowBack, allowExit, allowBlockerInteract);
        return dialog;
    }

    private void Setup(Action onAppUnlock, Action onTrialChosen, Action onBack, Action onExit,
        bool allowTrial, bool allowBack, bool allowExit, bool allowBlockerInteract)
    {
        OnAppUnlock = onAppUnlock;
        OnTrialChosen = onTrialChosen;
        OnBack = onBack;
        OnExit = onExit;
        
        AllowBlockerInteract = allowBlockerInteract;
        
        backButton.gameObject.SetActive(allowBack);
        // Exit is hidden on mobile platforms even when allowExit is true.
        exitButton.gameObject.SetActive(allowExit && !Application.isMobilePlatform);

        // Trial is greyed out when it is not allowed or when the full version is owned; purchase
        // is greyed out only when the full version is owned. GetComponent's result is used
        // unchecked, so these buttons need a CanvasGroup.
        if (!allowTrial || HasFullVersion)
        {
            GreyOutCanvasGroup(trialButton.GetComponent<CanvasGroup>());
        }
        
        if (HasFullVersion)
        {
            GreyOutCanvasGroup(purchaseButton.GetComponent<CanvasGroup>());
        }

        // Listeners are added to greyed buttons too; the CanvasGroup settings keep clicks from
        // reaching them.
        purchaseButton.onClick.AddListener(OnPurchaseButtonClick);
        restorePurchasesButton.onClick.AddListener(OnRestorePurchasesButtonClick);
        licenseButton.onClick.AddListener(OnLicenseButtonClick);
        trialButton.onClick.AddListener(OnTrialButtonClick);
        backButton.onClick.AddListener(OnBackButtonClick);
        exitButton.onClick.AddListener(OnExitButtonClick);

        purchaseButtonText.text = Language.Get("i-want-to-purchase-app");
        restorePurchasesButtonText.text = Language.Get("restore-purchases");
        licenseButtonText.text = Language.Get("i-have-a-license");
        trialButtonText.text = Language.Get("trial-play");
    }
    
    /// <summary>
    /// Hides restore purchases. Its handler stays wired by Setup, but the hidden button cannot be
    /// pressed.
    /// </summary>
    protected override void Start()
    {
        restorePurchasesButton.gameObject.SetActive(false);
    }

    protected abstract void OnPurchaseButtonClick();

    protected virtual void OnRestorePurchasesButtonClick()
    {
        if (!IsInteractive)
            return;

        // Nothing in the dialog changes here, and it stays open.
        purchasingModule.RestorePurchases();
    }

    protected virtual void OnLicenseButtonClick()
    {
        if (!IsInteractive)
            return;

        // A successful license unlocks the app through OnAppUnlocked, which raises OnAppUnlock and
        // closes this dialog. Back from the license dialog leaves this dialog open.
        InsertLicenseDialogBase.Create(response => { OnAppUnlocked(); });
    }

    protected virtual void OnTrialButtonClick()
    {
        if (!IsInteractive)
            return;

        // Raises the event before closing; with a null callback the dialog still closes.
        OnTrialChosen?.Invoke();
        Close(false);
    }

    protected virtual void OnBackButtonClick()
    {
        if (!IsInteractive)
            return;

        OnBack?.Invoke();
        Close(false);
    }

    protected virtual void OnExitButtonClick()
    {
        if (!IsInteractive)
            return;

        OnExit?.Invoke();
        Close(false);
    }

    /// <summary>
    /// Shared unlock path: the license dialog's success callback calls it, and because it is
    /// protected, subclasses can call it too.
    /// </summary>
    protected void OnAppUnlocked()
    {
        OnAppUnlock?.Invoke();
        Close(false);
    }

    // Trying to close this should do nothing, except be ignorable from blocker (With Dialog Group)

    public override void Confirm()
    {
    }

    /// <summary>
    /// Passes Cancel to the base Dialog only when AllowBlockerInteract was set in Create; otherwise
    /// it does nothing, like Confirm.
    /// </summary>
    public override void Cancel()
    {
        if (AllowBlockerInteract)
            base.Cancel();
    }

    /// <summary>
    /// Fades the group to half opacity and stops it from taking clicks or raycasts. Nothing in this
    /// class undoes it.
    /// </summary>
    protected void GreyOutCanvasGroup(CanvasGroup canvasGroup)
    {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0.5f;
    }
}
