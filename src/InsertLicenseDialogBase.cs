/*
 * Runs the license-entry dialog. Create loads the dialog prefab, and Setup wires the caller's
 * callbacks and the button listeners. On submit, the trimmed ID and key go to the subclass's
 * LicenseChecker inside a coroutine, while the submit button is hidden and a connecting status is
 * shown. The checker reports back through LicenseCheckResult, which either shows the error in red
 * or raises OnSuccess with the server response and closes. Back and Exit stop any running check
 * before raising their events and closing, and Tab switches focus between the two input fields.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is an abstract class.<br></br>
/// It should be inherited by the game's InsertLicenseDialog.<br></br>
/// This class is responsible for the UI of the Insert License Dialog.<br></br>
/// </summary>
public abstract class InsertLicenseDialogBase : Dialog, IInputMapper
{
    [Header("Insert License Dialog")]
    public TMP_InputField IDInput;
    public TMP_InputField KeyInput;

    public TextMeshProUGUI DescriptionLabel;
    public TextMeshProUGUI StatusLabel;
    
    public Button SubmitButton;
    
    public Button BackButton;
    public Button ExitButton;

    /// <summary>
    /// Supplied by the subclass; it performs the server request that CheckSerialWithServer waits
    /// on.
    /// </summary>
    protected abstract ILicenseChecker LicenseChecker { get; }

    public event System.Action<LicenseCheckResponse> OnSuccess;

    public event System.Action OnBack;

    public event System.Action OnExit;

    public static InsertLicenseDialogBase Create(System.Action<LicenseCheckResponse> onSuccess = null, System.Action onBack = null, System.Action onExit = null,
        bool enableBack = true, bool enableExit = false)
    {
        var dialog = (InsertLicenseDialogBase)Create("Dialogs/Insert License Dialog");
        dialog.Setup(onSuccess, onBack, onExit, enableBack, enableExit);
        return dialog;
    }

    /// <summary>
    /// Assigns the events with =, so any earlier subscribers are replaced by these callbacks. A
    /// null callback leaves that event empty, and its button still closes the dialog.
    /// </summary>
    protected void Setup(System.Action<LicenseCheckResponse> onSuccess, System.Action onBack, System.Action onExit, bool enableBack, bool enableExit)
    {
        OnSuccess = onSuccess;
        OnBack = onBack;
        OnExit = onExit;

        BackButton.gameObject.SetActive(enableBack);
        ExitButton.gameObject.SetActive(enableExit);

        SubmitButton.onClick.AddListener(OnSubmitButtonClick);
        BackButton.onClick.AddListener(OnBackButtonClick);
        ExitButton.onClick.AddListener(OnExitButtonClick);
    }

    /// <summary>
    /// Empty overrides: Confirm and Cancel requests do nothing in this dialog.
    /// </summary>
    public override void Confirm()
    {
    }

    public override void Cancel()
    {
    }

    void IInputMapper.Register(IInputContext context)
    {
        context.AddKeyListener(KeyCode.Tab, KeyState.Down, HandleTab);
    }

    /// <summary>
    /// Tab focuses the ID field unless it already has focus, in which case focus moves to the key
    /// field. Tab in the key field therefore returns to the ID field. Every Tab press returns true.
    /// </summary>
    private bool HandleTab(KeyCode key, KeyState state)
    {
        if (!IDInput.isFocused)
            IDInput.ActivateInputField();
        else
            KeyInput.ActivateInputField();
        return true;
    }

    protected override void Start()
    {
        IDInput.ActivateInputField();
        DescriptionLabel.text = string.Format(Language.Get("key-checker/insert"), Language.Get("app-name"));
    }

    protected virtual void OnSubmitButtonClick()
    {
        if (!IsInteractive)
            return;

        // Both fields must be non-empty. The test runs on the untrimmed text, so a field holding
        // only spaces passes and is sent as an empty string once GetIdAndKey trims it.
        if ((IDInput != null && string.IsNullOrEmpty(IDInput.text)) || (KeyInput != null && string.IsNullOrEmpty(KeyInput.text)))
            return;

        StartCoroutine(CheckSerialWithServer());
    }

    protected virtual void OnBackButtonClick()
    {
        if (!IsInteractive)
            return;

        // Stops an in-flight license check so its result callback cannot raise OnSuccess after
        // Back was chosen.
        StopAllCoroutines();

        OnBack?.Invoke();
        Close(false);
    }

    protected virtual void OnExitButtonClick()
    {
        if (!IsInteractive)
            return;

        StopAllCoroutines();

        OnExit?.Invoke();
        Close(false);
    }
    
    // Website coroutines
    
    private IEnumerator CheckSerialWithServer()
    {
        // Hiding the submit button blocks a second request while this one is pending. It comes
        // back when the checker finishes, including after an error.
        SubmitButton.gameObject.SetActive(false);
        SetConnectingVisuals();

        GetIdAndKey(out var id, out var key);
        yield return LicenseChecker.CheckLicenseWithServer(id, key, LicenseCheckResult);
        
        SubmitButton.gameObject.SetActive(true);
    }
    
    private void LicenseCheckResult(LicenseCheckMessage message, LicenseCheckResponse response)
    {
        // The status text is set for every outcome. On success the message is null, but the dialog
        // closes right after.
        StatusLabel.text = message.Message;
        
        if (message.IsError)
        {
            if (StatusLabel.color != Color.red)
                StatusLabel.color = Color.red;
        }
        else
        {
            // A non-error message without a response leaves the dialog open and does nothing more.
            if (response != null)
            {
                OnSuccess?.Invoke(response);
                Close(false);
            }
        }
    }
    
    // Overridable parameters for getting key/user data
    
    protected virtual void GetIdAndKey(out string id, out string key)
    {
	    // Trimming drops spaces typed or pasted around the ID and key before they are sent.
	    id = IDInput.text.Trim();
	    key = KeyInput.text.Trim();
    }

    /// <summary>
    /// Resets the colour to white because an earlier error may have left it red.
    /// </summary>
    protected virtual void SetConnectingVisuals()
    {
        if (StatusLabel.color != Color.white)
            StatusLabel.color = Color.white;
        
        StatusLabel.text = Language.Get("key-checker/connecting");
    }
}
